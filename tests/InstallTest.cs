using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Brarerio.Tests
{
    public class InstallTest
    {
        private static string Run(string file, string arguments, string targetDir)
        {
            ProcessStartInfo start = new ProcessStartInfo(file, arguments);
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.WorkingDirectory = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
            start.EnvironmentVariables["TARGETDIR"] = targetDir;
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, output);
                return output;
            }
        }

        private static string Psql(string sql)
        {
            return Run("su", "postgres -c \"psql -tAc \\\"" + sql + "\\\"\"", "").Trim();
        }

        [Fact]
        public void InstallWritesTheConnectionStringRunsTheAjaxInstallerAndCreatesTheDatabase()
        {
            string target = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Psql("DROP DATABASE IF EXISTS hxjdatabasename");
            Run("bash", "install.sh", target);

            Assert.Contains("connectionString=\"server=127.0.0.1,14330;database=hxjdatabasename;User ID=sa;Password=Norte-Rio1\"",
                File.ReadAllText(Path.Combine(target, "web.config")));
            Assert.True(File.Exists(Path.Combine(target, "Ajax 2.0.msi.log")));
            Assert.Equal("hxjdatabasename", Psql("SELECT datname FROM pg_database WHERE datname = 'hxjdatabasename'"));
        }
    }
}
