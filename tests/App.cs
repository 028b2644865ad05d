using System;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Npgsql;
using WBM_100.DBClasses;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WBM_100.Tests
{
    /// <summary>
    /// Runs the program as a user does, from its own copy of the program folder, against a fresh
    /// test database that the program's createdb makes.
    /// </summary>
    static class App
    {
        public static readonly string Dir = Path.Combine(Path.GetTempPath(), "wbm_100_test");
        static readonly string Built = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Copies the program, points its config at the test database and creates that database.
        /// </summary>
        public static void Fresh()
        {
            if (Directory.Exists(Dir)) Directory.Delete(Dir, true);
            Directory.CreateDirectory(Dir);
            foreach (string f in Directory.GetFiles(Built))
                File.Copy(f, Path.Combine(Dir, Path.GetFileName(f)));
            string config = File.ReadAllText(Path.Combine(Built, "WBM_100.exe.config"));
            File.WriteAllText(Path.Combine(Dir, "WBM_100.exe.config"), config.Replace("wbm_100", "wbm_100_test"));
            using (var conn = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["PostgreDatabaseStr"].ConnectionString))
            {
                conn.Open();
                new NpgsqlCommand("DROP DATABASE IF EXISTS wbm_100_test WITH (FORCE)", conn).ExecuteNonQuery();
            }
            Assert.Equal("Success\nSuccess\n", Run("createdb"));
        }

        public static int ExitCode;

        /// <summary>
        /// Runs WBM_100.exe with the arguments and returns what it printed.
        /// </summary>
        public static string Run(params string[] args)
        {
            var psi = new ProcessStartInfo("mono", "WBM_100.exe " + string.Join(" ", args.Select(a => "\"" + a.Replace("\"", "\\\"") + "\"")));
            psi.WorkingDirectory = Dir;
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.EnvironmentVariables["LANG"] = "en_IN.UTF-8";
            psi.EnvironmentVariables["http_proxy"] = "http://localhost:8099";
            using (Process p = Process.Start(psi))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                ExitCode = p.ExitCode;
                return output;
            }
        }

        /// <summary>
        /// Runs a command as the default user admin/admin.
        /// </summary>
        public static string Admin(params string[] args)
        {
            return Run(new[] { "admin", "admin" }.Concat(args).ToArray());
        }

        public static DataTable Query(string sql)
        {
            return DBQueryClass.GetDataFromTable(sql);
        }
    }
}
