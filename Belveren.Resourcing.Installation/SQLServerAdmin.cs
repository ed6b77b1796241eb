using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using System.Text;

namespace Belveren.Resourcing.Installation
{
	public class SQLServerAdmin
	{
		public SQLServerAdmin()
		{
		}

		#region ODBC calls to enumerate available SQL servers
		[DllImport("odbc32.dll")] 
		private static extern short SQLAllocHandle(short hType, IntPtr inputHandle, out IntPtr outputHandle); 

		[DllImport("odbc32.dll")] 
		private static extern short SQLSetEnvAttr(IntPtr henv, int attribute, IntPtr valuePtr, int strLength); 


		[DllImport("odbc32.dll")] 
		private static extern short SQLFreeHandle(short hType, IntPtr handle);


		[DllImport("odbc32.dll", CharSet=CharSet.Ansi)] 
		private static extern short SQLBrowseConnect(IntPtr hconn, StringBuilder inString, short inStringLength, StringBuilder outString, short outStringLength, out short outLengthNeeded);
		#endregion


		#region Private helper methods

		/// <summary>
		/// Tests whether the current user is a member of the appropriate role and queries the server admin table
		/// to determine whether or not the user has admin rights.
		/// </summary>
		/// <param name="connection">The connection to the server.</param>
		/// <param name="stmt">The SQL statement to test whether the user is a member of.</param>
		/// <returns>A boolean value indicating whether or not the user is a member of the passed role.</returns>
		private bool TestUserInRole(SqlConnection connection, string stmt)
		{
			SqlCommand cmd = connection.CreateCommand();
			cmd.CommandText = stmt;
			object result = cmd.ExecuteScalar();

			// The role functions return NULL for an unknown role, which counts as not a member.
			if (result == null || DBNull.Value == result)
				return false;
			
			// A non-int scalar throws InvalidCastException here.
			return (1 == (int) result);
		}

		/// <summary>
		/// Returns the passed name as a bracket-quoted SQL identifier.
		/// </summary>
		private static string QuoteIdentifier(string name)
		{
			// Closing brackets are doubled so the name cannot end the quoting, e.g. "a]b" becomes
			// "[a]]b]"; null gives "[]".
			return "[" + (name ?? String.Empty).Replace("]", "]]") + "]";
		}

		#endregion


		/// <summary>
		/// Determines whether we can connect to the server, and if so whether or not the user
		/// has the necessary rights.
		/// </summary>
		/// <param name="connectionString">The connection string to the server</param>
		/// <param name="needAdminRights">Boolean value indicating whether or not we need to test for admin rights.</param>
		/// <returns>If the user has the necessary privileges then no errors will occur, otherwise an
		/// exception is thrown.</returns>
		/// <remarks>If the user does not have the admin rights an exception will be 
		/// thrown with a message indicating that the uesr doesn't have the necessary
		/// permissions to execute this test.</remarks>
		public bool TestSQLServerConnection(string connectionString, bool needAdminRights)
		{
		
			SqlConnection conn = new SqlConnection(connectionString);
			conn.Open();

			try
			{
				if (needAdminRights)
				{
					if (TestUserInRole(conn, "SELECT is_srvrolemember('sysadmin')"))
						return true;

					throw new Exception("User does not have sufficient privileges");
				}
				else
				{
					bool result = TestUserInRole(conn, "SELECT is_member('db_owner')");
					if(result)
						return true;
	
					throw new Exception("User does not have sufficient privileges");
				}
			}
			finally
			{
				conn.Close();
			}
		}

		/// <summary>
		/// Does the actual setup work, creating the database, create the login and linking it to the new
		/// database.
		/// </summary>
		/// <param name="databaseName">Passed to indicate the desired name of the database, updated to
		/// reflect the actual database name used on exit of the function.</param>
		/// <param name="userName">Passed to indicate the desired user name for SQL authentication, updated to
		/// reflect the actual login name used on exit of the function.</param>
		/// <param name="password">The password to assign to the login name.</param>
		public bool DoSetup(string adminConnectionString, ref string databaseName, ref string userName, string password)
		{
			// Create the connection  
			SqlConnection conn = new SqlConnection(adminConnectionString);
			conn.Open();

			try
			{
				// For both the login and database, determine if the current name is available.
				// This allows the user to install multiple instances of our application on a single
				// SQL server.

				databaseName = GetFreeObjectName(conn, "master..sysdatabases", databaseName);
				// The chosen names are written back to the ref arguments before anything is
				// created, so the caller sees them even if a later step throws.
				userName = GetFreeObjectName(conn, "master..syslogins", userName);

				// Create the database
				SqlCommand cmd = new SqlCommand("CREATE DATABASE " + QuoteIdentifier(databaseName), conn);
				// These steps run without a transaction; a failure after this point leaves the
				// database created.
				cmd.ExecuteNonQuery();

				// Switch to the newly created database and create the login
				cmd = new SqlCommand("USE " + QuoteIdentifier(databaseName), conn);
				cmd.ExecuteNonQuery();

				cmd = new SqlCommand("sp_addlogin", conn);
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.Parameters.Add("@loginame", SqlDbType.VarChar).Value = userName;
				cmd.Parameters.Add("@passwd", SqlDbType.VarChar).Value = password;
				cmd.Parameters.Add("@defdb", SqlDbType.VarChar).Value = databaseName;
				cmd.ExecuteNonQuery();

				// Link the new login with the new database as an owner
				cmd = new SqlCommand("sp_grantdbaccess", conn);
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.Parameters.Add("@loginame", SqlDbType.VarChar).Value = userName;
				cmd.ExecuteNonQuery();

				cmd = new SqlCommand("sp_addrolemember", conn);
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.Parameters.Add("@rolename", SqlDbType.VarChar).Value = "db_owner";
				cmd.Parameters.Add("@membername", SqlDbType.VarChar).Value = userName;
				cmd.ExecuteNonQuery();

				return true;
			}
			finally
			{
				conn.Close();
			}
		}
	
		/// <summary>
		/// Reassigns the passed object name (either a database name or a login name) until the resulting object
		/// creation does not fail.  Wrote this because I can't simply do this in the database anymore.
		/// </summary>
		/// <param name="connection">The connection to use to check database or server logins</param>
		/// <param name="table">The database table to evaluate the object name against (either "master..sysdatabases" or "master..syslogins")</param>
		/// <param name="objectName">The requested object name to create</param>
		/// <returns></returns>
		private string GetFreeObjectName(SqlConnection connection, string table, string objectName)
		{
			string newObjectName = objectName;
			
			// Tries the requested name, then the requested name with suffixes 2 upward, e.g. app,
			// app2, app3, never app23.
			for(int i = 2; i <= 10000; ++i)
			{
				SqlCommand cmd = connection.CreateCommand();
				// The table name is concatenated rather than parameterized, so only fixed catalog
				// names may be passed.
				cmd.CommandText = "SELECT * FROM " + table + " WHERE name = @name";
				// A null name is looked up as the empty string.
				cmd.Parameters.Add("@name", SqlDbType.NVarChar).Value = newObjectName ?? String.Empty;
				SqlDataReader rdr = cmd.ExecuteReader();
				bool hasRows = rdr.HasRows;
				rdr.Close();

				if(!hasRows)
					break;

				newObjectName = objectName + i.ToString();
			}
			return newObjectName;
		}

		/// <summary>
		/// Enumerates the available local SQL servers
		/// </summary>
		/// <returns>All available local SQL servers</returns>
		public string[] GetAvailableSQLServers()
		{
			string sqlServers = String.Empty;
			IntPtr hEnv = IntPtr.Zero;
			IntPtr hconn = IntPtr.Zero;
			StringBuilder browseBuf = new StringBuilder("DRIVER=SQL SERVER");
			StringBuilder outBuf = new StringBuilder(1024);
			short inStrLength = (short) browseBuf.Length;
			short outStrLength = 0;

			try
			{
				if (0 != SQLAllocHandle(1, hEnv, out hEnv))
					throw new Exception("Error retrieving SQL Server list");
				
				if (0 != SQLSetEnvAttr(hEnv, 200, (IntPtr) 3, 0))
					throw new Exception("Error retrieving SQL Server list");

				if (0 != SQLAllocHandle(2, hEnv, out hconn))
					throw new Exception("Error retrieving SQL Server list");

				// With "DRIVER=SQL SERVER" as the only input, SQLBrowseConnect returns 99
				// (SQL_NEED_DATA) when it lists the servers, so anything else is treated as
				// failure.
				if (99 != SQLBrowseConnect(hconn, browseBuf, inStrLength, outBuf, 1024, out outStrLength))
					throw new Exception("Error retrieving SQL Server list");

				// outStrLength reports the full length needed, so a longer list is fetched again
				// into a grown buffer.
				if (1024 < outStrLength)
				{
					outBuf.Capacity = (int) outStrLength;
					if (99 != SQLBrowseConnect(hconn, browseBuf, inStrLength, outBuf, outStrLength, out outStrLength))
						sqlServers = String.Empty;
				}

				sqlServers = outBuf.ToString();
				// The server names are the comma-separated text inside the first braces, e.g.
				// "Server={A,B}" gives "A,B"; without both braces the list is empty.
				int beginListIndex = sqlServers.IndexOf("{") + 1;
				int listLength = sqlServers.IndexOf("}") - beginListIndex;

				if (beginListIndex > 0 && listLength > 0)
					sqlServers = sqlServers.Substring(beginListIndex, listLength);
				else
					sqlServers = String.Empty;
			}
			finally
			{
				// The connection handle is freed before the environment it was allocated from.
				if (hconn != IntPtr.Zero)
					SQLFreeHandle(2, hconn);

				if (hEnv != IntPtr.Zero)
					SQLFreeHandle(1, hEnv);
			}
			// An empty list still gives a one-element array holding an empty string, never an
			// empty array.
			return sqlServers.Split(',');
		}
	}
}
