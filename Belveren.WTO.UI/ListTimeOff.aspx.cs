/*
 * Lists time-off requests for the filter panel's date range, type, approval status and selected
 * employees, sorted by one of three column headers and split into pages. Page_Load, the filter
 * panel's Apply event, the page index and each sort header all end in BindListingTable. It queries
 * the repository, sorts and pages the array, and binds the repeater. RptTimeoff_ItemDataBound then
 * fills each row, looking up the time-off type, the employee's assignment of that type and the
 * reporting manager. The current page number lives in ViewState, while the sort defaults are
 * written on first load by SetTextInPage, and a posted HdnResubmit value of "true" forces a
 * rebind.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.Platform.Util.Comparers;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Belveren.WTO.Util;
using Belveren.WTO.UI.Helper;
using Belveren.WTO.UI.UserControls;
using Belveren.WTO.UI.Help;
using Page=System.Web.UI.Page;
using Repeater=System.Web.UI.WebControls.Repeater;
using Belveren.WTO.Globalization;
using Label=System.Web.UI.WebControls.Label;

namespace Belveren.WTO.UI
{
    public class ListTimeOff : BasePage, IAuthenticate
    {
        #region Constants
        /// <summary>
        /// Fixed texts for the Notes column; RptTimeoff_ItemDataBound also compares the label
        /// against NOTES_YES to choose the tooltip, so the two values must stay distinct.
        /// </summary>
        private const string NOTES_YES = "Yes";
        private const string NOTES_NO = "No"; 
        #endregion

        #region Controls
        protected System.Web.UI.WebControls.Label LblPageTitle;
        protected System.Web.UI.WebControls.Label LblMenu;
        protected System.Web.UI.WebControls.Repeater rptDepartmentList;
        protected System.Web.UI.WebControls.TextBox txtFirstName;
        protected System.Web.UI.WebControls.TextBox txtLastName;
        protected System.Web.UI.WebControls.TextBox txtEmail;
        protected System.Web.UI.WebControls.TextBox txtUserName;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.Label Label6;
        protected System.Web.UI.WebControls.Label Label7;
        protected System.Web.UI.WebControls.Label Label8;
        protected System.Web.UI.WebControls.Label LblPageHeading;
        protected System.Web.UI.WebControls.Repeater RptTimeoff;
        protected System.Web.UI.WebControls.Label lblNoGroup;
        protected ListPageIndex listIndex;
        protected SortableColumnHeader EmployeeSort;
        protected SortableColumnHeader StatusSort;
        protected System.Web.UI.WebControls.Label LblNoData;
        protected UserControls.MessageArea msgError;
        protected SortableColumnHeader StartDateSort;
        protected System.Web.UI.WebControls.Panel PnlSupervisoryPanel;
        protected UserControls.TopCap TopCap1;
        protected System.Web.UI.WebControls.Literal LtPageTitle;
        protected System.Web.UI.HtmlControls.HtmlInputHidden HdnRefresh;
        protected UserControls.FilterPanel filterPanel1; 
        #endregion

        #region Static Methods
        /// <summary>
        /// Relative address of this page, for other pages to link or redirect here.
        /// </summary>
        public static string URL()
        {
            return "ListTimeOff.aspx";
        } 
        #endregion

        #region Page Events

        /// <summary>
        /// Authentication runs first, so a forbidden user is redirected before the filter panel is
        /// set up or any data is queried.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            Authenticate();
            AddHTMLHeaders();
            // This identifier is the same value SetTextInPage stores in CallingPageId and
            // BtnSettings_Click sends as ReportId; keep the three equal.
            filterPanel1.InitializeUserControl(msgError, "FA6D8DE7-9F8E-40aa-9D72-A5AA0B388BEE");
            filterPanel1.DisplayApply = true;
            filterPanel1.DisplayTimeOffPanel = true;
            // A posted HdnResubmit of "true" rebinds the list on a postback. The field is then
            // registered again as "false", so the next post does not rebind unless it is set
            // again.
            if (Request.Form["HdnResubmit"] != null && Request.Form["HdnResubmit"].Equals("true"))
            {
                BindListingTable();
            }
            Page.RegisterHiddenField("HdnResubmit", "false");
            // On first load InitPage runs before BindListingTable, so the default sort column and
            // sort header list are in place before the first bind reads the current sort
            // preferences.
            if (!IsPostBack)
            {
                InitPage();

                PnlSupervisoryPanel.Visible = true;
                BindListingTable();
                ShowRecordNotFoundMessage("EntityTimeOffRequest", msgError, true);
            }
        }

        public override Belveren.WTO.UI.Help.HelpContext.Id HelpContext()
        {
            return Help.HelpContext.Id.ListTimeOff;
        }

        private void InitPage()
        {
            SetTextInPage();
        }

        #endregion

        #region Overidded Methods
        /// <summary>
        /// The sort, paging and Apply handlers are attached during Init, so postback events raised
        /// later in the page cycle reach them.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            listIndex.Click += new ListPageIndex.ClickEventHandler(listIndex_Click);
            filterPanel1.ApplyClickEvent += new ApplyClickDelegate(filterPanel1_ApplyClickEvent);
            EmployeeSort.Click += new Belveren.WTO.UI.UserControls.SortableColumnHeader.ClickEventHandler(EmployeeSort_Click);
            StatusSort.Click += new Belveren.WTO.UI.UserControls.SortableColumnHeader.ClickEventHandler(StatusSort_Click);
            StartDateSort.Click += new Belveren.WTO.UI.UserControls.SortableColumnHeader.ClickEventHandler(StartDateSort_Click);
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.RptTimeoff.ItemDataBound += new System.Web.UI.WebControls.RepeaterItemEventHandler(this.RptTimeoff_ItemDataBound);
            this.Load += new EventHandler(Page_Load);
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// A new filter can yield fewer pages, so both the stored page number and the index control
        /// go back to page 1 before the rebind.
        /// </summary>
        private void filterPanel1_ApplyClickEvent()
        {
            CurrentPage = 1;
            listIndex.ActivePage = 1;
            BindListingTable();
        }
        #endregion

        /// <summary>
        /// Asks the base page which of the two listed actions are forbidden. Redirects to the
        /// Forbidden page when the returned list contains the user-setting page link item.
        /// </summary>
        public void Authenticate()
        {
            // Complete array of all ActionIDs on this page
            ArrayList actions = new ArrayList();
            actions.Add(Constants.ActionId.RiWTOTimeOffModify);
            actions.Add( Constants.ActionId.RiWTOTimeOffApprove);
            Constants.ActionId[] actionsArray = (Constants.ActionId[])actions.ToArray(typeof(Constants.ActionId));

            ArrayList forbiddenActions = GetForbiddenActions(actionsArray);

            if (forbiddenActions.Contains(Constants.ActionItemId.UserSettingPageLink))
            {
                Response.Redirect(Forbidden.URL());
            }
        }

        /// <summary>
        /// Localized texts are set on every call. The sort defaults and the three sortable header
        /// ids are written only on the first request, so postbacks do not reset them.
        /// </summary>
        private void SetTextInPage()
        {
            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
            LblNoData.Text = "<br>" + globalizationHelper.GetUIString("LabelNoData") + "<br><br>";
            TopCap1.Title = globalizationHelper.GetUIString("TitleListTimeOff");
            LblPageHeading.Text = globalizationHelper.GetUIString("TitleListTimeOff");
            LblMenu.Text = globalizationHelper.GetUIString("SubTitleMenu");
            if (!IsPostBack)
            {
                DefaultSortColumn = "EmployeeNameFormatted";
                DefaultSortColumnId = "EmployeeSort";
                CallingPageId = "FA6D8DE7-9F8E-40aa-9D72-A5AA0B388BEE";
                ArrayList sortList = new ArrayList();
                sortList.Add("EmployeeSort");
                sortList.Add("StatusSort");
                sortList.Add("StartDateSort");
                SortColumnList = sortList;
            }
        }

        /// <summary>
        /// Returns the selected users' identities as strings. With nothing selected the list is
        /// empty, and that empty list is what the repository receives.
        /// </summary>
        private ArrayList GetSelectedEmployees()
        {
            ArrayList employeeIds = new ArrayList();
            Employee[] selectedEmployees = filterPanel1.GetSelectedUsers();
            if (selectedEmployees.Length > 0)
            {
                foreach (Employee employee in selectedEmployees)
                {
                    employeeIds.Add(employee.Identity.ToString());
                }
            }
            return employeeIds;
        }

        /// <summary>
        /// When the start date falls after the end of the end day, this sets the validation message
        /// and returns null. BindListingTable treats null as a signal to leave the current list as
        /// it is.
        /// </summary>
        private TimeoffRequest[] GetTimeoffSearchResult()
        {
            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
            DateTime[] startEndDate = new DateTime[2];
            startEndDate[0] = filterPanel1.TimeOffStartDate;
            // The end bound is stretched to the last second of its day: an end date at midnight
            // becomes 23:59:59 that same day, so the whole end day is inside the range.
            startEndDate[1] = filterPanel1.TimeOffEndDate.AddDays(1).AddSeconds(-1);
            // Equal start and end dates pass this check, because the end bound is then almost a
            // day later.
            if (startEndDate[0] > startEndDate[1])
            {
                msgError.Text = globalizationHelper.GetValidationString("DateErrorMessage");
                return null;
            }
            string timeoffType = filterPanel1.TimeOffType;
            string approvalStatus = filterPanel1.TimeOffApproval;
            ArrayList employeeIds = GetSelectedEmployees();
            // All filter values and the userId member go into a single repository query; sorting
            // and paging happen afterwards, in memory.
            TimeoffRequest[] timeoffRequests =
                    TimeoffRequestRepository.FindByDateEmployeeStatus(startEndDate, userId, timeoffType,
                                                                      approvalStatus, employeeIds);
           return timeoffRequests;
        }

        /// <summary>
        /// Event Handler for rptTimeoff. Binds the values for the user controls.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">Repeater Event Arguments.</param>
        /// 
        private void RptTimeoff_ItemDataBound(object sender, RepeaterItemEventArgs e) 
        {
            // Only rows passing IsRowAnItem are filled. Each such row's DataItem is a
            // TimeoffRequest from the page bound in BindListingTable.
            if(IsRowAnItem(e))
            {
                HyperLink NameHyperLink = (HyperLink) e.Item.FindControl("NameHyperlink");
                Label LblTimeOffType = (Label) e.Item.FindControl("LblTimeoffType");
                Label LblStartDate = (Label) e.Item.FindControl("LblStartDate");
                Label LblEndDate = (Label) e.Item.FindControl("LblEndDate");
                Label LblStatus = (Label) e.Item.FindControl("LblStatus");
                Label LblReportingTo = (Label) e.Item.FindControl("LblReportingTo");
                Label LblNotes = (Label) e.Item.FindControl("LblNotes");
                Label LblSavedDateTime = (Label) e.Item.FindControl("LblSavedDate");
                DataImageButton BtnEdit = (DataImageButton) e.Item.FindControl("BtnEdit");
                
                TimeoffRequest timeoffRequest = (TimeoffRequest) e.Item.DataItem;
                ExceptionType exceptionType = ExceptionTypeRepository.FindById(timeoffRequest.TimeoffTypeId);
                // Both the edit button and the name link open the AddTimeOff page for this request
                // in an 800 by 525 window, with requestedFrom set to the ApproveTimeOff page
                // value.
                string actionPath = "AddTimeOff.aspx?Id=" + timeoffRequest.Identity.ToString();
                actionPath = actionPath + "&requestedFrom=" + ((int) Constants.TimeOffIncludesPage.ApproveTimeOff).ToString();
                BtnEdit.Attributes.Add("onclick", "return openWindow('" + actionPath
                     + "',800,525,'yes','yes')");
                NameHyperLink.Attributes.Add("href", "javascript:openWindowForTORS('" + actionPath
                    + "',800,525,'yes','yes')");
                
                // Binding the values in the controls.
                NameHyperLink.Text = Server.HtmlEncode(GetDisplayName(timeoffRequest.User.UserName));

                // A disabled type shows its name plus DisabledText in the DisabledText style. An
                // enabled type shows its name, plus NotAssignedText when the request is not
                // rejected and the employee's assignment record for that type exists with
                // IsAllowed other than 1. With no assignment record, the plain name stays.
                if (exceptionType.Enabled)
                {
                    LblTimeOffType.Text = exceptionType.Name;
                    if (!timeoffRequest.Status.Equals((int)Constants.TimeoffStatus.Rejected))
                    {
                        EmployeeTimeOffType etot = EmployeeTimeOffTypeRepository.FindByEmployeeAndTimeoffId(timeoffRequest.EnteredForId, timeoffRequest.TimeoffTypeId);
                        if (etot != null)
                        {
                            if (etot.IsAllowed != 1)
                            {
                                LblTimeOffType.Text = exceptionType.Name + NotAssignedText;
                            }
                        }
                    }
                }
                else
                {
                    LblTimeOffType.Text = exceptionType.Name + DisabledText;
                    LblTimeOffType.CssClass = "DisabledText";
                }
                // Dates use the user's format with the invariant culture, so month names and AM/PM
                // designators do not follow the server's culture.
                LblStartDate.Text = timeoffRequest.StartDate.ToString(UserDateFormat, DateTimeFormatInfo.InvariantInfo);
                LblEndDate.Text = timeoffRequest.EndDate.ToString(UserDateFormat, DateTimeFormatInfo.InvariantInfo);
                LblStatus.Text = WTOUtility.GetTORStatusForDisplay((Constants.TimeoffStatus)timeoffRequest.Status);
                LblReportingTo.Text = Server.HtmlEncode(GetReportingUserName(timeoffRequest.EnteredForId));
                // Notes is compared with the empty string, so a non-null Notes value is required
                // here. Any non-empty text, even whitespace, counts as Yes.
                LblNotes.Text = timeoffRequest.Notes.Equals(string.Empty) ? NOTES_NO : NOTES_YES;
                LblNotes.Style.Add("cursor", "default");
                if (LblNotes.Text.Equals(NOTES_YES))
                {
                    // With notes, the tooltip shows their text after GetFormatTextWithBreak;
                    // without notes, it shows a localized no-notes text.
                    LblNotes.ToolTip = GetFormatTextWithBreak(timeoffRequest.Notes);
                }
                else
                {
                    GlobalizationHelper gHelper = GetGlobalizationHelper();
                    LblNotes.ToolTip = gHelper.GetUIString("NoTORNotes");
                }
                // The saved time uses a 12-hour clock after the date; for example, a last action
                // at 14:05:09 renders as 02:05:09 PM.
                LblSavedDateTime.Text = timeoffRequest.LastActionDate.ToString(UserDateFormat + " hh:mm:ss tt", DateTimeFormatInfo.InvariantInfo);
            }
        }
        /// <summary>
        /// To Get the username of the reporting user
        /// </summary>
        /// <param name="userId">user identifier</param>
        /// <returns>string of username</returns>
        private string GetReportingUserName(string userId)
        {
            // Takes two lookups: the employee the request is for, then that employee's ReportingTo
            // employee. If no manager is found the result is an empty string; otherwise the
            // manager's security user name goes through GetDisplayName.
            Employee employee = EmployeeRepository.FindById(userId);
            string reportingUserId = employee.ReportingTo;
            employee = EmployeeRepository.FindById(reportingUserId);
            if (employee == null)
            {
                return string.Empty;
            }
            User user = UserRepository.FindById(employee.SecurityUserId);
            return GetDisplayName(user.UserName);
        }


        /// <summary>
        /// Redirects to the report settings page for this listing's report id. The spid query value
        /// is carried over when the current request has one.
        /// </summary>
        private void BtnSettings_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            StringBuilder redirectUrl = new StringBuilder();
            redirectUrl.Append("ReportSettings.aspx?ReportId=");
            redirectUrl.Append("FA6D8DE7-9F8E-40aa-9D72-A5AA0B388BEE");
            if (Request.QueryString["spid"] != null)
            {
                redirectUrl.Append("&spid=");
                redirectUrl.Append(Request.QueryString["spid"]);
            }
            Response.Redirect(redirectUrl.ToString());
        }

        /// <summary>
        /// Each sort header toggles the order for its property name, then rebinds.
        /// ReflectingPropertyComparer later reads that property from the TimeoffRequest objects.
        /// </summary>
        public void EmployeeSort_Click(Object sender, EventArgs e)
        {
            ToggleSortOrder(this.EmployeeSort, "EmployeeNameFormatted");
            BindListingTable();
        }

        public void StatusSort_Click(Object sender, EventArgs e)
        {
            ToggleSortOrder(this.StatusSort, "Status");
            BindListingTable();
        }
        public void StartDateSort_Click(Object sender, EventArgs e)
        {
            ToggleSortOrder(this.StartDateSort, "StartDate");
            BindListingTable();
        }

        bool IsSortOrderExistsAndAscending(string sortOrder)
        {
            return (sortOrder == null || sortOrder.Equals("DESC"));
        }

        #region ViewState holder Property

        /// <summary>
        /// The page number is kept in ViewState so it survives postbacks; it defaults to 1 when
        /// nothing is stored yet.
        /// </summary>
        int CurrentPage
        {
            get
            {
                if (this.ViewState["currentPage"] == null)
                    return 1;
                else
                    return (int)this.ViewState["currentPage"];

            }
            set
            {
                this.ViewState["currentPage"] = value;
            }
        }
        #endregion

        #region Populate Fields

        /// <summary>
        /// Stores the clicked page before the rebind, since BindListingTable reads CurrentPage to
        /// pick the rows.
        /// </summary>
        private void listIndex_Click(object sender, ListPageIndex.ListPageIndexEventArgs e)
        {
            CurrentPage = e.Page;
            BindListingTable();
        }

        /// <summary>
        /// Every refresh runs the same steps: query, wrap the result in a PagingArrayList sized by
        /// RecordsPerPage, sort the whole result by the current column and direction, then take the
        /// current page. Because sorting comes before paging, page 2 holds the second block of the
        /// sorted list, not a sorted slice.
        /// </summary>
        private void BindListingTable()
        {
            TimeoffRequest[] timeoffRequests = GetTimeoffSearchResult();
            if (timeoffRequests == null)
            {
                return;
            }
            PagingArrayList PagedTimeoff = new PagingArrayList(timeoffRequests);
            PagedTimeoff.PageSize = System.Convert.ToInt32(RecordsPerPage);
            SortPreferences sortPreferences = CurrentSortPreferences;
            // Any direction other than exactly "ASC" sorts descending.
            PropertyComparerDirection PropertySortOrder = sortPreferences.SortDirection.Equals("ASC") ? PropertyComparerDirection.Ascending : PropertyComparerDirection.Descending;
            PagedTimeoff.Sort(new ReflectingPropertyComparer(sortPreferences.SortColumn, PropertySortOrder));
            NavigationBarHelper.PopulateNavigationData(PagedTimeoff);
            // The employees behind the current page's requests are loaded and passed to
            // GetEmployeeDisplayNames before the repeater binds. Requests whose employee is not
            // found are left out of that list but still shown.
            ArrayList TORPage = new ArrayList(PagedTimeoff.GetPage(CurrentPage));
            ArrayList employees = new ArrayList();
            Employee employee;
            foreach (TimeoffRequest timeoffRequest in TORPage)
            {
                employee = EmployeeRepository.FindById(timeoffRequest.EnteredForId);
                if(employee != null)
                {
                    employees.Add(employee);
                }
            }
            GetEmployeeDisplayNames(employees);
            // The index is hidden only when the total is below one page: with 10 per page, 7
            // results hide it, while exactly 10 results still show it.
            if (PagedTimeoff.Count < RecordsPerPage)
                listIndex.Visible = false;
            else
                listIndex.Visible = true;

        
            // With 23 results, 10 per page and CurrentPage 3, the repeater shows the last 3
            // requests. The index control is given the whole paged list.
            RptTimeoff.DataSource = PagedTimeoff.GetPage(CurrentPage);
            listIndex.DataSource = PagedTimeoff;
            if (PagedTimeoff.Count == 0)
                LblNoData.Visible = true;
            else
                LblNoData.Visible = false;
            RptTimeoff.DataBind();
            listIndex.DataBind();
            EmployeeSort.DataBind();
            StatusSort.DataBind();
            StartDateSort.DataBind();
        }
        
        #endregion
    }
}
