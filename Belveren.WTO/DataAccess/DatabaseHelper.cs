using System;
using System.Data;

///<summary>
/// A Generic Database Helper class that contains Helper methods to connect to SQLClient, OLEDB, ODBC.
/// Supports Parameterized Queries and methods to return DataSet.
///</summary>
namespace Belveren.WTO.DataAccess
{
    /// <summary>
    /// Defines Custom Database Helper
    /// </summary>
    public class DatabaseHelper
    {
        /// <summary>
        /// Holds the IDbTransaction Object
        /// </summary>
        private IDbTransaction dbTransaction = null;

        private IsolationLevel isolationLevel;
        private int commandTimeout;
        private string connString;
        private DBProviders dbProvider;

        /// <summary>
        /// Default Constructor. Initializes the Transaction Isolation Mode as Stand-alone, Command Timeout as 10 seconds and sets connection type as OLEDB.
        /// </summary>
        public DatabaseHelper()
        {
            TransactionIsolationLevel = IsolationLevel.Unspecified;
            CommandTimeOut = 10;
            // This constructor leaves ConnectionString null, so it must be set before any query
            // runs. Otherwise the OLEDB Replace call fails.
            Provider = DBProviders.OLEDB;
        }

        /// <summary>
        /// Non-default Constructor. 
        /// </summary>
        public DatabaseHelper(string connectionString, DBProviders provider)
        {
            ConnectionString = connectionString;
            TransactionIsolationLevel = IsolationLevel.Unspecified;
            CommandTimeOut = 10;
            Provider = provider;
        }

        ///<summary>
        /// Connection string to Database
        ///</summary>
        public string ConnectionString
        {
            set { connString = value; }
            get { return connString; }
        }

        ///<summary>
        /// Command Timeout for all the queries. Default is 10 seconds
        ///</summary>
        public int CommandTimeOut
        {
            set { commandTimeout = value; }
            get { return commandTimeout; }
        }

        ///<summary>
        /// Transaction Isolation level is read/set before Transaction begins.
        ///</summary>
        public IsolationLevel TransactionIsolationLevel
        {
            set { isolationLevel = value; }
            get { return isolationLevel; }
        }

        /// <summary>
        /// Database Type - SQLClient, OLEDB, ODBC
        /// </summary>
        public DBProviders Provider
        {
            set { dbProvider = value; }
            get { return dbProvider; }
        }

        #region Access and OLEDB specific Connection String manipulation.

        /// <summary>
        /// Remove the "Maintain Connection" from the connection string, if connection to Access (OLEDB). 
        /// </summary>
        private void ProcessConnectionStringForOLEDB()
        {
            // Only the exact text "Maintain Connection=1;" is removed, and the result is written
            // back to ConnectionString, so the change lasts for later calls. Example: "Data
            // Source=a.mdb;Maintain Connection=1;User ID=x" becomes "Data Source=a.mdb;User ID=x".
            // A second call finds nothing to remove.
            ConnectionString = (Provider == DBProviders.OLEDB) ? ConnectionString.Replace("Maintain Connection=1;", "") : ConnectionString;
        }

        #endregion


        private void PrepareAll(	ref IDbCommand dbAdaptertabaseCommand, 
                                ref IDbConnection dbAdaptertabaseConnection, 
                                string strSQL, 
                                CommandType cmdType, 
                                IDataParameter[] parameterArray)
        {
            // The connection string must be processed before the connection is created, because
            // the connection is built from ConnectionString as it stands at that moment.
            ProcessConnectionStringForOLEDB();
            dbAdaptertabaseConnection = ProviderFactory.GetConnection(Provider, ConnectionString);

            // The connection is opened before the command is built on it. Callers receive both
            // through ref so they can dispose them even if a later step fails.
            dbAdaptertabaseConnection.Open();

            dbAdaptertabaseCommand = ProviderFactory.GetCommand(strSQL, cmdType, CommandTimeOut, parameterArray, Provider, dbAdaptertabaseConnection);
        }


        ///<summary>
        ///Returns true if the current instance of the data helper class is in transaction.
        ///</summary>
        public bool IsInTransaction()
        {
            // This is true only while the dbTransaction field holds an object.
            return (dbTransaction == null) ? false : true;
        }

        /// <summary>
        /// Return Dataset populated with the output of ExecuteAndReturnDataSet() method. 
        /// </summary>
        /// <param name="strSQL">SQL Query</param>
        /// <param name="cmdtype">Command Type (SQL Text or Stored Procedure)</param>
        /// <returns>Dataset</returns>
        public DataSet ExecuteAndReturnDataSet(string strSQL, CommandType cmdtype)
        {
            return ExecuteAndReturnDataSet(strSQL, cmdtype, null);
        }

        /// <summary>
        /// Return Dataset populated with the output of ExecuteAndReturnDataSet() method. 
        /// </summary>
        /// <param name="strSQL">SQL Query</param>
        /// <param name="cmdtype">Command Type (SQL Text or Stored Procedure)</param>
        /// <param name="parameterArray">Array of Parameters</param>
        /// <returns></returns>
        public DataSet ExecuteAndReturnDataSet(string strSQL, CommandType cmdtype, IDataParameter[] parameterArray)
        {
            // A new DataSet is created on each call, and Fill adds the result tables to it.
            DataSet dbDataSet = new DataSet("dbAdaptertaSet");

            ExecuteAndReturnDataSet(dbDataSet, strSQL, cmdtype, parameterArray);
            return dbDataSet;
        }

        /// <summary>
        /// Populate the Dataset
        /// </summary>
        /// <param name="ds">Dataset</param>
        /// <param name="strSQL">SQL Query</param>
        /// <param name="cmdtype">Command Type (SQL Text or Stored Procedure)</param>
        /// <param name="parameterArray">Array of Parameters</param>
        private void ExecuteAndReturnDataSet(DataSet ds, string strSQL, CommandType cmdtype, IDataParameter[] parameterArray)
        {
            IDbDataAdapter dbAdapter				= null;
            IDbCommand dbAdaptertabaseCommand       = null;
            IDbConnection dbAdaptertabaseConnection = null;

            try
            {
                // The adapter is obtained before any connection exists, so a failure here leaves
                // nothing open to close.
                dbAdapter = ProviderFactory.GetAdapter(Provider);

                PrepareAll(ref dbAdaptertabaseCommand, ref dbAdaptertabaseConnection, strSQL, cmdtype, parameterArray);

                dbAdapter.SelectCommand = dbAdaptertabaseCommand;
                dbAdapter.Fill(ds);
            }
            catch (System.Exception e)
            {
                // HandleExceptions always rethrows, so every failure reaches the caller and the
                // finally block still runs.
                HandleExceptions(e);
            }
            finally
            {
                if (!IsInTransaction() && dbAdaptertabaseConnection != null)
                {
                    //Close the database connection only if it is not in transaction. 
                    //If transaction is in progress, don't close it as we cannot use the same connection after it is closed.
                    dbAdaptertabaseConnection.Close();
                    dbAdaptertabaseConnection.Dispose();
                }

                // The command and the adapter are disposed on every call, whether or not a
                // transaction is in progress.
                if (dbAdaptertabaseCommand != null)
                    dbAdaptertabaseCommand.Dispose();
                if (dbAdapter != null)
                    ((IDisposable)dbAdapter).Dispose();
            }
        }

        private void HandleExceptions(Exception ex)
        {
            throw ex;
        }
    }
}
