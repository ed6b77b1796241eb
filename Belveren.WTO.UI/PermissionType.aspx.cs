/*
 * Backs a web form that adds or edits a permission type: its name, description, enabled flag, the
 * actions it grants, and its view, edit and delete rights on groups, arranged by group set. On
 * first load Page_Load reads the optional id query value and loads the record. It then binds the
 * group-set repeater, where each item binds its own group grid, and after that the actions
 * repeater, whose item handler writes the surrounding HTML piece by piece using fields that
 * remember the previous item. On submit the actions are read back from the actions repeater, and
 * the record is validated and saved. One group association is then saved per grid row before
 * returning to the list page. Access is checked on every request by Authenticate, and checked
 * again in the submit handler for the add or edit case.
 */
namespace Belveren.WTO.UI
{
    using System;
    using System.Text;
    using System.Configuration;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Collections;
    using Belveren.WTO.Globalization;
    using Belveren.WTO.UI.UserControls;
    using Belveren.WTO.Util;
    using Belveren.WTO.Persistence;
    using Belveren.WTO.Security;
    using Belveren.WTO.Model;
    using Belveren.Platform.Util;
    using Belveren.Platform.Model;

    /// <summary>
    /// To performs all operations on Permission Type.
    /// </summary>
    public class PermissionTypePage : BasePage, IAuthenticate
    {
        #region Controls

        /// <summary>
        ///     Submit Button
        /// </summary>
        protected Belveren.Platform.Web.Controls.RiButton submitButton;
        /// <summary>
        ///     Cancel Button
        /// </summary>
        protected Belveren.Platform.Web.Controls.RiButton cancelButton;
        /// <summary>
        ///     Permission Type name.
        /// </summary>
        protected TextBox txtName;
        /// <summary>
        ///     Permission Type Description.
        /// </summary>
        protected TextBox txtDescription;
        /// <summary>
        ///     For List page indexing.
        /// </summary>
        protected ListPageIndex listIndex;
        /// <summary>
        ///     Displays error messages.
        /// </summary>
        protected MessageArea MsgError;
        /// <summary>
        ///     Displays the page heading.
        /// </summary>
        protected TopCap TopCap1;
        /// <summary>
        ///     Displays the page heading.
        /// </summary>
        protected TopCap TopCap2;
        /// <summary>
        ///     Permission Type name caption.
        /// </summary>
        protected Label lblPermissionName;
        /// <summary>
        ///     Permission Type Description caption.
        /// </summary>
        protected Label lblPermissionDesc;
        /// <summary>
        ///     Permission Type active flag caption.
        /// </summary>
        protected Label LblEnabled;
        /// <summary>
        ///     Actions Array.
        /// </summary>
        private Belveren.WTO.Security.Action[] actionArray;
        /// <summary>
        ///     Repeater - Contains all Actions.
        /// </summary>
        protected Repeater RptActions;
        /// <summary>
        ///     Body control for on load event.
        /// </summary>
        protected HtmlGenericControl BodyPermisionType;
        /// <summary>
        ///     Display Mandatory message.
        /// </summary>
        protected Label LblMandatoryCaption2;
        /// <summary>
        ///     Mandatory Label
        /// </summary>
        protected Label LblMandatory1;
        /// <summary>
        ///     Active Flag checkbox.
        /// </summary>
        protected CheckBox CbxEnabled;
        /// <summary>
        /// Label for Page Heading.
        /// </summary>
        protected Label LblPageHeading;
        /// <summary>
        ///     Displays current tab.
        /// </summary>
        protected TextBox txtCurrentTab;
        /// <summary>
        /// Repeater with one item per group set chosen by InitGroup; each item carries a DgrGroup
        /// grid of that set's groups plus the LblGroupSetName and LblGroupSetId labels, which
        /// SavePermissionGroupAssociation reads back on submit.
        /// </summary>
        protected Repeater RptGroups;
        /// <summary>
        /// Shown in place of the group repeater when InitGroup finds no group set with groups; its
        /// text is set in SetTextInPage.
        /// </summary>
        protected Label LblNoData;
        protected System.Web.UI.WebControls.Literal LtPageTitle;
        #endregion Controls

        /// <summary>
        ///     Group Set Id of the group set currently being bound.
        /// </summary>
        private string groupSetId;
        /// <summary>
        ///     Permission Type Id.
        /// </summary>
        private string permissionTypeId = string.Empty;
        /// <summary>
        ///     Getting all existing actions for a particular Permission Type,
        ///     which needs to be shown to User as "checked".
        /// </summary>
        private System.Collections.ArrayList existingActions = null;
        /// <summary>
        ///     Checking if current login user has ability to Un-assign
        ///     Login Action if s/he is associated with the same permission type which
        ///     he is going to edit.
        /// </summary>
        private bool canEditloginAction = true;
        /// <summary>
        ///     Getting all Action Parent Texts.
        /// </summary>
        protected System.Collections.ArrayList actionParentTexts = new System.Collections.ArrayList();
        /// <summary>
        ///     Action Type
        /// </summary>
        private string actionType = string.Empty;
        /// <summary>
        ///     Action Id
        /// </summary>
        private string actionId = string.Empty;
        /// <summary>
        ///     Alternative row.
        /// </summary>
        private int altRowCount = 0;

        /// <summary>
        /// System defined function; just returns the URL of this page
        /// </summary>
        /// <returns>URL string of the page</returns>
        public static string URL()
        {
            return "PermissionType.aspx";
        }

        /// <summary>
        /// Method to get the URL of this page with specified parameters
        /// </summary>
        /// <param name="id">Id of the page.</param>
        /// <returns>string.</returns>
        public static string URL(string id)
        {
            // Appends the id as a query value, so URL("42") gives "PermissionType.aspx?id=42";
            // Page_Load, IsEditing and IsSelectedGroup treat the presence of this value as edit
            // mode.
            return string.Format("{0}?id={1}", URL(), id);
        }

        #region Page Event Handlers

        /// <summary>
        /// Event handler for page load.
        /// Controls various functionality as specified on Permission Type Page.
        /// </summary>
        /// <param name="sender">Object which triggers the event.</param>
        /// <param name="e">System.EventArgs.</param>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Control tab display.
            this.ControlTabDisplay();
            // Authenticate function
            this.Authenticate();
            this.AddHTMLHeaders();
            // Prepare the list of existing actions.
            this.existingActions = new System.Collections.ArrayList();
            // Tab tracking and the access check above run on every request, but everything below
            // runs only on the first one; on postbacks the controls and repeaters come back from
            // view state, so existingActions stays empty and the binding handlers do not run
            // again.
            if (Page.IsPostBack == false)
            {
                //Set description restricted to 250 chars
                SetDescriptionLengthRestrictions();
                // Retrieve Permission Type Id from querystring.
                this.permissionTypeId = Request.Params["id"];
                // Stays null for a new permission type; InitGroup and the branch below both take
                // null to mean add mode.
                PermissionType permissionType = null;
                if (this.permissionTypeId != null)
                {
                    // Get PermissionType
                    permissionType = PermissionTypeRepository.FindById(this.permissionTypeId);
                    // An id that matches no record sets the IsError session flag and sends the
                    // user back to the list; Response.Redirect with one argument ends the
                    // response, so the code after it does not run.
                    if (permissionType == null)
                    {
                        Session["IsError"] = true;
                        Response.Redirect(PermissionTypeListPage.URL());
                    }
                }

                // InitGroup only needs the loaded record, or null, to decide which group sets to
                // offer, so it can run before the text boxes are filled.
                this.InitGroup(permissionType);

                if (permissionType != null)
                {
                    // populating controls with database contents.
                    txtName.Text = permissionType.Name;
                    txtDescription.Text = permissionType.Description;
                    CbxEnabled.Checked = permissionType.Enabled;
                    // Must follow the assignment to txtName, because CanEditLoginAction looks the
                    // permission type up by the trimmed name in that text box rather than by id.
                    this.canEditloginAction = this.CanEditLoginAction();
                    // Fills existingActions with the names of the actions already granted, which
                    // RptActions_ItemDataBound uses to pre-check boxes, so it has to run before
                    // PopulateActions binds.
                    GetExistingActions(permissionType);
                }
                else
                {
                    // A new permission type starts with empty text and the enabled box checked.
                    AddPopulate();
                }
                // Binding happens after existingActions and canEditloginAction are set, since the
                // item handler reads both.
                PopulateActions();

                // Asks the browser to call the client function PopulateValueForCheckAll once the
                // body has loaded, after all action rows exist.
                BodyPermisionType.Attributes.Add("onload", "PopulateValueForCheckAll();");

                // Captions are set last; the heading depends on whether the query string carries
                // an id.
                SetTextInPage();
            }
        }

        /// <summary>
        /// To restrict the entries in description field
        /// </summary>
        private void SetDescriptionLengthRestrictions()
        {
            // Both key presses and change events call the client RestrictEntry function with a
            // limit of 250 characters, so edits that bypass key presses are still checked when the
            // field changes.
            txtDescription.Attributes.Add("onkeypress", "RestrictEntry('txtDescription', 250);");
            txtDescription.Attributes.Add("onChange", "RestrictEntry('txtDescription', 250);");
        }

        /// <summary>
        /// Method to Initialize Group
        /// </summary>
        /// <param name="permissionType">Permission Type</param>
        private void InitGroup(PermissionType permissionType)
        {
            // Chooses which group sets appear and binds RptGroups. In edit mode a set is offered
            // if it is enabled or already associated with this permission type; in add mode only
            // enabled sets are fetched. Either way a set is then dropped when FindByGroupSetId
            // with true returns no groups, and the rest are sorted with GroupSetSorter. Example:
            // sets A (enabled), B (disabled, associated) and C (disabled, not associated) give A
            // and B, with B shown as its name plus DisabledText.
            GroupSet[] groupSets;

            System.Collections.ArrayList groupSetArrayList = new System.Collections.ArrayList();
            if (permissionType != null)
            {
                groupSets = GroupSetRepository.FindAll();
                PermissionTypeGroupAssociation[] permissionGroupAl = PermissionTypeGroupAssociationRepository.FindByPermissionType(permissionType.Identity.ToString());
                bool isContinue = false;
                foreach (GroupSet groupSet in groupSets)
                {
                    isContinue = false;
                    foreach (PermissionTypeGroupAssociation permissionGroup in permissionGroupAl)
                    {
                        if (permissionGroup.GroupSetId.Equals(groupSet.Identity.ToString()))
                        {
                            isContinue = true;
                            if (groupSet.Enabled == false)
                            {
                                // Changes the name only on the loaded object for display; nothing
                                // in this page saves the group set.
                                groupSet.Name += DisabledText;
                            }
                            groupSetArrayList.Add(groupSet);
                            // Stops at the first matching association, so a set with several
                            // associations is still added once.
                            break;
                        }
                    }
                    // Sets with no association to this permission type are offered only while
                    // enabled.
                    if (isContinue == false)
                    {
                        if (groupSet.Enabled)
                        {
                            groupSetArrayList.Add(groupSet);
                        }
                    }
                }

                groupSets = (GroupSet[])groupSetArrayList.ToArray(typeof(GroupSet));
            }
            else
            {
                groupSets = GroupSetRepository.FindByEnabled(true);
            }
            // Reused as a fresh list for the second filter, which applies in both modes.
            groupSetArrayList = new System.Collections.ArrayList();
            foreach (GroupSet groupSet in groupSets)
            {
                // Only the length is used; the same call with true is what RptGroups_ItemDataBound
                // uses to list groups in add mode.
                int count = GroupRepository.FindByGroupSetId(groupSet.Identity.ToString(), true).Length;
                if (count != 0)
                {
                    groupSetArrayList.Add(groupSet);
                }
            }

            groupSets = (GroupSet[])groupSetArrayList.ToArray(typeof(GroupSet));
            System.Array.Sort(groupSets, new GroupSetSorter());

            // With nothing to show the repeater is not bound, so RptGroups has no items and
            // SavePermissionGroupAssociation saves nothing on submit.
            if (groupSets.Length == 0)
            {
                LblNoData.Visible = true;
            }
            else
            {
                LblNoData.Visible = false;
                this.RptGroups.DataSource = groupSets;
                this.RptGroups.DataBind();
            }
        }

        /// <summary>
        /// Pouplating the details onto controls.
        /// </summary>
        private void AddPopulate()
        {
            txtName.Text = string.Empty;
            txtDescription.Text = string.Empty;
            CbxEnabled.Checked = true;
        }

        /// <summary>
        /// Control the indexing tab
        /// </summary>
        private void ControlTabDisplay()
        {
            // A curTab value in the request wins and is stored in view state; otherwise the value
            // kept from an earlier request is restored, and if neither exists txtCurrentTab keeps
            // its current text.
            if (Request.Params["curTab"] != null)
            {
                this.ViewState["curTab"] = Request.Params["curTab"];
                txtCurrentTab.Text = Request.Params["curTab"];
            }
            else
            {
                if (this.ViewState["curTab"] != null)
                {
                    txtCurrentTab.Text = (string)this.ViewState["curTab"];
                }
            }
        }

        /// <summary>
        /// Gets the id of the help file.
        /// </summary>
        /// <returns>Help provider ID</returns>
        public override Help.HelpContext.Id HelpContext()
        {
            return Help.HelpContext.Id.PermissionType;
        }

        /// <summary>
        /// Method to get existing actions based on Permission Type
        /// </summary>
        /// <param name="permissionType">Permission Type</param>
        private void GetExistingActions(PermissionType permissionType)
        {
            // Only names are stored, so IsExistingAction compares by Action.Name, the same string
            // placed in each checkbox value.
            foreach (Belveren.WTO.Security.Action action in permissionType.Actions)
            {
                this.existingActions.Add(action.Name);
            }
        }

        /// <summary>
        /// Method to Populate the Actions list with Action description.
        /// </summary>
        private void PopulateActions()
        {
            // Every defined action is listed; RptActions_ItemDataBound opens a new block whenever
            // ActionType changes and a new row whenever ActionId changes, so actions of the same
            // type and id must come next to each other in this array.
            actionArray = Belveren.WTO.Security.Action.AllActions();
            // Must run before DataBind, because GetParentText indexes actionParentTexts for every
            // non-General header written during binding.
            this.AddParentTexts();
            RptActions.DataSource = actionArray;
            RptActions.DataBind();
        }

        /// <summary>
        /// Method to add all components in action types.
        /// </summary>
        private void AddParentTexts()
        {
            // GetParentText casts the ActionType to int and uses it as an index into this list, so
            // each text's position must match that enum's integer value; an integer value of 2
            // selects "Time Off", and a value of 6 or more would be out of range.
            actionParentTexts.Add("General");
            actionParentTexts.Add("Administration");
            actionParentTexts.Add("Time Off");
            actionParentTexts.Add("Organizational Responsibility");
            actionParentTexts.Add("Reports");
            actionParentTexts.Add("Config");

        }
        #region Web Form Designer generated code

        /// <summary>
        ///     Initialization event handler.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // 
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            RptActions.ItemDataBound += new RepeaterItemEventHandler(this.RptActions_ItemDataBound);

            RptGroups.ItemDataBound += new RepeaterItemEventHandler(this.RptGroups_ItemDataBound);

            this.submitButton.Click += new System.Web.UI.ImageClickEventHandler(this.submitButton_Click);
            this.cancelButton.Click += new System.Web.UI.ImageClickEventHandler(this.cancelButton_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        /// <summary>
        /// Event handler for submit button.
        /// Controls the flow on button click. Checks validations and 
        /// saves the Permission Type.
        /// </summary>
        /// <param name="sender">Object which triggers the event.</param>
        /// <param name="e">ImageClickEventArgs</param>
        private void submitButton_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // Starts as a new record; it is replaced by the stored one only when a non-empty id is
            // posted.
            PermissionType permissionType = new PermissionType();
            // Check for existance of Id, fetch if exists
            string id = Convert.ToString(Request.Params["id"]);
            // Convert.ToString on a null string gives null, so a missing id and an empty id both
            // take the add branch, which checks the Add right instead of Edit.
            if (id != null && id.Length > 0)
            {
                // Repeats the edit check here, because Authenticate only disables the button when
                // both Add and Edit are forbidden.
                if (this.GetForbiddenActions(Constants.ActionId.AdminPermTypes).Contains(Constants.ActionItemId.Edit))
                {
                    Response.Redirect(Forbidden.URL());
                }
                permissionType = PermissionTypeRepository.FindById(id);
            }
            else if (this.GetForbiddenActions(Constants.ActionId.AdminPermTypes).Contains(Constants.ActionItemId.Add))
            {
                Response.Redirect(Forbidden.URL());
            }
            // Values come from the posted controls; on postback existingActions is empty, so only
            // the checkbox states decide the actions.
            permissionType.Name = txtName.Text;
            permissionType.Description = txtDescription.Text;
            permissionType.Enabled = CbxEnabled.Checked;
            // Assign values from controls to PermissionType object
            permissionType.OverwriteActions(this.GetSelectedActions());
            // check the validation result  for PermissionType
            ValidationResult vr = permissionType.Validate();
            // All validation messages are joined with <br> so they show as separate lines in
            // MsgError; an empty string means the record passed validation.
            string sMessage = vr.AllMessagesAsString("<br>");
            if (sMessage.Length == 0)
            {
                // PermissionType save
                BaseRepository.Save(permissionType);
                // Runs after Save and takes the identity from the saved object, then writes one
                // association per group grid row.
                SavePermissionGroupAssociation(permissionType.Identity.ToString());
                // The list page is reached only on success; on failure the form stays with its
                // posted values and shows the messages.
                Response.Redirect(PermissionTypeListPage.URL());
                // Control flow to PermissionTypeListPage.aspx
            }
            else
            {
                MsgError.Text = sMessage;
            }
        }
        /// <summary>
        /// Event handler for Cancel button.
        /// Controlling the flow
        /// </summary>
        /// <param name="sender">Object which triggers the event.</param>
        /// <param name="e">ImageClickEventArgs</param>
        private void cancelButton_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // Leaves the form without saving anything.
            Response.Redirect(PermissionTypeListPage.URL());
        }

        /// <summary>
        ///     Returns all actions selected by the user.
        /// </summary>
        /// <returns>All actions selected.</returns>
        private Belveren.WTO.Security.Action[] GetSelectedActions()
        {
            // Collects from the single actions repeater and turns the ArrayList into the typed
            // array that OverwriteActions takes.
            System.Collections.ArrayList selectedActions = new System.Collections.ArrayList();
            selectedActions.AddRange(this.GetSelectedActionsFromGrid(RptActions));

            return (Belveren.WTO.Security.Action[])
                selectedActions.ToArray(typeof(Belveren.WTO.Security.Action));
        }

        /// <summary>
        ///     Returns all actions selected by the user in a grid.
        /// </summary>
        /// <param name="rptActions">Grid to parse.</param>
        /// <returns>ArrayList</returns>
        private System.Collections.ArrayList GetSelectedActionsFromGrid(Repeater rptActions)
        {
            System.Collections.ArrayList actions = new System.Collections.ArrayList();
            Belveren.WTO.Security.Action action = null;
            HtmlInputCheckBox chkBox;

            // Reads each repeater row's checkbox; its Value holds the action name set in
            // RptActions_ItemDataBound.
            foreach (RepeaterItem item in rptActions.Items)
            {
                chkBox = (HtmlInputCheckBox)item.FindControl("cbxAction");
                // Checkboxes hidden during binding are skipped.
                if (chkBox.Visible)
                {
                    // Browsers do not post disabled inputs, so a disabled box reads as unchecked
                    // here; the disabled style marker set during binding lets always-granted
                    // actions such as ExtendedReport still be collected. Boxes bound with the
                    // marker set to "false" count only when checked.
                    if (chkBox.Checked || chkBox.Style["disabled"].Equals("true"))
                    {
                        // Maps the name held in the box back to an Action object.
                        action = Belveren.WTO.Security.Action.MapActionString(chkBox.Value);

                        actions.Add(action);
                    }
                }
            }
            return actions;
        }

        /// <summary>
        ///Method to Authenticate Edit/Add.
        /// </summary>		
        public void Authenticate()
        {
            // Both flags start true and are cleared by the matching forbidden item.
            bool bEdit = true;
            bool bAdd = true;
            Constants.ActionId actionid = 0;
            actionid = Constants.ActionId.AdminPermTypes;
            System.Collections.ArrayList forbiddenActions = this.GetForbiddenActions(actionid);
            if (forbiddenActions.Contains(Constants.ActionItemId.Add))
            {
                bAdd = false;
            }
            if (forbiddenActions.Contains(Constants.ActionItemId.Edit))
            {
                bEdit = false;
            }
            // The submit button is disabled only when both adding and editing are forbidden; the
            // submit handler checks the specific right for each request.
            if (!bEdit && !bAdd)
            {
                submitButton.Enabled = false;
            }

            // A forbidden View right sends the user to the Forbidden page regardless of the other
            // rights, ending the response.
            if (forbiddenActions.Contains(Constants.ActionItemId.View))
            {
                Response.Redirect(Forbidden.URL());
            }
        }
        #endregion

        /// <summary>
        ///     Method to set text in unicode/non-english languages.
        /// </summary>
        private void SetTextInPage()
        {
            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
            lblPermissionName.Text = globalizationHelper.GetUIString("LabelName");
            lblPermissionDesc.Text = globalizationHelper.GetUIString("LabelDescription");
            LblEnabled.Text = globalizationHelper.GetUIString("LabelEnabled");
            LblMandatoryCaption2.Text = globalizationHelper.GetUIString("LblMandatoryCaption");
            // The no-data message is padded with line breaks above and below.
            LblNoData.Text = "<br>" + globalizationHelper.GetUIString("NoGroupsToAssociate") + "<br><br>" ;


            // The edit or add heading is chosen by an id in the query string, the same test
            // IsEditing makes on Request.Params.
            if (Request.QueryString["id"] != null)
            {
                LblPageHeading.Text = globalizationHelper.GetUIString("PemissionTypeEdit");
            }
            else
            {
                LblPageHeading.Text = globalizationHelper.GetUIString("PermissionTypeAdd");
            }

            TopCap2.Title = globalizationHelper.GetUIString("PermissionTypeSelectionAction");
            TopCap1.Title = globalizationHelper.GetUIString("LabelPermissionType");
        }
        /// <summary>
        ///     Method to Populate Actions on Data bind with Action Types.
        /// </summary>
        /// <param name="sender">Object </param>
        /// <param name="e">RepeaterItemEventArgs</param>
        private void RptActions_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Builds each action row's HTML in LitAction. Markup is opened by one item and closed
            // by a later one, so the actionType, actionId and altRowCount fields carry the
            // previous item's state between calls. They start empty or zero and are not reset
            // here, so the repeater should be bound only once per request.
            if (IsRowAnItem(e))
            {
                StringBuilder displayString = new StringBuilder();
                Literal litAction = (Literal)e.Item.FindControl("LitAction");
                Literal litDummy = (Literal)e.Item.FindControl("LitDummy");
                HtmlInputCheckBox cbxActionLocal = (HtmlInputCheckBox)e.Item.FindControl("CbxAction");
                Belveren.WTO.Security.Action item = (Belveren.WTO.Security.Action)e.Item.DataItem;

                // Hide the add time off rules action under Windows authentication
                if (WTOUtility.GetAuthenticationMode() == System.Web.Configuration.AuthenticationMode.Windows &&
                        item.ActionId == Constants.ActionId.AdminTimeOffAddRules)
                {
                    // The box is hidden and no markup is written for this item, and actionType and
                    // actionId stay as the previous item left them.
                    cbxActionLocal.Visible = false;
                }
                else
                {
                    // A new action type closes the previous type's block, if any, and starts a new
                    // table row with its header, column titles and the first action's title.
                    if (this.actionType != item.ActionType.ToString())
                    {
                        // actionType is empty only before the first shown item, so the closing
                        // tags are skipped once. They close the title div, the two header divs,
                        // the cell and the row, and then the inner table opened for the type.
                        if (!this.actionType.Equals(string.Empty))
                        {
                            displayString.Append("</tr></table></div></div></div></td></tr>");
                            displayString.Append("</table></td></tr>");
                        }
                        // Row classes alternate per action type, not per action: the first type
                        // gets oddrow (count 0), the second evenrow (count 1), the third oddrow
                        // again.
                        if (this.altRowCount % 2 == 0)
                        {
                            displayString.Append("<tr class=\"oddrow\">");
                        }
                        else
                        {
                            displayString.Append("<tr class=\"evenrow\">");
                        }
                        this.altRowCount++;
                        displayString.Append("<td><table border=\"0\"><tr><td valign=\"top\">");
                        displayString.Append("</td>");
                        displayString.Append(GetActionTypeHeader(item));
                        displayString.Append(this.GetActionListHeader(item.ActionType));
                        displayString.Append(GetItemTitle(item));
                        this.actionType = item.ActionType.ToString();
                    }
                    else if (!this.actionId.Equals(item.ActionId.ToString()))
                    {
                        // Same type but a new ActionId: the previous action's row table and title
                        // div are closed and a new title row starts, so items sharing an ActionId
                        // share one row of checkboxes.
                        displayString.Append("</tr></table></div>");
                        displayString.Append(GetItemTitle(item));
                    }
                    // Remembered so the next item can tell whether it continues this row.
                    this.actionId = item.ActionId.ToString();

                    // The action name is the box value, which GetSelectedActionsFromGrid maps back
                    // on submit and IsExistingAction compares against.
                    cbxActionLocal.Value = item.Name;
                    // Marks the box as not forced, so GetSelectedActionsFromGrid counts it only if
                    // it is checked.
                    cbxActionLocal.Style.Add("disabled", "false");

                    if (item.ActionId == Constants.ActionId.ReportsTemplate || item.ActionId == Constants.ActionId.AdminTemplates)
                    {
                        // For the View item of the two template actions an extra empty cell, 80
                        // pixels wide and 22 high, is emitted through LitDummy.
                        if (item.ItemId == Constants.ActionItemId.View)
                        {
                            litDummy.Visible = true;
                            litDummy.Text = "<td style=\"height: 22px;\" width=\"80\"></td>";
                        }
                    }
                    // Actions other than ExtendedReport and the ActionId whose integer value is
                    // zero start checked only when the permission type already holds them, and
                    // clicking them calls the client ProcessCheck function.
                    if (item.ActionId != Constants.ActionId.ExtendedReport && (int)item.ActionId != 0)
                    {
                        cbxActionLocal.Checked = this.IsExistingAction(item.Name);
                        if ((canEditloginAction == false) && ((int)item.ActionId == 0))
                        {
                            cbxActionLocal.Attributes.Add("disabled", "disabled");
                            cbxActionLocal.Style["disabled"] = "true";
                        }
                        cbxActionLocal.Attributes.Add("onclick", "ProcessCheck(this);");
                    }
                    else
                    {
                        // ExtendedReport and the ActionId with integer value zero are always
                        // granted: they are checked, disabled in the browser and marked with the
                        // disabled style so GetSelectedActionsFromGrid still collects them.
                        cbxActionLocal.Checked = true;
                        cbxActionLocal.Attributes.Add("disabled", "disabled");
                        cbxActionLocal.Style["disabled"] = "true";
                    }
                    // Only the surrounding markup goes into LitAction; the tags it leaves open are
                    // closed by a later item.
                    litAction.Text = displayString.ToString();
                }
            }
        }
        /// <summary>
        ///     Method to get Action Type Header.
        /// </summary>
        /// <param name="item">Action</param>
        /// <returns>string</returns>
        private string GetActionTypeHeader(Belveren.WTO.Security.Action item)
        {
            StringBuilder displayString = new StringBuilder();

            // General actions get two plain divs with no expand or check-all images, matching the
            // two divs other types open, so the closing markup is the same for every type.
            if (item.ActionType == Constants.ActionType.General)
            {
                displayString.Append("<td><div><div>");
            }
            else
            {
                // Other types get a toggle image that calls ShowHidePermissionTypeObject, a
                // check-all image that calls CheckAll, and the type's caption from GetParentText.
                displayString.Append("<td><div type=\"actionType\">");
                displayString.Append("<img src=\"images/plus_icon.gif\" ");
                displayString.Append("onclick=\"javascript:ShowHidePermissionTypeObject(this);\" alt=\"Show/Hide Actions\"/>");
                displayString.Append("<IMG SRC=\"images/clearspacer.gif\" width=\"5\">");
                displayString.Append("<img id=\"ChkCheckAllActions\" SRC=\"images/clearspacer.gif\" ");
                displayString.Append("alt=\"Select/Deselect All Actions\" onclick=\"CheckAll(this);\">");
                displayString.Append("<IMG SRC=\"images/clearspacer.gif\" width=\"5\">");
                displayString.Append("<span class=\"smallheader\">");
                displayString.Append(this.GetParentText(item.ActionType));
                displayString.Append("</span><div>");
            }
            return displayString.ToString();
        }

        /// <summary>
        /// Uses the enum's integer value as the position in actionParentTexts, so it works only
        /// after AddParentTexts has filled the list.
        /// </summary>
        private string GetParentText(Constants.ActionType actionType)
        {
            int index = 0;
            index = (int)actionType;
            return actionParentTexts[index].ToString();
        }
        /// <summary>
        ///     Method to get each Action Title with ".." image for Show/Hide actions.
        /// </summary>
        /// <param name="item">Action</param>
        /// <returns>string</returns>
        private String GetItemTitle(Belveren.WTO.Security.Action item)
        {
            StringBuilder displayString = new StringBuilder();

            // Titles under General are visible, and all others start hidden until the client
            // toggle shows them. The div, table, row and cells opened here stay open for the
            // action's checkboxes and are closed by RptActions_ItemDataBound on the next change.
            if (item.ActionType != Constants.ActionType.General)
            {
                displayString.Append("<div style=\"display:none;\">");
            }
            else
            {
                displayString.Append("<div style=\"display:block;\">");
            }
            displayString.Append("<table cellSpacing=\"0\" cellPadding=\"0\" border=\"0\">");
            displayString.Append("<tr>");
            displayString.Append("<td width=\"20\">&nbsp;</td>");
            // The description fills a 250-pixel cell, lining up with the empty 250-pixel first
            // column from GetActionListHeader.
            displayString.Append("<td width=\"250\">" + item.Description + "</td>");
            return displayString.ToString();
        }

        /// <summary>
        ///     Method to check if an existing action is a set, based on
        ///     an Action name.
        /// </summary>
        /// <param name="actionName">Action name</param>
        /// <returns>bool value</returns>
        private bool IsExistingAction(string actionName)
        {
            // Linear search over the stored names; existingActions is empty for a new type, so
            // nothing is pre-checked then.
            return this.existingActions.Contains(actionName);
        }

        /// <summary>
        ///     Method to get Action List Header.
        /// </summary>
        /// <param name="actionType">Action Type</param>
        /// <returns>string</returns>
        private string GetActionListHeader(Constants.ActionType actionType)
        {
            // Each header cell is built by formatting a width and a caption into this template.
            string labelFormat = "<td class=\"white\" background=\"images/bar_headerblue_background.gif\" width=\"{0}\">{1}</td>";
            StringBuilder displayString = new StringBuilder();

            // General and Reports get no column titles.
            if (actionType == Constants.ActionType.General || actionType == Constants.ActionType.Reports)
            {
                return string.Empty;
            }
            else if (actionType == Constants.ActionType.Time_Off)
            {
                // Header rows start hidden like the action titles, with a 20-pixel spacer and an
                // empty 250-pixel cell before the captions so the columns line up with the
                // checkbox cells.
                displayString.Append("<div style=\"display:none;border:solid 0px #ffffff;\">");
                displayString.Append("<table cellSpacing=\"0\" cellPadding=\"0\" border=\"0\"><tr>");
                displayString.Append("<td><IMG SRC=\"images/clearspacer.gif\" width=\"20\"></td>");
                displayString.Append(string.Format(labelFormat, "250", ""));
                displayString.Append(string.Format(labelFormat, "80", "Supervisor"));
                displayString.Append(string.Format(labelFormat, "120", "All Employees"));
                displayString.Append("</tr></table></div>");
                return displayString.ToString();
            }
            else if (actionType == Constants.ActionType.All_Employees)
            {
                displayString.Append("<div style=\"display:none;border:solid 0px #ffffff;\">");
                displayString.Append("<table cellSpacing=\"0\" cellPadding=\"0\" border=\"0\"><tr>");
                displayString.Append("<td><IMG SRC=\"images/clearspacer.gif\" width=\"20\"></td>");
                displayString.Append(string.Format(labelFormat, "250", ""));
                displayString.Append(string.Format(labelFormat, "80", "Request"));
                displayString.Append(string.Format(labelFormat, "180", "Withdraw After Approval"));
                displayString.Append("</tr></table></div>");
                return displayString.ToString();
            }
            else if (actionType == Constants.ActionType.Employee_Timesheet)
            {
                displayString.Append("<div style=\"display:none;border:solid 0px #ffffff;\">");
                displayString.Append("<table cellSpacing=\"0\" cellPadding=\"0\" border=\"0\"><tr>");
                displayString.Append("<td><IMG SRC=\"images/clearspacer.gif\" width=\"20\"></td>");
                displayString.Append(string.Format(labelFormat, "250", ""));
                displayString.Append(string.Format(labelFormat, "80", "View"));
                displayString.Append(string.Format(labelFormat, "120", "Show Cost Data"));
                displayString.Append("</tr></table></div>");
                return displayString.ToString();
            }
            else if (actionType == Constants.ActionType.Supervisor)
            {
                displayString.Append("<div style=\"display:none;border:solid 0px #ffffff;\">");
                displayString.Append("<table cellSpacing=\"0\" cellPadding=\"0\" border=\"0\"><tr>");
                displayString.Append("<td><IMG SRC=\"images/clearspacer.gif\" width=\"20\"></td>");
                displayString.Append(string.Format(labelFormat, "250", ""));
                displayString.Append(string.Format(labelFormat, "80", "Change"));
                displayString.Append("</tr></table></div>");
                return displayString.ToString();
            }
            else
            {
                // Any other type gets the eight standard columns, View through Reject, each 80
                // pixels wide.
                displayString.Append("<div style=\"display:none;border:solid 0px #ffffff;\">");
                displayString.Append("<table cellSpacing=\"0\" cellPadding=\"0\" border=\"0\"><tr>");
                displayString.Append("<td><IMG SRC=\"images/clearspacer.gif\" width=\"20\"></td>");
                displayString.Append(string.Format(labelFormat, "250", ""));
                displayString.Append(string.Format(labelFormat, "80", "View"));
                displayString.Append(string.Format(labelFormat, "80", "Add"));
                displayString.Append(string.Format(labelFormat, "80", "Edit"));
                displayString.Append(string.Format(labelFormat, "80", "Delete"));
                displayString.Append(string.Format(labelFormat, "80", "Submit"));
                displayString.Append(string.Format(labelFormat, "80", "Withdraw"));
                displayString.Append(string.Format(labelFormat, "80", "Approve"));
                displayString.Append(string.Format(labelFormat, "80", "Reject"));
                displayString.Append("</tr></table></div>");
                return displayString.ToString();
            }
        }

        /// <summary>
        ///     Method to determine if the logged in user
        ///     can Edit Login action for the Permission Type he is associated with.
        ///     If "no", the checkbox passed in should be made disabled.
        /// </summary>
        /// <returns>True if logged in user associated with current Permission Type.</returns>
        private bool CanEditLoginAction()
        {
            // Returns false when the logged-in user holds the permission type being edited, and
            // true otherwise, including when no record matches the name.
            bool returnValue = true;
            // The account is found by the identity name with its domain part removed.
            Belveren.WTO.Model.User user = UserRepository.FindByUserName(WTOUtility.GetUserNameWithoutDomain(User.Identity.Name));
            Belveren.Platform.Util.DomainCollection userPermissionTypeAssociations = user.UserPermissionTypeAssociations;
            // Looks the type up by the trimmed text in txtName, so Page_Load must fill that box
            // first.
            PermissionType permissionType = PermissionTypeRepository.FindByName(txtName.Text.Trim());
            if (permissionType != null)
            {
                foreach (Belveren.WTO.Model.UserPermissionTypeAssociation permissType in userPermissionTypeAssociations)
                {
                    if (permissType.PermissionTypeId.Equals(permissionType.Identity.ToString()))
                    {
                        returnValue = false;
                        break;
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Binds one group set's grid. groupSetId is set before DgrGroup.DataBind because
        /// IsSelectedGroup, called from the grid handler and from the filter below, reads that
        /// field, so the order of these statements matters.
        /// </summary>
        private void RptGroups_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if ((e.Item.ItemType == ListItemType.Item) || (e.Item.ItemType == ListItemType.AlternatingItem))
            {
                GroupSet groupSet = (GroupSet)e.Item.DataItem;
                System.Web.UI.WebControls.DataGrid DgrGroup = (System.Web.UI.WebControls.DataGrid)e.Item.FindControl("DgrGroup");
                
                System.Web.UI.WebControls.Label LblGroupSetName = (System.Web.UI.WebControls.Label)e.Item.FindControl("LblGroupSetName");
                System.Web.UI.WebControls.Label LblGroupSetId = (System.Web.UI.WebControls.Label)e.Item.FindControl("LblGroupSetId");

                groupSetId = groupSet.Identity.ToString();

                // Kept in a label so SavePermissionGroupAssociation can recover the set id from
                // each repeater item on postback.
                LblGroupSetId.Text = this.groupSetId;

                // The grid handler is attached per item before binding, since each grid is created
                // by the repeater template.
                DgrGroup.ItemDataBound += new DataGridItemEventHandler(this.DgrGroup_ItemDataBound);
                Belveren.WTO.Model.Group[] groups;

                System.Collections.ArrayList groupsArrayList = new System.Collections.ArrayList();
                System.Collections.ArrayList toRemoveArrayList = new System.Collections.ArrayList();
                // When adding, groups come from the same call InitGroup used to count them.
                if (this.IsEditing() == false)
                {
                    groups = GroupRepository.FindByGroupSetId(groupSet.Identity.ToString(), true);
                }
                else
                {
                    Belveren.WTO.Model.Group[] groupsFull;
                    groupsFull = GroupRepository.FindByGroupSetId(groupSet.Identity.ToString());
                    groupsArrayList.AddRange(groupsFull);

                    bool[] selectedGroups;
                    foreach (Belveren.WTO.Model.Group group in groupsArrayList)
                    {
                        selectedGroups = this.IsSelectedGroup(group.Identity.ToString());
                        // When editing, disabled groups are kept only if this permission type
                        // already grants at least one right on them; for example, a disabled group
                        // with only View granted stays, and one with nothing granted is dropped.
                        if ((group.Enabled == false) && (selectedGroups[0] == false) && (selectedGroups[1] == false) && (selectedGroups[2] == false))
                        {
                            toRemoveArrayList.Add(group);
                        }
                    }
                    // Removal happens in a second loop because the first one enumerates
                    // groupsArrayList, and an ArrayList cannot change while it is being
                    // enumerated.
                    foreach (Belveren.WTO.Model.Group group in toRemoveArrayList)
                    {
                        groupsArrayList.Remove(group);
                    }

                    groups = (Belveren.WTO.Model.Group[])groupsArrayList.ToArray(typeof(Belveren.WTO.Model.Group));
                }

                // Ordered with GroupSorter before binding, in both modes.
                System.Array.Sort(groups, new GroupSorter());

                DgrGroup.DataSource = groups;
                DgrGroup.DataBind();

                LblGroupSetName.Text = groupSet.Name;
            }
        }

        /// <summary>
        /// Fills one group row. All three boxes carry the group id as their value, so
        /// SavePermissionGroupAssociation reads the id from the View box alone.
        /// </summary>
        private void DgrGroup_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            if ((e.Item.ItemType == ListItemType.Item) || (e.Item.ItemType == ListItemType.AlternatingItem))
            {
                HtmlInputCheckBox cbxView = (HtmlInputCheckBox)e.Item.FindControl("CbxViewGroup");
                HtmlInputCheckBox cbxEdit = (HtmlInputCheckBox)e.Item.FindControl("CbxEditGroup");
                HtmlInputCheckBox cbxDelete = (HtmlInputCheckBox)e.Item.FindControl("CbxDeleteGroup");

                Belveren.WTO.Model.Group group = (Belveren.WTO.Model.Group)e.Item.DataItem;

                cbxView.Value = group.Identity.ToString();
                cbxEdit.Value = group.Identity.ToString();
                cbxDelete.Value = group.Identity.ToString();

                Label LblGroupName = (Label)e.Item.FindControl("LblGroupName");
                if (group.Enabled)
                {
                    LblGroupName.Text = group.Name;
                }
                else
                {
                    // Disabled groups appear only in edit mode when a right is granted, and are
                    // marked with DisabledText.
                    LblGroupName.Text = group.Name + DisabledText;
                }

                // Positions 0, 1 and 2 hold the View, Edit and Delete rights; all are false for a
                // new type or for a group with no stored association.
                bool[] permissions = this.IsSelectedGroup(group.Identity.ToString());
                cbxView.Checked = permissions[0];
                cbxEdit.Checked = permissions[1];
                cbxDelete.Checked = permissions[2];

                // Each box calls the client ProcessGroupCheck function when clicked.
                cbxView.Attributes.Add("onclick", "ProcessGroupCheck(this);");
                cbxEdit.Attributes.Add("onclick", "ProcessGroupCheck(this);");
                cbxDelete.Attributes.Add("onclick", "ProcessGroupCheck(this);");
            }
        }

        /// <summary>
        /// Reads the stored rights for a group under the current groupSetId field, so it gives the
        /// right answer only while that field holds the set being bound.
        /// </summary>
        private bool[] IsSelectedGroup(string groupId)
        {
            // This local shadows the field of the same name and reads the id straight from the
            // request.
            string permissionTypeId = Request.Params["id"];

            bool[] returnValue = new bool[3];
            // With no id the result is three false values.
            if (permissionTypeId != null)
            {
                PermissionTypeGroupAssociation permissionGroup = PermissionTypeGroupAssociationRepository.FindByAssociation(permissionTypeId, groupSetId, groupId);
                if (permissionGroup != null)
                {
                    returnValue[0] = permissionGroup.ViewPermission;
                    returnValue[1] = permissionGroup.EditPermission;
                    returnValue[2] = permissionGroup.DeletePermission;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Writes one association per group row in every group-set grid, unchecked rows included,
        /// so clearing all three boxes stores an association with every right false. The set id
        /// comes from each item's LblGroupSetId text, and the group id from the View checkbox
        /// value.
        /// </summary>
        private void SavePermissionGroupAssociation(string permissionTypeId)
        {
            System.Web.UI.WebControls.DataGrid DgrGroup;
            bool viewPermission;
            bool editPermission;
            bool deletePermission;
            PermissionTypeGroupAssociation permissionGroup;
            string GroupSetId;
            Label LblGroupSetId;

            HtmlInputCheckBox cbxView;
            HtmlInputCheckBox cbxEdit;
            HtmlInputCheckBox cbxDelete;

            foreach (RepeaterItem item in RptGroups.Items)
            {
                DgrGroup = (System.Web.UI.WebControls.DataGrid)item.FindControl("DgrGroup");
                LblGroupSetId = (Label)item.FindControl("LblGroupSetId");
                GroupSetId = LblGroupSetId.Text;
                foreach (System.Web.UI.WebControls.DataGridItem dgrItem in DgrGroup.Items)
                {
                    cbxView = (HtmlInputCheckBox)dgrItem.FindControl("CbxViewGroup");
                    cbxEdit = (HtmlInputCheckBox)dgrItem.FindControl("CbxEditGroup");
                    cbxDelete = (HtmlInputCheckBox)dgrItem.FindControl("CbxDeleteGroup");
                    viewPermission = cbxView.Checked;
                    editPermission = cbxEdit.Checked;
                    deletePermission = cbxDelete.Checked;
                    permissionGroup = new PermissionTypeGroupAssociation();
                    permissionGroup.GroupId = cbxView.Value;
                    permissionGroup.GroupSetId = GroupSetId;
                    permissionGroup.PermissionTypeId = permissionTypeId;
                    permissionGroup.ViewPermission = viewPermission;
                    permissionGroup.EditPermission = editPermission;
                    permissionGroup.DeletePermission = deletePermission;
                    PermissionTypeGroupAssociationRepository.SaveAssociation(permissionGroup);
                }
            }
        }

        /// <summary>
        /// Edit mode is decided by an id in the request, whether or not it matches a record.
        /// </summary>
        private bool IsEditing()
        {
            return (Request.Params["id"] != null);
        }
    }
    #endregion
}
