#region Using

using System;
using System.Collections;

using Belveren.Platform.Model;
using Belveren.Platform.Util;

using Belveren.WTO.Model;
using Belveren.WTO.Persistence;

using Gentle.Common;
using Gentle.Framework;

#endregion

namespace Belveren.WTO.Persistence
{
	/// <summary>
	/// Data access for employee types.
	/// </summary>
	public class EmployeeTypeRepository : BaseRepository
	{
		
		#region FindById

		/// <summary>
		/// Finds a record by id.
		/// </summary>
		/// <param name="id">The id of the employee type.</param>
		/// <returns>A WTO.Model.EmployeeType structure if the id is found, otherwise null.</returns>
		public static EmployeeType FindById(string id)
		{
			return FindById(new Belveren.Platform.Model.DomainIdentity(id));
		}
		public static EmployeeType FindById(DomainIdentity id)
		{			
			// Resolves to the inherited FindById(DomainIdentity, Type), not to this overload.
			return (EmployeeType)FindById(id,typeof(EmployeeType));
		}

		#endregion

		#region Find By EmployeeTypeID

		/// <summary>
		/// Finds an employee type by its employee type id.
		/// </summary>
		/// <param name="id">The employee type id.</param>
		/// <returns>A WTO.Model.EmployeeType structure if the id is found, otherwise null.</returns>
		public static EmployeeType FindByEmployeeTypeID(string id)
		{
			object fields = Provider.CreateSearchCriteria(typeof(EmployeeType),"EmployeeTypeId",id);
			// Returns a single instance even if several records share the same EmployeeTypeId.
			EmployeeType employeeType = (EmployeeType) Provider.RetrieveInstance(typeof(EmployeeType),fields);
			
			return employeeType;
		}
		#endregion

		#region FindByName
		/// <summary>
		/// Finds a record by name.
		/// </summary>
		/// <param name="name">Name of the employee type</param>
		/// <returns>A WTO.Model.EmployeeType if the name is found or null</returns>
		public static EmployeeType FindByName(string name)
		{			

            // Name matching follows the provider's search criteria. No case folding is applied
            // here.
            object fields = Provider.CreateSearchCriteria(typeof(EmployeeType),"Name",name);
            EmployeeType employeeType = (EmployeeType) Provider.RetrieveInstance(typeof(EmployeeType),fields);
			
			return employeeType;		
		}

		#endregion

		#region FindByEnabled

		/// <summary>
		/// Finds all EmployeeType matching the specified enabled
		/// </summary>
		/// <param name="enabled">Enabled.</param>
		/// <returns>A list of EmployeeType. In case no employee type matches, an empty list.</returns>
		public static EmployeeType[] FindByEnabled(bool enabled)
		{			
            object fields = Provider.CreateSearchCriteria(typeof(EmployeeType),"Enabled",enabled);
            IList resultset =  Provider.RetrieveList(typeof(EmployeeType),fields);

			ArrayList returnList = new ArrayList(resultset);

            return (EmployeeType[])returnList.ToArray(typeof(EmployeeType));
		}

		#endregion

        #region FindByDescription
        /// <summary>
        /// Finds all EmployeeType matching the Description
        /// </summary>
        /// <param name="description">Description.</param>
        /// <returns>A List of EmployeeType. In case no employee type matches, an empty list</returns>
        public static EmployeeType[] FindByDescription(string description)
        {
            object fields = Provider.CreateSearchCriteria(typeof(EmployeeType), "Description", description);
            IList resultset = Provider.RetrieveList(typeof(EmployeeType), fields);

            ArrayList returnList = new ArrayList(resultset);
            return (EmployeeType[])returnList.ToArray(typeof(EmployeeType));
        }

        #endregion

		#region FindAll

		/// <summary>
		/// Finds all EmployeeType.
		/// </summary>
		/// <returns>A list of EmployeeType.</returns>
		public new static EmployeeType[] FindAll()
		{			
			IList resultset =  Provider.RetrieveList(typeof(EmployeeType));
			ArrayList returnList = new ArrayList(resultset);

			return (EmployeeType[])returnList.ToArray(typeof(EmployeeType));
		}
		
		#endregion

		#region DeleteAll

		/// <summary>
		/// Deletes all EmployeeType.
		/// </summary>
		public new static void DeleteAll()
		{
			BaseRepository.DeleteAll(typeof(EmployeeType));
		}
		
		#endregion

        #region Delete
        /// <summary>
        /// Deletes by Id.
        /// </summary>
        public static void Delete(String id)
        {
            EmployeeType type = FindById(id);
            // An unknown id is a no-op.
            if ( type == null)
                return;
            // Calls the inherited Delete for the loaded object, not this string overload.
            Delete(type);
        }
        #endregion

        #region RemoveEmployeeType

        /// <summary>
        /// Delete's the employee type based on Given Employee Type Id 
        /// </summary>
        /// <param name="Id">Employee Type Id</param>
        /// <returns>Result of the delete check</returns>
        public static ValidationResult RemoveEmployeeType(string Id)
        {
            EmployeeType empT = FindById(Id);
            // The type's own CanDelete decides whether deletion is allowed. Its result is returned
            // to the caller whether or not anything was deleted.
            ValidationResult result=empT.CanDelete(empT.Identity.ToString());
            if(result.IsValid)
            {
                // Deletes by the same id, so the record is looked up a second time.
                Delete(Id);
            }
            return result;
        }
        #endregion

	}
}
