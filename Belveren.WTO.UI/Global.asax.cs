/*
 * Handles application-wide request events. It configures log4net when the application object is
 * built and sets each request's thread culture from the browser's first preferred language. During
 * authentication it issues forms tickets to Windows users and checks licensing. A request is sent
 * to the license key page when the license folder does not hold exactly one license file or when
 * the license does not validate. Unhandled errors are logged, then sent to the script-attack page
 * or the fatal error page.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.Configuration;
using System.Threading;
using System.Globalization;

using Belveren.WTO.Util;
using Belveren.Platform.Util;
using Belveren.WTO.UI.Helper;

namespace Belveren.WTO.UI {
    public class Global : System.Web.HttpApplication {

        private System.ComponentModel.IContainer components = null;

        public Global()
        {
            InitializeComponent();
            // The log config path comes from the AppDomain base directory rather than from a
            // request, because no request exists yet while the constructor runs.
            FileInfo fileInfo = new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Belveren.WTO.UI.log.Config"));
            log4net.Config.DOMConfigurator.Configure(fileInfo);
        }

        protected void Application_Start(Object sender, EventArgs e) {
            // Stores a constant string in application state once, at startup, rather than on every
            // request.
            Application["ComponentArtWebUI_AppKey"] = "This edition of ComponentArt Web.UI is licensed for Belveren Exempt Time Tracking application only.";
      }

        protected void Session_Start(Object sender, EventArgs e) {
        }

        protected void Application_BeginRequest(Object sender, EventArgs e){
            string[] userLanguages = Request.UserLanguages;
            if(userLanguages != null && userLanguages.Length > 0) {
                // For a header entry such as "en-US;q=0.8", splitting on ';' and trimming gives
                // "en-US". CreateSpecificCulture then turns a neutral tag such as "fr" into a
                // specific culture. Only CurrentCulture is changed, not CurrentUICulture.
                string language = userLanguages[0].Split(';')[0].Trim();
                // An unknown language tag throws ArgumentException. The exception is swallowed, so
                // the thread keeps its existing culture.
                try {
                    CultureInfo cultureInfo = CultureInfo.CreateSpecificCulture(language);
                    Thread.CurrentThread.CurrentCulture = cultureInfo;
                } catch (ArgumentException) {
                }
            }
        }

        protected void Application_EndRequest(Object sender, EventArgs e){
        }

        protected void Application_AuthenticateRequest(Object sender, EventArgs e) {
            UserAuthentication auth = new UserAuthentication();
            if (auth.GetAuthenticationMode() == AuthenticationMode.Windows) {
                this.AuthenticateAndRedirectWindows();
            }
            // Excluded paths skip the license check, so the license key page, the login page and
            // static resources can load without being redirected in a loop.
            if(this.RequestIsExcludedFromLicencing() == false) {
                if (this.CheckForSingleLicenceFile() == false) {
                    BelverenLogger.Debug(this,"License File not found or multiple license files exisits.");
                    // The true argument ends the response, so the ValidateLicense call below is
                    // not reached once the file check fails.
                    Response.Redirect(LicenseKeyPage.URL(), true);
                }
                WTO.Util.WTOLicense licenseUtil = new Belveren.WTO.Util.WTOLicense();
                ValidationResult validationResult = licenseUtil.ValidateLicense();
                if (validationResult.IsNotValid) {
                    BelverenLogger.Debug(this,"License is not valid.");
                    Response.Redirect(LicenseKeyPage.URL(), true);
                }
            }
        }

        private void AuthenticateAndRedirectWindows() {
            HttpCookie authenticationTicket = this.Context.Request.Cookies[FormsAuthentication.FormsCookieName];
            FormsAuthenticationTicket ticket = null;
            if(authenticationTicket != null) {
                try {
                    // If decryption fails, the error is logged and the ticket stays null, so the
                    // request is handled as if no cookie had been sent.
                    ticket = FormsAuthentication.Decrypt(authenticationTicket.Value);
                } catch(Exception e) {
                    BelverenLogger.Fatal(this, "Error attempting to decrypt authentication ticket.", e);
                }
            }
            // Only a missing or expired ticket starts a Windows sign-in. Requests already on the
            // user-not-found page are skipped, so they are not redirected to themselves.
            if(ticket == null || ticket.Expired) {
                if(!Request.Path.EndsWith(WinAuthUserNotFound.URL())){
                    FormsAuthentication.Initialize();
                    string userName = Request.ServerVariables["LOGON_USER"];
                    // LOGON_USER is empty when IIS did not authenticate the request with Windows
                    // credentials.
                    if(userName.Length == 0) {
                        // 2 - IIS may not be configured for Windows authentication.
                        // Take the user to the login page so an IIS Integrated Authentication wizard will show.
                        Response.Redirect(WinAuthUserNotFound.URL("IISMisconfiguration"));
                        return;
                    }
                    // The domain part is removed before lookup, so the repository is searched by
                    // the bare user name.
                    userName = WTOUtility.GetUserNameWithoutDomain(userName);
                    WTO.Model.User user = WTO.Persistence.UserRepository.FindByUserName(userName);
                    if(user != null) {
                        // Creates a persistent ticket using BasePage.CookieTimeOut. The cookie is
                        // added to the response before the redirect so the browser stores it.
                        ticket = new FormsAuthenticationTicket(userName, true, WTO.UI.BasePage.CookieTimeOut);
                        string encryptedTicket = FormsAuthentication.Encrypt(ticket);
                        authenticationTicket = new HttpCookie(FormsAuthentication.FormsCookieName, encryptedTicket);
                        Response.Cookies.Add(authenticationTicket);
                        // 1 - a valid user was found.  Send the user to say Hello.
                        Response.Redirect(Login.URL());
                    } else {
                        // 2 - No valid user found. User may not be partner user redirect with warning message
                        Response.Redirect(WinAuthUserNotFound.URL());
                    }
                }
            }
        }

        /// <summary>
        /// Check whether the application request is excluded from checking to see if it requires a valid licence.
        /// </summary>
        /// <returns>True if the request is excluded; false if the request needs to have a valid license.</returns>
        private bool RequestIsExcludedFromLicencing() {
            // The IndexOf tests match anywhere in the path. For example, any path containing
            // "log", such as one under a "catalog" folder, is also excluded from licensing.
            return (
                this.Request.Path.EndsWith(Login.URL())                     || 
                this.Request.Path.EndsWith(LicenseKeyPage.URL())            || 
                this.Request.Path.EndsWith(".css")                          ||
                this.Request.Path.IndexOf("images") != -1                   ||
                this.Request.Path.IndexOf("log") != -1                      ||
                this.Request.Path.IndexOf("scripts") != -1                  ||
                this.Request.Path.IndexOf("Resources") != -1                ||
                this.Request.Path.EndsWith(FatalError.URL())                ||
                this.Request.Path.EndsWith("Forbidden.aspx")                ||
                this.Request.Path.EndsWith("Default.htm")                   ||
                this.Request.Path.EndsWith("PageNotFound.aspx")             ||
                this.Request.Path.EndsWith("RegisterInstallation.aspx")     ||
                this.Request.Path.EndsWith(WinAuthUserNotFound.URL())       ||
                this.Request.Path.IndexOf(WinAuthUserNotFound.URL()) >= 0
                );
        }

        protected void Application_Error(object sender, EventArgs e) {
            Exception ex = (Exception)Server.GetLastError();
            BelverenLogger.Error(sender, ex.Message, ex);

            Type exceptionType = (ex.GetType());
            // The type comparison is exact, so subclasses of HttpRequestValidationException do not
            // take this branch. The raw URL is saved in session before the redirect.
            if (exceptionType.Equals(typeof(HttpRequestValidationException))) {
                this.Session["RequestURL"] = this.Request.RawUrl;
                this.Response.Redirect(Server.UrlEncode(ScriptAttack.URL()));
                return;
            } else {
                    // If there is an inner exception, the redirect happens unless that inner
                    // exception is a FileNotFoundException. Otherwise it happens unless the error
                    // is an HttpException with code 404. For example, a plain 404 with no inner
                    // exception is logged but not redirected.
                    if (ex.InnerException != null ? !ex.InnerException.GetType().Equals(typeof(FileNotFoundException))
                            : !(ex is HttpException && ((HttpException)ex).GetHttpCode() == 404)) {
                        // The referrer's path becomes the redirectTo value, which the fatal error
                        // page can use for its back button.
                        this.Response.Redirect(this.Request.UrlReferrer != null ? FatalError.URL(this.Request.UrlReferrer.AbsolutePath) : FatalError.URL());
                    }
            }
        }

        protected void Session_End(Object sender, EventArgs e) {
        }

        protected void Application_End(Object sender, EventArgs e) {
        }

        #region Handle Licence File location
        #region Fields
        /// <summary>
        /// Exactly one license file is required. Zero files or two or more files both fail the
        /// check.
        /// </summary>
        private bool CheckForSingleLicenceFile() {
            bool valid = true;
            string[] files = GetFiles(this.PhysicalLicenseLocation, "*.lic", "lic");
            if(files.Length == 0 || files.Length > 1) {
                valid = false;
            }
            return valid;
        }
        private string PhysicalLicenseLocation {
            get {
                // Resolves to a "license" folder under the physical root of the application.
                return Path.Combine(Request.MapPath(Request.ApplicationPath), "license");
            }
        }
        #endregion
        #region Get File List
        private string[] GetFiles(string directory, string pattern,string ext) {
            string[] files = System.IO.Directory.GetFiles(directory, pattern);
            ArrayList fileList = new ArrayList();
            foreach(string file in files) {
                // The "*.lic" pattern can also match longer extensions that begin with "lic". This
                // EndsWith filter keeps only names that really end in the given extension.
                if(file.EndsWith(ext)) {
                    fileList.Add(file);
                }
            }
            return (string[]) fileList.ToArray(typeof(string));
        }
        #endregion
        #endregion
        #region Web Form Designer generated code
        private void InitializeComponent() {    
            this.components = new System.ComponentModel.Container();

        }
        #endregion
    }
}
