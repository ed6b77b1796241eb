using System;
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Gentle.Framework;
using Gentle.Common;
using System.Collections;

using Belveren.WTO.Util;
using Belveren.WTO.Model;

namespace Belveren.WTO.Persistence
{
	/// <summary> 
	///		Encapuslates DB access needed for <see cref="EmployeeGroupAssociation" />  domain object.
    /// </summary>
    public class EmployeeGroupAssociationRepository : BaseRepository
    {
        #region Public Methods

        /// <summary>
        /// Finds the EmployeeGroupAssociation by identity.
        /// </summary>
        /// <param name="id">The string type identity of the object being searched for</param>
        /// <returns>Instance of EmployeeGroupAssociation with the given identity when retrieve successful, Otherwise return null.</returns>
        public static EmployeeGroupAssociation FindById(String id)
        {
            return FindById(new DomainIdentity(id));
        }

        /// <summary>
        /// Finds the EmployeeGroupAssociation by identity.
        /// </summary>
        /// <param name="id">The <see cref="DomainIdentity"/> of the object being searched for</param>
        /// <returns>Instance of EmployeeGroupAssociation with the given identity when retrieve successful, Otherwise return null.</returns>
        public static EmployeeGroupAssociation FindById(DomainIdentity id)
        {
            return (EmployeeGroupAssociation)BaseRepository.FindById(id, typeof(EmployeeGroupAssociation));
        }

        /// <summary>
        /// Finds Group Associations by a given Employee Id.
        /// </summary>
        /// <param name="employeeId">The EmployeeId of employee being searched for</param>
        /// <returns>Array of EmployeeGroupAssociations of the given Employee Id.</returns>
        public static EmployeeGroupAssociation[] FindByEmployeeId(String employeeId)
        {
            // No match gives a zero-length array, never null. ToArray throws InvalidCastException
            // if any returned object is not an EmployeeGroupAssociation.
            object searchCriteria = BaseRepository.Provider.CreateSearchCriteria(typeof(EmployeeGroupAssociation), "EmployeeId", employeeId);
            IList list = BaseRepository.Provider.RetrieveList(typeof(EmployeeGroupAssociation), searchCriteria);
            ArrayList arrayList = new ArrayList(list);
            return (EmployeeGroupAssociation[])arrayList.ToArray(typeof(EmployeeGroupAssociation));
        }

        /// <summary>
        /// Finds all EmployeeGroupAssociation the given employee and group id.
        /// </summary>
        /// <param name="employeeId">The employeeId of employee.</param>
        /// <param name="groupId"> The groupId of group.</param>
        /// <returns> Return the GroupAssocaition or null if Group was not found from the given employee </returns>
        public static EmployeeGroupAssociation FindByEmployeeAndGroupId(String employeeId, String groupId)
        {
            // Here the filter uses database column names, while FindByEmployeeId and FindByGroupId
            // pass the property names EmployeeId and GroupId. Renaming a column means changing
            // these strings too.
            Key key = new Key(true);
            key.Add("employee_id", employeeId);
            key.Add("group_id", groupId);
            IList list = BaseRepository.Provider.RetrieveList(typeof(EmployeeGroupAssociation), key);
            ArrayList arrayList = new ArrayList(list);
            // No match gives null. If the same employee and group pair is stored more than once,
            // only the first row returned is used, and which row that is depends on the provider's
            // order.
            if (arrayList.Count == 0)
                return null;
            else
                return (EmployeeGroupAssociation)arrayList[0];
        }

        /// <summary>
        /// Finds Group Associations by a given Group Id.
        /// </summary>
        /// <param name="groupId">The GroupId of the group being searched for</param>
        /// <returns>Array of EmployeeGroupAssociations of the given Group Id.</returns>
        public static EmployeeGroupAssociation[] FindByGroupId(String groupId)
        {
            object searchCriteria = BaseRepository.Provider.CreateSearchCriteria(typeof(EmployeeGroupAssociation), "GroupId", groupId);
            IList list = BaseRepository.Provider.RetrieveList(typeof(EmployeeGroupAssociation), searchCriteria);
            ArrayList arrayList = new ArrayList(list);
            return (EmployeeGroupAssociation[])arrayList.ToArray(typeof(EmployeeGroupAssociation));
        }


        /// <summary>
        /// Returns all EmployeeGroupAssociations in the database.
        /// </summary>
        /// <returns>Array of all EmployeeGroupAssociation</returns>
        public static EmployeeGroupAssociation[] FindAll()
        {
            IList list = BaseRepository.Provider.RetrieveList(typeof(EmployeeGroupAssociation));
            ArrayList arrayList = new ArrayList(list);
            return (EmployeeGroupAssociation[])arrayList.ToArray(typeof(EmployeeGroupAssociation));
        }

        /// <summary>
        /// Delete a EmployeeGroupAssociation by Identity
        /// </summary>
        /// <param name="id">EmployeeGroupAssociation Id</param>
        /// <returns>
        /// ValidationResult with ErrorCode 9 when EmployeeGroupAssociation with given Id does not exists.      
        /// </returns>
        public static ValidationResult Delete(string id)
        {
            // When the id matches nothing this returns NONEXISTING_CHILD_ENTITY rather than
            // throwing. A successful delete returns a fresh, empty result.
            EmployeeGroupAssociation employeeGroupAssociation = FindById(id);
            ValidationResult vrAll = new ValidationResult();              //valdiation only for validate
            if (employeeGroupAssociation == null)
            {
                ValidationResult vr = new ValidationResult("Approver Type does not exist", (int)ValidationResult.ErrorCode.NONEXISTING_CHILD_ENTITY);
                vrAll.AddMessages(vr);
                return vrAll;
            }
            else
            {
                BaseRepository.Delete(employeeGroupAssociation);
                return new ValidationResult();
            }
        }

        /// <summary>
        /// Delete a EmployeeGroupAssociation by Employee Id
        /// </summary>
        /// <param name="employeeId">Employee Id</param>
        /// <returns>
        /// ValidationResult with ErrorCode 9 when EmployeeGroupAssociation with given Id does not exists.      
        /// </returns>
        public static ValidationResult DeleteByEmployeeId(string employeeId)
        {
            EmployeeGroupAssociation[] employeeGroupAssociations = FindByEmployeeId(employeeId);
            ValidationResult vrAll = new ValidationResult();              //valdiation only for validate
            // An employee with no associations is reported as NONEXISTING_CHILD_ENTITY here,
            // whereas DeleteByGroupId treats an empty group as success. Code that removes an
            // employee must allow for this error when the employee was never in a group.
            if (employeeGroupAssociations == null || employeeGroupAssociations.Length == 0)
            {
                ValidationResult vr = new ValidationResult("EmployeeGroupAssociation does not exist", (int)ValidationResult.ErrorCode.NONEXISTING_CHILD_ENTITY);
                vrAll.AddMessages(vr);
                return vrAll;
            }
            else
            {
                ValidationResult vr;
                foreach (EmployeeGroupAssociation employeeGroupAssociation in employeeGroupAssociations)
                {
                    // Delete looks each row up again by identity. A row that vanished since
                    // FindByEmployeeId adds a message rather than throwing, and the loop carries
                    // on with the rest. Only invalid results are merged, so a run where every
                    // delete succeeds returns an empty result.
                    vr = EmployeeGroupAssociationRepository.Delete(employeeGroupAssociation.Identity.ToString());
                    if(vr.IsNotValid) vrAll.AddMessages(vr);
                }
                return vrAll;
            }
        }

        /// <summary>
        /// Delete a EmployeeGroupAssociation by Group Id
        /// </summary>
        /// <param name="groupId">Group Id</param>
        /// <returns>
        /// An empty ValidationResult when no EmployeeGroupAssociation with the given Group Id exists.      
        /// </returns>
        public static ValidationResult DeleteByGroupId(string groupId)
        {
            EmployeeGroupAssociation[] employeeGroupAssociations = FindByGroupId(groupId);
            ValidationResult vrAll = new ValidationResult();              //valdiation only for validate
            // An empty group is not an error, so a group can be cleared before it is removed
            // without checking for members first.
            if (employeeGroupAssociations == null || employeeGroupAssociations.Length == 0)
            {
                return new ValidationResult();
            }
            else
            {
                ValidationResult vr;
                foreach (EmployeeGroupAssociation employeeGroupAssociation in employeeGroupAssociations)
                {
                    // Same per-row deletion as DeleteByEmployeeId: failures are collected and the
                    // remaining rows are still deleted.
                    vr = EmployeeGroupAssociationRepository.Delete(employeeGroupAssociation.Identity.ToString());
                    if (vr.IsNotValid) vrAll.AddMessages(vr);
                }
                return vrAll;
            }
        }

        /// <summary>
        /// Deletes all <c>EmployeeGroupAssociations</c> in the database.
        /// </summary>
        /// <remarks>
        /// Use with caution.
        /// </remarks>
        public static void DeleteAll()
        {
            // One bulk call over the whole table, with no per-row lookup and no ValidationResult
            // to report what was removed.
            BaseRepository.DeleteAll(typeof(EmployeeGroupAssociation));
        }

        #endregion



    }//END class EmployeeGroupAssoicationRepository
}//END namespace Belveren.WTO.Persistence
