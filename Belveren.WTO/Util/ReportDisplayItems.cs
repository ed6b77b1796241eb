namespace Belveren.WTO.Util
{
	/// <summary>
	/// This class holds column names and values to be displayed in report.
	/// </summary>
	public class ReportDisplayItems
	{
		private string reportColumnName = "";
		private string reportColumnValue = "";

		/// <summary>
		/// When used with SourceToTargetMap(DataTable, ArrayList), columnName must match an
		/// existing DataTable column.
		/// </summary>
		public ReportDisplayItems(string columnName, string columnValue)
		{
			reportColumnName = columnName ;
			reportColumnValue = columnValue ;
		}

		public string ColumnName{
			get{return reportColumnName;}
		}

		public string ColumnValue{
			get{return reportColumnValue;}
		}
	}
}
