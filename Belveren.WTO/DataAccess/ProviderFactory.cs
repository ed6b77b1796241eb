using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Odbc;

namespace Belveren.WTO.DataAccess
{
    ///<summary>
    /// Specifies the Database Provider - SQKClient, OLEDB or ODBC.
    /// 1) ODBC connections can be used to connect to Oracle and DB2 databases.
    /// 2) OLEDB connections may be used to connect to MS Access and old versions of MS SQL Server (less than 7.0).
    ///</summary>
    public enum DBProviders
    {
        /// <summary>
        /// Values follow declaration order: ODBC=0, SQLClient=1, OLEDB=2, Unspecified=3,
        /// PostgreSQL=4. Inserting a member shifts every later value and every alias that uses it.
        /// </summary>
        ODBC,
        SQLClient,
        OLEDB,
        Unspecified,
        PostgreSQL,
        // The names that the data export gives the same providers.
        NONE = Unspecified,
        MSSQLSERVER = SQLClient,
        ORACLE = ODBC
    }

    /// <summary>
    /// Factory Class for data providers.
    /// 
    /// </summary>
    internal class ProviderFactory
    {
        ///<summary>
        ///Ensures no Instances of ProviderFactory can be made.
        ///</summary>
        private ProviderFactory() { }


		/// <summary>
		/// Returns a new, unopened connection with no connection string. Unspecified and any
		/// unlisted value get an OLE DB connection.
		/// </summary>
		public static IDbConnection GetConnection(DBProviders providers)
		{
			IDbConnection dbConn = null;
			DBProviders dbtype = providers;

			switch (dbtype)
			{
				case DBProviders.ODBC : 
					dbConn = new OdbcConnection();
					break;
					
				case DBProviders.SQLClient : 
					dbConn = new SqlConnection();
					break;

				case DBProviders.OLEDB : 
					dbConn = new OleDbConnection();
					break;

				case DBProviders.PostgreSQL : 
					// Needs the Npgsql assembly at run time.
					dbConn = new Npgsql.NpgsqlConnection();
					break;
                    
				default :	// By default treat the request as OLEDB
					dbConn = new OleDbConnection();
					break;                                        
                    
			}
			return dbConn;
		}

		public static IDbConnection GetConnection(DBProviders providers, string connectionString)
		{
			IDbConnection selectedDbConnection = GetConnection(providers);
			// The string must be in the format the chosen provider expects.
			selectedDbConnection.ConnectionString = connectionString;
			return selectedDbConnection;
		}

		public static IDbCommand GetCommand(DBProviders provider)
		{
			IDbCommand dbCommand = null;
			DBProviders dbtype = provider;

			switch (dbtype)
			{
				case DBProviders.ODBC : 
					dbCommand = new OdbcCommand();
					break;
					
				case DBProviders.SQLClient : 
					dbCommand = new SqlCommand();
					break;

				case DBProviders.OLEDB : 
					dbCommand = new OleDbCommand();
					break;

				case DBProviders.PostgreSQL : 
					dbCommand = new Npgsql.NpgsqlCommand();
					break;
                    
				default :	// By default treat the request as OLEDB
					dbCommand = new OleDbCommand();
					break;                                        
                    
			}
			return dbCommand;
		}

		/// <summary>
		/// Returns an IDbCommand object that can execute against the provider specified by 'provider'
		/// </summary>
        /// <param name="strdbCommandText">The text to execute. </param>
        /// <param name="dbCommandType">Command type (SQL Text or Stored Procedure)</param>
        /// <param name="dbCommandTimeout">Command Timeout (in seconds)</param>
        /// <param name="parameterArray">Array of Parameters</param>
        /// <param name="provider">Database Provider</param>
        /// <param name="dbConnection">Command object will use this connection to execute against </param>
		/// <returns>IDbCommand</returns>
		public static IDbCommand GetCommand(string strdbCommandText, CommandType dbCommandType, int dbCommandTimeout, IDataParameter[] parameterArray, DBProviders provider, IDbConnection dbConnection)
		{
            // The connection stays owned by the caller and must be of the same provider as the
            // command.
            IDbCommand dbCommand = GetCommand(provider);

            dbCommand.Connection = dbConnection;
			
			if(parameterArray != null)
			{
                foreach (IDataParameter p in parameterArray)
                {
                    // Parameters are added as given, so they must be the provider's own parameter
                    // type. A parameter object cannot sit in two commands' collections at once.
                    dbCommand.Parameters.Add(p);
                }
			}

            dbCommand.CommandType = dbCommandType;
            dbCommand.CommandText = strdbCommandText;

            return dbCommand;
		}



		public static IDbDataAdapter GetAdapter(DBProviders provider)
		{
			IDbDataAdapter dbAdapter = null;
			DBProviders dbType = provider;

			switch (dbType)
			{
				case DBProviders.ODBC : 
					dbAdapter = new OdbcDataAdapter();
					break;
					
				case DBProviders.SQLClient : 
					dbAdapter = new SqlDataAdapter();
					break;

				case DBProviders.OLEDB : 
					dbAdapter = new OleDbDataAdapter();
					break;

				case DBProviders.PostgreSQL : 
					dbAdapter = new Npgsql.NpgsqlDataAdapter();
					break;
                    
				default :	// By default Treat the request as OLEDB
					dbAdapter = new OleDbDataAdapter();
					break;                                        
				
			}
			
			return dbAdapter;
		}


		public static IDbDataParameter GetParameter(DBProviders provider)
		{
			IDbDataParameter dbDataParam = null;
			DBProviders dbType = provider;

			switch (dbType)
			{
				case DBProviders.ODBC : 
					dbDataParam = new OdbcParameter();
					break;
					
				case DBProviders.SQLClient : 
					dbDataParam = new SqlParameter();
					break;
                    
				case DBProviders.OLEDB : 
					dbDataParam = new OleDbParameter();
					break;

				default:	// By default treat the request as OLEDB
					dbDataParam = new OleDbParameter();
					break;
			}
			return dbDataParam;
		}

		public static IDbDataParameter GetParameter(string paramName, ParameterDirection paramDirection,
			object paramValue, DbType paramtype, string sourceColumn, short size, DBProviders provider)
		{
			IDbDataParameter dbDataParam = GetParameter(provider);

			dbDataParam.ParameterName = paramName;
			dbDataParam.DbType = paramtype;
			// A size of 0 or less keeps the provider's default size.
			if (size > 0)
				dbDataParam.Size = size;
			// Null leaves Value unset. Pass DBNull.Value to send a database null.
			if (paramValue != null)
				dbDataParam.Value = paramValue;
			dbDataParam.Direction = paramDirection;
			// Only an empty string is skipped; null passes this test and is assigned.
			if  (sourceColumn != "" )
				dbDataParam.SourceColumn = sourceColumn;
		
			return dbDataParam;
		}


		public static IDbTransaction GetTransaction(IDbConnection conn, System.Data.IsolationLevel transisolationLevel)
		{
			// The connection must already be open. Each command must then be given this
			// transaction.
			return conn.BeginTransaction(transisolationLevel);
		}

		/// <summary>
		/// Returned as object, so callers cast it to the provider's builder type.
		/// </summary>
		public static object GetCommandBuilder(DBProviders provider)
		{
			object DTypeCmdObject =null;
			DBProviders dbtype = provider;

			switch (dbtype)
			{
				case DBProviders.ODBC : 
					DTypeCmdObject = new OdbcCommandBuilder();
					break;
					
				case DBProviders.SQLClient : 
					DTypeCmdObject = new SqlCommandBuilder();
					break;

				case DBProviders.OLEDB : 
					DTypeCmdObject = new OleDbCommandBuilder();
					break;
                    
				default :					
					DTypeCmdObject = new OleDbCommandBuilder();
					break;                                        
                    
			}
			return DTypeCmdObject;
		}
    }
}
