/*
 * Shows a paged, sortable list of group sets, each with an expandable list of its groups, and
 * routes add, edit, delete, import and export actions to other pages. Every request runs
 * Authenticate first. It turns the page's Edit, Delete and View permissions into three flags and
 * sets the Add, Bulk Add and Export buttons. BindListingTable passes those flags to the data
 * query. The repeater's ItemDataBound handler reads them again to enable row buttons and links.
 * Paging and sorting handlers change the stored page number or sort preferences and then rebind.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;
using Belveren.WTO.UI.Help;
using Belveren.WTO.UI.UserControls;
using Belveren.Platform.Util;
using Belveren.Platform.Util.Comparers;
using Belveren.Platform.Web.Controls;
using Belveren.WTO.Util;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Belveren.WTO.Globalization;

namespace Belveren.WTO.UI
{
	/// <summary>
	/// Lists the group sets and their groups.
	/// </summary>
	public class GroupSetList : BasePage,IAuthenticate
	{
        protected RiButton BtnAdd;
        protected RiButton BtnEdit;
        protected SortableColumnHeader NameSort;
        protected SortableColumnHeader EnabledSort;
        protected MessageArea MsgError;
        protected System.Web.UI.WebControls.Label LblMenu;
        protected System.Web.UI.WebControls.Label LblPageTitle;
        protected System.Web.UI.WebControls.Label LblDescription;
        protected TopCap Topcap2;
        protected System.Web.UI.WebControls.Repeater rptGroupSet;
        protected System.Web.UI.WebControls.Literal LtPageTitle;
        protected System.Web.UI.WebControls.Label LblNoData;
        protected RiButton BtnExport;
        protected RiButton BtnBulkAdd;
        /// <summary>
        /// Pager control whose Click event is wired in WireupEvents; BindListingTable gives it the
        /// whole sorted list as its data source.
        /// </summary>
        protected ListPageIndex listIndex;

        #region URL
        /// <summary>
        /// Return URL of this page
        /// </summary>
        /// <returns></returns>
        public static string URL()
        {
            // A relative page name, used as the redirect target when a delete finds no matching
            // group set.
            return "GroupSetList.aspx";
        }

		#endregion
		
        #region Page_Load
        /// <summary>
        /// Called by ASP process code for page creation initialization
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, EventArgs e)
        {
            // Runs before binding so the permission flags are set before BindListingTable and
            // ItemDataBound read them; it may redirect to the Forbidden page.
            Authenticate();
            AddHTMLHeaders();
            if (!Page.IsPostBack)
            {
                SetTextInPage();
                // Binding only on the first request; on postbacks the repeater is rebuilt from
                // view state unless a sort, page or delete handler rebinds it.
                BindListingTable();
            }
            // Runs on every request, postbacks included, after the first-load setup.
            ShowRecordNotFoundMessage("EntityCategory", MsgError);
        }
        /// <summary>
        /// Help context
        /// </summary>
        /// <returns></returns>
        public override HelpContext.Id HelpContext()
        {
            return UI.Help.HelpContext.Id.GroupSetList;
        }
		
        /// <summary>
        /// continuing the wiring process.....
        /// </summary>
        void WireupEvents()
        {
            // These handlers fire after Page_Load, so Authenticate has already set the permission
            // flags when they rebind.
            listIndex.Click+=new Belveren.WTO.UI.UserControls.ListPageIndex.ClickEventHandler(listIndex_Click);
            NameSort.Click+=new Belveren.WTO.UI.UserControls.SortableColumnHeader.ClickEventHandler(NameSort_Click);
            EnabledSort.Click+=new Belveren.WTO.UI.UserControls.SortableColumnHeader.ClickEventHandler(EnabledSort_Click);
        }
        /// <summary>
        /// Change sort order
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void NameSort_Click(Object sender, EventArgs e)
        {
            // The string is the name of a property on the bound PanelGroupSetGroup items;
            // BindListingTable later sorts by that property name.
            ToggleSortOrder(NameSort,"GroupSetName");
            BindListingTable();
        }

        public void EnabledSort_Click(Object sender, EventArgs e)
        {
            ToggleSortOrder(EnabledSort,"GroupSetEnabled");
            BindListingTable();
        }

        /// <summary>
        /// Switch display to the current page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
	
  
        public void listIndex_Click(object sender, Belveren.WTO.UI.UserControls.ListPageIndex.ListPageIndexEventArgs e)
       {      
        // The page number is stored before rebinding so that GetPage in BindListingTable picks up
        // the new page.
        CurrentPage = e.Page;
        BindListingTable();
        System.Diagnostics.Trace.WriteLine(string.Format("Goto Page {0}", e.Page));
       }

        /// <summary>
        /// Returns true if there's no curent sort order,  or if the sort order
        /// is descending.  In other words, this is a test for case where the
        /// transaction has just arrived at the page (in which case we have no
        /// sorting info), or if the user just clicked on a decending sort.
        /// If the most recent sort was ascending, then this will return false.
        /// </summary>
        /// <param name="sortOrder"></param>
        /// <returns></returns>
        private bool IsSortOrderExistsAndAscending(string sortOrder)
        {
            // Returns true for null or exactly "DESC", and false for "ASC" or anything else, for
            // example "desc", because Equals is case-sensitive.
            if (sortOrder == null || sortOrder.Equals("DESC"))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Stores the Page number from ViewState
        /// </summary>
        private int CurrentPage
        {
            get
            {
                // Defaults to 1 before any pager click, so the first request shows the first page;
                // the value is kept in view state across postbacks of this page.
                if (ViewState["currentPage"] == null)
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

        #region Override Methods

		#region OnInit
		/// <summary>
		/// Load initialization
		/// </summary>
		/// <param name="e"></param>
		protected override void OnInit(EventArgs e)
		{
            // Handlers for the user controls are attached before InitializeComponent, and both run
            // before base.OnInit, so every event is subscribed before the page lifecycle reaches
            // Load.
            WireupEvents();
			InitializeComponent();
			base.OnInit(e);
		}

        #endregion

        #endregion

        #region Private Helpers

		#region InitializeComponent
		/// <summary>
		/// Wire up handlers to events raised by the components.
		/// </summary>
		private void InitializeComponent()
		{    
			this.rptGroupSet.ItemDataBound += new System.Web.UI.WebControls.RepeaterItemEventHandler(this.rptGroupSet_ItemDataBound);
            this.rptGroupSet.ItemCommand += new System.Web.UI.WebControls.RepeaterCommandEventHandler(rptGroupSet_ItemCommand);
            this.BtnBulkAdd.Click += new System.Web.UI.ImageClickEventHandler(this.BtnBulkAdd_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.BtnExport.Click += new System.Web.UI.ImageClickEventHandler(this.BtnExport_Click);
            this.BtnAdd.Click += new System.Web.UI.ImageClickEventHandler(this.BtnAdd_Click);
		}
		#endregion

		#region BindListingTable
        private void BindListingTable()
        {
            // Fetches all group sets the user can see, with the three permission flags from
            // Authenticate, then pages and sorts the result in memory.
            PagingArrayList availableGroupSet =
                new PagingArrayList(CategoryHelper.GetAvailableGroupSetsAndGroups(GetIdFromUserName(), true, editButtonStatus, deleteButtonStatus, viewStatus));

            // This overrides the Export state set in Authenticate whenever the table is bound;
            // with zero rows, Export is disabled even if the user may view.
            LblNoData.Visible = (availableGroupSet.Count == 0) ? true : false;
            //Enable/Disable Export Button
			BtnExport.Enabled = (availableGroupSet.Count == 0) ? false : true;
			
		



            availableGroupSet.PageSize = System.Convert.ToInt32(RecordsPerPage);
            SortPreferences sortPrefs = this.CurrentSortPreferences ;
            // Only the exact string "ASC" gives ascending; any other value, including "DESC",
            // sorts descending.
            PropertyComparerDirection direction = (sortPrefs.SortDirection.Equals("ASC")) ? direction = PropertyComparerDirection.Ascending : PropertyComparerDirection.Descending; 
            availableGroupSet.Sort(new ReflectingPropertyComparer(sortPrefs.SortColumn, direction));


            // The pager shows only when the count reaches the page size; with 10 per page, 7 rows
            // hide it while 10 or 25 rows show it.
            if (availableGroupSet.Count < RecordsPerPage)
            {
                listIndex.Visible = false;
            }
            else
            {
                listIndex.Visible = true;
            }

            // Only the rows of the current page go to the repeater, while the pager gets the full
            // list so it can work out the page count.
            this.rptGroupSet.DataSource = availableGroupSet.GetPage(CurrentPage);
			
            this.listIndex.DataSource = availableGroupSet;
            rptGroupSet.DataBind();

            listIndex.DataBind();
            NameSort.DataBind();
            EnabledSort.DataBind();
        }
		#endregion 

        #region Authenticate
        /// <summary>
        /// Perform any authentication or checking necessary to be able to serve this method,  includes licensing and system permission checking.  This method transfers server to Forbidden page if the active user doesn't have view permissions for the assignments.
        /// </summary>
        /// 

		public void Authenticate()
		{
			// Each forbidden action turns off its flag or button below; the flags start as true
			// for every request.
			ArrayList forbiddenList = GetForbiddenActions(Belveren.WTO.Util.Constants.ActionId.GroupList);
			if(forbiddenList.Contains(Constants.ActionItemId.Edit))
			{
				editButtonStatus = false;
			}
			if(forbiddenList.Contains(Constants.ActionItemId.Delete))
			{
				deleteButtonStatus = false;
			}
			if(forbiddenList.Contains(Constants.ActionItemId.View))
			{
				viewStatus = false;
			}
            if (forbiddenList.Contains(Constants.ActionItemId.Add))
            {
                BtnAdd.Enabled = false;
                BtnBulkAdd.Enabled = false;
            }
            // Export follows View permission here, then is forced on when both Add and Edit are
            // allowed; e.g. with only Edit forbidden, Export stays on and Bulk Add goes off.
            if (!(forbiddenList.Contains(Constants.ActionItemId.View)))
                BtnExport.Enabled = true;
            else
                BtnExport.Enabled = false;


          // Bulk Add needs both Add and Edit; if either is forbidden it is disabled.
          if(!(forbiddenList.Contains(Constants.ActionItemId.Add)) && !(forbiddenList.Contains(Constants.ActionItemId.Edit)))
                {
                    BtnExport.Enabled = true;
                    BtnBulkAdd.Enabled = true;
                }
                else
                {
                    BtnBulkAdd.Enabled = false;
                }
			if(forbiddenList.Contains(Constants.ActionItemId.View))
			{
				// Redirect comes last, after all controls have been set; Response.Redirect ends
				// the current response.
				Response.Redirect(Forbidden.URL());
			}
		}

        #endregion

        #region SetTextInPage
        /// <summary>
        /// Set all text into the labels
        /// </summary>
        ///
        private void SetTextInPage()
        {
            // Localized strings ///////////////////////////////////////////////////////////////////////
            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
			NameSort.Text						= globalizationHelper.GetUIString("SubTitleName");
			EnabledSort.Text                    = globalizationHelper.GetUIString("SubTitleEnabled"); 
			LblMenu.Text = globalizationHelper.GetUIString("SubTitleMenu");
			LblDescription.Text = globalizationHelper.GetUIString("LabelDescription");
			Topcap2.Title = globalizationHelper.GetUIString("LblTopCapTitleCategoryList");
			LblPageTitle.Text = globalizationHelper.GetUIString("LblCategoryListPageTitle");
			// The localized message is a format string whose first placeholder is filled with
			// "categories", wrapped in line breaks.
			LblNoData.Text = "<br>" + String.Format(globalizationHelper.GetUIString("NothingToAssign"),new object[]{"categories"}) + "<br><br>";

            if (!(IsPostBack))
            {
                // Default sort settings are written only on the first request; the column list
                // holds the IDs of the two sortable header controls.
                DefaultSortColumn = "GroupSetName";
                DefaultSortColumnId = "NameSort";
                CallingPageId = "4F79110F-60EC-44cb-B8A0-FD42FB874915";
                ArrayList sortColumnList = new ArrayList();
                sortColumnList.Add("NameSort");
                sortColumnList.Add("EnabledSort");
                SortColumnList = sortColumnList;
            }
        }

		#endregion


        #endregion

        #region Repeater Events
        #region rptRate_ItemDataBound
        private void rptGroupSet_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (IsRowAnItem(e))
            {               

                // Each repeater item is a PanelGroupSetGroup, the type of the items in the list
                // bound in BindListingTable.
                PanelGroupSetGroup pGroupSetGroup = (PanelGroupSetGroup)e.Item.DataItem;

                RiButton editButton = (RiButton)e.Item.FindControl("editButton");
                RiButton deleteButton = (RiButton)e.Item.FindControl("deleteButton");


                string groupSetId = pGroupSetGroup.GroupSetId;



                // The group-set id is stored on both buttons so ItemCommand can tell which row was
                // clicked.
                editButton.DataItem = groupSetId;
                deleteButton.DataItem = groupSetId;
                editButton.Enabled = this.editButtonStatus;
                deleteButton.Enabled = this.deleteButtonStatus;

                System.Web.UI.WebControls.HyperLink tempGroupSetName = (System.Web.UI.WebControls.HyperLink)e.Item.FindControl("nameHyperlink");
                tempGroupSetName.Text = HttpUtility.HtmlEncode(pGroupSetGroup.GroupSetName);
                // Without edit permission the name is shown as plain link text with no target, and
                // the edit button loses its pointer cursor and tooltip.
                if (this.editButtonStatus.Equals(false))
                {
                    tempGroupSetName.NavigateUrl = "";
                    editButton.Style.Add("cursor", "default");
                    editButton.ToolTip = "";
				}
				else
				{
                    tempGroupSetName.NavigateUrl = ViewAddCategoryDetails.URL(groupSetId);
				}
                
                if (this.deleteButtonStatus.Equals(false))
                {
                    deleteButton.Style.Add("cursor", "default");
                    deleteButton.ToolTip = "";
                }
                // The Add button's style is set again for each bound row; the result is the same
                // after the first row.
                if (BtnAdd.Enabled.Equals(false))
                {
                    BtnAdd.Style.Add("cursor", "default");
                    BtnAdd.ToolTip = "";
                }
                Label tempDescription = (System.Web.UI.WebControls.Label)e.Item.FindControl("desriptionHyperlink");
                tempDescription.Text = HttpUtility.HtmlEncode(pGroupSetGroup.GroupSetDescription);

                Label tempStatus = (System.Web.UI.WebControls.Label)e.Item.FindControl("enabledHyperlink");
                tempStatus.Text = GetStringFromBool(pGroupSetGroup.GroupSetEnabled);


                HtmlContainerControl divGroups = (HtmlContainerControl)e.Item.FindControl("divGroups");
                HtmlImage imgExpandGropus = (HtmlImage)e.Item.FindControl("imgBtnExpand");

                StringBuilder sb = new StringBuilder();
                Literal ltGroup = (Literal)e.Item.FindControl("LtlGroups");
                sb.Append("<table>");
                // Groups without ViewPermission are left out. View-only groups are plain text.
                // Groups with edit permission become links to the group edit page only when the
                // page-level edit flag is also true.
                foreach (PanelGroup gp in pGroupSetGroup.AvailableGroups)
                {
                    if (gp.EditPermission == false && gp.ViewPermission)
                    {
                        sb.Append("<tr><td>&nbsp;&nbsp;&nbsp;");

                        sb.Append(" - " + HttpUtility.HtmlEncode(gp.GroupName) + "</td></tr>");
                    }
                    else if (gp.EditPermission && gp.ViewPermission)
                    {
                        if (editButtonStatus == true)
                        {
                            sb.Append("<tr><td>&nbsp;&nbsp;&nbsp;");
                            // The URL is attribute-encoded and the group name HTML-encoded before
                            // both go into the raw HTML built for the Literal.
                            sb.Append("<a href=\"" + HttpUtility.HtmlAttributeEncode(AddGroup.URL(groupSetId, gp.GroupId.ToString())) + "\">" + "  - " + HttpUtility.HtmlEncode(gp.GroupName) + "</a></td></tr>");
                        }
                        else
                        {
                            sb.Append("<tr><td>&nbsp;&nbsp;&nbsp;");
                            sb.Append(" - " + HttpUtility.HtmlEncode(gp.GroupName) + "</td></tr>");
                        }
                    }
                }
                sb.Append("</table>");
                ltGroup.Text = sb.ToString();
                // Client IDs are used so each row's expand image toggles only its own groups
                // container.
                imgExpandGropus.Attributes.Add("onClick", "ShowHideDetails('" + divGroups.ClientID + "','" + imgExpandGropus.ClientID + "');");

            }

        }

        /// <summary>
        /// When repeater is rendered , the row selected is found so as to find out
        /// the edit and delete button from them.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void rptGroupSet_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            Control sourceRow = (Control)e.CommandSource;
            // Commands are dispatched by the ID of the control that raised them; any other ID is
            // ignored.
            switch (sourceRow.ID)
            {
                case "editButton":
                    RiButton editButton = (RiButton)e.CommandSource;
                    // The id comes from the DataItem set on the button in ItemDataBound.
                    this.EditGroupSet(editButton.DataItem);
                    return;
                case "deleteButton":
                    RiButton deleteButton = (RiButton)e.CommandSource;
                    this.DeleteGtroupSet(deleteButton.DataItem);
                    return;
            }
        }
        #endregion
		#region EditGroupSet
		/// <summary>
		/// Used to transfer to the category edit page for the given group set.
		/// </summary>
		/// <param name="groupSetId"></param>
        private void EditGroupSet(string groupSetId)
        {
            // Server.Transfer runs the edit page on the server within this request, so the
            // browser's address still shows this list page.
            base.Server.Transfer(AddCategory.URL(groupSetId));

        }
		#endregion

		#region DeleteGtroup
		/// <summary>
		/// Used to Delete the group set from the database and display the failure messages if any.
		/// </summary>
		/// <param name="groupSetId"></param>
        private void DeleteGtroupSet(string groupSetId)
        {

            GroupSet groupSet = GroupSetRepository.FindById(groupSetId);

            // When the group set no longer exists, a session error flag is set and the page is
            // reloaded; Response.Redirect ends the response, so the delete below is not reached.
            if (groupSet == null)
            {
                Session["IsError"] = true;
                Response.Redirect(URL());
            }
            
            ValidationResult vResult = GroupSetRepository.Delete(groupSetId);


            if (vResult.IsValid)
            {
                // Rebinding after a successful delete removes the row and refreshes the no-data
                // label, Export state and pager.
                this.BindListingTable();
            }
            else
            {
                // Cleared first so only this delete's messages are shown, each followed by a line
                // break.
                MsgError.Text = "";
                foreach (string uiMessage in vResult.Messages)
                {
                    MsgError.Text = MsgError.Text + uiMessage + "<br>";
                }
            }

        }
		#endregion
		#region BtnAdd_Click
		private void BtnAdd_Click(Object sender, System.Web.UI.ImageClickEventArgs e)
		{

            Response.Redirect(AddCategory.URL());
		}
		#endregion
		#region BtnExport_Click
		private void BtnExport_Click(Object sender, System.Web.UI.ImageClickEventArgs e)
		{
			
			// The export type goes into session state; the redirect URL carries no parameters.
			Session["ExportType"] = Constants.ImportExportType.CATEGORY;
			Response.Redirect(DataExport.URL());
		}
		#endregion

		#region BtnBulkAdd_Click
		private void BtnBulkAdd_Click(Object sender, System.Web.UI.ImageClickEventArgs e)
		{
		
			Response.Redirect(CategoryImport.URL());
		}
		#endregion

  #endregion

        #region Private Declarations

        /// <summary>
        /// Permission flags: each request starts with all three true, and Authenticate sets them to
        /// false for forbidden actions before any binding reads them.
        /// </summary>
        private bool editButtonStatus = true;
        private bool deleteButtonStatus = true; 

        private bool viewStatus = true;


        #endregion
}
}
