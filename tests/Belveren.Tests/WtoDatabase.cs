using System;
using System.Diagnostics;
using System.IO;
using Belveren.Tests.PageHost;
using Npgsql;
using Xunit;

namespace Belveren.Tests
{
    /// <summary>
    /// The WTO test database (made by scripts/setup.sh), emptied and installed once per run by the product's own
    /// installation code through the example installer host, on a copy of the built web root; Gentle.config beside
    /// the tests points at it too.
    /// </summary>
    public class WtoDatabase
    {
        public const string ConnectionString = "Host=127.0.0.1;Port=5432;Username=belveren;Password=belveren;Database=wto_test";
        public const string AdminPassword = "password";

        public WtoDatabase()
        {
            string root = RepositoryRoot();
            Site = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "wto-site");
            if (Directory.Exists(Site))
                Directory.Delete(Site, true);
            Copy(Path.Combine(root, "017_Web", "site"), Site);
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Gentle.config"),
                "<Gentle.Framework><DefaultProvider name=\"PostgreSQL\" connectionString=\"" + ConnectionString + "\" /></Gentle.Framework>");
            Execute("DROP SCHEMA public CASCADE; CREATE SCHEMA public;");
            Install(root);
        }

        /// <summary>The copy of the web root that the page tests run.</summary>
        public string Site { get; private set; }

        /// <summary>A page host on the web root, with its own session.</summary>
        public PageHost.PageHost NewPageHost(string user)
        {
            PageHost.PageHost host = PageHost.PageHost.Create(Site);
            host.User = user;
            return host;
        }

        private void Install(string root)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", string.Join(" ", new string[] {
                Quote(Path.Combine(root, "tools", "InstallerHost", "bin", "Debug", "InstallerHost.exe")), Quote(Site),
                Quote(Path.Combine(root, "011_WTOModel", "Schema", "WTO.sql")), "PostgreSQL", Quote(ConnectionString), AdminPassword }));
            start.UseShellExecute = false;
            start.RedirectStandardError = true;
            start.EnvironmentVariables["LANG"] = "en_US.UTF-8";
            using (Process installer = Process.Start(start))
            {
                string error = installer.StandardError.ReadToEnd();
                installer.WaitForExit();
                if (installer.ExitCode != 0)
                    throw new InvalidOperationException("The installation failed: " + error);
            }
        }

        private static string Quote(string text)
        {
            return "\"" + text + "\"";
        }

        private static string RepositoryRoot()
        {
            string directory = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(directory, "Belveren.sln")))
                directory = Path.GetDirectoryName(directory.TrimEnd(Path.DirectorySeparatorChar));
            return directory;
        }

        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string directory in Directory.GetDirectories(from))
                if (Path.GetFileName(directory) != "log")
                    Copy(directory, Path.Combine(to, Path.GetFileName(directory)));
        }

        public static void Execute(string sql)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(ConnectionString))
            {
                connection.Open();
                using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
                    command.ExecuteNonQuery();
            }
        }

        public static long Count(string sql)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(ConnectionString))
            {
                connection.Open();
                using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
                    return Convert.ToInt64(command.ExecuteScalar());
            }
        }
    }

    [CollectionDefinition("WTO database")]
    public class WtoDatabaseCollection : ICollectionFixture<WtoDatabase> { }
}
