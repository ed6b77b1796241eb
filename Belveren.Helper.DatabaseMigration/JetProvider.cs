/*
 * Opens a Microsoft Jet (Access) database through OLE DB and reports its schema: user tables, each
 * table's columns with primary-key flags, and foreign keys grouped by constraint name. The
 * constructor rewrites the caller's connection string once. Commands and schema queries share one
 * lazily opened connection, and Close drops it so the next use reopens it. For the outdated
 * database, PrepDatabaseForMigration closes that connection and compacts and repairs the file
 * named by the data source through the ODBC installer API.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Runtime.InteropServices;

namespace Belveren.Helper.DatabaseMigration
{
	internal class JetProvider : IMigratorProvider
	{
		/// <summary>
		/// The rewritten string; it is used both to open the connection and to find the file to
		/// repair.
		/// </summary>
		private string connectionString;
		/// <summary>
		/// Null means not open; the Connection property creates and opens it on first use.
		/// </summary>
		private OleDbConnection connection;

		/// <summary>
		/// ODBC installer entry point, called only by CompactAndRepairDatabase.
		/// </summary>
		[DllImport("odbccp32.dll")]
		private static extern bool SQLConfigDataSource(uint hwndParent, uint request, string driver, string attributes);

		/// <summary>
		/// Parts are matched on their trimmed, lower-cased prefix and blanked rather than removed.
		/// For example, "Provider=P;Mode=Read;Data Source=a.mdb" with exclusiveLock becomes
		/// "Provider=P;;Data Source=a.mdb;Mode=Share Deny Read|Share Deny Write".
		/// </summary>
		public JetProvider(string connectionString, bool exclusiveLock)
		{
			//
			// Rewrite our connection string so it doesn't maintain a connection or
			// explicitly specify a mode
			//
			string[] parts = connectionString.Split(';');
			for ( int i = 0; i < parts.Length; i++ )
			{
				if ( exclusiveLock && parts[i].Trim().ToLower().StartsWith("mode") )
				{
					parts[i] = string.Empty;
				}

				// Any "Maintain Connection" setting is dropped even when no exclusive lock is
				// asked for.
				if ( parts[i].Trim().ToLower().StartsWith("maintain connection") )
				{
					parts[i] = string.Empty;
				}
			}
			
			this.connectionString = string.Join(";", parts);
			if ( exclusiveLock )
			{
				// Denying both reads and writes to others asks for exclusive use of the file.
				this.connectionString += ";Mode=Share Deny Read|Share Deny Write";
			}
		}

		private OleDbConnection Connection
		{
			get
			{
				if ( connection == null )
				{
					connection = new OleDbConnection(this.connectionString);
					connection.Open();
				}
				return connection;
			}
		}

		public string ConnectionString
		{
			get { return this.connectionString; }
		}

		public IDbCommand CreateCommand()
		{
			return Connection.CreateCommand();
		}

		/// <summary>
		/// Errors while closing are swallowed, and the field is cleared in every case.
		/// </summary>
		public void Close()
		{
			try
			{
				if ( connection != null && ConnectionState.Open == connection.State )
				{
					connection.Close();
				}
			}
			catch
			{
			}
			
			connection = null;
		}

		public string[] GetTables()
		{
			ArrayList tables = new ArrayList();

			// The restriction order is catalog, schema, table name, table type; only rows of type
			// TABLE are returned.
			DataTable schema = Connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[]{null, null, null, "TABLE"});

			foreach ( DataRow schemaRow in schema.Rows )
			{
				tables.Add(schemaRow["TABLE_NAME"]);
			}

			return (string[])tables.ToArray(typeof(string));
		}

		public DatabaseFieldInfo[] GetFields(string table)
		{
			ArrayList fields = new ArrayList();

			// The table name sits third in both restriction arrays.
			DataTable columns = Connection.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object[]{null, null, table, null});
			DataTable keys = Connection.GetOleDbSchemaTable(OleDbSchemaGuid.Primary_Keys, new object[]{null, null, table});

			// Primary key column names are gathered first so each column can be flagged with a
			// case-sensitive Contains test.
			ArrayList pks = new ArrayList();
			foreach ( DataRow row in keys.Rows )
			{
				pks.Add(row["COLUMN_NAME"]);
			}

			foreach ( DataRow row in columns.Rows )
			{
				DatabaseFieldInfo field = new DatabaseFieldInfo();
				field.Name = (string)row["COLUMN_NAME"];
				field.IsNullable = (bool)row["IS_NULLABLE"];
				// Columns without a character length, such as numbers and dates, get 0.
				field.Length = DBNull.Value == row["CHARACTER_MAXIMUM_LENGTH"] ? 0 : (long)row["CHARACTER_MAXIMUM_LENGTH"];
				// A type that has no mapping throws and aborts the whole call.
				field.DbType = OleDbTypeToDbType((OleDbType)row["DATA_TYPE"]);
				field.IsPrimaryKey = pks.Contains(field.Name);
				fields.Add(field);
			}

			return (DatabaseFieldInfo[])fields.ToArray(typeof(DatabaseFieldInfo));
		}

		/// <summary>
		/// Schema rows come one per column pair and are grouped by FK_NAME, with column order
		/// following row order. For example, rows (A.x to B.id) and (A.y to B.code) under "FK1"
		/// give TableName A, FieldNames {x, y}, ReferencedTableName B and ReferencedFieldNames {id,
		/// code}. The result order follows Hashtable key order, which is not defined.
		/// </summary>
		public ForeignKey[] GetForeignKeys()
		{
			Hashtable fkFields = new Hashtable();
			Hashtable fkTables = new Hashtable();
			Hashtable refFields = new Hashtable();
			Hashtable refTables = new Hashtable();

			// Six null restrictions ask for every foreign key in the database.
			DataTable keys = Connection.GetOleDbSchemaTable(OleDbSchemaGuid.Foreign_Keys, new object[6]);

			foreach ( DataRow row in keys.Rows )
			{
				string fkeyName = (string)row["FK_NAME"];
				ArrayList fkFieldList = (ArrayList)fkFields[fkeyName];
				ArrayList refFieldList = (ArrayList)refFields[fkeyName];

				if ( fkFieldList == null )
				{
					fkFieldList = new ArrayList();
					fkFields.Add(fkeyName, fkFieldList);

					refFieldList = new ArrayList();
					refFields.Add(fkeyName, refFieldList);
				}

				fkFieldList.Add(row["FK_COLUMN_NAME"]);
				refFieldList.Add(row["PK_COLUMN_NAME"]);

				// The table names come from the first row seen for each constraint name.
				if ( !fkTables.Contains(fkeyName) )
				{
					fkTables.Add(fkeyName, (string)row["FK_TABLE_NAME"]);
				}

				if ( !refTables.Contains(fkeyName) )
				{
					refTables.Add(fkeyName, (string)row["PK_TABLE_NAME"]);
				}
			}

			ArrayList constraints = new ArrayList();
			foreach ( string fkeyName in fkTables.Keys )
			{
				ForeignKey constraint = new ForeignKey();

				constraint.FieldNames = (string[])((ArrayList)fkFields[fkeyName]).ToArray(typeof(string));
				constraint.TableName = (string)fkTables[fkeyName];
				constraint.ReferencedTableName = (string)refTables[fkeyName];
				constraint.ReferencedFieldNames = (string[])((ArrayList)refFields[fkeyName]).ToArray(typeof(string));
				constraints.Add(constraint);
			}

			return (ForeignKey[])constraints.ToArray(typeof(ForeignKey));
		}

		public bool EnforceFieldLengths()
		{
			return false;
		}

		public void PrepDatabaseForMigration(WhichDatabase whichAmI)
		{
			// Only the outdated database is compacted and repaired; the other is left untouched.
			if ( WhichDatabase.Outdated == whichAmI )
			{
				CompactAndRepairDatabase();
			}
		}

		/// <summary>
		/// Maps OLE DB column types to DbType. Empty, Error and any unlisted value, such as
		/// array-flagged types, throw ApplicationException.
		/// </summary>
		private DbType OleDbTypeToDbType(OleDbType oleDbType)
		{
			switch ( oleDbType )
			{
				case OleDbType.Boolean:
					return DbType.Boolean;
				case OleDbType.TinyInt:
					return DbType.SByte;
				case OleDbType.UnsignedTinyInt:
					return DbType.Byte;
				case OleDbType.SmallInt:
					return DbType.Int16;
				case OleDbType.UnsignedSmallInt:
					return DbType.UInt16;
				case OleDbType.Integer:
					return DbType.Int32;
				case OleDbType.UnsignedInt:
					return DbType.UInt32;
				case OleDbType.BigInt:
					return DbType.Int64;
				case OleDbType.UnsignedBigInt:
					return DbType.UInt64;
				case OleDbType.Single:
					return DbType.Single;
				case OleDbType.Double:
					return DbType.Double;
				case OleDbType.Currency:
					return DbType.Currency;
				case OleDbType.Decimal:
				case OleDbType.Numeric:
					return DbType.Decimal;
				case OleDbType.VarNumeric:
					return DbType.VarNumeric;
				case OleDbType.DBDate:
					return DbType.Date;
				case OleDbType.DBTime:
					return DbType.Time;
				case OleDbType.Date:
				case OleDbType.DBTimeStamp:
				case OleDbType.Filetime:
					return DbType.DateTime;
				case OleDbType.Guid:
					return DbType.Guid;
				case OleDbType.BSTR:
				case OleDbType.Char:
				case OleDbType.WChar:
				case OleDbType.VarChar:
				case OleDbType.VarWChar:
				case OleDbType.LongVarChar:
				case OleDbType.LongVarWChar:
					return DbType.String;
				case OleDbType.Binary:
				case OleDbType.VarBinary:
				case OleDbType.LongVarBinary:
					return DbType.Binary;
				case OleDbType.IDispatch:
				case OleDbType.IUnknown:
				case OleDbType.Variant:
				case OleDbType.PropVariant:
					return DbType.Object;
				case OleDbType.Empty:
				case OleDbType.Error:
				// we ignore the remaining OleDb Array type flags
				default:
					throw new ApplicationException("Unrecognized OleDbType encountered: " + oleDbType);
			}
		}

		// unmanaged method to fix up MDB
		private void CompactAndRepairDatabase()
		{
			// Closing first releases this provider's hold on the file before the repair, and the
			// next use reopens it.
			Close();

			//
			// This code compacts and repairs the file referenced in the connection string
			//
			
			//
			// Parse the connection string for the data source, which should be the
			// MDB file
			//
			string[] parts = ConnectionString.Split(';');
			string mdbFile = string.Empty;
			for ( int i = 0; i < parts.Length; i++ )
			{
				string part = parts[i];
				// The first "data source" part that contains '=' wins, and its value is trimmed.
				// For example, " Data Source = C:\db.mdb" gives "C:\db.mdb".
				if ( part.Trim().ToLower().StartsWith("data source") )
				{
					int equalIndex = part.IndexOf('=');
					if ( -1 != equalIndex )
					{
						mdbFile = part.Substring(equalIndex+1).Trim();
						break;
					}
				}
			}

			//
			// Bail if we couldn't find the data source
			//
			if ( mdbFile.Length == 0 )
			{
				throw new ApplicationException("Repair database failed. Could not find data source.");
			}

			//
			// Call SQLConfigDataSource() ODBC routine to make the repair.
			//
			if ( !SQLConfigDataSource(0, 1, "Microsoft Access Driver (*.mdb)", "REPAIR_DB=\"" + mdbFile + "\"\x0000") )
			{
				throw new ApplicationException("Database compact and repair failed.  No error details available.");
			}		
		}
	}
}
