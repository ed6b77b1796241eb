/*
 * Gathers the application's shared enums and constants, plus a few small helpers. Many enums
 * declare alias members that reuse an earlier member's number, so several names compare equal and
 * a switch may list only one of them. Later enums such as TimeOffStatus and TimeOffTracking take
 * their numbers by casting members of earlier enums, so renumbering a source enum renumbers them
 * too. Instances carry a selected timesheet period type and holiday icon, with properties listing
 * the choices. The static helpers fill a reporting-type drop-down, turn a TORResolution into
 * display text and list the days of the week.
 */
#region using directives

using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using Belveren.WTO.Globalization;
using Belveren.Platform.Model;

#endregion

namespace Belveren.WTO.Util
{
	/// <summary>
	///  This class contains constants for various fields of the application.
	/// </summary>
	public class Constants
	{

		/// <summary>
		/// Members have implicit values 0, 1 and 2 in declaration order, so inserting or reordering
		/// members changes any integer already stored or compared.
		/// </summary>
		public enum DayOff
		{
			Partial,
			HalfDay,
			FullDay
		}

		/// <summary>
		/// Explicit, contiguous numbers from 0 to 96. CustomIdentity pairs Login with
		/// ActionItemId.View through Security.Action.GetAction to build the action a user must hold
		/// to sign in, so these numbers must stay fixed once in use.
		/// </summary>
		public enum ActionId
		{
			Login							= 0,
			Employee						= 1,
			EmployeeType					= 2,
			Category						= 3,
			HistoricalTimeOffs				= 4,
			TimeOffType						= 5,
			PermissionType					= 6,
			HolidayCalendar					= 7,
			EmailNotification				= 8,
			SystemPreferences				= 9,
			ReplaceLicense					= 10,
			TimeOffApproveReject			= 11,            
			EmployeeDetailedReport			= 12,
			TimeOffBalanceReport			= 13,
			EmployeeTimeOffReport			= 14,
			TimeOffBalance					= 15,
			Calendar						= 16,
			RequestTimeOff					= 17,
			UserPreferences					= 18,
			ChangePassword					= 19,
			Add								= 20,
			AddEditChangePassword			= 21,
			AddEditListCategories			= 22,
			AddEditListEmailNotifications	= 23,
			AddEditListEmployeeTypes		= 24,
			AddEditListEmployees			= 25,
			AddEditListHistoricalTimeOffRequest	= 26,
			AddEditListHolidayCalendars		= 27,
			AddEditMyTimeOffRequest			= 28,
			AddEditPermissionTypes			= 29,
			AddEditSystemLicensingPreferences	= 30,
			AddEditSystemPreferences		= 31,
			AddEditTimeOffTypes				= 32,
			AddEditUserPreferences			= 33,
			AddPending						= 34,
			AdminPermTypes					= 35,
			AdminTemplates					= 36,
			AdminTimeOffAddRules			= 37,
			AdministrationData				= 38,
			AllEmployees_Id					= 39,
			Approval						= 40,
			ApproveAssignedTimeOffEntriesByOthers	= 41,
			ApproveTimeOff					= 42,
			BaseID							= 43,
			ControlPages					= 44,
			DefineTimeOffTypes				= 45,
			EMPLOYEE_TYPES					= 46,
			EditCost						= 47,
			EmployeeSecurity				= 48,
			ExceptionType					= 49,
			ExtendedReport					= 50,
			GroupList						= 51,
			GroupSet						= 52,
			Groups							= 53,
			Holidays						= 54,
			ImportHolidayCalendar			= 55,
			ListApproveDenyTimeOffRequest	= 56,
			MANAGE_USERS_AND_GROUP			= 57,
			ManageCalendarDataExport		= 58,
			ManageProjectDataExport			= 59,
			ManageUserDataExport			= 60,
			NavigateAdministration			= 61,
			NavigateEditEmployees			= 62,
			NavigateEditTimeOffTypes		= 63,
			NavigateEnterTimeOff			= 64,
			NavigateHierarchies				= 65,
			NavigateMyAccruals				= 66,
			NavigatePersonalPreferences		= 67,
			NavigateReports					= 68,
			NavigateViewCalendar			= 69,
			NavigateViewMyTimeOffRequests	= 70,
			NavigateViewTimeOffRequests		= 71,
			OvertimeAgainstSubordinates		= 72,
			Report							= 73,
			Reports							= 74,
			ReportsTemplate					= 75,
			RequestTOTAssignedByOthers		= 76,
			RiWTOTimeOffApprove				= 77,
			RiWTOTimeOffModify				= 78,
			SYSTEM_PREFERENCE				= 79,
			SelectEmployee					= 80,
			Supervisor						= 81,
			TimeOffAgainstSubordinates		= 82,
			TimeOffHistory					= 83,
			TimeOffReports					= 84,
			UserProfile						= 85,
			ViewCalendar					= 86,
			ViewCalendarForTimeOff			= 87,
			ViewCost						= 88,
			ViewEmployeeDetailsReport		= 89,
			ViewMyApprovals					= 90,
			ViewMyTimeOffBalance			= 91,
			ViewMyTimeOffRequests			= 92,
			ViewTimeOffBalanceAsOfReport	= 93,
			ViewTimeOffBalanceReport		= 94,
			ViewTimeOffDetailsReport		= 95,
			Team_ExceptionsAndTimeOffs		= 96
		}

		public enum ActionType
		{
			General						= 0,
			Administration				= 1,
			Timeoff						= 2,
			Approvals					= 3,
			Reports						= 4,
			Config						= 5,
			Historical					= 6,
			All_Employees				= 7,
			Employee_Timesheet			= 8,
			Supervisor					= 9,
			Time_Off					= 10
		}

		/// <summary>
		/// Look-alike names are separate numbers, not aliases: View is 0 and VIEW is 50, AddNew is
		/// 1 and Add is 13, so one cannot stand for the other in a comparison.
		/// </summary>
		public enum ActionItemId
		{
			View						= 0,
			AddNew						= 1,
			Edit						= 2,
			Delete						= 3,
			Submit						= 4,
			Reopen						= 5,
			Approve						= 6,
			Reject						= 7,
			Withdraw					= 8,
			Supervisor					= 9,
			AllEmployee					= 10,
			ShowCostData				= 11,
			APPROVE_TIME_SHEET			= 12,
			Add							= 13,
			AdministrationDataActionItemAccess	= 14,
			AllEmployees_AddAll_Id		= 15,
			AllItems					= 16,
			CREATE_EMPLOYEE				= 17,
			Categories					= 18,
			ChangPasswordActionItemAccess	= 19,
			Change						= 20,
			ChangePassword				= 21,
			Create						= 22,
			DefaultItem					= 23,
			EDIT_EMPLOYEE				= 24,
			Employee					= 25,
			EnterTORRequest				= 26,
			ExportItem					= 27,
			FinancialManager			= 28,
			ImportHolidayCalendar		= 29,
			ImportItem					= 30,
			LookInScope_AllEmployees	= 31,
			MANAGE						= 32,
			NONE						= 33,
			NoAccess					= 34,
			NotSpecified				= 35,
			Page						= 36,
			PostBillingToClient			= 37,
			PostBillingToHistory		= 38,
			ProjectManager				= 39,
			Read						= 40,
			Remove						= 41,
			SYSTEM_PREFERENCE_EDIT		= 42,
			Save						= 43,
			SelectAllEmployees			= 44,
			TimeOffLiability			= 45,
			TimeOffStatusReport			= 46,
			Update						= 47,
			User						= 48,
			UserSettingPageLink			= 49,
			VIEW						= 50,
			ViewCostSummary				= 51,
			ViewHolidayCalendars		= 52,
			ViewLiability				= 53,
			ViewOrEditDirectAndIndirect	= 54,
			ViewReports					= 55,
			ViewWriteAccess				= 56,
			Team_ExceptionsAndTimeOffs_HistoricalTimeOff_window	= 57,
			Team_ExceptionsAndTimeOffs_HistoricalTimeOff_ApprovedTimeOffRequestsRecords	= 58,
			Team_ExceptionsAndTimeOffs_HistoricalTimeOff_DeleteTimeOffRequestsRecords	= 59,
			Team_ExceptionsAndTimeOffs_HistoricalTimeOff_RejectTimeOffRequestsRecords	= 60,
			Team_ExceptionsAndTimeOffs_HistoricalTimeOff_ReopenTimeOffRequestsRecords	= 61,
			Team_ExceptionsAndTimeOffs_HistoricalTimeOff_SubmitTimeOffRequestsRecords	= 62
		}
		/// <summary>
		/// Backed by byte, so a cast to byte keeps the 0 or 1 value without narrowing.
		/// </summary>
		public enum IsPending : byte
		{
			No = 0,
			Yes = 1
		}

        /// <summary>
        /// Numbering starts at 1, so default(WorkflowType), which is 0, is not a named member.
        /// </summary>
        public enum WorkflowType
        {
            Timeoff = 1,
            Timesheet = 2
        }

		/// <summary>
		/// Expired, UserAction and PermissionChange are implicitly 0, 1 and 2. SessionExpired is an
		/// alias of Expired, so both equal 0 and a switch can hold a case for only one of them.
		/// </summary>
		public enum LogOutReason : byte
		{
			Expired,
			UserAction,
			PermissionChange,
			SessionExpired = Expired
		}

        /// <summary>
        /// Single-letter codes, each different, so a stored code can be matched by plain string
        /// comparison; that comparison is case-sensitive.
        /// </summary>
        public const string ALLOWEDDAYS_HAPPENED = "Z";
        public const string ACCRUALS_HAPPENED = "A";
        public const string RESET_HAPPENED = "R";
        public const string GROUP_SEPERATOR = ";";
        public const string PANEL_OPENED = "O";
        public const string PANEL_CLOSED = "C";

        public const int MAX_UNICODE_CHAR_LENGTH = 4000;
        public const string REPORT_SEPERATOR = ",";

        public const string ROOT_USER_NAME="root" ;
        public const string REPORT_DISABLED_TEXT = "*";
        public const string NOT_APPLICABLE = "--";
		/// <summary>
		/// Two independent limits: the general future range is 2 years while the accrual range is
		/// 50, so changing one leaves the other as it is.
		/// </summary>
		public	const int MAX_FUTURE_YEARS = 2;
        public const int MAX_ACCRUAL_FUTURE_YEARS = 50;
        /// <summary>
        /// A .NET custom format giving a two-digit month, a two-digit day and a four-digit year; an
        /// unescaped '/' in such a format is replaced by the current culture's date separator when
        /// formatting.
        /// </summary>
        public const string DEFAULT_DATE_FORMAT = "MM/dd/yyyy";
        public const int DEFAULT_RECORDS_PERPAGE = 10;
        public const int DEFAULT_ITEMS_PERLIST = 50;

        public const double DEFAULT_WORKING_HOURS = 8;

        /// <summary>
        /// Used as a pair: START + text + END wraps the text in a font element carrying the
        /// DisabledText class. Emitting one without the other leaves unbalanced markup.
        /// </summary>
        public const string REPORT_DISABLED_SPAN_START = "<font class='DisabledText'>";
        public const string REPORT_DISABLED_SPAN_END = "</font>";
        /// <summary>
        /// -1 lies outside ResetValueType's range of 0 to 3, so it cannot be mistaken for a real
        /// reset type.
        /// </summary>
        public const int RESET_VALUE_TYPE_NOT_APPLICABLE = -1;
        public const string STATE_PREFIX = "STATE_";
        public const int MIN_DECIMAL_PLACES = 3;
		public const int MAX_DECIMAL_PLACES_DISPLAY = 2;
		public const int MAX_TEXT_WIDTH_PANEL = 15;
        public const int MAX_TEXT_WIDTH_EXPORT = 50;

		public const string DEFAULT_PASSWORD = "password";
		public const int USER_NAME_LENGTH = 254;

		/// <summary>
		/// These are static fields, not constants, so one value is shared by every request in the
		/// application domain and can be reassigned at run time. Until something assigns them,
		/// BYPASS_SYNC_KEYWORD and CHECKBOX_TEXT_SPACE are null and APP_MIN_DATE is
		/// DateTime.MinValue.
		/// </summary>
		public static string BYPASS_SYNC_KEYWORD;
		public static string SYNC_CONTROL_KEYWORD = "sync_control_keyword";
		public static DateTime APP_MIN_DATE;
        public static string CHECKBOX_TEXT_SPACE;

        /// <summary>
        /// Includes the leading dot, so it is appended straight to a base file name.
        /// </summary>
        public const string LOG_FILE_EXTN = ".log";
        /// <summary>
        /// A negative marker, so that "no cost entered" stays distinct from a real cost of zero.
        /// </summary>
        public const double EMPTY_COST_PER_HOUR = -1;
        /// <summary>
        /// Eleven nines in each direction; both are whole numbers well below 2^53, so a double
        /// holds them exactly.
        /// </summary>
        public const double NUMERIC_MAX_VALUE = 99999999999;
        public const double NUMERIC_MIN_VALUE = -99999999999;

        /// <summary>
        /// Identifiers kept as strings in this exact mixed-case form. An ordinary string equality
        /// check against them is case-sensitive, whereas parsing both sides to Guid is not.
        /// </summary>
        public const string EMP_DETAILS_REPORTID = "6ABECE65-B069-42d8-A3CA-559EA40FF07B";
        public const string ACCRUAL_REPORTID = "A7A27D52-4AC9-4586-8466-74276D1D0A39";
        public const string TIMEOFF_REPORTID = "29E1BF82-8E6E-45a5-A05F-FA67482AF5A0";
        public const string LIST_TIMEOFF_REPORTID = "FA6D8DE7-9F8E-40aa-9D72-A5AA0B388BEE";
        public const string CALENDAR_REPORTID = "2DC8B6FB-B04D-40ab-B4B8-7B452110F0E5";
        public const string PENDING_APPROVALS_REPORTID = "8D40225E-A688-4e10-8873-5A1147DC8B9C";
        public const string HISTORICAL_TIMEOFF_REPORTID = "DBDD286E-6735-41e9-B8C4-0665832D6381";
        public const string LIST_EMPLOYEE_REPORTID = "593B03E4-455A-4d80-BA42-959ACC4A988B";
        public const string TIMEOFF_BALANCEASOF_REPORTID = "F0CBB8FC-39E2-46c8-9A14-166C807A6D5F";
        public const string LIST_HOLIDAY_ID = "61575381-614A-4db2-AC25-6F4357BFB621";
        public const string LIST_EMPLOYEE_TYPE_ID = "46B53042-54B9-4197-BB81-943ECE47115A";
        public const string LIST_CATEGORY_ID = "4F79110F-60EC-44cb-B8A0-FD42FB874915";
        public const string LIST_PERMISSION_TYPE_ID = "CB9A88C4-B0B3-4124-805F-CF410F789DAB";
        public const string LIST_HOLIDAY_CALENDAR = "7BAA496F-05CD-4084-8E88-983C2A529861";
        public const string LIST_EMAIL_NOTIFICATION = "E1DDE711-2E37-4a20-BDD9-0ACE3E80E08A";
        public const string LIST_EXCEPTIONTYPE_ID = "EB793853-B785-475c-98E5-486F304A76B2";

        public const string EXPORT_EMPLOYEE_ID = "5832CE50-A3F1-42bc-ACF7-C53E200F8688";
        public const bool Yes = true;
        public const bool No = false;
        /// <summary>
        /// Display texts returned by GetTORResolutionText, one for each distinct TORResolution
        /// value.
        /// </summary>
        public const string FullDayText = "Full Day Off";
		public const string HalfDayText = "1/2 Day Off";
		public const string ThreeFourthDayText = "3/4 Day Off";
		public const string QuarterDayText = "1/4 Day Off";
		public const string PartialDayText = "Partial Day Off";

        /// <summary>
        /// Implicit numbers 0 to 8 in declaration order. They do not match TimeoffStatus (Saved is
        /// 0 here but 3 there), so values cannot be cast between the two enums.
        /// </summary>
        public enum TimesheetStatus
        {	
            Saved ,
	        Submitted ,
	        Approved ,
	        Rejected ,
	        Unsubmitted ,
    	    Resubmitted ,
	        Waiting,
            Created,
            ReOpened
        }

		/// <summary>
		/// Only seven distinct numbers, 0 to 6; every other name aliases one of them. For example,
		/// APPROVE, ApproveTimesheet and TimeOffApproved are all 1 and compare equal, and ToString
		/// on such a value may yield any of its names.
		/// </summary>
		public enum NotificationType
		{
			TimeOffSubmitted = 0,
			TimeOffApproved = 1,
			TimeOffRejected = 2,
			TimeOffWithdrawn = 3,
			Welcome = 4,
            WelcomeWindowsAuthentication = 5,
			FutureHolidayTimeOff = 6,
			Submitted = TimeOffSubmitted,
			SubmitTimeoff = TimeOffSubmitted,
			SUBMIT = TimeOffSubmitted,
			SubmissionByEmployee = TimeOffSubmitted,
			ViewTimesheet = TimeOffSubmitted,
			Approved = TimeOffApproved,
			ApproveTimeoff = TimeOffApproved,
			APPROVE = TimeOffApproved,
			ApprovedTimeoffMail = TimeOffApproved,
			ApprovalByEmployee = TimeOffApproved,
			ApproveTimesheet = TimeOffApproved,
			Rejected = TimeOffRejected,
			RejectTimeoff = TimeOffRejected,
			REJECT = TimeOffRejected,
			RejectedTimeoffMail = TimeOffRejected,
			PendingAction = TimeOffWithdrawn,
			UnSubmitTimeoff = TimeOffWithdrawn,
			WITHDRAW = TimeOffWithdrawn,
			AdminToEmployee = Welcome,
			NEW_USER_ADDED_NOTIFICATION = Welcome,
			AdminToEmployee1 = WelcomeWindowsAuthentication
        }

		public enum EmailbodyFormat
		{
			Text = 0,
			Html = 1
		}
        public enum ResetValueType
        {
            Specific = 0,
            Maximum = 1,
            Accural = 2,
            Balance = 3
        }
        
        /// <summary>
        /// Four distinct numbers with aliases: NoOverride and SINGLE_ENTRY_EVEN_HOURS equal
        /// Full_Day (0), while DAILY_ENTRY and Hour equal Hours (3). The numbering differs from
        /// TORResolution, where FullDay is 1.
        /// </summary>
        public enum RequestResolution
        {
            Full_Day = 0,
            Half_Day = 1,
            Quarter_Day = 2,
            Hours = 3,
            NoOverride = Full_Day,
            HalfDay = Half_Day,
            FourHourBlock = Quarter_Day,
            SINGLE_ENTRY_EVEN_HOURS = Full_Day,
            MULTIPLE_ENTRY_EVEN_HOURS = Half_Day,
            MULTIPLE_ENTRY_EXACT_TIME = Quarter_Day,
            DAILY_ENTRY = Hours,
            Hour = Hours
        }

        public enum DayTimeOffTypes
        {
            FullDayOff = 0,
            AMOff = 1,
            PMOff = 2
        }

        /// <summary>
        /// PendingApprovalPageCalledFromUI takes its number from
        /// TimeOffRequestedFrom.PendingApproval, which is 3. It therefore equals TimeOffStatus, and
        /// a switch over this enum cannot list both cases.
        /// </summary>
        public enum AccrualRequestedFrom
        {
            TimeOffBalanceReport = 0,
            TimeOffStatusRequestReport = 1,
            PendingApprovals = 2,
            TimeOffStatus = 3,
            TimeOffSummary = 4,
            All = 5,
            BalanceSummaryCalledFromFilterCriteria = 6,
            BalanceSummaryCalledFromUI = 7,
            MyTimeOffStatusSummary = 8,
            TimeOffBalance = 9,
            PendingApprovalPageCalledFromUI = (int)TimeOffRequestedFrom.PendingApproval
        }

        public enum AccrualActions
        {
            Accrue = 0,
            Reset = 1,
            TimeoffTaken = 2,
            Withdraw = 3
        }

        public enum TimesheetTemplate
        {
            Row = 0,
            Grid = 1,
            Standard = 2
        }

		/// <summary>
		/// Explicit numbers 0 to 2, matching the order in which AllTimesheetType returns them.
		/// </summary>
		public enum TimesheetPeriodType
		{
            System=0 ,
            EmployeeType=1 ,
            Department=2 
		}

		/// <summary>
		/// Instance state: each Constants object keeps its own selection, starting at System.
		/// </summary>
		private TimesheetPeriodType timesheetPeriodType = TimesheetPeriodType.System ;
		/// <summary>
		/// Builds a new three-element array on every read, in the order System, EmployeeType,
		/// Department. A caller may change the returned array without affecting later reads.
		/// </summary>
		public TimesheetPeriodType[] AllTimesheetType{
			get
			{
				ArrayList allTypes = new ArrayList();
				allTypes.Add(TimesheetPeriodType.System);
				allTypes.Add(TimesheetPeriodType.EmployeeType);
				allTypes.Add(TimesheetPeriodType.Department);
				return (TimesheetPeriodType[])allTypes.ToArray(typeof(TimesheetPeriodType));
			}
		}
		
		public TimesheetPeriodType TimesheetTypeValue 
		{
			get	{	return timesheetPeriodType;	}
			set	{	timesheetPeriodType = value;	}
		}

		
		/// <summary>
		/// Instance state like timesheetPeriodType, starting at BoxingDayGiftIcon.
		/// </summary>
		private HolidayIcons holidayIcon = HolidayIcons.BoxingDayGiftIcon ;
		/// <summary>
		/// Returns a new array of all 13 HolidayIcons members on every read. The order is written
		/// by hand rather than numeric, so Easter (7) comes before Easter2 (6).
		/// </summary>
		public HolidayIcons[] AllIcons{	
			get
			{
				ArrayList allTypes = new ArrayList();
				allTypes.Add(HolidayIcons.BoxingDayGiftIcon);
				allTypes.Add(HolidayIcons.Canada);
				allTypes.Add(HolidayIcons.CanadianFlag);
				allTypes.Add(HolidayIcons.Christmas);
				allTypes.Add(HolidayIcons.ChristmasTree);
				allTypes.Add(HolidayIcons.ChristmasWreath);		
				allTypes.Add(HolidayIcons.Easter) ;
				allTypes.Add(HolidayIcons.Easter2);
				allTypes.Add(HolidayIcons.Generic);
				allTypes.Add(HolidayIcons.Jewish);
				allTypes.Add(HolidayIcons.NewYear);
				allTypes.Add(HolidayIcons.Turkey);
				allTypes.Add(HolidayIcons.USAFlag);
				return (HolidayIcons[])allTypes.ToArray(typeof(HolidayIcons));
			}
		}


		
		public HolidayIcons HolidayIconValue 
		{
			get	{	return holidayIcon;	}
			set	{	holidayIcon = value;	}
		}

		/// <summary>
		/// Six distinct numbers; EXPORTUSERS, CATEGORY and HolidayCalendar alias EmployeeExport
		/// (3), CategoryExport (4) and HolidayExport (5).
		/// </summary>
		public enum ImportExportType
		{
			ExpImpEmployees				= 0,
			ExpImpCategories			= 1,
			ExpImpHolidayCalenders		= 2,
			EmployeeExport				= 3,
			CategoryExport				= 4,
			HolidayExport				= 5,
			EXPORTUSERS					= EmployeeExport,
			CATEGORY					= CategoryExport,
			HolidayCalendar				= HolidayExport,
		}

		/// <summary>
		/// Only two distinct numbers: HolidayCalendars and Migration are both 0, the same as
		/// Holiday.
		/// </summary>
		public enum ImportType
		{
			Holiday						= 0,
			Category					= 1,
			HolidayCalendars			= Holiday,
			Migration					= Holiday
		}
	
		/// <summary>
		/// CARRY_OVER aliases CarryOver, so both are 1.
		/// </summary>
		public enum AllowedDaysType
		{
			SetTo						= 0,
			CarryOver					= 1,
			BALANCE						= 2,
			FIXED						= 3,
			CARRY_OVER					= CarryOver
		}	
		/// <summary>
		/// Static method to fill values of Reporting Types into DropDown
		/// </summary>
		/// <param name="ddlListBox"></param>
		public static void GetReportingType(DropDownList ddlListBox)
		{
			// The value strings line up with ReportingType numbers, so parsing the selected value
			// gives the enum: "0" is AllEmployees (shown as None), "1" DirectIndirect, "2" Direct,
			// "3" Indirect. Items are appended without clearing the list, so each call adds four
			// more.
			ddlListBox.Items.Add(new ListItem("None","0"));
			ddlListBox.Items.Add(new ListItem("Direct & Indirect","1"));
			ddlListBox.Items.Add(new ListItem("Direct","2"));
			ddlListBox.Items.Add(new ListItem("Indirect","3"));
		}
		public enum LastRecordYn
			{
				No			=0 ,
                Yes			=1
			}

		/// <summary>
		/// ACCRUALS aliases Days (0); Hours (1) and Both (2) are reused by TimeOffTracking further
		/// down.
		/// </summary>
		public enum TrackingTimeOffType
		{
			Days						= 0,
			Hours						= 1,
			Both						= 2,
			USAGE						= 3,
			DaysAndHours				= 4,
			ACCRUALS					= Days
		}

		/// <summary>
		/// The _TIME_OFFS names alias Disabled, Enabled and All, so only six distinct numbers
		/// exist, 0 to 5.
		/// </summary>
		public enum LoginEnabled 
		{
			Disabled			= 0,
			Enabled			= 1,
			All				= 2,
			ActiveLogin		= 3,
			DisabledLogin	= 4,
			NoLogonAccess	= 5,
			Disabled_TIME_OFFS	= Disabled,
			Enabled_TIME_OFFS	= Enabled,
			All_TIME_OFFS		= All
		}


		public enum TrueFalseIntegerValues : int
		{
			False						=0,
			True						=1
		}

		public enum ReportingType
		{
			AllEmployees				=0,
			DirectIndirect				=1,
			Direct						=2,
			Indirect					=3
		}

        /// <summary>
        /// Source of the numbers for TimeOffStatus and TimeoffRequestStatus below, which cast these
        /// members, so renumbering here renumbers them. There are eleven distinct values, 0 to 10,
        /// and the rest are aliases: Regular and SAVED are 3, InProcess and NEW_REQUEST are 4, and
        /// ApprovalError is 2.
        /// </summary>
        public enum TimeoffStatus
        {
           Approved= 0
           ,Rejected=1
           ,Resubmitted= 2
           ,Saved=3
           ,Submitted=4
           ,Unsubmitted=5
           ,Waiting=6
           ,Withdrawn=7
           ,CANCELLED=8
           ,Pending=9
           ,TOEdited=10
           ,APPROVED=Approved
           ,Accepted=Approved
           ,REJECTED=Rejected
           ,Regular=Saved
           ,SAVED=Saved
           ,NEW_REQUEST=Submitted
           ,SUBMITTED=Submitted
           ,InProcess=Submitted
           ,ApprovalError=Resubmitted
           ,ReSubmitted=Resubmitted
           ,WITHDRAWN=Withdrawn
        }

        /// <summary>
        /// Numbering does not match TimeoffStatus: casting TimeoffStatus.Approved (0) to this enum
        /// gives NotSubmitted, so convert between them by member, not by cast.
        /// </summary>
        public enum TimeOffStatusDisplay
        {
			NotSubmitted				=0,
			Submitted					=1,
			Approved					=2,
			Rejected					=3,
			Pending						=4,
			Retracted					=5
        }

        public enum TimeOffAccrueReset
        {
            Accrue = 0,
            Reset = 1
        }

		public enum Tracking
		{
			DoNotTrackDaysRemaining		= 0,
			DaysRemaining				= 1,
			BalanceTracked				= 2,
			NonBalanceTracked			= 3
		}

		/// <summary>
		/// Starts at 1, so 0 is unnamed. FirstHalf, FirstAndSecondHalf and SecondHalf alias HalfDay
		/// (2), ThreeFourthDay (3) and QuarterDay (4), while Hours and Duration both alias
		/// PartialDay (5).
		/// </summary>
		public enum TORResolution
		{
			FullDay						= 1,
			HalfDay						= 2,
			ThreeFourthDay				= 3,
			QuarterDay					= 4,
			PartialDay					= 5,
			FirstHalf					= HalfDay,
			FirstAndSecondHalf			= ThreeFourthDay,
			SecondHalf					= QuarterDay,
			Hours						= PartialDay,
			Duration					= PartialDay
		}

		public enum TimesheetApproverTypes
		{
			Supervisor					= 0,
			Select						= 1
		}

		public enum TimesheetTypesForApproval
		{
			SelectAll					= 0,	// select from all employees
			WithNoExemption				= 1,	// only supervised by employees
			WithAdditionalComments		= 2,	// one with comments from employees
			EnteredByAdminAssistant		= 3		// entered by your admin assistants
		}

		/// <summary>
		/// Backed by byte; ListTimeOff (2) and PendingApproval (3) are also borrowed by
		/// TimeOffIncludesPage and AccrualRequestedFrom.
		/// </summary>
		public enum TimeOffRequestedFrom : byte
		{
			Calendar				= 0,
			RequestMenu				= 1,
			ListTimeOff				= 2,
			PendingApproval			= 3,
			HistoricalTimeOff		= 4,
			TimeOffList				= ListTimeOff,
			PendingApprovals		= PendingApproval,
			TimeOffHistory			= HistoricalTimeOff
		}

		/// <summary>
		/// Covers the five distinct TORResolution numbers, and aliases fall into the same case:
		/// Duration yields "Partial Day Off" and FirstHalf yields "1/2 Day Off". Any other number,
		/// such as (TORResolution)0, returns an empty string.
		/// </summary>
		public static string GetTORResolutionText(TORResolution item)
		{
			string itemText = string.Empty;
			switch(item)
			{
				case TORResolution.FullDay		:	
					itemText = FullDayText; break ;
				case TORResolution.ThreeFourthDay		:	
					itemText = ThreeFourthDayText; break ;
				case TORResolution.HalfDay		:	
					itemText = HalfDayText; break ;
				case TORResolution.QuarterDay	:	
					itemText = QuarterDayText; break ;
				case TORResolution.PartialDay	:	
					itemText = PartialDayText; break ;
			}
			return itemText;
		}

		/// <summary>
		/// Sunday comes first, so each day's index equals its DayOfWeek number (Sunday 0 to
		/// Saturday 6); a new array is built on each call.
		/// </summary>
		public static DayOfWeek[] GetAllDays()
		{
			DayOfWeek[] allDays = new DayOfWeek[7] ;
			allDays[0] = DayOfWeek.Sunday ;
			allDays[1] = DayOfWeek.Monday ;
			allDays[2] = DayOfWeek.Tuesday;
			allDays[3] = DayOfWeek.Wednesday ;
			allDays[4] = DayOfWeek.Thursday ;
			allDays[5] = DayOfWeek.Friday ;
			allDays[6] = DayOfWeek.Saturday ;
			return allDays ;
		}

		public DayOfWeek[] GetWeekEndDays()
		{
			DayOfWeek[] weekEndDays = new DayOfWeek[2] ;
			weekEndDays[0] = DayOfWeek.Saturday ;
			return weekEndDays;
		}
        public enum SendMessageOn : int
        {
            TwoDaysBefore=0,
            OneDayBefore=1,
            DueDay=2,
            OneDayAfter=3,
            TwoDaysAfter=4,
            NotApplicable=5
        }

        /// <summary>
        /// Implicit numbers 0 to 12 in declaration order, with Easter2 as 6 and Easter as 7;
        /// reordering changes every number after the move.
        /// </summary>
        public enum HolidayIcons
        {
            BoxingDayGiftIcon,
            Canada,
            CanadianFlag,
            Christmas,
            ChristmasTree,
            ChristmasWreath,
            Easter2,
            Easter,
            Generic,
            Jewish,
            NewYear,
            Turkey,
            USAFlag
        }

        /// <summary>
        /// Implicit values 0, 1 and 2; AccrualCalculation.Calculated takes Completed's number, 2.
        /// </summary>
        public enum AcrrualCalculationStatus
        {
            NotCalcuated,
            InProgress ,
            Completed 
        }
        /// <summary>
        /// Numbers 0 to 2, reused by TimeOffTypeValuesInIsAllowed and ExceptionAllowed below.
        /// </summary>
        public enum TimeOffTypeAssigned
        {
            NotAssigned = 0,
            Assigned=  1,
            Removed = 2
        }

		public const int ZERO = 0;
		public const int ONE = 1;
		public const int TWO = 2;
		public const int FIVE = 5;
		public const int SEVEN = 7;

		// Values of TimeoffRequest.Status as stored (see TimeoffStatus).
		public enum TimeOffStatus
		{
			/// <summary>
			/// Resulting numbers: Approved 0, Rejected 1, Validated 2, Submitted 4, Canceled 5,
			/// HasWorkFlow 6, Retracted 7. The upper-case names alias these, with RECALLED equal to
			/// Validated (2).
			/// </summary>
			Approved					= (int)TimeoffStatus.Approved,
			Rejected					= (int)TimeoffStatus.Rejected,
			Submitted					= (int)TimeoffStatus.Submitted,
			Validated					= (int)TimeoffStatus.Resubmitted,
			HasWorkFlow					= (int)TimeoffStatus.Waiting,
			Retracted					= (int)TimeoffStatus.Withdrawn,
			Canceled					= (int)TimeoffStatus.Unsubmitted,
			APPROVED					= Approved,
			REJECTED					= Rejected,
			SUBMITTED					= Submitted,
			RECALLED					= Validated
		}

		// Values of TimeoffRequest.Status as stored (see TimeoffStatus).
		public enum TimeoffRequestStatus
		{
			/// <summary>
			/// Resulting numbers: Approved 0, Rejected 1, Open 2, Saved 3, Submitted 4, Reserved 6.
			/// </summary>
			Approved					= (int)TimeoffStatus.Approved,
			Rejected					= (int)TimeoffStatus.Rejected,
			Open						= (int)TimeoffStatus.Resubmitted,
			Saved						= (int)TimeoffStatus.Saved,
			Submitted					= (int)TimeoffStatus.Submitted,
			Reserved					= (int)TimeoffStatus.Waiting
		}

		// Values of TimeoffRequest.AccrualCalculationStatus (see AcrrualCalculationStatus).
		public enum AccrualCalculation
		{
			Calculated					= (int)AcrrualCalculationStatus.Completed
		}

		public enum UnReadYn
		{
			No							= 0,
			Yes							= 1
		}

		public class GanttViewEditRange
		{
			public const string All = "All";
		}

		// Sent as "requestedFrom" to AddTimeOff.aspx, which reads it as a TimeOffRequestedFrom.
		public enum TimeOffIncludesPage
		{
			/// <summary>
			/// Equals TimeOffRequestedFrom.ListTimeOff, that is 2.
			/// </summary>
			ApproveTimeOff				= (int)TimeOffRequestedFrom.ListTimeOff
		}

		// Values of EmployeeTimeOffType.IsAllowed (see TimeOffTypeAssigned).
		public enum TimeOffTypeValuesInIsAllowed
		{
			/// <summary>
			/// Disallowed 0, AllowedWithDays 1, Suspended 2, following TimeOffTypeAssigned.
			/// </summary>
			Disallowed					= (int)TimeOffTypeAssigned.NotAssigned,
			AllowedWithDays				= (int)TimeOffTypeAssigned.Assigned,
			Suspended					= (int)TimeOffTypeAssigned.Removed
		}

		// Values of EmployeeTimeOffType.IsAllowedDaysBlank.
		public enum TimeOffTypeValuesInIsAllowedBlank
		{
			SetDays						= 0,
			NoDays						= 1
		}

		// Values of EmployeeTimeOffType.IsAllowed (see TimeOffTypeAssigned).
		public enum ExceptionAllowed
		{
			NotAssigned					= (int)TimeOffTypeAssigned.NotAssigned
		}

		// Values of SystemPreferences.TimeOffTrackingType (see TrackingTimeOffType).
		public enum TimeOffTracking
		{
			/// <summary>
			/// Hours is 1 and Mixed is 2, following TrackingTimeOffType.Hours and Both.
			/// </summary>
			Hours						= (int)TrackingTimeOffType.Hours,
			Mixed						= (int)TrackingTimeOffType.Both
		}
        
    }
}
