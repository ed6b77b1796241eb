using System;
using System.Web;
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.Platform.Persistence;
using Gentle.Framework;
using Gentle.Common;
using System.Collections;
using System.Collections.Generic;

using Belveren.WTO.Util;

using Belveren.WTO.Model;
using Belveren.WTO.Globalization;

namespace Belveren.WTO.Persistence
{
	/// <summary> 
	/// Encapuslates DB access needed for <see cref="EmployeeEmailNotification" /> domain object.
    /// </summary>
	public class EmployeeEmailNotificationRepository : BaseRepository
	{
        public EmployeeEmailNotificationRepository() { }

        /// <summary>
        /// Finds the EmployeeEmailNotification by identity.
        /// </summary>
        /// <param name="id">the <see cref="DomainIdentity"/> of the object being searched for</param>
        /// <returns>The EmployeeEmailNotification with the given identity or null if it cannot be found.</returns>
        public static EmployeeEmailNotification FindById(string id)
        {
            return FindById(new DomainIdentity(id));
        }

        /// <summary>
        /// Finds the EmployeeEmailNotification by identity.
        /// </summary>
        /// <param name="id">the <see cref="DomainIdentity"/> of the object being searched for</param>
        /// <returns>The EmployeeEmailNotification with the given identity or null if it cannot be found.</returns>
        public static EmployeeEmailNotification FindById(DomainIdentity id)
        {
            return (EmployeeEmailNotification)BaseRepository.FindById(id, typeof(EmployeeEmailNotification));
        }

        /// <summary>
        /// Returns every notification whose EmployeeId matches; no match gives a zero-length array,
        /// not null. ToArray with the element type builds a typed array and throws
        /// InvalidCastException if the provider hands back an object of another type.
        /// </summary>
        public static EmployeeEmailNotification[] FindByEmployeeId(String employeeId)
        {
            object searchCriteria = BaseRepository.Provider.CreateSearchCriteria(typeof(EmployeeEmailNotification), "EmployeeId", employeeId);
            IList list = BaseRepository.Provider.RetrieveList(typeof(EmployeeEmailNotification), searchCriteria);
            ArrayList arrayList = new ArrayList(list);
            return (EmployeeEmailNotification[])arrayList.ToArray(typeof(EmployeeEmailNotification));
        }

        /// <summary>
        /// Returns all EmployeeEmailNotifications in the database.
        /// </summary>
        /// <returns>Array of all EmployeeEmailNotification</returns>
        public static EmployeeEmailNotification[] FindAll()
        {
            IList list = BaseRepository.Provider.RetrieveList(typeof(EmployeeEmailNotification));
            ArrayList arrayList = new ArrayList(list);
            return (EmployeeEmailNotification[])arrayList.ToArray(typeof(EmployeeEmailNotification));
        }
      
        /// <summary>
        /// Delete a EmployeeEmailNotification by Identity
        /// </summary>
        /// <param name="id">EmployeeEmailNotification Id</param>
        /// <returns>
        /// ValidationResult with ErrorCode 9 when EmployeeEmailNotification with given Id does not exists.      
        /// </returns>
        public static ValidationResult Delete(string id)
        {
            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
            EmployeeEmailNotification emailNotification = FindById(id);
            ValidationResult vrAll = new ValidationResult();              //valdiation only for validate
            if (emailNotification == null)
            {
                ValidationResult vr = new ValidationResult(globalizationHelper.GetValidationString("NoEmailNotification"), (int)ValidationResult.ErrorCode.NONEXISTING_CHILD_ENTITY);
                vrAll.AddMessages(vr);
                return vrAll;
            }
            else
            {
                BaseRepository.Delete(emailNotification);
                return new ValidationResult();
            }
        }        
        
        /// <summary>
        /// Delete EmployeeEmailNotifications by EmployeeId
        /// </summary>
        /// <param name="employeeId">EmployeeEmailNotification "Employee" Id</param>
        /// <returns>
        /// ValidationResult with ErrorCode 9 when EmployeeEmailNotification with given Id does not exists.      
        /// </returns>
        public static ValidationResult DeleteByEmployeeId(string employeeId)
        {
            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
            EmployeeEmailNotification[] employeeEmailNotifications = FindByEmployeeId(employeeId);
            ValidationResult vrAll = new ValidationResult();              //valdiation only for validate
            // An employee with no notifications is reported as NONEXISTING_CHILD_ENTITY, so
            // callers cleaning up an employee must treat that code as non-fatal when nothing was
            // stored. EmployeeGroupAssociationRepository.DeleteByGroupId follows the opposite rule
            // and returns an empty result.
            if (employeeEmailNotifications == null || employeeEmailNotifications.Length == 0)
            {
                ValidationResult vr = new ValidationResult(globalizationHelper.GetValidationString("NoEmailNotification"), (int)ValidationResult.ErrorCode.NONEXISTING_CHILD_ENTITY);
                vrAll.AddMessages(vr);
                return vrAll;
            }
            else
            {
                ValidationResult vr;
                foreach (EmployeeEmailNotification emailNotification in employeeEmailNotifications)
                {
                    // Delete looks each row up again by its identity. A row already gone by then
                    // adds a message instead of throwing, and the loop goes on, so all remaining
                    // rows are still removed. Only invalid results are merged, keeping vrAll empty
                    // when every delete succeeds.
                    vr = EmployeeEmailNotificationRepository.Delete(emailNotification.Identity.ToString());
                    if (vr.IsNotValid) vrAll.AddMessages(vr);
                }
                return vrAll;
            }
        }


        /// <summary>
        /// Deletes all <c>EmployeeEmailNotification</c> in the database.
        /// </summary>
        /// <remarks>
        /// Use with caution.
        /// </remarks>
        public static void DeleteAll()
        {
            // Removes every row of the type in one call, with no per-row lookup and no
            // ValidationResult.
            BaseRepository.DeleteAll(typeof(EmployeeEmailNotification));
        }


        #region Private Methods

        private static GlobalizationHelper GetGlobalizationHelper()
        {
            // HttpContext.Current is null outside a web request, such as on a background thread or
            // in a test. The helper is then built without the browser's UserLanguages.
            if (HttpContext.Current == null) return new GlobalizationHelper();
            return new GlobalizationHelper(HttpContext.Current.Request.UserLanguages);
        }

        #endregion


     }//END class EmployeeEmalNotificationRepository
}//END namespace Belveren.WTO.Persistence
