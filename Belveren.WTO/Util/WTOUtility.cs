using System;
using Belveren.Platform.Util;
using Belveren.WTO.Persistence;
using System.Reflection;
using System.Configuration;
using System.Web;
using System.Net;
using Belveren.WTO.Globalization;
namespace Belveren.WTO.Util
{
    /// <remarks> 
    ///The WTOUtility class provides certain helper methods across the application
    /// </remarks>
    public class WTOUtility
    {

        //Since all the methods are static , there shouldnt be any instances of this class
        private WTOUtility() { }

        /// <summary>
        /// Get the Server Name and Port Number for the Login URL
        /// </summary>
        /// <returns>Login URL</returns>
        public static string GetLoginUrl()
        {
            // Needs a current request: outside one, HttpContext.Current is null and this throws.
            string serverPort = HttpContext.Current.Request.ServerVariables["SERVER_PORT"].ToString();
            string requestedUrl = HttpContext.Current.Request.ServerVariables["URL"].ToString();
            // The host is this machine's DNS name, not the one the client used, and the scheme is
            // always http.
            string serverName = System.Net.Dns.GetHostName();
            requestedUrl = requestedUrl.Substring(0, requestedUrl.LastIndexOf("/")) + "/Login.aspx";
            requestedUrl = "http://" + serverName + ":" + serverPort + requestedUrl;
            return requestedUrl;

        }

        /// <summary>
        /// Get the Application Version from the Executing Assemblies
        /// </summary>
        /// <returns>Application Version</returns>
        public static string GetApplicationVersion()
        {
           // This is the version of the assembly holding this class, not of the assembly that
           // calls it.
           Version applicationVersion = Assembly.GetExecutingAssembly().GetName().Version;
            return applicationVersion.ToString();
        }

        /// <summary>
        /// Checks whether the given value has more than the allowed number of decimal places
        /// </summary>
        /// <param name="valueToCheck"></param>
        /// <returns></returns>
        public static bool MoreThanValidDecimalPlaces(double valueToCheck)
        {
            // The limit is fixed at three places. The invariant format always writes "." and drops
            // trailing zeros, so 1.2345 gives true and 1.2300 counts as 1.23, giving false. A
            // whole number has no point and gives false.
            int totalDecimalPlaces = 3;
            bool hasExceededLimit = false;
            string valueText = valueToCheck.ToString("0.####################", System.Globalization.CultureInfo.InvariantCulture);
            int decimalPointPosition = valueText.IndexOf(".");            
            if (decimalPointPosition >= 0)
            {
                string decimalPortion = valueText.Substring(decimalPointPosition + 1);             
                hasExceededLimit = decimalPortion.Length > totalDecimalPlaces ? true : false;           
            }
            return hasExceededLimit;
        }

		/// <summary>
		/// returns the TORStatus text based on the given status
		/// </summary>
		/// <param name="status"></param>
		/// <returns></returns>
        public static string GetTORStatusForDisplay(Constants.TimeoffStatus status)
        {
			var _resourceHelper = GetGlobalizationHelper(); // Added to support proper multi-lingual messages
            string resolvedStatus = string.Empty;
            // A status not listed gives an empty string.
            switch (status)
            {
                case Constants.TimeoffStatus.Saved:
                case Constants.TimeoffStatus.Unsubmitted:
                case Constants.TimeoffStatus.Withdrawn:
					resolvedStatus = _resourceHelper.GetUIString("NotSubmitted");
                    break;
                case Constants.TimeoffStatus.Resubmitted:
                case Constants.TimeoffStatus.Submitted:
					resolvedStatus = _resourceHelper.GetUIString("Submitted");
                    break;
                case Constants.TimeoffStatus.Approved:
					resolvedStatus = _resourceHelper.GetUIString("Approved");
                    break;
                case Constants.TimeoffStatus.Rejected:
					resolvedStatus = _resourceHelper.GetUIString("Rejected");
                    break;
                    
            }
			return resolvedStatus;
        }
		
		private static GlobalizationHelper GetGlobalizationHelper()
		{
			// Outside a request HttpContext.Current is null, so the helper is made without the
			// browser's languages.
			return (HttpContext.Current == null) ? new GlobalizationHelper() : new GlobalizationHelper(HttpContext.Current.Request.UserLanguages);
		}

        /// <summary>
        /// Gets current <b>AuthenticationMode</b> from web.config file.
        /// </summary>
        /// <returns><b>AuthenticationMode</b></returns>
        public static System.Web.Configuration.AuthenticationMode GetAuthenticationMode()
        {
            // The enum's zero value, returned when the section is missing or reading it fails.
            System.Web.Configuration.AuthenticationMode authMode = new System.Web.Configuration.AuthenticationMode();

            try
            {
               
                Object authenticationConfigSection = ConfigurationSettings.GetConfig(@"system.web/authentication");

                if (authenticationConfigSection != null)
                {
                    Type systemWebConfigureType = authenticationConfigSection.GetType();
                    // Mode is read by reflection as a non-public instance property. If it is not
                    // found, propertyInfo is null and the exception is caught below, leaving the
                    // default.
                    PropertyInfo propertyInfo = systemWebConfigureType.GetProperty("Mode", BindingFlags.Instance | BindingFlags.NonPublic);
                    authMode = (System.Web.Configuration.AuthenticationMode)propertyInfo.GetValue(authenticationConfigSection, null);
                }
            }
            catch (Exception)
            {

            }

            return authMode;
        }

        /// <summary>
        /// Gets user name without domain name.
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public static string GetUserNameWithoutDomain(string userName)
        {
            return userName.Substring(userName.LastIndexOf(@"\") + 1);
        }
    }
}
