namespace Belveren.WTO.UI
{
	/// <summary>An empty page, shown in a frame before anything is chosen.</summary>
	public class BlankPage : System.Web.UI.Page
	{
		public static string URL()
		{
			return "BlankPage.aspx";
		}
	}

	/// <summary>The categories and groups that a user may see, as the category list shows them.</summary>
	public static class CategoryHelper
	{
		/// <summary>
		/// The categories that the user may see (with disabled ones when showDisabled), with their descriptions and the
		/// groups the user may view, each group marked with what the list page lets the user do to it.
		/// </summary>
		public static Belveren.WTO.Model.PanelGroupSetGroup[] GetAvailableGroupSetsAndGroups(string userId, bool showDisabled, bool edit, bool delete, bool view)
		{
			// Maps each group-set id to its available groups. If an id repeats, the later entry
			// replaces the earlier one.
			System.Collections.Hashtable groups = new System.Collections.Hashtable();
			foreach (Belveren.WTO.Model.PanelGroupSetGroup panelGroupSet in Belveren.WTO.Persistence.FilterPanelRepository.GetAvailableGroupSetsAndGroups(userId, showDisabled))
				groups[panelGroupSet.GroupSetId] = panelGroupSet.AvailableGroups;
			System.Collections.ArrayList groupSets = new System.Collections.ArrayList();
			// The result keeps the order of FindAllByPermission. Groups only appear under a set
			// the user holds permission for.
			foreach (Belveren.WTO.Model.GroupSet groupSet in Belveren.WTO.Persistence.GroupSetRepository.FindAllByPermission(userId))
			{
				if (!showDisabled && !groupSet.Enabled)
					continue;
				Belveren.WTO.Model.PanelGroupSetGroup item = new Belveren.WTO.Model.PanelGroupSetGroup();
				// This key has to match the GroupSetId strings stored in the table above, or the
				// set gets no groups.
				item.GroupSetId = groupSet.Identity.ToString();
				item.GroupSetName = groupSet.Name;
				item.GroupSetDescription = groupSet.Description;
				item.GroupSetEnabled = groupSet.Enabled;
				// A set with no entry in the table gets an empty array rather than null.
				item.AvailableGroups = (Belveren.WTO.Model.PanelGroup[])groups[item.GroupSetId] ?? new Belveren.WTO.Model.PanelGroup[0];
				foreach (Belveren.WTO.Model.PanelGroup group in item.AvailableGroups)
				{
					// Sets the flags on the group objects the repository returned. Delete rights
					// also count as edit rights.
					group.ViewPermission = view;
					group.EditPermission = edit || delete;
				}
				groupSets.Add(item);
			}
			return (Belveren.WTO.Model.PanelGroupSetGroup[])groupSets.ToArray(typeof(Belveren.WTO.Model.PanelGroupSetGroup));
		}
	}
}
