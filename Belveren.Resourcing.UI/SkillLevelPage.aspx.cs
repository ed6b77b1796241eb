/*
 * Adds a new skill level or renames an existing one, choosing the mode by whether the request
 * carries an id parameter. Page_Load sets localized text, enforces the view, save and add
 * permissions, and hides the save-and-add button in edit mode. It also shows any msg passed in the
 * query string and, on the first request, fills the name box from the stored skill level. Both
 * save buttons go through save(), which loads the instance, applies the name, validates and
 * persists it. On success the page redirects either to the list or back to a blank add form with a
 * confirmation message.
 */
using System;
using System.Data;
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
	public class SkillLevelPage : System.Web.UI.Page, IPage
	{
		protected RiButton submitButton;
		protected RiButton cancelButton;
		protected RiButton saveAddButton;
		protected HtmlImage saveAddButtonSpacer;
		protected System.Web.UI.WebControls.TextBox txtLevelName;
		protected System.Web.UI.WebControls.RequiredFieldValidator vldReqSkillName;
		protected Belveren.Resourcing.UI.UserControls.MessageArea Message1;
		protected System.Web.UI.WebControls.Literal lblCopyrightAppName;
		protected System.Web.UI.WebControls.Literal lblCopyright;
		protected System.Web.UI.WebControls.Literal lblPageTitle;
		protected System.Web.UI.WebControls.Label lblLoggedInUser;
		protected Belveren.Resourcing.Model.SkillLevel skillLevel;
		protected System.Web.UI.WebControls.Literal lblSkillLevelName;
		protected Belveren.Resourcing.UI.UserControls.TopCap TopCap2;
		protected Belveren.Resourcing.UI.UserControls.FinePrint FinePrint;		

		public static string URL()
		{
			return "SkillLevel.aspx";
		}

		public static string Url(string id)
		{
			return "SkillLevel.aspx?id=" + id;
		}

		/// <summary>
		/// MsgToDisplay reads this back under Msg, which matches because request parameter lookup
		/// ignores case.
		/// </summary>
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
			// For example SkillLevel.aspx is add mode and SkillLevel.aspx?id=7 is edit mode.
			return(Request.Params["id"]== null)?true:false;
		}
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			SetPageText();

			CustomPrincipal customPrincipal = (CustomPrincipal) Thread.CurrentPrincipal;

			this.txtLevelName.Attributes.Add("onkeydown","keyHit('btnSave')");

			if (!Belveren.Resourcing.UI.Security.SkillLevel.CanVisitPage(customPrincipal.Actions)) 
			{
				Response.Redirect(Forbidden.URL());
			}
			
			if(!Belveren.Resourcing.UI.Security.SkillLevel.CanSavePage(customPrincipal.Actions))
			{
				submitButton.Enabled = false;
			}

			// Adding needs its own permission on top of the save permission checked above; editing
			// does not.
			if(InAddMode() && !Belveren.Resourcing.UI.Security.SkillLevel.CanAddNewSkillLevel(customPrincipal.Actions))
			{
				Response.Redirect(Forbidden.URL());
			}

			// In edit mode the save-and-add button is hidden along with its spacer, whose width is
			// set to zero so no gap is left.
			if (!InAddMode())
			{
				saveAddButton.Visible = false;
				saveAddButtonSpacer.Width = 0;
				saveAddButtonSpacer.Visible = false;
			}


			if(MsgToDisplay() != null)
			{
				// Encoded because the message comes from the request and is written into the page.
				Message1.Text = HttpUtility.HtmlEncode(MsgToDisplay());
				Message1.Content = MessageArea.MessageType.Information;
			}	
			
			string id = Request.Params["id"];

			// Only the first request loads from the repository; on postback the text box keeps the
			// value the user posted, which save() then reads.
			if (!this.Page.IsPostBack)
			{
				if(id != null)
				{
					skillLevel = SkillLevelRepository.FindById(new DomainIdentity(id));
					if(skillLevel != null)
						txtLevelName.Text = skillLevel.Name;
				}
			}
			// Binds on every request, postbacks included.
			this.DataBind();
		}
		
		private void SetPageText()
		{
			GlobalizationHelper gbh = new GlobalizationHelper(this);
			this.lblPageTitle.Text = this.InAddMode()? gbh.GetString("SkillLevelPageTitleAdd"): gbh.GetString("SkillLevelPageTitleEdit");
			this.lblLoggedInUser.Text = gbh.GetString("LoggedInAs") + " " + Thread.CurrentPrincipal.Identity.Name;
			this.TopCap2.Title = gbh.GetString("SkillLevelTopCap2");
			this.lblSkillLevelName.Text = gbh.GetString("SkillLevelName");
			this.FinePrint.ApplicationName = gbh.GetString("ResourceManagement");
			this.FinePrint.CompanyName = gbh.GetString("Copyright");
			// The thread culture is switched after the strings are read, so it affects formatting
			// for the rest of the request.
			Thread.CurrentThread.CurrentCulture = gbh.Culture;
		}

		public HelpContext.Id HelpContext()
		{
			return Belveren.Resourcing.UI.Help.HelpContext.Id.SkillLevel;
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
			this.submitButton.Click += new System.Web.UI.ImageClickEventHandler(this.btnSave_Click);
			this.saveAddButton.Click += new System.Web.UI.ImageClickEventHandler(this.saveAddButton_Click);
			this.cancelButton.Click += new System.Web.UI.ImageClickEventHandler(this.btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnSave_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// Redirects only when save() succeeded; otherwise the page renders again with the
			// validation messages.
			if(save())Response.Redirect(SkillLevelListPage.Url());		
		}

		private void saveAddButton_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// Returns to the blank add form with a confirmation message carried in the query
			// string.
			if(save()) Response.Redirect(URLWithMsg("Skill level saved."));		
		}

		private bool save()
		{
			DomainIdentity id = new DomainIdentity(Request.Params["id"]);
			// Loads by the request id, so an edit works on the existing instance; the name is then
			// taken from the text box.
			skillLevel = SkillLevel.LoadInstance(id);
			skillLevel.Name = txtLevelName.Text;

			ValidationResult result = skillLevel.Validate();

			// Errors are joined with line breaks and shown as an error message, and returning
			// false keeps the user on the form.
			if (result.IsNotValid) {
				Message1.Text = result.AllMessagesAsString("<br/>");
				Message1.Content = MessageArea.MessageType.Error;
				return false;
			}

			//Save the changes, a new instance, or abort.
			BaseRepository.Save(skillLevel);
			return true;
		}
	
		private void btnCancel_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			Response.Redirect(SkillLevelListPage.Url());
		}

	}
}
