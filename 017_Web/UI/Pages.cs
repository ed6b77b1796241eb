using System.Web;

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

	/// <summary>
	/// The window in which the user page sets an employee's time-off type (its allowed days, accrual and reset);
	/// the ids name the user page's fields that show the result.
	/// </summary>
	public class AssignEmployeeTimeOffType : BasePage
	{
		public static string URL()
		{
			return "AssignEmployeeTimeOffType.aspx";
		}

		public static string URL(string employeeId, string timeOffTypeId, string timeOffName, string employeeName,
			string effectiveDateId, string initialBalanceId, string accrualId, string resetId, string startDateId)
		{
			return URL() + "?employeeId=" + HttpUtility.UrlEncode(employeeId) + "&timeOffTypeId=" + HttpUtility.UrlEncode(timeOffTypeId)
				+ "&timeOffName=" + HttpUtility.UrlEncode(timeOffName) + "&employeeName=" + HttpUtility.UrlEncode(employeeName)
				+ "&effectiveDateId=" + effectiveDateId + "&initialBalanceId=" + initialBalanceId + "&accrualId=" + accrualId
				+ "&resetId=" + resetId + "&startDateId=" + startDateId;
		}
	}

	/// <summary>The categories and groups that a user may see, as the category list shows them.</summary>
	public static class CategoryHelper
	{
		/// <summary>
		/// The categories whose groups the user may view (with disabled ones when showDisabled), each group marked
		/// with what the list page lets the user do to it.
		/// </summary>
		public static Belveren.WTO.Model.PanelGroupSetGroup[] GetAvailableGroupSetsAndGroups(string userId, bool showDisabled, bool edit, bool delete, bool view)
		{
			Belveren.WTO.Model.PanelGroupSetGroup[] groupSets = Belveren.WTO.Persistence.FilterPanelRepository.GetAvailableGroupSetsAndGroups(userId, showDisabled);
			foreach (Belveren.WTO.Model.PanelGroupSetGroup groupSet in groupSets)
				foreach (Belveren.WTO.Model.PanelGroup group in groupSet.AvailableGroups)
				{
					group.ViewPermission = view;
					group.EditPermission = edit || delete;
				}
			return groupSets;
		}
	}
}
