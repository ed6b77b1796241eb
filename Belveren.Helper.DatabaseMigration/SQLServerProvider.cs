/*
 * Gives the migrator access to a SQL Server database through SqlClient. One connection is opened
 * lazily. When exclusive locking is requested, a serializable transaction is started on that
 * connection, every command is enlisted in it, and Close commits it. Schema information comes from
 * INFORMATION_SCHEMA queries run through CreateCommand, so those queries take part in the same
 * transaction. Each reader is closed before the next command runs on the shared connection.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;

namespace Belveren.Helper.DatabaseMigration
{
	internal class SQLServerProvider : IMigratorProvider
	{
		private string connectionString;
		/// <summary>
		/// When true, the connection carries a serializable transaction from open until Close
		/// commits it.
		/// </summary>
		private bool exclusiveLock;
		/// <summary>
		/// Set only when exclusiveLock is true; it belongs to the current connection.
		/// </summary>
		private SqlTransaction transaction;
		private SqlConnection connection;

		public SQLServerProvider(string connectionString, bool exclusiveLock)
		{
			this.connectionString = connectionString;
			this.exclusiveLock = exclusiveLock;
		}

		private SqlConnection Connection
		{
			get
			{
				if ( connection == null )
				{
					connection = new SqlConnection(connectionString);
					connection.Open();

					if ( exclusiveLock )
					{
						// The transaction begins right after opening, so every later command holds
						// serializable locks until Close.
						transaction = connection.BeginTransaction(IsolationLevel.Serializable);
					}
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
			SqlCommand command = Connection.CreateCommand();
			if ( exclusiveLock)
			{
				// SqlClient rejects commands on a connection with a pending local transaction
				// unless the transaction is attached to each one.
				command.Transaction = transaction;
			}

			return command;
		}

		public void Close()
		{
			try
			{
				if ( connection != null && ConnectionState.Open == connection.State )
				{
					if ( exclusiveLock )
					{
						// Committing happens before closing; any exception from either step is
						// swallowed and the connection is still dropped.
						transaction.Commit();
					}

					connection.Close();
				}
			}
			catch
			{
			}
			
			connection = null;
		}

		/// <summary>
		/// Returns all user tables from the database
		/// </summary>
		public string[] GetTables()
		{
			IDbCommand command = CreateCommand();
			command.CommandText = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_TYPE='BASE TABLE'";

			IDataReader reader = command.ExecuteReader();
			try
			{
				ArrayList tableNames = new ArrayList();

				while ( reader.Read() )
				{
					// In very old databases a dtproperties table may exist.  Filter it out
					// so that it doesn't create problems later on.
					if ( ! reader.GetString(0).Equals("dtproperties") )
					{
						tableNames.Add(reader.GetString(0));
					}
				}

				return (string[])tableNames.ToArray(typeof(string));
			}
			finally
			{
				reader.Close();
			}
		}

		public DatabaseFieldInfo[] GetFields(string table)
		{
			ArrayList pks = new ArrayList();

			IDbCommand command = CreateCommand();
			command.CommandText =
				@"SELECT kcu.COLUMN_NAME 
				FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS tc,
				INFORMATION_SCHEMA.KEY_COLUMN_USAGE kcu
				WHERE tc.CONSTRAINT_TYPE = 'PRIMARY KEY'
				AND tc.CONSTRAINT_NAME = kcu.CONSTRAINT_NAME AND tc.TABLE_NAME = @table";
			AddParameter(command, "@table", table);

			// This reader must be closed before the column query below runs, because the shared
			// connection allows only one open reader at a time.
			IDataReader reader = command.ExecuteReader();
			try
			{
				while ( reader.Read() )
				{
					pks.Add(reader.GetString(0));
				}
			}
			finally
			{
				reader.Close();
			}

			command = CreateCommand();
			command.CommandText =
				@"SELECT COLUMN_NAME, IS_NULLABLE, DATA_TYPE, CHARACTER_MAXIMUM_LENGTH
				FROM INFORMATION_SCHEMA.COLUMNS
				WHERE TABLE_NAME=@table";
			AddParameter(command, "@table", table);

			reader = command.ExecuteReader();
			try
			{
				ArrayList fields = new ArrayList();

				while ( reader.Read() )
				{
					DatabaseFieldInfo field = new DatabaseFieldInfo();
					field.Name = reader.GetString(0);
					// INFORMATION_SCHEMA reports nullability as the text "YES" or "NO".
					field.IsNullable = reader.GetString(1).Equals("YES");
					// A null CHARACTER_MAXIMUM_LENGTH, as for numeric columns, gives a length of
					// 0.
					field.Length = reader.IsDBNull(3) ? 0 : reader.GetInt32(3);
					field.DbType = SqlServerTypeToDbType(reader.GetString(2));
					field.IsPrimaryKey = pks.Contains(field.Name);

					fields.Add(field);
				}

				return (DatabaseFieldInfo[])fields.ToArray(typeof(DatabaseFieldInfo));
			}
			finally
			{
				reader.Close();
			}
		}

		public ForeignKey[] GetForeignKeys()
		{
			Hashtable fkTables = new Hashtable();
			Hashtable fkFields = new Hashtable();

			IDbCommand command = CreateCommand();
			// Each row is one column of a foreign key. Ordering by constraint and ordinal keeps
			// the columns of a composite key in their declared order as they are appended below.
			command.CommandText =
				@"SELECT tc.TABLE_NAME,
				tc.CONSTRAINT_NAME,
				kcu.COLUMN_NAME
				FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS tc,
				INFORMATION_SCHEMA.KEY_COLUMN_USAGE kcu
				WHERE tc.CONSTRAINT_TYPE = 'FOREIGN KEY'
				AND tc.CONSTRAINT_NAME = kcu.CONSTRAINT_NAME
				ORDER BY tc.CONSTRAINT_NAME,
				kcu.ORDINAL_POSITION";

			IDataReader reader = command.ExecuteReader();
			string constraintName;
			ArrayList fields;
			try
			{
				while ( reader.Read() )
				{
					constraintName = reader.GetString(1);

					fields = (ArrayList)fkFields[constraintName];
					if ( fields == null )
					{
						fields = new ArrayList();
						fkFields.Add(constraintName, fields);
					}
					fields.Add(reader.GetString(2));

					if ( !fkTables.Contains(constraintName) )
					{
						fkTables.Add(constraintName, reader.GetString(0));
					}
				}
			}
			finally
			{
				reader.Close();
			}

			ArrayList constraints = new ArrayList();
			// For each collected constraint, a second query finds the unique or primary key it
			// references through REFERENTIAL_CONSTRAINTS. That query can only run once the first
			// reader has been closed.
			foreach ( string constraint in fkTables.Keys )
			{
				command = CreateCommand();
				command.CommandText =
					@"SELECT tc.TABLE_NAME,
					kcu.COLUMN_NAME
					FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS tc,
					INFORMATION_SCHEMA.KEY_COLUMN_USAGE kcu,
					INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS rc
					WHERE tc.CONSTRAINT_NAME = kcu.CONSTRAINT_NAME
					AND rc.UNIQUE_CONSTRAINT_NAME = tc.CONSTRAINT_NAME
					AND rc.CONSTRAINT_NAME = @constraint
					ORDER BY kcu.ORDINAL_POSITION";
				AddParameter(command, "@constraint", constraint);

				reader = command.ExecuteReader();
				try
				{
					ArrayList foreignKeyFields = new ArrayList();
					string foreignKeyName = string.Empty;
					// Referenced columns come in ordinal order, matching FieldNames pairwise. The
					// referenced table name is taken from the last row, and it stays empty if no
					// row matches.
					while ( reader.Read() )
					{
						foreignKeyFields.Add(reader.GetString(1));
						foreignKeyName = reader.GetString(0);
					}

					ForeignKey fk = new ForeignKey();
					fk.TableName = (string)fkTables[constraint];
					fk.ReferencedTableName = foreignKeyName;
					fk.FieldNames = (string[])((ArrayList)fkFields[constraint]).ToArray(typeof(string));
					fk.ReferencedFieldNames = (string[])foreignKeyFields.ToArray(typeof(string));
					constraints.Add(fk);
				}
				finally
				{
					reader.Close();
				}
			}

			return (ForeignKey[])constraints.ToArray(typeof(ForeignKey));
		}

		public bool EnforceFieldLengths()
		{
			return false;
		}

		public void PrepDatabaseForMigration(WhichDatabase whichAmI)
		{
		}

		private static void AddParameter(IDbCommand command, string name, object value)
		{
			IDbDataParameter parameter = command.CreateParameter();
			parameter.ParameterName = name;
			// A null value is sent as DBNull.Value so the parameter is still bound.
			parameter.Value = value ?? DBNull.Value;
			command.Parameters.Add(parameter);
		}

		private DbType SqlServerTypeToDbType(string dataType)
		{
			// The match is exact and case-sensitive against DATA_TYPE. For example, "float" and
			// "real" map to Decimal, "timestamp" maps to Binary, and any type not listed here,
			// such as "date", throws.
			switch ( dataType )
			{
				case "bigint":
				case "bigint identity":
					return DbType.Int64;
				case "binary":
				case "timestamp":
				case "image":
				case "varbinary":
					return DbType.Binary;
				case "bit":
					return DbType.Boolean;
				case "char":
				case "nchar":
				case "ntext":
				case "nvarchar":
				case "text":
				case "varchar":
					return DbType.String;
				case "datetime":
				case "smalldatetime":
					return DbType.DateTime;
				case "decimal":
				case "decimal() identity":
				case "float":
				case "numeric":
				case "numeric() identity":
				case "real":
					return DbType.Decimal;
				case "int":
				case "int identity":
					return DbType.Int32;
				case "money":
				case "smallmoney":
					return DbType.Currency;
				case "smallint":
				case "smallint identity":
					return DbType.Int16;
				case "sql_variant":
					return DbType.Object;
				case "tinyint":
				case "tinyint identity":
					return DbType.Byte;
				case "uniqueidentifier":
					return DbType.Guid;
				default:
					throw new ApplicationException("Unrecognized type encountered: " + dataType);
			}
		}
	}
}
