/*
 * Signs users in, either from a Windows logon name taken from the server variables or from a user
 * name and password checked by WTOSecurity, and sends them on to a start page. Every path ends in
 * Authorize. Outside Windows mode it writes a forms ticket cookie; it then marks the session as
 * logged in, sets the system's first-login flag, gathers the user's enabled permission action
 * strings into Session["Permissions"] and redirects. Authorize reads the first-login flag from
 * ViewState, which Page_Load stores on the first request and ViewState carries into postbacks. A
 * first visit also ends any existing sign-in and session, restores remembered credentials, shows
 * the logout reason and expires filter panel cookies.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Web;
using System.Web.Security;
using Belveren.WTO.Globalization;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Belveren.WTO.Util;
using Belveren.Platform.Util;
using Belveren.WTO.UI.Helper;
using Belveren.WTO.UI.UserControls;
using Belveren.WTO.Security;
using Page = System.Web.UI.Page;
using System.Web.UI.WebControls;
using Belveren.Platform.Web.Controls;
using log4net;
using Control = System.Web.UI.Control;

namespace Belveren.WTO.UI
{
    public class Login : Page
    {
        #region Private Member Variables

        /// <summary>
        /// Logger for debug traces of the page load and login click.
        /// </summary>
        private static readonly ILog log1 = LogManager.GetLogger(typeof(Login));
        protected System.Web.UI.WebControls.Literal LblApplicationName;
        protected System.Web.UI.WebControls.Literal LblWelcome;
        protected System.Web.UI.WebControls.Literal LblGuestMessage;
        protected System.Web.UI.WebControls.Literal LblUserName;
        protected System.Web.UI.WebControls.Literal LblPassword;
        protected System.Web.UI.WebControls.Literal LblGuestPassword;
        protected System.Web.UI.WebControls.Literal LblGuestUser;
        protected System.Web.UI.WebControls.CheckBox chkRememberPassword;
        protected System.Web.UI.WebControls.Label LblMotto;
        protected TopCap TopCap1;
        protected TextBox TbxUserName;
        protected Belveren.WTO.UI.UserControls.PasswordBox TbxPassword;
        protected Belveren.WTO.UI.UserControls.MessageArea MsgError;
        protected System.Web.UI.WebControls.Label LblLogoutMessage;
        protected System.Web.UI.WebControls.Literal GuestLogin;
        protected System.Web.UI.WebControls.Literal GuestPassword;
        protected System.Web.UI.HtmlControls.HtmlTableRow AdministratorsLabel;
        protected Literal LtPageTitle;
        protected RiButton BtnLogin;
        #endregion

        #region Static Methods

        public static string URL()
        {
            return "Login.aspx";
        }

        #endregion

        /// <summary>
        /// Asks UserAuthentication for the configured mode; both the Windows path and the forms
        /// ticket step depend on this value.
        /// </summary>
        private System.Web.Configuration.AuthenticationMode ReturnAuthenticationMode()
        {
            UserAuthentication userAuthentication = new UserAuthentication();
            return userAuthentication.GetAuthenticationMode();
        }

        /// <summary>
        /// Runs on every request, before anything else in Page_Load. In Windows mode it stores the
        /// first-login flag and calls Authorize with the domain-stripped logon name, so the user is
        /// redirected at once when permissions are found.
        /// </summary>
        private void RedirectUserForWindows()
        {
            System.Web.Configuration.AuthenticationMode mode = ReturnAuthenticationMode();
            if (mode == System.Web.Configuration.AuthenticationMode.Windows)
            {
                var userName=WTOUtility.GetUserNameWithoutDomain(Request.ServerVariables["LOGON_USER"]);
                SystemInformation systemInformation = SystemRepository.FindSystemInformation();

                if (systemInformation.LoggedIn.Equals(null) == false && systemInformation.LoggedIn == 1)
                {
                    AdministratorsLabel.Visible = false;
                }
                // ViewState["LogedIn"] holds 0 or the stored flag. Authorize casts it to int, so
                // it must be set before Authorize runs.
                this.ViewState["LogedIn"] = systemInformation.LoggedIn.Equals(null) == true ? 0 : systemInformation.LoggedIn;
                Authorize(userName);
            }
        }

        #region Page Events

        /// <summary>
        /// Sign-out and Session.Abandon happen only on the first GET, before any login attempt on
        /// this page, so an earlier sign-in does not carry over.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            RedirectUserForWindows();
            if (Page.IsPostBack == false)
            {
                SetTextInPage();
                FormsAuthentication.SignOut();
                Session.Abandon();
                log1.Debug("in page load event");
                // When the remember-me cookie is present, it refills the user name and the
                // password box's value attribute. The checkbox is ticked only when the stored user
                // name is non-empty, since an unticked login writes empty values.
                HttpCookie authCookie = Request.Cookies["ETTauthCookie"];
                if (authCookie != null)
                {
                    TbxUserName.Text = authCookie["ETTUserName"];
                    TbxPassword.Attributes.Add("value", authCookie["ETTPassword"]);
                    chkRememberPassword.Checked = TbxUserName.Text.Equals(String.Empty) ? Convert.ToBoolean(0) : Convert.ToBoolean(1);
                }
                SystemInformation systemInformation = SystemRepository.FindSystemInformation();

                if (systemInformation.LoggedIn.Equals(null) == false && systemInformation.LoggedIn == 1)
                {
                    AdministratorsLabel.Visible = false;
                }
                ViewState["LogedIn"] = systemInformation.LoggedIn.Equals(null) == true ? 0 : systemInformation.LoggedIn;
                ShowLogOutMessage();
                RemoveAllFilterPanelCookies();
            }
			
            //Get Log on User
            string userName = Request.ServerVariables["LOGON_USER"];
            if (userName.Equals(String.Empty) == false)
            {
                Authorize(userName);
            }
        }

        /// <summary>
        /// Matches every cookie whose name contains "STATE_" anywhere. The cookies are collected
        /// first and changed afterwards, because the loop indexes Request.Cookies, which Add also
        /// changes.
        /// </summary>
        private void RemoveAllFilterPanelCookies()
        {
            ArrayList cookiesToRemove = new ArrayList(2);
            for (int i = 0; i <= Request.Cookies.Count - 1; i++)
            {
                HttpCookie cookie = Request.Cookies[i];
                if (cookie.Name.IndexOf("STATE_") >= 0)
                {
                    cookiesToRemove.Add(cookie);
                }
            }
            foreach (HttpCookie cookie in cookiesToRemove)
	        {
                // Each cookie is expired one day back and sent in the response. A startup script
                // keyed by the cookie name then calls RemoveCookie with that name on the client.
                cookie.Expires = DateTime.Now.AddDays(-1);
                Request.Cookies.Add(cookie);
            	Response.Cookies.Add(cookie);
                Page.RegisterStartupScript(cookie.Name, "<script language='javascript'>RemoveCookie('" + cookie.Name + "')</script>");
		    }
        }
        //Method that displays what logout message is to be shown if the user clicked on logout 
        private void ShowLogOutMessage()
        {
            Constants.LogOutReason logoutReason;
            string message = string.Empty;
            try
            {
            	// if user clicked logout link button
            	// we shall have the logout message
                logoutReason = (Constants.LogOutReason)Convert.ToByte(Request.Params["logout"].ToString());
                switch ((int)logoutReason)
                {
                    case (int)Constants.LogOutReason.SessionExpired:
                        message = "SessionExpired";
                        break;
                    case (int)Constants.LogOutReason.UserAction:
                        message = "UserAction";
                        break;
                    case (int)Constants.LogOutReason.PermissionChange: 
                        message = "PermissionChange";
                        break;
                }
                GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
                MsgError.Content = Belveren.WTO.UI.UserControls.MessageArea.MessageType.Information;
                MsgError.Text = globalizationHelper.GetValidationString(message);
            }
            catch
            {
                MsgError.Text = string.Empty;
            }
        }
        #endregion

        #region Overridden Methods

        /// <summary>
        /// The user name box is limited to 254 characters, set after base initialization.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
            TbxUserName.MaxLength = 254;
        }

        private void InitializeComponent()
        {
            this.BtnLogin.Click += new System.Web.UI.ImageClickEventHandler(this.BtnLogin_Click);
            this.ID = "form1";
            this.Load += new System.EventHandler(Page_Load);
        }

        #endregion

        #region Helper Methods
        /// <summary>
        /// method to redirect users to Login/Redirect page.
        /// </summary>
        /// <param name="userName">user Name.</param>
        /// 
        private void Authorize(string userName)
        {
            // Outside Windows mode, a persistent forms ticket lasting BasePage.CookieTimeOut is
            // encrypted into the forms cookie; in Windows mode no cookie is written.
            System.Web.Configuration.AuthenticationMode mode = ReturnAuthenticationMode();
            if (mode != System.Web.Configuration.AuthenticationMode.Windows)
            {
                FormsAuthentication.Initialize();
                FormsAuthenticationTicket authenticationTicket = new FormsAuthenticationTicket(userName, true, BasePage.CookieTimeOut);
                string encryptedTicket = FormsAuthentication.Encrypt(authenticationTicket);
                HttpCookie authenticationCookie = new HttpCookie(FormsAuthentication.FormsCookieName, encryptedTicket);
                Response.Cookies.Add(authenticationCookie);
            }
            Session["IsLoggedIn"] = true;

            //Intial Setup if First Time User Logs In, then system information should get LoggedIn =0 and Root/NonRoot user gets logged
            //Once the User gets LoggedIn Status should be 1
            //The Hidden Panel in Login page will be hidden
            int loggedIn = (int)ViewState["LogedIn"];
            // The first successful login system-wide saves LoggedIn = 1, which hides the
            // administrators row on later visits to this page.
            if (loggedIn == 0)
            {
                SystemInformation systemInformation = SystemRepository.FindSystemInformation();
                systemInformation.LoggedIn = 1;
                BaseRepository.Save(systemInformation);
            }
            //Need FindByUserName() to get the userID
            User user = UserRepository.FindByUserName(userName);
            //Need FindByUserId() from UserPermissionTypeAssociationRepository to get all the permissions assigned to the user
            UserPermissionTypeAssociation[] userPermissionTypeAssociationArray = UserPermissionTypeAssociationRepository.FindByUserId(user.Identity.ToString());
            //go through the resulting userPermissionTypeAssociation list, pulling out the ActionStrings from each and appending them to the session string variable with pipes delineating them.
            string actionStrings = string.Empty;
            // Disabled permission types are skipped. For each pipe-separated piece of an enabled
            // type's ActionString that is not yet in the accumulated text, that type's whole
            // ActionString plus a pipe is appended. The check uses IndexOf, so it also matches
            // substrings.
            for (int i = 0; i < userPermissionTypeAssociationArray.Length; i++)
            {
              UserPermissionTypeAssociation userPermissionTypeAssociation = userPermissionTypeAssociationArray[i];
                
              if(userPermissionTypeAssociation.PermissionType.Enabled)
              {
              //before appending to session variable however, first check to see if the actionString already exists inside the session variable
                string[] actionStringArray = userPermissionTypeAssociation.PermissionType.ActionString.Split('|');
                foreach(string actionString in actionStringArray)
                {
                    if ((actionString.Length > 0) && (actionStrings.IndexOf(actionString) < 0))
                    {
                        actionStrings = actionStrings + userPermissionTypeAssociation.PermissionType.ActionString + "|";
                    }
                }
              }
            }
            // With no action strings there is no redirect: the user stays on this page with the
            // no-permission message, although Session["IsLoggedIn"] was already set above.
            if (actionStrings.Length == 0)
            {
                GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
                MsgError.Text = globalizationHelper.GetValidationString("AuthFailedNoPermission");
                return;
            }
            //if there is an extra pipe at the end, then chop it off
            int end = actionStrings.LastIndexOf("|");
            if (end >= 0)
            {
                actionStrings = actionStrings.Remove(end, 1);
            }

            Session["Permissions"] = actionStrings;
            // ReturnUrl is used when it is local, otherwise the Redirect page. The root user
            // always goes to the user list, and an invalid licence overrides both and sends the
            // user to the licence key page.
            string redirectPage = Request["ReturnUrl"];

            if(redirectPage == null || !UrlValidation.IsLocal(redirectPage))
                redirectPage = Redirect.URL();
            if(userName.Equals("root"))
                redirectPage = UserListPage.URL();
            if (LicenceIsNotValid())
            {
                redirectPage = LicenseKeyPage.URL();
            }
            // The true argument ends the request here.
            Response.Redirect(redirectPage,true);

        }
        #endregion

        #region LicenseKeyExat
        /// <summary>
        /// Clears the cached licence first, so every login validates the licence afresh.
        /// </summary>
        private bool LicenceIsNotValid()
        {
            WTOLicense.ResetCache();
            WTOLicense license = new WTOLicense();
            ValidationResult licenseStatus = license.ValidateLicense();

            if (licenseStatus.IsNotValid)
            {
                BelverenLogger.Debug(this, "License Exception! License does not allow use of this version of Belveren Web Resource.");
                return true;
            }
            return false;
        }
        #endregion

        #region Set Text in controls

        /// <summary>
        /// This Method creates a GlobalizationHelper object
        /// </summary>
        /// <returns></returns>
        private GlobalizationHelper GetGlobalizationHelper()
        {
            // Without an HttpContext the helper uses its default language; otherwise it follows
            // the browser's accepted languages.
            if (HttpContext.Current == null)
                return (new GlobalizationHelper());
            else
                return (new GlobalizationHelper(HttpContext.Current.Request.UserLanguages));
        }


        private void SetTextInPage()
        {
            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
            LblApplicationName.Text = globalizationHelper.GetUIString("TitleProductName");
            LblMotto.Text = globalizationHelper.GetUIString("LabelMotto");
            LblGuestUser.Text = globalizationHelper.GetUIString("LogInLabelAdmin");
            LblGuestPassword.Text = globalizationHelper.GetUIString("LogInPasswordAdmin");
            LblUserName.Text = globalizationHelper.GetUIString("LogInLabelUserName");
            LblPassword.Text = globalizationHelper.GetUIString("LogInLabelPassword");
            chkRememberPassword.Text = globalizationHelper.GetUIString("LogInLabelRemeber");
            LblWelcome.Text = globalizationHelper.GetUIString("LogInAdmin");
            TopCap1.Title = globalizationHelper.GetUIString("LogInTitle");

            // The page title literal is looked up by id and wrapped in a title tag; when it is
            // absent, the title is left alone.
            Literal tempTitleTag = (Literal)this.FindControl("LtPageTitle");
            if (tempTitleTag != null)
            {
                tempTitleTag.Text = "<title>" + globalizationHelper.GetUIString("TitleProductName") + "</title>";
            }
        }

        #endregion

        #region Event Handlers

        private void BtnLogin_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            log1.Debug("in the button click event");
            // Both boxes must be non-blank after trimming, but the untrimmed text is what goes to
            // WTOSecurity.Authenticate.
            if (TbxUserName.Text.Trim().Equals(String.Empty) == false && TbxPassword.Text.Trim().Equals(String.Empty) == false)
            {

                WTOSecurity wtoSecurity = WTOSecurity.Authenticate(TbxUserName.Text, TbxPassword.Text);

                if (wtoSecurity.IsAuthenticated)
                {
                    // With remember-me ticked, the user name and password go into ETTauthCookie,
                    // which expires 365 days from now. Otherwise the cookie is rewritten with
                    // empty values and no expiry, so it lasts only for the browser session.
                    if (chkRememberPassword.Checked)
                    {
                        DateTime currentTime = DateTime.Now;
                        TimeSpan fiftyDays = new TimeSpan(365, 0, 0, 0, 0);
                        HttpCookie authCookie = new HttpCookie("ETTauthCookie");

                        authCookie["ETTUserName"] = TbxUserName.Text;
                        authCookie["ETTPassword"] = TbxPassword.Text;
                        authCookie.Expires = currentTime.Add(fiftyDays);
                        Response.Cookies.Add(authCookie);
                    }
                    else
                    {
                        HttpCookie authCookie = new HttpCookie("ETTauthCookie");
                        authCookie["ETTUserName"] = "";
                        authCookie["ETTPassword"] = "";
                        Response.Cookies.Add(authCookie);
                    }
                    // Authorize receives the user name that WTOSecurity reports, not the typed
                    // text.
                    Authorize(wtoSecurity.UserName);
                }
                else
                {
                    MsgError.Text = wtoSecurity.AuthenticationMessage;
                }
            }
            else
            {
                GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
                MsgError.Text = globalizationHelper.GetValidationString("UserNamePasswordEmpty");
                // Clears the password box's value attribute, so a restored password is not
                // rendered back.
                TbxPassword.Attributes["value"] = "";
            }
        }

        #endregion
    }
}
