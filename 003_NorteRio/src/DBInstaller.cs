/*
 * An installer component that the installer host runs because of RunInstaller(true), and that
 * prepares a web application and its database during setup. Before installation it builds a
 * connection string from the "server", "user" and "pwd" context parameters and writes it into
 * web.config under "targetdir". It then runs the bundled "Ajax 2.0.msi" hidden and waits for it to
 * finish. Install then connects to master with the same credentials and runs the embedded
 * createdatabase.sql script.
 */
using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using System.Security.Policy;
using System.Windows.Forms;
using System.Diagnostics;

namespace NorteRio
{
    [RunInstaller(true)]
    public class DBInstaller : Installer
    {
        private IContainer components = null;

        public DBInstaller()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the connection string from the context parameters. A null or empty name selects
        /// master: with server "db1", GetConnectionString(null) gives
        /// "server=db1;database=master;User ID=...;Password=...".
        /// </summary>
        private string GetConnectionString(string databasename)
        {
            var servername = Context.Parameters["server"].ToString();
            var user = Context.Parameters["user"].ToString();
            var password = Context.Parameters["pwd"].ToString();
            return "server=" + servername + ";database=" + (string.IsNullOrEmpty(databasename) ? "master" : databasename) + ";User ID=" + user + ";Password=" + password;
        }

        protected override void OnBeforeInstall(System.Collections.IDictionary savedState)
        {
            base.OnBeforeInstall(savedState);
            
            string configPath = System.IO.Path.Combine(Context.Parameters["targetdir"].ToString(), "web.config");
            // Every "#constring#" in web.config becomes a connection string naming database
            // hxjdatabasename, and the file is rewritten in place.
            string configuration = File.ReadAllText(configPath).Replace("#constring#", GetConnectionString("hxjdatabasename"));
            File.WriteAllText(configPath, configuration);

            using (var start = new Process())
            {
                start.StartInfo.FileName = System.IO.Path.Combine(Context.Parameters["targetdir"].ToString(), "Ajax 2.0.msi");
                start.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                start.Start();
                // Blocks until the msi process exits, so base installation continues only after
                // it.
                start.WaitForExit();
            }
        }

        public override void Install(System.Collections.IDictionary stateSaver)
        {
            base.Install(stateSaver); 

            // Connects to master rather than the database written into web.config, so the script
            // runs against the server's system database.
            var connstring = GetConnectionString(null);

            try {
                using (var sqlConnection = new System.Data.SqlClient.SqlConnection(connstring)) {
                    sqlConnection.Open();
                    ExecuteSQL(sqlConnection, GetResource("createdatabase.sql"));
                }
            }
            catch (Exception e) {
                MessageBox.Show("数据库安装失败！\n数据库配置有误,请正确配置信息!\n" + e.Message, "出错啦！");
                // Any failure opening the connection or running the script shows the error to the
                // operator, rolls back with this install's saved state and fails the install, so
                // the installer host does not commit it.
                Rollback(stateSaver);
                throw;
            }
        }

        public override void Uninstall(System.Collections.IDictionary savedState)
        {
            base.Uninstall(savedState);
        }

        private string GetResource(string resourceName)
        {
            Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            // Manifest resource names are the assembly's simple name, a dot and the file name. The
            // text is decoded with Encoding.Default, the system's ANSI code page on .NET
            // Framework.
            Stream stream = asm.GetManifestResourceStream(asm.GetName().Name + "." + resourceName);
            using (StreamReader sr = new StreamReader(stream,System.Text.Encoding.Default))
            {
                return sr.ReadToEnd();
            }
        }

        /// <summary>
        /// 通过指定的Connection对象执行SQL语句
        /// </summary>
        /// <param name="connection">待连接的数据库</param>
        /// <param name="sql">SQL数据库脚本</param>
        private void ExecuteSQL(SqlConnection connection, string sql)
        {
            // The whole script is sent as one command text on the already open connection.
            SqlCommand cmd = new SqlCommand(sql, connection);
            cmd.ExecuteNonQuery();
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the container only when called through Dispose(), not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
