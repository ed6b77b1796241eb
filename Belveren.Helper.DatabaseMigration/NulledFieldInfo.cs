using System.Collections;

namespace Belveren.Helper.DatabaseMigration
{
	/// <summary>
	/// Collects the information about a table's nulled fields during migration to be used later to
	/// populate foreign keys
	/// </summary>
	internal struct NulledFieldTableRecord
	{
		/// <summary>
		/// The table name
		/// </summary>
		public string		TableName;

		/// <summary>
		/// The names of the primary key fields to use for uniquely updating
		/// rows in the database
		/// </summary>
		public ArrayList	PrimaryKeyFieldNames;

		/// <summary>
		/// The field names to update for each row
		/// </summary>
		public ArrayList	UpdateFieldNames;

		/// <summary>
		/// A list of the individual row and field updates required
		/// </summary>
		public ArrayList	FieldRecords;
	}


	/// <summary>
	/// Holds the information needed to update a one nulled field
	/// for a given row
	/// </summary>
	internal struct NulledFieldRecord
	{
		/// <summary>
		/// A list of the primary key values for the row
		/// </summary>
		public ArrayList	PrimaryKeyValues;

		/// <summary>
		/// The field values to update in the row
		/// </summary>
		public ArrayList	FieldValues;
	}
}
