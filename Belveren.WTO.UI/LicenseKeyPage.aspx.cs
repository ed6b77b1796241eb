/*
 * Shows the installed license's expiry, maintenance expiry, and licensed and used seats, together
 * with the EULA text. The user can replace the license file by upload or, for a sliding license,
 * extend it with an e-mail and activation key. Each request first checks that the license folder
 * holds exactly one .lic file, then validates the license through WTOLicense and fills the labels;
 * validation messages, when there are any, replace the folder warning. A successful upload stores
 * a flag in Session and redirects back here, and the next first-request load turns that flag into
 * a success or error message and removes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.Security;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Threading;
using System.IO;

using Belveren.Platform.Util;
using Belveren.WTO.UI.GUIHelper;
using Belveren.WTO.UI.UserControls;
using Belveren.WTO.Globalization;
using Belveren.WTO.Util;
using Belveren.WTO.UI.Help;
using Belveren.WTO.Model;
using Belveren.Web.UI.WebControls;

using log4net;
using Belveren.Web.UI;
using Belveren.Platform.Web.Controls;

namespace Belveren.WTO.UI {

    public class LicenseKeyPage : BasePage, IAuthenticate {
        protected Label lblPageTitle;
        protected global::Belveren.WTO.UI.UserControls.MessageArea MessageArea1;

        protected Label lblExpiryLabel;
        protected Label lblExpiry;
        protected Label lblMaintenanceAgreementExpiryLabel;
        protected Label lblMaintenanceAgreementExpiry;
        protected Label lblLicensedSeatsLabel;
        protected Label lblLicensedSeats;
        protected Label lblUsedLicensesLabel;
        protected Label lblUsedLicenses;

        protected HtmlInputFile fileLicenseKeyLocation;

        protected global::Belveren.Platform.Web.Controls.RiButton btnSave;
        protected global::Belveren.Platform.Web.Controls.RiButton extendLicenseKeyButton;

        protected Label findLicenseFileLabel;
        protected Label emailLabel;
        protected Label activationKeyLabel;
        protected TextBox textEula;
        protected TextBox emailTextBox;
        protected TextBox activationKeyTextBox;

        protected Label lblEULALabel;
        protected Label lblInformation;
        protected Panel extensionPanel;
        protected UserControls.TopCap TopCap1;
        protected UserControls.TopCap Topcap2;
        protected UserControls.TopCap Topcap3;
        protected Literal LtPageTitle;

        protected FinePrint finePrint;

        private void Page_Load(object sender, EventArgs e) {
            // Runs before validation so that its warning can be replaced by validation messages in
            // PopulatePage when the license is invalid.
            CheckForSingleLicenceFile();
            // Also sets the thread culture, which then applies to the rest of this request.
            SetPageText();
            Authenticate();
            AddHTMLHeaders();
            WTOLicense wtoLicense = new WTOLicense();

            ValidationResult vr = wtoLicense.ValidateLicense();
            PopulatePage(vr, wtoLicense);
            // The extension panel with e-mail and activation key is shown only for a sliding
            // license.
            if (wtoLicense.IsSliding) {
                extensionPanel.Visible = true;
            }

            if (!Page.IsPostBack) {
                GlobalizationHelper globalizationHelper = GetGlobalizationHelper();

                try {
                    // eula.txt is read from the application's root folder; if reading fails, the
                    // exception message is put into the EULA box instead.
                    using (StreamReader stream = new StreamReader(Request.MapPath(
                                                              Request.ApplicationPath) +
                                                              Path.DirectorySeparatorChar + "eula.txt")) {
                        textEula.Text = stream.ReadToEnd();
                    }
                    // The flag is set by btnSave_Click before its redirect; it is removed in each
                    // branch so the message appears once.
                    if (Session["LicenseSuccess"] != null) {
                        if (vr.IsValid) {
                            this.MessageArea1.Content = UserControls.MessageArea.MessageType.Information;
                            this.MessageArea1.Text = globalizationHelper.GetValidationString("LicenseKeySuccess");
                            Session.Remove("LicenseSuccess");
                        } else if (wtoLicense.IsSliding) {
                            this.MessageArea1.Content = UserControls.MessageArea.MessageType.Error;
                            this.MessageArea1.Text = globalizationHelper.GetValidationString("SlidingLicenseIsInvalid");
                            Session.Remove("LicenseSuccess");
                        } else {
                            Session.Remove("LicenseSuccess");
                        }
                    }
                } catch (Exception ex) {
                    textEula.Text = ex.Message;
                }
            }
        }

        public override HelpContext.Id HelpContext() {
            return Belveren.WTO.UI.Help.HelpContext.Id.LicenseKey;
        }

        /// <summary>
        /// Messages from an invalid result are joined with &lt;br&gt; into the message area; the
        /// license's date format is set to the user's format before its date properties are read
        /// into the labels.
        /// </summary>
        private void PopulatePage(ValidationResult vr, WTOLicense license) {

            if (vr.IsNotValid) {
                MessageArea1.Text = vr.AllMessagesAsString("<br>");
            }
            license.DateFormat = UserDateFormat;

            lblExpiry.Text = license.ExpiryDate;

            lblMaintenanceAgreementExpiry.Text = license.MaintenanceAgreementExpiryDate;
            lblLicensedSeats.Text = license.LicensedSeats;
            lblUsedLicenses.Text = license.UsedLicenses;
        }

        /// <summary>
        /// Full disk path of the license folder under the application root, ending with a separator
        /// so file names can be appended directly.
        /// </summary>
        private string PhysicalLicenseLocation {
            get {
                return Request.MapPath(Request.ApplicationPath) + Path.DirectorySeparatorChar + "license" + Path.DirectorySeparatorChar;
            }
        }

        private string LicenseDirectory() {
            return Request.ServerVariables["SERVER_NAME"] + " : " + PhysicalLicenseLocation;
        }

        /// <summary>
        /// Warns with the folder path when there is no .lic file or more than one; exactly one file
        /// leaves the message area untouched.
        /// </summary>
        private void CheckForSingleLicenceFile() {
            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
            string[] licFiles = GetFiles(this.PhysicalLicenseLocation, "*.lic", "lic");
            if (licFiles.Length == 0) {
                MessageArea1.Text = String.Format(globalizationHelper.GetValidationString("NoLicenseFile"), this.PhysicalLicenseLocation);
            }
            if (licFiles.Length > 1) {
                MessageArea1.Text = String.Format(globalizationHelper.GetValidationString("MultipleLicenseFile"), this.PhysicalLicenseLocation);
            }
        }

        /// <summary>
        /// Directory.GetFiles with a three-letter extension pattern can also match longer
        /// extensions, so "*.lic" may return "x.lice"; the EndsWith check keeps only names ending
        /// in "lic".
        /// </summary>
        private string[] GetFiles(string directory, string pattern, string ext) {
            string[] files = System.IO.Directory.GetFiles(directory, pattern);
            ArrayList list = new ArrayList();
            foreach (string file in files) {
                if (file.EndsWith(ext)) {
                    list.Add(file);
                }
            }
            return (string[])list.ToArray(typeof(string));
        }

        #region Web Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        protected override void OnInit(EventArgs e) {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer
            //
            // do not change this order
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.extendLicenseKeyButton.Click += new System.Web.UI.ImageClickEventHandler(this.extendLicenseKeyButton_Click);
            this.btnSave.Click += new System.Web.UI.ImageClickEventHandler(this.btnSave_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        #region URL
        public static string URL() {
            return "LicenseKey.aspx";
        }
        #endregion

        /// <summary>
        /// Validates the current license, then sends the e-mail and activation key to
        /// UpdateActivation and refreshes the labels from its result.
        /// </summary>
        private void extendLicenseKeyButton_Click(object sender, ImageClickEventArgs e) {
            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
            WTOLicense license = new WTOLicense();
            ValidationResult vr = license.ValidateLicense();
            string message = string.Empty;
            MessageArea.MessageType messageType = MessageArea.MessageType.Error;

            // An empty field sets an error message, but UpdateActivation still runs; a valid
            // result replaces the message with success, and otherwise the error text stays.
            if (emailTextBox.Text.Equals(string.Empty)) {
                message = globalizationHelper.GetValidationString("NoLicenceEmail");
            } else if (activationKeyTextBox.Text.Equals(string.Empty)) {
                message = globalizationHelper.GetValidationString("NoLicenceKey");
            }

            vr = license.UpdateActivation(emailTextBox.Text, activationKeyTextBox.Text);
            PopulatePage(vr, license);

            if (vr.IsValid) {
                messageType = MessageArea.MessageType.Information;
                message = globalizationHelper.GetValidationString("LicenseKeySuccess");
            }
            // Nothing is set here when no field was empty and the result is invalid; PopulatePage
            // has already put the validation messages in the message area.
            if (message.Length > 0) {
                this.MessageArea1.Content = messageType;
                this.MessageArea1.Text = message;
            }
        }

        /// <summary>
        /// Reads the uploaded file into memory and passes its name, the license folder and the
        /// bytes to LicenseKeyReplacer. A valid outcome leads to the session flag and a redirect;
        /// otherwise the outcome's messages are shown.
        /// </summary>
        private void btnSave_Click(object sender, ImageClickEventArgs e) {
            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
            try {
                //this is really a sanity check to ensure that wtoLicense can be successfully instantiated upon the
                //posting of the license file.  If an exception is thrown here, catch block will handle it.  If it
                //exceeds, let the exception handler handle it.
                WTOLicense wtoLicense = new WTOLicense();
                if ((fileLicenseKeyLocation.PostedFile != null)) {
                    HttpPostedFile uploadedFile = fileLicenseKeyLocation.PostedFile;
                    string fileName = System.IO.Path.GetFileName(uploadedFile.FileName);
                    int fileLength = uploadedFile.ContentLength;
                    // The buffer is sized from ContentLength and filled by a single Read call on
                    // the input stream.
                    byte[] contents = new byte[fileLength];
                    uploadedFile.InputStream.Read(contents, 0, fileLength);

                    LicenseKeyReplacer lkReplacer = new LicenseKeyReplacer(fileName, PhysicalLicenseLocation, contents);

                    ValidationResult replaceOutcome = lkReplacer.Replace();

                    if (replaceOutcome.IsValid) {

                        Session["LicenseSuccess"] = true;
                        // Redirecting makes the page load fresh with the new license, and
                        // Page_Load then shows the result based on the session flag.
                        Response.Redirect(URL());
                    } else {
                        MessageArea1.Text = replaceOutcome.AllMessagesAsString("<br>");
                    }
                } else {
                    // Reached when no file was posted; any exception in the block shows the same
                    // message.
                    MessageArea1.Text = globalizationHelper.GetValidationString("UnableToLocate");
                }
            } catch (Exception ex) {
                Console.WriteLine(ex.ToString());
                this.MessageArea1.Text = globalizationHelper.GetValidationString("UnableToLocate");
            }
        }

        #region IAuthenticate Members

        public void Authenticate() {
        }

        #endregion

        /// <summary>
        /// Sets every label and section title from localized strings.
        /// </summary>
        private void SetPageText() {
            GlobalizationHelper gh = GetGlobalizationHelper();
            this.lblPageTitle.Text = gh.GetUIString("LicensePageTitle");
            this.lblExpiryLabel.Text = gh.GetUIString("LicenceExpiry");
            this.lblMaintenanceAgreementExpiryLabel.Text = gh.GetUIString("MaintenanceAgreementExpiry");
            this.lblLicensedSeatsLabel.Text = gh.GetUIString("LicensedSeats");
            this.lblUsedLicensesLabel.Text = gh.GetUIString("UsedLicenses");
            this.lblEULALabel.Text = gh.GetUIString("EndUserLicenseAgreement");
            this.emailLabel.Text = gh.GetUIString("Email");
            this.activationKeyLabel.Text = gh.GetUIString("ActivationKey");
            this.findLicenseFileLabel.Text = gh.GetUIString("FindLicenseFile");

            Topcap3.Title = gh.GetUIString("ExtendKeyTitle");
            Topcap2.Title = gh.GetUIString("ReplaceLicFile");
            TopCap1.Title = gh.GetUIString("ActiveLicenseDetails");

            // Later formatting on this request thread uses the helper's culture.
            Thread.CurrentThread.CurrentCulture = gh.Culture;
        }
    }
}
