using System;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;

namespace Belveren.WTO.UI.UserControls
{
	/// <summary>
	/// A link that marks the time-off request of the page (its Id parameter) as not yet seen by the signed-in
	/// employee; RefreshFlag tells the page that the calendar behind it must show the request as unread again.
	/// </summary>
	public class MarkAsUnread : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.LinkButton LnkMarkAsUnread;

		public bool RefreshFlag
		{
			get { return ViewState["refresh"] != null; }
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			LnkMarkAsUnread.Click += new EventHandler(LnkMarkAsUnread_Click);
			LnkMarkAsUnread.Visible = Request.QueryString["Id"] != null;
		}

		private void LnkMarkAsUnread_Click(object sender, EventArgs e)
		{
			TimeoffRequest timeoff = TimeoffRequestRepository.FindById(Request.QueryString["Id"]);
			if (timeoff == null)
				return;
			TimeoffRequestRepository.MarkAsUnread(((BasePage)Page).GetEmployeeIdFromUserName(), timeoff);
			BaseRepository.SaveWithoutValidation(timeoff);
			ViewState["refresh"] = true;
		}
	}
}
