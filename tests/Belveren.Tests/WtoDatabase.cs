using System;
using System.IO;
using Npgsql;
using Xunit;

namespace Belveren.Tests
{
    /// <summary>
    /// The WTO test database (made by scripts/setup.sh), emptied and given the schema once per run,
    /// with Gentle.config beside the tests pointing at it.
    /// </summary>
    public class WtoDatabase
    {
        public const string ConnectionString = "Host=127.0.0.1;Port=5432;Username=belveren;Password=belveren;Database=wto_test";

        public WtoDatabase()
        {
            string directory = AppDomain.CurrentDomain.BaseDirectory;
            File.WriteAllText(Path.Combine(directory, "Gentle.config"),
                "<Gentle.Framework><DefaultProvider name=\"PostgreSQL\" connectionString=\"" + ConnectionString + "\" /></Gentle.Framework>");
            Execute("DROP SCHEMA public CASCADE; CREATE SCHEMA public;");
            Execute(File.ReadAllText(Path.Combine(directory, "WTO.sql")));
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
                    return (long)command.ExecuteScalar();
            }
        }
    }

    [CollectionDefinition("WTO database")]
    public class WtoDatabaseCollection : ICollectionFixture<WtoDatabase> { }
}
