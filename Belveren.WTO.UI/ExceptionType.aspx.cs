/*
 * Adds or edits one exception type record through an ASP.NET Web Forms page. On the first request
 * the page checks permissions, sets the labels and fills the accrual and reset dropdowns. It then
 * either ticks Enabled (add) or loads the record named by the "Id" query value and copies its
 * fields onto the controls (edit). The dropdown change handlers show the accrual and reset panels
 * and rebind their day and month lists, and the month handlers set the day limits that the
 * DataBinding handlers apply. On save the controls are read into a model, which validates itself
 * before it is saved and the user is sent back to the list page.
 */
using Belveren.Platform.Web.Controls; 
using Belveren.WTO.Persistence; 
using Belveren.WTO.Util; 
using Belveren.WTO.Globalization ; 

namespace Belveren.WTO.UI
{
    using System;
    using System.Data; 
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Collections;
    using Belveren.WTO.UI.UserControls; 
    using Belveren.WTO.UI.Help; 

	/// <summary>
	/// Exception type add page.
	/// </summary>
	public class ExceptionTypePage : BasePage, IAuthenticate
	{
        #region Private Variables
        /// <summary>
        /// Code-behind fields that ASP.NET binds by ID to the controls declared in the page markup.
        /// </summary>
        protected System.Web.UI.WebControls.TextBox TbxName; 
        protected System.Web.UI.WebControls.TextBox TbxDescription; 
        protected System.Web.UI.WebControls.TextBox TbxMaxAccrualValue; 
        protected System.Web.UI.WebControls.TextBox TbxMaxRolloverDays; 
        protected System.Web.UI.WebControls.TextBox TbxTakenDays; 
        protected System.Web.UI.WebControls.TextBox TbxRemainingDays; 
        protected System.Web.UI.WebControls.TextBox TbxDefaultResetId; 
        protected System.Web.UI.WebControls.TextBox TbxDefaultAccrueId; 
        protected System.Web.UI.WebControls.DropDownList DdlTrackInTimesheet; 
        protected RiButton BtnSave; 
        protected MessageArea MsgError; 
        protected RiButton BtnCancel; 
        protected System.Web.UI.WebControls.Label LblName; 
        protected System.Web.UI.WebControls.Label LblDescription; 
        protected System.Web.UI.WebControls.Label LblEnabled; 
        protected System.Web.UI.WebControls.Label LblPageTitle; 
        protected System.Web.UI.WebControls.Label LblMandatoryCaption2; 
        protected System.Web.UI.WebControls.Label LblMandatory1; 
        protected System.Web.UI.WebControls.CheckBox CbxEnabled; 
        protected System.Web.UI.WebControls.Label LblDefaultAccrue; 
        protected System.Web.UI.WebControls.Label LblAccrueOn; 
        protected System.Web.UI.WebControls.DropDownList DdlAccrueFrequency; 
        protected System.Web.UI.WebControls.TextBox TbxAccrueDuration; 
        protected System.Web.UI.WebControls.Label LblAccrueType; 
        protected System.Web.UI.WebControls.Label LblReset; 
        protected System.Web.UI.WebControls.DropDownList DdlReset; 
        protected System.Web.UI.WebControls.DropDownList DdlAccrueYearSubFrequency; 
        protected HtmlGenericControl spnAccrue; 
        protected System.Web.UI.WebControls.DropDownList DdlAccrueDay; 
        protected System.Web.UI.WebControls.Label LblResetOn; 
        protected System.Web.UI.WebControls.DropDownList DdlResetFrequency; 
        protected System.Web.UI.WebControls.DropDownList DdlResetDay; 
        protected System.Web.UI.WebControls.TextBox Textbox1; 
        protected System.Web.UI.WebControls.Label LblResetType; 
        protected HtmlGenericControl spnReset; 
        protected System.Web.UI.WebControls.DropDownList DdlAccrue; 
        protected System.Web.UI.WebControls.TextBox TbxResetDuration; 
        protected TopCap TopCap1; 
        protected System.Web.UI.WebControls.Label LblTrackingType; 
        protected System.Web.UI.WebControls.Literal LtPageTitle; 
        protected System.Web.UI.WebControls.DropDownList DdlResetType;
        /// <summary>
        /// Highest day number that DdlAccrueDay_DataBinding keeps in the accrual day list.
        /// DdlAccrueFrequency_SelectedIndexChanged sets it to the length of the chosen month, for
        /// example 28 for February. As a plain field it goes back to 31 on every request.
        /// </summary>
        private int daysNumberAccrue = 31;
        /// <summary>
        /// Highest day number that DdlResetDay_DataBinding keeps in the reset day list.
        /// DdlResetFrequency_SelectedIndexChanged sets it, and like daysNumberAccrue it starts
        /// again at 31 on each request.
        /// </summary>
        private int daysNumberReset = 31;
 
        #endregion

        #region public Members
        /// <summary>
        /// the actual url of the page is returned
        /// </summary>
        /// <returns></returns>
        public static string URL()
        {
            return "ExceptionType.aspx";
        }

        /// <summary>
        /// The replated url that gets a the query string containing the PK value is returned.
        /// </summary>
        /// <param name="id">primary key value of the object</param>
        /// <returns></returns>
        public static string URL(string id)
        {
            // For example, URL("42") gives "ExceptionType.aspx?id=42". IsAdd reads the key as
            // "Id", which still matches because ASP.NET query string lookups ignore case.
            return URL() + "?id=" + id;
        }
        #endregion

        #region Private Parameters


        /// <summary>
        /// On Page Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Runs before any data is loaded, so a user without View rights is redirected before
            // the record is read.
            Authenticate();
            AddHTMLHeaders();

            // Controls are filled only on the first request. On postbacks their values come back
            // from view state and the posted form, and refilling them here would overwrite what
            // the user entered.
            if (!Page.IsPostBack)
            {
                // The order matters. PopulateAccurals must add the dropdown items before
                // EditPopulatePage selects among them. IsAdd must store the query id in
                // ViewState["ID"] before EditPopulatePage reads it.
                SetDescriptionLengthRestrictions();
                SetTextInPage();
                PopulateAccurals();
                if (IsAdd())
                {
                    AddPopulatePage();
                    
                }
                else
                {
                    EditPopulatePage();               
                }
            }
        }

        private void SetDescriptionLengthRestrictions()
        {
            // The same script call is attached to keypress and to change, so text entered without
            // key presses, such as a paste, also runs it with the 250 limit.
            this.TbxDescription.Attributes.Add("onkeypress", "RestrictEntry('TbxDescription', 250);");
            this.TbxDescription.Attributes.Add("onChange", "RestrictEntry('TbxDescription', 250);");
        }

        /// <summary>
        /// Returns the help id of the current page
        /// </summary>
        /// <returns></returns>
        public override HelpContext.Id HelpContext()
        {
            return Belveren.WTO.UI.Help.HelpContext.Id.ExceptionType;
        }

        /// <summary>
        /// This method is used to populate controls in the page if it is a PageAdd
        /// </summary>
        private void AddPopulatePage()
        {
            // A new exception type starts out enabled; nothing else is preset in add mode.
            CbxEnabled.Checked = true;            
        }

        /// <summary>
        /// populates the dropdown list with periods
        /// </summary>
        private void PopulateAccurals()
        {
            // Each list gets a placeholder at index 0 and then one item per period type. The rest
            // of the page treats index 0 as none and indexes 1 to 4 as Weekly, Semimonthly,
            // Monthly and Yearly. The saved DefaultAccrueType and DefaultResetType are these
            // indexes.
            Belveren.WTO.Util.AccuralAndResetPeriodType accuralType = new AccuralAndResetPeriodType();
            Belveren.WTO.Util.AccuralAndResetPeriodType.PeriodType[] periodType = accuralType.AllPeriodType;
            ListItem item = new ListItem();
            item.Text = @"-- No Accruals --";
            DdlAccrue.Items.Clear();
            DdlReset.Items.Clear();
            DdlAccrue.Items.Add(item);
            // A fresh ListItem is made for the reset list. One instance added to both lists would
            // share its Selected state between them.
            item = new ListItem();
            item.Text = @"-- No Reset --";
            DdlReset.Items.Add(item);
            foreach (AccuralAndResetPeriodType.PeriodType eachPeriodType in periodType)
            {
                item = new ListItem();
                item.Text = eachPeriodType.ToString();
                // Text and value are both the period type's name. DdlReset_SelectedIndexChanged
                // relies on that text to tell the periods apart.
                item.Value = System.Convert.ToString(eachPeriodType);
                DdlAccrue.Items.Add(item);
            }
            foreach (AccuralAndResetPeriodType.PeriodType eachPeriodType in periodType)
            {
                item = new ListItem();
                item.Text = eachPeriodType.ToString();
                item.Value = System.Convert.ToString(eachPeriodType);
                DdlReset.Items.Add(item);
            }
            // The detail panels stay hidden until a period is chosen, or until EditPopulatePage
            // shows them for a stored period.
            spnAccrue.Visible = false;
            spnReset.Visible  = false;
        } 

        /// <summary>
        /// this is called when it is a page load and page is of type edit
        /// </summary>
        private void EditPopulatePage()
        {
            Model.SystemPreferences sysPreference = SystemPreferencesRepository.GetCurrentPreferences();
            // ViewState["ID"] was set from the query string by IsAdd just before this call in
            // Page_Load.
            Model.ExceptionType exceptionType = ExceptionTypeRepository.FindById(Convert.ToString(ViewState["ID"]));
            if (exceptionType == null)
            {
                // The Session flag is left for the list page. Response.Redirect ends the request
                // by default, so the lines below are not reached for a missing record.
                this.Session["IsError"] = true;
                Response.Redirect(ExceptionTypeList.URL());
            }
            TbxName.Text = exceptionType.Name;
            TbxDescription.Text = exceptionType.Description;
            // Accrual is filled first and reset second, and both use the same preferences for
            // hours per day.
            EditPopulateAccurals(exceptionType, sysPreference);
            EditPopulateReset(exceptionType, sysPreference);
            CbxEnabled.Checked = exceptionType.Enabled;
        }

        /// <summary>
        /// Populates accurals.
        /// </summary>
        private void EditPopulateAccurals(Model.ExceptionType exceptionTypeDto, Model.SystemPreferences systemPreferences)
        {
            // The current selection is cleared before SelectedIndex takes the stored type number,
            // 0 for none up to 4 for yearly, which matches the dropdown layout made by
            // PopulateAccurals.
            DdlAccrue.SelectedItem.Selected = false;
            DdlAccrue.SelectedIndex = exceptionTypeDto.DefaultAccrueType;
            AccuralAndResetPeriodType accuralType = new AccuralAndResetPeriodType();
            AccuralAndResetPeriodType.PeriodType[] periodType = accuralType.AllPeriodType;
            // Type 0 means no accrual: the panel is hidden and both detail lists go back to their
            // first entry.
            if (exceptionTypeDto.DefaultAccrueType == 0)
            {
                spnAccrue.Visible = false;
                DdlAccrueDay.SelectedIndex = 0;
                DdlAccrueFrequency.SelectedIndex = 0;
            }            
            else
            {
                // Only Yearly (4) shows the month list. The stored month is one-based because
                // GetValueAsInteger adds 1 on save, so a stored 3 selects index 2.
                if (exceptionTypeDto.DefaultAccrueType == 4)
                {
                    PopulateWhenAccurals(exceptionTypeDto.DefaultAccrueType);
                    spnAccrue.Visible = true;
                    DdlAccrueFrequency.Visible = true;
                    DdlAccrueFrequency.SelectedItem.Selected = false;
                    DdlAccrueFrequency.SelectedIndex = Convert.ToInt32(exceptionTypeDto.AccrueYearlyMonth) - 1;
                }
                else
                {
                    PopulateWhenAccurals(exceptionTypeDto.DefaultAccrueType);
                    spnAccrue.Visible = true;
                    DdlAccrueFrequency.Visible = false;
                }
                
            }

            // On save, Weekly (1) keeps the day's zero-based index while the other periods add 1.
            // For that reason only Weekly is restored without subtracting. For example, a monthly
            // AccrueEffectiveDay of 15 selects index 14. With no accrual the saved day is 1, so
            // index 0 is selected.
            if (exceptionTypeDto.DefaultAccrueType == 1)
            {
                DdlAccrueDay.SelectedIndex = (int)exceptionTypeDto.AccrueEffectiveDay;
            }
            else
            {
                DdlAccrueDay.SelectedIndex = (int)exceptionTypeDto.AccrueEffectiveDay - 1;
            }
            
            // The stored amount is in days. ConvertHourValuesIntoDays divides by the same
            // HoursPerDay on save when the tracking type is 1, so the box is filled using the same
            // tracking type and preference.
            TbxAccrueDuration.Text = MyTimeOffStatusRepository.GetDisplayValuesAsPerTrackingType(Convert.ToString(exceptionTypeDto.AccrueNumDays), TimeOffTrackingType, systemPreferences.HoursPerDay, false);
        }

        /// <summary>
        /// Edits the populate reset.
        /// </summary>
        /// <param name="exceptionType">Type of the exception.</param>
        private void EditPopulateReset(Model.ExceptionType exceptionType, Model.SystemPreferences systemPreferences)
        {
            // Same steps as EditPopulateAccurals for the reset side, and it also selects the reset
            // value type.
            DdlReset.SelectedItem.Selected = false;
            DdlReset.SelectedIndex = exceptionType.DefaultResetType;
            AccuralAndResetPeriodType accuralType = new AccuralAndResetPeriodType();
            AccuralAndResetPeriodType.PeriodType[] periodType = accuralType.AllPeriodType;
            if (exceptionType.DefaultResetType == 0)
            {
                spnReset.Visible = false;
                DdlResetDay.SelectedIndex = 0;
                DdlResetFrequency.SelectedIndex = 0;
            }            
            else if (exceptionType.DefaultResetType.Equals(Convert.ToInt32("4")))
            {
                PopulateWhenReset(exceptionType.DefaultResetType);
                spnReset.Visible = true;
                DdlResetFrequency.Visible = true;
                DdlResetFrequency.SelectedItem.Selected = false;
                DdlResetFrequency.SelectedIndex = Convert.ToInt32(exceptionType.ResetYearlyMonth) - 1;
                // DdlResetType was just bound by PopulateWhenReset to rows with values "0" and
                // "1". FindByValue selects the row matching the stored ResetValueType.
                DdlResetType.SelectedItem.Selected = false;
                DdlResetType.Items.FindByValue(exceptionType.ResetValueType.ToString()).Selected = true;
            }
            else
            {
                PopulateWhenReset(exceptionType.DefaultResetType);
                spnReset.Visible = true;
                DdlResetFrequency.Visible = false;
                DdlResetType.SelectedItem.Selected = false;
                DdlResetType.Items.FindByValue(exceptionType.ResetValueType.ToString()).Selected = true;
                
            }

            // Same indexing rule as for accrual: a Weekly day is stored zero-based, all others
            // one-based.
            if (exceptionType.DefaultResetType == 1)
            {
                DdlResetDay.SelectedIndex = (int)exceptionType.ResetEffectiveDay;
            }
            else
            {
                DdlResetDay.SelectedIndex = (int)exceptionType.ResetEffectiveDay - 1;
            }
            
            TbxResetDuration.Text = MyTimeOffStatusRepository.GetDisplayValuesAsPerTrackingType(Convert.ToString(exceptionType.ResetNumDays), TimeOffTrackingType, systemPreferences.HoursPerDay, false);
        }


        /// <summary>
        /// Determines whether add.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if is add; otherwise, <c>false</c>.
        /// </returns>
        private bool IsAdd()
        {
            // Besides answering the question, this stores the query id in ViewState["ID"], which
            // EditPopulatePage reads. Add mode means no id was passed in the query string.
            ViewState["ID"] = Request.QueryString["Id"];
            return null == ViewState["ID"];
        }

        /// <summary>
        /// pages the UnLoad.
        /// </summary>
        /// <param name="sender">sender of the action</param>
        /// <param name="e">pass the handler to the function</param>
        private void Page_UnLoad(object sender, System.EventArgs e)
        {
            ClearID();
        }

        /// <summary>
        /// clears the ID of the primary key viewstate
        /// </summary>
        private void ClearID()
        {
            // A null ID is what IsAdd reports as add mode. Save and cancel both call this before
            // redirecting.
            ViewState["ID"] = null;
        }      

        /// <summary>
        /// Inintializes the page
        /// Wires all the events to the page 
        /// </summary>
        /// <param name="e">Event Handler</param>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // Handlers are wired in InitializeComponent before base.OnInit runs. This way Load,
            // Unload and the control events reach this page's methods.
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.DdlAccrue.SelectedIndexChanged += new System.EventHandler(this.DdlAccrue_SelectedIndexChanged);
            this.DdlAccrueFrequency.SelectedIndexChanged += new System.EventHandler(this.DdlAccrueFrequency_SelectedIndexChanged);
            this.DdlAccrueDay.DataBinding += new System.EventHandler(this.DdlAccrueDay_DataBinding);
            this.DdlReset.SelectedIndexChanged += new System.EventHandler(this.DdlReset_SelectedIndexChanged);
            this.DdlResetFrequency.SelectedIndexChanged += new System.EventHandler(this.DdlResetFrequency_SelectedIndexChanged);
            this.DdlResetDay.DataBinding += new System.EventHandler(this.DdlResetDay_DataBinding);
            this.BtnSave.Click += new System.Web.UI.ImageClickEventHandler(this.BtnSave_Click);
            this.BtnCancel.Click += new System.Web.UI.ImageClickEventHandler(this.BtnCancel_Click);
            this.Unload += new System.EventHandler(this.Page_UnLoad);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        

        /// <summary>
        /// This method is called when the button SAVE is clicked.
        /// All the details of the exception type are stored in a object.
        /// Before the save the details are validated using the validator in the DomainObject base class.
        /// If there are erro messages then they are displayed.Otherwise saved into the database.
        /// User is taken back to the list page.
        /// </summary>
        /// <param name="sender">SaveButton.</param>
        /// <param name="e">Handler For Click Event.</param>
        private void BtnSave_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // This instance is replaced by the out parameter of GetExceptionDetailsFromPage.
            Model.ExceptionType exceptionType = new Model.ExceptionType();
            // A false result means the name was blank or MsgError.Text was already non-null. In
            // that case only the message area is shown and nothing is saved.
            if (this.GetExceptionDetailsFromPage(out exceptionType))
            {
                // The model validates itself, and all messages are joined with "<br>". An empty
                // string means it passed.
                Platform.Util.ValidationResult result = exceptionType.Validate();
                string errorMsg = result.AllMessagesAsString("<br>");
                if (errorMsg.Length == 0)
                {
                    // After a successful save the ID is cleared and the user goes back to the
                    // list. Response.Redirect ends the request here.
                    BaseRepository.Save(exceptionType);
                    ClearID();
                    Response.Redirect(ExceptionTypeList.URL());
                }
                else
                {
                    
                    // Validation messages are shown and the page stays, keeping the user's
                    // entries.
                    this.MsgError.Text = errorMsg;
                    
                }
            }
            else
            {
                this.MsgError.Visible = true ;               
            }
        }

        /// <summary>
        /// This is called when new bool values need to be converted to string
        /// </summary>
        /// <param name="boolValue"></param>
        /// <returns></returns>
        private string GetStringValueOfBool(bool boolValue)
        {
            // false becomes "0" and true becomes "1".
            return boolValue == false ? "0" : "1";
        }
        /// <summary>
        /// This is called when string values need to be converted to bool.
        /// </summary>
        /// <param name="stringValue"></param>
        /// <returns></returns>
        private bool GetBoolValueOfString(string stringValue)
        {
            // Only "1", after trimming, gives true, so " 1 " is true and "true" is false. A null
            // argument throws when Trim is called.
            return stringValue.Trim().ToLower().Equals("1") == false ? false : true;
        }

        /// <summary>
        /// Gets the exception details from page.
        /// </summary>
        /// <param name="exceptionType">Type of the exception.</param>
        /// <returns></returns>
        private bool GetExceptionDetailsFromPage(out Model.ExceptionType exceptionType)
        {
            // Reads all controls into a model: the stored record when editing, so the save updates
            // it, or a new one when adding. The name check runs first and stops the read on a
            // blank name.
            bool success = true;
            exceptionType = new Model.ExceptionType();
            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
            // IsAdd reads the query string again here, because ViewState["ID"] is cleared at the
            // end of every request.
            if (IsAdd() == false)
            {
                exceptionType = ExceptionTypeRepository.FindById(Convert.ToString(Request.QueryString["id"]));
            }
            // A blank or whitespace-only name sets the localized message and returns before any
            // other field is read.
            if (this.TbxName.Text.Trim().Equals(string.Empty))
            {
                MsgError.Text = globalizationHelper.GetValidationString("NameEmpty") + "<br>";
                this.MsgError.Visible = true ;
                return false;
            }
            else
            {

                exceptionType.Name = this.TbxName.Text;
            }
        
            exceptionType.Description = this.TbxDescription.Text;
            exceptionType.Enabled = this.CbxEnabled.Checked;
            // Every saved exception type gets tracking type 1, whatever the page shows.
            exceptionType.TrackingType = 1;

            // Stores the dropdown index, 0 for none up to 4 for yearly.
            exceptionType.DefaultAccrueType = GetDropdownValueAsInteger(DdlAccrue);
            // With no accrual, fixed defaults are stored: day 1, month 1 and 0 days.
            // EditPopulateAccurals turns these back into the first entries.
            if (exceptionType.DefaultAccrueType == 0)
            {
                exceptionType.AccrueEffectiveDay = 1;
                exceptionType.AccrueYearlyMonth = 1;
                exceptionType.AccrueNumDays = 0;
            }
            else
            {
                // Weekly stores the zero-based day index, and the other periods store the index
                // plus one.
                exceptionType.AccrueEffectiveDay = GetValueAsInteger(DdlAccrue, DdlAccrueDay);
                exceptionType.AccrueNumDays = this.ValidateAndReturnProperDays(TbxAccrueDuration);
                // Only yearly accrual keeps a month; the other periods store 0.
                if (exceptionType.DefaultAccrueType == 4)
                {
                    exceptionType.AccrueYearlyMonth = GetValueAsInteger(DdlAccrue, DdlAccrueFrequency);
                }
                else
                {
                    exceptionType.AccrueYearlyMonth = 0;
                }
                }

            // The reset side follows the same scheme as accrual, and with no reset it also stores
            // the Balance value type.
            exceptionType.DefaultResetType = GetDropdownValueAsInteger(DdlReset);
            if (exceptionType.DefaultResetType == 0)
            {
                exceptionType.ResetEffectiveDay = 1;   
                exceptionType.ResetYearlyMonth = 1;
                exceptionType.ResetNumDays = 0;
                exceptionType.ResetValueType = (int)Belveren.WTO.Util.Constants.ResetValueType.Balance ;
            }
            else
            {
                exceptionType.ResetEffectiveDay = GetValueAsInteger(DdlReset, DdlResetDay);
                // The value type is the selected index of DdlResetType. GetResetTypeValues orders
                // its rows so that index 0 is Balance and index 1 is Accural, which match their
                // "0" and "1" values.
                exceptionType.ResetValueType = GetDropdownValueAsInteger(DdlResetType);
                exceptionType.ResetNumDays = this.ValidateAndReturnProperDays(TbxResetDuration);
                if (exceptionType.DefaultResetType != 4)
                {
                    exceptionType.ResetYearlyMonth = 0;
                }
                else
                {
                    exceptionType.ResetYearlyMonth = GetValueAsInteger(DdlReset, DdlResetFrequency);
                }
            }
            // Success depends on MsgError.Text being null. Any non-null text, even an empty
            // string, makes this return false.
            if (MsgError.Text != null)
            {
                success = false;            
            }
            return success;            

        }

        /// <summary>
        /// This method validates the number of days entered into the textbox.
        /// </summary>
        /// <param name="entryBox">Textbox From which the number of days are entered.</param>
        /// <returns></returns>
        private double ValidateAndReturnProperDays(TextBox entryBox)
        {

           

            // Parses a duration box into days and caps it. An exactly empty box gives 0. Text that
            // cannot be parsed, whitespace included, gives the cap.
            double accrualValues = 0;
           
            // Upper limit for any duration, 100000000000 days.
            double initalValue = 100000000000 ;
            
            
            if (entryBox.Text.Equals(string.Empty))
            {
                return accrualValues;
            }
            try
            {
               accrualValues = ConvertHourValuesIntoDays(Convert.ToDouble(entryBox.Text));

                if (accrualValues <= initalValue)
                {
                    return accrualValues;
                }
                else
                {
                    return initalValue;
                }
            }
            catch
            {
                
                // Any parse failure, for example "abc", gives the cap rather than an error.
                return initalValue;
            }
        }

/// <summary>
/// The incoming hour values are converted into day values.
/// </summary>
/// <param name="accrualValues">The incomming values.</param>
/// <returns></returns>
private double ConvertHourValuesIntoDays(double accrualValues)
{
    //Call the Platform API to retrieve the current System preferences.
    Model.SystemPreferences systemPreferences = SystemPreferencesRepository.GetCurrentPreferences();

    // Check the tracking type and accordingly convert the values into days. By default WTO stores the values in days.
    accrualValues = TimeOffTrackingType == 1 ? (accrualValues / systemPreferences.HoursPerDay) : accrualValues ;

    // Only tracking type 1 is treated as hours: with HoursPerDay 8 an input of 12 returns 1.5. Any
    // other tracking type returns the input unchanged.
    return accrualValues;
}

        /// <summary>
        /// Gets the textbox value as double.
        /// </summary>
        /// <param name="textBox">The text box.</param>
        /// <returns></returns>
        private double GetTextboxValueAsDouble(System.Web.UI.WebControls.TextBox textBox)
        {
            string strTextBox = textBox.Text;
            if (string.Empty == strTextBox.Trim())
            {
                return 0;
            }
            else return  Convert.ToDouble(strTextBox.Trim());
        }

        /// <summary>
        /// Gets the dropdown value as integer.
        /// </summary>
        /// <param name="dropDownList">The drop down list.</param>
        /// <returns></returns>
        private int GetDropdownValueAsInteger(System.Web.UI.WebControls.DropDownList dropDownList)
        {
            // Either placeholder text gives 0. Otherwise the selected index is returned, which is
            // also how the reset value type list is read, since neither placeholder appears there.
            if ((dropDownList.SelectedItem.Text.Equals(@"-- No Accruals --")) || (dropDownList.SelectedItem.Text.Equals(@"-- No Reset --")))
            {
                return 0;
            }
            else
            {
                return Convert.ToInt32(dropDownList.SelectedIndex);
            }
        }

        /// <summary>
        /// Turns a day or month selection into its stored number, based on the period chosen in the
        /// first list. For example, Monthly with day index 14 gives 15, and Yearly with month index
        /// 2 gives 3.
        /// </summary>
        private int GetValueAsInteger(System.Web.UI.WebControls.DropDownList dropDownListdefaultAcc , System.Web.UI.WebControls.DropDownList dropDownListFreq )
        {
            // Weekly returns the raw zero-based index, which EditPopulateAccurals and
            // EditPopulateReset restore without subtracting.
            if (dropDownListdefaultAcc.SelectedIndex == (int)AccuralAndResetPeriodType.PeriodType.Weekly)
            {
                return Convert.ToInt32(dropDownListFreq.SelectedIndex);
            }
            else if (dropDownListdefaultAcc.SelectedIndex == (int)AccuralAndResetPeriodType.PeriodType.Semimonthly || dropDownListdefaultAcc.SelectedIndex == (int)AccuralAndResetPeriodType.PeriodType.Monthly || dropDownListdefaultAcc.SelectedIndex == (int)AccuralAndResetPeriodType.PeriodType.Yearly)
            {
                return Convert.ToInt32(dropDownListFreq.SelectedIndex) + 1;
            }
             // Any other index, including 0 for none, returns 0.
             return 0;         
 

        }

        /// <summary>
        /// Gets the dropdown value as string.
        /// </summary>
        /// <param name="dropDownList">The drop down list.</param>
        /// <returns></returns>
        private string GetDropdownValueAsString(System.Web.UI.WebControls.DropDownList dropDownList)
        {
            // Returns the selected item's value, which is its text when no value was set.
            return dropDownList.SelectedValue ;
        }


        /// <summary>
        /// Shows the error message.
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        private void ShowErrorMessage(string errorMessage)
        {
            MsgError.Text = errorMessage;
            this.MsgError.Visible = true ;
        }


        /// <summary>
        /// This method is called when the button CANCEL is called.
        /// User is taken back to the list page.
        /// </summary>
        /// <param name="sender">CancelButton</param>
        /// <param name="e">Handler For Click Event</param>
        private void BtnCancel_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // Leaves without saving anything. The ID is cleared first, as on save.
            ClearID();
            Response.Redirect(ExceptionTypeList.URL());
        }

        #region IAuthenticate Members
        
        /// <summary>
        /// Authenticate the user 
        /// </summary>
        public void Authenticate()
        {
            ArrayList forbiddenArray;
            // Reads the actions this user may not perform on exception types.
            forbiddenArray = GetForbiddenActions(Constants.ActionId.ExceptionType);

            // Save is disabled only when both Save and Edit are forbidden. If only one of them is
            // forbidden, the button stays enabled.
            if (forbiddenArray.Contains(Constants.ActionItemId.Save) && forbiddenArray.Contains(Constants.ActionItemId.Edit))
            {
                this.BtnSave.Enabled = false;
            }           

            if (forbiddenArray.Contains(Constants.ActionItemId.View))
            {
                // No Permission to View nor Edit nor Save, then redirect to Forbidden page
                Response.Redirect(Forbidden.URL());
            }
        }
        #endregion

        /// <summary>
        /// This method is used to set the page labels
        /// </summary>
        private void SetTextInPage()
        {
            GlobalizationHelper globalizationHelper = this.GetGlobalizationHelper();
            LblName.Text = globalizationHelper.GetUIString("LabelName");
            LblDescription.Text = globalizationHelper.GetUIString("LabelDescription");
            LblEnabled.Text = globalizationHelper.GetUIString("LabelEnabled");
            TopCap1.Title = globalizationHelper.GetUIString("LabelExceptionType");
            LblMandatoryCaption2.Text = globalizationHelper.GetUIString("LblMandatoryCaption");

            // The title depends only on whether an id was passed, the same test IsAdd makes.
            if (Request.QueryString["id"] != null)
                LblPageTitle.Text = globalizationHelper.GetUIString("ExceptionTypeEdit");
            else
                LblPageTitle.Text = globalizationHelper.GetUIString("ExceptionTypeAdd");

            LblDefaultAccrue.Text = globalizationHelper.GetUIString("LblDefaultAccrue");
            LblReset.Text = globalizationHelper.GetUIString("LblReset");
            LblAccrueOn.Text = globalizationHelper.GetUIString("LblAccrueOn");
            // The accrual and reset amount labels come from the same "LblAccrualDays" text,
            // adjusted for the tracking type. LblResetOn likewise reuses "LblAccrueOn".
            LblAccrueType.Text = MyTimeOffStatusRepository.GetColumnNamesAsPerTrackingTypeForUserPage(globalizationHelper.GetUIString("LblAccrualDays"), TimeOffTrackingType);
            LblResetOn.Text = globalizationHelper.GetUIString("LblAccrueOn");
            LblResetType.Text = MyTimeOffStatusRepository.GetColumnNamesAsPerTrackingTypeForUserPage(globalizationHelper.GetUIString("LblAccrualDays"), TimeOffTrackingType);

        }

        /// <summary>
        /// Dropdown with accrual.
        /// </summary>
        /// <param name="sender">sender of the action</param>
        /// <param name="e">event arguement</param>
        private void DdlAccrue_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Indexes 1 to 4 follow the layout built by PopulateAccurals. Only Yearly shows the
            // month list, and any other index leaves the panel as it is.
            if (this.DdlAccrue.SelectedIndex == 0)
            {
                this.spnAccrue.Visible = false;
            }
            else if (this.DdlAccrue.SelectedIndex == 1)
            {
                this.spnAccrue.Visible = true;
                this.DdlAccrueFrequency.Visible = false;
                PopulateWhenAccurals((int)AccuralAndResetPeriodType.PeriodType.Weekly);
            }
            else if (this.DdlAccrue.SelectedIndex == 2)
            {
                this.spnAccrue.Visible = true;
                this.DdlAccrueFrequency.Visible = false;
                PopulateWhenAccurals((int)AccuralAndResetPeriodType.PeriodType.Semimonthly);
            }
            else if (this.DdlAccrue.SelectedIndex == 3)
            {
                this.spnAccrue.Visible = true;
                this.DdlAccrueFrequency.Visible = false;
                PopulateWhenAccurals((int)AccuralAndResetPeriodType.PeriodType.Monthly);
            }
            else if (this.DdlAccrue.SelectedIndex == 4)
            {
                this.spnAccrue.Visible = true;
                this.DdlAccrueFrequency.Visible = true;
                PopulateWhenAccurals((int)AccuralAndResetPeriodType.PeriodType.Yearly);
            }
        }

        /// <summary>
        /// Populates when accurals.
        /// </summary>
        /// <param name="periodType">Type of the period.</param>
        private void PopulateWhenAccurals(int periodType)
        {
            // The argument is reduced by one before it is cast to PeriodType for GetStartDays. The
            // Yearly test below compares the unreduced argument.
            AccuralAndResetPeriodType accuralType = new AccuralAndResetPeriodType();
            accuralType.PeriodTypeValue = (Belveren.WTO.Util.AccuralAndResetPeriodType.PeriodType)(periodType - 1);
            ArrayList monthStartingDate = new ArrayList();
            monthStartingDate = accuralType.GetStartDays;
            if (periodType.Equals(Convert.ToInt32(AccuralAndResetPeriodType.PeriodType.Yearly)))
            {
                // For Yearly the start-days list becomes the month list, and the day list comes
                // from the Monthly yearly-days collection. For other periods the start days go
                // straight into the day list.
                DdlAccrueFrequency.DataSource = monthStartingDate;
                DdlAccrueFrequency.DataBind();
                ArrayList yearlyValues = new ArrayList();
                accuralType.PeriodTypeValue = AccuralAndResetPeriodType.PeriodType.Monthly;
                yearlyValues = accuralType.GetYearlyDaysCollection;
                // Calling DataBind on DdlAccrueDay also raises its DataBinding event, so
                // DdlAccrueDay_DataBinding runs and applies daysNumberAccrue.
                DdlAccrueDay.DataSource = yearlyValues[2];
                DdlAccrueDay.DataBind();
            }
            else
            {
                DdlAccrueDay.DataSource = monthStartingDate;
                DdlAccrueDay.DataBind();
            }
        }

        /// <summary>
        /// Handles the DataBinding event of the DdlAccrueDay control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void DdlAccrueDay_DataBinding(object sender, EventArgs e)
        {
            // Builds the day list from element 2 of the Monthly yearly-days collection and keeps
            // only the days up to daysNumberAccrue.
            AccuralAndResetPeriodType accuralType = new AccuralAndResetPeriodType();
            ArrayList yearlyValues = new ArrayList();
            accuralType.PeriodTypeValue = AccuralAndResetPeriodType.PeriodType.Monthly;
            yearlyValues = accuralType.GetYearlyDaysCollection;
            this.DdlAccrueDay.Items.Clear();
            ArrayList arrayDays = (ArrayList)yearlyValues[2];
            foreach (string days in arrayDays)
            {
                ListItem item = new ListItem();
                item.Text = days.ToString();
                // The last two characters of each entry are dropped and the rest is parsed as the
                // day number. An entry shorter than two characters, or with a non-numeric rest,
                // throws.
                string forValue = days.Substring(0, days.Length-2);
                item.Value = Convert.ToString(forValue); ;
                // Days above the limit are skipped, so with February (28) day 29 and up are left
                // out. The list receives the raw string, so each added entry's text and value are
                // both that string.
                if (Convert.ToInt32(item.Value) <= this.daysNumberAccrue)
                {
                    this.DdlAccrueDay.Items.Add(days); 
                }
            }
        }

        /// <summary>
        /// On the Selected Index Changed event of the Drop Down List Accrual Frequency.
        /// </summary>
        /// <param name="sender">DropDwonList - Accural Frequency.</param>
        /// <param name="e">SelectedIndexChanged.</param>
        private void DdlAccrueFrequency_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Maps the selected month's English name to 0 to 11 and then to its length. February
            // is always 28. Text that is not one of these names leaves the limit unchanged.
            Hashtable dayYearly = new Hashtable(24, .5f);
            dayYearly.Add("January", 0);
            dayYearly.Add("February", 1);
            dayYearly.Add("March", 2);
            dayYearly.Add("April", 3);
            dayYearly.Add("May", 4);
            dayYearly.Add("June", 5);
            dayYearly.Add("July", 6);
            dayYearly.Add("August", 7);
            dayYearly.Add("September", 8);
            dayYearly.Add("October", 9);
            dayYearly.Add("November", 10);
            dayYearly.Add("December", 11);
            string selectedItem = Convert.ToString(DdlAccrueFrequency.SelectedItem.Text);
            object monthIndex = selectedItem == null ? null : dayYearly[selectedItem];
            if (monthIndex != null)
            {
                switch ((int)monthIndex)
                {
                    case 0:
                        this.daysNumberAccrue = 31;
                        break;
                    case 1:
                        this.daysNumberAccrue = 28;
                        break;
                    case 2:
                        this.daysNumberAccrue = 31;
                        break;
                    case 3:
                        this.daysNumberAccrue = 30;
                        break;
                    case 4:
                        this.daysNumberAccrue = 31;
                        break;
                    case 5:
                        this.daysNumberAccrue = 30;
                        break;
                    case 6:
                        this.daysNumberAccrue = 31;
                        break;
                    case 7:
                        this.daysNumberAccrue = 31;
                        break;
                    case 8:
                        this.daysNumberAccrue = 30;
                        break;
                    case 9:
                        this.daysNumberAccrue = 31;
                        break;
                    case 10:
                        this.daysNumberAccrue = 30;
                        break;
                    case 11:
                        this.daysNumberAccrue = 31;
                        break;
                    default: break;
                }
            }
            // The rebind runs DdlAccrueDay_DataBinding with the new limit. Because the field is
            // not kept across requests, the limit applies only to this rebind.
            this.DdlAccrueDay.DataBind();
        }

        /// <summary>
        /// Same steps as PopulateWhenAccurals for the reset lists. It also rebinds the reset value
        /// type list each time.
        /// </summary>
        private void PopulateWhenReset(int periodType)
        {
            AccuralAndResetPeriodType resetType = new AccuralAndResetPeriodType();
            resetType.PeriodTypeValue = (Belveren.WTO.Util.AccuralAndResetPeriodType.PeriodType)(periodType - 1);
            ArrayList monthStartingDate = new ArrayList();
            monthStartingDate = resetType.GetStartDays;
            if (periodType.Equals(Convert.ToInt32(AccuralAndResetPeriodType.PeriodType.Yearly)))
            {
                DdlResetFrequency.DataSource = monthStartingDate;
                DdlResetFrequency.DataBind();
                ArrayList yearlyValues = new ArrayList();
                resetType.PeriodTypeValue = AccuralAndResetPeriodType.PeriodType.Monthly;
                yearlyValues = resetType.GetYearlyDaysCollection;
                DdlResetDay.DataSource = yearlyValues[2];
                DdlResetDay.DataBind();
            }
            else
            {
                DdlResetDay.DataSource = monthStartingDate;
                DdlResetDay.DataBind();
            }
            // Binds the two rows from GetResetTypeValues, which EditPopulateReset then searches by
            // value.
            DdlResetType.DataSource = GetResetTypeValues();
            DdlResetType.DataBind();
         }

        /// <summary>
        /// Dropdown reset selected index changed.
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">event arguement of the event</param>
        private void DdlReset_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Unlike the accrual handler, this one matches on item text, which PopulateAccurals
            // sets from the period type names. Text that matches no branch leaves the panel as it
            // is.
            if (this.DdlReset.SelectedItem.Text.Equals("-- No Reset --"))
            {
                this.spnReset.Visible = false;
            }
            else if (this.DdlReset.SelectedItem.Text.Equals("Weekly"))
            {
                this.spnReset.Visible = true;
                this.DdlResetFrequency.Visible = false;
                PopulateWhenReset((int)AccuralAndResetPeriodType.PeriodType.Weekly);
            }
            else if (this.DdlReset.SelectedItem.Text.Equals("Semimonthly"))
            {
                this.spnReset.Visible = true;
                this.DdlResetFrequency.Visible = false;
                PopulateWhenReset((int)AccuralAndResetPeriodType.PeriodType.Semimonthly);
            }
            else if (this.DdlReset.SelectedItem.Text.Equals("Monthly"))
            {
                this.spnReset.Visible = true;
                this.DdlResetFrequency.Visible = false;
                PopulateWhenReset((int)AccuralAndResetPeriodType.PeriodType.Monthly);
            }
            else if (this.DdlReset.SelectedItem.Text.Equals("Yearly"))
            {
                this.spnReset.Visible = true;
                this.DdlResetFrequency.Visible = true;
                PopulateWhenReset((int)AccuralAndResetPeriodType.PeriodType.Yearly);
            }

        }

        /// <summary>
        /// Handles the DataBinding event of the DdlResetDay control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void DdlResetDay_DataBinding(object sender, EventArgs e)
        {
            // Same filtering as DdlAccrueDay_DataBinding, using daysNumberReset as the limit.
            AccuralAndResetPeriodType accuralType = new AccuralAndResetPeriodType();
            ArrayList yearlyValues = new ArrayList();
            accuralType.PeriodTypeValue = AccuralAndResetPeriodType.PeriodType.Monthly;
            yearlyValues = accuralType.GetYearlyDaysCollection;
            ArrayList arrayDays = (ArrayList)yearlyValues[2];
            this.DdlResetDay.Items.Clear();
            foreach (string days in arrayDays)
            {
                ListItem item = new ListItem();
                item.Text = days.ToString();
                string forValue = days.Substring(0 , days.Length - 2);
                item.Value = Convert.ToString(forValue) ;
                if (Convert.ToInt32(item.Value) <= this.daysNumberReset)
                {
                    this.DdlResetDay.Items.Add(days); 
                }
            }
        }

        /// <summary>
        /// Gets the reset type values.
        /// </summary>
        /// <returns></returns>
        public DataTable GetResetTypeValues()
        {
            // Two rows, Balance with value "0" and Accural with value "1". Their order matches
            // their values, so the selected index saved by GetExceptionDetailsFromPage equals the
            // selected value.
            DataTable resettype = new DataTable();
            resettype.Columns.Add("Type");
            resettype.Columns.Add("Value");
            DataRow dr = resettype.NewRow();
            dr["Type"] = Constants.ResetValueType.Balance.ToString();
            dr["Value"] = "0" ;
            resettype.Rows.Add(dr);
            dr = resettype.NewRow();
            dr["Type"] = Constants.ResetValueType.Accural.ToString();
            dr["Value"] = "1";
            resettype.Rows.Add(dr);
            return resettype ;
  
        }

        /// <summary>
        /// On the Selected Index Changed event of the Drop Down List Reset Frequency.
        /// </summary>
        /// <param name="sender">DropDwonList - Reset Frequency.</param>
        /// <param name="e">SelectedIndexChanged.</param>
        private void DdlResetFrequency_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Same month-length mapping as the accrual handler, here setting daysNumberReset.
            Hashtable dayYearly = new Hashtable(24, .5f);
            dayYearly.Add("January", 0);
            dayYearly.Add("February", 1);
            dayYearly.Add("March", 2);
            dayYearly.Add("April", 3);
            dayYearly.Add("May", 4);
            dayYearly.Add("June", 5);
            dayYearly.Add("July", 6);
            dayYearly.Add("August", 7);
            dayYearly.Add("September", 8);
            dayYearly.Add("October", 9);
            dayYearly.Add("November", 10);
            dayYearly.Add("December", 11);
            string selectedItem = Convert.ToString(DdlResetFrequency.SelectedItem.Text);
            object monthIndex = selectedItem == null ? null : dayYearly[selectedItem];
            if (monthIndex != null)
            {
                switch ((int)monthIndex)
                {
                    case 0:
                        this.daysNumberReset = 31;
                        break;
                    case 1:
                        this.daysNumberReset = 28;
                        break;
                    case 2:
                        this.daysNumberReset = 31;
                        break;
                    case 3:
                        this.daysNumberReset = 30;
                        break;
                    case 4:
                        this.daysNumberReset = 31;
                        break;
                    case 5:
                        this.daysNumberReset = 30;
                        break;
                    case 6:
                        this.daysNumberReset = 31;
                        break;
                    case 7:
                        this.daysNumberReset = 31;
                        break;
                    case 8:
                        this.daysNumberReset = 30;
                        break;
                    case 9:
                        this.daysNumberReset = 31;
                        break;
                    case 10:
                        this.daysNumberReset = 30;
                        break;
                    case 11:
                        this.daysNumberReset = 31;
                        break;
                    default: break;
                }
            }
            // The rebind runs DdlResetDay_DataBinding so that the new limit trims the reset day
            // list.
            this.DdlResetDay.DataBind();
        }
	}
	#endregion        
}
