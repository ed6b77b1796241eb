namespace Belveren.WTO.UI
{
	using System;
	using System.Data;
	using System.Collections;
	using System.Globalization;
	using Belveren.Platform.Model;
	using Belveren.WTO.Model;
	using Belveren.WTO.Globalization;
	using Belveren.WTO.Util;
	using Belveren.WTO.UI.UserControls;
	using Belveren.WTO.UI.Help;
	using Belveren.WTO.Persistence;
	using Belveren.Platform.Web.Controls;
	using Belveren.Platform.Util;

	/// <summary>
	/// Summary description for UserPreferences.
	/// </summary>
	public class UserPreferencesPage : BasePage
	{
		#region Controls

		protected System.Web.UI.WebControls.Label LblPageTitle;
		protected MessageArea MsgError;

		// Date format preferences
		protected System.Web.UI.WebControls.Label LblDateFormat;
		protected System.Web.UI.WebControls.DropDownList DdlDateFormat;

		// Records per page preferences
		protected System.Web.UI.WebControls.Label LblRecordsPerPage;
		protected System.Web.UI.WebControls.TextBox TbxRecordsPerPage;

		// Action buttons
		protected RiButton btnSave;
		protected RiButton cancelButton;  

		// Base UI elements in the page
		protected TopCap TopCap1;

		protected System.Web.UI.WebControls.Label lblInformation;
		protected System.Web.UI.WebControls.Label LblMandatoryCaption2;
		protected System.Web.UI.WebControls.Literal LtPageTitle;
		protected System.Web.UI.WebControls.Label LblMandatory1;

		#endregion

		/// <summary>
		/// Event to Load the page
		/// </summary>
		/// <param name="sender">this parameter holds the current control</param>
		/// <param name="e">this parameter holds the source to identify from where it is triggered</param>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Runs before anything else, because Response.Redirect(url) ends the request and
			// nothing below runs for a forbidden user.
			Authenticate();
			AddHTMLHeaders();
			// Fill the controls only on the first request. On a postback, rebinding here would
			// overwrite the user's choices before btnSave_Click reads them.
			if (!Page.IsPostBack) 
			{
				SetTextInPage();
				// The dropdown must be bound before LoadData sets SelectedValue. Setting a value
				// that is not among the bound items throws.
				BindDateFormats();
				LoadData();
			}
		}
		/// <summary>
		/// Method used for assigning Page to future use in BasePage.
		/// </summary>
		/// <returns>ID of the Page</returns>
		public override HelpContext.Id HelpContext()
		{
			return Help.HelpContext.Id.UserPreferences;
		}
		/// <summary>
		/// Initialize the page
		/// </summary>
		/// <param name="e">contains event data</param>
		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() 
		{
			this.btnSave.Click += new System.Web.UI.ImageClickEventHandler(this.btnSave_Click);
			this.cancelButton.Click += new System.Web.UI.ImageClickEventHandler(this.cancelButton_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}

		/// <summary>
		/// Gets the URL to the UserPreferences page.
		/// </summary>
		/// <returns>returns URL for the UserPreferences page</returns>
		public static string URL() 
		{
			return "UserPreferences.aspx";
		}

		/// <summary>
		/// Populates the dropdown with standard date formats that can be used
		/// </summary>
		public void BindDateFormats()
		{
			DataTable dataTable  = new DataTable();
			dataTable.Columns.Add("format");
			dataTable.Columns.Add("value");

			DataRow dataRow;
			foreach(string format in GetDateFormats().Keys)
			{
				dataRow = dataTable.NewRow();
				// Each item shows today's date in that pattern, with the pattern itself as the
				// value. The invariant culture keeps separators and digits independent of the
				// server culture.
				dataRow["format"]  = DateTime.Today.ToString(format.ToString(),DateTimeFormatInfo.InvariantInfo);
				dataRow["value"] = format.ToString();
				dataTable.Rows.Add(dataRow);
			}
			
			DdlDateFormat.DataSource = dataTable;
			DdlDateFormat.DataTextField="format";
			DdlDateFormat.DataValueField="value";
			DdlDateFormat.DataBind();
		}	

		/// <summary>
		/// Loads data into the user interface controls
		/// </summary>
		public void LoadData()
		{
			Model.UserPreferences userPrefObj = UserPreferencesRepository.FindByEmployeeId(GetEmployeeIdFromUserName());
			if (userPrefObj == null)
			{
				// With no stored preferences, "MM/dd/yyyy" and 10 are the defaults. "MM/dd/yyyy"
				// must be one of the GetDateFormats keys or the selection throws.
				DdlDateFormat.SelectedValue = "MM/dd/yyyy";
				TbxRecordsPerPage.Text = (10).ToString();
			}
			else
			{
				// The stored record only chooses this branch. The shown values come from
				// UserDateFormat and RecordsPerPage.
				DdlDateFormat.SelectedValue = UserDateFormat;
				TbxRecordsPerPage.Text = RecordsPerPage.ToString();
			}
		}

		/// <summary>
		/// Extracts the string value from a textbox. Returns string.Empty if form field contains a
		/// null value.
		/// </summary>
		/// <param name="textBox">the textbox to extract value from page</param>
		/// <returns>String value from the textbox</returns>
		private string GetTextboxValueAsString(System.Web.UI.WebControls.TextBox textBox) 
		{
			string strVersion = textBox.Text;

			// Whitespace-only input counts as empty, and other input is returned trimmed.
			return (string.Empty == strVersion.Trim())
				? string.Empty
				: Convert.ToString(strVersion.Trim());		
		}

		/// <summary>
		/// Validates and then saves the data to the database
		/// </summary>
		/// <param name="sender">this parameter holds the current control</param>
		/// <param name="e"> this parameter holds the source to identify from where it is triggered</param>
		private void btnSave_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			GlobalizationHelper globalizationHelper = GetGlobalizationHelper();	
			// The success message is shown through MsgError, so the static information label stays
			// hidden.
			lblInformation.Visible = false;
			Model.UserPreferences userPrefObj;

			string employeeId = string.Empty;
			employeeId = GetEmployeeIdFromUserName();
			userPrefObj = UserPreferencesRepository.FindByEmployeeId(employeeId);
			if(userPrefObj == null)
			{
				// A new record is created when the employee has none yet. EmployeeId is filled in
				// below, before validation.
				userPrefObj = UserPreferencesRepository.LoadInstance(new DomainIdentity());
			}
		
			userPrefObj.ETTDateFormat = DdlDateFormat.SelectedValue;
			try
			{
				// Checked before conversion so that a blank field gets the required-field message
				// rather than the whole-number one.
				if(string.Empty == GetTextboxValueAsString(TbxRecordsPerPage))
				{
					MsgError.Text = globalizationHelper.GetValidationString("EmptyRequiredFields");
					return;
				}
				// "abc" or "1.5" throws FormatException, and "99999999999" throws
				// OverflowException. The bare catch maps both to the whole-number message.
				int rowCount =Convert.ToInt32(GetTextboxValueAsString(TbxRecordsPerPage));
				// Records per page should be positive.
				if(rowCount < 1)
				{
					MsgError.Text = globalizationHelper.GetValidationString("InvalidRecordsPerPage");
					return;
				}
				else
					userPrefObj.RecordsPerPage = Convert.ToInt32(TbxRecordsPerPage.Text);
			}
			catch 
			{
				MsgError.Text = globalizationHelper.GetValidationString("RecordsPerPageWholeNumber");
				return;
			}
            
			userPrefObj.EmployeeId = employeeId;
			ValidationResult vr = userPrefObj.Validate();
			if (!vr.IsValid) 
			{
				MsgError.Text = vr.AllMessagesAsString("<br>");
				return;
			}
			// Only reached once parsing and Validate have both passed, so a rejected form never
			// saves a partial change.
			BaseRepository.Save(userPrefObj);
			
			// These are updated only after a successful save, so later pages keep the old settings
			// when saving fails.
			UserDateFormat = userPrefObj.ETTDateFormat;
			RecordsPerPage = userPrefObj.RecordsPerPage;

			// The same MessageArea is used for errors, so switch it to the information style
			// before showing success.
			MsgError.Content = MessageArea.MessageType.Information;
			MsgError.Text = globalizationHelper.GetUIString("LabelPreferenceInfo");
		}
		
		/// <summary>
		/// Contains logic that defines various captions and other UI strings in the current language.
		/// </summary>
		private void SetTextInPage()
		{
			GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
			
			TopCap1.Title = globalizationHelper.GetUIString("LabelUserPreferences");
			lblInformation.Text =  globalizationHelper.GetUIString("LabelPreferenceInfo");
			LblPageTitle.Text =  globalizationHelper.GetUIString("TitleUserPreferences");
			LblMandatoryCaption2.Text =  globalizationHelper.GetUIString("LblMandatoryCaption");
			LblDateFormat.Text =  globalizationHelper.GetUIString("LabelDateFormat");
			LblRecordsPerPage.Text =  globalizationHelper.GetUIString("LabelRecordsPerPage");
		}
		
		#region IAuthenticate Members

		public void Authenticate()
		{
			ArrayList nonAccessibleActionsList = GetForbiddenActions(Constants.ActionId.UserProfile);
            // Check if Action is restricted : If yes disable the View
			if(nonAccessibleActionsList.Contains(Constants.ActionItemId.View))
			{
				Response.Redirect(Forbidden.URL());
			}
		}
		
		#endregion
		/// <summary>
		/// Resets the preferences values from the database
		/// </summary>
		/// <param name="sender">this parameter holds the current control</param>
		/// <param name="e">this parameter holds the source to identify from where it is triggered</param>
		private void cancelButton_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// Reloads the stored values, discarding unsaved edits.
			LoadData();
		}
	}
}
