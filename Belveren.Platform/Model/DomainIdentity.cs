using System;

namespace Belveren.Platform.Model
{
    /// <summary>
    /// The identity of a domain object. Its string form is what the id columns hold and what the constructor takes back.
    /// </summary>
    [Serializable]
    public class DomainIdentity
    {
        private readonly string id;

        /// <summary>A new identity.</summary>
        public DomainIdentity() : this(Guid.NewGuid().ToString()) { }

        public DomainIdentity(string id)
        {
            this.id = id;
        }

        public DomainIdentity(DomainIdentity other) : this(other.id) { }

        public static DomainIdentity CreateIdentity()
        {
            return new DomainIdentity();
        }

        public override string ToString()
        {
            return id;
        }

        public override bool Equals(object obj)
        {
            DomainIdentity other = obj as DomainIdentity;
            // Ids compare ignoring case, so one Guid written in upper and in lower case is one
            // identity. Two null ids are equal.
            return other != null && string.Equals(id, other.id, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            // Lower-casing keeps the hash in step with the case-insensitive Equals.
            return id == null ? 0 : id.ToLowerInvariant().GetHashCode();
        }

        public static implicit operator string(DomainIdentity identity)
        {
            return identity == null ? null : identity.id;
        }
    }
}
