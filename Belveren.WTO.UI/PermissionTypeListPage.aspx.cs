/*
 * Lists permission types in a sorted, paged repeater, with edit and delete buttons on each row and
 * an add button. Authenticate runs first on every request and sets the fields that enable edit and
 * delete, so it must run before any binding. BindListingTable rebuilds the list on first load,
 * after a sort header click and after a page index click. Each row's buttons carry the type's
 * identity, which ItemCommand passes on to delete or edit.
 */
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using Belveren.Platform.Util;
using Belveren.Platform.Util.Comparers;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Belveren.WTO.Util;

namespace Belveren.WTO.UI
{
	public class PermissionTypeListPage : BasePage, IAuthenticate
	{
		protected Belveren.Platform.Web.Controls.RiButton addButton;
		protected Belveren.WTO.UI.UserControls.SortableColumnHeader NameSort;
		protected Belveren.WTO.UI.UserControls.SortableColumnHeader EnabledSort;
		protected Repeater permissionTypeList;
		protected Belveren.WTO.UI.UserControls.ListPageIndex listIndex;
		protected Label LblPageHeading;
		protected Literal LtPageTitle;
		protected Belveren.WTO.UI.UserControls.MessageArea MsgError;

		/// <summary>
		/// Per-request flags that Authenticate clears when update or delete is forbidden;
		/// ItemDataBound copies them onto each row's buttons and name link.
		/// </summary>
		bool editButtonStatus = true;
		bool deleteButtonStatus = true;

		private void Page_Load(object sender, EventArgs e)
		{
			// Authenticate comes before binding so the button flags are already set; it leaves the
			// page when reading is forbidden.
			Authenticate();
			AddHTMLHeaders();
			
			if (!IsPostBack)
			{
				SetTextInPage();
				BindListingTable();
			}

			ShowRecordNotFoundMessage("EntityPermissionType", MsgError);
		}

		public static string URL()
		{
			return "PermissionTypeList.aspx";
		}

		public override Help.HelpContext.Id HelpContext()
		{
			return Help.HelpContext.Id.PermissionTypeList;
		}

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			WireupEvents();
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{
			this.permissionTypeList.ItemDataBound += new RepeaterItemEventHandler(permissionTypeList_ItemDataBound);
			this.permissionTypeList.ItemCommand += new RepeaterCommandEventHandler(permissionTypeList_ItemCommand);
			this.addButton.Click += new ImageClickEventHandler(addButton_Click);
			this.Load += new EventHandler(Page_Load);

		}

		private void SetTextInPage()
		{
			GetGlobalizationHelper();
			
			if (!IsPostBack)
			{
				// First-load defaults sort by the Name property with the NameSort header marked,
				// and list both header control IDs as the sortable columns.
				DefaultSortColumn = "Name";
				DefaultSortColumnId = "NameSort";
				CallingPageId = "CB9A88C4-B0B3-4124-805F-CF410F789DAB";

				ArrayList tempSortColumnList = new ArrayList();
				tempSortColumnList.Add("NameSort");
				tempSortColumnList.Add("EnabledSort");

				SortColumnList = tempSortColumnList;
			}

			
		}

		private void WireupEvents()
		{
			listIndex.Click += new Belveren.WTO.UI.UserControls.ListPageIndex.ClickEventHandler(listIndex_Click);
			NameSort.Click += new Belveren.WTO.UI.UserControls.SortableColumnHeader.ClickEventHandler(this.NameSort_Click);
			EnabledSort.Click += new Belveren.WTO.UI.UserControls.SortableColumnHeader.ClickEventHandler(this.EnabledSort_Click);
		}

		public void NameSort_Click(object sender, System.EventArgs e)
		{
			ToggleSortOrder(NameSort, "Name");
			BindListingTable();
		}

		public void EnabledSort_Click(object sender, System.EventArgs e)
		{
			ToggleSortOrder(EnabledSort, "Enabled");
			BindListingTable();
		}

		private bool IsSortOrderExistsAndAscending(string sortOrder)
		{
			return sortOrder == null || sortOrder.Equals("DESC");
		}

		/// <summary>
		/// The page number is kept in view state across postbacks and stays 1 until the page index
		/// sets it, which matches the 1-based page passed to GetPage.
		/// </summary>
		private int CurrentPage
		{
			get
			{
				if (ViewState["currentPage"] == null)
					return 1;

				return (int)ViewState["currentPage"];
			}
			set{ViewState["currentPage"] = value;}
		}

		private void addButton_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			Response.Redirect( PermissionTypePage.URL());
		}

		private void permissionTypeList_ItemCommand(object source, RepeaterCommandEventArgs e)
		{
			Control button = (Control)e.CommandSource;

			// The delete and edit buttons are told apart by control ID, and their DataItem holds
			// the identity string set in ItemDataBound.
			if (button.ID.Equals("deleteButton"))
			{
				RemovePermissionType(((Belveren.Platform.Web.Controls.RiButton)e.CommandSource).DataItem);
			}
			

			if (button.ID.Equals("editButton"))
			{
				EditPermissionType(((Belveren.Platform.Web.Controls.RiButton)e.CommandSource).DataItem);
			}

		    BelverenLogger.Debug(this, e);
		}

		private void BindListingTable()
		{
		    // Every permission type is loaded on each bind; sorting and paging then happen in
		    // memory.
		    PagingArrayList permissionTypeCollection = new PagingArrayList(PermissionTypeRepository.FindAll());
		    permissionTypeCollection.PageSize = Convert.ToInt32(RecordsPerPage);
			
			SortPreferences currentSortPreferences = CurrentSortPreferences;
			// Only the exact string "ASC" gives ascending order; any other direction value sorts
			// descending.
			PropertyComparerDirection sortDirection = currentSortPreferences.SortDirection.Equals("ASC") ? PropertyComparerDirection.Ascending : PropertyComparerDirection.Descending;

			// ReflectingPropertyComparer reads the property named by SortColumn, such as Name or
			// Enabled, from each item.
			permissionTypeCollection.Sort(new ReflectingPropertyComparer(currentSortPreferences.SortColumn, sortDirection));			
			
			// With RecordsPerPage of 10, nine types hide the page index and ten or more show it.
			if (permissionTypeCollection.Count < RecordsPerPage)
			{
				listIndex.Visible = false;
			}
			else
			{
				listIndex.Visible = true;
			}

			permissionTypeList.DataSource = permissionTypeCollection.GetPage(CurrentPage);
			// The page index gets the whole collection so it can count pages, while the repeater
			// gets only the current page.
			listIndex.DataSource = permissionTypeCollection;
			permissionTypeList.DataBind();
			listIndex.DataBind();
			this.NameSort.DataBind();
			this.EnabledSort.DataBind();
		}

		private void permissionTypeList_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{
				PermissionType typePerspective = (PermissionType)(e.Item.DataItem);
				Belveren.Platform.Web.Controls.RiButton deleteBtn = (Belveren.Platform.Web.Controls.RiButton) e.Item.FindControl("deleteButton");
				Label label = (Label) e.Item.FindControl("LblDescription");
				Label labelEnabled = (Label) e.Item.FindControl("LblEnabled");
				Belveren.Platform.Web.Controls.RiButton editBtn = (Belveren.Platform.Web.Controls.RiButton) e.Item.FindControl("editButton");
				editBtn.DataItem = typePerspective.Identity.ToString();
				deleteBtn.DataItem = typePerspective.Identity.ToString();
				editBtn.Enabled = editButtonStatus;
				deleteBtn.Enabled = deleteButtonStatus;
				label.Text = typePerspective.Description;
				labelEnabled.Text = GetStringFromBool(typePerspective.Enabled);							 

				// NameHyperlink is defined to be a HyperLink control in the Web Form Designer.
				HyperLink hl = (HyperLink) e.Item.FindControl("NameHyperlink");
				hl.Text = typePerspective.Name;
				
				// Without update rights the name is given no address, so it does not lead to the
				// edit page.
				if (editButtonStatus.Equals(false))
				{
					hl.NavigateUrl = "";
				}
				else
				{
					hl.NavigateUrl = PermissionTypePage.URL(typePerspective.Identity.ToString());
				}
				}
		}

		private void RemovePermissionType(string id)
		{
			PermissionType pt = PermissionTypeRepository.FindById(id);
			
			// When no type has this id, the error is flagged in session and this list is reloaded;
			// Response.Redirect ends the request, so the removal below is not reached.
			if (pt == null)
			{
				Session["IsError"] = true;
				Response.Redirect(URL());
			}

			// On success the list is reloaded by redirect; otherwise the validation messages are
			// shown joined by line breaks and the page stays.
			ValidationResult result = PermissionTypeRepository.RemovePermissionType(pt);
			
			if (result.IsValid)
			{
				Response.Redirect(URL());
			}
			else
			{
				MsgError.Text = result.AllMessagesAsString("<br>");
			}
		}
		
		

		private void EditPermissionType(string id)
		{
			Response.Redirect(PermissionTypePage.URL(id));
		}

		private void listIndex_Click(object sender, UserControls.ListPageIndex.ListPageIndexEventArgs e)
		{
			// The chosen page is stored before binding because BindListingTable reads CurrentPage.
			CurrentPage = e.Page;
			BindListingTable();

			System.Diagnostics.Trace.WriteLine(string.Format("Goto Page {0}", e.Page));
		}		

		#region IAuthenticate Members	
		
		public void Authenticate()
		{
			
			// Each forbidden action item switches off one capability; a forbidden Read sends the
			// user to the forbidden page and ends the request.
			ArrayList forbiddenActionItems = GetForbiddenActions(Constants.ActionId.ControlPages); 
		
			if (forbiddenActionItems.Contains(Constants.ActionItemId.Update))
			{
				editButtonStatus =false;
			}
				
			if (forbiddenActionItems.Contains(Constants.ActionItemId.Delete))
			{
				deleteButtonStatus = false;
			}
				
			if (forbiddenActionItems.Contains(Constants.ActionItemId.Create))
			{
				addButton.Enabled = false;
			}
		
			if (forbiddenActionItems.Contains(Constants.ActionItemId.Read))
			{
				Response.Redirect(Forbidden.URL());
			}
		}

		#endregion
	}
}
