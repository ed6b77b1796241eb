using System;
using Belveren.WTO.Model;
using Belveren.Platform.Util;
using Belveren.Platform.Persistence;
using Belveren.WTO.Globalization;
using Belveren.Platform.Model;
using System.Data;
using System.Collections;
using Gentle.Framework;
using System.Text;

namespace Belveren.WTO.Persistence
{
	/// <summary>
	/// Summary description for ReportRepository.
	/// </summary>
	public class ReportRepository : BaseRepository
	{
        #region General Methods

		//Constructor
        public ReportRepository()
        {
        }

        /// <summary>
        /// Validation method
        /// </summary>
        /// <param name="numUsersSelected">Number of users selected so far</param>
        /// <param name="userLanguage">Language in which erroe messages are translated</param>
        public static ValidationResult ValidateEmployeeDetailsReport(int numUsersSelected, string[] userLanguage)
        {
            // Validation Result Object
            ValidationResult validationResult = new ValidationResult();
            // Create globalization helper object that handles parsing the correct language
            GlobalizationHelper globalHelper = new GlobalizationHelper( userLanguage );
            // Make sure more than zero entries are selected
            if ( numUsersSelected == 0 ) 
            { 
                // Only exactly zero is rejected; the count is not checked otherwise.
                validationResult.AddMessages( new ValidationResult( globalHelper.GetValidationString( "NoEmployeeSelected" ), ValidationResult.ErrorCode.Required ) ); 
            }
            // return any error messages that we found
            return validationResult;
        }


        /// <summary>
        /// Employee Details Report SEARCH
        /// </summary>
        public static EmployeeDetails[] GetAllEmployeeDetailsExceptRoot()
        {
            EmployeeDetails[] results;

            //Create string builder object to store search query and cmd object to store 
            StringBuilder queryString = new StringBuilder();
            IDbCommand cmd = Gentle.Framework.Broker.Provider.GetCommand();
            IDataParameter par = cmd.CreateParameter();

            //Search Query to retrieve all data from "employee" table
            queryString.Append( "SELECT distinct * FROM employee " );
            // Excludes the employee linked to the user named root. The subquery must yield at most
            // one id. If no such user exists it yields NULL, and under standard SQL null rules <>
            // NULL matches no row.
            queryString.Append( " where  security_user_id <> " );
            queryString.Append( " (SELECT     id  FROM security_user WHERE  " );
            queryString.Append( " (user_name = 'root'))" );
            

            SqlStatement stmt = new SqlStatement( Gentle.Framework.StatementType.Select, cmd, queryString.ToString() );

            //Execute query and add the search result to an Arraylist
            IList results1 = ObjectFactory.GetCollection( typeof( EmployeeDetails ), stmt.Execute() );
            ArrayList foundItems = new ArrayList( results1 );

            //Add the search items to an array
            results = ( EmployeeDetails[] ) foundItems.ToArray( typeof( EmployeeDetails ) );

            return results;
        }

        /// <summary>
        /// Employee Details Report SEARCH
        /// </summary>
        /// <param name="selectedUsers">Csv list of selected user Id</param>
        /// <param name="loginType">Whether or not the login status is enabled or disabled</param>
        public static EmployeeDetails[] GetEmployeeDetails(string selectedUsers, string loginType)
        {
            StringBuilder sbQueryString = new StringBuilder();
            StringBuilder sbTempQueryString = new StringBuilder();

           
            int  queryLength = 0;
            EmployeeDetails[] results;

            EmployeeDetails[] resultsWithAllRows = null;

            //Create string builder object to store search query and cmd object to store 
            IDbCommand cmd = Gentle.Framework.Broker.Provider.GetCommand();
            IDataParameter par = cmd.CreateParameter();

            sbQueryString.Append( "SELECT distinct * FROM employee" );
            // "2" means no filter on enabled. Any other value must parse as an integer, with 0
            // meaning disabled and any other number enabled; a non-numeric value throws
            // FormatException.
            if(loginType != "2")
            {
                sbQueryString.Append( " where  enabled = (@status)" );
                sbTempQueryString.Append( " and ");

                par = cmd.CreateParameter();
                par.ParameterName = "@status";
                par.Value = Convert.ToBoolean(Convert.ToInt32(loginType));

                cmd.Parameters.Add( par );
            }
             else
            {
               sbTempQueryString.Append( " where " );
            }
            sbTempQueryString.Append(" id in (");
            // now add the temp string if total length is less then 4000
            queryLength  = sbTempQueryString.Length + selectedUsers.Length + 1 + sbQueryString.Length;

            if(queryLength <= 4000)
            {
                sbTempQueryString.Append(AddCsvParameters(cmd, "user", selectedUsers));
                sbTempQueryString.Append(")");
                sbQueryString.Append(sbTempQueryString.ToString());
            }

            //Search Query to retrieve all data from "employee" table

            SqlStatement stmt = new SqlStatement( Gentle.Framework.StatementType.Select, cmd, sbQueryString.ToString( ) );

            //Execute query and add the search result to an Arraylist
            IList results1 = ObjectFactory.GetCollection( typeof( EmployeeDetails ), stmt.Execute( ) );
            ArrayList foundItems = new ArrayList( results1 );

            //Add the search items to an array
            results = ( EmployeeDetails[ ] ) foundItems.ToArray( typeof( EmployeeDetails ) );
                                  
            if(queryLength <= 4000)
                 resultsWithAllRows = results;
            else
            {
                //  if the string is larger modify search strin g and filter rows
                String splitter = ",";
                // splitter is used to parse the string so create a char array for it.
                char[] stringSplitter = splitter.ToCharArray();
                // remove the quotes from the string so that we have clean values to compare. 
                string[] userIds = selectedUsers.Replace("'", "").Split(stringSplitter);
                ArrayList toBeReturnedResults = new ArrayList();
                foreach(EmployeeDetails obj in results)
                {
                    if(Array.IndexOf(userIds, obj.Identity.ToString()) >= 0)
                        toBeReturnedResults.Add(obj);
                }

                resultsWithAllRows= ( EmployeeDetails[ ] ) toBeReturnedResults.ToArray( typeof( EmployeeDetails ) );

            }

            if ( resultsWithAllRows != null )
            {
                Array.Sort( resultsWithAllRows, new EmployeeDetailsSorter( ) );
            }

            return resultsWithAllRows;
        }

        /// <summary>
        /// Employee Details Report SEARCH
        /// </summary>
        /// <param name="employeeId">Id of the employee to find</param>
        public static EmployeeDetails GetEmployeeDetails(string employeeId)
        {
            StringBuilder queryString = new StringBuilder();
            
            //Create string builder object to store search query and cmd object to store 
            IDbCommand cmd = Gentle.Framework.Broker.Provider.GetCommand();
            IDataParameter par = cmd.CreateParameter();

            queryString.Append( "SELECT distinct * FROM employee" );
            queryString.Append( " where  id = (@employeeId) " );
                                 
            IDataParameter param = cmd.CreateParameter();
            param.ParameterName = "@employeeId";
            param.Value = employeeId;
            cmd.Parameters.Add( param );

            //Search Query to retrieve all data from "employee" table
            SqlStatement stmt = new SqlStatement( Gentle.Framework.StatementType.Select, cmd, queryString.ToString() );

            //Execute query and add the search result to an Arraylist
            IList results1 = ObjectFactory.GetCollection( typeof( EmployeeDetails ), stmt.Execute() );
            ArrayList foundItems = new ArrayList( results1 );

            
            // When no row matches, the ArrayList indexer throws ArgumentOutOfRangeException.
            return ( EmployeeDetails ) foundItems[0];
        }

        /// <summary>
        /// Validation method for TimeOffStatus Report
        /// </summary>
        /// <param name="numUsersSelected">Number of users selected so far</param>
        /// <param name="startDate">Start Date selected so far</param>
        /// <param name="endDate">End Date selected so far</param>
        /// <param name="userLanguage">Language in which erroe messages are translated</param>
        public static ValidationResult ValidateTimeOffStatusReport(int numUsersSelected, DateTime startDate, DateTime endDate, string[] userLanguage)
        {
            // Validation Result Object
            ValidationResult validationResult = new ValidationResult();
            // Create globalization helper object that handles parsing the correct language
            GlobalizationHelper globalHelper = new GlobalizationHelper( userLanguage );
           	
            //As the Date selected will only be till the beginning of the day, changing the dates till end of the day
            endDate=endDate.AddDays(1);  
            // endDate is a copy, so moving it to the last second of the day affects only this
            // check, not the caller or the search. Example: with a start at noon on day D and an
            // end of D, the end becomes D 23:59:59, so a same-day range passes; a start on D+1
            // fails.
            endDate=endDate.AddSeconds(-1);

              	//Start date should not be after end date
			if ( startDate > endDate )
			{
				validationResult.AddMessages( new ValidationResult( globalHelper.GetValidationString( "DateErrorMessage" ), ValidationResult.ErrorCode.Required ) );  
			}            

            // return any error messages that we found
            return validationResult;
        }


        /// <summary>
        /// TimeOffStatus Report SEARCH
        /// </summary>
        /// <param name="selectedUsers">Csv list of selected user Id</param>
        /// <param name="approvalStatus">Csv list of selected approval status values</param>
        /// <param name="timeOffStatus">Csv list of selected time off type Id</param>
        public static TimeOffStatus[] GetTimeOffStatusDetails(string selectedUsers, string approvalStatus, string timeOffStatus, DateTime startDate, DateTime endDate)
        {
            StringBuilder queryString = new StringBuilder();
            StringBuilder tempQueryString = new StringBuilder();
            
            int  queryLength = 0;
            TimeOffStatus[] results;

            TimeOffStatus[] resultsWithAllRows = null;

            //Create string builder object to store search query and cmd object to store 
            IDbCommand cmd = Gentle.Framework.Broker.Provider.GetCommand();
            IDataParameter par = cmd.CreateParameter();

            //Search Query to retrieve all data from "timeoff" table
            queryString.Append( "SELECT distinct * FROM timeoff" );
            // This is an overlap test: a time off is kept when it starts inside the range, ends
            // inside it, or covers it entirely. For a range of days 10 to 20, rows 8–12, 12–15,
            // 18–25 and 5–30 all match, while 1–9 does not.
            queryString.Append( " WHERE ((start_date >= @date1 " ); 
            queryString.Append(" AND start_date <= @date2) OR (start_date <= @date1 AND end_date >= @date2) OR " );
            queryString.Append(" (end_date >= @date1 " );
            queryString.Append(" AND end_date <= @date2)) " );
            
            par = cmd.CreateParameter();
            par.ParameterName = "@date1";
            par.Value = startDate;
            cmd.Parameters.Add( par );

            par = cmd.CreateParameter();
            par.ParameterName = "@date2";
            par.Value = endDate;
            cmd.Parameters.Add( par );
      
            // With both lists empty, no status or type filter is added. The status column is cast
            // to text so it compares with the string parameters bound from the csv.
            if (approvalStatus.Length != 0 && timeOffStatus.Length == 0)
            {
                queryString.Append(" and  (CAST(status AS varchar(10)) in (");
                queryString.Append(AddCsvParameters(cmd, "approvalStatus", approvalStatus));
                queryString.Append("))");
            }
            else if (approvalStatus.Length == 0 && timeOffStatus.Length != 0)
            {
                queryString.Append(" and  (timeoff_type_id IN (");
                queryString.Append(AddCsvParameters(cmd, "timeOffType", timeOffStatus));
                queryString.Append("))");
            }
            else if (approvalStatus.Length != 0 && timeOffStatus.Length != 0)
            {
                queryString.Append(" and  (CAST(status AS varchar(10)) IN (");
                queryString.Append(AddCsvParameters(cmd, "approvalStatus", approvalStatus));
                queryString.Append(")) ");
                queryString.Append("  and ( timeoff_type_id IN (");
                queryString.Append(AddCsvParameters(cmd, "timeOffType", timeOffStatus));
                queryString.Append("))");
            }
            
           
            // The base query always has a WHERE, so the id filter is joined with " and ".
            tempQueryString.Append( " Entered_For_Id in (");
            // now add the temp string if total length is less then 4000
            queryLength  = tempQueryString.Length + selectedUsers.Length + 1 + queryString.Length;

            if(queryLength <= 4000)
            {    
                tempQueryString.Append(AddCsvParameters(cmd, "user", selectedUsers));
                tempQueryString.Append(")");
                queryString.Append(" and ");
                queryString.Append(tempQueryString.ToString());
            }

            SqlStatement stmt = new SqlStatement( Gentle.Framework.StatementType.Select, cmd, queryString.ToString( ) );

            //Execute query and add the search result to an Arraylist
            IList results1 = ObjectFactory.GetCollection( typeof( TimeOffStatus ), stmt.Execute( ) );
            ArrayList foundItems = new ArrayList( results1 );

            //Add the search items to an array
            results = ( TimeOffStatus[ ] ) foundItems.ToArray( typeof( TimeOffStatus ) );
                                  
            // Above 4000 the SQL held no user filter, so only rows whose EnteredForId appears in
            // the csv are kept.
            if(queryLength <= 4000)
                 resultsWithAllRows = results;
            else
            {
              	
                //  if the string is larger modify search strin g and filter rows
                String csvSplitter = ",";

                // splitter is used to parse the string so create a char array for it.
                char[] stringSplitter = csvSplitter.ToCharArray();

                // remove the quotes from the string so that we have clean values to compare. 
                string[] userIds = selectedUsers.Replace("'", "").Split(stringSplitter);
                ArrayList toBeReturnedResults = new ArrayList();
                foreach(TimeOffStatus obj in results)
                {
                    // Compared against EnteredForId, the same column the SQL path filters on.
                    if(Array.IndexOf(userIds, obj.EnteredForId) >= 0)
                        toBeReturnedResults.Add(obj);
                }

                resultsWithAllRows= ( TimeOffStatus[ ] ) toBeReturnedResults.ToArray( typeof( TimeOffStatus ) );

            }

            if ( resultsWithAllRows != null )
            {
                Array.Sort( resultsWithAllRows, new TimeOffStatusSorter( ) );
            }

            return resultsWithAllRows;
        }

        /// <summary>
        /// Validation method for TimeOffSummary Report
        /// </summary>
        /// <param name="numUsersSelected">Number of users selected so far</param>
        /// <param name="startDate">Start Date selected so far</param>
        /// <param name="endDate">End Date selected so far</param>
        /// <param name="userLanguage">Language in which erroe messages are translated</param>
        public static ValidationResult ValidateTimeOffSummaryReport(int numUsersSelected, DateTime startDate, DateTime endDate, string[] userLanguage)
        {
            // Validation Result Object
            ValidationResult validationResult = new ValidationResult();
            // Create globalization helper object that handles parsing the correct language
            GlobalizationHelper globalHelper = new GlobalizationHelper( userLanguage );
           	
            //As the Date selected will only be till the beginning of the day, changing the dates till end of the day
            endDate=endDate.AddDays(1);  
            // This is the same end-of-day adjustment as in the status report, and it stays local
            // to this check.
            endDate=endDate.AddSeconds(-1);

              	//Start date should not be after end date
			if( startDate > endDate )
			{
				validationResult.AddMessages( new ValidationResult( globalHelper.GetValidationString( "DateErrorMessage" ), ValidationResult.ErrorCode.Required ) );  
			}            

            
            // return any error messages that we found
            return validationResult;
        }

        /// <summary>
        /// Employee List methods
        /// </summary>
        /// <param name="selectedUsers">Csv list of selected user Id</param>
        /// <param name="loginType">Whether or not the login status is enabled or disabled</param>
        /// <param name="permissionType">PermissionType of the Employees.</param>
        public static EmployeeDetails[] GetEmployeeListDetails(string selectedUsers, string loginType, string permissionType)
        {
             // Filters the same way as GetEmployeeDetails, plus an optional permission type filter
             // through security_user_permission_type.
             StringBuilder queryString = new StringBuilder();
            StringBuilder tempQueryString = new StringBuilder();
           
            int  queryLength = 0;
            EmployeeDetails[] results;

            EmployeeDetails[] resultsWithAllRows = null;

            //Create string builder object to store search query and cmd object to store 
            IDbCommand cmd = Gentle.Framework.Broker.Provider.GetCommand();
            IDataParameter par = cmd.CreateParameter();

            queryString.Append( "SELECT distinct * FROM employee  " );
            // permissionType "-1" means no permission filter. Every later WHERE or AND choice
            // depends on whether this clause was added.
            if(permissionType != "-1")
            {   
                queryString.Append(" where security_user_id IN (select distinct");
                queryString.Append(" user_id from  security_user_permission_type");
                queryString.Append(" where  permission_type_id IN (");
                queryString.Append(AddCsvParameters(cmd, "permissionType", permissionType));
                queryString.Append(")) ");
            }

            if(loginType != "2")
            {
                if(permissionType != "-1")
                    queryString.Append( " and  enabled = (@status)" );
                else
                    queryString.Append( " where  enabled = (@status)" );
                
                tempQueryString.Append( " and ");

                par = cmd.CreateParameter();
                par.ParameterName = "@status";
                par.Value = Convert.ToBoolean(Convert.ToInt32(loginType));

                cmd.Parameters.Add( par );
            }
             else
            {
                if(permissionType == "-1")
                     tempQueryString.Append( " where " );
                else
                    tempQueryString.Append( " and " );
            }
            tempQueryString.Append(" id in (");
            // now add the temp string if total length is less then 4000
            queryLength  = tempQueryString.Length + selectedUsers.Length + 1 + queryString.Length;

            if(queryLength <= 4000)
            {
                tempQueryString.Append(AddCsvParameters(cmd, "user", selectedUsers));
                tempQueryString.Append(")");
                queryString.Append(tempQueryString.ToString());
            }

            //Search Query to retrieve all data from "employee" table

            SqlStatement stmt = new SqlStatement( Gentle.Framework.StatementType.Select, cmd, queryString.ToString( ) );

            //Execute query and add the search result to an Arraylist
            IList results1 = ObjectFactory.GetCollection( typeof( EmployeeDetails ), stmt.Execute( ) );
            ArrayList foundItems = new ArrayList( results1 );

            //Add the search items to an array
            results = ( EmployeeDetails[ ] ) foundItems.ToArray( typeof( EmployeeDetails ) );
                                  
            if(queryLength <= 4000)
                 resultsWithAllRows = results;
            else
            {
                String csvSplitter = ",";
                // splitter is used to parse the string so create a char array for it.
                char[] stringSplitter = csvSplitter.ToCharArray();
                // remove the quotes from the string so that we have clean values to compare. 
                string[] userIds = selectedUsers.Replace("'", "").Split(stringSplitter);
                ArrayList toBeReturnedResults = new ArrayList();
                foreach(EmployeeDetails obj in results)
                {
                    if(Array.IndexOf(userIds, obj.Identity.ToString()) >= 0)
                        toBeReturnedResults.Add(obj);
                }

                resultsWithAllRows = ( EmployeeDetails[] ) toBeReturnedResults.ToArray( typeof( EmployeeDetails ) );

            }

            if ( resultsWithAllRows != null )
            {
                Array.Sort( resultsWithAllRows, new EmployeeDetailsSorter( ) );
            }

            return resultsWithAllRows;


            
        }

        /// <summary>
        /// Adds one command parameter for each value of a csv list (quotes removed)
        /// and returns the comma separated parameter names.
        /// </summary>
        /// <param name="cmd">The command that receives the parameters.</param>
        /// <param name="prefix">Prefix of the parameter names.</param>
        /// <param name="csvValues">Csv list of values, optionally quoted.</param>
        private static string AddCsvParameters(IDbCommand cmd, string prefix, string csvValues)
        {
            // Parameter names are the prefix plus the position. For example, prefix "user" with
            // "'a', 'b'" binds @user0 = a and @user1 = b and returns "@user0,@user1". Indexes
            // restart at 0 on each call, so calls on the same command need different prefixes. A
            // null list returns an empty string and adds no parameter.
            StringBuilder parameterNames = new StringBuilder();
            if (csvValues == null)
                return string.Empty;

            string[] values = csvValues.Split(',');
            for (int i = 0; i < values.Length; i++)
            {
                IDataParameter par = cmd.CreateParameter();
                par.ParameterName = "@" + prefix + i;
                // Spaces are trimmed before quotes, so " 'x' " binds as x.
                par.Value = values[i].Trim().Trim('\'');
                cmd.Parameters.Add( par );

                if (i > 0)
                    parameterNames.Append(",");
                parameterNames.Append(par.ParameterName);
            }
            return parameterNames.ToString();
        }
        #endregion
    }
}
