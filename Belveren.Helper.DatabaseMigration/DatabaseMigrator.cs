using System;
using System.Reflection;
using System.Collections;
using System.Data;
using System.Text;

namespace Belveren.Helper.DatabaseMigration
{
	/// <summary>
	/// Handles the progress complete event
	/// </summary>
	/// <param name="percentageComplete">The current percentage of tasks that have compeleted</param>
	public delegate void ProgressHandler(int percentageComplete);

	/// <summary>
	/// Migrates a database between two providers
	/// </summary>
	public class DatabaseMigrator
	{
		/// <summary>
		/// Notify the caller of changes in progress (based on a percentage complete)
		/// </summary>
		public event ProgressHandler OnProgressUpdate;

		/// <summary>
		/// Both providers must be set before any schema, request or migration call. The Source and
		/// Destination properties throw until then.
		/// </summary>
		private IMigratorProvider source;
		private IMigratorProvider destination;
		private string destinationProvider;
		private StructureCache databaseSchema;
		private ProgressTracker progress;
		private RequestTranslator databaseRequest;
		private MigratorConfiguration configuration;
		private string configFileName;

		internal IMigratorProvider Source
		{
			get
			{
				if (null == source)
				{
					throw new ApplicationException("The source database has not been set up");
				}
				return source;
			}
		}

		internal IMigratorProvider Destination
		{
			get
			{
				if (null == destination)
				{
					throw new ApplicationException("The destination database has not been set up");
				}
				return destination;
			}
		}

		/// <summary>
		/// Built on first use from both providers. It then keeps that pair even if a provider is
		/// set again later.
		/// </summary>
		internal StructureCache DatabaseSchema
		{
			get
			{
				if (null == databaseSchema)
				{
					databaseSchema = new StructureCache(this.Source, this.Destination);
				}
				return databaseSchema;
			}
		}

		internal RequestTranslator DatabaseRequest
		{
			get
			{
				if (null == databaseRequest)
				{
					databaseRequest = new RequestTranslator(this);
				}
				return databaseRequest;
			}
		}

		/// <summary>
		/// Read lazily, so a missing or malformed config file only surfaces on the first call that
		/// needs it, not in the constructor.
		/// </summary>
		private MigratorConfiguration Configuration
		{
			get
			{
				if (null == configuration)
				{
					configuration = new MigratorConfiguration(this.configFileName);
				}
				return configuration;
			}
		}

		/// <summary>
		/// Creates a migrator with default setup up parameters
		/// </summary>
		public DatabaseMigrator()
		{
			this.configFileName = Assembly.GetExecutingAssembly().CodeBase.Substring(8) + ".config";
		}

		/// <summary>
		/// Creates a migrator with a specific config file
		/// </summary>
		/// <param name="configFile">The migrator config file</param>
		public DatabaseMigrator(string configFile)
		{
			this.configFileName = configFile;
		}

		/// <summary>
		/// Sets up the source database for migration
		/// </summary>
		/// <param name="provider">The provider name</param>
		/// <param name="connectionString">The connection string</param>
		public void SetSourceDatabase(string provider, string connectionString)
		{
			// The source provider is created with exclusiveLock set and the destination without
			// it. Both are closed again at the end of each public operation.
			source = GetProvider(provider, connectionString, true);
		}

		/// <summary>
		/// Sets up the destination database for migration
		/// </summary>
		/// <param name="provider">The provider name</param>
		/// <param name="connectionString">The connection string</param>
		public void SetDestinationDatabase(string provider, string connectionString)
		{
			destination = GetProvider(provider, connectionString, false);
			// The name is kept because the script runner takes a provider name rather than the
			// provider object.
			destinationProvider = provider;
		}


		/// <summary>
		/// Creates the appropriate schema in the destination database
		/// </summary>
		public void CreateDestinationSchema()
		{
			try
			{
				if (this.AreTheSameDatabase())
					throw new ApplicationException("Source and destination databases cannot be the same database");

				// The script is chosen by the source's schema version, so the destination is built
				// to match what Migrate will later copy from it.
				string creationScript = this.Configuration.GetCreationScript(this.GetProductVersion(WhichDatabase.Source));

				Belveren.Helper.DatabaseScript.DBScriptRunner scriptRunner = new Belveren.Helper.DatabaseScript.DBScriptRunner();

				// Forward progress events from the script runner (since it's slow)
				scriptRunner.OnProgressUpdate += new Belveren.Helper.DatabaseScript.ProgressHandler(this.FireProgressEvent);

				scriptRunner.ExecuteMWSScript(destinationProvider, Destination.ConnectionString, creationScript);
			}
			finally
			{
				Source.Close();
				Destination.Close();
			}
		}

		/// <summary>
		/// Gets the version of the source database
		/// </summary>
		/// <returns>The version string</returns>
		public string GetSourceDatabaseVersion()
		{
			try
			{
				return this.GetProductVersion(WhichDatabase.Source);
			}
			finally
			{
				Source.Close();
			}
		}

		/// <summary>
		/// Gets the version of the destination database
		/// </summary>
		/// <returns>The version string</returns>
		public string GetDestinationDatabaseVersion()
		{
			try
			{
				return this.GetProductVersion(WhichDatabase.Destination);
			}
			finally
			{
				Destination.Close();
			}
		}

		/// <summary>
		/// Performs the actual database migration
		/// </summary>
		public void Migrate()
		{
			try
			{
				if (this.AreTheSameDatabase())
					throw new ApplicationException("Source and destination databases cannot be the same database");

				// Versions are compared by which config mask they match, not as exact strings. A
				// version matching no mask, or several, throws.
				if (!this.Configuration.AreSameSchemaVersion(this.GetProductVersion(WhichDatabase.Source), this.GetProductVersion(WhichDatabase.Destination)))
					throw new ApplicationException("Source and destination database schemas are not the same version");

				// Calculate the order of the table inserts
				MigrationArchitect architect = new MigrationArchitect(this);
				// Every table comes after the tables it references, except for references that are
				// inserted as null and restored at the end.
				ArrayList migrationTaskList = architect.GenerateMigrationTaskList();

				// Calculate total work to be done
				this.progress = new ProgressTracker(this, migrationTaskList);

				// Recorder of nulled foreign keys
				ForeignKeyScribe scribe = new ForeignKeyScribe(this);

				// Get if the destination really enforces field lengths
				bool enforceTruncate = Destination.EnforceFieldLengths();

				// The tracker above counts source rows, and the deletes below report to it, so it
				// must exist first. From here on progress never reports below 1% while the
				// unmeasured prep runs.
				progress.DoingPrepWork();

				// Update DB versions to be known
				Source.PrepDatabaseForMigration(WhichDatabase.Source);
				Destination.PrepDatabaseForMigration(WhichDatabase.Destination);


				// Remove any default data in the destination
				this.DeleteDestinationDefaultData(migrationTaskList);


				// Iterate through each table and perform the inserts
				foreach (MigrationTask task in migrationTaskList)
				{
					// Nulled fields are restored later by an UPDATE keyed on the primary key, so
					// every destination table needs one. The check runs just before each table's
					// inserts, so earlier tables may already be copied when it throws.
					EnsureTableHasPrimaryKey(task.TableName);

					// Get all the fields from the destination database
					DatabaseFieldInfo[] fields = this.DatabaseSchema.GetFields(WhichDatabase.Destination, task.TableName);

					// The column list comes from the destination, so the source table must have
					// every destination column under the same name. Reader columns, rowValues and
					// fields then share one order, which TruncateFieldsToFit and the scribe rely
					// on.
					string[] fieldNames = new string[fields.Length];
					for (int i = 0; i < fields.Length; i++)
						fieldNames[i] = fields[i].Name;

					// This fetches all the records from a table
					IDataReader curRecords = this.DatabaseRequest.GetRecords(WhichDatabase.Source, task.TableName, fieldNames);

					try
					{
						// Copy the result values into this rows array
						object [] rowValues = new object[curRecords.FieldCount];

						// Copy each record over
						while (curRecords.Read())
						{
							// GetValues returns how many values were copied. A row yielding none
							// is skipped and not counted. rowValues is reused for every row, so
							// anything kept past the insert must be copied out, as the scribe
							// does.
							if (0 != curRecords.GetValues(rowValues))
							{
								// Make sure that values do not violate field lengths
								if (enforceTruncate)
									this.TruncateFieldsToFit(fields, rowValues);

								// Truncation runs first, so the values the scribe saves for the
								// later UPDATE are already cut to length. The scribe sets the
								// nulled fields to null in rowValues, so the insert stores null
								// there.
								if (null != task.NullFields)
									scribe.RecordForeignKeys(task, rowValues);

								this.DatabaseRequest.InsertRecord(WhichDatabase.Destination, task.TableName, fieldNames, rowValues);

								// Update progress
								progress.UnitOfWorkCompleted();
							}
						}
					}
					finally
					{
						// Make sure to close the data reader if anything bad went down
						curRecords.Close();
					}
				}

				// Update tables and rows with nulled fields
				foreach (NulledFieldTableRecord fkRecord in scribe.RecordedForeignKeyUpdates.Values)
				{
					foreach (NulledFieldRecord fieldRecord in fkRecord.FieldRecords)
					{
						// Runs once every table is filled, with one UPDATE per recorded row keyed
						// by its primary key. Each is the second unit of work the tracker allotted
						// to that row.
						this.DatabaseRequest.UpdateRecord(
							WhichDatabase.Destination,
							fkRecord.TableName,
							(string [])fkRecord.UpdateFieldNames.ToArray(typeof(string)),
							fieldRecord.FieldValues.ToArray(),
							(string [])fkRecord.PrimaryKeyFieldNames.ToArray(typeof(string)),
							fieldRecord.PrimaryKeyValues.ToArray());

						progress.UnitOfWorkCompleted();
					}
				}
			}
			finally
			{
				Source.Close();
				Destination.Close();
			}
		}

		/// <summary>
		/// Only the first row is read. Column 1 must equal the configured product code, and column
		/// 0 is returned as the version. No row, or another product's code, throws.
		/// </summary>
		private string GetProductVersion(WhichDatabase whichDatabase)
		{
			IDataReader result = this.DatabaseRequest.GetRecords(
				whichDatabase,
				this.Configuration.SchemaVersionTable,
				new string[] { this.Configuration.SchemaVersionField, this.Configuration.ProductCodeField });

			string versionString;
			try
			{
				if (!result.Read())
					throw new ApplicationException("Schema version could not be aquired, no rows returned");

				if (!result.GetString(1).Equals(this.Configuration.ProductCode))
					throw new ApplicationException("Schema version could not be aquired, database belongs to a different application");

				versionString = result.GetString(0);
			}
			finally
			{
				result.Close();
			}

			return versionString;
		}

		// If truncation is required, select the maximum number of characters possible from a string for a field
		private void TruncateFieldsToFit(DatabaseFieldInfo [] fields, object [] row)
		{
			// Get a type for quick comparisons only once
			Type stringType = typeof(string);

			// Note that truncation can only possibly occur for string values
			for (int i = 0; i < fields.Length; i++)
			{
				// GetValues delivers database nulls as DBNull, and the scribe only nulls values
				// after this runs, so row[i] is an object here.
				if (row[i].GetType().Equals(stringType))
				{
					// A Length of zero or less means no limit. Example: with Length 10, a
					// 15-character value keeps its first 10 characters.
					if (0 < fields[i].Length && ((string)row[i]).Length > fields[i].Length)
					{
						row[i] = ((string)row[i]).Substring(0, (int)fields[i].Length);
					}
				}
			}
		}

		private void DeleteDestinationDefaultData(ArrayList taskList)
		{
			// Null out nullable foreign keys (only can performed on ones where all the fields are nullable) to
			// get around circular table reference errors
			ForeignKey[] keys = this.DatabaseSchema.GetForeignKeys(WhichDatabase.Destination);
			// With no WHERE clause, this nulls the key's fields in every row of the referencing
			// table, so those references cannot block the deletes below. Keys with any
			// non-nullable field are left alone and rely on the reverse delete order.
			foreach (ForeignKey key in keys)
			{
				// Get false if any of the key's fields are not nullable
				bool isNullable = true;
				foreach (string fieldName in key.FieldNames)
				{
					DatabaseFieldInfo info = this.DatabaseSchema.GetFieldInfo(WhichDatabase.Destination, key.TableName, fieldName);

					if (!info.IsNullable)
					{
						isNullable = false;
						break;
					}
				}

				if (isNullable)
				{
					object [] nullFields = new object [key.FieldNames.Length];
					for (int i = 0; i < nullFields.Length; i++)
						nullFields[i] = null;

					this.DatabaseRequest.UpdateRecord(WhichDatabase.Destination, key.TableName, key.FieldNames, nullFields, null, null);
				}

				// Counted for every key, nulled or not, to match the one unit per key the tracker
				// allotted.
				progress.UnitOfWorkCompleted();
			}

			// Delete all the records in the destination database in the reverse
			// of the order in which they need to be re-inserted
			for (int i = taskList.Count - 1; i >= 0; i--)
			{
				this.DatabaseRequest.DeleteAllRecords(
					WhichDatabase.Destination,
					((MigrationTask)taskList[i]).TableName);
				progress.UnitOfWorkCompleted();
			}
		}

		private bool AreTheSameDatabase()
		{
			// True only when the provider classes match and the connection strings are identical
			// character for character.
			if (Source.GetType().Equals(Destination.GetType()) &&
				Source.ConnectionString == Destination.ConnectionString)
			{
				return true;
			}
			return false;
		}

		private void EnsureTableHasPrimaryKey(string table)
		{
			// Every destination table needs a primary key so that rows with nulled fields can be updated later
			DatabaseFieldInfo [] fields = this.DatabaseSchema.GetFields(WhichDatabase.Destination, table);
			foreach (DatabaseFieldInfo info in fields)
			{
				if (info.IsPrimaryKey)
					return;
			}

			throw new ApplicationException("Table '" + table + "' does not have a primary key defined");
		}

		private IMigratorProvider GetProvider(string name, string connectionString, bool exclusiveLock)
		{
			// Names are matched case-insensitively, e.g. "SqlServer" and "SQLSERVER" select the
			// same provider.
			switch (name.ToLower())
			{
				case "jet":
					return new JetProvider(connectionString, exclusiveLock);
				case "sqlserver":
					return new SQLServerProvider(connectionString, exclusiveLock);
				default:
					throw new ApplicationException("Provider '" + name + "' is not supported");
			}
		}

		/// <summary>
		/// Internal so ProgressTracker can raise the public event. It also receives the script
		/// runner's events during CreateDestinationSchema.
		/// </summary>
		internal void FireProgressEvent(int progress)
		{
			if (null != OnProgressUpdate)
				OnProgressUpdate(progress);
		}
	}
}
