/*
 * Lists all skill levels in a sortable, paged repeater and lets permitted users add, edit or
 * delete them. Page_Load checks the current CustomPrincipal's actions, then either redirects to
 * the forbidden page or disables the add button. It then builds a ListViewHelper over the
 * repeater, the page index and the name header. The first request binds the data, and the sort and
 * page clicks, which run after Load, rebind through the same helper. Binding fills the skillLevels
 * field, which the footer uses for its empty-list note, while the row handler uses customPrincipal
 * to enable each row's buttons and stores the skill level's identity string in them.
 */
using System;
using System.Data;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.Platform.Web.Controls;
using Belveren.Platform.Util.Comparers;
using Belveren.Resourcing.Model;
using Belveren.Resourcing.Persistence;
using Belveren.Resourcing.Util;
using Belveren.Resourcing.UI.Helper;
using Belveren.Resourcing.UI.Help;
using Belveren.Resourcing.UI.Security;
using Belveren.Resourcing.UI.UserControls;

namespace Belveren.Resourcing.UI 
{
	public class SkillLevelListPage : System.Web.UI.Page, IPage
	{
		protected System.Web.UI.WebControls.Repeater rptSkillLevels;
		protected RiButton btnAdd;
		protected Belveren.Resourcing.UI.UserControls.SortableColumnHeader NameSort;
        protected Belveren.Resourcing.UI.UserControls.ListPageIndex listIndex;
		private ListViewHelper listViewHelper;
		protected Belveren.Resourcing.UI.UserControls.MessageArea Message1;
		protected System.Web.UI.WebControls.Literal lblPageTitle;
		protected System.Web.UI.WebControls.Label lblLoggedInUser;
		protected System.Web.UI.WebControls.Literal lblCopyrightAppName;
		protected System.Web.UI.WebControls.Literal lblCopyright;
		protected System.Web.UI.WebControls.Literal lblMenu;
		protected Belveren.Resourcing.UI.UserControls.TopCap TopCap1;
		protected Belveren.Resourcing.UI.UserControls.FinePrint FinePrint;

		/// <summary>
		/// Filled by BindListingTable in the current request only and not kept across postbacks, so
		/// the footer check in rptSkillLevels_ItemDataBound depends on binding going through
		/// BindListingTable.
		/// </summary>
		private Belveren.Resourcing.Model.SkillLevel[] skillLevels;
        GlobalizationHelper gbh;
		/// <summary>
		/// Set in Page_Load and read while rows are bound, which always happens after Load, whether
		/// on the first request or in a postback event handler.
		/// </summary>
		CustomPrincipal customPrincipal;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			SetPageText();

			customPrincipal = (CustomPrincipal) Thread.CurrentPrincipal;

			if (!SkillLevelList.CanVisitPage(customPrincipal.Actions)) 
			{
				// Response.Redirect with one argument ends the response, so nothing below runs for
				// a user who may not visit the page.
				Response.Redirect(Forbidden.URL());
			}

			if (!SkillLevelList.CanAddSkillLevel(customPrincipal.Actions))
			{
				btnAdd.Enabled = false;
			}

			// Rebuilt on every request before any postback event handler runs, because the sort
			// and page handlers call into it; it is given the page's ViewState.
			this.listViewHelper 
				= new ListViewHelper(this,
				this.listIndex,
				new SortableColumnHeader[1]{NameSort},
				NameSort,
				this.rptSkillLevels,
				this.ViewState);

			// On postbacks the data is bound again only from the sort and page handlers.
			if (!IsPostBack)
			{
				BindListingTable();
			}
		}

		private void SetPageText()
		{
			gbh = new GlobalizationHelper(this);
			lblPageTitle.Text = gbh.GetString("ListSkillLevels");
			lblLoggedInUser.Text = gbh.GetString("LoggedInAs") + " " + Thread.CurrentPrincipal.Identity.Name;
			TopCap1.Title = gbh.GetString("SkillLevelListTopCap1");
			lblMenu.Text = gbh.GetString("Menu");
			NameSort.Text = gbh.GetString("Name");
			FinePrint.ApplicationName = gbh.GetString("ResourceManagement");
			FinePrint.CompanyName = gbh.GetString("Copyright");
		}

		private void BindListingTable()
		{
			skillLevels = SkillLevelRepository.FindAll();
			listViewHelper.BindListingTable(skillLevels);
        }

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
            // Attaches the user-control events before base.OnInit, so the handlers are in place
            // before any of those events can be raised.
            WireupEvents();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.rptSkillLevels.ItemDataBound += new System.Web.UI.WebControls.RepeaterItemEventHandler(this.rptSkillLevels_ItemDataBound);
			this.rptSkillLevels.ItemCommand += new System.Web.UI.WebControls.RepeaterCommandEventHandler(this.rptSkillLevels_ItemCommand);
			this.btnAdd.Click += new System.Web.UI.ImageClickEventHandler(this.btnAdd_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
        private void WireupEvents()
        {
            this.listIndex.Click += new ListPageIndex.ClickEventHandler(listIndex_Click);
            this.NameSort.Click += new SortableColumnHeader.ClickEventHandler(this.NameSort_SortHeaderClick);
        }
		#endregion

		private void NameSort_SortHeaderClick(object sender, System.EventArgs e)
		{
			// Toggles the sort by the header's ID, then rebinds with fresh data from the
			// repository.
			listViewHelper.ToggleSortOrder(this.NameSort.ID);
			BindListingTable();
		}

        private void listIndex_Click(object sender, ListPageIndex.ListPageIndexEventArgs e)
        {
            // The chosen page is stored in the helper before rebinding, so the listing shows that
            // page.
            listViewHelper.CurrentPage = e.Page;
			BindListingTable();
		
			BelverenLogger.Debug(this, string.Format("Goto Page {0}", e.Page));
		}

        public HelpContext.Id HelpContext()
        {
			return Belveren.Resourcing.UI.Help.HelpContext.Id.SkillLevelList;
		}
 
       public static string Url()
		{
            return "SkillLevelList.aspx";
		}

		private void btnAdd_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			Response.Redirect("SkillLevel.aspx");
		}

		private void rptSkillLevels_ItemDataBound(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e)
		{
			//SkillLevels Repeater 
			if ( ( e.Item.ItemType == ListItemType.AlternatingItem ) ||
				( e.Item.ItemType == ListItemType.Item ) )
			{
				//Cast the repeaters DataItem to be an instance of type SkillLevel.
				Belveren.Resourcing.Model.SkillLevel skillLevel = (Belveren.Resourcing.Model.SkillLevel) e.Item.DataItem;

				//Get the controls being databound.
                 RiButton deleteButton = 
					(RiButton) e.Item.FindControl("deleteButton");
				RiButton editButton = 
					(RiButton) e.Item.FindControl("editButton");
                HyperLink nameLink =
                    (HyperLink) e.Item.FindControl("nameLink");

				// Disabling happens per row; the delete permission is checked again in
				// RemoveSkillLevel when the command arrives.
				if (!SkillLevelList.CanDeleteSkillLevel(customPrincipal.Actions))
				{
					deleteButton.Enabled = false;
				}
				if (!SkillLevelList.CanEditSkillLevel(customPrincipal.Actions))
				{
					editButton.Enabled = false;
				} else {
                    // Without edit permission the name is shown as link text with no target.
                    nameLink.NavigateUrl = SkillLevelPage.Url(skillLevel.Identity.ToString());
                }
                
                // Encoded because the name comes from the text box on SkillLevelPage and is
                // written into HTML.
                nameLink.Text = HttpUtility.HtmlEncode(skillLevel.Name);
                    
				//Set the skill level Id as the buttons' DataItem.
                deleteButton.DataItem = skillLevel.Identity.ToString();
				editButton.DataItem = skillLevel.Identity.ToString();
			}
			else
			{
				if (e.Item.ItemType == ListItemType.Footer)
				{
					// Reads the array filled by BindListingTable; an empty result shows the
					// localized empty-list message in italics.
					if (skillLevels.Length == 0)
					{
						System.Web.UI.WebControls.Label footerLabel = 
							(System.Web.UI.WebControls.Label) e.Item.FindControl("footerLabel");
						footerLabel.Visible = true;
						footerLabel.Text = "<i>" + gbh.GetString("EmptyListSkillLevels")
							+ "</i>";
					}
				}
			}
        }

		private void rptSkillLevels_ItemCommand(Object source, RepeaterCommandEventArgs e)
		{
            Control srcControl = (Control)e.CommandSource;
            // Commands are told apart by the ID of the button that raised them, so these strings
            // must match the IDs used with FindControl when binding.
            if(srcControl.ID.Equals("deleteButton"))
            {
							//Get the control that was used ot issue the event
							RiButton eventProducer = 
								(RiButton) e.CommandSource;

							//Get the databounded value of the skill level
							string skillLevelId = eventProducer.DataItem;
				
							//Remove the skill level
							RemoveSkillLevel(skillLevelId);
            }

			if(srcControl.ID.Equals("editButton"))
            {
							//Get the control that was used ot issue the event
							RiButton eventProducer = 
								(RiButton) e.CommandSource;

							//Get the databounded value of the skill level
							string skillLevelId = eventProducer.DataItem;
				
							//Go to SkillLevelPage
							Response.Redirect(SkillLevelPage.Url(skillLevelId));
            }
 		}

		private void RemoveSkillLevel(string id)
		{
			// Reads the principal again and repeats the permission check, so a delete command is
			// refused without permission whatever the button's state was.
			CustomPrincipal customPrincipal = (CustomPrincipal)Thread.CurrentPrincipal;
			if(!SkillLevelList.CanDeleteSkillLevel(customPrincipal.Actions))
			{
				Message1.Text = "You do not have permission do delete skill levels.";
				return;
			}

			var skillLevel = 
				Belveren.Resourcing.Model.SkillLevel.LoadInstance(new DomainIdentity(id));
			// The domain object decides whether deletion is allowed; only a valid result leads to
			// the delete.
			ValidationResult result = skillLevel.CanDelete();
			if (result.IsValid)
			{
				SkillLevelRepository.Delete(new DomainIdentity(id));
				// The redirect ends the response and reloads the list as a fresh request, so the
				// message line below runs only when deletion was refused.
				Response.Redirect(Url());
			}
			Message1.Text = result.AllMessagesAsString("<br>");
		}
	}
}
