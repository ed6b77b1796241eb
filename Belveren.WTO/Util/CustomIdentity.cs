/*
 * Authenticates a user from a user name and password and explains the outcome. The constructor
 * loads localized failure texts, looks up the stored authentication record by user name and
 * attaches the given password to it. IsAuthenticated then checks, in order, that the user exists,
 * the password is correct, the Login action is permitted and the employee is enabled. It stops at
 * the first failure and leaves the matching text in AuthenticationMessage, which stays an empty
 * string until IsAuthenticated has been read.
 */
#region using directives

using System;
using System.Security.Principal;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Belveren.WTO.Security;
using Belveren.WTO.Util;
using Belveren.WTO.Globalization;
using System.Web;

#endregion

namespace Belveren.WTO.Util
{
	/// <summary>
	/// Encapsulates an authenticated user. Includes functionality for determining whether
	/// a user is authorized to perform a particular action.
	/// </summary>
	public class CustomIdentity : IIdentity
	{
		private Authentication authentication;
		private string authenticationMessage = "";
		public string AuthenticationMessage{
			get{return authenticationMessage;}
		}
		public string SuccessfulAuthenticationMessage;
		public string AuthenticationDoesnotExistMessage;
		public string UserDoesnotExistMessage;
		public string IncorrectPasswordMessage;
		public string DoesNotHaveLoginActionMessage;
		private string LoginDisabledMessage = "";

		/// <summary>
		/// Messages are loaded before the lookup so every outcome has text. When no record matches,
		/// authentication stays null and the password is not kept.
		/// </summary>
		public CustomIdentity(string userName, string password)
		{
			InitializeMessage(userName);
			authentication = AuthenticationRepository.FindByUserName(userName);
			if (authentication != null)
                authentication.GivenPassword = password;
		}

        private void InitializeMessage(string userName) {
            GlobalizationHelper globHelper = GetGlobalizationHelper();

            SuccessfulAuthenticationMessage = globHelper.GetValidationString("AuthSuccessful");
            AuthenticationDoesnotExistMessage = globHelper.GetValidationString("AuthFailedUser");
            UserDoesnotExistMessage = globHelper.GetValidationString("AuthFailedUser");
            IncorrectPasswordMessage = globHelper.GetValidationString("AuthFailedPassword");
            DoesNotHaveLoginActionMessage = globHelper.GetValidationString("AuthFailedNoPermission");
            // The user name fills the placeholder of the localized text.
            LoginDisabledMessage = String.Format(globHelper.GetValidationString("AuthFailedUserDisabled"), userName);
        }

        /// <summary>
        /// Without a current HTTP request, the helper is built without the browser's language list.
        /// </summary>
        private GlobalizationHelper GetGlobalizationHelper() {
            if (HttpContext.Current == null) {
                return new GlobalizationHelper();
            } else {
                return new GlobalizationHelper(HttpContext.Current.Request.UserLanguages);
            }
        }

		public bool IsAuthenticated
		{
			get 
			{
				// Each read repeats the repository lookups and overwrites authenticationMessage,
				// so the message describes the latest read.
				bool isAuthenticated = false;
				if (authentication != null)
				{
					User user = UserExists();
					if( user != null)
						if (authentication.IsPasswordCorrect())
							if(CheckPolicy(Security.Action.GetAction(Constants.ActionId.Login,Constants.ActionItemId.View), user))
								if (IsUserEnabled(user))
								{
									this.authenticationMessage = SuccessfulAuthenticationMessage;
									isAuthenticated = true;
								}
								else
									this.authenticationMessage = LoginDisabledMessage;
							else
								this.authenticationMessage = DoesNotHaveLoginActionMessage;
						else
							this.authenticationMessage = IncorrectPasswordMessage;
					else
						this.authenticationMessage = UserDoesnotExistMessage;
				}
				else{
					this.authenticationMessage = AuthenticationDoesnotExistMessage;
				}
				return isAuthenticated;
			}
		}
		private User UserExists(){
			return UserRepository.FindByUserName(authentication.UserName);
		}
		
        private bool CheckPolicy(Security.Action action, User user)
		{
			if (user == null) return false;
			else return user.ContainsAction(action);
		}

		private bool IsUserEnabled(User user)
		{
            bool isEnabled = true;
            if (user == null)
            {
                isEnabled = false;
            }
            else
            {
                // The enabled flag is the employee's, not the user's; the user is mapped to its
                // employee through Identity as a string.
                Employee emp = EmployeeRepository.FindByUserId(user.Identity.ToString());
                if (!emp.Enabled)
                    isEnabled = false;
            }
            return isEnabled;
        }

		public string Name
		{
			// Depends on the record found by the constructor; when no record was found,
			// authentication is null.
			get { return authentication.UserName; }
		}

		public string AuthenticationType
		{
			get { return ""; }
		}
	}
}
