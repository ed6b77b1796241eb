/*
 * Shows the state of the installed license and lets a user either upload a replacement license
 * file or extend a sliding license with an email and activation key. Each load checks the license
 * directory for exactly one ".lic" file and sets the localized labels. It disables saving when the
 * user's actions do not allow it, then validates the license and fills the expiry, seat and usage
 * labels. Upload passes the posted bytes to LicenseKeyReplacer and reloads the page on success;
 * extension sends the activation details to the license and redisplays the result. Both click
 * handlers run after Page_Load, so any message they set replaces the one written during the load.
 */
namespace Belveren.Resourcing.UI
{
	using System;
    using System.IO;
    using System.Threading;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using Belveren.Resourcing.UI.Help;
    using Belveren.Resourcing.UI.Security;
    using Belveren.Resourcing.Util;
    using Belveren.Resourcing.Model;
	using Belveren.Resourcing.Persistence;
	using Belveren.Platform.Util;
	using Belveren.Platform.Web.Controls;
	using Belveren.Resourcing.UI;

	using eWorld.UI;
    using Belveren.Resourcing.UI.GUIHelper;
    using Belveren.Resourcing.UI.Helper;

	public class LicenseKeyPage : System.Web.UI.Page, IPage
	{
		protected System.Web.UI.WebControls.Label lblPageTitle;
		protected System.Web.UI.WebControls.Label lblLoggedInUser;
		protected Belveren.Resourcing.UI.UserControls.MessageArea MessageArea1;
		
		protected System.Web.UI.WebControls.Label lblExpiryLabel;
		protected System.Web.UI.WebControls.Label lblExpiry;
		
		protected System.Web.UI.WebControls.Label lblMaintenanceAgreementExpiryLabel;
		protected System.Web.UI.WebControls.Label lblMaintenanceAgreementExpiry;
		
		protected System.Web.UI.WebControls.Label lblLicensedSeatsLabel;
		protected System.Web.UI.WebControls.Label lblLicensedSeats;
		
		protected System.Web.UI.WebControls.Label lblUsedLicensesLabel;
		protected System.Web.UI.WebControls.Label lblUsedLicenses;
		
		protected System.Web.UI.HtmlControls.HtmlInputFile fileLicenseKeyLocation;
		protected Belveren.Platform.Web.Controls.RiButton btnSave;
		protected Belveren.Platform.Web.Controls.RiButton extendLicenseKeyButton;
		
		protected System.Web.UI.WebControls.Label findLicenseFileLabel;
		protected System.Web.UI.WebControls.Label emailLabel;
		protected System.Web.UI.WebControls.Label activationKeyLabel;
		
		protected System.Web.UI.WebControls.TextBox textEula;
		protected System.Web.UI.WebControls.TextBox emailTextBox;
		protected System.Web.UI.WebControls.TextBox activationKeyTextBox;
        
		protected System.Web.UI.WebControls.Label lblEULALabel;
        
		protected System.Web.UI.WebControls.Panel extensionPanel;

		/// <summary>
		/// Created by SetPageText on every load, so it is unset until Page_Load has run.
		/// </summary>
		private GlobalizationHelper gbh;
		
		protected Belveren.Resourcing.UI.UserControls.FinePrint finePrint;
        
		private void Page_Load(object sender, System.EventArgs e)
		{
            // Runs first, so when the license is also invalid the message written here is replaced
            // by PopulatePage's validation messages.
            CheckForSingleLicenceFile();
			SetPageText();
			
            // The cast throws if the current principal is not a CustomPrincipal.
            CustomPrincipal user = (CustomPrincipal)Thread.CurrentPrincipal;
            // Only the upload button is disabled; the extension button stays usable for users
            // without save rights.
            if (!LicenseKey.CanSavePage(user.Actions)) 
            {
                btnSave.Enabled = false;
            }

			// Validated on every request, including postbacks, so the labels always show the
			// license as it stands now.
			ResourcingLicense license = new ResourcingLicense();
			ValidationResult vr = license.ValidateLicense();
			
			// Populate the page from our license result.
			PopulatePage(vr, license);
			
			// The extension panel is only switched on here, never off, so for a fixed license it
			// keeps whatever visibility the page markup gives it.
			if(license.IsSliding) 
			{
				extensionPanel.Visible = true;
			}
			
			// The EULA is read only on the first request; on postbacks the text box keeps the
			// value posted back with it.
			if(!this.Page.IsPostBack) 
			{
				try 
				{
				   // MapPath of the application path gives the physical root of the web
				   // application, so eula.txt is expected beside the pages.
				   using (StreamReader sr = new StreamReader(Path.Combine(Request.MapPath(Request.ApplicationPath), "eula.txt")))
				   {
						textEula.Text = sr.ReadToEnd();
				   }
				}
				catch (Exception ex)
				{
					// A missing or unreadable EULA shows the exception text in the box instead of
					// failing the page.
					textEula.Text = ex.Message;
				}
			}
		}

		/// <summary>
		/// Writes the message area only when validation fails, so a valid license leaves any
		/// earlier message in place; the four labels are always refreshed from the license's string
		/// properties.
		/// </summary>
		private void PopulatePage(ValidationResult vr, ResourcingLicense license)
		{
			if (vr.IsNotValid) 
            {
				MessageArea1.Text = vr.AllMessagesAsString("<br>");
			}		
            lblExpiry.Text = license.ExpiryDate;
            lblMaintenanceAgreementExpiry.Text = license.MaintenanceAgreementExpiryDate; 
            lblLicensedSeats.Text = license.LicensedSeats; 
            lblUsedLicenses.Text = license.UsedLicenses; 
		}

        /// <summary>
        /// The trailing separator lets a file name be appended directly, so an application root of
        /// /srv/app gives /srv/app/license/.
        /// </summary>
        private string PhysicalLicenseLocation
        {
            get
            {
                return Path.Combine(Request.MapPath(Request.ApplicationPath), "license") + Path.DirectorySeparatorChar;
            }
        }

		// Get the server name and path of the license directory for use in a message if there is an error
		private string LicenseDirectory()
		{
			return(Request.ServerVariables["SERVER_NAME"] + " : " + PhysicalLicenseLocation);
		}

        // Only the license file with the extension '.lic' is valid
        private void CheckForSingleLicenceFile()
        {
            // The "*.lic" pattern can also match longer extensions that begin with "lic" (for
            // example "key.lic2"), so GetFiles additionally keeps only names ending in "lic".
            string[] files = GetFiles(PhysicalLicenseLocation, @"*.lic", @"lic");

            // No file and more than one file each leave a message; exactly one file leaves the
            // message area untouched.
            if (files.Length == 0)
            {
                MessageArea1.Text = @"There is no license file. Please upload one license file to the directory " + PhysicalLicenseLocation;
                return;
            }
            if (files.Length > 1)
            {
                MessageArea1.Text = @"There are multiple license files. Please remove all but one license file from the directory " + PhysicalLicenseLocation;
                return;
            }
        }

        // Filters for the pattern and extension
        private string[] GetFiles(string directory, string pattern, string ext)
        {
            // Directory.GetFiles throws if the license directory does not exist, which fails the
            // page load.
            string[] dirFiles = System.IO.Directory.GetFiles(directory, pattern);
            System.Collections.ArrayList filteredFiles = new System.Collections.ArrayList();
            foreach (string s in dirFiles)
            {
                // EndsWith is case-sensitive, so "KEY.LIC" is returned by the pattern but dropped
                // here.
                if (s.EndsWith(ext))
                    filteredFiles.Add(s);
            }
            return (string[])filteredFiles.ToArray(typeof(string));
        }

		private void SetPageText() 
		{
            // The fixed English page title is the only text on this page that is not taken from
            // the helper.
            gbh = new GlobalizationHelper(this);
			lblPageTitle.Text = "License Key Management";
			lblLoggedInUser.Text = gbh.GetString("LoggedInAs") + " " + Thread.CurrentPrincipal.Identity.Name;
			lblExpiryLabel.Text = gbh.GetString("LicenceExpiry");
			lblMaintenanceAgreementExpiryLabel.Text = gbh.GetString("MaintenanceAgreementExpiry");
            lblLicensedSeatsLabel.Text = gbh.GetString("LicensedSeats"); 
            lblUsedLicensesLabel.Text = gbh.GetString("UsedLicenses");
			lblEULALabel.Text = gbh.GetString("EndUserLicenseAgreement");
			emailLabel.Text = gbh.GetString("Email");
			activationKeyLabel.Text = gbh.GetString("ActivationKey");
			findLicenseFileLabel.Text = gbh.GetString("FindLicenseFile");
			finePrint.ApplicationName = gbh.GetString("ResourceManagement");
			finePrint.CompanyName = gbh.GetString("Copyright");
            // Set after the labels so that code running later in the request formats values with
            // the helper's culture.
            Thread.CurrentThread.CurrentCulture = gbh.Culture;	
		}

		protected override void OnInit(EventArgs e)
		{
			// Handlers must be attached before base.OnInit lets the Load event fire.
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{
            this.extendLicenseKeyButton.Click += new System.Web.UI.ImageClickEventHandler(this.extendLicenseKeyButton_Click);
            this.btnSave.Click += new System.Web.UI.ImageClickEventHandler(this.btnSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		
		#region IPage Members
		public Belveren.Resourcing.UI.Help.HelpContext.Id HelpContext()
		{
			return Belveren.Resourcing.UI.Help.HelpContext.Id.LicenseKey;		
		}		
		#endregion
        
        /// <summary>
        /// Global compares request paths against this name to exempt the page from its license
        /// check, so a user with an invalid license can still reach it.
        /// </summary>
        public static string URL()
        {
            return "LicenseKey.aspx"; 
        }
		
		/// <summary>
		/// Its result replaces everything PopulatePage showed during Page_Load; on failure the
		/// activation messages appear through PopulatePage.
		/// </summary>
		private void extendLicenseKeyButton_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			ResourcingLicense license = new ResourcingLicense();
			ValidationResult vr = license.ValidateLicense();
			
			// Call the activation for this license.
			vr = license.UpdateActivation(emailTextBox.Text, activationKeyTextBox.Text);
            
            // Populate the page from our license result.
            PopulatePage(vr, license);
			// Only success sets a message type; a failure keeps the message area's default type.
			if(vr.IsValid) 
			{
				MessageArea1.Text = "LicenseKey Successfully Extended.";
				MessageArea1.Content = UserControls.MessageArea.MessageType.Information;
				return;
			}
		}

		/// <summary>
		/// Nothing is written unless a posted file reference is present.
		/// </summary>
		private void btnSave_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
            if (fileLicenseKeyLocation.PostedFile != null)
            {
                // Get a reference to PostedFile object
                HttpPostedFile myFile = fileLicenseKeyLocation.PostedFile;
 
                // Get name and size of uploaded file
                string filename = Path.GetFileName(myFile.FileName);
                // The buffer is sized to the length the client reported, so an empty upload
                // produces a zero-length array.
                int nFileLen = myFile.ContentLength;
                byte[] licenceFile = new byte[nFileLen];
                myFile.InputStream.Read(licenceFile, 0, nFileLen);
                // The file name has already lost any client-side directory through
                // Path.GetFileName, so only the bare name is joined to the license directory.
                LicenseKeyReplacer replacer = new LicenseKeyReplacer(filename, PhysicalLicenseLocation, licenceFile);
                ValidationResult result = replacer.Replace();
                if (result.IsValid)
                {
                    // Redirecting reloads the page, so Page_Load re-checks the directory and
                    // revalidates the new file.
                    Response.Redirect(LicenseKeyPage.URL());
                }
                else
                {
                    // Failure messages are joined with HTML breaks for display.
                    MessageArea1.Text = result.AllMessagesAsString("<br>");
                }
            }
            else
            {
                // Reached when the request carries no posted file for the upload control.
                MessageArea1.Text = "Unable to locate posted file.";
            }
        }
	}
}
