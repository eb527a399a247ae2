// Installer host stand-in: does InstallUtil's part under Mono, whose installutil gives an
// installer no Context and whose Installer.Install does not call OnBeforeInstall.
//   mono InstallHost.exe ASSEMBLY [/u] [/name=value ...]
// Each [RunInstaller(true)] Installer of the assembly gets an InstallContext whose Parameters hold
// the /name=value arguments, then OnBeforeInstall, Install, OnAfterInstall and Commit (Rollback on
// an exception); with /u, OnBeforeUninstall, Uninstall and OnAfterUninstall.
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Reflection;

namespace InstallHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Assembly assembly = Assembly.LoadFrom(args[0]);
            bool uninstall = Array.IndexOf(args, "/u") > 0;
            InstallContext context = new InstallContext();
            foreach (string arg in args)
            {
                int eq = arg.IndexOf('=');
                if (arg.StartsWith("/") && eq > 0)
                {
                    context.Parameters[arg.Substring(1, eq - 1)] = arg.Substring(eq + 1);
                }
            }
            foreach (Type type in assembly.GetTypes())
            {
                RunInstallerAttribute run = (RunInstallerAttribute)Attribute.GetCustomAttribute(type, typeof(RunInstallerAttribute));
                if (run == null || !run.RunInstaller || !typeof(Installer).IsAssignableFrom(type))
                {
                    continue;
                }
                Installer installer = (Installer)Activator.CreateInstance(type);
                installer.Context = context;
                IDictionary state = new Hashtable();
                if (uninstall)
                {
                    Call(installer, "OnBeforeUninstall", state);
                    installer.Uninstall(state);
                    Call(installer, "OnAfterUninstall", state);
                    continue;
                }
                try
                {
                    Call(installer, "OnBeforeInstall", state);
                    installer.Install(state);
                    Call(installer, "OnAfterInstall", state);
                    installer.Commit(state);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine((e.InnerException ?? e).Message);
                    installer.Rollback(state);
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// The On* steps are protected; the installer's own override runs.
        /// </summary>
        private static void Call(Installer installer, string step, IDictionary state)
        {
            typeof(Installer).GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(installer, new object[] { state });
        }
    }
}
