/*
 * Reads the build number and the id from the first row of system_information, returning an empty
 * string when the table, query, row or value is unavailable. The two methods share no state, and
 * each closes the reader it opens.
 */
using System.Data;
using Belveren.Helper.DatabaseUtilities;

namespace Belveren.WTO.DatabaseMaintenance
{
	public class WRDBVersionReader : IDBVersionReader
	{
		public WRDBVersionReader()
		{
		}

		#region IDBVersionReader Members

		public string GetDatabaseSchemaVersion(DatabaseConnection connection)
		{
			IDataReader dataReader = null;
			
			//WR 4.0 versions and later
			try
			{
				dataReader = connection.GetRecords("system_information", new string[] { "build_number" });
			}
			catch
			{}

			//only if above fails, maybe it is a Raptor database
			if (dataReader == null)
			{
				try
				{
					dataReader = connection.GetRecords("system_information", new string[] { "build_number" });
				}
				catch
				{}
			}

			if (dataReader != null)
			{
				try
				{
					dataReader.Read();
					// With no row, GetString throws, and the catch swallows it, so the method
					// returns an empty string.
					return dataReader.GetString(0);
				}
				catch
				{}
				finally
				{
					dataReader.Close();
				}
			}
			
			return "";
		}

		public string GetProductCode(DatabaseConnection connection)
		{
			string[] tables = connection.Schema.Tables;
			
			string systemTable = string.Empty;
			// The match ignores case but keeps the stored spelling of the table name for the
			// query.
			foreach (string values in tables)
			{
				if (values.ToLower().Equals("system_information"))
				{
					systemTable = values;
					break;
				}
			}
			
			if (systemTable.Length == 0)
			{
				return "";
			}

			IDataReader dataReader = null;
			try
			{
				dataReader = connection.GetRecords(systemTable, new string[] { "id" });
				if (dataReader != null)
				{
					try
					{
						dataReader.Read();

						// Errors here pass through the finally, which closes the reader, to the
						// outer catch, which returns an empty string.
						return dataReader.GetString(0);
					}
					finally
					{
						dataReader.Close();
					}
				}
			}
			catch
			{}
		
			return "";
		}
		#endregion
	}
}
