using System;
using System.Text;
using System.Data;

namespace Belveren.Helper.DatabaseMigration
{
	/// <summary>
	/// Translates and executes generic requests into database specfic requests
	/// </summary>
	internal class RequestTranslator
	{
		private DatabaseMigrator migrator;

		/// <summary>
		/// Constructing a request translator with reference to the migrator
		/// </summary>
		/// <param name="migrator">The migrator being used</param>
		public RequestTranslator(DatabaseMigrator migrator)
		{
			this.migrator = migrator;
		}
		/// <summary>
		/// Gets the record count of a given table
		/// </summary>
		/// <param name="whichDatabase">Source or destination database</param>
		/// <param name="tableName">The name of the table</param>
		/// <returns>The number of records in that database's table</returns>
		public long GetRecordCount(WhichDatabase whichDatabase, string tableName)
		{
			// Any value other than Destination selects the source.
			IMigratorProvider provider = (WhichDatabase.Destination == whichDatabase) ? migrator.Destination : migrator.Source;
			IDbCommand command = provider.CreateCommand();
			command.CommandText = "SELECT COUNT(*) FROM " + tableName;

			// ExecuteScalar's result is unboxed as int, so this succeeds only when the provider
			// returns COUNT(*) as a 32-bit integer. It is then widened to long.
			return (int)command.ExecuteScalar();
		}

		/// <summary>
		/// Deletes all the records out of a given table
		/// </summary>
		/// <param name="whichDatabase">Source or destination database</param>
		/// <param name="tableName">The name of the table</param>
		/// <returns>The number of rows deleted</returns>
		public int DeleteAllRecords(WhichDatabase whichDatabase, string tableName)
		{
			IMigratorProvider provider = (WhichDatabase.Destination == whichDatabase) ? migrator.Destination : migrator.Source;
			IDbCommand command = provider.CreateCommand();
			// Table and field names are placed into the SQL text as given, so they must already be
			// valid identifiers for the provider.
			command.CommandText = "DELETE FROM " + tableName;

			return command.ExecuteNonQuery();
		}

		/// <summary>
		/// Gets the records from the database
		/// </summary>
		/// <param name="whichDatabase">Source or destination database</param>
		/// <param name="tableName">The name of the table</param>
		/// <param name="fieldNames">The fields to get</param>
		/// <returns>An iterator on the return set</returns>
		public IDataReader GetRecords(WhichDatabase whichDatabase, string tableName, string [] fieldNames)
		{
			IMigratorProvider provider = (WhichDatabase.Destination == whichDatabase) ? migrator.Destination : migrator.Source;

			IDbCommand command = provider.CreateCommand();
			// Result columns come back in fieldNames order. The caller must close the reader.
			command.CommandText = "SELECT " + String.Join(", ", fieldNames) + " FROM " + tableName;

			return command.ExecuteReader();
		}

		/// <summary>
		/// Inserts a record into the database
		/// </summary>
		/// <param name="whichDatabase">Source or destination database</param>
		/// <param name="tableName">The name of the table</param>
		/// <param name="fieldNames">The field names</param>
		/// <param name="values">The values to insert</param>
		/// <returns>The number of rows modified</returns>
		public int InsertRecord(WhichDatabase whichDatabase, string tableName, string [] fieldNames, object [] values)
		{
			if (fieldNames.Length != values.Length)
				throw new ArgumentException("There must be the same number of values as fields");

			IMigratorProvider provider = (WhichDatabase.Destination == whichDatabase) ? migrator.Destination : migrator.Source;

			// This is how the SQL statement's going to look
			// INSERT INTO table_name (field1, field2) VALUES (@field1, @field2)

			IDbCommand command = provider.CreateCommand();
			// The closing parenthesis is appended after the loop. For fields a and b the text ends
			// as "VALUES (@a, @b)", with each parameter named after its field.
			command.CommandText = "INSERT INTO " + tableName + " (" + String.Join(", ", fieldNames) + ") VALUES (@" + String.Join(", @", fieldNames);

			// Create the parameters to the command
			for (int i = 0; i < fieldNames.Length; i++)
			{
				IDataParameter parameter = command.CreateParameter();
				parameter.ParameterName = "@" + fieldNames[i];

				// DbType comes from the schema of the same database and table, so every field name
				// must exist there or GetFieldInfo throws.
				parameter.DbType = this.migrator.DatabaseSchema.GetFieldInfo(whichDatabase, tableName, fieldNames[i]).DbType;
				// Null becomes DBNull so the provider writes SQL NULL. DBNull values taken from a
				// reader pass through unchanged.
				parameter.Value = (null == values[i]) ? System.DBNull.Value : values[i];

				command.Parameters.Add(parameter);
			}

			command.CommandText += ")";

			return command.ExecuteNonQuery();
		}

		/// <summary>
		/// Updates a row in the database
		/// </summary>
		/// <param name="whichDatabase">Source or destination database</param>
		/// <param name="tableName">The name of the table</param>
		/// <param name="fieldNames">The field names to update</param>
		/// <param name="values">The values to place in the fields</param>
		/// <param name="primaryKeyFieldNames">The field names of the primary key</param>
		/// <param name="primaryKeyValues">The values of the primary key fields</param>
		public void UpdateRecord(WhichDatabase whichDatabase, string tableName, string [] fieldNames, object [] values, string [] primaryKeyFieldNames, object [] primaryKeyValues)
		{
			if (fieldNames.Length != values.Length)
				throw new ArgumentException("There must be the same number of values as fields");

			// primaryKeyValues is checked and read only when key names are given.
			if ((null != primaryKeyFieldNames) &&
				(primaryKeyFieldNames.Length != primaryKeyValues.Length))
				throw new ArgumentException("There must be the same number of primary key values as fields");

			IMigratorProvider provider = (WhichDatabase.Destination == whichDatabase) ? migrator.Destination : migrator.Source;

			// This is how the SQL statement's going to look
			// UPDATE table_name SET field1 = @field1, field2 = @field2 WHERE key_field1=@key_field1 AND key_field2=@key_field2

			IDbCommand command = provider.CreateCommand();

			// Fill up the @'s for field names
			StringBuilder updateFields = new StringBuilder();
			for (int i = 0; i < fieldNames.Length; i++)
			{
				string fieldName = fieldNames[i];

				if (0 != updateFields.Length)
					updateFields.Append(", ");

				updateFields.Append(fieldName);
				updateFields.Append("=@");
				updateFields.Append(fieldName); // Parameter name

				IDataParameter parameter = command.CreateParameter();
				parameter.ParameterName = "@" + fieldName;

				parameter.DbType = this.migrator.DatabaseSchema.GetFieldInfo(whichDatabase, tableName, fieldName).DbType;
				parameter.Value = (null == values[i]) ? System.DBNull.Value : values[i];
				command.Parameters.Add(parameter);
			}

			// Fill up the @'s for the key fields
			// Note the key fields will never be all null
			StringBuilder primaryKeyMatch = new StringBuilder();
			// With no key names, no WHERE clause is built and every row in the table is updated.
			// DeleteDestinationDefaultData relies on this.
			if (null != primaryKeyFieldNames)
			{
				for (int i = 0; i < primaryKeyFieldNames.Length; i++)
				{
					string keyField = primaryKeyFieldNames[i];

					if (0 != primaryKeyMatch.Length)
						primaryKeyMatch.Append(" AND ");

					primaryKeyMatch.Append(keyField);

					// A null key value is matched with IS NULL and adds no parameter, since "=
					// NULL" matches no row.
					if (null != primaryKeyValues[i])
					{
						primaryKeyMatch.Append("=@");
						primaryKeyMatch.Append(keyField);

						IDataParameter parameter = command.CreateParameter();
						parameter.ParameterName = "@" + keyField;

						parameter.DbType = this.migrator.DatabaseSchema.GetFieldInfo(whichDatabase, tableName, keyField).DbType;
						parameter.Value = primaryKeyValues[i];
						command.Parameters.Add(parameter);
					}
					else
					{
						primaryKeyMatch.Append(" IS NULL");
					}
				}
			}

			// Example: "UPDATE t SET a=@a, b=@b WHERE id=@id".
			command.CommandText = "UPDATE " + tableName + " SET " + updateFields.ToString();

			if (0 != primaryKeyMatch.Length)
				command.CommandText += " WHERE " + primaryKeyMatch.ToString();

			command.ExecuteNonQuery();
		}
	}
}
