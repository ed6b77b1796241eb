namespace Belveren.Resourcing.UI
{
	using System;
	using System.ComponentModel;
    using System.Reflection;
	using System.Threading;
	using System.Web;
    using System.Web.Security;
	using System.Web.SessionState;
    using Belveren.Resourcing.Model;
    using Belveren.Resourcing.Persistence;
    using Belveren.Platform.Util;
    using Belveren.Platform.Model;
    using Belveren.Resourcing.Util;

	public class Global : System.Web.HttpApplication
	{
		private System.ComponentModel.IContainer components = null;
        
		public Global()
		{
			InitializeComponent();
		}
		
		protected void Application_Start(Object sender, EventArgs e)
		{
            // Application-wide key read by the third-party Web UI controls. The text must stay
            // exactly as it is.
            Application["ComponentArtWebUI_AppKey"] =
                "This edition of ComponentArt Web.UI is licensed for the Belveren Resource Management application only.";

            // Check that the assembly's build version number matches that of the database.
            // If this test fails then the dll(s) in the /bin directory of this web application
            // do not match the database.
            SystemInformation sysinfo = SystemRepository.SystemInformation;
            // The build number stored in the database must equal the model assembly's version, and
            // the system identity must equal the fixed string below. Throwing here stops the
            // application from starting.
            string assemblyVersionNumber = Assembly.GetAssembly(typeof(SystemInformation)).GetName().Version.ToString();
            string dbVersionNumber = sysinfo.BuildNumber;
            if(!assemblyVersionNumber.Equals(dbVersionNumber) ||
                !sysinfo.Identity.ToString().Equals("05ac0424-b1de-42b5-9b72-605e38d55e75"))
            {
                throw new Exception("Assembly version number (05ac0424-b1de-42b5-9b72-605e38d55e75-" + assemblyVersionNumber + ") does not match database version (" + sysinfo.Identity.ToString() + "-" + dbVersionNumber + ")");
            }
			
            // Startup also needs the per-instance identity to be set in the database.
            if (sysinfo.InstanceIdentity == null)
			{
				throw new Exception("Unique instance identity has not been initialized");
			}
		}

		protected void Session_Start(Object sender, EventArgs e)
		{
		}

		protected void Application_BeginRequest(Object sender, EventArgs e)
		{
            string[] userLanguages = Request.UserLanguages;
            if (userLanguages != null && userLanguages.Length > 0) 
            {
                try
                {
                    System.Globalization.CultureInfo ci = 
                        System.Globalization.CultureInfo.CreateSpecificCulture(userLanguages[0].Split(';')[0].Trim());
                    Thread.CurrentThread.CurrentCulture = ci;
                }
                catch (ArgumentException)
                {
                    // Unrecognised language tag: keep the default culture.
                }
            }			
		}

		protected void Application_EndRequest(Object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Handle the call to authenticate the given user.
		/// This method should set a valid IPrincipal to define
		/// the current user's identity.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void Application_AuthenticateRequest(Object sender, EventArgs e)
		{
            //Extract the authentication cookie
            string cookieName = FormsAuthentication.FormsCookieName;
            HttpCookie authCookie = Context.Request.Cookies[cookieName];

            //If there is no cookie this request will be                 
            //automatically redirected to the login page. Do not throw an exception.	 
            if (authCookie == null) 
            {
                return;
            }

            //Decrypt the cookie
            FormsAuthenticationTicket authTicket = null;
            try
            {
                authTicket = FormsAuthentication.Decrypt(authCookie.Value);
            }
            catch (Exception ex)
            {
                // A malformed ticket was detected - in all likelihood this has been cause by
                // a membership validation key mismatch between the web farm servers.
                // Log the exception and move on
                BelverenLogger.Fatal(this, "Error attempting to decrypt authentication ticket.", ex);
            }
            
            // Reached when Decrypt threw, or when it returned no ticket.
            if (authTicket == null)
            {
                // Authentication ticket has not been decrypted
                // Nothing to do, the request will be redirected to the login page
                return;                
            }
            
            //Get the User name 
            FormsIdentity authenticatedUserId = new FormsIdentity(authTicket);
			AuthenticatedCustomIdentity identity = new AuthenticatedCustomIdentity(((System.Security.Principal.IIdentity)authenticatedUserId).Name); // Mono's FormsIdentity is no ClaimsIdentity
			// An identity that fails to authenticate raises an error for this request.
			if (!identity.IsAuthenticated)
			{
				throw new Exception(identity.AuthenticationMessage);
			}
			CustomPrincipal principal = new CustomPrincipal(identity);
			//Attach the security principal to the current context.
			Context.User = principal;

            // If the current request is for a page or handler that is included in my list
            // of exceptions, do nothing.
            // Otherwise check that the loaded license is valid.
            if (!RequestIsExcludedFromLicencing())
            {
                // check license valid
                ResourcingLicense license = new ResourcingLicense();
                ValidationResult vr = license.ValidateLicense();
                if(vr.IsNotValid) 
                {
                    BelverenLogger.Debug(this,"License is not valid.");
                    // With endResponse true, the rest of the request is not processed.
                    Response.Redirect( LicenseKeyPage.URL(), true);
                }
            }
		}

        private bool RequestIsExcludedFromLicencing()
        {
            // EndsWith entries match page names at the end of the path. IndexOf entries match the
            // text anywhere in the path, and both are case-sensitive.
            return(
                // Login page
                Request.Path.EndsWith(Login.URL()) ||
                // License key management page
                Request.Path.EndsWith(LicenseKeyPage.URL()) ||
                // css stylesheets
                Request.Path.EndsWith(".css") ||
                // folks who can't see the images don't want be able to get
                // to there system!
                Request.Path.IndexOf("images") != -1 ||
                // includes all log properties files
                Request.Path.IndexOf("log") != -1 ||
                // if they can't see the javascript, nah!
                Request.Path.IndexOf("scripts") != -1 ||
                // include resource (globalisation) files
                Request.Path.IndexOf("Resources") != -1 || 
                // Error page
                Request.Path.EndsWith(FatalError.URL()) ||
                // Logout page
                Request.Path.EndsWith("Logout.aspx") ||
                // Special error pages
                Request.Path.EndsWith("Forbidden.aspx") ||
                Request.Path.EndsWith("SystemError.aspx") ||
                Request.Path.EndsWith("Default.htm") ||
                Request.Path.EndsWith("PageNotFound.aspx")
            );
        }

		protected void Application_Error(Object sender, EventArgs e)
		{
            // Get the last error from the server.
            Exception theError = Server.GetLastError();
            BelverenLogger.Error(sender, theError.Message, theError);          
            // Store the error as a session var so that it can be sent
            // to the fatal error page.
            Session[FatalError.LAST_ERROR_KEY] = theError;
		
		}

		protected void Session_End(Object sender, EventArgs e)
		{
		}

		protected void Application_End(Object sender, EventArgs e)
		{
		}
			
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

    }
}
