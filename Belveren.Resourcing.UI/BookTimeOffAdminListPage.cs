/*
 * Lists every time-off booking of every resource in a sortable, paged repeater, and lets an
 * administrator add, edit or delete bookings according to the actions the current principal holds.
 * Page_Load checks access, builds the ListViewHelper that drives paging and sorting, sets the
 * culture and, on the first request only, fills the labels and binds the list. Pager and
 * column-header postbacks change the helper's state and rebind; ASP.NET raises them after
 * Page_Load, so the helper already exists when they run. Row buttons carry the booking id stored
 * during data binding, and ItemCommand reads it back either to delete in place or to redirect to
 * the edit page.
 */
namespace Belveren.Resourcing.UI
{
	using System;
	using System.Collections;
	using System.Data;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using System.Threading;
	using System.Diagnostics;
	using System.Security.Principal;

	using Belveren.Platform.Util;
	using Belveren.Platform.Web.Controls;
	using Belveren.Platform.Model;
	using Belveren.Resourcing.UI.Security;
	using Belveren.Resourcing.Model;
	using Belveren.Resourcing.Persistence;
	using Belveren.Resourcing.Util;
	using Belveren.Resourcing.UI.Helper;
	using Belveren.Resourcing.UI.Help;
	using Belveren.Resourcing.UI.UserControls;

	public class BookTimeOffAdminListPage : System.Web.UI.Page, IPage
	{
		#region Protected members

		protected System.Web.UI.WebControls.Repeater timeOffBookingsList;
		protected Belveren.Platform.Web.Controls.RiButton addButton;
		protected Belveren.Resourcing.UI.UserControls.ListPageIndex listIndex;
		protected Belveren.Resourcing.UI.UserControls.SortableColumnHeader TimeOffSort;
		protected Belveren.Resourcing.UI.UserControls.SortableColumnHeader ResourceSort;
		protected Belveren.Resourcing.UI.UserControls.SortableColumnHeader StartDateSort;
		protected Belveren.Resourcing.UI.UserControls.SortableColumnHeader EndDateSort;
		protected Belveren.Resourcing.UI.UserControls.MessageArea Message1;
		protected System.Web.UI.WebControls.Literal lblPageTitle;
		protected System.Web.UI.WebControls.Label lblLoggedInUser;
		protected Belveren.Resourcing.UI.UserControls.TopCap TopCap1;
		protected Belveren.Resourcing.UI.UserControls.FinePrint FinePrint;
		protected System.Web.UI.WebControls.Literal lblMenu;
		#endregion

		#region Private members

		/// <summary>
		/// Set from Thread.CurrentPrincipal on every request in Page_Load and read later by
		/// ItemDataBound to enable or disable the row buttons.
		/// </summary>
		private CustomPrincipal customPrincipal;
		/// <summary>
		/// Not persisted across requests, so Page_Load builds a new helper each time before any
		/// pager or sort handler can use it.
		/// </summary>
		private Belveren.Resourcing.UI.Helper.ListViewHelper listViewHelper;
	
		protected Belveren.Resourcing.UI.UserControls.MessageArea Messag1;

		/// <summary>
		/// Flat, string-only snapshot of one booking for the repeater; the dates are formatted when
		/// the record is built, not when the row is rendered.
		/// </summary>
		private class ListRecord
		{
			public ListRecord(TimeOffBooking booking)
			{
				this.BookingId = booking.Identity.ToString();
				this.ResourceId = booking.Resource.Identity.ToString();
				this.ResourceName = booking.ResourceName;
				this.TimeOffName = booking.TimeOff.Name;
				// "d" is the short-date pattern of CurrentCulture, which Page_Load sets before any
				// binding, so the list shows dates in the user's culture.
				this.StartDate = booking.StartTime.ToString("d");
				this.EndDate = booking.EndTime.ToString("d");
			}
			public string BookingId
			{
				set { this.bookingId = value; }
				get { return this.bookingId; }
			}
			public string ResourceId
			{
				set { this.resourceId = value; }
				get { return this.resourceId; }
			}
			public string ResourceName
			{
				set { this.resourceName = value; }
				get { return this.resourceName; }
			}
			public string TimeOffName
			{
				set { this.timeOffName = value; }
				get { return this.timeOffName; }
			}
			public string StartDate
			{
				set { this.startDate = value; }
				get { return this.startDate; }
			}
			public string EndDate
			{
				set { this.endDate = value; }
				get { return this.endDate; }
			}

			private string bookingId;
			private string resourceId;
			private string resourceName;
			private string timeOffName;
			private string startDate;
			private string endDate;
		}

		#endregion

		/// <summary>
		/// Tells the help system which topic belongs to this page.
		/// </summary>
		public Belveren.Resourcing.UI.Help.HelpContext.Id HelpContext()
		{
			return Help.HelpContext.Id.BookTimeOffAdminList;
		}

		#region URL

		///<summary>
		/// Forms the URL to this page, with optional query string parameters.
		///</summary>
		///<returns> Returns the generated URL.</returns>
		public static string URL()
		{
			// RemoveTimeOffBooking redirects here after a delete, which reloads the list as a
			// fresh request.
			return "BookTimeOffAdminList.aspx";
		}

		#endregion

		#region Page Lifecycle Handlers

		private void Page_Load(object sender, System.EventArgs e)
		{
			// The cast requires the principal to be a CustomPrincipal; any other principal type
			// throws InvalidCastException here.
			this.customPrincipal = (CustomPrincipal) Thread.CurrentPrincipal;
			if(!Belveren.Resourcing.UI.Security.BookTimeOffAdminList.CanVisitPage(this.customPrincipal.Actions))
			{
				// Response.Redirect(string) ends the response, so nothing below runs for a user
				// who may not visit the page.
				Response.Redirect(Forbidden.URL());
			}
			// Disabling the button only affects what is rendered; the permission itself is
			// enforced by the checks elsewhere in this class.
			if(!Belveren.Resourcing.UI.Security.BookTimeOffAdminList.CanAddBooking(this.customPrincipal.Actions))
				this.addButton.Enabled = false;
			
			// StartDateSort is passed as the default sort column; the four headers are the columns
			// the helper can sort on.
			this.listViewHelper = new ListViewHelper(
				this,
				this.listIndex,
				new SortableColumnHeader[]{ResourceSort, TimeOffSort, StartDateSort, EndDateSort},
				this.StartDateSort,
				this.timeOffBookingsList,
				this.ViewState);
			// Must precede BindListingTable, because ListRecord formats its dates with the current
			// culture.
			Thread.CurrentThread.CurrentCulture = new GlobalizationHelper(this).Culture;
			// On postbacks the labels and list are not rebuilt here; the pager and sort handlers
			// rebind themselves.
			if(!IsPostBack)
			{
				this.SetPageText();
				this.BindListingTable();
			}
		}

		private void SetPageText()
		{
			GlobalizationHelper globalizationHelper = new GlobalizationHelper(this);
			this.lblPageTitle.Text = globalizationHelper.GetString("BookTimeOffAdminListPageTitle");
			this.lblLoggedInUser.Text = globalizationHelper.GetString("LoggedInAs") + " " + Thread.CurrentPrincipal.Identity.Name;
			this.TopCap1.Title = globalizationHelper.GetString("BookTimeOffAdminListTopCap1");

			this.lblMenu.Text = globalizationHelper.GetString("Menu");

			this.ResourceSort.Text = globalizationHelper.GetString("Resource");
			this.TimeOffSort.Text = globalizationHelper.GetString("TimeOff");
			this.StartDateSort.Text = globalizationHelper.GetString("StartDate");
			this.EndDateSort.Text = globalizationHelper.GetString("EndDate");

			this.FinePrint.ApplicationName = globalizationHelper.GetString("ResourceManagement");
			this.FinePrint.CompanyName = globalizationHelper.GetString("Copyright");

			Thread.CurrentThread.CurrentCulture = globalizationHelper.Culture;
		}

		private void BindListingTable()
		{
			// Gathers the bookings of all resources into one list; the helper then sorts and pages
			// that list rather than the repository.
			ArrayList records = new ArrayList();
			Resource[] resources = ResourceRepository.FindAll();
			foreach( Resource resource in resources )
			{
				TimeOffBooking[] bookings = resource.GetTimeOffBookings();
				foreach( TimeOffBooking b in bookings )
				{
					records.Add( new ListRecord(b));
				}
			}
			// ToArray(typeof(ListRecord)) yields a typed array, which makes the cast valid; with
			// no resources or bookings an empty array is bound and the footer message appears.
			this.listViewHelper.BindListingTable((ListRecord[]) records.ToArray(typeof(ListRecord)));
		}

		#endregion

		#region Event Handlers

		private void timeOffBookingsList_ItemDataBound(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e)
		{
			// Header and separator items have no DataItem, so only data rows get the button setup.
			if(e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{
				ListRecord record = (ListRecord) e.Item.DataItem;
				RiButton deleteButton = (RiButton) e.Item.FindControl("deleteButton");
				RiButton editButton = (RiButton) e.Item.FindControl("editButton");

				// Permissions are checked once per row against the principal captured in
				// Page_Load.
				if(!Belveren.Resourcing.UI.Security.BookTimeOffAdminList.CanDeleteBooking(this.customPrincipal.Actions))
					deleteButton.Enabled = false;
				if(!Belveren.Resourcing.UI.Security.BookTimeOffAdminList.CanEditBooking(this.customPrincipal.Actions))
					editButton.Enabled = false;

				// Both buttons keep the booking id so ItemCommand can recover it on the postback
				// without looking up the row's data.
				editButton.DataItem = record.BookingId;
				deleteButton.DataItem = record.BookingId;
			}
			else if(e.Item.ItemType == ListItemType.Footer)
			{
				// The footer is bound after every data row, so Items.Count is final here; zero
				// rows reveals the "no bookings" label.
				if(timeOffBookingsList.Items.Count == 0)
				{
					Label footerLabel = (Label) e.Item.FindControl("footerLabel");
					footerLabel.Visible = true;
				}
			}
		}

		private void timeOffBookingsList_ItemCommand(object source, System.Web.UI.WebControls.RepeaterCommandEventArgs e)
		{
			Control source2 = (Control)e.CommandSource;
			// The command is dispatched by the ID of the control that raised it, and a control
			// matching neither ID does nothing beyond the trace line.
			if(source2.ID.Equals("deleteButton"))
			{
				RiButton deleteButton = (RiButton) e.CommandSource;

				// A booking id alone is not enough to reach a booking, so the owning resource's id
				// is read from the row's hiddenResourceId literal.
				Literal hiddenResourceId = (Literal) e.Item.FindControl("hiddenResourceId");
				string id = deleteButton.DataItem;
				this.RemoveTimeOffBooking(hiddenResourceId.Text, id);
			}
			if(source2.ID.Equals("editButton"))
			{
				RiButton editButton = (RiButton) e.CommandSource;

				string id = editButton.DataItem;
				Literal hiddenResourceId = (Literal) e.Item.FindControl("hiddenResourceId");
				this.EditTimeOffBooking(hiddenResourceId.Text, id);
			}
			System.Diagnostics.Trace.WriteLine(e);
		}

		private void RemoveTimeOffBooking(string resourceId, string id)
		{

			CustomPrincipal principal = (CustomPrincipal) Thread.CurrentPrincipal;

			// check if the user is permitted to perform the action
			if(!Belveren.Resourcing.UI.Security.BookTimeOffAdminList.CanDeleteBooking(principal.Actions))
			{
				this.Message1.Text = "You do not have permission to delete time off bookings.";
				return;
			}

			// An unknown resource id aborts with a ConstraintException instead of reporting a
			// message on the page.
			Resource resource = ResourceRepository.FindById(resourceId);
			if(resource == null)
			{
				throw new ConstraintException("The specified resource does not exist");
			}

			// The booking is looked up on its resource, removed from it, and the whole resource is
			// saved, so the booking is removed through its resource.
			TimeOffBooking tob = resource.GetTimeOffBooking(new DomainIdentity(id));
			resource.UnbookTimeOff(tob);
			ResourceRepository.Save(resource);


			// The redirect reloads the page as a fresh request, which re-runs the first-load
			// binding and drops the deleted row.
			Response.Redirect(URL());
		}

		private void EditTimeOffBooking(string resourceId, string id)
		{
			// Editing happens on BookTimeOffAdminPage, addressed by both the resource id and the
			// booking id.
			Response.Redirect(BookTimeOffAdminPage.URL(resourceId, id));
		}
		#endregion
		
		
		
		#region Web Form Designer generated code
		
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// Runs after InitializeComponent and before base.OnInit, so every handler is attached
			// before any event of the request is raised.
			WireupEvents();

			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.timeOffBookingsList.ItemDataBound += new System.Web.UI.WebControls.RepeaterItemEventHandler(this.timeOffBookingsList_ItemDataBound);
			this.timeOffBookingsList.ItemCommand += new System.Web.UI.WebControls.RepeaterCommandEventHandler(this.timeOffBookingsList_ItemCommand);
			this.addButton.Click += new System.Web.UI.ImageClickEventHandler(this.addButton_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}

		private void WireupEvents()
		{
			this.ResourceSort.Click += new UserControls.SortableColumnHeader.ClickEventHandler(Resource_SortHeaderClick);
			this.TimeOffSort.Click += new UserControls.SortableColumnHeader.ClickEventHandler(TimeOff_SortHeaderClick);
			this.StartDateSort.Click += new UserControls.SortableColumnHeader.ClickEventHandler(FormattedStartDate_SortHeaderClick);
			this.EndDateSort.Click += new UserControls.SortableColumnHeader.ClickEventHandler(FormattedEndDate_SortHeaderClick);

			this.listIndex.Click += new ListPageIndex.ClickEventHandler(listIndex_Click);
		}
	
		private void listIndex_Click( object sender, ListPageIndex.ListPageIndexEventArgs e)
		{
			// The helper's page changes first, then the full booking list is rebuilt and bound for
			// the new page.
			this.listViewHelper.CurrentPage = e.Page;
			this.BindListingTable();
		}
	
		public void Resource_SortHeaderClick(object sender, EventArgs e)
		{
			// Each header click passes its own control ID, which the helper uses to choose the
			// column and flip its direction; the list is then rebuilt in the new order.
			this.listViewHelper.ToggleSortOrder(this.ResourceSort.ID);
			this.BindListingTable();
		}
		public void TimeOff_SortHeaderClick(object sender, EventArgs e)
		{
			this.listViewHelper.ToggleSortOrder(this.TimeOffSort.ID);
			this.BindListingTable();
		}
		public void FormattedStartDate_SortHeaderClick(object sender, EventArgs e)
		{
			this.listViewHelper.ToggleSortOrder(this.StartDateSort.ID);
			this.BindListingTable();
		}
		public void FormattedEndDate_SortHeaderClick(object sender, EventArgs e)
		{
			this.listViewHelper.ToggleSortOrder(this.EndDateSort.ID);
			this.BindListingTable();
		}

		private void addButton_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// With no ids, BookTimeOffAdminPage.URL() opens the booking page for a new booking.
			Response.Redirect(BookTimeOffAdminPage.URL());
		}

		#endregion

	}
}
