/*
 * Lists all holiday calendars in a paged, sortable repeater and routes each row's edit and delete
 * actions. Page_Load runs Authenticate first, which may redirect, sets page buttons and records
 * edit and delete permission in two fields. BindListingTable loads every calendar from the
 * repository, sorts the whole list by the current sort preferences and binds one page of it.
 * RptHolidayCalendar_ItemDataBound then applies those permission fields to each row. Sort headers
 * and the page index rebind on their own postbacks, and the current page number is kept in
 * ViewState.
 */
namespace Belveren.WTO.UI
{
	using System;
	using System.Collections;
	using System.Web.UI.WebControls;
	using Belveren.Platform.Web.Controls;
	using Belveren.WTO.Globalization;
	using Belveren.WTO.Model;
	using Belveren.WTO.Persistence;
	using Belveren.WTO.UI.UserControls;
	using Belveren.Platform.Util;
	using Belveren.Platform.Util.Comparers;
	using Belveren.WTO.UI.Help;
	using Belveren.WTO.Util;	

	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using Belveren.Platform.Model;
	using HolidayCalendarModel = Belveren.WTO.Model.HolidayCalendar;

	/// <summary>
	/// Summary description for HolidayCalendarList.
	/// </summary>
	public class HolidayCalendarList : BasePage,IAuthenticate
	{	
		/// <summary>
		/// Set to false by Authenticate when Change is forbidden and read for every row in
		/// ItemDataBound, so Authenticate must run before any binding; when false it also removes
		/// the link target from the calendar name.
		/// </summary>
		private bool editButtonStatus=true;
		private bool deleteButtonStatus=true;
		/// <summary>
		/// Compared with the saved sort direction; any value other than this one sorts descending.
		/// </summary>
		private string Ascending = "ASC";
		protected System.Web.UI.WebControls.Label LblPageTitle;
		protected Belveren.WTO.UI.UserControls.MessageArea MsgError;
		protected Belveren.WTO.UI.UserControls.DataImageButton editButton;
		protected Belveren.Platform.Web.Controls.RiButton deleteButton;
		protected System.Web.UI.WebControls.Label LblEnabled;
		protected System.Web.UI.WebControls.Repeater RptHolidayCalendar;
		protected Belveren.WTO.UI.UserControls.SortableColumnHeader NameSort;
		protected Belveren.WTO.UI.UserControls.SortableColumnHeader EnabledSort;
		protected System.Web.UI.WebControls.Label LblMenu;
		protected System.Web.UI.WebControls.Literal LtPageTitle;
		protected Belveren.Platform.Web.Controls.RiButton BtnExport;
		protected Belveren.WTO.UI.UserControls.ListPageIndex listIndex;	
		protected Belveren.Platform.Web.Controls.RiButton BtnAdd;
		protected Belveren.Platform.Web.Controls.RiButton BtnBulkAdd;
	

		public static string URL()
		{
			return "HolidayCalendarList.aspx";
		}
		/// <summary>
		/// This method runs when the page gets initialized. 
		/// Does most of the initialization for the page.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Runs before binding because it may redirect to the forbidden page and it fills the
			// permission fields that ItemDataBound reads.
			Authenticate();
			AddHTMLHeaders();
			// Binding happens only on the first request; on postbacks the repeater is rebuilt from
			// view state, and sort or paging events rebind themselves.
			if(!Page.IsPostBack)
			{			
				// Insert title here in c# aspx page
				SetTextInPage();
				BindListingTable();	
			}
			// Called on every request, postbacks included.
			ShowRecordNotFoundMessage("EntityHolidayCalendar", MsgError);		
		}

		// Holiday Calendar Help

		public override HelpContext.Id	HelpContext() 
		{
			return Belveren.WTO.UI.Help.HelpContext.Id.HolidayCalendarList;
		}


		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
			// The user-control events are attached here because InitializeComponent does not cover
			// them.
			WireupEvents();
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.RptHolidayCalendar.ItemDataBound += new System.Web.UI.WebControls.RepeaterItemEventHandler(this.RptHolidayCalendar_ItemDataBound);
			this.RptHolidayCalendar.ItemCommand += new System.Web.UI.WebControls.RepeaterCommandEventHandler(this.RptHolidayCalendar_ItemCommand);
			this.BtnBulkAdd.Click += new System.Web.UI.ImageClickEventHandler(this.BtnBulkAdd_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.BtnExport.Click += new System.Web.UI.ImageClickEventHandler(this.BtnExport_Click);
			this.BtnAdd.Click += new System.Web.UI.ImageClickEventHandler(this.BtnAdd_Click);
		}
		#endregion
		#region Event Members
		private void WireupEvents()
		{
			listIndex.Click +=new ListPageIndex.ClickEventHandler(listIndex_Click);
			NameSort.Click +=new SortableColumnHeader.ClickEventHandler(NameSort_Click);
			EnabledSort.Click +=new SortableColumnHeader.ClickEventHandler(EnabledSort_Click);
		}
		#region Name Sort
		public void NameSort_Click(object sender, System.EventArgs e)
		{
			// The rebind reads the updated preferences through CurrentSortPreferences, so it must
			// come after the toggle.
			ToggleSortOrder(NameSort, "Name");   
			BindListingTable();
		}
		#endregion
		#region Enabled
		public void EnabledSort_Click(object sender, System.EventArgs e)
		{
		
			ToggleSortOrder(EnabledSort, "Enabled");   
			BindListingTable();
		}
		#endregion
		#region ListIndex
		public void listIndex_Click(object sender, ListPageIndex.ListPageIndexEventArgs e) 
		{
			// Storing the chosen page in ViewState keeps it for later postbacks, such as a sort
			// click, which rebind that same page.
			CurrentPage = e.Page;
			BindListingTable();
		}
		#endregion
		/// <summary>
		/// Returns 1 until a page has been chosen.
		/// </summary>
		private int CurrentPage
		{
			get
			{
				if(ViewState["currentPage"] == null)
					return 1;
				else
					return (int)ViewState["currentPage"];
			}
			set
			{
				ViewState["currentPage"] = value;
			}
		}
		#endregion
        #region Bind Listing
        private void BindListingTable()
		{
				
			// The full set is fetched on every bind; sorting and paging are done in memory.
			PagingArrayList aList = new PagingArrayList(HolidayCalendarRepository.FindAll());
				
			aList.PageSize = Convert.ToInt32(RecordsPerPage);

			SortPreferences prefs = CurrentSortPreferences;			
			PropertyComparerDirection direction = (prefs.SortDirection.Equals(Ascending) ) ? PropertyComparerDirection.Ascending: PropertyComparerDirection.Descending;
			aList.Sort(new ReflectingPropertyComparer(prefs.SortColumn,direction));
			
			// The pager is hidden only when there are fewer calendars than one page holds: with 10
			// records per page, 9 calendars hide it, while exactly 10 still show it.
			if( (aList.Count) < RecordsPerPage)
			{
				listIndex.Visible = false;
			}
			else
			{
				listIndex.Visible = true;
			}
				
			// The repeater gets only the current page, while the pager is bound to the full list.
			RptHolidayCalendar.DataSource = aList.GetPage(CurrentPage);
			listIndex.DataSource = aList;
			RptHolidayCalendar.DataBind();
			listIndex.DataBind();
			NameSort.DataBind();
			EnabledSort.DataBind();	
		}

        
		#region RptHoliday_ItemDataBound EventHandler

		private void RptHolidayCalendar_ItemDataBound(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e)
		{
			// Header, footer and separator items carry no calendar and are skipped.
			if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{
				HolidayCalendarModel holidayCalendar = (HolidayCalendarModel) e.Item.DataItem;

				string holidayCalendarId = holidayCalendar.Identity.ToString();

				RiButton editButton=(RiButton)e.Item.FindControl("editButton");
				// The calendar ID travels on each button as a string so that ItemCommand can
				// recover it without another lookup.
				editButton.DataItem = holidayCalendarId;
				RiButton deleteButton=(RiButton)e.Item.FindControl("deleteButton");
				deleteButton.DataItem = holidayCalendarId;
				deleteButton.ConfirmMessage = DeleteConfirmationMessage("holiday calendar");

				editButton.Enabled=editButtonStatus;
				deleteButton.Enabled=deleteButtonStatus;

				HyperLink nameHyperlink =(HyperLink) e.Item.FindControl("nameHyperlink");
				nameHyperlink.Text = holidayCalendar.Name;

				// Without edit permission the name is still shown but has no link target.
				if(editButtonStatus.Equals(false))
					nameHyperlink.NavigateUrl =string.Empty;
				else
					nameHyperlink.NavigateUrl =HolidayCalendarPage.URL(holidayCalendarId);
				
				Label enabledLabel =(Label) e.Item.FindControl("EnabledLabel");
				
				enabledLabel.Text= GetStringFromBool(holidayCalendar.Enabled);

			}			
		}

		private void RptHolidayCalendar_ItemCommand(object source, System.Web.UI.WebControls.RepeaterCommandEventArgs e)
		{
			// Commands are told apart by the ID of the control that raised them; unknown IDs are
			// ignored.
			switch(((Control)e.CommandSource).ID)
			{
				case "editButton":
					RiButton editButton=(RiButton) e.CommandSource;
					EditHolidayCalendar(editButton.DataItem);
					break;
				case "nameHyperlink":
					DataImageButton nameHyperlink = (DataImageButton) e.CommandSource;
					EditHolidayCalendar(nameHyperlink.DataItem);
					break;
				case "deleteButton":
					RiButton deleteButton=(RiButton) e.CommandSource;
					RemoveHolidayCalendar(deleteButton.DataItem);
					break;
				default:
					break;
			}


		}	
	
		#endregion
				
		private void RemoveHolidayCalendar(string id)
		{
			// A calendar that no longer exists sets the session error flag and reloads this list;
			// Response.Redirect ends the request, so Delete is not reached.
			HolidayCalendarModel holidayCalendarToCheck = HolidayCalendarRepository.FindById(id);			
			if(holidayCalendarToCheck == null)
			{
				Session["IsError"] = true;
				Response.Redirect(URL());				
			}
			ValidationResult vr = HolidayCalendarRepository.Delete(id);

			// On success the redirect reloads the list without the deleted calendar; on failure
			// all validation messages are shown, joined by line breaks.
			if(vr.IsValid)		
				Response.Redirect(URL());				
			else
				MsgError.Text = vr.AllMessagesAsString("<br>");
		}

		#endregion
		// Start  Event Handlers

		private void BtnAdd_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			Response.Redirect(HolidayCalendarPage.URL());
		}

		private void EditHolidayCalendar(string id)
		{
			Response.Redirect(HolidayCalendarPage.URL(id));
		}

	

		public void Authenticate()
		{
			ArrayList forbiddenActions = GetForbiddenActions(Belveren.WTO.Util.Constants.ActionId.HolidayCalendar);
			if (forbiddenActions.Contains(Constants.ActionItemId.Change))
			{
				editButtonStatus=false;
			}
			if (forbiddenActions.Contains(Constants.ActionItemId.Remove))
			{
				deleteButtonStatus=false;
			}
			if (forbiddenActions.Contains(Constants.ActionItemId.Add))
			{				
				// Bulk add is disabled here and can only be enabled again further down when
				// neither Add nor Change is forbidden.
				BtnAdd.Enabled=false;
				BtnBulkAdd.Enabled=false;
			}
			if(forbiddenActions.Contains(Constants.ActionItemId.View))
			{				
				Response.Redirect(Forbidden.URL());
			}
			// View being forbidden has already redirected, so in practice export is enabled
			// whenever this line is reached.
			if(!forbiddenActions.Contains(Constants.ActionItemId.View))
			{				
				BtnExport.Enabled=true;						
			}
			else
			{
				BtnExport.Enabled=false;							
			}

			// Bulk add needs both Add and Change permission; for example, forbidding only Change
			// leaves Add enabled but disables bulk add.
			if(!forbiddenActions.Contains(Constants.ActionItemId.Add) && !forbiddenActions.Contains(Constants.ActionItemId.Change))
			{
				BtnExport.Enabled=true;						
				BtnBulkAdd.Enabled=true;
			}
			else
			{
				BtnBulkAdd.Enabled=false;	
			}

							
        }

        #region Set Text In Page
        private void SetTextInPage()
        {

            GlobalizationHelper helper = GetGlobalizationHelper();
            NameSort.Text = helper.GetUIString("SubTitleName");
            EnabledSort.Text = helper.GetUIString("SubTitleEnabled");
            LblMenu.Text = helper.GetUIString("SubTitleMenu");
            LblPageTitle.Text = helper.GetUIString("HolidayCalendarList");          
            // Registers Name as the default sort and the two header IDs that can be sorted, for
            // use by the base page's sort preferences.
            DefaultSortColumn= "Name";
            DefaultSortColumnId="NameSort";
            CallingPageId="7BAA496F-05CD-4084-8E88-983C2A529861";
            ArrayList  tempColumnIdCollection =new ArrayList();
            tempColumnIdCollection.Add("NameSort");
            tempColumnIdCollection.Add("EnabledSort");
            SortColumnList=tempColumnIdCollection;        
        }
        #endregion

		private void BtnExport_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			
			// The export page is told which kind of data to export through the session, not the
			// query string.
			Session["ExportType"	] = Constants.ImportExportType.HolidayCalendar;		
			Response.Redirect(DataExport.URL());
		}

		private void BtnBulkAdd_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			Response.Redirect(Belveren.WTO.UI.HolidayImport.URL());
		}
	}
}
