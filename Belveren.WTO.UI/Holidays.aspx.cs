/*
 * Shows the holidays of one calendar for one year in a sortable repeater. On first load the
 * dropdown lists all calendars with the current employee's calendar selected, and the year list
 * holds the distinct years that calendar has, preferring the current year. Changing the calendar
 * rebuilds the year list and tries to keep the year last chosen, which is held in ViewState;
 * changing the year or clicking a column header rebinds the table. BindListingTable reads the
 * selection from the dropdowns and the sort order from the base page's sort preferences, so those
 * must be set before it runs.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;
using System.Drawing;

using Belveren.Platform.Util;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Belveren.WTO.Util;
using Belveren.Platform.Util.Comparers;
using Belveren.WTO.UI.Help;
using Belveren.WTO.UI.UserControls;
using Belveren.WTO.Globalization;
using Belveren.Platform.Web.Controls;

namespace Belveren.WTO.UI {
    public class Holidays : BasePage, IAuthenticate {
        protected System.Web.UI.WebControls.Label LblHolidayCalendar;

        protected System.Web.UI.WebControls.DropDownList DdlHolidayList;
        protected System.Web.UI.WebControls.Label LblYear;
        protected System.Web.UI.WebControls.DropDownList DdlYear;
        protected System.Web.UI.WebControls.Label LblNoDetailsForHoliday;
        protected System.Web.UI.WebControls.Repeater RptHolidayList;
        protected Belveren.Platform.Web.Controls.RiButton BtnCancel;
        protected Belveren.WTO.UI.UserControls.SortableColumnHeader HolidayDateSort;
        protected Belveren.WTO.UI.UserControls.SortableColumnHeader DescriptionSort;
        protected Label LblPageTitle;
        protected Literal LtPageTitle;
        protected UserControls.TopCap TopCap1;
        /// <summary>
        /// Binding happens only on the first request; on postbacks the dropdowns keep their
        /// selection through view state, and the event handlers rebind as needed.
        /// </summary>
        private void Page_Load(object sender, EventArgs e) {
            BtnCancel.Attributes.Add("onClick", "return CloseCurrentWindow()");

            AddHTMLHeaders();

            if (!Page.IsPostBack) {
                // SetTextInPage must come before BindListingTable because it sets the default sort
                // column that the table sort reads.
                SetTextInPage();

                PopulateHolidayPage();

                BindListingTable();
            }
        }

        #region Web Form Designer generated code

        override protected void OnInit(EventArgs e) {
            // Header click handlers are attached before InitializeComponent and the base OnInit,
            // so they are in place before postback events are raised.
            WireupEvents();
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.DdlHolidayList.SelectedIndexChanged += new System.EventHandler(this.DdlHolidayList_SelectedIndexChanged);
            this.DdlYear.SelectedIndexChanged += new System.EventHandler(this.DdlYear_SelectedIndexChanged);
            this.RptHolidayList.ItemDataBound += new System.Web.UI.WebControls.RepeaterItemEventHandler(this.RptHolidayList_ItemDataBound);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        #region URL
        public static string URL() {
            return "Holidays.aspx";
        }
        #endregion
        private void WireupEvents() {
            HolidayDateSort.Click += new UserControls.SortableColumnHeader.ClickEventHandler(HolidayDateSort_Click);
            DescriptionSort.Click += new UserControls.SortableColumnHeader.ClickEventHandler(DescriptionSort_Click);
        }
        /// <summary>
        /// Flips this header's sort for the HolidayDate property through the base page's
        /// ToggleSortOrder, then rebinds so the new order shows.
        /// </summary>
        public void HolidayDateSort_Click(object sender, EventArgs e) {
            ToggleSortOrder(HolidayDateSort, "HolidayDate");
            BindListingTable();
        }
        public void DescriptionSort_Click(object sender, EventArgs e) {
            ToggleSortOrder(DescriptionSort, "Description");
            BindListingTable();
        }
        private bool IsSortOrderExistsAndAscending(string sortOrder) {
            return sortOrder == null || sortOrder.Equals("DESC");
        }
        private void PopulateHolidayPage() {
            BindHolidayCalendar();

            HolidayCalendarRepository.FindAll();

            Employee employee = CurrentEmployee();
            BindYears(employee.HolidayCalendarId);
        }

        /// <summary>
        /// Calendars are sorted with HolidayCalendarSorter before binding, so the dropdown order
        /// comes from that comparer rather than from the repository.
        /// </summary>
        private void BindHolidayCalendar() {
            HolidayCalendar[] hc = HolidayCalendarRepository.FindAll();
            Array.Sort(hc, new HolidayCalendarSorter());
            DdlHolidayList.DataSource = hc;
            DdlHolidayList.DataBind();
        }

        /// <summary>
        /// Collects each distinct year among the calendar's holiday dates; ArrayList.Contains
        /// compares boxed ints by value, so two holidays in the same year add that year once.
        /// </summary>
        private void BindYears(string CalendarId) {
            HolidayCalendarDetails[] hcd = HolidayCalendarDetailsRepository.FindByHolidayCalendarId(CalendarId.ToString());
            System.Collections.ArrayList YearList = new System.Collections.ArrayList();
            foreach (HolidayCalendarDetails h in hcd) {
                if (!YearList.Contains(h.HolidayDate.Year)) {
                    YearList.Add(h.HolidayDate.Year);
                }
            }
            // Prefers the current year when the calendar has holidays in it.
            YearDataBind(YearList, DateTime.Now.Year);
        }

        /// <summary>
        /// Sorts the years with YearSorter, binds them, and selects yearToSelect when it is
        /// present; if the calendar has no holiday in that year, the first listed year is chosen
        /// instead.
        /// </summary>
        private void YearDataBind(ArrayList yearsToBind, int yearToSelect) {
            yearsToBind.Sort(new YearSorter());
            DdlYear.DataSource = yearsToBind;
            DdlYear.DataBind();
            if (yearsToBind.Contains(yearToSelect)) {
                DdlYear.SelectedValue = Convert.ToString(yearToSelect);
            }
            else {
                DdlYear.SelectedIndex = 0;
            }
        }
        private void SetTextInPage() {
            GlobalizationHelper gbhelper = GetGlobalizationHelper();
            LblPageTitle.Text = gbhelper.GetUIString("LblHolidays");
            LblHolidayCalendar.Text = gbhelper.GetUIString("LblHolidayCalendarToSelect");
            LblYear.Text = gbhelper.GetUIString("LblYear");
            LblNoDetailsForHoliday.Text = "<br>" + gbhelper.GetUIString("LblNoDetailsForHolidays") + "<br><br>";

            // These feed the base page's sort handling; BindListingTable reads the resulting
            // column and direction back through CurrentSortPreferences.
            DefaultSortColumn = "HolidayDate";
            DefaultSortColumnId = "HolidayDateSort";
            CallingPageId = "61575381-614A-4db2-AC25-6F4357BFB621";
            ArrayList sortColumns = new ArrayList();
            sortColumns.Add("HolidayDateSort");
            sortColumns.Add("DescriptionSort");
            SortColumnList = sortColumns;
        }
        #region IAuthenticate Members

        /// <summary>
        /// Redirects to Forbidden when viewing holiday calendars is among the user's forbidden
        /// actions.
        /// </summary>
        public void Authenticate() {

            ArrayList exceptions = GetForbiddenActions(Constants.ActionId.Holidays);
            if (exceptions.Contains(Constants.ActionItemId.ViewHolidayCalendars)) {
                Response.Redirect(Forbidden.URL());
            }

        }
        #endregion

        private void DdlHolidayList_SelectedIndexChanged(object sender, EventArgs e) {
            string CalendarId = GetCalendarId();
            HolidayCalendarDetails[] hcd = HolidayCalendarDetailsRepository.FindByHolidayCalendarId(CalendarId);
            System.Collections.ArrayList YearList = new System.Collections.ArrayList();
            foreach (HolidayCalendarDetails h in hcd) {
                if (!YearList.Contains(h.HolidayDate.Year)) {
                    YearList.Add(h.HolidayDate.Year);
                }
            }
            // Convert.ToInt32 turns a missing ViewState entry into 0, which no year list contains,
            // so without an earlier year choice the current year is preferred; otherwise the last
            // chosen year is kept if the new calendar has holidays in it.
            int yearToSelect = DateTime.Now.Year;
            if (YearList.Contains(Convert.ToInt32(ViewState["LastSelectedDate"]))) {
                yearToSelect = Convert.ToInt32(ViewState["LastSelectedDate"]);
            }


            YearDataBind(YearList, yearToSelect);
            BindListingTable();
        }
        /// <summary>
        /// Loads all details of the selected calendar, keeps those in the year selected in DdlYear,
        /// sorts them and binds the repeater; when the calendar has no details at all, the
        /// no-details label is shown instead.
        /// </summary>
        private void BindListingTable() {
            string CalendarId = GetCalendarId();
            HolidayCalendarDetails[] holidayCalendarDetailsToBind = HolidayCalendarDetailsRepository.FindByHolidayCalendarId(CalendarId);
            //Filter the holidayCalendar details by Year ... 
            if (holidayCalendarDetailsToBind.Length > 0) {
                ArrayList holiDate = new ArrayList();
                foreach (HolidayCalendarDetails h in holidayCalendarDetailsToBind) {
                    // Only the Year of this date is used, so a detail is kept when its holiday
                    // year equals the selected year.
                    DateTime tempDate = new DateTime(Convert.ToInt32(DdlYear.SelectedValue), 1, 1);
                    if (h.HolidayDate.Year == tempDate.Year) {
                        holiDate.Add(h);
                    }
                }


                SortPreferences sortPreferences = CurrentSortPreferences;

                // Any direction other than "ASC" sorts descending.
                PropertyComparerDirection direction = sortPreferences.SortDirection.Equals(Ascending) ? PropertyComparerDirection.Ascending : PropertyComparerDirection.Descending;
                // ReflectingPropertyComparer orders by the property named in SortColumn, such as
                // "HolidayDate" or "Description", matching the names passed to ToggleSortOrder.
                holiDate.Sort(new ReflectingPropertyComparer(sortPreferences.SortColumn, direction));

                RptHolidayList.DataSource = holiDate;
                RptHolidayList.Visible = true;
                LblNoDetailsForHoliday.Visible = false;
                RptHolidayList.DataBind();
            }
            else {
                LblNoDetailsForHoliday.Visible = true;
                RptHolidayList.Visible = false;
            }
            // The title is the calendar name, a hyphen, then the selected year.
            TopCap1.Title = DdlHolidayList.SelectedItem.Text + "-" + DdlYear.SelectedValue;
            HolidayDateSort.DataBind();
            DescriptionSort.DataBind();
        }
        /// <summary>
        /// Fills the date, icon and description controls for each data row; header and footer rows
        /// are skipped by RowAnTiem.
        /// </summary>
        private void RptHolidayList_ItemDataBound(object sender, RepeaterItemEventArgs e) {
            if (RowAnTiem(e)) {
                HolidayCalendarDetails hcd = (HolidayCalendarDetails)e.Item.DataItem;

                Label LblHolidayDate = (Label)e.Item.FindControl("LblHolidayDate");
                // The date uses the user's format with invariant culture, followed by the
                // DayOfWeek enum name in parentheses, so the day name is in English whatever the
                // user's language.
                LblHolidayDate.Text = hcd.HolidayDate.ToString(UserDateFormat, DateTimeFormatInfo.InvariantInfo) +
                                          " (" + hcd.HolidayDate.DayOfWeek + ")".ToString();


                System.Web.UI.WebControls.Image holidayIcon = (System.Web.UI.WebControls.Image)e.Item.FindControl("HolidayIcon");
                holidayIcon.ImageUrl = "images/holidays/" + hcd.IconName.ToString();

                // Icons are fixed at 16 by 16 pixels regardless of the image file's size.
                holidayIcon.Height = Unit.Parse("16");
                holidayIcon.Width = Unit.Parse("16");

                Label lblDescription = (Label)e.Item.FindControl("LblDescription");
                lblDescription.Text = hcd.Description.ToString();
            }
        }
        private bool RowAnTiem(RepeaterItemEventArgs e) {
            return (e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.Item);
        }

        /// <summary>
        /// On the first request, selects the employee's calendar in the dropdown and returns its
        /// id; on postbacks, the dropdown's current value is used.
        /// </summary>
        private string GetCalendarId() {
            string CalendarId = string.Empty;
            if (!Page.IsPostBack) {
                Employee empl = CurrentEmployee();
                DdlHolidayList.Items.FindByValue(empl.HolidayCalendarId).Selected = true;
                CalendarId = empl.HolidayCalendarId;
            }
            else {
                CalendarId = DdlHolidayList.SelectedValue;
            }
            return CalendarId;
        }

        private void DdlYear_SelectedIndexChanged(object sender, EventArgs e) {
            if (!Page.IsPostBack) {
                DdlYear.SelectedValue = Convert.ToString(DateTime.Now.Year);
            }
            // Stored so that a later calendar change can keep this year selected.
            ViewState["LastSelectedDate"] = DdlYear.SelectedValue;
            BindListingTable();
        }
        private string Ascending = "ASC";
    }

    /// <summary>
    /// Orders boxed int years by their decimal strings; for values with the same number of digits,
    /// such as four-digit years, this matches numeric order. An item that is not an int fails the
    /// cast.
    /// </summary>
    public class YearSorter : IComparer {
        #region IComparer Members

        public int Compare(object x, object y) {
            int Left = (int)x;
            int Right = (int)y;
            string lvstring = Left.ToString();
            string rvstring = Right.ToString();
            return lvstring.CompareTo(rvstring);
        }

        #endregion
    }
}
