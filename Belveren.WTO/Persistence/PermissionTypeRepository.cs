using System;
using System.Collections;

using Belveren.Platform.Persistence;
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.WTO.Model;

namespace Belveren.WTO.Persistence
{
	/// <summary>
	/// Summary description for PermissionTypeRepository.
	/// </summary>
	public class PermissionTypeRepository : BaseRepository
	{
		/// <summary>
		/// Finds the single instance that matches the given ID.
		/// </summary>
		/// <param name="id">The ID of the instance to find.</param>
		/// <returns>The single instance that matches the given ID.</returns>
		/// A typesafe version of Find().
		public new static PermissionType FindById( string id )
		{
			return FindById( new DomainIdentity( id ) );
		}

        /// <summary>
		/// Finds the single instance that matches the given ID.
		/// </summary>
		/// <param name="id">The ID of the instance to find.</param>
		/// <returns>The single instance that matches the given ID.</returns>
		/// A typesafe version of Find().
		public static PermissionType FindById( DomainIdentity id )
		{
            return (PermissionType)FindById(id, typeof(PermissionType));
		}

		/// <summary>
		/// Finds the PermissionType instance by finding using the permission type name.
		/// </summary>
		public static PermissionType FindByName(string name)
		{
            // Matches on the Name property; whatever RetrieveInstance yields when nothing matches
            // is returned as is, since the cast lets null through.
            object statement = Provider.CreateSearchCriteria( typeof( PermissionType ), "Name", name );           

			PermissionType results = ( PermissionType ) Provider.RetrieveInstance( typeof( PermissionType ), statement );

		    return results;
		}

		/// <summary>
		/// Finds all. This list will not contain the instance whose name == "root".
		/// </summary>
		public static PermissionType[] FindAll()
		{
			IList results = Provider.RetrieveList( typeof (PermissionType) );
			ArrayList foundItems = new ArrayList(results);
			PermissionType[] allPermissionType = (PermissionType[]) foundItems.ToArray(typeof (PermissionType));
            // Root is stripped after loading, so callers listing permission types never see it.
            return FilterOutRootPermission(allPermissionType);
		}

        /// <summary>
        /// Filters out the system root permission with the given permission type.
        /// </summary>
        /// <param name="allPermissionType">Set of list of permission type to be filtered.</param>
        private static PermissionType[] FilterOutRootPermission(PermissionType[] allPermissionType)
        {
            ArrayList foundItems = new ArrayList();
            // The comparison is exact and case-sensitive, so a type named "Root" is kept; a null
            // Name throws here.
            foreach (PermissionType permissionType in allPermissionType)
                if (! permissionType.Name.Equals("root"))
                    foundItems.Add(permissionType);               
            return (PermissionType[]) foundItems.ToArray(typeof (PermissionType));
        }

        /// <summary>
		/// Finds all Enabled and not including the instance whose name == "root".        
		/// </summary>
		public static PermissionType[] FindAllEnabledExceptRoot()
		{
            // Enabled is filtered by the query, while root is removed afterwards in memory.
            object statement = BaseRepository.Provider.CreateSearchCriteria(typeof(PermissionType), "Enabled", true);
            IList results = Provider.RetrieveList(typeof(PermissionType), statement);
            ArrayList foundItems = new ArrayList(results);
            PermissionType[] permissionType = (PermissionType[])foundItems.ToArray(typeof(PermissionType));
            return FilterOutRootPermission(permissionType);
            
		}

        /// <summary>
        /// Removes the permission type if the permission type can be removed, and also removes the permission type from the PermissionTypeGroupAssociation. 
        /// </summary>
        /// <param name="permissionType"></param>
        /// <returns></returns>
        public static Belveren.Platform.Util.ValidationResult RemovePermissionType(PermissionType permissionType)
        {
            // Nothing is deleted unless CanDelete passes; the same result is returned either way
            // so callers can see why deletion was refused.
            Belveren.Platform.Util.ValidationResult result = permissionType.CanDelete();
            if (result.IsValid)
            {
                // Associations are loaded before the transaction opens and deleted inside it
                // together with the permission type.
                PermissionTypeGroupAssociation[] associations = PermissionTypeGroupAssociationRepository.FindByPermissionType(permissionType.Identity.ToString());
                
                using (Transaction preferenceTransaction = new Transaction())
                {
                    // Associations are deleted before the permission type itself, and Commit is
                    // reached only after every delete has returned.
                    foreach (PermissionTypeGroupAssociation association in associations)
                        BaseRepository.Delete(association);

                    BaseRepository.Delete(permissionType);
                    preferenceTransaction.Commit();    
                }
            }
            return result;
        }

        /// <summary>
        /// Deletes all.
        /// </summary>
        new public static void DeleteAll()
        {
            // Unlike RemovePermissionType, this skips CanDelete and leaves associations untouched.
            BaseRepository.DeleteAll( typeof( PermissionType ) );
        }
	}
}
