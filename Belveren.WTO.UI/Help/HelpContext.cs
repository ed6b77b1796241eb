/*
 * Defines the numeric identifiers of help topics as a nested enum; the class has no other members.
 */
#region Using


#endregion

namespace Belveren.WTO.UI.Help
{
	public class HelpContext
	{
		public enum Id
		{
			Undefined = 0,
			About = 1,
			/// <summary>
			/// Members after About take consecutive values by position, so AddCategory is 2 and
			/// ImportHolidayCalendars is 42; inserting a member before the end renumbers every
			/// later one.
			/// </summary>
			AddCategory,
			EmployeeType,
			User,
			AddGroup,
			HolidayCalendar,
			AddHoliday,
			PermissionType,
			ExceptionType,
			ChangePassword,
			CalendarDayView,
			ViewAddCategoryDetails,
			EmployeeDetailsReport,
			TimeOffStatusReport,
			DataImport,
			LicenseKey,
			EmailNotification,
			UserPreferences,
			SystemPreferences,
			CalendarMonthView,
			MyTimeOffBalance,
			PendingApprovals,
			TimeOffBalanceReportAsOf,
			TimeOffBalanceReport,
			GroupSetList,
			EmailNotificationList,
			EmployeeTypeList,
			HistoricalTimeOffs,
			HolidayCalendarList,
			UserList,
			PermissionTypeList,
			ListTimeOff,
			ExceptionTypeList,
			CalendarWeekView,
			ImportFileFormatCategories, 
			ImportFileFormatEmployees, 
			ExportCategories,
			ExportEmployees, 
			ExportHolidayCalendar, 
			ImportFileFormatHolidayCalendar, 
			ImportCategories, 
			ImportHolidayCalendars
		};
	}
}
