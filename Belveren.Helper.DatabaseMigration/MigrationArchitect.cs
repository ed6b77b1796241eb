using System;
using System.Collections;

namespace Belveren.Helper.DatabaseMigration
{
	/// <summary>
	/// Performs migration calculations to apply (i.e. inserts null) to nullable fields missing references to be able
	/// to perform migrations on tables with circular dependencies.
	/// </summary>
	internal class MigrationArchitect
	{
		private DatabaseMigrator migrator;

		private ArrayList migrationTaskList;
		private Hashtable tablesInTaskList;
		private Hashtable foreignKeys;

		/// <summary>
		/// Constructs the migration architect with a reference to the migrator
		/// </summary>
		/// <param name="migrator">The migrator being used</param>
		public MigrationArchitect(DatabaseMigrator migrator)
		{
			this.migrator = migrator;
		}

		/// <summary>
		/// Maps each table name to an ArrayList of its foreign keys. Tables without keys have no
		/// entry, so lookups for them return null.
		/// </summary>
		private Hashtable ForeignKeys
		{
			get
			{
				if (null == this.foreignKeys)
				{
					this.foreignKeys = new Hashtable();
					ForeignKey [] keys = migrator.DatabaseSchema.GetForeignKeys(WhichDatabase.Destination);
					foreach (ForeignKey key in keys)
					{
						if (!this.foreignKeys.Contains(key.TableName))
						{
							this.foreignKeys.Add(key.TableName, new ArrayList());
						}
						((ArrayList)this.foreignKeys[key.TableName]).Add(key);
					}
				}
				return this.foreignKeys;
			}
		}

		/// <summary>
		/// Generates the migration task list
		/// </summary>
		/// <returns>An array list of MigrationTasks</returns>
		public ArrayList GenerateMigrationTaskList()
		{
			this.migrationTaskList = new ArrayList();
			this.tablesInTaskList = new Hashtable();
			// Each round adds at least one table or throws, so the loop ends within as many rounds
			// as there are tables.
			string [] tables = this.migrator.DatabaseSchema.GetTables(WhichDatabase.Destination);

			// Keep looping until all the tables have been added
			while (this.tablesInTaskList.Count < tables.Length)
			{
				// Must make it through the loop settings something at least once
				bool noChange = false;

				// Try to first add any tables that can be guarenteed to migrate with no foreign key conflicts
				foreach (string table in tables)
				{
					// noChange becomes true once any table is added this round. A table added
					// earlier in the same pass counts at once, so later tables in the pass can
					// follow it.
					if (!tablesInTaskList.Contains(table) &&
						AddTableMigration(table))
					{
						noChange = true;
					}
				}

				// If nothing is added, then try to add tables that have foreign keys with a bit of finesse
				if (!noChange)
				{
					// Reached only when the first pass added nothing, so every remaining table has
					// foreign keys.
					foreach (string table in tables)
					{
						if (!tablesInTaskList.Contains(table) &&
							AddTableMigrationNullForeignKeys(table))
						{
							noChange = true;
						}
					}
				}

				// Do a check to see if circular dependency is possible in the current setup
				if (!noChange)
				{
					// Neither pass could place a table. Every remaining one has a key to an
					// unplaced table that includes a primary-key or non-nullable field.
					throw new ApplicationException("Circular table dependencies detected with foreign keys in primary keys - functionality not supported");
				}
			}

			return this.migrationTaskList;
		}

		private bool AddTableMigrationNullForeignKeys(string table)
		{
			// Never null here, since only tables the first pass could not add reach this. A
			// self-referencing table ends up here and has its own key fields nulled.
			ArrayList curForeignKeys = (ArrayList)this.ForeignKeys[table];

			// Always go through this round of checks knowing it's okay to add them - that's the point of this method
			bool okayToAdd = true;

			// Make a list of the nullable fields to be used by the task - but add as foreign keys are discoved only
			ArrayList nullFields = new ArrayList();

			// Go through the table's foreign keys and make sure that they all have the tables migrated
			// In addition check all the nullable fields as we goalong
			foreach (ForeignKey key in curForeignKeys)
			{
				// Keys to tables already in the list need no nulling. Only keys to tables not yet
				// placed contribute fields.
				if (!this.tablesInTaskList.Contains(key.ReferencedTableName))
				{
					// Check if this foreign key's fields are nullable
					foreach (string fieldName in key.FieldNames)
					{
						DatabaseFieldInfo info = this.migrator.DatabaseSchema.GetFieldInfo(WhichDatabase.Destination, table, fieldName);

						// Primary-key fields must keep their values so the later UPDATE can find
						// the row, so a key through one blocks the table.
						if (info.IsPrimaryKey || !info.IsNullable)
						{
							// This foreign key cannot reference anything with a not nullable foreign key
							okayToAdd = false;
							break;
						}
						else
						{
							nullFields.Add(fieldName);
						}
					}

					if (!okayToAdd)
						break;
				}
			}

			// Add the migration task with the nulled fields
			if (okayToAdd)
			{
				MigrationTask task = new MigrationTask();
				task.TableName = table;
				task.NullFields = nullFields;
				this.migrationTaskList.Add(task);
				this.tablesInTaskList.Add(table, 1);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Attempts to add a migration of a table to the migration task list
		/// </summary>
		/// <param name="table">The name of the table</param>
		/// <returns>True if migration is added to the task list, false otherwise</returns>
		private bool AddTableMigration(string table)
		{
			ArrayList curForeignKeys = (ArrayList)this.ForeignKeys[table];

			// Always go through this round of checks knowing it's okay to add them - that's the point of this method
			bool okayToAdd = true;

			// Go through the table's foreign keys and make sure that they all have the tables migrated
			if (null != curForeignKeys)
			{
				foreach (ForeignKey key in curForeignKeys)
				{
					if (!this.tablesInTaskList.Contains(key.ReferencedTableName))
					{
						okayToAdd = false;
						break;
					}
				}
			}

			// Add the migration task
			if (okayToAdd)
			{
				MigrationTask task = new MigrationTask();
				task.TableName = table;
				this.migrationTaskList.Add(task);
				// NullFields stays null for these tasks, which is how Migrate and ProgressTracker
				// tell them apart from tasks with nulled fields.
				this.tablesInTaskList.Add(table, 1);
				return true;
			}

			return false;
		}
	}
}
