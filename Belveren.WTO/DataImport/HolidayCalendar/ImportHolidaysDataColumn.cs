#region System NameSpaces
using System.Collections;
#endregion

#region Platform Namespaces
using Belveren.Platform.Util;
#endregion

#region Application Namespaces
using Belveren.WTO.Util;
using Belveren.WTO.Persistence;
using Belveren.WTO.Model;
#endregion


namespace Belveren.WTO.DataImport.HolidayCalendar
{
    /// <summary>
    /// Header names of the holiday import CSV files, with one list for calendar rows and one for
    /// holiday rows. The string values must match the file headers exactly.
    /// </summary>
    public class ImportHolidaysDataColumn
    {
        #region Constructor
        public ImportHolidaysDataColumn() { }
        #endregion

        // The column names are according to the CSV file that have available on the import task.

        /// <summary>
        /// Entry Number.
        /// </summary>
        public const string EntryNo = "EntryNo";

        /// <summary>
        /// Holiday calendar Name.
        /// </summary>
        public const string HolidayCalendarName = "HolidayCalendarName";

        /// <summary>
        /// The header text is "Enabled", not the member name.
        /// </summary>
        public const string HolidayCalendarEnabled = "Enabled";

        /// <summary>
        /// Holiday Description.
        /// </summary>
        public const string HolidayDescription = "HolidayDescription";

        /// <summary>
        /// Holiday Date.
        /// </summary>
        public const string HolidayDate = "HolidayDate";

        /// <summary>
        /// Holiday Icon.
        /// </summary>
        public const string HolidayIcon = "HolidayIcon";
        
        #region holiday List
        private static ArrayList holidayCalendarColumns;
        /// <summary>
        /// The list is built on first read and the same instance is returned afterwards, so any
        /// change a caller makes to it is seen by every later caller.
        /// </summary>
        public static ArrayList HolidayCalendarColumnNames
        {
            get
            {
                if (holidayCalendarColumns == null)
                {
                    holidayCalendarColumns = ImportHolidaysDataColumn.GetHolidayCalendarColumnNames();
                }
                return holidayCalendarColumns;
            }
        }

       /// <summary>
        /// Get all the headers used in holiday calendar.
        /// </summary>
        /// <returns>Holiday calendar Column names</returns>
        public static ArrayList GetHolidayCalendarColumnNames()
        {
            // Each call builds a new list and replaces the cached one, so later reads of
            // HolidayCalendarColumnNames return this new instance.
            holidayCalendarColumns = new ArrayList();
            holidayCalendarColumns.Add(EntryNo);
            holidayCalendarColumns.Add(HolidayCalendarName);
            holidayCalendarColumns.Add(HolidayCalendarEnabled);
            return holidayCalendarColumns;
        }
         
        #endregion
        
        #region holiday List
        private static ArrayList holidayColumns;
        public static ArrayList HolidayColumnNames
        {
            get
            {
                if (holidayColumns == null)
                {
                    holidayColumns = ImportHolidaysDataColumn.GetHolidayColumnNames();
                }
                return holidayColumns;
            }
        }

        /// <summary>
        /// Get all the headers used in holiday.
        /// </summary>
        /// <returns>Holiday Column names</returns>
        public static ArrayList GetHolidayColumnNames()
        {
            // Each call replaces the cached holidayColumns list, just as
            // GetHolidayCalendarColumnNames does for the calendar list.
            holidayColumns = new ArrayList();
            
            holidayColumns.Add(HolidayDescription);
            holidayColumns.Add(HolidayDate);
            holidayColumns.Add(HolidayIcon);
            return holidayColumns;
        }
         
        #endregion
    }
}
