/*
 * Builds a time-off status report page. The report shows per employee, either as an HTML table or
 * as a CSV download, with filter criteria taken from a shared filter panel. Both paths read the
 * selected user ids from the panel and load matching time-off records from the report repository
 * into a DataTable. The HTML path binds an outer repeater over user ids and an inner repeater over
 * that user's rows. The CSV path walks the same rows into a second table of localized columns. The
 * fields below carry data between these steps within a single request, so the order in which they
 * are filled and read matters.
 */
using System;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections;
using System.Data;
using System.Reflection;

using Belveren.Platform.Util;
using Belveren.WTO.UI.UserControls;
using Belveren.WTO.UI.Help;
using Belveren.Web.UI.WebControls;

using ComponentArt.Web.UI;

using Belveren.WTO.Model;
using Belveren.WTO.Globalization;
using Belveren.WTO.Persistence;
using Belveren.WTO.Util;

using eWorld.UI;


namespace Belveren.WTO.UI
{
	/// <summary>
	/// Page for the time-off status report; it implements IAuthenticate so that Page_Load can deny
	/// access before any data is loaded.
	/// </summary>
	public class TimeOffStatusReport : Belveren.WTO.UI.BasePage , IAuthenticate
	{
		protected System.Web.UI.WebControls.Label lblNoGroup;
		protected System.Web.UI.HtmlControls.HtmlGenericControl spnTopCap;
		protected System.Web.UI.HtmlControls.HtmlGenericControl spnGroupAccess;
		#region Label Declarations
		protected System.Web.UI.WebControls.Label LblNoData;
		protected System.Web.UI.WebControls.Label LblReportHeader;
		protected System.Web.UI.WebControls.Panel Panel1;
		protected System.Web.UI.HtmlControls.HtmlGenericControl spnBottomCap;
		protected System.Web.UI.WebControls.Label LblTimeOffStatusHeader;
		#endregion
		#region
		protected MessageArea MsgError;
		protected FilterPanel	FilterPanel1;
		protected System.Web.UI.WebControls.Label LblReportDate;
		protected System.Web.UI.WebControls.Label lblReportDateValue;
		protected System.Web.UI.WebControls.Label LblDateRange;
		protected System.Web.UI.WebControls.Label LblDateRangeValue;
		protected System.Web.UI.WebControls.Label LblApprovalStatusValue;
		protected System.Web.UI.WebControls.Label LblApprovalStatusDisp;
		protected System.Web.UI.WebControls.Label LblEmployee;
		protected System.Web.UI.WebControls.Label LblTimeOffType;
		protected System.Web.UI.WebControls.Label LblTimeOffStartDate;
		protected System.Web.UI.WebControls.Label LblTimeOffEndDate;
		protected System.Web.UI.WebControls.Label LblTimeOffApprovalStatus;
		protected System.Web.UI.WebControls.Label LblERReportingTo;
		protected System.Web.UI.WebControls.Label LblDaysRemaining;
		protected System.Web.UI.WebControls.Repeater RptTimeOffDetails;
		
		protected System.Web.UI.WebControls.Repeater RptReport;
		protected Label LblDisabledDisplay;
		#endregion

		/// <summary>
		/// Selected-user buffer from the filter panel. GetReportData trims it in place, so it must
		/// be refreshed from the panel before each call to GetReportData.
		/// </summary>
		private StringBuilder selectedUsers = new StringBuilder();
		/// <summary>
		/// Rows for the current report, with one column per TimeOffStatus property; both repeater
		/// handlers and the CSV handler filter this table by EnteredForId.
		/// </summary>
		private DataTable reportData = new DataTable();
		/// <summary>
		/// Reset to 0 by the outer repeater for each user; the inner repeater raises it after the
		/// first row, so only a user's first row gets the name and reporting-to cells.
		/// </summary>
		private int timeOffCounter = 0;

		/// <summary>
		/// Set while rows are bound or exported if any employee or time-off type is marked
		/// disabled; it decides whether the "*" legend is shown or appended.
		/// </summary>
		private bool showDisabledLegend = false;
		/// <summary>
		/// Becomes true only when GetReportData returns at least one row; DisplayReport reads it to
		/// choose between binding the repeater and showing the no-data label.
		/// </summary>
		private bool isDataAvailable = false;

		/// <summary>
		/// Display names keyed by employee user name; rows look up their EmployeeUserName here, so
		/// it must be filled before binding or export.
		/// </summary>
		private SortedList allDisplayName = null;
		protected Literal LtPageTitle;
		protected Label LblTimeOffHours;
		protected Label LblTimeOffDays;
		protected HtmlTableCell DurationDaysHeader;
		protected HtmlTableCell DurationHoursHeader;
		protected Label LblTimeOffTypeHeader;
		protected Label LblTimeOffTypeValue;
		protected Label LblSelectedGroupSets;
		protected Label LblSelectedGroupSetsValue;
		
		#region Events
		/// <summary>
		/// Runs on every request; the filter panel is configured each time before the first-request
		/// branch uses it.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Runs first so a forbidden user is redirected before the panel or any data is
			// touched.
			Authenticate();
			AddHTMLHeaders();
			// The panel receives the message area, so its own validation messages appear in
			// MsgError.
			FilterPanel1.InitializeUserControl(MsgError,"29E1BF82-8E6E-45a5-A05F-FA67482AF5A0");
			FilterPanel1.DisplayTimeOffPanel = true;
			FilterPanel1.DisplayReportButtons = true;
			FilterPanel1.DisplayStatusReportingType = true;
			// On the first request the report is generated straight away from the panel's
			// defaults. CSV and print stay disabled until DisplayReport finishes and turns them
			// on.
			if (!IsPostBack)
			{
				SetTextInPage();
				spnGroupAccess.Visible = true;
				spnTopCap.Visible = false;
				spnBottomCap.Visible = false;
				FilterPanel1.CSVEnabled = false;
				FilterPanel1.PrintEnabled = false;
				// Must be set before DisplayReport, because GetReportData reads this field rather
				// than asking the panel itself.
				selectedUsers = FilterPanel1.GetSelectedUsersForReports();
				DisplayReport();					
			}
		}
		
		/// <summary>
		/// Tells the base page which help topic belongs to this report.
		/// </summary>
		public override HelpContext.Id HelpContext()
		{
			return UI.Help.HelpContext.Id.TimeOffStatusReport;
		}
		
		#endregion		

		#region "Web Form Designer generated code"
		/// <summary>
		/// Wires the panel's generate and CSV events before base.OnInit, so the handlers exist
		/// before postback events are raised.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			FilterPanel1.GenerateClickEvent +=new Belveren.WTO.UI.UserControls.GenerateClickDelegate(FilterPanel1_GenerateClickEvent);
			FilterPanel1.CSVClickEvent +=new Belveren.WTO.UI.UserControls.CSVClickDelegate(FilterPanel1_CSVClickEvent);
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			RptReport.ItemDataBound +=new RepeaterItemEventHandler(RptReport_ItemDataBound);
			this.Error +=new EventHandler(TimeOffStatusReport_Error);
			this.Load +=new System.EventHandler(Page_Load);
		}
		#endregion

		/// <summary>
		/// Handles each user id in the outer repeater: it finds that user's rows and binds them to
		/// the nested repeater. The separator stays hidden unless the user has at least one row.
		/// </summary>
		private void RptReport_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			if (IsRowAnItem(e))
			{
				string userId = (string)e.Item.DataItem;
				HtmlGenericControl divSeperator = (HtmlGenericControl) e.Item.FindControl("DivSeperator");
				divSeperator.Visible = false;
				// The id list can contain a "0" entry; it gets no details and no separator.
				if (userId.Equals("0"))
					return;

				Repeater rptTimeOffDetails = (Repeater) e.Item.FindControl("RptTimeOffDetails");
				
				String sortCriteria = "StartDate DESC";
				// A DataTable.Select expression. For user 42 it reads EnteredForId = '42', and the
				// sort puts the newest StartDate first.
				String filterCriteria = "EnteredForId = '" + userId + "'";
				DataRow[] timeOffData = reportData.Select(filterCriteria,sortCriteria);
				if (timeOffData == null)
					return;
				if (rptTimeOffDetails != null)
				{
					// Resetting the counter here makes the first inner row of every user show the
					// employee name.
					timeOffCounter = 0;
					rptTimeOffDetails.DataSource = timeOffData;
					rptTimeOffDetails.ItemDataBound +=new RepeaterItemEventHandler(RptTimeOffDetails_ItemDataBound);
					rptTimeOffDetails.DataBind();
					if (rptTimeOffDetails.Items.Count > 0)
						divSeperator.Visible = true;
					else
						divSeperator.Visible = false;
				}
			}
		}

		/// <summary>
		/// Handles any unhandled page error. It stores the exception in session for the fatal-error
		/// page, logs it, then sends a script that navigates there and ends the response.
		/// </summary>
		private void TimeOffStatusReport_Error(Object sender, System.EventArgs e)
		{
			//If any unhandled error happens, it redirect you to the Fatalerror page.
			Exception lastError = Server.GetLastError();
			Session[FatalError.LAST_ERROR_KEY] = lastError ;                        
			BelverenLogger.Error(sender,lastError.Message,lastError);
			Response.Write("<script language='javascript'>window.location='" + FatalError.URL() + "' </script>");
			Response.End();
		}
		
		/// <summary>
		/// Re-reads the selection, validates the user count and date range, and then either renders
		/// the report or shows the messages joined with "&lt;br&gt;" tags.
		/// </summary>
		private void FilterPanel1_GenerateClickEvent()
		{
			String error = String.Empty;
			selectedUsers = FilterPanel1.GetSelectedUsersForReports();
			ValidationResult validationResult = ReportRepository.ValidateTimeOffStatusReport(selectedUsers.Length,FilterPanel1.TimeOffStartDate,
				FilterPanel1.TimeOffEndDate,Request.UserLanguages);
			error = validationResult.AllMessagesAsString("<br>");
			if (error.Length == 0)
			{
				DisplayReport();
			}
			else
			{
				MsgError.Text = error;
			}
		}

		/// <summary>
		/// Asks the repository for the column caption that fits the panel's current status
		/// reporting type.
		/// </summary>
		private String ReturnFormattedColumnName(String columnName)
		{
			return MyTimeOffStatusRepository.GetColumnNamesAsPerTrackingType(columnName, Convert.ToInt32(FilterPanel1.StatusReportingType));
		}

		/// <summary>
		/// Validates the selection in the same way as the generate handler, then builds a CSV
		/// table. Each user gets a block of rows, followed by a blank separator row, and an
		/// optional legend row comes last. The file is then written and saved.
		/// </summary>
		private void FilterPanel1_CSVClickEvent()
		{
			String error = String.Empty;
			selectedUsers = FilterPanel1.GetSelectedUsersForReports();
			// Display names are loaded here because the export reads them before GetReportData
			// runs.
			allDisplayName = GetEmployeeDisplayNames(FilterPanel1.GetSelectedUsers());
			ValidationResult validationResult = ReportRepository.ValidateTimeOffStatusReport(selectedUsers.Length,FilterPanel1.TimeOffStartDate,
				FilterPanel1.TimeOffEndDate,Request.UserLanguages);
			error = validationResult.AllMessagesAsString("<br>");
			if (error.Length == 0)
			{
				reportData = GetReportData();
				GlobalizationHelper lc = GetGlobalizationHelper();
				DataTable reportDataCSV = new DataTable();
				ArrayList sourceColumns = new ArrayList();
				sourceColumns.Add(lc.GetUIString("LblERUser"));
				sourceColumns.Add(lc.GetUIString("LblERReportingTo"));
				sourceColumns.Add(lc.GetUIString("LblTimeOffType"));
				sourceColumns.Add(lc.GetUIString("LblRequested") + " " + lc.GetUIString("LblTimeOffStartDate"));
				sourceColumns.Add(lc.GetUIString("LblRequested") + " " + lc.GetUIString("LblTimeOffEndDate"));
				// Reporting type 0 and 1 each add a single duration column, and any other value
				// adds both a days column and a tracking-type column. The value rows and separator
				// rows below follow the same three-way choice.
				int statusReportingType = Convert.ToInt32(FilterPanel1.StatusReportingType);
				if (statusReportingType.Equals(0))
					sourceColumns.Add(lc.GetUIString("LblRequested") + " " + ReturnFormattedColumnName(lc.GetUIString("LblTimeOffDays")));
				else if (statusReportingType.Equals(1))
					sourceColumns.Add(lc.GetUIString("LblRequested") + " " + ReturnFormattedColumnName(lc.GetUIString("LblTimeOffDays")));
				else
				{
					sourceColumns.Add(lc.GetUIString("LblRequested") + " " + lc.GetUIString("LblTimeOffDays"));
					sourceColumns.Add(lc.GetUIString("LblRequested") + " " + ReturnFormattedColumnName(lc.GetUIString("LblTimeOffDays")));
				}
				sourceColumns.Add(lc.GetUIString("LblTimeOffApprovalStatus"));
				DTOToDataTableConverter dtoToDataTableConverter = new DTOToDataTableConverter();
				reportDataCSV = dtoToDataTableConverter.SetColumnNames(reportDataCSV, sourceColumns);
				StringBuilder sb = FilterPanel1.GetSelectedUsersForReports();
				// Quotes are stripped before splitting on commas, so each piece is a bare id for
				// the filter expression.
				sb.Replace("'","");
				String delimStr = ",";
				char[] delimiter = delimStr.ToCharArray();
				if (sb.Length > 0)
				{
					// This local array hides the selectedUsers field inside this block; the field
					// itself is not changed here.
					String[] selectedUsers = sb.ToString().Split(delimiter);
					foreach(String user in selectedUsers)
					{
						if (!user.Equals("0"))
						{
							String sortCriteria = "StartDate DESC";
							String filterCriteria = "EnteredForId = '" + user + "'";
							DataRow[] timeOffData = reportData.Select(filterCriteria,sortCriteria);
							if (timeOffData != null && timeOffData.Length > 0)
							{		
								int counter = 0;
								foreach (DataRow timeOff in timeOffData)
								{
									ArrayList sourceValues = new ArrayList();
									// Only the first row of each user fills the user and
									// reporting-to cells, so later rows of the same user leave
									// those cells blank.
									if (counter == 0)
									{
										StringBuilder displayName = new StringBuilder();
										displayName.Append(allDisplayName[timeOff["EmployeeUserName"].ToString()].ToString());
										// A "Y" flag appends " *" to the name and turns on the
										// legend row added after the loop.
										if (timeOff["EmployeeDisabled"].ToString().Equals("Y"))
										{
											displayName.Append(" ");
											displayName.Append("*");
											showDisabledLegend = true;
										}

										sourceValues.Add(new ReportDisplayItems(lc.GetUIString("LblERUser"), ReturnCSVFormatedString(displayName.ToString())));
										sourceValues.Add(new ReportDisplayItems(lc.GetUIString("LblERReportingTo"), ReturnCSVFormatedString(GetDisplayName(timeOff["ReportingToUserName"].ToString()))));
										counter++;
									}
									StringBuilder timeoffType = new StringBuilder();
									timeoffType.Append(timeOff["TimeOffType"].ToString());

									if (timeOff["TimeOffTypeDisabled"].ToString().Equals("Y"))
									{
										timeoffType.Append(" ");
										timeoffType.Append("*");	
										showDisabledLegend = true;
									}
									sourceValues.Add(new ReportDisplayItems(lc.GetUIString("LblTimeOffType"), ReturnCSVFormatedString(timeoffType.ToString())));
									// Dates are formatted with the user's date format pattern, the
									// same pattern the HTML view uses.
									String startDate = (Convert.ToDateTime(timeOff["StartDate"])).ToString(UserDateFormat);
									sourceValues.Add(new ReportDisplayItems(lc.GetUIString("LblRequested") + " " + lc.GetUIString("LblTimeOffStartDate"), startDate));
									String endDate = (Convert.ToDateTime(timeOff["EndDate"])).ToString(UserDateFormat);
									double hoursPerDay = Convert.ToDouble(timeOff["HoursPerDay"]);
									sourceValues.Add(new ReportDisplayItems(lc.GetUIString("LblRequested") + " " + lc.GetUIString("LblTimeOffEndDate"), endDate));
									if (statusReportingType.Equals(0))
										sourceValues.Add(new ReportDisplayItems(lc.GetUIString("LblRequested") + " " + lc.GetUIString("LblTimeOffDays"), MyTimeOffStatusRepository.GetRoundedDayValues(timeOff["TimeOffDuration"].ToString(),true)));
									else if (statusReportingType.Equals(1))
										sourceValues.Add(new ReportDisplayItems(lc.GetUIString("LblRequested") + " " + ReturnFormattedColumnName(lc.GetUIString("LblTimeOffDays")), MyTimeOffStatusRepository.GetDisplayValuesAsPerTrackingType(timeOff["TimeOffDuration"].ToString(), Convert.ToInt32(FilterPanel1.StatusReportingType),hoursPerDay,true)));
									else
									{
										sourceValues.Add(new ReportDisplayItems(lc.GetUIString("LblRequested") + " " + lc.GetUIString("LblTimeOffDays"), MyTimeOffStatusRepository.GetRoundedDayValues(timeOff["TimeOffDuration"].ToString(),true)));
										sourceValues.Add(new ReportDisplayItems(lc.GetUIString("LblRequested") + " " + ReturnFormattedColumnName(lc.GetUIString("LblTimeOffDays")), MyTimeOffStatusRepository.GetDisplayValuesAsPerTrackingType(timeOff["TimeOffDuration"].ToString(), Convert.ToInt32(FilterPanel1.StatusReportingType),hoursPerDay,true)));
									}
									sourceValues.Add(new ReportDisplayItems(lc.GetUIString("LblTimeOffApprovalStatus"), timeOff["ApprovalStatus"].ToString()));
									// Each call adds one row to the CSV table built from this list
									// of column-caption and value pairs.
									reportDataCSV = dtoToDataTableConverter.SourceToTargetMap(reportDataCSV, sourceValues);
								}
								//seperator
								ArrayList seperator = new ArrayList();
								seperator.Add(new ReportDisplayItems(lc.GetUIString("LblERUser"),""));
								seperator.Add(new ReportDisplayItems(lc.GetUIString("LblTimeOffType"),""));
								seperator.Add(new ReportDisplayItems(lc.GetUIString("LblRequested") + " " + lc.GetUIString("LblTimeOffStartDate"),""));
								seperator.Add(new ReportDisplayItems(lc.GetUIString("LblRequested") + " " + lc.GetUIString("LblTimeOffEndDate"),""));
								if (statusReportingType.Equals(0))
									seperator.Add(new ReportDisplayItems(lc.GetUIString("LblRequested") + " " + lc.GetUIString("LblTimeOffDays"),""));
								else if (statusReportingType.Equals(1))
									seperator.Add(new ReportDisplayItems(lc.GetUIString("LblRequested") + " " + ReturnFormattedColumnName(lc.GetUIString("LblTimeOffDays")),""));
								else
								{
									seperator.Add(new ReportDisplayItems(lc.GetUIString("LblRequested") + " " + lc.GetUIString("LblTimeOffDays"),""));
									seperator.Add(new ReportDisplayItems(lc.GetUIString("LblRequested") + " " + ReturnFormattedColumnName(lc.GetUIString("LblTimeOffDays")),""));
								}
								seperator.Add(new ReportDisplayItems(lc.GetUIString("LblTimeOffApprovalStatus"),""));
								seperator.Add(new ReportDisplayItems(lc.GetUIString("LblERReportingTo"),""));
								reportDataCSV = dtoToDataTableConverter.SourceToTargetMap(reportDataCSV, seperator);
							}
						}
					}
				}
				// Because the flag is set during the user loop above, the legend row always comes
				// after every user block.
				if (showDisabledLegend)
				{
					ArrayList disabledSeperator = new ArrayList();
					disabledSeperator.Add(new ReportDisplayItems(lc.GetUIString("LblERUser"),lc.GetUIString("LblDisabledDisplay")));
					disabledSeperator.Add(new ReportDisplayItems(lc.GetUIString("LblTimeOffType"),""));
					disabledSeperator.Add(new ReportDisplayItems(lc.GetUIString("LblRequested") + " " + lc.GetUIString("LblTimeOffStartDate"),""));
					disabledSeperator.Add(new ReportDisplayItems(lc.GetUIString("LblRequested") + " " + lc.GetUIString("LblTimeOffEndDate"),""));
					if (statusReportingType.Equals(0))
						disabledSeperator.Add(new ReportDisplayItems(lc.GetUIString("LblRequested") + " " + lc.GetUIString("LblTimeOffDays"),""));
					else if (statusReportingType.Equals(1))
						disabledSeperator.Add(new ReportDisplayItems(lc.GetUIString("LblRequested") + " " + ReturnFormattedColumnName(lc.GetUIString("LblTimeOffDays")),""));
					else
					{
						disabledSeperator.Add(new ReportDisplayItems(lc.GetUIString("LblRequested") + " " + lc.GetUIString("LblTimeOffDays"),""));
						disabledSeperator.Add(new ReportDisplayItems(lc.GetUIString("LblRequested") + " " + ReturnFormattedColumnName(lc.GetUIString("LblTimeOffDays")),""));
					}
					disabledSeperator.Add(new ReportDisplayItems(lc.GetUIString("LblTimeOffApprovalStatus"),""));
					disabledSeperator.Add(new ReportDisplayItems(lc.GetUIString("LblERReportingTo"),""));
					reportDataCSV = dtoToDataTableConverter.SourceToTargetMap(reportDataCSV, disabledSeperator);
				}
				PrintReportCSV reportCSV = new PrintReportCSV();
				// The CSV content is produced first, and the resulting file name is then handed to
				// SaveCSVFile.
				reportCSV.PrintReport(reportDataCSV,"TimeOffStatus");
				SaveCSVFile(reportCSV.FileName,"TimeOffStatus");
			}
			else
			{
				MsgError.Text = error;
			}
			
		}

		/// <summary>
		/// Relative address of this page, for use by other pages when they redirect or link here.
		/// </summary>
		public static String URL()
		{
			
			return "TimeOffStatusReport.aspx";
		}

		#region Model to DataTable to Datagrid
		
		/// <summary>
		/// Uses reflection to turn the repository objects into rows, one column per public property
		/// of TimeOffStatus. A null list returns before any column is added.
		/// </summary>
		private void CreateDataTableFromObject(TimeOffStatus[] timeOffList, DataTable timeOffTable)
		{
			if (timeOffList == null)
				return;
			PropertyInfo[] props = timeOffList.GetType().GetElementType().GetProperties();
			//Column Creation
			foreach (PropertyInfo prop in props)
			{
				// Only StartDate and EndDate are typed as DateTime, so "StartDate DESC" sorts by
				// date. Every other column uses the DataColumn default type.
				if (prop.Name.Equals("StartDate") || prop.Name.Equals("EndDate"))
					timeOffTable.Columns.Add(new DataColumn(prop.Name, Type.GetType("System.DateTime")));
				else
					timeOffTable.Columns.Add(new DataColumn(prop.Name));
			}
			//Populate Data
			foreach (TimeOffStatus timeOff in timeOffList)
			{
				DataRow row = timeOffTable.NewRow();
				foreach (PropertyInfo prop in props)
				{
					row[prop.Name] = prop.GetValue(timeOff,null);
				}
				timeOffTable.Rows.Add(row);
			}
		}
		#endregion
		
		#region Get Data
		
		/// <summary>
		/// Builds the repository's user argument from the selectedUsers field and applies the
		/// panel's filters. It returns a DataTable, which is empty when no user is selected.
		/// </summary>
		private DataTable GetReportData()
		{
			String selectedUsersStr = "";
			TimeOffStatus[] reportItem = null;
			if (selectedUsers.Length > 0)
			{
				// Drops the last two characters of the shared buffer and then adds a leading
				// quote. Running it twice on the same buffer would trim it again, so callers
				// refresh the field first.
				selectedUsers.Remove(selectedUsers.Length - 2,2);
				selectedUsersStr = "'" + selectedUsers.ToString();
				DateTime startDate = FilterPanel1.TimeOffStartDate;
				DateTime endDate = FilterPanel1.TimeOffEndDate;
				String approvalStatus = String.Empty;
				// A value of "-1" from the panel means no filter, and it is passed on as an empty
				// string.
				if (!FilterPanel1.TimeOffApproval.Equals("-1"))
					approvalStatus = FilterPanel1.TimeOffApproval;
				String timeOffStatus = String.Empty;
				if (!FilterPanel1.TimeOffType.Equals("-1"))
					timeOffStatus = FilterPanel1.TimeOffType;
				allDisplayName = GetEmployeeDisplayNames(FilterPanel1.GetSelectedUsers());
				reportItem = PopulateList(selectedUsersStr,approvalStatus,timeOffStatus,startDate,endDate);
			}
			DataTable timeOffData = new DataTable();
			CreateDataTableFromObject(reportItem, timeOffData);
			// The flag is only ever set to true here; it starts as false on each request.
			if (timeOffData.Rows.Count > 0)
				isDataAvailable = true;
			return timeOffData;
		}

		#endregion
		
		#region Display Report
		/// <summary>
		/// Shows a progress bar while it loads data and binds the outer repeater. It then fills the
		/// criteria labels and enables CSV and print.
		/// </summary>
		private void DisplayReport()
		{
			GlobalizationHelper lc = GetGlobalizationHelper();
			ProgressBar waitPanel = new ProgressBar();
			waitPanel.Title = lc.GetUIString("TitleProductName");
			waitPanel.Text = lc.GetUIString("TimeOffGenerateData");
			waitPanel.SrcImage = "images/loading.gif";
			waitPanel.ShowProgressBar(this);

			// Relies on the selectedUsers field having been refreshed by the caller just before
			// this call.
			reportData = GetReportData();
			StringBuilder sb = FilterPanel1.GetSelectedUsersForReports();
			sb.Replace("'","");
			String delimStr = ",";
			char[] delimiter = delimStr.ToCharArray();
			int statusReportingType = Convert.ToInt32(FilterPanel1.StatusReportingType);
			LblTimeOffHours.Text = lc.GetUIString("LblRequested") + " " + ReturnFormattedColumnName(lc.GetUIString("LblTimeOffDays"));
			LblTimeOffDays.Text = lc.GetUIString("LblRequested") + " " + lc.GetUIString("LblTimeOffDays");
			
			String[] selectedUsers = sb.ToString().Split(delimiter);
			ArrayList groupData = new ArrayList();
			groupData.AddRange(selectedUsers);
			// Type 0 shows only the days column, type 1 only the hours column, and type 2 both.
			// Any other value hides both headers, and the row handler matches this.
			DurationDaysHeader.Visible = statusReportingType.Equals(0) || statusReportingType.Equals(2);
			DurationHoursHeader.Visible = statusReportingType.Equals(1) || statusReportingType.Equals(2);
			if (isDataAvailable)
			{
				RptReport.DataSource = groupData;
				// Binding raises the item events that set showDisabledLegend, so the legend check
				// further down must come after this call.
				RptReport.DataBind();
			}
			else
			{
				RptReport.DataSource = null;
				RptReport.DataBind();
			}

			#region Display Criteria
			StringBuilder sbUserNames = new StringBuilder();
			// The invariant culture combined with the user's format pattern keeps the rendered
			// date in the pattern the user chose.
			lblReportDateValue.Text = System.DateTime.Today.ToString(UserDateFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo);
			sbUserNames = FilterPanel1.GetSelectedGroupSets;
			if (sbUserNames != null && sbUserNames.Length > 0)
			{
				// The group set list can end with ", ", and that trailing pair is removed before
				// it is displayed.
				if (sbUserNames.ToString().EndsWith(", "))
					sbUserNames.Remove(sbUserNames.Length - 2,2);
				LblSelectedGroupSetsValue.Text = sbUserNames.ToString();
				LblSelectedGroupSetsValue.Visible = true;
				LblSelectedGroupSets.Visible = true;
			}
			else
			{
				LblSelectedGroupSetsValue.Visible = false;
				LblSelectedGroupSets.Visible = false;
			}
			LblDateRangeValue.Text = FilterPanel1.TimeOffStartDate.ToString(UserDateFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo) + " - " + FilterPanel1.TimeOffEndDate.ToString(UserDateFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo);
			LblApprovalStatusValue.Text = FilterPanel1.ReturnApprovalForReportDisplay();
			LblTimeOffTypeValue.Text = FilterPanel1.TimeOffTypeFromTimeOffPanel;
			#endregion
			Panel1.Visible = true;
			if (isDataAvailable)
				LblNoData.Visible = false;
			else
				LblNoData.Visible = true;
			FilterPanel1.CSVEnabled = true;
			FilterPanel1.PrintEnabled = true;
			// The progress bar is hidden only once every label has been set.
			waitPanel.HideProgressBar(this);
			if (showDisabledLegend)
				LblDisabledDisplay.Visible = true;
			else
				LblDisabledDisplay.Visible = false;
		}
		#endregion

		#region Repeater Events


		/// <summary>
		/// Fills one detail row for a time-off record. The name and reporting-to cells are filled
		/// only while timeOffCounter is 0, which means only on the user's first row.
		/// </summary>
		private void RptTimeOffDetails_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			if (IsRowAnItem(e))
			{
				DataRow timeOffItem = (DataRow) e.Item.DataItem;
				Label LblEmployeeName			  = (Label)e.Item.FindControl("LblEmployeeName");
				Label LblTimeOffTypeDisp		  = (Label)e.Item.FindControl("LblTimeOffTypeDisp");
				Label LblTimeOffStartDateDisp    = (Label)e.Item.FindControl("LblTimeOffStartDateDisp");
				Label LblTimeOffEndDateDisp	      = (Label)e.Item.FindControl("LblTimeOffEndDateDisp");
				Label LblTimeOffApprovalStatusDisp   = (Label)e.Item.FindControl("LblTimeOffApprovalStatusDisp");
				Label LblERReportingToDisp	      = (Label)e.Item.FindControl("LblERReportingToDisp");
				Label LblTimeOffDaysDisp = (Label)e.Item.FindControl("LblTimeOffDaysDisp");
				Label LblDaysRemainingDisp		  = (Label)e.Item.FindControl("LblDaysRemainingDisp");
				Label LblTimeOffHoursDisp			  = (Label)e.Item.FindControl("LblTimeOffHoursDisp");
				HtmlTableCell durationDaysColumn = (HtmlTableCell)e.Item.FindControl("DurationDaysColumn");
				HtmlTableCell durationHoursColumn = (HtmlTableCell)e.Item.FindControl("DurationHoursColumn");
				int statusReportingType = Convert.ToInt32(FilterPanel1.StatusReportingType);
				// Column visibility follows the same rule as the header cells in DisplayReport,
				// which keeps the columns aligned.
				durationDaysColumn.Visible = statusReportingType.Equals(0) || statusReportingType.Equals(2);
				durationHoursColumn.Visible = statusReportingType.Equals(1) || statusReportingType.Equals(2);
				if (timeOffCounter == 0)
				{
					#region User Name Display
					StringBuilder displayName = new StringBuilder();
					// The name is looked up by EmployeeUserName and HTML-encoded; the marker is
					// appended after encoding so that it appears as plain text.
					displayName.Append(Server.HtmlEncode(allDisplayName[timeOffItem["EmployeeUserName"].ToString()].ToString()));
					if (timeOffItem["EmployeeDisabled"].ToString().Equals("Y"))
					{
						displayName.Append(" ");
						displayName.Append("*");	
						LblEmployeeName.CssClass = "DisabledText";
						showDisabledLegend = true;
					}
						
					LblEmployeeName.Text = displayName.ToString();
					LblERReportingToDisp.Text = Server.HtmlEncode(GetDisplayName(timeOffItem["ReportingToUserName"].ToString()));
					
					timeOffCounter++;
					#endregion
				}
				StringBuilder timeoffType = new StringBuilder();
				timeoffType.Append(timeOffItem["TimeOffType"].ToString());

				// A disabled time-off type gets " *" and the disabled style, and it also turns on
				// the legend.
				if (timeOffItem["TimeOffTypeDisabled"].ToString().Equals("Y"))
				{
					timeoffType.Append(" ");
					timeoffType.Append("*");	
					LblTimeOffTypeDisp.CssClass = "DisabledText";
					showDisabledLegend = true;
				}
				double hoursPerDay = Convert.ToDouble(timeOffItem["HoursPerDay"]);
				LblTimeOffTypeDisp.Text = timeoffType.ToString();
				LblTimeOffStartDateDisp.Text = (Convert.ToDateTime(timeOffItem["StartDate"])).ToString(UserDateFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo);
				LblTimeOffEndDateDisp.Text =  (Convert.ToDateTime(timeOffItem["EndDate"])).ToString(UserDateFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo);
				LblTimeOffApprovalStatusDisp.Text = timeOffItem["ApprovalStatus"].ToString();
				// Both duration labels are always filled; only the visibility of their cells
				// decides which one is shown.
				LblTimeOffHoursDisp.Text = MyTimeOffStatusRepository.GetDisplayValuesAsPerTrackingType(timeOffItem["TimeOffDuration"].ToString(), Convert.ToInt32(FilterPanel1.StatusReportingType),hoursPerDay,true);
				LblTimeOffDaysDisp.Text = MyTimeOffStatusRepository.GetRoundedDayValues(timeOffItem["TimeOffDuration"].ToString(),true);
				LblDaysRemainingDisp.Text = timeOffItem["DaysRemaining"].ToString();
			}
		}

		#endregion
		

		/// <summary>
		/// Converts a numeric status string to the matching enum member name. It returns an empty
		/// string when no member has that value, and Convert.ToInt32 throws on text that is not
		/// numeric.
		/// </summary>
		private String DisplayApprovalStatus(String approvalType)
		{
			String returnString = String.Empty;
			foreach(int statusValue in Enum.GetValues(typeof(Constants.TimeoffStatus)))
			{
				if (Convert.ToInt32(approvalType) == statusValue)
				{
					returnString = Enum.GetName(typeof(Constants.TimeoffStatus), statusValue);
					break;
				}
			}
			return returnString;
		}

		/// <summary>
		/// Returns the repository result as is, which may be null; CreateDataTableFromObject treats
		/// null as no data.
		/// </summary>
		private Belveren.WTO.Model.TimeOffStatus[] PopulateList(String selectedUsers, String approvalStatus, String timeOffStatus, DateTime startDate, DateTime endDate)
		{
			TimeOffStatus[] timeOffList = null;
			timeOffList = ReportRepository.GetTimeOffStatusDetails(selectedUsers, approvalStatus, timeOffStatus, startDate, endDate);
			return timeOffList;
		}

		#region Set Page Text
  
		/// <summary>
		/// Sets localized captions. It runs only on the first request, so postbacks depend on the
		/// labels keeping their text through view state.
		/// </summary>
		private void SetTextInPage()
		{
			GlobalizationHelper lc = GetGlobalizationHelper();
			
			//labels
			LblNoData.Text = lc.GetUIString("ReportNoData") + "<br>";
			LblReportDate.Text = lc.GetUIString("LabelReportDate") + "&nbsp;";
			LblDateRange.Text = lc.GetUIString("LblTimeOffDateRange") + "&nbsp;";
			LblApprovalStatusDisp.Text = lc.GetUIString("LblTimeOffApprovalStatusDisp") + "&nbsp;";
			LblSelectedGroupSets.Text = lc.GetUIString("LblSelectedGroupSets") + "&nbsp;";
			
			LblReportHeader.Text = ReturnReportTitles(lc.GetUIString("LblTimeOffRequestStatus"));
			LblTimeOffStatusHeader.Text = lc.GetUIString("LblTimeOffRequestStatus");
			LblEmployee.Text = lc.GetUIString("LblERUser");
			LblTimeOffType.Text = lc.GetUIString("LblTimeOffType");
			LblTimeOffStartDate.Text = lc.GetUIString("LblRequested") + "<br> " + lc.GetUIString("LblTimeOffStartDate");
			LblTimeOffEndDate.Text = lc.GetUIString("LblRequested") + "<br> " + lc.GetUIString("LblTimeOffEndDate");
			LblTimeOffApprovalStatus.Text = lc.GetUIString("LblTimeOffApprovalStatus");
			LblTimeOffTypeHeader.Text = lc.GetUIString("TimeOffTypeHeader") + "&nbsp;";
			LblERReportingTo.Text = lc.GetUIString("LblERReportingTo");
			// Replacing each space with " <br>" puts every word of the caption on its own line in
			// the header.
			LblDaysRemaining.Text = lc.GetUIString("LblDaysRemaining").Replace(" ", " <br>");
			LblDisabledDisplay.Text = lc.GetUIString("LblDisabledDisplay");
		}
		#endregion

		#region Other Event Handlers

		private void dgReport_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			if (e.Item.ItemType == ListItemType.Header) 
			{
				GetGlobalizationHelper();
			}
			IsRowAnItem(e);
		}
		#endregion
		#region Authentication
		// Need to implement the IAuthenticate interface to get page level access control
		public void Authenticate()
		{
			ArrayList arrForbiddenList	= GetForbiddenActions(Constants.ActionId.BaseID);
		    if(arrForbiddenList.Contains(Constants.ActionItemId.TimeOffStatusReport))
			{
				Response.Redirect(Forbidden.URL());	
			}			 
		}
		#endregion

		/// <summary>
		/// Opens the settings page for a fixed report id and carries the current spid query value
		/// forward if one is present.
		/// </summary>
		private void BtnSettings_Click(object sender, ImageClickEventArgs e)
		{
			StringBuilder strURL = new StringBuilder();
			strURL.Append("ReportSettings.aspx?ReportId=");
			strURL.Append("6ABECE65-B069-42d8-A3CA-559EA40FF07B");
			if (Request.QueryString["spid"] != null)
			{
				strURL.Append("&spid=");
				strURL.Append(Request.QueryString["spid"]);
			}
			Response.Redirect(strURL.ToString());
		}

		/// <summary>
		/// Round-trips the value through its string form and returns the short date in the current
		/// culture.
		/// </summary>
		protected string ReturnDate(Object gridEntry)
		{
			String strGridEntry = gridEntry.ToString();
			return Convert.ToDateTime(strGridEntry).ToShortDateString();
		}
	}
}
