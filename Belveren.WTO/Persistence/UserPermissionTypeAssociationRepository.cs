using System.Collections;
using Belveren.WTO.Model;
using Gentle.Framework;

namespace Belveren.WTO.Persistence
{
	/// <summary>
	/// This is a repository. It handles retrieving the roles given to users through Gentle.NET.
	/// </summary>
	public class UserPermissionTypeAssociationRepository : BaseRepository
	{
		public static UserPermissionTypeAssociation[] FindByUserId(string userId)
		{
			// This uses Gentle's search criteria for a single column, while
			// FindByUserAndPermissionType builds a Key; Find takes object so both kinds can be
			// passed.
			return Find(Provider.CreateSearchCriteria(typeof(UserPermissionTypeAssociation), "UserId", userId));
		}

		public static UserPermissionTypeAssociation[] FindAll()
		{
			// Null criteria goes down the same path as the filtered lookups.
			return Find(null);
		}

		public static UserPermissionTypeAssociation FindByUserAndPermissionType(string userId, string permissionTypeId)
		{
			Key criteria = new Key(true);
			criteria.Add("UserId", userId);
			criteria.Add("PermissionTypeId", permissionTypeId);
			UserPermissionTypeAssociation[] found = Find(criteria);
			// If several rows match, only the first one is used; no match gives null.
			return found.Length == 0 ? null : found[0];
		}

		private static UserPermissionTypeAssociation[] Find(object criteria)
		{
			ArrayList list = new ArrayList(Provider.RetrieveList(typeof(UserPermissionTypeAssociation), criteria));
			return (UserPermissionTypeAssociation[])list.ToArray(typeof(UserPermissionTypeAssociation));
		}
	}
}
