/*
 * Reads and removes GroupShareInfoWithGroup rows, each linking a sharing group id to a viewing
 * group id, by querying one of those two columns through Provider. DeleteAssociations combines
 * both finders to clear a group's links in either role. FindGroupsByViewingGroupId turns the
 * viewing-side rows into loaded Group objects through GroupRepository.
 */
using System;
using System.Collections;
using Belveren.Platform.Model;
using Belveren.Platform.Persistence;
using Belveren.WTO.Model;

namespace Belveren.WTO.Persistence
{
	public class GroupShareInfoWithGroupRepository : BaseRepository
	{
		public GroupShareInfoWithGroupRepository()
		{

		}
		public static void DeleteAssociations(string groupId)
		{
			// First removes rows where the group is the sharer, then queries and removes those
			// where it is the viewer.
			GroupShareInfoWithGroup[] ass=FindBySharingGroupId(groupId);
			foreach(GroupShareInfoWithGroup a in ass)
				BaseRepository.Delete(a);
			foreach(GroupShareInfoWithGroup a in FindByViewingGroupId(groupId))
				BaseRepository.Delete(a);
		}
		public static GroupShareInfoWithGroup[] FindBySharingGroupId(string groupId)
		{
			System.Object criteria = Provider.CreateSearchCriteria(typeof(GroupShareInfoWithGroup), "SharingGroupId", groupId);
			// Same viewing-side query as FindByViewingGroupId, kept here so the rows can be
			// reduced to their sharing ids below.
			IList target_ListObject = Provider.RetrieveList(typeof(GroupShareInfoWithGroup), criteria);
			ArrayList instanceList = new ArrayList(target_ListObject); 

			return (GroupShareInfoWithGroup[])instanceList.ToArray(typeof(GroupShareInfoWithGroup));
		}
		public static GroupShareInfoWithGroup[] FindByViewingGroupId(string groupId)
		{
			System.Object criteria = Provider.CreateSearchCriteria(typeof(GroupShareInfoWithGroup), "ViewingGroupId", groupId);
			IList target_ListObject = Provider.RetrieveList(typeof(GroupShareInfoWithGroup), criteria);
			ArrayList instanceList = new ArrayList(target_ListObject); 

			return (GroupShareInfoWithGroup[])instanceList.ToArray(typeof(GroupShareInfoWithGroup));
		}
		public static Group[] FindGroupsByViewingGroupId(string groupId)
		{
			System.Object criteria = Provider.CreateSearchCriteria(typeof(GroupShareInfoWithGroup), "ViewingGroupId", groupId);
			IList target_ListObject = Provider.RetrieveList(typeof(GroupShareInfoWithGroup), criteria);
			ArrayList instanceList = new ArrayList(target_ListObject); 
			
			ArrayList uniqueGroupIdList = new ArrayList();
			ArrayList groupList = new ArrayList();
			// Deduplicates sharing ids with ArrayList.Contains, which compares strings ordinally
			// and case-sensitively, keeping first-seen order; e.g. rows with sharing ids A, B, A
			// give the ids A, B and so two group lookups.
			foreach(GroupShareInfoWithGroup info in instanceList)
				if(!uniqueGroupIdList.Contains(info.SharingGroupId))
					uniqueGroupIdList.Add(info.SharingGroupId);

			foreach(string grpId in uniqueGroupIdList)
			{
				Group grp=GroupRepository.FindById(grpId);
				groupList.Add(grp);
			}
			return (Group[])groupList.ToArray(typeof(Group));
		}
	}
}
