/*
 * Builds an employee details report as an on-screen grid and as a CSV download, both from the same
 * data. Page_Load checks access and prepares FilterPanel1. On first load, Page_Load and the
 * panel's Generate event fetch the selected users and call DisplayReport. DisplayReport fetches
 * rows through GetReportData and binds them to dgReport, whose ItemDataBound handler formats each
 * row and records whether the disabled legend is needed. The CSV path rebuilds the same nine
 * columns into a DataTable and saves it as a file. The selected users, display names and legend
 * flag live in fields that are reset on every request.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Belveren.WTO.Globalization;
using Belveren.WTO.Util;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Belveren.Platform.Util;
using Belveren.WTO.UI.UserControls;
using Belveren.WTO.DataImport;
using Belveren.WTO.DataExport;
using System.Data.SqlClient;
using Belveren.Helper.WTODataGenerator;

namespace Belveren.WTO.UI
{
    /// <summary>
    /// Page class that also implements IAuthenticate, so Page_Load calls Authenticate before it
    /// renders anything.
    /// </summary>
    public class EmployeeDetailsReport : BasePage,IAuthenticate
    {
        protected Label LblNoData;
        protected Label LblReportHeader;
        protected Label LblReportDate;
        protected Label lblReportDateValue;
        protected Label LblSelectedGroupSets;
        protected DataGrid dgReport;
        protected Panel Panel1;
        protected Label LblEmpDetailsHeader;
        protected Label LblSelectedGroupSetsValue;
        protected HtmlGenericControl spnNoGroupAccess;
        protected HtmlGenericControl spnGroupAccess;
        protected Belveren.Platform.Web.Controls.RiButton BtnNoGroupCSV;
        protected Belveren.Platform.Web.Controls.RiButton BtnNoGroupPrint;
        protected Label lblNoGroup;
        protected HtmlGenericControl spnTopCap;
        protected HtmlGenericControl spnBottomCap;
        protected MessageArea MsgError;
        protected TopCap TopCap1;
        protected FilterPanel FilterPanel1;
        protected Literal LtPageTitle;
        protected Label LblDisabledDisplay;

        /// <summary>
        /// Both access branches show the report on first load. They differ in which CSV and print
        /// buttons are used: the filter panel's own buttons when the user may see all or
        /// direct-reporting employees, and the BtnNoGroup pair otherwise. Either pair starts
        /// disabled, and DisplayReport enables it only after data has been bound.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            Authenticate();
            AddHTMLHeaders();
            // The identifier passed here is the same report identifier that BtnSettings_Click puts
            // in the ReportSettings query string.
            FilterPanel1.InitializeUserControl(MsgError, "6ABECE65-B069-42d8-A3CA-559EA40FF07B");

            hasAllEmployees = FilterPanel1.HasAllEmployeesPermission;
            hasDirectReportingEmployees = FilterPanel1.HasDirectReportingEmployee;

            FilterPanel1.DisplayLoginStatus = true;
            FilterPanel1.DisplayApply = false;
            FilterPanel1.DisplayReportButtons = true;

            if (!IsPostBack)
            {
                SetTextInPage();
                BtnNoGroupPrint.Attributes.Add("onClick", "return OpenPrintWindow()");
                if (hasAllEmployees || hasDirectReportingEmployees)
                {
                    spnGroupAccess.Visible = true;
                    spnTopCap.Visible = false;
                    spnBottomCap.Visible = false;
                    spnNoGroupAccess.Visible = false;
                    FilterPanel1.CSVEnabled = false;
                    FilterPanel1.PrintEnabled = false;
                    // selectedUsers must be filled before DisplayReport runs, because
                    // GetReportData reads and trims it.
                    selectedUsers = FilterPanel1.GetSelectedUsersForReports();
                    DisplayReport();
                }
                else
                {
                    spnNoGroupAccess.Visible = true;
                    spnTopCap.Visible = false;
                    spnBottomCap.Visible = false;
                    spnGroupAccess.Visible = false;
                    BtnNoGroupCSV.Enabled = false;
                    BtnNoGroupPrint.Enabled = false;
                    selectedUsers = FilterPanel1.GetSelectedUsersForReports();
                    DisplayReport();
                }
            }
        }
        public override Belveren.WTO.UI.Help.HelpContext.Id HelpContext()
        {
            return Belveren.WTO.UI.Help.HelpContext.Id.EmployeeDetailsReport;
        }
        /// <summary>
        /// The Generate and CSV events are wired on every request, including postbacks, so the
        /// panel's button clicks reach this page.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            FilterPanel1.GenerateClickEvent += new GenerateClickDelegate(FilterPanel1_GenerateClickEvent);
            FilterPanel1.CSVClickEvent += new CSVClickDelegate(FilterPanel1_CSVClickEvent);             
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            BtnNoGroupCSV.Click += new System.Web.UI.ImageClickEventHandler(BtnNoGroupCSV_Click);
            this.dgReport.ItemDataBound += new DataGridItemEventHandler(dgReport_ItemDataBound);
            this.Error += new System.EventHandler(EmployeeDetailsReport_Error);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        /// <summary>
        /// Page-level error handler: it stores the exception in Session under
        /// FatalError.LAST_ERROR_KEY for the error page and logs it. It then sends a script
        /// redirect to FatalError.URL() and ends the response.
        /// </summary>
        void EmployeeDetailsReport_Error(object sender, EventArgs e)
        {
            Exception ex = Server.GetLastError();
            Session[FatalError.LAST_ERROR_KEY] = ex;
            BelverenLogger.Error(sender, ex.Message, ex);
            Response.Write("<script language='javascript'>window.location='" + FatalError.URL() + "' </script>");
            Response.End();
        }
        void FilterPanel1_GenerateClickEvent()
        {
            selectedUsers = FilterPanel1.GetSelectedUsersForReports();
            DisplayReport();
        }
        /// <summary>
        /// Builds the CSV export. The nine column captions come from localized strings. Each row is
        /// a list of ReportDisplayItems, and every item pairs one of those same captions with its
        /// value, so the captions in SetColumnNames and in the rows must match. After all rows, it
        /// adds an extra legend row if any employee type or group is disabled. Finally it writes
        /// the table through PrintReportCSV and saves the file under the name EmployeeReport.
        /// </summary>
        void FilterPanel1_CSVClickEvent()
        {            
            selectedUsers = FilterPanel1.GetSelectedUsersForReports();
            // Display names are keyed by user name; each employeeDetail.UserName below is expected
            // to be a key in this list.
            allDisplayName = GetEmployeeDisplayNames(FilterPanel1.GetSelectedUsers());
            Model.EmployeeDetails[] employeeDetails = GetReportData();
            GlobalizationHelper gh = GetGlobalizationHelper();
            DataTable reportTable = new DataTable();
            ArrayList list = new ArrayList();
            list.Add(gh.GetUIString("LblERUser"));
            list.Add(gh.GetUIString("LblEREmpId"));
            list.Add(gh.GetUIString("LblERLoginName"));
            list.Add(gh.GetUIString("LblEmail"));
            list.Add(gh.GetUIString("LblERReportingTo"));
            list.Add(gh.GetUIString("LblERLoginEnabled"));
            list.Add(gh.GetUIString("LblEmployeeType"));
            list.Add(gh.GetUIString("LblERJoinDate"));
            list.Add(gh.GetUIString("LblGroupSetGroup"));            
            Belveren.WTO.Util.DTOToDataTableConverter converter = new Belveren.WTO.Util.DTOToDataTableConverter();         
            reportTable = converter.SetColumnNames(reportTable, list);
            if (employeeDetails != null && employeeDetails.Length > 0)
            {
                foreach (Belveren.WTO.Model.EmployeeDetails employeeDetail in employeeDetails)
                {
                    ArrayList itemList = new ArrayList();
                    #region fill array
                    itemList.Add(new Belveren.WTO.Util.ReportDisplayItems
                        (gh.GetUIString("LblERUser"), ReturnCSVFormatedString(allDisplayName[employeeDetail.UserName].ToString())));
                    itemList.Add(new Belveren.WTO.Util.ReportDisplayItems
                        (gh.GetUIString("LblEREmpId"), ReturnCSVFormatedString(employeeDetail.EmployeeId)));
                    itemList.Add(new Belveren.WTO.Util.ReportDisplayItems
                        (gh.GetUIString("LblERLoginName"), ReturnCSVFormatedString(employeeDetail.LoginName)));
                    itemList.Add(new Belveren.WTO.Util.ReportDisplayItems
                        (gh.GetUIString("LblEmail"), employeeDetail.EmailID));
                    itemList.Add(new Belveren.WTO.Util.ReportDisplayItems
                        (gh.GetUIString("LblERReportingTo"), ReturnCSVFormatedString(GetDisplayName(employeeDetail.ReportingToUserName))));                   
                    itemList.Add(new Belveren.WTO.Util.ReportDisplayItems
                        (gh.GetUIString("LblERLoginEnabled"), employeeDetail.UserLoginEnabled));
                    
                    // A disabled employee type is marked with a trailing " *", for example
                    // "Contractor *", and the flag is set so that the legend row is added.
                    StringBuilder employeeType = new StringBuilder();
                    employeeType.Append(employeeDetail.EmployeeType);
                    if (!employeeDetail.EmployeeTypeEnabled) 
                    {
                        showDisabledLegend = true;
                        employeeType.Append(" ");
                        employeeType.Append("*");
                    }                                      
                    itemList.Add(new Belveren.WTO.Util.ReportDisplayItems
                        (gh.GetUIString("LblEmployeeType"), ReturnCSVFormatedString(employeeType.ToString())));                    
                    // Dates use the user's date format with invariant culture, so month and day
                    // names do not depend on the server culture.
                    string tempDate = employeeDetail.JoiningDate.ToString(UserDateFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo);
                    itemList.Add(new Belveren.WTO.Util.ReportDisplayItems
                        (gh.GetUIString("LblERJoinDate"),tempDate));
                    // UserGroups carries the DisabledText font markup for the grid. Removing the
                    // opening and closing tags leaves plain text for the CSV.
                    StringBuilder userGroupsBuilder = new StringBuilder(employeeDetail.UserGroups);
                    userGroupsBuilder.Replace("<font class='DisabledText'>", "");
                    userGroupsBuilder.Replace("</font>", "");
                    itemList.Add(new Belveren.WTO.Util.ReportDisplayItems
                        (gh.GetUIString("LblGroupSetGroup"), ReturnCSVFormatedString(userGroupsBuilder.ToString())));

                    #endregion
                    reportTable=converter.SourceToTargetMap(reportTable, itemList);

                    if (employeeDetail.IsAnyGroupSetGroupDisabled) 
                    {
                        showDisabledLegend = true;
                    }
                }//end of for
                // Legend row: the disabled-display caption goes in the first column and every
                // other column is empty, so the explanation of "*" appears after the data.
                if (showDisabledLegend) 
                {
                    ArrayList blank = new ArrayList();
                    blank.Add(new Belveren.WTO.Util.ReportDisplayItems(gh.GetUIString("LblERUser"), gh.GetUIString("LblDisabledDisplay")));
                    blank.Add(new Belveren.WTO.Util.ReportDisplayItems(gh.GetUIString("LblEREmpId"), ""));
                    blank.Add(new Belveren.WTO.Util.ReportDisplayItems(gh.GetUIString("LblERLoginName"), ""));
                    blank.Add(new Belveren.WTO.Util.ReportDisplayItems(gh.GetUIString("LblEmail"), ""));
                    blank.Add(new Belveren.WTO.Util.ReportDisplayItems(gh.GetUIString("LblERReportingTo"), ""));
                    blank.Add(new Belveren.WTO.Util.ReportDisplayItems(gh.GetUIString("LblERLoginEnabled"), ""));
                    blank.Add(new Belveren.WTO.Util.ReportDisplayItems(gh.GetUIString("LblEmployeeType"), ""));
                    blank.Add(new Belveren.WTO.Util.ReportDisplayItems(gh.GetUIString("LblERJoinDate"), ""));
                    blank.Add(new Belveren.WTO.Util.ReportDisplayItems(gh.GetUIString("LblGroupSetGroup"), ""));
                    reportTable = converter.SourceToTargetMap(reportTable, blank);
                }
            }//end of if
            Belveren.WTO.Util.PrintReportCSV printReportCSV = new Belveren.WTO.Util.PrintReportCSV();
            printReportCSV.PrintReport(reportTable, "EmployeeReport");
            SaveCSVFile(printReportCSV.FileName, "EmployeeReport");
        }
        public static new string URL()
        {
            return "EmployeeDetailsReport.aspx";
        }
        private void BtnSubmit_Click(object sender, ImageClickEventArgs e)
        {
        }

        #region Private Methods

        /// <summary>
        /// Turns the selectedUsers builder into the user argument for ReportRepository. It drops
        /// the builder's last two characters and prepends a single quote; an empty selection
        /// becomes two single quotes (''). The trim changes the shared field itself, so callers
        /// refill selectedUsers from FilterPanel1 before each call, as both callers do. It also
        /// sets isDataAvailable when at least one row comes back.
        /// </summary>
        private Belveren.WTO.Model.EmployeeDetails[] GetReportData()
        {
            string selectedUser = "";
            string loginStatus = "";
            Belveren.WTO.Model.EmployeeDetails[] employeeDetails = null;
            if (selectedUsers.Length > 0) 
            {
                selectedUsers.Remove(selectedUsers.Length - 2, 2);
                selectedUser = "'" + selectedUsers.ToString();
            }
            else 
            {
                selectedUser = "''";
            }
            
            loginStatus = FilterPanel1.LoginStatus;
            employeeDetails = PopulateList(selectedUser,loginStatus);
            if (employeeDetails != null && employeeDetails.Length > 0) 
            {
                isDataAvailable = true;
            }
            return employeeDetails;
        }

        /// <summary>
        /// Shows a progress bar while it loads. It then fetches the data and toggles the no-data
        /// label. If the repository returns null, it hides the bar and stops there, so the buttons
        /// stay disabled. Otherwise it binds the grid, fills the report date and the selected group
        /// sets, shows Panel1, and enables whichever button pair Page_Load chose.
        /// </summary>
        private void DisplayReport()
        {
            GlobalizationHelper gh = GetGlobalizationHelper();
            Belveren.Web.UI.WebControls.ProgressBar p = new Belveren.Web.UI.WebControls.ProgressBar();
            p.Title = gh.GetUIString("TitleProductName");
            p.Text = gh.GetUIString("EmployeeDetailsGenerateData");
            p.SrcImage = "images/loading.gif";
            p.ShowProgressBar(this);
            Belveren.WTO.Model.EmployeeDetails[] employeeDetails = GetReportData();
            if (isDataAvailable) 
            {
                LblNoData.Visible = false;
            }
            else
            {
                LblNoData.Visible = true;
            }
            if (employeeDetails == null) 
            {               
                p.HideProgressBar(this);
                return;
            }
          
            // allDisplayName must be set before DataBind, because dgReport_ItemDataBound reads it
            // for every row.
            allDisplayName = GetEmployeeDisplayNames(FilterPanel1.GetSelectedUsers());
            dgReport.DataSource = employeeDetails;
            dgReport.DataBind();
            StringBuilder sbselectedGroupSets = new StringBuilder();
            lblReportDateValue.Text = DateTime.Today.ToString(UserDateFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo);
            sbselectedGroupSets =  FilterPanel1.GetSelectedGroupSets;
            if (sbselectedGroupSets != null && sbselectedGroupSets.Length > 0)
            {
                // Drops a trailing ", " separator; for example, "Sales, East, " becomes "Sales,
                // East".
                if (sbselectedGroupSets.ToString().EndsWith(", "))
                {
                    sbselectedGroupSets.Remove((sbselectedGroupSets.Length - 2), 2);
                }
                LblSelectedGroupSetsValue.Text = sbselectedGroupSets.ToString();
                LblSelectedGroupSetsValue.Visible = true;
                LblSelectedGroupSets.Visible = true;
            }
            else
            {
                LblSelectedGroupSetsValue.Visible = false;
                LblSelectedGroupSets.Visible = false;
            }
            Panel1.Visible = true;
            if (hasAllEmployees || hasDirectReportingEmployees)
            {
               FilterPanel1.CSVEnabled = true;
               FilterPanel1.PrintEnabled = true;
            }
            else
            {
                BtnNoGroupCSV.Enabled = true;
                BtnNoGroupPrint.Enabled = true;
            }
            p.HideProgressBar(this);
            // This check comes after DataBind on purpose: showDisabledLegend is set by
            // dgReport_ItemDataBound while rows are bound.
            if (showDisabledLegend) 
            {
                LblDisabledDisplay.Visible = true;
            }
            else 
            {
                LblDisabledDisplay.Visible = false;
            }          
        }
        private Belveren.WTO.Model.EmployeeDetails[] PopulateList(string selectedUsers, string loginEnabled)
        {            
            Belveren.WTO.Model.EmployeeDetails[] employeeDetails = null;           
            employeeDetails = ReportRepository.GetEmployeeDetails(selectedUsers, loginEnabled);            
            return employeeDetails;
        }
        #endregion
        
        #region IAuthenticate Members
        /// <summary>
        /// Redirects to the Forbidden page when the forbidden actions for MANAGE_USERS_AND_GROUP
        /// include NONE.
        /// </summary>
        public void Authenticate()
        {
            ArrayList permission = GetForbiddenActions(Constants.ActionId.MANAGE_USERS_AND_GROUP);
            if (permission.Contains(Constants.ActionItemId.NONE))
            {
                Response.Redirect(Forbidden.URL());
            }
        }
        #endregion      

        private void SetTextInPage()
        {
            GlobalizationHelper gh = GetGlobalizationHelper();
            LblNoData.Text=gh.GetUIString("ReportNoData");            
            // "&nbsp;" keeps a space between the caption and the value label that follows it.
            LblReportDate.Text = gh.GetUIString("LabelReportDate") + "&nbsp;";
            LblSelectedGroupSets.Text = gh.GetUIString("LblSelectedGroupSets") + "&nbsp;";            
            LblEmpDetailsHeader.Text = gh.GetUIString("LblEmpDetailsHeader");
            LblReportHeader.Text = ReturnReportTitles(gh.GetUIString("LblEmpDetailsHeader"));
            BtnNoGroupCSV.ToolTip = gh.GetUIString("CSVMessage");
            BtnNoGroupPrint.ToolTip = gh.GetUIString("PrintMessage");
            TopCap1.Title = gh.GetUIString("TitleSelectionCriteria");
            // The leading "<br>" puts the legend on its own line below the grid.
            LblDisabledDisplay.Text="<br>" + gh.GetUIString("LblDisabledDisplay");
        }
        private void dgReport_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            
            // Header cells 0 to 8 are given the same nine captions, in the same order, as the CSV
            // columns. In the employee ID caption, spaces become "<br>" so the header wraps.
            if (e.Item.ItemType == ListItemType.Header)
            {
                GlobalizationHelper gh = GetGlobalizationHelper();
                e.Item.Cells[0].Text = gh.GetUIString("LblERUser");
                e.Item.Cells[1].Text = gh.GetUIString("LblEREmpId").Replace(" ", "<br>");
                e.Item.Cells[2].Text = gh.GetUIString("LblERLoginName");
                e.Item.Cells[3].Text = gh.GetUIString("LblEmail");
                e.Item.Cells[4].Text = gh.GetUIString("LblERReportingTo");
                e.Item.Cells[5].Text = gh.GetUIString("LblERLoginEnabled");
                e.Item.Cells[6].Text = gh.GetUIString("LblEmployeeType");
                e.Item.Cells[7].Text = gh.GetUIString("LblERJoinDate");
                e.Item.Cells[8].Text = gh.GetUIString("LblGroupSetGroup");

            }
            // Data rows: names, login, email and reporting-to are HTML-encoded. Cell 8 is written
            // as it is because it holds the DisabledText markup. Cells 1 and 5 keep the values the
            // grid bound. The employee type is shown through the LblEmployeeType label in the row
            // template; when that type is disabled, the label gets the DisabledText style and "*"
            // with no space.
            if (IsRowAnItem(e))
            {
                Belveren.WTO.Model.EmployeeDetails employeeDetail = (Belveren.WTO.Model.EmployeeDetails)e.Item.DataItem;
                e.Item.Cells[0].Text = Server.HtmlEncode(allDisplayName[employeeDetail.UserName].ToString());
                e.Item.Cells[2].Text = Server.HtmlEncode(employeeDetail.LoginName);
                e.Item.Cells[3].Text = Server.HtmlEncode(employeeDetail.EmailID);
                e.Item.Cells[4].Text = Server.HtmlEncode(GetDisplayName(employeeDetail.ReportingToUserName));
                e.Item.Cells[7].Text = employeeDetail.JoiningDate.ToString(UserDateFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo);
                e.Item.Cells[8].Text = employeeDetail.UserGroups;
                Label lbl = (Label)e.Item.FindControl("LblEmployeeType");
                if (lbl != null) 
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(employeeDetail.EmployeeType);
                    if (!employeeDetail.EmployeeTypeEnabled) {
                        lbl.CssClass = "DisabledText";
                        showDisabledLegend = true;
                        sb.Append("*");
                    }
                    lbl.Text = sb.ToString(); 
                }
                if (employeeDetail.IsAnyGroupSetGroupDisabled)
                {
                    showDisabledLegend = true;
                }
            }
        }

        /// <summary>
        /// Sends the user to ReportSettings for this report, carrying the spid query value along
        /// when the current request has one.
        /// </summary>
        private void BtnSettings_Click(object sender, ImageClickEventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("ReportSettings.aspx?ReportId=");
            sb.Append("6ABECE65-B069-42d8-A3CA-559EA40FF07B");
            if (Request.QueryString["spid"] != null)
            {
                sb.Append("&spid=");
                sb.Append(Request.QueryString["spid"]);
            }
            Response.Redirect(sb.ToString());
        }

        /// <summary>
        /// Lets the no-group CSV button produce the same export as the filter panel's CSV button.
        /// </summary>
        private void BtnNoGroupCSV_Click(object sender, ImageClickEventArgs e)
        {
            FilterPanel1_CSVClickEvent();
        }
        #region private variables  
        /// <summary>
        /// Filled from FilterPanel1 before each report fetch; GetReportData trims it in place.
        /// </summary>
        private StringBuilder selectedUsers = new StringBuilder();
        private bool hasAllEmployees = false;
        private bool hasDirectReportingEmployees = false;
        /// <summary>
        /// Maps user names to display names for the grid and CSV rows; set before either one is
        /// built.
        /// </summary>
        private SortedList allDisplayName = null;
        private bool isDataAvailable = false;

        /// <summary>
        /// Set while grid rows are bound or CSV rows are built when any employee type or group is
        /// disabled; it controls the legend label and the legend row.
        /// </summary>
        private bool showDisabledLegend = false;
        #endregion

    }
}
