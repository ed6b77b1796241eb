using System;
using System.Collections;
using Belveren.WTO.Globalization;
using System.Web;

using Belveren.WTO.Model;
using Belveren.WTO.DataAccess;
using Belveren.Platform.Model;
using Belveren.Platform.Persistence;
using Belveren.Platform.Util;

namespace Belveren.WTO.Persistence
{
	public class GroupSetRepository : BaseRepository
	{
		public static GroupSet FindById(string id)
		{
			return FindById(new DomainIdentity(id));
		}
		public static GroupSet FindById(DomainIdentity id)
		{
			return (GroupSet)BaseRepository.FindById(id, typeof(GroupSet));
		}

		public static GroupSet FindByName(string name)
		{
			System.Object criteria = Provider.CreateSearchCriteria(typeof(GroupSet), "Name", name);
			GroupSet target_Object = (GroupSet)Provider.RetrieveInstance(typeof(GroupSet), criteria);
			return target_Object;
		}

		public static GroupSet[] FindByEnabled(bool enabled)
		{
			System.Object criteria = Provider.CreateSearchCriteria(typeof(GroupSet), "Enabled", enabled);
			IList target_ListObject = Provider.RetrieveList(typeof(GroupSet), criteria);
			ArrayList groupSetsList = new ArrayList(target_ListObject); 

			return (GroupSet[])groupSetsList.ToArray(typeof(GroupSet));
		}

		public static GroupSet[] FindByDescription(string description)
		{
			System.Object criteria = Provider.CreateSearchCriteria(typeof(GroupSet), "Description", description);
			IList target_ListObject = Provider.RetrieveList(typeof(GroupSet), criteria);
			ArrayList groupSetsList = new ArrayList(target_ListObject); 

			return (GroupSet[])groupSetsList.ToArray(typeof(GroupSet));
		}


		/// <summary>
		/// Returns an empty collection when the set has no groups or the lookup gives null.
		/// </summary>
		public static DomainCollection GetGroups(GroupSet groupSet) 
		{
			DomainCollection groupList = new DomainCollection();
			Group[] groups = GroupRepository.FindByGroupSetId(groupSet.Identity.ToString());
			if(groups != null && groups.Length > 0)
			{
				foreach (Group group in groups)	
				groupList.Add(group);
			}

			return groupList;
		}

		public static GroupSet[] FindAll()
		{
			
			IList target_ListObject = Provider.RetrieveList(typeof(GroupSet));
			ArrayList groupSetsList = new ArrayList(target_ListObject); 

			return (GroupSet[])groupSetsList.ToArray(typeof(GroupSet));
		}

		/// <summary>
		/// Returns the group sets the user can reach. These are the sets named in any of the user's
		/// permission associations, plus sets that have no association at all for one of the
		/// permission types those associations carry. A user with no associations gets an empty
		/// array, because the second pass then never runs.
		/// </summary>
		public static GroupSet[] FindAllByPermission(string userId)
		{
			ArrayList allGroupSets = new ArrayList(FindAll());
			ArrayList allAccessibleGroupSets = new ArrayList();
            PermissionTypeGroupAssociation[] permissionAssociations=PermissionTypeGroupAssociationRepository.FindByUserId(userId);
			// Keys are group set ids and the value is only a placeholder. ContainsKey guards each
			// Add because Hashtable.Add throws on a duplicate key.
			Hashtable groupSetIdHash = new Hashtable();
			//If groupSet is associated with permission'PermissionTypeGroupAssocaition' then add GroupSetId in Hash.     
			foreach(PermissionTypeGroupAssociation permissionAssociation in permissionAssociations)
				if(!groupSetIdHash.ContainsKey(permissionAssociation.GroupSetId))
					groupSetIdHash.Add(permissionAssociation.GroupSetId,string.Empty);
			// Runs one repository query per association and group set pair, so 5 associations over
			// 40 group sets make 200 lookups.
			foreach(PermissionTypeGroupAssociation permissionAssociation in permissionAssociations)
			{
				foreach(GroupSet groupSet in allGroupSets)
				{
					//Get all groupSetId for permission id
					PermissionTypeGroupAssociation[] groupSetAssociation=PermissionTypeGroupAssociationRepository.FindByGroupSetId(permissionAssociation.PermissionTypeId.ToString(),
						groupSet.Identity.ToString());
				    //If no GroupSetId found add GroupSetId into hash.
					if(groupSetAssociation.Length==0&&(!groupSetIdHash.ContainsKey(groupSet.Identity.ToString())))
						groupSetIdHash.Add(groupSet.Identity.ToString(),string.Empty);
				}
			}
			// Matching is an exact, case-sensitive string comparison of the stored GroupSetId
			// against Identity.ToString().
			foreach(GroupSet groupSet in allGroupSets)
				if(groupSetIdHash.ContainsKey(groupSet.Identity.ToString()))
					allAccessibleGroupSets.Add(groupSet);
			return (GroupSet[])allAccessibleGroupSets.ToArray(typeof(GroupSet));
		}

		public static bool CanDelete(string id)
		{
			return true;
		}

		/// <summary>
		/// Returns the members of the employee's own groups that have EnableSharingTORInformation
		/// set. It adds the members of groups that share with one of the employee's groups and have
		/// EnableSharingTORInformationAcrossGroups set. The employee itself is never in the result,
		/// and an employee with no group associations gets an empty array.
		/// </summary>
		public static Employee[] GetAllGroupEmployees(string employeeId)
		{
			//'employeeId' ==> ID of the employee for which to get the viewable users
			//'Viewable users" ==> Employee can view other employees based on the permission settings asscociated to the employee
			//Viewable Users hence is nothing but all employees in the groups which employee should see.
			//However only those groups which are to be shared are considered.
			//Group can be shared amongst members of the group also with members of
			//"each" of the groups which have been authorised for "viewing" by other groups.

			//...............................................
			//1. First we need to determine all all To be Shared Groups for the employee
			//...............................................
			//1.1 => Get the group to which the employee belongs and find the To be shared property of the group..
			ArrayList empGrpList = new ArrayList(EmployeeGroupAssociationRepository.FindByEmployeeId(employeeId));
			ArrayList sharableGroupList1 = new ArrayList();
			// Holds every group of the employee regardless of sharing flags; it is used only as
			// the set of viewing groups in step 1.2.2.
			ArrayList groupToGetUsersList = new ArrayList();
			ArrayList employeesList = new ArrayList();
			foreach(EmployeeGroupAssociation empGps in empGrpList)
			{
				Group group=GroupRepository.FindById(empGps.GroupId);
				if(group != null)
					groupToGetUsersList.Add(group);
				if( (group != null) && (group.EnableSharingTORInformation) && (!sharableGroupList1.Contains(group)) )
					sharableGroupList1.Add(group);
			}
			
			//1.2.1 => Determine all the users of the groups for which the employee belongs to 
			//AND where 'the to ber shared' flag is true for group
			//This ArrayList will have EmployeeGroupAssociation objects..
			empGrpList = new ArrayList();
			foreach(Group group in sharableGroupList1)
			{
				if(group.EnableSharingTORInformation)
					foreach(EmployeeGroupAssociation empGps in group.EmployeesList)
						if(!empGrpList.Contains(empGps))
							empGrpList.Add(empGps);
			}
			
			//1.2.2 determine all groups which can be shared ie (Group to be shared flag is true)
			// across groups specified in GetShareInfoWithGroupsList
			ArrayList additionalShraableGrpList = new ArrayList();
			foreach(Group viewingGrp in groupToGetUsersList)
			{
				// Rows are looked up with the employee's group on the viewing side. The sharing
				// group must itself allow sharing across groups for its members to be included.
				GroupShareInfoWithGroup[] infoArray=GroupShareInfoWithGroupRepository.FindByViewingGroupId(viewingGrp.Identity.ToString());
				foreach(GroupShareInfoWithGroup info in infoArray)
				{
					Group sharedGrp=GroupRepository.FindById(info.SharingGroupId);
					if( (sharedGrp != null) && 
						(sharedGrp.EnableSharingTORInformationAcrossGroups) && 
						(!additionalShraableGrpList.Contains(sharedGrp)) )
						additionalShraableGrpList.Add(sharedGrp);	
				}
			}
			
			//1.2.3 => Determine all of the Employee identifiers of the groups
			//AND where 'ToBeShared flag' across groups is true.
			//These collections are then merged with previous collection
			//This collection will have EmployeeGroupAssociation objects..
			foreach(Group grp in additionalShraableGrpList)
			{
				foreach(EmployeeGroupAssociation empGps in grp.EmployeesList)
					if(!empGrpList.Contains(empGps))
						empGrpList.Add(empGps);
			}
			
			//...............................................
			//2. We now have All Employee identifiers of those groups
			//whose isToBeShared flags are true, but that are to be shared
			//either internally or across... Now Just get these Employee Objects and send to calling method
			//...............................................
			ArrayList uniqueEmployees=new ArrayList();
			// Contains relies on the element's Equals, so duplicates are dropped only as far as
			// that comparison recognises them.
			foreach(EmployeeGroupAssociation empGps in empGrpList)
				if(!uniqueEmployees.Contains(empGps.Employee))
					uniqueEmployees.Add(empGps.Employee);
			ArrayList values = new ArrayList();
			// The id comparison ignores case, so "AB12" and "ab12" both exclude the requesting
			// employee.
			foreach(Employee emp in uniqueEmployees)
				if( !values.Contains(emp) && !emp.Identity.ToString().ToLower().Equals(employeeId.ToLower()))
					values.Add(emp);
			return (Employee[])values.ToArray(typeof(Employee));
		}

		/// <summary>
		/// Validates first and returns that result untouched when invalid, without opening a
		/// transaction. Either isNew or a group set that is not yet persisted allows the default
		/// permission rows below. Returns an empty ValidationResult on success.
		/// </summary>
		public static ValidationResult SaveGroupSetAndIsNew(GroupSet groupSetToBeSaved, string userId,bool isNew)
		{
			ValidationResult result = groupSetToBeSaved.Validate();
			bool doesUserHaveAccessToEditCategory=isNew;
			if (result.IsValid)
			{
				using (Transaction txn = new Transaction())
				{
					if(!groupSetToBeSaved.IsPersisted)
						doesUserHaveAccessToEditCategory=true;
					
					// The dependents of each removed group are deleted before the group set is
					// saved: employee links, share rows and permission rows. A failed
					// employee-link delete returns before Commit, so the transaction is disposed
					// without being committed.
					if(groupSetToBeSaved.GroupsList.RemovedObjects.Length > 0)
					{
						foreach (Group group in groupSetToBeSaved.GroupsList.RemovedObjects)
						{
							ValidationResult singleResult=EmployeeGroupAssociationRepository.DeleteByGroupId(group.Identity.ToString());
							if(singleResult.IsNotValid) return singleResult;
							GroupShareInfoWithGroupRepository.DeleteAssociations(group.Identity.ToString());
							DeleteGroupReferenceFromPermissionTypeAssosciation(group);
						}
					}

					// Collected before the save, so the IsPersisted check sees each group as it
					// was when this call began.
					Group[] newGroups=groupSetToBeSaved.Groups;
					ArrayList newGroupsforACategoryCreatedByAdmin=new ArrayList();
					foreach(Group group in newGroups)
						if(!group.IsPersisted)
							newGroupsforACategoryCreatedByAdmin.Add(group);

					BaseRepository.Save(groupSetToBeSaved);

					//Get UserPermissionTypeAssociation based on User id.
					UserPermissionTypeAssociation[] userPermissionAssociations=UserPermissionTypeAssociationRepository.FindByUserId(userId);
					//insert record in PermissionTypeGroupAssociation to save default save for the UserId.
					if(doesUserHaveAccessToEditCategory && newGroupsforACategoryCreatedByAdmin.Count==0)
					{
						//Get All UserPermissionTypeAssociation for the user id 
						UserPermissionTypeAssociation[] userAssociations=UserPermissionTypeAssociationRepository.FindByUserId(userId);
						//Save deafult permission for category as full permissions for category will be
						//created by administrator.		
						foreach(UserPermissionTypeAssociation userAssociation in userAssociations)
						{
							PermissionTypeGroupAssociation permissionTypeGroupAssociation=new PermissionTypeGroupAssociation();
							permissionTypeGroupAssociation.DeletePermission=permissionTypeGroupAssociation.EditPermission=true;
							permissionTypeGroupAssociation.GroupId=string.Empty;
							permissionTypeGroupAssociation.GroupSetId=groupSetToBeSaved.Identity.ToString();
							permissionTypeGroupAssociation.PermissionTypeId=userAssociation.PermissionTypeId;
							permissionTypeGroupAssociation.ViewPermission=true;
							BaseRepository.Save(permissionTypeGroupAssociation);
						}
					}
					// For each of the user's permission types that already has a row for this
					// group set, every new group gets a full-permission row of that type. Group
					// set ids are compared case-insensitively here. The break stops at the first
					// matching row, so one type never adds the same groups twice.
					foreach(UserPermissionTypeAssociation userPermissionAssociation in userPermissionAssociations)
					{	PermissionTypeGroupAssociation[] permissionAssociations=null;
						permissionAssociations=PermissionTypeGroupAssociationRepository.
							FindByPermissionId(userPermissionAssociation.PermissionTypeId);
						foreach(PermissionTypeGroupAssociation permissionAssociation in permissionAssociations)
						{
							if(permissionAssociation.GroupSetId.ToLower().Equals(groupSetToBeSaved.Identity.ToString().ToLower()))
							{
								foreach(Group newGroup in newGroupsforACategoryCreatedByAdmin)
								{
									PermissionTypeGroupAssociation newPermissionAssociation=new PermissionTypeGroupAssociation();
									newPermissionAssociation.GroupId=newGroup.Identity.ToString();
									newPermissionAssociation.ViewPermission=true;
									newPermissionAssociation.DeletePermission=true;
									newPermissionAssociation.EditPermission=true;
									newPermissionAssociation.PermissionTypeId=permissionAssociation.PermissionTypeId;
									newPermissionAssociation.GroupSetId=permissionAssociation.GroupSetId;
									BaseRepository.Save(newPermissionAssociation);
								}
								break;
							}
							
						}
					}
					txn.Commit();
				}
			}
			else
				return result;
			return new ValidationResult();
		}
		/// <summary>
		/// Passes isNew as false, so the default permission rows depend only on whether the group
		/// set is persisted yet.
		/// </summary>
		public static ValidationResult SaveGroupSet(GroupSet groupSetToBeSaved,string userId)
		{
			return SaveGroupSetAndIsNew(groupSetToBeSaved, userId, false);	 
		}

		/// <summary>
		/// Removes every permission association that names the group; a null or empty lookup result
		/// deletes nothing.
		/// </summary>
		private static void DeleteGroupReferenceFromPermissionTypeAssosciation(Group groupToBeDeleted)
		{
			string groupId=groupToBeDeleted.Identity.ToString();
			PermissionTypeGroupAssociation[] permissionTypeGroupAssociations=
				PermissionTypeGroupAssociationRepository.FindByGroupId(groupId);
			if(permissionTypeGroupAssociations != null && permissionTypeGroupAssociations.Length > 0)
			{
				foreach(PermissionTypeGroupAssociation permissionTypeGroupAssociation in
					permissionTypeGroupAssociations)
					BaseRepository.Delete(permissionTypeGroupAssociation);
			}
		}

		/// <summary>
		/// Returns an ObjectNotFound message when the id matches no group set. Otherwise one
		/// transaction removes the set's permission rows, then the permission, employee and share
		/// rows of each of its groups, then the set itself, so no dependent row is left pointing at
		/// it. An exception skips Commit and propagates after the finally block disposes the
		/// transaction.
		/// </summary>
		public static ValidationResult Delete(string id)
		{
			GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
			ValidationResult result = new ValidationResult();
			GroupSet groupSet = FindById(id);
			if (groupSet == null) 
			{
				ValidationResult r = new ValidationResult(globalizationHelper.GetValidationString("CategoryNotExist"), ValidationResult.ErrorCode.ObjectNotFound);
				result.AddMessages(r);
				return result;
			}
			if (!CanDelete(id))
			{
				ValidationResult r = new ValidationResult("'" + groupSet.Name + "'" + globalizationHelper.GetValidationString("UsedCategory"), ValidationResult.ErrorCode.ObjectNotFound);
				result.AddMessages(r);
				return result;
			}

			Transaction txn = new Transaction();
			try
			{
				//we need to delete any physical references that matches the groupset id.
				PermissionTypeGroupAssociation[] permissionTypeGroupAssociations=
					PermissionTypeGroupAssociationRepository.FindByGroupSetId(groupSet.Identity.ToString());
				foreach(PermissionTypeGroupAssociation permissionTypeGroupAssociation in permissionTypeGroupAssociations)	
					BaseRepository.Delete(permissionTypeGroupAssociation);
				//Find all the groups from the categroup and remove from the permission type group association's database
				foreach (Group theGroup in groupSet.Groups)
					DeleteGroupReferenceFromPermissionTypeAssosciation(theGroup);
				//Remove EmployeeGroupAssociation records, that are associated with any of the groups which is
				//associated with the category to be deleted
				ArrayList empGroupAssociationsList=new ArrayList();
				foreach(Group theGroup in groupSet.Groups)
				{
					EmployeeGroupAssociation[] empGroupAssociations=
						EmployeeGroupAssociationRepository.FindByGroupId(theGroup.Identity.ToString());
					if(empGroupAssociations != null && empGroupAssociations.Length > 0)
						empGroupAssociationsList.AddRange(empGroupAssociations);
				}
				foreach(EmployeeGroupAssociation empGroupAssociation in empGroupAssociationsList)
					BaseRepository.Delete(empGroupAssociation);
				
				//Remove other records from GroupShareInfoWithGroupRepository
				foreach(Group theGroup in groupSet.Groups)
					GroupShareInfoWithGroupRepository.DeleteAssociations(theGroup.Identity.ToString());

				BaseRepository.Delete(groupSet);
				txn.Commit();
				return new ValidationResult();
			}
			finally
			{
				if(txn != null)
					txn.Dispose();
			}
		}

		public static bool CanDisable(string id)
		{
			return true;
		}

		public static void DeleteAll()
		{
			BaseRepository.DeleteAll(typeof(GroupSet));
		}

		/// <summary>
		/// This function used for to get the object instance of localization helper.
		/// if the context is null then a default instance of localization helper is returned 
		/// otherwise it is initialized with the context user language
		/// </summary>
		private static GlobalizationHelper GetGlobalizationHelper()
		{
			// Outside a request there are no user languages to pass, so the default helper is
			// used.
			if (HttpContext.Current == null) 
				return new GlobalizationHelper();
			else 
				return new GlobalizationHelper(HttpContext.Current.Request.UserLanguages);
		}

	}
}
