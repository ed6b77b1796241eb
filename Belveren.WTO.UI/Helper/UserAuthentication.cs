/*
 * Exposes the configured authentication mode through a Page subclass by delegating directly to
 * WTOUtility.GetAuthenticationMode.
 */
using System.Web;
using System.Security.Principal;
using System.Web.UI;
using System.Web.Configuration;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Belveren.WTO.Security;
using Belveren.WTO.Util;

namespace Belveren.WTO.UI.Helper
{
	public class UserAuthentication: Page
	{
		public UserAuthentication(){}
		public AuthenticationMode GetAuthenticationMode()
		{
			return WTOUtility.GetAuthenticationMode();
		}
	}
}
