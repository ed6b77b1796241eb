/*
 * Stores the identities of a list of time-off requests as strings, in list order, in the session
 * under "NavigationData", replacing any earlier list; the PagingArrayList overload converts and
 * delegates.
 */
using Belveren.Platform.Util;
using Belveren.WTO.Model;

namespace Belveren.WTO.UI.Helper
{
	public class NavigationBarHelper
	{
		/// <summary>
		/// Blocks instantiation; every member is static.
		/// </summary>
		private NavigationBarHelper()
		{
			
		}
		public static void PopulateNavigationData(PagingArrayList timeOffs)
		{
			PopulateNavigationData((TimeoffRequest[])timeOffs.ToArray(typeof(TimeoffRequest)));
		}
		public static void PopulateNavigationData(TimeoffRequest[] timeOffs)
		{
			System.Collections.ArrayList timeOffIds = new System.Collections.ArrayList();
			foreach (TimeoffRequest timeOff in timeOffs)
			{
				timeOffIds.Add(timeOff.Identity.ToString());
			}
			
			System.Web.HttpContext.Current.Session["NavigationData"] = timeOffIds;
		}
	}
}
