using System;
using System.Collections;
using System.Data;
using System.Data.Common;

namespace Belveren.Helper.DatabaseUtilities
{
	/// <summary>
	/// A connection to a product database, named as Gentle.config names it: a provider (PostgreSQL, SQLServer
	/// or Jet) and a connection string.
	/// </summary>
	public class DatabaseConnection : IDisposable
	{
		private readonly DbConnection connection;

		/// <summary>
		/// The connection opens in the constructor, so a bad provider or connection string fails
		/// here. Dispose closes it.
		/// </summary>
		public DatabaseConnection(string provider, string connectionString)
		{
			connection = Factory(provider).CreateConnection();
			connection.ConnectionString = connectionString;
			connection.Open();
			Schema = new DatabaseSchema(connection);
		}

		/// <summary>
		/// Provider names must match exactly, case included.
		/// </summary>
		public static DbProviderFactory Factory(string provider)
		{
			switch (provider)
			{
				case "PostgreSQL": return Npgsql.NpgsqlFactory.Instance;
				case "SQLServer": return System.Data.SqlClient.SqlClientFactory.Instance;
				case "Jet": return System.Data.OleDb.OleDbFactory.Instance;
				default: throw new ArgumentException("Unknown database provider '" + provider + "'.");
			}
		}

		public DbConnection Connection
		{
			get { return connection; }
		}

		public DatabaseSchema Schema { get; private set; }

		/// <summary>The given columns of every row of a table.</summary>
		public IDataReader GetRecords(string table, string[] fields)
		{
			IDbCommand command = connection.CreateCommand();
			// Table and field names are put into the SQL as given, so they must already be in a
			// form the database accepts.
			command.CommandText = "SELECT " + string.Join(", ", fields) + " FROM " + table;
			return command.ExecuteReader();
		}

		public void Dispose()
		{
			connection.Dispose();
		}
	}

	/// <summary>The tables of a database.</summary>
	public class DatabaseSchema
	{
		private readonly DbConnection connection;

		internal DatabaseSchema(DbConnection connection)
		{
			this.connection = connection;
		}

		public string[] Tables
		{
			get
			{
				ArrayList names = new ArrayList();
				// Names come from the provider's own "Tables" schema collection, so what it lists
				// differs by provider.
				foreach (DataRow row in connection.GetSchema("Tables").Rows)
					names.Add(Convert.ToString(row["TABLE_NAME"]));
				return (string[])names.ToArray(typeof(string));
			}
		}
	}

	/// <summary>Reads which product and which version of its schema a database holds.</summary>
	public interface IDBVersionReader
	{
		string GetDatabaseSchemaVersion(DatabaseConnection connection);
		string GetProductCode(DatabaseConnection connection);
	}

	/// <summary>
	/// One step that brings a database from one release to the next. A step is named
	/// Update&lt;From&gt;To&lt;To&gt;, after the code names of the two releases.
	/// </summary>
	public abstract class SingleUpdateStep
	{
		protected SingleUpdateStep()
		{
			// Example: a type named UpdateAlphaToBeta gives FromRelease "Alpha" and ToRelease
			// "Beta". The split is at the first "To" after "Update", so a from-name must not
			// contain "To".
			string name = GetType().Name;
			int to = name.IndexOf("To", "Update".Length, StringComparison.Ordinal);
			if (!name.StartsWith("Update") || to < 0)
				throw new InvalidOperationException(name + " is not named Update<From>To<To>.");
			FromRelease = name.Substring("Update".Length, to - "Update".Length);
			ToRelease = name.Substring(to + 2);
		}

		public string FromRelease { get; private set; }
		public string ToRelease { get; private set; }
	}
}
