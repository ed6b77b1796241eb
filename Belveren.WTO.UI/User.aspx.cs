/*
 * Creates or edits one employee together with its login user: basic fields, permission types,
 * group memberships, email notifications and time-off assignments. On first load PopulatePage
 * fills the dropdowns and repeaters from the repositories, and when the query string carries an
 * id, EditPopulate loads the existing user into them. That id is kept in ViewState["IdToSave"], so
 * every later postback and binding handler can tell create mode from edit mode. Time-off rows are
 * staged in Session["EmployeeTOTs"] by PopulateTimeOffs, redrawn on each postback by
 * BindLatestAccruals, and read back on save by EmployeeTimeOffTypesToSave. IsSaved gathers every
 * tab and hands it to EmployeeRepository.SaveUserAndEmployee in one call, and both save buttons
 * redirect only when that succeeds.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.Resources;
using System.Text;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;

using Belveren.Platform.Model;
using Belveren.Platform.Persistence;
using Belveren.Platform.Util;
using Belveren.Platform.Web.Controls;
using Belveren.WTO;
using Belveren.WTO.Globalization;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Belveren.WTO.Security;
using Belveren.WTO.UI;
using Belveren.WTO.UI.Help;
using Belveren.WTO.Util;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Belveren.WTO.UI.UserControls;
using System.Web.UI.WebControls;

namespace Belveren.WTO.UI 
{
    /// <summary>
    /// Page class whose protected control fields are matched to the markup by ID; Authenticate
    /// satisfies IAuthenticate.
    /// </summary>
    public class UserPage : BasePage, IAuthenticate
    {

        //( Controls Declaration Start

        protected Label LblPageTitle;
        /// <summary>
        /// Message area shared by several paths: IsSaved writes validation and save errors,
        /// PopulateTimeOffs writes notices about time-off settings it reset, and Page_Load writes
        /// the save-and-add-more confirmation.
        /// </summary>
        protected MessageArea MsgError;
        protected Label LblMandatoryCaption2;
        protected Label LblFirstName;
        protected Label LblMandatory1;
        protected TextBox txtFirstName;
        protected Label LblLastName;
        protected Label LblMandatory2;
        protected TextBox txtLastName;
        protected Label LblEmail;
        protected TextBox txtEmail;
        protected Label LblUserName;
        protected Label LblMandatory3;
        protected TextBox txtUserName;
        protected Label LblPassword;
        protected Label LblMandatory4;
        /// <summary>
        /// Password box whose text IsSaved compares with txtConfirmPassword; under Windows
        /// authentication its row is hidden and a new user gets a fixed placeholder value.
        /// </summary>
        protected PasswordBox txtPassword;
        protected Label lblConfirmPassword;
        protected Label Label12;
        protected PasswordBox txtConfirmPassword;
        protected Label LblEmployeeId;
        protected TextBox txtEmployeeId;
        protected Label LblEnabled;
        /// <summary>
        /// Enabled flag for the employee; when it is checked for an employee who was not enabled
        /// before, IsSaved runs the license seat check.
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox CbxEnabled;
        //( end

        protected TextBox txtCurrentTab;
        //( Repeater Starts
        protected Repeater permissionTypeList;
        /// <summary>
        /// One item per group set; each item holds a DataGrid of that set's groups and a hidden
        /// label with the set id, filled by RptGroups_ItemDataBound and read back by
        /// GetAssignedGroupsForSaving.
        /// </summary>
        protected Repeater RptGroups;
        //( Repeater End

        protected Label LblEmployeeType;
        /// <summary>
        /// Employee type list; the first entry is blank with an empty value, and EditPopulate may
        /// append a disabled type at the end.
        /// </summary>
        protected DropDownList DdlEmployeeType;
        protected Label LblSupervisor;
        /// <summary>
        /// Supervisor list whose values are EmployeeCode strings; the blank first entry stands for
        /// no supervisor and is what ReportingTo receives when nothing is chosen.
        /// </summary>
        protected DropDownList DdlSupervisor;
        protected Label LblHoursPerDay;
        protected Label LblMandatory6;
        /// <summary>
        /// Hours-per-day text; besides being saved, it is parsed during time-off binding and on
        /// postbacks to convert balances for display, so it must hold a number by the time those
        /// run.
        /// </summary>
        protected TextBox TbxHoursPerDay;
        protected Label LblJoinDate;
        /// <summary>
        /// Date picker whose date is saved as the employee's joining date; its client entry box id
        /// is also passed in the time-off window URL.
        /// </summary>
        protected DatePicker projectStartDate;
        /// <summary>
        /// Notification checkboxes; each row carries its notification id in a hidden input named
        /// hdnemilaNotificationId.
        /// </summary>
        protected Repeater rptEmailNotifications;
        protected RiButton submitButton;
        protected RiButton SaveAndAddMore;
        protected RiButton cancelButton;
        protected TopCap TopCap1;
        /// <summary>
        /// One row per exception type; each checkbox carries the type id in its value attribute,
        /// and the row's labels show effective date, initial balance, accrual and reset summaries.
        /// </summary>
        protected Repeater rptTimeOffs;
        protected Label LblNoGroups;
        protected Label lblNoPermissionTypes;
        protected Label LblNoTimeOffs;
        protected Label LblMandatory7;
        protected Label LblMandatory8;
        protected Label LblHolidayCalendar;
        protected DropDownList DdlHolidayCalendar;
        protected HtmlGenericControl BodyUser;
        protected Label LblSecurity;
        protected Literal LtPageTitle;
        protected Label lblNoEmailNotifications;
        protected HtmlInputHidden hdnReset;
        protected HtmlInputHidden hdnEffectiveDate;
        protected HtmlInputHidden hdnInitialBalance;
        protected HtmlInputHidden hdnAccruals;
        protected HtmlInputHidden hdnResetId;
        protected HtmlInputHidden hdnEffectiveDateId;
        protected HtmlInputHidden hdnInitialBalanceId;
        protected HtmlInputHidden hdnAccrualsId;
        /// <summary>
        /// Hidden copy of the hours per day, set to the system default or to the employee's own
        /// hours, and passed by client id to the time-off window script.
        /// </summary>
        protected HtmlInputHidden hdnDefaultHoursPerDay;
        protected Label LblWeekDays;
        /// <summary>
        /// Row holding the password fields; hidden when the site uses Windows authentication.
        /// </summary>
        protected HtmlTableRow PasswordRow;
        protected Label LblCostPerHour;
        /// <summary>
        /// Cost per hour text; a blank box is stored as -1 and shown back as blank.
        /// </summary>
        protected TextBox TbxCostPerHour;
        /// <summary>
        /// Marker for the email field, hidden through CSS visibility when no notification is
        /// checked so the layout keeps its place; client script toggles it when a notification box
        /// is clicked.
        /// </summary>
        protected Label lblEmailMandatory;
        // Controls Declaration End.. )

        private double defaultHoursPerDay = -1d;
        /// <summary>
        /// Ids used to tick permission checkboxes in EditPopulate: every listed id when creating,
        /// the user's assigned ids when editing. It is only set inside PopulatePage, so it holds
        /// nothing on postbacks.
        /// </summary>
        private string[] permissionTypeIds;
        /// <summary>
        /// Notification ids already assigned to the employee, as decimal strings that match
        /// NotificationId; empty for a new employee. GetExistsingEmilaNotifications must fill it
        /// before PopulateEmailNotifications or EditPopulate reads it.
        /// </summary>
        private ArrayList emailNotificationIds;
        /// <summary>
        /// Set during binding whenever an email notification box ends up checked; PopulatePage
        /// reads it at the end to decide whether the email field is marked mandatory.
        /// </summary>
        private bool isEmailNotificationChecked = false;
        /// <summary>
        /// Time-off records loaded for the employee, or null for a new one. PopulateTimeOffs loads
        /// and adjusts them before binding the repeater, rptTimeOffs_ItemDataBound reads them, and
        /// EmployeeTimeOffTypesToSave reloads them on save.
        /// </summary>
        private EmployeeTimeOffType[] employeeTimeOffs;
        /// <summary>
        /// Id of the group set bound most recently by RptGroups_ItemDataBound.
        /// </summary>
        private string groupSetId;

        /// <summary>
        /// Page address with no query string, which opens the form in create mode.
        /// </summary>
        public new static string URL()
        {
            return "User.aspx";

        }
        /// <summary>
        /// Days-off selector; its layout is set in Page_Load and its selection comes from system
        /// preferences or from the employee.
        /// </summary>
        protected WeekDays WeekDaysControl;

        private const string holidaycalendar="Holidays for United States";

        /// <summary>
        /// Hours per day from the current system preferences, read at most once per page instance
        /// and cached in defaultHoursPerDay.
        /// </summary>
        private double DefaultHoursPerDay
        {
            get
            {
                // -1 is the not-yet-loaded marker; after the first read the cached value is
                // returned without another repository call.
                if (defaultHoursPerDay == -1) // find out default hours per day for user
                {
                    SystemPreferences systemPreferences = SystemPreferencesRepository.GetCurrentPreferences();
                    defaultHoursPerDay = systemPreferences.HoursPerDay;
                }

                return defaultHoursPerDay;
            }
        }

        /// <summary>
        /// Edit address for one user; for example URL("42") gives "User.aspx?id=42", with the id
        /// appended as given.
        /// </summary>
        public new static string URL(string id)
        {
            return URL() + "?id=" + id;
        }

        /// <summary>
        /// Runs on every request: the permission check, tab restore and week-days layout always
        /// happen; full population only on first load; the time-off summary refresh only on
        /// postbacks.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {          
            // Checked first, so a user with no employee rights is redirected before any repository
            // work or binding happens.
            Authenticate();
            this.AddHTMLHeaders();

            // A curTab request parameter wins and is remembered in ViewState; without it the
            // remembered tab is restored, so the chosen tab survives postbacks that do not send
            // it.
            if (Request.Params["curTab"] != null)
            {
                this.ViewState["curTab"] = Request.Params["curTab"];
                txtCurrentTab.Text = Request.Params["curTab"];
            }
            else if (this.ViewState["curTab"] != null)
            {
                txtCurrentTab.Text = (string)this.ViewState["curTab"];
            }

            // The layout settings are applied on every request, postbacks included.
            WeekDaysControl.RepeaterCoulmnsWidth = 3;
            WeekDaysControl.RepeaterDirection = RepeatDirection.Horizontal;


            if (!IsPostBack)
            {              
               
                // The user's date format is given to the picker before PopulatePage assigns the
                // joining date.
                this.SetDateFormat();
                PopulatePage();

                #region "Setting Initializations"
                SetTextInPage();
                // Client-side InitializeUserPage runs when the body loads; the attribute is only
                // added on first render.
                BodyUser.Attributes.Add("onload", "InitializeUserPage();");
                // Flag left by SaveAndAddMore_Click just before it redirects here; the
                // confirmation is shown once and the flag removed, so a later reload shows
                // nothing.
                if (Session["SaveAndAddMore"] != null)
                {
                    GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
                    MsgError.Content = MessageArea.MessageType.Information;
                    MsgError.Text=String.Format(globalizationHelper.GetUIString("SaveAndAddMore"),"Employee");
                    Session.Remove("SaveAndAddMore");
                }
                #endregion
            }

            //re-bind latest accruals
            else
            {
                // On postback the time-off labels are rebuilt from the rows held in
                // Session["EmployeeTOTs"], using the current hours-per-day text.
                BindLatestAccruals();
            }
        }

        private void SetDateFormat()
        {
            string dateFormat = UserDateFormat;
            projectStartDate.DateFormat = dateFormat.ToString();
        }

        public override HelpContext.Id HelpContext()
        {
            return Belveren.WTO.UI.Help.HelpContext.Id.User;
        }

        private User GetUser(String userId)
        {
            return UserRepository.FindById(userId);
        }

        public override void PopulatePage()
        {
            // Stored first because EditingUser, and through it GetPermissionTypes,
            // GetPermissionTypeIds and the binding handlers, decide between create and edit mode
            // from this ViewState entry, which postbacks also carry.
            ViewState["IdToSave"] = Request.Params["id"];
            User selectedUser = GetUser(Request.Params["id"]);


            // Visible for new users; hidden again further down when an id is present, so
            // save-and-add-more appears only in create mode.
            SaveAndAddMore.Visible = true;

            // Clears the basic fields and binds the holiday calendar list; it must run before the
            // preferences below select a calendar in that list.
            InitilizeControls();
            string userId = base.Request.Params["id"];
            Employee selectedEmployee = null;
            // An id that resolves to no user sets Session["IsError"] and sends the browser back to
            // the user list instead of showing an empty form.
            if (userId != null)
            {
                User user = UserRepository.FindById(userId);
                if (user == null)
                {
                    Session["IsError"] = true;
                    Response.Redirect(UserListPage.URL());
                    return;
                }
                else
                    selectedEmployee = EmployeeRepository.FindByUserId(userId);
                // The employee's id goes into the employeeId field, which IsSelectedGroup and
                // IsSelectedTimeOff use while the repeaters bind.
                employeeId = selectedEmployee.Identity.ToString();
            }

            PermissionType[] permissionTypes = GetPermissionTypes();

            permissionTypeList.DataSource = permissionTypes;
            permissionTypeList.DataBind();
            // Computed after binding; in edit mode the ids come from the user's associations, so
            // they can include types that are not listed.
            permissionTypeIds = GetPermissionTypeIds(permissionTypes);
            // A placeholder label stands in for an empty repeater.
            if (permissionTypeList.Items.Count < 1)
                lblNoPermissionTypes.Visible = true;
            else
                lblNoPermissionTypes.Visible = false;



            SystemPreferences systemPreferences;
            systemPreferences = SystemPreferencesRepository.GetCurrentPreferences();
            // Preference defaults for calendar and days off; in edit mode EditPopulate later
            // replaces both with the employee's own values.
            if (systemPreferences != null)
            {
                DdlHolidayCalendar.SelectedValue = systemPreferences.HolidayCalendarId;
                WeekDaysControl.SetSelectedDays(systemPreferences.WeekDaysOffNumber.ToString());
               

            }
            else //if systemPreferences has not been saved yet - Holiday Calendar should default to United States.
            {

                // With no saved preferences, the calendar is picked by its display text rather
                // than by id.
                DdlHolidayCalendar.Items.FindByText("Holidays for United States").Selected = true;
            }

            // The lists are bound before EditPopulate runs, because it selects values inside them.
            BindDdlEmployeeType();

            BindSupervisors();
            // Loads assigned notification ids first, because PopulateEmailNotifications adds
            // disabled assigned types from that list and EditPopulate ticks boxes from it.
            GetExistsingEmilaNotifications(selectedEmployee);
            PopulateEmailNotifications();

            // Binds group sets with knowledge of the employee, so sets and groups the employee
            // already belongs to stay visible even when disabled.
            InitGroup(selectedEmployee);

            if (base.Request.Params["id"] != null)
            {
                SaveAndAddMore.Visible = false;
                // Fills the fields and selections of the existing user after every list is bound.
                EditPopulate(selectedUser);
            }
            // Runs after EditPopulate because the time-off rows parse TbxHoursPerDay, which
            // EditPopulate sets to the employee's hours; for a new user the default set by
            // InitilizeControls is used.
            PopulateTimeOffs(selectedEmployee);
            AuthenticationMode currentAuthenticationMode = ReturnAuthenticationMode();
            // Windows authentication needs no password on the form: the row is hidden, and a new
            // user gets the same placeholder in both boxes so the equality check in IsSaved
            // passes.
            if ((currentAuthenticationMode == AuthenticationMode.Windows))//Windows
            {

                PasswordRow.Visible = false;
                if (base.Request.Params["id"] == null)

                {
                    txtPassword.Text = "password";
                    txtConfirmPassword.Text = "password";

                }
            }

            // The marker stays visible only when binding checked at least one notification; client
            // script takes over after that.
            if (!isEmailNotificationChecked)
                lblEmailMandatory.Style.Add("VISIBILITY", "hidden");
        }

        /// <summary>
        /// Returns the permission types shown on the Security tab, sorted with
        /// PermissionTypeSorter. A new user sees enabled types except root; an existing user sees
        /// every enabled type plus each disabled type still assigned to them, so current
        /// assignments remain visible. Each disabled type costs one association lookup.
        /// </summary>
        private PermissionType[] GetPermissionTypes()
        {
            PermissionType[] permissionTypes;
            if (!this.EditingUser())
            {
                permissionTypes = PermissionTypeRepository.FindAllEnabledExceptRoot();
            }
            else
            {
                //get all the permission type which is disabled but is assigned to user.
                permissionTypes = PermissionTypeRepository.FindAll();
                // This local list hides the repeater field of the same name within this method.
                ArrayList permissionTypeList = new ArrayList();
                bool useInList = false;
                foreach (PermissionType permissionType in permissionTypes)
                {
                    useInList = false;
                    if (!permissionType.Enabled)
                    {
                        //get all the assignments for this permission type and user
                        UserPermissionTypeAssociation userPermissionTypeAssociation =
                            UserPermissionTypeAssociationRepository.FindByUserAndPermissionType(Convert.ToString(this.ViewState["IdToSave"]), permissionType.Identity.ToString());
                        //if assignments exists then add this permission type to the list
                        if (userPermissionTypeAssociation != null)
                            useInList = true;
                    }
                    else
                    {
                        useInList = true;
                    }
                    if (useInList)
                        permissionTypeList.Add(permissionType);
                }
                permissionTypes = (PermissionType[])permissionTypeList.ToArray(typeof(PermissionType));
            }
            Array.Sort(permissionTypes, new PermissionTypeSorter());
            return permissionTypes;
        }

        /// <summary>
        /// In create mode returns the id of every listed type; in edit mode returns the
        /// PermissionTypeId of each of the user's associations. The result is stored in
        /// permissionTypeIds and searched by thisIdHasPermissionTypeIds.
        /// </summary>
        private string[] GetPermissionTypeIds(PermissionType[] permissionTypeList)
        {
            ArrayList permissionTypeIdList = new ArrayList();
            UserPermissionTypeAssociation[] userPermissionTypeAssociations;
            if (!this.EditingUser())
            {
                foreach (PermissionType permissionType in permissionTypeList)
                {
                    permissionTypeIdList.Add(permissionType.Identity.ToString());
                }
            }
            else
            {
                userPermissionTypeAssociations = UserPermissionTypeAssociationRepository.FindByUserId(Convert.ToString(this.ViewState["IdToSave"]));
                //Build up Id
                foreach (UserPermissionTypeAssociation item in userPermissionTypeAssociations)
                {
                    permissionTypeIdList.Add(item.PermissionTypeId);
                }
            }
            string[] permissionTypeIds = (string[])permissionTypeIdList.ToArray(typeof(System.String));
            return permissionTypeIds;
        }

        /// <summary>
        /// Fills the supervisor list with enabled employees who hold time-sheet approval rights,
        /// sorted by full name, with a blank entry first.
        /// </summary>
        private void BindSupervisors()
        {
            #region Binding All Supervisors with permission
            DataView dv = GetAllSupervisors();
            DdlSupervisor.Items.Clear();
            // Concatenating true gives the filter text "Enabled = True", which DataView filter
            // syntax reads as a boolean comparison.
            dv.RowFilter = "Enabled = " + true;
            dv.Sort = "EmployeeFullName";

            DdlSupervisor.DataSource = dv;
            DdlSupervisor.DataTextField = "EmployeeFullName";
            DdlSupervisor.DataValueField = "EmployeeCode";
            DdlSupervisor.DataBind();
            // Inserted after DataBind so the blank entry sits at index 0; EditPopulate falls back
            // to it.
            DdlSupervisor.Items.Insert(0, "");
            // The filter is cleared once the items have been copied into the list.
            dv.RowFilter = "";
            #endregion
        }

        /// <summary>
        /// Resets the Basic Info fields to their create-mode values and binds the holiday
        /// calendars.
        /// </summary>
        private void InitilizeControls()
        {
            //
            // Basic Info Tab.

            txtFirstName.Text = String.Empty;
            txtLastName.Text = String.Empty;
            txtUserName.Text = String.Empty;
            txtEmail.Text = String.Empty;
            txtEmployeeId.Text = String.Empty;
            CbxEnabled.Checked = true;
            // Both the visible box and the hidden copy receive the system default hours.
            TbxHoursPerDay.Text = DefaultHoursPerDay.ToString();
            TbxCostPerHour.Text = String.Empty;
            hdnDefaultHoursPerDay.Value = DefaultHoursPerDay.ToString();
            txtPassword.Text = "";
            // The value attribute is cleared as well as Text, so no earlier password is rendered
            // back into the page.
            txtPassword.Attributes["value"] = "";
            txtConfirmPassword.Attributes["value"] = "";
            //
            // Security Tab.
            //
            if (permissionTypeList.Items.Count > 0)
            {
                // When PopulatePage calls this before binding permissionTypeList, the repeater has
                // no items yet and this loop does nothing.
                foreach (RepeaterItem item in permissionTypeList.Items)
                {
                    CheckBox chkbxPermissionType = (CheckBox)item.FindControl("chkbxPermissionType");
                    chkbxPermissionType.Checked = false;
                }
            }
            // Only enabled calendars are bound, ordered with HolidayCalendarSorter.
            DdlHolidayCalendar.DataSource = this.GetHolidayCalendars();
            DdlHolidayCalendar.DataBind();
        }

        /// <summary>
        /// Binds enabled employee types sorted by name and inserts an empty item at index 0, which
        /// is the selection a new employee starts with.
        /// </summary>
        private void BindDdlEmployeeType()
        {
          

            EmployeeType[] employeeTypes = EmployeeTypeRepository.FindByEnabled(true);
            Array.Sort(employeeTypes, new EmployeeTypeNameSorter());

            DdlEmployeeType.DataTextField = "Name";
            DdlEmployeeType.DataValueField = "EmployeeTypeId";
            DdlEmployeeType.DataSource = employeeTypes;
            DdlEmployeeType.DataBind();
            ListItem item = new ListItem("", "");
            DdlEmployeeType.Items.Insert(0, item);
        }

        private DataTable GetAllGroupSets()
        {

            DataTable dt = new DataTable();
            dt.Columns.Add("Id");
            dt.Columns.Add("Name");

            ArrayList employeeIdList = new ArrayList();
            GroupSet[] groupSets = GroupSetRepository.FindAll();

            DataRow row;
            foreach (GroupSet groupSet in groupSets)
            {
                row = dt.NewRow();
                row["Id"] = groupSet.Identity.ToString();
                row["Name"] = groupSet.Name;
                dt.Rows.Add(row);
            }
            return dt;
        }

        /// <summary>
        /// Builds a view of employees who may approve time sheets, in three passes: collect ids of
        /// permission types containing the approve-time-sheet action, collect distinct user ids
        /// associated with any of them, then copy each such user's employee row from
        /// GetEmployeesWithDisplayName into a table with the same columns. A user holding two
        /// approval types appears twice among the associations but is added once. The returned view
        /// has no filter or sort; BindSupervisors applies both.
        /// </summary>
        private DataView GetAllSupervisors()
        {
            String disabledText = DisabledText;
            //get list of all users having Approve Time permission
            ArrayList allUsersWithApprovals = new ArrayList(); // contains the user ids that have the ApproveTimeSheets action
            ArrayList userIdList = new ArrayList();
            ArrayList permissionTypeList = new ArrayList();
            ArrayList permissionTypeWithApprovalList = new ArrayList();
            
            // Source view; its RowFilter is changed inside the last loop for each user.
            DataView supervisors = GetEmployeesWithDisplayName();
            PermissionType[] allPermissionTypes = PermissionTypeRepository.FindAll();
            foreach (PermissionType item in allPermissionTypes)
            {
                //Check if Action exist for the permissionType
                if (!permissionTypeList.Contains(item.Identity.ToString()) && item.Contains(Belveren.WTO.Security.Action.GetAction(Constants.ActionId.Approval, Constants.ActionItemId.APPROVE_TIME_SHEET)))
                {
                    //add the Id to the list of permission type Id's that contain the Actions action for timesheet
                    permissionTypeList.Add(item.Identity.ToString());
                }
            }

            // All associations are read once and matched in memory instead of being queried per
            // user.
            UserPermissionTypeAssociation[] userPermissionTypeList = UserPermissionTypeAssociationRepository.FindAll();

            foreach (UserPermissionTypeAssociation item in userPermissionTypeList)
            {
                //Check if the user is associated with the permissiontype having Action.ApproveTimeSheets and exists in the list of permission type Ids
                if (!allUsersWithApprovals.Contains(item.UserId)
                    && permissionTypeList.Contains(item.PermissionTypeId))
                {
                    allUsersWithApprovals.Add(item.UserId);
                }
            }

            // Same column names and types as the source, so ImportRow can copy rows across
            // directly.
            DataTable usersToReturnTable = new DataTable();
            foreach (DataColumn item in supervisors.Table.Columns)
            {
                // Create an ADO.NET DataColumn instance.
                usersToReturnTable.Columns.Add(new DataColumn(item.ColumnName, item.DataType));
            }
            //Check if the Id exists in the supervisor
            foreach (String item in allUsersWithApprovals)
            {
                // Narrows the source view to one user's rows; only the first match is copied, and
                // users without an employee row are skipped.
                supervisors.RowFilter = "SecurityUserId = '" + item.Trim() + "'";
                if (supervisors.Count > 0)
                {
                    usersToReturnTable.ImportRow(supervisors[0].Row);
                }
            }

            return usersToReturnTable.DefaultView;
        }

        /// <summary>
        /// Loads an existing user and employee into every tab. It runs after the lists are bound,
        /// because it selects items in them and ticks repeater checkboxes.
        /// </summary>
        private void EditPopulate(User user)
        {

            ArrayList list = new ArrayList();

            txtFirstName.Text = user.FirstName;
            txtLastName.Text = user.LastName;
            txtUserName.Text = user.UserName;
            txtEmail.Text = user.Email;
            txtPassword.Text = user.Authentication.Password;
            txtConfirmPassword.Text = user.Authentication.Password;            
            // Clears the selection made from the preferences, since a DropDownList with two
            // selected items fails when rendered; the employee's calendar is selected further
            // down.
            DdlHolidayCalendar.SelectedItem.Selected = false;
            // Remembered across postbacks so ChangingCurrentUserDetail can tell whether the
            // signed-in user is editing their own record.
            ViewState["OldUserName"] = user.UserName;

            Employee employee = EmployeeRepository.FindByUserId(user.Identity.ToString());
            txtEmployeeId.Text = Convert.ToString(employee.EmployeeId);
            CbxEnabled.Checked = employee.Enabled;

            TbxHoursPerDay.Text = Convert.ToString(employee.HoursPerDay);

            // -1 is the no-cost marker that CreateEmployeeWithInputData writes when the cost box
            // is blank or not a number; it is shown as an empty box.
            if (employee.CostPerHour != -1)
            {
                TbxCostPerHour.Text = Convert.ToString(employee.CostPerHour);
                
            }
            else
            {
                TbxCostPerHour.Text = String.Empty;
                
            }

            DdlHolidayCalendar.Items.FindByValue(employee.HolidayCalendarId).Selected = true;

            projectStartDate.SelectedDate = employee.JoiningDate;

            // Set values of WeekDays correctly
            this.WeekDaysControl.SetSelectedDays(employee.DaysOff.ToString());

            // The employee's type may be missing from the enabled-only list; it is then looked up
            // and appended, with DisabledText when disabled, so the current value can still be
            // selected. If it cannot be found, the blank first item is selected.
            if (DdlEmployeeType.Items.Count > 0)
            {
                if (DdlEmployeeType.Items.FindByValue(employee.EmployeeTypeId) == null)
                {
                    EmployeeType existingEmployeeType = EmployeeTypeRepository.FindById(employee.EmployeeTypeId);
                    if (existingEmployeeType != null)
                    {

                        String name = existingEmployeeType.Name;
                        if (!existingEmployeeType.Enabled)
                            name = name + DisabledText;


                        ListItem item = new ListItem(name, existingEmployeeType.EmployeeTypeId);
                        DdlEmployeeType.Items.Add(item);
                    }
                }
                if (DdlEmployeeType.Items.FindByValue(employee.EmployeeTypeId) != null)
                {
                    DdlEmployeeType.SelectedValue = employee.EmployeeTypeId;
                }
                else
                {
                    DdlEmployeeType.SelectedIndex = 0;
                }
            }

            // Each permission box is ticked when its hidden id is among permissionTypeIds and
            // unticked otherwise.
            ArrayList allPermissionTypeItems = new ArrayList(permissionTypeList.Items);
            foreach (RepeaterItem item in allPermissionTypeItems)
            {
                CheckBox chkbxPermissionType = (CheckBox)item.FindControl("chkbxPermissionType");
                HtmlInputControl hdnPermissionTypeId = (HtmlInputControl)(item.FindControl("hdnPermissionTypeId"));
                String permissionTypeId = hdnPermissionTypeId.Value;
                if (thisIdHasPermissionTypeIds(permissionTypeId))
                {
                    chkbxPermissionType.Checked = true;
                }
                else
                {
                    chkbxPermissionType.Checked = false;
                }
            }

            #region Email Notifications Tab.
            // Ticks the assigned notifications and records that one is checked, which keeps the
            // email field marked mandatory.
            foreach (RepeaterItem item in rptEmailNotifications.Items)
            {
                CheckBox chkbxEmailNotifications = (CheckBox)item.FindControl("chkbxEmailNotifications");
                HtmlInputControl hdnemilaNotificationId = (HtmlInputControl)(item.FindControl("hdnemilaNotificationId"));
                if (thisIdHasEmailNotificationIds(hdnemilaNotificationId.Value))
                {
                    chkbxEmailNotifications.Checked = true;
                    isEmailNotificationChecked = true;
                }
                else
                {
                    chkbxEmailNotifications.Checked = false;
                }
            }
            #endregion Email Notifications Tab.

            // A supervisor no longer in the list, for example one whose approval rights were
            // removed, falls back to the blank entry.
            if (DdlSupervisor.Items.Count > 0)
            {

                if (DdlSupervisor.Items.FindByValue(employee.ReportingTo) != null)
                {
                    DdlSupervisor.SelectedValue = employee.ReportingTo;
                }
                else
                {
                    DdlSupervisor.SelectedIndex = 0;
                }


            }
        }

        private bool IsNullOrEmptyString(string strValue)
        {
            return ((strValue == null) ||
                    (String.Empty == strValue));
        }

        /// <summary>
        /// InitializeComponent attaches the event handlers before base.OnInit runs.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
            txtUserName.MaxLength = 254;

        }

        /// <summary>
        /// Attaches the group and time-off repeater binding handlers, the three button clicks and
        /// Page_Load; only these handlers are attached here.
        /// </summary>
        private void InitializeComponent()
        {
            this.RptGroups.ItemDataBound += new RepeaterItemEventHandler(this.RptGroups_ItemDataBound);
            this.rptTimeOffs.ItemDataBound += new RepeaterItemEventHandler(this.rptTimeOffs_ItemDataBound);
            this.submitButton.Click += new ImageClickEventHandler(submitButton_Click);
            this.SaveAndAddMore.Click += new ImageClickEventHandler(this.SaveAndAddMore_Click);
            this.cancelButton.Click += new ImageClickEventHandler(cancelButton_Click);

            this.Load += new System.EventHandler(this.Page_Load);

        }

        /// <summary>
        /// Per permission type row: sets the checkbox caption, marks disabled types with
        /// DisabledText and the DisabledText CSS class, and stores the type id in a hidden input
        /// that EditPopulate and IsSaved read back. Header, footer and separator rows are skipped.
        /// </summary>
        protected void repeater_ItemDataBound(object source, RepeaterItemEventArgs e)
        {
            if ((e.Item.ItemType == ListItemType.Item) ||
                (e.Item.ItemType == ListItemType.AlternatingItem))
            {
                CheckBox chkbxPermissionType = (CheckBox)e.Item.FindControl("chkbxPermissionType");
                PermissionType permissionType = (PermissionType)e.Item.DataItem;
                HtmlInputControl hdnPermissionTypeId = (HtmlInputControl)(e.Item.FindControl("hdnPermissionTypeId"));
                if (permissionType.Enabled)
                    chkbxPermissionType.Text = Constants.CHECKBOX_TEXT_SPACE + permissionType.Name;
                else
                {
                    chkbxPermissionType.Text = Constants.CHECKBOX_TEXT_SPACE + permissionType.Name + DisabledText;
                    chkbxPermissionType.CssClass = "DisabledText";
                }
                hdnPermissionTypeId.Value = permissionType.Identity.ToString();
            }
        }

        /// <summary>
        /// Linear, case-sensitive search of permissionTypeIds for the given id.
        /// </summary>
        private bool thisIdHasPermissionTypeIds(string id)
        {
            for (int i = 0; i < this.permissionTypeIds.Length; i++)
            {
                if (this.permissionTypeIds[i].Equals(id))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Leaves for the user list only after a successful save; on failure the page renders again
        /// with MsgError filled.
        /// </summary>
        private void submitButton_Click(object sender, ImageClickEventArgs e)
        {

            if (IsSaved())
            {
                Response.Redirect(UserListPage.URL());
            }
        }

        /// <summary>
        /// Gathers every tab into a user, an employee and their associations and saves them
        /// together, returning true only when no message was produced. The permission check comes
        /// first, then the license seat check, then the input is copied and validated; the password
        /// and license outcomes are passed into SaveUserAndEmployee rather than ending the method
        /// early.
        /// </summary>
        private bool IsSaved()
        {
            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
            ArrayList forbiddenActions = GetForbiddenActions(Constants.ActionId.Employee);
            // The action checked depends on the mode: EDIT_EMPLOYEE when ViewState holds an id,
            // CREATE_EMPLOYEE otherwise.
            if (forbiddenActions.Contains(EditingUser() ? Constants.ActionItemId.EDIT_EMPLOYEE : Constants.ActionItemId.CREATE_EMPLOYEE))
            {
                Response.Redirect(Forbidden.URL());
                return false;
            }
            StringBuilder errorMessages = new StringBuilder();
            User user = null;
            // No stored id means a new user object; otherwise the stored user is reloaded from the
            // repository.
            if (this.ViewState["IdToSave"] == null)
            {
                user = new User();
            }
            else
            {
                user = UserRepository.FindById((string)this.ViewState["IdToSave"]);
            }

            //check whether the licence allows one more enabled employee
            WTOLicense license = new WTOLicense();
            ValidationResult licenseResult = license.ValidateLicense();
            bool canEnableEmployee = true;
            string licenseMessage = String.Empty;
            // The seat limit applies only when the license is valid, no more employees fit, the
            // box is checked and the employee was not already enabled, so re-saving an already
            // enabled employee is never blocked here. The outcome travels into the save call as
            // canEnableEmployee and licenseMessage.
            if (licenseResult.IsValid && !license.CanAddMoreEmployees() && CbxEnabled.Checked && !EmployeeWasEnabledBefore(user.Identity.ToString()))
            {
                licenseMessage = globalizationHelper.GetValidationString("EmployeeExceeded");
                canEnableEmployee = false;
            }

            user = CreateUserWithInputData(user);

            ArrayList selectedPermissionTypeIds = new ArrayList();
            foreach (RepeaterItem item in permissionTypeList.Items)
            {
                CheckBox chkbxPermissionType = (CheckBox)item.FindControl("chkbxPermissionType");
                HtmlInputControl hdnPermissionTypeId = (HtmlInputControl)(item.FindControl("hdnPermissionTypeId"));
                if (chkbxPermissionType.Checked)
                {
                    selectedPermissionTypeIds.Add(hdnPermissionTypeId.Value);
                }
            }

            bool holidayCalendarChanged;
            // holidayCalendarChanged comes back true only when an existing employee's calendar id
            // differs from the selection.
            Employee employee = CreateEmployeeWithInputData(user, out holidayCalendarChanged);

            string passwordMessage = String.Empty;
            GetOldPermissionTypeList(user);
            GetNewPermissionTypeList(user);
            if (!txtPassword.Text.Equals(txtConfirmPassword.Text))
            {
                passwordMessage = globalizationHelper.GetValidationString("UserConfirmPassword");
            }

            EmployeeGroupAssociation[] employeeGroupAssociations = GetAssignedGroupsForSaving();
            EmployeeEmailNotification[] employeeEmailNotifications = GetAssignedEmailNotificationsForSaving();
            ArrayList timeOffTypeList = EmployeeTimeOffTypesToSave(employee);
            EmployeeTimeOffType[] employeeTimeOffTypes = (EmployeeTimeOffType[])timeOffTypeList.ToArray(typeof(EmployeeTimeOffType));
            // Compares the stored supervisor with the current selection; always false for a new
            // employee.
            bool reportingToChanged = ReportingToChanged(user.Identity.ToString());

            // The cost range is checked before any repository write; when it fails, nothing is
            // saved.
            if (IsValidCostPerHour(employee.CostPerHour))
            {
                ValidationResult saveResult = EmployeeRepository.SaveUserAndEmployee(employee, user, employeeGroupAssociations, employeeEmailNotifications, employeeTimeOffTypes, reportingToChanged, selectedPermissionTypeIds, passwordMessage, holidayCalendarChanged, canEnableEmployee, licenseMessage);
                if (saveResult.IsValid)
                {
                    if (!EditingUser())
                    {
                        // Only new users receive the welcome mail, and only after the save
                        // succeeded.
                        SendMailToEmployee(user);
                    }
                    // When the signed-in user edited their own record, the forms cookie is
                    // reissued under the user name just saved.
                    if (ChangingCurrentUserDetail())
                    {
                        RefreshFormCookie(user);
                    }
                }
                else
                {
                    errorMessages.Append(saveResult.AllMessagesAsString("<br>"));
                }
            }
            else
            {
                errorMessages.Append(globalizationHelper.GetValidationString("EmployeeCostPerHour"));
            }

            // Success is decided solely by whether any message text was gathered.
            MsgError.Text = errorMessages.ToString();
            if (MsgError.Text.Length > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A blank box is accepted; otherwise the parsed cost must lie between 0 and 99999999999.
        /// Text that did not parse was stored as -1 and so fails: "abc" gives -1 and an error, ""
        /// passes, "12.5" passes.
        /// </summary>
        private bool IsValidCostPerHour(double costPerHour)
        {
            if (TbxCostPerHour.Text.Equals(String.Empty))
            {
                return true;
            }
            if ((costPerHour > 99999999999d) || (costPerHour < 0))
            {
                return false;
            }
            return true;
        }

        private Boolean NewPermissionHasPermissionOfApprovals(ArrayList newPermissionList)
        {
            foreach (String id in newPermissionList)
            {
                PermissionType permissionType = PermissionTypeRepository.FindById(id);
                Belveren.WTO.Security.Action[] actions = permissionType.Actions;
                foreach (Belveren.WTO.Security.Action action in actions)
                {
                    if (action.Equals(Belveren.WTO.Security.Action.GetAction(Constants.ActionId.Approval, Constants.ActionItemId.APPROVE_TIME_SHEET)))
                        return true;
                }
            }
            return false;
        }

        private String GetPermissionName(User supervisor)
        {
            UserPermissionTypeAssociation[] associations = UserPermissionTypeAssociationRepository.FindByUserId(supervisor.Identity.ToString());
            String permissionName = String.Empty;
            foreach (UserPermissionTypeAssociation association in associations)
            {
                foreach (Belveren.WTO.Security.Action action in association.PermissionType.Actions)
                {
                    if (action.Equals(Belveren.WTO.Security.Action.GetAction(Constants.ActionId.Approval, Constants.ActionItemId.APPROVE_TIME_SHEET)))
                    {
                        PermissionType permissionType = PermissionTypeRepository.FindById(association.PermissionTypeId);
                        permissionName = permissionType.Name.ToString();
                        break;
                    }
                }
            }
            return permissionName;
        }

        /// <summary>
        /// Sends the welcome mail to the user's address with first name, last name and login URL as
        /// template placeholders. Under Windows authentication the AdminToEmployee1 template is
        /// used without login name or password; otherwise AdminToEmployee also receives the user
        /// name and the password.
        /// </summary>
        private void SendMailToEmployee(User user)
        {
            string url = WTOUtility.GetLoginUrl();
            Hashtable data = new Hashtable();
            data.Add("$FIRSTNAME", user.FirstName);
            data.Add("$LASTNAME", user.LastName);
            data.Add("$URL", url);
            //New Add user emails shouldn't contain password for Windows users
            if (WTOUtility.GetAuthenticationMode() == AuthenticationMode.Windows)
            {
                EmailHandler.ComposeEmailContentAndSend(Constants.NotificationType.AdminToEmployee1, data, user.Email);
            }
            else
            {
                data.Add("$LOGINNAME", user.UserName);
                data.Add("$PASSWORD", user.Authentication.Password);
                EmailHandler.ComposeEmailContentAndSend(Constants.NotificationType.AdminToEmployee, data, user.Email);
            }
        }


        private void cancelButton_Click(object sender, ImageClickEventArgs e)
        {
            Response.Redirect(UserListPage.URL());
        }

        #region Utility Methods


        /// <summary>
        /// Edit mode is decided solely by ViewState["IdToSave"], which PopulatePage sets from the
        /// id parameter on first load and ViewState carries across postbacks.
        /// </summary>
        private bool EditingUser()
        {
            return !(this.ViewState["IdToSave"] == null);
        }

        /// <summary>
        /// Copies the basic fields into the given user and returns that same object. An existing
        /// Authentication is reused so that only its user name and password change; a new one is
        /// created when the user has none.
        /// </summary>
        private User CreateUserWithInputData(User user)
        {

            user.FirstName = txtFirstName.Text;
            user.LastName = txtLastName.Text;
            Authentication authentication = null;
            if (user.Authentication == null)
            {
                authentication = new Authentication();
            }
            else
            {
                authentication = user.Authentication;
            }
            user.UserName = txtUserName.Text;
            authentication.UserName = txtUserName.Text;
            authentication.Password = txtPassword.Text;
            user.Email = txtEmail.Text;
            user.Authentication = authentication;

            return user;
        }

        /// <summary>
        /// Builds the employee to save: the stored employee when editing, otherwise a new one, then
        /// overwrites its fields from the form. Parsing never throws out of here: bad hours become
        /// 0 and a blank or bad cost becomes -1.
        /// </summary>
        private Employee CreateEmployeeWithInputData(User user, out bool holidayCalendarChanged)
        {
            holidayCalendarChanged = false;
            Employee employee = new Employee();

            if (EditingUser())
            {
                employee = EmployeeRepository.FindByUserId(user.Identity.ToString());
            }
            if (employee == null)
            {
                employee = new Employee();
            }

            // Trimmed ids are compared, so surrounding spaces do not count as a change; a new
            // employee never reports a change.
            if ((EditingUser()) && (!((employee.HolidayCalendarId).Trim().Equals(DdlHolidayCalendar .SelectedValue.Trim()))))
            {
                holidayCalendarChanged = true;
            }
            employee.JoiningDate = projectStartDate.SelectedDate;
            employee.TerminationDate = projectStartDate.SelectedDate;
            employee.TimesheetPeriodType = null;
            employee.Enabled = CbxEnabled.Checked;
            employee.EmployeeId = txtEmployeeId.Text;
            employee.HolidayCalendarId = DdlHolidayCalendar.SelectedValue;
            employee.OvertimeType = null;

            // A blank hours box is written back as "0", so the form and the saved value agree.
            if ((TbxHoursPerDay.Text.Equals(String.Empty)) || (TbxHoursPerDay.Text.Equals(null)))
            {
                TbxHoursPerDay.Text = "0";
            }

            try
            {
                employee.HoursPerDay = Convert.ToDouble(TbxHoursPerDay.Text);
            }
            catch
            {
                employee.HoursPerDay = 0;
            }

            try
            {
                
                employee.CostPerHour = Convert.ToDouble(TbxCostPerHour.Text);
            }
            catch
            {
                employee.CostPerHour = -1;
            }

            employee.DepartmentId = null;
            // With the blank first item selected, the type id is the empty string.
            if (DdlEmployeeType.Items.Count < 1)
            {
                employee.EmployeeTypeId = "";
            }
            else
            {
                employee.EmployeeTypeId = DdlEmployeeType.SelectedItem.Value;
            }
            // A fresh GUID string is assigned on every call, in edit mode as well.
            employee.ApprovalPathId = System.Guid.NewGuid().ToString();

            employee.ReportingTo = DdlSupervisor.SelectedValue;
            employee.DaysOff =  WeekDaysControl.GetSelectedDays();
            return employee;
        }
        /// <summary>
        /// True when the signed-in name, with any domain prefix removed, equals the user name
        /// loaded at first render. For a new user ViewState["OldUserName"] is null, so Equals
        /// returns false.
        /// </summary>
        private bool ChangingCurrentUserDetail()
        {
            return (Belveren.WTO.Util.WTOUtility.GetUserNameWithoutDomain(Context.User.Identity.Name).Equals((string)this.ViewState["OldUserName"]));
        }

        private HolidayCalendar[] GetHolidayCalendars()
        {
            HolidayCalendar[] holidayCalendarList = HolidayCalendarRepository.FindByEnabled(true);
            Array.Sort(holidayCalendarList, new HolidayCalendarSorter());
            return holidayCalendarList;
        }


        /// <summary>
        /// Reissues the forms authentication cookie for the given user name, so the signed-in
        /// session follows a renamed account.
        /// </summary>
        private void RefreshFormCookie(User user)
        {
            Request.Cookies.Remove(FormsAuthentication.FormsCookieName);
            // Uses the constructor taking name, persistence flag and timeout in minutes;
            // persistence is true and the timeout comes from CookieTimeOut.
            FormsAuthenticationTicket FormAuthTIcket = new FormsAuthenticationTicket( //Create a New  FormsAuthenticationTicket
                                                                user.UserName,          //Username
                                                                true,  //Persiste Cookie
                                                                CookieTimeOut);		//Timeout
            // Encrypt turns the ticket into the protected string stored as the cookie value.
            String hashedTicket = FormsAuthentication.Encrypt(FormAuthTIcket);//Hash the Forms Ticket

            HttpCookie formsCookie = new HttpCookie(FormsAuthentication.FormsCookieName, hashedTicket);	//Create a New Cookie with the hashed ticket in it
            Response.Cookies.Add(formsCookie);                                           //Add the cookie to the cookies collection

        }

        private ArrayList GetOldPermissionTypeList(User user)
        {
            ArrayList permissionTypeList = new ArrayList();
            User userFromDB = UserRepository.FindById(user.Identity.ToString());
            if (userFromDB != null)
            {
                permissionTypeList.AddRange(userFromDB.PermissionTypes());
            }
            return permissionTypeList;
        }

        private ArrayList GetNewPermissionTypeList(User user)
        {
            ArrayList permissionTypeList = new ArrayList();
            permissionTypeList.AddRange(user.PermissionTypes());
            return permissionTypeList;
        }

  

        #endregion Utility methods

        #region IAuthenticate...
        /// <summary>
        /// Applies this page's employee permissions: the submit button is disabled only when both
        /// create and edit are forbidden, and the NONE item sends the user to the Forbidden page.
        /// IsSaved checks again the single action that fits the current mode.
        /// </summary>
        public void Authenticate()
        {
            
            ArrayList actionItems = GetForbiddenActions(Constants.ActionId.Employee);
            if ((actionItems.Contains(Constants.ActionItemId.CREATE_EMPLOYEE)) && (actionItems.Contains(Constants.ActionItemId.EDIT_EMPLOYEE)))
                submitButton.Enabled = false;
            if (actionItems.Contains(Constants.ActionItemId.NONE))
                  Response.Redirect(Forbidden.URL());
        }

        #endregion IAuthenticate...

        #region ...
        /// <summary>
        /// Loads localized captions; the page title depends on whether the query string carries an
        /// id.
        /// </summary>
        private void SetTextInPage()
        {
            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
            TopCap1.Title = globalizationHelper.GetUIString("LabelEmployee");

            LblFirstName.Text = globalizationHelper.GetUIString("UserLabelFirstName");
            LblUserName.Text = globalizationHelper.GetUIString("UserLabelName");
            LblEmail.Text = globalizationHelper.GetUIString("UserLabelEmail");
            LblLastName.Text = globalizationHelper.GetUIString("UserLabelLastName");
            LblSecurity.Text = globalizationHelper.GetUIString("SecurityLabel");
            LblPassword.Text = globalizationHelper.GetUIString("UserLabelPassword");

            lblConfirmPassword.Text = globalizationHelper.GetUIString("UserLabelConfirmPassword");
            LblEmployeeType.Text = globalizationHelper.GetUIString("UserLabelEmployeeType");
            LblJoinDate.Text = globalizationHelper.GetUIString("UserLabelJoiningDate");
            LblEmployeeId.Text = globalizationHelper.GetUIString("LabelEmployeeId");
            LblHoursPerDay.Text = globalizationHelper.GetUIString("UserLabelHoursPerDay");
            LblCostPerHour.Text = globalizationHelper.GetUIString("LblCostPerHour");
            
            LblSupervisor.Text = globalizationHelper.GetUIString("UserLAbelSupervisor");
            LblMandatoryCaption2.Text = globalizationHelper.GetUIString("LblMandatoryCaption");
            LblEnabled.Text = globalizationHelper.GetUIString("LabelEnabled");
            LblHolidayCalendar.Text = globalizationHelper.GetUIString("LabelHolidayCalendar");
            
            LblWeekDays.Text = globalizationHelper.GetUIString("LblWeekDaysOff");
            if (Request.QueryString["id"] != null)
            {
                LblPageTitle.Text = globalizationHelper.GetUIString("UserTitleEdit");
            }
            else
            {
                LblPageTitle.Text = globalizationHelper.GetUIString("UserTitleAdd");
            }


            #region "No Item LabelText"

            // The NothingToAssign format receives an English noun and is wrapped in line breaks.
            LblNoGroups.Text = "<br>" + String.Format(globalizationHelper.GetUIString("NothingToAssign"), "groups") + "<br><br>";
            lblNoPermissionTypes.Text = "<br>" + String.Format(globalizationHelper.GetUIString("NothingToAssign"), "permission types") + "<br><br>";
            LblNoTimeOffs.Text = "<br>" + String.Format(globalizationHelper.GetUIString("NothingToAssign"), "time off types") + "<br><br>";
            lblNoEmailNotifications.Text = "<br>" + String.Format(globalizationHelper.GetUIString("NothingToAssign"), "e-mail notifications") + "<br><br>";
           
            #endregion



        }

        #endregion
        /// <summary>
        /// After a successful save, sets the session flag and reopens the page without an id, so a
        /// blank create form appears with the confirmation message from Page_Load.
        /// </summary>
        private void SaveAndAddMore_Click(object sender, ImageClickEventArgs e)
        {
            if (IsSaved())
            {
                Session["SaveAndAddMore"] = true;
                Response.Redirect(URL());
            }
            
          
        }

        #region Email Notifications

        /// <summary>
        /// Binds the notification checkboxes: every type from GetAllNotifications, plus each id in
        /// emailNotificationIds that is missing from that list and whose type is disabled, with
        /// DisabledText appended. The list is sorted with EmailNotificationTypeSorter, and a
        /// placeholder label is shown when it is empty.
        /// </summary>
        private void PopulateEmailNotifications()
        {
            EmailNotificationType[] emailNotificationTypes = EmailNotificationType.GetAllNotifications();
            ArrayList emailNotificationTypeList = new ArrayList();
            ArrayList notificationIdList = new ArrayList();
            emailNotificationTypeList.AddRange(emailNotificationTypes);
            foreach (EmailNotificationType item in emailNotificationTypes)
            {
                notificationIdList.Add(item.NotificationId);
            }

            EmailNotificationType newEmailType;
            // Depends on emailNotificationIds having been set by GetExistsingEmilaNotifications;
            // for a new employee it is an empty list and this loop does nothing.
            foreach (string item in emailNotificationIds)
            {
                if (!notificationIdList.Contains(item))
                {
                    newEmailType = EmailNotificationType.GetEmailNotificationType(item);
                    if (!newEmailType.Enabled)
                    {
                        newEmailType.NotificationName = newEmailType.NotificationName + DisabledText;
                        emailNotificationTypeList.Add(newEmailType);
                    }

                }
            }

            emailNotificationTypes = (EmailNotificationType[])emailNotificationTypeList.ToArray(typeof(EmailNotificationType));

            Array.Sort(emailNotificationTypes, new EmailNotificationTypeSorter());
            rptEmailNotifications.DataSource = emailNotificationTypes;
            rptEmailNotifications.DataBind();

            lblNoEmailNotifications.Visible = false;
            
            if (rptEmailNotifications.Items.Count < 1)
                lblNoEmailNotifications.Visible = true;

        }

        /// <summary>
        /// Per notification row: sets the caption and hidden id. For a new user the types with ids
        /// "1" and "2" start checked, which also records that a notification is selected. Each
        /// checkbox calls the client script that shows or hides the email mandatory marker.
        /// </summary>
        protected void rptEmailNotifications_ItemDataBound(object source, RepeaterItemEventArgs e)
        {
            if ((e.Item.ItemType == ListItemType.Item) ||
                (e.Item.ItemType == ListItemType.AlternatingItem))
            {
                CheckBox chkbxEmailNotifications = (CheckBox)e.Item.FindControl("chkbxEmailNotifications");
                EmailNotificationType emailNotificationType = (EmailNotificationType)e.Item.DataItem;
                chkbxEmailNotifications.Text = Constants.CHECKBOX_TEXT_SPACE + emailNotificationType.NotificationName;
                String value = emailNotificationType.NotificationId;
                HtmlInputControl hdnemilaNotificationId = (HtmlInputControl)(e.Item.FindControl("hdnemilaNotificationId"));
                hdnemilaNotificationId.Value = value;
                if (!this.EditingUser())
                {

                    String defaultNotificationId = "1";
                    String newNotificationId = "2";
                    if (emailNotificationType.NotificationId.Equals(defaultNotificationId) || emailNotificationType.NotificationId.Equals(newNotificationId))
                    {
                        chkbxEmailNotifications.Checked = true;
                        isEmailNotificationChecked = true;
                    }
                }
                chkbxEmailNotifications.Attributes.Add("onclick", "DisplayEmailManadatoryField('lblEmailMandatory', 'rptEmailNotifications');");
                
            }
        }

        /// <summary>
        /// ArrayList.Contains compares strings by value, so the id text must match exactly.
        /// </summary>
        private bool thisIdHasEmailNotificationIds(string id)
        {
            return emailNotificationIds.Contains(id);
        }

        /// <summary>
        /// Fills emailNotificationIds from the employee's stored notifications; the list is
        /// recreated on every call and left empty for a null employee. Each enum value is converted
        /// through int to its decimal string, for example value 3 becomes "3", to match
        /// NotificationId.
        /// </summary>
        private void GetExistsingEmilaNotifications(Employee employee)
        {
            emailNotificationIds = new ArrayList();
            if (employee == null)
                return;
            int emailNotificationValue = 0;
            string employeeId = string.Empty;
            if (employee != null)
            {
                employeeId = employee.Identity.ToString();
                EmployeeEmailNotification[] employeeEmailNotification = EmployeeEmailNotificationRepository.FindByEmployeeId(employeeId);
                foreach (EmployeeEmailNotification item in employeeEmailNotification)
                {
                    emailNotificationValue = (int)item.EmailNotifications;
                    emailNotificationIds.Add(emailNotificationValue.ToString());
                }
            }
        }

        /// <summary>
        /// Builds one EmployeeEmailNotification per checked box by parsing the hidden id and
        /// casting it to NotificationType, for example "2" becomes NotificationType value 2.
        /// Employee ids are not set here.
        /// </summary>
        private EmployeeEmailNotification[] GetAssignedEmailNotificationsForSaving()
        {
            EmployeeEmailNotification employeeEmailNotifications;
            EmployeeEmailNotification[] notifications;
            ArrayList emailNotifications = new ArrayList();
            int notificationId = 0;
            Constants.NotificationType notificationType;
            foreach (RepeaterItem rptItem in rptEmailNotifications.Items)
            {
                if (this.IsRowAnItem(rptItem))
                {
                    CheckBox chkbxEmailNotifications = (CheckBox)rptItem.FindControl("chkbxEmailNotifications");
                    HtmlInputControl hdnemilaNotificationId = (HtmlInputControl)(rptItem.FindControl("hdnemilaNotificationId"));
                    if (chkbxEmailNotifications.Checked)
                    {
                        employeeEmailNotifications = new EmployeeEmailNotification();
                        notificationId = Convert.ToInt32(hdnemilaNotificationId.Value);
                        notificationType = (Constants.NotificationType)notificationId;
                        employeeEmailNotifications.EmailNotifications = notificationType;
                        emailNotifications.Add(employeeEmailNotifications);
                    }
                }
            }
            notifications = (EmployeeEmailNotification[])emailNotifications.ToArray(typeof(EmployeeEmailNotification));
            return notifications;
        }


        #endregion

        #region Group
        /// <summary>
        /// Per group set: stores the set id in the hidden label, binds the set's groups into the
        /// nested grid and shows the set name. New users see enabled groups; existing users see
        /// every group except disabled ones they do not belong to. Groups are ordered with
        /// GroupSorter.
        /// </summary>
        private void RptGroups_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (this.IsRowAnItem(e))
            {
                GroupSet groupSet = (GroupSet)e.Item.DataItem;
                DataGrid dgrGroup = (DataGrid)e.Item.FindControl("DgrGroup");
                Label lblGroupSetName = (Label)e.Item.FindControl("LblGroupSetName");
                Label lblGroupSetId = (Label)e.Item.FindControl("LblGroupSetId");
                groupSetId = groupSet.Identity.ToString();
                lblGroupSetId.Text = groupSetId;
                // Attached before DataBind so the grid's rows pass through DgrGroup_ItemDataBound.
                dgrGroup.ItemDataBound += new DataGridItemEventHandler(DgrGroup_ItemDataBound);
                Group[] groups;
                ArrayList allGroupList = new ArrayList();
                ArrayList disabledGroups = new ArrayList();

                if (!EditingUser())
                {
                    groups = GroupRepository.FindByGroupSetId(groupSet.Identity.ToString() ,true);
                }
                else
                {
                    //get all the groups for that group set, including its disabled ones
                    Group[] allGroups = GroupRepository.FindByGroupSetId(groupSet.Identity.ToString());
                    allGroupList.AddRange(allGroups);
                    // Disabled groups are collected first and removed in a second loop, because
                    // removing from an ArrayList while enumerating it makes the enumerator throw.
                    foreach (Group item in allGroupList)
                    {   //store all the disabled groups which dont exisit for that group set
                        if ((!item.Enabled) && (!IsSelectedGroup(item.Identity.ToString())))
                        {
                            disabledGroups.Add(item);
                        }
                    }
                    foreach (Group item in disabledGroups)
                    {   //remove all the disabled groups that dont exisit for that group set.
                        allGroupList.Remove(item);
                    }
                    groups = (Group[])allGroupList.ToArray(typeof(Group));
                }
                Array.Sort(groups, new GroupSorter());
                dgrGroup.DataSource = groups;
                dgrGroup.DataBind();
                lblGroupSetName.Text = groupSet.Name;
            }
        }

        /// <summary>
        /// Per group row: the checkbox value carries the group id that GetAssignedGroupsForSaving
        /// reads back, disabled groups get DisabledText, and the box is ticked when the employee
        /// already belongs to the group. Each row costs one association lookup.
        /// </summary>
        private void DgrGroup_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (this.IsRowAnItem(e))
            {
                HtmlInputCheckBox cbxSelectGroup = (HtmlInputCheckBox)e.Item.FindControl("CbxSelectGroup");
                Label lblGroupName = (Label)e.Item.FindControl("LblGroupName");
                Group group = (Group)e.Item.DataItem;
                cbxSelectGroup.Value = group.Identity.ToString();
                if (group.Enabled)
                {
                    lblGroupName.Text = group.Name;
                }
                else
                {
                    lblGroupName.Text = group.Name + DisabledText;
                }
                bool isSelectedGroup = IsSelectedGroup(group.Identity.ToString());
                cbxSelectGroup.Checked = isSelectedGroup;
                cbxSelectGroup.Attributes.Add("onclick", "ProcessCheck(this);");
            }
        }

        /// <summary>
        /// True when employeeId is set and an association of that employee with the group exists;
        /// for a new user employeeId is null and the answer is false.
        /// </summary>
        private bool IsSelectedGroup(string groupId)
        {
            bool isSelectedGroup = false;

            if (this.employeeId != null)
            {
                EmployeeGroupAssociation association = EmployeeGroupAssociationRepository.FindByEmployeeAndGroupId(employeeId, groupId);
                if (association != null)
                {
                    isSelectedGroup = true;
                }
            }
            return isSelectedGroup;

        }

        /// <summary>
        /// Chooses the group sets to show and binds them. For an existing employee every set is
        /// examined: a set holding one of the employee's associations is kept, with DisabledText
        /// when disabled, and any other set is kept only when enabled. For a new employee only
        /// enabled sets are read. Sets with no enabled groups are then dropped, the rest sorted
        /// with GroupSetSorter, and a placeholder shown when none remain.
        /// </summary>
        private void InitGroup(Employee employee)
        {
            GroupSet[] groupSets;
            ArrayList allGroupSets = new ArrayList();
            if (employee  != null)
            {
                groupSets = GroupSetRepository.FindAll();

                EmployeeGroupAssociation[] employeeGroupAssociations = EmployeeGroupAssociationRepository.FindByEmployeeId(employee.Identity.ToString());

                bool addGroupOfGroupSet = false;
                foreach (GroupSet groupSet in groupSets)
                {
                    addGroupOfGroupSet = false;
                    foreach (EmployeeGroupAssociation association in employeeGroupAssociations)
                    {
                        // The inner loop stops at the first association in this set; one is enough
                        // to keep the set.
                        if (association.GroupSetId.Equals(groupSet.Identity.ToString()))
                        {
                            addGroupOfGroupSet = true;
                            if (!groupSet.Enabled)
                                groupSet.Name = groupSet.Name + DisabledText;
                            allGroupSets.Add(groupSet);
                            break;
                        }
                    }
                    if (!addGroupOfGroupSet)
                    {
                        if (groupSet.Enabled)
                            allGroupSets.Add(groupSet);
                    }
                }

                groupSets = (GroupSet[])allGroupSets.ToArray(typeof(GroupSet));
            }
            else
            {
                groupSets = GroupSetRepository.FindByEnabled(true);
            }
            allGroupSets = new ArrayList();
            int iGroupCount;
            foreach (GroupSet groupSet in groupSets)
            {
                iGroupCount = 0;
                // One query per set counting its enabled groups; only sets with at least one
                // remain.
                iGroupCount = GroupRepository.FindByGroupSetId(groupSet.Identity.ToString(),true).Length;

                if (iGroupCount != 0)
                {
                    allGroupSets.Add(groupSet);
                }
            }

            groupSets = (GroupSet[])allGroupSets.ToArray(typeof(GroupSet));
            Array.Sort(groupSets, new GroupSetSorter());



            RptGroups.DataSource = groupSets;
            RptGroups.DataBind();
            LblNoGroups.Visible = false;
            if (groupSets.Length <= 0)
                LblNoGroups.Visible = true;

        }

        /// <summary>
        /// Turns each ticked group checkbox into an association holding the group id and the set id
        /// taken from the hidden label.
        /// </summary>
        private EmployeeGroupAssociation[] GetAssignedGroupsForSaving()
        {
            DataGrid dgrGroup;
            bool cbxSelectGroupChkStatus;
            EmployeeGroupAssociation employeeGroupAssociation;
            EmployeeGroupAssociation[] employeeGroupAssociations;
            ArrayList employeeGroupAssociationList = new ArrayList();
            string groupSetId;
            Label lblGroupSetId;
            foreach (RepeaterItem rptItem in RptGroups.Items)
            {
                dgrGroup = (DataGrid)rptItem.FindControl("DgrGroup");
                lblGroupSetId = (Label)rptItem.FindControl("LblGroupSetId");
                groupSetId = lblGroupSetId.Text;
                //for each item
                foreach (DataGridItem dgItem in dgrGroup.Items)
                {
                    HtmlInputCheckBox cbxSelectGroup = (HtmlInputCheckBox)dgItem.FindControl("CbxSelectGroup");
                    cbxSelectGroupChkStatus = cbxSelectGroup.Checked;
                    //if the item is selected
                    if (cbxSelectGroupChkStatus == true)
                    {
                        employeeGroupAssociation = new EmployeeGroupAssociation();
                        employeeGroupAssociation.GroupId = cbxSelectGroup.Value;
                        employeeGroupAssociation.GroupSetId = groupSetId;
                        employeeGroupAssociation.EmployeeId = ""; //needs to be provided by function which saves
                        employeeGroupAssociationList.Add(employeeGroupAssociation);
                    }
                }
            }
            employeeGroupAssociations = (EmployeeGroupAssociation[])employeeGroupAssociationList.ToArray(typeof(EmployeeGroupAssociation));
            return employeeGroupAssociations;
        }



        #endregion

        #region TimeOff
        private void RegisterArrays(AccuralAndResetPeriodType.PeriodType periodType)
        {

            StringBuilder sb = new StringBuilder();
            ArrayList xlist = new ArrayList();
            AccuralAndResetPeriodType accuralAndResetPeriodType = new AccuralAndResetPeriodType();
            int tempPeriodType = 0;

            tempPeriodType = (int)periodType;
            periodType = (AccuralAndResetPeriodType.PeriodType)(tempPeriodType - 1);
            accuralAndResetPeriodType.PeriodTypeValue = periodType;
            //get the list of "StartDays" for the PeriodType


            xlist = accuralAndResetPeriodType.GetStartDays;
            foreach (string item in xlist)
            {
                sb.Append("'");
                sb.Append(item);
                sb.Append("',");
            }

            if (sb.Length > 0)
            {

                sb.Remove(sb.Length - 1, 1);

                string declarationName = AccuralAndResetPeriodType.PeriodType.GetName(typeof(AccuralAndResetPeriodType.PeriodType), (AccuralAndResetPeriodType.PeriodType)((int)periodType + 1)) + "Array";


                this.RegisterArrayDeclaration(declarationName, sb.ToString());
            }

        }

        /// <summary>
        /// Same check as IsSelectedGroup for time-off types: false when employeeId is null or when
        /// no record joins the employee and the exception type.
        /// </summary>
        private bool IsSelectedTimeOff(string timeOffId)
        {
            bool isSelectedTimeOff = false;

            if (this.employeeId != null)
            {
                EmployeeTimeOffType association = EmployeeTimeOffTypeRepository.FindByEmployeeAndTimeoffId(employeeId, timeOffId);
                if (association != null)
                {
                    isSelectedTimeOff = true;
                }
            }
            return isSelectedTimeOff;

        }

        /// <summary>
        /// Prepares the Time Off tab: sets the hidden default hours, picks the exception types to
        /// list, loads and checks the employee's stored rows, binds the repeater, then stages a
        /// full set of rows in Session["EmployeeTOTs"] for later postbacks and the save. Notices
        /// about rows whose settings were reset go to MsgError.
        /// </summary>
        private void PopulateTimeOffs(Employee employee)
        {
            StringBuilder sb = new StringBuilder();
            if (employee == null)
            {
                // The hidden hours hold the system default for a new employee and the employee's
                // own hours otherwise.
                hdnDefaultHoursPerDay.Value = Convert.ToString(DefaultHoursPerDay);
            }
            else
            {
                hdnDefaultHoursPerDay.Value = Convert.ToString(employee.HoursPerDay);
            }



            ExceptionType[] exceptionTypes;
            ArrayList exceptionTypesList = new ArrayList();
            ArrayList disabledTimeOffTypes = new ArrayList();

            // A staged set from an earlier form is discarded before a new one is built.
            if (Session["EmployeeTOTs"] != null)
            {
                Session.Remove("EmployeeTOTs");
            }

            #region Exception Types

            // Same selection rule as the group grid: new employees get enabled types, existing
            // ones get all types except disabled ones they have no record for.
            if (!EditingUser())
            {
                exceptionTypes = ExceptionTypeRepository.FindAllEnabled();
            }
            else
            {
                //get all the Timeoff, including its disabled ones
                ExceptionType[] allTimeOffs = ExceptionTypeRepository.FindAll();
                exceptionTypesList.AddRange(allTimeOffs);
                foreach (ExceptionType item in exceptionTypesList)
                {   //store all the disabled Times-offs with there IDs which dont exisit for that Timeoff
                    if ((!item.Enabled) && ( ! IsSelectedTimeOff( item.Identity.ToString())))
                    {
                        disabledTimeOffTypes.Add(item);
                    }
                }
                foreach (ExceptionType item in disabledTimeOffTypes)
                {   //remove all the disabled Timeoff that dont exisit for that Timeoff.
                    exceptionTypesList.Remove(item);
                }
                exceptionTypes = (ExceptionType[])exceptionTypesList.ToArray(typeof(ExceptionType));
            }

            //sort exception types
            Array.Sort(exceptionTypes, new ExceptionNameSorter());

            // DataBind waits until the employee's records are loaded and adjusted, because the row
            // handler reads employeeTimeOffs.
            rptTimeOffs.DataSource = exceptionTypes;
            #endregion

            #region Employee Time off

            string exceptionTypeId;
            bool isProblemFound;
            bool isFound;
            EmployeeTimeOffType defaultTimeOffType = null;
            string invalidValidationString;
            string invalidResetValidationString;
            EmployeeTimeOffType[] allEmpTimeoffs;
            ArrayList empTimeOffList;
            if (employee == null)
            {
                employeeTimeOffs = null;
            }
            else
            {
                employeeTimeOffs = EmployeeTimeOffTypeRepository.FindByEmployeeId(employee.Identity.ToString());
                exceptionTypeId = string.Empty;
                isProblemFound = false;
                isFound = false;

                // Only rows whose IsAllowedDaysBlank is 0 are checked. isFound is true when a
                // row's exception type differs from that of the previous checked row, and it adds
                // one line break after the first notice for that type.
                foreach (EmployeeTimeOffType employeeTimeOffType in employeeTimeOffs)
                {
                    if (employeeTimeOffType.IsAllowedDaysBlank == 0)
                    {
                        
                        if (!employeeTimeOffType.ExceptionTypeId.Equals(exceptionTypeId))
                        {
                            exceptionTypeId = employeeTimeOffType.ExceptionTypeId;
                            isFound = true;
                        }
                        else
                        {
                            isFound = false;
                        }

                        //check for Accrue
                        if (employeeTimeOffType.DefaultAccrueType == (int)AccuralAndResetPeriodType.PeriodType.Yearly)
                        {
                            // Valid accrual days depend on the period: yearly needs month 1 to 12
                            // and day 1 to 31, monthly day 1 to 31, semimonthly day 1 to 13,
                            // weekly day 0 to 6; other types are not checked. These are the
                            // positions the summary code uses to pick labels.
                            if (employeeTimeOffType.AccrueYearlyMonth < 1 || employeeTimeOffType.AccrueYearlyMonth > 12 || employeeTimeOffType.AccrueEffectiveDay < 1 || employeeTimeOffType.AccrueEffectiveDay > 31)
                            {
                                isProblemFound = true;
                            }
                        }
                        else if (employeeTimeOffType.DefaultAccrueType == (int)AccuralAndResetPeriodType.PeriodType.Monthly)
                        {
                            if (employeeTimeOffType.AccrueEffectiveDay < 1 || employeeTimeOffType.AccrueEffectiveDay > 31)
                            {
                                isProblemFound = true;
                            }
                        }
                        else if (employeeTimeOffType.DefaultAccrueType == (int)AccuralAndResetPeriodType.PeriodType.Semimonthly)
                        {
                            if (employeeTimeOffType.AccrueEffectiveDay < 1 || employeeTimeOffType.AccrueEffectiveDay > 13)
                            {
                                isProblemFound = true;
                            }
                        }
                        else if (employeeTimeOffType.DefaultAccrueType == (int)AccuralAndResetPeriodType.PeriodType.Weekly)
                        {
                            if (employeeTimeOffType.AccrueEffectiveDay < 0 || employeeTimeOffType.AccrueEffectiveDay > 6)
                            {
                                isProblemFound = true;
                            }
                        }

                        // Looked up for every checked row and used only in the notices below.
                        invalidValidationString = GetGlobalizationHelper().GetUIString("NoAccrual");
                        invalidResetValidationString = GetGlobalizationHelper().GetUIString("NoReset");

                        if (isProblemFound)
                        {
                            sb.Append(String.Format(GetGlobalizationHelper().GetValidationString("MessageDataImportFix"), "accrual", employeeTimeOffType.TimeOffName, employeeTimeOffType.AllowedAsOf.ToString(UserDateFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo), invalidValidationString));

                            if (isFound)
                            {
                                sb.Append("<BR>");
                                isFound = false;
                            }

                            // Zeroing the type makes the summary show the no-accrual text, since
                            // summaries are built only for types above 0. The change is made on
                            // the loaded objects, which are copied into the staged set below.
                            employeeTimeOffType.DefaultAccrueType = 0;
                            employeeTimeOffType.AccrueEffectiveDay = 0;
                            employeeTimeOffType.AccrueNumDays = 0;
                        }

                        // Cleared so the reset check starts fresh.
                        isProblemFound = false;

                        //Check for Reset

                        if (employeeTimeOffType.DefaultResetType == (int)AccuralAndResetPeriodType.PeriodType.Yearly)
                        {
                            // The reset fields use the same ranges as the accrual check above, and
                            // a failure zeroes the reset settings the same way.
                            if (employeeTimeOffType.ResetYearlyMonth < 1 || employeeTimeOffType.ResetYearlyMonth > 12 || employeeTimeOffType.ResetEffectiveDay < 1 || employeeTimeOffType.ResetEffectiveDay > 31)
                            {
                                isProblemFound = true;
                            }
                        }
                        else if (employeeTimeOffType.DefaultResetType == (int)AccuralAndResetPeriodType.PeriodType.Monthly)
                        {
                            if (employeeTimeOffType.ResetEffectiveDay < 1 || employeeTimeOffType.ResetEffectiveDay > 31)
                            {
                                isProblemFound = true;
                            }
                        }
                        else if (employeeTimeOffType.DefaultResetType == (int)AccuralAndResetPeriodType.PeriodType.Semimonthly)
                        {
                            if (employeeTimeOffType.ResetEffectiveDay < 1 || employeeTimeOffType.ResetEffectiveDay > 13)
                            {
                                isProblemFound = true;
                            }
                        }
                        else if (employeeTimeOffType.DefaultResetType == (int)AccuralAndResetPeriodType.PeriodType.Weekly)
                        {
                            if (employeeTimeOffType.ResetEffectiveDay < 0 || employeeTimeOffType.ResetEffectiveDay > 6)
                            {
                                isProblemFound = true;
                            }
                        }

                        if (isProblemFound)
                        {
                            sb.Append(String.Format(GetGlobalizationHelper().GetValidationString("MessageDataImportFix"), "reset", employeeTimeOffType.TimeOffName, employeeTimeOffType.AllowedAsOf.ToString(UserDateFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo), invalidResetValidationString));

                            if (isFound)
                            {
                                sb.Append("<BR>");
                                isFound = false;
                            }

                            employeeTimeOffType.DefaultResetType = 0;
                            employeeTimeOffType.ResetEffectiveDay = 0;
                            employeeTimeOffType.ResetNumDays = 0;
                        }

                        isProblemFound = false;
                    }
                }
            }
            rptTimeOffs.DataBind();

            if (exceptionTypes.Length < 1)
                LblNoTimeOffs.Visible = true;
            else
                LblNoTimeOffs.Visible = false;
            #endregion
            #region Session Band
            // Builds the staged set: a fresh copy of every stored row, then a default row for each
            // listed exception type the employee has no row for. A new employee gets one default
            // row per listed type.
            empTimeOffList = new ArrayList();
            EmployeeTimeOffType empTimeOffType = null;
            if (employeeTimeOffs != null)
            {

                foreach (EmployeeTimeOffType item in employeeTimeOffs)
                {

                    empTimeOffType = new EmployeeTimeOffType();
                    empTimeOffType.AccrueEffectiveDay = item.AccrueEffectiveDay;
                    empTimeOffType.AccrueNumDays = item.AccrueNumDays;
                    empTimeOffType.AccrueYearlyMonth = item.AccrueYearlyMonth;
                    empTimeOffType.AllowedAsOf = item.AllowedAsOf;
                    empTimeOffType.AllowedDays = item.AllowedDays;
                    empTimeOffType.DefaultAccrueType = item.DefaultAccrueType;
                    empTimeOffType.DefaultResetType = item.DefaultResetType;
                    empTimeOffType.EmployeeId = item.EmployeeId;
                    empTimeOffType.ExceptionTypeId = item.ExceptionTypeId;
                    empTimeOffType.IsAllowed = item.IsAllowed;
                    empTimeOffType.IsAllowedDaysBlank = item.IsAllowedDaysBlank;
                    empTimeOffType.ResetEffectiveDay = item.ResetEffectiveDay;
                    empTimeOffType.ResetNumDays = item.ResetNumDays;
                    empTimeOffType.ResetValueType = item.ResetValueType;
                    empTimeOffType.ResetYearlyMonth = item.ResetYearlyMonth;
                    empTimeOffType.LastChangedOn = item.LastChangedOn;
                    empTimeOffType.AllowedDaysType = item.AllowedDaysType;
                    empTimeOffList.Add(empTimeOffType);
                }

                isFound = false;

                foreach (ExceptionType timeOffType in exceptionTypes)
                {
                    isFound = false;

                    foreach (EmployeeTimeOffType empTOT in empTimeOffList)
                    {

                        if ((timeOffType.Identity.ToString()).Equals(empTOT.ExceptionTypeId))
                        {
                            isFound = true;
                            break;
                        }
                    }

                    if (!isFound)
                    {
                        defaultTimeOffType = GetDefaultTimeOffType(timeOffType);
                        empTimeOffList.Add(defaultTimeOffType);
                    }
                }
            }
            else
            {
                foreach (ExceptionType timeOffType in exceptionTypes)
                {
                    defaultTimeOffType = GetDefaultTimeOffType(timeOffType);
                    empTimeOffList.Add(defaultTimeOffType);
                }
            }
            allEmpTimeoffs = (EmployeeTimeOffType[])empTimeOffList.ToArray(typeof(EmployeeTimeOffType));
            // Read back by BindLatestAccruals on postbacks and by EmployeeTimeOffTypesToSave on
            // save.
            Session["EmployeeTOTs"] = allEmpTimeoffs;

            if (sb.Length > 0)
            {
                // Written only when at least one row had its settings reset.
                MsgError.Text = sb.ToString();
            }
            #endregion

        }

        /// <summary>
        /// Default row for an exception type the employee has no record for: accrual and reset
        /// settings copied from the type, allowed as of Constants.APP_MIN_DATE, allowed with days,
        /// no days set, balance-type allowance and a change time of now.
        /// </summary>
        private EmployeeTimeOffType GetDefaultTimeOffType(ExceptionType item)
        {
            string timeOffId = item.Identity.ToString();
            EmployeeTimeOffType empTimeOffType = new EmployeeTimeOffType();
            empTimeOffType.AccrueEffectiveDay = item.AccrueEffectiveDay;
            empTimeOffType.AccrueNumDays = item.AccrueNumDays;
            empTimeOffType.AccrueYearlyMonth = item.AccrueYearlyMonth;
            empTimeOffType.AllowedAsOf = Constants.APP_MIN_DATE;
            empTimeOffType.DefaultAccrueType = item.DefaultAccrueType;
            empTimeOffType.DefaultResetType = item.DefaultResetType;
            empTimeOffType.ExceptionTypeId = timeOffId;
            empTimeOffType.IsAllowed = (int)Constants.TimeOffTypeValuesInIsAllowed.AllowedWithDays;
            empTimeOffType.IsAllowedDaysBlank = (int)Constants.TimeOffTypeValuesInIsAllowedBlank.NoDays;
            empTimeOffType.ResetEffectiveDay = item.ResetEffectiveDay;
            empTimeOffType.ResetNumDays = item.ResetNumDays;
            empTimeOffType.ResetValueType = item.ResetValueType;
            empTimeOffType.ResetYearlyMonth = item.ResetYearlyMonth;
            empTimeOffType.LastChangedOn = System.DateTime.Now;
            empTimeOffType.AllowedDaysType = (int)Constants.AllowedDaysType.BALANCE;
            return empTimeOffType;

        }

        /// <summary>
        /// Returns the record to display from one type's records, or null when there are none. The
        /// array is sorted in place with EmployeeTimeOffTypeDateSorter and its first element is the
        /// starting choice; a later element replaces it only when its date is today or earlier and
        /// later than the current choice's date. For example, records dated yesterday and ten days
        /// ago, sorted newest first, yield yesterday's record.
        /// </summary>
        private EmployeeTimeOffType GetLatestItem(EmployeeTimeOffType[] timeOffTypeList)
        {
            EmployeeTimeOffType itemToReturn = null;
            if (timeOffTypeList.Length > 0)
            {
                //sort array in descending order of date
                Array.Sort(timeOffTypeList, new EmployeeTimeOffTypeDateSorter());
                itemToReturn = timeOffTypeList[0];
                DateTime largestDate = timeOffTypeList[0].AllowedAsOf;
                DateTime loopeDate;
                foreach (EmployeeTimeOffType item in timeOffTypeList)
                {
                    //if this item is lesser than the current date
                    loopeDate = item.AllowedAsOf;
                    loopeDate = loopeDate.Date;
                    if (loopeDate.CompareTo(DateTime.Now.Date) <= 0)
                    {
                        //and this item is greater than the largest item found till now.
                        loopeDate = item.AllowedAsOf;
                        loopeDate = loopeDate.Date;
                        if (loopeDate.CompareTo(largestDate.Date) > 0)
                        {
                            //make this as the latest item.
                            itemToReturn = item;
                            largestDate = item.AllowedAsOf;
                        }
                    }
                }
            }
            return itemToReturn;
        }

        private string ReturnFormattedColumnName(string columnName)
        {
            return MyTimeOffStatusRepository.GetColumnNamesAsPerTrackingTypeForUserPage(columnName, TimeOffTrackingType);
        }

        /// <summary>
        /// Per time-off type row: finds the record to show, sets the checkbox and its id, wires the
        /// View button to the assignment window, and writes the effective date, initial balance,
        /// accrual and reset summaries.
        /// </summary>
        private void rptTimeOffs_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            EmployeeTimeOffType item = null;
            string timesperweektext = string.Empty;
            string timesperyeartext = string.Empty;
            string tmpString = string.Empty;
            EmployeeTimeOffType[] timeoffTypeArray = null;
            if (this.IsRowAnItem(e))
            {

                GlobalizationHelper globalizationHelper = GetGlobalizationHelper();

                ExceptionType timeOffType = (ExceptionType)e.Item.DataItem;

                timesperweektext = globalizationHelper.GetUIString("NoAccrual");
                timesperyeartext = globalizationHelper.GetUIString("NoReset");
                // In edit mode the latest applicable record for this type is shown.
                if (EditingUser())
                {
                    //for the current timeoff type get all the records of this employee
                    //and use the latest one.
                    if (employeeTimeOffs != null)
                    {
                        timeoffTypeArray = GetRecordsForSingleTimeOffType(employeeTimeOffs, timeOffType.Identity.ToString());
                        item = GetLatestItem(timeoffTypeArray);
                    }
                }
                // With no record, a row is built from the type's defaults; it starts unticked when
                // editing, since the employee does not have this type yet, and ticked when
                // creating.
                if (item == null)
                {
                    item = new EmployeeTimeOffType();
                    item.AccrueEffectiveDay = timeOffType.AccrueEffectiveDay;
                    item.AccrueNumDays = timeOffType.AccrueNumDays == null ? 0 : timeOffType.AccrueNumDays;
                    item.AllowedDays = 0;
                    item.AccrueYearlyMonth = timeOffType.AccrueYearlyMonth;
                    item.DefaultAccrueType = timeOffType.DefaultAccrueType;
                    item.DefaultResetType = timeOffType.DefaultResetType;
                    item.ResetEffectiveDay = timeOffType.ResetEffectiveDay;
                    item.ResetNumDays = timeOffType.ResetNumDays == null ? 0 : timeOffType.ResetNumDays;
                    item.ResetYearlyMonth = timeOffType.ResetYearlyMonth;
                    item.IsAllowedDaysBlank = (int)Constants.TimeOffTypeValuesInIsAllowedBlank.NoDays;
                    item.ResetValueType = timeOffType.ResetValueType;
                    item.LastChangedOn = System.DateTime.Now;
                    item.AllowedDaysType = (int)Constants.AllowedDaysType.BALANCE;

                    if (EditingUser())
                        item.IsAllowed = (int)Constants.TimeOffTypeValuesInIsAllowed.Disallowed; // set as disallowed in Employee context
                    else
                        item.IsAllowed = (int)Constants.TimeOffTypeValuesInIsAllowed.AllowedWithDays; // allowed, default days

                }

                CheckBox cbxTimeOff =
                    (CheckBox)e.Item.FindControl("cbxTimeOff");

                Belveren.Platform.Web.Controls.RiButton btnView =
                    (Belveren.Platform.Web.Controls.RiButton)e.Item.FindControl("BtnView");
                // The type id in the value attribute is what BindLatestAccruals and
                // EmployeeTimeOffTypesToSave read back.
                cbxTimeOff.Attributes["value"] = timeOffType.Identity.ToString();
                if (timeOffType.Enabled)
                {
                    cbxTimeOff.Text = timeOffType.Name;
                }
                else
                {
                    cbxTimeOff.Text = timeOffType.Name + DisabledText;
                    cbxTimeOff.CssClass = "DisabledText";
                }

                if (item.IsAllowed == (int)Constants.TimeOffTypeValuesInIsAllowed.AllowedWithDays)
                {
                    cbxTimeOff.Checked = true;
                }
                else
                {
                    cbxTimeOff.Checked = false;
                }

                
                

                //Label
                Label lblEffectiveDate = (Label)e.Item.FindControl("lblEffectiveDate");
                Label lblEffectiveDateValue = (Label)e.Item.FindControl("lblEffectiveDateValue");
                Label lblInitialBalance = (Label)e.Item.FindControl("lblInitialBalance");
                Label lblInitialBalanceValue = (Label)e.Item.FindControl("lblInitialBalanceValue");
                Label lblAccrual = (Label)e.Item.FindControl("lblAccrual");
                Label lblAccrualValue = (Label)e.Item.FindControl("lblAccrualValue");
                Label lblReset = (Label)e.Item.FindControl("lblReset");
                Label lblResetValue = (Label)e.Item.FindControl("lblResetValue");

                // The employee is looked up again for each row to put its id and full name into
                // the window URL; a new user gets the id "new" and the name typed so far.
                string userId = base.Request.Params["id"];
                Employee existingEmployee = null;
                string employeeId = String.Empty;
                string timeOffsURL = String.Empty;
                string employeeName = String.Empty;
                if (userId != null)
                {
                    existingEmployee = EmployeeRepository.FindByUserId(userId);
                    employeeId = existingEmployee.Identity.ToString();
                    employeeName = existingEmployee.EmployeeFullName;
                }
                else
                {
                    employeeName = txtFirstName.Text + " ";
                    employeeName += txtLastName.Text;
                    employeeId = "new";
                }
                timeOffsURL = AssignEmployeeTimeOffType.URL(employeeId, timeOffType.Identity.ToString(), timeOffType.Name, employeeName, lblEffectiveDateValue.ClientID, lblInitialBalanceValue.ClientID, lblAccrualValue.ClientID, lblResetValue.ClientID, projectStartDate.EntryBoxClientId);
                // The onclick passes the URL and the client ids of the name and hours fields to
                // openTOTWindow, whose return value decides whether the click posts back.
                btnView.Attributes.Add("onclick", "return openTOTWindow('" + timeOffsURL + "','" + txtFirstName.ClientID + "','" + txtLastName.ClientID + "','" + TbxHoursPerDay.ClientID + "','" + hdnDefaultHoursPerDay.ClientID + "')");

                lblEffectiveDate.Text = globalizationHelper.GetUIString("LblEffectiveDate");
                lblInitialBalance.Text = globalizationHelper.GetUIString("LblInitialBalance");
                lblAccrual.Text = globalizationHelper.GetUIString("AccrualLabel");
                lblReset.Text = globalizationHelper.GetUIString("ResetLabel");

                // "--" is the empty marker; EmployeeTimeOffTypesToSave reads it as
                // Constants.APP_MIN_DATE.
                lblEffectiveDateValue.Text = "--";
                lblInitialBalanceValue.Text = "--";

                string dateFormat = UserDateFormat;
                ArrayList arrayAccrueType = new ArrayList();
                // Period names in ascending value order; the list is indexed by the stored type
                // number to get the period name.
                foreach (int item2 in Enum.GetValues(typeof(AccuralAndResetPeriodType.PeriodType)))
                {
                    arrayAccrueType.Add(Enum.GetName(typeof(AccuralAndResetPeriodType.PeriodType), item2));
                }

                AccuralAndResetPeriodType accuralAndResetPeriodType = new AccuralAndResetPeriodType();

              
                ArrayList yearlyCollection = accuralAndResetPeriodType.GetYearlyDaysCollection;

                // Parsed here, so TbxHoursPerDay must already hold a number when the repeater
                // binds.
                double hoursPerDay = Convert.ToDouble(TbxHoursPerDay.Text);


                #region Allowed Time
                //if allowed checkbox was checked
                if (item.IsAllowedDaysBlank == (int)Constants.TimeOffTypeValuesInIsAllowedBlank.SetDays)
                {
                    // Date and balance are shown only when explicit days were set; otherwise "--"
                    // stays.
                    lblEffectiveDateValue.Text = item.AllowedAsOf.ToString(dateFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo);

                    // A carry-over allowance shows a fixed caption instead of a number.
                    if (item.AllowedDaysType == (int)Constants.AllowedDaysType.CARRY_OVER)
                    {
                        lblInitialBalanceValue.Text = GetGlobalizationHelper().GetUIString("LblCarryOverDisplay");
                    }
                    else
                    {
                        lblInitialBalanceValue.Text = MyTimeOffStatusRepository.GetDisplayValuesAsPerTrackingType(Convert.ToString(item.AllowedDays), TimeOffTrackingType, hoursPerDay,false) + " " + this.ReturnFormattedColumnName(globalizationHelper.GetUIString("LblAccrualDays"));
                    }

                }
                #endregion

                #region "accrual"
                // A type of 0 or below means no accrual.
                if (item.DefaultAccrueType > 0)
                {
                    //array index at which the demanded element is / 2 months etc
                    ArrayList temparry = new ArrayList();
                    // yearlyCollection holds one label list per period type, at position type
                    // minus 1.
                    temparry = (ArrayList)yearlyCollection[((int)item.DefaultAccrueType) - 1];
                    timesperweektext = arrayAccrueType[item.DefaultAccrueType].ToString();
                    timesperweektext = timesperweektext + " " + globalizationHelper.GetUIString("LblAccrueOn");

                    if (item.DefaultAccrueType == (int)AccuralAndResetPeriodType.PeriodType.Yearly)
                    {
                        // Yearly picks the month label at month minus 1, then that month's day
                        // label at day minus 1. Weekly days run 0 to 6 and index the list
                        // directly; other periods are 1-based, so monthly day 15 uses position 14.
                        timesperweektext = timesperweektext + " " + temparry[item.AccrueYearlyMonth - 1];
                        ArrayList monthDaysArry = accuralAndResetPeriodType.MonthDays(item.AccrueYearlyMonth);
                        timesperweektext = timesperweektext + " " + monthDaysArry[item.AccrueEffectiveDay - 1] + ",";
                    }
                    else if (item.DefaultAccrueType == (int)AccuralAndResetPeriodType.PeriodType.Weekly)
                    {
                        timesperweektext = timesperweektext + " " + temparry[item.AccrueEffectiveDay] + ",";
                    }
                    else
                    {
                        timesperweektext = timesperweektext + " " + temparry[item.AccrueEffectiveDay - 1] + ",";
                    }

                    timesperweektext = timesperweektext + " " + MyTimeOffStatusRepository.GetDisplayValuesAsPerTrackingType(item.AccrueNumDays != null ? item.AccrueNumDays.ToString() : null, TimeOffTrackingType, hoursPerDay,false);
                    timesperweektext = timesperweektext + " " + this.ReturnFormattedColumnName(globalizationHelper.GetUIString("LblAccrualDays"));
                }
                else
                {
                    timesperweektext = globalizationHelper.GetUIString("NoAccrual");
                }

                #endregion

                #region "reset"
                if (item.DefaultResetType > 0)
                {
                    ArrayList temparry2 = new ArrayList();
                    temparry2 = (ArrayList)yearlyCollection[((int)item.DefaultResetType) - 1];

                    timesperyeartext = arrayAccrueType[(int)item.DefaultResetType].ToString();

                    timesperyeartext = timesperyeartext + " " + globalizationHelper.GetUIString("LblAccrueOn");

                    if (item.DefaultResetType == (int)AccuralAndResetPeriodType.PeriodType.Yearly)
                    {
                        timesperyeartext = timesperyeartext + " " + temparry2[item.ResetYearlyMonth - 1];
                        ArrayList monthDaysArry = accuralAndResetPeriodType.MonthDays(item.ResetYearlyMonth);
                        timesperyeartext = timesperyeartext + " " + monthDaysArry[item.ResetEffectiveDay - 1] + ",";
                    }
                    else if (item.DefaultResetType == (int)AccuralAndResetPeriodType.PeriodType.Weekly)
                    {
                        timesperyeartext = timesperyeartext + " " + temparry2[item.ResetEffectiveDay] + ",";
                    }
                    else
                    {
                        timesperyeartext = timesperyeartext + " " + temparry2[item.ResetEffectiveDay - 1] + ",";
                    }

                    // The reset value type is shown by its enum name.
                    tmpString = Enum.GetName(typeof(Constants.ResetValueType), item.ResetValueType);

                    timesperyeartext = timesperyeartext + " " + tmpString;
                    timesperyeartext = timesperyeartext + " " + globalizationHelper.GetUIString("ResetSpecMaxToLabel");
                    timesperyeartext = timesperyeartext + " " + MyTimeOffStatusRepository.GetDisplayValuesAsPerTrackingType(item.ResetNumDays != null ? item.ResetNumDays.ToString() : null, TimeOffTrackingType, hoursPerDay,false);
                    timesperyeartext = timesperyeartext + " " + this.ReturnFormattedColumnName(globalizationHelper.GetUIString("LblAccrualDays"));
                }
                else
                {
                    timesperyeartext = globalizationHelper.GetUIString("NoReset");
                }
                #endregion

                lblResetValue.Text = timesperyeartext;

                lblAccrualValue.Text = timesperweektext;
            }
        }

        /// <summary>
        /// Field-by-field copy into a new object, so saving it adds a row instead of changing the
        /// stored one; it copies the same fields as the session copy in PopulateTimeOffs.
        /// </summary>
        private EmployeeTimeOffType ReturnNewItemFromExisting(EmployeeTimeOffType oldItem)
        {
            EmployeeTimeOffType newItem = new EmployeeTimeOffType();
            newItem.AccrueEffectiveDay = oldItem.AccrueEffectiveDay;
            newItem.AccrueNumDays = oldItem.AccrueNumDays;
            newItem.AccrueYearlyMonth = oldItem.AccrueYearlyMonth;
            newItem.AllowedAsOf = oldItem.AllowedAsOf;
            newItem.AllowedDays = oldItem.AllowedDays;
            newItem.DefaultAccrueType = oldItem.DefaultAccrueType;
            newItem.DefaultResetType = oldItem.DefaultResetType;
            newItem.EmployeeId = oldItem.EmployeeId;
            newItem.ExceptionTypeId = oldItem.ExceptionTypeId;
            newItem.IsAllowed = oldItem.IsAllowed;
            newItem.IsAllowedDaysBlank = oldItem.IsAllowedDaysBlank;
            newItem.ResetEffectiveDay = oldItem.ResetEffectiveDay;
            newItem.ResetNumDays = oldItem.ResetNumDays;
            newItem.ResetValueType = oldItem.ResetValueType;
            newItem.ResetYearlyMonth = oldItem.ResetYearlyMonth;
            newItem.LastChangedOn = oldItem.LastChangedOn;
            newItem.AllowedDaysType = oldItem.AllowedDaysType;
            return newItem;

        }

        /// <summary>
        /// Builds the time-off rows to save from the repeater and the staged session set. A row is
        /// processed when the employee already has stored records or its box is ticked. For each
        /// matching staged row the IsAllowed state is set: ticked gives AllowedWithDays; unticked
        /// gives Suspended when any stored record of that type was not Disallowed, otherwise
        /// Disallowed. It also reloads the employeeTimeOffs field.
        /// </summary>
        private ArrayList EmployeeTimeOffTypesToSave(Employee employee)
        {
            ArrayList employeeTimeOffTypeList = new ArrayList();
            string exceptionTypeId = string.Empty;
            DateTime dateToCheck = DateTime.MinValue;
            EmployeeTimeOffType[] timeOffToCheckForAssignment = null;
            if (Session["EmployeeTOTs"] != null)
            {
                timeOffToCheckForAssignment = (EmployeeTimeOffType[])Session["EmployeeTOTs"];
            }

            //get relationship list to check if the employee is being created or is beng edited
            if (employee != null)
            {
                employeeTimeOffs = EmployeeTimeOffTypeRepository.FindByEmployeeId(employee.Identity.ToString());
            }
            else
            {
                employeeTimeOffs = null;
            }

            foreach (RepeaterItem rptItem in rptTimeOffs.Items)
            {
                CheckBox cbxTimeOff = (CheckBox)rptItem.FindControl("cbxTimeOff");
                exceptionTypeId = cbxTimeOff.Attributes["value"].Trim();
                Label lblEffectiveDateValue = (Label)(rptItem.FindControl("lblEffectiveDateValue"));
                //if time offs already exist for the employee, or the check-box is checked
                if ((employeeTimeOffs != null) || cbxTimeOff.Checked)
                {
                    // The displayed effective date is parsed with the user's format; "--" stands
                    // for Constants.APP_MIN_DATE.
                    if (lblEffectiveDateValue.Text.Equals("--"))
                    {
                        dateToCheck = Constants.APP_MIN_DATE;
                    }
                    else
                    {
                        dateToCheck = DateTime.ParseExact(lblEffectiveDateValue.Text, UserDateFormat, new System.Globalization.DateTimeFormatInfo());
                    }
                    //loop through each item in session EmployeeTOT to see weather the 
                    EmployeeTimeOffType empTOTtoSave = null;
                    // Every staged row of this type is added, so a type with several records
                    // contributes several rows.
                    foreach (EmployeeTimeOffType item in timeOffToCheckForAssignment)
                    {
                        //if this is for the current exception type Id
                        if (item.ExceptionTypeId.Equals(exceptionTypeId))
                        {
                            //save into a new variable
                            empTOTtoSave = item;
                            //if the item is old (it corresponds to a existing item) convert it to a new row
                            if (!((DomainObject)item).IsNew)
                            {
                                empTOTtoSave = ReturnNewItemFromExisting(item);
                            }
                            // A row whose date equals the displayed effective date is stamped as
                            // changed now.
                            if (empTOTtoSave.AllowedAsOf.Date.CompareTo(dateToCheck.Date) == 0)
                            {
                                empTOTtoSave.LastChangedOn = System.DateTime.Now;
                            }

                            //if this row is to be updated
                            if (cbxTimeOff.Checked)
                            {
                                empTOTtoSave.IsAllowed = (int)Constants.TimeOffTypeValuesInIsAllowed.AllowedWithDays; // employee has this timeoff
                            }
                            else
                            {
                                //check if the timeoff is being disabled.
                                bool shouldRowBeDisabled = false;
                                if (employeeTimeOffs != null)
                                {
                                    //loop through each item in the db of employeetimeoff.
                                    foreach (EmployeeTimeOffType item1 in employeeTimeOffs)
                                    {
                                        //if the exception type is equal to the one explored above(item)
                                        //and the the timeoff `type has been already allowed.
                                        if ((item1.ExceptionTypeId.Equals(exceptionTypeId)) && (item1.IsAllowed != (int)Constants.TimeOffTypeValuesInIsAllowed.Disallowed))
                                        {

                                            //set rows to be disabled.
                                            shouldRowBeDisabled = true;
                                            break;
                                        }
                                    }
                                }
                                if (shouldRowBeDisabled)
                                {

                                    empTOTtoSave.IsAllowed = (int)Constants.TimeOffTypeValuesInIsAllowed.Suspended; // suspended
                                }
                                else
                                {
                                    empTOTtoSave.IsAllowed = (int)Constants.TimeOffTypeValuesInIsAllowed.Disallowed; // doesn't have this timeoff
                                }
                            }
                            employeeTimeOffTypeList.Add(empTOTtoSave);
                        }
                    }
                }
            }
            return employeeTimeOffTypeList;
        }

        private double ValidateAndReturnProperDays(TextBox entryBox)
        {
            double retValue = 0;
            double accuralRestrictionValueHighestPossible = 100000000000d;
            if (entryBox.Text.Equals(string.Empty))
            {
                return retValue;
            }
            try
            {
                retValue = Convert.ToDouble(entryBox.Text);
                if (retValue <= accuralRestrictionValueHighestPossible)
                {
                    return retValue;
                }

                return accuralRestrictionValueHighestPossible + 1;
            }
            catch
            {
                return accuralRestrictionValueHighestPossible + 1;
            }
        }

        /// <summary>
        /// Postback refresh of the time-off labels from the staged session rows, using the current
        /// hours text to convert units. It does nothing when nothing is staged or the hours text
        /// does not parse, and it leaves a row untouched when the staged set has no record for that
        /// type. Text is built the same way as in rptTimeOffs_ItemDataBound.
        /// </summary>
        private void BindLatestAccruals()
        {
            if (Session["EmployeeTOTs"] == null)
            {
                return;
            }

            double hoursPerDay;
            try
            {
                hoursPerDay = Convert.ToDouble(TbxHoursPerDay.Text);
            }
            catch
            {
                return;
            }

            EmployeeTimeOffType item = null;
            EmployeeTimeOffType[] allEmpTOTs = null;
            allEmpTOTs = (EmployeeTimeOffType[])Session["EmployeeTOTs"];
            EmployeeTimeOffType[] recordsForTimeOffType = null;
            string accrualText = string.Empty;
            string timesperyeartext = string.Empty;
            string tmpString = string.Empty;

            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
            string dateFormat = UserDateFormat;

            ArrayList arrayAccrueType = new ArrayList();
            foreach (int item2 in Enum.GetValues(typeof(AccuralAndResetPeriodType.PeriodType)))
            {
                arrayAccrueType.Add(Enum.GetName(typeof(AccuralAndResetPeriodType.PeriodType), item2));
            }

            AccuralAndResetPeriodType accuralAndResetPeriodType = new AccuralAndResetPeriodType();
            ArrayList yearlyCollection = accuralAndResetPeriodType.GetYearlyDaysCollection;

            CheckBox cbxTimeOff;
            Label lblEffectiveDateValue;
            Label lblInitialBalanceValue;
            Label lblAccrualValue;
            Label lblResetValue;
            string exceptionTypeId = String.Empty;
            ArrayList arrayOfWeeks;
            ArrayList arrayOfMonths;
            ArrayList arrayOfYears;
            foreach (RepeaterItem rptItem in rptTimeOffs.Items)
            {
                cbxTimeOff = (CheckBox)rptItem.FindControl("cbxTimeOff");
                exceptionTypeId = cbxTimeOff.Attributes["value"].Trim();
                lblEffectiveDateValue = (Label)(rptItem.FindControl("lblEffectiveDateValue"));
                lblInitialBalanceValue = (Label)(rptItem.FindControl("lblInitialBalanceValue"));
                lblAccrualValue = (Label)(rptItem.FindControl("lblAccrualValue"));
                lblResetValue = (Label)(rptItem.FindControl("lblResetValue"));
                // Picks the latest applicable staged record for this row's type, the same way the
                // first render did.
                recordsForTimeOffType = GetRecordsForSingleTimeOffType(allEmpTOTs, exceptionTypeId);
                item = GetLatestItem(recordsForTimeOffType);
                accrualText = "";
                timesperyeartext = "";
                tmpString = "";
                if (item != null)
                {

                    if (item.IsAllowedDaysBlank == (int)Constants.TimeOffTypeValuesInIsAllowedBlank.SetDays)
                    {
                        lblEffectiveDateValue.Text = item.AllowedAsOf.ToString(dateFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo);

                        if (item.AllowedDaysType == (int)Constants.AllowedDaysType.CARRY_OVER)
                        {
                            lblInitialBalanceValue.Text = GetGlobalizationHelper().GetUIString("LblCarryOverDisplay");
                        }
                        else
                        {
                            lblInitialBalanceValue.Text = MyTimeOffStatusRepository.GetDisplayValuesAsPerTrackingType(item.AllowedDays.ToString(), TimeOffTrackingType, hoursPerDay, false) + " " + this.ReturnFormattedColumnName(globalizationHelper.GetUIString("LblAccrualDays"));
                        }

                    }


                    if (item.DefaultAccrueType > 0)
                    {
                        arrayOfWeeks = new ArrayList();
                        arrayOfWeeks = (ArrayList)yearlyCollection[((int)item.DefaultAccrueType) - 1];

                        accrualText = arrayAccrueType[item.DefaultAccrueType].ToString();
                        accrualText = accrualText + " " + globalizationHelper.GetUIString("LblAccrueOn");

                        if (item.DefaultAccrueType == (int)AccuralAndResetPeriodType.PeriodType.Yearly)
                        {
                            accrualText = accrualText + " " + arrayOfWeeks[item.AccrueYearlyMonth - 1];
                            arrayOfMonths = accuralAndResetPeriodType.MonthDays(item.AccrueYearlyMonth);
                            accrualText = accrualText + " " + arrayOfMonths[item.AccrueEffectiveDay - 1] + ",";
                        }
                        else if (item.DefaultAccrueType == (int)AccuralAndResetPeriodType.PeriodType.Weekly)
                        {
                            accrualText = accrualText + " " + arrayOfWeeks[item.AccrueEffectiveDay] + ",";
                        }
                        else
                        {
                            accrualText = accrualText + " " + arrayOfWeeks[item.AccrueEffectiveDay - 1] + ",";
                        }

                        accrualText = accrualText + " " + MyTimeOffStatusRepository.GetDisplayValuesAsPerTrackingType(item.AccrueNumDays.ToString(), TimeOffTrackingType, hoursPerDay, false);
                        accrualText = accrualText + " " + this.ReturnFormattedColumnName(globalizationHelper.GetUIString("LblAccrualDays"));
                    }
                    else
                    {
                        accrualText = globalizationHelper.GetUIString("NoAccrual");
                    }

                    if (item.DefaultResetType > 0)
                    {
                        arrayOfYears = new ArrayList();
                        arrayOfYears = (ArrayList)yearlyCollection[((int)item.DefaultResetType) - 1];

                        timesperyeartext = arrayAccrueType[(int)item.DefaultResetType].ToString();

                        timesperyeartext = timesperyeartext + " " + globalizationHelper.GetUIString("LblAccrueOn");

                        if (item.DefaultResetType == (int)AccuralAndResetPeriodType.PeriodType.Yearly)
                        {
                            timesperyeartext = timesperyeartext + " " + arrayOfYears[item.ResetYearlyMonth - 1];
                            arrayOfMonths = accuralAndResetPeriodType.MonthDays(item.ResetYearlyMonth);
                            timesperyeartext = timesperyeartext + " " + arrayOfMonths[item.ResetEffectiveDay - 1] + ",";
                        }
                        else if (item.DefaultResetType == (int)AccuralAndResetPeriodType.PeriodType.Weekly)
                        {
                            timesperyeartext = timesperyeartext + " " + arrayOfYears[item.ResetEffectiveDay] + ",";
                        }
                        else
                        {
                            timesperyeartext = timesperyeartext + " " + arrayOfYears[item.ResetEffectiveDay - 1] + ",";
                        }

                        tmpString = Enum.GetName(typeof(Constants.ResetValueType), item.ResetValueType);

                        timesperyeartext = timesperyeartext + " " + tmpString;
                        timesperyeartext = timesperyeartext + " " + globalizationHelper.GetUIString("ResetSpecMaxToLabel");
                        timesperyeartext = timesperyeartext + " " + MyTimeOffStatusRepository.GetDisplayValuesAsPerTrackingType(item.ResetNumDays.ToString(), TimeOffTrackingType, hoursPerDay, false);
                        timesperyeartext = timesperyeartext + " " + this.ReturnFormattedColumnName(globalizationHelper.GetUIString("LblAccrualDays"));
                    }
                    else
                    {
                        timesperyeartext = globalizationHelper.GetUIString("NoReset");
                    }

                    lblResetValue.Text = timesperyeartext;

                    lblAccrualValue.Text = accrualText;
                }
            }
        }

        /// <summary>
        /// Returns the records whose ExceptionTypeId equals timeOffId exactly, in input order; an
        /// empty array when none match.
        /// </summary>
        private EmployeeTimeOffType[] GetRecordsForSingleTimeOffType(EmployeeTimeOffType[] allTimeOffTypes, string timeOffId)
        {
            EmployeeTimeOffType[] correspondingRecords = null;
            ArrayList recordsList = new ArrayList();
            foreach (EmployeeTimeOffType item in allTimeOffTypes)
            {
                if (item.ExceptionTypeId.Equals(timeOffId))
                {
                    recordsList.Add(item);
                }
            }
            correspondingRecords = (EmployeeTimeOffType[])recordsList.ToArray(typeof(EmployeeTimeOffType));
            return correspondingRecords;
        }

        #region User Related Function

        /// <summary>
        /// True only when an employee exists for the user and is enabled; false for a user with no
        /// employee yet.
        /// </summary>
        private bool EmployeeWasEnabledBefore(string userId)
        {
            
            Employee existingEmployee = EmployeeRepository.FindByUserId(userId);
            return (existingEmployee != null && existingEmployee.Enabled==true);
        }
        /// <summary>
        /// True only when an employee exists and its stored ReportingTo differs from the selected
        /// supervisor code.
        /// </summary>
        private bool ReportingToChanged(string userId)
        {
            bool reportingToChanged = false;

            Employee existingEmployee = EmployeeRepository.FindByUserId(userId);
            if ((existingEmployee != null) && (!existingEmployee.ReportingTo.Equals(DdlSupervisor.SelectedValue)))
            {
                reportingToChanged = true;
            }

            return reportingToChanged;
        }
        #endregion User Related Function



        private string GetEnabledDisabledTimeOffType()
        {
            String format = "EnableDisableTimeOffControls('rptTimeOffs__ctl{0}_DdlReset','rptTimeOffs__ctl{0}_DdlAccrue','rptTimeOffs__ctl{0}_DdlAccrueFrequency','rptTimeOffs__ctl{0}_DdlResetFrequency','rptTimeOffs__ctl{0}_DdlAccrueDay','rptTimeOffs__ctl{0}_DdlResetDay','rptTimeOffs__ctl{0}_TbxAccrueDuration','rptTimeOffs__ctl{0}_TbxResetDuration','rptTimeOffs__ctl{0}_TbxAllowedDays','rptTimeOffs__ctl{0}_spnAccrue','rptTimeOffs__ctl{0}_spnReset','rptTimeOffs__ctl{0}_AsOfDate_TbxDate','rptTimeOffs__ctl{0}_AsOfDate_CalendarPopup1','MM/dd/yyyy','rptTimeOffs__ctl{0}_cbxTimeOff');";
            StringBuilder sb = new StringBuilder();
            int itemCount = rptTimeOffs.Items.Count;
            for (int i = 0; i < itemCount; i++)
            {
                sb.Append(String.Format(format, i));
            }
            return sb.ToString();
        }


        #endregion

    }
}
