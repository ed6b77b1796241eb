/*
 * Shows a localized not-found message with a link to the home page and the fine print. The text is
 * set only on the first request. Global exempts paths ending in PageNotFound.aspx from its license
 * check, so this page is still shown when the license is invalid.
 */
namespace Belveren.Resourcing.UI
{
	using System;
	using System.Data;
	using System.Web;
	
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using Belveren.Resourcing.UI.Helper;

	/// <summary>
	/// <para>
	///     Displayed by the error handler in Web.config if the
	///     requested page is not found.
	/// </para>
	/// </summary>
	public class PageNotFound : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal lblHeading;
		protected System.Web.UI.WebControls.Literal lblCopyrightAppName;
		protected System.Web.UI.WebControls.Literal lblCopyright;
        protected System.Web.UI.WebControls.Literal lblSuggestedAction;
		protected System.Web.UI.WebControls.HyperLink lnkHomePage;
		protected System.Web.UI.WebControls.Literal lblErrorMessage;
		protected Belveren.Resourcing.UI.UserControls.FinePrint FinePrint;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Postbacks leave the text as already rendered.
			if (!this.Page.IsPostBack)
			{
				GlobalizationHelper gbh = new GlobalizationHelper(this);

				lblHeading.Text = gbh.GetString("PageNotFound");
                lblErrorMessage.Text = gbh.GetString("PageNotFoundMessage");
                lblSuggestedAction.Text = gbh.GetString("PageNotFoundAction");
				lnkHomePage.Text = gbh.GetString("HomePage");
				FinePrint.ApplicationName = gbh.GetString("ResourceManagement");
				FinePrint.CompanyName = gbh.GetString("Copyright");
    		}
		}
        
		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
