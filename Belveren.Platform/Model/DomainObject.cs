using System;
using Belveren.Platform.Util;
using Gentle.Framework;

namespace Belveren.Platform.Model
{
    /// <summary>The collections of child objects that are saved and deleted with their owner.</summary>
    public interface IDomainCollectionsAccess
    {
        DomainCollection[] DomainCollections { get; }
    }

    /// <summary>
    /// Base of the stored model classes: an identity, kept in the id column, and validation.
    /// </summary>
    [Serializable]
    public abstract class DomainObject : Persistent, IDomainCollectionsAccess
    {
        private DomainIdentity identity;

        /// <summary>
        /// Each new object gets a fresh identity before it is ever stored.
        /// </summary>
        protected DomainObject() : this(DomainIdentity.CreateIdentity()) { }

        protected DomainObject(DomainIdentity identity)
        {
            this.identity = identity;
        }

        public DomainIdentity Identity
        {
            get { return identity; }
            set { identity = value; }
        }

        /// <summary>
        /// The id column maps through this string form, and loading sets it, which replaces
        /// Identity.
        /// </summary>
        [TableColumn("id", true)]
        public string IdString
        {
            get { return identity == null ? null : identity.ToString(); }
            // A null value gives an identity whose id is null, not a null Identity.
            set { identity = new DomainIdentity(value); }
        }

        /// <summary>True until the object is saved or loaded.</summary>
        public bool IsNew
        {
            // IsPersisted comes from Gentle's Persistent, and DataProvider.Persist sets it.
            get { return !IsPersisted; }
        }

        public virtual ValidationResult Validate()
        {
            return new ValidationResult();
        }

        public virtual DomainCollection[] DomainCollections
        {
            // There are no child collections by default, and each call returns a new empty array.
            get { return new DomainCollection[0]; }
        }
    }
}
