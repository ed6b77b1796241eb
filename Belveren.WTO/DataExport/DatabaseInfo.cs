using System;
using Gentle.Framework;

namespace Belveren.WTO.DataExport
{
	/// <summary>
	/// Provides the ConnectionString based on the Provider States.
	/// </summary>
	public class DatabaseInfo
	{
		/// <summary>
		/// Returns the database connection string based on the type of database.
		/// </summary>
		public string DBConnectionString
		{
			get 
			{ 
				// An empty string means not set. The first read takes the Gentle broker's
				// connection string and keeps it in the field, so a later change on the broker is
				// not seen here unless the broker value was empty.
				return connectionString = ((connectionString.Length == 0)? Broker.Provider.ConnectionString : connectionString);
			}
			set 
			{
				connectionString = value;
			}
		}
		/// <summary>
		/// Returns the ProviderName.
		/// </summary>
		public string ProviderName
		{
			get
			{
				// Empty means not set. The name falls back to the Gentle broker's provider name
				// and is cached the same way as the connection string.
				providerName = (providerName.Length == 0)? Broker.ProviderName:providerName;
				return providerName;
			}
			set
			{
				providerName = value;
			}
		}
		/// <summary>
		/// Returns the DataProvider
		/// </summary>
		public DataAccess.DBProviders DataProvider
		{
			get
			{
				// NONE marks an unset provider. It is resolved once from the Gentle configuration
				// and then kept.
				dataProvider = ((dataProvider == DataAccess.DBProviders.NONE)? 
									GetDBProvidersAsPerGentleConfig() : dataProvider);
				return dataProvider; 
			}
			set
			{
				dataProvider = value;
			}
		}

		/// <summary>
		/// Returns the DataProvider based on the configured DB by the Gentle.Framework
		/// </summary>
		/// <returns></returns>
		private DataAccess.DBProviders GetDBProvidersAsPerGentleConfig()
		{
			string dbType = Broker.ProviderName;
			// Any provider name other than exactly "SQLServer" or "PostgreSQL" maps to ORACLE,
			// including names that are unknown or differ only in case.
			DataAccess.DBProviders dbProvider = DataAccess.DBProviders.ORACLE;
			if(dbType.Equals("SQLServer"))
			{
				dbProvider = DataAccess.DBProviders.MSSQLSERVER;
			}
			else if(dbType.Equals("PostgreSQL"))
			{
				dbProvider = DataAccess.DBProviders.PostgreSQL;
			}
			return dbProvider;
		}

		/// <summary>
		/// Member variable holding the connection string
		/// </summary>
		string connectionString = string.Empty;
		/// <summary>
		/// Memeber variable holding the DataProvide
		/// </summary>
		DataAccess.DBProviders dataProvider = DataAccess.DBProviders.NONE;
		/// <summary>
		/// Member variable holding the provider name
		/// </summary>
		string providerName = string.Empty;
	}

	/// <summary>
	/// Delegate fired when the csv row is inserted into the
	/// csv file.
	/// </summary>
	public delegate void CSVRowInserted();
	
	/// <summary>
	/// Names of the tables that are exported.
	/// </summary>
	internal enum ExportTable : byte
	{
		HolidayCalendar,
		Holiday,
		Category,
		Group
	};
}
