/*
 * Repository of static lookups and writes for Authentication records, built on BaseRepository.
 * Records are found by identity or by user name, which is how User.Authentication loads the
 * credentials linked to a user. SaveAuthentication reports validation failures as a result instead
 * of letting the base save throw.
 */
using System.Collections;
using Belveren.WTO.Model;
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.WTO.Util;

namespace Belveren.WTO.Persistence
{
    /// <summary>
    /// Summary description for AuthenticationRepository.
    /// </summary>
    public class AuthenticationRepository : BaseRepository
    {
        public static Authentication FindById(string id)
        {
            return FindById(new DomainIdentity(id));
        }

        public static Authentication FindById(DomainIdentity id)
        {

            return (Authentication)FindById(id, typeof(Authentication));
        }
        /// <summary>
        /// Deletes all the authentication records
        /// </summary>
        public static void DeleteAll()
        {
            DeleteAll(typeof(Authentication));
        }

        /// <summary>
        /// Searches on the UserName property; User.Authentication calls this only with a non-empty
        /// name.
        /// </summary>
        public static Authentication FindByUserName(string userName)
        {
            object searchCriteria = Provider.CreateSearchCriteria(typeof(Authentication), "UserName", userName);
            return (Authentication)Provider.RetrieveInstance(typeof(Authentication), searchCriteria);
        }
        public static Authentication[] FindAll()
        {
            IList list = Provider.RetrieveList(typeof(Authentication));
            // Copies the provider's untyped list so it can become a typed array; no rows give an
            // empty array.
            ArrayList arrayList = new ArrayList(list);
            return (Authentication[])arrayList.ToArray(typeof(Authentication));
        }
        public static void Delete(string Id)
        {
            Authentication authentication = FindById(Id);
            // An id with no stored record is ignored.
            if (authentication != null) 
                Delete(authentication);
        }
        public static ValidationResult SaveAuthentication(Authentication authentication)
        {
            // Validate the domain object
            ValidationResult result = authentication.Validate();
            //  If valid then persist
            if (result.IsValid) Save(authentication);
            // return the result
            return result;            
        }  
    }
}
