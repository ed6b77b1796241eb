/*
 * Lists time-off types from TimeOffService in a paged repeater with a single sortable name column,
 * via ListViewHelper. Page_Load sets the localized text, redirects users who may not visit,
 * disables the add button when adding is not allowed, builds the helper, and binds only on the
 * first request. On postbacks the sort and pager handlers rebind instead. Each row stores its Id
 * in the edit and delete buttons, and ItemCommand sends a click to RemoveTimeOff or EditTimeOff.
 */
using System;
using System.ComponentModel;
using System.Data;
using Belveren.Resourcing.Util;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Belveren.Resourcing.UI;
using Belveren.Resourcing.UI.Helper;
using Belveren.Resourcing.UI.Security;
using Belveren.Resourcing.UI.UserControls;
using Belveren.Resourcing.UI.Help;
using Belveren.Resourcing.Model;
using Belveren.Resourcing.DTO;
using Belveren.Resourcing.Service;
using Belveren.Resourcing.Persistence;
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.Platform.Web.Controls;
using System.Threading;
using TimeOffListSecurity = Belveren.Resourcing.UI.Security.TimeOffList;

namespace Belveren.Resourcing.UI
{
	/// <summary>
	/// UI code for the TimeOffList page.
	/// </summary>
	public class TimeOffListPage : Page, IPage
	{
		#region Methods

		#region Controls Accesible From Designer

		//Following the convention of declaring controls that are accesible from
		//the designer as protected.

		protected RiButton addButton;
		protected Repeater timeOffList;
		protected Belveren.Resourcing.UI.UserControls.ListPageIndex listIndex;
		protected Belveren.Resourcing.UI.UserControls.SortableColumnHeader NameSort;
		private ListViewHelper listViewHelper;
		protected System.Web.UI.WebControls.Literal lblPageTitle;
		protected System.Web.UI.WebControls.Label lblLoggedInUser;
		protected System.Web.UI.WebControls.Literal lblMenu;
		protected System.Web.UI.WebControls.Literal lblCopyrightAppName;
		protected System.Web.UI.WebControls.Literal lblCopyright;
		protected Belveren.Resourcing.UI.UserControls.TopCap TopCap1;
		protected Belveren.Resourcing.UI.UserControls.MessageArea Message1;

		protected Belveren.Resourcing.UI.UserControls.FinePrint FinePrint;
		/// <summary>
		/// Set in SetPageText and read later by the footer binding for the empty-list message, so
		/// SetPageText must run before any binding.
		/// </summary>
		private GlobalizationHelper gbh;
		/// <summary>
		/// Set in Page_Load and read in timeOffList_ItemDataBound, so rows can only be bound after
		/// Page_Load has run.
		/// </summary>
		private CustomPrincipal customPrincipal;
	
		#endregion

		#region Page Declarations

		/// <summary>
		/// Returns the Help Context id for this page.
		/// </summary>
		/// <returns></returns>
		public HelpContext.Id HelpContext()
		{
			return Belveren.Resourcing.UI.Help.HelpContext.Id.TimeOffList;
		}

		/// <summary>
		/// Gets the url for this page
		/// </summary>
		/// <returns>The url</returns>
		public static string URL()
		{
			return "TimeOffList.aspx";
		}

		#endregion

		#region Event Handling Co-routines

		private void Page_Load(object sender, EventArgs e)
		{
			SetPageText();

			customPrincipal = (CustomPrincipal)System.Threading.Thread.CurrentPrincipal;

			// Response.Redirect(string) ends the response by default, so the rest of Page_Load
			// does not run for a user who may not visit.
			if( !TimeOffListSecurity.CanVisitPage( customPrincipal.Actions ) )
			{
				Response.Redirect(Belveren.Resourcing.UI.Forbidden.URL());
			}

			if( TimeOffListSecurity.CanAddTimeOff( customPrincipal.Actions ) == false )
			{
				addButton.Enabled = false;
			}
			
			// Rebuilt on every request because page fields do not survive postbacks. It gets the
			// pager, the header list, the repeater it fills and the page's ViewState. NameSort is
			// passed both as the only header and as the separate column argument.
			listViewHelper = new ListViewHelper(
				this,
				listIndex,
				new SortableColumnHeader[] { NameSort },
				NameSort,
				timeOffList,
				ViewState);

			// On a postback, the sort or pager handler runs after Load and does the binding
			// itself, after it has changed the sort order or page.
			if( !IsPostBack )
			{
				BindListingTable();
			}

		}//Page_Load

		/// <summary>
		/// Handles the sort event on the header, inverts the sort order of the
		/// appropriate list through the viewState property and rebinds the table.
		/// </summary>		
		private void NameSort_SortHeaderClick (object sender, System.EventArgs e)
		{
			listViewHelper.ToggleSortOrder(NameSort.ID);
			BindListingTable();
		}//NameSort_SortHeaderClick

		#endregion

		#endregion

		#region Initialization and Construction
		private void SetPageText()
		{
			gbh = new GlobalizationHelper(this);

			lblPageTitle.Text = gbh.GetString("TimeOffListPageTitle");
			lblLoggedInUser.Text = gbh.GetString("LoggedInAs") + " " + System.Threading.Thread.CurrentPrincipal.Identity.Name;
			TopCap1.Title = gbh.GetString("TimeOffListTopCap1");
			lblMenu.Text = gbh.GetString("Menu");
			NameSort.Text = gbh.GetString("Name");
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
			// Repeater events are wired in OnInit, before the repeater raises ItemDataBound or
			// ItemCommand.
			this.timeOffList.ItemDataBound += new System.Web.UI.WebControls.RepeaterItemEventHandler(timeOffList_ItemDataBound);
			this.timeOffList.ItemCommand += new RepeaterCommandEventHandler( timeOffList_ItemCommand );
			WireupEvents();
			base.OnInit(e);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		private void WireupEvents()
		{
			NameSort.Click += new Belveren.Resourcing.UI.UserControls.SortableColumnHeader.ClickEventHandler(this.NameSort_SortHeaderClick);
			this.listIndex.Click += new Belveren.Resourcing.UI.UserControls.ListPageIndex.ClickEventHandler(this.listIndex_Click);
			this.addButton.Click += new ImageClickEventHandler(this.addButton_Click);
		}
		#endregion


		private void timeOffList_ItemCommand(object source, RepeaterCommandEventArgs e)
		{
			Control commandSource = (Control)e.CommandSource;

			// Dispatch is by the ID of the clicked control. A click on a delete button whose
			// DataItem was set to "42" calls RemoveTimeOff("42"). Any other ID only reaches the
			// trace line.
			if( commandSource.ID.Equals("deleteButton") )
			{
				RiButton button = (RiButton) e.CommandSource;
				String id = (String) button.DataItem;
				RemoveTimeOff(id);
			}
			if( commandSource.ID.Equals("editButton") )
			{
				RiButton button = (RiButton) e.CommandSource;
				String id = (String) button.DataItem;
				EditTimeOff(id);
			}
			System.Diagnostics.Trace.WriteLine(e);
		}

		private void timeOffList_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			// Only Item and AlternatingItem rows carry a data record. The header and footer have
			// none to cast.
			if( e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.Item )
			{
				TimeOffListDTO listRecord = (TimeOffListDTO) e.Item.DataItem;
				RiButton deleteButton = (RiButton) e.Item.FindControl("deleteButton");
				RiButton editButton = (RiButton) e.Item.FindControl("editButton");
				HyperLink timeOffHyperlink = (System.Web.UI.WebControls.HyperLink) e.Item.FindControl("timeOffHyperlink");

				if( TimeOffListSecurity.CanDeleteTimeOff(customPrincipal.Actions) == false )
				{
					deleteButton.Enabled = false;
				}
				if( TimeOffListSecurity.CanEditTimeOff(customPrincipal.Actions) == false)
				{
					editButton.Enabled = false;
				}
				else
				{
					// The name gets a link target only when editing is allowed. Otherwise the
					// hyperlink shows plain text.
					timeOffHyperlink.NavigateUrl = TimeOffPage.URL(listRecord.Id);
				}

				editButton.DataItem = listRecord.Id;
				deleteButton.DataItem = listRecord.Id;
				
				// HTML-encoded so a name containing markup is shown literally.
				timeOffHyperlink.Text = Server.HtmlEncode(listRecord.Name);
			}
			else if( e.Item.ItemType == ListItemType.Footer )
			{
				// The footer is bound after the rows of this pass, so Items.Count is the number
				// just bound. Zero shows the empty-list text.
				if( timeOffList.Items.Count == 0 )
				{
					Label footerLabel = (Label) e.Item.FindControl("footerLabel");
					footerLabel.Visible = true;
					footerLabel.Text = this.gbh.GetString("EmptyListTimeOffTypes");
				}
			}
		}

		private void RemoveTimeOff(string id)
		{
			CustomPrincipal user = (CustomPrincipal)System.Threading.Thread.CurrentPrincipal;

			// Checked again on the server, because otherwise only the button's disabled state
			// blocks the action.
			if( TimeOffListSecurity.CanDeleteTimeOff(user.Actions) == false )
			{
				Message1.Text = "You do not have permission do delete time off bookings.";
				return;
			}

			TimeOffService service = new TimeOffService();
			ValidationResult result = service.RemoveTimeOff(id);
			// When the service rejects the removal, its messages are joined with "<br>" and shown,
			// and the list stays as it is.
			if( result.IsNotValid )
			{
				this.Message1.Text = result.AllMessagesAsString("<br>");
				return;
			}
			
			// Redirecting to this page's own URL starts a fresh non-postback request, so Page_Load
			// binds the list again without the removed entry.
			Response.Redirect(URL());
		}

		private void EditTimeOff(string id)
		{
			Response.Redirect(TimeOffPage.URL(id));
		}

		private void BindListingTable()
		{
			TimeOffService service = new TimeOffService();
			listViewHelper.BindListingTable(service.FindAllTimeOffs());
		}

		private void listIndex_Click(object sender, Belveren.Resourcing.UI.UserControls.ListPageIndex.ListPageIndexEventArgs e)
		{
			// The page must be set before rebinding, so the new binding shows the chosen page.
			this.listViewHelper.CurrentPage = e.Page;
			this.BindListingTable();
		}

		private void addButton_Click(object sender, ImageClickEventArgs e)
		{
			Response.Redirect(TimeOffPage.URL());
		}

		#endregion
	}//TimeOffListPage
}//namespace Belveren.Resourcing.UI
