using System.Data;

namespace Belveren.Helper.DatabaseMigration
{
	/// <summary>
	/// Interface for providers used in migration of data for a particular database
	/// </summary>
	internal interface IMigratorProvider
	{
		/// <summary>
		/// Factory method for creating a native command object for the given provider
		/// </summary>
		/// <returns>The command object</returns>
		IDbCommand CreateCommand();


		/// <summary>
		/// Performs any prep work required immediately before migration begins
		/// </summary>
		void PrepDatabaseForMigration(WhichDatabase whichAmI);


		/// <summary>
		/// Closes the data provider
		/// </summary>
		void Close();


		/// <summary>
		/// Gets the connection string used to open the database
		/// </summary>
		string ConnectionString { get; }


		/// <summary>
		/// Gets the names of the tables used by the database
		/// </summary>
		/// <returns>An array of table names</returns>
		string[] GetTables();


		/// <summary>
		/// Gets all the fields (and their data type and keyness) associated with a table
		/// </summary>
		/// <param name="table">The table of the fields</param>
		/// <returns>The fields available in the table</returns>
		DatabaseFieldInfo [] GetFields(string table);


		/// <summary>
		/// Gets the foreign keys defined in a database
		/// </summary>
		/// <returns>An array of foreign keys</returns>
		ForeignKey [] GetForeignKeys();

		/// <summary>
		/// Indicates if the provider truncates or errors when a given field will not fit
		/// </summary>
		/// <returns>True if the destination provider truncates</returns>
		bool EnforceFieldLengths();
	}
}
