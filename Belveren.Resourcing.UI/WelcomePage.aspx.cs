/*
 * Shows the signed-in resource's current projects and a welcome panel whose visibility follows a
 * stored per-resource flag. On the first request Page_Load loads the resource by the principal's
 * ResourceId, passes it to the project list, sets the panel and checkbox from ShowWelcomeMessage,
 * and data-binds the page. Toggling the checkbox loads the resource again, updates the flag and
 * the panel, and saves the resource.
 */
using System;
using System.Threading;
using Belveren.Resourcing.Model;
using Belveren.Resourcing.Persistence;
using Belveren.Resourcing.UI.UserControls;
using Belveren.Resourcing.UI.Helper;


namespace Belveren.Resourcing.UI
{
	public class WelcomePage : System.Web.UI.Page, IPage
	{
		protected System.Web.UI.WebControls.Literal lblCopyrightAppName;
		protected System.Web.UI.WebControls.Literal lblCopyright;
		protected System.Web.UI.WebControls.Literal lblPageTitle;
		protected System.Web.UI.WebControls.Label lblLoggedInUser;

		protected UserProjectList rptCurrentProjects;
		protected FinePrint FinePrint;
		protected System.Web.UI.WebControls.CheckBox showWelcomeMessage;
		protected System.Web.UI.WebControls.Panel welcomePanel;

		public Belveren.Resourcing.UI.Help.HelpContext.Id HelpContext()
		{
			return Belveren.Resourcing.UI.Help.HelpContext.Id.Welcome;
		}

		public static string URL()
		{
			return "Welcome.aspx";
		}

		private void Page_Load(object sender, EventArgs e)
		{
			SetPageText();
			// On postbacks the checkbox state and panel visibility are restored from ViewState, so
			// no lookup is needed.
			if (!IsPostBack) 
			{
				Belveren.Resourcing.Util.CustomPrincipal customPrincipal = (Belveren.Resourcing.Util.CustomPrincipal)Thread.CurrentPrincipal;
				Resource resource = ResourceRepository.FindById(customPrincipal.ResourceId);

				this.rptCurrentProjects.Resource = resource;
				this.welcomePanel.Visible = resource.ShowWelcomeMessage;
				this.showWelcomeMessage.Checked = resource.ShowWelcomeMessage;

				//DataBind the page
				DataBind();
			}
		}

		private void SetPageText()
		{
			GlobalizationHelper gbh = new GlobalizationHelper(this);
		
			lblPageTitle.Text = gbh.GetString("PageTitleWelcome");
			lblLoggedInUser.Text			= gbh.GetString("LoggedInAs") + " " + System.Threading.Thread.CurrentPrincipal.Identity.Name;			
			FinePrint.ApplicationName		= gbh.GetString("ResourceManagement");
			FinePrint.CompanyName			= gbh.GetString("Copyright");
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
			this.showWelcomeMessage.CheckedChanged += new EventHandler(ShowWelcomeMessage_CheckedChanged);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Runs on a postback after Page_Load. It fetches the resource again because nothing loaded
		/// on the first request is kept between requests.
		/// </summary>
		private void ShowWelcomeMessage_CheckedChanged(object sender, EventArgs e)
		{
			Belveren.Resourcing.Util.CustomPrincipal customPrincipal = (Belveren.Resourcing.Util.CustomPrincipal)Thread.CurrentPrincipal;
			Resource resource = ResourceRepository.FindById(customPrincipal.ResourceId);

			resource.ShowWelcomeMessage = this.showWelcomeMessage.Checked;
			// The panel is updated here too, because Page_Load does not reset it on postbacks.
			this.welcomePanel.Visible = this.showWelcomeMessage.Checked;

			ResourceRepository.Save(resource);
		}
	}
}
