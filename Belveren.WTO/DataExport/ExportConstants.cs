namespace Belveren.WTO.DataExport
{
	/// <summary>The names of the kinds of data that are exported, as the export log shows them.</summary>
	public static class ExportType
	{
		public const string CATEGORIES = "categories";
	}

	/// <summary>The column that identifies a row of an exported kind of data.</summary>
	public static class ExportKeys
	{
		/// <summary>
		/// Reuses the column constant, so the key and the exported column name always stay the same
		/// text.
		/// </summary>
		public const string CATEGORY = ExportColumns.CATEGORY;
	}
}
