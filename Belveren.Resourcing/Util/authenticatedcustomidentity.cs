/*
 * Identity for a user name whose password is not checked here. IsAuthenticated passes when the
 * user exists, holds the Login action and has an enabled Resource record. Reading IsAuthenticated
 * also sets AuthenticationMessage, so read the message only after that.
 */
using System;
using System.Security.Principal;
using Belveren.Resourcing.Model;
using Belveren.Resourcing.Persistence;
using Belveren.Resourcing.Security;
using Action = Belveren.Resourcing.Security.Action;

namespace Belveren.Resourcing.Util
{
	public class AuthenticatedCustomIdentity: IIdentity 
	{
		public const string SuccessfullAuthenticationMessage = "Authentication Sucessfull.";
		public const string UserDoesntExistMessage =
			"Authentication failed. This user does not exist in our system.";
		public const string DoesNotHaveLoginActionMessage =
			"Authentication failed. This user does not have permission to access the system.";

		private string userName;
		/// <summary>
		/// Stays empty until IsAuthenticated has been read.
		/// </summary>
		private string authenticationMessage = "";

		public AuthenticatedCustomIdentity(string userName)
		{
			this.userName = userName;
		}

		#region "IIdentity Interface Implementations"

		public string Name
		{
			get
			{
				return userName;
			}
		}

		public string AuthenticationType
		{
			get
			{
				return "";
			}
		}

		public bool IsAuthenticated
		{
			// Each read queries the repositories again, twice for the user and once for the
			// resource, so the answer follows the current stored state rather than the state at
			// construction.
			get
			{
				bool isAuthenticated = false;
				if (UserExists())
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
					authenticationMessage = UserDoesntExistMessage;
				return isAuthenticated;
			}
		}
		#endregion

		#region "Custom Functions"

		private bool CheckPolicy(Action action)
		{
			IUser user = UserRepository.FindByUserName(Name);
			if (user == null)
				return false;
			return user.ContainsAction(action);
		}

		private bool UserExists()
		{
			IUser user = UserRepository.FindByUserName(Name);
			return (user != null);
		}

		private bool UserEnabled()
		{
			Resource user = ResourceRepository.FindByUserName(Name);
			if (user == null)
				return false;
			return user.Enabled;
		}

		#endregion

		public string AuthenticationMessage
		{
			get
			{
				return authenticationMessage;
			}
		}
	}
}
