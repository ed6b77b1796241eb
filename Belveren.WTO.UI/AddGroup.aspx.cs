/*
 * Lets a user add a group to a group set, or edit an existing one. Members are picked by moving
 * employees between two list boxes, and viewing groups can be ticked when sharing across groups is
 * on. On the first request, Page_Load fills the group set and group filters and the sharing
 * checklist, checks for a group set id, and then loads either add defaults or the stored group;
 * the order matters because later steps read lists that earlier steps fill. Postbacks run the
 * search, move, filter and sharing handlers, which keep their state in the list boxes and in
 * ViewState entries such as the two ids, the moved-employee table and the sharing snapshot.
 * BtnSaveGroup_Click validates the form, applies it to a freshly loaded set, saves the whole set
 * and redirects.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Belveren.Platform.Model;
using Belveren.Platform.Persistence;
using Belveren.Platform.Util;
using Belveren.WTO.Globalization;
using Belveren.WTO.UI.Help;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;

namespace Belveren.WTO.UI
{
    /// <summary>
    /// Summary description for AddGroup.
    /// </summary>
    public partial class AddGroup : BasePage, IAuthenticate
    {
        #region Controls

        #region General

        /// <summary>
        /// Every validation message on the page is written here and made visible; in the save
        /// handler each such message ends the click without saving.
        /// </summary>
        protected UserControls.MessageArea MsgError;
        protected CheckBox CbxEnabled;
        protected TextBox  tbxLastName;
        protected TextBox  TbxName;
        protected TextBox  TbxDesription;
        protected Label    LblMandatoryCaption2;
        protected Label    LblMandatory1;
        protected Label    LblName, LblDescription, LblEnabled;
        protected Label    LblNameLike, LblGroup;
        protected Label    LblPageTitle;
        protected Label    lblAvailableEmployees, lblSelectedEmployees;
        protected Label LblGroupSet;
        /// <summary>
        /// In both filter dropdowns item 0 is always the "-- All --" entry with value "All", so a
        /// SelectedIndex above 0 means a real group set or group was chosen.
        /// </summary>
        protected DropDownList DdlGroupSet;
        protected DropDownList DdlGroup;
        /// <summary>
        /// Two-pane picker: each item's Value is an employee identity, and the items left in
        /// lbxSelectedEmployees are what the save handler writes as the group's members.
        /// </summary>
        protected ListBox  lbxAvailableEmployees;
        protected ListBox  lbxSelectedEmployees;
        protected Platform.Web.Controls.RiButton BtnAdd;
        protected Platform.Web.Controls.RiButton BtnRemove;
        protected Platform.Web.Controls.RiButton BtnSearch;
        protected Platform.Web.Controls.RiButton BtnCancel;

        #endregion

        #region CategoryInfo
        protected UserControls.TopCap TopCap1;        
        protected Platform.Web.Controls.RiButton BtnSaveGroup;
        protected Label LblCategoryName;
        protected System.Web.UI.WebControls.Image ImgEnabled;
        protected Label Label1;
        protected Label LblCategoryEnabled;
        protected Label LblCategoryDescription;
        protected UserControls.TopCap Topcap2;
        protected Literal LtPageTitle;
        protected CheckBox CbxShareTORInfo;
        protected HtmlTableRow TrShareTORInfo;
        /// <summary>
        /// When checked, CbxLstGroups is enabled and at least one of its groups must be ticked
        /// before saving; the previous checked state is kept in
        /// ViewState["CbxShareAcrossGroupsChecked"].
        /// </summary>
        protected CheckBox CbxShareAcrossGroups;
        /// <summary>
        /// Lists the groups of all sets as "Set\Group", leaving out the group being edited; it is
        /// filled only on the first request and kept by the page across postbacks.
        /// </summary>
        protected CheckBoxList CbxLstGroups;
        /// <summary>
        /// Receives the focus script written by SetFocusToApply and stays empty unless a handler
        /// asks for focus.
        /// </summary>
        protected Literal ltGroupSet;

        #endregion

        #endregion

        public override HelpContext.Id HelpContext()
        {
            return Help.HelpContext.Id.AddGroup;
        }

        public static string URL()
        {
            return "AddGroup.aspx";
        }

        /// <summary>
        /// Link for adding a group to a set, e.g. URL("7") gives "AddGroup.aspx?group_set_id=7";
        /// with no group_id in the query the page runs in add mode.
        /// </summary>
        public static string URL(string groupSetId)
        {
            return string.Format("{0}?group_set_id={1}", URL(), groupSetId);
        }

        /// <summary>
        /// Adding group_id switches the page into edit mode, because IsAdd returns false once that
        /// query value is present.
        /// </summary>
        public static string URL(string groupSetId, string groupId)
        {
            return string.Format("{0}?group_set_id={1}&group_id={2}", URL(), groupSetId, groupId);
        }

        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }
        
        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {    
            this.CbxShareAcrossGroups.CheckedChanged += new System.EventHandler(this.CbxShareAcrossGroups_CheckedChanged);
            this.DdlGroupSet.SelectedIndexChanged += new System.EventHandler(this.DdlGroupSet_SelectedIndexChanged);
            this.BtnSearch.Click += new System.Web.UI.ImageClickEventHandler(this.BtnSearch_Click);
            this.BtnAdd.Click += new System.Web.UI.ImageClickEventHandler(this.BtnAdd_Click);
            this.BtnRemove.Click += new System.Web.UI.ImageClickEventHandler(this.BtnRemove_Click);
            this.BtnSaveGroup.Click += new System.Web.UI.ImageClickEventHandler(this.BtnSaveGroup_Click);
            this.BtnCancel.Click += new System.Web.UI.ImageClickEventHandler(this.BtnCancel_Click);
            this.Unload += new System.EventHandler(this.AddGroup_Unload);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion
        /// <summary>
        /// Captions, headers and the cleared focus script are set on every request, postbacks
        /// included; the data loading runs only on the first request, and later state comes from
        /// ViewState and the controls.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {            
            Authenticate();
            SetTextInPage();
            AddHTMLHeaders();
            // Clears the focus script on each request; the search and group-set handlers, which
            // run later in a postback, set it again.
            SetFocusToApply(false, string.Empty);

            if (!Page.IsPostBack)
            {
                SetDescriptionLengthRestrictions();
                // Each first visit starts with an empty moved-employee table in ViewState.
                RemovedEmployeesList = new Hashtable();
                // Must run before the add/edit branch: it fills CbxLstGroups, which
                // SelectViewingGroups then ticks, and loads allGroupSets, which GetGroupSet and
                // SetGroupSetViewDetails reuse instead of querying again.
                DefaultPopulate();
                // When this check redirects, the response ends and nothing below runs.
                CheckForGroupSetId();

                if (IsAdd())
                {
                    AddPopulatePage();
                }
                else
                {
                    EditPopulatePage();
                }

                Session["fromAddGroup"] = true;
                SetGroupSetViewDetails();
            }
        }

        /// <summary>
        /// Sets the length restrictions for description.
        /// </summary>
        private void SetDescriptionLengthRestrictions()
        {
            // Client-side limit of 250 characters, applied on key press and on change;
            // BtnSaveGroup_Click checks the same 250 again on the server.
            TbxDesription.Attributes.Add("onkeypress", "RestrictEntry('TbxDesription', 250);");
            TbxDesription.Attributes.Add("onChange", "RestrictEntry('TbxDesription', 250);");
        }

        /// <summary>
        /// Fills the read-only header with the parent set's name, description and enabled icon;
        /// when no set is found the labels keep their markup values.
        /// </summary>
        private void SetGroupSetViewDetails()
        {
            GroupSet groupSet = GetGroupSet(GroupSetId);
            if (!IsNull(groupSet))
            {
                LblCategoryName.Text = groupSet.Name;
                LblCategoryDescription.Text = groupSet.Description;
                ImgEnabled.ImageUrl = groupSet.Enabled ? "images/icon_enabled.gif" : "images/icon_disabled.gif";
                LblCategoryEnabled.Text = groupSet.Enabled ? "Enabled" : "Disabled";
            }
        }

        private void SetControlValidations()
        {
        }        

        #region Properties
        /// <summary>
        /// Runs at the end of every request, after the page has rendered, and drops the two cached
        /// ids from ViewState.
        /// </summary>
        private void AddGroup_Unload(object sender, EventArgs e)
        {
            ClearID();
        }

        private void ClearID()
        {
            ViewState.Remove("group_set_id");
            ViewState.Remove("group_id");
        }

        /// <summary>
        /// Copies group_set_id from the query string into ViewState on first use. A missing value
        /// reaches callers through Convert.ToString, which turns a null object into an empty
        /// string.
        /// </summary>
        public string GroupSetId
        {
            get
            {
                if (IsNull(ViewState["group_set_id"]))
                {
                    ViewState["group_set_id"] = Convert.ToString(Request.QueryString["group_set_id"]);
                }
                return Convert.ToString(ViewState["group_set_id"]);
            }
            set
            {
                ViewState["group_set_id"] = value;
            }
        }

        /// <summary>
        /// Same caching as GroupSetId, used for the id of the group being edited.
        /// </summary>
        public string GroupId
        {
            get
            {
                if (IsNull(ViewState["group_id"]))
                {
                    ViewState["group_id"] = Convert.ToString(Request.QueryString["group_id"]);
                }
                return Convert.ToString(ViewState["group_id"]);
            }
            set
            {
                ViewState["group_id"] = value;
            }
        }

        #endregion

        #region Populate
        /// <summary>
        /// Builds both filter dropdowns and the sharing checklist. It records that sharing across
        /// groups starts unchecked, so the first CheckedChanged has a previous value to compare
        /// against.
        /// </summary>
        private void DefaultPopulate()
        {
            FillAllGroupSets();
            FillAllGroups(null);
           
            ViewState["CbxShareAcrossGroupsChecked"] = false;
        }


        private void CheckForGroupSetId()
        {
            if (IsNull(GroupSetId))
            {
                Response.Redirect(GroupSetList.URL());
            }
        }

        /// <summary>
        /// New groups start enabled, and the sharing checklist stays disabled until the
        /// share-across option is ticked; the available pane is then filled using the default "--
        /// All --" filters.
        /// </summary>
        private void AddPopulatePage()
        {
            CbxEnabled.Checked = true;
            CbxLstGroups.Enabled = false;
            FillListBoxesWithEmployeesOfAllCategories();
        }

        /// <summary>
        /// Per-request cache of every group set, filled by FillAllGroupSets on the first load only;
        /// on postbacks it starts null and lookups go to the repositories.
        /// </summary>
        private GroupSet[] allGroupSets = null;

        /// <summary>
        /// Looks in the cached sets first and falls back to GroupSetRepository.FindById. The cached
        /// identity is lower-cased while the argument is compared as passed, so an id given in
        /// another case is found through the repository instead.
        /// </summary>
        private GroupSet GetGroupSet(string groupSetId)
        {
            GroupSet retGroupSetObject = null;
            if (allGroupSets != null)
            {
                foreach (GroupSet groupSetObject in allGroupSets)
                {
                    if (groupSetObject.Identity.ToString().ToLower().Equals(groupSetId))
                    {
                        retGroupSetObject = groupSetObject;
                        break;
                    }
                }
            }
            if (null == retGroupSetObject)
            {
                retGroupSetObject = GroupSetRepository.FindById(groupSetId);
            }

            return retGroupSetObject;
        }

        /// <summary>
        /// Finds the edited group in its set by a case-insensitive id match. The selected pane is
        /// filled before FillListBoxesWithEmployeesOfAllCategories runs, because that method reads
        /// it to keep current members out of the available pane.
        /// </summary>
        private void EditPopulatePage()
        {
            GroupSet groupSet = GetGroupSet(GroupSetId);
            Group group = null;
            if (!IsNull(groupSet))
            {
                foreach (Group g in groupSet.Groups)
                {
                    if (g.Identity.ToString().ToLower().Equals(GroupId.ToLower()))
                    {
                        group = g;
                        break;
                    }
                }
            }
            if (group == null)
            {
                // A missing group sets a session error flag and returns to the set list; the
                // redirect ends the response, so the fill below is skipped.
                Session["IsError"] = true;
                Response.Redirect(GroupSetList.URL());
            }
            if (!IsNull(group))
            {
                TbxName.Text = group.Name;
                TbxDesription.Text = group.Description;
                CbxEnabled.Checked = group.Enabled;
                CbxShareTORInfo.Checked = group.EnableSharingTORInformation;
                CbxShareAcrossGroups.Checked = group.EnableSharingTORInformationAcrossGroups;
                CbxLstGroups.Enabled = group.EnableSharingTORInformationAcrossGroups;
                // Records the loaded sharing state as the previous value that
                // CbxShareAcrossGroups_CheckedChanged compares against.
                ViewState["CbxShareAcrossGroupsChecked"] = CbxShareAcrossGroups.Checked;
                FillSelectedEmployeeList(group.EmployeesList);
                SelectViewingGroups(group.ViewingGroupsList);
                // Snapshots the ticked viewing groups so they can be restored if sharing is
                // switched off and then on again.
                SaveAssociationInViewState();
            }
            FillListBoxesWithEmployeesOfAllCategories();
        }
        #endregion

        #region Utilities
        #region IAuthenticate Members

        public void Authenticate()
        {
        }



        /// <summary>
        /// Sets captions on every request; the title picks the add or edit string through IsAdd, so
        /// it follows group_id in the query string.
        /// </summary>
        private void SetTextInPage()
        {
            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
            LblName.Text = globalizationHelper.GetUIString("LabelName");
            LblDescription.Text = globalizationHelper.GetUIString("LabelDescription");
            LblEnabled.Text = globalizationHelper.GetUIString("LabelEnabled");
            LblMandatoryCaption2.Text = globalizationHelper.GetUIString("LblMandatoryCaption");
            if (IsAdd())
            {
                LblPageTitle.Text = globalizationHelper.GetUIString("GroupAdd");
            }
            else
            {
                LblPageTitle.Text = globalizationHelper.GetUIString("GroupEdit");
            }
            LblMandatory1.Text = "*";
            LblNameLike.Text = globalizationHelper.GetUIString("LabelNameLike");
            LblGroup.Text = globalizationHelper.GetUIString("LabelGroup");
            lblAvailableEmployees.Text = globalizationHelper.GetUIString("LabelAvailableEmployees");
            lblSelectedEmployees.Text = globalizationHelper.GetUIString("LabelSelectedEmployees");
            LblGroupSet.Text = globalizationHelper.GetUIString("LabelGroupSet");
            TopCap1.Title = globalizationHelper.GetUIString("LabelDefineGroupDetails");

            Topcap2.Title = "Manage Group Members";
        }
        #endregion

        #region Employee List (ListBox)
        /// <summary>
        /// Gets the list of employees in the selected items list.
        /// </summary>
        /// <returns>Hashtable of selected employee details</returns>
        private Hashtable GetSelectedEmployeeList()
        {
            Hashtable selectedEmployeeList = GetListBoxItems(lbxSelectedEmployees);
            return selectedEmployeeList;
        }

        /// <summary>
        /// Ticks each viewing group that has an item in CbxLstGroups; ids with no matching item are
        /// ignored.
        /// </summary>
        private void SelectViewingGroups(GroupShareInfoWithGroup[] ViewingGroupsList)
        {
            foreach (GroupShareInfoWithGroup groupShareInfoWithGroup in ViewingGroupsList)
            {
                ListItem listitem = CbxLstGroups.Items.FindByValue(groupShareInfoWithGroup.ViewingGroupId);
                if (listitem != null)
                    listitem.Selected = true;
            }
        }

        /// <summary>
        /// Clears the selected employee list box and
        /// then adds the employees to the list.
        /// </summary>
        /// <param name="allSelectedEmployees">Array of employees</param>
        private void FillSelectedEmployeeList(EmployeeGroupAssociation[] allSelectedEmployees)
        {
            // Builds the selected pane from the group's associations. The root user is left out by
            // a case-insensitive user name check, display text comes from GetEmployeeDisplayNames
            // keyed by user name, and items are keyed by employee identity.
            Hashtable selectedEmployees = new Hashtable();
            ArrayList lstEmployees = new ArrayList();
            foreach (EmployeeGroupAssociation empGroupAssoc in allSelectedEmployees)
            {
                if (!empGroupAssoc.Employee.User.UserName.ToLower().Equals("root"))
                {
                    lstEmployees.Add(empGroupAssoc.Employee);
                }
            }
            SortedList sortList = GetEmployeeDisplayNames(lstEmployees);
            foreach (Employee employee in lstEmployees)
            {
                string key;
                string value;
                key = employee.Identity.ToString();
                value = sortList[employee.User.UserName].ToString();
                // Hashtable.Add throws if the same employee identity appears twice among the
                // associations.
                selectedEmployees.Add(key, value);
            }
            // Hashtable enumeration order is not defined, and this pane is not sorted here.
            FillListBox(lbxSelectedEmployees, selectedEmployees);
        }

        /// <summary>
        /// Rebuilds the list in ascending text order. Items are keyed by their text, so when two
        /// items share a text only the first one's value is kept; for example, two entries both
        /// shown as "Lee" leave a single item.
        /// </summary>
        private void SortListBox(ListBox listBox)
        {
            Hashtable sorter = new Hashtable();
            foreach (ListItem item in listBox.Items)
            {
                if (!sorter.Contains(item.Text))
                {
                    sorter.Add(item.Text, item.Value);
                }
            }
            ArrayList lstSort = new ArrayList(sorter.Keys);
            lstSort.Sort();
            listBox.Items.Clear();
            ListItem listItem;
            foreach (string strText in lstSort)
            {
                listItem = new ListItem();
                listItem.Value = Convert.ToString(sorter[strText]);
                listItem.Text = strText;
                listBox.Items.Add(listItem);
            }
        }

        /// <summary>
        /// Gets all the list box items.
        /// </summary>
        /// <param name="listBox">ListBox</param>
        /// <returns>Hashtable of values in the listbox</returns>
        private Hashtable GetListBoxItems(ListBox listBox)
        {
            // Maps value to text for every item; a repeated value would make Hashtable.Add throw.
            Hashtable allItems = new Hashtable();
            foreach (ListItem item in listBox.Items)
            {
                allItems.Add(item.Value, item.Text);
            }

            return allItems;
        }

        /// <summary>
        /// Gets the selected items in the list box if present
        /// </summary>
        /// <param name="listBox">ListBox</param>
        /// <returns>Hashtable of values in the listbox</returns>
        private Hashtable GetSelectedListBoxItems(ListBox listBox)
        {
            // Same value-to-text mapping as GetListBoxItems, limited to highlighted items.
            Hashtable selectedItems = new Hashtable();
            foreach (ListItem item in listBox.Items)
            {
                if (item.Selected)
                {
                    selectedItems.Add(item.Value, item.Text);
                }
            }

            return selectedItems;
        }

        /// <summary>
        /// Clears & Fills the ListBox with datasource provided
        /// </summary>
        /// <param name="listBoxToBeFilled">ListBox to be filled.</param>
        /// <param name="dataToFill">Hashtable containing ID vs name for filling the listbox.</param>
        private void FillListBox(ListBox listBoxToBeFilled, Hashtable dataToFill)
        {
            listBoxToBeFilled.Items.Clear();
            AddItemsToListBox(listBoxToBeFilled, dataToFill);
        }

        /// <summary>
        /// Adds items into ListBox with datasource provided
        /// </summary>
        /// <param name="listBoxToBeFilled">ListBox to be filled.</param>
        /// <param name="dataToFill">Hashtable containing ID vs name for filling the listbox.</param>
        private void AddItemsToListBox(ListBox listBoxToBeFilled, Hashtable dataToFill)
        {
            ListItem listItem;
            // Items are added in Hashtable enumeration order, which is not defined; callers run
            // SortListBox afterwards where order matters.
            foreach (string key in dataToFill.Keys)
            {
                listItem = new ListItem();
                listItem.Text = Convert.ToString(dataToFill[key]);
                listItem.Value = key;
                listBoxToBeFilled.Items.Add(listItem);
            }
        }

        /// <summary>
        /// Checks wether this page is being called to add to the passed group
        /// </summary>
        /// <returns>Is it an add operation?</returns>
        private bool IsAdd()
        {
            // Stores the raw query value in the same ViewState slot that GroupId uses; the page is
            // in add mode when no group_id was given.
            if (IsNull(ViewState["group_id"]))
            {
                ViewState["group_id"] = Request.QueryString["group_id"];
            }
            return IsNull(ViewState["group_id"]);
        }

        /// <summary>
        /// ViewState-backed table of employee identity to display text. It holds employees shown in
        /// the selected pane that also belong to the current search source, and BtnRemove_Click
        /// returns an employee to the available pane only when it is listed here.
        /// </summary>
        public Hashtable RemovedEmployeesList
        {
            get
            {
                // The getter creates and stores an empty table on first use, so callers never
                // receive null.
                Hashtable removedEmployeesList = (Hashtable)ViewState["removedEmployeesList"];
                if (removedEmployeesList == null)
                {
                    removedEmployeesList = new Hashtable();
                    ViewState["removedEmployeesList"] = removedEmployeesList;
                }
                return removedEmployeesList;
            }
            set
            {
                ViewState["removedEmployeesList"] = value;
            }
        }

        /// <summary>
        /// Add to the removed employees list.
        /// </summary>
        /// <param name="keyToAdd">Key to be added.</param>
        /// <param name="valueToAdd">Value to be added</param>
        public void AddToRemovedEmployeesList(string keyToAdd, string valueToAdd)
        {
            // Duplicate keys are ignored, so the text stored first is kept.
            if (!RemovedEmployeesList.Contains(keyToAdd))
            {
                RemovedEmployeesList.Add(keyToAdd, valueToAdd);
            }
        }

        /// <summary>
        /// Remove from the removed employees list.
        /// </summary>
        /// <param name="keyToRemove">Key to removed</param>
        public void RemoveFromRemovedEmployeesList(string keyToRemove)
        {
            if (RemovedEmployeesList.Contains(keyToRemove))
            {
                RemovedEmployeesList.Remove(keyToRemove);
            }
        }

        #endregion

        /// <summary>
        /// Saves the group set.
        /// </summary>
        /// <param name="groupSetToBeSaved">GroupSet to be saved.</param>
        /// <returns>Is the save a success?</returns>
        private bool SaveGroupSet(GroupSet groupSetToBeSaved)
        {
            // Saves the whole set with the id from GetIdFromUserName. On failure all validation
            // messages are joined with newlines into MsgError and false is returned.
            ValidationResult result = GroupSetRepository.SaveGroupSet(groupSetToBeSaved, GetIdFromUserName());
            if (result.IsNotValid)
            {
                MsgError.Text = result.AllMessagesAsString("\n");
                MsgError.Visible = true;
            }
            return result.IsValid;
        }

        #endregion           

        #region Events
        #region General
        /// <summary>
        /// Validates in a fixed order (empty name, slashes, description length, sharing choice) and
        /// stops at the first failure. It then adds or updates the group inside a freshly loaded
        /// set and saves the whole set; only a successful save leaves the page.
        /// </summary>
        private void BtnSaveGroup_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
            if (string.Empty == TbxName.Text)
            {
                MsgError.Text = globalizationHelper.GetValidationString("NameEmpty");
                MsgError.Visible = true;                
                return;
            }

            // A backslash is looked for first, and a forward slash only when none is found; either
            // one rejects the name, e.g. "A/B" fails.
            int slashindex = TbxName.Text.ToString().IndexOf("\\");
            if (slashindex == -1)
            {
                slashindex = TbxName.Text.ToString().IndexOf("/");
            }
            if (slashindex != -1)
            {
                MsgError.Text = string.Format(globalizationHelper.GetValidationString("ContainsSlashes"), "Name");
                MsgError.Visible = true;                
                return;
            }
            string description = TbxDesription.Text;
            // Server-side copy of the 250-character limit set in SetDescriptionLengthRestrictions.
            if (description.Length > 250)
            {
                MsgError.Text = globalizationHelper.GetValidationString("DescriptionMaxLength");
                MsgError.Visible = true;
                return;
            }

            bool groupsToShareChecked = IsGroupsToShareChecked();
            if (!groupsToShareChecked)
            {
                MsgError.Text = globalizationHelper.GetValidationString("GroupShareCheck");
                MsgError.Visible = true;
                return;
            }

            //Moved below due to renaming group. We have to use the name in the DB, not as entered in the rename form.
            GroupSet groupSet = GroupSetRepository.FindById(GroupSetId);
            // Every AddEmployee call below passes this id of the set being saved.
            string groupSetId = groupSet.Identity.ToString();

            if (IsAdd())
            {
                Group group = new Group();
                group.Name = TbxName.Text;
                group.Description = TbxDesription.Text;
                group.Enabled = CbxEnabled.Checked;
                group.Code = string.Empty;
                group.EnableSharingTORInformation = CbxShareTORInfo.Checked;
                group.EnableSharingTORInformationAcrossGroups = CbxShareAcrossGroups.Checked;
                // Members come from the selected pane's item values, which are employee
                // identities.
                foreach (ListItem item in lbxSelectedEmployees.Items)
                {
                    group.AddEmployee(item.Value, groupSetId);
                }
                // Viewing groups are attached only when sharing across groups is on.
                if (CbxShareAcrossGroups.Checked)
                {
                    foreach (ListItem item in CbxLstGroups.Items)
                    {
                        if (item.Selected)
                            group.AddViewingGroup(item.Value);
                    }
                }
                // Names are compared case-insensitively, so "Sales" is rejected when "SALES"
                // exists. The new group is not yet part of the set at this point, so it cannot
                // match itself.
                foreach (Group g in groupSet.Groups)
                {
                    if (g.Name.ToLower().Equals(group.Name.ToLower()))
                    {
                        MsgError.Text = string.Format(globalizationHelper.GetValidationString("NameDuplicate"), group.Name);
                        MsgError.Visible = true;
                        return;
                    }
                }
                groupSet.AddGroup(group);
            }
            else
            {
                Group groupToBeSaved = null;
                string groupId = GroupId;
                // In the edit branch, changes are made to the group object held by the loaded set,
                // so SaveGroupSet below writes them together with the set.
                if (!IsNull(groupId) && string.Empty != groupId)
                {
                    //Get the group to be edited.
                    foreach (Group g in groupSet.Groups)
                    {
                        if (g.Identity.ToString().ToLower().Equals(groupId.ToLower()))
                        {
                            groupToBeSaved = g;
                            break;
                        }
                    }
                    if (groupToBeSaved == null)
                    {
                        // The redirect ends the response, so the loops below never see a null
                        // groupToBeSaved.
                        Response.Redirect(AddCategory.URL(GroupSetId));
                    }
                    //Check for duplicate names.
                    foreach (Group g in groupSet.Groups)
                    {
                        // Another group with the same name in any case is a conflict; the edited
                        // group itself is excluded by identity, so keeping its own name or
                        // changing only its case passes.
                        if (g.Name.ToLower().Equals(TbxName.Text.ToLower())
                            && !g.Identity.ToString().ToLower().Equals(groupToBeSaved.Identity.ToString().ToLower()))
                        {
                            MsgError.Text = string.Format(globalizationHelper.GetValidationString("NameDuplicate"), TbxName.Text);
                            MsgError.Visible = true;
                            return;
                        }
                    }

                    groupToBeSaved.Name = TbxName.Text;
                    groupToBeSaved.Description = TbxDesription.Text;
                    groupToBeSaved.Enabled = CbxEnabled.Checked;
                    groupToBeSaved.EnableSharingTORInformationAcrossGroups = CbxShareAcrossGroups.Checked;

                    // Membership is replaced as a whole: all existing associations are dropped and
                    // the selected pane is added back.
                    groupToBeSaved.Employees.RemoveAll();
                    groupToBeSaved.EnableSharingTORInformation = CbxShareTORInfo.Checked;
                    foreach (ListItem item in lbxSelectedEmployees.Items)
                    {
                        groupToBeSaved.AddEmployee(item.Value, groupSetId);
                    }
                    // Viewing groups are rebuilt only while sharing across groups is checked; when
                    // it is unchecked the existing list is left as loaded.
                    if (CbxShareAcrossGroups.Checked)
                    {
                        groupToBeSaved.ViewingGroups.RemoveAll();
                        foreach (ListItem item in CbxLstGroups.Items)
                        {
                            if (item.Selected)
                                groupToBeSaved.AddViewingGroup(item.Value);
                        }
                    }
                }
            }
            bool isSaved = SaveGroupSet(groupSet);
            if (isSaved)
            {
                // On failure the page stays and shows the messages that SaveGroupSet put in
                // MsgError.
                Response.Redirect(ViewAddCategoryDetails.URL(GroupSetId));
            }
        }

        /// <summary>
        /// Returns true when sharing across groups is off, or when it is on and at least one group
        /// is ticked.
        /// </summary>
        private bool IsGroupsToShareChecked()
        {
            bool retStatus = false;
            if (CbxShareAcrossGroups.Checked)
            {
                foreach (ListItem item in CbxLstGroups.Items)
                {
                    if (item.Selected)
                        retStatus = true;
                }
            }
            else
            {
                retStatus = true;
            }
            return retStatus;
        }

        /// <summary>
        /// After ClearID, the GroupSetId getter reads group_set_id from the query string again,
        /// which the postback URL still carries.
        /// </summary>
        private void BtnCancel_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            ClearID();
            Response.Redirect(ViewAddCategoryDetails.URL(GroupSetId));           
        }
        #endregion

        #region CategoryInfo
        /// <summary>
        /// The first item is the "-- All --" entry; the fetched sets also fill allGroupSets for the
        /// rest of this request.
        /// </summary>
        private void FillAllGroupSets()
        {            
            DdlGroupSet.Items.Clear();                        
            ListItem listItem = new ListItem("-- All --", "All");
            DdlGroupSet.Items.Add(listItem);
            allGroupSets = GroupSetRepository.FindAll();
            if (!IsNull(allGroupSets))
            {
                foreach (GroupSet groupSet in allGroupSets)
                {
                    listItem = null;
                    listItem = new ListItem();
                    listItem.Value = groupSet.Identity.ToString();
                    listItem.Text = groupSet.Name;
                    DdlGroupSet.Items.Add(listItem);
                }
            }
        }

        /// <summary>
        /// Fills DdlGroup for the given set, or for every set when the id is null or "all" in any
        /// case. Only the all-sets path, and only on the first request, also builds CbxLstGroups,
        /// so the sharing choices span all sets whatever filter is chosen.
        /// </summary>
        private void FillAllGroups(string groupSetId)
        {
            DdlGroup.Items.Clear();                        
            ListItem listItem = new ListItem("-- All --", "All");
            DdlGroup.Items.Add(listItem);
            if (groupSetId == null || groupSetId.ToLower().Equals("all"))
            {
                if (allGroupSets == null)
                {
                    allGroupSets = GroupSetRepository.FindAll();
                }
                foreach (GroupSet groupSet in allGroupSets)
                {
                    Group[] groups = groupSet.Groups;
                    if (!IsNull(groups))
                    {
                        // Evaluated once per set rather than once per group.
                        bool isAdd = IsAdd();
                        foreach (Group group in groups)
                        {
                            listItem = null;
                            listItem = new ListItem();
                            listItem.Value = group.Identity.ToString();
                            listItem.Text = group.Name;
                            DdlGroup.Items.Add(listItem);

                            if (!Page.IsPostBack)
                            {
                                ListItem groupsharelistitem = new ListItem();
                                groupsharelistitem.Text = groupSet.Name + @"\" + group.Name;
                                groupsharelistitem.Value = group.Identity.ToString();
                                if (!isAdd)
                                {
                                    // In edit mode the group being edited is left out so it cannot
                                    // be chosen to view itself; the id is compared exactly as it
                                    // appears in the query string.
                                    if (!groupsharelistitem.Value.Equals(GroupId))
                                    {
                                        CbxLstGroups.Items.Add(groupsharelistitem);
                                    }
                                }
                                else
                                {
                                    CbxLstGroups.Items.Add(groupsharelistitem);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                if (!IsNull(groupSetId))
                {
                    Group[] groups = null;
                    // With no cache, as on postbacks, the groups come straight from
                    // GroupRepository; with a cache, an id missing from it also falls back there.
                    if (allGroupSets == null)
                    {
                        groups = GroupRepository.FindByGroupSetId(groupSetId);
                    }
                    else
                    {
                        foreach (GroupSet groupSet in allGroupSets)
                        {
                            if (groupSet.Identity.ToString().ToLower().Equals(groupSetId.ToLower()))
                            {
                                groups = groupSet.Groups;
                                break;
                            }
                        }
                        if (groups == null)
                        {
                            groups = GroupRepository.FindByGroupSetId(groupSetId);
                        }
                    }
                    if (!IsNull(groups))
                    {
                        foreach (Group group in groups)
                        {
                            listItem = null;
                            listItem = new ListItem();
                            listItem.Value = group.Identity.ToString();
                            listItem.Text = group.Name;
                            DdlGroup.Items.Add(listItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reloads the available pane with the current filters and name text, then asks the browser
        /// to focus that pane.
        /// </summary>
        private void BtnSearch_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            FillListBoxesWithEmployeesOfAllCategories();
            SetFocusToApply(true, lbxAvailableEmployees.ClientID);

        }

        /// <summary>
        /// Fills the listboxes with all the available employees of all categories.
        /// This will be invoked when add/delete employees are done i.e., selected items list
        /// will be populates again, based on the groupSet & group details.
        /// </summary>
        private void FillListBoxesWithEmployeesOfAllCategories()
        {
            // Both panes are rebuilt here. The moved-employee table is reset and source employees
            // are picked by the most specific filter, then narrowed by the name text. They are
            // then split: those already in the selected pane are recorded in RemovedEmployeesList,
            // and the rest go to the available pane.
            lbxAvailableEmployees.Items.Clear();
            RemovedEmployeesList.Clear();

            // Index 0 is "-- All --", so it maps to an empty id and that filter is ignored.
            string groupSetId = (DdlGroupSet.SelectedIndex > 0 ? DdlGroupSet.SelectedValue : string.Empty);
            string groupId = (DdlGroup.SelectedIndex > 0 ? DdlGroup.SelectedValue : string.Empty);

            ArrayList lstEmployees = new ArrayList();
            // A chosen group wins over a chosen set; with neither, every employee from
            // EmployeeRepository is used.
            if (Selected(groupId))
            {
                Group selectedGroup = GroupRepository.FindById(groupId);
                foreach (EmployeeGroupAssociation empGroupAssoc in selectedGroup.EmployeesList)
                {
                    if (!empGroupAssoc.Employee.User.UserName.Equals("root"))
                    {
                        lstEmployees.Add(empGroupAssoc.Employee);
                    }
                }
            }
            else if (Selected(groupSetId))
            {
                GroupSet selectedGroupSet = GroupSetRepository.FindById(groupSetId);
                
                // An employee in several groups of the set is added once per group; the duplicates
                // collapse later when SortListBox keys the available pane by text.
                foreach (Group group in selectedGroupSet.Groups)
                {
                    foreach (EmployeeGroupAssociation empGroupAssoc in group.EmployeesList)
                    {
                        if (!empGroupAssoc.Employee.User.UserName.Equals("root"))
                        {
                            lstEmployees.Add(empGroupAssoc.Employee);
                        }
                    }
                }
            }
            else
            {
                Employee[] allEmployees = EmployeeRepository.FindAll();
                lstEmployees.AddRange(allEmployees);
            }

            string lastName = tbxLastName.Text.Trim();
            if (Selected(lastName))
            {
                // Removal is done in a second pass because an ArrayList cannot be changed while it
                // is being enumerated.
                ArrayList lstEmployeestoRemove = new ArrayList();

                foreach (Employee employee in lstEmployees)
                {
                    if (!NameHasString(employee, lastName))
                    {
                        lstEmployeestoRemove.Add(employee);
                    }
                }
                foreach (Employee employee in lstEmployeestoRemove)
                {
                    lstEmployees.Remove(employee);
                }
            }
            // Current selected pane as identity to text, used both to skip members and to refresh
            // their text.
            Hashtable selectedEmployeesList = GetSelectedEmployeeList();
            RemovedEmployeesList.Clear();

            SortedList sortList = GetEmployeeDisplayNames(lstEmployees);
            foreach (Employee employee in lstEmployees)
            {
                string valueToAdd = sortList[employee.User.UserName].ToString();
                // Only the text before " (" is compared with the selected pane, e.g. "Lee (x)" is
                // matched as "Lee".
                if (valueToAdd.IndexOf(" (") >= 0)
                {
                    valueToAdd = valueToAdd.Substring(0, valueToAdd.IndexOf(" ("));
                }

                // When a selected entry carries that shorter text, its text is replaced by the
                // full display name, looked up through the employee found by its key.
                if (selectedEmployeesList.ContainsValue(valueToAdd))
                {
                    string empKey = "";
                    foreach (string empID in selectedEmployeesList.Keys)
                    {
                        if (selectedEmployeesList[empID].ToString().ToLower().Equals(valueToAdd.ToLower().ToString()))
                        {
                            empKey = empID;
                            break;
                        }
                    }
                    if (!IsNullOrEmptyString(empKey))
                    {
                        Employee empObj = EmployeeRepository.FindById(empKey);
                        if (!IsNull(empObj))
                        {
                            selectedEmployeesList[empKey] = sortList[empObj.User.UserName];
                        }
                    }
                }

                // Employees already selected are kept out of the available pane and recorded
                // instead, so BtnRemove_Click can return them later.
                if (!selectedEmployeesList.ContainsKey(employee.Identity.ToString()))
                {
                    ListItem listItem = new ListItem();
                    listItem.Value = employee.Identity.ToString();
                    listItem.Text = sortList[employee.User.UserName].ToString();
                    lbxAvailableEmployees.Items.Add(listItem);
                }
                else
                {
                    string key = employee.Identity.ToString();
                    string value = sortList[employee.User.UserName].ToString();
                    AddToRemovedEmployeesList(key, value);
                }

            }
            // The selected pane is rewritten from the table, which picks up any text refreshed
            // above; only the available pane is sorted.
            FillListBox(lbxSelectedEmployees, selectedEmployeesList);
            SortListBox(lbxAvailableEmployees);
        }

        /// <summary>
        /// Checks whether the Employee's "FirstName" or "LastName" contains the given string.
        /// </summary>
        /// <param name="employee">Employee</param>
        /// <param name="match">String to check for.</param>
        /// <returns>Does the Employee's name contain the given string?</returns>
        private bool NameHasString(Employee employee, string match)
        {
            // Splits the search text on spaces and matches when any part occurs,
            // case-insensitively, inside the last or first name; e.g. "an ee" matches the first
            // name "Dana" through "an".
            bool retVal = false;

            char[] splitter = { ' ' };
            string[] parts = match.Split(splitter);

            foreach (string part in parts)
            {
                if (employee.User.LastName.ToLower().IndexOf(part.ToLower()) >= 0 ||
                    employee.User.FirstName.ToLower().IndexOf(part.ToLower()) >= 0)
                {
                    retVal = true;
                    break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Choosing "-- All --" passes "All", which FillAllGroups treats as every set; on a
        /// postback that path fetches the sets again and leaves CbxLstGroups alone.
        /// </summary>
        private void DdlGroupSet_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (DdlGroupSet.SelectedIndex >= 0)
            {
                FillAllGroups(DdlGroupSet.SelectedValue);
                SetFocusToApply(true, lbxAvailableEmployees.ClientID);
            }
        }
        #endregion

        #region Employee
        /// <summary>
        /// Moves highlighted items from the available pane to the selected pane and records them in
        /// RemovedEmployeesList so they can be moved back. The warning for an empty selection does
        /// not stop the method; with nothing highlighted, nothing is moved.
        /// </summary>
        private void BtnAdd_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            Hashtable selectedItems = GetSelectedListBoxItems(lbxAvailableEmployees);
            Hashtable allAvailableEmployees = GetListBoxItems(lbxAvailableEmployees);

            //clear selections from source pane to force ViewState update.
            lbxAvailableEmployees.ClearSelection();

            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
            if (selectedItems.Count < 1)
            {
                MsgError.Text = globalizationHelper.GetValidationString("NoEmployeeSelected");
                MsgError.Visible = true;
            }

            Hashtable selectedEmployees = GetSelectedListBoxItems(lbxSelectedEmployees);
            Hashtable selectedItemsToAdd = new Hashtable();
            //remove from available employees list & add to selected employees list.
            foreach (string key in selectedItems.Keys)
            {
                // Keys highlighted in the selected pane are skipped, since selectedEmployees holds
                // only that pane's highlighted items.
                if (!selectedEmployees.ContainsKey(key))
                {
                    selectedItemsToAdd.Add(key, selectedItems[key]);
                    allAvailableEmployees.Remove(key);
                    //add to removed list for DB operation.
                    AddToRemovedEmployeesList(key, Convert.ToString(selectedItems[key]));
                }
            }

            // The moved items are appended and the source pane is rebuilt from what is left, then
            // both panes are sorted by text.
            AddItemsToListBox(lbxSelectedEmployees, selectedItemsToAdd);
            FillListBox(lbxAvailableEmployees, allAvailableEmployees);
            SortListBox(lbxSelectedEmployees);
            SortListBox(lbxAvailableEmployees);
        }

        /// <summary>
        /// Moves highlighted members out of the selected pane. Only members listed in
        /// RemovedEmployeesList, which come from the current search source, go back to the
        /// available pane; the others just leave the selected pane and reappear after a later
        /// search that includes them.
        /// </summary>
        private void BtnRemove_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {

            // The warning is shown but the method goes on; with nothing highlighted, nothing is
            // moved.
            if (lbxSelectedEmployees.SelectedIndex < 0)
            {
                GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
                MsgError.Text = globalizationHelper.GetValidationString("NoEmployeeSelected");
                MsgError.Visible = true;
            }
            Hashtable selectedEmployees = GetSelectedEmployeeList();
            Hashtable allEmployees = new Hashtable();
            foreach (ListItem selectedItem in lbxSelectedEmployees.Items)
            {
                if (selectedItem.Selected)
                {
                    selectedEmployees.Remove(selectedItem.Value);
                    if (RemovedEmployeesList.Contains(selectedItem.Value))
                    {
                        allEmployees.Add(selectedItem.Value, selectedItem.Text);
                    }
                }
            }

            foreach (string key in allEmployees.Keys)
            {
                // Returned employees are no longer tracked as moved.
                RemoveFromRemovedEmployeesList(key);
            }

            AddItemsToListBox(lbxAvailableEmployees, allEmployees);
            FillListBox(lbxSelectedEmployees, selectedEmployees);

            SortListBox(lbxSelectedEmployees);
            SortListBox(lbxAvailableEmployees);
        }

        /// <summary>
        /// Stores the values of the ticked sharing groups in ViewState["selectedItemsGSI"] so
        /// CbxShareAcrossGroups_CheckedChanged can tick them again later.
        /// </summary>
        private void SaveAssociationInViewState()
        {
            ArrayList selectedItems = new ArrayList();
            foreach (ListItem item in CbxLstGroups.Items)
            {
                if (item.Selected)
                {
                    selectedItems.Add(item.Value);
                }
            }
            ViewState["selectedItemsGSI"] = selectedItems;
        }

        /// <summary>
        /// Writes an inline script that calls SetFocusToPageControl with the given client id, or
        /// clears it when receiveFocus is false.
        /// </summary>
        private void SetFocusToApply(bool receiveFocus, string controlName)
        {
            ltGroupSet.Text = receiveFocus ? "<script language='javascript'>SetFocusToPageControl('" + controlName + "')</script>" : string.Empty;            
        }
        #endregion

        #endregion

        /// <summary>
        /// Treats ViewState["CbxShareAcrossGroupsChecked"] as the previous checkbox state. Going
        /// from checked to unchecked snapshots the ticked groups; going from unchecked to checked,
        /// when a snapshot exists, ticks those groups again. The checklist is then enabled to
        /// match, and the new state is stored for the next change.
        /// </summary>
        private void CbxShareAcrossGroups_CheckedChanged(object sender, System.EventArgs e)
        {
            // The flag is set on the first load by DefaultPopulate and again by EditPopulatePage,
            // so this cast finds a value.
            if (CbxShareAcrossGroups.Checked == false && (bool)ViewState["CbxShareAcrossGroupsChecked"])
            {
                SaveAssociationInViewState();
            }
            else if (CbxShareAcrossGroups.Checked && ((bool)ViewState["CbxShareAcrossGroupsChecked"]) == false
                                                                    && ViewState["selectedItemsGSI"] != null)
            {
                ArrayList selectedItems = (ArrayList)ViewState["selectedItemsGSI"];
                // Snapshot values that no longer have an item in the checklist are skipped.
                foreach (string selectedItem in selectedItems)
                {
                    ListItem listitem = CbxLstGroups.Items.FindByValue(selectedItem);
                    if (listitem != null)
                        listitem.Selected = true;
                }
            }
            CbxLstGroups.Enabled = CbxShareAcrossGroups.Checked;
            ViewState["CbxShareAcrossGroupsChecked"] = CbxShareAcrossGroups.Checked;
        }
    }
}
