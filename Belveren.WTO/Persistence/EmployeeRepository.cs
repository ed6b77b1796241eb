using System;
using System.Collections;
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.Platform.Persistence;
using Gentle.Framework;
using StatementType = Gentle.Framework.StatementType;
using System.Text;
using Belveren.WTO.Util;
using System.Data;
using Belveren.WTO.Model;
using System.Web;
using Belveren.WTO.Globalization;


namespace Belveren.WTO.Persistence
{
	/// <summary> 
	///	Encapuslates DB access needed for <see cref="Employee" />  domain object.
    /// </summary>
	public class EmployeeRepository : BaseRepository
	{

        /// <summary>
        /// Finds the Employees by identity
        /// </summary>
        /// <param name="selectedUsers"> comma separated list of quoted employee ids, that is to be searched for</param>
        /// <returns>array of <see cref=" Employee"/>Instances with the given identities</returns>
        /// <hierarchy id="710E3683-4281-4C25-BC48-044C15223A84">ById</hierarchy>
        /// <cardinality id="1DE83C59-9DDD-4188-AAC0-53CCD4EFBBFC">* identities</cardinality>
        public static Employee[] FindByIds(string selectedUsers)
        {
            // When the literal SQL would be longer than 4000 characters, no id filter is sent to
            // the database. The whole table is read and filtered in memory instead.
            StringBuilder InStatement = new StringBuilder();
            StringBuilder sbBaseSearchStatement = new StringBuilder();
            int searchStringLength = 0;
            Employee[] employees1 = null;
            Employee[] employees2 = null;
            ArrayList arrayList = new ArrayList();

            IDbCommand command = null;
            IDbDataParameter param1 = null;

            command = ((IPersistenceEngine)Gentle.Framework.Broker.Provider).GetCommand();
            param1 = command.CreateParameter();

            
            sbBaseSearchStatement.Append("SELECT distinct * FROM employee");

            InStatement.Append(" where ");
            InStatement.Append(" id in (");
            InStatement.Append(selectedUsers);
            InStatement.Append(")");

            // Length of the SQL text if the ids were inlined. The base text is 31 characters and
            // the filter adds 16 around the ids. Example: with 3953 characters of ids the total is
            // exactly 4000, which still takes the parameterised path.
            searchStringLength = InStatement.Length +
                    sbBaseSearchStatement.Length;

            // Below the limit, the filter goes to the database as one command parameter per id.
            // The caller's text is never concatenated into the SQL.
            if (searchStringLength <= 4000)
                    sbBaseSearchStatement.Append(BuildIdInClause(command, selectedUsers));

            SqlStatement statement =
                new SqlStatement (StatementType.Select, command, sbBaseSearchStatement.ToString());

            IList list2 = ObjectFactory.GetCollection(typeof(Employee), statement.Execute());
            ArrayList arrayList2 = new ArrayList(list2);

            employees2 = (Employee[])arrayList2.ToArray(typeof(Employee));


            // On the parameterised path the database has already filtered, so the rows are used as
            // they are. An empty result gives an empty array here.
            if (searchStringLength <= 4000)
                employees1 = employees2;
            else
            {
                // On the in-memory path with no rows at all, employees1 stays null, so the caller
                // gets null rather than an empty array.
                if (employees2.Length > 0)
                {
                    char[] delimiter = ",".ToCharArray();

                    // Quotes are stripped so that tokens like 'abc' match Identity.ToString().
                    // Tokens are matched exactly as split, with no trimming.
                    string[] employees = selectedUsers.Replace("'", "").Split(delimiter);

                    
                    foreach (Employee employee in employees2)
                    {
                        int id = Array.IndexOf(employees, employee.Identity.ToString());
                        if (id >= 0) arrayList.Add(employee);
                    }
                    employees1 = (Employee[])arrayList.ToArray(typeof(Employee));

                }
            }

            // Sorting applies to both paths. A null or empty result is returned unsorted.
            if (employees1 != null && employees1.Length > 0)
                Array.Sort(employees1, new EmployeeSorter());

            return employees1;

        }

        /// <summary>
        /// Builds the id filter of <see cref="FindByIds"/> with one command parameter per id.
        /// </summary>
        private static string BuildIdInClause(IDbCommand command, string selectedUsers)
        {
            // Quotes are stripped and each token is trimmed, so "'a', 'b'" becomes the values "a"
            // and "b".
            string[] ids = selectedUsers.Replace("'", "").Split(',');
            StringBuilder inClause = new StringBuilder(" where  id in (");
            // Parameter names follow the token position: @id0, @id1, and so on. Example:
            // "'a','b','c'" gives " where  id in (@id0,@id1,@id2)".
            for (int index = 0; index < ids.Length; index++)
            {
                IDbDataParameter idParam = command.CreateParameter();
                idParam.ParameterName = "@id" + index;
                idParam.DbType = DbType.String;
                idParam.Value = ids[index].Trim();
                command.Parameters.Add(idParam);
                if (index > 0) inClause.Append(",");
                inClause.Append(idParam.ParameterName);
            }
            inClause.Append(")");
            return inClause.ToString();
        }


        /// <summary>
        /// Finds the Employee by identity
        /// </summary>
        /// <param name="id">the string type value of <see cref="DomainIdentity"/> of the object, that is to be searched for</param>
        /// <returns>The <see cref=" Employee"/> Instance with the given identity</returns>
        /// <hierarchy id="87C93CDF-F30B-464F-B53E-473801D4A894">ById</hierarchy>
        public static Employee FindById(string id)
        {
            return FindById(new DomainIdentity(id));
        }

        /// <summary>
        /// Finds the Employee by identity
        /// </summary>
        /// <param name="id"> The <see cref="DomainIdentity"/> of the object, that is to be searched for</param>
        /// <returns>The <see cref=" Employee"/> Instance with the given identity</returns>
        /// <hierarchy id="08CA5DD5-AEEB-4891-A686-8A29AEF2B30B">ById</hierarchy>
        public static Employee FindById(DomainIdentity id)
        {
            Employee employee = (Employee)BaseRepository.FindById(id, typeof(Employee));
            return employee;
        }

        /// <summary>
        /// Finds the given username Employee
        /// </summary>
        /// <param name="id">the string type value of <see cref="userid"/> of the object, that is to be searched for</param>
        /// <returns>The <see cref=" Employee"/> Instance with the given identity</returns>
        public static Employee FindByUserId(string id)
        {
            // Matches on SecurityUserId, the identity of the linked user, not on the login name.
            object searchCriteria = BaseRepository.Provider.CreateSearchCriteria(typeof(Employee), "SecurityUserId", id);
            Employee employee = (Employee)BaseRepository.Provider.RetrieveInstance(typeof(Employee), searchCriteria);
            return employee;
        }

        /// <summary>
        /// Looks up the employee through the login name of its security user. Returns the first
        /// row, or null when nothing matches.
        /// </summary>
        public static Employee FindByUserName(string userName)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("select * from employee ");
            // The subquery is compared with "=", so it must yield at most one security_user id for
            // the name.
            sb.Append("where security_user_id =( SElECT id ");
            sb.Append("FROM security_user  ");
            sb.Append("WHERE user_name = @userName )");

            IDbCommand command = ((IPersistenceEngine)Gentle.Framework.Broker.Provider).GetCommand();
            IDbDataParameter param1 = command.CreateParameter();
            // The name goes in as a parameter, never into the SQL text.
            param1.ParameterName = "@userName";
            param1.DbType = DbType.String;

            param1.Value = userName;

            command.Parameters.Add(param1);

            IList list = null;
            object employee;
            SqlStatement statement =
                new SqlStatement(StatementType.Select, command, sb.ToString());

            list = ObjectFactory.GetCollection(typeof(Employee), statement.Execute());
            // A null list and an empty list both give null.
            if ((list == null || list.Count <= 0)) employee = null; else
            {
                ArrayList arrayList = new ArrayList(list);
                employee = arrayList[0];
            }
            return (Employee)employee;
        }

        /// <summary>
        /// Finds the Employees by the Reporting Manager Id.
        /// </summary>
        /// <param name="reportingToId">The reporting managers UUID.</param>
        /// <returns>Array of Employees with the given Reports To identity. Or null if reportingToId does not exists</returns>
        /// <hierarchy id="BE39C4C5-5519-4EC4-B3F3-7F316119E738">By Manager identity</hierarchy>
        public static Employee[] FindByReportingTo(string reportingToId)
        {
            object searchCriteria = BaseRepository.Provider.CreateSearchCriteria(typeof(Employee), "ReportingTo", reportingToId);
            IList list = BaseRepository.Provider.RetrieveList(typeof(Employee), searchCriteria);
            ArrayList arrayList = new ArrayList(list);
            Employee[] employees = (Employee[])arrayList.ToArray(typeof(Employee));
            return employees;
        }

        /// <summary>
        /// Finds the Employee by employee Id.
        /// </summary>
        /// <param name="id">The employee string type value of the object, that is to be searched for</param>
        /// <returns>The <see cref=" Employee"/> Instance with the given identity</returns>
        public static Employee FindByEmployeeId(string id)
        {
            object searchCriteria = BaseRepository.Provider.CreateSearchCriteria(typeof(Employee), "EmployeeId", id);
            Employee employee = (Employee)BaseRepository.Provider.RetrieveInstance(typeof(Employee), searchCriteria);
            return employee;
        }

        /// <summary>
        /// Finds the Employees by employee type identity
        /// </summary>
        /// <param name="id"> Employee type Id of the employees</param>
        /// <returns>array of <see cref=" Employee"/>Instances with the given identities</returns>
        /// <hierarchy id="D1E93752-0336-4B35-98C5-E932408FC46E">ById</hierarchy>
        /// <cardinality id="141B3F46-1090-4E20-B91B-44502E9B2B17">* identities</cardinality>
        public static Employee[] FindByEmployeeTypeID(string id)
        {
            object searchCriteria = BaseRepository.Provider.CreateSearchCriteria(typeof(Employee), "EmployeeTypeId", id);
            IList list = BaseRepository.Provider.RetrieveList(typeof(Employee), searchCriteria);
            ArrayList arrayList = new ArrayList(list);
            Employee[] employees = (Employee[])arrayList.ToArray(typeof(Employee));
            return employees;
        }

        /// <summary>
        /// Finds the Employees by timesheet workflow identity
        /// </summary>
        /// <param name="timesheetWorkflowId"> id of the workflow used to Approve Timesheets of the employee</param>
        /// <returns>new <see cref=" Employee"/>Instances with the given identities</returns>
        /// <hierarchy id="31BF3331-2A4D-4cd8-8803-7EE3C4292604">ById</hierarchy>
        /// <cardinality id="21BA863D-3AE4-4832-BF4A-93C9F7F5B51A">* identities</cardinality>
        public static Employee[] FindByTimesheetWorkflowId(string timesheetWorkflowId)
        {
            object searchCriteria = BaseRepository.Provider.CreateSearchCriteria(typeof(Employee), "ApprovalPathId", timesheetWorkflowId);
            IList list = BaseRepository.Provider.RetrieveList(typeof(Employee), searchCriteria);
            ArrayList arrayList = new ArrayList(list);
            Employee[] employees = (Employee[])arrayList.ToArray(typeof(Employee));
            return employees;
        }

        /// <summary>
        /// Finds the Employee by enabled flag
        /// </summary>
        /// <param name="enabled">the enabled flag of the object, whose Employee's are to be searched for</param>
        /// <returns>The array of <see cref=" Employee"/> Instances with the given enabled flag</returns>
        /// <hierarchy id="C867FA7E-045C-4383-9054-86135791C44F">ByEnabled</hierarchy>
        public static Employee[] FindByEnabled(bool enabled)
        {
            object searchCriteria = BaseRepository.Provider.CreateSearchCriteria(typeof(Employee), "Enabled", enabled);
            IList list = BaseRepository.Provider.RetrieveList(typeof(Employee), searchCriteria);
            ArrayList arrayList = new ArrayList(list);

            return (Employee[])arrayList.ToArray(typeof(Employee));
        }

        /// <summary>
        /// Finds all Employee objects in the database.
        /// </summary>
        /// <returns>Array of the named Employee</returns>
        /// <hierarchy id="EAC50D3C-5FA2-4e12-9890-95BDD44C040D">Find All Employees</hierarchy>
        public static Employee[] FindAll()
        {
            // Loads every employee with no filter on Enabled, so disabled employees are included.
            IList list = BaseRepository.Provider.RetrieveList(typeof(Employee));
            ArrayList arrayList = new ArrayList(list);

            /// <revision number="1.1" version="8.2.0" >
            /// Bug fix : 10045 : To Hide root user. 
            /// </revision>
            foreach (Employee employee in arrayList)
            {
                // Only the first employee whose user name is exactly "root" (case-sensitive) is
                // removed.
                if (employee.User.UserName.Equals("root"))
                {
                    arrayList.Remove(employee);
                    // Leaving the loop right after Remove means the enumerator is never advanced
                    // over the changed list.
                    break;
                }
            }

            return (Employee[])arrayList.ToArray(typeof(Employee));
        }

        /// <summary>
        /// Deletes a given Employee from the database, if found.
        /// </summary>
        /// <param name="employeeId">id of the object to be deleted<see cref="DomainIdentity"/></param>
        public static void Delete(string employeeId)
        {
            // Deleting an id that is not found does nothing.
            Employee employee = FindById(employeeId);
            if (employee != null) BaseRepository.Delete(employee);
        }

        /// <summary>
        /// Return all reporting employees inlcluding the inactive employees for the provided employee ID
        /// </summary>
        /// <param name="currentEmployeeId">Employee ID</param>
        public static Employee[] GetAllReportingEmployees(string currentEmployeeId)
        {
            // Built on FindAll, so inactive employees are included and the "root" user is not. All
            // employees are loaded and filtered in memory.
            Employee[] employees = FindAll();

            ArrayList list = new ArrayList();

            foreach (Employee employeeEle in employees)
            {
                // ReportingTo is compared by exact string equality with the given id.
                if (employeeEle.ReportingTo.Equals(currentEmployeeId))
                {
                    list.Add(employeeEle);
                }
            }

            return (Employee[])list.ToArray(typeof(Employee));
        }

        public static Employee[] FindByHolidayCalendarId(string id)
        {
            object searchCriteria = BaseRepository.Provider.CreateSearchCriteria(typeof(Employee), "HolidayCalendarId", id);
            IList list = BaseRepository.Provider.RetrieveList(typeof(Employee), searchCriteria);
            ArrayList arrayList = new ArrayList(list);
            Employee[] employees = (Employee[])arrayList.ToArray(typeof(Employee));
            return employees;            
        }
        /// <summary>
        /// Deletes all <c>Employees</c> in the database.
        /// </summary>
        /// <remarks>
        /// Use with caution.
        /// </remarks>
        public static void DeleteAll()
        {
            BaseRepository.DeleteAll(typeof(Employee));
        }



        /// <summary>
        /// Saves User and Employee data in one transaction
        /// </summary>
        /// <param name="employee">Employee</param>
        /// <param name="user">User</param>
        /// <param name="employeeGroupAssociationList">Employee GroupAssociationList</param>
        /// <param name="guiValidationMessages">Validation messages returned from UI</param>
        public static ValidationResult SaveUserAndEmployee(Employee employee, User user,
                            EmployeeGroupAssociation[] employeeGroupAssociationList,
                             EmployeeEmailNotification[] employeeEmailNotificationList,
                             EmployeeTimeOffType[] employeeTimeOffTypeList,
                             bool reportingToChanged, ArrayList permissionSelected, string guiValidationMessages,
                             bool holidayCalendarChanged, bool isHavingValidAddLicense, string licenseErrorMessage)
        {
            // Pending time-off routing is collected before the transaction opens. It is only
            // changed after the employee has been saved with the new ReportingTo.
            ArrayList arrLifeCycleRecordsToBeEdited = new ArrayList();
            Hashtable htTimeOffRequests = new Hashtable();
            TimeoffRequest[] allSubmittedTimeOffRequests = null;


            if (reportingToChanged)
                allSubmittedTimeOffRequests = TimeoffRequestRepository.FindAllSubmittedTimeoffOfEmployee(employee.Identity.ToString());

            if (reportingToChanged)
            {
                foreach (TimeoffRequest timeOff in allSubmittedTimeOffRequests)
                {
                    TimeoffRequestLifecycle lifeCycle = TimeoffRequestLifecycleRepository.FindByRequestIdAndLastRecord(timeOff.Identity.ToString(), (int)TimeoffRequestLifecycle.RecordType.CURRENT_RECORD);
                    if (lifeCycle != null)
                    {
                        arrLifeCycleRecordsToBeEdited.Add(lifeCycle);
                        // Keyed by TimeoffRequestId so that each lifecycle record can find its
                        // request later. Hashtable.Add throws if two current records share a
                        // request id.
                        htTimeOffRequests.Add(lifeCycle.TimeoffRequestId, timeOff);
                    }

                }
            }

            string newEmployeeId = string.Empty;
            Transaction tran = new Transaction();
            try
            {
                // Validation is collected into vrAll before anything is written. The early return
                // at 392 leaves the database untouched.
                ValidationResult vrAll = user.Validate();               //valdiation only for validate

                ValidationResult vr2 = user.Authentication.Validate();
                if (!vr2.IsValid)
                {
                    vrAll.AddMessages(vr2);
                }
                // Messages that came from the UI are merged in, so they block the save like model
                // errors do.
                ReturnValidationResult(guiValidationMessages, vrAll, 0);

                // E-mail notifications need an address on the user.
                if (employeeEmailNotificationList.Length > 0 && user.Email.Length <= 0)
                {
                    vrAll.AddMessage(GetGlobalizationHelper().GetValidationString("EmailNotification"), (int)ValidationResult.ErrorCode.INVALID_ATTRIBUTE_VALUE);
                }

                if (vrAll.IsNotValid) return vrAll;

                bool bNewEmployee = false;
                //Check if new employee
                if (employee.SecurityUserId == null || employee.SecurityUserId.Equals(string.Empty)) bNewEmployee = true;

                // The authentication and the user are saved first. The employee's SecurityUserId
                // is then taken from the saved user.
                BaseRepository.Save(user.Authentication);
                BaseRepository.Save(user);

                employee.SecurityUserId = user.Identity.ToString();
                ValidationResult vr3 = employee.Validate();
                if (!vr3.IsValid)  vrAll.AddMessages(vr3);

                //Check if atleast 1 permission is selected
                ValidationResult vr4 = user.PermissionTypeValidation(permissionSelected);
                if (vr4.IsNotValid) vrAll.AddMessages(vr4);

                // Returns before Commit. The user rows already saved inside this transaction are
                // not committed.
                if (vrAll.Messages.Length > 0) return vrAll;


                // Permissions are replaced, not merged: every existing association is deleted,
                // then one is created per selected id.
                DomainCollection userPermCollection = user.UserPermissionTypeAssociations;
                foreach (UserPermissionTypeAssociation userPerm in userPermCollection)
                {
                    BaseRepository.Delete(userPerm);
                }//END foreach                
                
                foreach (string str in permissionSelected)
                {
                    UserPermissionTypeAssociation userPermType = new UserPermissionTypeAssociation();

                    userPermType.UserId = user.Identity.ToString();
                    userPermType.PermissionTypeId = str;

                    vr4 = userPermType.Validate();
                    if (vr4.IsValid)
                        BaseRepository.Save(userPermType);
                    else
                        return vr4;
                }
                
                BaseRepository.Save(employee);

                newEmployeeId = employee.Identity.ToString();

                if (vrAll.Messages.Length > 0) return vrAll;

                //only for new employee
                if (bNewEmployee) UpdateUserPreferences(newEmployeeId);

                //repository calls to save email.
                if (employeeGroupAssociationList != null)
                {
                    EmployeeGroupAssociationRepository.DeleteByEmployeeId(newEmployeeId);
                    SaveGroupAssociation(employeeGroupAssociationList, newEmployeeId);
                }

                if (employeeEmailNotificationList != null)
                {
                    EmployeeEmailNotificationRepository.DeleteByEmployeeId(newEmployeeId);
                    SaveEmployeeEmailNotification(employeeEmailNotificationList, newEmployeeId);
                }

                // Time-off rows are validated as a whole before any of them are saved.
                if (employeeTimeOffTypeList != null)
                {
                    ValidationResult vrEmployeeTimeOff = ValidateEmployeeTimeOffs(employeeTimeOffTypeList, employee);
                    if (!vrEmployeeTimeOff.IsValid)
                    {
                        vrAll.AddMessages(vrEmployeeTimeOff);
                        if (vrAll.Messages.Length > 0) return vrAll;
                    }

                    vrEmployeeTimeOff = SaveEmployeeTimeOffType(employeeTimeOffTypeList, employee, bNewEmployee);
                    if (!vrEmployeeTimeOff.IsValid)
                    {
                        vrAll.AddMessages(vrEmployeeTimeOff);
                        if (vrAll.Messages.Length > 0) return vrAll;
                    }
                }

                if (reportingToChanged)
                {
                    foreach (TimeoffRequestLifecycle lifeCycle in arrLifeCycleRecordsToBeEdited)
                    {
                        // Only records that are neither approved nor rejected are moved to the new
                        // manager.
                        if (!lifeCycle.Status.Equals((int)TimeoffRequestLifecycle.ApprovalStatus.APPROVED))
                        {
                            if (!lifeCycle.Status.Equals((int)TimeoffRequestLifecycle.ApprovalStatus.REJECTED))
                            {
                                lifeCycle.NextHandlerId = employee.ReportingTo;
                                BaseRepository.Save(lifeCycle);

                                // When the employee now reports to themself, the request is closed
                                // by approving it in the employee's own name. Its earlier records
                                // are marked old first.
                                if (employee.ReportingTo == newEmployeeId)
                                {
                                    TimeoffRequest trTimeOffRequest = (TimeoffRequest)htTimeOffRequests[lifeCycle.TimeoffRequestId];

                                    TimeoffRequestRepository.MarkAllRercordsToOld(trTimeOffRequest);

                                    TimeoffRequestRepository.ApproveTimeoffRequestExplicitly(trTimeOffRequest, "Approved", newEmployeeId);
                                }
                            }
                        }
                    }
                }

                // Without a valid licence everything above is rolled back, including the user and
                // employee, and only the licence message is returned.
                if (isHavingValidAddLicense) tran.Commit();
                else
                {
                    tran.Rollback();
                    vrAll.AddMessage(licenseErrorMessage, (int)ValidationResult.ErrorCode.CANNOT_UPDATE_CHILD_DATA);
                    return vrAll;
                }

                // An empty ValidationResult signals success.
                return new ValidationResult();
            }
            finally
            {
                if (tran != null) tran.Dispose();
            }
        }

        /// <summary>
        /// Validates the employee Time Offs
        /// </summary>
        /// <param name="employeeTimeOffTypeList">The whole list of employee time offs</param>
        /// <returns>Validations the for the given employee time off list</returns>
        private static ValidationResult ValidateEmployeeTimeOffs(EmployeeTimeOffType[] employeeTimeOffTypeList, Employee employee)
        {
            //validation starts with an empty object 
            ValidationResult vrAll = new ValidationResult();
            // Stops at the first time-off whose start date is before the joining date. Later
            // entries are not checked.
            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
            foreach (EmployeeTimeOffType employeeTimeOff in employeeTimeOffTypeList)
            {
                // Rows whose allowed days are blank carry no start date to check.
                if (employeeTimeOff.IsAllowedDaysBlank == (int)EmployeeTimeOffType.TimeOffConstants.NOT_BLANK) //Start condition
                {
                    // Comparing dates only, so a time of day on either value does not matter.
                    if (employeeTimeOff.AllowedAsOf.Date < employee.JoiningDate.Date)
                    {
                        // Uses the exception type name in the message when it can be found, and a
                        // generic message otherwise.
                        ExceptionType exceptionType = ExceptionTypeRepository.FindById(employeeTimeOff.ExceptionTypeId);
                        if (exceptionType != null) return new ValidationResult(string.Format(globalizationHelper.GetValidationString("InvalidEffectiveDate1"), exceptionType.Name), (int)ValidationResult.ErrorCode.INVALID_ATTRIBUTE_VALUE);
                        return new ValidationResult(globalizationHelper.GetValidationString("InvalidEffectiveDate2"), (int)ValidationResult.ErrorCode.INVALID_ATTRIBUTE_VALUE);
                    }
                }//End condition
            }
            return vrAll;
        }

        /// <summary>
        /// Saves the employee group association
        /// </summary>
        /// <param name="employeeGroupAssociationList">List of group associated for the newly created user.</param>
        /// <param name="employeeId">EmployeeId of the newly created user.</param>
        private static void SaveGroupAssociation(EmployeeGroupAssociation[] employeeGroupAssociationList, string employeeId)
        {
            //Set Employee Id and Save
            foreach (EmployeeGroupAssociation employeeGroupAssociation in employeeGroupAssociationList)
            {
                // Overwrites EmployeeId on the caller's objects before saving them.
                employeeGroupAssociation.EmployeeId = employeeId;
                BaseRepository.Save(employeeGroupAssociation);
            }
        }

        /// <summary>
        /// Saves the employee email notification
        /// </summary>
        /// <param name="employeeEmailNotificationList">List of email notification selected for the newly created user.</param>
        /// <param name="employeeId">EmployeeId of the newly created user.</param>
        private static void SaveEmployeeEmailNotification(EmployeeEmailNotification[] employeeEmailNotificationList, string employeeId)
        {
            //Set Employee Id and Save
            foreach (EmployeeEmailNotification employeeEmailNotification in employeeEmailNotificationList)
            {
                employeeEmailNotification.EmployeeId = employeeId;
                BaseRepository.Save(employeeEmailNotification);
            }
        }

        /// <summary>
        /// Saves the employee TimeOff List
        /// </summary>
        /// <param name="employeeTimeOffTypeList">List of new employee TimeOff List</param>
        /// <param name="employee">Employee</param>
        private static ValidationResult SaveEmployeeTimeOffType(EmployeeTimeOffType[] employeeTimeOffTypeList, Employee employee, bool IsNewEmployee)
        {
            ValidationResult vrAll = new ValidationResult();
            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();

            //if this is the new employee then dont delete the employee time off type
            if (!IsNewEmployee) EmployeeTimeOffTypeRepository.DeleteByEmployeeId(employee.Identity.ToString());

            foreach (EmployeeTimeOffType employeeTimeOffType in employeeTimeOffTypeList)
            {
                //Set Employee Id and Save
                employeeTimeOffType.EmployeeId = employee.Identity.ToString();
                // Returns on the first invalid row. Rows before it have already been saved.
                ValidationResult vr = employeeTimeOffType.Validate();
                if (!vr.IsValid)
                {
                    return vr;
                }
                BaseRepository.Save(employeeTimeOffType);
            }
            return vrAll;
        }

        private static void UpdateUserPreferences(string employeeId)
        {
            UserPreferences userPref = Belveren.WTO.Persistence.UserPreferencesRepository.FindByEmployeeId(employeeId);
            // Preferences are created only if none exist or the stored date format is empty.
            if (userPref == null || userPref.ETTDateFormat.Equals(string.Empty))
            {
                // Built-in defaults of "MM/dd/yyyy" and 10 records per page are set first. Each
                // one is replaced only by a non-empty, non-zero system value.
                userPref = UserPreferencesRepository.LoadInstance(new DomainIdentity());
                userPref.ETTDateFormat = "MM/dd/yyyy";
                userPref.RecordsPerPage = 10;

                //Get from System Preferences
                SystemPreferences sysPref = SystemPreferencesRepository.GetCurrentPreferences();
                if (sysPref != null)
                {
                    if (!sysPref.ETTDateFormat.Equals(string.Empty)) userPref.ETTDateFormat = sysPref.ETTDateFormat;
                    if (sysPref.RecordsPerPage != 0) userPref.RecordsPerPage = sysPref.RecordsPerPage;

                }
                else
                {
                    userPref.ETTDateFormat = "MM/dd/yyyy";
                    userPref.RecordsPerPage = 10;
                    userPref.EmployeeId = employeeId;
                }
                userPref.EmployeeId = employeeId;

                BaseRepository.Save(userPref);
            }
        }

        private static GlobalizationHelper GetGlobalizationHelper()
        {
            // Outside a web request there is no HttpContext, so the default language is used.
            if (HttpContext.Current == null) return new GlobalizationHelper();
            return new GlobalizationHelper(HttpContext.Current.Request.UserLanguages);
        }

        /// <summary>
        /// Deletes the given user.
        /// </summary>
        /// <param name="userId"></param>
        /// <hierarchy id="C1502C32-7B75-48eb-94B7-7859B0A8A686">WFObjectHandler.RemoveUser</hierarchy>
        public static void Remove(string userId)
        {
            // The authentication is found through the user's name. The userId must therefore refer
            // to an existing user.
            User user = UserRepository.FindById(userId);
            Employee employee = FindByUserId(userId);
            Authentication auth = AuthenticationRepository.FindByUserName(user.UserName);
            UserPreferences userPref = employee != null ? UserPreferencesRepository.FindByEmployeeId(employee.Identity.ToString()) : null;

            Transaction tran = new Transaction();

            // Employee children are deleted before the employee and the user is deleted last.
            // Everything happens in one transaction, and nothing is committed if a step throws.
            using (tran)
            {
                //Delete Employee Entities
                if (employee != null)
                {
                    // Preferences, associations, notifications and time-off rows all reference the
                    // employee, so they go before it.
                    BaseRepository.Delete(userPref);
                    EmployeeGroupAssociationRepository.DeleteByEmployeeId(employee.Identity.ToString());
                    EmployeeEmailNotificationRepository.DeleteByEmployeeId(employee.Identity.ToString());
                    EmployeeTimeOffTypeRepository.DeleteByEmployeeId(employee.Identity.ToString());
                    Delete(employee.Identity.ToString());
                }

                //Delete User Entities
                BaseRepository.Delete(auth);
                UserRepository.Delete(user.Identity.ToString());

                tran.Commit();
            }
        }

        /// <summary>
        /// Deletes the given user if the given user does not have any employee Id association like group association , workflow level.
        /// </summary>
        /// <param name="userId"></param>
        /// <hierarchy id="C1502C32-7B75-48eb-94B7-7859B0A8A686">WFObjectHandler.RemoveUser</hierarchy>
        public static ValidationResult RemoveUser(string userId)
        {
            Employee employee = FindByUserId(userId);
            //Check Employee Entities
            ValidationResult vrAll = employee.CanDelete(employee.Identity.ToString());
            if (vrAll.IsValid) Remove(userId);
            return vrAll;
        }

        //This Method is created only for Internationalization purpose and should not be used anywhere else. This method will be updated as per the implementation requirements.
        /// <summary>
        /// This Method is created only for Internationalization purpose and should not be used anywhere else. This method will be updated as per the implementation requirements.
        /// </summary>
        /// <param name="guiValidationMessages"> This is the validation message from GUI</param>
        /// <param name="vrAll"> This is the validation messages from Biz Layer</param>
        private static void ReturnValidationResult(string guiValidationMessages, ValidationResult vrAll, int stringIndex)
        {
            // An empty string adds nothing. A null string cannot be passed here.
            if (!guiValidationMessages.Equals(string.Empty))
            {
                //Currently this Validation message is send only for model validation. That is why INVALID_ATTRIBUTE_VALUE is used. 
                ValidationResult guivr = new ValidationResult(guiValidationMessages, (int)ValidationResult.ErrorCode.INVALID_ATTRIBUTE_VALUE);
                vrAll.AddMessages(guivr);
            }
        }

    }//END class EmployeeRepository
}//END namespace Belveren.WTO.Persistence
