/*
 * Shows how many pending time-off requests the signed-in user has, with a link that opens the
 * first one in a popup. Page_Load calls DisplayIcon on every request, postbacks included, so the
 * count is always fresh. DisplayIcon gets the employee id from GetEmployeeIdFromUserName, which
 * caches it in Session["EmployeeId"]. It fetches the pending requests and hands them to
 * NavigationBarHelper, then hides the div or fills in the link. GetPopUpUrl builds the link's
 * onclick script from Session["SelectedMode"].
 */
using System;
using System.Drawing;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Belveren.WTO.Model;
using Belveren.WTO.Util;
using Belveren.WTO.Persistence;
using Belveren.WTO.UI;
using Belveren.WTO.UI.Helper;

namespace Belveren.WTO.UI.UserControls
{
	public class PendingTimeOffRequestIcon : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Image BtnShow;
		protected System.Web.UI.WebControls.HyperLink PendingText;		
		protected System.Web.UI.HtmlControls.HtmlGenericControl DivPendingIcon;
        
		private void Page_Load(object sender, System.EventArgs e)
		{
			DisplayIcon();
		    if (!IsPostBack)
			{
				// Only set on first load; the Image keeps ImageUrl in view state across postbacks.
				BtnShow.ImageUrl = "../images/exclamation.gif";
			}
		}

		/// <summary>
		/// Hide or Show the pending icon
		/// </summary>
		public void DisplayIcon()
		{
			TimeoffRequest [] arrPendingTimeOffRequests = TimeoffRequestRepository.FindAllPendingToShowIcon( GetEmployeeIdFromUserName() );
			NavigationBarHelper.PopulateNavigationData(arrPendingTimeOffRequests);
                
			if (arrPendingTimeOffRequests.Length > 0)
			{					
				DivPendingIcon.Visible = true;
				PendingText.Text = Convert.ToString(arrPendingTimeOffRequests.Length) + " Unread Request(s)";
				// Only the first request's id goes into the popup: with 3 pending the text reads
				// "3 Unread Request(s)" and the click opens request [0].
				PendingText.Attributes.Add("onclick",GetPopUpUrl(arrPendingTimeOffRequests[0].Identity.ToString()));
				PendingText.Attributes.Add("href","javascript:void(0)");
			}
			else
			{
				DivPendingIcon.Visible = false;
			}
		}

		internal string GetEmployeeIdFromUserName()
		{
			// The repository lookup runs once per session, on the login name with its domain
			// removed; later calls read the cached id.
			if ( Session["EmployeeId"] == null )
			{
			
				Employee objEmployee = EmployeeRepository.FindByUserName
						(WTOUtility.GetUserNameWithoutDomain(Page.User.Identity.Name));
				
				Session["EmployeeId"] = objEmployee.Identity.ToString();
			}

            return Convert.ToString(Session["EmployeeId"]);//For FXCop
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		  #region AddTimeOFF Validation
		private string GetPopUpUrl(string timeoffId)
		{
			string strWidth=string.Empty;
			// With no SelectedMode in session the width argument falls back to "0".
			if(Session["SelectedMode"] != null) 
			{
				strWidth=Session["SelectedMode"].ToString().Trim();
			}
			else 
			{
				const int WIDTH = 0;
				strWidth=WIDTH.ToString();			
			}	
	
			string addTimeOffURL = AddTimeOff.URL(  timeoffId, "true",strWidth, "yes");
			// The leading return makes the click handler give back openWindow's result, passing
			// 800 and 525 as the popup's size.
			return "return openWindow('" + addTimeOffURL + "',800,525,'yes','yes')";
		}
		#endregion
	}
}
