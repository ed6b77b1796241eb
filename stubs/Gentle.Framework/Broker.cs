// Stand-in for Gentle.NET (can't be had here), written from this project's calls: the configured database provider.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Xml;
using Gentle.Common;

namespace Gentle.Framework
{
    public interface IPersistenceEngine
    {
        IDbCommand GetCommand();
    }

    public interface IGentleProvider : IPersistenceEngine
    {
        string ConnectionString { get; }
        GentleSqlFactory GetSqlFactory();
        /// <summary>A new open connection to the database.</summary>
        IDbConnection GetConnection();
        /// <summary>The transaction that the commands of this thread join while it is set.</summary>
        IDbTransaction CurrentTransaction { get; set; }
    }

    public abstract class GentleSqlFactory
    {
        public virtual string GetParameterPrefix() { return "@"; }
        public virtual string GetParameterSuffix() { return ""; }
    }

    /// <summary>
    /// The provider named by Gentle.config: the root element Gentle.Framework holds one DefaultProvider element
    /// with the attributes name and connectionString. The file is read from the application's folder (or its bin
    /// folder, or the folder above the bin folder that holds this assembly) and read again when it changes.
    /// </summary>
    public sealed class Broker
    {
        private static Provider provider;
        private static string configPath;
        private static DateTime configTime;

        private Broker() { }

        public static IGentleProvider Provider
        {
            get { return GetProvider(); }
        }

        public static string ProviderName
        {
            get { return GetProvider().Name; }
        }

        private static Provider GetProvider()
        {
            lock (typeof(Broker))
            {
                string path = FindConfig();
                DateTime time = File.GetLastWriteTimeUtc(path);
                if (provider == null || path != configPath || time != configTime)
                {
                    XmlDocument document = new XmlDocument();
                    document.Load(path);
                    XmlElement element = (XmlElement)document.DocumentElement.GetElementsByTagName("DefaultProvider")[0];
                    if (element == null)
                        throw new GentleException("No DefaultProvider in " + path + ".");
                    provider = new Provider(element.GetAttribute("name"), element.GetAttribute("connectionString"));
                    configPath = path;
                    configTime = time;
                }
                return provider;
            }
        }

        private static string FindConfig()
        {
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            string applicationDirectory = Path.GetDirectoryName(Path.GetDirectoryName(typeof(Broker).Assembly.Location));
            foreach (string path in new string[] { Path.Combine(baseDirectory, "Gentle.config"), Path.Combine(baseDirectory, "bin", "Gentle.config"), Path.Combine(applicationDirectory, "Gentle.config") })
                if (File.Exists(path))
                    return path;
            throw new GentleException("Gentle.config was not found in " + baseDirectory + ".");
        }
    }

    internal class Provider : IGentleProvider
    {
        [ThreadStatic]
        private static IDbTransaction currentTransaction;
        private readonly DbProviderFactory factory;
        private readonly GentleSqlFactory sqlFactory = new SqlFactory();

        public Provider(string name, string connectionString)
        {
            Name = name;
            ConnectionString = connectionString;
            switch (name)
            {
                case "PostgreSQL": factory = Npgsql.NpgsqlFactory.Instance; break;
                case "SQLServer": factory = System.Data.SqlClient.SqlClientFactory.Instance; break;
                case "Jet": factory = System.Data.OleDb.OleDbFactory.Instance; break;
                default: throw new GentleException("Unknown provider '" + name + "' in Gentle.config.");
            }
        }

        public string Name { get; private set; }
        public string ConnectionString { get; private set; }

        public IDbTransaction CurrentTransaction
        {
            get { return currentTransaction; }
            set { currentTransaction = value; }
        }

        public GentleSqlFactory GetSqlFactory()
        {
            return sqlFactory;
        }

        public IDbConnection GetConnection()
        {
            DbConnection connection = factory.CreateConnection();
            connection.ConnectionString = ConnectionString;
            try
            {
                connection.Open();
            }
            catch (Exception e)
            {
                throw new GentleException("Could not connect to the database: " + e.Message, e);
            }
            return connection;
        }

        public IDbCommand GetCommand()
        {
            IDbCommand command = factory.CreateCommand();
            if (currentTransaction != null)
            {
                command.Connection = currentTransaction.Connection;
                command.Transaction = currentTransaction;
            }
            return command;
        }

        private class SqlFactory : GentleSqlFactory { }
    }
}
