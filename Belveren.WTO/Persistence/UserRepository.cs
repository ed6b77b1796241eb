using System.Collections;
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.WTO.Model;

namespace Belveren.WTO.Persistence
{
	/// <summary>
	/// This is a repository. It handles retrieving users through Gentle.NET.
	/// </summary>
	public class UserRepository : BaseRepository
	{
		public static User FindById(string id)
		{
			// The string id is wrapped in a DomainIdentity for the shared lookup in
			// BaseRepository.
			return (User)FindById(new DomainIdentity(id), typeof(User));
		}

		public static User FindByUserName(string userName)
		{
			object criteria = Provider.CreateSearchCriteria(typeof(User), "UserName", userName);
			return (User)Provider.RetrieveInstance(typeof(User), criteria);
		}

		public static User[] FindAll()
		{
			ArrayList list = new ArrayList(Provider.RetrieveList(typeof(User)));
			return (User[])list.ToArray(typeof(User));
		}

		/// <summary>The number of users whose employee is enabled: the seats in use.</summary>
		public static int FindAllEnabled()
		{
			// The count comes from enabled employees, not from the User table, and the users
			// themselves are not loaded.
			return EmployeeRepository.FindByEnabled(true).Length;
		}

		public static void Delete(string userId)
		{
			User user = FindById(userId);
			// An unknown id does nothing instead of failing.
			if (user != null)
				Delete(user);
		}

		public static void DeleteAll()
		{
			DeleteAll(typeof(User));
		}

		public static DomainCollection GetUserPermissionTypeAssociations(User user)
		{
			DomainCollection associations = new DomainCollection();
			// A new user has no stored id yet, so the lookup is skipped and an empty collection is
			// returned.
			if (!user.IsNew)
				foreach (UserPermissionTypeAssociation association in UserPermissionTypeAssociationRepository.FindByUserId(user.IdString))
					associations.Add(association);
			return associations;
		}
	}
}
