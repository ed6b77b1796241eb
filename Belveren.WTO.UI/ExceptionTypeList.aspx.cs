namespace Belveren.WTO.UI {
    using System;
    using System.Collections;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Platform.Util;
    using Belveren.Platform.Util.Comparers;
    using Belveren.WTO.Globalization;
    using Belveren.WTO.Model;
    using Belveren.WTO.Persistence;
    using Belveren.WTO.UI.UserControls;
    using Belveren.WTO.Util;
    #region WTO Other Assembly Namespaces
    using Belveren.WTO.UI.Help;
    #endregion

    /// <summary>
    /// Code behind for ExceptionTypeList.aspx
    /// </summary>
    public class ExceptionTypeList : BasePage, IAuthenticate {
        #region Controls

        protected Repeater RptExceptionTypes;
        protected Belveren.Platform.Web.Controls.RiButton addButton;
        protected SortableColumnHeader NameSort;
        protected SortableColumnHeader EnabledSort;
        protected TopCap TopCap1;
        protected Label LblMenu;
        protected MessageArea MsgError;
        protected Label LblPageTitle;
        protected Literal LtPageTitle;
        protected Label LblNoDetailsForTimeOffType;
        protected ListPageIndex listIndex;

        #endregion

        #region URL
        public static string URL() {
            return "ExceptionTypeList.aspx";
        }
        #endregion

        #region Page_Method
        private bool editButtonStatus = true;
        private bool deleteButtonStatus = true;

        /// <summary>
        /// Runs on each postback or reload of the page.
        /// </summary>
        /// <param name="sender">The initiating object.</param>
        /// <param name="e">Arguments from the event handler.</param>
        private void Page_Load(object sender, EventArgs e) {   
            // Runs on every request, postbacks included, so a user without View rights is
            // redirected before anything is bound. It also has to run before any binding, because
            // the edit and delete flags it sets are fields that reset on each request and are read
            // in RptExceptionTypes_ItemDataBound.
            Authenticate();
            this.AddHTMLHeaders();
            // The list is bound only on first load. Postbacks rebuild the rows from view state,
            // and the sort, paging and delete handlers rebind on their own.
            if(!this.Page.IsPostBack) {
                this.SetTextInPage();
                this.BindListingTable();
            }
            // Called on every load, so a missing-record flag left by DeleteExceptionType is shown
            // after its redirect back to this page.
            ShowRecordNotFoundMessage("EntityTimeOffType", MsgError);
        }
        public override HelpContext.Id HelpContext() {
            return WTO.UI.Help.HelpContext.Id.ExceptionTypeList;
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Initialize any UI controls created.
        /// </summary>
        /// <param name="e">Arguments from the event handler.</param>
        protected override void OnInit(EventArgs e) {
            // Handlers are attached here, before base.OnInit, so Page_Load is registered before
            // the Load event fires.
            WireupEvents();
            InitializeComponent();
            base.OnInit(e);
        }
        /// <summary>
        /// Initialize the control event handlers.
        /// </summary>
        private void InitializeComponent() {
            this.RptExceptionTypes.ItemDataBound +=new RepeaterItemEventHandler(this.RptExceptionTypes_ItemDataBound);
            this.RptExceptionTypes.ItemCommand += new RepeaterCommandEventHandler(this.RptExceptionTypes_ItemCommand);
            ((ImageButton)this.addButton).Click += new ImageClickEventHandler(this.addButton_Click);
            this.Load += new EventHandler(this.Page_Load);
        }
        private void WireupEvents() {
            listIndex.Click += new ListPageIndex.ClickEventHandler(listIndex_Click);
            this.NameSort.Click += new UserControls.SortableColumnHeader.ClickEventHandler(this.NameSort_Click);
            this.EnabledSort.Click += new UserControls.SortableColumnHeader.ClickEventHandler(this.EnabledSort_Click);
        }

        public void NameSort_Click(object sender, EventArgs e)
        {
            this.ToggleSortOrder(NameSort, "Name");
            this.BindListingTable();
        }
        public void EnabledSort_Click(object sender, EventArgs e)
        {
            this.ToggleSortOrder(EnabledSort, "Enabled");
            this.BindListingTable();
        }
        public void listIndex_Click(object sender, ListPageIndex.ListPageIndexEventArgs e) {
            this.CurrentPage = e.Page;
            BindListingTable();
            System.Diagnostics.Trace.WriteLine(String.Format("Goto Page {0}", e.Page));
        }
        private bool IsSortOrderExistsAndAscending(string sortOrder) {
            return (sortOrder == null || sortOrder.Equals("DESC"));
        }

        #endregion

        #region Private Properties

        private int CurrentPage {
            get {
                // Without a stored value the first page is shown. The value lives in view state,
                // so it survives postbacks, and changing the sort does not reset it.
                if(this.ViewState["currentPage"] == null) {
                    return 1;
                } else {
                    return (int)this.ViewState["currentPage"];
                }
            }
            set {
                this.ViewState["currentPage"] = value;
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Reads the data and binds it to the repeater control.
        /// </summary>
        private void BindListingTable() { 
            PagingArrayList allExceptions = new PagingArrayList(ExceptionTypeRepository.FindAll());
            allExceptions.PageSize = Convert.ToInt32(this.RecordsPerPage);
            SortPreferences sortPref = this.CurrentSortPreferences;
            // Any stored direction other than exactly "ASC" sorts descending.
            PropertyComparerDirection sortDirection = sortPref.SortDirection.Equals("ASC") ? PropertyComparerDirection.Ascending : PropertyComparerDirection.Descending;
            // The stored sort column names the property the comparer compares on, so it must match
            // a property of the listed items.
            allExceptions.Sort(new ReflectingPropertyComparer(sortPref.SortColumn,sortDirection));
            // The page index is shown only when there is at least one full page. With 10 records
            // per page, 9 records hide it and 10 or more show it.
            if(allExceptions.Count < this.RecordsPerPage) {
                this.listIndex.Visible = false;
            } else {
                this.listIndex.Visible = true;
            }
            if (allExceptions.Count == 0) {
                this.LblNoDetailsForTimeOffType.Visible = true;
            } else {
                this.LblNoDetailsForTimeOffType.Visible = false;
            }
            // Bind the databases to the controls
            this.RptExceptionTypes.DataSource = allExceptions.GetPage(this.CurrentPage);
            // The pager gets the whole list while the repeater gets only the current page.
            this.listIndex.DataSource = allExceptions;
            this.RptExceptionTypes.DataBind();
            this.listIndex.DataBind();
            this.NameSort.DataBind();
            this.EnabledSort.DataBind();
        }

        /// <summary>
        /// Called to render each data value in the repeater control. 
        /// </summary>
        /// <param name="sender">The initiating object.</param>
        /// <param name="e">Arguments from the event handler.</param>
        private void RptExceptionTypes_ItemDataBound(object sender, RepeaterItemEventArgs e) {
            // Header, footer and separator rows have no data item, so they are skipped.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem) {
                //Get each row of the ListTable
                WTO.Model.ExceptionType exceptionType = (WTO.Model.ExceptionType)e.Item.DataItem;

                //Get the edit and delete buttons of the row.
                Platform.Web.Controls.RiButton editButton = (Platform.Web.Controls.RiButton) e.Item.FindControl("editButton");
                Platform.Web.Controls.RiButton deleteButton = (Platform.Web.Controls.RiButton) e.Item.FindControl("deleteButton");
                
                //Set the DataLink for some action [ Edit (Modify), Delete ]
                editButton.DataItem = exceptionType.Identity.ToString();
                deleteButton.DataItem = exceptionType.Identity.ToString();
                //set edit,delete button status
                editButton.Enabled = this.editButtonStatus;
                deleteButton.Enabled = this.deleteButtonStatus;

                HyperLink nameHyperlink = (HyperLink)e.Item.FindControl("nameHyperlink");
                nameHyperlink.Text = exceptionType.Name;
                // Without edit rights the name is still shown, but it no longer links to the edit
                // page.
                if (this.editButtonStatus.Equals(false)) { //if user has no edit(modify) authority. 
                    nameHyperlink.NavigateUrl = "";
                } else {
                    nameHyperlink.NavigateUrl = ExceptionTypePage.URL(exceptionType.Identity.ToString());
                }

                Label desriptionHyperlink = (Label)e.Item.FindControl("desriptionHyperlink");
                desriptionHyperlink.Text = exceptionType.Description;

                Label enabledHyperlink = (Label)e.Item.FindControl("enabledHyperlink");
                enabledHyperlink.Text = this.GetStringFromBool(exceptionType.Enabled);
            }
        }

        /// <summary>
        /// Called when a command is clicked in the repeater control.
        /// </summary>
        /// <param name="source">The initiating object.</param>
        /// <param name="e">Arguments from the event handler.</param>
        private void RptExceptionTypes_ItemCommand(object source, RepeaterCommandEventArgs e) {
            Control commandSource = (Control)e.CommandSource;
            DataImageButton idButton = null;
            switch (commandSource.ID) {
                case "editButton":
                    Platform.Web.Controls.RiButton editButton = (Platform.Web.Controls.RiButton) e.CommandSource;
                    this.EditExceptionType(editButton.DataItem);
                    break;
                case "nameHyperlink":
                    // The name link carries no id of its own, so the id is taken from the edit
                    // button in the same row.
                    idButton = (DataImageButton) e.Item.FindControl("editButton");
                    this.EditExceptionType(idButton.DataItem);
                    break;
                case "deleteButton":
                    Platform.Web.Controls.RiButton deleteButton = (Platform.Web.Controls.RiButton) e.CommandSource;
                    this.DeleteExceptionType(deleteButton.DataItem);
                    break;
            }
            System.Diagnostics.Trace.WriteLine(e);
        }

        /// <summary>
        /// Redirects to the ExceptionType page on button click without id
        /// </summary>
        /// <param name="sender">The initiating object.</param>
        /// <param name="e">Arguments from the event handler.</param>
        private void addButton_Click(object sender, ImageClickEventArgs e) {
            this.Response.Redirect(ExceptionTypePage.URL());
        }
        private void EditExceptionType(string id) {
            this.Response.Redirect(ExceptionTypePage.URL(id));
        }

        /// <summary>
        /// Deletes the ExceptionType block and redirects to the start page of table if successful.
        /// </summary>
        /// <param name="id">ID of ExceptionType block to delete.</param>
        private void DeleteExceptionType(string id) {
            WTO.Model.ExceptionType exceptionType = ExceptionTypeRepository.FindById(id);
            if (exceptionType == null) {
                // Response.Redirect(string) ends the response, so a null record never reaches
                // DeleteTimeOff.
                this.Session["IsError"] = true;
                this.Response.Redirect(URL());
            }
            //Whether confilct occur or not while deleting this ExceptionType.
            ValidationResult result = ExceptionTypeRepository.DeleteTimeOff(exceptionType);
            string resultStr = result.AllMessagesAsString("<br>"); 
            // An empty message string means the delete succeeded. The redirect reloads the page so
            // the list is rebound without the deleted row.
            if (resultStr.Length == 0) {   // If there is not Error.
                this.Response.Redirect(URL());
            } else {    //if there is Error
                // On failure the page stays as it is and the messages are shown, separated by
                // <br>. The list is not rebound.
                this.MsgError.Text = resultStr;
            }
        }

        #endregion

        #region IAuthenticate Members
        public void Authenticate() {
            // Each forbidden action only narrows what the page allows. They are checked
            // independently, and View is checked last because it leaves the page entirely.
            ArrayList aForbidden = this.GetForbiddenActions(WTO.Util.Constants.ActionId.DefineTimeOffTypes);
            //If there is no "Edit.Modify" authority.
            if (aForbidden.Contains(WTO.Util.Constants.ActionItemId.Edit)) {
                this.editButtonStatus = false; // Editing this column of Table is not available.
            }
            //If there is no "Remove" authority.
            if (aForbidden.Contains(WTO.Util.Constants.ActionItemId.Delete)) {
                this.deleteButtonStatus = false; // Deleting from this column of Table is not available.
            }
            //If there is no "Add" authority.
            if (aForbidden.Contains(WTO.Util.Constants.ActionItemId.Add)) {
                // Unlike edit and delete, which are applied per row while binding, the add button
                // is disabled directly.
                this.addButton.Enabled = false;
            }
            if (aForbidden.Contains(WTO.Util.Constants.ActionItemId.View)) {
                Response.Redirect(Forbidden.URL());
            }
        }
        #endregion

        #region Localization
        /// <summary>
        /// Bring localized strings and set it.
        /// </summary>
        private void SetTextInPage() {
            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
            this.TopCap1.Title = globalizationHelper.GetUIString("LabelExceptionTypeTitle");
            LblPageTitle.Text =	globalizationHelper.GetUIString("ExceptionTypeList");
            this.LblMenu.Text = globalizationHelper.GetUIString("SubTitleMenu");
            // The label text holds raw <br> markup around the localized message, so the control
            // must render it unencoded.
            LblNoDetailsForTimeOffType.Text = "<br>" + globalizationHelper.GetUIString("LblNoDetailsForTimeOffTypes") + "<br><br>";

            //Write out sort events in header		
            if (!this.IsPostBack) {
                this.DefaultSortColumn = "Name";
                this.DefaultSortColumnId = "NameSort";
                this.CallingPageId = "EB793853-B785-475c-98E5-486F304A76B2";
                ArrayList sortColumnList = new ArrayList();
                sortColumnList.Add("NameSort");
                sortColumnList.Add("EnabledSort");
                this.SortColumnList = sortColumnList;
            }

        }
        #endregion

    }
}
