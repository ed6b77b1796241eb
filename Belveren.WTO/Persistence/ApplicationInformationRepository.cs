/*
 * Repository of static lookups for ApplicationInformation records, built on BaseRepository's
 * provider, identity search and bulk delete. Lookups go by identity or by preference name, and
 * FindAll returns every row as a typed array. LoadInstance gives callers an object with default
 * values when no stored record exists, so they do not need to check for null.
 */
using System.Collections;
using Belveren.WTO.Model;
using Belveren.Platform.Model;
using System.Collections.Generic;

namespace Belveren.WTO.Persistence
{
    /// <summary>
    /// Summary description for ApplicationInformationRepository.
    /// </summary>
    public class ApplicationInformationRepository : BaseRepository
    {
        public ApplicationInformationRepository() { }
        #region Public Methods    
        /// <summary>
        /// Deletes all the ApplicationInformation records
        /// </summary>
        public static void DeleteAll()
        {
            // Delegates to the base routine, which deletes each stored record through the shared
            // Delete path.
            DeleteAll(typeof(ApplicationInformation));
        }

        public static ApplicationInformation FindById(string id)
        {
            // Wraps the id text in a DomainIdentity so both overloads share one search on
            // IdString.
            return FindById(new DomainIdentity(id));
        }

        public static ApplicationInformation FindById(DomainIdentity id)
        {
           
            return (ApplicationInformation)FindById(id, typeof(ApplicationInformation));
        }

        public static ApplicationInformation[] FindAll()
        {
              // The provider returns an untyped IList; copying it into an ArrayList allows
              // conversion to a typed array, and an empty result gives an empty array.
              IList list = Provider.RetrieveList(typeof(ApplicationInformation));
              ArrayList arrayList = new ArrayList(list);
              return (ApplicationInformation[])arrayList.ToArray(typeof(ApplicationInformation));
        }

        /// <summary>
        /// Never returns null.  If the ApplicationInformation does not exist in the database,
        /// then a new ApplicationInformation object with all default values is returned.
        /// </summary>
        /// <param name="identity"></param>
        /// <returns></returns>
        public static ApplicationInformation LoadInstance(DomainIdentity identity)
        {
            ApplicationInformation applicationInformation = FindById(identity);
            // A missing record is replaced by a new unsaved object, so callers always get an
            // instance to read defaults from or fill in.
            if (applicationInformation == null) applicationInformation = new ApplicationInformation();
            return applicationInformation;
        }

        public static ApplicationInformation FindByPreferenceName(string preferenceName)
        {
            // Matches on the PreferenceName property and returns whatever single instance the
            // provider retrieves, cast to ApplicationInformation.
            object searchCriteria = Provider.CreateSearchCriteria(typeof(ApplicationInformation), "PreferenceName", preferenceName);
            ApplicationInformation applicationInformation = (ApplicationInformation)Provider.RetrieveInstance(typeof(ApplicationInformation), searchCriteria);
            return applicationInformation;
        }
        #endregion
    }
}
