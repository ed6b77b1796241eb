#region Using

using System;
using System.Collections;
using System.Data;

using Belveren.Platform.Model;
using Belveren.Platform.Util;

using Belveren.WTO.Model;
using Belveren.WTO.Persistence;

using Gentle.Common;
using Gentle.Framework;

using StatementType = Gentle.Framework.StatementType;

#endregion

namespace Belveren.WTO.Persistence
{
	/// <summary>
	/// Data access for the links between employees and time off (exception) types. Every finder
	/// returns an empty array when nothing matches, or null for the single-record ones.
	/// </summary>
	public class EmployeeTimeOffTypeRepository : BaseRepository
	{

		#region FindById

		/// <summary>
		/// Finds a record by id.
		/// </summary>
		/// <param name="id">The id of the employee time off type.</param>
		/// <returns>A WTO.Model.EmployeeTimeOffType if the id is found, otherwise null.</returns>
		public static EmployeeTimeOffType FindById(string id)
		{
			return FindById(new Belveren.Platform.Model.DomainIdentity(id));
		}
		public static EmployeeTimeOffType FindById(DomainIdentity id)
		{
			return (EmployeeTimeOffType)BaseRepository.FindById(id,typeof(EmployeeTimeOffType));			
		}

		#endregion

		#region Find By Employee Id

		/// <summary>
		/// Finds all EmployeeTimeOffType matching the specified employee id.
		/// </summary>
		/// <param name="employeeId">Employee id to find.</param>
		/// <returns>A list of EmployeeTimeOffType[]. In case no record matches, an empty list.</returns>
		public static EmployeeTimeOffType[] FindByEmployeeId(string employeeId)
		{
			
			object fields = Provider.CreateSearchCriteria(typeof(EmployeeTimeOffType),"EmployeeId",employeeId);

			IList resultset =  Provider.RetrieveList(typeof(EmployeeTimeOffType),fields);

			ArrayList returnList = new ArrayList(resultset);

			return (EmployeeTimeOffType[])returnList.ToArray(typeof(EmployeeTimeOffType));			
		}


		#endregion

		#region Find By TimeOff Id

		/// <summary>
		/// Finds all EmployeeTimeOffType matching the specified time off type id.
		/// </summary>
		/// <param name="timeoffTypeId">Time off type id to find.</param>
		/// <returns>A list of EmployeeTimeOffType[]. In case no record is present, an empty list.</returns>
		public static EmployeeTimeOffType[] FindByTimeOffId(string timeoffTypeId)
		{
			
			object fields = Provider.CreateSearchCriteria(typeof(EmployeeTimeOffType),"ExceptionTypeId",timeoffTypeId);

			IList resultset =  Provider.RetrieveList(typeof(EmployeeTimeOffType),fields);

			ArrayList returnList = new ArrayList(resultset);

			return (EmployeeTimeOffType[])returnList.ToArray(typeof(EmployeeTimeOffType));			
		}

		#endregion

		#region Find By AllowedAsOfDate

		/// <summary>
		/// Finds Timeoff record matching the employeeId, timeoffTypeId and allowed as of date.
		/// </summary>
		/// <param name="employeeId">Employee identity.</param>
		/// <param name="timeoffTypeID">TimeOff identity.</param>
		/// <param name="asOfDate">Expected AllowedAsOfDate</param>
		/// <returns>Record matching the provided criteria.If not found then returns null</returns>
		public static EmployeeTimeOffType FindByAllowedAsOfDate(string employeeId, string timeoffTypeID, DateTime asOfDate)
		{
			
			// Filters in memory over every stored record. employeeId and timeoffTypeID must be
			// non-null because ToLower is called on them.
			ArrayList timeOffList = new ArrayList(FindAll());
			ArrayList filteredList = new ArrayList();
			foreach (EmployeeTimeOffType timeOff in timeOffList)
			{
				// Ids are compared case-insensitively and dates by calendar day only. For example,
				// an AllowedAsOf at 09:30 matches an asOfDate of the same day at 00:00.
				if (timeOff.EmployeeId.ToLower().Equals(employeeId.ToLower()) &&
					timeOff.ExceptionTypeId.ToLower().Equals(timeoffTypeID.ToLower()) &&
					timeOff.AllowedAsOf.Date.Equals(asOfDate.Date))
				{
					filteredList.Add(timeOff);
					// The first match in FindAll order wins, so filteredList never holds more than
					// one item.
					break;
				}
			}

			if(filteredList.Count > 0)
				return (EmployeeTimeOffType)filteredList[0];

			return null;
		}

		/// <summary>
		/// Finds Timeoff all matching the specified date.
		/// </summary>
		/// <param name="asOfDate">Expected AllowedAsOfDate</param>
		/// <returns>List of records matching the provided criteria.If not found then returns an empty list</returns>
		public static EmployeeTimeOffType[] FindByAllowedAsOfDate(DateTime asOfDate)
		{
			
			ArrayList timeOffList = new ArrayList(FindAll());
			ArrayList filteredList = new ArrayList();
			foreach (EmployeeTimeOffType timeOff in timeOffList)
			{
				// Only the date part is compared, so the time of day on either side is ignored.
				if (timeOff.AllowedAsOf.Date.Equals(asOfDate.Date))
					filteredList.Add(timeOff);
			}

			return (EmployeeTimeOffType[])filteredList.ToArray(typeof(EmployeeTimeOffType));
		}


		#endregion

		#region FindByEmployeeAndTimeofId

		/// <summary>
		/// Receive the timeoff object specific to given employee and timeoff
		/// </summary>
		/// <param name="employeeId">Employee Id of the Employee</param>
		/// <param name="timeoffTypeId">Exception Id of the Employee</param>
		/// <returns>returns timeoff type</returns>
		public static EmployeeTimeOffType FindByEmployeeAndTimeoffId(string employeeId,string timeoffTypeId)
		{
			// The query has no ORDER BY, so when several rows match, the database decides which
			// one is returned first.
			string sqlStatement = @"Select * from employee_timeoff_type where employee_id = @employee_id"
				+ @" and exception_type_id = @exception_type_id";
			IDbCommand dbc = Broker.Provider.GetCommand();

			IDbDataParameter dbparam = dbc.CreateParameter();
			dbparam.ParameterName = "@employee_id";
			dbparam.DbType = DbType.String;
			dbparam.Value = employeeId;
			dbc.Parameters.Add(dbparam);

			dbparam = dbc.CreateParameter();
			dbparam.ParameterName = "@exception_type_id";
			dbparam.DbType = DbType.String;
			dbparam.Value = timeoffTypeId;
			dbc.Parameters.Add(dbparam);

			SqlStatement sqlStmt = new SqlStatement(StatementType.Select ,dbc,sqlStatement);

			IList resultSet = ObjectFactory.GetCollection(typeof(EmployeeTimeOffType), sqlStmt.Execute());

			ArrayList returnList = new ArrayList(resultSet);

			EmployeeTimeOffType[] empTimeOffType = (EmployeeTimeOffType[])returnList.ToArray(typeof(EmployeeTimeOffType));

			// Extra matches are dropped. FindAllForEmployeeAndTimeoffId returns all of them.
			if(empTimeOffType.Length > 0)
				return empTimeOffType[0];
			return null;
		}

		/// <summary>
		/// Same query as FindByEmployeeAndTimeoffId, but returns every matching row instead of only
		/// the first.
		/// </summary>
		public static EmployeeTimeOffType[] FindAllForEmployeeAndTimeoffId(string employeeId,string timeoffTypeId)
		{
			string sqlStatement = @"Select * from employee_timeoff_type where employee_id = @employee_id"
				+ @" and exception_type_id = @exception_type_id";
			IDbCommand dbc = Broker.Provider.GetCommand();

			IDbDataParameter dbparam = dbc.CreateParameter();
			dbparam.ParameterName = "@employee_id";
			dbparam.DbType = DbType.String;
			dbparam.Value = employeeId;
			dbc.Parameters.Add(dbparam);

			dbparam = dbc.CreateParameter();
			dbparam.ParameterName = "@exception_type_id";
			dbparam.DbType = DbType.String;
			dbparam.Value = timeoffTypeId;
			dbc.Parameters.Add(dbparam);

			SqlStatement sqlStmt = new SqlStatement(StatementType.Select ,dbc,sqlStatement);

			IList resultSet = ObjectFactory.GetCollection(typeof(EmployeeTimeOffType), sqlStmt.Execute());

			ArrayList returnList = new ArrayList(resultSet);

			EmployeeTimeOffType[] empTimeOffType = (EmployeeTimeOffType[])returnList.ToArray(typeof(EmployeeTimeOffType));

			return empTimeOffType;
		}

		/// <summary>
		/// Receive the most recently changed timeoff records of the given employee and timeoff
		/// </summary>
		/// <param name="employeeId">Employee Id of the Employee</param>
		/// <param name="timeoffTypeId">Exception Id of the Employee</param>
		/// <returns>returns timeoff types</returns>
		public static EmployeeTimeOffType[] FindAllByEmployeeAndTimeoffId(string employeeId,string timeoffTypeId)
		{
			// Rows that tie on the newest last_changed_on are all returned, so the result can hold
			// more than one record.
			string sqlStatement = @"Select * from employee_timeoff_type where employee_id = @employee_id"
				+ @" and exception_type_id = @exception_type_id and  last_changed_on = (select max(last_changed_on) from employee_timeoff_type"
				+ @" where employee_id = @employee_id and exception_type_id = @exception_type_id)";

			IDbCommand dbc = Broker.Provider.GetCommand();

			IDbDataParameter dbparam = dbc.CreateParameter();
			dbparam.ParameterName = "@employee_id";
			dbparam.DbType = DbType.String;
			dbparam.Value = employeeId;
			dbc.Parameters.Add(dbparam);

			dbparam = dbc.CreateParameter();
			dbparam.ParameterName = "@exception_type_id";
			dbparam.DbType = DbType.String;
			dbparam.Value = timeoffTypeId;
			dbc.Parameters.Add(dbparam);

			SqlStatement sqlStmt = new SqlStatement(StatementType.Select ,dbc,sqlStatement);
			IList resultSet = ObjectFactory.GetCollection(typeof(EmployeeTimeOffType), sqlStmt.Execute());
			ArrayList returnList = new ArrayList(resultSet);
			return (EmployeeTimeOffType[])returnList.ToArray(typeof(EmployeeTimeOffType));
		}

		/// <summary>
		/// Receive the timeoff records of the given employee except the supplied timeoffs
		/// </summary>
		/// <param name="employeeId">Employee Id of the Employee</param>
		/// <param name="timeOffs">Comma separated list of the timeoff ids to exclude</param>
		/// <returns>returns timeoff types</returns>
		public static EmployeeTimeOffType[] FindAllExcludingSuppliedTimeOffs(string employeeId,string timeOffs)
		{
			string sqlStatement = @"Select * from employee_timeoff_type where employee_id = @employee_id";
			IDbCommand dbc = Broker.Provider.GetCommand();

			IDbDataParameter dbparam = dbc.CreateParameter();
			dbparam.ParameterName = "@employee_id";
			dbparam.DbType = DbType.String;
			dbparam.Value = employeeId;
			dbc.Parameters.Add(dbparam);

			string inList = "";
			// Null yields no ids, so the NOT IN clause is omitted and every record of the employee
			// is returned.
			string[] ids = timeOffs == null ? new string[0] : timeOffs.Split(',');
			for (int i = 0; i < ids.Length; i++)
			{
				string id = ids[i].Trim();
				// Accepts SQL-quoted ids. The outer quotes are stripped and doubled quotes are
				// collapsed, for example 'a''b' becomes a'b. A lone "'" is shorter than 2
				// characters, so it is kept as is.
				if (id.Length > 1 && id.StartsWith("'") && id.EndsWith("'"))
					id = id.Substring(1, id.Length - 2).Replace("''", "'");
				// Blank entries such as those from "a,,b" or a trailing comma are skipped.
				if (id.Length == 0)
					continue;

				// The name uses the loop index, so skipped entries leave gaps but names stay
				// unique. For example, "'x', ,y" yields @exception_type_id0 and
				// @exception_type_id2.
				string paramName = "@exception_type_id" + i;
				dbparam = dbc.CreateParameter();
				dbparam.ParameterName = paramName;
				dbparam.DbType = DbType.String;
				dbparam.Value = id;
				dbc.Parameters.Add(dbparam);

				// Builds the placeholder list, for example
				// "@exception_type_id0,@exception_type_id2". Each id goes in as a parameter value
				// and is never spliced into the SQL text.
				inList += (inList.Length > 0 ? "," : "") + paramName;
			}

			if (inList.Length > 0)
				sqlStatement += @" and exception_type_id Not IN (" + inList + ")";

			SqlStatement sqlStmt = new SqlStatement(StatementType.Select ,dbc,sqlStatement);

			IList resultSet = ObjectFactory.GetCollection(typeof(EmployeeTimeOffType), sqlStmt.Execute());

			ArrayList returnList = new ArrayList(resultSet);

			EmployeeTimeOffType[] empTimeOffType = (EmployeeTimeOffType[])returnList.ToArray(typeof(EmployeeTimeOffType));

			return empTimeOffType;
		}

		#endregion

		#region FindNextEmployeeTimeOffAsOfDate

		/// <summary>
		/// Finds the record matching the provided criteria and as of date
		/// </summary>
		/// <param name="employeeId">Employee identity</param>
		/// <param name="timeoffTypeId">Timeoff identity</param>
		/// <param name="startDate">Start date</param>
		/// <returns>Record matching the provided criteria</returns>
		public static EmployeeTimeOffType FindNextAllowedAsOfDateRecord(string employeeId,string timeoffTypeId,DateTime startDate)
		{
			
			// Picks the earliest allowed_as_of on or after the start day. The named parameters are
			// each used twice, in the outer query and in the subquery.
			string sqlStatement = @"Select * from employee_timeoff_type where 
							   employee_id = @employee_id and exception_type_id = @exception_type_id
								and allowed_as_of = (select min(allowed_as_of) from 
								employee_timeoff_type where    employee_id = @employee_id 
								and exception_type_id = @exception_type_id and allowed_as_of >= 
								@date1)";

			IDbCommand dbc = Broker.Provider.GetCommand();

			IDbDataParameter dbparam;
			
			dbparam = dbc.CreateParameter();
			dbparam.ParameterName = "@employee_id";
			dbparam.DbType = DbType.String;
			dbparam.Value = employeeId;
			dbc.Parameters.Add(dbparam);

			dbparam = dbc.CreateParameter();
			dbparam.ParameterName = "@exception_type_id";
			dbparam.DbType = DbType.String;
			dbparam.Value = timeoffTypeId;
			dbc.Parameters.Add(dbparam);

			// No DbType is set, so the provider infers the type from the DateTime value.
			dbparam = dbc.CreateParameter();
			dbparam.ParameterName = "@date1";			
			// The time part is cut off, so a record allowed earlier on the same day still
			// qualifies.
			dbparam.Value = startDate.Date;
			dbc.Parameters.Add(dbparam);


			SqlStatement sqlStmt = new SqlStatement(StatementType.Select ,dbc,sqlStatement);

			IList resultSet = ObjectFactory.GetCollection(typeof(EmployeeTimeOffType), sqlStmt.Execute());

			ArrayList returnList = new ArrayList(resultSet);

			EmployeeTimeOffType[] empTimeOffType = (EmployeeTimeOffType[])returnList.ToArray(typeof(EmployeeTimeOffType));

			// Several rows can share the minimum date. Only the first returned is used.
			if(empTimeOffType.Length > 0)
				return empTimeOffType[0];
			return null;
		}

		#endregion
	
		#region Returning records
		/// <summary>
		/// Runs a prepared select and maps every row to EmployeeTimeOffType. The command must
		/// already carry all parameters the query names.
		/// </summary>
		private static EmployeeTimeOffType[] ReturnRecords(IDbCommand dbc,string query)
		{
			
			SqlStatement sqlStmt = new SqlStatement(StatementType.Select ,dbc,query);
			IList resultSet = ObjectFactory.GetCollection(typeof(EmployeeTimeOffType), sqlStmt.Execute());
			ArrayList returnList = new ArrayList(resultSet);
			EmployeeTimeOffType[] timeOffTypes = (EmployeeTimeOffType[])returnList.ToArray(typeof(EmployeeTimeOffType));
			return timeOffTypes;
		}
		#endregion

		#region FindByEmployeeAndAllowed

		/// <summary>
		/// This method returns the list of the timeoffs which has been set as
		/// allowed for a given employee
		/// </summary>
		/// <param name="employeeId">Employee identity</param>
		/// <param name="isllowed">Allowed flag to match</param>
		/// <returns>The latest record of each matching timeoff</returns>
		public static EmployeeTimeOffType[] FindByEmployeeAndAllowed(string employeeId,int isllowed)
		{
			// is_allowed only narrows which rows compete for the newest last_changed_on per time
			// off type. The outer join does not filter on it, so any row of that pair stamped with
			// that same date is returned as well.
			string sqlStatement = @"select wto.* from employee_timeoff_type wto, 
			(select distinct employee_id, exception_type_id, max(last_changed_on) 
			as maxdate from employee_timeoff_type where employee_id = @employeeId
			and is_allowed = @isllowed group by employee_id, exception_type_id ) 
			wt where wto.employee_id = wt.employee_id and wto.exception_type_id = 
			wt.exception_type_id and wto.last_changed_on = wt.maxdate ";
			IDbCommand dbc = Broker.Provider.GetCommand();

			IDbDataParameter dbparam = dbc.CreateParameter();
			dbparam.ParameterName = "@employeeId";
			dbparam.DbType = DbType.String;
			dbparam.Value = employeeId;
			dbc.Parameters.Add(dbparam);

			dbparam = dbc.CreateParameter();
			dbparam.ParameterName = "@isllowed";
			dbparam.DbType = DbType.Int32;
			dbparam.Value = isllowed;
			dbc.Parameters.Add(dbparam);

			return ReturnRecords(dbc,sqlStatement);
		}

		#endregion

		#region FindLatestByEmployeeId

		/// <summary>
		/// This method returns the list of the timeoffs for a given employee
		/// </summary>
		/// <param name="employeeId">Employee identity</param>
		/// <returns>The latest record of each timeoff of the employee</returns>
		public static EmployeeTimeOffType[] FindLatestByEmployeeId(string employeeId)
		{
			// Returns one row per time off type, the one with the newest last_changed_on. Ties on
			// that timestamp return every tied row.
			string sqlStatement = @"select wto.* from employee_timeoff_type wto, 
			(select distinct employee_id, exception_type_id, max(last_changed_on) 
			as maxdate from employee_timeoff_type where employee_id = @employeeId
			group by employee_id, exception_type_id ) wt where wto.employee_id = 
			wt.employee_id and wto.exception_type_id = wt.exception_type_id
			and wto.last_changed_on = wt.maxdate ";
			IDbCommand dbc = Broker.Provider.GetCommand();

			IDbDataParameter dbparam = dbc.CreateParameter();
			dbparam.ParameterName = "@employeeId";
			dbparam.DbType = DbType.String;
			dbparam.Value = employeeId;
			dbc.Parameters.Add(dbparam);

			return ReturnRecords(dbc,sqlStatement);
		}
		#endregion

		#region FindAll

		/// <summary>
		/// Finds all EmployeeTimeOffType.
		/// </summary>
		/// <returns>A list of EmployeeTimeOffType[].</returns>
		public new static EmployeeTimeOffType[] FindAll()
		{			
			IList resultset =  Provider.RetrieveList(typeof(EmployeeTimeOffType));
			ArrayList returnList = new ArrayList(resultset);

			return (EmployeeTimeOffType[])returnList.ToArray(typeof(EmployeeTimeOffType));			
		}
		
		#endregion

		#region Delete(String)

		/// <summary>
		/// Delete by id
		/// </summary>
		/// <param name="id">Id of the record to delete</param>
		public static ValidationResult Delete(string id)
		{
			// An unknown id is a no-op. The returned result is always a new ValidationResult.
			EmployeeTimeOffType item = FindById(id);
			if ( item != null)
			{
				BaseRepository.Delete(item);
			}
            
			return new ValidationResult();
		}
		#endregion


		#region DeleteByEmployeeId
		/// <summary>
		/// This method deletes the employee time off types depending on the Employee Id passed
		/// </summary>
		/// <param name="employeeId">Employee identity</param>
		/// <returns>Messages of the failed deletions</returns>
		public static ValidationResult DeleteByEmployeeId(string employeeId)
		{												
			EmployeeTimeOffType[] entimeOffTypes = FindByEmployeeId(employeeId);
			ValidationResult vresult = new ValidationResult();
			if(entimeOffTypes != null || entimeOffTypes.Length.CompareTo(0) > 0)
			{
				foreach (EmployeeTimeOffType item in entimeOffTypes)
				{
					// Each record is deleted through Delete(string), which looks it up again by
					// its identity.
					ValidationResult result = Delete(item.Identity.ToString());
					if(result.IsNotValid)
						vresult.AddMessages(result);
				}
			}
			return vresult;
		}
		#endregion


		#region DeleteByTimeoffTypeId
		/// <summary>
		/// This method deletes the employee time off types depending on the Time Off Type Id passed
		/// </summary>
		/// <param name="timeoffTypeId">Time off type identity</param>
		/// <returns>Messages of the failed deletions</returns>
		public static ValidationResult DeleteByTimeoffTypeId(string timeoffTypeId)
		{												
			// Used by ExceptionTypeRepository.DeleteTimeOff before it removes the time off type
			// itself.
			EmployeeTimeOffType[] entimeOffTypes = FindByTimeOffId(timeoffTypeId);
			ValidationResult vresult = new ValidationResult();
			if(entimeOffTypes != null || entimeOffTypes.Length.CompareTo(0) > 0)
			{
				foreach (EmployeeTimeOffType item in entimeOffTypes)
				{
					ValidationResult result = Delete(item.Identity.ToString());
					if(result.IsNotValid)
						vresult.AddMessages(result);
				}
			}
			return vresult;
		}
		#endregion



		#region DeleteAll

		/// <summary>
		/// Deletes all EmployeeTimeOffType.
		/// </summary>
		public new static void DeleteAll()
		{
			BaseRepository.DeleteAll(typeof(EmployeeTimeOffType));
		}
		
		#endregion

	}
}
