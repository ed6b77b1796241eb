using System;
using System.Collections;

using Belveren.Platform.Persistence;
using Belveren.Platform.Model;
using Belveren.WTO.Model;

namespace Belveren.WTO.Persistence
{
	/// <summary>
	/// Summary description for SystemInformationRepository.
	/// </summary>
	public class SystemRepository : BaseRepository
	{
        // not an ideal caching situation. Only retrieve the domain-key once, but can't prevent subsequent updates by ourselves.
        private static SystemInformation systemInformation;

        static SystemRepository()
        {
        }
        
        /// <summary>
        /// Gets the cached system information.
        /// </summary>
        public static SystemInformation SystemInformation
        {
            get 
            { 
                // This stays null until FindSystemInformation has succeeded once; the getter never
                // loads anything itself.
                return SystemRepository.systemInformation; 
            }
        }
        
        /// <summary>
        /// Finds the system information routine verifies that there is only one row in the database table SystemInformation.
        /// </summary>      
        /// <returns>Returns the system information, or null if the table does not hold exactly one row</returns>
        public static SystemInformation FindSystemInformation()
        {
            // Only a successful lookup is cached; a miss returns null and queries again on the
            // next call.
            if(SystemRepository.systemInformation == null)
            {
                IList results = Provider.RetrieveList(typeof(SystemInformation));
                if (1 != results.Count)
                {
                    return null; // this shouldn't happen, but applications shouldn't 
                    // crash because of this.
                }
                // Once cached, later calls return this same object without going back to the
                // database.
                SystemRepository.systemInformation = (SystemInformation)results[0];
            }
            return SystemRepository.systemInformation;
        }
    }
}
