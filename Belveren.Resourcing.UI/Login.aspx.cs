/*
 * Collects a user name and password, checks them through CustomIdentity, and on success issues a
 * forms-authentication cookie before redirecting. Page_Load decides whether to show the login-as
 * hint, fills the localized text and any remembered credentials on the first request, and then
 * branches on the authentication-method preference. With "Windows", the server's logon user is
 * authorized at once, without the form; with "BuiltIn", nothing happens until the button is
 * clicked. Authorize writes the ticket that Global decrypts on later requests, and it picks the
 * target page, sending the user to the license page whenever the license does not validate.
 */
namespace Belveren.Resourcing.UI
{
    using System;
    using System.Data;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    using Belveren.Resourcing.UI.Help;
    using Belveren.Resourcing.UI.Security;
    using Belveren.Resourcing.Util;
    using Belveren.Resourcing.UI.Helper;
    using Belveren.Resourcing.Model;
    using Belveren.Resourcing.Persistence;
    using Belveren.Platform.Util;
    using Belveren.Platform.Web.Controls;
    using Belveren.Resourcing.UI;
    using eWorld.UI;


    /// <summary>
    /// Gathers login details from the user.  The details are then validated.
    /// If the validation is successfull then the user gets redirected to
    /// <see cref="WelcomePage" /> otherwise they stay on this page with an error message.
    /// </summary>
    public class Login : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.TextBox userName;
        protected Belveren.Resourcing.UI.UserControls.PasswordBox password;
        protected System.Web.UI.WebControls.CheckBox chkRememberPassword;

        protected System.Web.UI.WebControls.Literal lblApplicationName;
        protected System.Web.UI.WebControls.Literal lblWelcome;
        protected System.Web.UI.WebControls.Literal lblGuestMessage;
        protected System.Web.UI.WebControls.Literal lblPassword;
        protected Belveren.Platform.Web.Controls.RiButton RiButton1;
        protected System.Web.UI.WebControls.Literal lblUserName;
        protected System.Web.UI.WebControls.Literal lblGuestUser;
        protected System.Web.UI.WebControls.Literal GuestLogin;
        protected System.Web.UI.WebControls.Literal GuestPassword;
        protected System.Web.UI.WebControls.Literal lblGuestPassword;


        protected Belveren.Resourcing.UI.UserControls.TopCap TopCap1;

        protected Belveren.Resourcing.UI.UserControls.MessageArea Message1;
        protected Belveren.Resourcing.UI.UserControls.FinePrint FinePrint;


        protected System.Web.UI.WebControls.Table LoginAsMessage;

        public static string URL()
        {
            return "Login.aspx";
        }

        private void Page_Load(object sender, System.EventArgs e)
        {
            // The lookup for "admin" yields no Authentication record when that user does not
            // exist.
            Belveren.Resourcing.Model.User guestUser  = UserRepository.FindByUserName("admin");
            Authentication auth = null;
            if (guestUser != null)
            {
                auth = AuthenticationRepository.FindByUserId(guestUser.Identity.ToString());
            }
            // The hint stays visible only when the "admin" record exists and its stored password
            // equals "password" exactly; in every other case it is hidden.
            if (auth == null || !auth.Password.Equals("password"))
            {
                LoginAsMessage.Visible = false;
            }

            // Localized text and the remembered values are applied only on the first request, so a
            // postback does not overwrite what the user typed.
            if(!this.Page.IsPostBack) 
            {	
                GlobalizationHelper gbh = new GlobalizationHelper(this);
                
                lblApplicationName.Text = gbh.GetString("ResourceManagement");
                lblWelcome.Text = gbh.GetString("Welcome");
                lblGuestMessage.Text = gbh.GetString("GuestMessage");
 
                lblGuestUser.Text = gbh.GetString("LabelUser");
                lblGuestPassword.Text = gbh.GetString("LabelPassword");
                GuestLogin.Text = gbh.GetString("GuestUser");
                GuestPassword.Text = gbh.GetString("GuestPassword");
 

                TopCap1.Title = gbh.GetString("LabelLogIn");
                lblUserName.Text = gbh.GetString("UserName");
                lblPassword.Text = gbh.GetString("Password");

                chkRememberPassword.Text = gbh.GetString("RememberPassword");

                // The four images cover the off, disabled, hover and pressed states of the submit
                // button.
                RiButton1.ImageUrl = gbh.GetString("ImageSubmitButtonOff");
                RiButton1.ImageUrlDisabled = gbh.GetString("ImageSubmitButtonDisabled");
                RiButton1.ImageUrlOver = gbh.GetString("ImageSubmitButtonOver");
                RiButton1.ImageUrlPressed = gbh.GetString("ImageSubmitButtonOn");

                // Check for the cookie presence for login details, and set page if they are found
                HttpCookie authCookie = Request.Cookies["authCookie"];
                // This cookie is separate from the forms-authentication cookie; the box is ticked
                // only when "Remember" is exactly "true", so the cleared cookie written on an
                // unticked login fills in empty fields.
                if (authCookie != null)
                {
                    userName.Text = authCookie["UserName"];
                    password.Text = authCookie["Password"];
                    chkRememberPassword.Checked = "true".Equals(authCookie["Remember"]);
                }

                FinePrint.ApplicationName = gbh.GetString("ResourceManagement");
                FinePrint.CompanyName = gbh.GetString("Copyright");
            }

            // Runs on every load, including postbacks, after the first-request setup above.
            switch(SystemPreference.AuthenticationMethod.Value) 
	        {
	            case "Windows" : 
	                string logonUser = Request.ServerVariables["LOGON_USER"];
                    // An empty LOGON_USER means IIS passed the request through without Windows
                    // authentication.
                    if (logonUser.Equals(string.Empty))
		            {
			            throw new Exception("You are not authenticated.  This error message is usually caused by an IIS mis-configuration.  IIS should be configured to only allow 'Integrated Windows authentication', all other forms of authentication must be disabled.");
		            }
		            // Authorize ends the response with its redirect, so nothing after this point
		            // runs for Windows logins.
		            this.Authorize(logonUser);
	                break; 
	            // Built-in logins are completed by RiButton1_Click when the form is posted.
	            case "BuiltIn": 
	                break; 
	            default: 
	                // Any other preference value stops every page load with an exception.
	                throw new Exception("Unrecognised authentication method");
	        }
        }


        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.RiButton1.Click += new System.Web.UI.ImageClickEventHandler(this.RiButton1_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }


		/// <summary>
		/// The ticket carries only the user name; Global decrypts it on each later request and
		/// builds a CustomPrincipal from that name.
		/// </summary>
		private void Authorize(string userName)
		{
            // Create a persistent ticket
            FormsAuthenticationTicket authTicket = new FormsAuthenticationTicket(userName,true,1);

            // Encrypt the ticket
            string encryptedTicket = FormsAuthentication.Encrypt(authTicket);

            // Create a cookie with name as FormsAuthentication.FormsCookieName.
            // Add the ecnrypted ticket to the cookie
            HttpCookie authCookie = new HttpCookie(FormsAuthentication.FormsCookieName, encryptedTicket);

            // Add the forms authentication cookie to the Cookies collection
            Response.Cookies.Add(authCookie);
            
            // Decide page to redirect to
            string returnUrl = Request["ReturnUrl"];
            // A missing ReturnUrl, or one that UrlValidation.IsLocal rejects, falls back to the
            // welcome page.
            if (returnUrl == null || !UrlValidation.IsLocal(returnUrl))
            {
                returnUrl = WelcomePage.URL();
            }
            // Checked after the return URL is chosen, so an invalid license overrides it; the
            // license page is exempt from Global's license check, so the user can still reach it.
            if (LicenceIsNotValid())
            {
                returnUrl = LicenseKeyPage.URL();
            }
            // Redirect
            Response.Redirect(returnUrl, true);
        }

        /// <summary>
        /// Returns true when validation fails, logging the failure; ResetCache runs first so a
        /// newly replaced license file is used.
        /// </summary>
        private bool LicenceIsNotValid()
        {
            // Ensure that we have the correct license information
            ResourcingLicense.ResetCache();

            // check license valid
            ResourcingLicense license = new ResourcingLicense();
            ValidationResult vr = license.ValidateLicense();
            if (vr.IsNotValid)
            {
                BelverenLogger.Debug(this, "License Exception! License does not allow use of this version of Belveren Web Resource.");
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// The only login path for built-in authentication; it runs after Page_Load has filled the
        /// form.
        /// </summary>
        private void RiButton1_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            CustomIdentity identity = new CustomIdentity(userName.Text, password.Text);
            if (identity.IsAuthenticated)
            {
                if (chkRememberPassword.Checked == true)
                {
                    // Make cookie last for a year
                    System.DateTime now = System.DateTime.Now;
                    // Exactly 365 days, so a login made now expires on the same date next year
                    // unless a leap day falls in between.
                    System.TimeSpan oneYear = new System.TimeSpan(365,0,0,0,0);
                    HttpCookie authCookie = new HttpCookie("authCookie");
                    authCookie["UserName"] = userName.Text;
                    authCookie["Password"] = password.Text;
                    authCookie["Remember"] = "true";
                    authCookie.Expires = now.Add(oneYear);
                    Response.Cookies.Add(authCookie);
                }
                else
                {
                    // Overwrites any remembered values with empty ones; without an Expires value
                    // it becomes a cookie that lasts only for the browser session.
                    HttpCookie authCookie = new HttpCookie("authCookie");
                    authCookie["UserName"] = "";
                    authCookie["Password"] = "";
                    authCookie["Remember"] = "false";
                    Response.Cookies.Add(authCookie);
                }
                // The credential cookie is added before Authorize so it goes out with the same
                // redirect response.
                this.Authorize(userName.Text);
            }
            else
            {
                Message1.Visible = true;
                // Appends to any text already in the message area rather than replacing it.
                Message1.Text += identity.AuthenticationMessage;
            }
        }
    }
}
