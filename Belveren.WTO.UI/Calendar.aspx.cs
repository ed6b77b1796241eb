/*
 * Code-behind for a time-off calendar page. It shows time-off requests as colored events on a day,
 * week or month view, with a small date picker beside it. All users get a shared tab, and users
 * with supervisory permission also get an approval tab. On first load the page reads the view mode
 * from the query string, the display date from session and the active tab from session or the
 * query string, configures both calendars, and then loads events through BindCalendarData.
 * Navigation handlers store the new date in session and redirect back with a mode parameter, so
 * every view change is rebuilt by a fresh first load, while tab changes and filter panel actions
 * rebind in place on postback. Display date and active tab live in session; view mode and action
 * permissions live in view state.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Belveren.Web.UI.WebControls;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Belveren.WTO.Util;
using Belveren.WTO.UI.UserControls;

namespace Belveren.WTO.UI
{
    /// <summary>
    /// Summary description for Calendar.
    /// </summary>
    public class Calendar : TimeOffBase, IAuthenticate
    {
        protected System.Web.UI.WebControls.Label LblPageTitle;
        protected System.Web.UI.WebControls.Label LblPageTitleSeparator;
        protected System.Web.UI.WebControls.Label LblPageTitleMode;
        protected System.Web.UI.WebControls.Label lblNoTORs;
        protected Belveren.WTO.UI.UserControls.MessageArea msgError;
        protected System.Web.UI.WebControls.Panel PnlSupervisoryPanel;
        protected System.Web.UI.WebControls.DropDownList DdlYear;
        protected System.Web.UI.WebControls.DropDownList DdlMonth;
        protected Belveren.Platform.Web.Controls.RiButton ButtonGo;
        /// <summary>
        /// Standard ASP.NET calendar used as the small date picker. Its selections and month
        /// changes drive navigation, and controlCalendar_DayRender highlights days off and holidays
        /// on it.
        /// </summary>
        protected System.Web.UI.WebControls.Calendar controlCalendar;
        /// <summary>
        /// Main calendar that receives the time-off events, holidays and days off and renders the
        /// day, week or month view.
        /// </summary>
        protected Belveren.Web.UI.WebControls.BelverenCalendar calendar;
        protected Belveren.WTO.UI.UserControls.FilterPanel filterPanel1;
        protected Belveren.WTO.UI.UserControls.TabTopCap tabTopCap;
        protected Belveren.WTO.UI.UserControls.TopCap topCap1;
        protected System.Web.UI.WebControls.Label lblMonthSaved;
        protected System.Web.UI.WebControls.Label lblMonthSubmitted;
        protected System.Web.UI.WebControls.Label lblMonthApproved;
        protected System.Web.UI.WebControls.Label lblMonthRejected;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divMonthSaved;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divMonthSubmitted;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divMonthRejected;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divMonthLegend;
        protected System.Web.UI.WebControls.LinkButton btnCurrMonth;
        protected System.Web.UI.WebControls.ImageButton btnPrevMonth;
        protected System.Web.UI.WebControls.ImageButton btnNextMonth;
        protected Belveren.WTO.UI.UserControls.PendingTimeOffRequestIcon PendingIcon;
        protected System.Web.UI.WebControls.Literal LtPageTitle;
        protected System.Web.UI.WebControls.Image ImgSepForCalendarType;
        protected System.Web.UI.HtmlControls.HtmlInputHidden HdnRefresh;
        protected System.Web.UI.WebControls.Label lblMonthSharedApproved;
        protected System.Web.UI.WebControls.Label lblSharedApproved;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divMonthApproved;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl Div1;
        protected System.Web.UI.WebControls.Label lblRejected;
        protected System.Web.UI.WebControls.Label lblApproved;
        protected System.Web.UI.WebControls.Label lblSubmitted;
        protected System.Web.UI.WebControls.Label lblSaved;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divSaved;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divSubmitted;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divApproved;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divRejected;
        protected System.Web.UI.HtmlControls.HtmlGenericControl Div2;

        /// <summary>
        /// Set on every request in Page_Load from the filter panel's permissions. They decide
        /// whether the tab header and supervisory panel show, and whether group employees are added
        /// to the shared query.
        /// </summary>
        private bool hasAllEmployees = false;
        private bool hasDirectReportingEmployees = false;
        /// <summary>
        /// Per-page-instance cache of time-off types filled by GetTimeOffTypeName, so requests of
        /// the same type reach the repository once per request.
        /// </summary>
        private ArrayList allExceptionTypesC = new ArrayList();

        /// <summary>
        /// Day-header click script for the main calendar, assigned only when requesting is allowed.
        /// It passes the same window arguments as the click script built for each event.
        /// </summary>
        private string addTimeOffJavascript = "return openTORWindow('" + AddTimeOff.URL() + "'," 
            + 800 + "," + 525 + ",'yes','yes')";

        /// <summary>
        /// Loaded on first load in Page_Load and lazily in controlCalendar_DayRender. On a postback
        /// both start null because page fields are not kept between requests. holidays stays null
        /// when the employee has no holiday calendar id.
        /// </summary>
        private Employee employeeForHoliday = null;
        private HolidayCalendarDetails[] holidays = null;

        #region URL(), DisplayDate, IsRequestActionEnabled, IsApproveActionEnabled


        public static string URL()
        {
            return "Calendar.aspx";
        }

        /// <summary>
        /// mode is the integer view mode as a string, as produced by GetModeValueString;
        /// CheckModePassed reads it back.
        /// </summary>
        public static string URL(string mode)
        {
            return string.Format("{0}?mode={1}", URL(), mode);
        }

        /// <summary>
        /// The tab name written here is what LoadTabs parses back with Enum.Parse.
        /// </summary>
        public static string URL(Tab tab)
        {
            return string.Format("{0}?tab={1}", URL(), tab.ToString());
        }
        /// <summary>
        /// Kept in session rather than view state so it survives the redirects ModeChanged issues.
        /// The first read in a session defaults it to today's date.
        /// </summary>
        public DateTime DisplayDate
        {
            get
            {
                if (Session["DisplayDate"] == null)
                {
                    Session["DisplayDate"] = DateTime.Now.Date;
                }
                return (DateTime)Session["DisplayDate"];
            }
            set
            {

                Session["DisplayDate"] = value;
            }
        }

        /// <summary>
        /// Stored in view state so the result of SetCalendarAccessibilty on first load carries over
        /// to postbacks. Defaults to true until explicitly cleared.
        /// </summary>
        public bool IsRequestActionEnabled
        {
            get
            {
                if (ViewState["isRequestActionEnabled"] == null)
                {
                    ViewState["isRequestActionEnabled"] = true;
                }
                return Convert.ToBoolean(ViewState["isRequestActionEnabled"]);
            }
            set
            {
                ViewState["isRequestActionEnabled"] = value;
            }
        }
        /// <summary>
        /// Same pattern for the approve permission. DisplayTimeOffRequests checks it on the
        /// approval tab before attaching event click scripts.
        /// </summary>
        public bool IsApproveActionEnabled
        {
            get
            {
                if (ViewState["IsApproveActionEnabled"] == null)
                {
                    ViewState["IsApproveActionEnabled"] = true;
                }
                return Convert.ToBoolean(ViewState["IsApproveActionEnabled"]);
            }
            set
            {
                ViewState["IsApproveActionEnabled"] = value;
            }
        }
        #endregion URL(), DisplayDate

        #region Authenticate()

        /// <summary>
        /// Page-level gate: when the page item is forbidden for the request-time-off action, the
        /// user is redirected to the forbidden page before any content is built.
        /// </summary>
        public void Authenticate()
        {
            ArrayList forbiddenActions = GetForbiddenActions(Constants.ActionId.RequestTimeOff);

            if (forbiddenActions.Contains(Constants.ActionItemId.Page))
            {
                Response.Redirect(Belveren.WTO.UI.Forbidden.URL());
            }
        }

        /// <summary>
        /// Unlike Authenticate, a forbidden page item here does not block the page. It only turns
        /// off request or approve actions, which stops the day-header script and event click
        /// scripts from being attached. Called on first load only, before those scripts are set.
        /// </summary>
        public void SetCalendarAccessibilty()
        {
            ArrayList forbiddenPageActions=GetPageForbiddenActions(Constants.ActionId.RequestTimeOff);
            if(forbiddenPageActions.Contains(Constants.ActionItemId.Page))

            { IsRequestActionEnabled=false;}
            forbiddenPageActions=GetPageForbiddenActions(Constants.ActionId.ApproveTimeOff);
            if (forbiddenPageActions.Contains(Constants.ActionItemId.Page))

            {IsApproveActionEnabled=false;}


        }
       
        #endregion Authenticate()

        #region SetTextInPage()

        /// <summary>
        /// Localized labels and calendar tooltips; this runs on every request, so text is also
        /// refreshed on postbacks.
        /// </summary>
        private void SetTextInPage()
        {
            Belveren.WTO.Globalization.GlobalizationHelper globalizationHelper = this.GetGlobalizationHelper();
            LblPageTitle.Text = globalizationHelper.GetUIString("TimeOffTracking");
            lblMonthSaved.Text = globalizationHelper.GetUIString("LabelSaved");
            lblMonthSubmitted.Text = globalizationHelper.GetUIString("LabelSubmitted");
            lblMonthApproved.Text = globalizationHelper.GetUIString("LabelApproved");
            lblMonthRejected.Text = globalizationHelper.GetUIString("LabelRejected");
            this.calendar.MoreButtonTooltip = globalizationHelper.GetUIString("MoreButtonTooltip");
            this.calendar.HolidayHeaderTooltip = globalizationHelper.GetUIString("HolidayHeaderTooltip");
        }

        #endregion SetTextInPage()

        #region SetTopcaptitle()

        /// <summary>
        /// Sets both the plain top cap and the tab header title, since only one of them is visible
        /// depending on permissions. Week uses the main calendar's range for DisplayDate. Month
        /// reads the drop-downs, so they must already be bound. Day uses the picker's selected date
        /// set by SetCalendarsDate.
        /// </summary>
        private void SetTopCapTitle(ViewMode modeUsed)
        {
            SetPageTitle(modeUsed);
            string title = "";
            switch (modeUsed)
            {
                case ViewMode.Week:
                    DateTime[] weekRange = calendar.GetCalendarViewDateRange(DisplayDate, ViewMode.Week);
                    // The result is the two range ends joined by ' - ', each formatted with
                    // UserDateFormat; invariant format info makes any month or day names in that
                    // format come out in invariant-culture form.
                    title = weekRange[0].ToString(UserDateFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo) + " - " + weekRange[1].ToString(UserDateFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo);
                    break;
                case ViewMode.Month:
                    // The month text comes from the drop-down, which was filled with the current
                    // culture's month names.
                    title = DdlMonth.SelectedValue + " " + DdlYear.SelectedValue;
                    break;
                case ViewMode.Day:
                    title = controlCalendar.SelectedDate.ToString(UserDateFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo);
                    break;
            }
            topCap1.Title = title;
            tabTopCap.SelectedTab.Title = title;
        }

        #endregion SetTopcaptitle()

        #region SetPageTitle()

        /// <summary>
        /// Falls back to the month view label for any mode outside the three handled cases.
        /// </summary>
        private void SetPageTitle(ViewMode mode)
        {
            Belveren.WTO.Globalization.GlobalizationHelper globalizationHelper = this.GetGlobalizationHelper();
            string view = globalizationHelper.GetUIString("MonthView");
            switch (mode)
            {
                case ViewMode.Day:
                    view = globalizationHelper.GetUIString("DayView");
                    break;
                case ViewMode.Week:
                    view = globalizationHelper.GetUIString("WeekView");
                    break;
                case ViewMode.Month:
                    view = globalizationHelper.GetUIString("MonthView");
                    break;
            }
            LblPageTitleMode.Text = view;
        }



        #endregion SetPageTitle()

        #region Page_Load
         
        private void Page_Load(object sender, EventArgs e)
        {
            SetTextInPage();
            this.AddHTMLHeaders();


            // initialized filter panel 
            filterPanel1.InitializeUserControl(msgError, "2DC8B6FB-B04D-40ab-B4B8-7B452110F0E5");
            filterPanel1.DisplayApply = true;
            hasAllEmployees = filterPanel1.HasAllEmployeesPermission;
            hasDirectReportingEmployees = filterPanel1.HasDirectReportingEmployee;
            Belveren.WTO.Globalization.GlobalizationHelper globalizationHelper = this.GetGlobalizationHelper();
            if (!IsPostBack)
            {
                // LoadTabs may set ActiveTab from the query string, so it runs before
                // InitializeCalendarType positions the tab header on ActiveTab.
                LoadTabs();
                // Permissions must be known before the day-header script is conditionally attached
                // further down.
                SetCalendarAccessibilty();
                InitializeCalendarType();
                calendar.DateFormat = UserDateFormat;
                // Loaded here so BindWeekEnds, reached through BindCalendarData at the end of this
                // block, has the employee's days off.
                employeeForHoliday = EmployeeRepository.FindById(GetEmployeeIdFromUserName());
                if (!employeeForHoliday.HolidayCalendarId.Equals(string.Empty))
                {
                    holidays = HolidayCalendarDetailsRepository.FindByHolidayCalendarId(employeeForHoliday.HolidayCalendarId);
                }
                // Weekend cells in the picker get the normal day style. Day-off highlighting comes
                // from controlCalendar_DayRender instead, driven by the employee's own days off.
                this.controlCalendar.WeekendDayStyle.CssClass = this.controlCalendar.DayStyle.CssClass;
                // Both calendars start weeks on Sunday so they agree on where a week begins.
                this.SetCalendarsFirstDayOfWeek(FirstDayOfWeek.Sunday);
                ViewMode modeUsed;
                // The mode comes only from the query string, which every navigation handler sets
                // through ModeChanged.
                CheckModePassed(out modeUsed);
                SetCalendarsDate(this.DisplayDate);
                btnCurrMonth.Text = controlCalendar.VisibleDate.ToString("MMMM yyyy");
                // To Display Supervisory control
                if (hasAllEmployees == true || hasDirectReportingEmployees == true)
                {
                    // The supervisory panel is shown only to users who may see all employees or
                    // who have direct reports.
                    PnlSupervisoryPanel.Visible = true;
                }
                else
                {
                    PnlSupervisoryPanel.Visible = false;
                }
                // Must run before SetTopCapTitle, which reads the month and year drop-downs in
                // month view.
                BindMonthYearDropDowns();
                // BindCalendarData reads calendar.Mode for its date range, so it is set first. The
                // view state copy serves HelpContext on later requests.
                calendar.Mode = modeUsed;
                ViewState["ViewMode"] = modeUsed;
                SetLegendColors();
                SetTopCapTitle(modeUsed);

                ShowRecordNotFoundMessage("EntityTimeOffRequest", this.msgError, true);

                this.calendar.IsAppendDateToDayHeaderToolTip = true;
                this.calendar.IsAppendDateToScript = true;
                if (IsRequestActionEnabled)
                {
                    this.calendar.DayHeaderToolTip = "Request time off for";
                    this.calendar.JavascriptOnDayHeaderClick = addTimeOffJavascript;
                }

                this.calendar.HeaderBackColor = HeaderBackColor;
                this.calendar.TodayDayStyle.BackColor = TodayColor;
                this.calendar.HolidayColor = HolidayColor;
                this.calendar.OtherMonthDayStyle.BackColor = OtherMonthColor;
                this.calendar.CellBackColor = CellBackColor;
                this.calendar.MaxYear = 2;
                // The tooltip shows the last day of the year two years after the current year,
                // using the same 2 given to MaxYear.
                DateTime maxDate = new DateTime(DateTime.Today.Year + 2, 12, 31);
                this.calendar.MaxYearToolTip = string.Format(globalizationHelper.GetUIString("MaxYearForCalendar"), maxDate.ToString(UserDateFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo));
                this.calendar.WeekDayDefaultHeight = 161;
                this.calendar.IsHolidayClickable = true;
                // Runs after the mode, the dates and employeeForHoliday are set, all of which it
                // depends on.
                BindCalendarData();
            }
            else
            {
                // On postback only non-month views rebind here, and only when DisplayDate equals
                // the first date selected in the picker. That date is the start of the range
                // BindCalendarData selected on the previous request.
                if (this.calendar.Mode != ViewMode.Month)
                {
                    if (DisplayDate.Date.CompareTo(controlCalendar.SelectedDates[0].Date) == 0)
                    {
                        BindCalendarData();
                    }
                }
            }
        }
        private void BindWeekEnds()
        {
            // DaysOff is a '|'-separated list of integers, and each non-empty entry is cast to
            // CalendarWeekend and registered with the main calendar. For example, '0|6' registers
            // 0 and 6, and the empty entry left by a trailing '|' is skipped. Requires
            // employeeForHoliday to be loaded first.
            string[] getDaysOfWeek = employeeForHoliday.DaysOff.Split('|');
            foreach (string str in getDaysOfWeek)
            {
                if (str != string.Empty)
                {
                    CalendarWeekend daysOfWeek = (CalendarWeekend)System.Convert.ToInt32(str);
                    calendar.AddWeekends(daysOfWeek);
                }
            }
        }
        private void SetCalendarsDate(DateTime dateToBeSet)
        {
            // Keeps the main calendar and the picker on the same date, both selected and visible;
            // only the date part is used.
            this.calendar.SelectedDate = dateToBeSet.Date;
            this.calendar.VisibleDate = dateToBeSet.Date;
            this.controlCalendar.VisibleDate = dateToBeSet.Date;
            this.controlCalendar.SelectedDate = dateToBeSet.Date;
        }

        private void SetCalendarsFirstDayOfWeek(FirstDayOfWeek firstDayOfWeek)
        {
            controlCalendar.FirstDayOfWeek = firstDayOfWeek;
            calendar.FirstDayOfWeek = firstDayOfWeek;
        }

        private void InitializeCalendarType()
        {
            // Users with supervisory permission get the tabbed header positioned on ActiveTab;
            // others get the plain top cap. The final sync sets filter panel visibility and clears
            // the tab title until SetTopCapTitle fills it.
            if (hasAllEmployees == true || hasDirectReportingEmployees == true)
            {
                this.tabTopCap.Visible = true;
                this.topCap1.Visible = false;
                this.tabTopCap.SelectedTabId = this.ActiveTab.ToString();
                
            }
            else
            {
                this.tabTopCap.Visible = false;
                this.topCap1.Visible = true;

            }
            SyncTabContentsToActiveTab(string.Empty);
        }
        private void SetApprovalCalendarAsDefaultForSupervisor(bool isASupervisor)
        {
            // Chooses the initial tab only when the session has none yet; an existing session
            // choice is left untouched.
            object tabObj = Session["ActiveTab"];
            if (tabObj == null)
            {
                // page for the first time
                Session["ActiveTab"] = isASupervisor? Tab.ApprovalCalendar : Tab.SharedCalendar;
            }
        }
        public override Help.HelpContext.Id HelpContext()
        {
            Belveren.WTO.Globalization.GlobalizationHelper globalizationHelper = this.GetGlobalizationHelper();
            // Reads the mode stored in view state on first load, so help follows the mode the page
            // was rendered in. Anything other than week or day maps to month help.
            ViewMode viewMode = (ViewMode)ViewState["ViewMode"];
            if (viewMode.Equals(ViewMode.Week) || viewMode.Equals(Belveren.Web.UI.WebControls.ViewMode.Week))
            {
                return Help.HelpContext.Id.CalendarWeekView;
            }
            else if (viewMode.Equals(ViewMode.Day) || viewMode.Equals(Belveren.Web.UI.WebControls.ViewMode.Day))
            {
                return Help.HelpContext.Id.CalendarDayView;
            }
            else
            {
                //Default : Month View
                return Help.HelpContext.Id.CalendarMonthView;
            }
        }
        #endregion Page_Load

        #region CheckModePassed()

        private void CheckModePassed(out ViewMode mode)
        {
            // For example, mode=1 gives 1, and mode=abc fails conversion and becomes -1. -1 and
            // any value above 2 fall back to 0, as does a missing parameter, so only 0, 1 and 2
            // are ever cast to ViewMode.
            int modeValue = 0;
            if (Request.QueryString["mode"] != null)
            {
                try
                {
                    modeValue = System.Convert.ToInt32(Request.QueryString["mode"]);
                }
                catch
                {
                    modeValue = -1;
                }
            }
            else
            {
                modeValue = 0; // Language needn't be localized.
            }
            if (modeValue > 2 || modeValue < 0)
            {
                modeValue = 0; // Language neednt be localized.
            }
            mode = (ViewMode)modeValue;
        }

        #endregion

        #region SetLegendColors()

        private void SetLegendColors()
        {
            // Legend swatches use the same colors DisplayTimeOffRequests gives to events, so the
            // legend matches the calendar.
            divMonthSaved.Style["background-color"] = GetHexColor(SavedColor);
            divMonthSubmitted.Style["background-color"] = GetHexColor(SubmittedColor);
            divMonthApproved.Style["background-color"] = GetHexColor(ApprovedColor);
            divMonthRejected.Style["background-color"] = GetHexColor(RejectedColor);
        }

        private string GetHexColor(System.Drawing.Color color)
        {
            // Concatenates each channel's uppercase hex digits; for ApprovedColor (168, 213, 153)
            // this yields #A8D599.
            string hexValue = "#" + color.R.ToString("X") + color.G.ToString("X") + color.B.ToString("X");
            return hexValue;
        }

        #endregion SetLegendColors()

        #region GetAllTOREmployees()

        private Employee[] GetAllTOREmployees()
        {
            // The approval tab shows requests for whoever is selected in the filter panel.
            return this.filterPanel1.GetSelectedUsers();
        }

        #endregion GetAllTOREmployees()

        #region HolidayColor

        /// <summary>
        /// Applied to the main calendar on first load in Page_Load.
        /// </summary>
        private System.Drawing.Color HolidayColor = System.Drawing.Color.FromArgb(216, 240, 254);
        private System.Drawing.Color HeaderBackColor = System.Drawing.Color.FromArgb(208, 219, 232);
        private System.Drawing.Color TodayColor = System.Drawing.Color.FromArgb(157, 157, 157);
        private System.Drawing.Color OtherMonthColor = System.Drawing.Color.FromArgb(240, 240, 240);
        private System.Drawing.Color CellBackColor = System.Drawing.Color.White;
        #endregion

        #region Event Color

        /// <summary>
        /// Status colors shared by the legend and the events. Any status without its own color uses
        /// SavedColor with a dotted border.
        /// </summary>
        private System.Drawing.Color ApprovedColor = System.Drawing.Color.FromArgb(168, 213, 153);
        private System.Drawing.Color RejectedColor = System.Drawing.Color.FromArgb(252, 156, 139);
        private System.Drawing.Color SavedColor = System.Drawing.Color.FromArgb(210, 215, 219);
        private System.Drawing.Color SubmittedColor = System.Drawing.Color.FromArgb(255, 255, 155);

        #endregion

        #region OnInit()

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // Designer wiring runs first, then the tab, filter panel and main calendar handlers,
            // all before base.OnInit. The main calendar's SelectionChanged shares the picker's
            // handler.
            tabTopCap.TabSelectionChanged += new TabSelectionChangedHandler(tabTopCap_TabSelectionChanged);
            this.filterPanel1.ApplyClickEvent += new ApplyClickDelegate(filterPanel1_ApplyClickEvent);
            this.filterPanel1.SelectClickEvent += new SelectClickDelegate(filterPanel1_SelectClickEvent);

            this.calendar.SelectionChanged += new EventHandler(SelectionChanged);
            
            base.OnInit(e);
        }

        #endregion OnInit()

        #region Web Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ButtonGo.Click += new System.Web.UI.ImageClickEventHandler(this.ButtonGo_Click);
            this.btnPrevMonth.Command += new System.Web.UI.WebControls.CommandEventHandler(this.ChangeControlCalVisibleDate);
            this.btnCurrMonth.Click += new System.EventHandler(this.btnCurrMonth_Click);
            this.btnNextMonth.Command += new System.Web.UI.WebControls.CommandEventHandler(this.ChangeControlCalVisibleDate);
            this.controlCalendar.VisibleMonthChanged += new System.Web.UI.WebControls.MonthChangedEventHandler(this.VisibleMonthChanged);
            this.controlCalendar.SelectionChanged += new EventHandler(this.SelectionChanged);
            this.Load += new System.EventHandler(this.Page_Load);
            this.controlCalendar.DayRender += new DayRenderEventHandler(controlCalendar_DayRender);

        }

        #endregion Web Form Designer generated code

        #region BindCalendarData()

        /// <summary>
        /// Bind Calendar Data
        /// </summary>
        private void BindCalendarData()
        {
            // newDates holds the start and end of the range the main calendar shows for
            // DisplayDate in its current mode.
            DateTime[] newDates = calendar.GetCalendarViewDateRange(DisplayDate, calendar.Mode);
            // Existing events are cleared so that a rebind on postback, such as after a tab change
            // or a filter apply, does not duplicate them.
            calendar.ClearEvents();
            DisplayTimeOffRequests(newDates[0], newDates[1]);
            // Holidays and days off are added only on first load, the only path where
            // employeeForHoliday, needed by BindWeekEnds, is loaded before this point.
            if (!IsPostBack)
            {
                DisplayHolidays(newDates[0], newDates[1]);
            }
            // For day and week views every date in the range is selected in the picker, so the
            // picker highlights the current day or week. Page_Load compares DisplayDate with the
            // first of these dates on postback. In month view nothing stays selected.
            controlCalendar.SelectedDates.Clear();
            if (calendar.Mode != ViewMode.Month)
            {
                for (DateTime counter = newDates[0]; counter <= newDates[1]; counter = counter.AddDays(1))
                {
                    controlCalendar.SelectedDates.Add(counter);
                }
            }
        }

        private void DisplayHolidays(DateTime startDate, DateTime endDate)
        {
            // Converts the employee's holidays in the range into calendar holidays with an image
            // path under images/holidays/. An empty array is still passed when none are found, and
            // days off are added afterwards.
            string employeeId = GetEmployeeIdFromUserName();

            HolidayCalendar holidayCalendar = HolidayCalendarRepository.FindByDateRange(new DateTime[] { startDate, endDate }, employeeId);

            ArrayList holidaysArrayList = new ArrayList();
            if (!IsNull(holidayCalendar) && holidayCalendar.Holidays.Length > 0)
            {
                foreach (HolidayCalendarDetails holidayCalendarDetails in holidayCalendar.Holidays)
                {
                    CalendarHoliday holiday = new CalendarHoliday();
                    holiday.HolidayDate = holidayCalendarDetails.HolidayDate.Date;
                    holiday.HolidayImage = "images/holidays/" + holidayCalendarDetails.IconName;
                    holiday.HolidayName = holidayCalendarDetails.Description;
                    holidaysArrayList.Add(holiday);
                }
            }
            calendar.AddHolidays((CalendarHoliday[])holidaysArrayList.ToArray(typeof(CalendarHoliday)));
            BindWeekEnds();
        }

        /// <summary>
        /// Show no tor message
        /// </summary>
        /// <param name="messageValue"></param>
        private void ShowNoTorMessage(string messageValue)
        {
            // messageValue is a resource key, not display text.
            Belveren.WTO.Globalization.GlobalizationHelper globalizationHelper = this.GetGlobalizationHelper();
            this.msgError.Content = UserControls.MessageArea.MessageType.Information;
            this.msgError.Text = globalizationHelper.GetUIString(messageValue);
        }
        #endregion

        private bool CanShowThisTOR(TimeoffRequest itemToBeChecked)
        {
            // Requests entered for the current user are always shown. For anyone else's request,
            // whoever entered it, the same status test applies: Open, Reserved, Submitted, Saved
            // and status 0 are shown on both tabs, and Approved only on the shared tab. Every
            // other status, such as Rejected, is hidden. Employee ids are compared
            // case-insensitively.
            bool isAccessible = false;
            string currentEmployeeId = this.GetEmployeeIdFromUserName();

            if (itemToBeChecked.EnteredForId.ToLower().Equals(currentEmployeeId.ToLower()))
            {
                isAccessible = true;

            }
            else if (!itemToBeChecked.EnteredById.ToLower().Equals(currentEmployeeId.ToLower()))
            {
                if (Convert.ToInt32(Constants.TimeoffRequestStatus.Open) == itemToBeChecked.Status || Convert.ToInt32(Constants.TimeoffRequestStatus.Reserved) == itemToBeChecked.Status || Convert.ToInt32(Constants.TimeoffRequestStatus.Submitted) == itemToBeChecked.Status || itemToBeChecked.Status == 0 || Convert.ToInt32(Constants.TimeoffRequestStatus.Saved) == itemToBeChecked.Status
                    || (IsSharedCalendar && Convert.ToInt32(Constants.TimeoffRequestStatus.Approved) == itemToBeChecked.Status))
                {
                    isAccessible = true;
                }
                else
                {
                    isAccessible = false;
                }
            }
            else if (itemToBeChecked.EnteredById.ToLower().Equals(currentEmployeeId.ToLower()))
            {
                if (Convert.ToInt32(Constants.TimeoffRequestStatus.Open) == itemToBeChecked.Status || Convert.ToInt32(Constants.TimeoffRequestStatus.Reserved) == itemToBeChecked.Status || Convert.ToInt32(Constants.TimeoffRequestStatus.Submitted) == itemToBeChecked.Status || itemToBeChecked.Status == 0 || Convert.ToInt32(Constants.TimeoffRequestStatus.Saved) == itemToBeChecked.Status
                    || (IsSharedCalendar && Convert.ToInt32(Constants.TimeoffRequestStatus.Approved) == itemToBeChecked.Status))
                {
                    isAccessible = true;
                }
                else
                {
                    isAccessible = false;
                }
            }
            return isAccessible;
        }

        private void filterPanel1_ApplyClickEvent()
        {
            // Rebinds the events in place on postback for the newly applied filter selection.
            this.BindCalendarData();
        }

        #region LoadTabs(), TabTopCap event, ActiveTab

        /// <summary>
        /// Load the Tabs
        /// </summary>
        private void LoadTabs()
        {
            // Tooltips are assigned by tab order: the first tab gets the shared-calendar tooltip
            // and the second the approval one. A tab parameter that parses as a Tab name or number
            // becomes ActiveTab; one that does not parse is ignored and the session tab stays.
            Belveren.WTO.Globalization.GlobalizationHelper globalizationHelper = this.GetGlobalizationHelper();
            string[] tooltips = {globalizationHelper.GetUIString("CalendarTabTooltipShared"),
                                    globalizationHelper.GetUIString("CalendarTabTooltipApproved")};
            int i=0;
            foreach (UserControls.Tab tab in tabTopCap.Tabs)
            {
                tab.Tooltip = tooltips[i++];
                tab.Text = tab.Text;
            }
           
                if (Request.Params["tab"] != null)
                {
                    String strActiveTab = Request.Params["tab"];
                    try
                    {
                        Tab InitialTab = (Tab)Enum.Parse(typeof(Tab), strActiveTab);
                        ActiveTab = InitialTab;

                    }
                    catch
                    {
                        // Nothing To do
                    }
                }
            
        }
        /// <summary>
        /// Event handler to change in tab-default
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tabTopCap_TabSelectionChanged(object sender, TabSelectionChangedEventArgs e)
        {
            // Setting ActiveTab stores the tab in session and clears its title. Rebinding then
            // loads that tab's employees, and SetTopCapTitle restores the title for the current
            // mode.
            ActiveTab = (Tab)Enum.Parse(typeof(Tab), e.SelectedTabId);
            BindCalendarData();
            SetTopCapTitle(calendar.Mode);
           
        }

        /// <summary>
        /// Gets/ Sets active tab
        /// </summary>
        private Tab ActiveTab
        {
            get
            {
                // Keep track of the session tab.
                object tabObj = Session["ActiveTab"];
                // The first access in a session stores and returns the shared calendar, so a user
                // without a tab parameter starts there.
                if (tabObj == null)
                {
                    // This is the first time the page has been accessed during 
                    // this session
                    Session["ActiveTab"] = Tab.SharedCalendar;
                    return Tab.SharedCalendar;
                }
                else
                {
                    return (Tab)tabObj;
                }
            }
            // Session is written before SyncTabContentsToActiveTab runs, because that method reads
            // ActiveTab back to choose the filter panel visibility.
            set
            {
                // Store the active tab in session
                Session["ActiveTab"] = value;
                // Update UI
                tabTopCap.SelectedTabId = value.ToString();
                // Update tab-related UI elements
                SyncTabContentsToActiveTab(string.Empty); 
            }
        }
        public bool IsSharedCalendar
        {
            get
            {
                // Any tab other than the approval calendar counts as shared.
                return (!IsApprovalCalendar);
            }
        }
        public bool IsApprovalCalendar
        {
            get
            {
                return (ActiveTab.Equals(Tab.ApprovalCalendar));
            }
        }

        #endregion

        #region SyncTabContentsToActiveTab(), SetTabsContents()

        /// <summary>
        /// Update the tab contents given the selected index
        /// </summary>
        /// <param name="title"></param>
        private void SyncTabContentsToActiveTab(string title)
        {
            
            // Only the approval tab shows the filter panel, since its employee selection is what
            // that tab displays. Both branches set the selected tab's title to the given text.
            switch (ActiveTab)
            {
                case Tab.ApprovalCalendar:
                    filterPanel1.Visible = true;
                    tabTopCap.SelectedTab.Title = title;
                    break;
                case Tab.SharedCalendar:
                    filterPanel1.Visible = false;
                    tabTopCap.SelectedTab.Title = title;
                    break;
            }
        }
        private void SetSandwichText()
        {
            
            // Sets a fixed English title on the selected tab for each of the two tabs.
            switch (ActiveTab)
            {
                case Tab.ApprovalCalendar:
                    
                    {
                        string txt = "Approval Calendar";
                        tabTopCap.SelectedTab.Title = txt;
                    }
                    break;
                case Tab.SharedCalendar:
                    {
                        string txt = "Shared Calendar";
                        tabTopCap.SelectedTab.Title = txt;
                    }
                    break;
            }
        }
        #endregion

        #region SelectionChanged(), VisibleMonthChanged()


        /// <summary>
        /// Event occurs when Date is changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectionChanged(object sender, EventArgs e)
        {
            System.Web.UI.WebControls.Calendar calendar = (System.Web.UI.WebControls.Calendar)sender;
            // Infers the mode from how many dates are selected: one date means day view, seven a
            // week, and anything else a month. The first selected date becomes DisplayDate, then
            // ModeChanged redirects so the new view is built by a fresh load.
            int selectedCnt = calendar.SelectedDates.Count;
            ViewMode SelectedMode;
            if (selectedCnt == 1)
            {
                SelectedMode = ViewMode.Day;
            }
            else if (selectedCnt == 7)
            {
                SelectedMode = ViewMode.Week;
            }
            else
            {
                SelectedMode = ViewMode.Month;
            }
            DisplayDate = calendar.SelectedDates[0].Date;
            ModeChanged(SelectedMode);

        }
        /// <summary>
        /// Gets called when the month is changing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VisibleMonthChanged(object sender, System.Web.UI.WebControls.MonthChangedEventArgs e)
        {
            System.Web.UI.WebControls.Calendar calendar = (System.Web.UI.WebControls.Calendar)sender;
            // The picker's month navigation switches to month view at the new date the event
            // reports.
            DisplayDate = e.NewDate;
            ModeChanged(ViewMode.Month);
        }

        #endregion SelectionChanged()

        #region BindMonthYearDropDowns()

        #region BindMonthSelectionDropDown()

        private void BindMonthSelectionDropDown()
        {

            // Month names come from the current culture through the MMMM format; the year only
            // supplies a valid date.
            ArrayList dateTimes = new ArrayList();
            for (int counter = 1; counter <= 12; counter++)
            {
                DateTime monthValue = new DateTime(System.DateTime.Now.Year, counter, 1);
                dateTimes.Add(monthValue.ToString("MMMM"));
            }

            this.DdlMonth.DataSource = dateTimes;
            DdlMonth.DataBind();
            SetMonthDropDownSelectionValue(DisplayDate.Month);
        }

        /// <summary>
        /// Sets the value to the month drop down.
        /// </summary>
        /// <param name="month"></param>
        ///
        private void SetMonthDropDownSelectionValue(int month)
        {
            // The index is the month minus one, so March selects index 2. ButtonGo_Click reverses
            // this with SelectedIndex + 1, so it never depends on the display text.
            DdlMonth.SelectedIndex = month - 1;
        }

        #endregion BindMonthSelectionDropDown()

        #region BindYearSelectionDropDown()

        private void BindYearSelectionDropDown(int referenceYear)
        {
            // Lists the reference year and five years either side, eleven entries, clamped to the
            // years DateTime supports. For example, a reference year of 3 gives 1 through 8. The
            // reference year is then selected.
            ArrayList yearRanges = new ArrayList();

            const int yearsTobeDisplayedCount = 5;
            int startYear = referenceYear - yearsTobeDisplayedCount;
            int endYear = referenceYear + yearsTobeDisplayedCount;
            if (startYear < DateTime.MinValue.Year)
            {
                startYear = DateTime.MinValue.Year;
            }
            if (endYear > DateTime.MaxValue.Year)
            {
                endYear = DateTime.MaxValue.Year;
            }

            for (int year = startYear; year <= endYear; year++)
            {
                yearRanges.Add(year.ToString());
            }
            DdlYear.DataSource = yearRanges;
            DdlYear.DataBind();
            DdlYear.SelectedValue = referenceYear.ToString();
        }
        #endregion BindYearSelectionDropDown()

        /// <summary>
        /// Bind MonthYearDropDowns
        /// </summary>
        private void BindMonthYearDropDowns()
        {
            // Both drop-downs follow DisplayDate.
            BindMonthSelectionDropDown();
            BindYearSelectionDropDown(DisplayDate.Year);
        }
        #endregion BindMonthYearDropDowns()

        #region ButtonGo_Click(), ChangeControlCalVisibleDate(), btnCurrMonth_Click()

        private void ButtonGo_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            int yearValue = Convert.ToInt32(DdlYear.SelectedValue);
            // Goes to the first day of the chosen month and year in month view.
            DateTime changedDate = new DateTime(yearValue, DdlMonth.SelectedIndex + 1, 1);
            DisplayDate = changedDate;
            ModeChanged(ViewMode.Month);

        }

        private void ChangeControlCalVisibleDate(object sender, CommandEventArgs e)
        {
            //------EVENT OCCUR FROM PREVIOUS AND NEXT BUTTONS WHEN CALENDAR MODE= MONTH(0)------------
            int addValue = 0;
            // PREV moves back one month and NEXT forward one; any other argument keeps the current
            // month. The base is the picker's visible date as restored on postback. AddMonths
            // clamps the day, so the 31st moved into a 30-day month becomes the 30th.
            string arguements = e.CommandArgument.ToString();
            if (arguements.Equals("PREV"))
            {
                addValue = -1;
            }
            else if (arguements.Equals("NEXT"))
            {
                addValue = +1;
            }

            DateTime nextMonth = controlCalendar.VisibleDate.AddMonths(addValue);
            DisplayDate = nextMonth;
            ModeChanged(ViewMode.Month);

        }
        private void btnCurrMonth_Click(object sender, EventArgs e)
        {
            // Redirects to month view without changing DisplayDate, so the current date is
            // reloaded in month view.
            ModeChanged(ViewMode.Month);
        }

        #endregion ButtonGo_Click(), ChangeControlCalVisibleDate(), btnCurrMonth_Click()

        #region GetEmployeeWorkingHours()

        /// <summary>
        /// Get working hours per day from list of employee
        /// </summary>
        /// <param name="timeOffEmployeeId"></param>
        /// <param name="employeeList"></param>
        /// <returns></returns>
        private double GetWorkingHoursForEmployee(string timeOffEmployeeId, Hashtable employeeList)
        {
            // Scans the employee keys of the table for one whose identity string exactly equals
            // the id. Returns 0 when the table is null, empty or has no match.
            double hoursPerDay = 0.00;
            if (employeeList != null && employeeList.Count > 0)
            {
                System.Collections.IDictionaryEnumerator dicEnum = employeeList.GetEnumerator();
                while (dicEnum.MoveNext())
                {
                    Employee employee = (Employee)dicEnum.Key;
                    if (employee.Identity.ToString().Equals(timeOffEmployeeId))
                    {
                        hoursPerDay = employee.HoursPerDay;
                        break;
                    }
                }
            }
            return hoursPerDay;
        }

        #endregion

        #region DisplayTimeOffRequests()

        private bool IsIE
        {
            get
            {
                // Treated as IE when there is no current HTTP context. Otherwise it stays true
                // only when MSIE is found after the first character of the user agent.
                bool IsIE = true;
                if (HttpContext.Current != null)
                {
                    string userAgent = HttpContext.Current.Request.UserAgent;
                    if (userAgent.IndexOf("MSIE") <= 0)
                        IsIE = false;
                }

                return IsIE;
            }
        }

        /// <summary>
        /// Display Time Off Requests
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        private void DisplayTimeOffRequests(DateTime startDate, DateTime endDate)
        {
            ArrayList allEmployees;
            // The approval tab queries the filter panel's selection; the shared tab queries only
            // the current employee.
            if (IsApprovalCalendar)
            {
                allEmployees = new ArrayList(this.GetAllTOREmployees());

            }
            else
            {
                //instead of a group of employee this will be a single employee based on user

                Model.Employee mainEmp = Persistence.EmployeeRepository.FindById(this.GetEmployeeIdFromUserName());
                allEmployees = new ArrayList();
                allEmployees.Add(mainEmp);

            }
            
            #region replace
            // Each employee becomes a table key with the tag All, and duplicates are skipped. The
            // table is passed to the repository query and later searched for hours per day.
            Hashtable AllTorEmployee = new Hashtable();
            foreach (Employee emp in allEmployees)
            {
                if (!AllTorEmployee.Contains(emp))
                {
                    AllTorEmployee.Add(emp, "All");

                }
            }
            #endregion
            #region replace
            // On the shared tab, or for users with no supervisory permission, members of the
            // user's groups who are not already listed are added with the tag Approved.
            if (IsSharedCalendar || !(hasAllEmployees || hasDirectReportingEmployees))
            {
                //Get Group Employee
                ArrayList groupEmployees = new ArrayList(Persistence.GroupSetRepository.GetAllGroupEmployees(this.GetEmployeeIdFromUserName()));
                ArrayList newEmployeeGroup = new ArrayList();
                foreach (Employee employee in groupEmployees)
                {
                    if (!allEmployees.Contains(employee))
                    {
                        newEmployeeGroup.Add(employee);
                    }
                }
              
                
                foreach (Employee employee in newEmployeeGroup)
                {
                    if (!AllTorEmployee.Contains(employee))
                    {
                        AllTorEmployee.Add(employee, "Approved");

                    }
                }
            }

            Hashtable selectedEmployeeTable = AllTorEmployee;
            // Fetches requests for the employees in the table within the view's date range.
            TimeoffRequest[] tors = Belveren.WTO.Persistence.TimeoffRequestRepository.FindByDateEmployeeTable(selectedEmployeeTable, new DateTime[] { startDate, endDate });

            ArrayList torEvents=new ArrayList() ;
            foreach (TimeoffRequest item in tors)
            {
                // Filtered by CanShowThisTOR before any event is built.
                if (CanShowThisTOR(item))
                {
                    CalendarEvent torEvent = new CalendarEvent();
                    BorderStyle torBorder = BorderStyle.Solid;
                    if (item.Status.Equals((int)Constants.TimeoffRequestStatus.Approved))
                    {
                        torEvent.BackColor = ApprovedColor;
                    }
                    else if (item.Status.Equals((int)Constants.TimeoffRequestStatus.Submitted) 
                        || item.Status.Equals((int)Constants.TimeoffRequestStatus.Reserved)
                        || item.Status.Equals((int)Constants.TimeoffRequestStatus.Open))
                    {
                        torEvent.BackColor = SubmittedColor;
                    }
                    else if (item.Status.Equals((int)Constants.TimeoffRequestStatus.Rejected))
                    {
                        torEvent.BackColor = RejectedColor;
                    }
                    else
                    {
                        // Saved, status 0 and any other unlisted status get the saved color and a
                        // dotted border.
                        torEvent.BackColor = SavedColor;
                        torBorder = BorderStyle.Dotted;
                    }
                    String timeOffTypeName = GetTimeOffTypeName(item.TimeoffTypeId);
                    torEvent.BorderType = torBorder;
                    torEvent.EndDate = item.EndDate.Date;
                    // The request's AM-off flags at end and start are passed as the event's
                    // half-day flags.
                    torEvent.EndDayHalf = item.IsAMOffOnEnd;
                    torEvent.StartDate = item.StartDate.Date;
                    torEvent.StartDayHalf = item.IsAMOffOnStart;
                    torEvent.EventName = item.EmployeeName;

                    // Hours per day for the employee the request is for; 0 when that employee is
                    // not in the table.
                    double employeeHoursPerDay = this.GetWorkingHoursForEmployee(item.EnteredForId, selectedEmployeeTable);


                    StringBuilder sbEventDaysTakenInfo = new StringBuilder();

                    double durationValue = item.Duration;
                    // Formats the duration for the configured tracking type, with the employee's
                    // hours per day passed along.
                    string valueString = MyTimeOffStatusRepository.GetDisplayValuesAsPerTrackingType(durationValue.ToString(),
                                                           TimeOffTrackingType, employeeHoursPerDay, true);

                    sbEventDaysTakenInfo.Append(valueString);

                    // appending the time off settings
                    Belveren.WTO.Globalization.GlobalizationHelper globalizationHelper = this.GetGlobalizationHelper();
                    // TimeOffTrackingType 0 uses the days label; any other value uses the hours
                    // label.
                    string sbAppendValue = TimeOffTrackingType == 0 ? globalizationHelper.GetUIString("TrackDaysForAddTimeoff")
                        : globalizationHelper.GetUIString("TrackHoursForAddTimeoff");
                    sbEventDaysTakenInfo.Append(" ");
                    sbEventDaysTakenInfo.Append(sbAppendValue);
                    sbEventDaysTakenInfo.Append(" ");
                    sbEventDaysTakenInfo.Append(globalizationHelper.GetUIString("EventDaysTaken"));

                    // The tooltip takes the shape Name(username) - Type [start to end], followed
                    // by the duration text built above.
                    torEvent.ToolTip = string.Format("{0}({1}) - {2} [{3} to {4}], {5}", item.EmployeeName,
                                                     item.User.UserName,
                                                     timeOffTypeName, item.StartDate.Date.ToString(UserDateFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo),
                                                     item.EndDate.Date.ToString(UserDateFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo),
                                                     sbEventDaysTakenInfo.ToString());

                    torEvent.EventTextStyle = "EventText";
                    torEvent.MonthEventText = item.EmployeeName;
                    torEvent.DayWeekEventText = timeOffTypeName;
                    torEvent.OnClickJavascript = "";


                    // Clicking an event opens the request by its id and passes the current mode as
                    // an integer.
                    string onClickScript = string.Format("return openWindow('{0}?Id={1}&mode={2}',800,525,'yes','yes')", AddTimeOff.URL(), item.Identity.ToString(), (int)calendar.Mode);

                    // On the shared tab only the user's own requests are clickable, and only when
                    // requesting is allowed. On the approval tab every shown request is clickable
                    // when approving is allowed.
                    if (IsSharedCalendar)
                    {
                        if (!OthersTors(item) && IsRequestActionEnabled)
                        {
                            torEvent.OnClickJavascript = onClickScript;
                        }
                    }
                    else if (IsApproveActionEnabled)
                    {
                        torEvent.OnClickJavascript = onClickScript;
                    }

                    // The user's own requests are shown in bold on either tab.
                    if (!OthersTors(item))
                    {
                        torEvent.EventTextStyle = "EventTextBold";
                    }
                    

                    torEvents.Add(torEvent);
                }
            }
            // All events are added in one call after filtering.
            calendar.AddEvent((CalendarEvent[])torEvents.ToArray(typeof(CalendarEvent)));

            #endregion
        }

        /// <summary>
        /// Gets the value indicating whether the Tor is OTher than Current User
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private bool OthersTors(TimeoffRequest item)
        {
            // True unless the request was entered for the current user, compared
            // case-insensitively; who entered it does not matter.
            bool returnValue = true;
            if (this.GetEmployeeIdFromUserName().ToLower().Equals(item.EnteredForId.ToLower()))
            {
                returnValue = false;
            }
            return returnValue;
        }

        /// <summary>
        /// Gets Timeofftype name
        /// </summary>
        /// <param name="timeoffTypeId"></param>
        /// <returns></returns>
        private string GetTimeOffTypeName(string timeoffTypeId)
        {
            // Looks in the per-request cache first, comparing identities case-insensitively. On a
            // miss it loads the type from the repository and caches it. Returns an empty string
            // when no type is found.
            string returnString = string.Empty;
            ExceptionType exceptionType = null;
            foreach (ExceptionType exc in allExceptionTypesC)
            {
                if (exc.Identity.ToString().ToLower().Equals(timeoffTypeId.ToLower()))
                {
                    exceptionType = exc;
                    break;
                }
            }
            if (IsNull(exceptionType))
            {
                exceptionType = ExceptionTypeRepository.FindById(timeoffTypeId);
                allExceptionTypesC.Add(exceptionType);
            }
            if (!IsNull(exceptionType))
            {
                returnString = exceptionType.Name;
            }
            return returnString;
        }

        #endregion DisplayTimeOffRequests()

        #region ModeChanged()

        /// <summary>
        /// Gets called when the Calendar mode is Changed.
        /// </summary>
        /// <param name="mode"></param>
        private void ModeChanged(ViewMode mode)
        {
            // Every view change ends in a redirect with the mode in the query string, so the
            // target view is built by a first-load request. DisplayDate and ActiveTab carry over
            // in session.
            string toPassmode = GetModeValueString(mode);
            Response.Redirect(URL(toPassmode));
        }

        /// <summary>
        /// Gets String ccurensponding to Calendar mode enum value
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        private string GetModeValueString(ViewMode mode)
        {
            // For example, a mode whose underlying value is 1 becomes '1'.
            return ((int)mode).ToString();
        }

        #endregion ModeChanged()

        private void controlCalendar_DayRender(object sender, DayRenderEventArgs e)
        {
            // Runs for each picker cell. employeeForHoliday and holidays are reloaded when either
            // is null, as on postbacks, where page fields start empty.
            if (IsNull(employeeForHoliday) || IsNull(holidays))
            {
                employeeForHoliday = EmployeeRepository.FindById(GetEmployeeIdFromUserName());
                if (!employeeForHoliday.HolidayCalendarId.Equals(string.Empty))
                {
                    holidays = HolidayCalendarDetailsRepository.FindByHolidayCalendarId(employeeForHoliday.HolidayCalendarId);
                }
            }
            // Days off are read here as DayOfWeek values, so 0 is Sunday and 6 is Saturday.
            // Matching days inside the visible month get the holiday style, or the today style
            // when the cell is today.
            string[] getDaysOfWeek = employeeForHoliday.DaysOff.Split('|');
            foreach (string str in getDaysOfWeek)
            {
                if (!str.Equals(string.Empty))
                {
                    int daysOfWeek = Convert.ToInt32(str);
                    DayOfWeek day = (DayOfWeek)daysOfWeek;
                    if (e.Day.Date.DayOfWeek == day && e.Day.Date.Month.Equals(controlCalendar.VisibleDate.Month))
                    {
                        if (DateTime.Today.DayOfWeek.Equals(day) && e.Day.Date.Equals(DateTime.Today))
                        {
                            e.Cell.CssClass = "DatePickerToday";
                        }
                        else
                        {
                            e.Cell.CssClass = "DatePickerHoliday";
                        }
                    }
                }
            }
            // A null holidays array is treated as empty. Holiday dates inside the visible month
            // are styled the same way and override the day-off style set above, while days from
            // adjacent months shown in the grid are left as they are.
            foreach (HolidayCalendarDetails holiday in holidays ?? new HolidayCalendarDetails[0])
            {
                if (!IsNull(holiday))
                {
                    if (e.Day.Date.CompareTo(holiday.HolidayDate.Date) == 0)
                    {
                        if (e.Day.Date.Month.Equals(controlCalendar.VisibleDate.Month))
                        {
                            if (holiday.HolidayDate.Date.Equals(DateTime.Today))
                            {
                                e.Cell.CssClass = "DatePickerToday";
                            }
                            else
                            {
                                e.Cell.CssClass = "DatePickerHoliday";
                            }
                        }
                    }
                }
            }
        }

        private void filterPanel1_SelectClickEvent()
        {
            // Rebinds the events in place, like the apply event.
            this.BindCalendarData();
        }

        /// <summary>
        /// Tab values are stored in session and written to and parsed from the query string by
        /// name.
        /// </summary>
        public enum Tab
        {
            ApprovalCalendar = 0,
            SharedCalendar = 1
        }

    }
}
