/*
 * Shared persistence routines for the domain repositories, all going through the data provider
 * returned by ProviderFactory. Save validates an object, then within one transaction writes it and
 * the pending changes of its child collections: removed children are deleted before added ones are
 * saved. Delete empties the object's child collections before removing its own row. Objects passed
 * to these methods are cast to IDomainCollectionsAccess, so they must implement it.
 */
using System;
using System.Collections.Generic;
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.WTO.Util;
using Belveren.Platform.Persistence;
using Gentle.Framework;
using System.Collections;
using Transaction = Belveren.Platform.Persistence.Transaction;

namespace Belveren.WTO.Persistence
{
    public abstract class BaseRepository
    {
        #region Public Methods
        public static DataProvider Provider
        {
            // Resolved on every access, so callers always use whatever provider the factory
            // currently returns.
            get { return ProviderFactory.GetCurrentProvider(); }
        }
        public static void Save(DomainObject domainObject)
        {
            ValidationResult result = domainObject.Validate();
            // An invalid object is never written; the caller receives the full ValidationResult
            // inside the exception.
            if (result.IsNotValid) throw new ValidationException(result);

            // The child collections are read before the transaction opens; for a User this loads
            // its permission associations if they were not loaded yet.
            DomainCollection[] domainCollections = ((IDomainCollectionsAccess)domainObject).DomainCollections;

            using (Transaction transaction = new Transaction())
            {
                Provider.Persist(domainObject);
                foreach (DomainCollection domainCollection in domainCollections)
                {
                    PersistDomainCollection(domainCollection);
                }              
                // The parent row and every collection change are committed together in one
                // transaction.
                transaction.Commit();
            }
        }

        /// <summary>
        /// Same write sequence as Save, but the parent's validation is skipped; added children
        /// still pass through Save and are validated.
        /// </summary>
        public static void SaveWithoutValidation(DomainObject domainObject)
        {
            DomainCollection[] domainCollections = ((IDomainCollectionsAccess)domainObject).DomainCollections;
            using (Transaction transaction = new Transaction())
            {
                Provider.Persist(domainObject);
                foreach (DomainCollection domainCollection in domainCollections)
                {
                    PersistDomainCollection(domainCollection);
                }
                transaction.Commit();
            }
        }
        /// <summary>
        /// Writes the pending changes of one collection: each removed object is deleted by its
        /// IdString, then each added object is saved, which also validates it and persists its own
        /// collections.
        /// </summary>
        private static void PersistDomainCollection(DomainCollection domainCollection)
        {
            foreach (DomainObject removedObject in domainCollection.RemovedObjects)
            {
                object searchCriteria = Provider.CreateSearchCriteria(removedObject.GetType(), "IdString", removedObject.Identity.ToString());
                Provider.Remove(removedObject.GetType(), searchCriteria);
            }
            foreach (DomainObject addedObject in domainCollection.AddedObjects)
            {
                Save(addedObject);
            }
        }
        public static void Delete(DomainObject domainObject)
        {
          	using (Transaction transaction=new Transaction()) 
				{
				try
				{
                // Each child collection is emptied and persisted first, so children are removed
                // before their parent row.
                foreach (DomainCollection domainCollection in ((IDomainCollectionsAccess) domainObject ).DomainCollections)
                {
                    domainCollection.RemoveAll();
                    PersistDomainCollection(domainCollection);
                }
                
					object searchCriteria = Provider.CreateSearchCriteria(domainObject.GetType(), "IdString", domainObject.Identity.ToString());
					Provider.Remove(domainObject.GetType(), searchCriteria);
				}
				catch (Gentle.Common.GentleException e)
				{
					// Provider errors are rethrown as ApplicationException carrying the inner
					// exception's message.
					throw new ApplicationException(e.InnerException.Message);
				}
             	 transaction.Commit();
			}
        }

        /// <summary>
		/// Deletes all the objects in the database
		/// </summary>
        protected static void DeleteAll(Type type)
        {
			// The list is copied so deletion works through a separate snapshot instead of the list
			// returned by the provider; each object is deleted with its child collections.
			IList objects = Provider.RetrieveList(type);
			ArrayList objectsCopy = new ArrayList(objects);
            using(Transaction transaction = new Transaction())
            {
				foreach(DomainObject domainObject in objectsCopy)
					Delete(domainObject);
				transaction.Commit();
			}
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Find an object using the type and the identity.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        protected static DomainObject FindById(DomainIdentity id, Type type)
        {
            // Every lookup by identity matches the IdString property against the identity's text
            // form.
            object searchCriteria = Provider.CreateSearchCriteria(type, "IdString", id.ToString());
            DomainObject domainObj = (DomainObject)Provider.RetrieveInstance(type, searchCriteria);
            return domainObj;
        }
        #endregion
    }
}
