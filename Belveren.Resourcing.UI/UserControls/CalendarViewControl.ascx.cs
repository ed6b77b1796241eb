/*
 * Hosts a resource calendar with controls for its zoom and time granularity, and keeps the two in
 * step across requests. On the first request it copies the calendar's section count and
 * granularity into the MoreOrLess and RadioLink controls. On every request it then sets fixed
 * display properties and writes the checked radio link back to the calendar as its granularity, so
 * the radio links carry the user's choice from one postback to the next.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Belveren.Resourcing;
using Belveren.Resourcing.UI;
using Belveren.Platform.Web;
using Belveren.Resourcing.UI.Security;
using Belveren.Resourcing.UI.GUIHelper.Calendar;

namespace Belveren.Resourcing.UI.UserControls {
	/// <summary>
	///		A generic calendar within a white box (and wrapped up with banner and footer)
	/// </summary>
	public class CalendarViewControl : System.Web.UI.UserControl {

		protected System.Web.UI.WebControls.Literal lblPageTitle;
		protected System.Web.UI.WebControls.Label lblLoggedInUser;

		protected System.Web.UI.WebControls.Literal lblBooked;
		protected System.Web.UI.WebControls.Literal lblTentative;
		protected System.Web.UI.WebControls.Literal lblOverBooked;
		protected System.Web.UI.WebControls.Literal lblUnavailable;
		protected System.Web.UI.WebControls.Literal lblAvailable;

		protected System.Web.UI.WebControls.Literal lblMoveToDate;
		protected eWorld.UI.CalendarPopup calStartDate;
		protected Belveren.Platform.Web.Controls.RiButton goButton;
		protected Belveren.Platform.Web.Controls.RiButton goToTodayButton;
		protected System.Web.UI.WebControls.Literal lblZoomFactor;
		protected Belveren.Resourcing.UI.GUIHelper.Calendar.CalendarControl calendar;
		protected RadioLink radioLinkWeekDay;
		protected RadioLink radioLinkMonthWeek;
		protected RadioLink radioLinkYearMonth;
		protected MoreOrLess moreOrLess;

		/// <summary>
		/// On a first visit the radio links have not been set yet, so SetControls must run before
		/// setCalendarProperties reads them; on a postback the checked radio link stands for the
		/// user's choice and must not be reset from the calendar.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e) {
			if (!Page.IsPostBack) {
				SetControls();
			}

			setCalendarProperties();
		}

		private void SetControls() {

			// The calendar's section count is used directly as the zoom control's selected index,
			// so each section count lines up with one option position.
			moreOrLess.SelectedIndex = calendar.NumSections;

			// Exactly one radio link is checked for each of the three granularities; for any other
			// granularity no radio link changes, so setCalendarProperties later leaves the
			// calendar's granularity as it is.
			switch(calendar.Granularity)
			{
				case DateRange.TimeGranularity.Daily:
					setGranularityRadioButtons(true,false,false);
					break;
				case DateRange.TimeGranularity.Weekly:
					setGranularityRadioButtons(false,true,false);
					break;
				case DateRange.TimeGranularity.Monthly:
					setGranularityRadioButtons(false,false,true);
					break;
			}
		}

		/// <summary>
		/// Takes one flag per radio link in the order day, week, month; for example
		/// (false,true,false) checks only the week link, which setCalendarProperties then turns
		/// back into Weekly.
		/// </summary>
		private void setGranularityRadioButtons(bool r1, bool r2, bool r3)
		{
			radioLinkWeekDay.Checked = r1;
			radioLinkMonthWeek.Checked = r2;
			radioLinkYearMonth.Checked = r3;
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e) {
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Runs on every request, because the display settings below are set again on each request,
		/// and the granularity follows whichever radio link is checked at the time.
		/// </summary>
		private void setCalendarProperties() {
			calendar.PathToImageDirectory = "../images";
			calendar.ViewType = CalendarBlockSet.ViewType.Resource;

			calendar.CalendarViewPopupMode = true;

			// Links are checked in the order day, week, month, and the first checked one wins; if
			// none is checked the calendar keeps its current granularity.
			if(radioLinkWeekDay.Checked) {
				calendar.Granularity = DateRange.TimeGranularity.Daily;
			}
			else if(radioLinkMonthWeek.Checked){
				calendar.Granularity = DateRange.TimeGranularity.Weekly;
			}
			else if(radioLinkYearMonth.Checked){
				calendar.Granularity = DateRange.TimeGranularity.Monthly;
			}
			
			// Row headers and cells are shown as plain text rather than links.
			calendar.RowHeadersAreLinks = false;
			calendar.CellContentsAreLinks = false;
		}
	}
}
