using System;
using System.Collections;

namespace Belveren.Helper.DatabaseMigration
{
	/// <summary>
	/// Provides consistant quick access to the table and fields collections of a database
	/// </summary>
	internal class StructureCache
	{
		/// <summary>
		/// Each table list, field list and key list is fetched from its provider once and then
		/// reused. Later changes to either database are not seen by this instance.
		/// </summary>
		private IMigratorProvider source;
		private IMigratorProvider destination;
		private string[] sourceTablesCache;
		private Hashtable sourceFieldsCache = new Hashtable();
		private ForeignKey[] sourceForeignKeyCache;
		private string[] destinationTablesCache;
		private Hashtable destinationFieldsCache = new Hashtable();
		private ForeignKey[] destinationForeignKeyCache;

		/// <summary>
		/// Constructs a StructureCache for a given source and destination database
		/// </summary>
		/// <param name="source">The source database</param>
		/// <param name="destination">The destination database</param>
		public StructureCache(IMigratorProvider source, IMigratorProvider destination)
		{
			this.source = source;
			this.destination = destination;
		}

		/// <summary>
		/// Gets the names of the tables belonging to a database
		/// </summary>
		/// <param name="db">The database specifier</param>
		/// <returns>An array of table names the source of the database</returns>
		public string[] GetTables(WhichDatabase db)
		{
			// Source and destination are cached separately. A value outside the two throws.
			switch (db)
			{
				case WhichDatabase.Source:
					if (null != this.sourceTablesCache)
						return this.sourceTablesCache;
					else
						return this.sourceTablesCache = this.source.GetTables();
				case WhichDatabase.Destination:
					if (null != this.destinationTablesCache)
						return this.destinationTablesCache;
					else
						return this.destinationTablesCache = this.destination.GetTables();
				default:
					throw new ArgumentException("invalid database specifier");
			}
		}

		/// <summary>
		/// Gets the fields belonging to a table
		/// </summary>
		/// <param name="db">The database specifier</param>
		/// <param name="table">The name of the table</param>
		/// <returns>An array of field infos in the same order as their indexes</returns>
		public DatabaseFieldInfo [] GetFields(WhichDatabase db, string table)
		{
			switch (db)
			{
				case WhichDatabase.Source:
					// The Hashtable indexer returns null for a table not yet cached, which
					// triggers the fetch.
					DatabaseFieldInfo[] sourceFields = (DatabaseFieldInfo[])this.sourceFieldsCache[table];
					if (null != sourceFields)
						return sourceFields;
					else
					{
						sourceFields = this.source.GetFields(table);
						// Table names are cache keys compared case-sensitively, so "Orders" and
						// "orders" are fetched and cached separately.
						this.sourceFieldsCache.Add(table, sourceFields);
						return sourceFields;
					}
				case WhichDatabase.Destination:
					DatabaseFieldInfo[] destinationFields = (DatabaseFieldInfo[])this.destinationFieldsCache[table];
					if (null != destinationFields)
						return destinationFields;
					else
					{
						destinationFields = this.destination.GetFields(table);
						this.destinationFieldsCache.Add(table, destinationFields);
						return destinationFields;
					}
				default:
					throw new ArgumentException("invalid database specifier");
			}
		}

		/// <summary>
		/// Gets all the foreign keys defined in a database
		/// </summary>
		/// <param name="db">The database specifier</param>
		/// <returns>An array of foreign key relationships</returns>
		public ForeignKey [] GetForeignKeys(WhichDatabase db)
		{
			switch (db)
			{
				case WhichDatabase.Source:
					if (null != this.sourceForeignKeyCache)
						return this.sourceForeignKeyCache;
					else
						return this.sourceForeignKeyCache = this.source.GetForeignKeys();
				case WhichDatabase.Destination:
					if (null != this.destinationForeignKeyCache)
						return this.destinationForeignKeyCache;
					else
						return this.destinationForeignKeyCache = this.destination.GetForeignKeys();
				default:
					throw new ArgumentException("invalid database specifier");
			}
		}

		/// <summary>
		/// Gets the info of the specified field
		/// </summary>
		/// <param name="db">The database specifier</param>
		/// <param name="table">The table specifier</param>
		/// <param name="field">The field specifier</param>
		/// <returns>The info of the specified field</returns>
		public DatabaseFieldInfo GetFieldInfo(WhichDatabase db, string table, string field)
		{
			// Names are compared exactly and case-sensitively. A field missing from the table
			// throws rather than returning a default.
			DatabaseFieldInfo [] fields = this.GetFields(db, table);
			foreach (DatabaseFieldInfo info in fields)
			{
				if (info.Name.Equals(field))
					return info;
			}
			throw new ApplicationException("Field info not found in " + db.ToString() + ": " + table + "." + field);
		}

		/// <summary>
		/// Gets the index of the specifed field
		/// </summary>
		/// <param name="db">The database specifier</param>
		/// <param name="table">The table specifier</param>
		/// <param name="field">The field specifier</param>
		/// <returns>The index of the specified field</returns>
		public int GetFieldIndex(WhichDatabase db, string table, string field)
		{
			// The index is the field's position in the provider's array. That matches the column
			// positions of a GetRecords call built from these same names, as Migrate does.
			DatabaseFieldInfo [] fields = this.GetFields(db, table);
			for (int i = 0; i < fields.Length; i++)
			{
				if (field.Equals(fields[i].Name))
					return i;
			}
			throw new ApplicationException("Field index not found in " + db.ToString() + ": " + table + "." + field);
		}
	}
}
