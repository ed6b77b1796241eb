/*
 * Numeric help topic IDs for the UI's screens.
 */
namespace Belveren.Resourcing.UI.Help
{
	public class HelpContext
	{
		public enum Id: int
		{
			Project = 1,
			User = 2,
			Skill = 3,
			SkillLevel = 4,
			TimeOff = 5,
			PermissionType= 6,
			MyCalendar = 7,
			BookTimeOff = 8,
			CalendarView = 9,
			BookTimeOffAdminList = 10,
			PermissionTypeList = 11,
			ProjectList = 12,
			UserList= 13,
			SkillLevelList = 14,						
			SkillList = 15,
			TimeOffList = 16,
			TimeOffBookings = 17, 
			Welcome = 18,
			CalendarProjectView = 19,
			BookTimeOffAdmin = 20,
			SystemPreference = 21,
			ResourceAllocationReport = 22,
			/// <summary>
			/// These four report entries share the value 22 with ResourceAllocationReport, so they
			/// compare equal to one another.
			/// </summary>
			ProjectBreakdownReport = 22,
			ConflictReport = 22,
			MyResourcesReport = 22,
			LicenseKey = 23
		}
	}
}
