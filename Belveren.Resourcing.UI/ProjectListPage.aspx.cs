/*
 * Shows a sortable, paged list of projects whose add, edit and delete controls are gated by the
 * current principal's actions. Page_Load localizes the text and sets the thread culture, checks
 * permissions, and builds a ListViewHelper over three sort headers, with NameSort as the default
 * and the page's ViewState passed in. It binds on the first request. Sort-header and page-index
 * clicks update the helper and rebind from a fresh ProjectService query. Row commands read the
 * project id from the button's DataItem, then either redirect to the edit page or remove the
 * project.
 */
using System;
using System.Security.Principal;
using System.Threading;
using System.Web.UI;
using System.Web.UI.WebControls;
using CoreSecurity=Belveren.Resourcing.UI.Security;
using Belveren.Platform.Util;
using Belveren.Platform.Web.Controls;
using Belveren.Resourcing.DTO;
using Belveren.Resourcing.Service;
using Belveren.Resourcing.UI.Help;
using Belveren.Resourcing.UI.Helper;
using Belveren.Resourcing.UI.UserControls;
using Belveren.Resourcing.UI.Security;
using Belveren.Resourcing.Util;

namespace Belveren.Resourcing.UI
{
	public class ProjectListPage : Page, IPage
	{
		#region Display fields

		protected Repeater projectList;
   		/// <summary>
   		/// Set in BindListingTable before the helper binds, so the footer branch of
   		/// projectList_ItemDataBound can tell whether to show the empty message.
   		/// </summary>
   		protected bool projectListEmpty;
		protected SortableColumnHeader NameSort;
		protected SortableColumnHeader StartDateSort;
		protected SortableColumnHeader EndDateSort;
		protected ListPageIndex listIndex;
		protected RiButton addButton;
		protected Label footerLabel;
		protected MessageArea Message1;
		protected Literal lblPageTitle;
		protected Label lblLoggedInUser;
		protected TopCap TopCap1;
        protected Literal lblMenu;
		protected FinePrint FinePrint;

		ListViewHelper listViewHelper;

		#endregion

        private GlobalizationHelper gbh;
        /// <summary>
        /// Set in Page_Load and read in projectList_ItemDataBound, so row binding depends on
        /// Page_Load having run first.
        /// </summary>
        CustomPrincipal customPrincipal;

        #region IPage Members

        public Help.HelpContext.Id	HelpContext()
        {
            return	Help.HelpContext.Id.ProjectList; 
        }

        #endregion

        #region << Project List Page URL >>
		public static string URL()
		{
			return "ProjectList.aspx";
		}
        #endregion

		#region << Page Load >>
		private void Page_Load(object sender, EventArgs e)
		{
			// Runs before the permission check, so gbh and the thread culture are already set up
			// even for a request that is redirected.
			SetPageText();
            customPrincipal = (CustomPrincipal)System.Threading.Thread.CurrentPrincipal;

			if(!CoreSecurity.ProjectList.CanVisitPage(customPrincipal.Actions))
                Response.Redirect(Forbidden.URL());

            // The add button stays on the page but is disabled when the principal lacks the add
            // permission.
            if(!CoreSecurity.ProjectList.CanAddProject(customPrincipal.Actions))
				addButton.Enabled = false;

			// Rebuilt on every request because page fields do not survive between requests;
			// postback click handlers run after Load and depend on this instance.
			listViewHelper = new ListViewHelper(this, this.listIndex, new SortableColumnHeader[] { NameSort, StartDateSort, EndDateSort }, NameSort, projectList, this.ViewState);

			if (!IsPostBack)
				BindListingTable();
		}
		#endregion

		#region Text Localization

		private void SetPageText()
		{
			gbh = new GlobalizationHelper(this);

			lblPageTitle.Text = gbh.GetString("ProjectListPageTitle");
			lblLoggedInUser.Text = gbh.GetString("LoggedInAs") + " " + System.Threading.Thread.CurrentPrincipal.Identity.Name;
			TopCap1.Title = gbh.GetString("ProjectListTopCap1");
            lblMenu.Text = gbh.GetString("Menu");
			NameSort.Text = gbh.GetString("Name");
			StartDateSort.Text = gbh.GetString("StartDate");
			EndDateSort.Text = gbh.GetString("EndDate");
			FinePrint.ApplicationName = gbh.GetString("ResourceManagement");
			FinePrint.CompanyName =	gbh.GetString("Copyright");

            // Setting the thread culture affects date and number formatting for the rest of this
            // request.
            Thread.CurrentThread.CurrentCulture = gbh.Culture;


		}
		#endregion

		#region Web Form Designer generated code

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// The control events are wired during Init so the handlers are attached before
			// postback events are raised.
			WireupEvents();
			base.OnInit(e);
		}

		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.projectList.ItemDataBound += new RepeaterItemEventHandler(projectList_ItemDataBound);
			this.projectList.ItemCommand += new RepeaterCommandEventHandler(projectList_ItemCommand);
			this.addButton.Click += new System.Web.UI.ImageClickEventHandler(addButton_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}

		private void WireupEvents()
		{
			this.listIndex.Click += new ListPageIndex.ClickEventHandler(listIndex_Click);
			NameSort.Click += new SortableColumnHeader.ClickEventHandler(NameSort_SortHeaderClick);
			StartDateSort.Click += new SortableColumnHeader.ClickEventHandler(StartDateSort_SortHeaderClick);
			EndDateSort.Click += new SortableColumnHeader.ClickEventHandler(EndDateSort_SortHeaderClick);
		}

		private void NameSort_SortHeaderClick(object sender, EventArgs e) 
		{
			// The helper is told which column was clicked by its ID, and the table is then rebound
			// with the new sort applied.
			listViewHelper.ToggleSortOrder(NameSort.ID);
			BindListingTable();
		}

		private void StartDateSort_SortHeaderClick(object sender, EventArgs e) 
		{
			listViewHelper.ToggleSortOrder(StartDateSort.ID);
			BindListingTable();
		}

		private void EndDateSort_SortHeaderClick(object sender, EventArgs e) 
		{
			listViewHelper.ToggleSortOrder(EndDateSort.ID);
			BindListingTable();
		}

		private void addButton_Click(object sender, ImageClickEventArgs e)
		{
			Response.Redirect(ProjectPage.URL());
		}
        private void projectList_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
			 // The command is dispatched by the ID of the control that raised it; the two checks
			 // are independent, and any other ID does nothing.
			 Control srcControl = (Control)e.CommandSource;

			 if(srcControl.ID.Equals("deleteButton"))
			 {
                    RiButton deleteButton = (RiButton)e.CommandSource;
                    // DataItem holds the project id that projectList_ItemDataBound stored on the
                    // button.
                    string projectId = deleteButton.DataItem;
                    RemoveProject(projectId);
			 }

			if(srcControl.ID.Equals("editButton"))
			{
                RiButton editButton = (RiButton)e.CommandSource;
			    string projectId = editButton.DataItem;
				EditProject(projectId);
			}

        }

		#endregion

		#region << List Page Sorting >>

		private void BindListingTable()
		{
            ProjectService projectService = new ProjectService();
            TaskListDTO[] allRecords = projectService.FindAllProjects();
            
            // Recorded before binding because the footer row is bound during the helper's bind
            // call.
            projectListEmpty = (allRecords.Length == 0);
			listViewHelper.BindListingTable(allRecords);
		}
  
		#endregion

		#region << DataBKind for the List Page >>
		#region << List Page ItemDataBound Event >>
		private void projectList_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			if(e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{
                TaskListDTO dto = (TaskListDTO)e.Item.DataItem;
				RiButton deleteButton = (RiButton)e.Item.FindControl("deleteButton");
                RiButton editButton = (RiButton)e.Item.FindControl("editButton");
                HyperLink projectHyperlink = (HyperLink)e.Item.FindControl("projectHyperlink");

                // The buttons are disabled per row, and the project hyperlink gets a target only
                // when editing is allowed.
                if (!CoreSecurity.ProjectList.CanDeleteProject(customPrincipal.Actions))
                    deleteButton.Enabled = false;

                if (!CoreSecurity.ProjectList.CanEditProject(customPrincipal.Actions))
                    editButton.Enabled = false;
                else
                    projectHyperlink.NavigateUrl = ProjectPage.URL(dto.Id);

				// The id is stored on both buttons so projectList_ItemCommand can recover it on
				// postback.
				editButton.DataItem = dto.Id;
				deleteButton.DataItem = dto.Id;
				projectHyperlink.Text = Server.HtmlEncode(dto.Name);
			}
			else if (e.Item.ItemType == ListItemType.Footer && projectListEmpty == true)
			{
				Label footerLabel = (Label)e.Item.FindControl("footerLabel");
				footerLabel.Visible = true;
                // Label text is written to the page as-is, so the markup wraps the localized
                // message in italics.
                footerLabel.Text = "<i>" + gbh.GetString("EmptyListProjects") + "</i>";
			}
		}
		#region << Remove Project >>
		private void RemoveProject(string id)
		{
            CustomPrincipal principal = (CustomPrincipal)System.Threading.Thread.CurrentPrincipal;

            // The permission is checked again here rather than relying only on the disabled
            // button.
            if (!CoreSecurity.ProjectList.CanDeleteProject(principal.Actions))
            {
                Message1.Text = "You do not have permission do delete projects.";
                return;
            }

            ProjectService projectService = new ProjectService();
            projectService.RemoveProject(id);
            // Redirecting back to the list ends this response and makes the next request load the
            // list again without the removed project.
            Response.Redirect(URL());
		}
		#endregion
		#region << Edit Project >>

		private void EditProject(string id) 
		{
			Response.Redirect(ProjectPage.URL(id));	
		}
		#endregion
		#endregion
		#endregion

		#region Event Handler - List Sorting
		private void listIndex_Click(object sender, ListPageIndex.ListPageIndexEventArgs e) 
		{
			// The page number from the event is stored before rebinding, so the bind shows that
			// page; the change is then logged at debug level.
			listViewHelper.CurrentPage = e.Page;
			BindListingTable();
			BelverenLogger.Debug(this, string.Format("Goto Page {0}", e.Page));
		}
        #endregion
    }
}
