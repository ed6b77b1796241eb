/*
 * Shows an employee's time-off balances, either as a grid of all their time-off types or as a
 * single summary row for the time-off request being added, edited or viewed. The host sets
 * CurrentTimeOff, StartDate, EndDate, TORId and the request flags, then calls
 * DisplayTimeOffStatus. That method loads accrual detail rows into timeOffDetails and runs
 * CalculateTimeOffDetails once per matching type to fill a balance table. It then adds assigned
 * types that have no accrual rows and shows one of the two panels. Grid binding raises
 * dgReport_ItemDataBound, which reads timeOffDetails again for tooltips. Employee id, user id and
 * date format are cached in Session, and the tracking type is cached in Application.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Belveren.WTO.Globalization;
using Belveren.WTO.Persistence;
using Belveren.WTO.Model;
using Belveren.WTO.Util;
using System.Text;
using static Belveren.WTO.Util.Constants;


namespace Belveren.WTO.UI.UserControls
{
	/// <summary>
	///		Summary description for TimeOffStatusDisplay.
	/// </summary>
	public class TimeOffStatusDisplay : System.Web.UI.UserControl 
	{
		protected System.Web.UI.WebControls.DataGrid dgReport;
		protected System.Web.UI.WebControls.Label LblNoDetails;
		/// <summary>
		/// A null request selects the all-types grid mode; a non-null one selects the single-type
		/// summary mode.
		/// </summary>
		private TimeoffRequest currentTOR;
		private bool	isNewTOR;
		private System.DateTime queryStartDate;
		private System.DateTime queryEndDate;
		/// <summary>
		/// Requested amount shown in the summary; CalculateTimeOffDetails zeroes it for an invalid
		/// request and replaces it with DurationInDB in view mode.
		/// </summary>
		private double durationOfTOR;
		private bool  validTOR;
		protected System.Web.UI.HtmlControls.HtmlGenericControl DivWithOutTimeOff;
		protected System.Web.UI.HtmlControls.HtmlGenericControl DivWithTimeOff;
		protected System.Web.UI.WebControls.Label LblNoDetailsWithTimeOff;
		protected System.Web.UI.WebControls.Label LblDaysRequested;
		protected System.Web.UI.WebControls.Label LblDaysRequestedValue;
		protected System.Web.UI.WebControls.Label LblDaysTaken;
		protected System.Web.UI.WebControls.Label LblDaysTakenValue;
		protected System.Web.UI.WebControls.Label LblDaysRemaining;
		protected System.Web.UI.WebControls.Label LblDaysRemainingValue;
		protected System.Web.UI.HtmlControls.HtmlTableRow NoDetailsRow;
		protected System.Web.UI.HtmlControls.HtmlTableRow DetailsRow;
		protected System.Web.UI.WebControls.Label LblTimeOffDetails;
		private string topCapTitle;
		private bool isTimeOffInHours;
		private bool isTimeOffInViewMode;
		private double durationInDB;
		
		#region The Page Load Function

		private void Page_Load(object sender, System.EventArgs e)
		{
			
		}
		#endregion

		#region The Init Function

		private void Page_Init(object sender, System.EventArgs e)
		{
			// On the first request only, this seeds the counter AssociateToolTip uses to build
			// unique tooltip IDs and hides both panels until DisplayPanelsAsPerCallingPage picks
			// one.
			if (! IsPostBack)
			{
				//For displaying tool tip in UI
				ViewState["TooltipCounter"] = "0";
				DivWithOutTimeOff.Visible = false;
				DivWithTimeOff.Visible = false;
			}
		}

		#endregion
        /// <summary>
        /// Filled by DisplayTimeOffStatus and read later by CalculateTimeOffDetails and by
        /// AssociateToolTip during grid binding, so it stays null until DisplayTimeOffStatus runs.
        /// An empty torId means a new request is being added.
        /// </summary>
        private DataTable timeOffDetails = null;
		private string torId = string.Empty;

		//Doubles single quotes so that a value can be placed inside a quoted filter literal
		private static string EscapeQuotes(string value)
		{
			// For example O'Brien becomes O''Brien, so the filter EmployeeId = 'O''Brien' stays a
			// single literal; null passes through as null.
			return (value == null) ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// Picks one of three repository calls by mode, passing the shared detail rows, a filter on
		/// this employee and type, and the shared balance table the repository works on.
		/// </summary>
		private void CalculateTimeOffDetails(string employee, string timeOffType, DataTable timeOffBalanceTable)
		{
			StringBuilder rowFilter = new StringBuilder();
			
			//Insert the row filter to search current employee
			rowFilter.Append("EmployeeId = '");
			rowFilter.Append(EscapeQuotes(employee));
			rowFilter.Append("' and ExceptionTypeId ='");
			rowFilter.Append(EscapeQuotes(timeOffType));
			rowFilter.Append("'");

			//Build sorting string which would sort on employeeId, exceptiontypeId, and order of allowedas of
			string sortingOrder =  string.Concat("EmployeeId ASC, \r\n\t\t\t\t","ExceptionTypeId ASC, AllowedAsOf ASC");
		
			if(CurrentTimeOff == null)
			{
				// No request: plain balance for the type up to EndDate.
				MyTimeOffStatusRepository.GetDaysRemaining(employee, timeOffType, timeOffDetails, rowFilter.ToString(), sortingOrder, EndDate, timeOffBalanceTable, TimeOffTrackingType, true, true, true,true);
			}
			else  if (TORId.Length == 0)
			{
				// A request with no id is being added, so the repository also receives the unsaved
				// request and its validity; an invalid request then counts as 0 requested.
				MyTimeOffStatusRepository.GetDaysRemainingFromAddTimeOff(timeOffType, timeOffDetails, rowFilter.ToString(), sortingOrder,EndDate,CurrentTimeOff, timeOffBalanceTable,TimeOffTrackingType,IsTimeOffInHours, StartDate, IsValidTOR);
				DurationOfTOR = (IsValidTOR) ? DurationOfTOR : 0;
			}
			else
			{
				// A request with an id is being edited, so TORId is passed along with the request.
				MyTimeOffStatusRepository.GetDaysRemainingFromEditTimeOff(timeOffType, timeOffDetails, rowFilter.ToString(), sortingOrder,EndDate,CurrentTimeOff, timeOffBalanceTable,TORId,TimeOffTrackingType,IsTimeOffInHours, StartDate, IsValidTOR);	
				DurationOfTOR = (IsValidTOR) ? DurationOfTOR : 0;
			}

			// Runs last, so in view mode the stored duration wins even when an earlier branch
			// zeroed the value.
			DurationOfTOR = (TimeOffInViewMode) ? DurationInDB : DurationOfTOR;
		}

		/// <summary>
		/// StartDate, EndDate and the request properties must be set first, because they shape both
		/// the query and the mode.
		/// </summary>
		public void DisplayTimeOffStatus()
		{
			DataTable timeOffBalanceTable = new DataTable();
			ArrayList displayedTimeOffs = new ArrayList();
            MyTimeOffStatusRepository.AddColumnsToDataTable(timeOffBalanceTable);

			// The id is wrapped in quotes for the repository, e.g. E01 becomes 'E01'.
			string employeeId = "'{0}'";
			employeeId = string.Format(employeeId, EscapeQuotes(EmployeeId));
            GlobalizationHelper globalizationHelper = new GlobalizationHelper(Request.UserLanguages);
			string timeOff = "'{0}'";

			if (TimeOff.Length > 0)
			{
				timeOff = string.Format(timeOff, EscapeQuotes(TimeOff));
			}
			else
			{
				// With no request the repository gets an empty string rather than a quoted type.
				timeOff = string.Empty;
			}
			timeOffDetails = EmployeeAccrueResetRepository.ReturnEmployeeTimeOffDetails(employeeId, timeOff,StartDate,EndDate,(Belveren.WTO.Util.Constants.AccrualRequestedFrom.MyTimeOffStatusSummary));

			foreach(DataRow dr in timeOffDetails.Rows)
			{
				String timeOffTypeToBeDisplayed = Convert.ToString(dr["ExceptionTypeId"]);
				// With no request, temp equals the row's own type, so every type passes; with a
				// request, only rows of the request's type pass.
				String temp = (CurrentTimeOff == null) ? timeOffTypeToBeDisplayed : CurrentTimeOff.TimeoffTypeId;

				//Check if the TimeOffType returned is the same as the one selected by the user
				//if it is the same then calculate the times off details, ELSE
				//dont display the timeoff types
				if (timeOffTypeToBeDisplayed.Equals(temp))
				{
					// A type can have several accrual rows, e.g. three rows for one type, but it
					// is calculated only once.
					if (!CheckTimeOffExistsInList(displayedTimeOffs, timeOffTypeToBeDisplayed))  //Check if current timeoff is not in the list
					{

						CalculateTimeOffDetails(EmployeeId, timeOffTypeToBeDisplayed, timeOffBalanceTable);
						displayedTimeOffs.Add(timeOffTypeToBeDisplayed);
					}
				}
			}
			
			//Call the function that would fetch all other assigned time offs, 
			//the un-accrued timeoffs
			DisplayAssociatedTimeOffsWithOutAllowedDays(displayedTimeOffs, EndDate, timeOffBalanceTable);
			// Must run after both fills so the panels see every calculated type.
			DisplayPanelsAsPerCallingPage(timeOffBalanceTable);
		} 

		//Check if Current TimeOffType is already in the List
		private bool CheckTimeOffExistsInList(ArrayList timeOffList, string timeOffTypeID) 
		{
			// Linear scan with case-sensitive string.Equals, so VAC and vac count as different
			// types.
			bool elementFound = false;

			foreach(string str in timeOffList) 
			{
				if (str.Equals(timeOffTypeID)) 
				{
					elementFound = true;
					break;
				}
			}

			return elementFound;
		}


		/// <summary>
		/// Fills one grid row's tooltip from the newest accrual row of that row's type, or hides
		/// the info image when there is nothing to show.
		/// </summary>
		private void AssociateToolTip(DataRowView drView, System.Web.UI.WebControls.Image itemL, DateTime endDate, Label LblTimeOff, ToolTip accrualToolTip, double hoursPerDay)
		{
			//Filter out the current row
			String query = "ExceptionTypeId='{0}'"; 
			query = string.Format(query, EscapeQuotes(drView["TimeOffTypeId"].ToString()));
			//Sorting on AllowedAsOf Desc, so that the latest accrual row comes first
			string sortExpression = "AllowedAsOf DESC";
			// The descending sort puts the latest AllowedAsOf first, and that row is the one
			// passed as accrualRows[0].
			DataRow [] accrualRows = timeOffDetails.Select(query, sortExpression);

			// The column is read as text and parsed, so it must hold True or False.
			bool displayToolTip = Convert.ToBoolean(drView["DisplayToolTip"].ToString());
			if (displayToolTip && accrualRows.Length > 0)
			{
				//Enable the tootip view state to true since the tool tips are present
				accrualToolTip.EnableViewState = true;
				StringBuilder tooltipText = new StringBuilder();
				int tooltipCounter = 0;
				if (ViewState["TooltipCounter"] != null)
				{
					tooltipCounter = Convert.ToInt32(ViewState["TooltipCounter"]);
				}

				// IDs run ToolTip0, ToolTip1 and so on, one per row; the incremented counter is
				// written back so the next row gets the next number.
				accrualToolTip.ID = "ToolTip" + tooltipCounter;
				tooltipCounter++;
				ViewState["TooltipCounter"] = tooltipCounter;
						
				string topCaption = MyTimeOffStatusRepository.ReturnTooTipText(drView, endDate, UserDateFormat, accrualRows[0], TimeOffTrackingType, hoursPerDay, true);
				accrualToolTip.Text = topCaption;
						
				string displayElementId = "{0},{1}";
				// Links the tooltip to both the info image and the type label through their client
				// IDs, joined by a comma.
				string temp = string.Format(displayElementId,itemL.ClientID,LblTimeOff.ClientID);
				accrualToolTip.ElementID = temp;
			}
			else
			{
				// With no tooltip text, the info image is hidden.
				itemL.Visible = false;
			}
		}

		/// <summary>
		/// With no request, this binds the sorted grid or shows the no-details label. With a
		/// request, it fills the summary labels from the first balance row.
		/// </summary>
		private void DisplayPanelsAsPerCallingPage(DataTable timeOffBalanceTable)
		{
			//Set Text of UI controles
			SetTextInPage();

			if(CurrentTimeOff == null)
			{
				DivWithOutTimeOff.Visible = true;
				DivWithTimeOff.Visible = false;
				if(timeOffBalanceTable.Rows.Count > 0)
				{
					// The DataGrid binds through the table's DefaultView, so this sort decides the
					// row order.
					timeOffBalanceTable.DefaultView.Sort = "TimeOffType ASC"; 
					dgReport.DataSource = timeOffBalanceTable;
					dgReport.DataBind();
					dgReport.Visible = true;
					LblNoDetails.Visible = false;
				}
				else
				{
					dgReport.Visible = false;
					LblNoDetails.Visible = true;
				}
			}
			else
			{
				DivWithOutTimeOff.Visible = false;
				DivWithTimeOff.Visible = true;
				if(timeOffBalanceTable.Rows.Count > 0)
				{
					DetailsRow.Visible = true;
					NoDetailsRow.Visible = false;
					LblNoDetailsWithTimeOff.Visible = false;

					// Only the first row is read; in this mode the filters in DisplayTimeOffStatus
					// let through only the request's type.
					double hoursPerDay = Convert.ToDouble(timeOffBalanceTable.Rows[0]["HoursPerDay"]);
					//Calculate the values and display regular row
					LblDaysRemainingValue.Text = Convert.ToString(timeOffBalanceTable.Rows[0]["DaysRemaining"]);
					
					//If the spent time is more than allocated then the remaining would be negative,
					//So show the text in red
					if ((timeOffBalanceTable.Rows[0]["DaysRemaining"] != null) && (timeOffBalanceTable.Rows[0]["DaysRemaining"].ToString() != "--"))
					{
						// The -- placeholder is skipped above, so only numbers reach this check:
						// e.g. -1.5 gives errorText and 2 gives basic.
						var daysRemaining = Convert.ToDouble(timeOffBalanceTable.Rows[0]["DaysRemaining"]);
						if (daysRemaining < 0)
						{
							LblDaysRemainingValue.CssClass = "errorText";
						}
						else
						{
							LblDaysRemainingValue.CssClass = "basic";
						}
					}
					else
					{
						LblDaysRemainingValue.CssClass = "basic";
					}
					LblDaysTakenValue.Text	 = Convert.ToString(timeOffBalanceTable.Rows[0]["DaysTaken"]);
					
					// A negative duration is shown as -- before the tracking-type conversion.
					var durationToDisplay = (DurationOfTOR < 0)? "--" : DurationOfTOR.ToString();
					//Convert the data as per the tracking
					durationToDisplay = MyTimeOffStatusRepository.GetDisplayValuesAsPerTrackingType(durationToDisplay, TimeOffTrackingType, hoursPerDay, true);
					LblDaysRequestedValue.Text = durationToDisplay;

					//Set the text if Time Off is not allowed to be assigned
					if (timeOffBalanceTable.Rows[0]["TimeOffEnabled"].ToString() == "True")
					{
						// IsAllowed is compared as text with the integer value of
						// ExceptionAllowed.NotAssigned. A disabled type gets the disabled suffix
						// and skips this check.
						if (timeOffBalanceTable.Rows[0]["IsAllowed"].ToString() == ((int)ExceptionAllowed.NotAssigned).ToString())
						{
							LblTimeOffDetails.Text = timeOffBalanceTable.Rows[0]["TimeOffType"] + NotAssignedText;
						}
						else
						{
							LblTimeOffDetails.Text = timeOffBalanceTable.Rows[0]["TimeOffType"].ToString();
						}
					}
					else
					{
						LblTimeOffDetails.Text = timeOffBalanceTable.Rows[0]["TimeOffType"] + DisabledText;
					}
				}
				else
				{
					DetailsRow.Visible = false;
					NoDetailsRow.Visible = true;
					LblNoDetailsWithTimeOff.Visible = true;
				}
			}
		}


		public string TopCapTitle
		{
			set
			{
				topCapTitle = value;
			}
			get
			{
				return topCapTitle;
			}
		}

		/// <summary>
		/// Finds types assigned to the employee that DisplayTimeOffStatus did not already
		/// calculate, and calculates those that have an association.
		/// </summary>
		private void DisplayAssociatedTimeOffsWithOutAllowedDays(ArrayList displayedTimeOffs, DateTime reportEndDate, DataTable timeOffBalanceTable)
		{
			StringBuilder existingTimeOffs = new StringBuilder();
			Hashtable currentlyDisplayedTimeOff = new Hashtable();

			//Build list of already displayed timeoffs : exclude them from the complete list
			foreach(string row in displayedTimeOffs)
			{
				existingTimeOffs.Append("'");
				existingTimeOffs.Append(EscapeQuotes(row));
				existingTimeOffs.Append("',"); // append comma
			}

			if (existingTimeOffs.Length > 0)
			{
				// E.g. VAC and SICK give 'VAC','SICK' once the trailing comma is removed.
				existingTimeOffs.Remove(existingTimeOffs.Length - 1,1); //remove the last comma
			}
			else
			{
				// An empty list becomes '' so the exclusion list passed on is never blank.
				existingTimeOffs.Append("''");
			}

			EmployeeTimeOffType [] allTimeOffRows = EmployeeTimeOffTypeRepository.FindAllExcludingSuppliedTimeOffs(EmployeeId, existingTimeOffs.ToString());

			if (allTimeOffRows != null && allTimeOffRows.Length > 0)
			{            
                                int timeOffId = 0;                
				foreach(EmployeeTimeOffType currentRow in allTimeOffRows)
				{
					string currentTimeOffTypeId = currentRow.ExceptionTypeId;
					// The same rule as in DisplayTimeOffStatus: every type passes with no request,
					// and only the request's type passes with one.
					String temp = (CurrentTimeOff == null) ? currentTimeOffTypeId : CurrentTimeOff.TimeoffTypeId;

					if (currentTimeOffTypeId.Equals(temp))
					{
						bool retValue = EmployeeAccrueResetRepository.CheckIfTimeOffAssociationExists(EmployeeId, currentTimeOffTypeId, DateTime.MinValue, DateTime.MinValue, out timeOffId);
						
						// The Hashtable keeps a type from being calculated twice if it appears
						// more than once in the result.
						if (retValue && currentlyDisplayedTimeOff[currentTimeOffTypeId] == null)
						{
							currentlyDisplayedTimeOff[currentTimeOffTypeId] = EmployeeId;
							CalculateTimeOffDetails(EmployeeId, currentTimeOffTypeId, timeOffBalanceTable);
						}
					}
				}
			}
		}


		public TimeoffRequest CurrentTimeOff 
		{
			set
			{
				currentTOR = value;
			}
			get
			{
				return currentTOR;
			}
		}

		public bool IsNewTOR 
		{
			get
			{
				return isNewTOR;
			}
			set
			{
				isNewTOR = value;
			}
		}

		public string EmployeeId 
		{
			get
			{
				// Without a request this is the signed-in user's employee id; with one, it is the
				// employee the request was entered for.
				var empId = (CurrentTimeOff == null)? GetEmployeeIdFromUserName() : CurrentTimeOff.EnteredForId;
				return empId;
			}
		}

		public double DurationOfTOR 
		{
			get
			{
				return durationOfTOR;
			}
			set
			{
				durationOfTOR= value;
			}
		}

		public string TimeOff 
		{
			get
			{
                // Empty when there is no request, which DisplayTimeOffStatus turns into an empty
                // type argument.
                var timeOff = (CurrentTimeOff == null) ? String.Empty : CurrentTimeOff.TimeoffTypeId;
				return timeOff;
			}
		}

		public DateTime StartDate 
		{
			get
			{
				return queryStartDate;
			}
			set
			{
				queryStartDate = value;
			}
		}

		public DateTime EndDate 
		{
			get
			{
				return queryEndDate;
			}
			set
			{
				queryEndDate = value;
			}
		}

		public string TORId 
		{
			get
			{
				return torId;
			}
			set
			{
				torId = value;
			}
		}

		public bool IsValidTOR
		{
			set
			{
				validTOR = value;
			}
			get
			{
				return validTOR ;
			}
		}

		public bool IsTimeOffInHours
		{
			get { return isTimeOffInHours; }
			set
			{
				isTimeOffInHours = value;
			}
		}

		public bool TimeOffInViewMode
		{
			get { return isTimeOffInViewMode; }
			set
			{
				isTimeOffInViewMode = value;
			}
		}

		public double DurationInDB
		{
			get { return durationInDB; }
			set
			{
				durationInDB = value;
			}
		}

		#region The Grid Events
		/// <summary>
		/// Sets localized header text and, for each data row, fills the cells, the colours, the
		/// type label and the tooltip.
		/// </summary>
		private void dgReport_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			if(e.Item.ItemType == ListItemType.Header)
			{
                GlobalizationHelper globHelper = new GlobalizationHelper(Request.UserLanguages);
				e.Item.Cells[0].Text = globHelper.GetUIString("LblTimeOffType");

				//Display different header name as per whether Projected Days or not
				if(EndDate <= DateTime.Today)
				{
					e.Item.Cells[1].Text = MyTimeOffStatusRepository.GetColumnNamesAsPerTrackingType(globHelper.GetUIString("LblDaysTaken"),TimeOffTrackingType);
					e.Item.Cells[2].Text = MyTimeOffStatusRepository.GetColumnNamesAsPerTrackingType(globHelper.GetUIString("LblDaysRemaining"), TimeOffTrackingType);
				}
				else
				{
					// The line break is inserted only if the localized text contains the exact
					// phrase Projected Days.
					e.Item.Cells[1].Text = MyTimeOffStatusRepository.GetColumnNamesAsPerTrackingType(globHelper.GetUIString("LblProjectedDaysTaken").Replace("Projected Days", "Projected Days <br>"), TimeOffTrackingType);
					e.Item.Cells[2].Text = MyTimeOffStatusRepository.GetColumnNamesAsPerTrackingType(globHelper.GetUIString("LblProjectedDaysRemaining").Replace("Projected Days", "Projected Days <br>"), TimeOffTrackingType);
				}

			}
			if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{
				DataRowView drView = (DataRowView) e.Item.DataItem;
				Label LblTimeOff = (Label)e.Item.FindControl("LblTimeOffTypeName");
				//The following is required for the tolltip
				double hoursPerDay = Convert.ToDouble(drView["HoursPerDay"]);
				e.Item.Cells[1].Text = Convert.ToString(drView["DaysTaken"]);
				e.Item.Cells[2].Text = Convert.ToString(drView["DaysRemaining"]);

				// A negative remaining value turns all three cells red; other rows keep their
				// default styles.
				if ((drView["DaysRemaining"] != null) && (drView["DaysRemaining"].ToString() != "--"))
				{
					var daysRemaining = Convert.ToDouble(drView["DaysRemaining"]);
					if (daysRemaining < 0)
					{
						e.Item.Cells[0].CssClass = "errorText";
						e.Item.Cells[1].CssClass = "errorText";
						e.Item.Cells[2].CssClass = "errorText";
					}
				}

				if (drView["TimeOffEnabled"].ToString() == "True")
				{
					if (drView["IsAllowed"].ToString() == ((int)ExceptionAllowed.NotAssigned).ToString())
					{
						LblTimeOff.Text = drView["TimeOffType"] + NotAssignedText;
					}
					else
					{
						LblTimeOff.Text = drView["TimeOffType"].ToString();
					}
				}
				else
				{
					LblTimeOff.Text = drView["TimeOffType"] + DisabledText;
				}

				//Tooltip Code Start
				System.Web.UI.WebControls.Image LblItemL = (System.Web.UI.WebControls.Image)e.Item.FindControl("LblToolTip");
				ToolTip accrualToolTip = (ToolTip) e.Item.FindControl("AccrualToolTip");
				AssociateToolTip(drView, LblItemL, EndDate, LblTimeOff, accrualToolTip, hoursPerDay);
				//Tooltip Code End
			}
		}

		/// <summary>
		/// Binding a null source empties the grid.
		/// </summary>
		public void ClearDataGridBinding()
		{
			dgReport.DataSource = null;
			dgReport.DataBind();
		}

		#endregion

		internal string GetIdFromUserName()
		{
			// Looks up the signed-in user once per session by name without the domain, then serves
			// the cached id.
			if(Session["UserId"] == null)
			{
				User thisUser = UserRepository.FindByUserName(WTOUtility.GetUserNameWithoutDomain(this.Page.User.Identity.Name));				
				Session["UserId"] = thisUser.Identity.ToString();
			}
			return Convert.ToString(Session["UserId"]);
		}

		internal string GetEmployeeIdFromUserName()
		{
            // Same caching pattern as GetIdFromUserName, but for the employee record.
            if (Session["EmployeeId"] == null)
			{
				Employee thisEmployee = EmployeeRepository.FindByUserName(WTOUtility.GetUserNameWithoutDomain(Page.User.Identity.Name));				
				Session["EmployeeId"] = thisEmployee.Identity.ToString();
			}
			return Convert.ToString(Session["EmployeeId"]);
		}

		public string UserDateFormat
		{
			get
			{
				// Loaded once per session from the employee's preferences; the setter replaces the
				// cached value.
				if(Session["UserDateFormat"] == null)
				{
					UserPreferences prefs = UserPreferencesRepository.FindByEmployeeId(GetEmployeeIdFromUserName());
					Session["UserDateFormat"] = prefs.ETTDateFormat;
				}
				return (string) Session["UserDateFormat"];
			}
			set
			{
				Session["UserDateFormat"] = value;
			}
		}

		public string DisabledText 
		{
			get
			{
                GlobalizationHelper globHelper = new GlobalizationHelper(Request.UserLanguages);
				// The leading space lets the text be appended straight after a type name.
				string disabled = " " + globHelper.GetUIString("DisabledText");
				return disabled;
			}
		}

		public string NotAssignedText 
		{
			get
			{
                GlobalizationHelper globHelper = new GlobalizationHelper(Request.UserLanguages);
				string notAssigned = " " + globHelper.GetUIString("NotAssignedText");
				return notAssigned;
			}
		}

		public int TimeOffTrackingType
		{
			get
			{
				// Read from system preferences once and shared across the whole application, so
				// later preference changes are not seen while this entry exists.
				if (Application["TimeOffTrackingType"] == null)
				{
					SystemPreferences currentPreferences = SystemPreferencesRepository.GetCurrentPreferences();
					Application["TimeOffTrackingType"] = (int)currentPreferences.TimeOffTrackingType;
				}
				return ((int)Application["TimeOffTrackingType"]);
			}
		}

		/// <summary>
		/// For Hours or Mixed tracking, e.g. Day(s) Requested becomes Hour(s) Requested; other
		/// tracking types leave the text unchanged.
		/// </summary>
		public static string GetColumnNamesAsPerTrackingType(string columnName, int timeOffTrackingType)
		{
            GlobalizationHelper globHelper = new GlobalizationHelper(HttpContext.Current.Request.UserLanguages);

			if (timeOffTrackingType == ((int)TimeOffTracking.Hours) || timeOffTrackingType == ((int)TimeOffTracking.Mixed))
			{
				columnName = columnName.Replace("Day(s)", "Hour(s)");
			}
			return columnName;
		}

        private void SetTextInPage()
        {
            GlobalizationHelper globHelper = new GlobalizationHelper(Request.UserLanguages);
            // The end date is formatted with the user's pattern under the invariant culture and
            // inserted into the localized no-details message.
            string endDate = string.Format(globHelper.GetValidationString("TimeOffDetailsError"), EndDate.ToString(UserDateFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo));
            LblNoDetails.Text = endDate;
            LblNoDetailsWithTimeOff.Text = endDate;
            LblDaysRequested.Text = GetColumnNamesAsPerTrackingType(globHelper.GetUIString("DaysRequestedInStatus"), TimeOffTrackingType);
            LblDaysTaken.Text = globHelper.GetUIString("TakenInStatus");
            LblDaysRemaining.Text = globHelper.GetUIString("RemainingInStatus");
        } 

		#region Web Form Designer generated code
		/// <summary>
		/// Handlers are attached before base.OnInit raises Init, so Page_Init runs on this pass.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.dgReport.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgReport_ItemDataBound);
			this.Load += new System.EventHandler(this.Page_Load);
			this.Init += new System.EventHandler(this.Page_Init);
		}

		#endregion

		
	}
}
