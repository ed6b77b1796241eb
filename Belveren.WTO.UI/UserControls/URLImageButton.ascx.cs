using System;
using System.Web.UI;

namespace Belveren.WTO.UI.UserControls{
	public class URLImageButton : System.Web.UI.UserControl, IPostBackEventHandler
	{
		
		#region Variables

		/// <summary>
		/// Plain fields, not view state: Url and ImageUrl are lost across postbacks unless set
		/// again on every request.
		/// </summary>
		string url;
		string imageUrl;
		EventHandler clickHandlers; 

		#endregion

		/// <summary>
		/// Explicit accessors keep the handlers in clickHandlers, which OnClick raises.
		/// </summary>
		public event EventHandler Click 
		{ 
			add { clickHandlers += value; }
			remove { clickHandlers -= value; }
		}


		private void Page_Load(object sender, System.EventArgs e)
		{
		}
		#region WebFormsDesigner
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

		#region Functions
		public string Url
		{
			set
			{
				url=value;
			}
			get
			{
				return url;
			}
		}

		public string ImageUrl
		{
			set
			{
				imageUrl=value;
			}
			get
			{
				return imageUrl;
			}
		}

		/// <summary>
		/// With no subscribers, a click does nothing.
		/// </summary>
		protected virtual void OnClick(EventArgs e) 
		{
			if(clickHandlers != null)
				clickHandlers(this, e);
		}

		/// <summary>
		/// The event argument is ignored, so any postback targeted at this control raises Click
		/// once.
		/// </summary>
		public void RaisePostBackEvent(string eventArgument) 
		{
			OnClick(EventArgs.Empty);
		}
		#endregion
	}
	
}
