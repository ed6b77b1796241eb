/*
 * Sends a user to a start page: the account named root, with any domain stripped, goes to the user
 * list; anyone else goes to the calendar when they hold any calendar action, and otherwise to a
 * blank page.
 */
using System;
using System.Collections;
using System.Web;
using Belveren.WTO.Model;
using Belveren.WTO.Security;
using Belveren.WTO.Util;
using Action = Belveren.WTO.Security.Action;

namespace Belveren.WTO.UI
{
	public class Redirect : System.Web.UI.Page
	{
		public static string URL()
		{
			return "Redirect.aspx";
		}

		private void Page_Load(object sender, EventArgs e)
		{
			Actions userActions = null;
			if( WTOUtility.GetUserNameWithoutDomain(Context.User.Identity.Name).Equals("root"))
			{
				Response.Redirect(UserListPage.URL());
			}
			else
			{
				userActions = GetActions();
				Actions checkActions = new Actions(Action.GetActionsById(Constants.ActionId.Calendar));
				
				if(checkActions.IsInAnyOfTheseRoles(userActions))
				{
					// The calendar is opened with a day value of 0, passed as the string "0".
					int selectedDisableDay = 0;
					Response.Redirect(Calendar.URL(selectedDisableDay.ToString().Trim()));
				}
				else
				{
					Response.Redirect(BlankPage.URL());
				}
			}
		}

		#region Get Actions

		/// <summary>
		/// Rebuilds the user's actions from the pipe-separated Session["Permissions"] string,
		/// mapping each piece with Action.MapActionString; a missing session entry throws on
		/// ToString.
		/// </summary>
		protected Actions GetActions()
		{
			Actions newActions = null;
			
			string sessionActions = Session["Permissions"].ToString();

			string[] splitActions = sessionActions.Split('|');
			ArrayList actionArr = new ArrayList(splitActions);
				
			ArrayList ActionList = new ArrayList();
            foreach (string actionString in actionArr)
            {
                ActionList.Add(Action.MapActionString(actionString));
            }
			
			newActions = new Actions((Action[])ActionList.ToArray(typeof(Action)));

			return newActions;
		}

		#endregion

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
