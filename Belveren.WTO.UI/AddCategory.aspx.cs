namespace Belveren.WTO.UI
{
	using System;
	using System.Collections;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Belveren.WTO.Globalization;
	using Belveren.WTO.Model;
	using Belveren.WTO.Persistence;
	using Belveren.WTO.Util;
	using System.Collections.Generic;
	using Belveren.WTO.UI.Help;
	using System.Web.UI;
	using Belveren.WTO.UI.UserControls;
	using Belveren.Platform.Model;
	using Belveren.Platform.Util;

	/// <summary>
	/// AddCategory page. To add a new category and save the details entered by user
	/// </summary>
	public class AddCategory : Belveren.WTO.UI.BasePage, IAuthenticate
	{
		#region Control Declarations

		/// <summary>
		/// include control which helps in displaying page title
		/// </summary>
		protected System.Web.UI.WebControls.Label LblPageHeading;
		/// <summary>
		/// Name label control
		/// </summary>
		protected System.Web.UI.WebControls.Label LblName;
		/// <summary>
		/// Description label control
		/// </summary>
		protected System.Web.UI.WebControls.Label LblDescription;
		/// <summary>
		/// Enabled control
		/// </summary>
		protected System.Web.UI.WebControls.Label LblEnabled;
		/// <summary>
		/// Description text box control
		/// </summary>
		protected System.Web.UI.WebControls.TextBox TbxDescription;
		/// <summary>
		/// Name text box control
		/// </summary>
		protected System.Web.UI.WebControls.TextBox TbxName;
		/// <summary>
		/// enabled check box control
		/// </summary>
		protected System.Web.UI.WebControls.CheckBox CbxEnabled;
		/// <summary>
		/// To save the details entered
		/// </summary>
		protected Belveren.Platform.Web.Controls.RiButton BtnSave;
		/// <summary>
		/// Save and add more the details
		/// </summary>
		protected Belveren.Platform.Web.Controls.RiButton SaveAndAddMore;
		/// <summary>
		/// To redirect to GroupSetList page on cancel
		/// </summary>
		protected Belveren.Platform.Web.Controls.RiButton BtnCancel;
		/// <summary>
		/// Add mandatory label control
		/// </summary>
		protected System.Web.UI.WebControls.Label LblMandatoryCaption2;
		/// <summary>
		/// Mandatory label control
		/// </summary>
		protected System.Web.UI.WebControls.Label LblMandatory1;
		/// <summary>
		/// Literal to display page title
		/// </summary>
		protected System.Web.UI.WebControls.Literal LtPageTitle;
		/// <summary>
		/// MsgArea control to display error if any
		/// </summary>
		protected Belveren.WTO.UI.UserControls.MessageArea MsgError;

		#endregion

		/// <summary>
		///		URL of this page
		/// </summary>
		public static string URL()
		{
			return "AddCategory.aspx";
		}

		/// <summary>
		///		URL of this page for editing the given category
		/// </summary>
		public static string URL(string CategoryId)
		{
			// The id is appended exactly as given, without URL encoding.
			return URL() + "?CategoryId=" + CategoryId;
		}

		/// <summary>
		///		Required designer method for loading this page dynamically. Initialise the events etc.,
		///		
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required designer method
		///		Wireup the events
		/// </summary>
		private void InitializeComponent()
		{
			// Save Button click
			this.BtnSave.Click += new ImageClickEventHandler(this.BtnSave_Click);
			// SaveAndAddMore button click
			this.SaveAndAddMore.Click += new ImageClickEventHandler(this.SaveAndAddMore_Click);
			// Cancel Button Click
			this.BtnCancel.Click += new ImageClickEventHandler(this.BtnCancel_Click);
			this.Load += new EventHandler(this.Page_Load);
		}

		/// <summary>
		///		Required Interface implementation method.
		///		To authenticate if the current action can be carried out by User.
		///		
		/// </summary>
		public void Authenticate()
		{
			ArrayList	invalidItems = GetForbiddenActions(Constants.ActionId.GroupSet);
			if (invalidItems.Contains(Constants.ActionItemId.FinancialManager) && invalidItems.Contains(Constants.ActionItemId.ProjectManager))
			{
				// The page is forbidden only when both the FinancialManager and ProjectManager
				// items are forbidden. Either one alone still gets through. Response.Redirect ends
				// the response, so nothing below runs for a forbidden user.
				Response.Redirect(Forbidden.URL());
			}
			// without edit rights the add more button is disabled
			SaveAndAddMore.Enabled = !invalidItems.Contains(Constants.ActionItemId.ProjectManager);
		}

		#region Page dynamic set up methods
		/// <summary>
		///		Set the text String based on selected language for the web page
		/// </summary>
		private void SetTextInPage()
		{
			GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
			LblPageHeading.Text = IsAdd() ? globalizationHelper.GetUIString("GroupSetAdd") : globalizationHelper.GetUIString("GroupSetEdit");
			LblMandatory1.Text = "*";
			LblMandatoryCaption2.Text  = globalizationHelper.GetUIString("LblMandatoryCaption");
			LblName.Text = globalizationHelper.GetUIString("LabelName");
			LblDescription.Text = globalizationHelper.GetUIString("LabelDescription");
			LblEnabled.Text = globalizationHelper.GetUIString("LabelEnabled");
		}
		#endregion

		#region ViewState Accessor methods
		/// <summary>
		///		Accessor for ViewState Property CategoryID
		///		retrieve the value from querystring on demand
		/// </summary>
		private string CategoryID
		{
			get
			{
				// ViewState takes priority once it holds a value. While it is null or empty, the
				// query string is read again on every access, so a pure add re-reads it each time.
				if (IsNullOrEmptyString(ViewState["CategoryId"]))
				{
					ViewState["CategoryId"] = Convert.ToString(Request.QueryString["CategoryId"]);
				}
				// A missing query string value goes into ViewState as null. This maps it to "",
				// which IsAdd() treats as an add.
				return ReturnString(ViewState["CategoryId"]);
			}
			set
			{
				ViewState["CategoryId"] = value;
			}
		}
		/// <summary>
		///		Returns true if no category id is given, i.e. this is a new add
		/// </summary>
		/// <returns>boolean</returns>
		private bool IsAdd()
		{
			return IsNullOrEmptyString(CategoryID);
		}
		/// <summary>
		///		Return the string based on the object type passed as parameter
		///		Return "" if the parameter passed is null
		/// </summary>
		/// <returns>string</returns>
		private string ReturnString(Object obj)
		{
			if (IsNull(obj))
			{
				return string.Empty;
			}
			return Convert.ToString(obj);
		}
		#endregion

		#region Page load events
		/// <summary>
		///		On page load. 
		///		This function calls web page generic settings functionality performed
		///		at page load event.
		///		Check if the page is post back using the IsPostBack property. If not then
		///		call the methods to set the text strings in the page and Add HTML headers.
		///		It also calls a stub method which can be overwritten from the individual pages 
		///		For e.g. In this class PopulatePage is overridden which populates the 
		///		details of data grid etc.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{		
			// Authentication runs first and on every request, postbacks included, so a forbidden
			// user is sent away before any text or data is loaded.
			Authenticate(); 
			SetTextInPage();
			AddHTMLHeaders();
			// If post back no need of executing the contents
			if(!IsPostBack)
			{
				// This runs only on the first GET, which is the request that follows the
				// SaveAndAddMore redirect.
				ShowSaveAndAddMoreMessage();
				SetDescriptionLengthRestrictions();
				PopulatePage();
			}
		}
		/// <summary>
		/// On save and add more, a message is displayed.
		/// Gets saved in session during SaveAndAddMore_Click event.
		/// Removes once displayed once.
		/// </summary>
		private void ShowSaveAndAddMoreMessage()
		{
			if(Session["SaveAndAddMore"] != null)
			{
				GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
				MsgError.Content = MessageArea.MessageType.Information;
				// The format string's {0} placeholder receives the literal "Category".
				MsgError.Text = string.Format(globalizationHelper.GetUIString("SaveAndAddMore"), "Category");
				// The flag is removed after it is shown, so a refresh or a later visit does not
				// repeat the message.
				Session.Remove("SaveAndAddMore");
			}
		}
		private void SetDescriptionLengthRestrictions()
		{
			// Descriptions are held to 250 characters. The keypress handler covers typing, and the
			// onChange handler catches text that reaches the box by other means, such as pasting.
			this.TbxDescription.Attributes.Add("onkeypress", "RestrictEntry('TbxDescription', 250);");
			this.TbxDescription.Attributes.Add("onChange", "RestrictEntry('TbxDescription', 250);");
		}
		#endregion

		#region Web Event Handlers

		/// <summary>
		/// Method to handle Save button click event
		/// This method calls the SaveCategory method and after that 
		/// goes to the View Category Detail page.
		/// </summary>
		private void BtnSave_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			if(SaveCategory())
			{	// redirect to the view categories information page
				Response.Redirect(ViewAddCategoryDetails.URL(CategoryID));
			}
		}

		/// <summary>
		/// Method to handle SaveAdnAddMore button click event
		/// This method calls the SaveCategory method and after that 
		/// goes back to the AddCategory page.
		/// </summary>
		private void SaveAndAddMore_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			if(SaveCategory())
			{
				Session["SaveAndAddMore"] = true;
				// Redirecting to the bare URL, with no CategoryId, opens a fresh add form. The
				// session flag carries the confirmation across the redirect.
				Response.Redirect(AddCategory.URL());
			}
		}

		/// <summary>
		/// Method to handle Cancel button click event
		/// This method goes to the Groups page.
		/// </summary>
		private void BtnCancel_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			Response.Redirect(GroupSetList.URL());		// Redirect to listing page
		}

		#endregion

		#region Implement Abstract methods

		/// <summary>
		/// Implements the Help context for this page.
		/// </summary>
		/// <returns></returns>
		public override HelpContext.Id HelpContext()
		{
			return Belveren.WTO.UI.Help.HelpContext.Id.AddCategory;
		}

		/// <summary>
		/// Implement the Abstract method to populate page
		/// </summary>
		public override void PopulatePage()
		{
			// An empty CategoryID means add mode. Anything else is treated as the id of an
			// existing category to edit.
			if(IsAdd())
			{
				AddPopulate();
			}
			else
			{
				EditPopulate();
			}
		}
		/// <summary>
		///		Loads the category with defaults when AddCategories
		/// </summary>
		private void AddPopulate()
		{
			// Set Enabled check box initially as checked
			CbxEnabled.Checked = true;
		}
		/// <summary>
		///		Loads the category entered for editing for EditCategories
		/// </summary>
		private void EditPopulate()
		{
			// Save and add more applies only to new categories, so it is hidden while editing.
			SaveAndAddMore.Visible = false;
			GroupSet groupSetToBind = GroupSetRepository.FindById(CategoryID);

			if(IsNull(groupSetToBind))
			{
				// Response.Redirect ends the request here, so SetEditControlValues is never
				// reached with a null category.
				Response.Redirect(GroupSetList.URL());
			}

			SetEditControlValues(groupSetToBind);
		}

		/// <summary>
		/// Save category.
		/// This function saves the details entered.
		/// </summary>
		/// <returns>Boolean indicating if saved properly</returns>
		private Boolean SaveCategory()
		{
			//	if the entered text was empty.
			if (String.Empty == TbxName.Text.Trim())
			{
				GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
				// Write the label text corresponding to this error
				MsgError.Text = globalizationHelper.GetValidationString("NameEmpty");
				MsgError.Visible = true;
				return false;
			}

			GroupSet categoryToBeSaved = GetCategoryDetailsEntered();
			// The repository validates the category. A failed save returns false and leaves the
			// user on the form with every message shown.
			ValidationResult result = GroupSetRepository.SaveGroupSet(categoryToBeSaved, GetIdFromUserName());
			if (result.IsValid)
			{
				// Storing the saved category's identity here lets BtnSave_Click redirect to its
				// detail page. It also makes IsAdd() return false for the rest of this request.
				CategoryID = categoryToBeSaved.Identity.ToString();
				return true;
			}
			else
			{
				// Each validation message appears on its own line.
				MsgError.Text = result.AllMessagesAsString("\n");
				MsgError.Visible = true;
				return false;
			}
		}


		/// <summary>
		/// Binds the form entries to a new category to save
		/// </summary>
		/// <returns>the new category</returns>
		private GroupSet GetCategoryDetailsEntered()
		{
			GroupSet toReturn;
			if(IsAdd() == true)
			{	
				toReturn = new GroupSet();
			}
			else
			{
				// When editing, the stored category is loaded again and only the three form fields
				// are overwritten. Its other values are kept as stored.
				toReturn = GroupSetRepository.FindById(CategoryID);
			}
			toReturn.Name = TbxName.Text.Trim();
			toReturn.Description = TbxDescription.Text.Trim();
			toReturn.Enabled = CbxEnabled.Checked;
			return toReturn;
		}

		#endregion

		private void SetEditControlValues(GroupSet groupSetToBind)
		{
			TbxName.Text = groupSetToBind.Name;
			TbxDescription.Text = groupSetToBind.Description;
			CbxEnabled.Checked = groupSetToBind.Enabled;
		}
	}
}
