#region using directives

using System.Web;
using Belveren.WTO.Globalization;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;

#endregion

namespace Belveren.WTO.Security
{
	/// <summary>
	/// Result of checking a user name and password (forms authentication, see Login.aspx).
	/// </summary>
	public class WTOSecurity
	{
		#region Instance Variables
		/// <summary>
		/// The defaults leave a result unauthenticated until every check in Authenticate has
		/// passed.
		/// </summary>
		private bool isAuthenticated;
		private string authenticationMessage = string.Empty;
		private string userName;
		#endregion

		/// <summary>
		/// Only Authenticate creates instances.
		/// </summary>
		private WTOSecurity(string userName)
		{
			this.userName = userName;
		}

		#region Properties

		public bool IsAuthenticated
		{
			get { return isAuthenticated; }
		}

		/// <summary>
		/// Localized message saying why the authentication failed (or that it succeeded).
		/// </summary>
		public string AuthenticationMessage
		{
			get { return authenticationMessage; }
		}

		/// <summary>
		/// The user name as stored, once authenticated; else the name that was given.
		/// </summary>
		public string UserName
		{
			get { return userName; }
		}

		#endregion

		/// <summary>
		/// Checks the given user name and password against the stored authentication.
		/// </summary>
		public static WTOSecurity Authenticate(string userName, string password)
		{
			// With no current web request the messages use the default language. Otherwise the
			// browser's preferred languages choose it.
			GlobalizationHelper globalizationHelper = (HttpContext.Current == null)
				? new GlobalizationHelper()
				: new GlobalizationHelper(HttpContext.Current.Request.UserLanguages);
			// A null name becomes empty and the name is trimmed, so the lookups and UserName never
			// see null or outer spaces.
			WTOSecurity security = new WTOSecurity(userName == null ? string.Empty : userName.Trim());

			// An empty password is turned away before any lookup.
			if (password == null || password.Length == 0)
			{
				security.authenticationMessage = globalizationHelper.GetValidationString("AuthPasswordEmpty");
				return security;
			}

			Authentication authentication = AuthenticationRepository.FindByUserName(security.userName);
			// A name with no stored authentication, or whose authentication has no user, gets the
			// same AuthFailedUser message. Past this check, authentication is never null.
			User user = (authentication == null) ? null : UserRepository.FindByUserName(authentication.UserName);
			if (user == null)
			{
				security.authenticationMessage = globalizationHelper.GetValidationString("AuthFailedUser");
				return security;
			}

			authentication.GivenPassword = password;
			if (!authentication.IsPasswordCorrect())
			{
				security.authenticationMessage = globalizationHelper.GetValidationString("AuthFailedPassword");
				return security;
			}

			// On success, UserName becomes the user's stored name in place of the typed one.
			security.userName = user.UserName;
			security.isAuthenticated = true;
			security.authenticationMessage = globalizationHelper.GetValidationString("AuthSuccessful");
			return security;
		}
	}
}
