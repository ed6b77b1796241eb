using System.Collections;

using Belveren.Platform.Persistence;
using Belveren.Platform.Model;
using Belveren.WTO.Model;
using Belveren.WTO.Util;
using Gentle.Framework;


namespace Belveren.WTO.Persistence
{
	/// <summary>
	/// Summary description for TemplateTagRepository.
	/// </summary>
	public class TemplateTagRepository:BaseRepository
	{
		//Constructor
        public TemplateTagRepository()
        {
        }

        /// <summary>
        /// Deletes all.
        /// </summary>
        new public static void DeleteAll()
        {
            // Removes every stored TemplateTag, regardless of notification type.
            BaseRepository.DeleteAll( typeof( TemplateTag ) );
        }

		/// <summary>
		/// Finds the single instance that matches the given ID.
		/// </summary>
		/// <param name="id">The ID of the instance to find.</param>
		/// <returns>The single instance that matches the given ID.</returns>
		/// A typesafe version of Find().
		public new static TemplateTag FindById( string id )
		{
			// Wraps the string in a DomainIdentity so the typed overload does the lookup and the
			// cast.
			return FindById( new DomainIdentity( id ) );
		}

		/// <summary>
		/// Finds the single instance that matches the given ID.
		/// </summary>
		/// <param name="id">The ID of the instance to find.</param>
		/// <returns>The single instance that matches the given ID.</returns>
		/// A typesafe version of Find().
		public static TemplateTag FindById( DomainIdentity id )
		{
            return (TemplateTag)FindById(id, typeof(TemplateTag));
		}

		/// <summary>
		/// Loads the instance.
		/// </summary>
		/// <param name="identity">The identity.</param>
		/// <returns></returns>
        public static TemplateTag LoadInstance(DomainIdentity identity)
		{
            TemplateTag template = FindById(identity);

            // A missing id yields a new unsaved TemplateTag, so the return is never null.
            if (template == null)
                template = new TemplateTag();

            return template;
		}
		

        /// <summary>
        /// Finds TemplateTag instances of the given notification type.
        /// </summary>
        /// <param name="notificationType">The notification type.</param>
        /// <returns>An collection of TemplateTag instances matching the search criteria.</returns>
        public static TemplateTag[] FindByNotificationType(Constants.NotificationType notificationType)
        {
            // The enum is passed as its integer value, so the criterion compares against the
            // number rather than the enum name.
            object statement = Provider.CreateSearchCriteria(typeof(TemplateTag), "NotificationType", (int)notificationType);
            
            // provider.RetrieveList() expects a valid statement.
            IList results = Provider.RetrieveList(typeof(TemplateTag), statement);

            ArrayList foundItems = new ArrayList(results);
            // No match gives a zero-length array rather than null.
            TemplateTag[] foundReportTemplate =(TemplateTag[])foundItems.ToArray(typeof(TemplateTag));
            
            // return whatever we found
            return foundReportTemplate;
        }

        /// <summary>
        /// Finds the TemplateTag instance of the given notification type and tag name.
        /// </summary>
        /// <param name="notificationType">The notification type.</param>
        /// <param name="tagName">The tag name.</param>
        /// <returns>The first TemplateTag instance matching the search criteria, or null.</returns>
        public static TemplateTag FindByNotifTypeTageName(Constants.NotificationType notificationType, string tagName)
        {
            // Name and notification type together select the tag; only the first match is
            // returned, or null if there is none.
            Key keyHash = new Key( true );
            ArrayList foundItems = new ArrayList();
            keyHash.Add("Name",tagName);
            // Passed as an int, matching the criterion built in FindByNotificationType.
            keyHash.Add("NotificationType", (int)notificationType);
            // provider.RetrieveList() expects a valid statement.
            IList results = Provider.RetrieveList(typeof(TemplateTag), keyHash);
            if (results.Count > 0)
                return (TemplateTag)results[0];
            else
                return null;
            
        }

		/// <summary>
		/// Finds all.
		/// </summary>
        /// <returns>The array of all instances.</returns>
        public static TemplateTag[] FindAll()
        {
            IList results = Provider.RetrieveList(typeof(TemplateTag));
            ArrayList foundItems = new ArrayList(results);
            
            // An empty table yields a zero-length array.
            return (TemplateTag[])foundItems.ToArray(typeof(TemplateTag));
        }

        
    }
}
