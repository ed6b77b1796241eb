using System;

namespace Belveren.WTO.UI.UserControls
{
	public class TORNavigator : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Label lblRecords;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divNavigation;
		private System.Collections.ArrayList allTOR = new System.Collections.ArrayList();
		private System.Collections.ArrayList aList = new System.Collections.ArrayList();
		private int currentPosition = 0;
		protected Belveren.Platform.Web.Controls.RiButton lnkFirst;
		protected Belveren.Platform.Web.Controls.RiButton lnkLast;
		protected Belveren.Platform.Web.Controls.RiButton lnkNext;
		protected Belveren.Platform.Web.Controls.RiButton lnkPrevious;
		protected System.Web.UI.WebControls.LinkButton LnkMarkAllRead;

		private void Page_Load(object sender, System.EventArgs e)
		{
		
			if(!IsPostBack)
			{
				if(Request.QueryString["Persist"]==null)
				{
					Session.Remove("TORData");
					Session.Remove("CurrentPosition");
				}
                				
				SetTextInPage();

				if(Request.QueryString["id"]==null || AllTOR.Count<2)
				{
					this.divNavigation.Visible = false;
				}
				else
				{
					
					this.divNavigation.Visible = true;
					SetCurrentPostionFromQueryString(); 

					EnableDisableControls();
					ShowLabel();

				}
			}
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
			this.lnkFirst.Click += new System.Web.UI.ImageClickEventHandler(this.ImgNavigation_Click);
			this.lnkPrevious.Click += new System.Web.UI.ImageClickEventHandler(this.ImgNavigation_Click);
			this.lnkNext.Click += new System.Web.UI.ImageClickEventHandler(this.ImgNavigation_Click);
			this.lnkLast.Click	+= new System.Web.UI.ImageClickEventHandler(this.ImgNavigation_Click);
			this.LnkMarkAllRead.Click += new System.EventHandler(this.LnkMarkAllRead_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private System.Collections.ArrayList AllTOR
		{
			get
			{
				if (Session["NavigationData"] != null)
				{
					allTOR = (System.Collections.ArrayList)Session["NavigationData"];
				}
				return allTOR;
			}
		}

		private int CurrentPosition
		{
			get
			{
				if (Session["CurrentPosition"] != null)
					currentPosition = (int)(Session["CurrentPosition"]);

				return currentPosition;
			}

			set
			{
				Session["CurrentPosition"] =  value;
			}
		}

		private void SetCurrentPostionFromQueryString()
		{		
	
            if(Request.QueryString["id"]!=null)
			{
				string TimeOffId = Request.QueryString["id"]; 
				int position = AllTOR.IndexOf(TimeOffId);
				CurrentPosition =  (position>=0?position:0);
			}
			
		}

		private void MoveFirst()
		{	
			CurrentPosition = 0;
		}

		private void MovePrevious()
		{
			if (CurrentPosition > 0) 
			{
				CurrentPosition = CurrentPosition - 1;
			}
		}

		private void MoveNext()
		{
			if (CurrentPosition < (AllTOR.Count - 1)) 
			{
				CurrentPosition = CurrentPosition + 1;
			}
		}

		public bool CanMoveFromThisTOR()
		{
			return CanMoveFromThisTOR(string.Empty);
		}

		public bool CanMoveFromThisTOR(string TimeOffIdString)
		{
			
			if(TimeOffIdString.Equals(string.Empty) || !AllTOR.Contains(TimeOffIdString))
			{
				CurrentPosition = CurrentPosition + 1;
			}
			else
			{
				AllTOR.Remove(TimeOffIdString);
			}
			
			if(CurrentPosition > (AllTOR.Count - 1))
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		private void MoveLast()
		{
			CurrentPosition = AllTOR.Count - 1;
		}

		public void MovetoTOR(bool parentRefresh)
		{
			string timeOffId = string.Empty;
			
			timeOffId = AllTOR[CurrentPosition].ToString();

			Belveren.WTO.Model.TimeoffRequest objtor = Belveren.WTO.Persistence.TimeoffRequestRepository.FindById(timeOffId);
			if(objtor==null)
			{
				AllTOR.Remove(timeOffId);
				if(AllTOR.Count == 0)
				{
					return;
				}
				if(CurrentPosition>AllTOR.Count-1)
				{
					CurrentPosition = AllTOR.Count - 1;
				}
				this.MovetoTOR(parentRefresh);
				return;
			}

			string mode = this.GetQueryStringValue("mode");
			string requestedFrom = this.GetQueryStringValue("requestedFrom");
			string showNavigator = this.GetQueryStringValue("showNavigator");
			string completeUrl;
			if(parentRefresh)
			{
				
				completeUrl = AddTimeOff.URL (timeOffId, parentRefresh.ToString(), mode);
			}
			else
			{
				completeUrl = AddTimeOff.URL (timeOffId, mode);
			}
			if(requestedFrom.Length > 0)
			{
				completeUrl = completeUrl + "&requestedFrom=" +  requestedFrom;
			}
			if(showNavigator.Length > 0)
			{
				completeUrl = completeUrl + "&showNavigator=" +  showNavigator;
			}
			Response.Redirect(completeUrl);
		}
		private string GetQueryStringValue(string queryStringKey)
		{
			string strValue = string.Empty;
			if(Request.QueryString[queryStringKey] !=null)
			{
				strValue = Request.QueryString[queryStringKey].ToString().Trim();
			}
			return strValue;
		}

		private void MovetoTOR()
		{
			this.MovetoTOR(false);
		}

		private void EnableDisableControls()
		{
			this.lnkFirst.Enabled = false;
			this.lnkPrevious.Enabled = false;
			this.lnkNext.Enabled = false;
			this.lnkLast.Enabled = false;
			
			this.lnkFirst.CssClass = "pagelinkDisabled";
			this.lnkPrevious.CssClass  = "pagelinkDisabled";
			this.lnkNext.CssClass  = "pagelinkDisabled";
			this.lnkLast.CssClass  = "pagelinkDisabled";

			if (CurrentPosition == 0) 
			{
				this.lnkFirst.ToolTip = string.Empty;
				this.lnkPrevious.ToolTip = string.Empty;

				this.lnkNext.Enabled = true;
				this.lnkLast.Enabled = true;
				
				this.lnkNext.CssClass = "pagelink";
				this.lnkLast.CssClass = "pagelink";
			}
			else if(CurrentPosition == (AllTOR.Count - 1))
			{
				this.lnkNext.ToolTip = string.Empty;
				this.lnkLast.ToolTip = string.Empty;

				this.lnkPrevious.Enabled = true;
				this.lnkFirst.Enabled = true;
				
				this.lnkPrevious.CssClass = "pagelink";
				this.lnkFirst.CssClass = "pagelink";
			}
			else
			{
				this.lnkFirst.Enabled = true;
				this.lnkPrevious.Enabled = true;
				this.lnkNext.Enabled = true;
				this.lnkLast.Enabled = true;
				
				this.lnkNext.CssClass = "pagelink";
				this.lnkLast.CssClass = "pagelink";
				this.lnkPrevious.CssClass = "pagelink";
				this.lnkFirst.CssClass = "pagelink";
			}
		}

		private void ShowLabel()
		{
			this.lblRecords.Text = string.Empty;
			if (AllTOR.Count > 0) 
			{
				int position = CurrentPosition + 1;
				lblRecords.Text =  position.ToString() + " of " +  AllTOR.Count.ToString(); 
			}
		}

		private void lnkNavigation_Click(object sender, System.EventArgs e)
		{
			bool	bParentRefresh = false;
			if(Request.QueryString["parentRefresh"] != null)
			{
				bParentRefresh = true;
			}
		String myCtlName = ((System.Web.UI.WebControls.LinkButton) sender).ID;
		switch (myCtlName) 
		{
			case "lnkFirst": MoveFirst(); break;
			case "lnkPrevious": MovePrevious(); break;
			case "lnkNext": MoveNext(); break;
			case "lnkLast": MoveLast(); break;
		}
		MovetoTOR(bParentRefresh);
		}
		
		private void SetTextInPage()
		{
			Belveren.WTO.Globalization.GlobalizationHelper objGlobalizationHelper = new  Belveren.WTO.Globalization.GlobalizationHelper(Request.UserLanguages); 
			this.lnkFirst.ToolTip = objGlobalizationHelper.GetUIString("lblNavigationFirst");
			this.lnkPrevious.ToolTip = objGlobalizationHelper.GetUIString("lblNavigationPrev");
			this.lnkNext.ToolTip = objGlobalizationHelper.GetUIString("lblNavigationNext");
			this.lnkLast.ToolTip = objGlobalizationHelper.GetUIString("lblNavigationLast");
			
			this.lnkFirst.ToolTip = string.Format(objGlobalizationHelper.GetUIString("lblNavigationToolTip"),"first");
			this.lnkNext.ToolTip = string.Format(objGlobalizationHelper.GetUIString("lblNavigationToolTip"),"next");
			this.lnkPrevious.ToolTip = string.Format(objGlobalizationHelper.GetUIString("lblNavigationToolTip"),"previous");
			this.lnkLast.ToolTip = string.Format(objGlobalizationHelper.GetUIString("lblNavigationToolTip"),"last");
		}

		private void ImgNavigation_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			bool bParentRefresh = false;
			if(Request.QueryString["parentRefresh"] != null)
			{
				bParentRefresh = true;
			}
		String myCtlName = ((System.Web.UI.WebControls.ImageButton) sender).ID;
		switch (myCtlName) 
		{
			case "lnkFirst": MoveFirst(); break;
			case "lnkPrevious": MovePrevious(); break;
			case "lnkNext": MoveNext(); break;
			case "lnkLast": MoveLast(); break;
		}
			MovetoTOR(bParentRefresh);
		}

		private void LnkMarkAllRead_Click(object sender, System.EventArgs e)
		{
			string EmployeeIdValue = this.GetEmployeeIdFromUserName();
			Belveren.WTO.Persistence.TimeoffUnreadRepository.MarkAllRead(EmployeeIdValue);
					
		}

		internal string GetEmployeeIdFromUserName()
		{
			if(Session["EmployeeId"]==null)
			{
				Belveren.WTO.Model.Employee objEmp = Belveren.WTO.Persistence.EmployeeRepository.FindByUserName(Belveren.WTO.Util.WTOUtility.GetUserNameWithoutDomain(this.Page.User.Identity.Name));
				Session["EmployeeId"]=objEmp.Identity.ToString();
			}
			
			return Convert.ToString(Session["EmployeeId"]) ;
		}

	}
}
