/*
 * Renders a report of each selected employee's time off balances as of a date chosen in a filter
 * panel, either as an HTML page or as a CSV download. On first load and on each Generate click,
 * the selected employees are bound to an outer repeater. For each employee, ReturnTimeOffBalance
 * turns fetched accrual rows into one detail row per time off type, ReturnTotalDataGrid sums those
 * rows into a single total row, and a nested repeater shows the details. The CSV click repeats the
 * same per-employee computation but appends rows to a DataTable that goes to the CSV exporter.
 * GetReportData must run before either path because it fills the table every balance computation
 * filters, and Authenticate must run earlier still because it decides whether liability columns
 * appear.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Belveren.WTO.Globalization;
using Belveren.WTO.UI.Help;
using Belveren.WTO.UI.UserControls;
using Belveren.WTO.Util;
using eWorld.UI;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Constants = Belveren.WTO.Util.Constants;
using Belveren.WTO.DataExport;
using Belveren.Platform.Util;
using Belveren.Web.UI.WebControls;
using ComponentArt.Web.UI;

namespace Belveren.WTO.UI
{
	/// <summary>
	/// Report of time off balances as of a chosen date.
	/// </summary>
	public class TimeOffBalanceReportAsOf : BasePage, IAuthenticate
	{
		#region Controls defined
		/// <summary>
		/// Designer-declared controls bound to elements of the .aspx markup; their IDs must match
		/// the markup, or the fields stay null and the first access throws.
		/// </summary>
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
		protected System.Web.UI.WebControls.Label LblDaysTaken;
		protected System.Web.UI.WebControls.Label LblDaysRemaining;
		protected System.Web.UI.WebControls.Label LblDisabledDisplay;
		protected System.Web.UI.WebControls.Label LblAsOfDate;
		protected System.Web.UI.WebControls.Label LblAsOfDateValue;
		#endregion
		#region private and protected  members

		/// <summary>
		/// Values that FilterPanel1.BalanceReportingType converts to: days only, hours only, or
		/// both. They pick which columns are shown in the grid, the headers and the CSV.
		/// </summary>
		private const int DAYS_DISPLAY_TYPE = 0;
		private const int HOURS_DISPLAY_TYPE = 1;
		private const int DAYS_HOURS_DISPLAY_TYPE = 2;

		/// <summary>
		/// Set during balance computation when any employee or time off type is disabled, so that
		/// the page shows the disabled-marker legend and the CSV gets a legend row at the end.
		/// </summary>
		private bool showDisabledLegend = false;
		/// <summary>
		/// Employees to report on, refreshed from the filter panel at the start of every display or
		/// CSV path; DisplayReport and the CSV handler read its Length and would throw if it were
		/// not assigned first.
		/// </summary>
		private Employee[] selectedUsers;
		/// <summary>
		/// Maps each employee's user name to the display name shown in the report, filled by
		/// GetEmployeeDisplayNames from selectedUsers and looked up with employee.User.UserName.
		/// </summary>
		private SortedList allDisplayName = null;
		/// <summary>
		/// Accrual and reset rows for all selected users up to the as-of date, loaded once by
		/// GetReportData and then filtered per employee and type inside ReturnAccrualArray;
		/// disposed on Unload.
		/// </summary>
		DataTable timeOffDetails;
		protected System.Web.UI.WebControls.Literal LtPageTitle;
		protected System.Web.UI.WebControls.Literal LtTableHeader;
		protected System.Web.UI.WebControls.Label LblHoursTaken;
		protected System.Web.UI.WebControls.Label LblHoursRemaining;
		protected System.Web.UI.HtmlControls.HtmlTableCell DaysTakenHeader;
		protected System.Web.UI.HtmlControls.HtmlTableCell HoursTakenHeader;
		protected System.Web.UI.HtmlControls.HtmlTableCell DaysRemainingHeader;
		protected System.Web.UI.HtmlControls.HtmlTableCell HoursRemainingHeader;
		protected System.Web.UI.WebControls.Label LblTimeOffTypeText;
		protected System.Web.UI.WebControls.Label LblTimeOffTypeValue;
		protected System.Web.UI.WebControls.Label LblLiability;
		protected HtmlTableCell LiabilityHeader;
		protected Label LblGrandTotalHoursRemaining;
		protected Label LblGrandTotalLiability;
		protected System.Web.UI.HtmlControls.HtmlGenericControl DivGrandTotal;
		protected System.Web.UI.HtmlControls.HtmlTableCell GrandTotalLiability;
		/// <summary>
		/// Starts true and is cleared by Authenticate when the user's forbidden actions include the
		/// liability action; it hides liability headers, cells, CSV columns and the grand total.
		/// </summary>
		bool isLiabilityVisible = true;
        /// <summary>
        /// Running sum of per-employee liability totals for this request, fed by
        /// AddGrandTotalforLiability as each employee is processed. A new page instance per request
        /// means it starts at zero each time.
        /// </summary>
        double totalLiability = 0;
        /// <summary>
        /// Becomes true only once at least one employee has a numeric liability total; otherwise
        /// the grand total is shown as "--" rather than a misleading zero.
        /// </summary>
        bool displaytotalLiability = false;
        #endregion
		/// <summary>
		/// Set by ReturnTimeOffBalance when any balance row is produced; DisplayReport reads it
		/// after data binding to choose between the report and the no-data label.
		/// </summary>
		bool isDataAvailable = false;

		#region Events

		/// <summary>
		/// Runs when the page raises Init, which happens because InitializeComponent attaches this
		/// handler before base.OnInit; it connects the filter panel's Generate and CSV buttons to
		/// this page.
		/// </summary>
		private void TimeOffBalanceReport_Init(object sender, EventArgs e)
		{
			this.FilterPanel1.GenerateClickEvent += new Belveren.WTO.UI.UserControls.GenerateClickDelegate(FilterPanel1_GenerateClickEvent);
			this.FilterPanel1.CSVClickEvent+=new Belveren.WTO.UI.UserControls.CSVClickDelegate(FilterPanel1_CSVClickEvent);
		}

        /// <summary>
        /// Adds one employee's liability total to the grand total. The value "--" marks a total
        /// with no liability data and is skipped. For example "120.5" then "--" then "30" leaves
        /// totalLiability at 150.5 with displaytotalLiability true.
        /// </summary>
        void AddGrandTotalforLiability(string totalLiabilityPerUser)
        {
            if (!totalLiabilityPerUser.Equals("--"))
            {
                totalLiability += Convert.ToDouble(totalLiabilityPerUser);
                displaytotalLiability = true;
            }
        }

		/// <summary>
		/// Authenticate comes first so that a forbidden user is redirected before any work and so
		/// that isLiabilityVisible is settled before any data is built.
		/// </summary>
		private void Page_Load(object sender, EventArgs e)
		{
			Authenticate();
			AddHTMLHeaders();

			// Initializes the filter panel with the page's message area and a fixed identifier
			// string; the panel uses them for its own messages and settings.
			this.FilterPanel1.InitializeUserControl(this.MsgError,"F0CBB8FC-39E2-46c8-9A14-166C807A6D5F");

			FilterPanel1.DisplayTimeOffBalancePanel = true;
			FilterPanel1.DisplayReportButtons = true;
			// ScriptTimeout is in seconds, so a request may run for up to an hour, which leaves
			// room for reports over many employees.
			Server.ScriptTimeout = 3600;

			// On postback nothing is rebuilt here; the filter panel's Generate or CSV event,
			// raised after Load, drives the work instead.
			if(!IsPostBack)
			{
				this.SetTextInPage();


				spnGroupAccess.Visible = true;
				spnTopCap.Visible = false;
				spnBottomCap.Visible = false;
				FilterPanel1.CSVEnabled = false;
				FilterPanel1.PrintEnabled = false;
				// The first view shows the report at once for whatever users the filter panel
				// selects by default, with CSV and print disabled until DisplayReport enables
				// them.
				selectedUsers = FilterPanel1.GetSelectedUsers();
				this.DisplayReport();
			}
		}

		#endregion

		#region Common Routines


		/// <summary>
		/// Tells the help system which topic belongs to this page.
		/// </summary>
		public override HelpContext.Id HelpContext()
		{
			return Belveren.WTO.UI.Help.HelpContext.Id.TimeOffBalanceReportAsOf;
		}

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent must run before base.OnInit, because base.OnInit raises the Init
			// event and the Init handler is only attached inside InitializeComponent.
			base.OnInit(e);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{			
			this.RptReport.ItemDataBound+=new RepeaterItemEventHandler(RptReport_ItemDataBound);
			this.Error += new EventHandler(this.TimeOffBalanceReport_Error);
			this.Unload+=new EventHandler(TimeOffBalanceReportAsOf_Unload);
			this.Load += new EventHandler(this.Page_Load);
			this.Init += new System.EventHandler(this.TimeOffBalanceReport_Init);
		}
		
		/// <summary>
		/// Releases the shared accrual table at the end of the request; the null check covers
		/// requests where GetReportData found no users and never assigned it.
		/// </summary>
		void TimeOffBalanceReportAsOf_Unload(object sender,EventArgs e)
		{
			if(timeOffDetails != null)
			{
				timeOffDetails.Dispose();
			}
		}

		/// <summary>
		/// Generate button handler: re-reads the employee selection from the filter panel so that
		/// DisplayReport binds the current choice rather than the one from the last request.
		/// </summary>
		private void FilterPanel1_GenerateClickEvent()
		{
			selectedUsers = FilterPanel1.GetSelectedUsers();
			DisplayReport();
		}

		/// <summary>
		/// Turns a days-based header label into the label for the chosen tracking type, so that
		/// hours columns get their own wording; used for every hours column in the grid and the
		/// CSV.
		/// </summary>
		string ReturnFormattedColumnName(string columnName)
		{
			return MyTimeOffStatusRepository.GetColumnNamesAsPerTrackingType(columnName,Convert.ToInt32(FilterPanel1.BalanceReportingType));
		}

		/// <summary>
		/// Builds the CSV version of the report. The column list is fixed first, then each employee
		/// adds detail rows, an optional total row and a blank separator row, followed by an
		/// optional grand total and legend. GetReportData runs before any employee is processed
		/// because ReturnTimeOffBalance filters its table.
		/// </summary>
		private void FilterPanel1_CSVClickEvent()
		{
			selectedUsers = FilterPanel1.GetSelectedUsers();
			DataTable tempCSVTable;
			DataTable tempCSVTotal;

			// Marks whether the current employee's name has already been written; the name goes on
			// that employee's first CSV row only, and the counter is reset after each employee.
			int counterForUserName = 0;

			this.GetReportData();
			DateTime tempJoinDate;

			GlobalizationHelper globalizationHelper = this.GetGlobalizationHelper();
			DataTable dtUsers = new DataTable();

			ArrayList arlCols = new ArrayList();

			arlCols.Add(globalizationHelper.GetUIString("LblERUser"));
			arlCols.Add(globalizationHelper.GetUIString("LblTimeOffType"));

			int displayType = Convert.ToInt32(FilterPanel1.BalanceReportingType);

			// An as-of date after today switches every header to the projected labels, since the
			// balances are then forecasts rather than recorded values.
			if(FilterPanel1.BalanceAsOfDate<=DateTime.Today)
			{			
				// Days mode writes two value columns, hours mode writes the same two with
				// tracking-type wording, and the both mode writes all four in the order days
				// taken, hours taken, days remaining, hours remaining.
				if(displayType==DAYS_DISPLAY_TYPE)
				{
					arlCols.Add(globalizationHelper.GetUIString("LblDaysTaken"));
					arlCols.Add(globalizationHelper.GetUIString("LblDaysRemaining"));					
				}
				else if(displayType==HOURS_DISPLAY_TYPE)
				{
					arlCols.Add(ReturnFormattedColumnName(globalizationHelper.GetUIString("LblDaysTaken")));
					arlCols.Add(ReturnFormattedColumnName(globalizationHelper.GetUIString("LblDaysRemaining")));					
				}
				else
				{
					arlCols.Add(globalizationHelper.GetUIString("LblDaysTaken"));
					arlCols.Add(ReturnFormattedColumnName(globalizationHelper.GetUIString("LblDaysTaken")));
					arlCols.Add(globalizationHelper.GetUIString("LblDaysRemaining"));
					arlCols.Add(ReturnFormattedColumnName(globalizationHelper.GetUIString("LblDaysRemaining")));					
				}
			}
			else
			{
				if(displayType==DAYS_DISPLAY_TYPE)
				{
					arlCols.Add(globalizationHelper.GetUIString("LblProjectedDaysTaken"));
					arlCols.Add(globalizationHelper.GetUIString("LblProjectedDaysRemaining"));					
				}
				else if(displayType==HOURS_DISPLAY_TYPE)
				{
					arlCols.Add(ReturnFormattedColumnName(globalizationHelper.GetUIString("LblProjectedDaysTaken")));
					arlCols.Add(ReturnFormattedColumnName(globalizationHelper.GetUIString("LblProjectedDaysRemaining")));					
				}
				else
				{
					arlCols.Add(globalizationHelper.GetUIString("LblProjectedDaysTaken"));
					arlCols.Add(ReturnFormattedColumnName(globalizationHelper.GetUIString("LblProjectedDaysTaken")));
					arlCols.Add(globalizationHelper.GetUIString("LblProjectedDaysRemaining"));
					arlCols.Add(ReturnFormattedColumnName(globalizationHelper.GetUIString("LblProjectedDaysRemaining")));					
				}
			}

            // The liability column exists only for users allowed to see it; the rows below add a
            // liability value only under the same condition, so the columns and the values stay in
            // step.
            if( isLiabilityVisible)
            {
                arlCols.Add(globalizationHelper.GetUIString("Liability"));
            }

			DTOToDataTableConverter dtoToDataTable = new DTOToDataTableConverter();
			// Creates the export table's columns from the header strings. Every ReportDisplayItems
			// added later uses one of these same header strings for its column.
			dtUsers=dtoToDataTable.SetColumnNames(dtUsers,arlCols);	
		
			// Counts employees that produced at least one balance row; the grand total row is only
			// written when more than one did.
			int counterForValidDataTable = 0;
			
			if(selectedUsers.Length>0)
			{
				allDisplayName = GetEmployeeDisplayNames(selectedUsers);
			
				foreach (Employee employee in selectedUsers)
				{
					string disabledEmployee = String.Empty;
					ArrayList arlReportHeaders = new ArrayList();
					// Fresh per-employee tables with the same columns the HTML path uses, so
					// ReturnTimeOffBalance and ReturnTotalDataGrid can fill them the same way.
					tempCSVTable = new DataTable();
					this.SetColumnsToTable(tempCSVTable);

					tempCSVTotal = new DataTable();
					this.SetColumnsToTotalTable(tempCSVTotal);
					tempJoinDate = employee.JoiningDate;
					if(!employee.Enabled)
					{
						disabledEmployee = "Y";
					}

                    // "-1" in the filter means all types: every type id in the panel's list is
                    // processed except the "-1" entry itself, giving one row per type that has
                    // data.
                    if (FilterPanel1.TimeOffTypeBalance.Equals("-1"))
                    {
                        ArrayList alliTimeOffTypes = FilterPanel1.AllTimeOffTypeBalance;
                        foreach (string timeOffTypeBalanceId in alliTimeOffTypes)
                        {
                            if (!timeOffTypeBalanceId.Equals("-1"))
                            {
                                ReturnTimeOffBalance((string)employee.Identity, timeOffTypeBalanceId, tempJoinDate, FilterPanel1.BalanceAsOfDate, tempCSVTable, disabledEmployee, employee.JoiningDate);
                            }
                        }
                    }
                    else
                    {
					    ReturnTimeOffBalance((string)employee.Identity,FilterPanel1.TimeOffTypeBalance,tempJoinDate,FilterPanel1.BalanceAsOfDate,tempCSVTable,disabledEmployee,employee.JoiningDate);
                    }

					string tempUserName = String.Empty;
					if(tempCSVTable.Rows.Count>0)
					{
						counterForValidDataTable =counterForValidDataTable+ 1;
					}

					// Each detail row becomes one CSV line; arlReportHeaders is not cleared inside
					// this loop, so each SourceToTargetMap call receives the items gathered so far
					// for this employee.
					foreach(DataRow timeOffDetailsRow in tempCSVTable.Rows)
					{
						if(counterForUserName==Constants.ZERO)
						{
							// The display name is made CSV-safe, and a trailing " *" marks
							// disabled employees, which also turns on the legend row at the end.
							tempUserName = ReturnCSVFormatedString(allDisplayName[employee.User.UserName].ToString());
							if(!employee.Enabled)
							{
								tempUserName += " *";
								this.showDisabledLegend = true;                                
							}
							counterForUserName+=1;
						}
						else
						{
							tempUserName = "";
						}

						arlReportHeaders.Add(new ReportDisplayItems(globalizationHelper.GetUIString("LblERUser"),tempUserName));
						arlReportHeaders.Add(new ReportDisplayItems(globalizationHelper.GetUIString("LblTimeOffType"),ReturnCSVFormatedString(timeOffDetailsRow["TimeOffType"].ToString())));
                        if ( isLiabilityVisible)
                        {
                            arlReportHeaders.Add(new ReportDisplayItems(globalizationHelper.GetUIString("Liability"),ReturnFormattedLiability(timeOffDetailsRow["CostPerHour"].ToString())));
                        }
						// Same header choice as the column setup above, so each value lands under
						// the header created for it.
						if(FilterPanel1.BalanceAsOfDate<=DateTime.Today)
						{			
							if(displayType==DAYS_DISPLAY_TYPE)
							{
								arlReportHeaders.Add(new ReportDisplayItems(globalizationHelper.GetUIString("LblDaysTaken"),timeOffDetailsRow["DaysTaken"].ToString()));
								arlReportHeaders.Add(new ReportDisplayItems(globalizationHelper.GetUIString("LblDaysRemaining"),timeOffDetailsRow["DaysRemaining"].ToString()));					
							}
							else if(displayType==HOURS_DISPLAY_TYPE)
							{
								arlReportHeaders.Add(new ReportDisplayItems(ReturnFormattedColumnName(globalizationHelper.GetUIString("LblDaysTaken")),timeOffDetailsRow["HoursTaken"].ToString()));
								arlReportHeaders.Add(new ReportDisplayItems(ReturnFormattedColumnName(globalizationHelper.GetUIString("LblDaysRemaining")),timeOffDetailsRow["HoursRemaining"].ToString()));				
							}
							else
							{
								arlReportHeaders.Add(new ReportDisplayItems(globalizationHelper.GetUIString("LblDaysTaken"),timeOffDetailsRow["DaysTaken"].ToString()));
								arlReportHeaders.Add(new ReportDisplayItems(globalizationHelper.GetUIString("LblDaysRemaining"),timeOffDetailsRow["DaysRemaining"].ToString()));
								arlReportHeaders.Add(new ReportDisplayItems(ReturnFormattedColumnName(globalizationHelper.GetUIString("LblDaysTaken")),timeOffDetailsRow["HoursTaken"].ToString()));
								arlReportHeaders.Add(new ReportDisplayItems(ReturnFormattedColumnName(globalizationHelper.GetUIString("LblDaysRemaining")),timeOffDetailsRow["HoursRemaining"].ToString()));
							}
						}
						else
						{
							if(displayType==DAYS_DISPLAY_TYPE)
							{
								arlReportHeaders.Add(new ReportDisplayItems(globalizationHelper.GetUIString("LblProjectedDaysTaken"),timeOffDetailsRow["DaysTaken"].ToString()));
								arlReportHeaders.Add(new ReportDisplayItems(globalizationHelper.GetUIString("LblProjectedDaysRemaining"),timeOffDetailsRow["DaysRemaining"].ToString()));					
							}
							else if(displayType==HOURS_DISPLAY_TYPE)
							{
								arlReportHeaders.Add(new ReportDisplayItems(ReturnFormattedColumnName(globalizationHelper.GetUIString("LblProjectedDaysTaken")),timeOffDetailsRow["HoursTaken"].ToString()));
								arlReportHeaders.Add(new ReportDisplayItems(ReturnFormattedColumnName(globalizationHelper.GetUIString("LblProjectedDaysRemaining")),timeOffDetailsRow["HoursRemaining"].ToString()));					
							}
							else
							{
								arlReportHeaders.Add(new ReportDisplayItems(globalizationHelper.GetUIString("LblProjectedDaysTaken"),timeOffDetailsRow["DaysTaken"].ToString()));
								arlReportHeaders.Add(new ReportDisplayItems(globalizationHelper.GetUIString("LblProjectedDaysRemaining"),timeOffDetailsRow["DaysRemaining"].ToString()));
								arlReportHeaders.Add(new ReportDisplayItems(ReturnFormattedColumnName(globalizationHelper.GetUIString("LblProjectedDaysTaken")),timeOffDetailsRow["HoursTaken"].ToString()));
								arlReportHeaders.Add(new ReportDisplayItems(ReturnFormattedColumnName(globalizationHelper.GetUIString("LblProjectedDaysRemaining")),timeOffDetailsRow["HoursRemaining"].ToString()));					
							}
						}

						dtUsers = dtoToDataTable.SourceToTargetMap(dtUsers,arlReportHeaders);
					}
					
					// ReturnTotalDataGrid always adds exactly one total row, even for an employee
					// with no detail rows, so reading Rows[0] right after it is safe. That row's
					// liability is "--" when no row carried a liability.
					arlReportHeaders.Clear();
					this.ReturnTotalDataGrid(tempCSVTable,tempCSVTotal,tempUserName);
					AddGrandTotalforLiability(tempCSVTotal.Rows[0]["CostPerHourTotal"].ToString());
					
					// The total row is written only when the employee has more than one detail
					// row; with a single row it would just repeat that row.
					if(tempCSVTotal.Rows.Count>0 && tempCSVTable.Rows.Count>1)
					{
                        arlReportHeaders.Add(new ReportDisplayItems(globalizationHelper.GetUIString("LblTimeOffType"), globalizationHelper.GetUIString("LblBalanceTot")));
                        if (isLiabilityVisible)
                        {
                            arlReportHeaders.Add(new ReportDisplayItems(globalizationHelper.GetUIString("Liability"), ReturnFormattedLiability(tempCSVTotal.Rows[0]["CostPerHourTotal"].ToString())));
                        }

                        if (FilterPanel1.BalanceAsOfDate <= DateTime.Today)
						{			
							if(displayType==DAYS_DISPLAY_TYPE)
							{
								arlReportHeaders.Add(new ReportDisplayItems(globalizationHelper.GetUIString("LblDaysTaken"),tempCSVTotal.Rows[0]["DaysTakenTotal"].ToString()));
								arlReportHeaders.Add(new ReportDisplayItems(globalizationHelper.GetUIString("LblDaysRemaining"),tempCSVTotal.Rows[0]["DaysRemainingTotal"].ToString()));					
							}
							else if(displayType==HOURS_DISPLAY_TYPE)
							{
								arlReportHeaders.Add(new ReportDisplayItems(ReturnFormattedColumnName(globalizationHelper.GetUIString("LblDaysTaken")),tempCSVTotal.Rows[0]["HoursTakenTotal"].ToString()));
								arlReportHeaders.Add(new ReportDisplayItems(ReturnFormattedColumnName(globalizationHelper.GetUIString("LblDaysRemaining")),tempCSVTotal.Rows[0]["HoursRemainingTotal"].ToString()));				
							}
							else
							{
								arlReportHeaders.Add(new ReportDisplayItems(globalizationHelper.GetUIString("LblDaysTaken"),tempCSVTotal.Rows[0]["DaysTakenTotal"].ToString()));
								arlReportHeaders.Add(new ReportDisplayItems(globalizationHelper.GetUIString("LblDaysRemaining"),tempCSVTotal.Rows[0]["DaysRemainingTotal"].ToString()));
								arlReportHeaders.Add(new ReportDisplayItems(ReturnFormattedColumnName(globalizationHelper.GetUIString("LblDaysTaken")),tempCSVTotal.Rows[0]["HoursTakenTotal"].ToString()));
								arlReportHeaders.Add(new ReportDisplayItems(ReturnFormattedColumnName(globalizationHelper.GetUIString("LblDaysRemaining")),tempCSVTotal.Rows[0]["HoursRemainingTotal"].ToString()));
							}
						}
						else
						{
							if(displayType==DAYS_DISPLAY_TYPE)
							{
								arlReportHeaders.Add(new ReportDisplayItems(globalizationHelper.GetUIString("LblProjectedDaysTaken"),tempCSVTotal.Rows[0]["DaysTakenTotal"].ToString()));
								arlReportHeaders.Add(new ReportDisplayItems(globalizationHelper.GetUIString("LblProjectedDaysRemaining"),tempCSVTotal.Rows[0]["DaysRemainingTotal"].ToString()));					
							}
							else if(displayType==HOURS_DISPLAY_TYPE)
							{
								arlReportHeaders.Add(new ReportDisplayItems(ReturnFormattedColumnName(globalizationHelper.GetUIString("LblProjectedDaysTaken")),tempCSVTotal.Rows[0]["HoursTakenTotal"].ToString()));
								arlReportHeaders.Add(new ReportDisplayItems(ReturnFormattedColumnName(globalizationHelper.GetUIString("LblProjectedDaysRemaining")),tempCSVTotal.Rows[0]["HoursRemainingTotal"].ToString()));					
							}
							else
							{
								arlReportHeaders.Add(new ReportDisplayItems(globalizationHelper.GetUIString("LblProjectedDaysTaken"),tempCSVTotal.Rows[0]["DaysTakenTotal"].ToString()));
								arlReportHeaders.Add(new ReportDisplayItems(globalizationHelper.GetUIString("LblProjectedDaysRemaining"),tempCSVTotal.Rows[0]["DaysRemainingTotal"].ToString()));
								arlReportHeaders.Add(new ReportDisplayItems(ReturnFormattedColumnName(globalizationHelper.GetUIString("LblProjectedDaysTaken")),tempCSVTotal.Rows[0]["HoursTakenTotal"].ToString()));
								arlReportHeaders.Add(new ReportDisplayItems(ReturnFormattedColumnName(globalizationHelper.GetUIString("LblProjectedDaysRemaining")),tempCSVTotal.Rows[0]["HoursRemainingTotal"].ToString()));					
							}
						}

						dtUsers = dtoToDataTable.SourceToTargetMap(dtUsers,arlReportHeaders);

					}
					// An empty row after each employee separates their block from the next one in
					// the CSV.
					ArrayList arlBlankRow = new ArrayList();
					arlBlankRow.Add(new ReportDisplayItems(globalizationHelper.GetUIString("LblERUser"),""));
					arlBlankRow.Add(new ReportDisplayItems(globalizationHelper.GetUIString("LblTimeOffType"),""));
					dtUsers = dtoToDataTable.SourceToTargetMap(dtUsers,arlBlankRow);
					counterForUserName=0;
				}
			}
			// Grand total row: the label goes under the remaining-days or remaining-hours header
			// and the summed liability under the liability header, or "--" when no employee had
			// numeric liability.
			if( isLiabilityVisible && counterForValidDataTable>1)
            {
                ArrayList reportGrandTotals = new ArrayList();

                string desiredHeader = string.Empty;
                if (FilterPanel1.BalanceAsOfDate <= DateTime.Today)
                {
                    // Days mode puts the label under the days-remaining column; hours and both
                    // modes put it under the tracking-type remaining column.
                    if (displayType == DAYS_DISPLAY_TYPE)
                    {
                        desiredHeader = globalizationHelper.GetUIString("LblDaysRemaining");
                    }
                    else
                    {
                        desiredHeader = ReturnFormattedColumnName(globalizationHelper.GetUIString("LblDaysRemaining"));
                    }
                }
                else
                {
                    if (displayType == DAYS_DISPLAY_TYPE)
                    {
                        desiredHeader = globalizationHelper.GetUIString("LblProjectedDaysRemaining");
                    }
                    else
                    {
                        desiredHeader = ReturnFormattedColumnName(globalizationHelper.GetUIString("LblProjectedDaysRemaining"));
                    }
                }

                String displayLiability = "--";
                if (displaytotalLiability)
                {
                    displayLiability = ReturnFormattedLiability(totalLiability.ToString());
                }
                reportGrandTotals.Add(new ReportDisplayItems(desiredHeader, globalizationHelper.GetUIString("LblGrandTotal")));
                reportGrandTotals.Add(new ReportDisplayItems(globalizationHelper.GetUIString("Liability"), displayLiability));
                dtUsers = dtoToDataTable.SourceToTargetMap(dtUsers, reportGrandTotals);
            }
			// showDisabledLegend may have been set by a disabled employee or a disabled time off
			// type, and either one adds this closing legend row.
			if(showDisabledLegend)
			{
				ArrayList arlDisabledLegend = new ArrayList();
				arlDisabledLegend.Add(new ReportDisplayItems(globalizationHelper.GetUIString("LblERUser"),globalizationHelper.GetUIString("LblDisabledDisplay")));
				arlDisabledLegend.Add(new ReportDisplayItems(globalizationHelper.GetUIString("LblTimeOffType"),""));
				dtUsers = dtoToDataTable.SourceToTargetMap(dtUsers,arlDisabledLegend);
			}

			// The exporter writes the table to a file named after the report; that file is then
			// saved on the application server under the same report name.
			PrintReportCSV printCSV = new PrintReportCSV();
			printCSV.PrintReport(dtUsers,"TimeOffBalance");

			//Once CSV is done, it needs to be saved on the application server if downloaded from the client side.
			SaveCSVFile(printCSV.FileName, "TimeOffBalance");
		}

		/// <summary>
		/// Relative address of this page, for other pages that link or redirect here.
		/// </summary>
		public static String URL()
		{
			return "TimeOffBalanceReportAsOf.aspx";
		}

		private void BtnSubmit_Click(object sender,ImageClickEventArgs e)
		{
		}

		/// <summary>
		/// Loads accrual data for all selected users from the beginning of time up to the as-of
		/// date, for all request sources. When no user is selected, timeOffDetails is left as it
		/// was.
		/// </summary>
		private void GetReportData()
		{
			String tempUserArray;
			StringBuilder strInUserList = FilterPanel1.GetSelectedUsersForReports();
			String tempString = FilterPanel1.GetSelectedTimeOffBalance;

			if(strInUserList.Length > 0)
			{
				// Removes the last two characters of the builder and puts a single quote in front,
				// and the result is passed as the user list to ReturnEmployeeTimeOffDetails.
				strInUserList.Remove(strInUserList.Length-Constants.TWO,Constants.TWO);
				tempUserArray = "'"+ strInUserList.ToString();					
				timeOffDetails = EmployeeAccrueResetRepository.ReturnEmployeeTimeOffDetails(tempUserArray.ToString(), tempString, 
					DateTime.MinValue, FilterPanel1.BalanceAsOfDate, Constants.AccrualRequestedFrom.All);
			} 
			
		}

        string ReturnLiability(string liability)
        {
            string liabilityValue = string.Empty;
            GlobalizationHelper globalizationHelper =  GetGlobalizationHelper();
            double dblLiability = Convert.ToDouble(liability);

            string dollarSymbol = globalizationHelper.GetUIString("DollarSign");
            if (dblLiability < 0)
            {
                liabilityValue = "-" + dollarSymbol + Math.Abs(dblLiability);
            }
            else
            {
                liabilityValue = dollarSymbol + Math.Abs(dblLiability);
            }
            return liabilityValue;
        }

        /// <summary>
        /// Passes "--" through unchanged and formats every other value with ReturnLiability; all
        /// liability shown or exported goes through here.
        /// </summary>
        string ReturnFormattedLiability(string liability)
        {
            if (liability != "--")
            {
                liability = ReturnLiability(liability);
            }
            return liability;
        }

        #region Display method to toggle between grand total visibility 
        /// <summary>
        /// Reports whether at least two outer repeater items are visible. Items for employees
        /// without data were hidden during binding and are not counted. For example, visible,
        /// hidden, visible gives true on the third item and stops.
        /// </summary>
        bool CheckReportRows()
        {
            int count = 0;
            bool showGrandTotal = false;
            foreach (RepeaterItem repeaterItems in RptReport.Items)
            {
                if (repeaterItems.Visible)
                {
                    ++count;
                }
                if (count > 1)
                {
                    showGrandTotal = true;
                    break;
                }
            }

            return showGrandTotal;
        }
        #endregion

        #region Method Display Report

		/// <summary>
		/// Shows a progress indicator, loads the data, binds the outer repeater, and then settles
		/// headers, grand total and legend. The code after DataBind depends on state (liability
		/// sums, isDataAvailable, showDisabledLegend) that is only filled while the repeater binds.
		/// </summary>
		private void DisplayReport()
		{
			GlobalizationHelper globalizationHelper = this.GetGlobalizationHelper();
			Belveren.Web.UI.WebControls.ProgressBar feedbackProgressBar = new Belveren.Web.UI.WebControls.ProgressBar();
			feedbackProgressBar.Title = globalizationHelper.GetUIString("TitleProductName");
			feedbackProgressBar.Text = globalizationHelper.GetUIString("TimeOffBalanceGenerateData");
			feedbackProgressBar.SrcImage = "images/loading.gif";
			feedbackProgressBar.ShowProgressBar(this);
			
			this.GetReportData();
			
			// Both dates are formatted with the user's date pattern but invariant culture, so
			// month names and digits do not follow the server's culture.
			lblReportDateValue.Text=DateTime.Today.ToString(UserDateFormat,DateTimeFormatInfo.InvariantInfo);
			LblAsOfDateValue.Text = FilterPanel1.BalanceAsOfDate.ToString(UserDateFormat,DateTimeFormatInfo.InvariantInfo);
			LblTimeOffTypeValue.Text = FilterPanel1.TimeOffTypeFromTimeOffBalancePanel;

			// With no selected users the source stays null, DataBind produces no items,
			// isDataAvailable stays false, and the no-data label is shown.
			this.RptReport.DataSource = null;
			if(selectedUsers.Length>0)
			{
				allDisplayName = GetEmployeeDisplayNames(selectedUsers);
				this.RptReport.DataSource = selectedUsers;
			}

			this.RptReport.DataBind();
			this.Panel1.Visible = true;
			this.LblNoData.Visible = false;
			FilterPanel1.CSVEnabled = true;
			FilterPanel1.PrintEnabled = true;
			SetWidthAsPerDisplay();
			SetVisibilityOfHeaders();

            // Read here, after DataBind, because RptReport_ItemDataBound accumulates
            // totalLiability per employee during binding.
            LblGrandTotalLiability.Text = "--";
            if (displaytotalLiability)
            {
                LblGrandTotalLiability.Text = ReturnFormattedLiability(totalLiability.ToString());
            }

			if(isDataAvailable) 
			{
				LblNoData.Visible=false;
                // The grand total area is shown only when liability is visible and at least two
                // employees produced rows, since one employee's own total already covers that
                // case.
                DivGrandTotal.Visible = (isLiabilityVisible && CheckReportRows()) ? true : false;
            }
			else 
			{
				LblNoData.Visible=true;
				DivGrandTotal.Visible = false;
			}

			feedbackProgressBar.HideProgressBar(this);

			if (showDisabledLegend)
			{
				LblDisabledDisplay.Visible = true;
			}
			else
			{
				LblDisabledDisplay.Visible = false;
			}
		}

		/// <summary>
		/// Computes one balance row for one employee and time off type as of endDate and appends it
		/// to gridTable. It returns without adding a row when the type is unknown to the filter
		/// panel, when accrual dates are not allowed, or when no report values come back. startDate
		/// is replaced by the value ReturnAccrualArray returns through its out parameter.
		/// </summary>
		private void ReturnTimeOffBalance(string employeeId,string timeOffTypeId, DateTime startDate,DateTime endDate,DataTable gridTable, String employeeDisabled, DateTime joinDate)
		{
			double hoursPerDay;
			double daysTaken = 0;
			ReportTimeoffBalance DailyBalanceReport = null;

			bool flagAllowedDates;
			StringBuilder filterString = new StringBuilder();

			// Selects the employee's rows for this type in timeOffDetails, sorted so that accrual
			// entries come in AllowedAsOf order.
			filterString.Append("EmployeeId = '" );
			filterString.Append(employeeId);
			filterString.Append("' and ExceptionTypeId ='");
			filterString.Append(timeOffTypeId);
			filterString.Append("'");
			String sortString = @"EmployeeId ASC, 
				ExceptionTypeId ASC, AllowedAsOf ASC";

			TimeOffDetails timeOffDetailsFromUserControl = this.FilterPanel1.GetTimeOffDetails(timeOffTypeId);

			if(timeOffDetailsFromUserControl==null)
			{
				return;
			}

			DataRow rowTimeOffDetails = gridTable.NewRow();

			//returns time off balance as per settings. empty array if settings not configured.

			int addToFirst=-1;
			// addToFirst is only filled as an out value here; the accrual array, the allowed flag
			// and the effective start date are what the following steps use.
			AccrueResetDays[] dailyAccrual = EmployeeAccrueResetRepository.ReturnAccrualArray(this.timeOffDetails,filterString.ToString(),sortString,endDate,
				employeeId,timeOffTypeId,out flagAllowedDates,out startDate, out addToFirst);

			if(!flagAllowedDates)
			{
				return;
			}	
			
			DailyBalanceReport = EmployeeAccrueResetRepository.GetReportValues(employeeId,timeOffTypeId,dailyAccrual,startDate,endDate, Constants.AccrualRequestedFrom.All, false, false);

			if(DailyBalanceReport == null)
			{
				return;
			}

			// Reached only when a real report exists, so the page knows there is something to
			// show.
			this.isDataAvailable = true;
			hoursPerDay = DailyBalanceReport.HoursPerDay;
			daysTaken = MyTimeOffStatusRepository.ReturnDaysTaken(DailyBalanceReport);
			
			// Remaining values go through the repository's rounding and tracking-type formatting,
			// which can give "--"; the liability and total logic treat "--" as having no value.
			rowTimeOffDetails["DaysRemaining"] = MyTimeOffStatusRepository.GetRoundedDayValues(MyTimeOffStatusRepository.ReturnDaysRemaining(DailyBalanceReport),true);
			rowTimeOffDetails["HoursRemaining"] = MyTimeOffStatusRepository.GetDisplayValuesAsPerTrackingType(MyTimeOffStatusRepository.ReturnDaysRemaining(DailyBalanceReport),Convert.ToInt32(FilterPanel1.BalanceReportingType),hoursPerDay,true);

            // Liability needs numeric remaining days and hours and a configured cost; a
            // CostPerHour of -1 means no cost, and the cell then holds "--" so that totals skip
            // it.
            if ( rowTimeOffDetails["DaysRemaining"].ToString() != "--" && rowTimeOffDetails["HoursRemaining"].ToString() != "--" && DailyBalanceReport.CostPerHour != -1)
            {
                double liability = MyTimeOffStatusRepository.CalculateLiablity(DailyBalanceReport.DaysRemaining, DailyBalanceReport.HoursPerDay, DailyBalanceReport.CostPerHour, true);
                rowTimeOffDetails["CostPerHour"] = liability.ToString();
            }
            else
            {
                rowTimeOffDetails["CostPerHour"] = "--";
            }
            
			// Days taken is formatted the same way as the remaining values, and
			// ReturnTotalDataGrid later converts both taken columns straight to double.
			rowTimeOffDetails["DaysTaken"] = MyTimeOffStatusRepository.GetRoundedDayValues(daysTaken.ToString(),true);
			rowTimeOffDetails["HoursTaken"] = MyTimeOffStatusRepository.GetDisplayValuesAsPerTrackingType(daysTaken.ToString(),Convert.ToInt32(FilterPanel1.BalanceReportingType),hoursPerDay,true);
			rowTimeOffDetails["EmployeeDisabled"]=employeeDisabled;
			// "Y" marks the row so that binding can grey the name, and it also turns on the
			// legend.
			if(employeeDisabled.Equals("Y"))
			{
				this.showDisabledLegend=true;
			}
			StringBuilder timeOffName = new StringBuilder();
			timeOffName.Append(timeOffDetailsFromUserControl.TimeOffName);
			// Disabled types get a trailing "*" on their name and a "Y" flag so that the nested
			// repeater greys them.
			if(!timeOffDetailsFromUserControl.Enabled)
			{
				rowTimeOffDetails["TimeOffTypeDisabled"]="Y";
				timeOffName.Append("*");
				this.showDisabledLegend=true;
			}
			rowTimeOffDetails["TimeOffType"] = timeOffName.ToString();
			gridTable.Rows.Add(rowTimeOffDetails);
		}

		/// <summary>
		/// Column layout of a per-employee detail table, shared by the HTML and CSV paths.
		/// ReturnTimeOffBalance, ReturnTotalDataGrid and the nested repeater read these names, so
		/// renaming one breaks all of them.
		/// </summary>
		private void SetColumnsToTable(DataTable balanceTable)
		{
			DataColumn columnEmployeeName = new DataColumn("EmployeeName");
			DataColumn columnTimeOffType = new DataColumn("TimeOffType");
			DataColumn columnDaysTaken = new DataColumn("DaysTaken");
			DataColumn columnHoursTaken = new DataColumn("HoursTaken");
			DataColumn columnDaysRemaining = new DataColumn("DaysRemaining");
			DataColumn columnHoursRemaining = new DataColumn("HoursRemaining");
			DataColumn columnEmployeeDisabled = new DataColumn("EmployeeDisabled");
			DataColumn columnTimeOffTypeDisabled = new DataColumn("TimeOffTypeDisabled");
            DataColumn columnCostPerHour = new DataColumn("CostPerHour");
			balanceTable.Columns.Add(columnEmployeeName);
			balanceTable.Columns.Add(columnTimeOffType);
			balanceTable.Columns.Add(columnDaysTaken);
			balanceTable.Columns.Add(columnHoursTaken);
			balanceTable.Columns.Add(columnDaysRemaining);
			balanceTable.Columns.Add(columnHoursRemaining);
            balanceTable.Columns.Add(columnEmployeeDisabled);
            balanceTable.Columns.Add(columnTimeOffTypeDisabled);
            balanceTable.Columns.Add(columnCostPerHour);
		}

		/// <summary>
		/// Fills one detail line of an employee's nested repeater from its DataRowView and shows
		/// only the columns that match the display type. Header and item/alternating rows are
		/// separated by IsRowAnItem, so the labels are only looked up where they exist.
		/// </summary>
		private void RptTimeOffDetails_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			int tempDisplayType=Convert.ToInt32(FilterPanel1.BalanceReportingType);
			if(IsRowAnItem(e))
			{
				//read data source
				DataRowView rowTimeOffDetails = (DataRowView)e.Item.DataItem;

				//Display all the values following the lists, to show their usage.
				Label lblTimeOffType = (Label)e.Item.FindControl("LblTimeOffTypeDisp");
				Label lblDaysTaken = (Label)e.Item.FindControl("LblDaysTakenDisp");
				Label lblHoursTaken = (Label)e.Item.FindControl("LblHoursTakenDisp");
				// The found label is stored in the page-level LblDaysRemainingDisp field rather
				// than a local, so that field ends up pointing at the most recently bound row's
				// label.
				LblDaysRemainingDisp = (Label)e.Item.FindControl("LblDaysRemainingDisp");
				Label lblHoursRemaining = (Label)e.Item.FindControl("LblHoursRemainingDisp");
				Label lblLiability = (Label)e.Item.FindControl("LblLiabilityDisp");
				Label lblEmpName = (Label)e.Item.FindControl("LblEmployeeName");
				
				lblTimeOffType.Text = rowTimeOffDetails["TimeOffType"].ToString();
				lblDaysTaken.Text = rowTimeOffDetails["DaysTaken"].ToString();
				lblHoursTaken.Text = rowTimeOffDetails["HoursTaken"].ToString();
				LblDaysRemainingDisp.Text = rowTimeOffDetails["DaysRemaining"].ToString();
				lblHoursRemaining.Text = rowTimeOffDetails["HoursRemaining"].ToString();
				// The employee name is HTML-encoded before display; only the first row of each
				// employee carries it, since ReturnTotalDataGrid blanked the rest.
				lblEmpName.Text = Server.HtmlEncode(rowTimeOffDetails["EmployeeName"].ToString());
				lblLiability.Text = ReturnFormattedLiability(rowTimeOffDetails["CostPerHour"].ToString());              
                
                HtmlTableCell Liability=(HtmlTableCell)e.Item.FindControl("LiabilityValue");
                Liability.Visible = isLiabilityVisible;

				if(rowTimeOffDetails["EmployeeDisabled"].ToString().Equals("Y"))
				{
					lblEmpName.CssClass="DisabledText";
				}
				if(rowTimeOffDetails["TimeOffTypeDisabled"].ToString().Equals("Y"))
				{
					lblTimeOffType.CssClass="DisabledText";
				}

				HtmlTableCell DaysTakenColumn =(HtmlTableCell)e.Item.FindControl("DaysTakenColumn");
				HtmlTableCell HoursTakenColumn =(HtmlTableCell)e.Item.FindControl("HoursTakenColumn");
				HtmlTableCell DaysRemainingColumn =(HtmlTableCell)e.Item.FindControl("DaysRemainingColumn");
				HtmlTableCell HoursRemainingColumn =(HtmlTableCell)e.Item.FindControl("HoursRemainingColumn");
				// Days columns show in days and both modes, hours columns in hours and both modes;
				// the same rule is applied to the headers and to the total row.
				DaysTakenColumn.Visible = (tempDisplayType==DAYS_DISPLAY_TYPE || tempDisplayType==DAYS_HOURS_DISPLAY_TYPE)?true:false;
				HoursTakenColumn.Visible = (tempDisplayType==HOURS_DISPLAY_TYPE || tempDisplayType==DAYS_HOURS_DISPLAY_TYPE)?true:false;
				DaysRemainingColumn.Visible= (tempDisplayType==DAYS_DISPLAY_TYPE || tempDisplayType==DAYS_HOURS_DISPLAY_TYPE)?true:false;
				HoursRemainingColumn.Visible= (tempDisplayType==HOURS_DISPLAY_TYPE || tempDisplayType==DAYS_HOURS_DISPLAY_TYPE)?true:false;


			}
		}

		/// <summary>
		/// Column layout of the single-row total table that ReturnTotalDataGrid fills; "Total"
		/// holds the localized label, and the rest hold sums or "--".
		/// </summary>
		private void SetColumnsToTotalTable(DataTable totalTable)
		{
			DataColumn columnEmployeeName = new DataColumn("Total");
			DataColumn columnDaysTakenTotal = new DataColumn("DaysTakenTotal");
			DataColumn columnHoursTakenTotal = new DataColumn("HoursTakenTotal");
			DataColumn columnDaysRemainingTotal = new DataColumn("DaysRemainingTotal");
			DataColumn columnHoursRemainingTotal = new DataColumn("HoursRemainingTotal");
            DataColumn columnLiabilityTotal = new DataColumn("CostPerHourTotal");
			totalTable.Columns.Add(columnEmployeeName);
			totalTable.Columns.Add(columnDaysTakenTotal);
			totalTable.Columns.Add(columnHoursTakenTotal);
			totalTable.Columns.Add(columnDaysRemainingTotal);
			totalTable.Columns.Add(columnHoursRemainingTotal);
            totalTable.Columns.Add(columnLiabilityTotal);
		}

		/// <summary>
		/// Sets header texts and visibility to match the as-of date and display type, and sizes the
		/// grand total cell. Called from DisplayReport after binding.
		/// </summary>
		void SetVisibilityOfHeaders()
		{
			int tempDisplayType = Convert.ToInt32(FilterPanel1.BalanceReportingType);
			GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
			if(FilterPanel1.BalanceAsOfDate<=DateTime.Today)
			{			
				LblDaysTaken.Text = globalizationHelper.GetUIString("LblDaysTaken");				
				LblHoursTaken.Text = ReturnFormattedColumnName(globalizationHelper.GetUIString("LblDaysTaken"));				
				LblDaysRemaining.Text = globalizationHelper.GetUIString("LblDaysRemaining");				
				LblHoursRemaining.Text = ReturnFormattedColumnName(globalizationHelper.GetUIString("LblDaysRemaining"));				
			}
			else
			{
				// For future dates the projected labels get a line break after "Projected Days";
				// this only changes label text that contains exactly that English phrase.
				LblDaysTaken.Text = globalizationHelper.GetUIString("LblProjectedDaysTaken").Replace("Projected Days","Projected Days <br>");				
				LblHoursTaken.Text = ReturnFormattedColumnName(globalizationHelper.GetUIString("LblProjectedDaysTaken").Replace("Projected Days","Projected Days <br>"));				
				LblDaysRemaining.Text = globalizationHelper.GetUIString("LblProjectedDaysRemaining").Replace("Projected Days","Projected Days <br>");			
				LblHoursRemaining.Text = ReturnFormattedColumnName(globalizationHelper.GetUIString("LblProjectedDaysRemaining").Replace("Projected Days","Projected Days <br>"));				
			}


			//Set header visibility as per display chosen.
			DaysTakenHeader.Visible = (tempDisplayType==DAYS_DISPLAY_TYPE || tempDisplayType==DAYS_HOURS_DISPLAY_TYPE)?true:false;
			HoursTakenHeader.Visible = (tempDisplayType==HOURS_DISPLAY_TYPE || tempDisplayType==DAYS_HOURS_DISPLAY_TYPE)?true:false;
			DaysRemainingHeader.Visible = (tempDisplayType==DAYS_DISPLAY_TYPE || tempDisplayType==DAYS_HOURS_DISPLAY_TYPE)?true:false;
			HoursRemainingHeader.Visible = (tempDisplayType==HOURS_DISPLAY_TYPE || tempDisplayType==DAYS_HOURS_DISPLAY_TYPE)?true:false;
            
            //Liability
            GrandTotalLiability.Visible = isLiabilityVisible;
            
            //Grand Total Values
            LblGrandTotalHoursRemaining.Text = globalizationHelper.GetUIString("LblGrandTotal");
			// The grand total cell spans more columns when both days and hours columns are visible
			// than when only one set is.
			if(tempDisplayType==DAYS_HOURS_DISPLAY_TYPE)
			{
				GrandTotalLiability.ColSpan = Constants.SEVEN;
			}
			else
			{
				GrandTotalLiability.ColSpan = Constants.FIVE;
			}

			LblTimeOffTypeHeader.Text = globalizationHelper.GetUIString("LblTimeOffType");
			// Each space in the employee header becomes a line break, so a multi-word label stacks
			// vertically.
			LblEmployee.Text = globalizationHelper.GetUIString("LblERUser").Replace(" "," <br> ");



		}

		/// <summary>
		/// Handles one employee of the outer repeater: builds that employee's detail rows, hides
		/// the item when there are none, totals them, adds to the liability grand total, and binds
		/// the nested detail repeater. A total line is shown only when more than one type row
		/// exists.
		/// </summary>
		private void RptReport_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			GlobalizationHelper globalizationHelper = this.GetGlobalizationHelper();
			int tempDisplayType=Convert.ToInt32(FilterPanel1.BalanceReportingType);
			if(IsRowAnItem(e))
			{
				Employee employee;
				DataTable timeOffDetailsGrid = new DataTable();
				DataTable totalTimeOffDetailsGrid = new DataTable();
				SetColumnsToTotalTable(totalTimeOffDetailsGrid);
				string disabledEmployee = "N";
				string employeeDisplayName = string.Empty;

				Label lblTimeOffType =(Label)e.Item.FindControl("LblTimeOffTypeDispTotal");
				Label lblDaysTaken =(Label)e.Item.FindControl("LblDaysTakenDispTotal");
				Label lblHoursTaken =(Label)e.Item.FindControl("LblHoursTakenDispTotal");
				Label lblDaysRemaining =(Label)e.Item.FindControl("LblDaysRemainingDispTotal");
				Label lblHoursRemaining =(Label)e.Item.FindControl("LblHoursRemainingDispTotal");
				Label lblLiability =(Label)e.Item.FindControl("LblLiabilityDispTotal");
				Repeater rptTimeOffDetails =(Repeater)e.Item.FindControl("RptTimeOffDetails");
				HtmlGenericControl divTotal = (HtmlGenericControl)e.Item.FindControl("DivTotal");

				employee = (Employee)e.Item.DataItem;
                
                HtmlTableCell liabilityDiv =(HtmlTableCell)e.Item.FindControl("LiabilityTotal");
                liabilityDiv.Visible = isLiabilityVisible;

                // A null data item hides the line instead of failing on the name lookup below.
                if (employee == null)
                {
                    e.Item.Visible = false;
                    return;
                }

				// The display name comes from allDisplayName, which DisplayReport filled before
				// binding; a disabled employee gets " *" and the "Y" flag passed to each row.
				employeeDisplayName = allDisplayName[employee.User.UserName].ToString();
				if(!employee.Enabled)
				{
					employeeDisplayName += " *";
					disabledEmployee="Y";
				}

				DateTime tempJoinDate = employee.JoiningDate;

				this.SetColumnsToTable(timeOffDetailsGrid);
                if (FilterPanel1.TimeOffTypeBalance.Equals("-1"))
                {
                    ArrayList alliTimeOffTypes = FilterPanel1.AllTimeOffTypeBalance;
                    foreach (string timeOffTypeBalanceId in alliTimeOffTypes)
                    {
                        if (!timeOffTypeBalanceId.Equals("-1"))
                        {
                            ReturnTimeOffBalance((string)employee.Identity, timeOffTypeBalanceId, tempJoinDate, FilterPanel1.BalanceAsOfDate, timeOffDetailsGrid, disabledEmployee, employee.JoiningDate);
                        }
                    }
                }
                else
                {
				    ReturnTimeOffBalance((string)employee.Identity,FilterPanel1.TimeOffTypeBalance,tempJoinDate,FilterPanel1.BalanceAsOfDate,timeOffDetailsGrid,disabledEmployee,employee.JoiningDate);
                }

				// Employees with no computable balance are hidden. Hidden items do not count in
				// CheckReportRows, and this early return skips the liability accumulation below.
				if(timeOffDetailsGrid.Rows.Count==0)
				{
					e.Item.Visible = false;
					return;
				}

				// Writes the display name into the first detail row and blanks the others before
				// the nested repeater binds, so the name appears once per employee.
				this.ReturnTotalDataGrid(timeOffDetailsGrid,totalTimeOffDetailsGrid,employeeDisplayName);
                
                AddGrandTotalforLiability(totalTimeOffDetailsGrid.Rows[0]["CostPerHourTotal"].ToString());
				if(rptTimeOffDetails!=null)
				{
					rptTimeOffDetails.DataSource = timeOffDetailsGrid;
					// The handler is attached to each employee's nested repeater before its
					// DataBind, because every item creates a fresh nested repeater.
					rptTimeOffDetails.ItemDataBound+=new RepeaterItemEventHandler(RptTimeOffDetails_ItemDataBound);
					rptTimeOffDetails.DataBind();
				}
				
				// Rows[0] always exists after ReturnTotalDataGrid, so the check that decides is
				// the detail count: with exactly one type the total line would repeat it and is
				// hidden.
				if(totalTimeOffDetailsGrid.Rows.Count>0 && timeOffDetailsGrid.Rows.Count > Constants.ONE)
				{
					lblTimeOffType.Text = totalTimeOffDetailsGrid.Rows[0]["Total"].ToString();
					lblDaysTaken.Text = totalTimeOffDetailsGrid.Rows[0]["DaysTakenTotal"].ToString();
					lblHoursTaken.Text = totalTimeOffDetailsGrid.Rows[0]["HoursTakenTotal"].ToString();
					lblDaysRemaining.Text = totalTimeOffDetailsGrid.Rows[0]["DaysRemainingTotal"].ToString();
					lblHoursRemaining.Text = totalTimeOffDetailsGrid.Rows[0]["HoursRemainingTotal"].ToString();
					lblLiability.Text = ReturnFormattedLiability(totalTimeOffDetailsGrid.Rows[0]["CostPerHourTotal"].ToString());

					HtmlTableCell DaysTakenTotalColumn =(HtmlTableCell)e.Item.FindControl("DaysTakenTotalColumn");
					HtmlTableCell HoursTakenTotalColumn =(HtmlTableCell)e.Item.FindControl("HoursTakenTotalColumn");
					HtmlTableCell DaysRemainingTotalColumn =(HtmlTableCell)e.Item.FindControl("DaysRemainingTotalColumn");
					HtmlTableCell HoursRemainingTotalColumn =(HtmlTableCell)e.Item.FindControl("HoursRemainingTotalColumn");
					DaysTakenTotalColumn.Visible = (tempDisplayType==DAYS_DISPLAY_TYPE || tempDisplayType==DAYS_HOURS_DISPLAY_TYPE)?true:false;
					HoursTakenTotalColumn.Visible = (tempDisplayType==HOURS_DISPLAY_TYPE || tempDisplayType==DAYS_HOURS_DISPLAY_TYPE)?true:false;
					DaysRemainingTotalColumn.Visible= (tempDisplayType==DAYS_DISPLAY_TYPE || tempDisplayType==DAYS_HOURS_DISPLAY_TYPE)?true:false;
					HoursRemainingTotalColumn.Visible= (tempDisplayType==HOURS_DISPLAY_TYPE || tempDisplayType==DAYS_HOURS_DISPLAY_TYPE)?true:false;
					divTotal.Visible = true;
				}
				else
				{
					divTotal.Visible = false;
				}
			}
		}

		/// <summary>
		/// Sums an employee's detail rows into one total row and writes the employee name into the
		/// first detail row only. Taken columns are always summed; remaining and liability columns
		/// skip "--" cells and become "--" only if every row had "--". For example, remaining days
		/// "3", "--", "2" give "5", while all "--" gives "--".
		/// </summary>
		private void ReturnTotalDataGrid(DataTable timeOffDetailsGrid,DataTable totalTimeOffDetailsGrid, String employeeName)
		{
			GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
			int counterForEmployeeName = 0;

			double totalDaysTakenInTable = 0;
			double totalHoursTakenInTable = 0;
			double totalDaysRemainingInTable = 0;
			double totalHoursRemainingInTable = 0;
			double totalLiabilityInTable = 0;
			bool assignRemainingData = false;
			bool assignLiabilityData = false;

			DataRow rowTimeOffDetails = totalTimeOffDetailsGrid.NewRow();

			foreach(DataRow row in timeOffDetailsGrid.Rows)
			{
				// BeginEdit and EndEdit bracket the name change so the row is edited as one unit
				// before its values are read for the sums.
				row.BeginEdit();
				if(counterForEmployeeName==Constants.ZERO)
				{
					row["EmployeeName"] = employeeName;
					counterForEmployeeName+=1;
				}
				else
				{
					row["EmployeeName"] = "";
				}
				row.EndEdit();

				// Taken values are converted without a "--" check, so they must always be numeric
				// strings.
				totalDaysTakenInTable += Convert.ToDouble(row["DaysTaken"]);
				totalHoursTakenInTable += Convert.ToDouble(row["HoursTaken"]);
				if(!row["DaysRemaining"].Equals("--"))
				{
					totalDaysRemainingInTable += Convert.ToDouble(row["DaysRemaining"]);
					totalHoursRemainingInTable += Convert.ToDouble(row["HoursRemaining"]);
					assignRemainingData = true;
				}
                if (!row["CostPerHour"].Equals("--"))
                {
                    totalLiabilityInTable += Convert.ToDouble(row["CostPerHour"]);
                    assignLiabilityData = true;
                }
			}

			// Exactly one row is added per call, with the localized balance-total label, which
			// callers rely on when they read Rows[0].
			rowTimeOffDetails["Total"] = globalizationHelper.GetUIString("LblBalanceTot");
			rowTimeOffDetails["DaysTakenTotal"] = totalDaysTakenInTable.ToString();
			rowTimeOffDetails["HoursTakenTotal"] = totalHoursTakenInTable.ToString();
			if(assignRemainingData)
			{
				rowTimeOffDetails["DaysRemainingTotal"] = totalDaysRemainingInTable.ToString();
				rowTimeOffDetails["HoursRemainingTotal"] = totalHoursRemainingInTable.ToString();
			}
			else
			{
				rowTimeOffDetails["DaysRemainingTotal"] = "--";
				rowTimeOffDetails["HoursRemainingTotal"] = "--";
			}

            
            if (assignLiabilityData)
            {
                rowTimeOffDetails["CostPerHourTotal"] = totalLiabilityInTable.ToString();
            }
            else
            {
                rowTimeOffDetails["CostPerHourTotal"] = "--";
            }
			totalTimeOffDetailsGrid.Rows.Add(rowTimeOffDetails);
		}


		/// <summary>
		/// Turns a numeric status string into the matching Constants.TimeoffStatus member name by
		/// scanning the enum values. It returns an empty string when nothing matches and throws if
		/// the input is not an integer.
		/// </summary>
		private  string DisplayApprovalStatus(string approvalType)
		{
			string result = string.Empty;
			foreach (int type in Enum.GetValues(typeof(Constants.TimeoffStatus)))
			{
				if ( Convert.ToInt32(approvalType) == type)
				{
					result = Enum.GetName(typeof(Constants.TimeoffStatus), type);
					break;
				}
			}
			return result;
		}


		/// <summary>
		/// Fetches time off status records for the given users, statuses and date range directly
		/// from ReportRepository.
		/// </summary>
		private TimeOffStatus[] PopulateList(string selectedUsers, string approvalStatus, string timeOffStatus, DateTime startDate, DateTime endDate )
		{
			TimeOffStatus[] myStatusList = null;
			myStatusList = ReportRepository.GetTimeOffStatusDetails(selectedUsers,approvalStatus,timeOffStatus, startDate, endDate );
			return myStatusList;
		}


	
		#endregion

		#endregion
		#region SetText and Authenticate

		/// <summary>
		/// Fills static label texts from localized strings; it runs only on first load, because
		/// view state keeps these texts across postbacks.
		/// </summary>
		private void SetTextInPage()
		{
			GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
			LblNoData.Text = globalizationHelper.GetUIString("LabelNoData") + "<br>";
			LblReportDate.Text = globalizationHelper.GetUIString("LabelReportDate")+"&nbsp;";
			LblReportHeader.Text = ReturnReportTitles(globalizationHelper.GetUIString("LblTimeOffBalanceAsOf"));
			LblTimeOffStatusHeader.Text = globalizationHelper.GetUIString("LblTimeOffBalanceAsOf");
			LblTimeOffTypeText.Text = globalizationHelper.GetUIString("TimeOffTypeHeader")+"&nbsp;";
			LblDisabledDisplay.Text = globalizationHelper.GetUIString("LblDisabledDisplay");
			LblAsOfDate.Text = globalizationHelper.GetUIString("DateAsOf")+":";
			// The no-data label is assigned twice, and this later assignment is the one that
			// stays.
			LblNoData.Text = globalizationHelper.GetUIString("ReportNoData");
			// Adds a line break after "Remaining" in the liability header, which only affects
			// label text containing that exact word.
			LblLiability.Text = globalizationHelper.GetUIString("Liability").Replace("Remaining","Remaining <br>");


		}

        /// <summary>
        /// Redirects users forbidden to view time off reports to the forbidden page, and hides
        /// liability for users forbidden to see it. Called at the start of Page_Load, so every
        /// later step sees the final isLiabilityVisible.
        /// </summary>
        public void Authenticate()
        {
            ArrayList actionItemList = GetForbiddenActions(Constants.ActionId.TimeOffReports);
			
			if (actionItemList.Contains(Constants.ActionItemId.ViewReports))
			{
				// Response.Redirect ends the response by default, so the liability checks below do
				// not run for a forbidden user.
				Response.Redirect(Forbidden.URL());
			}
            if (actionItemList.Contains(Constants.ActionItemId.TimeOffLiability))
            {
                isLiabilityVisible = false;
            }
            LiabilityHeader.Visible = isLiabilityVisible;
        }

		/// <summary>
		/// Goes to the report settings page for a fixed report identifier and passes on the spid
		/// query value when the request has one.
		/// </summary>
		private void BtnSettings_Click(object sender,ImageClickEventArgs e)
		{
			StringBuilder tempURL = new StringBuilder();
			tempURL.Append("ReportSettings.aspx?ReportId=");
			tempURL.Append("6ABECE65-B069-42d8-A3CA-559EA40FF07B");
			if (Request.QueryString["spid"] != null)
			{
				tempURL.Append("&spid=");
				tempURL.Append(Request.QueryString["spid"]);
			}
			Response.Redirect(tempURL.ToString());
		}
		#endregion
		#region Set width as per display

		/// <summary>
		/// Writes the opening tag of the report table through a literal, with its width chosen by
		/// display type; both branches currently pick the same width.
		/// </summary>
		protected void SetWidthAsPerDisplay()
		{
			int tempDisplayType=0;
			string tempString;
			tempDisplayType = Convert.ToInt32(FilterPanel1.BalanceReportingType);
			if(tempDisplayType==DAYS_HOURS_DISPLAY_TYPE)
			{
				tempString = "100%";
			}
			else
			{
				tempString = "100%";
			}
			this.LtTableHeader.Text = string.Format("<table cellpadding='2' cellspacing='2' width='{0}'>",tempString);
		}
		#endregion

		#region Show Days in grid

		/// <summary>
		/// Used from markup bindings: shows an exact "0" as "--" and any other value unchanged, so
		/// "0.0" or "0.5" stay as they are.
		/// </summary>
		protected string ShowDaysInGrid(Object gridEntry)
		{
			string dayString = gridEntry.ToString();
			if(dayString.Equals("0"))
			{
				return "--";
			}
			else
			{
				return dayString;
			}
		}

		#endregion

        #region Error Event
		
		/// <summary>
		/// Page-level error handler: stores the last exception in session for the fatal error page,
		/// logs it, writes a script that sends the browser to that page, and ends the response.
		/// </summary>
		private void TimeOffBalanceReport_Error(object sender, EventArgs e)
		{
			Exception lastError = Server.GetLastError();
            Session[FatalError.LAST_ERROR_KEY] = lastError;

			//here first log into log file.
			BelverenLogger.Error(sender, lastError.Message, lastError);

			Response.Write("<script language='javascript'>window.location='" 
				+ FatalError.URL() + "' </script>");

			// Ending the response here keeps ASP.NET from rendering its own error page after the
			// redirect script has been written.
			Response.End();
		}

		#endregion
	}
}
