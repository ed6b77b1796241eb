/*
 * Shows the employee types as a sorted, paged list, with edit and delete buttons on each row and
 * an add button. Each request first applies the user's denied actions, which can disable buttons
 * or redirect to the forbidden page. On the first request it sets the localized text and the sort
 * defaults. Sort header clicks and page index clicks change the sort or the page, which is kept in
 * view state, and then rebuild the list. Row commands redirect to the edit page, or delete the row
 * and reload this page.
 */
namespace Belveren.WTO.UI
{
    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Belveren.WTO.UI.UserControls;
    using Belveren.WTO.Util;
    using Belveren.Platform.Util;
    using Belveren.Platform.Util.Comparers;
    using Belveren.WTO.Persistence;
    using Belveren.WTO.Globalization;
    using Belveren.WTO.Model;
    using Belveren.Platform.Web.Controls;

    /// <summary>
    /// Summary description for EmployeeTypeList.
    /// </summary>
    public class EmployeeTypeList : BasePage, IAuthenticate
    {
        #region Fields

        protected Repeater RptEmployeeType;
        protected RiButton addButton;
        /// <summary>
        /// Both button flags start true on each request and are set false by Authenticate. Row
        /// binding then reads them for every row.
        /// </summary>
        private bool editButtonStatus = true;
        private bool deleteButtonStatus = true;
        protected MessageArea MsgError;
        /// <summary>
        /// UserControl Top_cap
        /// </summary>
        protected TopCap TopCap1;
        /// <summary>
        /// UserControl Name Sort
        /// </summary>
        protected SortableColumnHeader NameSort;
        /// <summary>
        /// UserControl Enabled Sort
        /// </summary>
        protected SortableColumnHeader EnabledSort;
        protected Label LblMenu;
        ///	<summary>
        ///		Label LblPageTitle.
        ///	</summary>
        protected Label LblPageTitle;
        /// <summary>
        /// Literal PageTitle
        /// </summary>
        protected Literal LtPageTitle;
        /// <summary>
        /// List index
        /// </summary>
        protected ListPageIndex listIndex;
        /// <summary>
        /// BindListingTable compares the stored sort direction with this text. Any other value
        /// sorts descending.
        /// </summary>
        private string Ascending = "ASC";
        #endregion

        #region Methods
        /// <summary>
        /// This function returns the URL for calling the page
        /// </summary>
        /// <returns></returns>
        public static string URL()
        {
            // The URL is relative and has no query string, so redirects to it start a fresh list
            // request.
            return ("EmployeeTypeList.aspx");
        }

        /// <summary>
        /// This function is used to Initialize Components
        /// </summary>
        private void InitializeComponent()
        {
            this.RptEmployeeType.ItemDataBound += new RepeaterItemEventHandler(this.RptEmployeeType_ItemDataBound);
            this.RptEmployeeType.ItemCommand += new RepeaterCommandEventHandler(this.RptEmployeeType_ItemCommand);
            this.addButton.Click += new System.Web.UI.ImageClickEventHandler(this.addButton_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
        #region Events
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Runs before any binding so the edit and delete flags and the add button state are
            // set before rows are built. A denied View redirects away before the list is built.
            Authenticate();
            AddHTMLHeaders();

            // Text, sort defaults and the first bind happen only on the first request. On
            // postbacks the list is rebuilt by the sort or page event handlers.
            if (!Page.IsPostBack)
            {
                SetTextInPage();
                BindListingTable();
            }
            // Runs on every request, postbacks included, with the entity key for employee types.
            ShowRecordNotFoundMessage("EntityEmployeeType", MsgError);

        }
        /// <summary>
        /// Help button
        /// </summary>
        /// <returns></returns>
        public override Belveren.WTO.UI.Help.HelpContext.Id HelpContext()
        {
            return Belveren.WTO.UI.Help.HelpContext.Id.EmployeeTypeList;
        }
        /// <summary>
        /// Hook up event handlers
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            // Events are wired before InitializeComponent and before base initialization, so the
            // handlers are in place before the page load and postback events fire.
            WireupEvents();
            InitializeComponent();
            base.OnInit(e);
        }
        /// <summary>
        /// This function is used to Wireup Events
        /// </summary>
        private void WireupEvents()
        {
            this.listIndex.Click += new ListPageIndex.ClickEventHandler(listIndex_Click);
            this.NameSort.Click += new SortableColumnHeader.ClickEventHandler(NameSort_Click);
            this.EnabledSort.Click += new SortableColumnHeader.ClickEventHandler(EnabledSort_Click);
        }
        /// <summary>
        /// This function is used in Name Sort Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void NameSort_Click(object sender, System.EventArgs e)
        {
            //toggle sort order
            ToggleSortOrder(NameSort, "Name");
            // The current page number is kept, so a re-sort stays on the same page index.
            BindListingTable();
        }
        /// <summary>
        /// This function is used in Enabled Sort Click 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void EnabledSort_Click(object sender, System.EventArgs e)
        {
            //toggle sort order
            ToggleSortOrder(EnabledSort, "Enabled");
            // Same flow as the name sort, keyed on the Enabled property.
            BindListingTable();
        }
        /// <summary>
        /// This function is used in listIndex click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void listIndex_Click(object sender, Belveren.WTO.UI.UserControls.ListPageIndex.ListPageIndexEventArgs e)
        {
            // Stored in view state, so the page survives later sort postbacks.
            CurrentPage = e.Page;
            BindListingTable();
            System.Diagnostics.Trace.WriteLine(string.Format("Goto Page {0}", e.Page));
        }
        #endregion
        #region Helper Functions
        private bool IsSortOrderExistsAndAscending(string sortOrder)
        {
            return sortOrder == null || sortOrder.Equals("DESC");
        }

        /// <summary>
        /// Defaults to page 1 when view state has no value yet, for example on the first request.
        /// </summary>
        private int CurrentPage
        {
            get
            {
                if (ViewState["currentPage"] == null)
                {
                    return 1;
                }
                else
                {
                    return ((int)ViewState["currentPage"]);
                }
            }
            set
            {
                ViewState["currentPage"] = value;
            }
        }

        private void BindListingTable()
        {
            // Loads every employee type, then sorts and pages them in memory.
            PagingArrayList list = new PagingArrayList(EmployeeTypeRepository.FindAll());
            list.PageSize = System.Convert.ToInt32(RecordsPerPage);
            SortPreferences sortPreferences = CurrentSortPreferences;
            // For example, a stored direction of "ASC" gives Ascending, and "DESC" or any other
            // text gives Descending.
            PropertyComparerDirection direction = sortPreferences.SortDirection.Equals(Ascending) ?
                                                    PropertyComparerDirection.Ascending :
                                                    PropertyComparerDirection.Descending;
            // The comparer sorts by the property named in the stored sort column, such as "Name"
            // or "Enabled".
            list.Sort(new
                ReflectingPropertyComparer(sortPreferences.SortColumn,
                                            direction)
                    );
            // With 10 records per page, 7 types hide the page index and 10 or more show it.
            if (list.Count < RecordsPerPage)
            {
                listIndex.Visible = false;
            }
            else
            {
                listIndex.Visible = true;
            }
            // The repeater gets only the current page's items. The page index gets the whole list
            // so it can build its page links.
            RptEmployeeType.DataSource = list.GetPage(CurrentPage);
            listIndex.DataSource = list;
            this.DataBind();
            this.listIndex.DataBind();
            this.NameSort.DataBind();
            this.EnabledSort.DataBind();
        }
        /// <summary>
        /// This function is used in repeater ItemDataBound
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RptEmployeeType_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator rows have no employee type data item, so only data rows
            // are filled.
            if (RowAnTiem(e))
            {
                Belveren.WTO.Model.EmployeeType employeeType = (Belveren.WTO.Model.EmployeeType)e.Item.DataItem;
                RiButton editButton = (RiButton)e.Item.FindControl("editButton");
                // The identity stored on each button is what ItemCommand later reads to edit or
                // delete that row.
                editButton.DataItem = employeeType.Identity;

                RiButton deleteButton = (RiButton)e.Item.FindControl("deleteButton");
                deleteButton.DataItem = employeeType.Identity;
                deleteButton.ConfirmMessage = DeleteConfirmationMessage("employee type");
                editButton.Enabled = editButtonStatus;
                deleteButton.Enabled = deleteButtonStatus;
                HyperLink nameHyperlink = (HyperLink)e.Item.FindControl("nameHyperlink");
                nameHyperlink.Text = employeeType.Name;

                // When editing is denied, the name is shown as plain text with no link to the edit
                // page.
                if (editButtonStatus.Equals(false))
                {
                    nameHyperlink.NavigateUrl = "";
                }
                else
                {
                    nameHyperlink.NavigateUrl = EmployeeTypePage.URL(employeeType.Identity);
                }
                System.Web.UI.WebControls.Label lblEnabled = (System.Web.UI.WebControls.Label)e.Item.FindControl("LblEnabled");

                // Shows the Enabled flag as text instead of a raw boolean.
                lblEnabled.Text = GetStringFromBool(employeeType.Enabled);
            }
        }

        private bool RowAnTiem(RepeaterItemEventArgs e)
        {
            return (e.Item.ItemType == ListItemType.AlternatingItem
                || e.Item.ItemType == ListItemType.Item);
        }

        private void RptEmployeeType_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            DataImageButton button = null;
            Belveren.Platform.Web.Controls.RiButton btn;

            #region Control events
            // The command is chosen by the ID of the control that raised it, so these cases must
            // match the control IDs in the repeater template. Unknown IDs fall through and only
            // the trace line runs.
            switch (((System.Web.UI.Control)e.CommandSource).ID) {
                case ("editButton"):
                    btn = (Belveren.Platform.Web.Controls.RiButton)e.CommandSource;
                    EditEmployeeType(btn.DataItem);
                    break;

                case ("nameHyperlink"):
                    button = (DataImageButton)e.CommandSource;
                    EditEmployeeType(button.DataItem);
                    break;

                case ("deleteButton"):
                    btn = (Belveren.Platform.Web.Controls.RiButton)e.CommandSource;
                    RemoveEmployeeType(btn.DataItem);
                    break;
            }
            #endregion

            System.Diagnostics.Trace.WriteLine(e);
        }

        private void RemoveEmployeeType(string id)
        {
            // The row can be gone by the time the delete is posted, so it is looked up again
            // first.
            Belveren.WTO.Model.EmployeeType employeeType = EmployeeTypeRepository.FindById(id);
            if (employeeType == null)
            {
                // Sets an error flag in session, then reloads this page instead of trying the
                // removal.
                this.Session["IsError"] = true;
                Response.Redirect(URL());
            }
            // The repository checks whether removal is allowed and returns the outcome instead of
            // throwing.
            ValidationResult result = EmployeeTypeRepository.RemoveEmployeeType(id);
            if (result.IsValid)
            {
                // A successful delete reloads the page so the list is rebuilt without the removed
                // row.
                Response.Redirect(URL());
            }
            else
            {
                // A failed removal stays on the page and shows every validation message, one per
                // line.
                MsgError.Text = result.AllMessagesAsString("<br>");
            }
        }

        private void addButton_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // Calls the edit page URL with no identity, for a new employee type.
            Response.Redirect(EmployeeTypePage.URL());
        }

        private void EditEmployeeType(string id)
        {
            Response.Redirect(EmployeeTypePage.URL(id));
        }
        #endregion

        /// <summary>
        /// Called at the start of each page load. Each denied action item turns off its control,
        /// and View is checked last.
        /// </summary>
        public void Authenticate()
        {
            ArrayList deniedActionItems =
                GetForbiddenActions(Constants.ActionId.EmployeeType);

            if (deniedActionItems.Contains(Constants.ActionItemId.Edit))
            {
                editButtonStatus = false;
            }
            if (deniedActionItems.Contains(Constants.ActionItemId.Delete))
            {
                deleteButtonStatus = false;
            }
            if (deniedActionItems.Contains(Constants.ActionItemId.Add))
            {
                addButton.Enabled = false;
            }
            if (deniedActionItems.Contains(Constants.ActionItemId.View))
            {
                // Without view rights the user is sent to the forbidden page, even though the
                // flags above were already set.
                Response.Redirect(Forbidden.URL());
            }
        }
        #region SetTextInPage
        /// <summary>
        /// This function is used to Set Text In Page
        /// </summary>
        private void SetTextInPage()
        {
            // All visible labels come from localized strings looked up by key.
            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
            NameSort.Text = globalizationHelper.GetUIString("SubTitleName");
            EnabledSort.Text = globalizationHelper.GetUIString("SubTitleEnabled");
            TopCap1.Title = globalizationHelper.GetUIString("LabelEmployeeListTitle");
            LblMenu.Text = globalizationHelper.GetUIString("SubTitleMenu");
            LblPageTitle.Text = globalizationHelper.GetUIString("EmployeeTypeList"); ;
            if (!IsPostBack)
            {
                // The default sort is by Name. The sortable columns are listed by the control IDs
                // of the two sort headers, set here before the first BindListingTable call.
                DefaultSortColumn = "Name";
                DefaultSortColumnId = "NameSort";
                CallingPageId = "46B53042-54B9-4197-BB81-943ECE47115A";
                ArrayList SortColumnArray = new ArrayList();
                SortColumnArray.Add("NameSort");
                SortColumnArray.Add("EnabledSort");
                SortColumnList = SortColumnArray;
            }
        }
        #endregion
    }
}
