/*
 * Looks up, lists and deletes Group records through the static Provider and BaseRepository helpers
 * inherited from BaseRepository. Single-result finders pass one field/value criteria to
 * Provider.RetrieveInstance. List finders pass criteria to Provider.RetrieveList and copy the
 * resulting IList into a typed Group array. Delete looks the group up by id first and reports
 * problems through a ValidationResult rather than by throwing.
 */
using System;
using System.Collections;
using Belveren.Platform.Model;
using Belveren.Platform.Persistence;
using Belveren.Platform.Util;
using Belveren.WTO.Model;
using Gentle.Framework;

namespace Belveren.WTO.Persistence
{
	public class GroupRepository : BaseRepository
	{
		/// <summary>
		/// Wraps the string in a DomainIdentity and defers to the overload below, which casts the
		/// generic BaseRepository lookup to Group.
		/// </summary>
		public static Group FindById(string id)
		{
			return FindById(new DomainIdentity(id));
		}
		public static Group FindById(DomainIdentity id)
		{
			return (Group)BaseRepository.FindById(id, typeof(Group));
		}

		public static Group FindByName(string name)
		{
			System.Object criteria = Provider.CreateSearchCriteria(typeof(Group), "Name", name);
			Group target_Object = (Group)Provider.RetrieveInstance(typeof(Group), criteria);
			return target_Object;
		}
		
		public static Group FindByCode(string code)
		{
			System.Object criteria = Provider.CreateSearchCriteria(typeof(Group), "Code", code);
			Group target_Object = (Group)Provider.RetrieveInstance(typeof(Group), criteria);
			return target_Object;
		}

		public static Group[] FindByEnabled(bool enabled)
		{
			System.Object criteria = Provider.CreateSearchCriteria(typeof(Group), "Enabled", enabled);
			IList target_ListObject = Provider.RetrieveList(typeof(Group), criteria);
			// Copying into an ArrayList lets ToArray(typeof(Group)) build a real Group[] for the
			// caller; that step throws if the list holds an object of any other type.
			ArrayList groupsList = new ArrayList(target_ListObject); 

			return (Group[])groupsList.ToArray(typeof(Group));
		}

		public static Group[] FindByDescription(string description)
		{
			System.Object criteria = Provider.CreateSearchCriteria(typeof(Group), "Description", description);
			IList target_ListObject = Provider.RetrieveList(typeof(Group), criteria);
			ArrayList groupsList = new ArrayList(target_ListObject); 

			return (Group[])groupsList.ToArray(typeof(Group));
		}

		public static Group[] FindByGroupSetId(string groupSetId)
		{
			System.Object criteria = Provider.CreateSearchCriteria(typeof(Group), "GroupSetId", groupSetId);
			IList target_ListObject = Provider.RetrieveList(typeof(Group), criteria);
			ArrayList groupsList = new ArrayList(target_ListObject); 

			return (Group[])groupsList.ToArray(typeof(Group));
		}

		public static Group[] FindByGroupSetId(string groupSetId,bool enabled)
		{
			// Unlike the other finders, this builds a Gentle Key holding two fields, GroupSetId
			// and Enabled, and passes it as the criteria, so both values go into a single
			// RetrieveList call.
			Key criteria = new Key(true);
			criteria.Add("GroupSetId", groupSetId);
			criteria.Add("Enabled",enabled);
			IList target_ListObject = Provider.RetrieveList(typeof(Group), criteria);
			ArrayList groupsList = new ArrayList(target_ListObject); 

			return (Group[])groupsList.ToArray(typeof(Group));
		}
		
		public static Group[] FindAll()
		{
			
			IList target_ListObject = Provider.RetrieveList(typeof(Group));
			ArrayList groupsList = new ArrayList(target_ListObject); 

			return (Group[])groupsList.ToArray(typeof(Group));

		}

		public static Group[] FindAllEnabled()
		{
			// Runs the same query as FindByEnabled(true).
			System.Object criteria = Provider.CreateSearchCriteria(typeof(Group), "Enabled", true);
			IList target_ListObject = Provider.RetrieveList(typeof(Group), criteria);
			ArrayList groupsList = new ArrayList(target_ListObject); 

			return (Group[])groupsList.ToArray(typeof(Group));
		}

		public static bool CanDelete(string id)
		{
			return true;
		}


		public static ValidationResult Delete(string id)
		{
			// Errors are gathered into this result through AddMessages; on success a separate,
			// empty ValidationResult is returned instead.
			ValidationResult result = new ValidationResult();
			Group group = FindById(id);
			// A missing id yields an ObjectNotFound message and nothing is deleted.
			if (group == null) 
			{
				ValidationResult r = new ValidationResult("Group does not exist", ValidationResult.ErrorCode.ObjectNotFound);
				result.AddMessages(r);
				return result;
			}
			if (!CanDelete(id))
			{
				ValidationResult r = new ValidationResult("Group is used in some ", ValidationResult.ErrorCode.ObjectNotFound);
				result.AddMessages(r);
				return result;
			}
			// The row is removed through BaseRepository.Delete only after both checks above have
			// passed.
			BaseRepository.Delete(group);
			return new ValidationResult();
		}

		public static bool CanDisable(string id)
		{
			return true;
		}

		public static void DeleteAll()
		{
			// Hands the Group type to BaseRepository.DeleteAll, skipping the lookup and CanDelete
			// checks that Delete performs per record.
			BaseRepository.DeleteAll(typeof(Group));
		}


	}
}
