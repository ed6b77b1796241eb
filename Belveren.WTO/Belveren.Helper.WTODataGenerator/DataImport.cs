/*
 * Imports employee records from a CSV file or a supplied DataTable, creating or updating each user
 * and employee so that a supervisor is handled before the people who report to them. ProcessFile
 * reads the CSV into userTable and runs ProcessData only if the columns validate, then writes the
 * log file. ProcessDataTable skips the reading step, the invalid-row CSV and the email.
 * ProcessData walks each row's supervisor chain with a stack and records each outcome in a per-run
 * Hashtable. Rows that are duplicated, fail, or depend on a failed or missing supervisor go to the
 * invalid-row CSV. The fields isDataImport and isDataImportInsert are shared state that must be
 * set before the helpers that read them run.
 */
namespace Belveren.Helper.WTODataGenerator
{
    using System;
    using System.Text;
    using System.Data;
    using System.Collections;
    using Belveren.WTO.Model;
    using Belveren.WTO.Util;
    using static Belveren.WTO.Util.Constants;
    using Belveren.WTO.Persistence;
    using Belveren.WTO.Globalization;

    public class DataImport
    {
        /// <summary>
        /// Rows being imported, either read from the CSV or passed in directly; GetUserRecord and
        /// IsDuplicate query it by UserName.
        /// </summary>
        private DataTable userTable;
        /// <summary>
        /// True when the current record's user is not yet in the repository (insert) and false for
        /// an update; SetIsInsertFlag resets it for every record, and validation and log wording
        /// read it.
        /// </summary>
        private bool isDataImportInsert;
        /// <summary>
        /// Created once per instance, so repeated ProcessFile or ProcessDataTable calls on the same
        /// object add to the same log.
        /// </summary>
        DataLog importLog = new DataLog();
        CSVCreator invalidCSVCreator = null;
        EmailSendHelper emailSendHelper = null;
        bool isDataImport;

        public DataImport()
        {
            invalidCSVCreator = new CSVCreator();
        }

        public DataLog ProcessFile(string fileName)
        {
            return ProcessFile(fileName, true);
        }
        public DataLog ProcessFile(string fileName, bool isDataImport)
        {
            // The rejected-row file sits beside the input, e.g. "users.csv" becomes
            // "usersInvalid.csv"; every ".csv" occurrence in the path is replaced.
            invalidCSVCreator.FileName = fileName.Replace(".csv","Invalid.csv");
            // Must be set before InitializeDataImport, which creates the email helper only when
            // this is true.
            this.isDataImport = isDataImport;
            InitializeDataImport();
            // A CSV with invalid column names is not processed at all, but the log file is still
            // written below.
            Belveren.Platform.Util.ValidationResult result = ReadDataFromCSV(fileName);
            if (result.IsValid)
            {
                ProcessData();
            }
            WriteLogToFile(fileName);
            return importLog;
        }

        public DataLog ProcessDataTable(DataTable sampleData)
        {
            // Turns off validation, license lookup, invalid-row CSV creation and email; the email
            // helper is never created on this path.
            isDataImport = false;
            this.userTable = sampleData;
            ProcessData();
            return importLog;
        }

        /// <summary>
        /// Used at the end of ProcessData to start EmailSendHelper.SendMails asynchronously.
        /// </summary>
        private delegate void AsyncDelegate();
        private void InitializeDataImport()
        {
            if (isDataImport == true)
            {
                emailSendHelper = new EmailSendHelper();
            }
        }

        private Belveren.Platform.Util.ValidationResult ReadDataFromCSV(string fileName)
        {
            Belveren.Platform.Util.ValidationResult validationResults = null;
            try
            {
                userTable = CSVReader.ConnectCSV(fileName,out validationResults);
                if(validationResults.IsNotValid)
                {
                        importLog.Summary = "Invalid CSV column name(s) found. ";
                        // The column errors are stored under the fixed key "InvalidColumns" rather
                        // than under a user name.
                        importLog.AddLog("InvalidColumns", validationResults.AllMessagesAsString("\n\r"));
                }
            }
            catch (Exception e)
            {
                // Any reading failure is rethrown with an "Invalid Import File." prefix and the
                // original exception kept as the inner exception.
                throw new Exception("Invalid Import File. " + e.Message, e);
            }

            return validationResults;
        }
        private void ProcessData()
        {
            string userName = string.Empty;
            string supervisor = string.Empty;
            // Maps each user name handled in this run to Processed or Skipped; a name present here
            // is never processed again.
            Hashtable userStatus = new Hashtable();
            // Holds users waiting for their supervisor to be processed, with the most recently
            // pushed, i.e. closest to the top of the chain, popped first.
            Stack store = null;
            DataRow itemToProcess;
            foreach (DataRow dr in userTable.Rows)
            {
                itemToProcess = dr;
                GetNameAndSupervisor(itemToProcess, out userName, out supervisor);
                // Every row whose name occurs more than once is rejected, so all copies of a
                // duplicated name end up in the invalid CSV.
                if (IsDuplicate(userName))
                {
                    invalidCSVCreator.AddRow(itemToProcess);
                    continue;
                }

                store = new Stack();
                // The loop climbs the supervisor chain until it reaches a supervisor that exists
                // or is self-supervised, then processes back down by popping the stack; e.g. rows
                // C→B→A with A in the repository push C and then B, process B, then pop C.
                do
                {
                    if (userStatus.ContainsKey(userName) == false)
                    {

                        // A user whose supervisor name equals their own name can be processed
                        // without any supervisor in place.
                        if (IsSupervisorInserted(supervisor,userStatus) || supervisor.Equals(userName))
                        {
                            if (ProcessUserRecord(itemToProcess))
                            {
                                userStatus.Add(userName, RecordProcessStatus.Processed);
                                if (store.Count > 0)
                                {
                                    userName = store.Pop() as string;
                                    itemToProcess = GetUserRecord(userName);
                                    supervisor = GetSupervisor(itemToProcess, userName);
                                    // In a do-while, continue jumps to the condition, which is
                                    // still false for the popped name, so the loop goes on with
                                    // that user.
                                    continue;
                                }

                            }
                            else
                            {
                                userStatus.Add(userName, RecordProcessStatus.Skipped);
                                invalidCSVCreator.AddRow(itemToProcess);
                                // A failed user takes every waiting subordinate on the stack down
                                // with it: each is marked Skipped and written to the invalid CSV.
                                ProcessAllInvalidRows(store, userStatus);
                                break;
                            }
                        }
                        else
                        {
                            store.Push(userName);
                            itemToProcess = GetUserRecord(supervisor);
                            // The supervisor has no row in the table and was already not found by
                            // IsSupervisorInserted, so the whole waiting chain, including the user
                            // just pushed, is rejected.
                            if (itemToProcess == null)
                            {
                                ProcessAllInvalidRows(store, userStatus);
                                break;
                            }
                            userName = supervisor;
                            supervisor = GetSupervisor(itemToProcess, userName);

                        }
                    }
                }
                while (userStatus.ContainsKey(userName) == false);
            }
            // Imported count is total rows minus rejected rows, e.g. 10 rows with 3 rejected gives
            // 7.
            AddSummary(userTable.Rows.Count - invalidCSVCreator.GetRecordCount, userTable.Rows.Count);

            if (isDataImport)
            {
                invalidCSVCreator.CreateCSV();
                AsyncDelegate emailCallBack = new AsyncDelegate(emailSendHelper.SendMails);
                // Fire-and-forget: no callback or state is passed and the result is never awaited.
                emailCallBack.BeginInvoke(null, null);
            }
        }

        private void ProcessAllInvalidRows(Stack store, Hashtable userStatus)
        {
            while (store.Count != 0)
            {
                // Each skipped subordinate is validated only so that its own field errors appear
                // in the log; the result is not used.
                string storedUserName = store.Pop() as string;
                userStatus.Add(storedUserName, RecordProcessStatus.Skipped);
                DataRow userRecord = GetUserRecord(storedUserName);
                invalidCSVCreator.AddRow(userRecord);
                ValidateUserData(userRecord, storedUserName);
            }
        }

        private bool ValidateUserData(DataRow userData, string userName)
        {
            return ValidateUserData(userData, userName, 0);
        }
        private bool ValidateUserData(DataRow userData, string userName, int remainingLicense)
        {
            // Validation rules depend on isDataImportInsert, which holds whatever value the last
            // SetIsInsertFlag call left.
            Belveren.Platform.Util.ValidationResult result = ValidateColumnData.ValidateData(
                    userData,
                    ValidateColumnData.ImportType.UserImport,
                    isDataImportInsert);
            if (result.IsNotValid)
            {
                // The remaining-license value has no effect here because a failure message is
                // always passed.
                WriteLog(userName, result.AllMessagesAsString(string.Empty), remainingLicense);
                return false;
            }
            return true;
        }
        private void GetNameAndSupervisor(DataRow itemToProcess, out  string userName, out string supervisor)
        {
            userName = itemToProcess["UserName"].ToString();
            supervisor = itemToProcess["Supervisor"].ToString();
        }
        private string GetSupervisor(DataRow itemToProcess, string userName)
        {
        return itemToProcess["Supervisor"].ToString();
        }

        private bool IsSupervisorInserted(string supervisor,Hashtable userStatus)
        {
            bool isSupervisorInserted = false;
            // A supervisor counts as present if this run has handled it, whether as Processed or
            // Skipped, or if the repository already holds the user.
            if (userStatus.ContainsKey(supervisor))
            {
                isSupervisorInserted = true;
            }
            else if (UserRepository.FindByUserName(supervisor) != null)
            {
                isSupervisorInserted = true;
            }
            return isSupervisorInserted;
        }
        private DataRow  GetUserRecord(string userName)
        {
            // Single quotes are doubled so the name is a valid DataTable.Select string literal,
            // e.g. a'b becomes a''b.
            userName = userName.Replace("'","''");
            DataRow[] foundUser = userTable.Select("UserName = '" + userName + "'");
            if (foundUser.Length > 0)
                return foundUser[0] as DataRow;
            return null;
        }

        #region " Insert logic "
        private bool ProcessUserRecord(DataRow userData)
        {
            int remainingLicense = 0;
            string holidayCalendarId = string.Empty,
                daysOffId = string.Empty;
            bool isSuccess = true;
            User user = null;
            string userName = userData["UserName"].ToString();
            string exception = string.Empty;

            // Must run first: the insert/update flag drives validation, log wording, email
            // collection and notification setup below.
            SetIsInsertFlag(userName);

            try
            {
                Belveren.WTO.Model.EmployeeType employeeType;

                #region " Create -User & Employee "
                Employee employee = null;
                try
                {
                    // Validation only applies to CSV imports; data-table imports go straight to
                    // creation.
                    if (isDataImport == true && ValidateUserData(userData, userName, remainingLicense) == false)
                        return false;
                    employeeType = DataInsertionHelper.CreateEmployeeType(userData["EmployeeType"].ToString());
                    user = DataInsertionHelper.CreateUserWithPermissions(userName, userData, ref exception);
                    // Data-table imports always count as having a seat.
                    remainingLicense = isDataImport == true ? DataInsertionHelper.GetRemaingLicense(userName) : 1;
                    holidayCalendarId = DataInsertionHelper.GetHolidayCalendarId(userData["HolidayCalendar"].ToString());
                    daysOffId = DataInsertionHelper.GetDaysOff(userData["DaysOff"].ToString());
                    bool enabled = Convert.ToBoolean(userData["Enabled"].ToString());
                    // Collapses the seat count to a flag: 0 only when no seats remain and the row
                    // asks to be enabled; e.g. 0 seats with Enabled=false gives 1, 5 seats gives
                    // 1.
                    remainingLicense = remainingLicense == 0 && enabled != false ? 0 : 1;

                    remainingLicense =  isDataImport == true ? remainingLicense : 1;
                    employee = DataInsertionHelper.CreateEmployee(
                                userData,
                                employeeType.Identity.ToString(),
                                isDataImport,
                                user,
                                remainingLicense,
                                Guid.NewGuid().ToString(),
                                holidayCalendarId,
                                daysOffId);
                    
                    // A 0 flag adds the note that the employee was imported disabled because the
                    // seat quota was exceeded.
                    WriteLog(userName, remainingLicense);
                    // Logged when the created employee is still enabled although the row asked for
                    // it to be disabled.
                    if (employee.Enabled == true && enabled == false)
                    {
                        string enabledstatusMsg = "\"" + userName + "\" is a supervisor for the employee(s), cannot be disabled. ";
                        importLog.AppendLog(userName, enabledstatusMsg);
                    }

                    // Appends any message that CreateUserWithPermissions returned through its ref
                    // argument.
                    importLog.AppendLog(userName, exception);
                    DataInsertionHelper.CreateGroupData(userData, employee.Identity.ToString(), user, importLog);
                    DataInsertionHelper.CreateUserPreferences(employee.Identity.ToString());
                    if (isDataImport == true && isDataImportInsert == true)
                        emailSendHelper.AddDetails(userData);
                }
                catch (Exception ex)
                {
                    WriteLog(userName, ex.Message, remainingLicense);
                    // On any failure in the creation steps the user created above is deleted and
                    // the record is reported as failed.
                    BaseRepository.Delete(user);
                    return false;
                }
                #endregion " Create -User & Employee "

                #region" Create Timeoff Data, Assign Permissions "
                DataInsertionHelper.CreateTimeOffData(userData, employee, importLog);
                //Assigning Permissions
                if (isDataImport == false)
                {
                    // Permission groups are only assigned for data-table imports.
                    DataInsertionHelper.CreateEmployeeGroupAssociation(employee.Identity.ToString(), userData["PermissionType"].ToString());
                }
                #endregion" Create Timeoff Data, Assign Permissions "

                #region " Assigning Email Notifications "

                if (isDataImportInsert == true)
                    DataInsertionHelper.CreateEmployeeEmailNotifications(employee.Identity.ToString(), userData["PermissionType"].ToString(), userData["E-mail"].ToString().Length < 1);

                #endregion " Assigning Email Notifications "
            }
            catch 
            {
                // Failures after the creation block return false without logging, and the caller
                // then marks the row Skipped.
                isSuccess = false;
            }
            return isSuccess;
        }
        private void SetIsInsertFlag(string userName)
        {
            User user = UserRepository.FindByUserName(userName);
            if (user == null)
            {
                isDataImportInsert = true;
                return;
            }
            isDataImportInsert = false;
            return;
        }
        #endregion " Insert logic "

        #region " logger & email"

        internal void WriteLogToFile(string fileName)
        {

            importLog.WriteLogToFile(fileName);
        }

        internal void AddSummary(int importedCount, int totalRecordCount)
        {
            string summary;
            if (importedCount > 0)
            {
                summary = "Successfully imported " + importedCount + "/" + totalRecordCount + " employees. ";

                if (invalidCSVCreator.GetRecordCount > 0)
                { 
                    // The invalid-row file name is reported only when at least one employee was
                    // imported and at least one row was rejected.
                    importLog.InvalidCSVFileName = invalidCSVCreator.FileName;
                }
            }
            else
            {
                summary = "No employees imported. ";
            }
            importLog.Summary = summary;
        }
        private void WriteLog(string userName)
        {
            WriteLog(userName, string.Empty);
        }
        private void WriteLog(string userName, string exception)
        {
            WriteLog(userName, exception, 0);
        }
        private void WriteLog(string userName, int remainingLicense)
        {
            WriteLog(userName, string.Empty, remainingLicense);
        }
        private void WriteLog(string userName, string exception,int remainingLicense)
        {
            string message = "Import {0}: \"{1}\" {2}. ";
            StringBuilder logMessage = new StringBuilder();

            if (exception.Length > 0)
            {
                logMessage.Append(string.Format(message, "Failure", userName, 
                        (isDataImportInsert == true ? "insertion failed" : "update failed")));
                logMessage.Append(exception);
            }
            else
            {
                logMessage.Append(string.Format(message, "Success", userName,  
                        (isDataImportInsert == true ? "inserted successfully" : "updated successfully")));
                if (remainingLicense == 0)
                {
                    logMessage.Append("Imported the employee with \"Disabled\" status as licensed seats quota exceeded. ");
                }
            }
            // Avoids overwriting an existing entry by suffixing the key with the log count plus
            // one, e.g. "emp" with 4 entries becomes "emp5".
            if (importLog.IsLogExists(userName))
            {
                userName += (importLog.LogCount + 1).ToString();
            }
            importLog.AddLog(userName, logMessage.ToString());

        }
        private bool IsDuplicate(string userName)
        {
            // The escaped name is also the one used as the log key and in the message below.
            userName = userName.Replace("'","''");
            DataRow[] foundUser = userTable.Select("UserName = '" + userName + "'");
            if (foundUser.Length > 1)
            {
                WriteLog(userName, "Duplicate User Name \"" + userName + "\" found in the CSV file. ");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the globalization helper instance.
        /// </summary>
        private static GlobalizationHelper GlobalizationObject
        {
            // Each access creates a new GlobalizationHelper.
            get { return new GlobalizationHelper(); }
        }
        #endregion " logger & email"

    }
}
