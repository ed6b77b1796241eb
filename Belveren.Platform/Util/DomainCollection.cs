using System.Collections;
using Belveren.Platform.Model;

namespace Belveren.Platform.Util
{
    /// <summary>
    /// The objects that an owner holds, with those added and removed since it was loaded,
    /// so that saving the owner saves the added ones and deletes the removed ones.
    /// </summary>
    public class DomainCollection : IEnumerable
    {
        private readonly ArrayList items = new ArrayList();
        private readonly ArrayList added = new ArrayList();
        private readonly ArrayList removed = new ArrayList();

        public DomainCollection()
        {
        }

        /// <summary>A collection of the objects that its owner loaded (none for null).</summary>
        public DomainCollection(IEnumerable loaded)
        {
            if (loaded != null)
                foreach (DomainObject item in loaded)
                    Add(item);
        }

        public DomainObject[] AddedObjects
        {
            get { return (DomainObject[])added.ToArray(typeof(DomainObject)); }
        }

        public DomainObject[] RemovedObjects
        {
            get { return (DomainObject[])removed.ToArray(typeof(DomainObject)); }
        }

        public void Add(DomainObject item)
        {
            items.Add(item);
            added.Add(item);
            // Adding a removed item takes it off the removed list, so saving the owner does not
            // delete it.
            removed.Remove(item);
        }

        /// <summary>The item with this identity, or null.</summary>
        public DomainObject Find(DomainIdentity identity)
        {
            // Identities match ignoring case. An item with a null Identity throws here.
            foreach (DomainObject item in items)
                if (item.Identity.Equals(identity))
                    return item;
            return null;
        }

        /// <summary>Removes the item with this identity.</summary>
        public void Remove(DomainIdentity identity)
        {
            // A copy is walked because Remove changes items. Every item whose identity matches is
            // removed.
            foreach (DomainObject item in new ArrayList(items))
                if (item.Identity.Equals(identity))
                    Remove(item);
        }

        public void Remove(DomainObject item)
        {
            // The item moves off the added list and onto the removed list.
            items.Remove(item);
            added.Remove(item);
            removed.Add(item);
        }

        public void RemoveAll()
        {
            // A copy is walked because each Remove changes items.
            foreach (DomainObject item in new ArrayList(items))
                Remove(item);
        }

        /// <summary>The current items as an array of the given element type.</summary>
        public System.Array ToArray(System.Type type)
        {
            // Every item must be of the given type, or ToArray throws InvalidCastException.
            return items.ToArray(type);
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }
}
