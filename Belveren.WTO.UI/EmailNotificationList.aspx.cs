/*
 * Lists every stored e-mail notification template in a sortable repeater that shows one page at a
 * time. On each request, Authenticate decides whether the edit controls are active and redirects
 * users without View permission. On the first request, SetTextInPage sets the titles and the
 * default sort settings, then BindListingTable fetches all templates, sorts them by the current
 * sort preferences and binds the current page. Clicks on the two column headers toggle the sort
 * order and rebind. The page index stores the chosen page in view state before rebinding, and each
 * row's edit button and description link open EmailNotification with that template's identity.
 */
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using Belveren.Platform.Util;
using Belveren.Platform.Util.Comparers;
using Belveren.Platform.Web.Controls;
using Belveren.WTO.Globalization;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Belveren.WTO.UI.Help;
using Belveren.WTO.UI.UserControls;
using Belveren.WTO.Util;

namespace Belveren.WTO.UI
{
    /// <summary>
    /// This page display a list of templates
    /// </summary>
    public class EmailNotificationList : BasePage, IAuthenticate
    {
        protected SortableColumnHeader EnabledSort;
        protected SortableColumnHeader DescriptionSort;
        protected System.Web.UI.WebControls.Repeater RptEmailNotification;
        protected ListPageIndex listIndex;
        protected System.Web.UI.WebControls.Label LblPageTitle;
        protected System.Web.UI.WebControls.Label LblTitleMenu;
        protected MessageArea MsgError;
        protected System.Web.UI.WebControls.Literal LtPageTitle;
        protected TopCap TopCap1;
        /// <summary>
        /// Cleared by Authenticate when Edit is forbidden and read for each row in ItemDataBound,
        /// so Authenticate must run before any binding, as Page_Load ensures.
        /// </summary>
        private bool editButtonStatus = true;
        private string[] sendOnValues = {"2 days before the due date",
                                            "1 day before the due date",
                                            "on due date",
                                            "1 day after the due date",
                                            "2 days after the due date"};

        public static string URL() {return "EmailNotificationList.aspx";}

        private void Page_Load(object sender, System.EventArgs e)
		{
            Authenticate();
            AddHTMLHeaders();

            if (!IsPostBack)
            {
                SetTextInPage();
                BindListingTable();
            }

            // Called on postbacks too, not only on the first request.
            ShowRecordNotFoundMessage("EntityEmailTemplate", MsgError);
        }

        // Overrides HelpContext method of BasePage.cs
        public override Belveren.WTO.UI.Help.HelpContext.Id HelpContext()
        {
            return Belveren.WTO.UI.Help.HelpContext.Id.EmailNotificationList;
        }

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
            // Events from the pager and the two sortable headers are attached on every request, so
            // their clicks reach the handlers on postback.
            WireupEvents();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.RptEmailNotification.ItemDataBound += new System.Web.UI.WebControls.RepeaterItemEventHandler(this.RptEmailNotification_ItemDataBound);
            this.RptEmailNotification.ItemCommand += new System.Web.UI.WebControls.RepeaterCommandEventHandler(this.RptEmailNotification_ItemCommand);
			this.Load += new System.EventHandler(this.Page_Load);
		}

        private void WireupEvents()
        {
            listIndex.Click += new Belveren.WTO.UI.UserControls.ListPageIndex.ClickEventHandler(listIndex_Click);
            DescriptionSort.Click += new SortableColumnHeader.ClickEventHandler(DescriptionSort_Click);
            EnabledSort.Click += new SortableColumnHeader.ClickEventHandler(EnabledSort_Click);
        }

        public void DescriptionSort_Click(object sender, System.EventArgs e)
        {
            // The second argument is the EmailTemplate property to sort on; the Description header
            // sorts by NotificationTypeString, the same text the row link shows.
            ToggleSortOrder(DescriptionSort, "NotificationTypeString");
            BindListingTable();
        }

        public void EnabledSort_Click(object sender, System.EventArgs e)
        {
            ToggleSortOrder(EnabledSort, "Enabled");
            BindListingTable();
        }

        /// <summary>
        /// Does not include sortOrder as null in this case, if it is an initial sort.
        /// </summary>
        private bool IsSortOrderExistsAndAscending(string sortOrder)
        {
            // A null order counts as ascending. Example: null gives true, "ASC" gives true, "DESC"
            // gives false.
            return (sortOrder == null || sortOrder.Equals("ASC"));
        }

        private int CurrentPage
        {
            get
            {
                // When no page has been stored yet, the first page is used; pages are numbered
                // from 1.
                if (ViewState["currentPage"] == null)
                    return 1;

                return (int)ViewState["currentPage"];
            }

            set
            {
                ViewState["currentPage"] = value;
            }
        }

        private void RptEmailNotification_ItemCommand(object source, System.Web.UI.WebControls.RepeaterCommandEventArgs e)
        {
            Control c = (Control)e.CommandSource;
            // Only commands raised by BtnEdit lead to a redirect, and that redirect ends the
            // response, so the debug log is written only for other commands.
            if (c.ID.Equals("BtnEdit"))
            {
                RiButton btn = (RiButton)e.CommandSource;
                // DataItem holds the template identity as text, put there by
                // RptEmailNotification_ItemDataBound.
                string id = btn.DataItem;
                EditEmailTemplate(id);
            }
            BelverenLogger.Debug(this, e);
        }

        private void BindListingTable()
        {
            // All templates are loaded and sorted in memory on every bind, and only the current
            // page is handed to the repeater.
            PagingArrayList list = new PagingArrayList(EmailTemplateRepository.FindAll());
            list.PageSize = System.Convert.ToInt32(RecordsPerPage);

            SortPreferences sp = this.CurrentSortPreferences;
            // Any direction other than exactly "ASC" sorts in descending order.
            PropertyComparerDirection direction = (sp.SortDirection.Equals("ASC")) ? PropertyComparerDirection.Ascending : PropertyComparerDirection.Descending;
            list.Sort(new Belveren.Platform.Util.Comparers.ReflectingPropertyComparer(sp.SortColumn, direction));

            // The pager is hidden only when there are fewer templates than one page holds. With 10
            // records per page, 7 templates hide it, while 10 or more show it.
            if (list.Count < RecordsPerPage)
            {
                this.listIndex.Visible = false;
            }
            else
            {
                this.listIndex.Visible = true;
            }

            // CurrentPage comes from view state, so a sort click keeps the page number chosen
            // earlier.
            this.RptEmailNotification.DataSource = list.GetPage(CurrentPage);
            listIndex.DataSource = list;
            RptEmailNotification.DataBind();
            this.listIndex.DataBind();
            DescriptionSort.DataBind();
            EnabledSort.DataBind();
        }

        private void RptEmailNotification_ItemDataBound(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e)
        {
            // Header, footer and separator rows carry no EmailTemplate, so only item and
            // alternating rows are filled.
            if (e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.Item)
            {
                EmailTemplate et = (EmailTemplate)e.Item.DataItem;
                HyperLink HlnkDescription = (HyperLink)e.Item.FindControl("HlnkDescription");
                Label LblEnabled = (Label)e.Item.FindControl("LblEnabled");
                RiButton BtnEdit = (RiButton)e.Item.FindControl("BtnEdit");
                BtnEdit.DataItem = et.Identity.ToString();
                BtnEdit.Enabled = editButtonStatus;
                LblEnabled.Text = this.GetStringFromBool(et.Enabled);
                HlnkDescription.Text = et.NotificationTypeString;
                // When Edit is forbidden, the button is disabled and the link gets an empty URL,
                // so the description still shows but does not open the edit page.
                if (editButtonStatus.Equals(false))
                {
                    HlnkDescription.NavigateUrl = "";
                }
                else
                {
                    HlnkDescription.NavigateUrl = EmailNotification.URL(et.Identity.ToString());
                }
            }
        }

        private void EditEmailTemplate(string id)
        {
            this.Response.Redirect(EmailNotification.URL(id));
        }

        private void listIndex_Click(object sender, ListPageIndex.ListPageIndexEventArgs e)
        {
            // The page number is saved in view state before rebinding, so later sorts and
            // postbacks stay on that page.
            CurrentPage = e.Page;
            BindListingTable();
        }

        //This method authenticates the User
        public void Authenticate()
        {
            //Obtain the actions that the user cannot perform in this page
            ArrayList forbiddenActions = GetForbiddenActions(WTO.Util.Constants.ActionId.EmailNotification);

            // A missing Edit permission only disables editing in the rows, while a missing View
            // permission sends the user to the Forbidden page.
            if (forbiddenActions.Contains(WTO.Util.Constants.ActionItemId.Edit))
                editButtonStatus = false;

            if (forbiddenActions.Contains(WTO.Util.Constants.ActionItemId.View))
                Response.Redirect(Forbidden.URL());
        }

        private void SetTextInPage()
        {

            // Retrieve the global-invariant and locale-specific strings
            // for labels and messages from resource file
            GlobalizationHelper globalizationHelper = this.GetGlobalizationHelper();

            TopCap1.Title = globalizationHelper.GetUIString("TitleEmailNotificationList");
            LblPageTitle.Text = globalizationHelper.GetUIString("TitleEmailNotification");
            LblTitleMenu.Text = globalizationHelper.GetUIString("SubTitleMenu");

            if (!IsPostBack)
            {

                // The initial sort uses the Description header and the NotificationTypeString
                // property, and the column list names the two sortable headers declared on this
                // page.
                this.DefaultSortColumn = "NotificationTypeString";
                this.DefaultSortColumnId = "DescriptionSort";
                this.CallingPageId = "E1DDE711-2E37-4a20-BDD9-0ACE3E80E08A";
                ArrayList arrayColumns = new ArrayList();
                arrayColumns.Add("DescriptionSort");
                arrayColumns.Add("EnabledSort");

                this.SortColumnList = arrayColumns;
            }
        }
    }
}
