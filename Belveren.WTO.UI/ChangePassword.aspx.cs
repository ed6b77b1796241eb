/*
 * Lets a user signed in with forms authentication change their own password. Every request runs
 * Authenticate, which redirects away under Windows authentication or when the change-password
 * action is forbidden, then sets the localized page text. On save, GetInputsToSave loads the
 * stored Authentication for the current user name with any domain removed, validates the three
 * boxes through IsvaluesCorrect and copies in the new password. BtnSave_Click saves it through
 * AuthenticationRepository only when no validation message was produced, and shows messages in
 * MsgError.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Belveren.WTO.UI.Helper;
using Belveren.WTO.Globalization;
using Belveren.WTO.UI.UserControls;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Belveren.WTO.Util;
using System.Web.Configuration;

using Belveren.Platform.Util;
using System.Text;
using Belveren.Platform.Web.Controls;

namespace Belveren.WTO.UI
{
    public class ChangePassword : BasePage, IAuthenticate
    {
        protected Label LblCurrentPassword;
        protected Label LblMandatory1;
        protected PasswordBox TbxCurrentPassword;
        protected Label LblNewPassword;
        protected Label Label3;
        protected PasswordBox TbxNewPassword;
        protected Label Label1;
        protected Label Label2;
        protected Label LblPageTitle;
        protected MessageArea MsgError;
        protected Label LblMandatoryCaption2;
        protected Label LblReNewPassword;
        protected PasswordBox TbxReNewPassword;
        protected RiButton BtnSave;
        protected RiButton BtnCancel;
        protected Label LblSavedMessage;
        protected TopCap TopCap1;

        /// <summary>
        /// Holds the message for the current request; BtnSave_Click replaces it through the out
        /// parameter of GetInputsToSave, so an empty builder after that call means the inputs
        /// passed validation.
        /// </summary>
        private StringBuilder errorMessage = new StringBuilder();

        private void Page_Load(object sender, EventArgs e)
        {
            // Runs on postbacks too, so the permission check and the labels are applied again
            // before any click handler runs.
            this.Authenticate();
            this.SetTextInPage();
            AddHTMLHeaders();
        }

        public override Help.HelpContext.Id HelpContext()
        {
            return Help.HelpContext.Id.ChangePassword;
        }

        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            InitializeComponent();

            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.BtnSave.Click += new System.Web.UI.ImageClickEventHandler(this.BtnSave_Click);
            this.BtnCancel.Click += new System.Web.UI.ImageClickEventHandler(this.BtnCancel_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }

        private void BtnSave_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            Authentication authentication;

            authentication = this.GetInputsToSave(out this.errorMessage);
            if (this.errorMessage.Length == 0)
            {
                // The repository can still refuse the save; its messages are joined with '<br>'
                // and shown in the same area as validation errors.
                ValidationResult vr = AuthenticationRepository.SaveAuthentication(authentication);
                if (vr.IsValid)
                {
                    // Clear Textbox but don't clear the Information Label
                    this.ClearText(false);
                    GlobalizationHelper gbh = GetGlobalizationHelper();
                    this.MsgError.Content = MessageArea.MessageType.Information;
                    this.MsgError.Text = gbh.GetUIString("ChangedPassword");
                }
                else
                {
                    this.errorMessage.Append(vr.AllMessagesAsString("<br>"));
                }
            }//end if
            // Reached for both validation and save failures; a successful save leaves the builder
            // empty, so the information message set above stays.
            if (errorMessage.Length > 0)
            {
                this.MsgError.Text = this.errorMessage.ToString();
                MsgError.Visible = true;
            }
        }//end BtnSave_Click

        private Authentication GetInputsToSave(out StringBuilder errorMessage)
        {
            errorMessage = new StringBuilder(string.Empty);
            Authentication authentication = new Authentication();

            // The user name comes from the signed-in identity with the domain removed, and the
            // record found replaces the new Authentication built on the line above.
            authentication = AuthenticationRepository.FindByUserName(WTOUtility.GetUserNameWithoutDomain(this.User.Identity.Name));
            if (this.IsvaluesCorrect(authentication, out errorMessage))
            {
                authentication.UserName = authentication.UserName;
                // The untrimmed text is stored, while the comparisons in IsvaluesCorrect use
                // trimmed text.
                authentication.Password = TbxNewPassword.Text; // Existing Password Not Added to Model
            }
            else if (errorMessage.Length > 0)
            {
                // On failure the unchanged record is still returned; the caller decides by the
                // message length alone.
                this.MsgError.Text = errorMessage.ToString();
                MsgError.Visible = true;
            }
            return authentication;
        }//end GetInputsToSave

        private bool IsvaluesCorrect(Authentication authentication, out StringBuilder errorMessage)
        {
            // Checks run in order and stop at the first failure, leaving one message: all three
            // boxes filled, current entry matching the stored password, both new entries equal, no
            // space in either, and no '<' in the new password.
            errorMessage = new StringBuilder(string.Empty);
            errorMessage = new StringBuilder();
            GlobalizationHelper gbh = GetGlobalizationHelper();
            string ExistingPassword = TbxCurrentPassword.Text.Trim();
            if (ExistingPassword.Equals(string.Empty) || TbxNewPassword.Text.Trim().Equals(string.Empty) || TbxReNewPassword.Text.Trim().Equals(string.Empty))
            {
                errorMessage.Append(gbh.GetValidationString("EmptyRequiredFields"));
                return false;
            }

            // Compares the trimmed current entry with the stored password exactly, so case
            // matters.
            if (!authentication.Password.Equals(ExistingPassword))
            {
                errorMessage.Append(gbh.GetValidationString("PasswordIncorrect"));
                return false;
            }

            if (!TbxNewPassword.Text.Trim().Equals(TbxReNewPassword.Text.Trim()))
            {
                errorMessage.Append(gbh.GetValidationString("PasswordsNotMatch"));
                return false;
            }

            // Unlike the match check, this looks at untrimmed text, so 'abc ' against 'abc' passes
            // the comparison above but is rejected here.
            if (TbxNewPassword.Text.IndexOf(" ") >= 0 || TbxReNewPassword.Text.IndexOf(" ") >= 0)
            {
                errorMessage.Append(gbh.GetValidationString("AuthPasswordNoSpace"));
                return false;
            }

            if (TbxNewPassword.Text.IndexOf("<") >= 0)
            {
                errorMessage.Append(gbh.GetValidationString("HtmlTagsFoundInPassword"));
                return false;
            }
            return true;
        }//end IsvaluesCorrect

        ///<summary>
        ///Check for Login
        ///</summary>
        public void Authenticate()
        {
            UserAuthentication userAuthentication = new UserAuthentication();
            AuthenticationMode authenticationMode = userAuthentication.GetAuthenticationMode();
            // Under Windows authentication the page redirects to PageNotFound, and
            // Response.Redirect ends the request before the permission check.
            if (authenticationMode == AuthenticationMode.Windows)
            {
                Response.Redirect(PageNotFound.URL());
            }

            ArrayList forbiddenActions = this.GetForbiddenActions(Constants.ActionId.ChangePassword);

            if (forbiddenActions.Contains(Constants.ActionItemId.ChangPasswordActionItemAccess))
            {
                Response.Redirect(Forbidden.URL());
            }
        }

        // set text in language specific
        private void SetTextInPage()
        {
            GlobalizationHelper gbh = GetGlobalizationHelper();
            this.TopCap1.Title = gbh.GetUIString("LabelChangePassword");
            this.LblMandatoryCaption2.Text = gbh.GetUIString("LblMandatoryCaption");
            this.LblPageTitle.Text = gbh.GetUIString("TitleChangePassword");
            this.LblCurrentPassword.Text = gbh.GetUIString("CurrentPassword");
            this.LblNewPassword.Text = gbh.GetUIString("NewPassword");
            this.LblReNewPassword.Text = gbh.GetUIString("ReNewPassword");
        }//function end

		// clear textboxes
        private void BtnCancel_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            //Conditions Below to Make the Method Generic. Clear Text = true, Don't Clear Information = false
            ClearText(true);
        }//end BtnCancel_Click

        /// <summary>
        /// Resets both the rendered value attribute and the contents of all three password boxes;
        /// clearInfo decides whether LblSavedMessage is blanked as well.
        /// </summary>
        private void ClearText(bool clearInfo)
        {
            // Condition to clear the message label
            if (clearInfo)
            {
                LblSavedMessage.Text = "";
            }
            TbxCurrentPassword.Attributes["value"] = "";
            TbxNewPassword.Attributes["value"] = "";
            TbxReNewPassword.Attributes["value"] = "";
            TbxCurrentPassword.Clear();
            TbxNewPassword.Clear();
            TbxReNewPassword.Clear();
        }//end ClearText
    }
}
