using System;
using System.Data;
using System.IO;
using System.Text;

namespace Belveren.WTO.Util
{
	/// <summary>Writes a report's table to a temporary CSV file, whose path the page then sends to the browser.</summary>
	public class PrintReportCSV
	{
		public string FileName { get; private set; }

		public void PrintReport(DataTable report, string reportName)
		{
			// The GUID keeps two reports with the same name from sharing a file. Nothing here
			// deletes the file.
			FileName = Path.Combine(Path.GetTempPath(), reportName + "_" + Guid.NewGuid().ToString("N") + ".csv");
			StringBuilder csv = new StringBuilder();
			AppendRow(csv, report.Columns.Count, delegate(int i) { return report.Columns[i].ColumnName; });
			foreach (DataRow row in report.Rows)
				AppendRow(csv, report.Columns.Count, delegate(int i) { return Convert.ToString(row[i]); });
			// File.WriteAllText without an encoding writes UTF-8 without a byte order mark.
			File.WriteAllText(FileName, csv.ToString());
		}

		private static void AppendRow(StringBuilder csv, int count, Func<int, string> value)
		{
			// The pages quote the values that need it (BasePage.ReturnCSVFormatedString).
			for (int i = 0; i < count; i++)
				csv.Append(i == 0 ? "" : Constants.REPORT_SEPERATOR).Append(value(i));
			csv.Append("\r\n");
		}
	}
}
