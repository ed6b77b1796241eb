using System;
using System.Data;
using System.Collections;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Threading;

using Belveren.Resourcing.UI.Helper;
using Belveren.Resourcing.UI.Security;
using Belveren.Resourcing.UI.UserControls;
using Belveren.Resourcing.UI.Help;
using Belveren.Resourcing.UI;
using Belveren.Resourcing.Model;
using Belveren.Resourcing.Service;
using Belveren.Resourcing.Persistence;
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.Resourcing.Util;
using Belveren.Platform.Web.Controls;
using TimeOffBookingsSecurity = Belveren.Resourcing.UI.Security.TimeOffBookings;

namespace Belveren.Resourcing.UI
{
	/// <summary>
	/// UI code for the timeOffBookings page.
	/// </summary>
	public class TimeOffBookings : Page, IPage
	{
		#region Methods

		#region Controls Accesible From Designer

		//Following the convention of declaring controls that are accesible from
		//the designer as protected.

		protected Repeater timeOffBookingsList;
		protected RiButton addButton;
		protected Belveren.Resourcing.UI.UserControls.ListPageIndex listIndex;
		protected Belveren.Resourcing.UI.UserControls.SortableColumnHeader TimeOffSort;
		protected Belveren.Resourcing.UI.UserControls.SortableColumnHeader StartDateSort;
		protected Belveren.Resourcing.UI.UserControls.SortableColumnHeader EndDateSort;
		protected Belveren.Resourcing.UI.UserControls.MessageArea Message1;
		protected System.Web.UI.WebControls.Literal lblPageTitle;
		protected System.Web.UI.WebControls.Label lblLoggedInUser;
		protected System.Web.UI.WebControls.Literal lblMenu;
		protected System.Web.UI.WebControls.Literal lblCopyrightAppName;
		protected System.Web.UI.WebControls.Literal lblCopyright;
		protected Belveren.Resourcing.UI.UserControls.TopCap TopCap1;
		protected Belveren.Resourcing.UI.UserControls.FinePrint FinePrint;
		private ListViewHelper listViewHelper;
		private GlobalizationHelper gbh;
		private CustomPrincipal customPrincipal;

		#endregion

		#region Page Declarations

		/// <summary>
		/// Returns the Help Context id for this page.
		/// </summary>
		/// <returns></returns>
		public HelpContext.Id HelpContext()
		{
			return Belveren.Resourcing.UI.Help.HelpContext.Id.TimeOffBookings;
		}

		/// <summary>
		/// Gets the url for this page
		/// </summary>
		/// <returns>The url</returns>
		public static string URL()
		{
			return "TimeOffBookings.aspx";
		}

		#endregion

		#region Event Handling Co-routines

		/// <summary>
		/// Runs on every request, before the button and header handlers. The checks below run in
		/// order, and each redirect ends the response.
		/// </summary>
		private void Page_Load(object sender, EventArgs e)
		{
			SetPageText();

			customPrincipal = (CustomPrincipal)Thread.CurrentPrincipal;

			// Users who are not bookable are sent away before the permission check, because the
			// list is built from the user's own resource.
			if( !customPrincipal.IsBookable )
			{
				Response.Redirect(NotaResource.URL());
			}

			if( !TimeOffBookingsSecurity.CanVisitPage( customPrincipal.Actions ) )
			{
				Response.Redirect(Belveren.Resourcing.UI.Forbidden.URL());
			}

			if( TimeOffBookingsSecurity.CanAddBooking( customPrincipal.Actions ) == false )
			{
				// Without add permission the button is disabled, but the list still shows.
				addButton.Enabled = false;
			}

			// Start date is the default sort column. The helper is rebuilt each request and keeps
			// its sort and page state in ViewState.
			listViewHelper = new ListViewHelper(
				this,
				listIndex,
				new SortableColumnHeader[] { TimeOffSort, StartDateSort, EndDateSort },
				StartDateSort,
				timeOffBookingsList,
				ViewState);

			if( !IsPostBack )
			{
				// On postback the repeater is restored from view state, and the page and sort
				// handlers rebind it.
				BindListingTable();
			}

		}//Page_Load

		#endregion

		#endregion

		#region Initialization and Construction

		private void SetPageText()
		{
			gbh = new GlobalizationHelper(this);

			lblPageTitle.Text = gbh.GetString("ViewMyTimeOff");
			lblLoggedInUser.Text = gbh.GetString("LoggedInAs") + " " + System.Threading.Thread.CurrentPrincipal.Identity.Name;
			TopCap1.Title = gbh.GetString("ViewMyTimeOff");
			lblMenu.Text = gbh.GetString("Menu");
			TimeOffSort.Text = gbh.GetString("TimeOff");
			StartDateSort.Text = gbh.GetString("StartDate");
			EndDateSort.Text = gbh.GetString("EndDate");
			FinePrint.ApplicationName = gbh.GetString("ResourceManagement");
			FinePrint.CompanyName = gbh.GetString("Copyright");
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			WireupEvents();
			base.OnInit(e);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.timeOffBookingsList.ItemDataBound += new System.Web.UI.WebControls.RepeaterItemEventHandler(timeOffBookingsList_ItemDataBound);
			this.timeOffBookingsList.ItemCommand += new RepeaterCommandEventHandler( timeOffBookingsList_ItemCommand );
			this.addButton.Click += new ImageClickEventHandler(onAddButtonClick);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		/// <summary>
		/// The user control events are wired after InitializeComponent and before base.OnInit.
		/// </summary>
		private void WireupEvents()
		{
			this.TimeOffSort.Click += new Belveren.Resourcing.UI.UserControls.SortableColumnHeader.ClickEventHandler(this.TimeOff_SortHeaderClick);
			this.StartDateSort.Click += new Belveren.Resourcing.UI.UserControls.SortableColumnHeader.ClickEventHandler(this.FormattedStartDate_SortHeaderClick);
			this.EndDateSort.Click += new Belveren.Resourcing.UI.UserControls.SortableColumnHeader.ClickEventHandler(this.FormattedEndDate_SortHeaderClick);
			this.listIndex.Click += new Belveren.Resourcing.UI.UserControls.ListPageIndex.ClickEventHandler(this.listIndex_Click);
		}
		#endregion

		#region Event Handling Co-routines

		private void onAddButtonClick(object sender, ImageClickEventArgs e)
		{
			Response.Redirect( BookTimeOff.URL() );
		}

		private void listIndex_Click(object sender, Belveren.Resourcing.UI.UserControls.ListPageIndex.ListPageIndexEventArgs e)
		{
			// The requested page is stored before rebinding so that the bind shows it.
			this.listViewHelper.CurrentPage = e.Page;
			this.BindListingTable();
		}

		/// <summary>
		/// Handles the sort event on the header, inverts the sort order of the
		/// appropriate list through the viewState property and rebinds the table.
		/// </summary>		
		public void TimeOff_SortHeaderClick (object sender, System.EventArgs e)
		{
			listViewHelper.ToggleSortOrder(TimeOffSort.ID);
			this.BindListingTable();
		}//TimeOff_SortHeaderClick

		/// <summary>
		/// Handles the sort event on the header, inverts the sort order of the
		/// appropriate list through the viewState property and rebinds the table.
		/// </summary>		
		public void FormattedStartDate_SortHeaderClick (object sender, System.EventArgs e)
		{
			listViewHelper.ToggleSortOrder(this.StartDateSort.ID);
			this.BindListingTable();
		}//FormattedStartDate_SortHeaderClick

		/// <summary>
		/// Handles the sort event on the header, inverts the sort order of the
		/// appropriate list through the viewState property and rebinds the table.
		/// </summary>		
		public void FormattedEndDate_SortHeaderClick (object sender, System.EventArgs e)
		{
			listViewHelper.ToggleSortOrder(this.EndDateSort.ID);
			this.BindListingTable();
		}//FormattedEndDate_SortHeaderClick

		#endregion

		#region Private Properties

		/// <summary>
		/// Intermediary data type for a row of the listing.
		/// </summary>
		private class ListRecord
		{
			public string BookingId
			{
				get { return bookingId; }
				set { bookingId = value; }
			}
			public string TimeOffName
			{
				get { return timeOffName; }
				set { timeOffName = value; }
			}
			public string StartDate
			{
				get { return startDate; }
				set { startDate = value; }
			}
			public string EndDate
			{
				get { return endDate; }
				set { endDate = value; }
			}

			private string bookingId = null;
			private string timeOffName = null;
			private string startDate = null;
			private string endDate = null;

			/// <summary>
			/// Constructor for a ListRecord
			/// </summary>
			/// <param name="booking">The time off booking that this ListRecord
			/// object shall represent in the UI.</param>
			public ListRecord( TimeOffBooking booking )
			{
				// Copies the booking into strings. Dates use the "d" standard format, which is the
				// current culture's short date with no time part.
				this.BookingId = booking.Identity.ToString();
				this.TimeOffName = booking.TimeOff.Name;
				this.StartDate = booking.StartTime.ToString("d");
				this.EndDate = booking.EndTime.ToString("d");

			}//constructor

		}//class ListRecord

		#endregion

		#endregion

		#region TimeOffBookings DataTable

		#region Binding

		/// <summary>
		/// Lists only the logged-in user's bookings, taken from the resource named by the
		/// principal's ResourceId. Throws ApplicationException when that resource is missing or not
		/// bookable.
		/// </summary>
		private void BindListingTable()
		{
			// Fetch TimeOffBookings from database
			String resId = ((Belveren.Resourcing.Util.CustomPrincipal)System.Threading.Thread.CurrentPrincipal).ResourceId;
			Resource resource = ResourceRepository.FindById( resId );

			// This will only happen if a user ends up here due to a logic error above.
			if( resId == null || resource == null || resource.Bookable == false )
			{
				throw new System.ApplicationException("You are not a resource, so you cannot view this page.");
			}

			ArrayList unsortedRecords = new ArrayList();

			TimeOffBooking[] timeOffBookings = resource.GetTimeOffBookings();

			foreach( TimeOffBooking booking in timeOffBookings )
			{
				// Each booking becomes one ListRecord in the order the resource returns them, and
				// ListViewHelper applies the sort.
				unsortedRecords.Add( new TimeOffBookings.ListRecord(booking) );
			}

			// A typed ListRecord[] is passed, not the ArrayList.
			listViewHelper.BindListingTable( (TimeOffBookings.ListRecord[]) unsortedRecords.ToArray( typeof( TimeOffBookings.ListRecord) ) );
		}//BindListingTable

		#endregion

		#region Event Handling

		private void timeOffBookingsList_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			if( e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.Item )
			{
				ListRecord listRecord = (ListRecord) e.Item.DataItem;
				RiButton deleteButton = (RiButton) e.Item.FindControl("deleteButton");
				RiButton editButton = (RiButton) e.Item.FindControl("editButton");

				// Permissions are applied per row, and both buttons still carry the booking id.
				if( TimeOffBookingsSecurity.CanDeleteBooking(customPrincipal.Actions) == false )
				{
					deleteButton.Enabled = false;
				}
				if( TimeOffBookingsSecurity.CanEditBooking(customPrincipal.Actions) == false )
				{
					editButton.Enabled = false;
				}

				editButton.DataItem = listRecord.BookingId;
				deleteButton.DataItem = listRecord.BookingId;
			}
			else if( e.Item.ItemType == ListItemType.Footer )
			{
				// Items holds the rows created in this bind, so zero means the user has no
				// bookings.
				if( timeOffBookingsList.Items.Count == 0 )
				{
					Label footerLabel = (Label) e.Item.FindControl("footerLabel");
					footerLabel.Visible = true;
					footerLabel.Text = "<i>" + this.gbh.GetString("EmptyListTimeOff") + "</i>";
				}
			}
		}

		private void timeOffBookingsList_ItemCommand(object source, RepeaterCommandEventArgs e)
		{
			Control commandSource = (Control)e.CommandSource;

			// Dispatched by the ID of the button. DataItem holds the booking id set during
			// binding.
			if( commandSource.ID.Equals("deleteButton") )
			{
				RiButton button = (RiButton) e.CommandSource;
				String id = (String) button.DataItem;
				RemoveTimeOffBooking(id);
			}
			if( commandSource.ID.Equals("editButton") )
			{
				RiButton button = (RiButton) e.CommandSource;
				String id = (String) button.DataItem;
				EditTimeOffBooking(id);
			}
			System.Diagnostics.Trace.WriteLine(e);

		}

		/// <summary>
		/// Deletes one of the current user's bookings. The permission is checked again here, not
		/// only when the row was bound.
		/// </summary>
		private void RemoveTimeOffBooking(string id)
		{
			CustomPrincipal user = (CustomPrincipal)System.Threading.Thread.CurrentPrincipal;

			if( TimeOffBookingsSecurity.CanDeleteBooking(user.Actions) == false )
			{
				Message1.Text = "You do not have permission to delete your time off bookings.";
				return;
			}

			String resId = ((Belveren.Resourcing.Util.CustomPrincipal)System.Threading.Thread.CurrentPrincipal).ResourceId;
			Resource resource = ResourceRepository.FindById( resId );

			// This will only happen if a user ends up here due to a logic error above.
			if( resource == null )
			{
				// ConstraintException here is the System.Data type.
				throw new ConstraintException( "The specified resource does not exist" );
			}

			// The booking is looked up within the current user's own resource.
			TimeOffBooking bookingToUnbook = resource.GetTimeOffBooking( new DomainIdentity(id.ToString()) );

			resource.UnbookTimeOff( bookingToUnbook );

			// Unbooking changes the resource, so the resource is what gets saved.
			ResourceRepository.Save(resource);
			
			// The redirect ends the response, so it must come after the save. It then reloads the
			// list.
			Response.Redirect(URL());
		}

		private void EditTimeOffBooking(string id)
		{
			Response.Redirect( BookTimeOff.URL(id) );
		}

		#endregion

		#endregion
	}//TimeOffBookings

}//namespace Belveren.Resourcing.UI
