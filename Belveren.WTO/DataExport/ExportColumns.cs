using System;
using System.Collections;

namespace Belveren.WTO.DataExport
{
	/// <summary>
	/// Exception raised when writing to file fails 
	/// (due to access denied or path not found)
	/// </summary>
	public class ExportException : ApplicationException
	{
		public ExportException(string message) : base(message){}
	}
	/// <summary>
	/// Class holding the column definitions for the CSV schema.
	/// </summary>
	public class ExportColumns
	{
		/// <summary>Holding the primary key column name</summary>
		public const string Id = "PKId";
		//------holidaycalendar------------------------
		/// <summary>Holiday Calendar column name</summary>
		public const string HolidayCalendarName = "HolidayCalendarName";
		/// <summary>Holiday Calendar Enabled status column name</summary>
		public const string Enabled = "Enabled";
		/// <summary>Holiday Description column name</summary>
		public const string HolidayDescription = "HolidayDescription";
		/// <summary>Holiday Date column name</summary>
		public const string HolidayDate = "HolidayDate";
		/// <summary>Holiday Icon Name</summary>
		public const string HolidayIcon = "HolidayIcon";
		/// <summary>Foreign key column name</summary>
		public const string ForeignKeyId = "FKId";

		//--------Category --------------
		/// <summary>Category column name</summary>
		public const string CategoryName = "Category";
		/// <summary>Category description column name</summary>
		public const string CategoryDescription = "Description";
		/// <summary>Category enabled column name</summary>
		public const string CategoryEnabled = "CategoryEnabled";

		//-------Group -----------------
		/// <summary>Group column name</summary>
		public const string GroupName = "Group";
		/// <summary>Group description column name</summary>
		public const string GroupDescription = "GroupDescription";
		/// <summary>Group enabled column name</summary>
		public const string GroupEnabled = "GroupEnabled";
		/// <summary>Employees</summary>
		public const string Employees = "Employees";
		/// <summary>Share in time off information in column name</summary>
		public const string ShareTimeOffInfoIn = "ShareTimeOffInfoIn";
		/// <summary>Share time off information across column name</summary>
		public const string ShareTimeOffInfoAcross = "ShareTimeOffInfoAcross";
		/// <summary>Share time off to groups column name</summary>
		public const string ShareTimeOffToGroups = "ShareTimeOffToGroups";
		/// <summary>EntryNo column name</summary>
		public const string SLNO = "EntryNo";

		//---------Employee Details
		/// <summary>First Name column name</summary>
		public const string FIRST_NAME = "FirstName";
		/// <summary>Last Name column name</summary>
		public const string LAST_NAME = "LastName";
		/// <summary>Employee user name column name</summary>
		public const string USER_NAME = "UserName";
		/// <summary> User password column name</summary>
		public const string PASSWORD = "UserPassword";
		/// <summary>The password column name in csv header</summary>
		public const string CSV_PASSWORD = "Password";
		///<summary>The email column name in csv header</summary>
		public const string CSV_EMAIL = "E-mail";
		/// <summary>Email column name</summary>
		public const string EMAIL = "Email";
		/// <summary>Supervisor column name</summary>
		public const string SUPERVISOR = "Supervisor";
		/// <summary>Employee Type column name</summary>
		public const string EMPLOYEETYPE = "EmployeeType";
		/// <summary>Joining Date column name</summary>
		public const string DATEHIRED = "DateHired";
		/// <summary>Permission Type column name</summary>
		public const string PERMISSION_TYPE = "PermissionType";
		/// <summary>Hours Per day column name</summary>
		public const string HOURS_PER_DAY = "HoursPerDay";
		/// <summary>Employee ID column name</summary>
		public const string EMPLOYEE_ID = "EmployeeId";
		/// <summary> Employee enabled status column name</summary>
		public const string EMPLOYEEENABLED = "EmpoyeeEnabled";
		/// <summary> Employee enabled status column name</summary>
		public const string ENABLED = "Enabled";
		/// <summary>Holiday calendar column name</summary>
		public const string HOLIDAYCALENDAR = "HolidayCalendar";
		/// <summary>DaysOff column name</summary>
		public const string DAYSOFF = "DaysOff";

		//---------Employee Time Off Details
		/// <summary>Time off type column name</summary>
		public const string TIMEOFFTYPE = "TimeOffType";
		/// <summary>As of date column name</summary>
		public const string ASOFDATE = "AsOfDate";
		/// <summary>Initial balance column name</summary>
		public const string INITIALBALANCE = "InitialBalance";
		/// <summary>Initial balance type column name</summary>
		public const string INITIALBALANCETYPE = "InitialBalanceType";
		/// <summary>Default accrue column name</summary>
		public const string DEFAULTACCRUE = "DefaultAccrue";
		/// <summary>Accrue on column name</summary>
		public const string ACCRUEON = "AccrueOn";
		/// <summary>Accrue value column name</summary>
		public const string ACCRUALVALUE = "AccrueValue";
		/// <summary>Default reset column name</summary>
		public const string DEAULTRESET = "DefaultReset";
		/// <summary>Reset on column name</summary>
		public const string RESETON = "ResetOn";
		/// <summary>Reset value type column name</summary>
		public const string RESETVALUETYPE = "ResetValueType";
		/// <summary>Reset value column name</summary>
		public const string RESETVALUE = "ResetValue";

		/// <summary>EmailNotifications column name</summary>
		public const string EMAIL_NOTIFICATIONS = "EmailNotifications";
		/// <summary>Category column name</summary>
		public const string CATEGORY = "Category";
		/// <summary>Groups column name</summary>
		public const string GROUPS = "Groups";
		/// <summary>Category ID column name</summary>
		public const string CATEGORY_ID = "Category_ID";
		/// <summary>Group ID column name</summary>
		public const string GROUP_ID = "Group_ID";

		/// <summary>Employee Enabled Status</summary>
		public const string EMPLOYEE_ENABLED = "Y";
		/// <summary>Employee Disabled status</summary>
		public const string EMPLOYEE_DISABLED = "N";
		/// <summary>Employee Date Hired column name</summary>
		public const string COMPUTED_DATEHIRED = "Date_Hired";
		/// <summary>Database allowed As Of column name</summary>
		public const string DB_ALLOWEDASOF = "DB_AllowedAsOf";
		/// <summary>Database AllowedDays Type column name</summary>
		public const string DB_ALLOWEDASDAYSTYPE = "DB_AllowedDaysType"; 
		/// <summary>Semimonthly seperator</summary>
		public const string SEMIMONTHLY_SEPERATOR = "&";
		/// <summary>Yearly seperator</summary>
		public const string YEARLY_SEPERATOR = "-";

		/// <summary>
		/// Unlike the other column constants, these have no summary. JOINING_DATE is lower-case and
		/// is appended to the employee list after EMPLOYEEENABLED.
		/// </summary>
		public const string COST_PER_HOUR = "CostPerHour";
		public const string JOINING_DATE = "joining_date";
		/// <summary>
		/// This value carries a dotted prefix, unlike the bare column names above.
		/// </summary>
		public const string DEFAULT_ACCRUE_TYPE = "empT.default_accrue_type";

				/// <summary>
		/// Private empty constructor
		/// </summary>
		private ExportColumns()
		{}
		/// <summary>
		/// Returns the Column names for the Holiday Calendars 
		/// </summary>
		public static ArrayList HolidayCalendarColumnNames
		{
			get
			{
				// The same cached list is returned to every caller, so anything a caller adds or
				// removes is seen by every later caller.
				if (holidayCalendar == null)
				{
					holidayCalendar = GetHolidayCalendarColumns();
				}
				return holidayCalendar;
			}
		}

		/// <summary>
		/// Private method which holds all the holiday calendar column names.
		/// </summary>
		private static ArrayList GetHolidayCalendarColumns()
		{
			// Also assigns the static field, so the property's null check only builds the list
			// once. The capacity is only an initial size.
			holidayCalendar = new ArrayList(4);
			holidayCalendar.Add(Id);
			holidayCalendar.Add(SLNO);
			holidayCalendar.Add(HolidayCalendarName);
			holidayCalendar.Add(Enabled);
			return holidayCalendar;
		}

		/// <summary>
		/// Gets the Column names for the holidays table
		/// </summary>
		public static ArrayList HolidayColumnNames
		{
			get
			{
				if (holiday == null)
				{
					holiday = GetHolidayColumns();
				}
				return holiday;
			}
		}

		/// <summary>
		/// Private method which holds all the holiday column names
		/// </summary>
		private static ArrayList GetHolidayColumns()
		{
			// The entry order is the order in which HolidayList adds the holiday table's columns.
			holiday = new ArrayList(4);
			holiday.Add(ForeignKeyId);
			holiday.Add(HolidayDescription);
			holiday.Add(HolidayDate);
			holiday.Add(HolidayIcon);
			return holiday;
		}

		//------------------CATEGORY---------------------
		/// <summary>
		/// Returns the Column names for the Category Table
		/// </summary>
		public static ArrayList CategoryColumnNames
		{
			get
			{
				if (category == null)
				{
					category = GetCategoryColumns();
				}
				return category;
			}
		}

		/// <summary>
		/// Private method which holds all the category column names.
		/// </summary>
		private static ArrayList GetCategoryColumns()
		{
			// Five names go into a list sized for four, and the list grows to hold them. The same
			// applies to the group list (capacity 3, eight names).
			category = new ArrayList(4);
			category.Add(Id);
			category.Add(SLNO);
			category.Add(CategoryName);
			category.Add(CategoryDescription);
			category.Add(CategoryEnabled);
			return category;
		}

		//--------------GROUPS-------------------
		/// <summary>
		/// Returns the Column names for the Group
		/// </summary>
		public static ArrayList GroupColumnNames
		{
			get
			{
				if (group == null)
				{
					group = GetGroupColumns();
				}
				return group;
			}
		}

		/// <summary>
		/// Private method which holds all the group column names.
		/// </summary>
		private static ArrayList GetGroupColumns()
		{
			group = new ArrayList(3);
			group.Add(ForeignKeyId);
			group.Add(GroupName);
			group.Add(GroupDescription);
			group.Add(GroupEnabled);
			group.Add(Employees);
			group.Add(ShareTimeOffInfoIn);
			group.Add(ShareTimeOffInfoAcross);
			group.Add(ShareTimeOffToGroups);
			return group;
		}
		/// <summary>
		/// Returns the Column names for the employee category group mapping
		/// </summary>
		public static ArrayList CategoryDetailsColumns
		{
			get
			{
				if(categoryList == null)
				{
     				categoryList = GetCategoryDetailsColumns();
				}
				return categoryList;
			}
		}

		/// <summary>
		/// Returns the Column names for the employee time off details
		/// </summary>
		public static ArrayList TimeOffDetailsColumns
		{
			get
			{
				if(timeOffList == null)
				{
					timeOffList = GetTimeOffDetailsColumns();
				}
				return timeOffList;
			}
		}

		/// <summary>
		/// Gets the Column names for the Employee details
		/// </summary>
		public static ArrayList GetEmployeeDetailsColumns(bool includeCostPerHour, bool includeEmailNotifications)
		{
			// This list is rebuilt on every call instead of being cached, because its content
			// depends on both flags. Each call also replaces the static employeeList field.
			employeeList = new ArrayList();
			employeeList.Add(ExportColumns.Id);
			employeeList.Add(ExportColumns.SLNO);
			employeeList.Add(ExportColumns.FIRST_NAME);
			employeeList.Add(ExportColumns.LAST_NAME);
			employeeList.Add(ExportColumns.USER_NAME);
			employeeList.Add(ExportColumns.PASSWORD);
			employeeList.Add(ExportColumns.EMAIL);
			employeeList.Add(ExportColumns.SUPERVISOR);
			employeeList.Add(ExportColumns.EMPLOYEETYPE);
			employeeList.Add(ExportColumns.DATEHIRED);
			employeeList.Add(ExportColumns.PERMISSION_TYPE);
			employeeList.Add(ExportColumns.HOURS_PER_DAY);
			employeeList.Add(ExportColumns.EMPLOYEE_ID);
			// Enabled and ENABLED both hold "Enabled", so either constant names this column.
			employeeList.Add(ExportColumns.Enabled);
			employeeList.Add(ExportColumns.HOLIDAYCALENDAR);
			employeeList.Add(ExportColumns.DAYSOFF);
			// This optional column is inserted before EMPLOYEEENABLED and JOINING_DATE, so those
			// two shift by one index. Without it they sit at 16 and 17; with it they sit at 17 and
			// 18.
			if (includeEmailNotifications)
			{
				employeeList.Add(ExportColumns.EMAIL_NOTIFICATIONS);
			}
			employeeList.Add(ExportColumns.EMPLOYEEENABLED);
			employeeList.Add(ExportColumns.JOINING_DATE);

			//FC 1190 : Additional columns are added at the end so that the index of other columns are not disturbed.
			if (includeCostPerHour)
			{
				// Both the header-style name and the lower-case name are added, so this flag adds
				// two columns. The list holds 18 names, or 19 with notifications, and then 20 or
				// 21 with this flag.
				employeeList.Add(ExportColumns.COST_PER_HOUR);
				employeeList.Add("cost_per_hour");
			}
			return employeeList;
		}

		/// <summary>
		/// Returns the columns for the employee time off details
		/// </summary>
		/// <returns>Instance of arrayList</returns>
		private static ArrayList GetTimeOffDetailsColumns()
		{
			// The first twelve entries are header-style names and the last thirteen are lower-case
			// names, 25 in all. Code that reads columns by position depends on this order.
			timeOffList = new ArrayList();
			timeOffList.Add(ExportColumns.ForeignKeyId);
			timeOffList.Add(ExportColumns.TIMEOFFTYPE);
			timeOffList.Add(ExportColumns.ASOFDATE);
			timeOffList.Add(ExportColumns.INITIALBALANCE);
			timeOffList.Add(ExportColumns.INITIALBALANCETYPE);
			timeOffList.Add(ExportColumns.DEFAULTACCRUE);
			timeOffList.Add(ExportColumns.ACCRUEON);
			timeOffList.Add(ExportColumns.ACCRUALVALUE);
			timeOffList.Add(ExportColumns.DEAULTRESET);
			timeOffList.Add(ExportColumns.RESETON);
			timeOffList.Add(ExportColumns.RESETVALUETYPE);
			timeOffList.Add(ExportColumns.RESETVALUE);
			timeOffList.Add("default_accrue_type");
			timeOffList.Add("accrue_yearly_month");
			timeOffList.Add("accrue_effective_day");
			timeOffList.Add("default_reset_type");
			timeOffList.Add("reset_yearly_month");
			timeOffList.Add("reset_effective_day");
			timeOffList.Add("reset_value_type");
			timeOffList.Add("allowed_as_of");
			timeOffList.Add("allowed_days_type");
			timeOffList.Add("is_allow_blank");
			timeOffList.Add("accrue_num_days");
			timeOffList.Add("reset_num_days");
			timeOffList.Add("allowed_days");
			return timeOffList;
		}

		/// <summary>
		/// Builds the cached list behind CategoryDetailsColumns, assigning the static field as well
		/// as returning it.
		/// </summary>
		private static ArrayList GetCategoryDetailsColumns()
		{
			categoryList = new ArrayList();
			categoryList.Add(ExportColumns.ForeignKeyId);
			categoryList.Add(ExportColumns.CATEGORY);
			categoryList.Add(ExportColumns.GROUPS);
			categoryList.Add(ExportColumns.CATEGORY_ID);
			categoryList.Add(ExportColumns.GROUP_ID);
			return categoryList;
		}

		/// <summary>
		/// Gets Column names of the EmployeePermissionType
		/// </summary>
		/// <returns></returns>
		public static ArrayList GetEmployeePermissionTypeColumns()
		{
			// Builds a new list on every call, so callers never share this one.
			ArrayList empPermissionColumnNames = new ArrayList();

			empPermissionColumnNames.Add(ExportColumns.Id);
			empPermissionColumnNames.Add(ExportColumns.PERMISSION_TYPE);
			return empPermissionColumnNames;
		}

		/// <summary>
		/// Gets the Column names of the EmployeeEmailNotifications
		/// </summary>
		/// <returns></returns>
		public static ArrayList GetEmployeeEmailNotificationColumns()
		{
			ArrayList empEmailNotificationColumnNames = new ArrayList();
			empEmailNotificationColumnNames.Add(ExportColumns.Id);
			empEmailNotificationColumnNames.Add(ExportColumns.EMAIL_NOTIFICATIONS);
			return empEmailNotificationColumnNames;
		}

		//Declaration of arrayList members
		private static ArrayList holidayCalendar = null;
		private static ArrayList holiday = null;
		private static ArrayList category = null;
		private static ArrayList group = null;
		/// <summary>
		/// Overwritten by every GetEmployeeDetailsColumns call. That method returns the new list
		/// and never reads this field.
		/// </summary>
		private static ArrayList employeeList = null;
		private static ArrayList categoryList = null;
		private static ArrayList timeOffList = null;
	}
}
