/*
 * Checks a user name and password. The constructor loads the user and its Authentication record
 * once and hands the password to that record. IsAuthenticated then runs the checks in order and
 * stops at the first that fails. Each outcome leaves its text in AuthenticationMessage, so read it
 * only after IsAuthenticated.
 */
using System;
using System.Security.Principal;
using Belveren.Resourcing.Model;
using Belveren.Resourcing.Persistence;
using Belveren.Resourcing.Security;
using Action = Belveren.Resourcing.Security.Action;

namespace Belveren.Resourcing.Util
{
	public class CustomIdentity: IIdentity 
	{
		public const string SuccessfullAuthenticationMessage = "Authentication Sucessfull.";
		/// <summary>
		/// The three failure texts before the Login check are identical, so a caller gets the same
		/// reply for a missing record, an unknown user or a wrong password.
		/// </summary>
		public const string AuthenticationDoesntExistMessage =
			"The system cannot log you in. Please check the username and password.";
		public const string UserDoesntExistMessage =
			"The system cannot log you in. Please check the username and password.";
		public const string IncorrectPasswordMessage =
			"The system cannot log you in. Please check the username and password.";
		public const string DoesNotHaveLoginActionMessage =
			"Authentication failed. This user does not have permission to access the system.";

		private IUser user;
		private Authentication authentication;
	
		private string authenticationMessage = "";

		public CustomIdentity(string userName, string password)
		{
			user = UserRepository.FindByUserName(userName);
			if ( user != null )
			{
				// Authentication is looked up only once a user is found, so a null user always
				// leaves it null too.
				authentication = AuthenticationRepository.FindByUserId(user.Identity.ToString());
				if ( authentication != null ) // this condition would be false only when the authentication
											  // object is missing in the DB
					authentication.GivenPassword = password;
			}
		}

		#region "IIdentity Interface Implementations"

		public bool IsAuthenticated
		{
			get
			{
				bool isAuthenticated = false;
				if ( authentication != null )
				{
					// Because authentication is set only when a user was found, this check passes
					// whenever it is reached.
					if ( UserExists() )
					{
						if ( authentication.IsPasswordCorrect() )
						{
							if (CheckPolicy(Action.Login) && UserEnabled())
							{
								authenticationMessage = SuccessfullAuthenticationMessage;
								isAuthenticated = true;
							}
							else
								authenticationMessage = DoesNotHaveLoginActionMessage;
						}
						else
							authenticationMessage = IncorrectPasswordMessage;
					}
					else
						authenticationMessage = UserDoesntExistMessage;
				}
				else
					authenticationMessage = AuthenticationDoesntExistMessage;
				return isAuthenticated;
			}
		}
		#endregion

		#region "Custom Functions"

		private bool UserExists()
		{
			return ( user != null );
		}

		private bool CheckPolicy(Action action)
		{
			if (user == null)
				return false;
			return user.ContainsAction(action);
		}

		private bool UserEnabled()
		{
			// This local shadows the user field and loads the Resource by the stored user name; a
			// missing resource counts as disabled.
			Resource user = ResourceRepository.FindByUserName(Name);
			if (user == null)
				return false;
			return user.Enabled;
		}
		#endregion

		public string Name
		{
			get
			{
				if ( user == null )
					return "";
				else
					return user.UserName;
			}
		}

		public string AuthenticationType
		{
			get
			{
				return "";
			}
		}

		public string AuthenticationMessage
		{
			get
			{
				return authenticationMessage;
			}

		}
	}
}
