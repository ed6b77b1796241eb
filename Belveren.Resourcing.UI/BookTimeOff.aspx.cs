/*
 * Lets a signed-in, bookable resource book time off for themselves, or edit one of their own
 * bookings. Page_Load picks the mode from the "id" request parameter and checks the principal's
 * permissions. On the first request only, it fills the time-off type list and, when editing,
 * preloads the booking's type and dates. Both save buttons go through save(), which loads the
 * user's own Resource. save() then adds a booking or changes the existing one, validates the whole
 * resource and persists it before the handler redirects.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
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
using Belveren.Platform.Persistence;
using Belveren.Platform.Util;
using Belveren.Platform.Util.Comparers;
using Belveren.Platform.Web.Controls;
using Belveren.Resourcing.Model;
using Belveren.Resourcing.Persistence;
using Belveren.Resourcing.DTO;
using Belveren.Resourcing.Security;
using Belveren.Resourcing.Service;
using Belveren.Resourcing.UI.Help;
using Belveren.Resourcing.UI.Helper;
using Belveren.Resourcing.UI.UserControls;
using Belveren.Resourcing.Util;
using Belveren.Resourcing.UI.Security;
using TimeOff = Belveren.Resourcing.Model.TimeOff;

namespace Belveren.Resourcing.UI
{
	public class BookTimeOff : System.Web.UI.Page, IPage
	{
		#region accessible controls
		protected Belveren.Resourcing.UI.UserControls.CalendarPopUp startDate;
		protected Belveren.Resourcing.UI.UserControls.CalendarPopUp endDate;
		protected System.Web.UI.WebControls.DropDownList availableTimeOffs;
		protected RiButton submitButton;
		protected RiButton saveAddButton;
		protected System.Web.UI.HtmlControls.HtmlImage saveAddButtonSpacer;
		protected Belveren.Resourcing.UI.UserControls.MessageArea Message1;
		#endregion
		
		#region form controls
		protected System.Web.UI.WebControls.Literal lblPageTitle;
		protected System.Web.UI.WebControls.Literal lblDateRange;
		protected System.Web.UI.WebControls.Literal lblTimeOff;
		protected System.Web.UI.WebControls.Literal lblTo;
		#endregion
		
		#region additional form controls
		protected RiButton cancelButton;
		protected System.Web.UI.HtmlControls.HtmlGenericControl pageTitle;
		protected System.Web.UI.WebControls.Label lblLoggedInUser;
		protected Belveren.Resourcing.UI.UserControls.TopCap TopCap1;
		protected Belveren.Resourcing.UI.UserControls.FinePrint FinePrint;
		#endregion

        #region IPage implementation
        public Belveren.Resourcing.UI.Help.HelpContext.Id HelpContext()
        {
            return Belveren.Resourcing.UI.Help.HelpContext.Id.BookTimeOff;
        }
        #endregion
        
        #region static methods used for URLs
		public static string URL()
		{
			return "BookTimeOff.aspx";
		}

		public static string URL(string id)
		{
			// For example, URL("42") yields "BookTimeOff.aspx?id=42", which opens the page in edit
			// mode.
			return string.Format("{0}?id={1}", URL(), id);
		}

		public static string URLWithMsg(string msg)
		{
			// The message is read back by MsgToDisplay on the next request and shown as
			// information.
			return string.Format("{0}?msg={1}", URL(), msg);
		}
        #endregion

		//--------------------------------------------------------------------------------------------
		public string MsgToDisplay()
		{
			// Request.Params merges query string, form, cookie and server variables and looks keys
			// up without regard to case, so "Msg" also finds the "msg" written by URLWithMsg.
			return Request.Params["Msg"];
		}

		//--------------------------------------------------------------------------------------------
		public bool InAddMode()
		{
			// Add mode means no "id" parameter at all; a present but empty id counts as edit mode.
			return Request.Params["id"] == null;
		}

		//--------------------------------------------------------------------------------------------
		private void Page_Load(object sender, System.EventArgs e)
		{
			// The cast throws if the current principal is not a CustomPrincipal.
			CustomPrincipal principal = (CustomPrincipal)System.Threading.Thread.CurrentPrincipal;
			if (!principal.IsBookable)
			{
				// Users who cannot be booked are sent away before any booking controls are
				// prepared.
				Response.Redirect(NotaResource.URL());
			}

			//check entry permissions
			if(!Belveren.Resourcing.UI.Security.BookTimeOff.CanVisitPage(principal.Actions))
				Response.Redirect(Forbidden.URL());
			// Users lacking save rights can still view the page, but the submit button is
			// disabled.
			if(!Belveren.Resourcing.UI.Security.BookTimeOff.CanSavePage(principal.Actions))
				submitButton.Enabled = false;
			if(InAddMode() && !Belveren.Resourcing.UI.Security.BookTimeOff.CanAddNewBooking(principal.Actions))
				Response.Redirect(Forbidden.URL());
			
			// Save-and-add only makes sense for new bookings, so in edit mode both the button and
			// its spacer image are collapsed.
			if (!InAddMode())
			{
				saveAddButton.Visible = false;
				this.saveAddButtonSpacer.Width = 0;
				this.saveAddButtonSpacer.Visible = false;
			}

			//message to display
			if (MsgToDisplay() != null)
			{
				// The text comes from the request, so it is HTML-encoded before being shown.
				Message1.Text = HttpUtility.HtmlEncode(MsgToDisplay());
				Message1.Content = MessageArea.MessageType.Information;
			}

			string fetchTimeOffId = Request.Params["id"];
			// On postbacks, view state restores the list and calendars, so the user's edits are
			// not overwritten by reloading.
			if (!IsPostBack)
			{
				SetPageText();

				//set up bookable TimeOffs in drop down
				TimeOffService service = new TimeOffService();
				ArrayList timeOffsList = new ArrayList(service.FindAllTimeOffs());
				// Sorts the list by the Name property, ascending, using reflection.
				timeOffsList.Sort(new ReflectingPropertyComparer("Name", PropertyComparerDirection.Ascending));

				if (timeOffsList.Count == 0)
				{
					// A single placeholder item is shown and submit is disabled, so no booking can
					// be made without a type.
					availableTimeOffs.Items.Add(new ListItem("No Time Off Types"));
					submitButton.Enabled = false;
				}
				else
				{
					// Only the data source is set here; the items appear when this.DataBind() runs
					// at the end of the first load.
					availableTimeOffs.DataTextField = "Name";
					availableTimeOffs.DataValueField = "Id";
					availableTimeOffs.DataSource = timeOffsList;
				}

				// Edit mode looks the booking up only among the logged-in resource's own bookings.
				// If none matches, the controls keep their defaults.
				if (fetchTimeOffId != null)
				{
					string resourceId = getLoggedInResourceId();
					Resource resource = ResourceRepository.FindById(resourceId);
					TimeOffBooking timeOffBooking = resource.GetTimeOffBooking(new DomainIdentity(fetchTimeOffId));
					if (timeOffBooking != null)
					{
						// Setting SelectedValue before the list is bound is allowed. ListControl
						// keeps the value and applies it when DataBind later fills the items.
						availableTimeOffs.SelectedValue = timeOffBooking.TimeOff.Identity.ToString();
						startDate.calendar.SelectedDate = timeOffBooking.StartTime;
						endDate.calendar.SelectedDate = timeOffBooking.EndTime;
					}
				}
				
				//bind data to controls
				this.DataBind();
			}
		}
		
		//--------------------------------------------------------------------------------------------
		private void SetPageText()
		{
			GlobalizationHelper globalizationHelper = new GlobalizationHelper(this);

			// set the title for the window
			pageTitle.InnerText = globalizationHelper.GetString("ResourceManagement");

            // set user id
            lblLoggedInUser.Text = globalizationHelper.GetString("LoggedInAs") + " " + System.Threading.Thread.CurrentPrincipal.Identity.Name;

			// set page title
            lblPageTitle.Text = globalizationHelper.GetString("PageTitleMyTimeOff");

			//Top Cap controls
			TopCap1.Title = globalizationHelper.GetString("BookTimeOffTopCap1");

			//Form controls
			lblDateRange.Text = globalizationHelper.GetString("DateRange");
			lblTimeOff.Text = globalizationHelper.GetString("TimeOff");
			lblTo.Text = globalizationHelper.GetString("To");
				
			//Fine Print controls
			FinePrint.ApplicationName = globalizationHelper.GetString("ResourceManagement");
			FinePrint.CompanyName = globalizationHelper.GetString("Copyright");

			// Submit/Cancel buttons
			globalizationHelper.SetRiButtonImages(submitButton, "Save");
			globalizationHelper.SetRiButtonImages(cancelButton, "Cancel");
			
			// Calendar pop up
			startDate.calendar.Culture = globalizationHelper.Culture;
			endDate.calendar.Culture = globalizationHelper.Culture;
			// Sets the thread culture, so later date and number formatting in this request follows
			// the user's culture.
			System.Threading.Thread.CurrentThread.CurrentCulture = globalizationHelper.Culture;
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
			this.submitButton.Click += new System.Web.UI.ImageClickEventHandler(this.submitButton_Click);
			this.saveAddButton.Click += new System.Web.UI.ImageClickEventHandler(this.saveAddButton_Click);
			this.cancelButton.Click += new System.Web.UI.ImageClickEventHandler(this.cancelButton_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		//----------------------------------------------------------------------------------------------
		private string getLoggedInResourceId()
		{
			// The resource id is carried on the CustomPrincipal rather than taken from the
			// request, tying bookings to the signed-in user.
			string resourceId = ((CustomPrincipal) System.Threading.Thread.CurrentPrincipal).ResourceId;
			return resourceId;
		}

		//----------------------------------------------------------------------------------------------
		private void submitButton_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// Redirects only on success. On failure, save() has already written the messages and
			// the page renders again with the user's input.
			if (save()) 
			{
				Response.Redirect(TimeOffBookings.URL());
			}
		}

		//----------------------------------------------------------------------------------------------
		private void saveAddButton_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			if (save()) 
			{
				// Reopens the page in add mode with a confirmation message, ready for the next
				// booking.
				Response.Redirect(URLWithMsg("Time Off booking saved."));
			}
		}

		//----------------------------------------------------------------------------------------------
		private bool save()
		{
			// The id is read again from the request because the page URL keeps it across
			// postbacks. The resource is reloaded on every save.
			string resourceId = getLoggedInResourceId();
			string fetchTimeOffId = Request.Params["id"];
			Resource resource = ResourceRepository.FindById(resourceId);
			TimeOff timeOff = TimeOffRepository.FindById(availableTimeOffs.SelectedValue);
			if (timeOff == null)
			{
				// A missing type stops the save before any booking is created or changed.
				ValidationResult result = new ValidationResult("The specified time off does not exist", ValidationResult.ErrorCode.ObjectMissing);
				this.Message1.Text = result.AllMessagesAsString("<br>");
				return false;
			}
			// With no matching booking for the id, a new one is added to the resource. Otherwise,
			// the existing booking's dates and type are changed in place.
			TimeOffBooking timeOffBooking = resource.GetTimeOffBooking(new DomainIdentity(fetchTimeOffId));
			if (timeOffBooking == null)
			{
				resource.BookTimeOff(timeOff, startDate.calendar.SelectedDate, endDate.calendar.SelectedDate);
			}
			else 
			{
				timeOffBooking.StartTime = startDate.calendar.SelectedDate;
				timeOffBooking.EndTime = endDate.calendar.SelectedDate;
				timeOffBooking.TimeOff = timeOff;
			}
			
			// The whole resource is validated after the change. If invalid, nothing is saved and
			// the messages are shown as an error.
			ValidationResult validationResult = resource.Validate();
			if (validationResult.IsNotValid)
			{
				this.Message1.Text = validationResult.AllMessagesAsString("<br>");
				this.Message1.Content = MessageArea.MessageType.Error;
				return false;
			}
			
			// The booking is persisted by saving its owning resource.
			ResourceRepository.Save(resource);
			return true;
		}

		//----------------------------------------------------------------------------------------------
		private void cancelButton_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// Leaves without saving and returns to the bookings list.
			Response.Redirect(TimeOffBookings.URL());
		}
	}
}
