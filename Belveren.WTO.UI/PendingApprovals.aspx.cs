/*
 * Lists pending time-off requests for the employees a supervisor may see, and lets the supervisor
 * approve or reject checked requests after a confirmation step. On the first request Page_Load
 * checks access, sets up the filter panel and calls BindListingTable, which fetches pending
 * requests, sorts the whole list and binds one page; filter, paging and sort clicks call it again.
 * Approve or Reject collects the checked rows, saves the target status in view state and swaps the
 * listing for a confirmation panel. Yes re-reads the checked rows, processes and mails each one,
 * then reloads the page; No only reloads. The two permission flags, refreshed on every load,
 * decide whose requests are fetched.
 */
using System;
using System.Data;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Belveren.Platform.Model;
using Belveren.WTO.Globalization;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Belveren.WTO.UI.Helper;
using Belveren.WTO.UI.UserControls;
using Belveren.WTO.UI.Help;
using Belveren.WTO.Util;
using Belveren.Platform.Util;
using Belveren.Platform.Util.Comparers;
using System.Globalization;

namespace Belveren.WTO.UI
{
    /// <summary>
    /// Implements IAuthenticate through Authenticate, which Page_Load calls first, so a user with
    /// no access is redirected before any filter setup or data binding happens.
    /// </summary>
    public class PendingApprovals : BasePage,IAuthenticate
    {
        #region" PendingTimeOff Lists page "


        /// <summary>
        /// Indexed by the int value of Constants.TimeoffStatus.Accepted and Rejected; the chosen
        /// entry also keys the hashtable in DisplayConfirmation and is inserted into the
        /// confirmation message.
        /// </summary>
        string[] timeoffStatus = { "approve", "reject" };
        /// <summary>
        /// Set by the Approve or Reject click handler and read by DisplayConfirmation in the same
        /// request; it is not kept in view state, so the Yes postback takes its status from
        /// ViewState["ToTimeoffStatus"] instead.
        /// </summary>
        private string timeoffStatusSelected;
		#region Constants
		/// <summary>
		/// Shown in the Notes column; RptTimeoff_ItemDataBound also compares the label text with
		/// NOTES_YES to choose the tooltip.
		/// </summary>
		private const string NOTES_YES = "Yes";
		private const string NOTES_NO = "No";		
		#endregion Constants

        #region Controls
        protected Label LblPageTitle;
        protected Label LblMenu;
        protected TextBox txtFirstName;
        protected TextBox txtLastName;
        protected TextBox txtEmail;
        protected TextBox txtUserName;
        protected Label Label2;
        protected Label Label4;
        protected Label Label6;
        protected Label Label7;
        protected Label Label8;
        protected Label LblPageHeading;
        protected Repeater RptTimeoff;
        protected Label lblNoGroup;
        protected Panel PnlSupervisoryPanel;
        protected FilterPanel filterPanel1;
        protected ListPageIndex listIndex;
        protected TopCap TopCap1;
        protected SelectAllControl SelectAll;
        protected SortableColumnHeader EmployeeSort;
        protected SortableColumnHeader StartDateSort;
        protected Label LblNoData;
        protected Belveren.Platform.Web.Controls.RiButton RiBtnApprove;
        protected Belveren.Platform.Web.Controls.RiButton RiBtnReject;
        protected MessageArea msgError;
        protected Label Label1;
        protected Label Label3;
        protected Literal LtPageTitle;
        protected Panel PnlMain;
        protected Label LblConfirmationTitle;
        protected Label Label5;
        protected Label Label41;
        protected Label Label81;
        protected Repeater RptTimeoffConfirmation;
        protected Label LblConfirmMsg;
        protected Belveren.Platform.Web.Controls.RiButton RiBtnYes;
        protected Belveren.Platform.Web.Controls.RiButton RiBtnNo;
        protected Panel PnlConfirmation;
        protected HtmlInputHidden HdnRefresh;
        protected Label Label17;
        protected Label Label21;
        protected Label Label23;
        protected Label LblDurationHeader;
        protected Label LblDaysRemianingHeader;
        protected Label LblConfirmDurationHeader;
        protected HtmlTable TblPanel;
        #endregion Controls
        
        /// <summary>
        /// Relative URL used by every redirect that reloads this page after an action, a
        /// cancellation or a validation failure.
        /// </summary>
        public static string URL()
        {
            return "PendingApprovals.aspx";
        }
        /// <summary>
        /// Both flags are filled from the filter panel at the start of every load, which runs
        /// before postback event handlers, so GetSelectedEmployees always sees values for the
        /// current request.
        /// </summary>
        bool hasAllEmployees = false;
        bool hasDirectReportingEmployees = false;
        private void Page_Load(object sender, EventArgs e)
        {
            Authenticate();
            AddHTMLHeaders();
            // The same identifier is stored as CallingPageId in SetTextInPage.
            filterPanel1.InitializeUserControl(this.msgError, "8D40225E-A688-4e10-8873-5A1147DC8B9C");
            filterPanel1.DisplayApply = true;
            hasAllEmployees = filterPanel1.HasAllEmployeesPermission;
            hasDirectReportingEmployees = filterPanel1.HasDirectReportingEmployee;
            SelectAll.Visible = true;


            // Only the first request sets page text and binds the listing; on postbacks the
            // controls come back from view state and the event handlers rebind when they need to.
            if (!this.IsPostBack)
            {
                InitPage();
                // A user with neither permission loses the supervisory panel, the Apply button and
                // the main panel, but the listing is still bound, limited by GetSelectedEmployees
                // to the user's own requests.
                if (hasAllEmployees || hasDirectReportingEmployees)
                {
                    PnlSupervisoryPanel.Visible = true;
                }
                else
                {
                    PnlSupervisoryPanel.Visible = false;
                    filterPanel1.DisplayApply = false;
                    PnlMain.Visible = false;
                }
                BindListingTable();
                ShowRecordNotFoundMessage("EntityTimeOffRequest", this.msgError, true);
            }

        }

        public override Belveren.WTO.UI.Help.HelpContext.Id HelpContext()
        {
            return Belveren.WTO.UI.Help.HelpContext.Id.PendingApprovals;
        }

		private void Page_Error(object sender, System.EventArgs e)
		{
			// Keeps the exception in session under FatalError.LAST_ERROR_KEY so the error page can
			// show it, then logs it.
			Exception exception = Server.GetLastError();
			
			//Avoid loading page again error, 
			//during errors do not clear or massage the errors, 
			//just direct them to Error Control
			Session[FatalError.LAST_ERROR_KEY] = exception;

			BelverenLogger.Error(sender, exception.Message, exception);

			// A client-side script navigation is written instead of a server redirect, and
			// Response.End stops any further page output after it.
			Response.Write("<script language='javascript'>" +
				"window.location='" + Belveren.WTO.UI.FatalError.URL() + "' " +
				"</script>");
			Response.End();
		}
        
        private void InitPage()
        {
            SetTextInPage();
        }

        #region Web Form Designer generated code
        /// <summary>
        /// The user-control handlers are attached here, before base.OnInit, so they are in place by
        /// the time postback events are raised after Load.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            filterPanel1.ApplyClickEvent += new ApplyClickDelegate(filterPanel1_ApplyClickEvent);
            listIndex.Click +=new ListPageIndex.ClickEventHandler(listIndex_Click);
            EmployeeSort.Click += new SortableColumnHeader.ClickEventHandler(EmployeeSort_Click);
            StartDateSort.Click += new SortableColumnHeader.ClickEventHandler(StartDateSort_Click);
		
			InitializeComponent();
			base.OnInit(e);
        }
        
		/// <summary>
		/// Wires both repeaters' row binding, the four buttons, and the page Error and Load events;
		/// Page_Load runs only through this subscription.
		/// </summary>
		private void InitializeComponent()
        {
            this.RptTimeoff.ItemDataBound +=new RepeaterItemEventHandler(RptTimeoff_ItemDataBound);
            this.RiBtnApprove.Click += new ImageClickEventHandler(RiBtnApprove_Click);
            this.RiBtnReject.Click += new ImageClickEventHandler(RiBtnReject_Click);
            this.RptTimeoffConfirmation.ItemDataBound += new RepeaterItemEventHandler(RptTimeoffConfirmation_ItemDataBound);
            this.RiBtnYes.Click += new ImageClickEventHandler(RiBtnYes_Click);
            this.RiBtnNo.Click += new ImageClickEventHandler(RiBtnNo_Click);
            this.Error += new EventHandler(Page_Error);
            this.Load += new EventHandler(Page_Load);
        }
        

		#endregion

        /// <summary>
        /// A new filter makes the old checkbox selection and page position meaningless, so both are
        /// reset to the start before rebinding.
        /// </summary>
        private void filterPanel1_ApplyClickEvent()
        {
            SelectAll.DeSelectCheckBox();
            CurrentPage = 1;
            listIndex.ActivePage = 1;
            this.BindListingTable();
        }
        /// <summary>
        /// Redirects to the Forbidden page when the forbidden actions for AddPending include
        /// NoAccess; otherwise it returns with no effect.
        /// </summary>
        public void Authenticate()
        {
            ArrayList ItemList = GetForbiddenActions(Constants.ActionId.AddPending);

            if (ItemList.Contains(Constants.ActionItemId.NoAccess))
            {
                // No Access enabled, hence reject permission
                Response.Redirect(Forbidden.URL());
            }
        }

        private void SetTextInPage()
        {
            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();

            LblNoData.Text = "<br>" + globalizationHelper.GetUIString("LabelNoData") + "<br><br>";
            TopCap1.Title = globalizationHelper.GetUIString("TitlePendingApprovals");
            LblPageHeading.Text = globalizationHelper.GetUIString("TitlePendingApprovals");

            LblMenu.Text = globalizationHelper.GetUIString("SubTitleMenu");
            // Only the first request seeds the default sort on the employee name column and
            // registers the two sortable header IDs.
            if (!this.IsPostBack)
            {

                // The sort column names used on this page, "EmployeeNameFormatted" here and
                // "StartDate" in StartDateSort_Click, name TimeoffRequest members read by the
                // property comparer in BindListingTable.
                DefaultSortColumn = "EmployeeNameFormatted";
                DefaultSortColumnId = "EmployeeSort";

                CallingPageId = "8D40225E-A688-4e10-8873-5A1147DC8B9C";

                ArrayList _sortColumnList = new ArrayList();

                _sortColumnList.Add("EmployeeSort");
                _sortColumnList.Add("StartDateSort");
                SortColumnList = _sortColumnList;
            }
        }


        
        /// <summary>
        /// Returns employee identity strings. Users with either supervisory permission get the
        /// filter panel's selected users, or an empty list when none is selected; anyone else gets
        /// only their own employee ID, looked up from the login name with its domain removed.
        /// </summary>
        private ArrayList GetSelectedEmployees()
        {
            //List of identifiers under a user's supervision
            //Creating array list consisting of either
            //selected reporting employee ids or 
            //itself if logged in as an employee
            ArrayList alSelectedEmployees = new ArrayList();

            if (hasAllEmployees || hasDirectReportingEmployees)
            {
                Employee[] selectedEmployee = filterPanel1.GetSelectedUsers();
                // This if governs only the foreach below; an empty selection leaves the list
                // empty.
                if (selectedEmployee.Length > 0)

                    foreach (Employee employee in selectedEmployee)
                    {

                        alSelectedEmployees.Add(employee.Identity.ToString());

                    }
            }

            else
            {
                string employeeId = GetEmployeeIdFromUserName(WTOUtility.GetUserNameWithoutDomain(User.Identity.Name));
                alSelectedEmployees.Add(employeeId);

            }
            return alSelectedEmployees;
        }

        private TimeoffRequest[] GetTimeoffSearchResult()
        {

            // searchBy stays empty, so FindAllPending is narrowed only by the employee list.
            string searchBy = String.Empty;
            ArrayList alSelectedEmployees = GetSelectedEmployees();
            TimeoffRequest[] timeoffrequests = TimeoffRequestRepository.FindAllPending(searchBy, alSelectedEmployees);

            return timeoffrequests;
        }
        private DateTime GetJoinDate(string employeeId)
        {
            Employee employee = EmployeeRepository.FindById(employeeId);
            if (employee != null)
            {
                return employee.JoiningDate;
            }
            else
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Returns null when no balance rows exist for the employee and type. Each ID is wrapped in
        /// single quotes, so employee E1 and type T1 become 'E1' and 'T1'; these quoted strings
        /// serve both as list arguments to ReturnEmployeeTimeOffDetails and inside the row filter
        /// "EmployeeId = 'E1' and ExceptionTypeId ='T1'".
        /// </summary>
        private ReportTimeoffBalance GetDaysRemaining(string employeeId, string timeOffTypeId, DateTime rangeEndDate)
        {
            //get days left for the employee as of today
            ReportTimeoffBalance reportTimeoffBalance = null;
            StringBuilder employeeIdList = new StringBuilder();
            employeeIdList.Append("'");
            employeeIdList.Append(employeeId);
            employeeIdList.Append("'");

            StringBuilder exceptionTypeIdList = new StringBuilder();
            exceptionTypeIdList.Append("'");
            exceptionTypeIdList.Append(timeOffTypeId);
            exceptionTypeIdList.Append("'");
            // Details are requested from DateTime.MinValue up to rangeEndDate, so the whole
            // history up to the request's end date counts toward the balance.
            DataTable dt = EmployeeAccrueResetRepository.ReturnEmployeeTimeOffDetails(employeeIdList.ToString(), exceptionTypeIdList.ToString(),DateTime.MinValue, rangeEndDate, Constants.AccrualRequestedFrom.BalanceSummaryCalledFromFilterCriteria);
            
            if ((dt != null) && (dt.Rows.Count > 0))
            {
                StringBuilder sbFilterExpression = new StringBuilder();
                sbFilterExpression.Append("EmployeeId = ");
                sbFilterExpression.Append(employeeIdList.ToString());
                sbFilterExpression.Append(" and ExceptionTypeId =");
                sbFilterExpression.Append(exceptionTypeIdList.ToString());
                // Rows are ordered by employee, then type, then AllowedAsOf before the accrual
                // array is built from them.
                string itemsToSort = "EmployeeId ASC, \r\n\t\t\t\t\t\tExceptionTypeId ASC, AllowedAsOf ASC";
                bool blForcedRunUpToLimitDate;
                DateTime dtProjectedResetDate;
                // The -1 is always replaced, because the callee must assign every out argument; of
                // the three outputs only the projected reset date is used below.
                int projectedResetCarryOver = -1;

                AccrueResetDays[] accrueResetDays = EmployeeAccrueResetRepository.ReturnAccrualArray(dt, sbFilterExpression.ToString(), itemsToSort, rangeEndDate, employeeId, timeOffTypeId, out blForcedRunUpToLimitDate, out dtProjectedResetDate, out projectedResetCarryOver);
                // The projected reset date from the accrual step and the same end date feed
                // GetReportValues, which yields the balance that the row displays.
                reportTimeoffBalance = EmployeeAccrueResetRepository.GetReportValues(employeeId, timeOffTypeId, accrueResetDays, dtProjectedResetDate, rangeEndDate, Constants.AccrualRequestedFrom.BalanceSummaryCalledFromUI, false, false);                
            }

            return reportTimeoffBalance;
        }
        /// <summary>
        /// Fills one listing row: balance and duration values, the selection checkbox value, the
        /// edit and name links, the type label with its state, the dates, and the notes indicator
        /// with a tooltip.
        /// </summary>
        private void RptTimeoff_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (IsRowAnItem(e))
            {
                CheckBox cbxSelect = (CheckBox)e.Item.FindControl("CbxSelect");
                HyperLink hplEmpName = (HyperLink)e.Item.FindControl("NameHyperlink");
                Label lblLeaveType = (Label)e.Item.FindControl("LblTimeoffType");

                Label lblStartDate = (Label)e.Item.FindControl("LblStartDate");
                Label lblEndDate = (Label)e.Item.FindControl("LblEndDate");
                Label lblNotes = (Label)e.Item.FindControl("LblNotes");

                Label lblSavedDate = (Label)e.Item.FindControl("LblSavedDate");
                Label lblDuration = (Label)e.Item.FindControl("LblDuration");
                Label lblDaysRemaining = (Label)e.Item.FindControl("LblDaysRemaining");

                DataImageButton imgbtnEdit = (DataImageButton)e.Item.FindControl("BtnEdit");

                // The data item is a TimeoffRequest because the repeater source is a page of the
                // sorted PagingArrayList.
                TimeoffRequest timeoffRequest = (TimeoffRequest)e.Item.DataItem;
                
                ArrayList alValues = new ArrayList();
                alValues.Add(timeoffRequest.StartDate);
                alValues.Add(timeoffRequest.EndDate);

                // Runs for every row; each row supplies the same template checkbox ID to the
                // select-all control.
                SelectAll.RepeaterCheckBoxName = cbxSelect.ID;
                SelectAll.RegisterJavaScriptForLinkButtons();

                ExceptionType exceptionType = ExceptionTypeRepository.FindById(timeoffRequest.TimeoffTypeId);
                //calculate days remaining
                string daysRemaining = "--";

                // Stays 0 when no balance is found and is passed as-is to the display formatting
                // below.
                double hoursPerDay = 0;

                ReportTimeoffBalance reportTimeoffBalance = GetDaysRemaining(timeoffRequest.EnteredForId, timeoffRequest.TimeoffTypeId, timeoffRequest.EndDate);               

                if (reportTimeoffBalance != null)
                {
                    daysRemaining = MyTimeOffStatusRepository.ReturnDaysRemaining(reportTimeoffBalance);
                    hoursPerDay = reportTimeoffBalance.HoursPerDay;
                }

                double daysRemain = 0;

                if (!daysRemaining.Equals("--"))
                {
                    daysRemain = Convert.ToDouble(daysRemaining);
                }
                if (daysRemain < 0)
                {
                    lblDaysRemaining.CssClass = "errorText";
                }

                // Remaining balance and request duration are both formatted for
                // TimeOffTrackingType using the hours per day taken from the balance.
                lblDaysRemaining.Text = MyTimeOffStatusRepository.GetDisplayValuesAsPerTrackingType(daysRemaining.ToString(), TimeOffTrackingType, hoursPerDay,true);
                lblDuration.Text = MyTimeOffStatusRepository.GetDisplayValuesAsPerTrackingType(timeoffRequest.Duration.ToString(), TimeOffTrackingType, hoursPerDay, true);

                // GetSelecedTimeOffs reads this value attribute back on the Approve, Reject and
                // Yes postbacks to reload the request by identity.
                cbxSelect.Attributes.Add("value", timeoffRequest.Identity.ToString());
                string path = AddTimeOff.URL(timeoffRequest.Identity.ToString());
                // The int value of PendingApprovalPageCalledFromUI is appended as the
                // requestedFrom parameter.
                path = path + "&requestedFrom=" + ((int)Constants.AccrualRequestedFrom.PendingApprovalPageCalledFromUI).ToString();
                // The edit button and the name link both open the same path in an 800 by 525
                // window through client script.
                imgbtnEdit.Attributes.Add("onclick", "return openWindow('" + path + "',800,525,'yes','yes')");
                hplEmpName.Attributes.Add("href", "javascript:openWindowForTORS('" + path + "',800,525,'yes','yes')");
                hplEmpName.Text = Server.HtmlEncode(GetDisplayName(timeoffRequest.User.UserName));

                // An enabled type shows its name, plus NotAssignedText when the employee's rule
                // holds the type with IsAllowed other than 1; with no rule row found the plain
                // name stays. A disabled type shows DisabledText and the DisabledText style.
                if (exceptionType.Enabled)
                {
                    lblLeaveType.Text = exceptionType.Name;

                    // Check if the time off type is allowed in
                    // the employee's rule.
                    var employeeTimeOffType = EmployeeTimeOffTypeRepository.FindByEmployeeAndTimeoffId(timeoffRequest.EnteredForId, timeoffRequest.TimeoffTypeId);
                    if (employeeTimeOffType != null && employeeTimeOffType.IsAllowed != 1)
                    {
                        lblLeaveType.Text = exceptionType.Name + NotAssignedText;
                    }
                }
                else
                {
                    lblLeaveType.Text = exceptionType.Name + DisabledText;
                    lblLeaveType.CssClass = "DisabledText";
                }

                // Dates use the user's pattern with invariant format info, so names of months and
                // days do not follow the server culture.
                lblStartDate.Text = timeoffRequest.StartDate.ToString(UserDateFormat, DateTimeFormatInfo.InvariantInfo);
                lblEndDate.Text = timeoffRequest.EndDate.ToString(UserDateFormat, DateTimeFormatInfo.InvariantInfo);

                // Only an exactly empty string counts as no notes; any other text, even
                // whitespace, shows Yes and becomes the tooltip.
                lblNotes.Text = (timeoffRequest.Notes.Equals(String.Empty)) ? NOTES_NO : NOTES_YES;

                lblNotes.Style.Add("cursor", "default");
                if (lblNotes.Text.Equals(NOTES_YES))
                {
                    lblNotes.ToolTip = GetFormatTextWithBreak(timeoffRequest.Notes);
                }
                else
                {
                    GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
                    lblNotes.ToolTip = globalizationHelper.GetUIString("NoTORNotes");
                }
                // The last action time is shown in 12-hour form with AM/PM after the user's date
                // pattern.
                lblSavedDate.Text = timeoffRequest.LastActionDate.ToString(UserDateFormat + " hh:mm:ss tt", DateTimeFormatInfo.InvariantInfo);
            }
        }
      
        private void BtnSettings_Click(object sender, ImageClickEventArgs e)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("ReportSettings.aspx?ReportId=");
            builder.Append("8D40225E-A688-4e10-8873-5A1147DC8B9C");
            if (Request.QueryString["spid"] != null)
            {
                builder.Append("&spid=");
                builder.Append(Request.QueryString["spid"]);
            }
            Response.Redirect(builder.ToString());
        }

        #region "SORT"
        /// <summary>
        /// Sort clicks rebind without resetting CurrentPage, so the page number stays the same
        /// while the row order changes.
        /// </summary>
        public void EmployeeSort_Click(object sender, EventArgs e)
        {
            ToggleSortOrder(EmployeeSort, "EmployeeNameFormatted");
            this.BindListingTable();
        }

        public void StartDateSort_Click(object sender, EventArgs e)
        {
            ToggleSortOrder(StartDateSort, "StartDate");
            BindListingTable();
        }


        private bool IsSortOrderExistsAndAscending(string sortOrder)
        {
            return sortOrder == null || sortOrder.Equals("DESC");
        }

        #endregion

        #region "CURRENTPAGE SETTER AND GETTER"
        /// <summary>
        /// Kept in view state so it survives postbacks; it reads as 1 until a page is first chosen.
        /// </summary>
        private int CurrentPage
        {
            get
            {
                if (this.ViewState["currentPage"] == null)
                {
                    return 1;
                }
                return (int)this.ViewState["currentPage"];
            }
            set
            {
                this.ViewState["currentPage"] = value;
            }
        }
        #endregion

        #region "LISTINDEX Click"
        /// <summary>
        /// Records the chosen page and clears the checkbox selection, since checked rows from
        /// another page would no longer be visible.
        /// </summary>
        private void listIndex_Click(object sender, ListPageIndex.ListPageIndexEventArgs e)
        {
            CurrentPage = e.Page;
            SelectAll.DeSelectCheckBox();
            this.BindListingTable();
        }
        #endregion 

        /// <summary>
        /// Shows a progress bar, fetches all pending requests for the selected employees, sorts the
        /// whole list by the current preferences, then binds one page to the repeater and the full
        /// list to the paging control. A null result returns before anything is bound.
        /// </summary>
        private void BindListingTable()
        {
            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
            Belveren.Web.UI.WebControls.ProgressBar pb = new Belveren.Web.UI.WebControls.ProgressBar();
            pb.Title = globalizationHelper.GetUIString("TitleProductName");
            pb.Text = globalizationHelper.GetUIString("PendingApprovalsGenerateData");
            pb.SrcImage = "images/loading.gif";
            pb.ShowProgressBar(this);

            TimeoffRequest[] resultTimeoffList = GetTimeoffSearchResult();
            if (resultTimeoffList == null)
            {
                return;
            }
            else
            {
                // An empty result disables Approve and Reject; any rows enable both.
                if (resultTimeoffList.Length == 0)
                {
                    RiBtnApprove.Enabled = false;
                    RiBtnReject.Enabled = false;
                }
                else
                {
                    RiBtnApprove.Enabled = true;
                    RiBtnReject.Enabled = true;
                }
            }

            // Sorting is done on the full list before paging, so each page is a slice of the
            // sorted whole; with 25 requests and RecordsPerPage 10, page 3 holds requests 21 to
            // 25.
            PagingArrayList resultTimeoffPagingList = new PagingArrayList(resultTimeoffList);
            resultTimeoffPagingList.PageSize = Convert.ToInt32(RecordsPerPage);

            SortPreferences preferences = CurrentSortPreferences;
           
            PropertyComparerDirection direction = preferences.SortDirection.Equals("ASC") ? PropertyComparerDirection.Ascending : PropertyComparerDirection.Descending;
            resultTimeoffPagingList.Sort(new ReflectingPropertyComparer(preferences.SortColumn, direction));            
            NavigationBarHelper.PopulateNavigationData(resultTimeoffPagingList);

            // Employees are loaded only for the visible page and handed to GetEmployeeDisplayNames
            // before the rows bind; requests whose employee is not found are left out of that
            // list.
            ArrayList currentPageTimeoffList = new ArrayList(resultTimeoffPagingList.GetPage(CurrentPage));

            ArrayList employeeList = new ArrayList();

            foreach (TimeoffRequest tor in currentPageTimeoffList)
            {
                Employee emp = EmployeeRepository.FindById(tor.EnteredForId);
                if (emp != null)
                {
                    employeeList.Add(emp);
                }
            }
            GetEmployeeDisplayNames(employeeList);
            // The paging control is hidden only when the total is below one page; with
            // RecordsPerPage 10, exactly 10 requests still show it.
            if (resultTimeoffPagingList.Count < RecordsPerPage)
            {
                listIndex.Visible = false;
            }
            else
            {
                listIndex.Visible = true;
            }
            this.RptTimeoff.DataSource = resultTimeoffPagingList.GetPage(CurrentPage);

            this.listIndex.DataSource = resultTimeoffPagingList;

            if (resultTimeoffPagingList.Count == 0)
            {
                LblNoData.Visible = true;
            }
            else
            {
                LblNoData.Visible = false;
                // Column headers are set only when there are rows; the confirmation panel's
                // duration header copies the listing's.
                LblDurationHeader.Text = MyTimeOffStatusRepository.GetColumnNamesAsPerTrackingType(globalizationHelper.GetUIString("TrackDuration"), TimeOffTrackingType);
                LblConfirmDurationHeader.Text = LblDurationHeader.Text;
                LblDaysRemianingHeader.Text = MyTimeOffStatusRepository.GetColumnNamesAsPerTrackingType(globalizationHelper.GetUIString("LblDaysRemaining"), TimeOffTrackingType);
            }
            this.RptTimeoff.DataBind();
            this.listIndex.DataBind();
            EmployeeSort.DataBind();
            StartDateSort.DataBind();
            pb.HideProgressBar(this);
        }

        /// <summary>
        /// The target status is saved in view state before the selection is checked, so the later
        /// Yes postback can read it. With nothing checked a message is shown, worded "approve" for
        /// Accepted and "reject" for any other status.
        /// </summary>
        private void ApproveRejectTimeOff(Constants.TimeoffStatus toTimeoffStatus)
        {
            ArrayList selectedTimeoffs = GetSelecedTimeOffs();
            ViewState["ToTimeoffStatus"] = toTimeoffStatus;
            if (selectedTimeoffs.Count == 0)
            {
                GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
                string statusToShowUser = (toTimeoffStatus == Constants.TimeoffStatus.Accepted) ? "approve" : "reject";
                msgError.Text = string.Format(globalizationHelper.GetValidationString("PendingTimeoffSelection"), statusToShowUser);
            }
            else
            {
                DisplayConfirmation(selectedTimeoffs);
            }
        }

        /// <summary>
        /// Processes the given requests in order with the current user as actor. The first
        /// self-request or invalid result writes a message and returns, and requests already
        /// processed in earlier iterations stay processed and mailed. When every request succeeds
        /// the page reloads.
        /// </summary>
        private void SetTimeOffStatus(ArrayList timeoffs, Constants.TimeoffStatus approveStatus)
        {
            TimeoffRequest thisTimeoff;
            Employee currentEmployee = CurrentEmployee();
            string currentUserIdentity = currentEmployee.Identity.ToString();
            string grantorId = currentEmployee.ReportingTo;
            string approverName = string.Empty;
            ValidationResult validationResult;
            // An employee whose ReportingTo is their own identity is treated as having no
            // supervisor and may process their own requests; anyone else is blocked, with the
            // message naming their supervisor.
            if (!grantorId.Equals(currentUserIdentity))
            {
                Employee grantor = EmployeeRepository.FindById(grantorId);
                approverName = grantor.EmployeeFullName;
            }
            foreach (TimeoffRequest item in timeoffs)
            {
                thisTimeoff = item;

                if (!grantorId.Equals(currentUserIdentity) && thisTimeoff.EnteredForId.Equals(currentUserIdentity))
                {
                    GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
                    msgError.Text = string.Format(globalizationHelper.GetValidationString("NoSelfApproval"), Server.HtmlEncode(approverName));
                    return;
                }

                // ProcessTimeOff records the change with the current user's identity.
                validationResult = TimeoffRequestRepository.ProcessTimeOff(thisTimeoff, approveStatus,currentUserIdentity);

                if (!validationResult.IsValid)
                {
                    foreach (string err in validationResult.Messages)
                    {
                        msgError.Text += err + "<br>";
                    }
                    // Returning without a redirect keeps the collected messages on screen.
                    return;
                }
                else
                {
                    SendNotificationMail(thisTimeoff, approveStatus);
                }
            }
            Response.Redirect(PendingApprovals.URL());
        }

        /// <summary>
        /// Each checked row is reloaded from the repository by the identity in its value attribute
        /// and validated; one invalid request redirects in the middle of the loop, so nothing is
        /// returned for that request.
        /// </summary>
        private ArrayList GetSelecedTimeOffs()
        {
            CheckBox cbxSelection;
            ArrayList selectedTimeOffs = new ArrayList();
            TimeoffRequest timeoffRequest;
            string timeoffRequestId;
            foreach (RepeaterItem item in RptTimeoff.Items)
            {
                cbxSelection = (CheckBox)item.FindControl("CbxSelect");
                if(cbxSelection.Checked)
                {
                    timeoffRequestId = cbxSelection.Attributes["value"].ToString();
                    timeoffRequest = TimeoffRequestRepository.FindById(timeoffRequestId);
                    ValidateTimeOffRequest(timeoffRequest);
                    selectedTimeOffs.Add(timeoffRequest);
                }
            }
            return selectedTimeOffs;
        }

        /// <summary>
        /// A request must still exist and be InProcess or ApprovalError, for example not one whose
        /// status changed after the list was bound; otherwise Session["IsError"] is set and the
        /// page reloads.
        /// </summary>
        private void ValidateTimeOffRequest(TimeoffRequest timeOff)
        {
            if (timeOff == null ||
                (timeOff.Status != (int)Constants.TimeoffStatus.InProcess &&
                timeOff.Status != (int)Constants.TimeoffStatus.ApprovalError)
                )
            {
                Session["IsError"] = true;
                 Response.Redirect(PendingApprovals.URL());
            }
        }

        #region RiBtn Events
        private void RiBtnReject_Click(object sender, ImageClickEventArgs e)
        {
            // The status word for Rejected is chosen here so that DisplayConfirmation can build
            // its title and message later in this same request.
            timeoffStatusSelected = timeoffStatus[(int)Constants.TimeoffStatus.Rejected];
            ApproveRejectTimeOff(Constants.TimeoffStatus.Rejected);
        }

        private void RiBtnApprove_Click(object sender, ImageClickEventArgs e)
        {
            timeoffStatusSelected = timeoffStatus[(int)Constants.TimeoffStatus.Accepted];
            ApproveRejectTimeOff(Constants.TimeoffStatus.Accepted);
        }
        #endregion

        /// <summary>
        /// Accepted sends the approved-time-off mail; any other status sends the rejected one.
        /// </summary>
        private void SendNotificationMail(TimeoffRequest timeoff, Constants.TimeoffStatus timeoffStatus)
        {
            Constants.NotificationType notificationType;
            if (timeoffStatus == Constants.TimeoffStatus.Accepted)
            {
                notificationType = Constants.NotificationType.ApprovedTimeoffMail;
            }
            else
            {
                notificationType = Constants.NotificationType.RejectedTimeoffMail;
            }

            TimeOffEmailNotificationHelper notificationHelper = new TimeOffEmailNotificationHelper(notificationType, timeoff, GetEmployeeIdFromUserName());
            notificationHelper.SendNotificationMail();
        }

        /// <summary>
        /// to approve/reject on page reload
        /// </summary>
        #region Events and methodss to approve/reject on page reload
        private void RiBtnYes_Click(object sender, ImageClickEventArgs e)
        {
            ArrayList selectedTimeOffs = new ArrayList();

            // Restores the status saved by ApproveRejectTimeOff on the previous postback.
            Constants.TimeoffStatus timeoffStatus = (Constants.TimeoffStatus)this.ViewState["ToTimeoffStatus"];

            // The checked rows are read and validated again at this point, so a request whose
            // status changed since the confirmation was shown triggers the validation redirect.
            selectedTimeOffs = GetSelecedTimeOffs();
            this.SetTimeOffStatus(selectedTimeOffs, (Constants.TimeoffStatus)timeoffStatus);
            // Response.Redirect ends the request, so this runs only when SetTimeOffStatus returned
            // early; with no error text written the page still reloads.
            if (msgError.Text.Length == 0)
            {
                Response.Redirect(PendingApprovals.URL());
            }
        }

        /// <summary>
        /// Discards the pending action by reloading the page; nothing is processed.
        /// </summary>
        private void RiBtnNo_Click(object sender, ImageClickEventArgs e)
        {
            Response.Redirect(PendingApprovals.URL());
        }

        #endregion

        /// <summary>
        /// Hides the listing table, shows the confirmation panel and binds it to the checked
        /// requests. The hashtable turns the selected status word into the title, so "approve"
        /// gives "Approve time off request(s)", while the lower-case word fills the message.
        /// </summary>
        private void DisplayConfirmation(ArrayList timeoffs)
        {
            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
            Hashtable hashtableTimeoffStatus = new Hashtable();
            hashtableTimeoffStatus.Add(timeoffStatus[(int)Constants.TimeoffStatus.Accepted], "Approve");
            hashtableTimeoffStatus.Add(timeoffStatus[(int)Constants.TimeoffStatus.Rejected], "Reject");
            PnlConfirmation.Visible = true;
            TblPanel.Visible = false;
            LblConfirmationTitle.Text = hashtableTimeoffStatus[timeoffStatusSelected].ToString() + " time off request(s)";
            LblConfirmMsg.Text = string.Format(globalizationHelper.GetValidationString("TimeOffProcess"), timeoffStatusSelected);
            RptTimeoffConfirmation.DataSource = (TimeoffRequest[])timeoffs.ToArray(typeof(TimeoffRequest));
            RptTimeoffConfirmation.DataBind();
        }

        /// <summary>
        /// Loads the employee for each confirmation row to get HoursPerDay for the duration and
        /// Enabled for the name style; a disabled employee gets DisabledText after the name.
        /// </summary>
        private void RptTimeoffConfirmation_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (IsRowAnItem(e))
            {
                Label LblEmployeeName = (Label)e.Item.FindControl("LblEmployeeName");
                Label LblTimeoffType = (Label)e.Item.FindControl("LblTimeOffType");

                Label LblStartDate = (Label)e.Item.FindControl("LblStartDate");
                Label LblEndDate = (Label)e.Item.FindControl("LblEndDate");
                Label LblDuration = (Label)e.Item.FindControl("LblConfirmDuration");
                Label LblSavedDate = (Label)e.Item.FindControl("LblSavedDate");

                TimeoffRequest timeoffRequest = (TimeoffRequest)e.Item.DataItem;
                Employee emp = EmployeeRepository.FindById(timeoffRequest.EnteredForId);
                
                double hoursPerDay = 0;
                hoursPerDay = emp.HoursPerDay;

                if (emp.Enabled)
                {
                    LblEmployeeName.Text = Server.HtmlEncode(GetDisplayName(timeoffRequest.User.UserName));
                }
                else
                {
                    LblEmployeeName.Text = Server.HtmlEncode(GetDisplayName(timeoffRequest.User.UserName)) + DisabledText;
                    LblEmployeeName.CssClass = "DisabledText";
                }
                SetTimeOffTypeText(LblTimeoffType, timeoffRequest);
                LblStartDate.Text = timeoffRequest.StartDate.ToString(UserDateFormat, DateTimeFormatInfo.InvariantInfo);
                LblEndDate.Text = timeoffRequest.EndDate.ToString(UserDateFormat, DateTimeFormatInfo.InvariantInfo);

                LblDuration.Text = MyTimeOffStatusRepository.GetDisplayValuesAsPerTrackingType(timeoffRequest.Duration.ToString(), TimeOffTrackingType, hoursPerDay, true); 
                LblSavedDate.Text = timeoffRequest.LastActionDate.ToString(UserDateFormat + " hh:mm:ss tt", DateTimeFormatInfo.InvariantInfo);

            }
        }
        /// <summary>
        /// Uses the same type labelling as the listing rows, except that the NotAssigned check is
        /// skipped for requests that are already Accepted.
        /// </summary>
        private void SetTimeOffTypeText(Label LblTimeoffType, TimeoffRequest timeoffRequest)
        {
            ExceptionType exceptionType = ExceptionTypeRepository.FindById(timeoffRequest.TimeoffTypeId);
            if (exceptionType.Enabled)
            {
                LblTimeoffType.Text = exceptionType.Name;

                if (!timeoffRequest.Status.Equals((int)Constants.TimeoffStatus.Accepted))
                {
                    // Check if the time off type is allowed in
                    // the employee's rule.
                    var employeeTimeOffType = EmployeeTimeOffTypeRepository.FindByEmployeeAndTimeoffId(timeoffRequest.EnteredForId, timeoffRequest.TimeoffTypeId);
                    if (employeeTimeOffType != null && employeeTimeOffType.IsAllowed != 1)
                    {
                        LblTimeoffType.Text = exceptionType.Name + NotAssignedText;
                    }
                }

            }
            else
            {
                LblTimeoffType.Text = exceptionType.Name + DisabledText;
                LblTimeoffType.CssClass = "DisabledText";
            }
        }

        private bool IsEnabledEmployee(string employeeId)
        {
            Employee employee = EmployeeRepository.FindById(employeeId);
            return employee.Enabled;
        }
        #endregion
    }
}
