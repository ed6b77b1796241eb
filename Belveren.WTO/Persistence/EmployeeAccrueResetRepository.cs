/*
 * Computes employee time-off balances by loading each employee's time-off type settings into a
 * DataTable, turning them into dated accrue, reset and allowed-as-of actions, and replaying those
 * actions against the days taken. ReturnEmployeeTimeOffDetails queries the database and fills the
 * table. ReturnAccrualArray or ReturnAccrualArrayForSummary select one employee and type from it
 * and expand the rows into an action array through AccrualCalculator. GetReportValues or
 * GetReportValuesForSummary then turn that array into a ReportTimeoffBalance. The replay in
 * GetAllTimeOffCredited chains Accrue, Reset and AllowedAsOf in array order so that each step
 * builds on the previous running balance, while the GetTimeOffTakenDetails overloads split net
 * days taken into totals before the start, within the period and since the last reset.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using Gentle.Common;
using Gentle.Framework;
using StatementType = Gentle.Framework.StatementType;
using log4net;
using Belveren.WTO.Model;
using Belveren.WTO.Util;

namespace Belveren.WTO.Persistence
{
	/// <summary>
	/// Every working member is static and the class holds no fields, so calls share no state and
	/// can be made in any order that supplies each method's inputs.
	/// </summary>
	public class EmployeeAccrueResetRepository : BaseRepository
	{
		public EmployeeAccrueResetRepository()
		{

		}

		/// <summary>
		/// Defines the 19-column schema that CreateDataTableFromObject and AddRowsToTable both
		/// fill; the column names must match the names used in DataTable.Select filter and sort
		/// expressions, here and in callers, so renaming a column breaks those string expressions.
		/// </summary>
		public static void AddColumnsToDataTable(DataTable employeeTimeOffTable)
		{

			employeeTimeOffTable.Columns.Add(new DataColumn("DefaultAccrueType", Type.GetType("System.Int32")));
			employeeTimeOffTable.Columns.Add(new DataColumn("DefaultResetType", Type.GetType("System.Int32")));
			employeeTimeOffTable.Columns.Add(new DataColumn("AccrueYearlyMonth", Type.GetType("System.Int32")));
			employeeTimeOffTable.Columns.Add(new DataColumn("AccrueEffectiveDay", Type.GetType("System.Int32")));
			employeeTimeOffTable.Columns.Add(new DataColumn("AccrueNumDays", Type.GetType("System.Double")));
			employeeTimeOffTable.Columns.Add(new DataColumn("ResetYearlyMonth", Type.GetType("System.Int32")));
			employeeTimeOffTable.Columns.Add(new DataColumn("ResetEffectiveDay", Type.GetType("System.Int32")));
			employeeTimeOffTable.Columns.Add(new DataColumn("ResetNumDays", Type.GetType("System.Double")));
			employeeTimeOffTable.Columns.Add(new DataColumn("EmployeeId", Type.GetType("System.String")));
			employeeTimeOffTable.Columns.Add(new DataColumn("ExceptionTypeId", Type.GetType("System.String")));
			employeeTimeOffTable.Columns.Add(new DataColumn("AllowedDays", Type.GetType("System.Double")));
			employeeTimeOffTable.Columns.Add(new DataColumn("AllowedAsOf", Type.GetType("System.DateTime")));
			employeeTimeOffTable.Columns.Add(new DataColumn("IsAllowedDaysBlank", Type.GetType("System.Int32")));
			employeeTimeOffTable.Columns.Add(new DataColumn("IsAllowed", Type.GetType("System.Int32")));
			employeeTimeOffTable.Columns.Add(new DataColumn("ResetValueType", Type.GetType("System.Int32")));
			employeeTimeOffTable.Columns.Add(new DataColumn("JoiningDate", Type.GetType("System.DateTime")));
			employeeTimeOffTable.Columns.Add(new DataColumn("HoursPerDay", Type.GetType("System.Double")));
			employeeTimeOffTable.Columns.Add(new DataColumn("AllowedDaysType", Type.GetType("System.Int32")));
			employeeTimeOffTable.Columns.Add(new DataColumn("CostPerHour", Type.GetType("System.Double")));
		}
		
		/// <summary>
		/// Builds a fresh table with the shared schema and adds one row per element, keeping the
		/// input order; an empty array gives a table with columns and no rows.
		/// </summary>
		private static DataTable CreateDataTableFromObject(EmployeeAccrualTimeOffType [] timeOffList)
		{
			DataTable timeOffTable = new DataTable();

			AddColumnsToDataTable(timeOffTable);
				
			foreach(EmployeeAccrualTimeOffType indTimeOffStatus in timeOffList)
				CreateDataTableFromObject(timeOffTable, indTimeOffStatus);

			return timeOffTable;
		}
		
		/// <summary>
		/// Copies all 19 properties of one object into a new row and appends it, so the table must
		/// already have the columns from AddColumnsToDataTable or the indexer assignments throw.
		/// </summary>
		public static void CreateDataTableFromObject(DataTable timeOffTable, EmployeeAccrualTimeOffType indTimeOffStatus)
		{
			DataRow dataRow = timeOffTable.NewRow();
			dataRow["DefaultAccrueType"] = indTimeOffStatus.DefaultAccrueType;
			dataRow["DefaultResetType"] = indTimeOffStatus.DefaultResetType;
			dataRow["AccrueYearlyMonth"] = indTimeOffStatus.AccrueYearlyMonth;
			dataRow["AccrueEffectiveDay"] = indTimeOffStatus.AccrueEffectiveDay;
			dataRow["AccrueNumDays"] = indTimeOffStatus.AccrueNumDays;
			dataRow["ResetYearlyMonth"] = indTimeOffStatus.ResetYearlyMonth;
			dataRow["ResetEffectiveDay"] = indTimeOffStatus.ResetEffectiveDay;
			dataRow["ResetNumDays"] = indTimeOffStatus.ResetNumDays;
			dataRow["EmployeeId"] = indTimeOffStatus.EmployeeId;
			dataRow["ExceptionTypeId"] = indTimeOffStatus.ExceptionTypeId;
			dataRow["AllowedDays"] = indTimeOffStatus.AllowedDays;
			dataRow["AllowedAsOf"] = indTimeOffStatus.AllowedAsOf;
			dataRow["IsAllowedDaysBlank"] = indTimeOffStatus.IsAllowedDaysBlank;
			dataRow["IsAllowed"] = indTimeOffStatus.IsAllowed;
			dataRow["ResetValueType"] = indTimeOffStatus.ResetValueType;
			dataRow["JoiningDate"] = indTimeOffStatus.JoiningDate;
			dataRow["HoursPerDay"] = indTimeOffStatus.HoursPerDay;
			dataRow["AllowedDaysType"] = indTimeOffStatus.AllowedDaysType;
			dataRow["CostPerHour"] = indTimeOffStatus.CostPerHour;
			timeOffTable.Rows.Add(dataRow);
		}  

		/// <summary>
		/// Appends to an existing table rather than creating one, so callers can collect rows from
		/// several arrays into the same table.
		/// </summary>
		public static void CreateDataTableFromObject(DataTable timeOffTable, EmployeeAccrualTimeOffType [] timeOffArray)
		{
			foreach(EmployeeAccrualTimeOffType timeOffBalanceForDate in timeOffArray)
				CreateDataTableFromObject(timeOffTable, timeOffBalanceForDate);
		}

		/// <summary>
		/// Builds the SELECT that joins each employee time-off setting with the employee's joining
		/// date, hours per day and cost per hour, adds the date parameters to dbCommand, and
		/// reports through hasMaxLimitExceeded whether the employee filter had to be left out of
		/// the SQL.
		/// </summary>
		private static string ReturnFormattedQueryForTimeOff(string selectedUsers, string selectedTimeOffs, System.DateTime startDate, System.DateTime endDate, Constants.AccrualRequestedFrom requestedFrom, IDbCommand dbCommand, out bool hasMaxLimitExceeded)
		{
			StringBuilder firstQueryPart = new StringBuilder();
			StringBuilder secondQueryPart = new StringBuilder();
			// Starts as true and only becomes false once the employee filter has actually been
			// appended, so every path that skips it reports the overflow.
			hasMaxLimitExceeded = true;

			string query = @" SELECT empT.*,emp.joining_date as  
				joining_date , emp.hours_per_day as hours_per_day ,
				emp.cost_per_hour FROM employee_timeoff_type empT ,
			    employee emp where empT.employee_id = emp.id  ";
		
			firstQueryPart.Append(query);
			// Outside the summary, only the settings in force at the end date are wanted: rows
			// dated from the latest allowed setting (is_allowed 1 or 2, allowed_days_type 0) on or
			// before @date up to @date itself; if no such setting exists, the subquery yields NULL
			// and the row is excluded.
			if (requestedFrom != Constants.AccrualRequestedFrom.TimeOffSummary)
			{
				string dateCheckCondition = @" and  ((empT.allowed_as_of >= 
					(select max(allowed_as_of) from  employee_timeoff_type 
					where allowed_as_of <= @date and employee_id = 
					empT.employee_id and exception_type_id = 
					empT.exception_type_id and (is_allowed in (1,2))
					and allowed_days_type = 0)) and  
					(empT.allowed_as_of <=@date))";

				IDbDataParameter dbParamDateStart = dbCommand.CreateParameter();
				dbParamDateStart.ParameterName = "@date";
				dbParamDateStart.DbType = DbType.DateTime;
				// The time part is dropped so that a setting dated any time on the end day still
				// satisfies the comparison with @date.
				dbParamDateStart.Value = endDate.Date;
				dbCommand.Parameters.Add(dbParamDateStart);
				firstQueryPart.Append(dateCheckCondition);
			}
			else
			{
				// For the summary, rows start at the latest allowed_days_type 0 setting strictly
				// before the start date, or at any setting on or after it, and stop at @endDate;
				// when nothing precedes the start date the max is NULL and only the IN branch can
				// match.
				string dateConditionForSummary = @" and  (empT.allowed_as_of >= (select
					 max(allowed_as_of) from  employee_timeoff_type where
					 allowed_as_of < @date and employee_id = empT.employee_id 
					 and exception_type_id =empT.exception_type_id and
					 allowed_days_type = 0) OR empT.allowed_as_of IN 
					 (select allowed_as_of  from 
					 employee_timeoff_type where allowed_as_of >= @date and 
					 employee_id  = empT.employee_id and exception_type_id = 
					 empT.exception_type_id )) AND (empT.allowed_as_of <= 
					@endDate)  ";

				IDbDataParameter dbParamDateStart = dbCommand.CreateParameter();
				dbParamDateStart.ParameterName = "@date";
				dbParamDateStart.DbType = DbType.DateTime;
				// Here @date carries the report start date, unlike the other branch where it
				// carries the end date; @endDate caps the upper bound.
				dbParamDateStart.Value = startDate.Date;
				dbCommand.Parameters.Add(dbParamDateStart);


				IDbDataParameter dbParamDateEnd = dbCommand.CreateParameter();
				dbParamDateEnd.ParameterName = "@endDate";
				dbParamDateEnd.DbType = DbType.DateTime;
				dbParamDateEnd.Value = endDate.Date;
				dbCommand.Parameters.Add(dbParamDateEnd);

				firstQueryPart.Append(dateConditionForSummary);
			}
			
			// An empty selectedTimeOffs means every time-off type; otherwise the string is
			// inserted as is, so it must already be a comma-separated list valid inside an SQL IN
			// clause.
			if(selectedTimeOffs.Length > 0)
			{
				firstQueryPart.Append(" and empT.exception_type_id in (");
				firstQueryPart.Append(selectedTimeOffs);
				firstQueryPart.Append(")");
			}
			
	
			// The employee filter is built separately because it may be dropped when the statement
			// would grow too long.
			secondQueryPart.Append(" and empT.employee_id in (");
			secondQueryPart.Append(selectedUsers);
			secondQueryPart.Append(")");

			// Only the raw list length is added, not the fixed " and empT.employee_id in (" text,
			// so the final statement can exceed 4000 characters by that text; when the total is
			// over 4000, the filter is omitted and the caller must filter the rows in memory.
			int totalLength;
			totalLength = firstQueryPart.Length + selectedUsers.Length;
			if (totalLength <= 4000)
			{
				firstQueryPart.Append(secondQueryPart);
				hasMaxLimitExceeded = false;
			}
			return firstQueryPart.ToString();		
		}

		/// <summary>
		/// Runs the generated query through Gentle, maps each result row into an
		/// EmployeeAccrualTimeOffType and returns them as a DataTable with the shared schema,
		/// already restricted to the requested employees and types.
		/// </summary>
		public static DataTable ReturnEmployeeTimeOffDetails(string selectedUsers, string selectedTimeOffs, System.DateTime startDate, System.DateTime endDate, Constants.AccrualRequestedFrom requestedFrom)
		{	
			string query;
			// The same command object receives both the parameters from
			// ReturnFormattedQueryForTimeOff and, through SqlStatement, the SQL text, so it must
			// be created before the query is built.
			IDbCommand dbCommand = Broker.Provider.GetCommand();
		
			bool hasMaxLimitExceeded = false;
			query = ReturnFormattedQueryForTimeOff(selectedUsers, selectedTimeOffs, startDate, endDate, requestedFrom, dbCommand, out hasMaxLimitExceeded);
									
			SqlStatement stmt = new SqlStatement(StatementType.Select, dbCommand, query.ToString());

			// ObjectFactory maps the result set onto EmployeeAccrualTimeOffType, so the column
			// aliases in the SELECT have to match that type's mapped columns.
			IList col = ObjectFactory.GetCollection(typeof(EmployeeAccrualTimeOffType),stmt.Execute());
			ArrayList result = new ArrayList(col);

			EmployeeAccrualTimeOffType[] timeOffDetails = (EmployeeAccrualTimeOffType[]) result.ToArray(typeof(EmployeeAccrualTimeOffType)); 
	 		
			DataTable empTimeOffTable = CreateDataTableFromObject(timeOffDetails);

			// When the SQL carried no employee filter, the table holds every employee's rows; the
			// same lists are reapplied as a DataTable.Select expression, so selectedUsers and
			// selectedTimeOffs must be valid both as SQL and as DataColumn expression syntax.
			if (hasMaxLimitExceeded)
			{
				DataRow [] selectedRows;
				if(selectedTimeOffs.Length > 0)
				{
					// The type filter is reapplied too because Select produces a new row set that
					// AddRowsToTable copies wholesale.
					string selectionCriteria = "EmployeeId in (" + selectedUsers + ") and ExceptionTypeId in( " + selectedTimeOffs + ")" ;
					selectedRows = empTimeOffTable.Select(selectionCriteria);
				}
				else
				{
					string selectionCriteria = String.Concat("EmployeeId in (", selectedUsers, ")");
					selectedRows = empTimeOffTable.Select(selectionCriteria);
				}

				// Select returns rows still owned by the old table, so they are copied into a new
				// table rather than returned directly.
				empTimeOffTable = AddRowsToTable(selectedRows);
			}
			return empTimeOffTable;
		}

		/// <summary>
		/// Copies each selected row column by column into a new table with the shared schema,
		/// keeping the order of the array.
		/// </summary>
		private static DataTable AddRowsToTable(DataRow [] selectedRows) 
		{
			DataTable empTimeOffTable = new DataTable();

			AddColumnsToDataTable(empTimeOffTable);

			foreach(DataRow row in selectedRows)
			{
				DataRow dataRow = empTimeOffTable.NewRow();
				dataRow["DefaultAccrueType"] = row["DefaultAccrueType"];
				dataRow["DefaultResetType"] = row["DefaultResetType"];
				dataRow["AccrueYearlyMonth"] = row["AccrueYearlyMonth"];
				dataRow["AccrueEffectiveDay"] = row["AccrueEffectiveDay"];
				dataRow["AccrueNumDays"] = row["AccrueNumDays"];
				dataRow["ResetYearlyMonth"] = row["ResetYearlyMonth"];
				dataRow["ResetEffectiveDay"] = row["ResetEffectiveDay"];
				dataRow["ResetNumDays"] = row["ResetNumDays"];
				dataRow["EmployeeId"] = row["EmployeeId"];
				dataRow["ExceptionTypeId"] = row["ExceptionTypeId"];
				dataRow["AllowedDays"] = row["AllowedDays"];
				dataRow["AllowedAsOf"] = row["AllowedAsOf"];
				dataRow["IsAllowedDaysBlank"] = row["IsAllowedDaysBlank"];
				dataRow["IsAllowed"] = row["IsAllowed"];
				dataRow["ResetValueType"] = row["ResetValueType"];
				dataRow["JoiningDate"] = row["JoiningDate"];
				dataRow["HoursPerDay"] = row["HoursPerDay"];
				dataRow["AllowedDaysType"] = row["AllowedDaysType"];
				dataRow["CostPerHour"] = row["CostPerHour"];
				empTimeOffTable.Rows.Add(dataRow);
			}

			return empTimeOffTable;
		}

		/// <summary>
		/// Returns the ActionDate of the last entry, in array order, whose ActionType contains "R"
		/// (reset) or "Z" (allowed as of); DateTime.MinValue when none does.
		/// </summary>
		public static System.DateTime GetLatestResetDate(AccrueResetDays [] accrueArray)
		{
			System.DateTime resetDate = System.DateTime.MinValue;

			// An entry with several comma-separated action codes, such as "A,R", still counts
			// because IndexOf searches the whole string.
			foreach(AccrueResetDays indAccrue in accrueArray)
				if((indAccrue.ActionType.IndexOf("R") >= 0) || (indAccrue.ActionType.IndexOf("Z") >= 0))
					resetDate = indAccrue.ActionDate;

			return resetDate;
		}

		/// <summary>
		/// Scans the replayed balances and returns the date of the last allowed-days entry or
		/// effective reset, or DateTime.MinValue when there is none.
		/// </summary>
		public static System.DateTime GetLatestResetDateForAddEdit(System.Collections.ArrayList accrueValueList, System.DateTime latestResetDate)
		{
			System.DateTime resetDate = System.DateTime.MinValue;

			foreach(AccruedValues currentItem in accrueValueList)
			{
				// Plain accruals never move the date; only allowed-days entries and resets can.
				if(currentItem.IsAllowedDays || currentItem.IsReset)
				{
					if(currentItem.IsReset)
					{
						// A reset with ResetValueType 0 always sets the date; any other type sets
						// it only when HasResetHappenedForMaximum is true.
						if(currentItem.ResetValueType == 0)
						{
							resetDate = currentItem.ActionDate;
						}
						else
						{
							if(currentItem.HasResetHappenedForMaximum)
							{
								resetDate = currentItem.ActionDate;
							}
						}

					}
					else
					{
						resetDate = currentItem.ActionDate;
					}
				}
			}
			
			return resetDate;
		}


		/// <summary>
		/// Like the one-argument overload but ignores entries dated after endDate, giving the last
		/// reset or allowed-as-of action on or before that date.
		/// </summary>
		public static System.DateTime GetLatestResetDate(AccrueResetDays [] accrueArray, System.DateTime endDate)
		{
			System.DateTime resetDate = System.DateTime.MinValue;

			foreach(AccrueResetDays indAccrue in accrueArray)
				if((indAccrue.ActionType.IndexOf("R") >= 0) || (indAccrue.ActionType.IndexOf("Z") >= 0))
					if(indAccrue.ActionDate.CompareTo(endDate) <= 0)
						resetDate = indAccrue.ActionDate;

			return resetDate;
		}

		
		/// <summary>
		/// Builds the balance for an employee and type with no allowed-as-of settings: only days
		/// taken within the report range, the employee's hours per day and cost per hour, and both
		/// happened flags false.
		/// </summary>
		public static ReportTimeoffBalance ReturnNoAllowedAsOfDayValue(string employeeId, string timeoffTypeId, System.DateTime reportStartDate, System.DateTime reportEndDate, TimeoffTaken[] allTimeOffTakenDetails)
		{
			// A MinValue start is replaced with the application's minimum date before it is used
			// as a query bound.
			if(reportStartDate.CompareTo(System.DateTime.MinValue) == 0)
				reportStartDate = Constants.APP_MIN_DATE;
			double daysTaken = 0;
			ReportTimeoffBalance reportBalance = new ReportTimeoffBalance();

			// Without a preloaded list the net days are read from the repository; with one, the
			// range is counted in memory.
			if (allTimeOffTakenDetails == null)
			{
				daysTaken = TimeoffTakenRepository.TimeoffTakenInBetween(employeeId, timeoffTypeId, new System.DateTime[] {reportStartDate, reportEndDate});
			}
			else
			{
				// Passing MaxValue as the latest reset leaves the since-reset total at zero and
				// passing reportStartDate as the initial-balance start leaves the till-start total
				// at zero, so only TimeOffTakenDuringReportPeriod is meaningful here.
				TimeOffDetailsForSummary timeOffTakenDetails = GetTimeOffTakenDetails(employeeId, timeoffTypeId, reportStartDate, reportStartDate, reportEndDate, allTimeOffTakenDetails, System.DateTime.MaxValue, reportStartDate);
				daysTaken = timeOffTakenDetails.TimeOffTakenDuringReportPeriod;
			}
			reportBalance.DaysTaken = daysTaken;

			reportBalance.IsAllowedDaysHappened = false;
			reportBalance.IsResetHappened = false;

			// When no employee is found, HoursPerDay and CostPerHour keep the defaults of
			// ReportTimeoffBalance.
			Employee employee = EmployeeRepository.FindById(employeeId);
			if(employee != null)
			{
				reportBalance.HoursPerDay = employee.HoursPerDay;
				reportBalance.CostPerHour = employee.CostPerHour;
			}

			return reportBalance;
		}

		/// <summary>
		/// Returns the date of the last reset or allowed-as-of entry, in array order, that falls
		/// after allowedDate and on or before reportStateDate; returns allowedDate when none
		/// qualifies.
		/// </summary>
		private static System.DateTime ReturnLatestResetDateAfterAllowed(AccrueResetDays [] accrueResetArray, System.DateTime allowedDate, System.DateTime reportStateDate)
		{
			System.DateTime latestResetDate = allowedDate;

			foreach(AccrueResetDays resetItem in accrueResetArray)
			{
				if(resetItem.ActionDate.CompareTo(allowedDate) > 0)
					if(resetItem.ActionDate.CompareTo(reportStateDate) <= 0)
						if(resetItem.ActionType.IndexOf("R") >= 0 || resetItem.ActionType.IndexOf("Z") >= 0)
							latestResetDate = resetItem.ActionDate;
			}
			return latestResetDate;
		}
		
		/// <summary>
		/// Uses the given time-off list when present, otherwise loads the list from the earlier of
		/// actionDate and startDate through endDate, then counts it with the DateTime-based
		/// overload.
		/// </summary>
		private static TimeOffDetailsForSummary GetTimeOffTakenDetails(string employeeId, string timeoffTypeId, System.DateTime actionDate, System.DateTime startDate, System.DateTime endDate, TimeoffTaken [] allTimeoffTakenList, System.DateTime latestResetDate, AccrueResetDays [] accrueReset)
		{
			System.DateTime startDateForInitialBalance = actionDate;
			System.DateTime latestResetDateForInitialBalance = actionDate;
			if(startDate.CompareTo(startDateForInitialBalance) < 0)
				startDateForInitialBalance = startDate;

			// The till-start bucket opens at the last reset before the start date, so time off
			// taken before that reset is not charged against the initial balance.
			if(accrueReset != null)
				latestResetDateForInitialBalance = ReturnLatestResetDateAfterAllowed(accrueReset, startDateForInitialBalance, startDate);
			
			// The repository range starts at the earlier of actionDate and startDate so that every
			// bucket counted below has its items loaded.
			if(allTimeoffTakenList == null)
				allTimeoffTakenList = TimeoffTakenRepository.TimeoffTakenListInBetween(employeeId, timeoffTypeId, new System.DateTime[]{startDateForInitialBalance, endDate});
 
			return  GetTimeOffTakenDetails(employeeId, timeoffTypeId, actionDate, startDate, endDate, allTimeoffTakenList, latestResetDate, latestResetDateForInitialBalance);

		}

		/// <summary>
		/// Same calculation as the overload above but always loads the time-off list from the
		/// repository and hands it back through the out parameter, so the caller can reuse it
		/// without querying again.
		/// </summary>
		private static TimeOffDetailsForSummary GetTimeOffTakenDetails(string employeeId, string timeoffTypeId, System.DateTime actionDate, System.DateTime startDate, System.DateTime endDate, out TimeoffTaken [] allTimeoffTakenList, System.DateTime latestResetDate, AccrueResetDays [] accrueReset)
		{
			// The out parameter has to be assigned before it is read, so it starts as null and is
			// always filled by the repository call below.
			allTimeoffTakenList = null;
			System.DateTime startDateForInitialBalance = actionDate;
			System.DateTime latestResetDateForInitialBalance = actionDate;
			if(startDate.CompareTo(startDateForInitialBalance) < 0)
				startDateForInitialBalance = startDate;

			if(accrueReset != null)
				latestResetDateForInitialBalance = ReturnLatestResetDateAfterAllowed(accrueReset, startDateForInitialBalance, startDate);
			
			if(allTimeoffTakenList == null)
				allTimeoffTakenList = TimeoffTakenRepository.TimeoffTakenListInBetween(employeeId, timeoffTypeId, new System.DateTime[]{startDateForInitialBalance, endDate});
 
			return  GetTimeOffTakenDetails(employeeId, timeoffTypeId, actionDate, startDate, endDate, allTimeoffTakenList, latestResetDate, latestResetDateForInitialBalance);
		}
		
		/// <summary>
		/// Sums net days taken (TimeoffTakenDays minus WithDrawDays) into three independent totals;
		/// one item can add to several of them. For example, 2 days taken with 0.5 withdrawn adds
		/// 1.5 to each total whose date range contains its ActionDate.
		/// </summary>
		private static TimeOffDetailsForSummary GetTimeOffTakenDetails(string employeeId, string timeoffTypeId, System.DateTime actionDate, System.DateTime startDate, System.DateTime endDate, TimeoffTaken [] allTimeoffTakenList, System.DateTime latestResetDate, System.DateTime startDateForInitialBalance)
		{
			TimeOffDetailsForSummary timeOffSummaryDetails = new TimeOffDetailsForSummary ();
			
			foreach(TimeoffTaken timeOffTakenItem in allTimeoffTakenList)
			{
				// Till start date covers the half-open range from startDateForInitialBalance up to
				// but excluding startDate.
				if(timeOffTakenItem.ActionDate.Date.CompareTo(startDateForInitialBalance.Date) >= 0)
					if(timeOffTakenItem.ActionDate.Date.CompareTo(startDate.Date) < 0)
						timeOffSummaryDetails.TimeOffTakenTillStartDate += (timeOffTakenItem.TimeoffTakenDays - timeOffTakenItem.WithDrawDays);
					
				// During the report period covers startDate through endDate, both inclusive,
				// compared by date only.
				if(timeOffTakenItem.ActionDate.Date.CompareTo(endDate.Date) <= 0)
					if(timeOffTakenItem.ActionDate.Date.CompareTo(startDate.Date) >= 0)
						timeOffSummaryDetails.TimeOffTakenDuringReportPeriod += (timeOffTakenItem.TimeoffTakenDays - timeOffTakenItem.WithDrawDays);

				// Since the latest reset has no upper bound, so items after endDate also count if
				// the loaded list holds them.
				if(timeOffTakenItem.ActionDate.Date.CompareTo(latestResetDate.Date) >= 0)
					timeOffSummaryDetails.TimeOffSinceLatestReset += (timeOffTakenItem.TimeoffTakenDays - timeOffTakenItem.WithDrawDays);

			}

			return timeOffSummaryDetails;
		}		

		/// <summary>
		/// Returns "Z" or "R" according to the action codes on the entries dated exactly
		/// latestResetDate, with later matching entries overwriting earlier ones and "Z" winning
		/// within one entry; returns an empty string when no entry has that date or neither code.
		/// </summary>
		private static string AllowedOrResetHappened(AccrueResetDays [] accrualArray, System.DateTime latestResetDate)
		{
			string isResetOrAllowedHappened = string.Empty;
			foreach(AccrueResetDays indAccrue in accrualArray)
			{
				if(indAccrue.ActionDate.CompareTo(latestResetDate) == 0)
				{
					string actionType = indAccrue.ActionType;
					if(actionType.IndexOf("R") >= 0)
						isResetOrAllowedHappened = "R";
					if(actionType.IndexOf("Z") >= 0)
						isResetOrAllowedHappened = "Z";
				}
			}
			return isResetOrAllowedHappened;
		}
		
		/// <summary>
		/// Produces the balance for the time-off status views: replays all actions from the first
		/// entry, subtracts net days taken since the latest reset, and optionally fills the initial
		/// balance and accrued days.
		/// </summary>
		public static ReportTimeoffBalance GetReportValues(string employeeId, string timeoffTypeId, AccrueResetDays [] accrualArray, DateTime reportStartDate, DateTime reportEndDate, Constants.AccrualRequestedFrom requestedFrom, bool calculateInitialBalance, bool isTimeOffAddEdit)
		{
			// With no actions the employee never had an allowed-as-of setting, so only the days
			// taken within the range are reported.
			if(accrualArray.Length <= 0)
			{
				return ReturnNoAllowedAsOfDayValue(employeeId, timeoffTypeId, reportStartDate, reportEndDate, null);
			}
			
			ReportTimeoffBalance reportBalance = new ReportTimeoffBalance();
			reportBalance.CostPerHour = accrualArray[0].CostPerHour;
			AccruedValues initialRecord = null;
			AccruedValues endItem = null;

			ArrayList allAccruedValuesList = new ArrayList();

			System.DateTime latestResetDate = GetLatestResetDate(accrualArray);
			TimeoffTaken [] allTimeOffTakenDetails = null;
			// The first entry's date is passed as both the action date and the start date, so the
			// till-start total is zero here and the during-period total covers the first entry's
			// date through reportEndDate.
			TimeOffDetailsForSummary timeOffTakenDetails = GetTimeOffTakenDetails(employeeId, timeoffTypeId, accrualArray[0].ActionDate.Date, accrualArray[0].ActionDate.Date, reportEndDate, out allTimeOffTakenDetails, latestResetDate, accrualArray);

			// Reuses the time-off list loaded just above so the replay does not query the
			// repository again.
			allAccruedValuesList = GetAllTimeOffCredited(accrualArray, ref initialRecord, reportStartDate, allTimeOffTakenDetails);
			// The last replayed value holds the running balance at the end of the actions; this
			// indexing needs the replay to produce at least one value.
			endItem = (AccruedValues) allAccruedValuesList[allAccruedValuesList.Count - 1];

			// The initial balance and accrued days are only calculated for the time-off status
			// request and only when the caller asks for them; otherwise they keep their defaults.
			if(requestedFrom == Constants.AccrualRequestedFrom.TimeOffStatus)
			{
			
				if (calculateInitialBalance)
					GetInitialBalance(employeeId, timeoffTypeId, latestResetDate, accrualArray[0].ActionDate.Date, reportEndDate, timeOffTakenDetails, allAccruedValuesList, reportBalance);
							
			}
		
			// For example, an end balance of 12 with 4 net days taken since the latest reset
			// leaves 8 days remaining.
			reportBalance.DaysRemaining = endItem.DaysRemaining - timeOffTakenDetails.TimeOffSinceLatestReset;
			reportBalance.DaysTaken = timeOffTakenDetails.TimeOffTakenDuringReportPeriod;
			reportBalance.DaysTakenAfterLatestReset = timeOffTakenDetails.TimeOffSinceLatestReset;
			reportBalance.IsAllowedDaysHappened = true;

			// Only a reset ("R") on the latest date sets IsResetHappened; an allowed-as-of entry
			// there leaves it false.
			string resetOrAllowedHappened = AllowedOrResetHappened(accrualArray, latestResetDate);
			if (resetOrAllowedHappened == "R")
				reportBalance.IsResetHappened = true;

			// For adding or editing time off, the latest date is replaced by the one found from
			// the replayed values, which ignores resets that did not cut the balance.
			if(isTimeOffAddEdit)
				latestResetDate = GetLatestResetDateForAddEdit(allAccruedValuesList, latestResetDate);
			
			reportBalance.LatestResetDate = latestResetDate;
			reportBalance.HoursPerDay =	accrualArray[0].HoursPerDay;			
			return reportBalance;
		}

		/// <summary>
		/// Fills InitialBalance, AccruedDays and InitialBalanceDate from the first replayed value
		/// on or after the later of the allowed date and the latest reset.
		/// </summary>
		private static void GetInitialBalance(string employeeId, string timeoffTypeId, System.DateTime latestResetDate, System.DateTime allowedDate, System.DateTime reportEndDate, TimeOffDetailsForSummary timeOffDetails, ArrayList allAccruedValuesList, ReportTimeoffBalance accrualDetails)
		{
			System.DateTime tempDate = allowedDate;
			TimeoffTaken [] allTimeOffTakenDetails = null;
			AccruedValues initialAccruedValue = null;
			AccruedValues temporaryObject = null;
			double allowedDays;
			System.DateTime minimumActionDate = System.DateTime.MinValue;

			// When a reset comes after the allowed date, the balance is taken from that reset
			// onward and the time off is recounted from the reset date, which leaves the
			// till-start total at zero.
			if(latestResetDate.CompareTo(allowedDate) > 0)
			{
				tempDate = latestResetDate;
				timeOffDetails = GetTimeOffTakenDetails(employeeId, timeoffTypeId, tempDate, tempDate, reportEndDate, out allTimeOffTakenDetails, latestResetDate, null);
			}

			// The first value on or after tempDate fixes the earliest date; later values with that
			// same date replace it, so the last action on that day supplies the balance.
			foreach(AccruedValues currentItem in allAccruedValuesList)
				if(currentItem.ActionDate.CompareTo(tempDate) >= 0)
				{
					if (initialAccruedValue == null)
					{
						initialAccruedValue = currentItem;
						minimumActionDate = currentItem.ActionDate;
					}
					else if(currentItem.ActionDate.CompareTo(minimumActionDate) == 0)
						initialAccruedValue = currentItem;
				}

			// When no value falls on or after tempDate, both the initial balance and the
			// subtracted allowed days are zero.
			double initialBalanceAsOnAllowedAsOfDate = initialAccruedValue == null ? 0 : initialAccruedValue.DaysRemaining - timeOffDetails.TimeOffTakenTillStartDate;

			accrualDetails.InitialBalance = initialBalanceAsOnAllowedAsOfDate;
			allowedDays = initialAccruedValue == null ? 0 : initialAccruedValue.TotalAccruedDays;
			temporaryObject = (AccruedValues) allAccruedValuesList[allAccruedValuesList.Count - 1];
			// Accrued days are the growth in TotalAccruedDays from the initial value to the last
			// one; for example, totals of 10 and 16 give 6.
			accrualDetails.AccruedDays = temporaryObject.TotalAccruedDays - allowedDays;
			accrualDetails.InitialBalanceDate = tempDate;

		}

		/// <summary>
		/// Convenience overload that lets the full method load the time-off list itself.
		/// </summary>
		public static ReportTimeoffBalance GetReportValuesForSummary(string employeeId, string timeoffTypeId, AccrueResetDays [] accrualArray, DateTime reportStartDate, DateTime reportEndDate)
		{
			return GetReportValuesForSummary(employeeId, timeoffTypeId, accrualArray, reportStartDate, reportEndDate, null);
		}
		
		/// <summary>
		/// Produces the balance for the summary report: initial balance at the report start,
		/// accrued days, days taken, days remaining, and the days gained and lost at resets within
		/// the range.
		/// </summary>
		public static ReportTimeoffBalance GetReportValuesForSummary(string employeeId, string timeoffTypeId, AccrueResetDays [] accrualArray, DateTime reportStartDate, DateTime reportEndDate, TimeoffTaken[] allTimeOffTakenDetails)
		{			
			if(accrualArray.Length <= 0)
			{
				return ReturnNoAllowedAsOfDayValue(employeeId, timeoffTypeId, reportStartDate, reportEndDate, allTimeOffTakenDetails);
			}

			AccruedValues initialRecord = null;
			AccruedValues endItem = null;

			ArrayList allAccruedValuesList = new ArrayList();

			System.DateTime latestResetDate = GetLatestResetDate(accrualArray);
		
			ReportTimeoffBalance reportBalance = new ReportTimeoffBalance();
			reportBalance.CostPerHour = accrualArray[0].CostPerHour;
			TimeOffDetailsForSummary timeOffTakenDetails;
			
			// When the caller already holds the time-off list it is reused; otherwise it is loaded
			// and kept for the replay and the gain and loss calculation below.
			if (allTimeOffTakenDetails == null)
				timeOffTakenDetails = GetTimeOffTakenDetails(employeeId, timeoffTypeId, accrualArray[0].ActionDate.Date, reportStartDate, reportEndDate, out allTimeOffTakenDetails, latestResetDate, accrualArray);
			else
				timeOffTakenDetails = GetTimeOffTakenDetails(employeeId, timeoffTypeId, accrualArray[0].ActionDate.Date, reportStartDate, reportEndDate, allTimeOffTakenDetails, latestResetDate, accrualArray);

			// A non-null initial record asks GetAllTimeOffCredited to track the last value on or
			// before the report start; when the first action is after the report start there is
			// nothing to track and the initial balance becomes zero less the till-start days.
			initialRecord = (accrualArray[0].ActionDate.Date > reportStartDate.Date) ? null : new AccruedValues();
			allAccruedValuesList = GetAllTimeOffCredited(accrualArray, ref initialRecord, reportStartDate, allTimeOffTakenDetails);
			endItem = (AccruedValues) allAccruedValuesList[allAccruedValuesList.Count - 1];
			double initialBalance = 0;

			// For example, a balance of 10 at the report start with 3 net days taken before it
			// gives an initial balance of 7.
			initialBalance = (initialRecord == null) ? 0 : initialRecord.DaysRemaining;

			initialBalance -= timeOffTakenDetails.TimeOffTakenTillStartDate;

			reportBalance.InitialBalance = initialBalance;
			double allowedDays = (initialRecord == null) ? 0 : initialRecord.TotalAccruedDays;
			reportBalance.AccruedDays = endItem.TotalAccruedDays - allowedDays;
			reportBalance.DaysRemaining = endItem.DaysRemaining - timeOffTakenDetails.TimeOffSinceLatestReset;
			reportBalance.DaysTaken = timeOffTakenDetails.TimeOffTakenDuringReportPeriod;
			
			// The gain and loss scan uses the initial balance computed above and the same time-off
			// list, so both reflect the same set of taken days.
			TimeoffResetGainAndLost resetGainedAndLost = GetResetGainedAndResetLost(allAccruedValuesList, allTimeOffTakenDetails, reportStartDate, reportEndDate, initialBalance, accrualArray);
			reportBalance.DaysLost = resetGainedAndLost.ResetLost;
			reportBalance.DaysGained = resetGainedAndLost.ResetGained;
			reportBalance.ChangeAtReset = resetGainedAndLost.ResetGained - resetGainedAndLost.ResetLost;
			reportBalance.IsAllowedDaysHappened = resetGainedAndLost.IsAllowedDaysHappened;
			reportBalance.IsResetHappened = resetGainedAndLost.IsRestHappened;
			reportBalance.LatestResetDate = latestResetDate;
			reportBalance.HoursPerDay =	accrualArray[0].HoursPerDay;			

			return reportBalance;
		}

		/// <summary>
		/// Walks the replayed values dated after reportStartDate and on or before reportEndDate
		/// and, for each reset or allowed-days value, adds its new balance to ResetGained and the
		/// balance it replaced, net of days taken since the previous such event, to ResetLost.
		/// </summary>
		private static TimeoffResetGainAndLost GetResetGainedAndResetLost(ArrayList allAccruedValuesList, TimeoffTaken[] timeOffTakenDetails, System.DateTime reportStartDate, System.DateTime reportEndDate, double initialBalance, AccrueResetDays [] accrualArray)
		{
			TimeoffResetGainAndLost retValue = new TimeoffResetGainAndLost();

			// tillDate marks where days-taken counting starts for the next reset and advances to
			// each event date handled below.
			System.DateTime tillDate = ((AccruedValues) allAccruedValuesList[0]).ActionDate.Date;
			bool isResetCalculationRequired = false;
			bool doNotConsiderForCalculation = false;
			int resetType = -1;

			// When the report starts before the first action, counting starts at the report start
			// and a first-row event may record a loss made only of the days taken.
			if(reportStartDate.CompareTo(tillDate) < 0)
			{
				tillDate = reportStartDate;
				isResetCalculationRequired = true;
			}
			else
			{
				// Otherwise counting starts at the last reset or allowed-as-of entry between the
				// first action and the report start.
				if(accrualArray != null)
					tillDate = ReturnLatestResetDateAfterAllowed(accrualArray, tillDate, reportStartDate);
			}

			double daysRemainingBeforeReset = initialBalance;
			System.DateTime tempDate = reportStartDate;
			for(int currentRowPosition = 0; currentRowPosition < allAccruedValuesList.Count; currentRowPosition ++)
			{
				AccruedValues rowData = (AccruedValues) allAccruedValuesList[currentRowPosition];
				
				// Values on or before the report start only feed the IsAllowedDaysHappened flag
				// below; they never add to the gain or loss.
				if(rowData.ActionDate.CompareTo(tempDate) > 0)
				{
					if(rowData.ActionDate.CompareTo(reportEndDate) <= 0)
						if (rowData.IsAllowedDays || rowData.IsReset)
						{
							// Counts days taken from tillDate through the day before the event,
							// since time off on the event day belongs to the new balance.
							double daysTakenBeforeReset = GetTimeOffTakenFromList(timeOffTakenDetails, tillDate, rowData.ActionDate.Date.AddDays(-1));
							resetType = rowData.ResetValueType;
							double resetBalance = rowData.ResetCutOffValue;
							// A maximum-type reset that cut nothing, because the balance net of
							// days taken was already at or below the cutoff, is left out of the
							// gain and loss.
							if(rowData.IsReset && resetType == 1 && currentRowPosition > 0)
							{
								AccruedValues previousAccruedValue = (AccruedValues) allAccruedValuesList[currentRowPosition - 1];
								double daysRemainingOnMaximumReset = GetDaysRemainingOnMaximumReset(previousAccruedValue.DaysRemaining, accrualArray, timeOffTakenDetails, rowData.ActionDate);
								if(daysRemainingOnMaximumReset <= resetBalance)
									doNotConsiderForCalculation = true;
							}

							// Allowed-days values with AllowedDaysType 1 carry the previous
							// balance forward, so they are also left out.
							if(rowData.IsAllowedDays && rowData.AllowedDaysType == 1)
								doNotConsiderForCalculation = true;
							
							// For example, a previous balance of 12 with 3 days taken before a
							// reset to 5 adds 5 to ResetGained and 9 to ResetLost, a change of -4.
							if(!doNotConsiderForCalculation)
							{
								retValue.ResetGained += rowData.DaysRemaining;

								// Only the first value can take the second branch, and only when
								// the report started before it; its loss is the negative of the
								// days taken, which raises the net change.
								if(currentRowPosition > 0)
									retValue.ResetLost += (((AccruedValues) allAccruedValuesList[currentRowPosition - 1]).DaysRemaining - daysTakenBeforeReset );
								else if(isResetCalculationRequired)
									retValue.ResetLost += (0 - daysTakenBeforeReset);

							}
							if(rowData.IsAllowedDays)
								retValue.IsAllowedDaysHappened = true;
							else
								retValue.IsRestHappened = true;

							// The happened flags and tillDate are updated even for events left out
							// of the gain and loss.
							tillDate = rowData.ActionDate.Date;
						}
				}

				// Any allowed-days value sets this flag, including ones before the report start or
				// after its end.
				if(rowData.IsAllowedDays)
					retValue.IsAllowedDaysHappened = true;

				// The exclusion only applies to the current value, so it is cleared before the
				// next one.
				doNotConsiderForCalculation = false;
			}

			return retValue;
		}

		/// <summary>
		/// Sums net days taken (TimeoffTakenDays minus WithDrawDays) whose date falls from
		/// startDate through endDate, both inclusive and compared by date only; an empty array
		/// gives 0.
		/// </summary>
		private static double GetTimeOffTakenFromList(TimeoffTaken [] timeOffTakenDetails, System.DateTime startDate, System.DateTime endDate)
		{
			double timeOffTaken = 0;

			foreach(TimeoffTaken timeOffTakenItem in timeOffTakenDetails)
			{
				if(timeOffTakenItem.ActionDate.Date.CompareTo(startDate.Date) >= 0)
					if(timeOffTakenItem.ActionDate.Date.CompareTo(endDate.Date) <= 0)
						timeOffTaken += (timeOffTakenItem.TimeoffTakenDays - timeOffTakenItem.WithDrawDays);
				
			}
			return timeOffTaken;
		}

		/// <summary>
		/// Replays the actions in array order into a list of running balances, one per recognised
		/// action code, each built from the value before it; initialRecord, when not null, is moved
		/// to the last value dated on or before reportStartDate.
		/// </summary>
		private static ArrayList GetAllTimeOffCredited(AccrueResetDays [] accrualArray, ref AccruedValues initialRecord, DateTime reportStartDate, TimeoffTaken [] allTimeOffTakenDetails)
		{
			ArrayList retValue = new ArrayList();
			AccruedValues lastItem = null;

			foreach(AccrueResetDays accrualInformation in accrualArray)
			{
				AccruedValues currentItem = null;
				string actionType = accrualInformation.ActionType;
				string lineEndMarker = ",";
				char[] marker = lineEndMarker.ToCharArray();
				// An ActionType can hold several comma-separated codes, for example "A,R", and
				// each part adds its own value in that order.
				string[] actionTypeArray = actionType.Split(marker);

				System.DateTime joiningDate = accrualInformation.JoiningDate;
				foreach(string action in actionTypeArray)
				{
					// All three checks run on the same part, so a part holding several letters
					// keeps the last one matched, with "Z" ahead of "R" ahead of "A".
					if(action.IndexOf("A") >= 0)
						currentItem = Accrue(lastItem, accrualInformation);
					if(action.IndexOf("R") >= 0)
						currentItem = Reset(lastItem, accrualInformation, accrualArray, allTimeOffTakenDetails);
					if(action.IndexOf("Z") >= 0)
						currentItem = AllowedAsOf(lastItem, accrualInformation, allTimeOffTakenDetails, accrualArray);

					System.DateTime reportStartDateWODate = reportStartDate;
				
					// Accrue and Reset return null when no value has been built yet, so actions
					// before the first allowed-as-of entry are dropped from the list.
					if(currentItem != null)
					{
						// A null initialRecord means the caller does not want the report-start
						// value tracked, so it stays null.
						if(initialRecord != null)
							if(initialRecord.ActionDate.Date.CompareTo(accrualInformation.ActionDate.Date) <= 0)
								if(currentItem.ActionDate.CompareTo(reportStartDateWODate) <= 0)
									initialRecord = currentItem;

						retValue.Add(currentItem);
						lastItem = currentItem;
					}
				}
			}
			return retValue;
		}

		/// <summary>
		/// Adds the entry's AccrualNumDays to both the running balance and the total accrued,
		/// keeping the available days; returns null when there is no previous value.
		/// </summary>
		private static AccruedValues Accrue(AccruedValues lastItem, AccrueResetDays accrueInformation)
		{
			if(lastItem == null)
				return null;
				
			AccruedValues currentItem = new AccruedValues();

			currentItem.ActionDate = accrueInformation.ActionDate;
			currentItem.AccruedDays = accrueInformation.AccrualNumDays;
			currentItem.AvailableDays = lastItem.AvailableDays;
			// For example, a previous balance of 7 and an accrual of 1.5 give 8.5 remaining.
			currentItem.DaysRemaining = lastItem.DaysRemaining + accrueInformation.AccrualNumDays;
			currentItem.IsAccrual = true;
			currentItem.IsAllowedDays = false;
			currentItem.IsReset = false;
			currentItem.ResetDays = 0;
			currentItem.TotalAccruedDays = lastItem.TotalAccruedDays + accrueInformation.AccrualNumDays;
			currentItem.JoiningDate = accrueInformation.JoiningDate;
			
			return currentItem;
		}

		/// <summary>
		/// Sets the balance to ResetNumDays, or for ResetValueType 1 caps it at ResetNumDays using
		/// the balance net of days taken; the total accrued is carried forward unchanged.
		/// </summary>
		private static AccruedValues Reset(AccruedValues lastItem, AccrueResetDays resetInformation, AccrueResetDays [] accrualArray, TimeoffTaken [] allTimeOffTakenDetails)
		{
			if(lastItem == null)
				return null;

			AccruedValues currentItem = new AccruedValues();

			currentItem.ActionDate = resetInformation.ActionDate;
			currentItem.AvailableDays = lastItem.AvailableDays;
			currentItem.AccruedDays = 0;
			currentItem.TotalAccruedDays = lastItem.TotalAccruedDays;
			currentItem.IsAccrual = false;
			currentItem.IsReset = true;
			currentItem.IsAllowedDays = false;
			currentItem.ResetDays = resetInformation.ResetNumDays;
			// ResetCutOffValue keeps the configured number even when the balance below is lowered,
			// because GetResetGainedAndResetLost compares against it later.
			currentItem.DaysRemaining = resetInformation.ResetNumDays;
			currentItem.ResetValueType = resetInformation.ResetValueType;
			currentItem.ResetCutOffValue = resetInformation.ResetNumDays;
			currentItem.JoiningDate = resetInformation.JoiningDate;
			// For type 1 with a cutoff of 5, a net balance of 3 gives 3 remaining while a net
			// balance of 8 keeps the cutoff of 5.
			double daysRemainingOnMaximumReset = GetDaysRemainingOnMaximumReset(lastItem.DaysRemaining, accrualArray, allTimeOffTakenDetails, resetInformation.ActionDate);
			if(resetInformation.ResetValueType == 1 && daysRemainingOnMaximumReset <= resetInformation.ResetNumDays)
			{
				currentItem.ResetDays = daysRemainingOnMaximumReset;
				currentItem.DaysRemaining = daysRemainingOnMaximumReset;
			}
			
			return currentItem;
		}

		/// <summary>
		/// Returns the given balance minus the net days taken from the last reset or allowed-as-of
		/// entry before the reset through the day before it; for example, 10 remaining with 4 days
		/// taken gives 6.
		/// </summary>
		private static double GetDaysRemainingOnMaximumReset(double daysRemaining, AccrueResetDays [] accrualArray, TimeoffTaken [] allTimeOffTakenDetails, System.DateTime resetDate)
		{
			// The window ends the day before the reset so that time off taken on the reset day
			// itself is not subtracted, and a reset on that same day is not picked as the starting
			// point.
			resetDate = resetDate.AddDays(-1);
			System.DateTime latestResetDate = GetLatestResetDate(accrualArray, resetDate);
			double timeOffTakenSinceReset = GetTimeOffTakenFromList(allTimeOffTakenDetails, latestResetDate, resetDate);
			return daysRemaining - timeOffTakenSinceReset;
		}
		
		/// <summary>
		/// Creates the value for an allowed-as-of setting; it is the only step that works without a
		/// previous value, so it starts every replay chain.
		/// </summary>
		private static AccruedValues AllowedAsOf(AccruedValues lastItem, AccrueResetDays allowedAsOfInformation, TimeoffTaken [] allTimeOffTakenDetails, AccrueResetDays [] accrualArray)
		{
			bool exists = false;
			if(lastItem != null)
				exists = true;

			AccruedValues currentItem = new AccruedValues();

			currentItem.ActionDate = allowedAsOfInformation.ActionDate;
			currentItem.AccruedDays = 0;
			currentItem.AvailableDays = allowedAsOfInformation.AllowedAsOfNumDays;
			currentItem.DaysRemaining = allowedAsOfInformation.AllowedAsOfNumDays;
			// With AllowedDaysType 1 and an earlier value, the previous balance net of days taken
			// is carried forward in place of AllowedAsOfNumDays.
			if(lastItem != null &&allowedAsOfInformation.AllowedDaysType == 1)
			{
				double daysRemainingOnMaximumReset = GetDaysRemainingOnMaximumReset(lastItem.DaysRemaining, accrualArray, allTimeOffTakenDetails, allowedAsOfInformation.ActionDate);
				currentItem.AvailableDays = daysRemainingOnMaximumReset;
				currentItem.DaysRemaining = daysRemainingOnMaximumReset;
			}
			
			currentItem.IsAccrual = false;
			currentItem.IsAllowedDays = true;
			currentItem.AllowedDaysType = allowedAsOfInformation.AllowedDaysType;
			currentItem.IsReset = false;
			// Reset days and total accrued carry over from the previous value, or start at zero
			// for the first value.
			currentItem.ResetDays = exists ? lastItem.ResetDays : 0;
			currentItem.TotalAccruedDays = exists ? lastItem.TotalAccruedDays : 0;
			currentItem.JoiningDate = allowedAsOfInformation.JoiningDate;
			
			return currentItem;
		}

		/// <summary>
		/// Selects one employee's settings in ascending order, expands each setting over the days
		/// until the next one starts (the last one until reportEndDate) into dated actions, and
		/// reports whether that employee and type count as associated.
		/// </summary>
		public static AccrueResetDays [] ReturnAccrualArrayForSummary(DataTable timeOffDetails, string selectionCriteria, string sortCriteria, System.DateTime reportStartDate, System.DateTime reportEndDate, string requestedEmployeeId, string requestedTimeOffId, out bool hasEmployeeTimeOffAssociation)
		{
			ArrayList allAccruedValueList = new ArrayList();

			timeOffDetails.DefaultView.Sort = sortCriteria;

			// Select is given the sort expression directly, so the rows come back ordered by it
			// whatever DefaultView holds.
			DataRow [] selectedTimeOffTypeDetails = timeOffDetails.Select(selectionCriteria, sortCriteria);
			hasEmployeeTimeOffAssociation = false;
			int checkValue = -1;
			int isAllowed = -1;
			if(selectedTimeOffTypeDetails.Length > 0)
			{
				for(int indTimeoffType = 0; indTimeoffType < selectedTimeOffTypeDetails.Length; indTimeoffType ++)
				{
					// The cast requires IsAllowed to hold a boxed int, which the Int32 column from
					// AddColumnsToDataTable provides.
					checkValue = (int) selectedTimeOffTypeDetails[indTimeoffType]["IsAllowed"];
					
					System.DateTime currentStartDate = System.Convert.ToDateTime(selectedTimeOffTypeDetails[indTimeoffType]["AllowedAsOf"]);
					
					int nextValue = indTimeoffType + 1;
					System.DateTime currentEndDate;
					// For example, settings dated the 1st and the 15th of a month give the first
					// one a range from the 1st to the 14th.
					if(nextValue < selectedTimeOffTypeDetails.Length)
						currentEndDate = System.Convert.ToDateTime(selectedTimeOffTypeDetails[nextValue]["AllowedAsOf"]).AddDays(-1);
					else
						currentEndDate = reportEndDate;
			
					// AccrualCalculator receives the whole row, so the other setting columns must
					// be filled for it.
					allAccruedValueList.AddRange(AccrualCalculator.GetEmployeeAccrualDetails(currentStartDate,currentEndDate,selectedTimeOffTypeDetails[indTimeoffType]));
				}

				// The association check uses the IsAllowed value of the last selected row, left in
				// checkValue by the loop.
				string employeeId = System.Convert.ToString(selectedTimeOffTypeDetails[0]["EmployeeId"]);
				string timeoffTypeId = System.Convert.ToString(selectedTimeOffTypeDetails[0]["ExceptionTypeId"]);
				hasEmployeeTimeOffAssociation = CheckEmployeeTimeOffAssociation(employeeId, timeoffTypeId, reportStartDate, reportEndDate, checkValue);

			}
			else
			{
				hasEmployeeTimeOffAssociation = CheckIfTimeOffAssociationExists(requestedEmployeeId, requestedTimeOffId, reportStartDate, reportEndDate, out isAllowed);
			}
			return (AccrueResetDays[]) allAccruedValueList.ToArray(typeof(AccrueResetDays));

		}

		/// <summary>
		/// Returns true when any stored setting for the employee and type starts after
		/// reportStartDate and is allowed (IsAllowed 1), or is allowed with requests (IsAllowed 2)
		/// and at least one time-off request exists; isTimeOffAllowed reports the IsAllowed of the
		/// last setting, or -1 when there are none.
		/// </summary>
		public static bool CheckIfTimeOffAssociationExists(string employeeId, string timeOffTypeId, System.DateTime reportStartDate, System.DateTime reportEndDate, out int isTimeOffAllowed)
		{
			isTimeOffAllowed = -1;
			bool hasEmployeeTimeOffAssociation = false;
			EmployeeTimeOffType [] employeeTimeOffTypes = EmployeeTimeOffTypeRepository.FindAllByEmployeeAndTimeoffId(employeeId, timeOffTypeId);
			if(employeeTimeOffTypes != null && employeeTimeOffTypes.Length > 0)
			{
				foreach(EmployeeTimeOffType employeeTimeOff in employeeTimeOffTypes)
				{
					// The out value is overwritten on every pass, so it reflects the last setting
					// returned by the repository.
					isTimeOffAllowed = employeeTimeOff.IsAllowed;
					// Settings on or before reportStartDate never make the result true, whatever
					// their IsAllowed value.
					if(employeeTimeOff.AllowedAsOf.CompareTo(reportStartDate) > 0 && employeeTimeOff.IsAllowed == 1)
					{
						hasEmployeeTimeOffAssociation = true;
					}
					else if(employeeTimeOff.AllowedAsOf.CompareTo(reportStartDate) > 0 && employeeTimeOff.IsAllowed == 2)
					{
						int countTimeoffRequest = TimeoffRequestRepository.FindByEmployeeAndTimeOffType(employeeId, timeOffTypeId);
						if(countTimeoffRequest > 0)
							hasEmployeeTimeOffAssociation = true;
					}
				}
			}
			return hasEmployeeTimeOffAssociation;
		}
		
		/// <summary>
		/// Maps an IsAllowed value to an association: 1 is always associated, 2 only when the
		/// employee has at least one request for the type, and anything else is not associated.
		/// </summary>
		private static bool CheckEmployeeTimeOffAssociation(string employeeId, string timeOffTypeId, System.DateTime startDate, System.DateTime endDate, int isAllowed)
		{
			bool hasEmployeeTimeOffAssociation = false;
			if(isAllowed == 1)
			{
				hasEmployeeTimeOffAssociation = true;
			}
			else if(isAllowed == 2)
			{
				int countTimeoffRequest = TimeoffRequestRepository.FindByEmployeeAndTimeOffType(employeeId, timeOffTypeId);
				if(countTimeoffRequest > 0)
					hasEmployeeTimeOffAssociation = true;
			}

			return hasEmployeeTimeOffAssociation;

		}
		
		/// <summary>
		/// Works like ReturnAccrualArrayForSummary but also returns, through reportStartDate, the
		/// AllowedAsOf of the last selected setting and needs no start date from the caller.
		/// </summary>
		public static AccrueResetDays [] ReturnAccrualArray(DataTable timeOffDetails, string selectionCriteria, string sortCriteria, System.DateTime reportEndDate, 
			string requestedEmployeeId, string requestedTimeOffId, out bool hasEmployeeTimeOffAssociation, out System.DateTime reportStartDate, 
			out int isTimeOffAllowed)
		{
			ArrayList allAccruedValueList = new ArrayList();

			timeOffDetails.DefaultView.Sort = sortCriteria;

			DataRow [] selectedTimeOffTypeDetails = timeOffDetails.Select(selectionCriteria, sortCriteria);
			hasEmployeeTimeOffAssociation = false;
			reportStartDate = System.DateTime.MinValue;
			int checkValue = -1;
			isTimeOffAllowed = -1;
			if(selectedTimeOffTypeDetails.Length > 0)
			{

				for(int indTimeoffType = 0; indTimeoffType < selectedTimeOffTypeDetails.Length; indTimeoffType ++)
				{
					checkValue = (int) selectedTimeOffTypeDetails[indTimeoffType]["IsAllowed"];
					
					System.DateTime currentStartDate = System.Convert.ToDateTime(selectedTimeOffTypeDetails[indTimeoffType]["AllowedAsOf"]);
					// Overwritten on each pass, so it ends as the last setting's start date; with
					// no rows it stays DateTime.MinValue.
					reportStartDate = currentStartDate;
					int nextValue = indTimeoffType + 1;
					System.DateTime currentEndDate;
					if(nextValue < selectedTimeOffTypeDetails.Length)
						currentEndDate = System.Convert.ToDateTime(selectedTimeOffTypeDetails[nextValue]["AllowedAsOf"]).AddDays(-1);
					else
						currentEndDate = reportEndDate;
			
					allAccruedValueList.AddRange(AccrualCalculator.GetEmployeeAccrualDetails(currentStartDate,currentEndDate,selectedTimeOffTypeDetails[indTimeoffType]));
				}

				string employeeId = System.Convert.ToString(selectedTimeOffTypeDetails[0]["EmployeeId"]);
				string timeoffTypeId = System.Convert.ToString(selectedTimeOffTypeDetails[0]["ExceptionTypeId"]);
				hasEmployeeTimeOffAssociation = CheckEmployeeTimeOffAssociation(employeeId, timeoffTypeId, reportStartDate, reportEndDate, checkValue);

			}
			else
			{
				// isTimeOffAllowed is only set on this path; when rows were selected it stays -1.
				hasEmployeeTimeOffAssociation = CheckIfTimeOffAssociationExists(requestedEmployeeId, requestedTimeOffId, reportStartDate, reportEndDate, out isTimeOffAllowed);
			}
			return (AccrueResetDays[]) allAccruedValueList.ToArray(typeof(AccrueResetDays));
		}
	}
}
