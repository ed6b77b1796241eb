using System.Collections;
using Gentle.Framework;
using Belveren.Platform.Model;
using Belveren.Platform.Persistence;
using Belveren.WTO.Model;

namespace Belveren.WTO.Persistence
{
	/// <summary>
	/// Summary description for PermissionTypeGroupAssociationRepository.
	/// </summary>
	public class PermissionTypeGroupAssociationRepository : BaseRepository
	{
		public PermissionTypeGroupAssociationRepository()
		{
		}


        /// <summary>
        /// Deletes all.
        /// </summary>
        new public static void DeleteAll()
        {
            // Hides the inherited DeleteAll and removes every stored
            // PermissionTypeGroupAssociation, with no filter and no CanDelete check.
            BaseRepository.DeleteAll( typeof( PermissionTypeGroupAssociation ) );
        }

		/// <summary>
		/// Finds the single instance that matches the given ID.
		/// </summary>
		/// <param name="id">The ID of the instance to find.</param>
		/// <returns>The single instance that matches the given ID.</returns>
		/// A typesafe version of Find().
		public new static PermissionTypeGroupAssociation FindById( string id )
		{
			// Wraps the string in a DomainIdentity so the typed overload does the lookup and the
			// cast.
			return FindById( new DomainIdentity( id ) );
		}

        /// <summary>
        /// Find the PermissionTypeGroupAssociation who matches these parameters
        /// </summary>
        /// <param name="PermissionTypeId"></param>
        /// <param name="groupSetId"></param>
        /// <param name="groupId"></param>
        /// <returns>PermissionTypeGroupAssociation insatnce</returns>
        public static PermissionTypeGroupAssociation FindByAssociation(string PermissionTypeId, string groupSetId, string groupId)
        {
            // Permission type, group set and group together identify one association;
            // SaveAssociation relies on this triple to find an existing row.
            Key key = new Key( true );
            key.Add("permission_type_id", PermissionTypeId);
            key.Add("group_set_id", groupSetId);
            key.Add("group_id", groupId);

            IList results = Provider.RetrieveList( typeof( PermissionTypeGroupAssociation ), key );

            ArrayList foundItems = new ArrayList( results );

            // Returns null when nothing matches; if several rows share the triple, only the first
            // is returned and the rest are ignored.
            if( foundItems.Count == 0 )
                return null;
            else
                return (PermissionTypeGroupAssociation)foundItems[0];
        }

        /// <summary>
        /// Finds the PermissionTypeGroupAssociation by permission type.
        /// </summary>
        /// <param name="PermissionTypeId">The ID of the PermissionTypeGroupAssociation to find.</param>
        /// <returns>The array of instances that matches the given ID.</returns>
        public static PermissionTypeGroupAssociation[] FindByPermissionType(string PermissionTypeId)
        {
            Key key = new Key( true );
            key.Add("permission_type_id", PermissionTypeId);

            IList results = Provider.RetrieveList( typeof( PermissionTypeGroupAssociation ), key );

            ArrayList foundItems = new ArrayList( results );

            // An empty result yields a zero-length array rather than null.
            return (PermissionTypeGroupAssociation[])foundItems.ToArray(typeof(PermissionTypeGroupAssociation));
        }

		/// <summary>
		/// Finds the single instance that matches the given ID.
		/// </summary>
        public static PermissionTypeGroupAssociation FindById(DomainIdentity id)
		{
            // A null from the base lookup passes through the cast unchanged, so callers must still
            // check for null.
            return (PermissionTypeGroupAssociation)FindById(id, typeof(PermissionTypeGroupAssociation));
		}

        /// <summary>
        /// Finds all PermissionTypeGroupAssociation.
        /// </summary>
        /// <returns>The array of instances that matches .</returns>
        public static PermissionTypeGroupAssociation[] FindAll()
        {
            IList results = Provider.RetrieveList(typeof (PermissionTypeGroupAssociation));
            ArrayList foundItems = new ArrayList(results);

            return (PermissionTypeGroupAssociation[])foundItems.ToArray(typeof(PermissionTypeGroupAssociation));
        }

		/// <summary>
		/// Loads the instance.
		/// </summary>
		/// <param name="identity">The identity.</param>
		/// <returns></returns>
        public static PermissionTypeGroupAssociation LoadInstance(DomainIdentity identity)
		{
            // A missing row yields a fresh unsaved instance, so the return is never null and does
            // not show whether anything was loaded.
            PermissionTypeGroupAssociation permission = FindById(identity);

            if (permission == null)
                permission = new PermissionTypeGroupAssociation();

            return permission;
		}

		/// <summary>
		/// Saves a PermissionTypeGroupAssociation
		/// </summary>
        /// <param name="association"></param>
        public static void SaveAssociation(PermissionTypeGroupAssociation association)
		{
            // see if this association instance already exists in the db
            PermissionTypeGroupAssociation foundInstance = FindByAssociation(association.PermissionTypeId, association.GroupSetId, association.GroupId);
            if (foundInstance == null)
            {
                // no. it does not exist, we can just save without fear of a primary key collision
                Save(association);
            }
            else
            {
                // yes, it already exists, the permission state of the existing instance needs updating
                    foundInstance.ViewPermission = association.ViewPermission;
                    // Only the three permission flags are copied over; the stored row keeps its
                    // own identity and any other values.
                    foundInstance.DeletePermission = association.DeletePermission;
                    foundInstance.EditPermission = association.EditPermission;
                    // The caller's association object is not saved in this branch, so it stays
                    // unpersisted while the found row is updated.
                    Save( foundInstance );
            }
		}

        
        /// <summary>
        /// Find the PermissionTypeGroupAssociation by 
        /// </summary>
        /// <param name="PermissionTypeId"></param>
        /// <param name="groupSetId"></param>
        /// <returns>PermissionTypeGroupAssociation instance</returns>
        public static PermissionTypeGroupAssociation[] FindByGroupSetId(string PermissionTypeId, string groupSetId)
        {
            // Overloads differ by arity: two arguments filter by permission type and group set,
            // one argument by group set alone.
            Key key = new Key( true );
            key.Add("permission_type_id", PermissionTypeId);
            key.Add("group_set_id", groupSetId);

            IList results = Provider.RetrieveList( typeof( PermissionTypeGroupAssociation ), key );

            ArrayList foundItems = new ArrayList( results );

            return (PermissionTypeGroupAssociation[])foundItems.ToArray(typeof(PermissionTypeGroupAssociation));
        }

        /// <summary>
        /// Find the PermissionTypeGroupAssociation by 
        /// Permission associations of a group set
        /// </summary>
        /// <param name="groupSetId"></param>
        /// <returns>PermissionTypeGroupAssociation instance</returns>
        public static PermissionTypeGroupAssociation[] FindByGroupSetId(string groupSetId)
        {
            Key key = new Key( true );
            key.Add("group_set_id", groupSetId);

            IList results = Provider.RetrieveList( typeof( PermissionTypeGroupAssociation ), key );

            ArrayList foundItems = new ArrayList( results );

            return (PermissionTypeGroupAssociation[])foundItems.ToArray(typeof(PermissionTypeGroupAssociation));
        }

        /// <summary>
        /// Find the PermissionTypeGroupAssociation by 
        /// Permission associations of a group 
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns>PermissionTypeGroupAssociation instance</returns>
        public static PermissionTypeGroupAssociation[] FindByGroupId(string groupId)
        {
            Key key = new Key( true );
            key.Add("group_id", groupId);

            IList results = Provider.RetrieveList( typeof( PermissionTypeGroupAssociation ), key );

            ArrayList foundItems = new ArrayList( results );

            return (PermissionTypeGroupAssociation[])foundItems.ToArray(typeof(PermissionTypeGroupAssociation));
        }
        /// <summary>
		/// Finds the PermissionTypeGroupAssociation by permission id.
		/// </summary>
		public static PermissionTypeGroupAssociation[] FindByPermissionId(string PermissionTypeId)
		{
            // Builds the same query as FindByPermissionType, so both return every association for
            // that permission type.
            Key key = new Key( true );
            key.Add("permission_type_id", PermissionTypeId);

            IList results = Provider.RetrieveList( typeof( PermissionTypeGroupAssociation ), key );

            ArrayList foundItems = new ArrayList( results );

            return (PermissionTypeGroupAssociation[])foundItems.ToArray(typeof(PermissionTypeGroupAssociation));
		}
        /// <summary>
        /// Finds all the PermissionTypeGroupAssociations
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static PermissionTypeGroupAssociation[] FindByUserId( string userId ) 
        {
            // Collects the associations of every permission type the user holds, running one query
            // per user association.
            ArrayList allPermissionTypeAssociation = new ArrayList();
            //get all the permissions of this use
            UserPermissionTypeAssociation[] users = UserPermissionTypeAssociationRepository.FindByUserId(userId);

            for (int i = 0; i < users.Length; i++)
            {
                Key key = new Key( true );
                key.Add("permission_type_id", users[i].PermissionTypeId);

                IList results = Provider.RetrieveList( typeof( PermissionTypeGroupAssociation ), key );

                // Results are appended without removing duplicates, so a permission type listed
                // twice for the user returns its associations twice.
                allPermissionTypeAssociation.AddRange(results); 
            }

            // A user with no permission type associations gets a zero-length array.
            return (PermissionTypeGroupAssociation[])(allPermissionTypeAssociation).ToArray(typeof(PermissionTypeGroupAssociation));
        }
	}
}
