using System.Collections;

using Belveren.Platform.Persistence;
using Belveren.Platform.Model;
using Belveren.WTO.Model;

namespace Belveren.WTO.Persistence
{
	/// <summary>
	/// Summary description for SystemPreferencesRepository.
	/// </summary>
	public class SystemPreferencesRepository : BaseRepository
	{
		public SystemPreferencesRepository()
		{
		}

        /// <summary>
        /// Deletes all.
        /// </summary>
        new public static void DeleteAll()
        {
            BaseRepository.DeleteAll( typeof( SystemPreferences ) );
        }

		/// <summary>
		/// Finds the single instance that matches the given ID.
		/// </summary>
		/// <param name="id">The ID of the instance to find.</param>
		/// <returns>The single instance that matches the given ID.</returns>
		/// A typesafe version of Find().
		public new static SystemPreferences FindById( string id )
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
		public static SystemPreferences FindById( DomainIdentity id )
		{
            return (SystemPreferences)FindById( id, typeof( SystemPreferences ) );
		}

		/// <summary>
		/// Finds all system preference.  Note: This returns an array containing only System Preferences.
		/// </summary>
        /// <returns>The array of all instances.</returns>
        public static SystemPreferences[] FindAll()
        {
            IList results = Provider.RetrieveList(typeof(SystemPreferences));
            ArrayList foundItems = new ArrayList(results);

            return (SystemPreferences[])foundItems.ToArray(typeof(SystemPreferences));
        }

		/// <summary>
		/// Loads the instance.
		/// </summary>
		/// <param name="identity">The identity.</param>
		/// <returns></returns>
		public static SystemPreferences LoadInstance(DomainIdentity identity)
		{
			// A missing id gives a new unsaved instance rather than null.
			SystemPreferences system = FindById( identity );

			if ( system == null ) 
				system = new SystemPreferences();
 
			return system;
		}

		/// <summary>
		/// Returns the current SystemPreference object from the database.
		/// </summary>
		/// <returns></returns>
		public static SystemPreferences GetCurrentPreferences()
		{
			SystemPreferences[] possiblePreferenceInstances = FindAll();			
			if (possiblePreferenceInstances.Length > 0)
			{
				// The first stored row is treated as the current preferences; any further rows are
				// ignored.
				return possiblePreferenceInstances[0];
			}
			else
			{
				// With no row stored, each call returns a different unsaved instance until one is
				// saved.
				SystemPreferences newSystemPreferenceObject = new SystemPreferences();
				return newSystemPreferenceObject;
			} 
		}	

	}
}
