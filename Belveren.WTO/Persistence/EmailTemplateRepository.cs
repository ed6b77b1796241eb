/*
 * Repository of static lookups for EmailTemplate records, built on BaseRepository. Templates are
 * found by identity, all at once, or by notification type. LoadInstance substitutes a new default
 * template when none is stored.
 */
using System.Collections;
using Belveren.WTO.Model;
using Belveren.Platform.Model;
using System.Collections.Generic;
using Belveren.WTO.Util;

namespace Belveren.WTO.Persistence
{
    /// <summary>
    /// Summary description for EmailTemplateRepository.
    /// </summary>
    public class EmailTemplateRepository : BaseRepository
    {
        public EmailTemplateRepository() { }
        #region Public Methods
        /// <summary>
        /// Deletes all the EmailTemplate records
        /// </summary>
        public static void DeleteAll()
        {
            // Delegates to the base routine, which deletes every stored template through the
            // shared Delete path.
            DeleteAll(typeof(EmailTemplate));
        }

        public static EmailTemplate FindById(string id)
        {
            // Wraps the id text in a DomainIdentity so both overloads use the same IdString
            // search.
            return FindById(new DomainIdentity(id));
        }

        public static EmailTemplate FindById(DomainIdentity id)
        {
           
            return (EmailTemplate)FindById(id, typeof(EmailTemplate));
        }

        public static EmailTemplate[] FindAll()
        {
              // Copies the provider's untyped list into a typed array; no rows give an empty
              // array.
              IList list = Provider.RetrieveList(typeof(EmailTemplate));
              ArrayList arrayList = new ArrayList(list);
              return (EmailTemplate[])arrayList.ToArray(typeof(EmailTemplate));
        }

        public static EmailTemplate LoadInstance(DomainIdentity identity)
        {
            EmailTemplate emailTemplate = FindById(identity);
            // Never returns null: a missing template becomes a new unsaved one with default
            // values.
            if (emailTemplate == null) emailTemplate = new EmailTemplate();
            return emailTemplate;
        }

        public static EmailTemplate FindByName(Constants.NotificationType notificationType)
        {
            // The search passes the notification_type name and the enum's integer value, so an
            // enum member whose value is 2 matches rows holding 2.
            object searchCriteria = Provider.CreateSearchCriteria(typeof(EmailTemplate), "notification_type", (int)notificationType);
            EmailTemplate emailTemplate = (EmailTemplate)Provider.RetrieveInstance(typeof(EmailTemplate), searchCriteria);
            return emailTemplate;
        }
        #endregion
    }
}
