/*
 * Principal built from an authenticated identity. The constructor loads the matching Resource by
 * the identity's name and keeps its Id and Actions. IsInRole and the Actions property then use
 * these cached values without going back to the store.
 */
using System;
using System.Security.Principal;
using Belveren.Resourcing.Model;
using Belveren.Resourcing.Persistence;
using Belveren.Resourcing.Security;
using Action = Belveren.Resourcing.Security.Action;

namespace Belveren.Resourcing.Util
{
    public class CustomPrincipal : IPrincipal
    {
        private IIdentity identity;
        private string resourceId;
        private IUser user;
        private Actions actions = null;

        public CustomPrincipal(IIdentity identity)
        {
            this.identity = identity;
            // The identity's name must belong to a stored resource, since the next line reads its
            // Identity with no null check.
            user = ResourceRepository.FindByUserName(identity.Name);
            resourceId = user.Identity.ToString();
            actions = user.Actions();
        }

        public Actions Actions
        {
            get { return actions; }
        }

        #region "IPrincipal Interface Implementations"

        /// <summary>
        /// The role string is mapped to an Action and looked up in the actions cached at
        /// construction.
        /// </summary>
        public bool IsInRole(string actionString)
        {
            return actions.IsInRole(Action.MapActionString(actionString));
        }

        public IIdentity Identity
        {
            get { return identity; }
        }

        #endregion

        #region "Custom Functions"
        public string ResourceId
        {
            get { return resourceId; }
        }
        public bool IsBookable
        {
            get 
			{
				// The cast holds because user was loaded from ResourceRepository.
				Resource resource = (Resource) user;
				return resource.Bookable;
			}
        }
        #endregion
    }
}
