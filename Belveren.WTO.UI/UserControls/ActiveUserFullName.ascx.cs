namespace Belveren.WTO.UI.UserControls
{
	using Belveren.WTO.Util;
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Belveren.WTO.Model;
	using Belveren.WTO.Persistence;

	/// <summary>
	/// Shows the signed-in user's first and last name, looked up by the thread principal's login
	/// name with the domain part removed.
	/// </summary>
	public class ActiveUserFullName : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Label LblName;
		protected System.Web.UI.WebControls.Label LblFullName;
		#region Page load
		private void Page_Load(object sender, System.EventArgs e)
		{
			User user;

			user = UserRepository.FindByUserName(WTOUtility.GetUserNameWithoutDomain(System.Threading.Thread.CurrentPrincipal.Identity.Name));
			// HtmlEncode keeps markup inside stored names from being rendered as HTML in the
			// label.
			LblFullName.Text =  Server.HtmlEncode(user.FirstName + " " + user.LastName);
		}
		#endregion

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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
