/*
 * Builds a time-off balance report for the employees chosen in a filter panel. For each employee
 * it produces one row per time-off type, showing initial balance, change at reset, accrued, taken
 * and remaining amounts. It also shows a money liability when the user is allowed to see it, a
 * per-employee total when two or more types produced rows, and a grand liability total across
 * employees. ReturnTimeOffBalance fills a per-employee DataTable and ReturnTotalDataGrid sums it;
 * this shared computation feeds two outputs, a nested pair of repeaters bound in DisplayReport and
 * a flat CSV export built in FilterPanel1_CSVClickEvent. GetReportData must run before either,
 * because ReturnTimeOffBalance filters the DataTable it stores in a field. Flags and totals such
 * as showDisabledLegend, isDataAvailable and totalLiability are accumulated while rows are
 * computed and read afterwards within the same request.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Belveren.WTO.Util;
using Belveren.WTO.Globalization;
using Belveren.Helper.WTODataGenerator;
using Belveren.Web.UI.WebControls;
using Belveren.WTO.UI.UserControls;
namespace Belveren.WTO.UI
{
	/// <summary>
	/// Report page; the IAuthenticate contract is met by Authenticate, which Page_Load calls before
	/// doing any other work.
	/// </summary>
	public class TimeOffBalanceReport : Belveren.WTO.UI.BasePage,IAuthenticate
	{
        protected System.Web.UI.WebControls.Label lblNoGroup;
        protected System.Web.UI.HtmlControls.HtmlGenericControl spnTopCap;
        protected System.Web.UI.HtmlControls.HtmlGenericControl spnGroupAccess;
        protected System.Web.UI.WebControls.Label LblNoData;
        protected System.Web.UI.WebControls.Label LblReportHeader;
        protected System.Web.UI.WebControls.DataGrid dgReport;
        protected System.Web.UI.WebControls.Panel Panel1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl spnNoGroupAccess;
        protected System.Web.UI.HtmlControls.HtmlGenericControl spnBottomCap;
        protected System.Web.UI.WebControls.Label LblTimeOffStatusHeader;
        protected Belveren.WTO.UI.UserControls.MessageArea MsgError;
        protected Belveren.WTO.UI.UserControls.FilterPanel FilterPanel1;
        protected System.Web.UI.WebControls.Label LblReportDate;
        protected System.Web.UI.WebControls.Label lblReportDateValue;
        protected System.Web.UI.WebControls.Label LblDateRange;
        protected System.Web.UI.WebControls.Label LblDateRangeValue;
        protected System.Web.UI.WebControls.Repeater RptReport;
        protected System.Web.UI.WebControls.Label LblEmployee;
        protected System.Web.UI.WebControls.Label LblTimeOffTypeHeader;
        protected System.Web.UI.WebControls.Label LblInitialBalanceDisp;
        protected System.Web.UI.WebControls.Label LblResetLostDisp;
        protected System.Web.UI.WebControls.Label LblResetGainedDisp;
        protected System.Web.UI.WebControls.Label LblAccruedDaysDisp;
        protected System.Web.UI.WebControls.Label LblDaysTakenDisp;
        protected System.Web.UI.WebControls.Label LblDaysRemainingDisp;
        protected System.Web.UI.WebControls.Label LblInitialBalance;
        protected System.Web.UI.WebControls.Label LblResetLost;
        protected System.Web.UI.WebControls.Label LblResetGained;
        protected System.Web.UI.WebControls.Label LblAccruedDays;
        protected System.Web.UI.WebControls.Label LblDaysTaken;
        protected System.Web.UI.WebControls.Label LblDaysRemaining;
        protected System.Web.UI.WebControls.Label LblDisabledDisplay;        

        /// <summary>
        /// Employees chosen in the filter panel. It is set on first load, in the Generate handler
        /// and in the CSV handler, and DisplayReport binds the outer repeater to it. On any other
        /// postback it stays null, because each request gets a new page instance.
        /// </summary>
        Belveren.WTO.Model.Employee[] selectedUsers;
        /// <summary>
        /// Raw time-off data returned by GetReportData for all selected users. ReturnTimeOffBalance
        /// filters it per employee and per type. The Unload handler disposes it.
        /// </summary>
        System.Data.DataTable timeOffDetails;

        /// <summary>
        /// Set to true by ReturnTimeOffBalance when a row belongs to a disabled employee or a
        /// disabled time-off type. It decides whether the legend label shows and whether the CSV
        /// gets a legend row.
        /// </summary>
        bool showDisabledLegend = false;
        /// <summary>
        /// Display names keyed by user name; both outputs index it with employee.User.UserName. It
        /// must therefore be filled before the repeater binds or the CSV rows are built.
        /// </summary>
        System.Collections.SortedList allDisplayName = null;
        /// <summary>
        /// Becomes true once ReturnTimeOffBalance produces at least one row. DisplayReport uses it
        /// to choose between the no-data label and the grand total.
        /// </summary>
        bool isDataAvailable = false;
        /// <summary>
        /// Starts true. Authenticate clears it when the ViewLiability action is forbidden. It then
        /// hides the liability header cell, the per-row and per-employee liability cells, the CSV
        /// liability column and the grand total.
        /// </summary>
        bool isLiabilityVisible = true;

        //Grand Total
        double totalLiability = 0;
        /// <summary>
        /// Stays false until AddGrandTotalforLiability adds at least one numeric per-employee
        /// liability. While false, the grand total shows "--" instead of a misleading 0.
        /// </summary>
        bool displaytotalLiability = false;
        protected System.Web.UI.WebControls.Literal LtPageTitle;
        protected System.Web.UI.WebControls.Label LblTimeOffTypeValue;
        protected System.Web.UI.WebControls.Label LblApprovalStatusValue;
        protected System.Web.UI.WebControls.Label LblTimeOffTypeText;
        protected System.Web.UI.WebControls.Label LblChangeAtReset;
        protected System.Web.UI.WebControls.Label LblLiability;
        protected System.Web.UI.HtmlControls.HtmlTableCell LiabilityHeader;
        protected Label LblGrandTotal;
        protected Label LblGrandTotalValue;
        protected System.Web.UI.HtmlControls.HtmlGenericControl DivGrandTotal;

        /// <summary>
        /// Subscribes the page to the filter panel's Generate and CSV button events. It runs from
        /// the Init event, so the handlers exist before postback events are raised later in the
        /// life cycle.
        /// </summary>
        private void TimeOffBalanceReport_Init(object sender, System.EventArgs e)
        {
            this.FilterPanel1.GenerateClickEvent += new GenerateClickDelegate(this.FilterPanel1_GenerateClickEvent);
            this.FilterPanel1.CSVClickEvent += new CSVClickDelegate(this.FilterPanel1_CSVClickEvent);
        }

        /// <summary>
        /// Runs on every request. Authentication comes first so that a forbidden user is redirected
        /// before any report work starts. The filter panel is initialised on every request, but the
        /// report is rendered here only on the first request; on postbacks the button handlers
        /// render it.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            this.Authenticate();
            this.AddHTMLHeaders();
            // Hands the filter panel the message area it writes errors into, together with a fixed
            // identifier string that is passed on unchanged.
            this.FilterPanel1.InitializeUserControl(this.MsgError, "A7A27D52-4AC9-4586-8466-74276D1D0A39");
            // Allows the request to run for up to 3600 seconds (one hour), because the report
            // computes every employee and time-off type pair inside a single request.
            Server.ScriptTimeout = 3600;
            this.FilterPanel1.DisplayTimeOffSummary = true;            
            this.FilterPanel1.DisplayReportButtons = true;
            if (!this.IsPostBack)
            {
                this.SetTextInPage();
                this.spnGroupAccess.Visible = true;
                this.spnTopCap.Visible = false;
                this.spnBottomCap.Visible = false;                
                this.FilterPanel1.CSVEnabled = false;
                this.FilterPanel1.PrintEnabled = false;
                // The initial selection is read here because DisplayReport binds the outer
                // repeater to this field.
                this.selectedUsers = this.FilterPanel1.GetSelectedUsers();
                // An empty message sends DisplayReport down its data path. Unlike Generate, the
                // first render skips the ReportRepository validation.
                this.DisplayReport(string.Empty);
            }            
        }

        /// <summary>
        /// Fetches the raw data for every selected user in one repository call. It takes the filter
        /// panel's selected-user text, drops its last two characters and prepends a single quote.
        /// That string goes to the repository with the chosen summary, the date range and the
        /// TimeOffBalance origin. When nothing is selected the field is left as it was, which is
        /// null on a fresh request.
        /// </summary>
        private void GetReportData()
        {
            string selectedUsersForReport;
            System.Text.StringBuilder selectedUsers = this.FilterPanel1.GetSelectedUsersForReports();
            if( selectedUsers.Length > 0 )
            {
                string selectedTimeOffSummary = this.FilterPanel1.GetSelectedTimeOffSummary;
                // Removes the final two characters of the builder. Remove throws if the builder
                // holds fewer than two characters, and the Length > 0 check alone does not exclude
                // a length of one.
                selectedUsers.Remove(selectedUsers.Length - 2, 2);
                selectedUsersForReport = "'" + selectedUsers.ToString();
                this.timeOffDetails = EmployeeAccrueResetRepository.ReturnEmployeeTimeOffDetails(selectedUsersForReport.ToString(), selectedTimeOffSummary, FilterPanel1.TimeOffSummaryStartDate, FilterPanel1.TimeOffSummaryEndDate,Constants.AccrualRequestedFrom.TimeOffBalance);
            }
        }

        /// <summary>
        /// Returns the Help Context Id to the Base Page for instantiating the HelpProvider class
        /// </summary>
        /// <returns></returns>
        public override Belveren.WTO.UI.Help.HelpContext.Id HelpContext()
        {
            return Belveren.WTO.UI.Help.HelpContext.Id.TimeOffBalanceReport;
        }

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent must run before base.OnInit, because base.OnInit raises the Init
		/// event. Swapping the two calls would leave TimeOffBalanceReport_Init unsubscribed, and
		/// the filter panel buttons would stop working.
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
            this.RptReport.ItemDataBound += new System.Web.UI.WebControls.RepeaterItemEventHandler(this.RptReport_ItemDataBound);
            this.Error += new System.EventHandler(this.TimeOffBalanceReport_Error);
            this.Unload += new System.EventHandler(this.TimeOffBalanceReport_Unload);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.TimeOffBalanceReport_Init);

		}
		#endregion

        /// <summary>
        /// Releases the fetched DataTable at the end of the request. The null check covers requests
        /// where GetReportData never ran or found no selected users.
        /// </summary>
        private void TimeOffBalanceReport_Unload(object sender, System.EventArgs e)
        {
            if( this.timeOffDetails != null )
            {
                this.timeOffDetails.Dispose();
            }
        }

        /// <summary>
        /// Handles the Generate button. It re-reads the selection, validates the user count and
        /// date range against the browser's languages, shows any messages joined by "&lt;br&gt;",
        /// and passes them to DisplayReport, which skips all data work when the text is not empty.
        /// </summary>
        private void FilterPanel1_GenerateClickEvent()
        {
            string errorMessage = string.Empty;
            this.selectedUsers = this.FilterPanel1.GetSelectedUsers();

            Belveren.Platform.Util.ValidationResult success = ReportRepository.ValidateTimeOffSummaryReport(this.selectedUsers.Length,
                                                                                        this.FilterPanel1.TimeOffSummaryStartDate,
                                                                                        this.FilterPanel1.TimeOffSummaryEndDate,
                                                                                        this.Request.UserLanguages);
            // An empty string here means validation passed. DisplayReport and the CSV handler both
            // test for exactly that.
            errorMessage = success.AllMessagesAsString( "<br>" );
            this.MsgError.Text = errorMessage;
            this.DisplayReport( errorMessage );
        }

        /// <summary>
        /// Adjusts a header caption to the summary reporting type chosen in the filter panel.
        /// Convert.ToInt32 throws if that value is not numeric.
        /// </summary>
        private string ReturnFormattedColumnName(string columnName)
        {
            return MyTimeOffStatusRepository.GetColumnNamesAsPerTrackingType(columnName, Convert.ToInt32(this.FilterPanel1.SummaryReportingType));
        }

        /// <summary>
        /// Exports the report as CSV and mirrors the repeater layout as one flat table. Each
        /// employee gets one row per type, then a total row when it has two or more type rows, then
        /// a blank separator row. A grand total row follows when liability is visible and more than
        /// one employee had rows, and a legend row follows when disabled items appeared. If
        /// validation fails, only the message is shown and no file is produced.
        /// </summary>
        private void FilterPanel1_CSVClickEvent()
        {
            string errorMessage = string.Empty;
            this.selectedUsers = this.FilterPanel1.GetSelectedUsers();
            this.allDisplayName = GetEmployeeDisplayNames(this.selectedUsers);

            DataTable timeOffDetailsGrid;
            DataTable totalTimeOffDetailsGrid;
            // Tracks whether the current employee's name has already been written. It is reset to
            // 0 after each employee, so only the first type row of each employee carries the name.
            int count = 0;

            Belveren.Platform.Util.ValidationResult success = ReportRepository.ValidateTimeOffSummaryReport(this.selectedUsers.Length, 
                                                                                        this.FilterPanel1.TimeOffSummaryStartDate, 
                                                                                        this.FilterPanel1.TimeOffSummaryEndDate,
                                                                                        this.Request.UserLanguages);
            errorMessage = success.AllMessagesAsString( "<br>" );
            if (errorMessage.Length == 0)
            {
                GlobalizationHelper globalizationHelperLocal = this.GetGlobalizationHelper();

                DataTable timeOffDetailsTable = new DataTable();
                DTOToDataTableConverter conversion = new DTOToDataTableConverter();

                // Sets the CSV header order. Every ReportDisplayItems added later uses one of
                // these same strings as its key, including the ReturnFormattedColumnName versions,
                // so a change to a caption here must be matched in each row block below.
                System.Collections.ArrayList columnNames = new System.Collections.ArrayList();
                columnNames.Add(globalizationHelperLocal.GetUIString("LblERUser"));
                columnNames.Add(globalizationHelperLocal.GetUIString("LblTimeOffType"));
                columnNames.Add(globalizationHelperLocal.GetUIString("LblInitialBalance"));
                columnNames.Add(globalizationHelperLocal.GetUIString("LblChangeReset"));
                columnNames.Add(this.ReturnFormattedColumnName(globalizationHelperLocal.GetUIString("LblAccruedDays")));
                columnNames.Add(this.ReturnFormattedColumnName(globalizationHelperLocal.GetUIString("LblDaysTaken")));
                columnNames.Add(this.ReturnFormattedColumnName(globalizationHelperLocal.GetUIString("LblDaysRemaining")));

                if (this.isLiabilityVisible)
                {
                    columnNames.Add(globalizationHelperLocal.GetUIString("Liability"));
                }

                timeOffDetailsTable = conversion.SetColumnNames(timeOffDetailsTable, columnNames);
                // Must come before the ReturnTimeOffBalance calls, because they filter the table
                // this call stores.
                this.GetReportData();
                // Counts employees that produced at least one row. The grand total row is written
                // only when the count exceeds 1.
                int reportRowCount = 0;
                if (this.selectedUsers.Length > 0)
                {
                    foreach (Employee employee in this.selectedUsers)
                    {
                        string employeeDisabled = string.Empty;
                        ArrayList valuesForColumns = new ArrayList();
                        // New detail and total tables for each employee keep rows and sums from
                        // carrying over between employees.
                        timeOffDetailsGrid = new DataTable();

                        this.SetColumnsToTable(timeOffDetailsGrid);

                        totalTimeOffDetailsGrid = new DataTable();
                        this.SetColumnsToTotalTable(totalTimeOffDetailsGrid);

                        if (!employee.Enabled)
                        {
                            // Marks the employee as disabled for ReturnTimeOffBalance. Only "Y" is
                            // ever tested, so the empty default here behaves the same as the "N"
                            // used in the repeater path.
                            employeeDisabled = "Y";

                        }

                        // A summary value of "-1" means all types. In that case every entry of
                        // AllTimeOffTypeSummary is computed except the "-1" entry itself;
                        // otherwise only the selected type is computed.
                        if (this.FilterPanel1.TimeOffTypeSummary.Equals("-1"))
                        {
                            ArrayList timeOffTypeValues = this.FilterPanel1.AllTimeOffTypeSummary;
                            foreach (string timeOffTypeValue in timeOffTypeValues)
                            {
                                if (!timeOffTypeValue.Equals("-1"))
                                {
                                    this.ReturnTimeOffBalance((string)employee.Identity, timeOffTypeValue, this.FilterPanel1.TimeOffSummaryStartDate,
                                                                this.FilterPanel1.TimeOffSummaryEndDate,
                                                                timeOffDetailsGrid, employeeDisabled, employee.JoiningDate);
                                }
                            }
                        }
                        else
                        {
                            this.ReturnTimeOffBalance((string)employee.Identity, this.FilterPanel1.TimeOffTypeSummary, this.FilterPanel1.TimeOffSummaryStartDate,
                                                    this.FilterPanel1.TimeOffSummaryEndDate,
                                                    timeOffDetailsGrid, employeeDisabled, employee.JoiningDate);
                        }

                        string userName = string.Empty;
                        if (timeOffDetailsGrid.Rows.Count > 0)
                        {
                            reportRowCount++;
                        }
                        foreach (DataRow timeOffRow in timeOffDetailsGrid.Rows)
                        {
                            if (count == 0)
                            {
                                // Only the first row gets the CSV-escaped display name. A disabled
                                // employee gets " *" appended, which matches the asterisk
                                // explained by the legend row.
                                userName = this.ReturnCSVFormatedString( this.allDisplayName[employee.User.UserName].ToString());
                                if (!employee.Enabled)
                                {
                                    userName += " *";
                                }
                                count++;
                            }
                            else
                            {
                                userName = string.Empty;
                            }
                            valuesForColumns.Add(new ReportDisplayItems(globalizationHelperLocal.GetUIString("LblERUser"), userName));
                            valuesForColumns.Add(new ReportDisplayItems(globalizationHelperLocal.GetUIString("LblTimeOffType"), ReturnCSVFormatedString( timeOffRow["TimeOffType"].ToString())));
                            valuesForColumns.Add(new ReportDisplayItems(globalizationHelperLocal.GetUIString("LblInitialBalance"), timeOffRow["InitialBalance"].ToString()));
                            valuesForColumns.Add(new ReportDisplayItems(globalizationHelperLocal.GetUIString("LblChangeReset"), timeOffRow["ChangeAtReset"].ToString()));
                            valuesForColumns.Add(new ReportDisplayItems(this.ReturnFormattedColumnName(globalizationHelperLocal.GetUIString("LblAccruedDays")), timeOffRow["AccruedDays"].ToString()));
                            valuesForColumns.Add(new ReportDisplayItems(this.ReturnFormattedColumnName(globalizationHelperLocal.GetUIString("LblDaysTaken")), timeOffRow["DaysTaken"].ToString()));
                            valuesForColumns.Add(new ReportDisplayItems(this.ReturnFormattedColumnName(globalizationHelperLocal.GetUIString("LblDaysRemaining")), timeOffRow["DaysRemaining"].ToString()));
                            if (this.isLiabilityVisible)
                            {
                                // The CostPerHour column holds the liability amount computed in
                                // ReturnTimeOffBalance, not the hourly rate. "--" passes through
                                // unformatted.
                                valuesForColumns.Add(new ReportDisplayItems(globalizationHelperLocal.GetUIString("Liability"), ReturnFormattedLiability(timeOffRow["CostPerHour"].ToString())));
                            }
                            timeOffDetailsTable = conversion.SourceToTargetMap(timeOffDetailsTable, valuesForColumns);                            
                        }

                        // Builds this employee's single total row. The CSV path reads only that
                        // totals row; the EmployeeName values written into the detail rows are not
                        // used here.
                        ReturnTotalDataGrid(timeOffDetailsGrid, totalTimeOffDetailsGrid, userName);

                        valuesForColumns.Clear();

                        // ReturnTotalDataGrid always adds exactly one row, so Rows[0] exists. A
                        // "--" total is ignored by the grand total.
                        AddGrandTotalforLiability(totalTimeOffDetailsGrid.Rows[0]["CostPerHourTotal"].ToString());

                        // A total row is written only when there are at least two type rows,
                        // because a single row already equals its own total.
                        if (totalTimeOffDetailsGrid.Rows.Count > 0 && timeOffDetailsGrid.Rows.Count > 1)
                        {
                            valuesForColumns.Add(new ReportDisplayItems(globalizationHelperLocal.GetUIString("LblTimeOffType"), globalizationHelperLocal.GetUIString("LblBalanceTot")));
                            valuesForColumns.Add(new ReportDisplayItems(globalizationHelperLocal.GetUIString("LblInitialBalance"), totalTimeOffDetailsGrid.Rows[0]["InitialBalanceTotal"].ToString()));
                            valuesForColumns.Add(new ReportDisplayItems(globalizationHelperLocal.GetUIString("LblChangeReset"), totalTimeOffDetailsGrid.Rows[0]["ChangeAtResetTotal"].ToString()));
                            valuesForColumns.Add(new ReportDisplayItems(this.ReturnFormattedColumnName(globalizationHelperLocal.GetUIString("LblAccruedDays")), totalTimeOffDetailsGrid.Rows[0]["AccruedDaysTotal"].ToString()));
                            valuesForColumns.Add(new ReportDisplayItems(this.ReturnFormattedColumnName(globalizationHelperLocal.GetUIString("LblDaysTaken")), totalTimeOffDetailsGrid.Rows[0]["DaysTakenTotal"].ToString()));
                            valuesForColumns.Add(new ReportDisplayItems(this.ReturnFormattedColumnName(globalizationHelperLocal.GetUIString("LblDaysRemaining")), totalTimeOffDetailsGrid.Rows[0]["DaysRemainingTotal"].ToString()));
                            if (this.isLiabilityVisible)
                            {
                                valuesForColumns.Add(new ReportDisplayItems(globalizationHelperLocal.GetUIString("Liability"), ReturnFormattedLiability(totalTimeOffDetailsGrid.Rows[0]["CostPerHourTotal"].ToString())));
                            }
                            timeOffDetailsTable = conversion.SourceToTargetMap(timeOffDetailsTable, valuesForColumns);
                        }
                        
                        // A blank separator row is written after every employee, including
                        // employees whose types produced no rows.
                        valuesForColumns.Clear();
                        valuesForColumns.Add(new ReportDisplayItems(globalizationHelperLocal.GetUIString("LblTimeOffType"), ""));
                        valuesForColumns.Add(new ReportDisplayItems(globalizationHelperLocal.GetUIString("LblInitialBalance"), ""));
                        valuesForColumns.Add(new ReportDisplayItems(globalizationHelperLocal.GetUIString("LblChangeReset"), ""));
                        valuesForColumns.Add(new ReportDisplayItems(this.ReturnFormattedColumnName(globalizationHelperLocal.GetUIString("LblAccruedDays")), ""));
                        valuesForColumns.Add(new ReportDisplayItems(this.ReturnFormattedColumnName(globalizationHelperLocal.GetUIString("LblDaysTaken")), ""));
                        valuesForColumns.Add(new ReportDisplayItems(this.ReturnFormattedColumnName(globalizationHelperLocal.GetUIString("LblDaysRemaining")), ""));
                        if (this.isLiabilityVisible)
                        {
                            valuesForColumns.Add(new ReportDisplayItems(globalizationHelperLocal.GetUIString("Liability"), ""));
                        }
                        timeOffDetailsTable = conversion.SourceToTargetMap(timeOffDetailsTable, valuesForColumns);                        
                        // Resets the name flag so the next employee's first row gets its name.
                        count = 0;
                    }
                }
                // The "Grand Total" caption is placed in the days-remaining column, so it sits
                // directly left of the liability figure. The figure stays "--" when no employee
                // had a numeric liability.
                if (this.isLiabilityVisible && reportRowCount>1)
                {
                    ArrayList columnValues = new ArrayList();
                    columnValues.Add(new ReportDisplayItems(globalizationHelperLocal.GetUIString("LblERUser"), ""));
                    columnValues.Add(new ReportDisplayItems(globalizationHelperLocal.GetUIString("LblTimeOffType"), ""));
                    columnValues.Add(new ReportDisplayItems(globalizationHelperLocal.GetUIString("LblInitialBalance"), ""));
                    columnValues.Add(new ReportDisplayItems(globalizationHelperLocal.GetUIString("LblChangeReset"), ""));
                    columnValues.Add(new ReportDisplayItems(this.ReturnFormattedColumnName(globalizationHelperLocal.GetUIString("LblAccruedDays")), ""));
                    columnValues.Add(new ReportDisplayItems(this.ReturnFormattedColumnName(globalizationHelperLocal.GetUIString("LblDaysTaken")), ""));
                    columnValues.Add(new ReportDisplayItems(this.ReturnFormattedColumnName(globalizationHelperLocal.GetUIString("LblDaysRemaining")), globalizationHelperLocal.GetUIString("LblGrandTotal")));
                    string totalLiabilityFormatted = "--";
                    if (displaytotalLiability)
                    {
                        totalLiabilityFormatted = ReturnFormattedLiability(totalLiability.ToString());
                    }
                    columnValues.Add(new ReportDisplayItems(globalizationHelperLocal.GetUIString("Liability"), totalLiabilityFormatted));
                    timeOffDetailsTable = conversion.SourceToTargetMap(timeOffDetailsTable, columnValues);
                }
                // The legend row puts the disabled-item explanation in the user column.
                if (this.showDisabledLegend)
                {
                    ArrayList valuesForColumns = new ArrayList();
                    valuesForColumns.Add(new ReportDisplayItems(globalizationHelperLocal.GetUIString("LblERUser"), globalizationHelperLocal.GetUIString("LblDisabledDisplay")));
                    valuesForColumns.Add(new ReportDisplayItems(globalizationHelperLocal.GetUIString("LblTimeOffType"), string.Empty));
                    valuesForColumns.Add(new ReportDisplayItems(globalizationHelperLocal.GetUIString("LblInitialBalance"), string.Empty));
                    valuesForColumns.Add(new ReportDisplayItems(globalizationHelperLocal.GetUIString("LblChangeReset"), string.Empty));
                    valuesForColumns.Add(new ReportDisplayItems(this.ReturnFormattedColumnName(globalizationHelperLocal.GetUIString("LblAccruedDays")), string.Empty));
                    valuesForColumns.Add(new ReportDisplayItems(this.ReturnFormattedColumnName(globalizationHelperLocal.GetUIString("LblDaysTaken")), string.Empty));
                    valuesForColumns.Add(new ReportDisplayItems(this.ReturnFormattedColumnName(globalizationHelperLocal.GetUIString("LblDaysRemaining")), string.Empty));
                    if (this.isLiabilityVisible)
                    {
                        valuesForColumns.Add(new ReportDisplayItems(globalizationHelperLocal.GetUIString("Liability"), string.Empty));
                    }
                    timeOffDetailsTable = conversion.SourceToTargetMap(timeOffDetailsTable, valuesForColumns);
                }
                // Writes the table to a CSV file with the given base name; SaveCSVFile then
                // receives the file name the writer produced.
                PrintReportCSV csv = new PrintReportCSV();
                csv.PrintReport(timeOffDetailsTable, "TimeOffSummary");
                this.SaveCSVFile(csv.FileName, "TimeOffSummary");
            }
            else
            {
                this.MsgError.Text = errorMessage;
            }
        }

        public static string URL()
        {
            return "TimeOffBalanceReport.aspx";
        }

        /// <summary>
        /// Renders the on-screen report. It shows a progress bar and sets the report date and the
        /// reporting-type-specific headers. Only when the validation message is empty does it fetch
        /// data and bind the outer repeater, whose item handler computes the rows and fills the
        /// flags and totals read after DataBind. CSV, print, the progress bar and the legend are
        /// updated on every path.
        /// </summary>
        private void DisplayReport(string validationMessage)
        {
            GlobalizationHelper globalizationHelperLocal = this.GetGlobalizationHelper();
            ProgressBar pbar = new ProgressBar();
            pbar.Title = globalizationHelperLocal.GetUIString("TitleProductName");
            pbar.Text = globalizationHelperLocal.GetUIString("TimeOffSummaryGenerateData");
            pbar.SrcImage = "images/loading.gif";
            pbar.ShowProgressBar(this);

            // The date is formatted with the user's date pattern and invariant culture data, so
            // month and day names do not depend on the server culture.
            this.lblReportDateValue.Text = System.DateTime.Today.ToString(UserDateFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo);
            // Every space becomes " <br> ", so a caption such as "Days Taken" renders as "Days
            // <br> Taken", one word per line in the narrow column header.
            this.LblAccruedDays.Text = this.ReturnFormattedColumnName(globalizationHelperLocal.GetUIString("LblAccruedDays")).Replace(" ", " <br> ");
            this.LblDaysTaken.Text = this.ReturnFormattedColumnName(globalizationHelperLocal.GetUIString("LblDaysTaken")).Replace(" ", " <br> ");
            this.LblDaysRemaining.Text = this.ReturnFormattedColumnName(globalizationHelperLocal.GetUIString("LblDaysRemaining")).Replace(" ", " <br> ");

            if (validationMessage.Length == 0)
            {

                // The displayed range is the two filter dates in the same user format, joined by "
                // - ".
                this.LblDateRangeValue.Text = this.FilterPanel1.TimeOffSummaryStartDate.ToString(UserDateFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo)
                                              + " - " + this.FilterPanel1.TimeOffSummaryEndDate.ToString(UserDateFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo);
                this.LblTimeOffTypeValue.Text = this.FilterPanel1.TimeOffTypeFromTimeOffSummaryPanel;                
                this.GetReportData();
                // Clearing the data source first means that an empty selection binds nothing, so
                // no old items remain.
                this.RptReport.DataSource = null;
                if (this.selectedUsers.Length > 0)
                {
                    this.allDisplayName = GetEmployeeDisplayNames(this.selectedUsers);
                    this.RptReport.DataSource = this.selectedUsers;
                }
                // DataBind raises RptReport_ItemDataBound for each employee. That handler sets
                // isDataAvailable, showDisabledLegend, totalLiability and displaytotalLiability,
                // so everything below must run after this call.
                this.RptReport.DataBind();

                // "--" is the default, and it stays when no employee contributed a numeric
                // liability.
                this.LblGrandTotalValue.Text = "--";
                if (displaytotalLiability)
                {
                    this.LblGrandTotalValue.Text = ReturnFormattedLiability(totalLiability.ToString());
                }
                
                Panel1.Visible = true;

                if (this.isDataAvailable)
                {
                    LblNoData.Visible = false;
                    // The grand total shows only when liability is visible and CheckReportRows
                    // finds more than one visible employee item. A lone employee's total already
                    // appears in its own item.
                    this.DivGrandTotal.Visible = this.isLiabilityVisible && this.CheckReportRows() ? true : false;
                }
                else
                {
                    LblNoData.Visible = true;
                    this.DivGrandTotal.Visible = false;
                }
            }
            
            // These are enabled on every path, including when validation failed.
            this.FilterPanel1.CSVEnabled = true;
            this.FilterPanel1.PrintEnabled = true;
            pbar.HideProgressBar(this);
            
            // The legend label's visibility follows the flag set while rows were computed during
            // binding.
            if (this.showDisabledLegend)
            {
                this.LblDisabledDisplay.Visible = true;
            }
            else
            {
                this.LblDisabledDisplay.Visible = false;
            }
        }

        /// <summary>
        /// Computes one report row for one employee and one time-off type and appends it to
        /// gridTable. It returns without adding anything when the filter panel has no details for
        /// the type, when the repository finds no matching records, or when the summary comes back
        /// null. It has side effects on isDataAvailable and showDisabledLegend. The joinDate
        /// parameter is not read in this method.
        /// </summary>
        private void ReturnTimeOffBalance(string employeeId, string timeOffTypeId, DateTime startDate, DateTime endDate,
                                        DataTable gridTable, string employeeDisabled, DateTime joinDate)
        {
            string reportDuration = string.Empty;
            string initBalance, accruedDays, daysTaken, daysRemaining, daysGained, daysLost, changeAtReset;
            bool isAllowedDaysHappened = false;
            bool isResetHappened = false;
            bool isRecordFound = false;
            System.Text.StringBuilder filterString = new System.Text.StringBuilder();
            // Builds a DataTable filter expression. For example, employee "E1" and type "T2" give
            // "EmployeeId = 'E1' and ExceptionTypeId ='T2'".
            filterString.Append("EmployeeId = '");
            filterString.Append(employeeId);
            filterString.Append("' and ExceptionTypeId ='");
            filterString.Append(timeOffTypeId);
            filterString.Append("'");
            // Orders the matching records by allowed-as-of date within each employee and type.
            string sortString = "EmployeeId ASC, ExceptionTypeId ASC, AllowedAsOf ASC";
            ReportTimeoffBalance timeoffReportEntriesToCalculate;
            TimeOffDetails timeoffDetails = FilterPanel1.GetTimeOffDetails(timeOffTypeId);
            if (timeoffDetails == null)
            {
                return;
            }
            // NewRow only creates the row with this table's schema. The row joins the table at the
            // final Rows.Add, so an early return adds nothing.
            DataRow row = gridTable.NewRow();
            // Uses the data fetched by GetReportData. If that call has not run, null is passed
            // here.
            AccrueResetDays[] accruedTimeoffs = EmployeeAccrueResetRepository.ReturnAccrualArrayForSummary(this.timeOffDetails, filterString.ToString(),
                                                                sortString, startDate, endDate, employeeId, timeOffTypeId, out isRecordFound);
            if(!isRecordFound)
            {
                return;
            }
            timeoffReportEntriesToCalculate = EmployeeAccrueResetRepository.GetReportValuesForSummary(employeeId, timeOffTypeId, accruedTimeoffs,
                                                                                                        startDate, endDate);
            if (timeoffReportEntriesToCalculate == null)
            {
                return;
            }
            // Set only after all three early exits have been passed.
            this.isDataAvailable = true;
          
            // The hours-per-day value drives both the conversion of day amounts into the selected
            // tracking unit and the liability calculation.
            double hoursPerDay = timeoffReportEntriesToCalculate.HoursPerDay;
             
            // Each amount is converted to a display string in the unit chosen by
            // SummaryReportingType, passing true as the final argument. The same pattern is
            // applied to all seven amounts.
            initBalance = MyTimeOffStatusRepository.GetDisplayValuesAsPerTrackingType(timeoffReportEntriesToCalculate.InitialBalance.ToString(),
                                                                                      Convert.ToInt32(this.FilterPanel1.SummaryReportingType),
                                                                                      hoursPerDay,
                                                                                      true);
            accruedDays = MyTimeOffStatusRepository.GetDisplayValuesAsPerTrackingType(timeoffReportEntriesToCalculate.AccruedDays.ToString(),
                                                                                      Convert.ToInt32(this.FilterPanel1.SummaryReportingType),
                                                                                      hoursPerDay,
                                                                                      true);
            daysTaken = MyTimeOffStatusRepository.GetDisplayValuesAsPerTrackingType(timeoffReportEntriesToCalculate.DaysTaken.ToString(),
                                                                                    Convert.ToInt32(this.FilterPanel1.SummaryReportingType),
                                                                                    hoursPerDay,
                                                                                    true);
            daysRemaining = MyTimeOffStatusRepository.GetDisplayValuesAsPerTrackingType(timeoffReportEntriesToCalculate.DaysRemaining.ToString(),
                                                                                        Convert.ToInt32(this.FilterPanel1.SummaryReportingType),
                                                                                        hoursPerDay,
                                                                                        true);
            daysGained = MyTimeOffStatusRepository.GetDisplayValuesAsPerTrackingType(timeoffReportEntriesToCalculate.DaysGained.ToString(),
                                                                                     Convert.ToInt32(this.FilterPanel1.SummaryReportingType),
                                                                                     hoursPerDay,
                                                                                     true);
            daysLost = MyTimeOffStatusRepository.GetDisplayValuesAsPerTrackingType(timeoffReportEntriesToCalculate.DaysLost.ToString(),
                                                                                   Convert.ToInt32(this.FilterPanel1.SummaryReportingType),
                                                                                   hoursPerDay,
                                                                                   true);
            changeAtReset = MyTimeOffStatusRepository.GetDisplayValuesAsPerTrackingType(timeoffReportEntriesToCalculate.ChangeAtReset.ToString(),
                                                                                        Convert.ToInt32(this.FilterPanel1.SummaryReportingType),
                                                                                        hoursPerDay,
                                                                                        true);

            isAllowedDaysHappened = timeoffReportEntriesToCalculate.IsAllowedDaysHappened;
            isResetHappened = timeoffReportEntriesToCalculate.IsResetHappened;
            
            // When allowed days happened, the remaining and initial balances are shown. Liability
            // is then computed from the unconverted numeric DaysRemaining, hours per day and cost
            // per hour. Otherwise all three show "--", and the totals skip them.
            if (isAllowedDaysHappened)
            {
                row["DaysRemaining"] = daysRemaining.ToString();
                row["InitialBalance"] = initBalance.ToString();

                double liability = MyTimeOffStatusRepository.CalculateLiablity(timeoffReportEntriesToCalculate.DaysRemaining,
                                timeoffReportEntriesToCalculate.HoursPerDay,
                                timeoffReportEntriesToCalculate.CostPerHour, true);
                // The CostPerHour column stores the liability amount. ReturnTotalDataGrid sums it,
                // and the display code formats it as currency.
                row["CostPerHour"] = liability.ToString();
            }
            else
            {
                row["DaysRemaining"] = "--";
                row["InitialBalance"] = "--";
                row["CostPerHour"] = "--";
            }
            // A CostPerHour of -1 replaces any computed liability with "--". This excludes it from
            // the employee total and the grand total.
            if (timeoffReportEntriesToCalculate.CostPerHour == -1)
            {
                row["CostPerHour"] = "--";
            }
            // DaysTaken is always written as a converted value, never "--". ReturnTotalDataGrid
            // depends on this because it sums the column without checking.
            row["DaysTaken"] = daysTaken.ToString();
            
            // Compares against the converted display string, so only an exact "0" becomes "--". A
            // value such as "0.0" would be shown as is.
            if( accruedDays == "0" )
            {
                row["AccruedDays"] = "--";
            }
            else
            {
                row["AccruedDays"] = accruedDays.ToString();
            }
            // The reset columns show values when either a reset or allowed days happened;
            // otherwise they show "--".
            if (isResetHappened || isAllowedDaysHappened)
            {
                row["ResetGained"] = daysGained.ToString();
                row["ResetLost"] = daysLost.ToString();
                row["ChangeAtReset"] = changeAtReset.ToString();
            }
            else
            {
                row["ResetGained"] = "--";
                row["ResetLost"] = "--";
                row["ChangeAtReset"] = "--";
            }
            row["EmployeeDisabled"] = employeeDisabled;
            if (employeeDisabled.Equals("Y"))
            {
                this.showDisabledLegend = true;
            }
            // A disabled type gets "*" after its name and a "Y" flag, which the nested repeater
            // turns into the disabled CSS class.
            System.Text.StringBuilder timeOffType = new System.Text.StringBuilder();
            timeOffType.Append(timeoffDetails.TimeOffName);
            if (!timeoffDetails.Enabled)
            {
                row["TimeOffTypeDisabled"] = "Y";
                timeOffType.Append("*");
                this.showDisabledLegend = true;
            }
            row["TimeOffType"] = timeOffType.ToString();

            gridTable.Rows.Add(row);
        }

        

        /// <summary>
        /// Defines the detail table schema used by both outputs. DataColumn(name) creates string
        /// columns, so every value is stored as text. That is why "--" can sit next to numbers and
        /// why the "--" checks in ReturnTotalDataGrid compare strings.
        /// </summary>
        private void SetColumnsToTable(DataTable balanceTable)
        {
            balanceTable.Columns.Add(new DataColumn("EmployeeName"));
            balanceTable.Columns.Add(new DataColumn("TimeOffType"));
            balanceTable.Columns.Add(new DataColumn("InitialBalance"));
            balanceTable.Columns.Add(new DataColumn("AccruedDays"));
            balanceTable.Columns.Add(new DataColumn("DaysTaken"));
            balanceTable.Columns.Add(new DataColumn("DaysRemaining"));
            balanceTable.Columns.Add(new DataColumn("ResetGained"));
            balanceTable.Columns.Add(new DataColumn("ResetLost"));
            balanceTable.Columns.Add(new DataColumn("EmployeeDisabled"));
            balanceTable.Columns.Add(new DataColumn("TimeOffTypeDisabled"));
            balanceTable.Columns.Add(new DataColumn("ChangeAtReset"));
            balanceTable.Columns.Add(new DataColumn("CostPerHour"));

        }

        /// <summary>
        /// Fills one nested repeater item from a detail row. The employee name is HTML-encoded, and
        /// liability is formatted as currency here rather than in the stored data. The liability
        /// cell is hidden when the user may not see it, and disabled employees or types get the
        /// DisabledText class.
        /// </summary>
        private void RptTimeOffDetails_ItemDataBound(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e)
        {
            if (IsRowAnItem(e))
            {
                DataRowView rowView = (System.Data.DataRowView)e.Item.DataItem;
                Label LblTimeOffType = (System.Web.UI.WebControls.Label)e.Item.FindControl("LblTimeOffTypeDisp");
                Label LblInitBalance = (System.Web.UI.WebControls.Label)e.Item.FindControl("LblInitialBalanceDisp");
                Label LblChangeadReset = (System.Web.UI.WebControls.Label)e.Item.FindControl("LblChangeAtResetDisp");

                Label LblLiability = (System.Web.UI.WebControls.Label)e.Item.FindControl("LblLiabilityDisp");

                Label LblAccruedDays = (System.Web.UI.WebControls.Label)e.Item.FindControl("LblAccruedDaysDisp");
                Label LblDaysTaken = (System.Web.UI.WebControls.Label)e.Item.FindControl("LblDaysTakenDisp");
                // This assigns the page field instead of a local, so after binding the field
                // points to the label in the last item bound.
                this.LblDaysRemainingDisp = (System.Web.UI.WebControls.Label)e.Item.FindControl("LblDaysRemainingDisp");

                Label LblEmployeeName = (System.Web.UI.WebControls.Label)e.Item.FindControl("LblEmployeeName");

                System.Web.UI.HtmlControls.HtmlTableCell LiabilityValue = (System.Web.UI.HtmlControls.HtmlTableCell)e.Item.FindControl("LiabilityValue");
                LiabilityValue.Visible = this.isLiabilityVisible;

                LblTimeOffType.Text = rowView["TimeOffType"].ToString();
                LblInitBalance.Text = rowView["InitialBalance"].ToString();
                LblLiability.Text = ReturnFormattedLiability(rowView["CostPerHour"].ToString());
                LblChangeadReset.Text = rowView["ChangeAtReset"].ToString();
                LblAccruedDays.Text = rowView["AccruedDays"].ToString();
                LblDaysTaken.Text = rowView["DaysTaken"].ToString();
                this.LblDaysRemainingDisp.Text = rowView["DaysRemaining"].ToString();

                // The name is blank on every row but the first, because ReturnTotalDataGrid
                // cleared it there.
                LblEmployeeName.Text = Server.HtmlEncode(rowView["EmployeeName"].ToString());

                if (rowView["EmployeeDisabled"].ToString().Equals("Y"))
                {
                    LblEmployeeName.CssClass = "DisabledText";
                }
                // For enabled types this column was never set, so it holds DBNull, whose ToString
                // is empty and therefore never equals "Y".
                if (rowView["TimeOffTypeDisabled"].ToString().Equals("Y"))
                {
                    LblTimeOffType.CssClass = "DisabledText";
                }
            }
        }

        /// <summary>
        /// Defines the one-row totals schema that ReturnTotalDataGrid fills and both outputs read.
        /// </summary>
        private void SetColumnsToTotalTable(DataTable totalTable)
        {
            totalTable.Columns.Add(new DataColumn("Total"));
            totalTable.Columns.Add(new DataColumn("InitialBalanceTotal"));
            totalTable.Columns.Add(new DataColumn("AccruedDaysTotal"));
            totalTable.Columns.Add(new DataColumn("DaysTakenTotal"));
            totalTable.Columns.Add(new DataColumn("DaysRemainingTotal"));
            totalTable.Columns.Add(new DataColumn("ResetGainedTotal"));
            totalTable.Columns.Add(new DataColumn("ResetLostTotal"));
            totalTable.Columns.Add(new DataColumn("ChangeAtResetTotal"));
            totalTable.Columns.Add(new DataColumn("CostPerHourTotal"));
        }

        private void AddGrandTotalforLiability(string totalLiabilityPerUser)
        {
            if (!totalLiabilityPerUser.Equals("--"))
            {
                totalLiability += Convert.ToDouble(totalLiabilityPerUser);
                displaytotalLiability = true;
            }
        }

        /// <summary>
        /// Formats an amount with the localized currency string. A negative sign goes before the
        /// symbol: -42.5 with a symbol of "$" gives "-$42.5". The number uses the default double
        /// formatting, with no rounding or fixed decimals.
        /// </summary>
        private string ReturnLiability(string liability)
        {
            string returnValue = string.Empty;
            GlobalizationHelper globalizationHelperLocal = this.GetGlobalizationHelper();
            double dBalance = Convert.ToDouble(liability);
            string currencySymbol = globalizationHelperLocal.GetUIString("DollarSign");
            if (dBalance < 0)
            {
                returnValue = "-" + currencySymbol + Math.Abs(dBalance);
            }
            else
            {
                returnValue = currencySymbol + Math.Abs(dBalance);
            }
            return returnValue;
        }

        /// <summary>
        /// "--" passes through unchanged; any other value must parse as a double, or
        /// ReturnLiability throws.
        /// </summary>
        private string ReturnFormattedLiability(string liability)
        {
            liability = liability == "--" ? liability : ReturnLiability(liability);
            return liability;
        }

        /// <summary>
        /// Builds one outer repeater item per employee. It computes the employee's detail rows,
        /// hides the item when the data item is null or no rows were produced, writes the name into
        /// the first row, binds the nested repeater and adds to the grand total. When there are two
        /// or more rows it also fills and shows the per-employee total block.
        /// </summary>
        private void RptReport_ItemDataBound(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e)
        {
            if (IsRowAnItem(e))
            {
                GlobalizationHelper globalizationHelperLocal = this.GetGlobalizationHelper();
                Employee employee;
                DataTable timeOffDetailsGrid = new DataTable();
                DataTable totalTimeOffDetailsGrid = new DataTable();                
                this.SetColumnsToTotalTable(totalTimeOffDetailsGrid);
                string employeeDisabled = "N";
                string userName = string.Empty;                

                Label LblTimeOffType = (System.Web.UI.WebControls.Label)e.Item.FindControl("LblTimeOffTypeDispTotal");
                Label LblInitBalance = (System.Web.UI.WebControls.Label)e.Item.FindControl("LblInitialBalanceDispTotal");
                Label LblChangeadReset = (System.Web.UI.WebControls.Label)e.Item.FindControl("LblChangeAtResetDispTotal");

                Label LblAccruedDays = (System.Web.UI.WebControls.Label)e.Item.FindControl("LblAccruedDaysDispTotal");
                Label LblDaysTaken = (System.Web.UI.WebControls.Label)e.Item.FindControl("LblDaysTakenDispTotal");
                Label LblDaysRemaining = (System.Web.UI.WebControls.Label)e.Item.FindControl("LblDaysRemainingDispTotal");
                Repeater RptTimeOffDetails = (System.Web.UI.WebControls.Repeater)e.Item.FindControl("RptTimeOffDetails");

                Label LblLiability = (System.Web.UI.WebControls.Label)e.Item.FindControl("LblLiabilityDispTotal");

                HtmlGenericControl DivTotal = (System.Web.UI.HtmlControls.HtmlGenericControl)e.Item.FindControl("DivTotal");

                HtmlTableCell LiabilityTotal = (System.Web.UI.HtmlControls.HtmlTableCell)e.Item.FindControl("LiabilityTotal");

                employee = (Employee)e.Item.DataItem;

                // The liability total cell's visibility is set before the null check, so it
                // applies even to items that are then hidden.
                LiabilityTotal.Visible = this.isLiabilityVisible;

                if (employee == null)
                {
                    e.Item.Visible = false;
                    return;
                }
                // The lookup requires allDisplayName to be filled before DataBind, which
                // DisplayReport does just before setting the data source.
                userName = this.allDisplayName[employee.User.UserName].ToString();
                if (!employee.Enabled)
                {
                    // Both the " *" suffix and the "Y" flag mark a disabled employee; the flag
                    // passes into each row for styling.
                    userName += " *";
                    employeeDisabled = "Y";
                }

                this.SetColumnsToTable(timeOffDetailsGrid);                
                if (this.FilterPanel1.TimeOffTypeSummary.Equals("-1"))
                {
                    ArrayList timeOffTypeValues = this.FilterPanel1.AllTimeOffTypeSummary;
                    foreach (string timeOffTypeValue in timeOffTypeValues)
                    {
                        if (!timeOffTypeValue.Equals("-1"))
                        {
                            this.ReturnTimeOffBalance((string)employee.Identity, timeOffTypeValue, this.FilterPanel1.TimeOffSummaryStartDate,
                                                        this.FilterPanel1.TimeOffSummaryEndDate,
                                                        timeOffDetailsGrid, employeeDisabled, employee.JoiningDate);
                        }
                    }
                }
                else
                {
                    this.ReturnTimeOffBalance((string)employee.Identity, this.FilterPanel1.TimeOffTypeSummary, this.FilterPanel1.TimeOffSummaryStartDate,
                                            this.FilterPanel1.TimeOffSummaryEndDate,
                                            timeOffDetailsGrid, employeeDisabled, employee.JoiningDate);
                }

                if (timeOffDetailsGrid.Rows.Count == 0)
                {
                    // A hidden item is not counted by CheckReportRows, so employees without rows
                    // do not trigger the grand total.
                    e.Item.Visible = false;
                    return;
                }
                else
                {
                    // Must run before the nested bind, because it writes EmployeeName into the
                    // first detail row, which the nested handler then displays.
                    ReturnTotalDataGrid(timeOffDetailsGrid, totalTimeOffDetailsGrid, userName);
                                        
                    if (RptTimeOffDetails != null)
                    {
                        RptTimeOffDetails.DataSource = timeOffDetailsGrid;
                        // Each outer item has its own nested repeater. The handler is attached
                        // just before that repeater's DataBind, so it fires for these rows.
                        RptTimeOffDetails.ItemDataBound += new RepeaterItemEventHandler(this.RptTimeOffDetails_ItemDataBound);
                        RptTimeOffDetails.DataBind();
                    }

                    // Every employee that has rows contributes to the grand total, including those
                    // with a single row.
                    AddGrandTotalforLiability(totalTimeOffDetailsGrid.Rows[0]["CostPerHourTotal"].ToString());

                    // The total block shows only for two or more type rows; a single row would
                    // simply repeat itself.
                    if( ( totalTimeOffDetailsGrid.Rows.Count > 0 ) && ( timeOffDetailsGrid.Rows.Count > 1 ) )
                    {
                        LblTimeOffType.Text = totalTimeOffDetailsGrid.Rows[0]["Total"].ToString();
                        LblInitBalance.Text = totalTimeOffDetailsGrid.Rows[0]["InitialBalanceTotal"].ToString();
                        LblLiability.Text = ReturnFormattedLiability(totalTimeOffDetailsGrid.Rows[0]["CostPerHourTotal"].ToString());
                        LblChangeadReset.Text = totalTimeOffDetailsGrid.Rows[0]["ChangeAtResetTotal"].ToString();
                        LblAccruedDays.Text = totalTimeOffDetailsGrid.Rows[0]["AccruedDaysTotal"].ToString();
                        LblDaysTaken.Text = totalTimeOffDetailsGrid.Rows[0]["DaysTakenTotal"].ToString();
                        LblDaysRemaining.Text = totalTimeOffDetailsGrid.Rows[0]["DaysRemainingTotal"].ToString();
                        DivTotal.Visible = true;
                    }
                    else
                    {
                        DivTotal.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Reports whether more than one repeater item is visible, stopping at the second one
        /// found. For example, items that are visible, hidden and visible return true at the third
        /// item; a single visible item returns false.
        /// </summary>
        private bool CheckReportRows()
        {
            //This method checks if the report is generated with just one row.if so, it exclude the GrandTotal value
            int count = 0;
            bool multipleRows = false;
            foreach (RepeaterItem item in this.RptReport.Items)
            {                                                
                if (item.Visible)
                {
                    count++;
                }
                if (count > 1)
                {
                    multipleRows = true;
                    break;
                }
            }                         
            return multipleRows;
        } 
   
        /// <summary>
        /// Sums each detail column into a single totals row, skipping "--" entries. A column whose
        /// entries are all "--" gets "--" as its total rather than 0. For example, InitialBalance
        /// values "10", "--" and "5" total "15". It also writes employeeName into the first detail
        /// row and blanks it in the others. Exactly one totals row is always added, even when the
        /// detail table is empty.
        /// </summary>
        private void ReturnTotalDataGrid(DataTable timeOffDetailsGrid, DataTable totalTimeOffDetailsGrid,  string employeeName)
        {
            GlobalizationHelper globalizationHelperLocal = this.GetGlobalizationHelper();
            int count = 0;
            double initialBalance = 0;
            double accruedDays = 0;
            double daysTaken = 0;
            double daysRemaining = 0;
            double daysGained = 0;
            double daysLost = 0;
            double changeAtReset = 0;
            double liability = 0;
            bool initBalanceExists = false;
            bool daysRemainingExists = false;
            bool resetGainedExists = false;
            bool resetLostExists = false;
            bool accruedDaysExists = false;
            bool changeAtResetExists = false;
            bool liabilityExists = false;

            DataRow totalTimeOffDetailsGridRow = totalTimeOffDetailsGrid.NewRow();

            foreach (DataRow timeOffDetailsGridRow in timeOffDetailsGrid.Rows)
            {
                // BeginEdit and EndEdit wrap the name change so it is applied as a single edit to
                // the row.
                timeOffDetailsGridRow.BeginEdit();
                if (count == 0)
                {
                    timeOffDetailsGridRow["EmployeeName"] = employeeName;
                    count++;
                }
                else
                {
                    timeOffDetailsGridRow["EmployeeName"] = string.Empty;
                }
                timeOffDetailsGridRow.EndEdit();

                // The cell value is boxed as object, and Equals on a stored string compares text,
                // so a "--" placeholder is matched reliably.
                if (!timeOffDetailsGridRow["InitialBalance"].Equals("--"))
                {
                    initialBalance += Convert.ToDouble(timeOffDetailsGridRow["InitialBalance"]);
                    initBalanceExists = true;
                }
                if (!timeOffDetailsGridRow["AccruedDays"].Equals("--"))
                {
                    accruedDays += Convert.ToDouble(timeOffDetailsGridRow["AccruedDays"]);
                    accruedDaysExists = true;
                }
                // DaysTaken is summed without a "--" check because ReturnTimeOffBalance always
                // stores a value there.
                daysTaken += Convert.ToDouble(timeOffDetailsGridRow["DaysTaken"]);
                if (!timeOffDetailsGridRow["DaysRemaining"].Equals("--"))
                {
                    daysRemaining += Convert.ToDouble(timeOffDetailsGridRow["DaysRemaining"]);
                    daysRemainingExists = true;
                }
                if (!timeOffDetailsGridRow["ResetGained"].Equals("--"))
                {
                    daysGained += Convert.ToDouble(timeOffDetailsGridRow["ResetGained"]);
                    resetGainedExists = true;
                }
                if (!timeOffDetailsGridRow["ResetLost"].Equals("--"))
                {
                    daysLost += Convert.ToDouble(timeOffDetailsGridRow["ResetLost"]);
                    resetLostExists = true;
                }
                if (!timeOffDetailsGridRow["ChangeAtReset"].Equals("--"))
                {
                    changeAtReset += Convert.ToDouble(timeOffDetailsGridRow["ChangeAtReset"]);
                    changeAtResetExists = true;
                }
                if (!timeOffDetailsGridRow["CostPerHour"].Equals("--"))
                {
                    liability += Convert.ToDouble(timeOffDetailsGridRow["CostPerHour"]);
                    liabilityExists = true;
                }
            }

                    
            // The caption for the total row comes from UI strings; the repeater shows it in the
            // type column.
            totalTimeOffDetailsGridRow["Total"] = globalizationHelperLocal.GetUIString("LblBalanceTot");
            if (initBalanceExists)
            {
                totalTimeOffDetailsGridRow["InitialBalanceTotal"] = initialBalance.ToString();
            }
            else
            {
                totalTimeOffDetailsGridRow["InitialBalanceTotal"] = "--";
            }
            if (accruedDaysExists)
            {
                totalTimeOffDetailsGridRow["AccruedDaysTotal"] = accruedDays.ToString();
            }
            else
            {
                totalTimeOffDetailsGridRow["AccruedDaysTotal"] = "--";
            }
            totalTimeOffDetailsGridRow["DaysTakenTotal"] = daysTaken.ToString();
            if (daysRemainingExists)
            {
                totalTimeOffDetailsGridRow["DaysRemainingTotal"] = daysRemaining.ToString();
            }
            else
            {
                totalTimeOffDetailsGridRow["DaysRemainingTotal"] = "--";
            }
            if (resetGainedExists)
            {
                totalTimeOffDetailsGridRow["ResetGainedTotal"] = daysGained.ToString();
            }
            else
            {
                totalTimeOffDetailsGridRow["ResetGainedTotal"] = "--";
            }
            if (resetLostExists)
            {
                totalTimeOffDetailsGridRow["ResetLostTotal"] = daysLost.ToString();
            }
            else
            {
                totalTimeOffDetailsGridRow["ResetLostTotal"] = "--";
            }
            if (changeAtResetExists)
            {
                totalTimeOffDetailsGridRow["ChangeAtResetTotal"] = changeAtReset.ToString();
            }
            else
            {
                totalTimeOffDetailsGridRow["ChangeAtResetTotal"] = "--";
            }

            // The liability total stays "--" when every row had "--", so AddGrandTotalforLiability
            // skips this employee.
            if (liabilityExists)
            {
                totalTimeOffDetailsGridRow["CostPerHourTotal"] = liability.ToString();
            }
            else
            {
                totalTimeOffDetailsGridRow["CostPerHourTotal"] = "--";
            }

            totalTimeOffDetailsGrid.Rows.Add(totalTimeOffDetailsGridRow);
        }

        /// <summary>
        /// Maps a numeric status string to the name of the matching TimeoffStatus member and
        /// returns an empty string when nothing matches. Convert.ToInt32 throws on non-numeric
        /// input.
        /// </summary>
        private string DisplayApprovalStatus(string approvalType)
        {
            string approvalTypeString = string.Empty;

            foreach (int Value in Enum.GetValues(typeof(Constants.TimeoffStatus)))
            {
                if (Convert.ToInt32(approvalType) == Value)
                {
                    approvalTypeString = Enum.GetName(typeof(Constants.TimeoffStatus), Value);
                    break;
                }
            }
            return approvalTypeString;
        }

        /// <summary>
        /// Passes the filters straight to ReportRepository and returns its array as it is.
        /// </summary>
        private Belveren.WTO.Model.TimeOffStatus[] PopulateList(string selectedUsers, string approvalStatus, string timeOffStatus, DateTime startDate, DateTime endDate)
        {
            Belveren.WTO.Model.TimeOffStatus[] timeOffColl = null;
            timeOffColl = ReportRepository.GetTimeOffStatusDetails(selectedUsers, approvalStatus, timeOffStatus, startDate, endDate);
            return timeOffColl;
        }

        /// <summary>
        /// Sets fixed captions on the first request only. On postbacks, labels get their Text back
        /// from view state. "&amp;nbsp;" keeps a space after a caption, and replacing spaces with "
        /// &lt;br&gt; " wraps header words onto separate lines.
        /// </summary>
        private void SetTextInPage()
        {
            GlobalizationHelper globalizationHelperLocal = this.GetGlobalizationHelper();

            this.LblReportDate.Text = globalizationHelperLocal.GetUIString("LabelReportDate") + "&nbsp;";
            this.LblDateRange.Text = globalizationHelperLocal.GetUIString("LblTimeOffDateRange") + "&nbsp;";
            this.LblReportHeader.Text = this.ReturnReportTitles(globalizationHelperLocal.GetUIString("LblTimeOffBalance"));
            this.LblTimeOffStatusHeader.Text = globalizationHelperLocal.GetUIString("LblTimeOffBalance");
            this.LblTimeOffTypeHeader.Text = globalizationHelperLocal.GetUIString("LblTimeOffType");
            this.LblTimeOffTypeText.Text = globalizationHelperLocal.GetUIString("TimeOffTypeHeader") + "&nbsp;";
            this.LblNoData.Text = globalizationHelperLocal.GetUIString("ReportNoData");
            this.LblInitialBalance.Text = globalizationHelperLocal.GetUIString("LblInitialBalance").Replace(" ", " <br> ");
            this.LblEmployee.Text = globalizationHelperLocal.GetUIString("LblERUser").Replace(" ", " <br> "); 
            this.LblChangeAtReset.Text = globalizationHelperLocal.GetUIString("LblChangeReset");
            this.LblDisabledDisplay.Text = globalizationHelperLocal.GetUIString("LblDisabledDisplay");
            // Only a caption containing the exact word "Remaining" gets a line break; other
            // wordings are left unchanged.
            this.LblLiability.Text = globalizationHelperLocal.GetUIString("Liability").Replace("Remaining", "Remaining <br>");
            this.LblGrandTotal.Text = globalizationHelperLocal.GetUIString("LblGrandTotal");
        }

        /// <summary>
        /// Applies report permissions. Forbidden ViewReports redirects to the Forbidden page;
        /// Response.Redirect with a single argument also ends the response. Forbidden ViewLiability
        /// hides liability everywhere on the page.
        /// </summary>
        public void Authenticate()
        {
            System.Collections.ArrayList ForbiddenActions = this.GetForbiddenActions(Constants.ActionId.Report);
            //If ViewReports are forbidden, transfer to Forbidden page
            if (ForbiddenActions.Contains(Constants.ActionItemId.ViewReports))
            {
                Response.Redirect( Forbidden.URL() );
            }
            if (ForbiddenActions.Contains(Constants.ActionItemId.ViewLiability))
            {
                this.isLiabilityVisible = false;
            }
            // The header cell is set on every request, so liability visibility does not depend on
            // view state.
            this.LiabilityHeader.Visible = isLiabilityVisible;
        }

        /// <summary>
        /// Redirects to the report settings page with a fixed report identifier and forwards the
        /// spid query value when one is present.
        /// </summary>
        private void BtnSettings_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            System.Text.StringBuilder queryString = new System.Text.StringBuilder();
            queryString.Append("ReportSettings.aspx?ReportId=");
            queryString.Append("6ABECE65-B069-42d8-A3CA-559EA40FF07B");
            if (Request.QueryString["spid"] != null)
            {
                queryString.Append("&spid=");
                queryString.Append(Request.QueryString["spid"]);
            }
            Response.Redirect(queryString.ToString());
        }

        /// <summary>
        /// Replaces an exact "0" with "--" for display. Being protected, it can be called from
        /// binding expressions in the page markup.
        /// </summary>
        protected string ShowDaysInGrid(object gridEntry)
        {
            string entry = gridEntry.ToString();
            if (entry.Equals("0"))
            {
                return "--";
            }
            else
            {
                return entry;
            }
        }

        /// <summary>
        /// Handles any unhandled page error. It stores the exception in session for the error page,
        /// logs it, writes a script that sends the browser to the error page, and ends the response
        /// so that nothing else is written.
        /// </summary>
        private void TimeOffBalanceReport_Error(object sender, EventArgs e)
        {
            Exception exception = this.Server.GetLastError();
            // The error page reads the exception from session under this key.
            Session[FatalError.LAST_ERROR_KEY] = exception;
            //Log to Logger
            Belveren.Platform.Util.BelverenLogger.Error(sender, exception.Message, exception);
            Response.Write("<script language='javascript'>window.location='" + FatalError.URL() + "' </script>");
            // Ending the response here stops any further page output after the redirect script.
            Response.End();
        }
    }
}
