/*
 * Computes per-employee time-off balances and turns them into display rows and HTML tooltip text.
 * The three public balance methods (GetDaysRemaining, GetDaysRemainingFromAddTimeOff,
 * GetDaysRemainingFromEditTimeOff) follow the same path. Each looks up the exception type, gets
 * accrual and reset entries plus a ReportTimeoffBalance from EmployeeAccrueResetRepository, and
 * appends one row to a DataTable whose columns AddColumnsToDataTable must have created. The add
 * and edit paths also subtract the duration of the request being entered, and the edit path adds
 * back the stored request's duration. Numbers are written as strings scaled by tracking type, with
 * "--" meaning no remaining balance is known. ReturnTooTipText later renders one row of such a
 * table as HTML.
 */
using Gentle.Framework;
using Belveren.WTO.Globalization;
using Belveren.WTO.Model;
using Belveren.WTO.Util;
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Web;

namespace Belveren.WTO.Persistence
{ 
    /// <summary>
    /// Class : MyTimeOffStatusRepository
    /// </summary>
    public class MyTimeOffStatusRepository : BaseRepository
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MyTimeOffStatusRepository()
        {
        }
        /// <summary>
        /// Method to add columns to the datatable used to store timeoff balance
        /// </summary>
        public static void AddColumnsToDataTable(DataTable balanceTable)
        {
            // Each column is added by name only, so DataColumnCollection makes it a string column
            // and every value written later (dates, booleans, doubles) is stored as text. The
            // balance methods write to these exact names, so the table must pass through here
            // first or NewRow assignments throw for a missing column.
            balanceTable.Columns.Add("TimeOffTypeId");
            balanceTable.Columns.Add("TimeOffType");
            balanceTable.Columns.Add("DaysTaken");
            balanceTable.Columns.Add("DaysRemaining");
            balanceTable.Columns.Add("InitialBalance");
            balanceTable.Columns.Add("InitialBalanceAsOfDate");
            balanceTable.Columns.Add("EndOfYearEarned");
            balanceTable.Columns.Add("EndOfYearEarnedDate");
            balanceTable.Columns.Add("DaysEarned");
            balanceTable.Columns.Add("DisplayToolTip");
            balanceTable.Columns.Add("TimeOffEnabled");
            balanceTable.Columns.Add("IsAllowed");
            balanceTable.Columns.Add("HoursPerDay");
            
        }
        /// <summary>
        /// Method to form the time off request object
        /// </summary>
        /// <returns></returns>
        /// <remarks>Do not delete as the method is being used</remarks>
        public static TimeoffRequest ReturnTimeOffRequestObject(string enteredForId, string enteredById, DateTime startDate, string startDateFullOff, int startDayTORResolution, double startDayDuration, DateTime endDate, string endDateFullOff, int endDayTORResolution, double endDayDuration, int timeOffStatus, string timeOffTypeId)
        {
            // Copies the caller's values into a new request without any lookup; only the two "full
            // day off" flags are parsed.
            TimeoffRequest currentTimeOff = new TimeoffRequest();

            currentTimeOff.EnteredForId = enteredForId;
            currentTimeOff.StartDate = startDate;
            // An empty flag becomes 0; a non-empty value must be an integer string or
            // Convert.ToInt32 throws FormatException, and a null string throws on Length.
            if (startDateFullOff.Length > 0)
                currentTimeOff.StartDayOff = Convert.ToInt32(startDateFullOff);
            else
                currentTimeOff.StartDayOff = 0;
            currentTimeOff.EndDate = endDate;
            if (endDateFullOff.Length > 0)
                currentTimeOff.EndDayOff = Convert.ToInt32(endDateFullOff);
            else
                currentTimeOff.EndDayOff = 0;
            currentTimeOff.EnteredById = enteredById;
            currentTimeOff.Status = timeOffStatus;
            currentTimeOff.TimeoffTypeId = timeOffTypeId;
            currentTimeOff.StartDayResolution = startDayTORResolution;
            currentTimeOff.StartDayDuration = startDayDuration;
            currentTimeOff.EndDayResolution = endDayTORResolution;
            currentTimeOff.EndDayDuration = endDayDuration;

            return currentTimeOff;
        }
        /// <summary>
        /// Method to return tooltip
        /// </summary>
        public static string ReturnTooTipText(DataRowView toolTipData, DateTime endDate, string userDateFormat, DataRow timeOffDetailsRow, int timeOffTrackingType, double hoursPerDay, bool displayAccrualDetails)
        {
            // The as-of date is read from the row view and re-formatted with the user's date
            // format, so the column must hold something Convert.ToDateTime accepts.
            string initialDate = Convert.ToDateTime(toolTipData["InitialBalanceAsOfDate"]).ToString(userDateFormat);
            StringBuilder tooltipData = new StringBuilder();
            GlobalizationHelper globalizeString = GetGlobalizationHelper();
            // Builds a two-column table: a label cell holding a bullet, then a right-aligned value
            // cell. Rows come in a fixed order: initial balance, earned, taken, remaining, then
            // the optional accrual line and the optional to-be-earned line.
            tooltipData.Append("<table height=\"100%\" width=\"100%\" cellpadding=\"2\" cellspacing=\"0\">");
            tooltipData.Append("<ul class=\"TooltipUnOrderedList\" >");
            tooltipData.Append("<tr>");
            tooltipData.Append("<td nowrap align=\"left\"><li type=\"DISC\">");
            // Only this first label is passed through the tracking-type wording swap; the earned,
            // taken and remaining labels are appended unchanged.
            tooltipData.Append(GetColumnNamesAsPerTrackingType(globalizeString.GetUIString("DaysAvailableAsOf"), timeOffTrackingType));
            tooltipData.Append(" ");
            tooltipData.Append(initialDate);
            tooltipData.Append(": </li></td>");
            tooltipData.Append("<td align=\"right\" nowrap>");
            // Cell values come straight from the row view, so they show whatever
            // GetDisplayValuesAsPerTrackingType already stored, already in hours or days.
            tooltipData.Append(toolTipData["InitialBalance"]);
            tooltipData.Append("</td></tr>");

            tooltipData.Append("<tr><td nowrap align=\"left\"><li class=\"ToolTipListItem\">");
            tooltipData.Append(globalizeString.GetUIString("EarnedAsOf"));
            tooltipData.Append(" ");
            tooltipData.Append(endDate.ToString(userDateFormat));
            tooltipData.Append(": </li></td>");
            tooltipData.Append("<td align=\"right\" nowrap>");
            tooltipData.Append(toolTipData["DaysEarned"]);
            tooltipData.Append("</td></tr>");

            tooltipData.Append("<tr><td nowrap align=\"left\"><li class=\"ToolTipListItem\">");
            tooltipData.Append(globalizeString.GetUIString("TakenAsOf"));
            tooltipData.Append(" ");
            tooltipData.Append(endDate.ToString(userDateFormat));
            tooltipData.Append(": </li></td>");
            tooltipData.Append("<td align=\"right\" nowrap>");
            tooltipData.Append(toolTipData["DaysTaken"]);
            tooltipData.Append("</td></tr>");

            tooltipData.Append("<tr><td nowrap align=\"left\"><li class=\"ToolTipListItem\">");
            tooltipData.Append(globalizeString.GetUIString("RemainingAsOf"));
            tooltipData.Append(" ");
            tooltipData.Append(endDate.ToString(userDateFormat));
            tooltipData.Append(": </li></td>");
            double toDisplay;
            if(toolTipData["DaysRemaining"] != null && toolTipData["DaysRemaining"].ToString() != "--")
            {
                toDisplay = Convert.ToDouble(toolTipData["DaysRemaining"]);
                if(toDisplay < 0)
                    tooltipData.Append("<td align=\"right\" class=\"errorText\" nowrap>");
                else 
                    tooltipData.Append("<td align=\"right\" nowrap>");
            }
            tooltipData.Append(toolTipData["DaysRemaining"]);
            tooltipData.Append("</td></tr>");

            // Records whether the accrual block drew its separator, so the to-be-earned block
            // below does not draw a second one.
            bool isAccrualDaysPrinted = false;
            string accruedDays = string.Empty;
            string accuralText;
            if(displayAccrualDetails)
            {
                // GetAccrueTypeText returns an empty string when the row's DefaultAccrueType is 0,
                // and in that case no separator or accrual line is emitted.
                accuralText = GetAccrueTypeText(timeOffDetailsRow, out accruedDays, globalizeString);
                if(accuralText.Length > 0)
                {
                    isAccrualDaysPrinted = true;

                    tooltipData.Append("<tr><td colspan=\"2\"><hr width=\"100%\" height=\"1%\"></td></tr>");
                    tooltipData.Append("<tr><td nowrap align=\"left\"><li class=\"ToolTipListItem\">");
                    tooltipData.Append(accuralText);
                    tooltipData.Append(": </li></td>");
                    tooltipData.Append("<td align=\"right\" nowrap>");
                    // accruedDays is the raw AccrueNumDays text from the details row, so it is
                    // scaled by hoursPerDay here when the tracking type calls for it.
                    tooltipData.Append(GetDisplayValuesAsPerTrackingType(accruedDays.ToString(), timeOffTrackingType, hoursPerDay, true));
                    tooltipData.Append("</td></tr>");
                }
                //Nothing to do if accrue days not there
            }
            double tempValue;
            string toBeEarnedDate;
            // The to-be-earned line appears only when EndOfYearEarned is non-empty and parses to a
            // positive number. GetDaysRemaining leaves it empty unless a next bonus or reset date
            // was found.
            if(toolTipData["EndOfYearEarned"].ToString().Length > 0)
            {
                tempValue = Convert.ToDouble(toolTipData["EndOfYearEarned"].ToString());
                if(tempValue > 0)
                {
                    toBeEarnedDate = Convert.ToDateTime(toolTipData["EndOfYearEarnedDate"]).ToString(userDateFormat);
                    // A separator is drawn here only if the accrual block did not already draw
                    // one.
                    if(!isAccrualDaysPrinted)
                        tooltipData.Append("<tr><td colspan=\"2\"><hr width=1%></td></tr>");
                    tooltipData.Append("<tr><td nowrap align=\"left\"><li class=\"ToolTipListItem\">");
                    tooltipData.Append(globalizeString.GetUIString("ToBeEarned"));
                    tooltipData.Append(" ");
                    tooltipData.Append(toBeEarnedDate);
                    tooltipData.Append(": </li></td>");
                    tooltipData.Append("<td align=\"right\" nowrap>");
                    tooltipData.Append(toolTipData["EndOfYearEarned"]);
                    tooltipData.Append("</td> </tr>");
                }
            }
            // Closes the list and table opened at the top, so every exit from the row-building
            // steps must fall through to here.
            tooltipData.Append("</ul>");
            tooltipData.Append("</table>");
            return tooltipData.ToString();
        }

        /// <summary>
        /// Returns days taken
        /// </summary>
        /// <returns></returns>
        public static double ReturnDaysTaken(ReportTimeoffBalance accrualDetails)
        {
            // After an allowed-days grant or a reset, only days taken since the latest reset
            // count. Otherwise the full DaysTaken figure is used. For example, with DaysTaken 12
            // and DaysTakenAfterLatestReset 4, a reset gives 4 and no reset gives 12.
            bool isAllowedDaysHappened = false;
            bool isResetHappened = false;
            double daysTaken = 0;
            isAllowedDaysHappened = accrualDetails.IsAllowedDaysHappened;
            isResetHappened = accrualDetails.IsResetHappened;
            if (isAllowedDaysHappened || isResetHappened)
                daysTaken = accrualDetails.DaysTakenAfterLatestReset;
            else
                daysTaken = accrualDetails.DaysTaken;
            return daysTaken;
        }

        /// <summary>
        /// Returns days remaining
        /// </summary>
        /// <returns></returns>
        public static string ReturnDaysRemaining(double calculatedDaysRemaining, ReportTimeoffBalance accrualDetails)
        {
            // The caller's figure, which the add and edit paths have already adjusted, is shown
            // only once an allowed-days event has occurred; otherwise the text stays "--" and
            // later display code passes it through unchanged.
            string daysRemaining = "--";
            if(accrualDetails.IsAllowedDaysHappened)
                daysRemaining = calculatedDaysRemaining.ToString();
            return daysRemaining;
        }
        /// <summary>
        /// Returns days remaining
        /// </summary>
        /// <returns></returns>
        public static string ReturnDaysRemaining(ReportTimeoffBalance accrualDetails)
        {
            // Same rule as the overload above, but the remaining balance is taken directly from
            // the report object.
            string daysRemaining = "--";
            if (accrualDetails.IsAllowedDaysHappened)
                daysRemaining = accrualDetails.DaysRemaining.ToString();
            return daysRemaining;
        }
        /// <summary>
        /// Returns whether tooltip should be displayed or not
        /// </summary>
        /// <returns></returns>
        private static string ReturnToolTipDisplayString(ReportTimeoffBalance accrueResetDetails)
        {
            // Produces "True" or "False" text for the string-typed DisplayToolTip column, "True"
            // whenever an allowed-days event or a reset has occurred.
            string returnValue = (false).ToString();
            if (accrueResetDetails.IsAllowedDaysHappened || accrueResetDetails.IsResetHappened)
                returnValue = (true).ToString();
            return returnValue;
        }

        /// <summary>
        /// Method to return whether time off is allowed or not
        /// </summary>
        private static string ReturnIsAllowed(DataTable timeOffDetails,string selectionCriteria,string sortCriteria,int isTimeOffAllowed)
        {
            string isAllowed = string.Empty;
            // The filter and sort are the caller's DataTable.Select expressions. The first
            // matching row's IsAllowed wins; with no match, the flag returned by
            // ReturnAccrualArray is used, converted to text.
            DataRow[] badDays = timeOffDetails.Select(selectionCriteria, sortCriteria);
            if (badDays.Length > 0)
                isAllowed = badDays[0]["IsAllowed"].ToString();
            else
                isAllowed = isTimeOffAllowed.ToString();
            return isAllowed;
        }
        /// <summary>
        /// Method to get the number of days reamining, called from sub tenant tree and time off summary
        /// </summary>
        public static void GetDaysRemaining(string employeeId, string timeOffTypeId, DataTable timeOffDetails, string selectionCriteria, string sortCriteria, DateTime rangeEndDate, DataTable accrualDetailsTable, int timeOffTrackingType, bool calculateEmployeeAccrualDetails, bool roundDaysTaken, bool checkEmployeeTimeOffAssociation, bool calculateInitialBalanceDetails)
        {
            // Appends at most one row to accrualDetailsTable. It returns early, adding nothing,
            // when the association check fails or no report values come back, so callers must
            // check the row count.
            DataRow accrualRow;
            ReportTimeoffBalance accrualDetails;
            DateTime hiredDate = DateTime.MinValue;
            bool exceptionAssignedToEmployee = false; ;
            string daysRemaining;
            string timeOffName = string.Empty;
            DateTime toBeEarnedDate = DateTime.MinValue;
            string toBeEarned = string.Empty;
            bool timeoffEnabled = false;
            int isTimeOffAllowed = -1;
            // A missing exception type leaves the name empty and enabled false, but the balance is
            // still computed.
            ExceptionType timeOffType = ExceptionTypeRepository.FindById(timeOffTypeId);
            string isAllowed;
            if (timeOffType != null)
            {
                timeOffName = timeOffType.Name;
                timeoffEnabled = timeOffType.Enabled;
            }
            // One call fills three outputs: the accrual and reset entries, whether the type is
            // assigned to the employee, and the hire date and allowed flag used below.
            AccrueResetDays[] accrueResetDetails = EmployeeAccrueResetRepository.ReturnAccrualArray(timeOffDetails, selectionCriteria.ToString(), sortCriteria, rangeEndDate, employeeId, timeOffTypeId, out exceptionAssignedToEmployee, out hiredDate, out isTimeOffAllowed);
            isAllowed = ReturnIsAllowed(timeOffDetails, selectionCriteria, sortCriteria,isTimeOffAllowed);
            // The association check is optional. When it is off, an unassigned type still gets a
            // row if GetReportValues returns data.
            if (checkEmployeeTimeOffAssociation)
            {
                if (!exceptionAssignedToEmployee)
                    return;
            }
            // All balance figures below come from this single report object; a null result means
            // nothing is added.
            accrualDetails = EmployeeAccrueResetRepository.GetReportValues(employeeId, timeOffTypeId, accrueResetDetails, hiredDate, rangeEndDate, Constants.AccrualRequestedFrom.TimeOffStatus, calculateInitialBalanceDetails,false);
            if (accrualDetails == null)
                return;
            // hoursPerDay comes from the report and scales every displayed value. It is also
            // stored in its own column so the tooltip and other readers can convert back.
            double hoursPerDay = accrualDetails.HoursPerDay;
            // Yields "--" unless an allowed-days event happened, and that text gates the bonus-day
            // lookup below.
            daysRemaining = ReturnDaysRemaining(accrualDetails);
            accrualRow = accrualDetailsTable.NewRow();
            accrualRow["TimeOffType"] = timeOffName.ToString();
            accrualRow["TimeOffTypeId"] = timeOffTypeId;
            // Days taken is rounded only if the caller asks. GetDaysTakenAsofPreviousDay passes
            // false so it can read the unrounded figure back.
            accrualRow["DaysTaken"] = GetDisplayValuesAsPerTrackingType(ReturnDaysTaken(accrualDetails).ToString(), timeOffTrackingType, hoursPerDay, roundDaysTaken);
            accrualRow["DaysRemaining"] = GetDisplayValuesAsPerTrackingType(daysRemaining, timeOffTrackingType, hoursPerDay, true);
            accrualRow["InitialBalance"] = GetDisplayValuesAsPerTrackingType(accrualDetails.InitialBalance.ToString(), timeOffTrackingType, hoursPerDay, true);
            accrualRow["DaysEarned"] = GetDisplayValuesAsPerTrackingType(accrualDetails.AccruedDays.ToString(), timeOffTrackingType, hoursPerDay, true);
            accrualRow["InitialBalanceAsOfDate"] = accrualDetails.InitialBalanceDate;
            // The next-earned figure is computed only when a remaining balance is known and the
            // caller asked for accrual details. It starts the day after rangeEndDate, so a range
            // ending 31 March looks forward from 1 April.
            if (!daysRemaining.Equals("--"))
            {
                //Display bonus Day section.
                if (calculateEmployeeAccrualDetails)
                    GetDaysEarnedAsOfForToolTip(rangeEndDate.AddDays(1), out toBeEarned, out toBeEarnedDate, employeeId, timeOffTypeId);
                //End of control
            }
            // When no next-earned figure was computed, the empty string passes through unchanged
            // and the date stays DateTime.MinValue, which ReturnTooTipText skips because of the
            // empty value.
            accrualRow["EndOfYearEarned"] = GetDisplayValuesAsPerTrackingType(toBeEarned, timeOffTrackingType, hoursPerDay, true);
            accrualRow["EndOfYearEarnedDate"] = toBeEarnedDate;
            // The remaining columns do not depend on tracking type: tooltip flag, type enabled
            // flag, allowed flag and hours per day.
            accrualRow["DisplayToolTip"] = ReturnToolTipDisplayString(accrualDetails);
            accrualRow["TimeOffEnabled"] = timeoffEnabled;
            accrualRow["IsAllowed"] = isAllowed;
            accrualRow["HoursPerDay"] = hoursPerDay;
            accrualDetailsTable.Rows.Add(accrualRow);           
        }
        /// <summary>
        /// Returns latest reset date within startdate and enddate
        /// </summary>
        /// <returns></returns>
        private static DateTime ReturnLatestResetDate(DateTime startDate, DateTime endDate, string employeeId, string timeOffTypeId)
        {
            // Returns DateTime.MinValue when no accrual data exists in the range, which
            // GetDaysEarnedAsOfForToolTip treats as "no reset found".
            return GetAccrualsInDateRange(employeeId, timeOffTypeId, startDate, endDate);
        }

        /// <summary>
        /// Returns the Earned balance data as of the reset date or next bonus date, whichever is earlier
        /// </summary>
        private static void GetDaysEarnedAsOfForToolTip(DateTime startDate, out string endofYearEarnedDays, out DateTime endOfYearDate,string employeeId,string timeoffTypeId)
        {
            // Both outputs keep their empty or MinValue defaults if neither a bonus date nor a
            // reset date is found.
            endofYearEarnedDays = string.Empty;
            endOfYearDate = DateTime.MinValue;
            DateTime nextBonusDate = DateTime.MaxValue;
            DateTime resetDate = DateTime.MaxValue;
            // The next allowed-as-of record on or after startDate is the bonus date. Without one,
            // nextBonusDate stays DateTime.MaxValue as a "none" marker.
            EmployeeTimeOffType nextBonusDateRecord = EmployeeTimeOffTypeRepository.FindNextAllowedAsOfDateRecord(employeeId, timeoffTypeId, startDate);
            if (nextBonusDateRecord != null)
                nextBonusDate = nextBonusDateRecord.AllowedAsOf;
            DateTime toBeEarnedDate;
            // True only when a bonus record was found. The reset search is then limited to the
            // window from startDate to that bonus date.
            if (DateTime.MaxValue.Date.CompareTo(nextBonusDate.Date) > 0)
            {
                resetDate = GetAccrualsInDateRange(employeeId, timeoffTypeId, startDate, nextBonusDate);
            }
            else
            {
                // Without a bonus date, the search first runs to 31 December of startDate's year.
                resetDate = ReturnLatestResetDate(startDate, new DateTime(startDate.Year, 12, 31), employeeId, timeoffTypeId);
                // The first result is kept only if it is a real date on or after startDate;
                // otherwise the search reruns up to 31 December of the following year. For
                // startDate 1 March 2024, this means up to 31 December 2024, then up to 31
                // December 2025.
                resetDate = resetDate.CompareTo(DateTime.MinValue) != 0 && resetDate.CompareTo(startDate) >= 0 ? resetDate : ReturnLatestResetDate(startDate, new DateTime(startDate.Year + 1, 12, 31), employeeId, timeoffTypeId);
                if(resetDate.CompareTo(DateTime.MinValue)==0)
                    resetDate = DateTime.MaxValue;
            }
            // Neither a bonus nor a reset date was found, so no to-be-earned figure exists.
            if (nextBonusDate.Date.CompareTo(DateTime.MaxValue.Date) >= 0 && resetDate.Date.CompareTo(DateTime.MaxValue.Date) >= 0)
                return;
            // Takes whichever comes first, reset or bonus. A reset on 1 July with a bonus on 1
            // September picks 1 July.
            toBeEarnedDate = resetDate.Date.CompareTo(nextBonusDate.Date) < 0 ? resetDate : nextBonusDate;
            // Accrual is counted up to the day before that event, so with a 1 July event and
            // startDate 1 March, days are summed from 1 March to 30 June.
            toBeEarnedDate = toBeEarnedDate.AddDays(-1);
            endofYearEarnedDays = GetAccruedDays(employeeId,timeoffTypeId, startDate, toBeEarnedDate);     
            endOfYearDate = toBeEarnedDate;
        }
        
        /// <summary>
        /// Gets the accrued days between startDate and endDate
        /// </summary>
        private static string GetAccruedDays(string employeeId, string timeOffTypeId, DateTime startDate, DateTime endDate)
        {
            // Quotes each id so it can sit inside a DataTable.Select expression. For example, id
            // E1 becomes 'E1', giving EmployeeId ='E1' And ExceptionTypeId ='T1'.
            const string SearchValue = "'{0}'";
            string accruedDays = string.Empty;
            string searchString = @"EmployeeId ={0} And ExceptionTypeId ={1}";
            bool exceptionAssignedToEmployee;
            ReportTimeoffBalance reportBalance;
            string sortValue = @"EmployeeId ASC, 
				ExceptionTypeId ASC, AllowedAsOf ASC";
            string actualEmployee = string.Format(SearchValue, employeeId);
            string timeOffType = string.Format(SearchValue, timeOffTypeId);
            searchString = string.Format(searchString, actualEmployee, timeOffType);
            // The quoted ids go to the details query, while the unquoted ids go to the
            // accrual-array and report calls below.
            DataTable timeOffDetails = EmployeeAccrueResetRepository.ReturnEmployeeTimeOffDetails(actualEmployee, timeOffType, startDate, endDate, Constants.AccrualRequestedFrom.TimeOffSummary);
            if (timeOffDetails.Rows.Count > 0)
            {
                // With no detail rows, accruedDays stays empty, and the caller's to-be-earned
                // display then treats it as absent.
                AccrueResetDays[] accrueResetDetails = EmployeeAccrueResetRepository.ReturnAccrualArrayForSummary(timeOffDetails, searchString, sortValue, startDate, endDate, employeeId, timeOffTypeId, out exceptionAssignedToEmployee);
                reportBalance = EmployeeAccrueResetRepository.GetReportValuesForSummary(employeeId, timeOffTypeId, accrueResetDetails, startDate, endDate);
                // A null report also leaves the result empty instead of zero.
                if (reportBalance != null)
                    accruedDays = ReturnAccruedDaysAfterStartDateCheck(accrueResetDetails, reportBalance.AccruedDays, startDate);
            }
            return accruedDays;
        }
        /// <summary>
        /// Actual accrue deatils can be after start date if so add the accrual deatils to accrued days
        /// </summary>
        /// <returns></returns>
        private static string ReturnAccruedDaysAfterStartDateCheck(AccrueResetDays[] accrueResetDetails, double accruedDays,DateTime startDate)
        {
            // Adds any accrual dated exactly on startDate, since the summary total is built for
            // the range starting there. For example, a total of 4 plus an entry of 1.5 on
            // startDate gives "5.5".
            double startDayAccruedDays = 0;
            foreach (AccrueResetDays eachDay in accrueResetDetails)
            {
                // Only the first entry dated exactly on startDate is counted; the loop stops
                // there.
                if (eachDay.ActionDate.CompareTo(startDate) == 0)
                {
                    startDayAccruedDays = eachDay.AccrualNumDays;
                    break;
                }
            }
            accruedDays = accruedDays + startDayAccruedDays;
            return accruedDays.ToString();
        }
        /// <summary>
        /// Returns the accrue reset details till the latest reset date
        /// </summary>
        private static AccrueResetDays[] GetAccrualDetailsTillLatestReset(AccrueResetDays[] accrueReset, DateTime latestResetDate)
        {
            // Keeps entries dated on or before the latest reset date, including the reset day
            // itself, in their original order.
            ArrayList resetDetails = new ArrayList();
            foreach (AccrueResetDays eachAccrueResetDay in accrueReset)
            {
                if (eachAccrueResetDay.ActionDate.CompareTo(latestResetDate) <= 0)
                    resetDetails.Add(eachAccrueResetDay);
            }
            return (AccrueResetDays[])resetDetails.ToArray(typeof(AccrueResetDays));
        }
        /// <summary>
        /// Returns the accrual and reset details that have happened in the date range specific
        /// </summary>
        private static DateTime GetAccrualsInDateRange(string employeeId, string timeOffTypeId, DateTime startDate, DateTime endDate)
        {
            // Uses the same quoting and filter construction as GetAccruedDays, but returns the
            // latest reset date from the entries found. The result is DateTime.MinValue when the
            // details query returns no rows.
            DateTime latestResetDate = DateTime.MinValue;
            const string SearchValue = "'{0}'";
            string searchString = @"EmployeeId ={0} And ExceptionTypeId ={1}";
            bool exceptionAssignedToEmployee;
            string sortValue = @"EmployeeId ASC, 
				ExceptionTypeId ASC, AllowedAsOf ASC";
            string actualEmployee = string.Format(SearchValue, employeeId);
            string timeOffType = string.Format(SearchValue, timeOffTypeId);
            searchString = string.Format(searchString, actualEmployee, timeOffType);
            DataTable timeOffDetails = EmployeeAccrueResetRepository.ReturnEmployeeTimeOffDetails(actualEmployee, timeOffType, startDate, endDate, Constants.AccrualRequestedFrom.TimeOffSummary);
            if (timeOffDetails.Rows.Count > 0)
            {
                AccrueResetDays[] accrueResetDetails = EmployeeAccrueResetRepository.ReturnAccrualArrayForSummary(timeOffDetails, searchString, sortValue, startDate, endDate, employeeId, timeOffTypeId, out exceptionAssignedToEmployee);
                // GetLatestResetDate works only on the entries returned for this date window, so
                // the result depends on the startDate and endDate given.
                latestResetDate = EmployeeAccrueResetRepository.GetLatestResetDate(accrueResetDetails);
            }
            return latestResetDate;
        }
        /// <summary>
        /// Adjusts the time off end date if the calculation has to be done upto rangeEndDate
        /// </summary>
        /// <returns></returns>
        private static void AdjustEndDate(TimeoffRequest currentTimeOff, DateTime timeOffEndDate)
        {
            // Changes the request only when it runs past the balance range. The end is pulled back
            // to the range end and the end day becomes a normal day (EndDayOff 0). Callers see the
            // changed object.
            if (timeOffEndDate < currentTimeOff.EndDate)
            {
                currentTimeOff.EndDate = timeOffEndDate;
                currentTimeOff.EndDayOff = 0;
            }
        }
        /// <summary>
        /// Adjusts the start date to latest reset date if latest reset date is grater than start date
        /// </summary>
        private static void AdjustStartDateForReset(ReportTimeoffBalance accrualDetails, TimeoffRequest timeOff)
        {
            // Changes the request in place so that only its part after the latest reset is charged
            // against the current balance.
            bool isAllowedDaysHappened = false;
            bool isResetHappened = false;
            isAllowedDaysHappened = accrualDetails.IsAllowedDaysHappened;
            isResetHappened = accrualDetails.IsResetHappened;
            DateTime latestResetdate = accrualDetails.LatestResetDate;
            // The reset must fall strictly after the request start and on or before its end. The
            // start then moves to the reset date as a full day (duration 1, not a day off); a
            // reset on the start day itself changes nothing.
            if (isAllowedDaysHappened || isResetHappened)
                if (latestResetdate.CompareTo(timeOff.StartDate) > 0 && latestResetdate.CompareTo(timeOff.EndDate) <= 0)
                {
                    timeOff.StartDate = latestResetdate;
                    timeOff.StartDayOff = 0;
                    timeOff.StartDayDuration = 1;
                }
        }

        /// <summary>
        /// Method to check whether time off can be added or not
        /// </summary>
        public static void GetDaysRemainingFromAddTimeOff(string timeOffTypeId, DataTable timeOffDetails, string selectionCriteria, string sortCriteria, DateTime rangeEndDate, TimeoffRequest currentTimeOff, DataTable accrualDetailsTable, int timeoffTrackingType, bool isTimeOffInHours, DateTime torStartDate, bool isValidTOR)
        {
            // Works like GetDaysRemaining for a request about to be added, and always requires the
            // type to be assigned to the employee. The request's duration comes off the remaining
            // balance, and currentTimeOff is changed in place by the end-date and start-date
            // adjustments.
            DataRow accrualRow;
            ReportTimeoffBalance accrualBalance;
            double daysRemaining;
            double takenDays;
            double adjustment;
            string timeOffName = string.Empty;
            DateTime hiredDate = DateTime.MinValue;
            bool exceptionAssignedToEmployee;
            string daysRemained;
            DateTime toBeEarnedDate = DateTime.MinValue;
            string toBeEarned = string.Empty;
            bool timeoffEnabled = false;
            int isTimeOffAllowed = -1;
            ExceptionType timeOffType = ExceptionTypeRepository.FindById(timeOffTypeId);
            if (timeOffType != null)
            {
                timeOffName = timeOffType.Name;
                timeoffEnabled = timeOffType.Enabled;
            }
            // The accrual array is built for the request's own employee and type, while the report
            // below uses the timeOffTypeId parameter.
            AccrueResetDays[] accrueResetDetails = EmployeeAccrueResetRepository.ReturnAccrualArray(timeOffDetails, selectionCriteria.ToString(), sortCriteria, rangeEndDate, currentTimeOff.EnteredForId, currentTimeOff.TimeoffTypeId, out exceptionAssignedToEmployee, out hiredDate, out isTimeOffAllowed);
            string isAllowed = ReturnIsAllowed(timeOffDetails, selectionCriteria, sortCriteria, isTimeOffAllowed);
            if (!exceptionAssignedToEmployee)
                return;
            accrualBalance = EmployeeAccrueResetRepository.GetReportValues(currentTimeOff.EnteredForId, timeOffTypeId, accrueResetDetails, hiredDate, rangeEndDate, Constants.AccrualRequestedFrom.TimeOffStatus, false, true);
            if (accrualBalance == null)
                return;
            accrualRow = accrualDetailsTable.NewRow();
            daysRemaining = accrualBalance.DaysRemaining;
            takenDays = ReturnDaysTaken(accrualBalance);
            // Only the row for the request's own type is reduced; rows for other types show their
            // balance as it stands.
            if (timeOffTypeId.Equals(currentTimeOff.TimeoffTypeId))
            {
                if (isValidTOR)
                {
                    //Check whether timeoff ends before rangeEndDate
                    //If end date is before rangedate, the balance is taken upto timeoff end date only.
                    AdjustEndDate(currentTimeOff, rangeEndDate);
                    //Adjust start date if the reset happens in between start date and end date of timeoff
                    //Start date is changed to reset date only if it happens in between start and end date.
                    AdjustStartDateForReset(accrualBalance, currentTimeOff);
                    // Local copies are passed by ref so the duration calculation can adjust them
                    // without writing back into the request's fields.
                    double startDayDuration = currentTimeOff.StartDayDuration;
                    double endDayDuration = currentTimeOff.EndDayDuration;
                    bool isEndDateApprover = TimeoffRequestRepository.NewGetDurationOfTheTimeOff(currentTimeOff.StartDate.Date, currentTimeOff.EndDate.Date, currentTimeOff.EnteredForId, true, currentTimeOff.StartDayResolution, currentTimeOff.EndDayResolution, ref startDayDuration, ref endDayDuration, false, out adjustment);
                    // The duration returned in adjustment is charged at once. For example, 10 days
                    // remaining and a 3-day request leaves 7.
                    daysRemaining = daysRemaining - adjustment;
                    takenDays = takenDays + adjustment;
                }
            }
            double hoursPerDay = accrualBalance.HoursPerDay;
            // The adjusted figure is still shown as "--" if no allowed-days event has happened.
            daysRemained = ReturnDaysRemaining(daysRemaining, accrualBalance);
            accrualRow["TimeOffType"] = timeOffName.ToString();
            accrualRow["TimeOffTypeId"] = timeOffTypeId;
            // The DaysTaken column is replaced with days taken up to the day before torStartDate,
            // computed by a separate balance pass, so the takenDays worked out above does not
            // reach the row.
            takenDays = GetDaysTakenAsofPreviousDay(currentTimeOff.EnteredForId, currentTimeOff.TimeoffTypeId, selectionCriteria, sortCriteria, torStartDate.AddDays(-1), timeoffTrackingType);
            accrualRow["DaysTaken"] = GetDisplayValuesAsPerTrackingType(takenDays.ToString(), timeoffTrackingType, hoursPerDay, true);
            accrualRow["DaysRemaining"] = GetDisplayValuesAsPerTrackingType(daysRemained, timeoffTrackingType, hoursPerDay, true);
            accrualRow["InitialBalance"] = GetDisplayValuesAsPerTrackingType(accrualBalance.InitialBalance.ToString(), timeoffTrackingType, hoursPerDay, true);
            accrualRow["DaysEarned"] = GetDisplayValuesAsPerTrackingType(accrualBalance.AccruedDays.ToString(), timeoffTrackingType, hoursPerDay, true);
            accrualRow["InitialBalanceAsOfDate"] = accrualBalance.InitialBalanceDate;
            accrualRow["EndOfYearEarned"] = GetDisplayValuesAsPerTrackingType(toBeEarned, timeoffTrackingType, hoursPerDay, true);
            accrualRow["EndOfYearEarnedDate"] = toBeEarnedDate;
            accrualRow["DisplayToolTip"] = ReturnToolTipDisplayString(accrualBalance);
            accrualRow["TimeOffEnabled"] = timeoffEnabled;
            accrualRow["IsAllowed"] = isAllowed;
            accrualRow["HoursPerDay"] = hoursPerDay;
            accrualDetailsTable.Rows.Add(accrualRow);  
        }
        /// <summary>
        /// Returns days taken as of previous day of timeoff start date for initial balance.
        /// </summary>
        private static double GetDaysTakenAsofPreviousDay(string employeeId, string timeoffTypeId, string selectionCriteria, string sortCriteria, DateTime previousDay, int timeoffTrackingType)
        {
            double takenDays = 0;
            DataTable balanceTable = new DataTable();
            string searchEmployeeValue = string.Format("'{0}'", employeeId);
            string searchExceptionValue = string.Format("'{0}'", timeoffTypeId);
            AddColumnsToDataTable(balanceTable);
            DataTable timeOffDetails = EmployeeAccrueResetRepository.ReturnEmployeeTimeOffDetails(searchEmployeeValue, searchExceptionValue, DateTime.MinValue, previousDay.Date, Constants.AccrualRequestedFrom.TimeOffStatus);
            if (timeOffDetails != null && timeOffDetails.Rows.Count > 0)
            {
                GetDaysRemaining(employeeId,timeoffTypeId,timeOffDetails, selectionCriteria, sortCriteria, previousDay.Date, balanceTable, 0, false, false,true,false);
                if (balanceTable.Rows.Count > 0)
                    takenDays = Convert.ToDouble(balanceTable.Rows[0]["DaysTaken"]);
            }
            else
            {
                ReportTimeoffBalance balance = EmployeeAccrueResetRepository.ReturnNoAllowedAsOfDayValue(employeeId, timeoffTypeId, DateTime.MinValue, previousDay, null);
                if (balance != null)
                    takenDays = balance.DaysTaken;
            }
            return takenDays;
        }
        /// <summary>
        /// Method to check whether time off can be edited or not
        /// </summary>
        public static void GetDaysRemainingFromEditTimeOff(string timeOffTypeId, DataTable timeOffDetails, string selectionCriteria, string sortCriteria, DateTime rangeEndDate, TimeoffRequest currentTimeOff, DataTable accrualDetailsTable, string currentTimeOffId, int timeoffTrackingType, bool isTimeOffInHours, DateTime torStartDate, bool isValidTOR)
        {
            // Works like the add path, but for an existing request that is being changed. The
            // duration of the stored version is added back and the new version's duration is
            // charged. Both the incoming request and the stored one loaded from the repository are
            // changed in place by the date adjustments.
            DataRow accrualRow;
            ReportTimeoffBalance accrualBalance;
            double daysRemaining;
            double takenDays;
            // Both adjustments start at zero, so whichever duration is not calculated below simply
            // has no effect.
            double adjusment = 0;
            double adjustment2 = 0;
            string timeOffName = string.Empty;
            DateTime hiredDate = DateTime.MinValue;
            bool exceptionAssignedToEmployee;
            string daysRemained;
            DateTime toBeEarnedDate = DateTime.MinValue;
            string toBeEarned = string.Empty;
            bool timeoffEnabled = false;
            int isTimeOffAllowed = -1;
            ExceptionType timeOffType = ExceptionTypeRepository.FindById(timeOffTypeId);
            if (timeOffType != null)
            {
                timeOffName = timeOffType.Name;
                timeoffEnabled = timeOffType.Enabled;
            }
            // The edit path always checks the type association and returns without a row when it
            // fails.
            AccrueResetDays[] accrueResetDetails = EmployeeAccrueResetRepository.ReturnAccrualArray(timeOffDetails, selectionCriteria.ToString(), sortCriteria, rangeEndDate, currentTimeOff.EnteredForId, currentTimeOff.TimeoffTypeId, out exceptionAssignedToEmployee, out hiredDate, out isTimeOffAllowed);
            string isAllowed = ReturnIsAllowed(timeOffDetails, selectionCriteria, sortCriteria, isTimeOffAllowed);
            if (!exceptionAssignedToEmployee)
                return;
            accrualBalance = EmployeeAccrueResetRepository.GetReportValues(currentTimeOff.EnteredForId, timeOffTypeId, accrueResetDetails, hiredDate, rangeEndDate, Constants.AccrualRequestedFrom.TimeOffStatus, false, true);
            if (accrualBalance == null)
                return;
            accrualRow = accrualDetailsTable.NewRow();
            daysRemaining = accrualBalance.DaysRemaining;
            takenDays = ReturnDaysTaken(accrualBalance);
            // As in the add path, only the row for the request's own type is adjusted.
            if (timeOffTypeId.Equals(currentTimeOff.TimeoffTypeId))
            {
                if (isValidTOR)
                {
                    //Check whether timeoff ends before rangeEndDate
                    //If end date is before rangedate, the balance is taken upto timeoff end date only.
                    AdjustEndDate(currentTimeOff, rangeEndDate);
                    //Adjust start date if the reset happens in between start date and end date of timeoff
                    //Start date is changed to reset date only if it happens in between start and end date.
                    AdjustStartDateForReset(accrualBalance, currentTimeOff);
                    double startDayDuration = currentTimeOff.StartDayDuration;
                    double endDayDuration = currentTimeOff.EndDayDuration;
                    // adjusment holds the new request's duration and is set only when isValidTOR
                    // is true.
                    bool isEndDateApprover = TimeoffRequestRepository.NewGetDurationOfTheTimeOff(currentTimeOff.StartDate.Date, currentTimeOff.EndDate.Date, currentTimeOff.EnteredForId, true, currentTimeOff.StartDayResolution, currentTimeOff.EndDayResolution, ref startDayDuration, ref endDayDuration, false, out adjusment);
                }
                // The stored version is credited back only when the incoming request's status is
                // Saved, Edited or Submitted.
                if (currentTimeOff.Status == (int)TimeoffRequest.RequestStatus.Saved || currentTimeOff.Status == (int)TimeoffRequest.RequestStatus.Edited || currentTimeOff.Status == (int)TimeoffRequest.RequestStatus.Submitted)
                {
                    // The stored request is loaded by id. Its duration is credited only if it
                    // exists and has the same type; a request moved to another type gets no credit
                    // on this row.
                    TimeoffRequest orignalTimeoff = TimeoffRequestRepository.FindById(currentTimeOffId);
                    if (orignalTimeoff != null && orignalTimeoff.TimeoffTypeId.Equals(currentTimeOff.TimeoffTypeId))
                    {
                        //Check whether timeoff ends before rangeEndDate
                        //If end date is before rangedate, the balance is taken upto timeoff end date only.
                        AdjustEndDate(orignalTimeoff, rangeEndDate);
                        //Adjust start date if the reset happens in between start date and end date of timeoff
                        //Start date is changed to reset date only if it happens in between start and end date.
                        AdjustStartDateForReset(accrualBalance, orignalTimeoff);
                        double startDayDuration = orignalTimeoff.StartDayDuration;
                        double endDayDuration = orignalTimeoff.EndDayDuration;
                        bool isEndDateApprover = TimeoffRequestRepository.NewGetDurationOfTheTimeOff(orignalTimeoff.StartDate.Date, orignalTimeoff.EndDate.Date, orignalTimeoff.EnteredForId, true, orignalTimeoff.StartDayResolution, orignalTimeoff.EndDayResolution, ref startDayDuration, ref endDayDuration, false, out adjustment2);
                    }
                }
                // The stored duration is added back and the new one charged. For example, 10
                // remaining, stored request 2 days, edited request 3 days gives 10 + 2 - 3 = 9.
                daysRemaining = daysRemaining + adjustment2 - adjusment;
                takenDays = takenDays - adjustment2 + adjusment;
            }
            daysRemained = ReturnDaysRemaining(daysRemaining, accrualBalance);
            double hoursPerDay = accrualBalance.HoursPerDay;
            accrualRow["TimeOffType"] = timeOffName.ToString();
            accrualRow["TimeOffTypeId"] = timeOffTypeId;

            // As in the add path, the displayed days taken comes from the separate pass up to the
            // day before torStartDate.
            takenDays = GetDaysTakenAsofPreviousDay(currentTimeOff.EnteredForId, currentTimeOff.TimeoffTypeId, selectionCriteria, sortCriteria, torStartDate.AddDays(-1), timeoffTrackingType);
            accrualRow["DaysTaken"] = GetDisplayValuesAsPerTrackingType(takenDays.ToString(), timeoffTrackingType, hoursPerDay, true);
            accrualRow["DaysRemaining"] = GetDisplayValuesAsPerTrackingType(daysRemained, timeoffTrackingType, hoursPerDay, true);
            accrualRow["InitialBalance"] = GetDisplayValuesAsPerTrackingType(accrualBalance.InitialBalance.ToString(), timeoffTrackingType, hoursPerDay, true);
            accrualRow["DaysEarned"] = GetDisplayValuesAsPerTrackingType(accrualBalance.AccruedDays.ToString(), timeoffTrackingType, hoursPerDay, true);
            // The date is converted with ToString here, while the other balance paths assign the
            // DateTime directly.
            accrualRow["InitialBalanceAsOfDate"] = accrualBalance.InitialBalanceDate.ToString();
            accrualRow["EndOfYearEarned"] = GetDisplayValuesAsPerTrackingType(toBeEarned, timeoffTrackingType, hoursPerDay, true);
            accrualRow["EndOfYearEarnedDate"] = toBeEarnedDate;
            accrualRow["DisplayToolTip"] = ReturnToolTipDisplayString(accrualBalance);
            accrualRow["TimeOffEnabled"] = timeoffEnabled;
            accrualRow["IsAllowed"] = isAllowed;
            accrualRow["HoursPerDay"] = hoursPerDay;
            accrualDetailsTable.Rows.Add(accrualRow);                      
        }

        /// <summary>
        /// Returns the globalization helper
        /// </summary>
        /// <returns></returns>
        private static GlobalizationHelper GetGlobalizationHelper()
        {
            // Outside a web request there is no HttpContext, so the parameterless helper is used
            // instead of the browser's language list.
            if (HttpContext.Current == null)
                return new GlobalizationHelper();
            return new GlobalizationHelper(HttpContext.Current.Request.UserLanguages);
        }
        /// <summary>
        /// Method to replace day with hours in column  names
        /// </summary>
        /// <returns></returns>
        public static string GetColumnNamesAsPerTrackingType(string columnName,int timeOffTrackingType)
        {
            // This method reads HttpContext.Current.Request directly, so it depends on being
            // called during a web request.
            GlobalizationHelper globalizeString = new GlobalizationHelper(HttpContext.Current.Request.UserLanguages);
            switch (timeOffTrackingType)
            {
                // For tracking types 1 and 2, the localized "TrackDays" text inside the label is
                // replaced by the localized "TrackHours" text; other types return the label
                // unchanged.
                case 1:
                case 2:
                    columnName = columnName.Replace(globalizeString.GetUIString("TrackDays"), globalizeString.GetUIString("TrackHours"));
                    break;
            }
            return columnName;
        }
        /// <summary>
        /// Method to replace hours with day in column  names
        /// </summary>
        /// <returns></returns>
        public static string GetColumnNamesAsPerTrackingTypeForUserPage(string columnName, int timeOffTrackingType)
        {
            GlobalizationHelper globalizeString = new GlobalizationHelper(HttpContext.Current.Request.UserLanguages);
            // Only tracking type 1 swaps the LblAccrualDays text for LblAccrualHours.
            columnName = timeOffTrackingType == 1 ? columnName.Replace(globalizeString.GetUIString("LblAccrualDays"), globalizeString.GetUIString("LblAccrualHours")) : columnName;
            return columnName;
        }

        /// <summary>
        /// Multiplies days by hours per day and cost per hour, optionally rounding to two decimals.
        /// For example, 2.5 days × 8 hours × 12.4 = 248.
        /// </summary>
        public static double CalculateLiablity(double daysRemaining, double hoursPerDay, double costPerHour, bool canBeRounded)
        {
            double liabilityValue = daysRemaining * hoursPerDay * costPerHour;
            liabilityValue = canBeRounded ? Math.Round(liabilityValue, 2) : liabilityValue;
            return liabilityValue;            
        }
        /// <summary>
        /// Method to differentiate value occurance as per tracking type
        /// </summary>
        /// <returns></returns>
        public static string GetDisplayValuesAsPerTrackingType(string columnValue, int timeOffTrackingType,double hoursPerDay, bool canBeRounded)
        {
            if (columnValue.Length > 0 && columnValue != "--")
            {
                double totalValue = Convert.ToDouble(columnValue);
                // Tracking types 1 and 2 multiply by hoursPerDay; others leave the number as is.
                // For example, "2.5" with 8 hours per day becomes "20" for type 1 and stays "2.5"
                // for type 0.
                switch (timeOffTrackingType)
                {
                    case 1:
                    case 2:
                        totalValue = totalValue * hoursPerDay;
                        break;
                }
                // Rounding is to two decimals, so 1.23456 becomes 1.23. The result is written back
                // with the current culture's ToString.
                if (canBeRounded)
                    totalValue = Math.Round(totalValue, 2);
                columnValue = totalValue.ToString();
            }
            return columnValue;
             
        }
        /// <summary>
        /// Method to get the required number of decimal places for the Days From a Hours value.
        /// </summary>
        public static string GetRoundedDayValues(string columnValue, bool canBeRounded)
        {
            // Applies the same empty and "--" pass-through and two-decimal rounding as the display
            // overload, without scaling by hours. For example, "7.129" becomes "7.13".
            if (columnValue.Length > 0 && columnValue != "--")
            {
                double totalValue = Convert.ToDouble(columnValue);
                if (canBeRounded)
                    totalValue = Math.Round(totalValue, 2);
                columnValue = totalValue.ToString();
            }
            return columnValue;
        }        
        /// <summary>
        /// Method to differentiate value occurance as per tracking type
        /// </summary>
        /// <returns></returns>
        public static string GetDisplayValuesAsPerTrackingType(object columnValue, int trackingType, double hoursPerDay,bool canBeRounded)
        {
            // The object overload also passes "--" through, but it scales by hoursPerDay only for
            // tracking type 1, not for type 2.
            if (columnValue != null && Convert.ToString(columnValue) != "--")
            {
                double totalValue = Convert.ToDouble(columnValue);                
                totalValue = trackingType == 1 ? totalValue * hoursPerDay : totalValue;
                if (canBeRounded)
                    totalValue = Math.Round(totalValue, 2);
                columnValue = totalValue.ToString();
            }
            return columnValue.ToString();
        }
        /// <summary>
        /// Method to return  the accrual days information for the tool tip
        /// </summary>
        private static string GetAccrueTypeText(DataRow dr,out string numOfDays,GlobalizationHelper gbh)
        {
            // Builds the accrual sentence: the "ToolTipAccrual" text, the period name,
            // "AccrualOn", then a day description that depends on the period. numOfDays gets the
            // row's AccrueNumDays text for the caller to show.
            StringBuilder tooltip = new StringBuilder();
            numOfDays = string.Empty;
            string accrueText = string.Empty;
            tooltip.Append(gbh.GetUIString("ToolTipAccrual"));
            // A DefaultAccrueType of 0 yields empty text and an empty numOfDays, which tells
            // ReturnTooTipText to skip the accrual block.
            int accrualType = int.Parse(dr["DefaultAccrueType"].ToString());
            if (accrualType == 0)
                accrueText = string.Empty;
            else
            {
                // The stored number must be a valid PeriodType value, or Enum.Parse and the casts
                // below throw.
                AccuralAndResetPeriodType.PeriodType period = (AccuralAndResetPeriodType.PeriodType)Enum.Parse(typeof(AccuralAndResetPeriodType.PeriodType), accrualType.ToString());
                AccuralAndResetPeriodType accural = new AccuralAndResetPeriodType();
                // The helper's period is set to the enum value one below the parsed period before
                // its day lists are read.
                accural.PeriodTypeValue = (AccuralAndResetPeriodType.PeriodType)(period - 1);
                numOfDays = dr["AccrueNumDays"].ToString();
                int day = int.Parse(dr["AccrueEffectiveDay"].ToString());
                tooltip.Append(" ");
                tooltip.Append(period.ToString());
                tooltip.Append(" ");
                tooltip.Append(gbh.GetUIString("AccrualOn"));
                tooltip.Append(" ");
                // Period types other than the four handled here add only the period name and
                // "AccrualOn" text.
                if (AccuralAndResetPeriodType.PeriodType.Yearly == period)
                {
                    ArrayList collectionList = (ArrayList)accural.GetYearlyDaysCollection;
                    // The yearly case takes the list at index 2 of the yearly collection and picks
                    // entry AccrueEffectiveDay - 1, then adds the month name for
                    // AccrueYearlyMonth.
                    ArrayList dayCollection = (ArrayList)collectionList[2];

                    tooltip.Append(dayCollection[day - 1].ToString());
                    int accrualMonth = int.Parse(dr["AccrueYearlyMonth"].ToString());
                    tooltip.Append(" ");
                    tooltip.Append(gbh.GetUIString("AccrualOf"));
                    tooltip.Append(" ");
                    tooltip.Append(GetMonthName(accrualMonth));
                }
                else if (AccuralAndResetPeriodType.PeriodType.Monthly == period)
                {
                    ArrayList collectionList = accural.GetStartDays;
                    // The monthly and semimonthly cases both index the start-day list at
                    // AccrueEffectiveDay - 1, so a stored day of 1 picks the first entry.
                    tooltip.Append(collectionList[day - 1].ToString());
                    tooltip.Append(" ");
                    tooltip.Append(gbh.GetUIString("AccrualMonth"));
                }
                else if (AccuralAndResetPeriodType.PeriodType.Semimonthly == period)
                {
                    ArrayList collectionList = accural.GetStartDays;
                    tooltip.Append(collectionList[day - 1].ToString());
                    tooltip.Append(" ");
                    tooltip.Append(gbh.GetUIString("AccrualMonth"));
                }
                else if (AccuralAndResetPeriodType.PeriodType.Weekly == period)
                {
                    ArrayList collectionList = accural.GetStartDays;
                    // The weekly case indexes the start-day list at AccrueEffectiveDay itself,
                    // with no minus one.
                    tooltip.Append(collectionList[day].ToString());
                    tooltip.Append(" ");
                    tooltip.Append(gbh.GetUIString("AccrualWeek"));
                }
                accrueText = tooltip.ToString();
            }
            return accrueText;
        }
        /// <summary>
        /// Method to retrieve Month Name
        /// </summary>
        private static string GetMonthName(int month)
        {
            // Gives fixed English month names for the yearly accrual text, not localized through
            // the globalization helper.
            string monthName = string.Empty;
            switch (month)
            {
                case 1:
                    monthName = "January";
                    break;
                case 2:
                    monthName = "February";
                    break;
                case 3:
                    monthName = "March";
                    break;
                case 4:
                    monthName = "April";
                    break;
                case 5:
                    monthName = "May";
                    break;
                case 6:
                    monthName = "June";
                    break;
                case 7:
                    monthName = "July";
                    break;
                case 8:
                    monthName = "August";
                    break;
                case 9:
                    monthName = "September";
                    break;
                case 10:
                    monthName = "October";
                    break;
                case 11:
                    monthName = "November";
                    break;
                case 12:
                    monthName = "December";
                    break;
                // Any month outside 1 to 12 yields "January".
                default:
                    monthName = "January";
                    break;
            }
            return monthName;
        }        
    }
}
