/*
 * Adds or edits one time-off category; the presence of an id request parameter selects edit mode.
 * Page_Load checks the principal's visit, save and add rights, hides the save-and-add button when
 * editing, and shows any msg parameter. On the first GET in edit mode it fills the form from
 * TimeOffService. Both save buttons go through save(), which builds a DTO from the form and shows
 * validation messages on failure. Only a valid save redirects, either to the list or back to an
 * empty add form with a confirmation message.
 */
using System;
using System.Resources;
using System.Threading;
using System.Web;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Belveren.Resourcing;
using Belveren.Resourcing.Util;
using Belveren.Resourcing.Model;
using Belveren.Resourcing.Persistence;
using Belveren.Resourcing.Service;
using Belveren.Resourcing.DTO;
using Belveren.Platform.Util;
using Belveren.Platform.Model;
using Belveren.Platform.Web.Controls;
using Belveren.Resourcing.UI;
using Belveren.Resourcing.UI.UserControls;
using Belveren.Resourcing.UI.GUIHelper;
using Belveren.Resourcing.UI.Security;
using Belveren.Resourcing.UI.Helper;
using TimeOff = Belveren.Resourcing.UI.Security.TimeOff;

namespace Belveren.Resourcing.UI {
	public class TimeOffPage : System.Web.UI.Page, IPage {
		protected Belveren.Platform.Web.Controls.RiButton submitButton;
		protected Belveren.Platform.Web.Controls.RiButton saveAddButton;
		protected System.Web.UI.HtmlControls.HtmlImage saveAddButtonSpacer;
		protected Belveren.Platform.Web.Controls.RiButton cancelButton;
		protected System.Web.UI.WebControls.Label timeOffId;
		protected System.Web.UI.WebControls.TextBox timeOffName;
		protected System.Web.UI.WebControls.RequiredFieldValidator vldTimeOffName;
		protected System.Web.UI.WebControls.Literal lblPageTitle;
		protected System.Web.UI.WebControls.Label lblLoggedInUser;
		protected Belveren.Resourcing.UI.UserControls.TopCap TopCap1;
		protected System.Web.UI.WebControls.Literal lblName;
		protected System.Web.UI.WebControls.Literal lblCopyrightAppName;
		protected System.Web.UI.WebControls.Literal lblCopyright;
		protected Belveren.Resourcing.UI.UserControls.MessageArea Message1;
		protected Belveren.Resourcing.UI.UserControls.FinePrint FinePrint;

		#region IPage methods

		public Help.HelpContext.Id HelpContext() {
			return Help.HelpContext.Id.TimeOff;
		}     

		public static string URL() {
			return "TimeOff.aspx";      
		}    


		/// <summary>
		/// Example: URL("7") gives "TimeOff.aspx?id=7", which opens the page in edit mode.
		/// </summary>
		public static string URL( string id ) {
			return String.Format( "{0}?id={1}" , URL() , id );
		}

		/// <summary>
		/// Used after save-and-add to reload the page in add mode carrying a confirmation text.
		/// </summary>
		public static string URLWithMsg( string msg ) {
			return String.Format( "{0}?msg={1}" , URL() , msg );
		}		

		/// <summary>
		/// Returns null when no message parameter is present.
		/// </summary>
		public string MsgToDisplay() {
			//Retrieve the message coming in as a query parameter (page.aspx?Msg=foo)
			return Request.Params["Msg"];
		}

		/// <summary>
		/// Any id parameter, even an empty one, means edit mode.
		/// </summary>
		public bool InAddMode() {
			return Request.Params["id"] == null;
		}
		
		#endregion				

		#region Page Load
		private void Page_Load(object sender, System.EventArgs e) {
			SetPageText();     
			// Key presses in the name box call the client script function keyHit with the submit
			// button's id.
			timeOffName.Attributes.Add("onkeydown", "keyHit('submitButton')");

			CustomPrincipal customPrincipal = (CustomPrincipal) Thread.CurrentPrincipal;

			// Each Forbidden redirect ends the request, so later steps run only for permitted
			// users.
			if( !TimeOff.CanVisitPage(customPrincipal.Actions) ) {
				Response.Redirect(Forbidden.URL());
			}

			if( !TimeOff.CanSavePage(customPrincipal.Actions) ) {
				submitButton.Enabled = false;
			}

			// Adding needs its own right on top of visiting; editing an existing entry does not
			// check it.
			if( InAddMode() && !TimeOff.CanAddNewTimeOffCategory(customPrincipal.Actions) ) {
				Response.Redirect(Forbidden.URL());
			}     

			// In edit mode hide the "SaveAndAddAnother" button
			if(!InAddMode()) {
				saveAddButton.Visible = false;
				// The spacer is also shrunk and hidden so no gap remains where the button was.
				saveAddButtonSpacer.Width = 0;
				saveAddButtonSpacer.Visible = false;
			}

			//Display a message if one is found.
			if( MsgToDisplay() != null ) {
				// The query-string message is HTML-encoded before display and shown as
				// information.
				Message1.Text = HttpUtility.HtmlEncode(MsgToDisplay());
				Message1.Content = MessageArea.MessageType.Information;
			}

			string timeOffIdString = Request.Params["id"];
			if( !IsPostBack ) {
				//If not in add mode then in edit mode populate form from DB
				if(timeOffIdString != null) {
					TimeOffService svr = new TimeOffService();
					TimeOffDTO ent = svr.GetTimeOffDTO(timeOffIdString);

					// If the service finds nothing for the id, the fields stay as the markup left
					// them.
					if( ent != null ) {
						// The id kept in this label is what save() later sends back, linking the
						// postback to the loaded entry.
						timeOffId.Text = ent.Id;
						timeOffName.Text = ent.Name;                    					   
					}
				}
				DataBind();
			}
		}
		#endregion

		#region SetPageText
        
		private void SetPageText() {
			GlobalizationHelper gbh = new GlobalizationHelper(this);
        
			lblPageTitle.Text    = ( InAddMode() ? gbh.GetString("TimeOffPageTitleAdd") : gbh.GetString("TimeOffPageTitleEdit"));
			lblLoggedInUser.Text = gbh.GetString("LoggedInAs") + " " + Thread.CurrentPrincipal.Identity.Name;            
            
			// functional
			TopCap1.Title        = gbh.GetString("TimeOffTopCap1");
			lblName.Text         = gbh.GetString("Name");
            
			// fine print
			FinePrint.ApplicationName = gbh.GetString("ResourceManagement");
			FinePrint.CompanyName     = gbh.GetString("Copyright");
		}
        
		#endregion

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e) {
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent() {    
			submitButton.Click += new System.Web.UI.ImageClickEventHandler(this.submitButton_Click);
			saveAddButton.Click += new System.Web.UI.ImageClickEventHandler(this.saveAddButton_Click);
			cancelButton.Click += new System.Web.UI.ImageClickEventHandler(this.cancelButton_Click);
			this.Load += new System.EventHandler(this.Page_Load); 
		}

		#endregion

		#region Button Click Events
		private void submitButton_Click(object sender, ImageClickEventArgs  e) {
			// The list page opens only when save() reports success; otherwise this page stays up
			// with the errors shown.
			if( save() ) {
				Response.Redirect(TimeOffListPage.URL());
			}
		}

		private void saveAddButton_Click(object sender, ImageClickEventArgs e) {
			if( save() ) {
				Response.Redirect(URLWithMsg("Time Off saved."));
			}
		}

		/// <summary>
		/// Builds a DTO from the id label and name box and hands it to the service. It returns
		/// false after showing the joined validation messages as an error, so neither caller
		/// redirects.
		/// </summary>
		private bool save() {
			TimeOffService svr = new TimeOffService();
			TimeOffDTO ent = new TimeOffDTO();

			ent.Id = timeOffId.Text;
			ent.Name = timeOffName.Text;                                
			
			SaveResultDTO result = svr.SaveTimeOff(ent);

			if( result.ValidationResult.IsNotValid ) {
				Message1.Text = result.ValidationResult.AllMessagesAsString("<br>");
				Message1.Content = MessageArea.MessageType.Error;
				return false;
			}
			return true;
		}

		private void cancelButton_Click(object sender, ImageClickEventArgs e) {
			// Cancel discards the form without calling the service.
			Response.Redirect(TimeOffListPage.URL());
		}
		#endregion
	}
}
