using System.Collections;

namespace Belveren.Helper.DatabaseMigration
{
	/// <summary>
	/// Defines the order and particular that the migrator provider will
	/// use to insert a table's records into a new database
	/// </summary>
	internal struct MigrationTask
	{
		/// <summary>
		/// The name of the table for the current task
		/// </summary>
		public string		TableName;

		/// <summary>
		/// An array of fields referencing a nullable field that
		/// need to be inserted as null due circular dependancy issues
		/// during the migration
		/// </summary>
		public ArrayList	NullFields;
	}
}
