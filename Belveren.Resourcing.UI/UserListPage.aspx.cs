/*
 * Shows a paged, sortable list of all resources to users allowed to visit it, and lets them add,
 * edit or delete entries. OnInit attaches the designer events, the column-header sort clicks and
 * the page-index click before ASP.NET raises Load or any postback event. Page_Load sets localized
 * text, checks the principal's actions, rebuilds a ListViewHelper over the sort headers, repeater
 * and ViewState, and binds only on the first request. Sort and page clicks change the helper's
 * state and rebind from ResourceRepository.FindAll. Each bound row sets its buttons by permission,
 * and their commands return to ItemCommand, which routes to delete or edit.
 */
using System;
using System.Data.SqlClient;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Diagnostics;
using Belveren.Platform.Persistence;
using Belveren.Resourcing.Model;
using Belveren.Resourcing.Persistence;
using Belveren.Resourcing.UI.GUIHelper.Calendar;
using Belveren.Resourcing.UI.Helper;
using Belveren.Resourcing.UI.UserControls;
using Belveren.Resourcing.UI.Security;
using User = Belveren.Resourcing.Model.User;

namespace Belveren.Resourcing.UI
{
	public class UserListPage : Page, IPage
	{
		protected System.Web.UI.WebControls.Repeater userList;
		
		protected SortableColumnHeader FirstNameSort;
		protected SortableColumnHeader LastNameSort;
		protected SortableColumnHeader UserNameSort;
		protected SortableColumnHeader EmailSort;
		protected SortableColumnHeader IsResourceSort;
		
		protected Belveren.Platform.Web.Controls.RiButton addButton;
		protected System.Web.UI.WebControls.Panel scroller;
		
		/// <summary>
		/// Rebuilt on every Load, postbacks included, because the sort and page handlers run after
		/// Load and call it; it is handed the page's ViewState so sort and page state can persist
		/// across requests.
		/// </summary>
		private ListViewHelper listViewHelper;

		#region Declare Controls
		protected MessageArea			Message1;
		protected System.Web.UI.WebControls.Literal lblCopyrightAppName;
		protected System.Web.UI.WebControls.Literal lblCopyright;
		protected System.Web.UI.WebControls.Literal lblPageTitle;
		protected System.Web.UI.WebControls.Label	lblLoggedInUser;		
		protected System.Web.UI.WebControls.Literal lblMenu;
		protected TopCap				TopCap1;
		protected FinePrint				FinePrint;
		protected ListPageIndex			listIndex;
		private GlobalizationHelper		gbh;		
		#endregion

		/// <summary>
		/// Set in Page_Load and read again by ItemDataBound to decide each row's button states.
		/// </summary>
		private Belveren.Resourcing.Util.CustomPrincipal customPrincipal;

		public Belveren.Resourcing.UI.Help.HelpContext.Id HelpContext()
		{
			return Belveren.Resourcing.UI.Help.HelpContext.Id.UserList;
		}

		public static string URL()
		{
			return "UserList.aspx";
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			SetPageText();

			// The cast throws InvalidCastException if the thread principal is any other type.
			customPrincipal = (Belveren.Resourcing.Util.CustomPrincipal)System.Threading.Thread.CurrentPrincipal;
			
			// Check to see if the user has permission to visit the page.
			if (!UserList.CanVisitPage(customPrincipal.Actions))
			{
				// Response.Redirect(string) ends the response, so the rest of Page_Load does not
				// run for a forbidden user.
				Response.Redirect(Forbidden.URL());
			}
			if (!UserList.CanAddResource(customPrincipal.Actions))
			{
				addButton.Enabled=false;
			}
			
			// register the users viewstate.
			listViewHelper = new ListViewHelper(this, listIndex, new SortableColumnHeader[]{FirstNameSort, LastNameSort,UserNameSort, IsResourceSort, EmailSort}, LastNameSort, userList, this.ViewState);

			// On postbacks the repeater is restored from ViewState; sort and page clicks rebind it
			// themselves in their handlers.
			if(!IsPostBack)
			{
				BindListingTable();
			}
			
		}

		private void SetPageText()
		{
			// Kept in a field because ItemDataBound uses it later for the Yes/No text, so
			// SetPageText must run before any binding.
			this.gbh = new GlobalizationHelper(this);
		
			// set labels
			lblPageTitle.Text				= gbh.GetString("UserListPageTitle");
			lblLoggedInUser.Text			= gbh.GetString("LoggedInAs") + " " + System.Threading.Thread.CurrentPrincipal.Identity.Name;			
			TopCap1.Title					= gbh.GetString("UserListTopCap1");
			lblMenu.Text 					= gbh.GetString("Menu");
			FirstNameSort.Text				= gbh.GetString("FirstName");
			LastNameSort.Text				= gbh.GetString("LastName");
			UserNameSort.Text				= gbh.GetString("UserName");
			IsResourceSort.Text				= gbh.GetString("Bookable");
			EmailSort.Text					= gbh.GetString("Email");

			FinePrint.ApplicationName		= gbh.GetString("ResourceManagement");
			FinePrint.CompanyName			= gbh.GetString("Copyright");


		}


		#region Web Form Designer generated code
		/// <summary>
		/// Both wiring calls come before base.OnInit so every handler is attached before Load and
		/// the postback events fire.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			this.WireupEvents();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.userList.ItemDataBound += new RepeaterItemEventHandler(userList_ItemDataBound);
			this.userList.ItemCommand += new RepeaterCommandEventHandler(userList_ItemCommand);
			this.addButton.Click += new ImageClickEventHandler(Button1_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		#region Event Wireup
		private void WireupEvents()
		{
			this.listIndex.Click += new ListPageIndex.ClickEventHandler(listIndex_Click);

			FirstNameSort.Click += new SortableColumnHeader.ClickEventHandler(FirstNameSort_Click);
			LastNameSort.Click += new SortableColumnHeader.ClickEventHandler(LastNameSort_Click);
			UserNameSort.Click += new SortableColumnHeader.ClickEventHandler(UserNameSort_Click);
			EmailSort.Click += new SortableColumnHeader.ClickEventHandler(EmailSort_Click);
			IsResourceSort.Click += new SortableColumnHeader.ClickEventHandler(IsResourceSort_Click);
		}
		#endregion

		#region Event Handlers

		#region Listing Events
		/// <summary>
		/// Dispatches on the ID of the control that raised the command; any other ID does nothing
		/// but the trace. DataItem holds the string assigned in ItemDataBound: UserIdString for
		/// delete, Identity for edit.
		/// </summary>
		public void userList_ItemCommand(object source, RepeaterCommandEventArgs e)
		{
			Control control = (Control) e.CommandSource;

			switch (control.ID)
			{
				case "deleteButton":
					Belveren.Platform.Web.Controls.RiButton deleteButton = (Belveren.Platform.Web.Controls.RiButton) e.CommandSource;
					RemoveResource(deleteButton.DataItem);
					break;
				case "editButton":
					Belveren.Platform.Web.Controls.RiButton editButton = (Belveren.Platform.Web.Controls.RiButton) e.CommandSource;
					EditResource(editButton.DataItem);
					break;
			}

			System.Diagnostics.Trace.WriteLine(e);
		}


		public void FirstNameSort_Click(object sender, System.EventArgs e)
		{ 
			// Every sort handler follows this pattern: toggle the order for that header's ID, then
			// rebind, since Page_Load does not bind on postbacks.
			listViewHelper.ToggleSortOrder(FirstNameSort.ID);
			BindListingTable();
		}

		public void LastNameSort_Click(object sender, System.EventArgs e)
		{ 
			listViewHelper.ToggleSortOrder(LastNameSort.ID);
			BindListingTable();
		}
		
		public void EmailSort_Click(object sender, System.EventArgs e)
		{ 
			listViewHelper.ToggleSortOrder(EmailSort.ID);
			BindListingTable();
		}

		public void UserNameSort_Click(object sender, System.EventArgs e)
		{ 
			listViewHelper.ToggleSortOrder(UserNameSort.ID);
			BindListingTable();
		}

		public void IsResourceSort_Click(object sender, System.EventArgs e)
		{ 
			listViewHelper.ToggleSortOrder(IsResourceSort.ID);
			BindListingTable();
		}

		public void listIndex_Click(object sender, ListPageIndex.ListPageIndexEventArgs e)
		{ 
			// Stores the chosen page on the helper before rebinding, so the bind uses the new
			// page.
			listViewHelper.CurrentPage = e.Page;
			BindListingTable();
		}

		private void userList_ItemDataBound(object sender, RepeaterItemEventArgs e) 
		{
			// Header, footer and separator items carry no data item or buttons, so only data rows
			// are processed.
			if(e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem) 
			{
				// The repeater is bound from ResourceRepository.FindAll, so each data item is a
				// Resource.
				Resource resource = (Resource) e.Item.DataItem;

				Belveren.Platform.Web.Controls.RiButton deleteButton = (Belveren.Platform.Web.Controls.RiButton) e.Item.FindControl("deleteButton");
				Belveren.Platform.Web.Controls.RiButton editButton = (Belveren.Platform.Web.Controls.RiButton) e.Item.FindControl("editButton");
				
				HyperLink firstNameLink = (HyperLink) e.Item.FindControl("firstNameHyperlink");
				HyperLink lastNameLink = (HyperLink) e.Item.FindControl("lastNameHyperlink");

				if (!UserList.CanDeleteResource(customPrincipal.Actions))
				{
					deleteButton.Enabled = false;
				}

				// Stops users from deleting their own row. String.Equals here is ordinal and
				// case-sensitive, so a UserName differing only in letter case does not match.
				if (Thread.CurrentPrincipal.Identity.Name.Equals(resource.UserName))
				{
					deleteButton.Enabled = false;
				}

				// Without edit permission the name links are left with no NavigateUrl, so the
				// names show without a target page.
				if (!UserList.CanEditResource(customPrincipal.Actions))
				{
					editButton.Enabled=false;
				}
				else
				{
					firstNameLink.NavigateUrl = UserPage.URL (resource.Identity.ToString());
					lastNameLink.NavigateUrl = UserPage.URL (resource.Identity.ToString());
				}

				// assign it to the event handler
				editButton.DataItem		= resource.Identity.ToString();
				// Delete carries the user id string while edit carries the resource identity;
				// RemoveResource looks records up by user id.
				deleteButton.DataItem = resource.UserIdString;				

				// assign the page text
				firstNameLink.Text		= Server.HtmlEncode(resource.FirstName);
				lastNameLink.Text = Server.HtmlEncode(resource.LastName);
				
				HyperLink emailLink		= (HyperLink) e.Item.FindControl("emailHyperlink");
				emailLink.Text			= Server.HtmlEncode(resource.Email);
				emailLink.NavigateUrl	= "mailto:" + resource.Email;

				//Check for Bookable
				Label lblBookable		= (Label) e.Item.FindControl("lblBookable");
				// Bookable is shown as a localized Yes or No string.
				if(resource.Bookable == true)
				{
					lblBookable.Text = gbh.GetString("Yes");
				}
				else
				{
					lblBookable.Text = gbh.GetString("No");
				}

			}
		}
		#endregion

		#endregion

		/// <summary>
		/// Checks the delete permission again when the command arrives, instead of relying on the
		/// enabled state set during binding.
		/// </summary>
		private void RemoveResource(string id)
		{
			Belveren.Resourcing.Util.CustomPrincipal customPrincipal = (Belveren.Resourcing.Util.CustomPrincipal)System.Threading.Thread.CurrentPrincipal;
			if (!UserList.CanDeleteResource(customPrincipal.Actions))
			{
				Message1.Text = "You do not have permission to delete resources.";
				return;
			}
			
			System.Diagnostics.Trace.WriteLine(string.Format("Removing Resource {0}",id));
			
			// All lookups run before the transaction opens; authentication and resource may be
			// null and are then skipped, while the user is always deleted.
			User user = UserRepository.FindById(id);
			Resource resource = ResourceRepository.FindByUser(user);
			Authentication authentication = AuthenticationRepository.FindByUserId(id);
						
			// Make Sure we have a transaction since we are messing with multiple objects
			using (Transaction txn = new Transaction()) 
			{
				if (authentication != null)
				{
					AuthenticationRepository.Delete(authentication);
				}
				if (resource != null)
				{
					//Must delete Resource first because data constraint rule
					ResourceRepository.Delete(resource);
				}

				UserRepository.Delete(user);
				// Commit happens inside the using block, before the redirect that ends the
				// response.
				txn.Commit();
			}
			// Redirecting to this page reloads the list with a fresh GET, so the removed row no
			// longer appears.
			Response.Redirect(URL());
		}

		private void EditResource(string id)
		{
			// Editing is handled by UserPage, which receives the resource identity string as its
			// id.
			Response.Redirect(UserPage.URL(id));
		}

		private void BindListingTable()
		{
			// Every bind loads all resources; ListViewHelper applies the current sort and page to
			// this array.
			Resource[] resourceList = ResourceRepository.FindAll();
			
			listViewHelper.BindListingTable(resourceList);
		}

		private void Button1_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// Calling UserPage.URL with no id opens the page for adding a new user.
			Response.Redirect(UserPage.URL());
		}

	}
}
