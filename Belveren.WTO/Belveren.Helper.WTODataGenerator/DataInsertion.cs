/*
 * Seeds the database with default data and, optionally, sample data for a time-off tracking
 * application. It first wipes the tables, then writes the install timestamp, email templates and
 * tags, group sets and groups, permission types, holiday calendars, system preferences, time-off
 * (exception) types and employee types. It then imports users from an embedded XML table through
 * DataImport and links permission types to groups. A full run also adds per-employee balances and
 * random sample time-off requests. Later steps look up rows that earlier steps saved, by name or
 * id, so the order in DevelopmentData must be kept. Static fields carry settings between calls,
 * and a separate migration entry point reuses the template and holiday builders in an
 * insert-missing mode.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Web;

using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Belveren.WTO.Security;
using Belveren.WTO.Util;

using log4net.Config;

using Belveren.WTO;

using Constants = Belveren.WTO.Util.Constants;
using Action = Belveren.WTO.Security.Action;

namespace Belveren.Helper.WTODataGenerator
{
    /// <summary>
    /// Used to generate development data from the data given in sample XML file and create all default data.
    /// </summary>
    public class DataInsertion
    {
        /// <summary>
        /// The Log4Net reference.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger( typeof( DataInsertion ) );

        const string sourceDir = @"..\..\..\..\resources\Database\";
        const string destDir = @"..\..\..\..\Production\Belveren.Resourcing.UI\";
        const string testConfig = @"Gentle.test.config";
        const string workingConfig = @"Gentle.working.config";
        const string destConfig = "Gentle.config";
        const string holidaycalendar = "Holidays for United States";

        /// <summary>
        /// The default employee group association ids.
        /// </summary>
        private static ArrayList defaultEmployeeGroupAssociationIds = new ArrayList();

        /// <summary>
        /// Default Association
        /// </summary>
        private static bool defaultAssociation = false;

        /// <summary>
        /// Stored as-is in SystemPreferences.WeekDaysOffNumber by CreateSystemPreferences. The
        /// sample-request date logic in IsAWeekOffDay does not read it and uses its own
        /// Saturday/Sunday table.
        /// </summary>
        private static string defaultDaysOff = "0|6|";
        /// <summary>
        /// Default root password. GetSampleDataTable rewrites the root row only when this differs
        /// from the literal "password". The three-argument DevelopmentData overload replaces it for
        /// the rest of the process.
        /// </summary>
        private static string rootUsersPassword = "password";


        /// <summary>
        /// Name of the permission type that ChangePasswordToRoot extends during migration; it
        /// matches the role name created by CreateAllPermissionType.
        /// </summary>
        private static string ROOT_NAME = "root";

        /// <summary>
        /// Admin User name
        /// </summary>
        private static string adminUserName = "admin";

        /// <summary>
        /// Creates the root account in database if the flag is true
        /// </summary>
        private static bool isRootAccountRequired = true;

        #region HelperFunctions

        /// <summary>
        /// Clears all the data from the existing database.
        /// </summary>
        private static void ClearDatabaseData()
        {
            // Association, preference, lifecycle and request rows hold employee, group, group set
            // and permission type ids in this file. They are removed before the employees, groups,
            // group sets, users and permission types they point at, so put any new dependent
            // repository above the table it references.
            EmployeeEmailNotificationRepository.DeleteAll();

            UserPreferencesRepository.DeleteAll();
            EmployeeGroupAssociationRepository.DeleteAll();
            EmployeeTimeOffTypeRepository.DeleteAll();

            PermissionTypeGroupAssociationRepository.DeleteAll();
            GroupRepository.DeleteAll();
            GroupSetRepository.DeleteAll();

            TimeoffRequestLifecycleRepository.DeleteAll();
            TimeoffRequestRepository.DeleteAll();
            EmployeeRepository.DeleteAll();
            EmployeeTypeRepository.DeleteAll();
            ExceptionTypeRepository.DeleteAll();
            SystemPreferencesRepository.DeleteAll();
            UserRepository.DeleteAll();
            AuthenticationRepository.DeleteAll();
            PermissionTypeRepository.DeleteAll();

            // Templates, tags and holiday calendars are not linked to the user data above, so they
            // are cleared last; DevelopmentData recreates all of them.
            EmailTemplateRepository.DeleteAll();
            TemplateTagRepository.DeleteAll();
            HolidayCalendarRepository.DeleteAll();
        }

        /// <summary>
        /// Deletes the log folder created while insertion of data.
        /// </summary>
        private static void DeleteLogFolder()
        {
            // Shutdown closes the log4net appenders that hold the file open, which lets
            // File.Delete succeed. After it, no appender writes for the rest of the run unless
            // log4net is configured again.
            if ( File.Exists( "log\\WTOLog.txt" ) )
            {
                log4net.LogManager.Shutdown();
                File.Delete( "log\\WTOLog.txt" );
            }

            // Directory.Delete without the recursive flag throws IOException when the folder still
            // holds other files, so this succeeds only if WTOLog.txt was the last file in it.
            if ( Directory.Exists( "log" ) )
            {
                Directory.Delete( "log" );
            }
        }

        #endregion HelperFunctions

        #region GenerateData
        /// <summary>
        /// Creates and Inserts all sample data in to the database.
        /// </summary>
        public static void DevelopmentData()
        {
            // Full run with sample employees, sample requests and all groups, using whatever root
            // password and admin name the static fields hold at the time of the call.
            DevelopmentData( true );
        }

        /// <summary>
        /// Creates and Inserts all sample data in to the database.
        /// </summary>
        ///<param name="insertAll">If true creates both sample and development data, else creates only development data.</param>
        ///<param name="rootUserPassword">Changes the root user password to the supplied password.</param>
        public static void DevelopmentData( bool insertAll, string rootUserPassword )
        {
            // The value stays in the static field after this call, so later DevelopmentData calls
            // in the same process use it too.
            rootUsersPassword = rootUserPassword;
            DevelopmentData( insertAll );
        }

        /// <summary>
        /// Creates and Inserts development data in to the database with custom username.
        /// </summary>
        ///<param name="adminUser">The user with admin privileges.</param>
        public static void DevelopmentData( string adminUser )
        {
            // Imports only the admin and root sample rows (insertAll false). ChangeAdminUserName
            // writes this name into the admin row's UserName and Supervisor columns. Setting
            // isRootAccountRequired keeps the root row in the import filter.
            adminUserName = adminUser;
            isRootAccountRequired = true;
            DevelopmentData( false );
        }

        /// <summary>
        /// Creates and Inserts all sample data in to the database.
        /// </summary>
        ///<param name="insertAll">If true creates both sample and development data, else creates only development data.</param>
        public static void DevelopmentData( bool insertAll)
        {
            // Clear the exisiting database data
            ClearDatabaseData();

            // The installed-date record is stamped right after the wipe with local time, formatted
            // as month/day/year and 24-hour time, and saved directly.
            ApplicationInformation applicationInformation = ApplicationInformation.InstalledDate;
            applicationInformation.Value = DateTime.Now.ToString( "MM/dd/yyyy HH:mm:ss" );
            BaseRepository.Save( applicationInformation );

            //add all email templates
            CreateEmailTemplateData();

            //group data
            CreateGroupSet( insertAll );

            //add all permisson types
            CreateAllPermissionType();

            //holiday calendar
            CreateHolidayCalendar();

            //add all system preferences
            CreateSystemPreferences();

            //exceptions
            CreateExceptionTypes();

            // Create Employee Type
            CreateAllEmployeeType();

            //import Users
            DataTable sampleData = GetSampleDataTable( insertAll );
            // Runs only after the lookup data above is saved. The steps after it (balances, sample
            // requests and group-set links for admin and root) read the employees and users it
            // creates, so it cannot move later.
            DataImport import = new DataImport();
            import.ProcessDataTable( sampleData );

            // Gives every permission type one row per group. When insertAll is false, only the
            // empty Department set exists, so nothing is written.
            CreatePermissioTypeGroupAssociation();
            // Returns at once when insertAll is false; otherwise it saves one balance record per
            // enabled time-off type for every employee.
            CreateEmployeeTimeoffs( insertAll );

            // Generate Time off requests (TORs)
            if ( insertAll )
            {
                // Needs the imported employees and the Vacation, Sick and Personal Leave types.
                // Each employee gets an approved, a submitted and a saved request, and every
                // employee after the first also gets a rejected one.
                CreateSampleTors();
            }

            // Reset the file handles that were used for logging
            DeleteLogFolder();

            //Assign All Groups and Group Sets to admin, root and Employee groups
            UpdateGroupPermissionAssociations();
        }

        /// <summary>
        /// Returns the sample data.
        /// </summary>
        /// <param name="insertAll">if true, return all employees from sample data, otherwise returns only the admin user.</param>
        /// <returns>The DataTable containing sample data.</returns>
        private static DataTable GetSampleDataTable( bool insertAll )
        {
            // The embedded sample-users XML is read from a string constant, so no file on disk is
            // involved.
            TextReader txtReader = new StringReader( DataGeneratorConstants.SampleUsers );
            string strSelect = string.Empty;
            // The filter works on FirstName, while the later rewrites match UserName. With
            // insertAll true it keeps every row except root (root not required) or except Admin
            // (root required). With insertAll false it keeps only Admin, plus root when required.
            if ( insertAll )
            {
                strSelect = ( !isRootAccountRequired ) ? "FirstName <> 'root'" : "FirstName <> 'Admin'";
            }
            else
            {
                strSelect = ( isRootAccountRequired ) ? "FirstName = 'Admin' or FirstName = 'root'" : "FirstName = 'Admin'";
            }

            DataTable dtbl = null;
            using ( DataSet ds = new DataSet() )
            {
                ds.ReadXml( txtReader );
                // Select returns rows that still belong to the source table, so they cannot be
                // added to another table directly.
                DataRow[] dRows = ds.Tables[0].Select( strSelect );
                // Clone copies only the schema. ImportRow then copies each selected row's values
                // and state into the new table, which stays usable after the DataSet is disposed.
                dtbl = ds.Tables[0].Clone();

                // Import the row in to the new table
                foreach ( DataRow dr in dRows )
                {
                    dtbl.ImportRow( dr );
                }
            }

            // Change the root users password if the password was supplied
            if ( !rootUsersPassword.Equals( "password" ) )
            {
                // Skipped while the password is still the literal default "password", so the root
                // password from the XML is kept in that case.
                ChangeRootUserPassword( dtbl );
            }

            // Runs even when adminUserName is still "admin"; the row is then rewritten with the
            // same name.
            ChangeAdminUserName( dtbl );
            return dtbl;
        }

        /// <summary>
        /// Changes the Root Password.
        /// </summary>
        /// <param name="rootPassword">The new Password.</param>
        public static void ChangeRootPassword( string rootPassword )
        {
            // Works on the saved database user, unlike ChangeRootUserPassword, which edits the
            // sample row before import. If no user named root exists, nothing changes.
            User user = UserRepository.FindByUserName( "root" );

            if ( user != null )
            {
                Authentication auth = user.Authentication;
                // Only the Authentication object is saved; the User itself is not saved again
                // here.
                auth.Password = rootPassword;
                BaseRepository.Save( auth );
            }
        }

        /// <summary>
        /// Changes the root users password to the specified password.
        /// </summary>
        /// <param name="sampleData">The sample data.</param>
        private static void ChangeRootUserPassword( DataTable sampleData )
        {
            // The comparison is exact and case-sensitive on UserName, and the loop stops at the
            // first match, so any second root row keeps its password.
            bool updated = false;
            foreach ( DataRow row in sampleData.Rows )
            {
                if ( row["UserName"].ToString().Equals( "root" ) )
                {
                    row.BeginEdit();
                    row["Password"] = rootUsersPassword;
                    row.EndEdit();
                    updated = true;
                    break;
                }
            }

            // AcceptChanges marks the edited row Unchanged, so the table carries no pending edit
            // state into the import.
            if ( updated )
                sampleData.AcceptChanges();
        }

        /// <summary>
        /// Changes the admin Users UserName.
        /// </summary>
        /// <param name="sampleData">The sample data.</param>
        private static void ChangeAdminUserName( DataTable sampleData )
        {
            bool updated = false;
            foreach ( DataRow row in sampleData.Rows )
            {
                // Matches only the lowercase name "admin" exactly; a row whose UserName is
                // "Admin", for example, is left untouched.
                if ( row["UserName"].ToString().Equals( "admin" ) )
                {
                    row.BeginEdit();
                    row["UserName"] = adminUserName;
                    // Supervisor gets the same new name, so the admin row names itself as its
                    // supervisor.
                    row["Supervisor"] = adminUserName;
                    row.EndEdit();
                    updated = true;
                    break;
                }
            }

            if ( updated )
                sampleData.AcceptChanges();
        }

        /// <summary>
        /// Creates all possible Employee Type.
        /// </summary>
        private static void CreateAllEmployeeType()
        {
            // Six fixed names. How a name that already exists is handled is decided by
            // DataInsertionHelper.CreateEmployeeType.
            DataInsertionHelper.CreateEmployeeType( "Consultant" );
            DataInsertionHelper.CreateEmployeeType( "Contractor" );
            DataInsertionHelper.CreateEmployeeType( "Full-time Hourly" );
            DataInsertionHelper.CreateEmployeeType( "Full-time Salaried" );
            DataInsertionHelper.CreateEmployeeType( "Part-time Hourly" );
            DataInsertionHelper.CreateEmployeeType( "Part-time Salaried" );
        }

        /// <summary>
        /// Determines if no Supervisor is given for the Employee
        /// </summary>
        /// <param name="approverId">The Supervisor Id.</param>
        /// <returns>
        /// 	<c>true</c> if [is null or empty string] [the specified approver id]; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsNullOrEmptyString( string approverId )
        {
            // Same result as string.IsNullOrEmpty: true for null and for a zero-length string,
            // false for whitespace such as a single space.
            return ( approverId == null || string.Empty == approverId );
        }

        /// <summary>
        /// Determines if RoleID is given for employee workFlow
        /// </summary>
        /// <param name="roleidWorkflow">The RoleId for  a Workflow.</param>
        /// <returns>
        ///     <c>true</c> if [is not null and not empty string] [the specified role id workflow].; otherwise, <c>false</c>.
        /// </returns>
        private static bool NoRoleIDGiven( string roleidWorkflow )
        {
            // Returns true when a value is present (non-null and non-empty) and false for null or
            // empty input.
            return roleidWorkflow != null && roleidWorkflow != string.Empty;
        }
        #endregion GenerateData

        #region Configuration Parameters

        /// <summary>
        /// Creates all the Permission Type.
        /// </summary>
        private static void CreateAllPermissionType()
        {
            // Five roles. CreatePermissionType returns an existing type of the same name instead
            // of making another, so repeating this call adds no duplicates.
            string[] roles = {
                                 "Time Off User",
                                 "Administrator",
                                 "Supervisor",
                                 "Manager",
                             // Adding the Root User
                             "root"
                             };

            //Create all permission types
            foreach ( string role in roles )
            {
                CreatePermissionType( role );
            }
        }

        /// <summary>
        /// Creates the permission type.
        /// </summary>
        /// <param name="role">The role.</param>
        /// <returns>The Permission Type created.</returns>
        private static PermissionType CreatePermissionType( string role )
        {
            // Indexed by the switch below: 0 for Administrator, 1 for Manager, 2 for Supervisor
            // and 3 for Time Off User. Root keeps an empty description.
            string[] roleDescriptions ={
    "Overall permissions to access/add/edit all administrative data, view calendar, historical information for all employees, generate reports and enter/approve/withdraw time off requests.",
    "Permission to view calendar information, enter/approve/withdraw time off requests and generate reports for all employees.",
    "Permissions to view calendar information, enter/approve/withdraw time off requests for all their direct or indirectly reporting employees and generate reports.",
    "Permissions to view calendar information, enter time off requests, view time off details and generate reports for personal data.",
    "Permission for the Root Users for the back door entry."
             };

            //find permission type If already exist
            PermissionType retPermissionType = PermissionTypeRepository.FindByName( role );
            // Reuse by name keeps repeated runs from duplicating types; the actions of an existing
            // type are not updated.
            if ( retPermissionType != null )
                return retPermissionType;

            //Create permission type
            ArrayList permissions = null;
            string description = string.Empty;

            // Only these five names are handled, and permissions must be non-null by the time
            // AddActions converts the list to an Action array.
            switch ( role )
            {
                case "Time Off User":
                    permissions = GetActionsForTimeoffUser();
                    description = roleDescriptions[3];
                    break;
                case "Administrator":
                    permissions = GetActionsForAdminuser();
                    description = roleDescriptions[0];
                    break;
                case "root":
                    permissions = GetActionsForRootuser();
                    break;
                case "Supervisor":
                    permissions = GetSpecificActionsForSupervisor();
                    description = roleDescriptions[2];
                    break;
                case "Manager":
                    permissions = GetSpecificActionsForManager();
                    description = roleDescriptions[1];
                    break;
            }

            PermissionType permissionType = new PermissionType( role, description, true );

            //Assign permissions to permissiontype
            permissionType.AddActions( (Action[])permissions.ToArray( typeof( Action ) ) );
            // Saved once, after all actions are attached.
            BaseRepository.Save( permissionType );
            return permissionType;
        }

        /// <summary>
        /// Gets the common actions.
        /// </summary>
        /// <returns></returns>
        private static ArrayList GetCommonActions()
        {
            // Nine navigation and view actions with no item, plus the EnterTORRequest item on
            // ViewCalendarForTimeOff and NavigateViewCalendar, give an eleven-entry list. Time Off
            // User, Supervisor and Manager all start from it.
            ArrayList actionList = new ArrayList();
            //common actions among actions
            foreach ( Constants.ActionId actionId in new Constants.ActionId[] {
                            Constants.ActionId.NavigateViewTimeOffRequests,
                            Constants.ActionId.ViewMyTimeOffRequests,
                            Constants.ActionId.NavigateEnterTimeOff,
                            Constants.ActionId.NavigateMyAccruals,
                           Constants.ActionId.NavigateViewMyTimeOffRequests,
                           Constants.ActionId.NavigatePersonalPreferences,
                            Constants.ActionId.ViewCalendarForTimeOff,
                            Constants.ActionId.NavigateReports,
                            Constants.ActionId.NavigateViewCalendar } )
            {
                actionList.Add( Action.GetAction( actionId, Constants.ActionItemId.NotSpecified ) );
            }

            //certain permission intances in same action
            Action enterTOAction = Action.GetAction( Constants.ActionId.ViewCalendarForTimeOff,
                                                       Constants.ActionItemId.EnterTORRequest );
            // One action id can pair with several item ids as separate Action entries, so each
            // calendar view carries both its plain entry and its enter-request entry.
            actionList.Add( enterTOAction );

            Action enterReqForTor = Action.GetAction( Constants.ActionId.NavigateViewCalendar,
                                                       Constants.ActionItemId.EnterTORRequest );
            actionList.Add( enterReqForTor );

            return actionList;
        }

        /// <summary>
        /// Gets the permissions for timeoff user.
        /// </summary>
        /// <returns></returns>
        private static ArrayList GetActionsForTimeoffUser()
        {
            // Time Off User gets exactly the eleven common entries.
            return GetCommonActions();
        }

        /// <summary>
        /// Gets the specific permissions for supervisor.
        /// </summary>
        /// <returns></returns>
        private static ArrayList GetSpecificActionsForSupervisor()
        {
            ArrayList ret = GetCommonActions();
            // Supervisor gets the common list plus change-password on the edit-employees screen
            // and view-or-edit for direct and indirect reports' requests: thirteen entries in all.
            ret.Add( Action.GetAction( Constants.ActionId.NavigateEditEmployees, Constants.ActionItemId.ChangePassword ) );
            ret.Add( Action.GetAction( Constants.ActionId.NavigateViewTimeOffRequests, Constants.ActionItemId.ViewOrEditDirectAndIndirect ) );
            return ret;
        }

        /// <summary>
        /// Gets the specific permissions for manager.
        /// </summary>
        /// <returns></returns>
        private static ArrayList GetSpecificActionsForManager()
        {
            ArrayList ret = GetCommonActions();
            // Reports and calendar with no item are already in the common list, so they appear
            // twice in the returned list; AddActions decides how repeats are stored.
            foreach ( Constants.ActionId actionId in new Constants.ActionId[] {
                            Constants.ActionId.NavigateReports,
                            Constants.ActionId.NavigateViewCalendar} )
            {
                ret.Add( Action.GetAction( actionId, Constants.ActionItemId.NotSpecified ) );
            }

            ret.Add( Action.GetAction( Constants.ActionId.NavigateViewTimeOffRequests, Constants.ActionItemId.ViewOrEditDirectAndIndirect ) );
            // Supervisor gets only the change-password item; Manager instead gets every action
            // registered under NavigateEditEmployees.
            ret.AddRange( Action.GetActionsById( Constants.ActionId.NavigateEditEmployees ) );
            return ret;
        }

        /// <summary>
        /// Gets the permissions for root user.
        /// </summary>
        /// <returns></returns>
        private static ArrayList GetActionsForRootuser()
        {
            // Root does not start from the common list. It gets two personal entries plus every
            // action registered under administration, time-off types, approvals, hierarchies,
            // employee editing and accruals.
            ArrayList actionList = new ArrayList();

            //common actions among actions
            actionList.Add( Action.GetAction( Constants.ActionId.NavigateViewMyTimeOffRequests, Constants.ActionItemId.NotSpecified ) );
            actionList.Add( Action.GetAction( Constants.ActionId.NavigatePersonalPreferences, Constants.ActionItemId.NotSpecified ) );
            actionList.AddRange( Action.GetActionsById( Constants.ActionId.NavigateAdministration ) );
            actionList.AddRange( Action.GetActionsById( Constants.ActionId.NavigateEditTimeOffTypes ) );
            actionList.AddRange( Action.GetActionsById( Constants.ActionId.ViewMyApprovals ) );
            actionList.AddRange( Action.GetActionsById( Constants.ActionId.NavigateHierarchies ) );
            actionList.AddRange( Action.GetActionsById( Constants.ActionId.NavigateEditEmployees ) );
            actionList.AddRange( Action.GetActionsById( Constants.ActionId.NavigateMyAccruals ) );
            return actionList;
        }

        /// <summary>
        /// Gets the permissions for admin user.
        /// </summary>
        /// <returns></returns>
        private static ArrayList GetActionsForAdminuser()
        {
            ArrayList actionList = new ArrayList();

            //add all permissions to admin user
            actionList.AddRange( Action.AllActions() );
            return actionList;
        }
        #endregion Configuration Parameters

        #region System Preference Details
        /// <summary>
        /// Creates the System Preferences for the application
        /// </summary>
        private static void CreateSystemPreferences()
        {
            // Fixed defaults for mail, paging and time-off settings. The mail server is localhost
            // on port 25, the standard SMTP port.
            SystemPreferences systemPrefs = new SystemPreferences();
            systemPrefs.DayOffType = Convert.ToInt32( Constants.DayOff.FullDay );
            systemPrefs.TimesheetTemplate = Convert.ToInt32( Constants.TimesheetTemplate.Standard );
            systemPrefs.MailServer = "localhost";
            systemPrefs.MailServerType = 0;
            systemPrefs.MailServerPort = 25;
            systemPrefs.ETTMailAddress = "noreply@yourcompany.com";
            systemPrefs.ETTDateFormat = "MM/dd/yyyy";
            systemPrefs.RecordsPerPage = 10;
            systemPrefs.ItemsPerList = 50;
            systemPrefs.HoursPerDay = 8;
            systemPrefs.TimeOffResolution = 3;
            systemPrefs.TimeOffTrackingType = 0;
            //for finding the matching holiday calendar with current culture info
            CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
            // RegionInfo is built from the thread culture's LCID, and its English name is matched
            // against calendar names. For example, a region whose English name is "Canada" selects
            // the first calendar whose name contains "canada" in any case.
            RegionInfo ri = new RegionInfo( currentCulture.LCID );
            string currentCultureName = ri.EnglishName;

            string holidayCalendarId = string.Empty;

            // Relies on CreateHolidayCalendar having run, which DevelopmentData does just before
            // this step.
            HolidayCalendar[] holidayCalendars = HolidayCalendarRepository.FindAll();

            foreach ( HolidayCalendar holidayCalendar in holidayCalendars )
            {
                // A region match ends the loop. A United States match only records the id and
                // keeps scanning, so a later region match still wins. Without one, the last United
                // States calendar in the list is used.
                if ( holidayCalendar.Name.ToLower().IndexOf( currentCultureName.ToLower() ) >= 0 )
                {
                    holidayCalendarId = ( (DomainObject)holidayCalendar ).Identity.ToString();
                    break;
                }
                else if ( holidayCalendar.Name.ToLower().IndexOf( "United States".ToLower() ) >= 0 )
                {
                    holidayCalendarId = ( (DomainObject)holidayCalendar ).Identity.ToString();
                }
            }

            // Stays empty when no calendar name matches either rule.
            systemPrefs.HolidayCalendarId = holidayCalendarId;
            systemPrefs.WeekDaysOffNumber = defaultDaysOff;
            BaseRepository.Save( systemPrefs );
        }

        #endregion System Preference Details

        #region ExceptionType Creation

        /// <summary>
        /// Creates a list of Exception Type.
        /// </summary>
        private static void CreateExceptionTypes()
        {
            // Eight types, each saved enabled with its name reused as description.
            // CreateSampleTors later looks Vacation, Sick and Personal Leave up by these exact
            // names.
            string[] exceptionList = new string[] { "Vacation",
                                             "Bereavement",
                                             "Family Emergency",
                                             "Holiday",
                                             "Jury Duty",
                                             "Medical Leave",
                                             "Personal Leave",
                                             "Sick" };
            foreach ( string exception in exceptionList )
            {
                ExceptionType exceptionType = new ExceptionType();
                exceptionType.Name = exception;
                exceptionType.Description = exception;
                exceptionType.Enabled = true;

                // Only Vacation is balance-tracked. The name is lowercased before comparing, so
                // its casing in the list does not matter.
                if ( exception.ToLower().Equals( "vacation" ) )
                    exceptionType.TrackingType = Convert.ToInt32( Constants.Tracking.BalanceTracked );
                else
                    exceptionType.TrackingType = Convert.ToInt32( Constants.Tracking.NonBalanceTracked );

                // CreateEmployeeTimeoffs(Employee, ...) copies these accrual and reset fields onto
                // employee records.
                exceptionType.DefaultAccrueType = 0;
                //Default Accrual: - Yearly trans values
                exceptionType.AccrueEffectiveDay = 1; //Sunday
                exceptionType.AccrueYearlyMonth = 1; //Jan
                exceptionType.AccrueNumDays = 0;

                //Default Reset: - Yearly trans values
                exceptionType.DefaultResetType = 0;
                exceptionType.ResetEffectiveDay = 1; //Sunday
                exceptionType.ResetYearlyMonth = 1; //Jan
                exceptionType.ResetNumDays = 0;

                exceptionType.ResetValueType = 0;

                BaseRepository.Save( exceptionType );
            }
        }
        #endregion ExceptionType Creation

        #region Sample Tors Insertion

        /// <summary>
        /// Create sample time off requests (TORs)
        /// </summary>
        public static void CreateSampleTors()
        {
            Employee[] employees = EmployeeRepository.FindAll();

            // Exact-name lookups of types created by CreateExceptionTypes; any of them may come
            // back null.
            ExceptionType vacationTimeoffType = ExceptionTypeRepository.FindByName( "Vacation" );
            ExceptionType sickTimeoffType = ExceptionTypeRepository.FindByName( "Sick" );
            ExceptionType PersonalTimeOffType = ExceptionTypeRepository.FindByName( "Personal Leave" );
            ArrayList exceptionTypeList = new ArrayList();
            // Types missing from the database are left out, so allTimeoffTypes holds at most three
            // entries, in the order Sick, Vacation, Personal Leave. The order matters because
            // GetNotes treats index 0 as sick and index 1 as vacation.
            if ( sickTimeoffType != null )
                exceptionTypeList.Add( sickTimeoffType );

            if ( vacationTimeoffType != null )
                exceptionTypeList.Add( vacationTimeoffType );

            if ( PersonalTimeOffType != null )
                exceptionTypeList.Add( PersonalTimeOffType );

            ExceptionType[] allTimeoffTypes = (ExceptionType[])exceptionTypeList.ToArray( typeof( ExceptionType ) );
            // The rejected-request pass draws only from Vacation and Personal Leave.
            ExceptionType[] exceptionTypeToBePossiblyReassigned = { vacationTimeoffType, PersonalTimeOffType };

            //Store the sickNotes and vacationNotes
            ArrayList sickNotesList = GetSickNotes();
            ArrayList vacationNotesList = GetVacationNotes();

            // count is used only to skip the rejected request for the first employee that FindAll
            // returns.
            int count = 0;
            foreach ( Employee employee in employees )
            {
                // Approved TORs
                CreateApprovedTOR( employee, allTimeoffTypes, sickNotesList, vacationNotesList );

                // Submitted TORs
                CreateSubmittedTOR( employee, allTimeoffTypes, sickNotesList, vacationNotesList );

                // Saved TORs
                CreateSavedTOR( employee, allTimeoffTypes, sickNotesList, vacationNotesList );

                // Rejected TORs
                if ( count++ != 0 )
                {
                    // Passing isApprove false sends the new request to RejectTimeoffRequest
                    // instead of approval.
                    CreateApprovedTOR( employee, exceptionTypeToBePossiblyReassigned, sickNotesList, vacationNotesList, false );
                }
            }
        }

        /// <summary>
        /// Create an approved TOR
        /// </summary>
        /// <param name="employee">conatins employee informatin</param>
        private static void CreateApprovedTOR( Employee employee, ExceptionType[] allTimeoffTypes,
                                                ArrayList sickNotes, ArrayList vacationNotes )
        {
            // Approving form of the overload below.
            CreateApprovedTOR( employee, allTimeoffTypes, sickNotes, vacationNotes, true );
        }

        /// <summary>
        /// Create an approved or rejected TOR
        /// </summary>
        /// <param name="employee">conatins employee informatin</param>
        private static void CreateApprovedTOR( Employee employee, ExceptionType[] allTimeoffTypes,
                                                ArrayList sickNotes, ArrayList vacationNotes, bool isApprove )
        {
            // Chosen by the index of the request's type in allTimeoffTypes. In the Sick, Vacation,
            // Personal Leave order the messages match sick, vacation and a plain approval, and
            // index 2 is the fallback.
            string[] approvedStrings = { "Get well soon", "Enjoy your vacation!", "Approved" };

            // Sets a past window of 6 to 32 days and a length of 1 to 5 days. Because this object
            // is passed on, CreateSubmittedTOR uses the negative direction and places the request
            // in the past; the ranges apply only to its first attempt.
            TORMaxMinValues minMaxValues = new TORMaxMinValues();
            minMaxValues.MaximumTORIndex = allTimeoffTypes.Length - 1;
            minMaxValues.MinimumPastStartDate = 6;
            minMaxValues.MaximumPastStartDate = 32;
            minMaxValues.MinimumDuration = 1;
            minMaxValues.MaximumDuration = 5;

            int descriptionIndex = 2;
            int pastStartDate = minMaxValues.GetPastStartDate();
            int duration = minMaxValues.GetDuration();
            // The request is submitted first, so approval or rejection acts on one that has
            // already passed validation.
            TimeoffRequest timeoffRequest = CreateSubmittedTOR( employee, allTimeoffTypes, sickNotes, vacationNotes, minMaxValues );

            for ( int i = 0; i < allTimeoffTypes.Length; i++ )
            {
                // Looks for the entry whose identity equals the saved type id; the last match
                // wins, and with no match the index stays at 2.
                if ( timeoffRequest.TimeoffTypeId == ( (DomainObject)allTimeoffTypes[i] ).Identity.ToString() )
                {
                    descriptionIndex = i;
                }
            }

            // An employee whose ReportingTo equals their own id gets neither approval nor
            // rejection, so the request stays submitted. Only ReportingTo is lowercased before the
            // comparison.
            if ( !employee.ReportingTo.ToLower().Equals( ( (DomainObject)employee ).Identity.ToString() ) )
            {
                if ( isApprove )
                {
                    // The supervisor acts one day before the start date, which keeps the history
                    // in order for a request placed in the past.
                    TimeoffRequestRepository.ApproveTimeoffRequest( timeoffRequest, approvedStrings[descriptionIndex], employee.ReportingTo, timeoffRequest.StartDate.AddDays( -1 ) );
                }
                else
                {
                    Random random = new Random();
                    // random.Next(0, 5) returns 0 through 4, so only the first five vacation notes
                    // are used here.
                    timeoffRequest.Notes = vacationNotes[random.Next( 0, 5 )].ToString();
                    TimeoffRequestRepository.RejectTimeoffRequest( timeoffRequest, "Rejected", employee.ReportingTo, timeoffRequest.StartDate.AddDays( -1 ) );
                }
            }
        }

        /// <summary>
        /// Checks is weekoff or not.
        /// </summary>
        /// <param name="givenDate">date to be given.</param>
        /// <returns></returns>
        public static bool IsAWeekOffDay( DateTime givenDate )
        {
            // Saturday and Sunday are fixed here. The keys are only labels, ContainsValue does the
            // lookup, and the stored WeekDaysOffNumber preference is not consulted.
            Hashtable htblWeekOff = new Hashtable();

            htblWeekOff.Add( 1, DayOfWeek.Saturday );
            htblWeekOff.Add( 2, DayOfWeek.Sunday );

            return htblWeekOff.ContainsValue( givenDate.DayOfWeek );
        }

        /// <summary>
        /// Checks , if the date is a holiday and returns the list of available dates.
        /// </summary>
        /// <param name="givenDate">current date.</param>
        /// <param name="employeeId">employee id.</param>
        /// <param name="prevDate">Prev Date</param>
        /// <param name="nextDate">Next date</param>
        /// <returns></returns>
        private static bool IsAWorkingDayAndGetNext( ref DateTime givenDate,
            string employeeId, out DateTime prevDate, out DateTime nextDate )
        {
            bool success = false;

            // Steps back off weekends first, so a Sunday becomes the previous Friday. The ref
            // parameter returns this moved date to the caller even when the method returns false.
            while ( IsAWeekOffDay( givenDate ) )
            {
                givenDate = givenDate.AddDays( -1 );
            }

            nextDate = prevDate = givenDate;

            // Fetches holidays from 7 days before to 7 days after the date, for the calendar the
            // repository resolves for this employee.
            DateTime[] dt = new DateTime[2] { givenDate.AddDays( -7 ), givenDate.AddDays( 7 ) };

            HolidayCalendar holidayCalendar = HolidayCalendarRepository.FindByDateRange( dt, employeeId );

            if ( holidayCalendar.Holidays.Length > 0 )
            {
                //test whether is a holiday
                foreach ( HolidayCalendarDetails holidayCalendarDetails in holidayCalendar.Holidays )
                {
                    DateTime holidayDate = holidayCalendarDetails.HolidayDate.Date;
                    // Only the date parts are compared, so any time of day on a stored holiday
                    // does not matter.
                    if ( holidayDate.Equals( givenDate.Date ) )
                    {
                        success = true;
                        break;
                    }
                }
            }

            if ( success )
            {
                // Keys are a running counter; only the values, the holiday dates, are used,
                // through ContainsValue.
                Hashtable forwardHolidaydates = new Hashtable();

                int nCounter = 1;

                foreach ( HolidayCalendarDetails holidayCalendarDetails in holidayCalendar.Holidays )
                {
                    forwardHolidaydates.Add( nCounter++, holidayCalendarDetails.HolidayDate.Date );
                }

                // The scan covers 14 days, from seven days before to six days after the date.
                // prevDate starts one day before that window and nextDate eight days after it, so
                // if every day on one side is a weekend or holiday the starting value stays.
                DateTime lastworkingDate = givenDate.AddDays( -7 );

                prevDate = lastworkingDate.AddDays( -1 ).Date;
                nextDate = givenDate.AddDays( 8 ).Date;

                for ( ; lastworkingDate.Date < givenDate.AddDays( 7 ).Date; lastworkingDate = lastworkingDate.AddDays( 1 ).Date )
                {
                    if ( !forwardHolidaydates.ContainsValue( lastworkingDate.Date ) && !IsAWeekOffDay( lastworkingDate ) )
                    {
                        // Free days before the date raise prevDate to the latest such day; free
                        // days after lower nextDate to the earliest. Example: for a holiday Friday
                        // with a free Thursday, prevDate is that Thursday and nextDate the
                        // following Monday, unless that Monday is also a holiday.
                        if ( lastworkingDate.Date < givenDate.Date )
                        {
                            if ( prevDate.Date < lastworkingDate.Date )
                            {
                                prevDate = lastworkingDate.Date;
                            }
                        }
                        else if ( lastworkingDate.Date > givenDate.Date && lastworkingDate.Date < nextDate.Date )
                        {
                            nextDate = lastworkingDate.Date;
                        }
                    }
                }
            }

            // True only when the weekend-adjusted date is a holiday; when false, prevDate and
            // nextDate both equal the adjusted date.
            return success;
        }

        /// <summary>
        /// Create a submitted TOR
        /// </summary>
        /// <returns>returns created TimeoffRequest</returns>
        private static TimeoffRequest CreateSubmittedTOR( Employee employee, ExceptionType[] allTimeoffTypes,
                                                            ArrayList sickNotes, ArrayList vacationNotes )
        {
            // Passing null selects the future direction with the default ranges.
            return CreateSubmittedTOR( employee, allTimeoffTypes, sickNotes, vacationNotes, null );
        }

        /// <summary>
        /// Create a submitted TOR
        /// </summary>
        /// <returns>returns created TimeoffRequest</returns>
        private static TimeoffRequest CreateSubmittedTOR( Employee employee, ExceptionType[] allTimeoffTypes,
                                                            ArrayList sickNotes, ArrayList vacationNotes, TORMaxMinValues minMaxValues )
        {
            // affix fixes the direction for every retry: 1 places the request in the future when
            // no ranges are given, and -1 places it in the past when the caller supplies them.
            int affix = ( minMaxValues == null ) ? 1 : -1;

            ValidationResult isValid;
            TimeoffRequest timeoffRequest;
            do
            {
                if ( minMaxValues == null )
                {
                    minMaxValues = new TORMaxMinValues();
                    minMaxValues.MaximumTORIndex = allTimeoffTypes.Length - 1;
                    minMaxValues.MinimumPastStartDate = 6;
                    minMaxValues.MaximumPastStartDate = 30;
                    minMaxValues.MinimumDuration = 1;
                    minMaxValues.MaximumDuration = 5;
                }

                int timeoffIndex = minMaxValues.GetTORIndex();
                int pastStartDate = minMaxValues.GetPastStartDate();
                int duration = minMaxValues.GetDuration();

                // Cleared so that a failed submission retries with the default ranges (start up to
                // 30 days) built at the top of the loop, while affix keeps the original direction.
                minMaxValues = null;

                // The end offset simplifies to affix times the start offset plus the duration.
                // With affix 1, start offset 10 and duration 3, the request runs from today+10 to
                // today+13; with affix -1 it runs from today-10 to today-7.
                DateTime startDate = DateTime.Today.AddDays( affix * pastStartDate );
                DateTime endDate = DateTime.Today.AddDays( affix * ( pastStartDate + duration * affix ) );

                // GetNotes may change timeoffIndex: a sick request whose end is after today
                // becomes index 2.
                string notes = GetNotes( ref timeoffIndex, endDate, sickNotes, vacationNotes );

                string employeeId = ( (DomainObject)employee ).Identity.ToString();

                timeoffRequest = new TimeoffRequest();
                timeoffRequest.AccrualCalculationStatus = 0;
                DateTime prevDate, nextDate;
                // An end date on a holiday moves forward to the next working day; a weekend end
                // has already moved back to Friday inside the call.
                if ( IsAWorkingDayAndGetNext( ref endDate, employeeId,
                      out  prevDate, out  nextDate ) )
                {
                    endDate = nextDate.Date;
                }
                timeoffRequest.EndDate = endDate.Date;
                timeoffRequest.EndDayOff = 0;
                timeoffRequest.EnteredById = employeeId;
                timeoffRequest.EnteredForId = employeeId;
                timeoffRequest.Notes = notes;
                // A start date on a holiday moves back to the previous working day, so the holiday
                // adjustments only ever widen the range.
                if ( IsAWorkingDayAndGetNext( ref startDate, employeeId,
                      out prevDate, out  nextDate ) )
                {
                    startDate = prevDate.Date;
                }
                timeoffRequest.AccrualCalculationDate = startDate.Date;
                // Past requests record their start date as the last action; future ones record the
                // current time.
                timeoffRequest.LastActionDate = ( affix < 0 ) ? startDate : DateTime.Now;
                timeoffRequest.StartDate = startDate;
                timeoffRequest.StartDayOff = 0;
                timeoffRequest.EndDayResolution = 1;
                timeoffRequest.StartDayResolution = 1;
                timeoffRequest.Status = 4;
                timeoffRequest.TimeoffTypeId = ( (DomainObject)allTimeoffTypes[timeoffIndex] ).Identity.ToString();
                timeoffRequest.WorkflowId = Guid.NewGuid().ToString();
                double dayDuration = 0;
                double dayOffDuration = 0;
                double duroo;
                // The repository computes the start-day part, the end-day part and the total
                // duration from the adjusted dates and resolutions; all three are set before
                // submission.
                TimeoffRequestRepository.NewGetDurationOfTheTimeOff( timeoffRequest.StartDate.Date,
                   timeoffRequest.EndDate.Date, timeoffRequest.EnteredForId, true,
                   timeoffRequest.StartDayResolution, timeoffRequest.EndDayResolution,
                    ref dayDuration, ref dayOffDuration, true, out duroo );
                timeoffRequest.StartDayDuration = dayDuration;
                timeoffRequest.EndDayDuration = dayOffDuration;
                timeoffRequest.Duration = duroo;
                // Past requests are submitted two days before their start. The loop builds a fresh
                // random request until the result is valid.
                isValid = TimeoffRequestRepository.SubmitTimeoffRequest( timeoffRequest, employeeId, ( affix < 0 ) ? startDate.AddDays( -2 ) : DateTime.Now );
            } while ( isValid.IsNotValid );

            return ( timeoffRequest );
        }

        /// <summary>
        /// Create a saved TOR
        /// </summary>
        private static void CreateSavedTOR( Employee employee, ExceptionType[] allTimeoffTypes,
                                            ArrayList sickNotes, ArrayList vacationNotes )
        {
            ValidationResult isValid;
            do
            {
                // Fresh ranges on every attempt: dates count forward from today, with the start 6
                // to 30 days ahead and the end 1 to 5 days after that.
                TORMaxMinValues minMaxValues = new TORMaxMinValues();
                minMaxValues.MaximumTORIndex = allTimeoffTypes.Length - 1;
                minMaxValues.MinimumPastStartDate = 6;
                minMaxValues.MaximumPastStartDate = 30;
                minMaxValues.MinimumDuration = 1;
                minMaxValues.MaximumDuration = 5;

                int timeoffIndex = minMaxValues.GetTORIndex();
                int pastStartDate = minMaxValues.GetPastStartDate();
                int duration = minMaxValues.GetDuration();

                DateTime startDate = DateTime.Today.AddDays( pastStartDate );
                DateTime endDate = DateTime.Today.AddDays( pastStartDate + duration );
                string notes = GetNotes( ref timeoffIndex, endDate, sickNotes, vacationNotes );

                string employeeId = ( (DomainObject)employee ).Identity.ToString();

                TimeoffRequest timeoffRequest = new TimeoffRequest();
                timeoffRequest.AccrualCalculationStatus = 0;
                DateTime prevDate, nextDate;
                if ( IsAWorkingDayAndGetNext( ref endDate, employeeId,
                      out prevDate, out  nextDate ) )
                {
                    endDate = nextDate.Date;
                }
                timeoffRequest.EndDate = endDate.Date;
                timeoffRequest.EndDayOff = 0;

                timeoffRequest.EndDayResolution = 1;
                timeoffRequest.StartDayResolution = 1;

                timeoffRequest.EnteredById = employeeId;
                timeoffRequest.EnteredForId = employeeId;
                timeoffRequest.Notes = notes;

                // The call still moves a weekend start back to Friday through the ref parameter.
                if ( IsAWorkingDayAndGetNext( ref startDate, employeeId,
                    out  prevDate, out  nextDate ) )
                {
                    endDate = nextDate.Date;
                }
                timeoffRequest.LastActionDate = DateTime.Now;
                timeoffRequest.StartDate = startDate;
                timeoffRequest.AccrualCalculationDate = startDate.Date;
                timeoffRequest.StartDayOff = 0;
                timeoffRequest.Status = 3;
                timeoffRequest.TimeoffTypeId = ( (DomainObject)allTimeoffTypes[timeoffIndex] ).Identity.ToString();
                timeoffRequest.WorkflowId = Guid.NewGuid().ToString();

                double dayDuration = 0;
                double dayOffDuration = 0;
                double duroo;

                TimeoffRequestRepository.NewGetDurationOfTheTimeOff( timeoffRequest.StartDate.Date,
                    timeoffRequest.EndDate.Date, timeoffRequest.EnteredForId, true, timeoffRequest.StartDayResolution,
                     timeoffRequest.EndDayResolution, ref dayDuration, ref dayOffDuration, true, out duroo );

                timeoffRequest.StartDayDuration = dayDuration;
                timeoffRequest.EndDayDuration = dayOffDuration;
                timeoffRequest.Duration = duroo;

                // A single lifecycle entry names the employee as current handler with no next
                // handler, uses the same status as the request and is attached before SaveTimeoff
                // is called.
                TimeoffRequestLifecycle timeoffLifecycle = new TimeoffRequestLifecycle();
                timeoffLifecycle.ApproverComments = string.Empty;
                timeoffLifecycle.CurrentHandlerId = employeeId;
                timeoffLifecycle.HandledDate = System.DateTime.Now;
                timeoffLifecycle.LastRecord = 1;
                timeoffLifecycle.NextHandlerId = string.Empty;
                timeoffLifecycle.Status = 3;
                timeoffLifecycle.WorkflowPathDetailsId = Guid.NewGuid().ToString();

                timeoffRequest.AddTimeoffLifecycleDetail( timeoffLifecycle );

                // An invalid result sends the loop round again to build a new random request.
                isValid = TimeoffRequestRepository.SaveTimeoff( timeoffRequest );
            } while ( isValid.IsNotValid );
        }

        /// <summary>
        /// Generate some notes depending on TOR type
        /// </summary>
        /// <param name="timeoffIndex"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        private static string GetNotes( ref int timeoffIndex, DateTime endDate,
                                        ArrayList sickNotes, ArrayList vacationNotes )
        {
            // Index 0 draws a sick note only when the end date is today or earlier. A future sick
            // request moves to index 2 through the ref parameter and keeps the default note
            // "Personal". Index 1 draws a vacation note, and any other index keeps "Personal".
            string notes = "Personal";
            Random random = new Random();
            switch ( timeoffIndex )
            {
                case 0:
                    if ( endDate.CompareTo( DateTime.Today ) <= 0 )
                    {
                        // Random.Next excludes its upper bound, so with six sick notes this picks
                        // among indexes 0 to 4.
                        notes = sickNotes[random.Next( 0, sickNotes.Count - 1 )].ToString(); ;
                    }
                    else
                    {
                        timeoffIndex = 2;
                    }
                    break;
                case 1:
                    // With seven vacation notes and an exclusive upper bound, this picks among
                    // indexes 0 to 5.
                    notes = vacationNotes[random.Next( 0, vacationNotes.Count - 1 )].ToString(); ;
                    break;
                case 2:
                    break;
                case 3:
                    break;
            }
            return notes;
        }

        /// <summary>
        /// This contains the sick notes
        /// </summary>
        /// <returns>returns Arraylist containing messages</returns>
        private static ArrayList GetSickNotes()
        {
            // Six entries, read by index in GetNotes.
            ArrayList sickNotesList = new ArrayList();
            sickNotesList.Add( "Suffering from headache" );
            sickNotesList.Add( "Broke my leg" );
            sickNotesList.Add( "Sick" );
            sickNotesList.Add( "Wisdom tooth to be removed" );
            sickNotesList.Add( "Fractured my hand" );
            sickNotesList.Add( "Suffering from allergy" );
            return sickNotesList;
        }

        /// <summary>
        /// This contains the vacation notes
        /// </summary>
        /// <returns>returns Arraylist containing messages</returns>
        private static ArrayList GetVacationNotes()
        {
            // Seven entries; rejection notes come from the first five, and GetNotes picks among
            // the first six.
            ArrayList vacationNotesList = new ArrayList();
            vacationNotesList.Add( "Visiting my relatives" );
            vacationNotesList.Add( "Family outing" );
            vacationNotesList.Add( "Going out of town" );
            vacationNotesList.Add( "Hiking" );
            vacationNotesList.Add( "Vacation to Europe" );
            vacationNotesList.Add( "Switzerland trip" );
            vacationNotesList.Add( "Skiing in himalayas" );
            return vacationNotesList;
        }
        #endregion Sample Tors Insertion

        #region Employee TimeOff Types

        /// <summary>
        /// This gives the default values for EmployeeTimeoffType
        /// </summary>
        /// <returns>returns default setting EmployeeTimeoffType </returns>
        private static EmployeeTimeOffType CreateDefaultEmployeeTimeoff()
        {
            // Baseline record: no allowance, the application minimum as-of date, zero accrual and
            // reset settings and the blank flag set to 1. The role builders below override only
            // Vacation and Sick.
            EmployeeTimeOffType employeeTimeoff = new EmployeeTimeOffType();
            employeeTimeoff.AllowedDays = 0;
            employeeTimeoff.AllowedAsOf = Constants.APP_MIN_DATE;
            employeeTimeoff.DefaultAccrueType = 0;
            employeeTimeoff.DefaultResetType = 0;
            employeeTimeoff.AccrueEffectiveDay = 0;
            employeeTimeoff.AccrueYearlyMonth = 0;
            employeeTimeoff.AccrueNumDays = 0;
            employeeTimeoff.ResetEffectiveDay = 0;
            employeeTimeoff.ResetYearlyMonth = 0;
            employeeTimeoff.ResetNumDays = 0;
            employeeTimeoff.IsAllowedDaysBlank = 1;
            return employeeTimeoff;
        }

        /// <summary>
        /// This gives a EmployeeTimeoffType for admin employees
        /// </summary>
        /// <param name="exceptionTypeName"></param>
        /// <param name="asOfDate"></param>
        /// <returns>returns EmployeeTimeoffType for admin employees</returns>
        private static EmployeeTimeOffType GetEmployeeTimeOffTypeForAdmin( string exceptionTypeName, DateTime asOfDate )
        {
            EmployeeTimeOffType employeeTimeoff = CreateDefaultEmployeeTimeoff();
            // Both sides are lowercased, so "vacation" and "VACATION" both match.
            if ( exceptionTypeName.ToLower().Equals( "Vacation".ToLower() ) )
            {
                // Administrator vacation: 15 days from the as-of date, with ResetNumDays also 15;
                // the accrual fields keep their baseline zeros.
                employeeTimeoff.AllowedDays = 15;
                employeeTimeoff.IsAllowedDaysBlank = 0;
                employeeTimeoff.AllowedAsOf = asOfDate;
                employeeTimeoff.DefaultResetType = 4;

                //Accrue: - Anniversary, Yearly trans values
                employeeTimeoff.ResetEffectiveDay = 1; //Sunday
                employeeTimeoff.ResetYearlyMonth = 1; //Jan
                employeeTimeoff.ResetNumDays = 15;
            }
            else if ( exceptionTypeName.ToLower().Equals( "Sick".ToLower() ) )
            {
                // Administrator sick leave: 5 days with no reset or accrual settings.
                employeeTimeoff.AllowedDays = 5;
                employeeTimeoff.AllowedAsOf = asOfDate;
                employeeTimeoff.IsAllowedDaysBlank = 0;
            }
            return employeeTimeoff;
        }

        /// <summary>
        /// This gives a EmployeeTimeoffType for supervisors
        /// </summary>
        /// <param name="exceptionTypeName"></param>
        /// <param name="asOfDate"></param>
        /// <returns>returns EmployeeTimeoffType for supervisors</returns>
        private static EmployeeTimeOffType GetEmployeeTimeOffTypeForSupervisor( string exceptionTypeName, DateTime asOfDate )
        {
            EmployeeTimeOffType employeeTimeoff = CreateDefaultEmployeeTimeoff();
            if ( exceptionTypeName.ToLower().Equals( "Vacation".ToLower() ) )
            {
                // Supervisor vacation starts at 3 days, accrues 1 per period and resets with a
                // count of 3.
                employeeTimeoff.AllowedDays = 3;
                employeeTimeoff.IsAllowedDaysBlank = 0;
                employeeTimeoff.AllowedAsOf = asOfDate;
                //Accrue: - Monthly trans values
                employeeTimeoff.DefaultAccrueType = 3;
                employeeTimeoff.AccrueEffectiveDay = 1; //Sunday
                employeeTimeoff.AccrueYearlyMonth = 0;
                employeeTimeoff.AccrueNumDays = 1;

                //Accrue: - Anniversary, Yearly trans values
                employeeTimeoff.DefaultResetType = 4;
                employeeTimeoff.ResetEffectiveDay = 1; //Sunday
                employeeTimeoff.ResetYearlyMonth = 1; //Jan
                employeeTimeoff.ResetNumDays = 3;
            }
            else if ( exceptionTypeName.ToLower().Equals( "Sick".ToLower() ) )
            {
                employeeTimeoff.AllowedDays = 5;
                employeeTimeoff.AllowedAsOf = asOfDate;
                employeeTimeoff.IsAllowedDaysBlank = 0;
            }
            return employeeTimeoff;
        }

        /// <summary>
        /// This gives a EmployeeTimeoffType for timeoff user
        /// </summary>
        /// <param name="exceptionTypeName"></param>
        /// <param name="asOfDate"></param>
        /// <returns>returns EmployeeTimeoffType for timeoff user</returns>
        private static EmployeeTimeOffType GetEmployeeTimeOffTypeForTimeoffUser( string exceptionTypeName, DateTime asOfDate )
        {
            EmployeeTimeOffType employeeTimeoff = CreateDefaultEmployeeTimeoff();
            if ( exceptionTypeName.ToLower().Equals( "Vacation".ToLower() ) )
            {
                // Time Off User vacation starts at zero, grows only through the accrual of 1, and
                // has a reset count of 0.
                employeeTimeoff.AllowedDays = 0;
                employeeTimeoff.IsAllowedDaysBlank = 0;
                employeeTimeoff.AllowedAsOf = asOfDate;

                //Accrue: - Monthly trans values
                employeeTimeoff.DefaultAccrueType = 3;
                employeeTimeoff.AccrueEffectiveDay = 1; //Sunday
                employeeTimeoff.AccrueYearlyMonth = 0;
                employeeTimeoff.AccrueNumDays = 1;

                //Accrue: - Anniversary, Yearly trans values
                employeeTimeoff.DefaultResetType = 4;
                employeeTimeoff.ResetEffectiveDay = 1; //Sunday
                employeeTimeoff.ResetYearlyMonth = 1; //Jan
                employeeTimeoff.ResetNumDays = 0;
            }
            else if ( exceptionTypeName.ToLower().Equals( "Sick".ToLower() ) )
            {
                // Time Off User sick leave: 3 days with a reset count of 3.
                employeeTimeoff.AllowedDays = 3;
                employeeTimeoff.IsAllowedDaysBlank = 0;
                employeeTimeoff.AllowedAsOf = asOfDate;

                //Accrue: - Anniversary, Yearly trans values
                employeeTimeoff.DefaultResetType = 4;
                employeeTimeoff.ResetEffectiveDay = 1; //Sunday
                employeeTimeoff.ResetYearlyMonth = 1; //Jan
                employeeTimeoff.ResetNumDays = 3;

            }
            return employeeTimeoff;
        }

        /// <summary>
        /// This is used for creation of employeeTimeOffType
        /// </summary>
        /// <param name="employee"></param>
        /// <param name="timeOffTypeName"></param>
        /// <param name="inputAsOfDate"></param>
        /// <param name="allowedDaysValue"></param>
        /// <param name="exception"></param>
        /// <param name="dlImportLog"></param>
        private static void CreateEmployeeTimeoffs( Employee employee, string timeOffTypeName, string inputAsOfDate, string allowedDaysValue,
            ExceptionType exception, DataLog dlImportLog )
        {
            DateTime allowedAsOfDate;
            Constants.TrueFalseIntegerValues isAllowedDaysBlank = Constants.TrueFalseIntegerValues.False;
            Double allowedDays = 0;

            // Both fields empty means no allowance is given: the as-of date becomes the
            // application minimum and the record is flagged blank with zero days.
            if ( ( inputAsOfDate.Length == 0 ) && ( allowedDaysValue.Length == 0 ) )
            {
                allowedAsOfDate = Constants.APP_MIN_DATE.Date;
                isAllowedDaysBlank = Constants.TrueFalseIntegerValues.True;
            }
            else
            {
                try
                {
                    allowedDays = Convert.ToDouble( allowedDaysValue );
                    allowedAsOfDate = Convert.ToDateTime( inputAsOfDate ).Date;

                    // If Allowed as of is less than date hired then allow as of date will be the date hired date.
                    if ( allowedAsOfDate.CompareTo( employee.JoiningDate ) < 0 )
                    {
                        // Clamped to the hire date; for example, an as-of date two months before
                        // hiring becomes the hire date's date part, and the change is logged under
                        // the user name.
                        dlImportLog.AppendLog( employee.UserName, "Allowed As Of date for \"" + timeOffTypeName + "\" is lesser than Date Hired, it is changed to Date Hired. " );
                        allowedAsOfDate = employee.JoiningDate.Date;
                    }
                }
                catch
                {
                    dlImportLog.AppendLog( employee.UserName, "Allowed As Of date is invalid, it is changed to current date. " );
                    allowedAsOfDate = DateTime.Today;
                }
            }

            //find whether the timeoff type is already exist for this Employee
            EmployeeTimeOffType employeeTimeoff = EmployeeTimeOffTypeRepository.FindByAllowedAsOfDate( employee.Identity.ToString(), exception.Identity.ToString(), allowedAsOfDate );

            // Lookup order: a record already at this as-of date is updated in place. Failing that,
            // a record at the application minimum date, such as a blank placeholder, is reused and
            // moved to the new date. Otherwise a new record is created for this employee and type.
            if ( employeeTimeoff == null )
            {
                employeeTimeoff = EmployeeTimeOffTypeRepository.FindByAllowedAsOfDate( employee.Identity.ToString(), exception.Identity.ToString(), Constants.APP_MIN_DATE );

                if ( employeeTimeoff == null )
                {
                    employeeTimeoff = new EmployeeTimeOffType();
                    employeeTimeoff.EmployeeId = employee.Identity.ToString();
                    employeeTimeoff.ExceptionTypeId = exception.Identity.ToString();
                }
                employeeTimeoff.AllowedAsOf = allowedAsOfDate;
            }

            // The accrual and reset settings come from the exception type and overwrite any values
            // already on a reused record.
            employeeTimeoff.AccrueEffectiveDay = exception.AccrueEffectiveDay;
            employeeTimeoff.AccrueNumDays = exception.AccrueNumDays;
            employeeTimeoff.AccrueYearlyMonth = exception.AccrueYearlyMonth;
            employeeTimeoff.AllowedDays = allowedDays;
            employeeTimeoff.DefaultAccrueType = exception.DefaultAccrueType;
            employeeTimeoff.DefaultResetType = exception.DefaultResetType;
            employeeTimeoff.IsAllowedDaysBlank = Convert.ToInt32( isAllowedDaysBlank );
            employeeTimeoff.ResetValueType = exception.ResetValueType;
            employeeTimeoff.ResetEffectiveDay = exception.ResetEffectiveDay;
            employeeTimeoff.ResetNumDays = exception.ResetNumDays;
            employeeTimeoff.ResetYearlyMonth = exception.ResetYearlyMonth;
            employeeTimeoff.IsAllowed = 1;
            employeeTimeoff.LastChangedOn = DateTime.Now;

            BaseRepository.Save( employeeTimeoff );
        }

        /// <summary>
        /// This is used for creation of EmployeeTimeOffType
        /// </summary>
        /// <param name="insertAll"></param>
        private static void CreateEmployeeTimeoffs( bool insertAll )
        {
            // Balances are written only for the full sample set; the development-only run writes
            // none here.
            if ( !insertAll )
                return; //this is to be done only when all employees are to be inserted...

            ExceptionType[] allExceptions = ExceptionTypeRepository.FindAllEnabled();
            Employee[] employees = EmployeeRepository.FindAll();

            string adminRole = "Administrator";
            string supervisorRole = "Supervisor";

            DateTime firstDayOfCurrentMonth = DateTime.Today;
            DateTime curDateHiredDate;

            // The arithmetic yields January 1 of the current year. For a day-17 date in May,
            // moving back four months gives 17 January, moving back 17 days gives 31 December, and
            // adding one gives 1 January.
            firstDayOfCurrentMonth = firstDayOfCurrentMonth.AddMonths( -( DateTime.Today.Month - 1 ) );
            firstDayOfCurrentMonth = firstDayOfCurrentMonth.AddDays( -DateTime.Today.Day );
            curDateHiredDate = firstDayOfCurrentMonth.AddDays( 1 );

            foreach ( ExceptionType exception in allExceptions )
            {
                foreach ( Employee employee in employees )
                {
                    DateTime allowedAsOfDate;
                    // The as-of date is the later of that January 1 and the employee's hire date.
                    if ( curDateHiredDate.CompareTo( employee.JoiningDate.Date ) > 0 )
                    {
                        allowedAsOfDate = curDateHiredDate;
                    }
                    else
                    {
                        allowedAsOfDate = employee.JoiningDate.Date;
                    }

                    EmployeeTimeOffType employeeTimeoff;
                    // The role is read from the user's first permission type. Anything other than
                    // Administrator or Supervisor, Manager and root included, gets the Time Off
                    // User settings.
                    if ( employee.User.PermissionTypes()[0].Name.Equals( adminRole ) )
                    {
                        employeeTimeoff = GetEmployeeTimeOffTypeForAdmin( exception.Name, allowedAsOfDate );
                    }
                    else if ( employee.User.PermissionTypes()[0].Name.Equals( supervisorRole ) )
                    {
                        employeeTimeoff = GetEmployeeTimeOffTypeForSupervisor( exception.Name, allowedAsOfDate );
                    }
                    else
                    {
                        employeeTimeoff = GetEmployeeTimeOffTypeForTimeoffUser( exception.Name, allowedAsOfDate );
                    }

                    // The role builders set no owner ids, so they are filled in here; one record
                    // is saved per enabled type per employee.
                    employeeTimeoff.EmployeeId = employee.Identity.ToString();
                    employeeTimeoff.ExceptionTypeId = exception.Identity.ToString();
                    employeeTimeoff.IsAllowed = 1;
                    employeeTimeoff.LastChangedOn = DateTime.Now;
                    BaseRepository.Save( employeeTimeoff );
                }
            }
        }
        #endregion Employee TimeOff type

        #region HolidayCalendar Creation

        /// <summary>
        /// Creates the holidy calendar with details from XML data.
        /// </summary>
        private static void CreateHolidayCalendar()
        {
            // Non-migration mode: every calendar and holiday in the embedded XML is created anew.
            CreateHolidayCalendar( false );
        }

        /// <summary>
        /// Creates the holidy calendar with details from XML data.
        /// </summary>
        private static void CreateHolidayCalendar( bool isFromMigration )
        {
            #region XML PARSING

            // The XML yields two tables: the first holds calendars and the second their holidays,
            // linked by a Holiday_Id column.
            DataSet xmlDataSet = new DataSet();
            xmlDataSet.ReadXml( new StringReader( DataGeneratorConstants.HolidayCalendarsXML ) );

            // An empty filter expression returns every row.
            DataRow[] holidayDetailRows = xmlDataSet.Tables[0].Select( "" );

            String filter;
            DateTime holidayDate;
            String holidayName;
            String holidayIconName;

            // Set for each calendar in migration mode, and only when the calendar is found. When a
            // name is not found, the null check below keeps the previous calendar's flag from
            // being used.
            bool IsHolidayCalendarForYear2007Exist = false;

            foreach ( DataRow holidayRow in holidayDetailRows )
            {
                // Holiday_Id is inserted without quotes, so the filter expects a numeric id.
                filter = "Holiday_Id = " + holidayRow["Holiday_Id"].ToString();

                HolidayCalendar holidayCalendar;

                if ( isFromMigration )
                {
                    // Migration matches calendars by their XML name. A name with no calendar in
                    // the database leaves holidayCalendar null, and its holidays are skipped.
                    holidayCalendar = HolidayCalendarRepository.FindByName( holidayRow["name"].ToString() );

                    if ( holidayCalendar != null )
                    {
                        IsHolidayCalendarForYear2007Exist = HolidayCalendarRepository.HasHolidaysForYear2007( holidayCalendar );
                    }
                }
                else
                {
                    // Saved before its holidays so that its Identity is available as their
                    // calendar id.
                    holidayCalendar = new HolidayCalendar();
                    holidayCalendar.Name = holidayRow["name"].ToString();
                    holidayCalendar.Enabled = true;
                    BaseRepository.Save( holidayCalendar );
                }

                DataRow[] holidays = xmlDataSet.Tables[1].Select( filter );

                foreach ( DataRow holiday in holidays )
                {
                    // ParseExact with yyyy-M-d accepts one- or two-digit months and days. The
                    // invariant format info keeps parsing independent of the machine's culture.
                    holidayDate = DateTime.ParseExact( holiday["date"].ToString(),
                            "yyyy-M-d",
                            System.Globalization.DateTimeFormatInfo.InvariantInfo );

                    holidayName = holiday["name"].ToString();

                    holidayIconName = holiday["image"].ToString();

                    if ( isFromMigration )
                    {
                        // Migration adds only holidays dated 2007, only to calendars found by
                        // name, and only when that calendar has none for 2007 yet, so running it
                        // again adds no duplicates.
                        if ( !IsHolidayCalendarForYear2007Exist && holidayDate.Year == 2007 && holidayCalendar != null )
                        {
                            InsertHolidayCalendar( holidayCalendar, holidayDate, holidayName, holidayIconName );
                        }
                    }
                    else
                    {
                        // Uses the identity assigned when the calendar was saved above.
                        CreateHoliday( holidayCalendar.Identity.ToString(), holidayDate, holidayName, holidayIconName );
                    }
                }
            }
            #endregion XML PARSING
        }

        /// <summary>
        /// Builds and saves one holiday row from a calendar id string; InsertHolidayCalendar below
        /// writes the same fields from a calendar object.
        /// </summary>
        private static void CreateHoliday( string holidayCalendarId, DateTime holidayDate, string description, string icon )
        {
            HolidayCalendarDetails holidayCalendarDetails = new HolidayCalendarDetails();
            holidayCalendarDetails.Description = description;
            holidayCalendarDetails.HolidayCalendarId = holidayCalendarId.ToString();
            holidayCalendarDetails.HolidayDate = holidayDate;
            holidayCalendarDetails.IconName = icon;
            BaseRepository.Save( holidayCalendarDetails );
        }

        private static void InsertHolidayCalendar( HolidayCalendar holidayCalendar, DateTime holidayDate,
                string description, string holidayImage )
        {
            HolidayCalendarDetails holidayCalendarDetail = new HolidayCalendarDetails();
            holidayCalendarDetail.HolidayCalendarId = holidayCalendar.Identity.ToString();
            holidayCalendarDetail.HolidayDate = holidayDate;
            holidayCalendarDetail.Description = description;
            holidayCalendarDetail.IconName = holidayImage;

            BaseRepository.Save( holidayCalendarDetail );
        }
        #endregion HolidayCalendar Creation

        #region Email Template Creation

        /// <summary>
        /// Creates email template with details from the XML data.
        /// </summary>
        private static void CreateEmailTemplateData()
        {
            // Non-migration mode: every template and every tag is created.
            CreateEmailTemplateData( false );
        }

        /// <summary>
        /// Creates email template with details from the XML data.
        /// </summary>
        private static void CreateEmailTemplateData( bool isFromMigration )
        {
            DataSet xmlDataSet = new DataSet();
            xmlDataSet.ReadXml( new StringReader( DataGeneratorConstants.EmailTemplateXML ) );
            // Composite format that takes each template's numeric id to select its tags from the
            // second table.
            String filter = "EmailTemplate_Id = {0}";

            foreach ( DataRow emailTemplateRow in xmlDataSet.Tables[0].Rows )
            {
                int emailTemplateId = Convert.ToInt32( emailTemplateRow["EmailTemplate_Id"].ToString() );
                // The numeric NotificationType column is cast straight to the enum; templates are
                // looked up and tags keyed by this value, not by the XML id.
                Constants.NotificationType notifType = (Constants.NotificationType)Convert.ToInt32( emailTemplateRow["NotificationType"].ToString() );
                string description = emailTemplateRow["Description"].ToString();
                // Convert.ToBoolean on a string accepts only "True" or "False" in any case; other
                // text throws.
                bool enabled = Convert.ToBoolean( emailTemplateRow["Enabled"].ToString() );
                string subject = emailTemplateRow["Subject"].ToString();
                string replyTo = emailTemplateRow["ReplyTo"].ToString();
                // Removes tabs and each pair of spaces in turn, which strips the XML indentation.
                // A run of N spaces keeps N mod 2 of them: three become one, four become none.
                string body = emailTemplateRow["Body"].ToString().Replace( "  ", string.Empty ).Replace( "\t", string.Empty );

                DataRow[] templateTags = xmlDataSet.Tables[1].Select( string.Format( filter, emailTemplateId ) );

                foreach ( DataRow templateTag in templateTags )
                {
                    string tagName = templateTag["Name"].ToString();
                    string definition = templateTag["Definition"].ToString();
                    int order = Convert.ToInt32( templateTag["Order"].ToString() );

                    // In migration, only tags missing for this notification type and name are
                    // added; otherwise every tag is created without checking for existing ones.
                    if ( isFromMigration )
                    {
                        InsertNewlyAddedTags( notifType, tagName, definition, order );
                    }
                    else
                    {
                        CreateTemplateTags( notifType, tagName, definition, order );
                    }
                }

                // The lookup is by notification type, not by description text.
                EmailTemplate existingTemplate = EmailTemplateRepository.FindByName( notifType );

                // Migration updates only the default subject, default body and description of an
                // existing template, leaving its active Body, Subject and ReplyTo untouched. A
                // template missing during migration is created like a new one.
                if ( isFromMigration && existingTemplate != null )
                {
                    UpdateEmailTemplate( notifType, body, subject, description, existingTemplate );
                }
                else
                {
                    CreateEmailTemplate( notifType, body, subject, replyTo, description, enabled );
                }
            }
        }

        /// <summary>
        /// The same body, subject and reply-to fill both the active and the default fields, so a
        /// new template starts identical to its defaults.
        /// </summary>
        internal static void CreateEmailTemplate( Constants.NotificationType notifType, string body,
                  string subject, string replyTo, string description, bool enabled )
        {
            EmailTemplate emailTemplate = new EmailTemplate();
            emailTemplate.NotificationType = (int)notifType;
            emailTemplate.DefaultTemplate = body;
            emailTemplate.Body = body;
            emailTemplate.MessageSendDate = 5;
            emailTemplate.ReplyTo = replyTo;
            emailTemplate.Subject = subject;
            emailTemplate.Description = description;
            emailTemplate.BodyFormat = 1;
            emailTemplate.Enabled = enabled;
            emailTemplate.DefaultSubject = subject;
            emailTemplate.DefaultReplyTo = replyTo;

            BaseRepository.Save( emailTemplate );
        }

        /// <summary>
        /// Saves one tag row per call, with no check for an existing tag of the same name.
        /// </summary>
        internal static void CreateTemplateTags( Constants.NotificationType notificationType,
               string tageName, string definition, int tagOrder )
        {
            TemplateTag templateTag = new TemplateTag();
            templateTag.NotificationType = (int)notificationType;
            templateTag.Name = tageName;
            templateTag.Definition = definition;
            templateTag.TagOrder = tagOrder;

            BaseRepository.Save( templateTag );
        }
        #endregion Email Template Creation

        #region Group Creation

        /// <summary>
        /// Creates the group sets with Groups
        /// </summary>
        /// <param name="allGroutps"></param>
        private static void CreateGroupSet( bool allGroutps )
        {
            // The Department set is created on every run; its groups and the Location set with its
            // groups are created only when allGroutps is true.
            GroupSet groupSet = new GroupSet();
            groupSet.Name = "Department";
            groupSet.Description = "Department";
            groupSet.Enabled = true;

            BaseRepository.Save( groupSet );

            if ( !allGroutps )
                return;

            // Codes 100 to 105 are assigned in creation order across both sets.
            CreateGroup( groupSet.Identity.ToString(), "Administration", "100" );

            // defaultAssociation is raised only around Engineering and New York, so CreateGroup
            // records just those two ids in defaultEmployeeGroupAssociationIds. The flag must be
            // lowered right after, or later groups would be recorded too.
            defaultAssociation = true;
            CreateGroup( groupSet.Identity.ToString(), "Engineering", "101" );
            defaultAssociation = false;

            CreateGroup( groupSet.Identity.ToString(), "Human Resources", "102" );

            groupSet = new GroupSet();
            groupSet.Name = "Location";
            groupSet.Description = "Location";
            groupSet.Enabled = true;

            BaseRepository.Save( groupSet );

            defaultAssociation = true;
            CreateGroup( groupSet.Identity.ToString(), "New York", "103" );
            defaultAssociation = false;

            CreateGroup( groupSet.Identity.ToString(), "Los Angeles", "104" );
            CreateGroup( groupSet.Identity.ToString(), "Chicago", "105" );
        }

        /// <summary>
        /// Creates the group with the given details.
        /// </summary>
        /// <param name="groupSetId"></param>
        /// <param name="name"></param>
        /// <param name="code"></param>
        private static void CreateGroup( string groupSetId, string name, string code )
        {
            Group group = new Group();
            group.Name = name;
            group.Description = name;
            group.Code = code;
            // Each group is enabled and shares request information within the group but not across
            // groups.
            group.Enabled = true; group.EnableSharingTORInformation = true; group.EnableSharingTORInformationAcrossGroups = false;
            group.GroupSetId = groupSetId;
            BaseRepository.Save( group );

            // The id exists only after Save. The list is static and kept for the life of the
            // process, so each further run appends more ids.
            if ( defaultAssociation )
            {
                defaultEmployeeGroupAssociationIds.Add( group.Identity.ToString() );
            }
        }
        #endregion Group Creation

        #region Group Permission Association

        /// <summary>
        /// Creates the permission type group association
        /// with default value.
        /// </summary>
        private static void CreatePermissioTypeGroupAssociation()
        {
            // Writes one row per permission type per group in every set: with all sample groups,
            // five types times six groups gives 30 rows.
            PermissionType[] permissionTypes = PermissionTypeRepository.FindAll();
            GroupSet[] groupSets = GroupSetRepository.FindAll();
            Group[] groups;

            foreach ( PermissionType permissionType in permissionTypes )
            {
                foreach ( GroupSet groupSet in groupSets )
                {
                    groups = GroupRepository.FindByGroupSetId( groupSet.Identity.ToString() );

                    foreach ( Group group in groups )
                    {
                        PermissionTypeGroupAssociation permissionTypeGroupAssociation
                            = new PermissionTypeGroupAssociation();

                        permissionTypeGroupAssociation.GroupId = group.Identity.ToString();
                        permissionTypeGroupAssociation.GroupSetId = groupSet.Identity.ToString();
                        permissionTypeGroupAssociation.PermissionTypeId = permissionType.Identity.ToString();
                        permissionTypeGroupAssociation.ViewPermission = false;
                        permissionTypeGroupAssociation.EditPermission = false;
                        permissionTypeGroupAssociation.DeletePermission = false;

                        // Administrator gets view, edit and delete everywhere, and Time Off User
                        // gets nothing. Every other type (Supervisor, Manager, root) gets view
                        // only on Engineering and New York.
                        if ( permissionType.Name.Equals( "Administrator" ) )
                        {
                            //administrator can view all
                            permissionTypeGroupAssociation.ViewPermission = true;
                            permissionTypeGroupAssociation.EditPermission = true;
                            permissionTypeGroupAssociation.DeletePermission = true;
                        }
                        else if ( !permissionType.Name.Equals( "Time Off User" ) )
                        {
                            //timeoff user cannot view any group

                            if ( group.Name.Equals( "Engineering" ) || group.Name.Equals( "New York" ) )
                            {
                                //manager and supervisor can view Engineering and New York groups
                                permissionTypeGroupAssociation.ViewPermission = true;
                            }
                        }
                        BaseRepository.Save( permissionTypeGroupAssociation );
                    }
                }
            }
        }

        /// <summary>
        /// Creates group set and group association
        /// </summary>
        private static void UpdateGroupPermissionAssociations()
        {
            // Update the group set_group_association table for existing GroupSet
            GroupSet[] groupSets = GroupSetRepository.FindAll();
            // The admin is looked up by adminUserName, which may have been customised. Either user
            // may be absent, depending on which sample rows were imported, and is then skipped.
            User adminUser = UserRepository.FindByUserName( adminUserName );
            User rootUser = UserRepository.FindByUserName( "root" );

            // A null or empty result leaves this step doing nothing.
            if ( ( groupSets != null ) && ( groupSets.Length > 0 ) )
            {
                foreach ( GroupSet groupSet in groupSets )
                {
                    if ( adminUser != null )
                        GroupSetRepository.SaveGroupSetAndIsNew( groupSet, adminUser.Identity.ToString(), true );
                    if ( rootUser != null )
                        GroupSetRepository.SaveGroupSetAndIsNew( groupSet, rootUser.Identity.ToString(), true );
                }
            }
        }

        /// <summary>
        /// Create Employee Group Association
        /// </summary>
        /// <param name="employeeId"></param>
        /// <param name="roleName"></param>
        private static void CreateEmployeeGroupAssociation( string employeeId, string roleName )
        {
            // Administrators join the groups named Administration and New York. Time Off Users and
            // Supervisors join the groups recorded by CreateGroupSet (Engineering and New York).
            // Managers join Human Resources and New York, but only when Human Resources exists.
            // Other roles get no rows.
            EmployeeGroupAssociation employeeGroupAssociation;

            if ( roleName.Equals( "Administrator" ) )
            {
                ArrayList groupNames = new ArrayList();
                groupNames.Add( "Administration" );
                groupNames.Add( "New York" );

                Group[] groups = GroupRepository.FindAll();

                foreach ( Group group in groups )
                {
                    // ArrayList.IndexOf compares with Equals, so group names must match exactly,
                    // case included.
                    if ( groupNames.IndexOf( group.Name ) >= 0 )
                    {
                        employeeGroupAssociation = new EmployeeGroupAssociation();
                        employeeGroupAssociation.GroupId = group.Identity.ToString();
                        employeeGroupAssociation.GroupSetId = group.GroupSet.Identity.ToString();
                        employeeGroupAssociation.EmployeeId = employeeId;

                        BaseRepository.Save( employeeGroupAssociation );
                    }
                }
            }
            else if ( roleName.Equals( "Time Off User" ) || roleName.Equals( "Supervisor" ) )
            {
                foreach ( String groupId in defaultEmployeeGroupAssociationIds )
                {
                    // Each stored id is looked up again so that the group's set id can be read.
                    Group group = GroupRepository.FindById( groupId );
                    employeeGroupAssociation = new EmployeeGroupAssociation();
                    employeeGroupAssociation.GroupId = group.Identity.ToString();
                    employeeGroupAssociation.GroupSetId = group.GroupSet.Identity.ToString();
                    employeeGroupAssociation.EmployeeId = employeeId;

                    BaseRepository.Save( employeeGroupAssociation );
                }
            }
            else if ( roleName.Equals( "Manager" ) )
            {
                Group group = GroupRepository.FindByName( "Human Resources" );

                if ( group != null )
                {
                    employeeGroupAssociation = new EmployeeGroupAssociation();
                    employeeGroupAssociation.GroupId = group.Identity.ToString();
                    employeeGroupAssociation.GroupSetId = group.GroupSet.Identity.ToString();
                    employeeGroupAssociation.EmployeeId = employeeId;

                    BaseRepository.Save( employeeGroupAssociation );

                    group = GroupRepository.FindByName( "New York" );

                    employeeGroupAssociation = new EmployeeGroupAssociation();
                    employeeGroupAssociation.GroupId = group.Identity.ToString();
                    employeeGroupAssociation.GroupSetId = group.GroupSet.Identity.ToString();
                    employeeGroupAssociation.EmployeeId = employeeId;

                    BaseRepository.Save( employeeGroupAssociation );
                }
            }
        }
        #endregion Group Permission Association

        #region Employee Email Notification

        /// <summary>
        /// Create Employee Email Notification
        /// </summary>
        /// <param name="employeeId"></param>
        /// <param name="roleName"></param>
        private static void CreateEmployeeEmailNotifications( String employeeId, String roleName )
        {
            // Administrators and Supervisors get one row for every notification type, and Time Off
            // Users and Managers get the two defaults. Any other role, such as root, gets none.
            Belveren.WTO.Util.EmailNotificationType[] notificationTypes = Belveren.WTO.Util.EmailNotificationType.GetAllNotifications();

            if ( roleName.Equals( "Administrator" ) || roleName.Equals( "Supervisor" ) )
            {
                foreach ( Belveren.WTO.Util.EmailNotificationType emailNotificationType in notificationTypes )
                {
                    EmployeeEmailNotification employeeEmailNotification = new EmployeeEmailNotification();
                    employeeEmailNotification.EmployeeId = employeeId;
                    employeeEmailNotification.EmailNotifications
                        = (Constants.NotificationType)Convert.ToInt32( emailNotificationType.NotificationId );

                    BaseRepository.Save( employeeEmailNotification );
                }
            }
            else if ( roleName.Equals( "Time Off User" ) || roleName.Equals( "Manager" ) )
            {
                EmployeeEmailNotification employeeEmailNotification = new EmployeeEmailNotification();
                employeeEmailNotification.EmployeeId = employeeId;
                employeeEmailNotification.EmailNotifications
                    = Constants.NotificationType.SubmissionByEmployee; //this is the default notification

                BaseRepository.Save( employeeEmailNotification );

                employeeEmailNotification = new EmployeeEmailNotification();
                employeeEmailNotification.EmployeeId = employeeId;
                employeeEmailNotification.EmailNotifications
                    = Constants.NotificationType.ApprovalByEmployee; //this is the default notification

                BaseRepository.Save( employeeEmailNotification );
            }
        }
        #endregion Employee Email Notification

        #region For Migration
        /// <summary>
        /// Creates the default holiday calendar and email templates after the migration
        /// </summary>
        public static void ConfigDefaultDataAfterMigration()
        {
            // insert all the missing and updated email templates
            UpdateEmailTemplateAfterMigration();

            // insert missing holiday calendar data
            InsertHolidayCalendarAfterMigration();

            //Add the additional actions to the root permission type
            ChangePasswordToRoot();

        }

        /// <summary>
        /// Updates the email template after latest migration.
        /// </summary>
        private static void UpdateEmailTemplateAfterMigration()
        {
            // Migration mode: adds missing tags, updates the defaults of existing templates and
            // creates templates that are missing.
            CreateEmailTemplateData( true );
        }

        /// <summary>
        /// Inserts the newly added Email Template tags.
        /// </summary>
        /// <param name="notifType">Notification type.</param>
        /// <param name="tagName">New tag name.</param>
        /// <param name="tagDefinition">New tag definition.</param>
        /// <param name="tagOrder">New tag Display order.</param>
        private static void InsertNewlyAddedTags( Constants.NotificationType notifType, String tagName, String tagDefinition, int tagOrder )
        {
            // Existing tags are left as they are; a tag is inserted only when its notification
            // type and name pair is absent.
            TemplateTag tag = TemplateTagRepository.FindByNotifTypeTageName( notifType, tagName );

            if ( tag == null )
            {
                tag = new TemplateTag();

                tag.Name = tagName;
                tag.Definition = tagDefinition;
                tag.TagOrder = tagOrder;
                tag.NotificationType = (int)notifType;

                BaseRepository.Save( tag );
            }
        }

        /// <summary>
        /// Updates the Email Template in the existing instance to the new values.
        /// </summary>
        /// <param name="notifType">EmailTemplate notification type.</param>
        /// <param name="body">Template body.</param>
        /// <param name="subject">Emailtemplate subject.</param>
        /// <param name="description">Email template description.</param>
        /// <param name="emailTemplate">The current instance of this Email Template.</param>
        private static void UpdateEmailTemplate( Constants.NotificationType notifType, string body, string subject, string description, EmailTemplate emailTemplate )
        {
            // Only the description, default subject and default body change; the type is written
            // back with the value the template was found by.
            emailTemplate.NotificationType = (int)notifType;
            emailTemplate.Description = description;
            emailTemplate.DefaultSubject = subject;
            emailTemplate.DefaultTemplate = body;

            BaseRepository.Save( emailTemplate );
        }

        /// <summary>
        /// Inserts the holiday calendar for 2007, if there is no holiday calendar for 2007 exist.
        /// </summary>
        private static void InsertHolidayCalendarAfterMigration()
        {
            // Migration mode adds 2007 holidays to existing calendars that lack them; calendars
            // missing by name are not created.
            CreateHolidayCalendar( true );
        }

        /// <summary>
        /// Adds the additional actions to the root permission type.
        /// </summary>
        private static void ChangePasswordToRoot()
        {
            // Adds two actions to the root permission type, personal preferences and
            // change-password on employee editing, and saves it; no password value changes. If no
            // root type exists, nothing happens, and how repeated additions are stored on later
            // runs is up to AddAction.
            PermissionType permissionType = PermissionTypeRepository.FindByName( ROOT_NAME );

            if ( permissionType != null )
            {
                permissionType.AddAction( Action.GetAction( Constants.ActionId.NavigatePersonalPreferences, Constants.ActionItemId.NotSpecified ) );
                permissionType.AddAction( Action.GetAction( Constants.ActionId.NavigateEditEmployees, Constants.ActionItemId.ChangePassword ) );
                BaseRepository.Save( permissionType );
            }
        }
        #endregion For Migration
    }
}
