/*
 * Lets an administrator book time off for any bookable resource, or edit one resource's existing
 * booking. Page_Load checks permissions and chooses the mode from the "resourceId" parameter. On
 * the first request, add mode lists every bookable resource by name plus all time-off types. Edit
 * mode instead shows only the given resource, preloads the booking's dates, marks its type as
 * selected and keeps the booking id in view state. save() gathers lookup errors, adds or updates
 * the booking, validates it and saves the resource, after which the click handlers redirect.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Text;
using System.Resources;
using System.Threading;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using ComponentArt.Web.UI;
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.Platform.Web.Controls;
using Belveren.Resourcing.DTO;
using Belveren.Resourcing.Model;
using Belveren.Resourcing.Persistence;
using Belveren.Resourcing.Security;
using Belveren.Resourcing.Service;
using Belveren.Resourcing.UI.Help;
using Belveren.Resourcing.UI.Helper;
using Belveren.Resourcing.UI.UserControls;
using Belveren.Resourcing.UI.Security;
using Belveren.Resourcing.Util;
using Belveren.Resourcing.Util.Comparers;
using TimeOff = Belveren.Resourcing.Model.TimeOff;

namespace Belveren.Resourcing.UI
{
	public class BookTimeOffAdminPage : System.Web.UI.Page, IPage
	{
		//--------------------------------------------------------------------
		#region UI controls
		protected CalendarPopUp startDate;
		protected CalendarPopUp endDate;
		protected DropDownList availableResources;
		protected DropDownList availableTimeOffs;
		protected DropDownList availableUsers ;
		protected RiButton submitButton;
		protected RiButton cancelButton;
		protected RiButton saveAddButton;
		protected HtmlImage saveAddButtonSpacer;
		protected Belveren.Resourcing.UI.UserControls.MessageArea Message1;
		#endregion

		#region non UI controls
		
		//--------------------------------------------------------------------
		private GlobalizationHelper gbh = null;
		
		//--------------------------------------------------------------------
		protected Literal lblPageTitle;
		protected Literal lblDateRange;
		protected Literal lblUser;
		protected Literal lblTo;
		protected Literal lblTimeOff;
		protected Literal lblCopyrightAppName;
		protected Literal lblCopyright;
		protected Belveren.Resourcing.UI.UserControls.TopCap TopCap1;
		protected System.Web.UI.WebControls.Label lblLoggedInUser;
		protected ComponentArt.Web.UI.Menu Menu2;
		protected Belveren.Resourcing.UI.UserControls.FinePrint FinePrint;
		
		#endregion
		//--------------------------------------------------------------------
		
		//---------------------------------------------------------------------------------------------
		#region Page events
		private void Page_Load(object sender, System.EventArgs e)
		{
			// The cast throws if the current principal is not a CustomPrincipal.
			CustomPrincipal principal = (CustomPrincipal)System.Threading.Thread.CurrentPrincipal;

			//check entry permissions
			if(!Belveren.Resourcing.UI.Security.BookTimeOffAdmin.CanVisitPage(principal.Actions))
				Response.Redirect(Forbidden.URL());
			if(!Belveren.Resourcing.UI.Security.BookTimeOffAdmin.CanSavePage(principal.Actions))
				submitButton.Enabled = false;
			// Creating a booking needs its own right; without it, add mode is refused outright.
			if(InAddMode() && !Belveren.Resourcing.UI.Security.BookTimeOffAdmin.CanAddNewBooking(principal.Actions))
				Response.Redirect(Forbidden.URL());
			
			// In edit mode the save-and-add button and its spacer are collapsed.
			if (!InAddMode())
			{
				saveAddButton.Visible = false;
				this.saveAddButtonSpacer.Width = 0;
				this.saveAddButtonSpacer.Visible = false;
			}

			//message to display
			if (MsgToDisplay() != null)
			{
				// The request-supplied message is HTML-encoded before display.
				Message1.Text = HttpUtility.HtmlEncode(MsgToDisplay());
				Message1.Content = MessageArea.MessageType.Information;
			}

			string resourceId = Request.QueryString["resourceId"];
			// Only the first request fills the controls; postbacks rely on view state.
			if (!IsPostBack)
			{
				SetPageText();

				//set up bookable TimeOffs in drop down
				TimeOffService service = new TimeOffService();
				ArrayList timeOffsList = new ArrayList(service.FindAllTimeOffs());

				// gbh is used here, which is why SetPageText must run first in this block.
				if (timeOffsList.Count == 0)
				{
					availableTimeOffs.Items.Add(new ListItem(gbh.GetString("NoTimeoffTypesMessage")));
					submitButton.Enabled = false;
				}

				//resources
				Resource[] resources = null;
				// A missing resourceId means add mode, where any bookable resource can be chosen.
				if (resourceId == null)
				{
					resources = ResourceRepository.FindAllBookable();
					// Sorts the resources with the ResourceByName comparer.
					Array.Sort(resources, new ResourceByName());

					availableResources.Items.Clear();
					if (resources.Length > 0)
					{
						foreach (Resource resource in resources)
							availableResources.Items.Add(new ListItem(resource.FullName, resource.Identity.ToString()));
					}
					else
					{
						// With no bookable resources, a placeholder is shown and submit is
						// disabled.
						availableResources.Items.Add(new ListItem("No resources"));
						submitButton.Enabled = false;
					}

					//Don't want to bind this after it's been selected in AddMode...
					if (timeOffsList.Count > 0)
					{
						// When no types exist, the data source is left unset, so DataBind keeps
						// the placeholder added above.
						availableTimeOffs.DataTextField = "Name";
						availableTimeOffs.DataValueField = "Id";
						availableTimeOffs.DataSource = timeOffsList;
					}
				}
				else
				{
					availableResources.Items.Clear();
					availableResources.DataTextField = "FirstName";
					availableResources.DataValueField = "ResourceId";

					Resource resource = ResourceRepository.FindById(resourceId);
					// An unknown resource sends the user back to the list, and Response.Redirect
					// ends the request there.
					if (resource == null)
						Response.Redirect(BookTimeOffAdminListPage.URL());
					availableResources.Items.Add(new ListItem(resource.FullName, resource.Identity.ToString()));
					
					string timeOffId = Request.QueryString["timeOffId"];
					// The booking is searched only within that resource's bookings. If it is not
					// found, the user is sent back to the list.
					TimeOffBooking timeOffBooking = resource.GetTimeOffBooking(new DomainIdentity(timeOffId));
					if (timeOffBooking == null)
						Response.Redirect(BookTimeOffAdminListPage.URL());
					startDate.calendar.SelectedDate = timeOffBooking.StartTime;
					endDate.calendar.SelectedDate = timeOffBooking.EndTime;
					// View state keeps the booking id across postbacks, so save() knows to edit
					// rather than create.
					ViewState["timeOffBookingId"] = timeOffBooking.Identity.ToString();
					
					// In edit mode the type items are added one by one, so the booking's current
					// type can be marked selected. With no types, only the placeholder remains.
					foreach(TimeOffListDTO timeOff in timeOffsList)
					{
						ListItem item = new ListItem(timeOff.Name, timeOff.Id);
						if (timeOff.Id.Equals(timeOffBooking.TimeOff.Identity.ToString()))
						{
							item.Selected = true;
						}
						availableTimeOffs.Items.Add(item);
					}
				}
				
				//bind data to controls
				this.DataBind();
			}
		}
		#endregion
		
		//---------------------------------------------------------------------------------------------

		#region IPage implementation
        public Belveren.Resourcing.UI.Help.HelpContext.Id HelpContext()
        {
            return Belveren.Resourcing.UI.Help.HelpContext.Id.BookTimeOffAdmin;
        }

		#endregion

		//---------------------------------------------------------------------------------------------
		public static string URL()
		{
			return "BookTimeOffAdmin.aspx";
		}

		//---------------------------------------------------------------------------------------------
		public static string URL(string resourceId, string timeOffId)
		{
			// For example, URL("7", "3") yields "BookTimeOffAdmin.aspx?resourceId=7&timeOffId=3".
			return string.Format("{0}?resourceId={1}&timeOffId={2}", URL(), resourceId, timeOffId);
		}

		//---------------------------------------------------------------------------------------------
		public static string URLWithMsg(string msg)
		{
			return string.Format("{0}?msg={1}", URL(), msg);
		}

		//---------------------------------------------------------------------------------------------
		public string MsgToDisplay()
		{
			return Request.Params["Msg"];
		}

		//---------------------------------------------------------------------------------------------
		public bool InAddMode()
		{
			// The mode depends only on resourceId; timeOffId is not checked here.
			return Request.Params["resourceId"] == null;
		}

		//---------------------------------------------------------------------------------------------
		private void SetPageText()
		{
			// Stores the helper in gbh so Page_Load can use it after this call.
			gbh = new GlobalizationHelper(this);

			// Title and top cap differ between booking a new entry and editing an existing one.
			if (InAddMode())
			{
				// page title
				lblPageTitle.Text = gbh.GetString("BookTimeOffAdminPageTitle");
				TopCap1.Title = gbh.GetString("BookTimeOffAdminTopCap1");
			}
			else  
			{
				// page title
				lblPageTitle.Text = gbh.GetString("EditTimeOffAdminPageTitle");
				TopCap1.Title = gbh.GetString("EditTimeOffAdminTopCap1");
			}

			// set user id
			lblLoggedInUser.Text = gbh.GetString("LoggedInAs") + " " + System.Threading.Thread.CurrentPrincipal.Identity.Name;
		
			//localized control varaibles
			lblDateRange.Text = gbh.GetString("Duration");
			lblTo.Text = gbh.GetString("To");
			lblUser.Text = gbh.GetString("UserName");		
			lblTimeOff.Text = gbh.GetString("TimeOff");
			FinePrint.ApplicationName = gbh.GetString("ResourceManagement");
			FinePrint.CompanyName = gbh.GetString("Copyright");
			
			// Submit/Cancel buttons
			gbh.SetRiButtonImages(submitButton, "Save");
			gbh.SetRiButtonImages(cancelButton, "Cancel");
			
			// Calendar pop up
			startDate.calendar.Culture = gbh.Culture;
			endDate.calendar.Culture = gbh.Culture;
			// Sets the thread culture so later formatting in this request follows the user's
			// culture.
			System.Threading.Thread.CurrentThread.CurrentCulture = gbh.Culture;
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
			this.submitButton.Click += new System.Web.UI.ImageClickEventHandler(this.btnSave_Click);
			this.saveAddButton.Click += new System.Web.UI.ImageClickEventHandler(this.saveAddButton_Click);
			this.cancelButton.Click += new System.Web.UI.ImageClickEventHandler(this.btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
		
		//---------------------------------------------------------------------------------------------
		#region Click events
		private void btnSave_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// Returns to the admin list only when save() succeeds.
			if (save()) 
			{
				Response.Redirect(BookTimeOffAdminListPage.URL());
			}
		}

		private void saveAddButton_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			if (save()) 
			{
				// Reopens the page in add mode with a confirmation message.
				Response.Redirect(URLWithMsg("Time Off booking saved."));
			}
		}

		private bool save()
		{
			// Both lookups add to one result, so a missing type and a missing resource are
			// reported together.
			ValidationResult validationResult = new ValidationResult();
	
			//Fetch Selected TimeOff
			DomainIdentity timeOffId = new DomainIdentity(this.availableTimeOffs.SelectedValue);
			TimeOff timeOff = TimeOffRepository.FindById(timeOffId);
			if (timeOff == null)
			{
				validationResult.AddMessage("The specified time off does not exist", ValidationResult.ErrorCode.ObjectMissing);
			}
			
			//Fetch Selected Resource
			DomainIdentity resourceId = new DomainIdentity(this.availableResources.SelectedValue);
			Resource resource = ResourceRepository.FindById(resourceId);
			if (resource == null)
			{
				validationResult.AddMessage("The specified resource does not exist", ValidationResult.ErrorCode.ObjectMissing);
			}

			// The booking is touched only when both the type and the resource were found.
			if (validationResult.IsValid)
			{
				//save timeoff booking
				TimeOffBooking t;
				string timeOffBookingId = (string)ViewState["timeOffBookingId"];
				// An absent or empty id in view state means add mode, so a new booking is created
				// on the selected resource.
				if (timeOffBookingId == null || timeOffBookingId.Length== 0)
				{
					t = resource.BookTimeOff(timeOff, startDate.calendar.SelectedDate, endDate.calendar.SelectedDate);
					timeOffBookingId = t.Identity.ToString();
				}
				else
				{
					// In edit mode the stored booking is fetched from the selected resource, and
					// its dates, type and resource are overwritten.
					t = resource.GetTimeOffBooking(new DomainIdentity(timeOffBookingId));
					t.Identity = new DomainIdentity(timeOffBookingId);
					t.StartTime = startDate.calendar.SelectedDate;
					t.EndTime = endDate.calendar.SelectedDate;
					t.TimeOff = timeOff;
					t.Resource = resource;
				}
				// Only the booking is validated here; its messages are merged into the same
				// result.
				validationResult.AddMessages(t.Validate());
			}
			if (validationResult.IsValid)
			{
				// The booking is persisted by saving its owning resource.
				ResourceRepository.Save(resource);
				return true;
			}
			else
			{
				// Errors are joined with "<br>" and shown in the message area as an error.
				Message1.Text = validationResult.AllMessagesAsString("<br>");
				Message1.Content = MessageArea.MessageType.Error;
				return false;
			}
		}

		private void btnCancel_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// Leaves without saving and returns to the admin list.
			Response.Redirect(BookTimeOffAdminListPage.URL());
		}
		#endregion
    }
}
