/*
 * Fills the export page's list with group sets for a category export or holiday calendars for a
 * holiday export, one row per item.
 */
using System.Data;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;

namespace Belveren.WTO.Util
{
	/// <summary>The items that the export page offers: ValueMember is the id, DisplayMember the name.</summary>
	public static class ExportHelper
	{
		public static DataTable ReturnExportList(Constants.ImportExportType exportType)
		{
			DataTable table = new DataTable();
			table.Columns.Add("ValueMember");
			table.Columns.Add("DisplayMember");
			// Any other export type gets the two columns and no rows.
			if (exportType == Constants.ImportExportType.CategoryExport)
				foreach (GroupSet groupSet in GroupSetRepository.FindAll())
					table.Rows.Add(groupSet.IdString, groupSet.Name);
			else if (exportType == Constants.ImportExportType.HolidayExport)
				foreach (HolidayCalendar calendar in HolidayCalendarRepository.FindAll())
					table.Rows.Add(calendar.IdString, calendar.Name);
			return table;
		}
	}
}
