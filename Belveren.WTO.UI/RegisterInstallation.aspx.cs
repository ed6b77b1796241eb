using System;
using System.Web.UI.WebControls;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Belveren.WTO.Util;

namespace Belveren.WTO.UI
{
	public class RegisterInstallation : System.Web.UI.Page
	{
		protected Literal litOnLoadJavascript;
		protected Literal litInstallationDate;
		protected Literal litEmailAddress;
		protected Literal litActivationCode;

		private void Page_Load(object sender, EventArgs e)
		{
			if (Request.Params["installationRegistered"] != null)
			{

				// the user just registered; save the fact that it's done so
				ApplicationInformation installationRegistered = ApplicationInformation.InstallationRegistered;
				// Stored as "True", which bool.Parse below reads back.
				installationRegistered.Value = true.ToString();
				BaseRepository.Save(installationRegistered);

				// leave them where they dropped; don't need to send them to registration anymore
				litOnLoadJavascript.Text = "// just registered";
				// Returns before license validation, so the registration callback never emits the
				// registration script again.
				return;
			}

			WTOLicense license = new WTOLicense();
			license.ValidateLicense();

			// check the license and see whether there is a need to register
			if (license.IsSliding)
			{
				// registration may have already been handled
				bool registrationHandled = bool.Parse(ApplicationInformation.InstallationRegistered.Value);
				
				// if registration has already been handled, then don't show the registration page again
				if (registrationHandled)
				{
					// Every branch sets this literal; the ones that skip the call write a
					// JavaScript comment, so the script does nothing.
					litOnLoadJavascript.Text = "// already registered";
					return;
				}

				// escape quotes, so the browser doesn't choke on this embedded inside of javascript strings on the page
				litEmailAddress.Text = ApplicationInformation.ActivationEmail.Value.Replace("'", "\\'");
				litActivationCode.Text = ApplicationInformation.ActivationKey.Value;
				litInstallationDate.Text = ApplicationInformation.InstalledDate.Value;
				litOnLoadJavascript.Text = "HitBelveren();";
			}
			else
			{
				// the license doesn't need to register at all, no need to hit Belveren
				litOnLoadJavascript.Text = "// already purchased"; 
			}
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
