using System;
using System.Collections;
using System.Data;

using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Belveren.WTO.Util;

namespace Belveren.WTO.DataExport.Holiday
{
	/// <summary>
	/// Implementation class to export the Holiday Calendars to CSV file.
	/// It inherits the DataCollection class to implement the specific requirements to export 
	/// Holiday Calendar's data
	/// </summary>
	public class HolidayList : DataCollection
	{
		private DataTable holidayCalendarTable = null;
		private DataTable holidayTable = null;

		/// <summary>
		/// Constructor. Initializes variables to default values.
		/// Fills the HolidayCalendar datatable and Holiday datatable
		/// </summary>
		public HolidayList()
		{
			exportType = "holiday calendars";
			// Must equal the value of ExportColumns.HolidayCalendarName.
			keyDataColumnName = "HolidayCalendarName";
			holidayCalendarTable = new DataTable(ExportTable.HolidayCalendar.ToString());
			holidayTable = new DataTable(ExportTable.Holiday.ToString());
			// Runs after both tables exist, because it adds their columns.
			CreateTableStructure();
		}

		/// <summary>
		/// Creates the DataTable structure of the HolidayCalendar and Holiday Table 
		/// </summary>
		private void CreateTableStructure()
		{
			CreateTableStructure(ExportColumns.HolidayCalendarColumnNames,holidayCalendarTable,true);
			// This starting value is replaced on every pass of the loop.
			Type columnDataType = typeof(System.DateTime);;
			foreach (string columnName in ExportColumns.HolidayColumnNames)
			{
				// The literal must match ExportColumns.HolidayDate, or the date column gets the
				// string type.
				columnDataType = (columnName.Equals("HolidayDate")) ? typeof(System.DateTime): typeof(System.String);
				holidayTable.Columns.Add(columnName,columnDataType);
			}
		}

		/// <summary>
		/// Adds a single Holiday Calendar to the corresponding DataTable
		/// </summary>
		/// <param name="holidayCalendar">The instance of Holiday Calendar</param>
		private void AddHolidayCalendar(HolidayCalendar holidayCalendar)
		{
			// One number fills the calendar's Id and SLNO and every holiday's ForeignKeyId,
			// linking holidays to their calendar. It is consumed even when the calendar later
			// fails.
			sequenceNumber++;
			DataRow holidayCalendarRow = holidayCalendarTable.NewRow();
			holidayCalendarRow[ExportColumns.SLNO] = sequenceNumber.ToString();
			holidayCalendarRow[ExportColumns.HolidayCalendarName] = holidayCalendar.Name;
			holidayCalendarRow[ExportColumns.Enabled] =((holidayCalendar.Enabled) ? 
															 ENABLED : DISABLED); 
			holidayCalendarRow[ExportColumns.Id] = sequenceNumber.ToString();
			holidayCalendarTable.Rows.Add(holidayCalendarRow);
			DataRow holidayRow;
			// A calendar with no holidays yields only its calendar row.
			foreach (HolidayCalendarDetails holiday in holidayCalendar.Holidays)
			{
				holidayRow = holidayTable.NewRow();
				holidayRow[ExportColumns.ForeignKeyId] = sequenceNumber.ToString();
				holidayRow[ExportColumns.HolidayDescription] = holiday.Description;
				holidayRow[ExportColumns.HolidayDate] = holiday.HolidayDate.ToShortDateString();
				holidayRow[ExportColumns.HolidayIcon] = holiday.IconName;
				holidayTable.Rows.Add(holidayRow);
			}
		}
		/// <summary>
		/// exports the holiday calendars to csv file.
		/// </summary>
		/// <param name="list">An array list containing the guid's</param>
		/// <returns>exports the Data Log</returns>
		public override DataLog Export(ArrayList list)
		{
			ArrayList calendarList = new ArrayList();
			foreach (string guid in list)
			{
				calendarList.Add(HolidayCalendarRepository.FindById(guid));
			}
			// ToArray throws if any entry returned by FindById is not a HolidayCalendar.
			return Export((HolidayCalendar[])calendarList.ToArray(typeof(HolidayCalendar)));
		}
		/// <summary>
		/// Exports the given list of Holiday Calendars and writes to a .csv file
		/// </summary>
		/// <param name="calendars">List of Holiday calendars to be exported</param>
		/// <returns>DataLog Instance</returns>
		public DataLog Export(HolidayCalendar[] calendars)
		{
			foreach (HolidayCalendar calendar in calendars)
			{
				try
				{
					// A calendar that throws midway leaves its calendar row and any holidays
					// already added in the tables.
					AddHolidayCalendar(calendar);
				}
				catch (Exception exc)
				{
					// Three log entries are keyed by calendar name, and the export then continues
					// with the next calendar.
					exportLog.AppendLog(calendar.Name,LOG_FAILURE);
					exportLog.AppendLog(calendar.Name,string.Format(LOG_FAILURE_MSG,calendar.Name));
					exportLog.AppendLog(calendar.Name,exc.Message);
				}
			}
			sortTexts.Add(holidayTable.TableName,ExportColumns.HolidayDate); 
			// A DataTable can belong to only one DataSet, so a second Export on the same instance
			// throws here.
			exportDataSet.Tables.Add(holidayCalendarTable);
			exportDataSet.Tables.Add(holidayTable);
			WriteCSVFile();
			return exportLog;
		}

		/// <summary>
		/// Exports all the holiday calendars
		/// </summary>
		/// <returns>DataLog Instance</returns>
		public override DataLog Export()
		{
			HolidayCalendar[] holidayCalendars = HolidayCalendarRepository.FindAll();
			return Export(holidayCalendars);
		}
	}
}
