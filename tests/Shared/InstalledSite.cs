/*
 * Prepares a fresh installed site for the tests against a PostgreSQL database. The constructor
 * copies the built web root next to the test binaries, writes a Gentle.config there pointing at
 * the database, empties the public schema, and then runs InstallerHost under mono to install the
 * product. The schema is emptied before the install, so the install always starts from an empty
 * database. After that, tests open page hosts on the copied site and query the database through
 * Execute and Count, each of which opens its own connection.
 */
using System;
using System.Diagnostics;
using System.IO;
using Npgsql;

namespace Belveren.Tests
{
    /// <summary>
    /// A product's test database (made by scripts/setup.sh), emptied and installed once per run by the product's
    /// own installation code through the example installer host, on a copy of the built web root; Gentle.config
    /// beside the tests points at it too, for the tests that use the repositories in-process.
    /// </summary>
    public class InstalledSite
    {
        public InstalledSite(string product, string database, string siteFolder, string schemaFile, string installChoice)
        {
            // Only the database name varies between products; Execute, Count, the Gentle.config
            // written below and the installer all use this same string.
            ConnectionString = "Host=127.0.0.1;Port=5432;Username=belveren;Password=belveren;Database=" + database;
            string root = RepositoryRoot();
            // Any copy left by an earlier run is deleted first, because Copy uses File.Copy
            // without overwrite and would throw on an existing file.
            Site = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, product + "-site");
            if (Directory.Exists(Site))
                Directory.Delete(Site, true);
            Copy(Path.Combine(root, siteFolder), Site);
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Gentle.config"),
                "<Gentle.Framework><DefaultProvider name=\"PostgreSQL\" connectionString=\"" + ConnectionString + "\" /></Gentle.Framework>");
            // CASCADE drops every table and object in the public schema, so the install script
            // runs on an empty schema.
            Execute("DROP SCHEMA public CASCADE; CREATE SCHEMA public;");
            Install(root, product, Path.Combine(root, schemaFile), installChoice);
        }

        public string ConnectionString { get; private set; }

        /// <summary>The copy of the web root that the page tests run.</summary>
        public string Site { get; private set; }

        /// <summary>A page host on the web root, with its own session.</summary>
        public PageHost.PageHost NewPageHost(string user)
        {
            // Create copies the PageHost assembly into the site's bin folder and starts a new
            // application domain, so every call gives a host with its own session.
            PageHost.PageHost host = PageHost.PageHost.Create(Site);
            host.User = user;
            return host;
        }

        private void Install(string root, string product, string schema, string choice)
        {
            // The arguments are joined into one command line; the paths and the connection string
            // are wrapped in quotes so that spaces inside them do not split them.
            ProcessStartInfo start = new ProcessStartInfo("mono", string.Join(" ", new string[] {
                Quote(Path.Combine(root, "tools", "InstallerHost", "bin", "Debug", "InstallerHost.exe")), product, Quote(Site),
                Quote(schema), "PostgreSQL", Quote(ConnectionString), choice }));
            start.UseShellExecute = false;
            start.RedirectStandardError = true;
            start.EnvironmentVariables["LANG"] = "en_US.UTF-8";
            using (Process installer = Process.Start(start))
            {
                // Standard error is read to its end before WaitForExit, so the child cannot stall
                // on a full pipe and keep the wait from returning.
                string error = installer.StandardError.ReadToEnd();
                installer.WaitForExit();
                // A nonzero exit code (1 for a failed step, 2 for bad usage) becomes an exception
                // that carries the installer's error text.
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
            // Walks up from the test output folder until it finds a folder holding Belveren.sln;
            // TrimEnd is needed because GetDirectoryName on "a/b/" returns "a/b" and would never
            // climb.
            while (!File.Exists(Path.Combine(directory, "Belveren.sln")))
                directory = Path.GetDirectoryName(directory.TrimEnd(Path.DirectorySeparatorChar));
            return directory;
        }

        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            // Subfolders are copied recursively, except any folder named "log" at any depth.
            foreach (string directory in Directory.GetDirectories(from))
                if (Path.GetFileName(directory) != "log")
                    Copy(directory, Path.Combine(to, Path.GetFileName(directory)));
        }

        public void Execute(string sql)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(ConnectionString))
            {
                connection.Open();
                using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
                    command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns the first column of the first row as a long; with no rows ExecuteScalar gives
        /// null and Convert.ToInt64 returns 0.
        /// </summary>
        public long Count(string sql)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(ConnectionString))
            {
                connection.Open();
                using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
                    return Convert.ToInt64(command.ExecuteScalar());
            }
        }
    }
}
