/*
 * Edits a skill's name and the list of skill levels attached to it, adding a new skill when the
 * request has no id. The attached list lives in view state under skillLevels.
 * SetSkillLevelDataSource writes it and sets the repeater source, and RetrieveSkillLevels reads it
 * back. The add and delete handlers copy it into an ArrayList, change it, store it again and
 * rebind. The drop-down offers every stored skill level ordered by name and is filled only on the
 * first request, and save() builds the skill from the request id, the text box and the stored
 * list, validates it and persists it.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Threading;

using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.Platform.Util.Comparers;
using Belveren.Platform.Web.Controls;
using Belveren.Resourcing.Model;
using Belveren.Resourcing.Persistence;
using Belveren.Resourcing.UI.Helper;
using Belveren.Resourcing.UI.Help;
using Belveren.Resourcing.UI.UserControls;
using Belveren.Resourcing.Util;

namespace Belveren.Resourcing.UI
{
	public class SkillPage : System.Web.UI.Page, IPage
	{
		protected System.Web.UI.WebControls.TextBox txtSkillName;
		protected RiButton btnAdd;
		protected System.Web.UI.WebControls.Repeater rptSkillLevels;
		protected RiButton submitButton;
		protected RiButton saveAddButton;
		protected HtmlImage saveAddButtonSpacer;
		protected RiButton cancelButton;
		protected System.Web.UI.WebControls.RequiredFieldValidator vldReqSkillName;
		protected System.Web.UI.WebControls.DropDownList cboSkillLevels;

		/// <summary>
		/// Set only in Page_Load on the first request; save() works with its own local instance
		/// instead.
		/// </summary>
		private Skill skill = null;
		private GlobalizationHelper gbh;

		protected System.Web.UI.WebControls.Image imgAddLevelError;

		protected System.Web.UI.WebControls.Literal lblPageTitle;
		protected System.Web.UI.WebControls.Label lblLoggedInUser;
		protected MessageArea Message1;
		protected System.Web.UI.WebControls.Literal lblSkillName;
		protected TopCap TopCap1;
		protected System.Web.UI.WebControls.Literal lblSkillLevel;
		protected System.Web.UI.WebControls.Literal lblSkillLevelName;
		protected System.Web.UI.WebControls.Literal lblMenu;
		protected TopCap TopCap2;
		protected FinePrint FinePrint;

		public static string URL()
		{
			return "Skill.aspx";
		}

		public static string URL(string id)
		{
			return "Skill.aspx?id=" + id;
		}

		public static string URLWithMsg(string msg)
		{
				return string.Format("{0}?msg={1}", URL(), msg);
		}

		public string MsgToDisplay()
		{
			return Request.Params["Msg"];
		}

		public bool InAddMode()
		{
			return (Request.Params["id"]== null)?true:false;
		}
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			SetPageText();
			txtSkillName.Attributes.Add("onkeydown","keyHit('submitButton')");

			CustomPrincipal customPrincipal = (CustomPrincipal) Thread.CurrentPrincipal;
			if (!Belveren.Resourcing.UI.Security.Skill.CanVisitPage(customPrincipal.Actions)) {
				Response.Redirect(Forbidden.URL());
			}
			
			if (!Belveren.Resourcing.UI.Security.Skill.CanSavePage(customPrincipal.Actions)) {
				submitButton.Enabled = false;
			}

			// Adding needs its own permission on top of the save permission checked above.
			if (InAddMode() && !Belveren.Resourcing.UI.Security.Skill.CanAddNewSkill(customPrincipal.Actions)) {
				Response.Redirect(Forbidden.URL());
			}

			if (!InAddMode())
			{
				saveAddButton.Visible = false;
				saveAddButtonSpacer.Width = 0;
				saveAddButtonSpacer.Visible = false;
			}

			if(MsgToDisplay() != null)
			{
				Message1.Text = HttpUtility.HtmlEncode(MsgToDisplay());
				Message1.Content = MessageArea.MessageType.Information;
			}	

			string id = Request.Params["id"];

			// Everything below runs only on the first request; postbacks work from the list kept
			// in view state instead.
			if (!this.Page.IsPostBack)
			{
				if(id != null)
					skill = SkillRepository.FindById(new DomainIdentity(id));
				// Covers both add mode and an id that matched nothing; in either case an empty
				// list is stored in view state.
				if(skill != null)
				{
					txtSkillName.Text = skill.Name;
					SetSkillLevelDataSource(skill.SkillLevels);
				}
				else
				{
					// init skill levels to empty collection
					SetSkillLevelDataSource(new SkillLevel[]{}); 
				}
				// Bind both lists
				ArrayList skillLevels = new ArrayList(SkillLevelRepository.FindAll());
				// Sorted ascending by the Name property, read by reflection, so the drop-down is
				// ordered by name.
				skillLevels.Sort(
					new ReflectingPropertyComparer(
					"Name",
					PropertyComparerDirection.Ascending));
				cboSkillLevels.Items.Clear();
				foreach(SkillLevel skillLevel in skillLevels)
				{ 
					// Each option shows the name and carries the identity string, which
					// btnAdd_Click turns back into a DomainIdentity.
					cboSkillLevels.Items.Add(new ListItem(skillLevel.Name,skillLevel.Identity.ToString()));
				}
				// With no stored skill levels there is nothing to attach, so the add button is
				// disabled.
				if(cboSkillLevels.Items.Count == 0)
				{
					btnAdd.Enabled = false;
				}
				// Binds the repeater to the source set above; on postbacks only the add and delete
				// handlers rebind it.
				this.DataBind();
			}
		}

		private void SetPageText()
		{
			this.gbh = new GlobalizationHelper(this);
			this.lblPageTitle.Text = this.InAddMode()? this.gbh.GetString("SkillPageTitleAdd"): this.gbh.GetString("SkillPageTitleEdit");
			this.lblLoggedInUser.Text = this.gbh.GetString("LoggedInAs") + " " + Thread.CurrentPrincipal.Identity.Name;
			this.TopCap1.Title = this.gbh.GetString("SkillTopCap1");
			this.lblSkillName.Text = this.gbh.GetString("SkillName");
			this.TopCap2.Title = this.gbh.GetString("SkillTopCap2");
			this.lblSkillLevel.Text = this.gbh.GetString("SkillLevel");
			this.lblMenu.Text = this.gbh.GetString("Menu");
			this.lblSkillLevelName.Text = this.gbh.GetString("SkillLevelName");
			this.FinePrint.ApplicationName = this.gbh.GetString("ResourceManagement");
			this.FinePrint.CompanyName = this.gbh.GetString("Copyright");
			// Switched after the strings are read, so only later formatting in this request uses
			// the culture.
			Thread.CurrentThread.CurrentCulture = this.gbh.Culture;
		}
		
		public HelpContext.Id HelpContext()
		{
			return Belveren.Resourcing.UI.Help.HelpContext.Id.Skill;
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnAdd.Click += new System.Web.UI.ImageClickEventHandler(this.btnAdd_Click);
			this.saveAddButton.Click += new System.Web.UI.ImageClickEventHandler(this.saveAddButton_Click);
			this.rptSkillLevels.ItemDataBound += new System.Web.UI.WebControls.RepeaterItemEventHandler(this.rptSkillLevels_ItemDataBound);
			this.rptSkillLevels.ItemCommand += new System.Web.UI.WebControls.RepeaterCommandEventHandler(this.rptSkillLevels_ItemCommand);
			this.submitButton.Click += new System.Web.UI.ImageClickEventHandler(this.btnSave_Click);
			this.cancelButton.Click += new System.Web.UI.ImageClickEventHandler(this.btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void rptSkillLevels_ItemDataBound(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e)
		{
			//SkillLevels Repeater 
			if ( ( e.Item.ItemType == ListItemType.AlternatingItem ) ||
				( e.Item.ItemType == ListItemType.Item ) )
			{
				//Cast the repeaters DataItem to be an instance of type SkillLevel.
				SkillLevel skillLevel = (SkillLevel) e.Item.DataItem;

				//Get the delete button being databound	
				DataImageButton deleteButton = 
					(DataImageButton) e.Item.FindControl("deleteButton");

				//Set the skill level's identity as the button's DataItem.
				deleteButton.DataItem = skillLevel.Identity.ToString();
			}
			else
			{
				if (e.Item.ItemType == ListItemType.Footer)
				{
					// When the footer is bound the item rows already exist, so a count of zero
					// means the attached list is empty.
					if (rptSkillLevels.Items.Count == 0)
					{
						System.Web.UI.WebControls.Label footerLabel = 
							(System.Web.UI.WebControls.Label) e.Item.FindControl("footerLabel");
						footerLabel.Visible = true;
						footerLabel.Text = "<i>" + this.gbh.GetString("EmptyListSkillLevels")
							+ "</i>";
					}
				}
			}
		}

		private void rptSkillLevels_ItemCommand(Object source, RepeaterCommandEventArgs e)
		{
			Control srcControl = (Control)e.CommandSource;
			// Only the delete button raises a handled command; its DataItem holds the identity
			// string set during binding.
			if(srcControl.ID.Equals("deleteButton"))
			{
				//Get the control that was used ot issue the event
				DataImageButton eventProducer = 
					(DataImageButton) e.CommandSource;

				//Get the databounded value of the skill level
				string skillId = eventProducer.DataItem;
				
				//Remove the skill level
				RemoveSkillLevel(skillId);
			}
		}

		private void RemoveSkillLevel(string id)
		{
			ArrayList tempSkillLevelsCollection =
				new ArrayList( RetrieveSkillLevels() );

			// Removes only the first entry with that identity. The break is needed because
			// changing an ArrayList while a foreach walks it makes the next step throw. Example:
			// the list [A, B, A] with id A becomes [B, A].
			foreach (SkillLevel sl in tempSkillLevelsCollection)
			{
				if (sl.Identity.Equals(new DomainIdentity(id)))
				{
					tempSkillLevelsCollection.Remove(sl);
					break;
				}
			}

			// The shortened list goes back to view state and the repeater, so later adds and the
			// save see it.
			SetSkillLevelDataSource((SkillLevel[])tempSkillLevelsCollection.ToArray(typeof(SkillLevel))); 
			rptSkillLevels.DataBind();
		}

		private void btnSave_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			if(save()) Response.Redirect(SkillListPage.URL());		
		}

		private void saveAddButton_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			if(save()) Response.Redirect(URLWithMsg("Skill saved."));		
		}

		private bool save()
		{
			// Uses a local skill rather than the field, because the field is only filled on the
			// first request and is null on the postback that saves.
			DomainIdentity id = new DomainIdentity(Request.Params["id"]);
			Skill skill = Skill.LoadInstance(id);
			skill.Name = txtSkillName.Text;
			
			// The list comes from view state, so the adds and removals made since the page loaded
			// are what get saved; it is applied before validation, so validation sees it.
			SkillLevel[] items = RetrieveSkillLevels();
			skill.ResetSkillLevels(items);

			ValidationResult result = skill.Validate();

			// On failure the messages are shown as an error and nothing is saved.
			if (result.IsNotValid) {
				Message1.Text = result.AllMessagesAsString("<br/>");
				Message1.Content = MessageArea.MessageType.Error;
				return false;
			}

			//Save the changes, a new instance, or abort.
			BaseRepository.Save(skill);
			return true;
		}

		private void btnAdd_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// Add selected Skill Level to skill levels repeater.

			ArrayList tempSkillLevelsCollection =
				new ArrayList( RetrieveSkillLevels() );

			// With no selection the list is left unchanged but is still stored and rebound.
			// Duplicates are not checked, so adding the same level twice lists it twice.
			if (cboSkillLevels.SelectedIndex > -1)
			{
				DomainIdentity id = new DomainIdentity(cboSkillLevels.SelectedValue);
				// Loads the skill level from the repository by the selected identity rather than
				// using the drop-down text.
				SkillLevel skillLevel = SkillLevelRepository.FindById(id);
                tempSkillLevelsCollection.Add(skillLevel);
			}

            SetSkillLevelDataSource((SkillLevel[])tempSkillLevelsCollection.ToArray(typeof(SkillLevel))); 
			rptSkillLevels.DataBind();
		}

		private void SetSkillLevelDataSource(SkillLevel[] skillLevels)
		{
			rptSkillLevels.DataSource = skillLevels;
			// Storing in view state requires SkillLevel to be serializable. This copy is what
			// survives postbacks, because DataSource itself is not kept between requests.
			ViewState["skillLevels"] = skillLevels;
		}

		private SkillLevel[] RetrieveSkillLevels()
		{
			SkillLevel[] skillLevels = new SkillLevel[]{};
			// Returns an empty array, not null, when nothing has been stored yet.
			if(ViewState["skillLevels"] != null) skillLevels = (SkillLevel[]) ViewState["skillLevels"];
			return skillLevels;
		}
	
		private void btnCancel_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			Response.Redirect(SkillListPage.URL());
		}

	}
}
