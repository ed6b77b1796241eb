/*
 * Shows and saves one permission type: a name, a description and a set of allowed actions, with
 * one checkbox for each action. Page_Load checks the current user's actions and decides between
 * add mode and edit mode, where add mode means there is no id parameter. On the first request it
 * fills the form from the repository and attaches client-side click scripts that link each
 * entity's view box to its edit, add and delete boxes. PopulatePage and Save both walk
 * Action.AllActions and find each checkbox by the action's name, so checkbox IDs and action names
 * must stay in step. Save creates or updates the model, validates it and stores it, and the two
 * save buttons then choose where to redirect.
 */
#region Header

using System;
using Belveren.Resourcing.Util;
using Belveren.Resourcing.Model;
using Belveren.Resourcing.Persistence;
using Belveren.Resourcing.Service;
using Belveren.Resourcing.UI.Helper;
using Belveren.Platform.Model;
using Action=Belveren.Resourcing.Security.Action;
using Belveren.Resourcing.UI.UserControls;
using Help=Belveren.Resourcing.UI.Help;
using System.Collections;
using PermissionTypeSecurity = Belveren.Resourcing.UI.Security.PermissionType;

#endregion

namespace Belveren.Resourcing.UI
{
    /// <summary>
    /// Implements IPage through HelpContext; the static URL helpers let other pages link here
    /// without repeating the file name.
    /// </summary>
    public class PermissionTypePage : System.Web.UI.Page, IPage
    {
        #region Controls
        #region Buttons

        /// <summary>
        /// Disabled in Page_Load when the user's actions do not allow saving; a click saves and
        /// then returns to the list.
        /// </summary>
        protected Belveren.Platform.Web.Controls.RiButton submitButton;
        protected Belveren.Platform.Web.Controls.RiButton cancelButton;

        /// <summary>
        /// Save-and-add saves and then reloads this page in add mode with a confirmation message;
        /// it is hidden together with its spacer in edit mode.
        /// </summary>
        protected Belveren.Platform.Web.Controls.RiButton saveAddButton;
        /// <summary>
        /// Set to zero width and hidden in edit mode so no gap is left where the save-and-add
        /// button was.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlImage saveAddButtonSpacer;

        #endregion

        #region Entry Components
        protected System.Web.UI.WebControls.TextBox txtName;
        protected System.Web.UI.WebControls.TextBox txtDescription;
        #endregion

        #region Static Controls
        protected Belveren.Resourcing.UI.UserControls.MessageArea Message1;
        protected System.Web.UI.WebControls.RequiredFieldValidator vldReqName;

        protected System.Web.UI.WebControls.Literal lblPageTitle;
        protected System.Web.UI.WebControls.Label lblLoggedInUser;

        protected System.Web.UI.WebControls.Literal lblName;

        protected Belveren.Resourcing.UI.UserControls.TopCap TopCap1;
        protected Belveren.Resourcing.UI.UserControls.TopCap TopCap2;
        protected Belveren.Resourcing.UI.UserControls.TopCap TopCap3;

        protected System.Web.UI.WebControls.Literal lblCopyrightAppName;
        protected System.Web.UI.WebControls.Literal lblCopyright;

        protected System.Web.UI.WebControls.Literal lblDescription;
        protected System.Web.UI.WebControls.Literal lblAllow;

        /// <summary>
        /// Each action checkbox's ID must equal the Name of an Action from Action.AllActions,
        /// because PopulatePage and Save find it with FindControl(action.Name) and cast the result
        /// to CheckBox; renaming either side breaks both methods.
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox LOGIN;
        protected System.Web.UI.WebControls.Label LOGINDescription;
        protected System.Web.UI.WebControls.CheckBox ALL_RESOURCE_CALENDAR;
        protected System.Web.UI.WebControls.Label ALL_RESOURCE_CALENDARDescription;
        protected System.Web.UI.WebControls.CheckBox MY_CALENDAR;
        protected System.Web.UI.WebControls.Label MY_CALENDARDescription;
        protected System.Web.UI.WebControls.CheckBox PROJECT_CALENDAR;
        protected System.Web.UI.WebControls.Label PROJECT_CALENDARDescription;

        /// <summary>
        /// Each entity row has view, edit, add and delete boxes; Page_Load wires the view box to
        /// clear the other three, and wires each of those to set the view box.
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox VIEW_RESOURCE;
        protected System.Web.UI.WebControls.CheckBox EDIT_RESOURCE;
        protected System.Web.UI.WebControls.CheckBox ADD_RESOURCE;
        protected System.Web.UI.WebControls.CheckBox DELETE_RESOURCE;
        protected System.Web.UI.WebControls.CheckBox VIEW_PROJECT;
        protected System.Web.UI.WebControls.CheckBox EDIT_PROJECT;
        protected System.Web.UI.WebControls.CheckBox ADD_PROJECT;
        protected System.Web.UI.WebControls.CheckBox DELETE_PROJECT;
        protected System.Web.UI.WebControls.CheckBox VIEW_SKILL;
        protected System.Web.UI.WebControls.CheckBox EDIT_SKILL;
        protected System.Web.UI.WebControls.CheckBox ADD_SKILL;
        protected System.Web.UI.WebControls.CheckBox DELETE_SKILL;
        protected System.Web.UI.WebControls.CheckBox VIEW_TIME_OFF_CATEGORY;
        protected System.Web.UI.WebControls.CheckBox EDIT_TIME_OFF_CATEGORY;
        protected System.Web.UI.WebControls.CheckBox ADD_TIME_OFF_CATEGORY;
        protected System.Web.UI.WebControls.CheckBox DELETE_TIME_OFF_CATEGORY;
        protected System.Web.UI.WebControls.CheckBox VIEW_MY_TIME_OFF_BOOKINGS;
        protected System.Web.UI.WebControls.CheckBox EDIT_MY_TIME_OFF_BOOKINGS;
        protected System.Web.UI.WebControls.CheckBox ADD_MY_TIME_OFF_BOOKINGS;
        protected System.Web.UI.WebControls.CheckBox DELETE_MY_TIME_OFF_BOOKINGS;
        protected System.Web.UI.WebControls.CheckBox VIEW_ALL_TIME_OFF_BOOKINGS;
        protected System.Web.UI.WebControls.CheckBox EDIT_ALL_TIME_OFF_BOOKINGS;
        protected System.Web.UI.WebControls.CheckBox ADD_ALL_TIME_OFF_BOOKINGS;
        protected System.Web.UI.WebControls.CheckBox DELETE_ALL_TIME_OFF_BOOKINGS;
        protected System.Web.UI.WebControls.CheckBox VIEW_PERMISSION_TYPES;
        protected System.Web.UI.WebControls.CheckBox EDIT_PERMISSION_TYPES;
        protected System.Web.UI.WebControls.CheckBox ADD_PERMISSION_TYPES;
        protected System.Web.UI.WebControls.CheckBox DELETE_PERMISSION_TYPES;
        protected System.Web.UI.WebControls.CheckBox CHANGE_SYSTEM_PREFERENCE;
        protected System.Web.UI.WebControls.CheckBox REPLACE_LICENSE;


        #region Static text controls

        protected System.Web.UI.WebControls.Literal lblActivity;
        protected System.Web.UI.WebControls.Literal lblEntity;
        protected System.Web.UI.WebControls.Literal lblView;
        protected System.Web.UI.WebControls.Literal lblEdit;
        protected System.Web.UI.WebControls.Literal lblAdd;
        protected System.Web.UI.WebControls.Literal lblDelete;
        protected System.Web.UI.WebControls.Literal lblResources;
        protected System.Web.UI.WebControls.Literal lblProjects;
        protected System.Web.UI.WebControls.Literal lblSkills;
        protected System.Web.UI.WebControls.Literal lblTimeOffCategories;
        protected System.Web.UI.WebControls.Literal lblResourceTimeOff;
        protected System.Web.UI.WebControls.Literal lblAllTimeOff;
        protected System.Web.UI.WebControls.Literal lblPermissionTypes;

        protected System.Web.UI.WebControls.Literal lblChangeSystemPreference;

        #endregion
        protected Belveren.Resourcing.UI.UserControls.FinePrint FinePrint;
        /// <summary>
        /// These report checkboxes are found by action name like the ones above, but they get no
        /// client-side click script.
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox VIEW_CONFLICT_REPORT;
        protected System.Web.UI.WebControls.Literal lblViewConflictReport;
        protected System.Web.UI.WebControls.CheckBox VIEW_PROJECTBREAKDOWN_REPORT;
        protected System.Web.UI.WebControls.Literal lblViewProjectBreakdownReport;
        protected System.Web.UI.WebControls.Literal lblViewMyResourcesReport;
        protected System.Web.UI.WebControls.CheckBox VIEW_MYRESOURCES_REPORT;
        protected System.Web.UI.WebControls.CheckBox VIEW_RESOURCE_ALLOCATION_REPORT;
        protected System.Web.UI.WebControls.Literal lblViewResourceAllocationReport;
        protected System.Web.UI.WebControls.Literal lblLicenseKey;
        #endregion
        #endregion
        #region Page Interface
        /// <summary>
        /// Returns the help topic for this page, as IPage requires.
        /// </summary>
        public Help.HelpContext.Id HelpContext()
        {
            return Help.HelpContext.Id.PermissionType;
        }

        public static string URL()
        {
            return "PermissionType.aspx";
        }

        /// <summary>
        /// Builds the edit link; for example URL("7") gives "PermissionType.aspx?id=7", with the id
        /// inserted as given.
        /// </summary>
        public static string URL(String id)
        {
            return String.Format("{0}?id={1}", URL(), id);
        }

        /// <summary>
        /// For example URLWithMsg("Permission saved.") gives "PermissionType.aspx?msg=Permission
        /// saved.", which MessageToDisplay reads back on the next load.
        /// </summary>
        public static string URLWithMsg(String msg)
        {
            return String.Format("{0}?msg={1}", URL(), msg);
        }

        /// <summary>
        /// Request.Params searches the query string, form, cookies and server variables, and its
        /// lookup ignores case, so this finds the msg parameter that URLWithMsg writes; it returns
        /// null when none is present.
        /// </summary>
        public String MessageToDisplay()
        {
            return Request.Params["Msg"];
        }

        /// <summary>
        /// Add mode depends only on the absence of an id parameter; the page title, the
        /// save-and-add button and the add-right check in Page_Load all follow from it.
        /// </summary>
        public bool InAddMode()
        {
            return (Request.Params["id"] == null);
        }
        #endregion
        #region Web Form Designer generated code
        /// <summary>
        /// InitializeComponent runs before base.OnInit so that the click and Load handlers are
        /// attached before the page raises its Load event.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.submitButton.Click += new System.Web.UI.ImageClickEventHandler(this.SubmitButton_Click);
            this.cancelButton.Click += new System.Web.UI.ImageClickEventHandler(this.CancelButton_Click);
            this.saveAddButton.Click += new System.Web.UI.ImageClickEventHandler(this.SaveAddButton_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        #region Events
        private void Page_Load(object sender, EventArgs e)
        {
            // Labels are set on every request, including postbacks, and before the access checks
            // run.
            SetPageText();

            // The cast requires the thread principal to be a CustomPrincipal; its Actions list
            // drives every permission check below.
            CustomPrincipal customPrincipal = (CustomPrincipal)System.Threading.Thread.CurrentPrincipal;

            if (!PermissionTypeSecurity.CanVisitPage(customPrincipal.Actions))
            {
                // Response.Redirect with a single argument ends the current request, so nothing
                // after this runs for a user who may not visit the page.
                Response.Redirect(Forbidden.URL());
            }

            // A user who can visit but not save still sees the form, with the submit button
            // disabled.
            if (!PermissionTypeSecurity.CanSavePage(customPrincipal.Actions))
            {
                submitButton.Enabled = false;
            }

            // Opening the page without an id counts as adding, which needs its own right on top of
            // the right to visit.
            if (InAddMode() && !PermissionTypeSecurity.CanAddNewPermissionType(customPrincipal.Actions))
            {
                Response.Redirect(Forbidden.URL());
            }

            // In edit mode only the submit button saves; the save-and-add path is hidden.
            if (!InAddMode())
            {
                saveAddButton.Visible = false;
                saveAddButtonSpacer.Width = 0;
                saveAddButtonSpacer.Visible = false;
            }

            if (MessageToDisplay() != null)
            {
                // The message comes from the URL, so it is HTML-encoded before it is shown.
                Message1.Text = Server.HtmlEncode(MessageToDisplay());
                Message1.Content = UserControls.MessageArea.MessageType.Information;
            }

            string id = Request.Params["id"];
            // Filling the form and attaching scripts only on the first request keeps the user's
            // edits on postback; the checkbox states then come from the posted form and the
            // onclick attributes from view state.
            if (!IsPostBack)
            {
                if (id != null)
                {
                    // An id that matches nothing leaves the form empty and raises no error; Save
                    // later treats that case as a new permission type.
                    PermissionType permissionType = PermissionTypeRepository.FindById(id);
                    if (permissionType != null)
                    {
                        PopulatePage(permissionType);
                    }
                }

                //MatchCheckBoxOnUnSet used for unseting the dependent checkboxes based on Parent Checkbox un-setting.
                VIEW_RESOURCE.Attributes.Add("onclick", "MatchCheckBoxOnUnSet('VIEW_RESOURCE',['EDIT_RESOURCE','ADD_RESOURCE','DELETE_RESOURCE'])");
                //MatchCheckBoxOnSet used for seting the dependent checkboxes based on Parent Checkbox setting.
                EDIT_RESOURCE.Attributes.Add("onclick", "MatchCheckBoxOnSet('EDIT_RESOURCE','VIEW_RESOURCE')");
                ADD_RESOURCE.Attributes.Add("onclick", "MatchCheckBoxOnSet('ADD_RESOURCE','VIEW_RESOURCE')");
                DELETE_RESOURCE.Attributes.Add("onclick", "MatchCheckBoxOnSet('DELETE_RESOURCE','VIEW_RESOURCE')");

                // The same view-parent pattern repeats for each entity below; the login, calendar,
                // system preference, license and report boxes get no script and stay independent.
                VIEW_PROJECT.Attributes.Add("onclick", "MatchCheckBoxOnUnSet('VIEW_PROJECT',['EDIT_PROJECT','ADD_PROJECT','DELETE_PROJECT'])");
                EDIT_PROJECT.Attributes.Add("onclick", "MatchCheckBoxOnSet('EDIT_PROJECT','VIEW_PROJECT')");
                ADD_PROJECT.Attributes.Add("onclick", "MatchCheckBoxOnSet('ADD_PROJECT','VIEW_PROJECT')");
                DELETE_PROJECT.Attributes.Add("onclick", "MatchCheckBoxOnSet('DELETE_PROJECT','VIEW_PROJECT')");

                VIEW_SKILL.Attributes.Add("onclick", "MatchCheckBoxOnUnSet('VIEW_SKILL',['EDIT_SKILL','ADD_SKILL','DELETE_SKILL'])");
                EDIT_SKILL.Attributes.Add("onclick", "MatchCheckBoxOnSet('EDIT_SKILL','VIEW_SKILL')");
                ADD_SKILL.Attributes.Add("onclick", "MatchCheckBoxOnSet('ADD_SKILL','VIEW_SKILL')");
                DELETE_SKILL.Attributes.Add("onclick", "MatchCheckBoxOnSet('DELETE_SKILL','VIEW_SKILL')");

                VIEW_TIME_OFF_CATEGORY.Attributes.Add("onclick", "MatchCheckBoxOnUnSet('VIEW_TIME_OFF_CATEGORY',['EDIT_TIME_OFF_CATEGORY','ADD_TIME_OFF_CATEGORY','DELETE_TIME_OFF_CATEGORY'])");
                EDIT_TIME_OFF_CATEGORY.Attributes.Add("onclick", "MatchCheckBoxOnSet('EDIT_TIME_OFF_CATEGORY','VIEW_TIME_OFF_CATEGORY')");
                ADD_TIME_OFF_CATEGORY.Attributes.Add("onclick", "MatchCheckBoxOnSet('ADD_TIME_OFF_CATEGORY','VIEW_TIME_OFF_CATEGORY')");
                DELETE_TIME_OFF_CATEGORY.Attributes.Add("onclick", "MatchCheckBoxOnSet('DELETE_TIME_OFF_CATEGORY','VIEW_TIME_OFF_CATEGORY')");

                VIEW_MY_TIME_OFF_BOOKINGS.Attributes.Add("onclick", "MatchCheckBoxOnUnSet('VIEW_MY_TIME_OFF_BOOKINGS',['EDIT_MY_TIME_OFF_BOOKINGS','ADD_MY_TIME_OFF_BOOKINGS','DELETE_MY_TIME_OFF_BOOKINGS'])");
                EDIT_MY_TIME_OFF_BOOKINGS.Attributes.Add("onclick", "MatchCheckBoxOnSet('EDIT_MY_TIME_OFF_BOOKINGS','VIEW_MY_TIME_OFF_BOOKINGS')");
                ADD_MY_TIME_OFF_BOOKINGS.Attributes.Add("onclick", "MatchCheckBoxOnSet('ADD_MY_TIME_OFF_BOOKINGS','VIEW_MY_TIME_OFF_BOOKINGS')");
                DELETE_MY_TIME_OFF_BOOKINGS.Attributes.Add("onclick", "MatchCheckBoxOnSet('DELETE_MY_TIME_OFF_BOOKINGS','VIEW_MY_TIME_OFF_BOOKINGS')");

                VIEW_ALL_TIME_OFF_BOOKINGS.Attributes.Add("onclick", "MatchCheckBoxOnUnSet('VIEW_ALL_TIME_OFF_BOOKINGS',['EDIT_ALL_TIME_OFF_BOOKINGS','ADD_ALL_TIME_OFF_BOOKINGS','DELETE_ALL_TIME_OFF_BOOKINGS'])");
                EDIT_ALL_TIME_OFF_BOOKINGS.Attributes.Add("onclick", "MatchCheckBoxOnSet('EDIT_ALL_TIME_OFF_BOOKINGS','VIEW_ALL_TIME_OFF_BOOKINGS')");
                ADD_ALL_TIME_OFF_BOOKINGS.Attributes.Add("onclick", "MatchCheckBoxOnSet('ADD_ALL_TIME_OFF_BOOKINGS','VIEW_ALL_TIME_OFF_BOOKINGS')");
                DELETE_ALL_TIME_OFF_BOOKINGS.Attributes.Add("onclick", "MatchCheckBoxOnSet('DELETE_ALL_TIME_OFF_BOOKINGS','VIEW_ALL_TIME_OFF_BOOKINGS')");

                VIEW_PERMISSION_TYPES.Attributes.Add("onclick", "MatchCheckBoxOnUnSet('VIEW_PERMISSION_TYPES',['EDIT_PERMISSION_TYPES','ADD_PERMISSION_TYPES','DELETE_PERMISSION_TYPES'])");
                EDIT_PERMISSION_TYPES.Attributes.Add("onclick", "MatchCheckBoxOnSet('EDIT_PERMISSION_TYPES','VIEW_PERMISSION_TYPES')");
                ADD_PERMISSION_TYPES.Attributes.Add("onclick", "MatchCheckBoxOnSet('ADD_PERMISSION_TYPES','VIEW_PERMISSION_TYPES')");
                DELETE_PERMISSION_TYPES.Attributes.Add("onclick", "MatchCheckBoxOnSet('DELETE_PERMISSION_TYPES','VIEW_PERMISSION_TYPES')");
            }
        }

        /// <summary>
        /// Looks up the page's labels through GlobalizationHelper by resource key; the key for the
        /// page title depends on InAddMode.
        /// </summary>
        private void SetPageText()
        {
            GlobalizationHelper globalizationHelper = new GlobalizationHelper(this);
            lblPageTitle.Text = globalizationHelper.GetString(InAddMode() ? "AddPermissionType" : "EditPermissionType");
            lblLoggedInUser.Text = globalizationHelper.GetString("LoggedInAs") + " " + System.Threading.Thread.CurrentPrincipal.Identity.Name;
            TopCap1.Title = "Define Permission Description";
            lblName.Text = globalizationHelper.GetString("Name");
            lblAllow.Text = globalizationHelper.GetString("Allow");
            lblActivity.Text = globalizationHelper.GetString("Activity");
            lblEntity.Text = globalizationHelper.GetString("Entity");
            lblView.Text = globalizationHelper.GetString("View");
            lblEdit.Text = globalizationHelper.GetString("Edit");
            lblAdd.Text = globalizationHelper.GetString("Add");
            lblDelete.Text = globalizationHelper.GetString("Delete");
            lblResources.Text = globalizationHelper.GetString("Resources");
            lblProjects.Text = globalizationHelper.GetString("Projects");
            lblSkills.Text = globalizationHelper.GetString("Skills");
            lblTimeOffCategories.Text = globalizationHelper.GetString("TimeOffCategories");
            lblResourceTimeOff.Text = globalizationHelper.GetString("ResourceTimeOff");
            lblAllTimeOff.Text = globalizationHelper.GetString("AllTimeOff");
            lblPermissionTypes.Text = globalizationHelper.GetString("PermissionTypes");
            TopCap2.Title = "Define Access";
            LOGINDescription.Text = globalizationHelper.GetString("DescriptionLogin");
            ALL_RESOURCE_CALENDARDescription.Text = globalizationHelper.GetString("DescriptionCalendar");
            lblChangeSystemPreference.Text = globalizationHelper.GetString("DescriptionSystemPreference");
            MY_CALENDARDescription.Text = globalizationHelper.GetString("DescriptionMyCalendar");
            TopCap3.Title = "Define Permissions";
            FinePrint.ApplicationName = globalizationHelper.GetString("ResourceManagement");
            FinePrint.CompanyName = globalizationHelper.GetString("Copyright");
            PROJECT_CALENDARDescription.Text = globalizationHelper.GetString("DescriptionProjectCalendar");
            lblViewConflictReport.Text = globalizationHelper.GetString("ViewConflictReport");
            lblViewProjectBreakdownReport.Text = globalizationHelper.GetString("ViewProjectBreakdownReport");
            lblViewMyResourcesReport.Text = globalizationHelper.GetString("ViewMyResourcesReport");
            lblViewResourceAllocationReport.Text = globalizationHelper.GetString("ViewResourceAllocationReport");
            lblLicenseKey.Text = globalizationHelper.GetString("ReplaceLicenceKey");
            lblDescription.Text = globalizationHelper.GetString("Description");
        }

        /// <summary>
        /// Copies the name and description into the text boxes, then ticks each action's checkbox
        /// when the permission type contains that action. Boxes are only set here and never
        /// cleared, so this relies on them starting unchecked on the first request.
        /// </summary>
        private void PopulatePage(PermissionType permissionType)
        {
            txtName.Text = permissionType.Name;
            txtDescription.Text = permissionType.Description;
            System.Web.UI.WebControls.CheckBox actionCheckBox;
            foreach (Action action in Action.AllActions())
            {
                actionCheckBox = (System.Web.UI.WebControls.CheckBox)FindControl(action.Name);

                if (permissionType.Contains(action))
                {
                    actionCheckBox.Checked = true;
                }

            }
        }
        #endregion
        #region Event Handlers

        /// <summary>
        /// Returns to the list only when Save succeeds; after a validation failure the page
        /// re-renders with the error and the user's input.
        /// </summary>
        private void SubmitButton_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            if (Save())
            {
                Response.Redirect(PermissionTypeListPage.URL());
            }
        }

        private void SaveAddButton_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            if (Save())
            {
                // Reloads this page without an id, so it opens in add mode, and Page_Load shows
                // the confirmation text.
                Response.Redirect(URLWithMsg("Permission saved."));
            }
        }

        /// <summary>
        /// Returns true when the permission type was stored. It returns false after a validation
        /// failure, once the errors are already written to Message1.
        /// </summary>
        private bool Save()
        {
            // In add mode there is no id; a null result from the lookup is treated as a new
            // permission type, named from the text box.
            PermissionType permissionType = PermissionTypeRepository.FindById(Request.Params["id"]);
            if (permissionType == null)
            {
                permissionType = new PermissionType(txtName.Text);
            }
            else
            {
                permissionType.Name = txtName.Text;
            }
            permissionType.Description = txtDescription.Text;

            // Rebuilds the action list from the checked boxes alone; for example, with only
            // VIEW_SKILL and EDIT_SKILL ticked, the array holds two entries, each mapped from its
            // name through MapActionString.
            ArrayList selectedActions = new ArrayList();
            System.Web.UI.WebControls.CheckBox actionCheckBox;
            foreach (Action action in Action.AllActions())
            {
                actionCheckBox = (System.Web.UI.WebControls.CheckBox)FindControl(action.Name);
                if (actionCheckBox.Checked)
                {
                    selectedActions.Add(Action.MapActionString(action.Name));
                }
            }
            // The typed array conversion requires every element to be an Action; the list is
            // handed to OverwriteActions before validation, so the check sees the new actions.
            permissionType.OverwriteActions((Action[])selectedActions.ToArray(typeof(Action)));

            {
                // Validation runs after all fields are set and before anything is stored, so an
                // invalid form never reaches the repository.
                Belveren.Platform.Util.ValidationResult validationResult = permissionType.Validate();
                if (validationResult.IsNotValid)
                {
                    // Messages are joined with <br> so each one shows on its own line in the
                    // message area.
                    Message1.Text = validationResult.AllMessagesAsString("<br>");
                    Message1.Content = UserControls.MessageArea.MessageType.Error;
                    return false;
                }
            }

            PermissionTypeRepository.Save(permissionType);

            return true;
        }

        /// <summary>
        /// Leaves without saving; no validation or permission check takes place.
        /// </summary>
        private void CancelButton_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            Response.Redirect(PermissionTypeListPage.URL());
        }
        #endregion
    }
}
