/*
 * Lists historical time-off requests matching the filter panel and lets the user submit, reopen,
 * approve, reject or delete the checked rows after a confirmation step. Page_Load applies the
 * permission flags from Authenticate. On first load it fills the listing through
 * GetTimeoffSearchResult, and BindListingTable sorts and pages the results. Each bulk button
 * records its keyword in timeoffStatusSelected and passes a target status to ProcessTimeOff, which
 * keeps only eligible checked rows, stores the action in ViewState and swaps PnlMain for
 * PnlConfirmation. RiBtnYes_Click rebuilds the selection from the RptTimeoff checkboxes, applies
 * the change or deletion, and redirects back to a fresh page.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Belveren.WTO.Util;
using Belveren.WTO.Model;
using Belveren.Platform.Util;
using Belveren.Platform.Util.Comparers;
using Belveren.Platform.Web.Controls;
using Belveren.WTO.Globalization;
using Belveren.WTO.UI.Helper;
using Belveren.WTO.UI.Help;
using Belveren.WTO.UI.UserControls;
using Belveren.WTO.Persistence;
using ActionId = Belveren.WTO.Util.Constants.ActionId;
using ActionItemId = Belveren.WTO.Util.Constants.ActionItemId;

namespace Belveren.WTO.UI
{
    /// <summary>
    /// Summary description for HistoricalTimeOffs.
    /// </summary>
    public class HistoricalTimeOffs : BasePage, IAuthenticate
    {
        #region variables - protected

        protected System.Web.UI.WebControls.Label LblPageTitle;
        protected System.Web.UI.WebControls.Label LblMenu;

        #endregion

        #region variables - protected

        protected System.Web.UI.WebControls.Repeater rptDepartmentList;
        protected System.Web.UI.WebControls.TextBox txtFirstName;
        protected System.Web.UI.WebControls.TextBox txtLastName;
        protected System.Web.UI.WebControls.TextBox txtUserName;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.Label Label6;
        protected System.Web.UI.WebControls.Label Label7;
        protected System.Web.UI.WebControls.Label Label8;
        protected System.Web.UI.WebControls.Label LblPageHeading;
        protected System.Web.UI.WebControls.Label lblNoGroup;
        #endregion

        #region controls

        protected Belveren.WTO.UI.UserControls.ListPageIndex listIndex;
        protected Belveren.WTO.UI.UserControls.TopCap TopCap1;
        protected Belveren.WTO.UI.UserControls.SortableColumnHeader EmployeeSort;
        protected Belveren.WTO.UI.UserControls.SortableColumnHeader StatusSort;
        protected System.Web.UI.WebControls.Label LblNoData;

        protected Belveren.Platform.Web.Controls.RiButton RiBtnSubmit;
        protected Belveren.Platform.Web.Controls.RiButton RiBtnReopen;
        protected Belveren.Platform.Web.Controls.RiButton RiBtnApprove;
        protected Belveren.Platform.Web.Controls.RiButton RiBtnReject;
        protected Belveren.Platform.Web.Controls.RiButton RiBtnDelete;

        protected System.Web.UI.WebControls.Panel PnlMain;

        protected System.Web.UI.WebControls.Panel PnlConfirmation;
        protected System.Web.UI.WebControls.Label LblConfirmationTitle;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.Repeater RptTimeoff;
        protected System.Web.UI.WebControls.Label Label41;
        protected System.Web.UI.WebControls.Label Label81;

        protected System.Web.UI.WebControls.Repeater RptTimeoffConfirmation;
        protected System.Web.UI.WebControls.Label LblConfirmMsg;
        protected Belveren.Platform.Web.Controls.RiButton RiBtnYes;
        protected Belveren.Platform.Web.Controls.RiButton RiBtnNo;

        protected Belveren.WTO.UI.UserControls.MessageArea msgError;
        protected System.Web.UI.WebControls.Panel PnlSupervisoryPanel;
        protected Belveren.WTO.UI.UserControls.SortableColumnHeader StartDateSort;

        protected Belveren.WTO.UI.UserControls.FilterPanel filterPanel1;
        protected Belveren.WTO.UI.UserControls.SelectAllControl SelectAll;
        protected System.Web.UI.WebControls.Literal LtPageTitle;
        #endregion

        protected System.Web.UI.HtmlControls.HtmlInputHidden HdnRefresh;
        /// <summary>
        /// Keyword of the action in progress, one of the timeoffStatus entries. It is a plain
        /// field, so it is only set during a request in which a button or row command assigns it.
        /// ProcessTimeOff and DisplayConfirmation read it later in that same request.
        /// </summary>
        private string timeoffStatusSelected;

        /// <summary>
        /// Permission flags, cleared by Authenticate when the matching action item is forbidden.
        /// SetButtonVisibility and RptTimeoff_ItemDataBound combine them with the data state, so a
        /// forbidden action stays disabled even when rows exist.
        /// </summary>
        private bool deleteButtonStatus = true;
        private bool submitButtonStatus = true;
        private bool approveButtonStatus = true;
        private bool rejectButtonStatus = true;
        private bool reopenButtonStatus = true;
        /// <summary>
        /// Set by CollectSelectedTimeOffs when a Submit selection includes a disabled time-off
        /// type. ProcessTimeOff then stops before the confirmation, leaving the warning in
        /// msgError.
        /// </summary>
        private bool isInvalidSelection = false;

        /// <summary>
        /// Action keywords, indexed 0 to 4 as submit, withdraw, approve, reject and delete. Index 1
        /// belongs to the Reopen button. The strings are DisplayConfirmation's lookup keys.
        /// "delete" also serves as the ViewState marker that RiBtnYes_Click tests for.
        /// </summary>
        private string[] timeoffStatus = { "submit", "withdraw", "approve", "reject", "delete" };


        /// <summary>
        /// Relative address of this page. Every Yes, No and error path redirects here, which
        /// reloads the page without its earlier ViewState.
        /// </summary>
        public static string URL()
        {
            return "HistoricalTimeOffs.aspx";
        }        

        /// <summary>
        /// The filter panel is initialised on every request, before anything reads its dates, type
        /// or status, with the same identifier SetTextInPage stores as CallingPageId. Authenticate
        /// must run before BindListingTable and before any click handler, because both read the
        /// permission flags it sets.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            filterPanel1.InitializeUserControl(msgError,"DBDD286E-6735-41e9-B8C4-0665832D6381");
            filterPanel1.DisplayTimeOffPanel = true;
            filterPanel1.DisplayLoginStatus = true;
            filterPanel1.DisplayApply = true;
            Authenticate();
            AddHTMLHeaders();
            if (!IsPostBack)
            {
                InitPage();
                PnlSupervisoryPanel.Visible = true;
                BindListingTable();
                // The script disables the Yes button so it cannot be clicked twice. Because a
                // disabled input is not posted with the form, the script names RiBtnYes in
                // __EVENTTARGET and submits the form itself, so the server still knows which
                // button caused the postback.
                RiBtnYes.Attributes.Add("onclick", "this.disabled = true;forms[0].__EVENTTARGET.value = \"RiBtnYes\";forms[0].submit();");
                DispalyError();
                ShowRecordNotFoundMessage("EntityTimeOffRequest", msgError, true);
            }
            else
            {
                // On a postback the repeater items come back from ViewState without rebinding.
                // When the last bound page had no rows, the action buttons are disabled again for
                // this request.
                if (RptTimeoff.Items.Count == 0)
                    SetButtonVisibility(false);
            }
        }

        /// <summary>
        /// Runs only on first load. It shows the HistoricalRecordNotExist message when the URL
        /// carries the error query value that ProcessTimeOff adds after a failed selection lookup.
        /// The message is formatted with timeoffStatusSelected.
        /// </summary>
        private void DispalyError()
        {
            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
            if (Request.QueryString["error"] != null)
                msgError.Text = string.Format(globalizationHelper.GetValidationString("HistoricalRecordNotExist"), timeoffStatusSelected);
        }
        

        public override HelpContext.Id HelpContext()
        {
            return Belveren.WTO.UI.Help.HelpContext.Id.HistoricalTimeOffs;
        }

        #region Initializing Page

        private void InitPage()
        {
            SetTextInPage();
        }

        #region Web Form Designer generated code
        /// <summary>
        /// The filter, pager and sort-header events are wired here, before base.OnInit. The
        /// handlers are therefore attached before the controls raise events on the postback.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //

            filterPanel1.ApplyClickEvent+=new ApplyClickDelegate(filterPanel1_ApplyClickEvent);
            this.listIndex.Click +=new ListPageIndex.ClickEventHandler(listIndex_Click);
            this.EmployeeSort.Click += new SortableColumnHeader.ClickEventHandler(this.EmployeeSort_Click);
            this.StatusSort.Click += new SortableColumnHeader.ClickEventHandler(this.StatusSort_Click);
            this.StartDateSort.Click +=new SortableColumnHeader.ClickEventHandler(StartDateSort_Click);

            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.RptTimeoff.ItemDataBound += new RepeaterItemEventHandler(this.RptTimeoff_ItemDataBound);
            this.RptTimeoff.ItemCommand += new RepeaterCommandEventHandler(this.RptTimeoff_ItemCommand);
            this.RiBtnSubmit.Click += new ImageClickEventHandler(this.RiBtnSubmit_Click);
            this.RiBtnReopen.Click += new ImageClickEventHandler(this.RiBtnReopen_Click);
            this.RiBtnApprove.Click += new ImageClickEventHandler(this.RiBtnApprove_Click);
            this.RiBtnReject.Click += new ImageClickEventHandler(this.RiBtnReject_Click);
            this.RiBtnDelete.Click += new ImageClickEventHandler(this.RiBtnDelete_Click);
            this.RptTimeoffConfirmation.ItemDataBound += new RepeaterItemEventHandler(this.RptTimeoffConfirmation_ItemDataBound);
            this.RiBtnYes.Click += new ImageClickEventHandler(this.RiBtnYes_Click);
            this.RiBtnNo.Click += new ImageClickEventHandler(this.RiBtnNo_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            
        }

        #endregion

        #region User Control Events

        /// <summary>
        /// A new filter can return fewer rows than before. Resetting to page 1, both in ViewState
        /// and on the pager, avoids asking for a page that no longer exists. Clearing select-all
        /// drops any checks made against the old results.
        /// </summary>
        private void filterPanel1_ApplyClickEvent()
        {
            SelectAll.DeSelectCheckBox();
            CurrentPage = 1;
            listIndex.ActivePage = 1;
            BindListingTable();
        }

        #endregion

        #endregion

        #region Security related


        /// <summary>
        /// To authenticate whether or not the current user has permission to see the page
        /// If permitted, modify control properties based on who is trying to access
        /// If not permitted, display error messages without displaying any controls
        /// </summary>
        public void Authenticate()
        {

            // The forbidden items for this action are checked one by one. Each match clears one
            // button flag. A forbidden window item redirects to the Forbidden page, and
            // Response.Redirect(string) ends the response, so nothing after it runs. The flags are
            // then copied to the five buttons' Enabled state.
            ArrayList forbiddenActionItems = GetForbiddenActions(ActionId.Team_ExceptionsAndTimeOffs);

            if (forbiddenActionItems.Contains(ActionItemId.Team_ExceptionsAndTimeOffs_HistoricalTimeOff_DeleteTimeOffRequestsRecords))
            {
                deleteButtonStatus = false;
            }
            if (forbiddenActionItems.Contains(ActionItemId.Team_ExceptionsAndTimeOffs_HistoricalTimeOff_SubmitTimeOffRequestsRecords))
            {
                submitButtonStatus = false;
            }
            if (forbiddenActionItems.Contains(ActionItemId.Team_ExceptionsAndTimeOffs_HistoricalTimeOff_ApprovedTimeOffRequestsRecords))
            {
                approveButtonStatus = false;
            }
            if (forbiddenActionItems.Contains(ActionItemId.Team_ExceptionsAndTimeOffs_HistoricalTimeOff_RejectTimeOffRequestsRecords))
            {
                rejectButtonStatus = false;
            }
            if (forbiddenActionItems.Contains(ActionItemId.Team_ExceptionsAndTimeOffs_HistoricalTimeOff_ReopenTimeOffRequestsRecords))
            {
                reopenButtonStatus = false;
            }
            if (forbiddenActionItems.Contains(ActionItemId.Team_ExceptionsAndTimeOffs_HistoricalTimeOff_window))
            {
                Response.Redirect(Forbidden.URL());
            }
            RiBtnApprove.Enabled = approveButtonStatus;
            RiBtnReject.Enabled = rejectButtonStatus;
            RiBtnSubmit.Enabled = submitButtonStatus;
            RiBtnReopen.Enabled = reopenButtonStatus;
            RiBtnDelete.Enabled = deleteButtonStatus;
        }
        #endregion      
      

        /// <summary>
        /// Fills the static labels on every call. The default sort column, calling page id and the
        /// list of sortable header ids are set only on the first load. The three ids match the
        /// SortableColumnHeader controls wired in OnInit.
        /// </summary>
        private void SetTextInPage()
        {
            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
            LblNoData.Text = "<br>" + globalizationHelper.GetUIString("LabelNoData") + "<br><br>";
            TopCap1.Title =globalizationHelper.GetUIString("TitleHistoricalTimeOff");
            LblPageHeading.Text =globalizationHelper.GetUIString("TitleHistoricalTimeOff");
            LblMenu.Text =globalizationHelper.GetUIString("SubTitleMenu");
            if (!IsPostBack)
            {
                DefaultSortColumn = "EmployeeNameFormatted";
                DefaultSortColumnId = "EmployeeSort";
                CallingPageId = "DBDD286E-6735-41e9-B8C4-0665832D6381";               

                ArrayList sortColList = new ArrayList();
                sortColList.Add("EmployeeSort");
                sortColList.Add("StatusSort");
                sortColList.Add("StartDateSort");
                SortColumnList = sortColList;
            }
        }
        

        #region event handlers

        private void BtnSearch_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
        }

        #endregion



        #region Helper Functions

       

        /// <summary>
        /// Turns the filter panel's login-status value into a LoginEnabled case and keeps the ids
        /// of users that match it. All keeps every user, Enabled keeps enabled users only, and
        /// Disabled keeps disabled users only. Any other value adds nobody, and no selected users
        /// gives an empty list.
        /// </summary>
        private ArrayList GetSelectedEmployees()
        {
            ArrayList employeesInSelectedRange = new ArrayList();
            Constants.LoginEnabled loginEnabled = (Constants.LoginEnabled)Convert.ToInt32(filterPanel1.LoginStatus);

            Employee[] users = filterPanel1 .GetSelectedUsers();
            if (users.Length > 0)
            {
                foreach (Employee user in users)
                {
                    switch(loginEnabled)
                    {
                        case Constants.LoginEnabled.All_TIME_OFFS:
                            employeesInSelectedRange.Add(user.Identity.ToString());
                            break;
                        case Constants.LoginEnabled.Enabled_TIME_OFFS:
                            if (user.Enabled)
                                employeesInSelectedRange.Add(user.Identity.ToString());
                            break;
                        case Constants.LoginEnabled.Disabled_TIME_OFFS:
                            if (!user.Enabled)
                                employeesInSelectedRange.Add(user.Identity.ToString());
                            break;
                    }
                }
            }
            return employeesInSelectedRange;
        }

        /// <summary>
        /// Queries the repository with the filter panel's date range, type, approval status and the
        /// user ids from GetSelectedEmployees. It returns null, after setting the date error
        /// message, when the range is inverted. BindListingTable then leaves the listing unchanged.
        /// </summary>
        private TimeoffRequest[] GetTimeoffSearchResult()
        {
            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();

            // The end date is moved to the last second of its day, so requests on that day are
            // included. An end date of day D at 00:00:00 becomes D + 1 day − 1 second, which is D
            // at 23:59:59.
            DateTime[] dateRange = {filterPanel1.TimeOffStartDate, filterPanel1.TimeOffEndDate.AddDays(1).AddSeconds(-1)};

            if (dateRange[0] > dateRange[1])
            {
                msgError.Text = globalizationHelper.GetValidationString("DateErrorMessage");
                return null;
            }
           

            string timeoffType = filterPanel1.TimeOffType;
            string approvalStatus = filterPanel1.TimeOffApproval;

            ArrayList employeesInSelectedRange = GetSelectedEmployees();
            TimeoffRequest[] timeoffsFilteredFromDb = TimeoffRequestRepository.FindByDateEmployeeStatus(dateRange, userId, timeoffType, approvalStatus, employeesInSelectedRange,true);

            return timeoffsFilteredFromDb;
        }

        #endregion


        /// <summary>
        /// Fills one listing row and wires its checkbox, edit link and delete button to the
        /// request's id. The checkbox's value attribute holds the id, and GetSelecedTimeOffs reads
        /// it back on postback. A disabled employee gets DisabledText and a gray name.
        /// </summary>
        private void RptTimeoff_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (IsRowAnItem(e))
            {
                CheckBox CbxSelect = (CheckBox)e.Item.FindControl("CbxSelect");
                HyperLink NameHyperlink = (HyperLink)e.Item.FindControl("NameHyperlink");
                Label LblTimeoffType = (Label)e.Item.FindControl("LblTimeoffType");
                Label LblStartDate = (Label)e.Item.FindControl("LblStartDate");
                Label LblEndDate = (Label)e.Item.FindControl("LblEndDate");
                Label LblStatus = (Label)e.Item.FindControl("LblStatus");
               
                Label LblReportingTo = (Label)e.Item.FindControl("LblReportingTo");
                Label LblSavedDate = (Label)e.Item.FindControl("LblSavedDate");

                RiButton btnEdit = (RiButton)e.Item.FindControl("BtnEdit");
                RiButton btnDelete = (RiButton)e.Item.FindControl("BtnDelete");

                TimeoffRequest timeoff = (TimeoffRequest)e.Item.DataItem;

                CbxSelect.Attributes.Add("value", timeoff.Identity.ToString());
                SelectAll.RepeaterCheckBoxName = CbxSelect.ID;
                SelectAll.RegisterJavaScriptForLinkButtons();
                // The per-row delete button carries the request id only when deletion is
                // permitted. RptTimeoff_ItemCommand reads that id back from DataItem. Without the
                // permission the button is disabled instead.
                if (deleteButtonStatus)
                    btnDelete.DataItem = timeoff.Identity.ToString();
                else
                    btnDelete.Enabled = false;

                string url = AddTimeOff.URL(timeoff.Identity.ToString());
                url = url + "&requestedFrom=4";
                // The edit button and the name link open the same AddTimeOff URL in a new window.
                // The edit button returns the openWindow result so the click does not post back,
                // while the link uses a javascript href.
                btnEdit.Attributes.Add("onclick", "return openWindow('" + url + "',800,525,'yes','yes')");
                NameHyperlink.Attributes.Add("href", "javascript:openWindowForTORS('" + url + "',800,525,'yes','yes')");
              

                if (IsEnabledEmployee(timeoff.EnteredForId))
                {
                    NameHyperlink.Text = Server.HtmlEncode(GetDisplayName(timeoff.User.UserName));
                }
                else
                {
                    NameHyperlink.Text = Server.HtmlEncode(GetDisplayName(timeoff.User.UserName)) + DisabledText; ;
                    NameHyperlink.Style["color"] = "gray";
                }
                SetTimeOffTypeText(LblTimeoffType, timeoff);
                LblStartDate.Text = timeoff.StartDate.ToString(UserDateFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo);
                LblEndDate.Text = timeoff.EndDate.ToString(UserDateFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo);
                LblStatus.Text = WTOUtility.GetTORStatusForDisplay((Constants.TimeoffStatus)timeoff.Status);
               
                LblReportingTo.Text = Server.HtmlEncode(GetReportingUserName(timeoff.EnteredForId));
                LblSavedDate.Text = timeoff.LastActionDate.ToString(UserDateFormat + " hh:mm:ss tt", System.Globalization.DateTimeFormatInfo.InvariantInfo);
            }
        }

        /// <summary>
        /// Builds the type label from the request's exception type. A disabled type gets the
        /// DisabledText suffix and CSS class. An enabled type on a request that is not approved is
        /// checked against the employee's type assignment. NotAssignedText is appended only when an
        /// assignment record exists with IsAllowed other than 1, so a missing record shows the
        /// plain name.
        /// </summary>
        private void SetTimeOffTypeText(Label LblTimeoffType, TimeoffRequest timeoffRequest)
        { 
            ExceptionType timeoffType=ExceptionTypeRepository.FindById(timeoffRequest.TimeoffTypeId);

            if (timeoffType.Enabled)
            {
                LblTimeoffType.Text = timeoffType.Name;
                if (!timeoffRequest.Status.Equals((int)Constants.TimeoffStatus.APPROVED))
                {
                    EmployeeTimeOffType employeeTimeOffType = EmployeeTimeOffTypeRepository.FindByEmployeeAndTimeoffId(timeoffRequest.EnteredForId, timeoffRequest.TimeoffTypeId);

                    if (employeeTimeOffType != null && employeeTimeOffType.IsAllowed != 1)
                        LblTimeoffType.Text = timeoffType.Name + NotAssignedText;
                }
            }
            else
            {
                LblTimeoffType.Text = timeoffType.Name + DisabledText; 
                LblTimeoffType.CssClass = "DisabledText";
            }
        }

        private bool IsEnabledEmployee(string employeeId)
        {
            Employee employee = EmployeeRepository.FindById(employeeId);
            return employee.Enabled;
        }

        /// <summary>
        /// Only BtnDelete is handled. It stores the row's id in ViewState["idToDelete"] and clears
        /// ToTimeoffStatus, so RiBtnYes_Click takes the single-id delete branch. The request is
        /// reloaded and checked before it is shown in the confirmation. The listing is rebound
        /// after any command.
        /// </summary>
        private void RptTimeoff_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            Control ctl = (Control)e.CommandSource;   
            if (ctl.ID.Equals("BtnDelete"))
            {
                RiButton btn = (RiButton)e.CommandSource;
                string id = btn.DataItem;
                ViewState["idToDelete"] = id;
                ViewState["ToTimeoffStatus"] = null;
                
                ArrayList processingTimeoff = new ArrayList();
                TimeoffRequest timeOff = TimeoffRequestRepository.FindById(id);
                ValidateTimeOffRequest(timeOff);
                processingTimeoff.Add(timeOff);
                timeoffStatusSelected = timeoffStatus[4];
                DisplayConfirmation(processingTimeoff);
            }
            BindListingTable();
        }

        /// <summary>
        /// A request that no longer exists sends the user back to this page with Session["IsError"]
        /// set. Response.Redirect(string) ends the response, so callers never go on with a null
        /// request.
        /// </summary>
        private void ValidateTimeOffRequest(TimeoffRequest timeOff)
        {
            if (timeOff == null)
            {
                Session["IsError"] = true;
                Response.Redirect(URL());
            }
        }

        /// <summary>
        /// Bulk deletion converts the list to an array and then deletes each request by id. Each
        /// request is therefore fetched again from the repository right before DeleteTimeoffRequest
        /// is called.
        /// </summary>
        private void DeleteTimeOff(ArrayList timeoffsToBeProcessed)
        {
            TimeoffRequest[] timeoffsToDelete = (TimeoffRequest[])timeoffsToBeProcessed.ToArray(typeof(TimeoffRequest));
            DeleteTimeOff(timeoffsToDelete);
        }

        private void DeleteTimeOff(TimeoffRequest[] timeoffsToBeProcessed)
        {
            foreach (TimeoffRequest timeoff in timeoffsToBeProcessed)
            {
                DeleteTimeOff(timeoff.Identity.ToString());
            }
        }

        private void DeleteTimeOff(string id)
        {
            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();

            TimeoffRequest timeoffBeingUploaded = TimeoffRequestRepository.FindById(id);
            TimeoffRequestRepository.DeleteTimeoffRequest(timeoffBeingUploaded);
        }

        /// <summary>
        /// Looks up the row's employee, then the employee named in its ReportingTo field, and
        /// returns that person's display name. When the manager lookup finds no one, it returns an
        /// empty string.
        /// </summary>
        private string GetReportingUserName(string userId)
        {
            User user;
            Employee employee;
            employee = EmployeeRepository.FindById(userId);
            string reportingTo = employee.ReportingTo;
            employee = EmployeeRepository.FindById(reportingTo);
            if (employee == null)
                return string.Empty;
            user = UserRepository.FindById(employee.SecurityUserId);
            return GetDisplayName(user.UserName);
        }

        #region SortableColumnHeading Clicked

        /// <summary>
        /// Each header toggles its own sort column and rebinds. The string given is the column that
        /// BindListingTable passes to ReflectingPropertyComparer.
        /// </summary>
        public void EmployeeSort_Click(object sender, System.EventArgs e)
        {
            ToggleSortOrder(EmployeeSort, "EmployeeNameFormatted");
            BindListingTable();
        }

        public void StatusSort_Click(object sender, System.EventArgs e)
        {
            ToggleSortOrder(StatusSort, "Status");
            BindListingTable();
        }

        public void StartDateSort_Click(object sender, System.EventArgs e)
        {
            ToggleSortOrder(StartDateSort, "StartDate");
            BindListingTable();
        }

        private bool IsSortOrderExistsAndAscending(string sortOrder)
        {
            return (sortOrder == null || sortOrder.Equals("DESC") ? true : false);
        }

        #endregion

        #region Pagination
        
        /// <summary>
        /// Page number kept in ViewState so it survives postbacks. It is 1 when nothing has been
        /// stored yet.
        /// </summary>
        private int CurrentPage
        {
            get
            {
                if (ViewState["currentPage"] == null)
                    return 1;
                else
                    return (int)ViewState["currentPage"];
            }
            set
            {
                ViewState["currentPage"] = value;
            }
        }

        /// <summary>
        /// Moving to another page clears select-all, because the checked rows belong to the page
        /// being left.
        /// </summary>
        private void listIndex_Click(object sender, ListPageIndex.ListPageIndexEventArgs e)
        {
            CurrentPage = e.Page;
            SelectAll.DeSelectCheckBox();
            BindListingTable();
        }
        
        #endregion

        #region Listing Table

        /// <summary>
        /// Fetches, sorts and pages the filtered requests, then binds the repeater, pager and sort
        /// headers. A null result, meaning an inverted date range, returns before any binding. An
        /// empty result disables the action buttons and shows LblNoData. The employees of the
        /// current page are gathered once each and passed to GetEmployeeDisplayNames before the
        /// repeater binds.
        /// </summary>
        private void BindListingTable()
        {
            TimeoffRequest[] timeoffsFilteredFromDb = GetTimeoffSearchResult();

            if (timeoffsFilteredFromDb == null)
                return;

            if (timeoffsFilteredFromDb.Length == 0)
                SetButtonVisibility(false);
            else
                SetButtonVisibility(true);

            PagingArrayList filteredTimeoffList = new PagingArrayList(timeoffsFilteredFromDb);
            filteredTimeoffList.PageSize = Convert.ToInt32(RecordsPerPage);
            SortPreferences sortPrefs = CurrentSortPreferences;

            // Any sort direction other than exactly "ASC" sorts descending.
            PropertyComparerDirection comparerDirection = sortPrefs.SortDirection.Equals("ASC")
                ? PropertyComparerDirection.Ascending : PropertyComparerDirection.Descending;

            filteredTimeoffList.Sort(new ReflectingPropertyComparer(sortPrefs.SortColumn, comparerDirection));

            // The pager is hidden only when the whole result is smaller than one page. With 20
            // records per page, 15 rows hide it, while exactly 20 rows show it even though there
            // is a single page.
            if (filteredTimeoffList.Count < RecordsPerPage)
                listIndex.Visible = false;
            else
                listIndex.Visible = true;

            NavigationBarHelper.PopulateNavigationData(filteredTimeoffList);

            ArrayList pagedTimeoffs = new ArrayList(filteredTimeoffList.GetPage(CurrentPage));

            //find employees for paged timeoffs
            Hashtable senderEmployees = new Hashtable();
            // The Hashtable keeps one Employee per id, so requests from the same employee trigger
            // only one FindById call. Requests whose employee is not found are skipped.
            foreach (TimeoffRequest timeoff in pagedTimeoffs)
            {
                if (!senderEmployees.ContainsKey(timeoff.EnteredForId))
                {
                    Employee senderEmployee = EmployeeRepository.FindById(timeoff.EnteredForId);
                    if (senderEmployee != null)
                        senderEmployees.Add(senderEmployee.Identity.ToString(), senderEmployee);
                }
            }
            ArrayList senderEmployeesList = new ArrayList(senderEmployees.Values);
            GetEmployeeDisplayNames(senderEmployeesList);
            
            this.RptTimeoff.DataSource = filteredTimeoffList.GetPage(CurrentPage);
            listIndex.DataSource = filteredTimeoffList;
            if (timeoffsFilteredFromDb.Length == 0)
                this.LblNoData.Visible = true;
            else
                this.LblNoData.Visible = false;
            RptTimeoff.DataBind();
            listIndex.DataBind();
            EmployeeSort.DataBind();
            StatusSort.DataBind();
            StartDateSort.DataBind();
        }

        /// <summary>
        /// A button is enabled only when both its permission flag and the argument are true. A
        /// forbidden action stays disabled even when rows exist, and every button is disabled when
        /// there are none.
        /// </summary>
        private void SetButtonVisibility(bool visibility)
        {
            RiBtnApprove.Enabled = approveButtonStatus ? visibility : false;
            RiBtnReject.Enabled = rejectButtonStatus ? visibility : false;
            RiBtnDelete.Enabled = deleteButtonStatus ? visibility : false;
            RiBtnReopen.Enabled = reopenButtonStatus ? visibility : false;
            RiBtnSubmit.Enabled = submitButtonStatus ? visibility : false;
        }

        #endregion
        
        #region Buttons - Submit, Approve, Reject, Reopen and Delete

        /// <summary>
        /// Stores the action for the Yes postback in ViewState: the "delete" keyword for deletion,
        /// otherwise the target status. It then collects the eligible checked rows. A failed
        /// collection redirects with the error flag, an invalid selection stops with its warning,
        /// and no eligible rows shows the selection message while keeping the current page.
        /// Otherwise the confirmation is shown.
        /// </summary>
        private void ProcessTimeOff(object toTimeoffStatus)
        {
            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();

            if (timeoffStatusSelected.Equals("delete") || toTimeoffStatus.Equals(null))
                ViewState["ToTimeoffStatus"] = timeoffStatus[4];
            else
                ViewState["ToTimeoffStatus"] = toTimeoffStatus;

            ArrayList processTimeoffList = null;
            try
            {
                processTimeoffList=GetSelecedTimeOffs(toTimeoffStatus);
            }
            catch 
            {
                Response.Redirect(URL()+"?error=true");
                return;
            }
            
            if(isInvalidSelection)
                return;
            if (processTimeoffList.Count == 0)
            {
                msgError.Text = globalizationHelper.GetValidationString("HistoricalTimeoffSelection");
                CurrentPage = listIndex.ActivePage;
                return;
            }
            DisplayConfirmation(processTimeoffList);
        }

        /// <summary>
        /// Swaps the main panel for the confirmation panel and lists the given requests. The title
        /// word comes from the keyword table, for example "approve" gives "Approve time off
        /// request(s)". Delete uses its own message. Other actions format TimeOffProcess with the
        /// keyword.
        /// </summary>
        private void DisplayConfirmation(ArrayList timeoffs)
        {
            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
            Hashtable actionDisplayText = new Hashtable();
            actionDisplayText.Add(timeoffStatus[0], "Submit");
            actionDisplayText.Add(timeoffStatus[1], "Withdraw");
            actionDisplayText.Add (timeoffStatus[2], "Approve");
            actionDisplayText.Add(timeoffStatus[3], "Reject");
            actionDisplayText.Add(timeoffStatus[4],"Delete");
            
            PnlConfirmation.Visible = true;
            PnlMain.Visible = false;

            LblConfirmationTitle.Text = actionDisplayText[timeoffStatusSelected].ToString()+" time off request(s)";

            
            if(timeoffStatusSelected.Equals("delete"))
                LblConfirmMsg.Text = globalizationHelper.GetValidationString("TimeOffDelete");
            else
                LblConfirmMsg.Text = string.Format(globalizationHelper.GetValidationString("TimeOffProcess"), timeoffStatusSelected);
           
            RptTimeoffConfirmation.DataSource = (TimeoffRequest[])timeoffs.ToArray(typeof(TimeoffRequest));
            RptTimeoffConfirmation.DataBind();
        }

        /// <summary>
        /// Only withdrawn, approved, rejected and new-request targets reach the repository. Any
        /// other status returns without a change or message. A failed validation shows only the
        /// first message and sends no mail. Success sends one notification per request, processed
        /// under the current user's employee id.
        /// </summary>
        private void SetTimeOffStatus(ArrayList timeoffs,Constants.TimeoffStatus toTimeoffStatus)
        { 
            TimeoffRequest[] timeoffsAsArray = (TimeoffRequest[])timeoffs.ToArray(typeof(TimeoffRequest));
            string processedByEmployeeId = GetEmployeeIdFromUserName();
            ValidationResult validationResult = null;

            switch (toTimeoffStatus)
            {
                case Constants.TimeoffStatus.WITHDRAWN:
                case Constants.TimeoffStatus.APPROVED:
                case Constants.TimeoffStatus.REJECTED:
                case Constants.TimeoffStatus.NEW_REQUEST:
                    validationResult = TimeoffRequestRepository.ProcessTimeOff(
                        timeoffsAsArray,
                        toTimeoffStatus,
                        processedByEmployeeId, true);
                    break;
                default:
                    return;

            }
            if(validationResult.IsNotValid)
            {
                msgError.Text=validationResult.Messages[0];
            }
            else
            {
                SendNotificationMail(timeoffsAsArray, toTimeoffStatus);
            }           
        }
        

        /// <summary>
        /// Walks the rows currently in RptTimeoff, not the whole result set, and takes the request
        /// id from each checked box. Each request is reloaded and validated, then filtered by
        /// CollectSelectedTimeOffs against the target status.
        /// </summary>
        private ArrayList GetSelecedTimeOffs(object toTimeoffStatus)
        {
            ArrayList processingTimeoff = new ArrayList();
            foreach (RepeaterItem item in RptTimeoff.Items)
            {
                CheckBox selectedCheckBox = (CheckBox)item.FindControl("CbxSelect");
                if (selectedCheckBox.Checked)
                {
                    string timeoffid = selectedCheckBox.Attributes["value"].ToString();
                    TimeoffRequest timeOff = TimeoffRequestRepository.FindById(timeoffid);
                    ValidateTimeOffRequest(timeOff);
                    CollectSelectedTimeOffs(processingTimeoff, timeOff, toTimeoffStatus);
                }
            }
            return processingTimeoff;
        }

        /// <summary>
        /// Decides whether a request may move to the target status. Ineligible rows are skipped
        /// without a message. A null target, used for deletion, accepts any row. Submit accepts
        /// withdrawn, saved or cancelled rows of an enabled type. Approve accepts new, submitted,
        /// rejected, withdrawn, saved or cancelled rows. Reject accepts new, submitted or approved
        /// rows. Reopen accepts approved, rejected, new or submitted rows.
        /// </summary>
        private void CollectSelectedTimeOffs(ArrayList collectedTimeoffs, TimeoffRequest timeoff, object toTimeoffStatus)
        {
            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();

            if (toTimeoffStatus == null)
            {
                collectedTimeoffs.Add(timeoff);
                return;
            }

            switch ((Constants.TimeoffStatus)toTimeoffStatus)
            {
                case Constants.TimeoffStatus.NEW_REQUEST:
                    if (timeoff.Status != (int)Constants.TimeoffStatus.WITHDRAWN && timeoff.Status != (int)Constants.TimeoffStatus.SAVED && timeoff.Status != (int)Constants.TimeoffStatus.CANCELLED)
                        break;
                    ExceptionType exceptionType = ExceptionTypeRepository.FindById(timeoff.TimeoffTypeId);
                    if (exceptionType.Enabled)
                        collectedTimeoffs.Add(timeoff);
                    else
                    {
                        // A disabled type does not just skip the row: it marks the whole selection
                        // invalid. If several rows have disabled types, msgError shows the name of
                        // the last one found.
                        isInvalidSelection = true;
                        msgError.Text = string.Format(globalizationHelper.GetValidationString("DisabledWarningTimeOffType"), exceptionType.Name);
                    }
                    break;
                case Constants.TimeoffStatus.APPROVED:
                    if (timeoff.Status != (int)Constants.TimeoffStatus.NEW_REQUEST && timeoff.Status != (int)Constants.TimeoffStatus.SUBMITTED && timeoff.Status != (int)Constants.TimeoffStatus.REJECTED && timeoff.Status != (int)Constants.TimeoffStatus.WITHDRAWN && timeoff.Status != (int)Constants.TimeoffStatus.SAVED && timeoff.Status != (int)Constants.TimeoffStatus.CANCELLED)
                        break;
                    collectedTimeoffs.Add(timeoff);
                    break;
                case Constants.TimeoffStatus.REJECTED:
                    if (timeoff.Status != (int)Constants.TimeoffStatus.NEW_REQUEST && timeoff.Status != (int)Constants.TimeoffStatus.SUBMITTED && timeoff.Status != (int)Constants.TimeoffStatus.APPROVED)
                        break;
                    collectedTimeoffs.Add(timeoff);
                    break;
                case Constants.TimeoffStatus.WITHDRAWN:
                    if (timeoff.Status != (int)Constants.TimeoffStatus.APPROVED && timeoff.Status != (int)Constants.TimeoffStatus.REJECTED && timeoff.Status != (int)Constants.TimeoffStatus.NEW_REQUEST && timeoff.Status != (int)Constants.TimeoffStatus.SUBMITTED)
                        break;
                    collectedTimeoffs.Add(timeoff);
                    break;
                default:
                    break;
            }            
        }

        /// <summary>
        /// Submit moves eligible rows to NEW_REQUEST, which CollectSelectedTimeOffs accepts only
        /// from withdrawn, saved or cancelled rows.
        /// </summary>
        private void RiBtnSubmit_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            timeoffStatusSelected = timeoffStatus[0];
            ProcessTimeOff(Constants.TimeoffStatus.NEW_REQUEST);
        }

        /// <summary>
        /// Reopen uses the "withdraw" keyword and the WITHDRAWN target status.
        /// </summary>
        private void RiBtnReopen_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            timeoffStatusSelected = timeoffStatus[1];
            ProcessTimeOff(Constants.TimeoffStatus.WITHDRAWN);
        }

        private void RiBtnApprove_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            timeoffStatusSelected = timeoffStatus[2];
            ProcessTimeOff(Constants.TimeoffStatus.APPROVED);
           
        }

        private void RiBtnReject_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            timeoffStatusSelected = timeoffStatus[3];
            ProcessTimeOff(Constants.TimeoffStatus.REJECTED);
            
        }

        /// <summary>
        /// Delete passes a null target, so every checked row is collected and ProcessTimeOff stores
        /// the "delete" marker.
        /// </summary>
        private void RiBtnDelete_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            timeoffStatusSelected = timeoffStatus[4];
            ProcessTimeOff(null);
        }

        /// <summary>
        /// Maps the target status to a notification type for each request. A status outside the
        /// four cases keeps the APPROVE default. Each request gets its own helper and its own
        /// lookup of the acting employee's id.
        /// </summary>
        private void SendNotificationMail(TimeoffRequest[] timeoffs, Constants.TimeoffStatus timeoffStatus)
        {
            Constants.NotificationType action;
            foreach (TimeoffRequest timeoff in timeoffs)
            {
                action = Constants.NotificationType.APPROVE;

                switch (timeoffStatus)
                {
                    case Constants.TimeoffStatus.NEW_REQUEST:
                        action = Constants.NotificationType.SUBMIT;
                        break;
                    case Constants.TimeoffStatus.WITHDRAWN:
                        action = Constants.NotificationType.WITHDRAW;
                        break;
                    case Constants.TimeoffStatus.APPROVED:
                        action = Constants.NotificationType.APPROVE;
                        break;
                    case Constants.TimeoffStatus.REJECTED:
                        action = Constants.NotificationType.REJECT;
                        break;
                }

                TimeOffEmailNotificationHelper helper = new TimeOffEmailNotificationHelper(action, timeoff, GetEmployeeIdFromUserName());
                helper.SendNotificationMail();
            }
        }
        #endregion

        #region Button Confirmation - Yes & No

        /// <summary>
        /// Fills a confirmation row the same way the listing row is filled, but with labels only.
        /// Disabled employees get DisabledText and a CSS class instead of a gray style.
        /// </summary>
        private void RptTimeoffConfirmation_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (IsRowAnItem(e))
            {
                Label LblEmployeeName = (Label)e.Item.FindControl("LblEmployeeName");
                Label LblTimeOffType = (Label)e.Item.FindControl("LblTimeOffType");
                Label LblStartDate = (Label)e.Item.FindControl("LblStartDate");
                Label LblEndDate = (Label)e.Item.FindControl("LblEndDate");
                Label LblStatus = (Label)e.Item.FindControl("LblStatus");
                Label LblSavedDate = (Label)e.Item.FindControl("LblSavedDate");


                TimeoffRequest timeoff = (TimeoffRequest)e.Item.DataItem;
                if (IsEnabledEmployee(timeoff.EnteredForId))
                {
                    LblEmployeeName.Text = Server.HtmlEncode(GetDisplayName(timeoff.User.UserName));
                }
                else
                {
                    LblEmployeeName.Text = Server.HtmlEncode(GetDisplayName(timeoff.User.UserName)) + DisabledText;
                    LblEmployeeName.CssClass = "DisabledText";
                }
                SetTimeOffTypeText(LblTimeOffType, timeoff);
                LblStartDate.Text = timeoff.StartDate.ToString(UserDateFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo);
                LblEndDate.Text = timeoff.EndDate.ToString(UserDateFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo);
                LblStatus.Text = WTOUtility.GetTORStatusForDisplay((Constants.TimeoffStatus)timeoff.Status);
                
                LblSavedDate.Text = timeoff.LastActionDate.ToString(UserDateFormat + " hh:mm:ss tt", System.Globalization.DateTimeFormatInfo.InvariantInfo);

            }
        }

        /// <summary>
        /// Takes one of two paths. A stored idToDelete means a single-row delete: that request
        /// alone is fetched and deleted, and the id is cleared. Otherwise the stored action is
        /// read. A status enum converts to its name, for example "APPROVED", which never matches
        /// "delete", so it is converted back to its numeric status. The checked rows still held in
        /// RptTimeoff are collected again and either deleted or moved to that status. Both paths
        /// finish by redirecting to a fresh page.
        /// </summary>
        private void RiBtnYes_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            ArrayList timeoffsToBeProcessed = new ArrayList();
            if (ViewState["idToDelete"] != null)
            {
                string id = ViewState["idToDelete"].ToString().Trim();
                timeoffsToBeProcessed.Add(TimeoffRequestRepository.FindById(id));
                ViewState["idToDelete"] = null;
                TimeoffRequestRepository.DeleteTimeoffRequest(timeoffsToBeProcessed);
            }
            else
            {
                object toTimeoffStatus=null;
                
                string timeoffbeingProcessed=Convert.ToString(ViewState["ToTimeoffStatus"]);
                bool isDelete=false;
                if (!timeoffbeingProcessed.ToLower().Equals(timeoffStatus[4].ToLower()))
                {
                   toTimeoffStatus = (Constants.TimeoffStatus)Convert.ToInt32(ViewState["ToTimeoffStatus"]);
                }
                else
                {
                    isDelete = true;
                }

                timeoffsToBeProcessed = GetSelecedTimeOffs(toTimeoffStatus);
              
                if (isDelete)
                    DeleteTimeOff(timeoffsToBeProcessed);
                else
                    SetTimeOffStatus(timeoffsToBeProcessed, (Constants.TimeoffStatus)toTimeoffStatus);
            }
            Response.Redirect(URL());
        }

        /// <summary>
        /// Cancelling discards the pending action by reloading the page, which also restores the
        /// main panel.
        /// </summary>
        private void RiBtnNo_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            Response.Redirect(URL());
        }

        #endregion
    }
}
