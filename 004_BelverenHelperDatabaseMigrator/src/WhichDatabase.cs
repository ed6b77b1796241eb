namespace Belveren.Helper.DatabaseMigration
{
	/// <summary>
	/// Indicates whether or not some config applies to the source or destination database
	/// </summary>
	internal enum WhichDatabase
	{
		/// <summary>
		/// The source database
		/// </summary>
		Source,

		/// <summary>
		/// The destination database
		/// </summary>
		Destination,
	}
}
