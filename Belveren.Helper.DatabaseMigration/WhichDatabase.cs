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

		/// <summary>
		/// A database of an older version that is brought up to date
		/// </summary>
		Outdated,
	}
}
