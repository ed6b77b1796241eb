/*
 * Shows the same resource calendar as a popup, with the same flow as the full page and the target
 * chosen by the "id" parameter. That parameter can mean all resources, the "loggedInUser" sentinel
 * for the viewer, or a specific resource. Page_Load seeds the selectors on the first request,
 * checks access for the derived mode, and configures the calendar through setCalendarProperties.
 * That method also switches the calendar into popup mode. The page then localises its labels,
 * including a tentative-booking legend, and binds the page index to the calendar's block set.
 * Postback handlers wired in OnInit run after Load and adjust the start date, page, zoom or
 * granularity.
 */
using System;
using System.Data;
using System.Globalization;
using System.Threading;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Belveren.Platform.Util;
using Belveren.Resourcing.Util;

using Calendar=Belveren.Resourcing.UI.GUIHelper.Calendar;

namespace Belveren.Resourcing.UI
{
	/// <summary>
	/// Resource calendar page shown in a popup.
	/// </summary>
	public class CalendarViewPopup : System.Web.UI.Page, IPage
	{
		// Controls


		protected Calendar.CalendarControl calendar;
		protected System.DateTime startDate;
		protected int numSections;
		protected Calendar.DateRange.TimeGranularity timeGranularity;
		protected Belveren.Platform.Web.Controls.RiButton updateButton;
		protected Belveren.Platform.Web.Controls.RiButton goToTodayButton;
		protected Belveren.Platform.Web.Controls.RiButton goButton;
		protected Belveren.Resourcing.UI.UserControls.RadioLink radioLinkWeekDay;
		protected Belveren.Resourcing.UI.UserControls.RadioLink radioLinkMonthWeek;
		protected Belveren.Resourcing.UI.UserControls.RadioLink  radioLinkYearMonth;
		protected Belveren.Resourcing.UI.UserControls.ListPageIndex listIndex;

		protected System.Web.UI.WebControls.Label lblLoggedInUser;
		protected System.Web.UI.WebControls.Literal lblCopyrightAppName;
		protected System.Web.UI.WebControls.Literal lblCopyright;
		protected System.Web.UI.WebControls.Literal lblPageTitle;
		protected System.Web.UI.WebControls.Literal lblZoomFactor;
		protected System.Web.UI.WebControls.Literal lblBooked;
		protected System.Web.UI.WebControls.Literal lblOverBooked;
		protected System.Web.UI.WebControls.Literal lblUnavailable;
		protected System.Web.UI.WebControls.Literal lblAvailable;
		protected System.Web.UI.WebControls.Literal lblMoveToDate;
        protected System.Web.UI.WebControls.Literal lblTentative;
		protected Belveren.Resourcing.UI.UserControls.MoreOrLess moreOrLess;
		protected eWorld.UI.CalendarPopup calStartDate;
		
		/// <summary>
		/// Sentinel id meaning the signed-in user; setCalendarProperties replaces it with the
		/// principal's ResourceId.
		/// </summary>
		private const string loggedInUser = "loggedInUser";
		/// <summary>
		/// Set on every Page_Load; setCalendarProperties reads its Actions, so it must be assigned
		/// first.
		/// </summary>
		private CustomPrincipal customPrincipal;

		public Belveren.Resourcing.UI.Help.HelpContext.Id HelpContext()
		{
            // The popup shares the calendar page's help topic.
            return Belveren.Resourcing.UI.Help.HelpContext.Id.CalendarView;
		}

		public static string URL()
		{
			return "CalendarViewPopup.aspx";
		}

		/// <summary>
		/// Link to the popup for one calendar; the sentinel value requests the viewer's own
		/// calendar.
		/// </summary>
		public static string URL(string id)
		{
			return URL() + "?id=" + id;
		}

		private void Page_Load(object sender, System.EventArgs e)
		{

			// Seeding happens only on the first request; afterwards the posted selector state
			// drives the calendar.
			if(!IsPostBack)
			{
				setControls();
			}

			// Requires a CustomPrincipal on the thread; any other principal type makes this cast
			// throw.
			customPrincipal = (CustomPrincipal)Thread.CurrentPrincipal;

			// Response.Redirect ends the request, so a refused user sees none of the calendar.
			if( !Belveren.Resourcing.UI.Security.CalendarView.CanVisitPage( GetSecurityMode(), customPrincipal.Actions ) )
			{
				Response.Redirect( Forbidden.URL() );
			}

			// Reapplied on every request so the block set created below reflects the current
			// target and granularity.
			setCalendarProperties();

			SetPageText();

			// Reset the calendar page number repeater to reflect the current calendar page.
			PagingArrayList arrayList = new PagingArrayList(calendar.CreateBlockSet().CalendarBlocks);
			// One item per page in both places makes every calendar block a separate entry of
			// listIndex.
			arrayList.PageSize = 1; // to hide wanted paging features.
			listIndex.ItemsPerPage = 1; // to hide wanted paging features.
			listIndex.DataSource = arrayList;

			DataBind();

		}

		/// <summary>
		/// The title is a localised string for all resources or the sentinel; otherwise it is the
		/// resource's full name, HTML-encoded because Literal text is written raw.
		/// </summary>
		private void SetPageText()
		{
            Resourcing.UI.Helper.GlobalizationHelper gbh = new Resourcing.UI.Helper.GlobalizationHelper(this);
			if(Request.Params["id"] == null)
			{
				lblPageTitle.Text = gbh.GetString("PageTitleResourceCalendar");
			}
			else
			{
				if(Request.Params["id"] == loggedInUser)
					lblPageTitle.Text = gbh.GetString("MyCalendar");
				else
					lblPageTitle.Text = "Calendar for " + HttpUtility.HtmlEncode(Belveren.Resourcing.Persistence.ResourceRepository.FindById(Request.Params["id"]).FullName);
			}

			this.calStartDate.Culture = gbh.Culture;

			lblLoggedInUser.Text = gbh.GetString("LoggedInAs") + " " + Thread.CurrentPrincipal.Identity.Name;
			lblAvailable.Text = gbh.GetString("Available");
			lblBooked.Text = gbh.GetString("Booked");
			// Tentative legend text, a label the full calendar page does not set.
			lblTentative.Text = gbh.GetString("Tentative");
			lblOverBooked.Text = gbh.GetString("OverBooked");
			lblUnavailable.Text = gbh.GetString("Unavailable");
			radioLinkWeekDay.LinkText = gbh.GetString("Day");
			radioLinkMonthWeek.LinkText = gbh.GetString("Week");
			radioLinkYearMonth.LinkText = gbh.GetString("Month");
			lblZoomFactor.Text = gbh.GetString("ZoomFactor");
			lblMoveToDate.Text = gbh.GetString("MoveToDate");
			moreOrLess.ShowMoreText = gbh.GetString("ShowMore");
			moreOrLess.ShowLessText = gbh.GetString("ShowLess");

			// set the culture for the current thread to the culture of the page.
            Thread.CurrentThread.CurrentCulture = gbh.Culture;
		}

		/// <summary>
		/// Copies zoom and granularity from the calendar into the controls; an unmatched
		/// granularity checks none of the links.
		/// </summary>
		private void setControls()
		{
			moreOrLess.SelectedIndex = calendar.NumSections;

			switch(calendar.Granularity)
			{
				case Calendar.DateRange.TimeGranularity.Daily:
					setGranularityRadioButtons(true, false, false);
					break;
				case Calendar.DateRange.TimeGranularity.Weekly:
					setGranularityRadioButtons(false, true, false);
					break;
				case Calendar.DateRange.TimeGranularity.Monthly:
					setGranularityRadioButtons(false, false, true);
					break;
			}
		}

		/// <summary>
		/// Every caller passes exactly one true, keeping the three links mutually exclusive.
		/// </summary>
		private void setGranularityRadioButtons(bool r1, bool r2, bool r3)
		{
			this.radioLinkWeekDay.Checked = r1;
			this.radioLinkMonthWeek.Checked = r2;
			this.radioLinkYearMonth.Checked = r3;
		}

		private string getLoggedInResourceId()
		{
			return ((CustomPrincipal)Thread.CurrentPrincipal).ResourceId;
		}


		/// <summary>
		/// A null id means all resources, the sentinel means the viewer's own calendar, and any
		/// other value another resource; the sentinel match is ordinal and case-sensitive.
		/// </summary>
		private Belveren.Resourcing.UI.Security.CalendarView.Mode GetSecurityMode()
		{
			if( getIntendedResourceIdToDisplay() == null )
			{
				return Belveren.Resourcing.UI.Security.CalendarView.Mode.AllResourceCalendarView;
			}
			else if( getIntendedResourceIdToDisplay() == loggedInUser )
			{
				return Belveren.Resourcing.UI.Security.CalendarView.Mode.MyCalendarView;
			}
			else
			{
				return Belveren.Resourcing.UI.Security.CalendarView.Mode.OtherResourceCalendarView;
			}
		}

		/// <summary>
		/// Null when the request has no "id" in query string, form, cookies or server variables.
		/// </summary>
		private string getIntendedResourceIdToDisplay()
		{
			string id = Request.Params["id"];
			return id;
		}
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// Handlers are attached during Init so postback events, raised after Load, reach them.
			WireupEvents();

			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
				

		private void WireupEvents()
		{
			this.listIndex.Click += new Belveren.Resourcing.UI.UserControls.ListPageIndex.ClickEventHandler(this.listIndex_Click);
			this.goToTodayButton.Click += new System.Web.UI.ImageClickEventHandler(this.goToTodayButton_Click);
			this.goButton.Click += new System.Web.UI.ImageClickEventHandler(this.goButton_Click);
			this.calendar.Scroll += new Calendar.CalendarControl.ScrollDelegate(this.calendar_Scroll);
			this.moreOrLess.SelectedIndexChanged += new Belveren.Resourcing.UI.UserControls.MoreOrLess.SelectedIndexChangedDelegate(this.moreOrLess_SelectedIndexChanged);
			this.radioLinkWeekDay.Click += new System.EventHandler(this.radioLink_Click);
			this.radioLinkMonthWeek.Click += new System.EventHandler(this.radioLink_Click);
            this.radioLinkYearMonth.Click += new System.EventHandler(this.radioLink_Click);
		}

		/// <summary>
		/// Mirrors a scroll of the calendar into the date picker.
		/// </summary>
		private void calendar_Scroll()
		{
			this.calStartDate.SelectedDate = this.calendar.StartDate;
		}

		private void listIndex_Click(object sender, Belveren.Resourcing.UI.UserControls.ListPageIndex.ListPageIndexEventArgs e)
		{
			this.calendar.CurrentPage = e.Page;
		}

		/// <summary>
		/// Sets the start to the server's current time and echoes the calendar's resulting start
		/// date into the picker.
		/// </summary>
		private void goToTodayButton_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			this.calendar.StartDate = System.DateTime.Now;
			this.calStartDate.SelectedDate = this.calendar.StartDate;
		}

		/// <summary>
		/// Applies the chosen date, reconfigures the calendar, then copies its start date back so
		/// picker and calendar match.
		/// </summary>
		private void goButton_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			this.calendar.StartDate = this.calStartDate.SelectedDate;
			setCalendarProperties();
			this.calStartDate.SelectedDate = this.calendar.StartDate;
		}

		private void moreOrLess_SelectedIndexChanged()
		{
			this.calendar.NumSections = this.moreOrLess.SelectedIndex;
		}

		/// <summary>
		/// Checks only the clicked link; setCalendarProperties then maps it to Daily, Weekly or
		/// Monthly.
		/// </summary>
		private void radioLink_Click(object sender, System.EventArgs e)
		{
			if(sender == this.radioLinkWeekDay)
			{
				setGranularityRadioButtons(true, false, false);
			}

			if(sender == this.radioLinkMonthWeek)
			{
				setGranularityRadioButtons(false, true, false);
			}

			if(sender == this.radioLinkYearMonth)
			{
				setGranularityRadioButtons(false, false, true);
			}

			setCalendarProperties();
		}

		/// <summary>
		/// For the sentinel, non-bookable users are redirected to NotaResource, which ends the
		/// request; otherwise the principal's ResourceId is used. A null id leaves SingleObjectId
		/// as it was.
		/// </summary>
		private void setCalendarProperties()
		{
			string id = getIntendedResourceIdToDisplay();

			if(id != null)
			{
				if(id == loggedInUser)
				{
					CustomPrincipal currentPrincipal = (CustomPrincipal)Thread.CurrentPrincipal;

					if( !currentPrincipal.IsBookable )
					{
						Response.Redirect( NotaResource.URL() );
					}

					id = getLoggedInResourceId();
				}

				calendar.SingleObjectId = id;
			}

			calendar.ViewType = Calendar.CalendarBlockSet.ViewType.Resource;
			// Popup mode is the one calendar setting that differs from the full calendar page.
			calendar.CalendarViewPopupMode = true;

			if(radioLinkWeekDay.Checked)
			{
				calendar.Granularity = Calendar.DateRange.TimeGranularity.Daily;
			}
			else if(radioLinkMonthWeek.Checked)
			{
				calendar.Granularity = Calendar.DateRange.TimeGranularity.Weekly;
			}
			else if(radioLinkYearMonth.Checked)
			{
				calendar.Granularity = Calendar.DateRange.TimeGranularity.Monthly;
			}

			// Links appear only where the user may open the user list (row headers) or the project
			// list (cells).
			calendar.RowHeadersAreLinks = Belveren.Resourcing.UI.Security.UserList.CanVisitPage( customPrincipal.Actions );
			calendar.CellContentsAreLinks = Belveren.Resourcing.UI.Security.ProjectList.CanVisitPage( customPrincipal.Actions );
		}
	}
}
