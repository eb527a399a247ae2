/*
 * Runs install.sh against a fresh target folder and a PostgreSQL server reached through psql. It
 * checks the connection string written to web.config, the installer's log and the created
 * database. A second run against the existing database must fail.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Brarerio.Tests
{
    public class InstallTest
    {
        private static string Run(string file, string arguments, string targetDir, int exitCode = 0)
        {
            // No shell is used, so standard output can be redirected; it is read to the end before
            // waiting, so a full pipe can't stall the child.
            ProcessStartInfo start = new ProcessStartInfo(file, arguments);
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            // Four levels above the test binaries, the folder from which install.sh is run.
            start.WorkingDirectory = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
            start.EnvironmentVariables["TARGETDIR"] = targetDir;
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // The output becomes the assertion message, so a wrong exit code shows what the
                // script printed.
                Assert.True(process.ExitCode == exitCode, output);
                return output;
            }
        }

        private static string Psql(string sql)
        {
            // -t and -A print bare values without headers or alignment, and Trim drops the
            // newline, so a single-value query compares directly.
            return Run("su", "postgres -c \"psql -tAc \\\"" + sql + "\\\"\"", "").Trim();
        }

        [Fact]
        public void InstallWritesTheConnectionStringRunsTheAjaxInstallerAndCreatesTheDatabase()
        {
            string target = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // Dropped first so the install creates the database rather than finding it.
            Psql("DROP DATABASE IF EXISTS hxjdatabasename");
            Run("bash", "install.sh", target);

            Assert.Contains("connectionString=\"server=127.0.0.1,14330;database=hxjdatabasename;User ID=sa;Password=Norte-Rio1\"",
                File.ReadAllText(Path.Combine(target, "web.config")));
            Assert.True(File.Exists(Path.Combine(target, "Ajax 2.0.msi.log")));
            Assert.Equal("hxjdatabasename", Psql("SELECT datname FROM pg_database WHERE datname = 'hxjdatabasename'"));

            // A second install finds the database there: the message box is shown, its OK clicked
            // (each second while the display lasts), and the install fails.
            Run("xvfb-run", "-a bash -c \"(while xdotool getmouselocation > /dev/null 2>&1; do xdotool search --name '^OK$' mousemove --window %1 10 10 click 1; sleep 1; done &); bash install.sh\"", target, 1);
        }
    }
}
