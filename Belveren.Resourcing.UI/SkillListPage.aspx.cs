/*
 * Lists every skill from SkillRepository.FindAll in a repeater, each row with a name link, edit
 * and delete buttons and a comma-joined list of the skill's levels. Page_Load checks the current
 * principal's actions, then either redirects to the forbidden page or disables controls. It also
 * builds a ListViewHelper around the repeater, the sort header, the page index and the ViewState.
 * Only the first GET binds directly; sort and paging postbacks rebind in their own handlers, which
 * run after Load has created the helper. Binding fills the skills field, which the row handler,
 * the footer check and GetSkillLevels all read. A successful delete redirects back here so the
 * list reloads.
 */
using System;
using System.Collections;
using System.Resources;
using System.Web;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Threading;

using Belveren.Resourcing;
using Belveren.Resourcing.Util;
using Belveren.Resourcing.Model;
using Belveren.Resourcing.Persistence;
using Belveren.Platform.Persistence;
using Belveren.Platform.Util;
using Belveren.Platform.Model;
using Belveren.Platform.Web.Controls;
using Belveren.Resourcing.UI;
using Belveren.Resourcing.UI.UserControls;
using Belveren.Resourcing.UI.GUIHelper;
using Belveren.Resourcing.UI.Security;
using Belveren.Resourcing.UI.Helper;
using Skill = Belveren.Resourcing.Model.Skill;
using SkillLevel = Belveren.Resourcing.Model.SkillLevel;

namespace Belveren.Resourcing.UI
{
	public class SkillListPage : System.Web.UI.Page, IPage
	{
		protected System.Web.UI.WebControls.Repeater rptSkillLevels;
		protected Belveren.Platform.Web.Controls.RiButton btnAdd;
		protected SortableColumnHeader NameSort;
		protected Belveren.Resourcing.UI.UserControls.ListPageIndex listIndex;
		/// <summary>
		/// Recreated on every request in Page_Load, so it exists before any postback handler calls
		/// it; it is given the page's ViewState along with the controls it drives.
		/// </summary>
		private ListViewHelper listViewHelper;
		protected Belveren.Resourcing.UI.UserControls.MessageArea Message1;
		protected System.Web.UI.WebControls.Literal lblPageTitle;
		protected System.Web.UI.WebControls.Label lblLoggedInUser;
		protected System.Web.UI.WebControls.Literal lblMenu;
		protected System.Web.UI.WebControls.Literal lblLevel;
		protected System.Web.UI.WebControls.Literal lblCopyrightAppName;
		protected System.Web.UI.WebControls.Literal lblCopyright;
		protected Belveren.Resourcing.UI.UserControls.TopCap TopCap1;
		protected Belveren.Resourcing.UI.UserControls.FinePrint FinePrint;
		#region Declarations

		/// <summary>
		/// Created in SetPageText and used again during binding for the empty-list footer text.
		/// </summary>
		private GlobalizationHelper gbh;
		/// <summary>
		/// Cached from the thread principal in Page_Load so the row-binding handler can check
		/// delete and edit rights for each row.
		/// </summary>
		CustomPrincipal customPrincipal;

		/// <summary>
		/// Stays null until BindListingTable runs in the current request; every reader depends on
		/// that bind having happened first.
		/// </summary>
		Skill[] skills = null;

		#endregion

		#region Page Load

		private void Page_Load(object sender, System.EventArgs e)
		{
			SetPageText();
			customPrincipal = (CustomPrincipal) Thread.CurrentPrincipal;
			// Response.Redirect with its default arguments ends the request, so a user without
			// visit rights never reaches the binding below.
			if( !SkillList.CanVisitPage(customPrincipal.Actions) ) 
			{
				Response.Redirect(Forbidden.URL());
			}
            
			// Without add rights the add button is still shown but cannot be clicked.
			if( !SkillList.CanAddSkill(customPrincipal.Actions) ) 
			{
				btnAdd.Enabled=false;
			}
            listViewHelper = new ListViewHelper(this, listIndex,new SortableColumnHeader[] {NameSort}, this.NameSort,this.rptSkillLevels,this.ViewState);

			// On postbacks the sort and page-index handlers rebind after changing state, so
			// binding here only on the first request avoids a redundant bind.
			if(!this.IsPostBack) 
			{
				this.BindListingTable();
			}       
		}

		#endregion

		#region SetPageText

		private void SetPageText() 
		{
			gbh = new GlobalizationHelper(this);  
        
			lblPageTitle.Text    = gbh.GetString("ListSkills");
			lblLoggedInUser.Text = gbh.GetString("LoggedInAs") + " " + Thread.CurrentPrincipal.Identity.Name;
            
			// functional
			TopCap1.Title        = gbh.GetString("SkillListTopCap1");
            
			lblMenu.Text         = gbh.GetString("Menu");
			NameSort.Text        = gbh.GetString("SkillName");
			lblLevel.Text        = gbh.GetString("SkillLevel");

			// fine print
			FinePrint.ApplicationName = gbh.GetString("ResourceManagement");
			FinePrint.CompanyName     = gbh.GetString("Copyright");
		}
        
		#endregion

		#region BindListingTable
        
		/// <summary>
		/// Always reloads the full set from the repository and passes the whole array to the
		/// helper, so each sort or page change reads fresh data.
		/// </summary>
		private void BindListingTable() 
		{           
			skills = SkillRepository.FindAll();
			listViewHelper.BindListingTable(skills);
		}

		#endregion

		#region Web Form Designer generated code
		/// <summary>
		/// Handlers, including the Load handler, must be attached here, before the Load event
		/// fires.
		/// </summary>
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.rptSkillLevels.ItemDataBound += new RepeaterItemEventHandler(rptSkillLevels_ItemDataBound);
			this.rptSkillLevels.ItemCommand += new RepeaterCommandEventHandler(rptSkillLevels_ItemCommand);
			this.btnAdd.Click += new ImageClickEventHandler(btnAdd_Click);

		    this.Load += new System.EventHandler(this.Page_Load); 
		}

		#endregion

		/// <summary>
		/// Finds the skill whose identity string equals skillId and copies its levels into a new
		/// list. It sorts them by name, HTML-encodes each name and joins them with ", ". Example:
		/// levels Senior and Junior sort to Junior then Senior, build "Junior, Senior, ", and lose
		/// the trailing two characters to give "Junior, Senior". An unmatched id or a skill with no
		/// levels returns an empty string.
		/// </summary>
		public string GetSkillLevels(string skillId) 
		{
			ArrayList skillLevelsList = new ArrayList();
			string strSkillLevels = string.Empty;

			foreach(Skill skill in skills) 
			{
				// Find a skill with a matching id.
				if(skill.Identity.ToString().Equals(skillId)) 
				{   
					// Copy the skill's skillLevels to an arraylist.
					skillLevelsList = new ArrayList(skill.SkillLevels);
					// Only the first skill with a matching identity is used.
					break;
				}
			}
            
			// Sort the list of skill levels in ascending order by name.
			IComparer myComparer = new SkillLevelSortAscendingByName();
			// Sorting the copied list leaves the order of the skill's own collection unchanged.
			skillLevelsList.Sort(myComparer);

			// Concat the skillLevels with commas.
			foreach(SkillLevel skillLevel in skillLevelsList) 
			{
				if(skillLevel != null) 
				{
					strSkillLevels += Server.HtmlEncode(skillLevel.Name) + ", ";
				}
			}

			// Remove the last comma if any skillLevels have been found.
			if(strSkillLevels.Length > 1) 
			{
				// Drops the final ", " separator; an empty string has length 0 and is returned as
				// is.
				strSkillLevels = strSkillLevels.Remove(strSkillLevels.Length-2, 2);
			}

			return strSkillLevels;
		}

		#region Events

		private void WireupEvents() 
		{
			listIndex.Click             			    += new ListPageIndex.ClickEventHandler(listIndex_Click);
			NameSort.Click  							+=
				new SortableColumnHeader.ClickEventHandler(
				this.NameSort_SortHeaderClick);                    	
		}

		/// <summary>
		/// Flips the sort direction for the name column, then rebinds so the new order is shown in
		/// this response.
		/// </summary>
		private void NameSort_SortHeaderClick(object sender, EventArgs e) 
		{
			listViewHelper.ToggleSortOrder(NameSort.ID);
			BindListingTable();
		}

		private void listIndex_Click(object sender, ListPageIndex.ListPageIndexEventArgs e) 
		{
			// The page number comes from the index control's event args and is stored on the
			// helper before rebinding.
			listViewHelper.CurrentPage = e.Page;
			this.BindListingTable();
		    BelverenLogger.Debug(this, $"Goto Page {e.Page}");
		}

		#endregion

		#region IPage methods

		public Help.HelpContext.Id HelpContext()
		{
			return Help.HelpContext.Id.SkillList;
		}

		/// <summary>
		/// Also serves as the redirect target after a successful delete.
		/// </summary>
		public static string URL() 
		{
			return "SkillList.aspx";      
		}

		#endregion	

		#region Button Click Events

		private void btnAdd_Click(object sender, ImageClickEventArgs  e)
		{
			Response.Redirect(SkillPage.URL());
		}

		#endregion

		#region Repeater Events/Methods

		private void rptSkillLevels_ItemDataBound(object sender, RepeaterItemEventArgs e) 
		{
			// Header, footer and separator rows carry no skill, so only data rows read DataItem.
			if(e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.Item) 
			{     
				Skill skill = (Skill) e.Item.DataItem;

				RiButton btnDelete = (RiButton) e.Item.FindControl("deleteButton");
				RiButton btnEdit   = (RiButton) e.Item.FindControl("editButton");
				HyperLink hlName   = (HyperLink) e.Item.FindControl("nameLink");

				if (!SkillList.CanDeleteSkill( customPrincipal.Actions )) 
				{
					btnDelete.Enabled = false;
				}
				if (!SkillList.CanEditSkill ( customPrincipal.Actions )) 
				{
					btnEdit.Enabled = false;	
				} 
				else
				{
					// The name becomes a link to the edit page only for users with edit rights.
					hlName.NavigateUrl = SkillPage.URL(skill.Identity.ToString());
				}  

				hlName.Text = Server.HtmlEncode(skill.Name);
				// The skill identity string is stored on both buttons so the item command handler
				// can read it back on postback.
				btnDelete.DataItem = skill.Identity.ToString();
				btnEdit.DataItem = skill.Identity.ToString();
			}

			// When the repository returned no skills, the footer shows the localized empty-list
			// message in italics.
			if(e.Item.ItemType == ListItemType.Footer && skills.Length == 0) 		
			{
				Label lblFooter = (Label) e.Item.FindControl("footerLabel");
				lblFooter.Visible=true;
				lblFooter.Text = "<i>" + gbh.GetString("EmptyListSkills") + "</i>";
			}
		}

		private void rptSkillLevels_ItemCommand(object source, RepeaterCommandEventArgs e) 
		{
			Control control = (Control) e.CommandSource;

			// The command is chosen by the ID of the clicked control; any other source does
			// nothing.
			if (control.ID.Equals("deleteButton")) 
			{                
				// Get DataItem from e.CommandSource
				RiButton buttonDelete = (RiButton)e.CommandSource;
				string id = buttonDelete.DataItem;
				RemoveSkill(id);
			}        

			if (control.ID.Equals("editButton")) 
			{                
				// Get DataItem from e.CommandSource
				RiButton buttonEdit = (RiButton)e.CommandSource;
				string id = buttonEdit.DataItem;
				EditSkill(id);
			}
            
		}         

		private void RemoveSkill(string id) 
		{
			// Delete rights are checked again when the delete runs, rather than relying on the
			// disabled button alone.
			CustomPrincipal customPrincipal = (CustomPrincipal) Thread.CurrentPrincipal;
			if (!SkillList.CanDeleteSkill (customPrincipal.Actions)) 
			{
				Message1.Text = "You do not have permission do delete skills.";
				return;
			}

			DomainIdentity identity = new DomainIdentity(id);

			Skill skill = SkillRepository.FindById(identity);

			// The skill's own validation decides whether it may be deleted; on failure its
			// messages are joined with <br> and shown, and the list stays as bound.
			ValidationResult vr = skill.CanDelete();
         
			if (vr.IsValid) 
			{                
				BaseRepository.Delete(skill);
				// Redirecting to this page starts a fresh GET, so the list is rebound without the
				// deleted skill.
				Response.Redirect(URL());
			} 
			else 
			{
				Message1.Text = vr.AllMessagesAsString("<br>");
			}
		}

		private void EditSkill(string id) 
		{                                
			Response.Redirect(SkillPage.URL(id));
		}

		#endregion
		/// <summary>
		/// Orders skill levels by Name using string.CompareTo, which compares by the current
		/// culture.
		/// </summary>
		private class SkillLevelSortAscendingByName : IComparer 
		{
			int IComparer.Compare(object x, object y) 
			{
				SkillLevel x0 = (SkillLevel)x;
				SkillLevel y0 = (SkillLevel)y;

				return x0.Name.CompareTo(y0.Name);
			}
		}	
	}
}
