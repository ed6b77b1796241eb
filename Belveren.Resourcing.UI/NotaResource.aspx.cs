/*
 * Shows a localized resource error message with a link to the user's profile. Page_Load only fills
 * the text, on every request including postbacks. The link's click handler sends users whose
 * actions allow the user page to their own profile, identified by their resource id, and sends
 * everyone else to the welcome page.
 */
namespace Belveren.Resourcing.UI
{
	using System;
	using Belveren.Resourcing.UI.Helper;
	using Belveren.Resourcing.Util;
	using Belveren.Resourcing.Model;
	using Belveren.Resourcing.UI.Help;
	using Belveren.Resourcing.Persistence;
	using Belveren.Resourcing.UI.UserControls;
	
	using System.Threading;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	/// Summary description for NotaResource.
	/// </summary>
	public class NotaResource : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal lblHeading;
		
		protected System.Web.UI.WebControls.Literal lblPleaseVisit;
		
		protected System.Web.UI.WebControls.LinkButton lnkUserProfile;
		
		protected System.Web.UI.WebControls.Literal lblSelectAllowBookings;
		protected System.Web.UI.WebControls.Literal lblCopyrightAppName;
		protected System.Web.UI.WebControls.Literal lblCopyright;
		protected System.Web.UI.WebControls.Literal lblResourceErrorMessage;
		protected Belveren.Resourcing.UI.UserControls.FinePrint FinePrint;
		
		public static string URL()
		{
			return "NotaResource.aspx"; 
		}
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			SetPageText();
		}

		private void SetPageText() 
		{
			// A new helper is created on each load, since this page keeps no state between
			// requests.
			GlobalizationHelper gbh = new GlobalizationHelper(this);

			lblHeading.Text = gbh.GetString("ResourceError");
			lblResourceErrorMessage.Text = gbh.GetString("ResourceErrorMessage");
			lblPleaseVisit.Text = gbh.GetString("PleaseVisit");
			lnkUserProfile.Text = gbh.GetString("UserProfile");
			lblSelectAllowBookings.Text = gbh.GetString("SelectAllowBookings");
			FinePrint.ApplicationName = gbh.GetString("ResourceManagement");
			FinePrint.CompanyName = gbh.GetString("Copyright");
		}
		
		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lnkUserProfile.Click += new System.EventHandler(this.userProfileClick);
			this.Load += new System.EventHandler(this.Page_Load);
		}
        
        
        /// <summary>
        /// The cast throws if the current principal is not a CustomPrincipal.
        /// </summary>
        private void userProfileClick(object sender, System.EventArgs e)
        {
            Belveren.Resourcing.Util.CustomPrincipal user = (Belveren.Resourcing.Util.CustomPrincipal)Thread.CurrentPrincipal;
            // The same permission check that guards the user page decides the target, so users
            // without it are never sent to a page they cannot open.
            if (Belveren.Resourcing.UI.Security.User.CanVisitPage(user.Actions))
            {
                Response.Redirect(UserPage.URL(user.ResourceId));
            }
            else
            {
                Response.Redirect(WelcomePage.URL());
            }
        }
	}
}
