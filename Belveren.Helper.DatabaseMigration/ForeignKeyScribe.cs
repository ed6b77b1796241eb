using System;
using System.Collections;

namespace Belveren.Helper.DatabaseMigration
{
	/// <summary>
	/// Responsible for detecting and proccesing any nulled foreign keys in a rows
	/// </summary>
	internal class ForeignKeyScribe
	{
		private DatabaseMigrator migrator;
		private Hashtable nulledFieldUpdates = new Hashtable();
		/// <summary>
		/// This starts with a null table name, so the first call never matches it and always sets
		/// up a record.
		/// </summary>
		private NulledFieldTableRecord currentNulledFieldTableRecord = new NulledFieldTableRecord();

		/// <summary>
		/// The normal constructor for the foreign key scribe
		/// </summary>
		/// <param name="migrator">The migrator object</param>
		public ForeignKeyScribe(DatabaseMigrator migrator)
		{
			this.migrator = migrator;
		}

		/// <summary>
		/// Keeps record of the null foreign key values recorded
		/// </summary>
		public Hashtable RecordedForeignKeyUpdates
		{
			get { return this.nulledFieldUpdates; }
		}

		/// <summary>
		/// Records any nulled values for foreign keys in the row
		/// </summary>
		/// <param name="task">The migration task</param>
		/// <param name="row">The row to read</param>
		public void RecordForeignKeys(MigrationTask task, object [] row)
		{
			// Rows arrive grouped by table, so the current record is reused until the table
			// changes. The hashtable is consulted only then.
			if (!task.TableName.Equals(this.currentNulledFieldTableRecord.TableName))
			{
				if (!this.nulledFieldUpdates.Contains(task.TableName))
				{
					this.currentNulledFieldTableRecord = new NulledFieldTableRecord();
					this.currentNulledFieldTableRecord.TableName = task.TableName;

					// Get all the primary key fields
					this.currentNulledFieldTableRecord.PrimaryKeyFieldNames = new ArrayList();
					DatabaseFieldInfo [] fields = this.migrator.DatabaseSchema.GetFields(WhichDatabase.Destination, task.TableName);
					foreach (DatabaseFieldInfo info in fields)
					{
						if (info.IsPrimaryKey)
							this.currentNulledFieldTableRecord.PrimaryKeyFieldNames.Add(info.Name);
					}

					this.currentNulledFieldTableRecord.UpdateFieldNames = (ArrayList)task.NullFields.Clone();
					this.currentNulledFieldTableRecord.FieldRecords = new ArrayList();
					// The record is a struct, so the hashtable holds a boxed copy. Its ArrayLists
					// are shared by reference, which is why rows added through the current copy
					// are seen there too.
					this.nulledFieldUpdates.Add(task.TableName, this.currentNulledFieldTableRecord);
				}
				else
				{
					this.currentNulledFieldTableRecord = (NulledFieldTableRecord)this.nulledFieldUpdates[task.TableName];
				}
			}
	
			NulledFieldRecord fieldRecord = new NulledFieldRecord();
			fieldRecord.PrimaryKeyValues = new ArrayList();
			fieldRecord.FieldValues = new ArrayList();

			// Get the primary key values that are defined
			foreach (string pkField in this.currentNulledFieldTableRecord.PrimaryKeyFieldNames)
			{
				// Key values are read before any field is nulled. Primary-key fields are never in
				// NullFields, so these values stay intact.
				fieldRecord.PrimaryKeyValues.Add(row[this.migrator.DatabaseSchema.GetFieldIndex(WhichDatabase.Destination, task.TableName, pkField)]);
			}

			// Null all the fields that need that to preserve referential integrity
			foreach (string nullField in this.currentNulledFieldTableRecord.UpdateFieldNames)
			{
				int index = this.migrator.DatabaseSchema.GetFieldIndex(WhichDatabase.Destination, task.TableName, nullField);
				fieldRecord.FieldValues.Add(row[index]);
				row[index] = null;
			}

			// Add that row's foreign key update info
			this.currentNulledFieldTableRecord.FieldRecords.Add(fieldRecord);
		}
	}
}
