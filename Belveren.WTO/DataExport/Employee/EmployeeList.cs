using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using Belveren.WTO.DataAccess;
using System.Globalization;
using Belveren.WTO.Util;
using System.Text;
using System.Resources;
using Belveren.WTO.Model;
using Belveren.WTO.Globalization;

namespace Belveren.WTO.DataExport.Employee
{
	/// <summary>
	/// Instance of this class will be used to demonstrate the Employee Export functionality available in the WTO application.
	/// Handles the possible groups and time off types that can be exported from the WTO application.
	/// </summary>
	public class EmployeeList: DataCollection
	{		
		#region Constants
		/// <summary>
		/// Format of the message to be returned to a possible exception.
		/// </summary>
		private const string EXCEPTION_FORMAT = "{0}";
		#endregion

		#region Private variables
		/// <summary>
		/// Holds the database related information.
		/// </summary>
		private DatabaseInfo dbInfo = null;
		
		/// <summary>
		/// Instance of the Database access helper.
		/// </summary>
		private DatabaseHelper dbHelper = null;
		
		/// <summary>
		/// User have an option of including root user details in the export.
		/// This will instruct the export to include
		/// the root user details in the export file. 
		/// </summary>
		private bool includeRootUser = false;

		/// <summary>
		/// User have an option of including root email notification details in the export.
		/// This will instruct the export to include
		/// the root email notification details in the export file. 
		/// </summary>
		private bool includeEmailNotifications = false;

		/// <summary>
		/// Those employees whose details cannot be exported
		/// are stored in this list.
		/// </summary>
		private ArrayList exceptionIdList = null;
		#endregion

		#region Public properties
		/// <summary>
		/// User have an option of including root user details in the export.
		/// This will instruct the export to include
		/// the root user details in the export file. 
		/// </summary>
		public bool IncludeRootUser
		{
			get
			{	return includeRootUser;	}
			set
			{	includeRootUser = value;	}
		}

		/// <summary>
		/// User have an option of including email notification details in the export.
		/// This will instruct the export to include
		/// the email notification details in the export file. 
		/// </summary>
		public bool IncludeEmailNotifications
		{
			get
			{	return includeEmailNotifications;	}
			set
			{	includeEmailNotifications = value;	}
		}
		#endregion

		#region Constructor.
		/// <summary>
		/// No parameterized constructor. Initializes the exportType and primary key variable to "employees" and "UserName".
		/// Calls the function to initialize its various data members.
		/// </summary>
		public EmployeeList()
		{
			exportType = "employees";
			keyDataColumnName = "UserName";
			InitializeExport();
		}

		/// <summary>
		/// Initializes an instance of EmployeeList using the arguments passed to it.
		/// </summary>
		/// <param name="includeRootUser"></param>
		/// <param name="includeEmailNotifications"></param>
		public EmployeeList(bool includeRootUser, bool includeEmailNotifications) : this()
		{
			// this() has already run InitializeExport, so these setters run on an initialised
			// instance.
			IncludeRootUser = includeRootUser;
			IncludeEmailNotifications = includeEmailNotifications;
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Get the database information and creates an instance of database helper.
		/// </summary>
		private void InitializeExport()
		{
			dbInfo = new DatabaseInfo();
			dbHelper = new DatabaseHelper();
			// Every query in this class runs through this helper with the connection settings from
			// DatabaseInfo.
			dbHelper.ConnectionString = dbInfo.DBConnectionString;
			dbHelper.Provider = dbInfo.DataProvider;
			exceptionIdList = new ArrayList();
		}

		/// <summary>
		/// Defines the columns and its data for the employee table to be exported.
		/// </summary>
		/// <param name="employeeTable">Employee table information.</param>
		private void InitializeEmployeeTable(DataTable employeeTable)
		{
			ArrayList columns = ExportColumns.GetEmployeeDetailsColumns(IncludeCostPerHour, IncludeEmailNotifications);

			//Initialise the column data type.
			foreach(string columnName in columns)
			{
				employeeTable.Columns.Add(new DataColumn(columnName, typeof(string)));					
			}						
		}

		/// <summary>
		/// Defines the columns and its data for the employee category group
		/// table to be exported.
		/// </summary>
		/// <param name="employeeCategories"></param>
		private void InitializeCategoryGroupTable(DataTable employeeCategories)
		{
			ArrayList columns = ExportColumns.CategoryDetailsColumns;

			//Initialise the column data type.
			foreach(string columnName in columns)
			{
				employeeCategories.Columns.Add(new DataColumn(columnName, typeof(string)));					
			}						
		}

		/// <summary>
		/// Defines the columns and its data for the employee timeoff
		/// table to be exported.
		/// </summary>
		/// <param name="employeeTimeOffTypes">Time Off Type associated with the employee.</param>
		private void InitializeEmployeeTimeOffTable(DataTable employeeTimeOffTypes)
		{
			ArrayList columns = ExportColumns.TimeOffDetailsColumns;

			//Initialise the column data type.
			foreach(string columnName in columns)
			{
				if(columnName.IndexOf("allowed_as_of") >= 0)
				{
					// Any column whose name contains allowed_as_of is typed as DateTime so the
					// sort on it is chronological rather than textual.
					employeeTimeOffTypes.Columns.Add(new DataColumn(columnName, typeof(DateTime)));					
				}
				else
				{
					employeeTimeOffTypes.Columns.Add(new DataColumn(columnName, typeof(string)));					
				}
			}						
		}

		/// <summary>
		/// Helps to add employee IDs to the exception list.
		/// </summary>
		/// <param name="employeeId">Employee ID.</param>
		private void AddExceptionIDs(string employeeId)
		{
			// Duplicates are skipped so each failed ID appears once in the NOT IN filter.
			if(!exceptionIdList.Contains(employeeId))
			{
				exceptionIdList.Add(employeeId);
			}
		}

		/// <summary>
		/// Helps to add category or time off type details corresponding to the employee.
		/// </summary>
		/// <param name="parentDetails">Parent details.</param>
		/// <param name="childQuery">Category or time off query.</param>
		/// <param name="hasMaxLimitExceeded">Maximum limit.</param>
		/// <param name="childColumnName">Child column name.</param>
		/// <param name="parentColumnName">Parent column name.</param>
		/// <param name="selectedEmployees">Selected employee.</param>
		/// <param name="errorMessage">Error message.</param>
		/// <param name="columnList">List of columns.</param>
		private void AddChildDetails(DataTable parentDetails, string childQuery, bool hasMaxLimitExceeded, 
									string childColumnName, string parentColumnName, string selectedEmployees, 
									string errorMessage, ArrayList columnList)
		{
			StringBuilder strSql = new StringBuilder(childQuery);
			DataTable childDetails = new DataTable();
			foreach(string columnName in columnList)
			{
				childDetails.Columns.Add(new DataColumn(columnName, typeof(string)));
			}
			DataSet categoryDataSet = dbHelper.ExecuteAndReturnDataSet(strSql.ToString(), CommandType.Text, null);
			if (categoryDataSet != null)
			{
				if (hasMaxLimitExceeded)
				{
					// When the flag is set, the returned rows are narrowed here in memory to the
					// selected IDs. Otherwise the whole result table is taken as is. The same
					// pattern is repeated in the employee, category and time-off steps.
					string expression = string.Format("{0} IN ({1})", "PKId", selectedEmployees);
					DataRow[] rows = categoryDataSet.Tables[0].Select(expression);
					if (rows != null)
					{
						foreach (DataRow sel in rows)
						{
							childDetails.ImportRow(sel);
						}
					}
				}
				else
				{
					// The copy replaces the table built from columnList, so in this branch the
					// query's own schema is used.
					childDetails = categoryDataSet.Tables[0].Copy();
				}				
				if(childDetails.Rows.Count > 0)
				{
					//Process the individual employee rows
					foreach(DataRow parentDetailsRow in parentDetails.Rows)
					{
						try
						{
							string userName = parentDetailsRow["UserName"].ToString();
							string employeeID = GetString(parentDetailsRow["PKId"]);
							// Child rows of one employee are joined with "/" in ascending order of
							// childColumnName. For example, "Approver" and "Admin" give
							// "Admin/Approver". If an employee has no child rows, the parent
							// column keeps the value from the employee query.
							string columnFilter = string.Format("{0} ='{1}'", "PKId", employeeID);
							string sortExpression = string.Format("{0} ASC", childColumnName);
							DataRow[] rows = childDetails.Select(columnFilter, sortExpression);
							if(rows != null && rows.Length > 0)
							{
								StringBuilder tempString = new StringBuilder();
								foreach(DataRow row in rows)
								{
									tempString.Append(GetString(row[childColumnName]));
									tempString.Append("/");								
								}
								if(tempString.Length > 0)
								{
									// rows is non-empty here, so there is always a trailing "/" to
									// remove.
									tempString.Remove(tempString.Length - 1, 1);
								}
								parentDetailsRow.BeginEdit();
								parentDetailsRow[parentColumnName] = tempString.ToString();
								parentDetailsRow.EndEdit();
							}
						}
						catch
						{
							// A failure here marks only this employee and logs it; the remaining
							// employees are still processed.
							string key = parentDetailsRow["UserName"].ToString();
							string employeeId = GetString(parentDetailsRow["PKId"]);
							AddExceptionIDs(employeeId);
							AddMessagesToExportLog(key, errorMessage);
						}
					}
				}
			}
		}

		/// <summary>
		/// Helps to add the message to be logged corresponding to a particular employee.
		/// If an employee ID already exists in the log, then the failure message will
		/// not be added to the list.
		/// </summary>
		/// <param name="key">User name.</param>
		/// <param name="message">Log message.</param>
		private void AddMessagesToExportLog(string key, string message)
		{
			// The first message for a key is preceded by a failure header and a summary line.
			// Later messages for the same key append only the detail. For example, two failures
			// for one user give header, summary, message 1, message 2.
			bool employeeFailureLogExists = exportLog.IsLogExists(key);
			if (!employeeFailureLogExists)
			{
				exportLog.AppendLog(key, LOG_FAILURE);
				exportLog.AppendLog(key, string.Format(LOG_FAILURE_MSG, key));
			}
			exportLog.AppendLog(key, message);
		}

		/// <summary>
		/// Gets the formatted values from a pre-defined enumeration type.
		/// </summary>
		/// <param name="unformattedValue">Unformatted value.</param>
		/// <param name="splitChar">Splitting character.</param>
		/// <param name="enumType">Type of enumeration.</param>
		/// <param name="errorMessage">Error message.</param>
		/// <returns>Formatted value.</returns>
		private string GetFormattedValuesFromEnums(string unformattedValue, string splitChar, Type enumType, string errorMessage)
		{
			StringBuilder returnValue = new StringBuilder();
			try
			{
				// Every character of splitChar is a separator. Each non-empty piece must be
				// numeric; it is converted to int and then parsed as the enum. For example, "1|3"
				// with DayOfWeek gives "Monday/Wednesday". A number with no matching member parses
				// without error and prints as the number. A non-numeric piece throws and is
				// reported as errorMessage. Empty input yields an empty string.
				string[] stringValues = unformattedValue.Split(splitChar.ToCharArray());
				if(stringValues != null && stringValues.Length > 0)
				{	
					object equivalentEnumValue;
					foreach(string currentValue in stringValues)
					{
						if(currentValue.Length > 0)
						{
							equivalentEnumValue = Enum.Parse(enumType, Convert.ToInt32(currentValue).ToString(), true);
							returnValue.Append(equivalentEnumValue.ToString());	
							returnValue.Append("/");
						}
					}
				}

				// Removes the trailing "/" only when at least one value was appended.
				returnValue = (returnValue.Length > 0) ? returnValue.Remove(returnValue.Length - 1, 1) : returnValue;
			}
			catch(Exception ex)
			{
				ThrowUserExceptions(errorMessage, ex);
			}
			return returnValue.ToString();
		}
		
		/// <summary>
		/// Throw user exceptions.
		/// </summary>
		/// <param name="userMessage">Error message.</param>
		/// <param name="appException">Exception message.</param>
		private void ThrowUserExceptions(string userMessage, Exception appException)
		{
			string logMessage = string.Format(EXCEPTION_FORMAT, userMessage);
			// This method always throws, so a caller's return after the catch is reached only on
			// success. Only userMessage reaches the exception text.
			throw new ExportException(logMessage);				
		}

		/// <summary>
		/// Gets the employee status.
		/// </summary>
		/// <param name="enabledStatus">Enabled status.</param>
		/// <param name="errorMessage">Error message.</param>
		/// <returns>Enabled status.</returns>
		private string GetEmployeeStatus(string enabledStatus, string errorMessage)
		{
			string enabled = string.Empty;
			try
			{
				// This is an exact, case-sensitive match. Convert.ToString(true) yields "True";
				// anything else, including an empty string, exports as "N".
				if(enabledStatus == "True")
				{
					enabled = "Y";
				}
				else
				{
					enabled = "N";
				}
			}
			catch(Exception ex)
			{
				ThrowUserExceptions(errorMessage, ex);
			}
			return enabled;
		}

		/// <summary>
		/// Gets the formatted date.
		/// </summary>
		/// <param name="dateHired">Date hired.</param>
		/// <param name="errorMessage">Error message.</param>
		/// <returns>Formatted date.</returns>
		private string GetFormattedDate(string dateHired, string errorMessage)
		{
			string validDateHired = string.Empty;
			try
			{
				// Conversion uses the current culture. An empty string throws and rejects the
				// employee, so an empty hire date is an export error.
				validDateHired = Convert.ToDateTime(dateHired).ToString(DATE_FORMAT);
			}
			catch(Exception ex)
			{
				ThrowUserExceptions(errorMessage, ex);
			}
			return validDateHired;
		}

		/// <summary>
		/// Gets the double value.
		/// </summary>
		/// <param name="inputValue">Input validation.</param>
		/// <param name="errorMessage">Error message.</param>
		/// <returns>InputValidation.</returns>
		private string GetDoubleValueAsString(string inputValue, string errorMessage)
		{
			string returnValue = string.Empty;
			try
			{
				// Empty input returns empty without parsing. Otherwise the value is normalised
				// through double, so "7.50" becomes "7.5".
				if(inputValue.Length > 0)
				{
					returnValue = Convert.ToDouble(inputValue).ToString();
				}
			}
			catch(Exception ex)
			{
				ThrowUserExceptions(errorMessage, ex);
			}
			return returnValue;
		}

		/// <summary>
		/// Gets the cost per hour.
		/// </summary>
		/// <param name="dbCostPerHour">CostPerHour in DB.</param>
		/// <returns>Cost per hour.</returns>
		private string GetCostPerHour(string dbCostPerHour)
		{
			string returnValue = dbCostPerHour;
			if (dbCostPerHour.Length > 0)
			{
				double convertedValue = Convert.ToDouble(dbCostPerHour);
				// -1 is exported as an empty cost. The input has already been normalised by
				// GetDoubleValueAsString, so "-1" compares exactly.
				if (convertedValue == -1)
				{
					returnValue = string.Empty;
				}
			}
			return returnValue;
		}

		/// <summary>
		/// Helps to format the employee DataTable in accordance with the
		/// export formatting specifications.
		/// </summary>
		/// <param name="employeeTable">Employee table information.</param>
		/// <param name="includeEmailNotifications">Email notification details.</param>
		private void FormatEmployeeInformationForExport(DataTable employeeTable, bool includeEmailNotifications)
		{
			// The entry number advances only after every field of a row has succeeded. Rows that
			// fail are removed later by ID, so the exported rows stay numbered without gaps.
			int entryNumber = 1;
			GlobalizationHelper gh = new GlobalizationHelper();
			string validationMessage;
			string exportValidationMessage;
			foreach(DataRow employeeRow in employeeTable.Rows)
			{
				try
				{
					validationMessage = gh.GetValidationString("InvalidExportInfoSettings");
					exportValidationMessage = gh.GetValidationString("InvalidExportInfoFields");
					employeeRow.BeginEdit();
					employeeRow["DaysOff"] = GetFormattedValuesFromEnums(GetString(employeeRow["DaysOff"]), 
						"|", typeof(System.DayOfWeek), string.Format(validationMessage, gh.GetUIString("LblWeekDaysOff")));
					if (includeEmailNotifications)
					{
						employeeRow["EmailNotifications"] = GetFormattedValuesFromEnums(GetString(employeeRow["EmailNotifications"]), 
							"/", typeof(Constants.NotificationType), string.Format(validationMessage, gh.GetUIString("EmailNotification")));						
					}					
					employeeRow["Enabled"] = GetEmployeeStatus(GetString(employeeRow["EmpoyeeEnabled"]), string.Format(exportValidationMessage, gh.GetUIString("LabelEnabled")));
					// The stored password is decrypted for export only when Windows authentication
					// is off; otherwise the column is blanked.
					employeeRow["UserPassword"] = (WindowsAuthenticationEnabled) ? string.Empty : new Authentication().DecryptPassword(GetString(employeeRow["UserPassword"]));
					employeeRow["EntryNo"] = entryNumber.ToString();
					employeeRow["DateHired"] = GetFormattedDate(GetString(employeeRow["joining_date"]), string.Format(exportValidationMessage, gh.GetUIString("UserLabelJoiningDate")));
					employeeRow["HoursPerDay"] = GetDoubleValueAsString(GetString(employeeRow["HoursPerDay"]), string.Format(exportValidationMessage, gh.GetUIString("UserLabelHoursPerDay")));
					if (IncludeCostPerHour)
					{
						employeeRow["CostPerHour"] = GetCostPerHour(GetDoubleValueAsString(GetString(employeeRow["cost_per_hour"]), string.Format(exportValidationMessage, gh.GetUIString("LblCostPerHour"))));
					}
					entryNumber++;					
					employeeRow.EndEdit();
				}
				catch(Exception ex)
				{
					string userName = employeeRow["UserName"].ToString();
					string employeeId = employeeRow["PKId"].ToString();
					AddExceptionIDs(employeeId);
					AddMessagesToExportLog(userName, ex.Message);
				}
			}			
			// These source columns are removed only after the loop, which reads them for every
			// row.
			employeeTable.Columns.Remove("EmpoyeeEnabled");
			employeeTable.Columns.Remove("joining_date");
			employeeTable.Columns.Remove("cost_per_hour");

			//Renaming of output columns names has to be happen only at the end.
			employeeTable.Columns["Email"].ColumnName = "E-mail";
			// The loop reads and writes UserPassword by that name, so renaming it before the loop
			// would make every row fail.
			employeeTable.Columns["UserPassword"].ColumnName = "Password";
		}

		/// <summary>
		/// Helps to return the employee details corresponding to all the selected
		/// users and returns the same as a datatable.
		/// </summary>
		/// <param name="selectedEmployees">Selected employees.</param>
		/// <param name="includeRoot">Root user.</param>
		/// <param name="includeEmailNotifications">Email notification details.</param>
		/// <returns></returns>
		private DataTable ReturnEmployeeDetails(string selectedEmployees, bool includeRoot, bool includeEmailNotifications)
		{
			GlobalizationHelper gh = new GlobalizationHelper();
			DataTable employeeTable = new DataTable();
			InitializeEmployeeTable(employeeTable);

			#region Employee Table processing
			// The same out flag is overwritten by each later QueryFactory call, so each
			// AddChildDetails call receives the flag from its own query.
			bool hasMaxLimitExceeded = false;
			StringBuilder strSql = new StringBuilder(QueryFactory.ReturnEmployeeExportQuery(dbInfo, selectedEmployees, out hasMaxLimitExceeded, includeRoot, includeEmailNotifications, IncludeCostPerHour));
			DataSet employeeDataSet = dbHelper.ExecuteAndReturnDataSet(strSql.ToString(), CommandType.Text, null);

			if (employeeDataSet != null)
			{
				//Disable constraints - to avoid an exception thrown by the .NET framework.
				employeeDataSet.EnforceConstraints = false;
				if (hasMaxLimitExceeded)
				{
					string expression = string.Format("{0} IN ({1})", "PKId", selectedEmployees);
					DataRow[] rows = employeeDataSet.Tables[0].Select(expression);
					if (rows != null)
					{
						foreach (DataRow sel in rows)
						{
							employeeTable.ImportRow(sel);
						}
					}
				}
				else
				{
					// The copy discards the all-string table from InitializeEmployeeTable. Only
					// the ImportRow branch above fills that predefined column set.
					employeeTable = employeeDataSet.Tables[0].Copy();
				}

				#endregion
				#region Permission Table processing
				string permissionTypeQuery = QueryFactory.ReturnPermissionTypeQuery(dbInfo, selectedEmployees, out hasMaxLimitExceeded);
				string invalidEmployeePermissions = gh.GetValidationString("InvalidExportInfoSettings");
				string validPermissionTypes = string.Format(invalidEmployeePermissions, gh.GetUIString("LblPermissionTypes"));
				AddChildDetails(employeeTable, permissionTypeQuery, hasMaxLimitExceeded, "PermissionType", 
								"PermissionType", selectedEmployees, validPermissionTypes, 
								ExportColumns.GetEmployeePermissionTypeColumns());
				#endregion
				#region Email Notification Table processing
				// The query text is built regardless, but it is executed only when notifications
				// are included.
				string emailNotificationQuery = QueryFactory.ReturnEmailNotificationTypeQuery(dbInfo, selectedEmployees, out hasMaxLimitExceeded);
				string getEmployeeEmailNotificationMsg = gh.GetValidationString("InvalidExportInfoSettings");
				string invalidEmailNotification = string.Format(getEmployeeEmailNotificationMsg, gh.GetUIString("EmailNotification"));
				if(includeEmailNotifications)
				{
					AddChildDetails(employeeTable, emailNotificationQuery, hasMaxLimitExceeded,
									"EmailNotifications", "EmailNotifications", selectedEmployees, 
									invalidEmailNotification, ExportColumns.GetEmployeeEmailNotificationColumns());
				}
				#endregion
				FormatEmployeeInformationForExport(employeeTable, includeEmailNotifications);
			}//End of if condition
			employeeTable.TableName = "EmployeeTable";
			return employeeTable;
		}

		/// <summary>
		/// Helps to return the accrual or reset type.
		/// </summary>
		/// <param name="accrueResetValue">Accrue or reset value.</param>
		/// <param name="isAllowedDayBlank">Allowed day blank.</param>
		/// <param name="errorMessage">Error message.</param>
		/// <returns></returns>
		private string GetAccrualResetType(string accrueResetValue, int isAllowedDayBlank, string errorMessage)
		{
			string accrualResetType = string.Empty;
			// A blank-allowed entry (flag 1) or a type of "0" exports as empty. GetAccrualResetOn
			// and ReturnProcessedAccrualValues apply the same rule.
			if(isAllowedDayBlank != 1 && !accrueResetValue.Equals("0"))
			{
				accrualResetType = GetFormattedValuesFromEnums(accrueResetValue, "/", 
					typeof(AccuralAndResetPeriodType.PeriodType), errorMessage);
			}
			return accrualResetType;
		}

		/// <summary>
		/// Gets the accrue months.
		/// </summary>
		/// <param name="monthNumber">Month number.</param>
		/// <param name="errorMessage">Error message.</param>
		/// <returns>Month name.</returns>
		private string GetMonthsName(int monthNumber, string errorMessage)
		{
			string accrueMonth = string.Empty;
			try
			{
				//In some culture settings, in three letters the last month is "Dec" and in two letters it is
				//"De" due to which the parsing fails. Hence the month names are returned explicitly by using the English-US culture.
				System.Globalization.DateTimeFormatInfo dateTimeInfo = 
					new CultureInfo("en-US", false).DateTimeFormat;
				// monthNumber 1 to 12 maps to index 0 to 11, so 3 gives "March". MonthNames has a
				// 13th, empty entry, so 13 yields an empty string rather than an error. 0 or
				// below, or 14 and above, throws and is reported with errorMessage.
				accrueMonth = dateTimeInfo.MonthNames[monthNumber - 1];
			}
			catch(Exception ex)
			{
				ThrowUserExceptions(errorMessage, ex);
			}
			return accrueMonth;
		}

		/// <summary>
		/// Helps to return the accrual or reset effective day or month name.
		/// </summary>
		/// <param name="accrueResetType">Accrue or reset type.</param>
		/// <param name="accrueResetEffectiveMonth">Accrue or reset effective month.</param>
		/// <param name="accrueResetEffectiveDay">Accrue or reset effective day.</param>
		/// <param name="isAllowedDayBlank">Allowed day blank.</param>
		/// <param name="errorMessage">Error message.</param>
		/// <returns>Accrual reset on.</returns>
		private string GetAccrualResetOn(string accrueResetType, string accrueResetEffectiveMonth, 
										string accrueResetEffectiveDay, int isAllowedDayBlank, string errorMessage)
		{
			StringBuilder accrualReset = new StringBuilder();
			if(isAllowedDayBlank != 1 && !accrueResetType.Equals("0"))
			{
				try
				{
					// Output by type: "1" gives weekday names; "2" gives the day and the day plus
					// 15 joined by "&" (for example, "5" becomes "5&20"); "3" gives the day as is;
					// "4" gives day-month (for example, "15" and "3" become "15-March"). Any other
					// code yields an empty string.
					switch(accrueResetType)
					{
						case "1":
							accrualReset.Append(GetFormattedValuesFromEnums(accrueResetEffectiveDay, "/",
								typeof(DayOfWeek), errorMessage));
							break;
						case "2":
							accrualReset.Append(accrueResetEffectiveDay);
							accrualReset.Append("&");
							accrualReset.Append(Convert.ToInt32(accrueResetEffectiveDay) + 15);
							break;
						case "3":
							accrualReset.Append(accrueResetEffectiveDay);
							break;
						case "4":
							accrualReset.Append(accrueResetEffectiveDay);
							accrualReset.Append("-");
							accrualReset.Append(GetMonthsName(Convert.ToInt32(accrueResetEffectiveMonth), errorMessage));
							break;
					}
				}
				catch(Exception ex)
				{
					// A message that already carries errorMessage came from a nested helper and is
					// rethrown rather than wrapped a second time.
					if (ex.Message.IndexOf(errorMessage) >= 0)
					{
						throw ex;
					}
					ThrowUserExceptions(errorMessage, ex);
				}
			}
			return accrualReset.ToString();
		}

		/// <summary>
		/// Checks the accrual type or reset type.
		/// </summary>
		/// <param name="accrueResetType">Accrue reset type.</param>
		/// <param name="isAllowedDaysBlank">Is allowed day blank.</param>
		/// <param name="accrualValue">Accrual value.</param>
		/// <param name="errorMessage">Error message.</param>
		/// <returns>Accrue or reset values.</returns>
		private string ReturnProcessedAccrualValues(string accrueResetType, int isAllowedDaysBlank, string accrualValue, string errorMessage)
		{
			string returnValue = string.Empty;
			try
			{
				// Callers pass "1" as the type for fields that have no accrual or reset type, so
				// for those fields only is_allow_blank decides whether the value is kept.
				if(isAllowedDaysBlank != 1 && !accrueResetType.Equals("0"))
				{
					returnValue = accrualValue;
				}
			}
			catch(Exception ex)
			{
				ThrowUserExceptions(errorMessage, ex);
			}
			return returnValue;
		}

		/// <summary>
		/// Gets the username.
		/// </summary>
		/// <param name="employeeTable">Employee table name.</param>
		/// <param name="employeeId">Employee ID.</param>
		/// <returns></returns>
		private string ReturnUserNamesForImport(DataTable employeeTable, string employeeId)
		{
			// Returns the first matching user name. If the ID is not in employeeTable, it returns
			// an empty string, which then becomes the log key.
			string filterString = string.Format(" {0} ='{1}'", "PKId", employeeId);
			string returnValue = string.Empty;
			DataRow[] employeeRows = employeeTable.Select(filterString);
			if(employeeRows.Length > 0)
			{
				returnValue = employeeRows[0]["UserName"].ToString();
			}
			return returnValue;
		}

		/// <summary>
		/// Helps to get the category details.
		/// </summary>
		/// <param name="selectedEmployees">Selected employee.</param>
		/// <param name="employeeTable">Employee table name.</param>
		/// <returns>Category details.</returns>
		private DataTable ReturnCategoryDetails(string selectedEmployees, DataTable employeeTable)
		{
			DataTable categoryDetails = new DataTable("Categories");
			DataTable employeeCategoryDetails = new DataTable();
			InitializeCategoryGroupTable(categoryDetails);			
			InitializeCategoryGroupTable(employeeCategoryDetails);
			bool hasMaxLimitExceeded = true;
			GlobalizationHelper gh = new GlobalizationHelper();
			
			#region Category Export			
			StringBuilder strSql = new StringBuilder(QueryFactory.ReturnCategoryQuery(dbInfo, selectedEmployees, out hasMaxLimitExceeded));
			DataSet categoryDataSet = dbHelper.ExecuteAndReturnDataSet(strSql.ToString(), CommandType.Text, null);
			string invalidCategoryDetails = string.Format(gh.GetValidationString("InvalidExportInfoSettings"), gh.GetUIString("LabelGroupSet"));
			if (categoryDataSet != null)
			{
				if (hasMaxLimitExceeded)
				{
					string expression = string.Format("{0} IN ({1})", "FKId", selectedEmployees);
					DataRow[] rows = categoryDataSet.Tables[0].Select(expression);
					if (rows != null)
					{
						foreach (DataRow sel in rows)
						{
							categoryDetails.ImportRow(sel);
						}
					}
				}
				else
				{
					categoryDetails = categoryDataSet.Tables[0].Copy();
				}				
				ArrayList categoryGroupIds = new ArrayList();
				if(categoryDetails.Rows.Count > 0)
				{
					foreach(DataRow categoryRow in categoryDetails.Rows)
					{
						try
						{
							string categoryId = GetString(categoryRow["Category_ID"]);
							string employeeId = GetString(categoryRow["FKId"]);
							string categoryName = GetString(categoryRow["Category"]);
							// The key "categoryId,employeeId" (for example, "4,17") ensures one
							// output row per category per employee. All groups for that pair are
							// joined into that single row.
							string categoryGroupId = string.Format("{0},{1}", categoryId, employeeId);
							if(!categoryGroupIds.Contains(categoryGroupId))
							{
								string groups = GetGroupsCorrespondingToGroupSets(categoryId, categoryDetails, employeeId, categoryName);
								DataRow employeeCategoryDetailsRow = employeeCategoryDetails.NewRow();
								employeeCategoryDetailsRow["FKId"] = GetString(categoryRow["FKId"]);
								employeeCategoryDetailsRow["Category"] = GetString(categoryRow["Category"]);
								employeeCategoryDetailsRow["Groups"] = groups;
								employeeCategoryDetails.Rows.Add(employeeCategoryDetailsRow);
								categoryGroupIds.Add(categoryGroupId);
							}
						}
						catch(ExportException appException)
						{
							string employeeId = GetString(categoryRow["FKId"]);
							AddExceptionIDs(employeeId);
							string userName = ReturnUserNamesForImport(employeeTable, employeeId);
							AddMessagesToExportLog(userName, appException.Message);
						}
						catch
						{
							string employeeId = GetString(categoryRow["FKId"]);
							AddExceptionIDs(employeeId);
							string userName = ReturnUserNamesForImport(employeeTable, employeeId);
							AddMessagesToExportLog(userName, invalidCategoryDetails);
						}
					}//End of foreach condition
				}		
			}//End of if condition
			#endregion
			// The IDs are needed only for matching rows above and are not exported.
			employeeCategoryDetails.Columns.Remove("Group_ID");
			employeeCategoryDetails.Columns.Remove("Category_ID");
			employeeCategoryDetails.TableName = "EmployeeCategoryDetails";
			return employeeCategoryDetails;
		}

		/// <summary>
		/// Gets the string equivalent of a specified object value.
		/// </summary>
		/// <param name="objValue">Object.</param>
		/// <returns>String value.</returns>
		public string GetString(object objValue)
		{
			return Convert.ToString(objValue);
		}

		/// <summary>
		/// Helps to return the error message to be returned for accrual or reset.
		/// </summary>
		/// <param name="asOfDate">As of date.</param>
		/// <param name="invalidFieldName">Invalid field name.</param>
		/// <param name="timeOffName">Time off name.</param>
		/// <param name="gbh">Globalization helper object.</param>
		/// <param name="isAccrualResetValues">Accrual reset values.</param>
		/// <returns>Time off name.</returns>
		private string ReturnAccrualErrorMessages(string asOfDate, string invalidFieldName, 
			string timeOffName, GlobalizationHelper gbh, bool isAccrualResetValues)
		{
			string invalidEmployeeSettingsMsg = isAccrualResetValues ?
				gbh.GetValidationString("InvalidExportTimeOffType").Replace("field", "fields") :
				gbh.GetValidationString("InvalidExportTimeOffType");
			string validEmployeeSettingsMsg = isAccrualResetValues ?
				gbh.GetValidationString("InvalidExportTimeOffTypeWithDate").Replace("field", "fields") :
				gbh.GetValidationString("InvalidExportTimeOffTypeWithDate");
			string errorMessage = string.Empty;
			// The date is left out of the message when it is empty or equals the application's
			// minimum date. Each "field" in the text is replaced by "fields" for accrual and reset
			// messages.
			if(asOfDate.Length == 0 || asOfDate.IndexOf(Constants.APP_MIN_DATE.ToString(DATE_FORMAT)) >= 0)
			{
				errorMessage = string.Format(invalidEmployeeSettingsMsg, invalidFieldName, timeOffName);
			}
			else
			{
				errorMessage = string.Format(validEmployeeSettingsMsg, invalidFieldName, timeOffName, asOfDate);
			}
			return errorMessage;
		}

		/// <summary>
		/// Returns the message for initial balance type.
		/// </summary>
		/// <param name="asOfDate">As of date.</param>
		/// <param name="timeOffName">Time off name.</param>
		/// <param name="gbh">Globalization helper object.</param>
		/// <returns>Message for initial balance type.</returns>
		private string ReturnMessagesForInitialBalanceType(string asOfDate, string timeOffName, GlobalizationHelper gbh)
		{
			string invalidEmployeeSettingsMsg = gbh.GetValidationString("InvalidExportInitialBalanceType");
			string validEmployeeSettingsMsg = gbh.GetValidationString("InvalidExportInitialBalanceTypeWithDate");
			string errorMessage = string.Empty;
			if(asOfDate.Length == 0 || asOfDate.IndexOf(Constants.APP_MIN_DATE.ToString(DATE_FORMAT)) >= 0)
			{
				errorMessage = string.Format(invalidEmployeeSettingsMsg, timeOffName);
			}
			else
			{
				errorMessage = string.Format(validEmployeeSettingsMsg, timeOffName, asOfDate);
			}
			return errorMessage;
		}

		/// <summary>
		/// Helps to return dataset corresponding to the employees time off details.
		/// </summary>
		/// <param name="selectedEmployees">Selected employee</param>
		/// <param name="employeeTable">Employee table.</param>
		/// <returns>Time off details.</returns>
		private DataTable ReturnTimeOffDetails(string selectedEmployees, DataTable employeeTable)
		{
			DataTable employeeTimeOffDetails = new DataTable();
			InitializeEmployeeTimeOffTable(employeeTimeOffDetails);

			#region Time off Table processing
			bool hasMaxLimitExceeded = true;
			StringBuilder strSql = new StringBuilder(QueryFactory.ReturnEmployeeTimeOffTypeQuery(dbInfo, selectedEmployees, out hasMaxLimitExceeded));
			GlobalizationHelper gh = new GlobalizationHelper();
			string invalidTimeOff = string.Format(gh.GetValidationString("InvalidExportInfoSettings"), gh.GetUIString("TimeOffTypes"));
			DataSet timeOffDataSet = dbHelper.ExecuteAndReturnDataSet(strSql.ToString(), CommandType.Text, null);
			if (timeOffDataSet != null)
			{
				if (hasMaxLimitExceeded)
				{
					string expression = string.Format("{0} IN ({1})", "FKId", selectedEmployees);
					DataRow[] rows = timeOffDataSet.Tables[0].Select(expression);
					if (rows != null)
					{
						foreach (DataRow sel in rows)
						{
							employeeTimeOffDetails.ImportRow(sel);
						}
					}
				}
				else
				{
					employeeTimeOffDetails = timeOffDataSet.Tables[0].Copy();
				}				
				if(employeeTimeOffDetails.Rows.Count > 0)
				{
					foreach(DataRow employeeTimeOffRow in employeeTimeOffDetails.Rows)
					{
						try
						{
							employeeTimeOffRow.BeginEdit();
							// A DBNull flag throws here and is reported with the generic time-off
							// message.
							int isAllowedDaysBlank = Convert.ToInt32(employeeTimeOffRow["is_allow_blank"]);
							string accrueValue = GetString(employeeTimeOffRow["default_accrue_type"]);
							string resetValue = GetString(employeeTimeOffRow["default_reset_type"]);
							string timeOffName = GetString(employeeTimeOffRow["TimeOffType"]);
							// This message is built with an empty date, so it always uses the
							// variant without a date. The asOfDate it guards is then passed to the
							// later messages so they can cite the date.
							string asOfDateErrorMsg = ReturnAccrualErrorMessages("", gh.GetUIString("LblEffectiveDate"), timeOffName, gh, false);
							// Arguments are evaluated before the blank check. An unparsable
							// allowed_as_of therefore fails the row even when is_allow_blank is 1,
							// because GetFormattedDate throws before ReturnProcessedAccrualValues
							// can discard its value.
							string asOfDate = ReturnProcessedAccrualValues("1", isAllowedDaysBlank, 
								GetFormattedDate(GetString(employeeTimeOffRow["allowed_as_of"]), 
								asOfDateErrorMsg), asOfDateErrorMsg);
							employeeTimeOffRow["AsOfDate"] = asOfDate;
							string initialBalanceErrorMsg = ReturnAccrualErrorMessages(asOfDate, gh.GetUIString("LblInitialBalance"), timeOffName, gh, false);
							employeeTimeOffRow["InitialBalance"] = GetDoubleValueAsString(ReturnProcessedAccrualValues("1", 
								isAllowedDaysBlank, GetString(employeeTimeOffRow["allowed_days"]), 
								initialBalanceErrorMsg), initialBalanceErrorMsg);
							string initialBalanceTypeErrorMsg = ReturnMessagesForInitialBalanceType(asOfDate, timeOffName, gh);
							// The enum conversion of allowed_days_type runs first, so a bad code
							// fails the row even when the result would be blanked.
							employeeTimeOffRow["InitialBalanceType"] = ReturnProcessedAccrualValues("1", isAllowedDaysBlank, 
								GetFormattedValuesFromEnums(GetString(employeeTimeOffRow["allowed_days_type"]), 
								"/", typeof(Constants.AllowedDaysType), initialBalanceTypeErrorMsg), initialBalanceTypeErrorMsg);
							string accrualValueErrorMsg = ReturnAccrualErrorMessages(asOfDate, gh.GetUIString("AccrualLabel"), timeOffName, gh, true);
							employeeTimeOffRow["DefaultAccrue"] = GetAccrualResetType(accrueValue, isAllowedDaysBlank, accrualValueErrorMsg);
							employeeTimeOffRow["AccrueOn"] = GetAccrualResetOn(accrueValue, 
								GetString(employeeTimeOffRow["accrue_yearly_month"]), 
								GetString(employeeTimeOffRow["accrue_effective_day"]), isAllowedDaysBlank,
								accrualValueErrorMsg);							
							employeeTimeOffRow["AccrueValue"] = GetDoubleValueAsString(ReturnProcessedAccrualValues(accrueValue, 
								isAllowedDaysBlank, GetString(employeeTimeOffRow["accrue_num_days"]), accrualValueErrorMsg), accrualValueErrorMsg);							
							employeeTimeOffRow["DefaultReset"] = GetAccrualResetType(resetValue, isAllowedDaysBlank, ReturnAccrualErrorMessages(asOfDate, gh.GetUIString("ResetLabel"), timeOffName, gh, true));
							employeeTimeOffRow["ResetOn"] = GetAccrualResetOn(resetValue, GetString(employeeTimeOffRow["reset_yearly_month"]),
								GetString(employeeTimeOffRow["reset_effective_day"]), isAllowedDaysBlank, ReturnAccrualErrorMessages(asOfDate, gh.GetUIString("ResetLabel"), timeOffName, gh, true));							
							string resetResetValueErrorMsg = ReturnAccrualErrorMessages(asOfDate, gh.GetUIString("ResetLabel"), timeOffName, gh, true);
							employeeTimeOffRow["ResetValueType"] = ReturnProcessedAccrualValues(resetValue, isAllowedDaysBlank,
								GetFormattedValuesFromEnums(GetString(employeeTimeOffRow["reset_value_type"]), "|",
								typeof(Constants.ResetValueType), resetResetValueErrorMsg), resetResetValueErrorMsg);							
							employeeTimeOffRow["ResetValue"] = GetDoubleValueAsString(ReturnProcessedAccrualValues(resetValue,
								isAllowedDaysBlank, GetString(employeeTimeOffRow["reset_num_days"]), resetResetValueErrorMsg), resetResetValueErrorMsg);
							employeeTimeOffRow.EndEdit();
						}
						catch(ExportException appException)
						{
							string employeeId = GetString(employeeTimeOffRow["FKId"]);
							AddExceptionIDs(employeeId);
							string userName = ReturnUserNamesForImport(employeeTable, employeeId);
							AddMessagesToExportLog(userName, appException.Message);
						}
						catch
						{
							string employeeId = GetString(employeeTimeOffRow["FKId"]);
							AddExceptionIDs(employeeId);
							string userName = ReturnUserNamesForImport(employeeTable, employeeId);
							AddMessagesToExportLog(userName, invalidTimeOff);
						}
					}//End of foreach condition
				}				
				//hide the columns that are not required. Instead of renaming them.
				employeeTimeOffDetails.Columns.Remove("default_accrue_type");
				employeeTimeOffDetails.Columns.Remove("accrue_yearly_month");
				employeeTimeOffDetails.Columns.Remove("accrue_effective_day");
				employeeTimeOffDetails.Columns.Remove("default_reset_type");
				employeeTimeOffDetails.Columns.Remove("reset_yearly_month");
				employeeTimeOffDetails.Columns.Remove("reset_effective_day");
				employeeTimeOffDetails.Columns.Remove("reset_value_type");
				employeeTimeOffDetails.Columns.Remove("allowed_days_type");
				employeeTimeOffDetails.Columns.Remove("is_allow_blank");
				employeeTimeOffDetails.Columns.Remove("accrue_num_days");
				employeeTimeOffDetails.Columns.Remove("reset_num_days");
				employeeTimeOffDetails.Columns.Remove("allowed_days");
				employeeTimeOffDetails.TableName = "EmployeeTimeOffDetails";
			}//End of null check
			#endregion
			return employeeTimeOffDetails;
		}

		/// <summary>
		/// Helps to return the groups assigned to the specified category for a
		/// specified employee.
		/// </summary>
		/// <param name="categoryId">Category ID.</param>
		/// <param name="categoryTable">Category table.</param>
		/// <param name="employeeID">Employee ID.</param>
		/// <param name="categoryName">Category.</param>
		/// <returns></returns>
		private string GetGroupsCorrespondingToGroupSets(string categoryId, DataTable categoryTable,
												string employeeID, string categoryName)
		{
			StringBuilder separatedGroups = new StringBuilder();
			GlobalizationHelper gh = new GlobalizationHelper();
			try
			{
				string expression = string.Format("{0} = '{1}' AND {2} = '{3}'", "Category_ID",
					categoryId, "FKId", employeeID);
				// Groups are joined in ascending name order with "/". For example, "South" and
				// "North" give "North/South".
				string sortExpression = string.Format("{0} ASC", "Groups");
				DataRow[] categoryRow = categoryTable.Select(expression, sortExpression);
				if(categoryRow.Length > 0)
				{
					//Process the group names
					foreach (DataRow row in categoryRow)
					{
						GetString(row["Group_ID"]);
						separatedGroups.Append(GetString(row["Groups"]));
						separatedGroups.Append("/");							
					}
				}
				separatedGroups = (separatedGroups.Length > 0) ? separatedGroups.Remove(separatedGroups.Length - 1, 1) : separatedGroups;
			}
			catch
			{
				string invalidCategoryError = string.Format(gh.GetValidationString("InvalidCategoryError"),
					gh.GetUIString("LabelGroup").ToLower(), categoryName);
				ExportException appException = new ExportException(invalidCategoryError);
				ThrowUserExceptions(invalidCategoryError, appException);
			}
			return separatedGroups.ToString();
		}

		/// <summary>
		/// Returns the employee IDs corresponding to the user names, which are used to
		/// identify an employee.
		/// </summary>
		/// <param name="employeeList">Employee list.</param>
		/// <returns>Returns the employee IDs.</returns>
		private string ReturnSelectedEmployees(ArrayList employeeList)
		{
			StringBuilder strbEmployeeID = new StringBuilder();
			foreach (string employeeId in employeeList)
			{
				strbEmployeeID.Append("'");
				strbEmployeeID.Append(employeeId == null ? null : employeeId.Replace("'", "''"));
				strbEmployeeID.Append("',");
			}
			// IDs are quoted and single quotes are doubled. For example, a and o'b give
			// 'a','o''b'. A null entry becomes ''. An empty list gives an empty string.
			strbEmployeeID = (strbEmployeeID.Length > 0) ? strbEmployeeID.Remove(strbEmployeeID.Length -1, 1) : strbEmployeeID;
			return strbEmployeeID.ToString();
		}
		#endregion
	
		#region Public Methods
		/// <summary>
		/// Main entry point for the employee export functionality. Returns the exportlog.
		/// The parameter specifies the employees for whose details are to be exported. The return type of this method specifies
		/// the data logging that occurred while selecting data for export. The export information gets stored in a DataSet
		/// exportDataSet as three different data tables.
		/// </summary>
		/// <param name="employeeList">Contains employee IDs for whose details are to be exported.</param>
		public override DataLog Export(ArrayList employeeList)
		{
			//Return query string containing distinctly all the employee IDs to be exported
			string selectedEmployees = ReturnSelectedEmployees(employeeList);
			
			//Initialise the employee table to contain all the fields to be exported
			DataTable employeeTable = ReturnEmployeeDetails(selectedEmployees, IncludeRootUser, IncludeEmailNotifications);
			// With no employee rows, nothing is written, but the log is still returned.
			if (employeeTable.Rows.Count > 0)
			{
				DataTable employeeCategoryDetails = ReturnCategoryDetails(selectedEmployees, employeeTable);
				DataTable employeeTimeOffDetails = ReturnTimeOffDetails(selectedEmployees, employeeTable);
				// The three tables are filtered only after category and time-off processing has
				// run, so an employee who failed in any of the three steps is dropped from all
				// three exported tables, not just the one where the failure happened.
				exportDataSet.Tables.Add(GetTableAfterFilteringExceptions(employeeTable, "EmployeeTable", 
											"PKId", string.Format("{0} {1}", "EntryNo", "ASC")));
				exportDataSet.Tables.Add(GetTableAfterFilteringExceptions(employeeTimeOffDetails, "EmployeeTimeOffDetails", 
												"FKId", "TimeOffType ASC ,allowed_as_of ASC"));
				exportDataSet.Tables.Add(GetTableAfterFilteringExceptions(employeeCategoryDetails, "EmployeeCategoryDetails", 
											"FKId", "Category ASC"));
				// These entries are keyed by table name and must be registered before WriteCSVFile
				// runs.
				sortTexts.Add(employeeTimeOffDetails.TableName, "TimeOffType ASC ,allowed_as_of ASC");
				columnsTobeRemoved.Add(employeeTimeOffDetails.TableName, "allowed_as_of");
				WriteCSVFile();
			}//End of if condition	
			return exportLog;
		}

		/// <summary>
		/// Gets the datatable after filtering exceptions.
		/// </summary>
		/// <param name="sourceTable">Source table name.</param>
		/// <param name="tableName">Table name.</param>
		/// <param name="keyColumnName">Key name.</param>
		/// <param name="sortExpression">Sort expression.</param>
		/// <returns>Datable table without exceptions.</returns>
		public DataTable GetTableAfterFilteringExceptions(DataTable sourceTable, string tableName, string keyColumnName, string sortExpression)
		{
			DataTable resultTable = new DataTable();
			resultTable.TableName = tableName;
			foreach(DataColumn column in sourceTable.Columns)
			{
				// Only column names and types are copied, in source order, so the result has the
				// same column layout without constraints.
				resultTable.Columns.Add(column.ColumnName, column.DataType);
			}
			StringBuilder strbEmployeeIds = new StringBuilder();
			DataRow[] resultRows = null;
			// With no failed employees the filter only drops rows whose key is '0'. Once any
			// employee has failed, this filter is replaced by a NOT IN over the failed IDs. For
			// example, failures {"7","12"} give "PKId NOT IN ('7','12')".
			string selectedEmployees = string.Format(" {0} <> '{1}'", keyColumnName, "0");
			if (exceptionIdList.Count > 0)
			{
				foreach(string employeeId in exceptionIdList)
				{
					strbEmployeeIds.Append("'");
					strbEmployeeIds.Append(employeeId);
					strbEmployeeIds.Append("',");
				}
				// Count > 0 guarantees at least one "'id'," entry, so there is always a trailing
				// comma to remove here.
				strbEmployeeIds.Remove(strbEmployeeIds.Length - 1, 1);
				selectedEmployees = string.Format("{0} NOT IN ({1})", keyColumnName, strbEmployeeIds.ToString());
			}
			resultRows = sourceTable.Select(selectedEmployees, sortExpression); 
			if (resultRows != null)
			{
				foreach(DataRow row in resultRows)
				{
					resultTable.ImportRow(row);
				}
			}
			return resultTable;
		}

		/// <summary>
		/// Exports the details with an empty employee list. Returns the exportlog.
		/// </summary>
		public override DataLog Export()
		{
			// An empty list produces an empty selection string for the queries and filters.
			return Export(new ArrayList());
		}
		#endregion
	}
}
