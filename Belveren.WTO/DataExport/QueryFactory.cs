/*
 * Builds the SQL text that reads employee data for export. Each public method fills a fixed
 * template with column aliases taken from ExportColumns, passes it through
 * ReturnQueryAsPerUnderlyingDatabase to adapt it to the configured provider, and may then append
 * an employee IN filter through ReturnQueryAfterAddingEmployees. Most methods also report, through
 * an out flag, whether that filter would push the query past 4000 characters. The class holds no
 * state: every method is static and works only on the templates and its arguments.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

using Belveren.WTO.Persistence;
using Belveren.WTO.DataAccess;
using Belveren.WTO.Security;


namespace Belveren.WTO.DataExport
{
	/// <summary>
	/// Builds the SQL queries used to export the employee data
	/// </summary>
	public class QueryFactory
	{
		/// <summary>
		/// Placeholders {0} and {1} take the PermissionType and PKId aliases, so each row pairs a
		/// permission type name with an employee id. The template ends inside the WHERE clause, so
		/// an employee filter can be appended to it with AND.
		/// </summary>
		private const String employeePermissionType =
			"select permType.permission_type_name as {0}, emp.id as {1} from \r\n" + 
			"\t\t\tsecurity_permission_type  permType,  employee emp ,\r\n" +
			"\t\t\t security_user_permission_type secPerm where \r\n" +
			"\t\t\t secPerm.permission_type_id = permType.id and\r\n" +
			"\t\t\t secPerm.user_id = emp.security_user_id  ";
		//Select statement for getting employee time off information.
		private const String emplTimeOffSQL = 
			"SELECT  empT.employee_id as {0},\r\n" +
			"\t\t\texp.name AS {1}, '' as {2},\t'' AS {3},'' as {4},\r\n" +
			"\t\t\t'' as {5}, '' as {6},'' as {7}, '' as {8},'' as {9},'' as {10},\r\n" +
			"\t\t\t '' as {11},empT.default_accrue_type,\r\n" +
			"\t\t\t empT.accrue_yearly_month, empT.accrue_effective_day,\r\n" +
			"\t\t\t empT.default_reset_type, empT.reset_yearly_month,\r\n" +
			"\t\t\t empT.reset_effective_day, empT.reset_value_type,empT.allowed_as_of ,\r\n" +
			"\t\t\t empT.allowed_days_type, empT.is_allow_blank,\r\n" +
			"\t\t\t empT.accrue_num_days, empT.reset_num_days,empT.allowed_days\r\n" +
			"\t\t\t FROM employee_timeoff_type empT,exception_type exp\r\n" +
			"\t\t\t where empT.exception_type_id = exp.id and  empT.is_allowed IN (1,2)";
		//Select Statement for getting employee details
		private const String employeeSQL =
			"SELECT  emp.ID as {0},'' AS {1},\r\n" +
			"\t\t\t su.first_name AS {2},su.last_name AS {3},su.user_name AS {4},\r\n" +
			"\t\t\t auth.user_password AS {5}, su.email AS {6}, resu.user_name AS {7}, \r\n" +
			"\t\t\t empT.name AS {8}, '' as {9},'1' as {10},emp.hours_per_day AS {11},\r\n" +
			"\t\t\t emp.employee_id AS {12},'' as {13}, hol.name AS {14},\r\n" +
			"\t\t\t emp.days_off as {15},emp.joining_date as {19},emp.enabled as {16} {17}\r\n" +
			"\t\t\t  {18} FROM security_user su ,authentication auth,\r\n" +
			"\t\t\temployee emp,employee_type empT ,holiday_calendar hol, security_user resu, employee resemp\r\n" +
			"\t\t\t where  su.user_name = auth.user_name and su.id = emp.security_user_id\r\n" +
			"\t\t\tand  emp.employee_type_id = empT.id and hol.id = emp.holiday_calendar_id\r\n" +
			"\t\t\tand emp.reporting_to =resemp.id and resu.id = resemp.security_user_id ";
		//Select Statement for getting permission group Mapping
		private const String categoryGroupPermissionSQL =
			"select group_id as GROUPID from\r\n" +
			"\t\t\tpermission_type_group where view_permission <> '0' and \r\n" +
			"\t\t\tpermission_type_id in (select permission_type_id from\r\n" +
			"\t\t\tsecurity_user_permission_type where user_id = '{0}')";

		// Select statement to get employee-category-groups information
		private const string employeeCategoryGroupSQL = 
			" select  empg.employee_id as {2},cat.name as {0}, grp.name as {1},\r\n" +
			"\t\t\t\tempg.group_set_id as {3}, empg.group_id  as {4}\r\n" +
			"\t\t\t\tfrom employee_group empg, group_set as cat,groups grp where \r\n" +
			"\t\t\t\tempg.group_set_id = cat.id and empg.group_id = grp.id ";

		/// <summary>
		/// Links each employee to a notification type through a join on notification_type; {0} and
		/// {1} become the EmailNotifications and PKId aliases.
		/// </summary>
		private const string employeeEmailNotificationsSQL = 
			"select emnot.notification_type as {0}, empnot.employee_id as {1} \r\n" +
			"\t\t\t   from email_template emnot, employee_email_notifications empnot\r\n" +
			"\t\t\t where  emnot.notification_type = empnot.notification_type ";

		/// <summary>
		/// Creates new instance of the QueryFactory Class
		/// </summary>
		public QueryFactory()
		{
		}

		/// <summary>
		/// Generates the SQL for getting the Employee Details.
		/// </summary>
		/// <param name="dbInfo">Instance of DatabaseInfo</param>
		/// <param name="selectedEmployees">Employees selected to be Exported</param>
		/// <param name="maxLimitExceeded">Out bool parameter to check if maximum limit is exceeded</param>
		/// <param name="includeRoot">Boolean to indicate whether System Administrator is to be included in Export out are not.</param>
		/// <returns></returns>
		public static string ReturnEmployeeExportQuery(DatabaseInfo dbInfo,string selectedEmployees,
			out bool maxLimitExceeded, bool includeRoot, bool includeEmailNotifications, bool includeCostPerHour)
		{
			// The returned text is built in order: the converted template, then the optional root
			// exclusion, then the employee filter.
			StringBuilder dbQuery = new StringBuilder();
			// This value is replaced at the end by the result of ReturnQueryAfterAddingEmployees.
			maxLimitExceeded = true;
			string emailNotificationSQL = string.Empty;

			string costPerHourSQL = string.Empty;
			if(includeEmailNotifications)
			{
				// Becomes placeholder {17}; it adds a blank EmailNotifications column only when
				// notifications are requested, and without it {17} stays empty.
				emailNotificationSQL = String.Format(" ,'' as {0}",ExportColumns.EMAIL_NOTIFICATIONS);

			}
			if (includeCostPerHour)
			{
				// Becomes placeholder {18}; it yields a blank CostPerHour column followed by the
				// raw emp.cost_per_hour column, which lines up with the CostPerHour and
				// cost_per_hour names that ExportColumns adds when cost per hour is included.
				costPerHourSQL = string.Format(" ,'' as {0}, emp.cost_per_hour", ExportColumns.COST_PER_HOUR);

			}
			// Placeholder {19} is the literal "joining_date", the same text as
			// ExportColumns.JOINING_DATE. The blank aliases such as EntryNo and DateHired hold
			// empty strings in the result.
			dbQuery.Append(ReturnQueryAsPerUnderlyingDatabase(String.Format(employeeSQL,ExportColumns.Id,
				ExportColumns.SLNO,ExportColumns.FIRST_NAME,
				ExportColumns.LAST_NAME,ExportColumns.USER_NAME,ExportColumns.PASSWORD,
				ExportColumns.EMAIL,ExportColumns.SUPERVISOR,ExportColumns.EMPLOYEETYPE,ExportColumns.DATEHIRED,
				ExportColumns.PERMISSION_TYPE,ExportColumns.HOURS_PER_DAY,ExportColumns.EMPLOYEE_ID,ExportColumns.Enabled,
				ExportColumns.HOLIDAYCALENDAR,ExportColumns.DAYSOFF,ExportColumns.EMPLOYEEENABLED,emailNotificationSQL,costPerHourSQL,"joining_date"),dbInfo));

			if(!includeRoot)
			{
				// This text is appended after the provider conversion, so it is left unchanged,
				// and it counts toward the 4000 character length check that follows.
				string sysAdminFilter = " AND " + "su.user_name" + " <> " + "'"+
					"root"+"' ";
				dbQuery.Append(sysAdminFilter);
			}
			maxLimitExceeded = ReturnQueryAfterAddingEmployees(dbQuery,selectedEmployees,"emp.ID");
			return dbQuery.ToString();
		}

		/// <summary>
		/// Returns the DBQuery and checks if maximum limit per query is exceeded for the underlying database.
		/// </summary>
		/// <param name="dbQuery">StringBuilder instance</param>
		/// <param name="selectedEmployees">Employees selected to be Exported</param>
		/// <param name="columnName">Querycolumn to be compared against</param>
		/// <returns></returns>
		public static bool ReturnQueryAfterAddingEmployees(StringBuilder dbQuery,string selectedEmployees, string columnName)
		{
			// selectedEmployees is inserted as given, so it must already be a comma separated list
			// of values that the column can be compared with.
			StringBuilder employeesSQL = new StringBuilder();
			bool maxLimitExceeded = true;
			if(selectedEmployees.Length > 0)
			{
				employeesSQL.Append(" AND ");
				employeesSQL.Append(columnName);
				employeesSQL.Append(" IN (");
				employeesSQL.Append(selectedEmployees);
				employeesSQL.Append(")");
			}

			int totalLength = dbQuery.Length + employeesSQL.Length;
			// For example, a 3900 character query with selectedEmployees "1,2,3" gives " AND
			// emp.ID IN (1,2,3)", 22 characters, for 3922 in total, so the flag is false and the
			// filter is appended. At 4001 or more the flag is true and the query is left
			// unfiltered. With an empty selection only the query's own length is checked.
			maxLimitExceeded = (totalLength <= 4000)? false: true;				
			if(!maxLimitExceeded && selectedEmployees.Length > 0)
				dbQuery.Append(employeesSQL);
			return maxLimitExceeded;
		}
		
		public static string ReturnPermissionTypeGroupQuery(DatabaseInfo dbInfo, string userId)
		{
			// Doubling each single quote keeps the id inside the quoted literal of the template; a
			// null id passes through unchanged.
			string safeUserId = (userId == null) ? userId : userId.Replace("'", "''");
			// This query has no employee filter, so it does not check the 4000 character limit.
			string dbPermissionTypeGroupSQL = ReturnQueryAsPerUnderlyingDatabase(
				String.Format(categoryGroupPermissionSQL, safeUserId),dbInfo);
			return dbPermissionTypeGroupSQL;
		}

		public static string ReturnPermissionTypeQuery(DatabaseInfo dbInfo,
			string selectedEmployees, out bool maxLimitExceeded)
		{
			maxLimitExceeded = true;
			StringBuilder permissionTypeSQL = new StringBuilder();
			permissionTypeSQL.Append(ReturnQueryAsPerUnderlyingDatabase(
				String.Format(employeePermissionType,ExportColumns.PERMISSION_TYPE,
				ExportColumns.Id),dbInfo));
			// The filter is applied to emp.ID, the same column that the template aliases as PKId.
			maxLimitExceeded = ReturnQueryAfterAddingEmployees(permissionTypeSQL,selectedEmployees,"emp.ID");
			return permissionTypeSQL.ToString();
		}

		public static string ReturnEmailNotificationTypeQuery(DatabaseInfo dbInfo,
			string selectedEmployees, out bool maxLimitExceeded)
		{
			maxLimitExceeded = true;
			StringBuilder emailNotificationTypeSQL = new StringBuilder();
			emailNotificationTypeSQL.Append(ReturnQueryAsPerUnderlyingDatabase(
				String.Format(employeeEmailNotificationsSQL,ExportColumns.EMAIL_NOTIFICATIONS,
				ExportColumns.Id),dbInfo));
			// The filter is applied to empnot.employee_id, because this query does not join the
			// employee table.
			maxLimitExceeded = ReturnQueryAfterAddingEmployees(emailNotificationTypeSQL,selectedEmployees,"empnot.employee_id");
			return emailNotificationTypeSQL.ToString();
		}

		public static string ReturnCategoryQuery(DatabaseInfo dbInfo,
			string selectedEmployees, out bool maxLimitExceeded)
		{
			maxLimitExceeded = true;
			StringBuilder dbCategoryGroupSQL = new StringBuilder();
			dbCategoryGroupSQL.Append(ReturnQueryAsPerUnderlyingDatabase(
				String.Format(employeeCategoryGroupSQL,ExportColumns.CATEGORY,ExportColumns.GROUPS,
				ExportColumns.ForeignKeyId,ExportColumns.CATEGORY_ID,ExportColumns.GROUP_ID),dbInfo));
			// Rows are filtered on empg.employee_id, the column aliased as FKId, so they can be
			// matched to an employee row by that key.
			maxLimitExceeded = ReturnQueryAfterAddingEmployees(dbCategoryGroupSQL,selectedEmployees,"empg.employee_id");
			return dbCategoryGroupSQL.ToString();
		}

		public static string ReturnEmployeeTimeOffTypeQuery(DatabaseInfo dbInfo,
			string selectedEmployees, out bool maxLimitExceeded)
		{

			StringBuilder dbTimeOffSQL = new StringBuilder();
			// The first twelve placeholders are filled with the ExportColumns time off names; the
			// raw empT columns after them keep their own names, which match the lower case entries
			// in TimeOffDetailsColumns.
			dbTimeOffSQL.Append(ReturnQueryAsPerUnderlyingDatabase(String.Format(emplTimeOffSQL, ExportColumns.ForeignKeyId, 
		    	ExportColumns.TIMEOFFTYPE, ExportColumns.ASOFDATE, ExportColumns.INITIALBALANCE, ExportColumns.INITIALBALANCETYPE, 
				ExportColumns.DEFAULTACCRUE,ExportColumns.ACCRUEON, ExportColumns.ACCRUALVALUE, 
				ExportColumns.DEAULTRESET, ExportColumns.RESETON, ExportColumns.RESETVALUETYPE, ExportColumns.RESETVALUE),dbInfo));
			// This method never assigns the flag before this call; the call sets it.
			maxLimitExceeded = ReturnQueryAfterAddingEmployees(dbTimeOffSQL,selectedEmployees,"empT.employee_id");
			// ORDER BY must come after every AND condition, so it is appended only after the
			// employee filter.
			dbTimeOffSQL.Append(" order by allowed_as_of ASC");
			return dbTimeOffSQL.ToString();
		}

		/// <summary>
		/// Changes the Query key Words specific to Oracle.
		/// As default, Microsoft's Sql Server is used and this method needs to be called before the actual
		/// query is made.
		/// </summary>
		/// <param name="dbQuery">Query to be executed</param>
		/// <returns></returns>
		private static string ReturnQueryAsPerUnderlyingDatabase(string dbQuery, DatabaseInfo dbInfo)
		{
			// ProviderName falls back to the Gentle broker's provider name when none was set, and
			// the comparison is exact and case sensitive. Any other name, for example "SQLServer",
			// returns the query unchanged.
			if(dbInfo.ProviderName == "Oracle")
			{
				dbQuery.Replace("@",":");
				dbQuery.Replace("+","||");
			}
			else if(dbInfo.ProviderName == "PostgreSQL")
			{
				// PostgreSQL lower-cases unquoted aliases; the export reads the columns by their names.
				dbQuery = Regex.Replace(dbQuery, @"\bas\s+(\w+)", "as \"$1\"", RegexOptions.IgnoreCase);
			}
			// For PostgreSQL, "emp.ID as PKId" comes back as emp.ID as "PKId". The IN filter and
			// any later clauses are added by the callers after this call, so they are never
			// rewritten.
			return dbQuery;
		}
	}
}
