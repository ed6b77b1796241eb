/*
 * Adds or edits an employee type (name, description and enabled flag) in one form. Page_Load
 * decides the mode from the "id" query value, which IsAdd copies into ViewState["ID"]. It then
 * pre-fills the form, either with defaults for a new type or with the stored values for an
 * existing one. On Save, the page builds or reloads the EmployeeType, validates it and saves it
 * through BaseRepository before returning to EmployeeTypeList. Validation messages are shown in
 * MsgError instead.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Belveren.WTO.Globalization;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Belveren.WTO.UI.UserControls;
using Belveren.WTO.Util;
using Belveren.Platform.Util;

namespace Belveren.WTO.UI
{
    public class EmployeeTypePage : BasePage,IAuthenticate
    {
        protected RequiredFieldValidator vldReqName;
        protected TextBox TbxName;
        protected TextBox TbxDescription;
        protected TextBox TbxMaxAccrualValue;
        protected TextBox TbxMaxRolloverDays;
        protected TextBox TbxTakenDays;
        protected TextBox TbxRemainingDays;
        protected TextBox TbxDefaultResetId;
        protected TextBox TbxDefaultAccrueId;
        protected DropDownList DdlTrackInTimesheet;
        protected Belveren.Platform.Web.Controls.RiButton BtnSave;
        protected MessageArea MsgError;
        protected Belveren.Platform.Web.Controls.RiButton BtnCancel;
        protected Panel PnlEditEmployeeType;
        protected Panel PnlAddEmployeeType;
        protected Label LblPageTitle;
        protected Label LblName;
        protected Label LblDescription;
        protected Label LblEnabled;
        protected Label LblMandatoryCaption2;
        protected Label LblMandatory1;
        protected CheckBox CbxEnabled;
        protected TopCap TopCap1;

        public static new string URL()
        {
            return "EmployeeType.aspx";
        }

        /// <summary>
        /// Builds the edit address for one type, for example URL("42") gives
        /// "EmployeeType.aspx?id=42".
        /// </summary>
        public static string URL(string id)
        {
            return URL() + "?id=" + id;
        }

        private void Page_Load(object sender, System.EventArgs e)
        {
            Authenticate();
            AddHTMLHeaders();
            if (!this.Page.IsPostBack)
            {
                SetDescriptionLengthRestrictions();
                if (IsAdd())
                {
                    AddPopulatePage();
                }
                else
                {
                    EditPopulatePage();
                }
                SetTextInPage();
            }
        }

        /// <summary>
        /// Limits the description to 250 characters in the browser on both keypress and change;
        /// nothing on the server side here enforces the limit.
        /// </summary>
        private void SetDescriptionLengthRestrictions()
        {
            TbxDescription.Attributes.Add("onkeypress", "RestrictEntry('TbxDescription',250);");
            TbxDescription.Attributes.Add("onChange", "RestrictEntry('TbxDescription', 250);");
        }

        public override Belveren.WTO.UI.Help.HelpContext.Id HelpContext()
        {
            return Belveren.WTO.UI.Help.HelpContext.Id.EmployeeType;
        }

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }
        
        private void InitializeComponent()
        {
            this.BtnSave.Click += new System.Web.UI.ImageClickEventHandler(this.BtnSave_Click);
            this.BtnCancel.Click += new System.Web.UI.ImageClickEventHandler(this.BtnCancel_Click);
            this.Unload += new System.EventHandler(this.Page_UnLoad);
            this.Load += new System.EventHandler(this.Page_Load);
        }

        private void AddPopulatePage()
        {
            CbxEnabled.Checked = true;
        }

        /// <summary>
        /// Loads the stored type into the form. If the repository finds nothing, it sets
        /// Session["IsError"] and redirects to the list; Response.Redirect ends the request, so the
        /// fields below are not reached.
        /// </summary>
        private void EditPopulatePage()
        {
            if (this.ViewState["ID"] != null || !this.ViewState["ID"].ToString().Equals(string.Empty))
            {
                Belveren.WTO.Model.EmployeeType employeeType = EmployeeTypeRepository.FindById(Convert.ToString(this.ViewState["ID"]));
                if (employeeType == null)
                {
                    Session["IsError"] = true;
                    Response.Redirect(EmployeeTypeList.URL());
                }
                TbxName.Text = employeeType.Name;
                TbxDescription.Text = employeeType.Description;                
                CbxEnabled.Checked = employeeType.Enabled;                
            }
        }

        /// <summary>
        /// Mode check that has a side effect: each call copies the "Id" query value into
        /// ViewState["ID"]. A missing query value means add mode.
        /// </summary>
        private bool IsAdd()
        {
            this.ViewState["ID"] = Request.QueryString["Id"];
            return null == this.ViewState["ID"];
        }

        private void Page_UnLoad(object sender, System.EventArgs e)
        {
            ClearID();
        }

        private void ClearID()
        {
            this.ViewState["ID"] = null;
        }

        /// <summary>
        /// The validation result decides the outcome. When it is valid, the entity is saved and the
        /// user is sent back to the list; otherwise all messages are joined with "&lt;br&gt;" and
        /// shown in MsgError while the form keeps its input.
        /// </summary>
        private void BtnSave_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            Belveren.WTO.Model.EmployeeType employeeType = new Belveren.WTO.Model.EmployeeType();
            GetEmployeeDetailsFromPage(out employeeType);
            Belveren.Platform.Util.ValidationResult valResult = employeeType.Validate();
            if (valResult.IsValid)
            {
                BaseRepository.Save(employeeType);
                ClearID();
                Response.Redirect(EmployeeTypeList.URL());
            }
            else
            {
                MsgError.Visible = true;
                MsgError.Text = valResult.AllMessagesAsString("<br>");
            }
        }

        /// <summary>
        /// In edit mode, the existing entity is reloaded by ID, so only Name, Description and
        /// Enabled are overwritten and everything else it holds is saved back unchanged. In add
        /// mode, a fresh entity is used.
        /// </summary>
        private void GetEmployeeDetailsFromPage(out Belveren.WTO.Model.EmployeeType employeeType)
        {
            employeeType = new Belveren.WTO.Model.EmployeeType();
            if (!IsAdd())
            {
                employeeType = EmployeeTypeRepository.FindById(Convert.ToString(this.ViewState["ID"]));
            }
            employeeType.Name = TbxName.Text;
            employeeType.Description = TbxDescription.Text;
            employeeType.Enabled = CbxEnabled.Checked;
        }

        /// <summary>
        /// A blank or whitespace-only box gives 0. Otherwise the trimmed text goes through
        /// Convert.ToInt32, so " 12 " gives 12 and non-numeric text throws a FormatException.
        /// </summary>
        private int GetTextboxValueAsInteger(TextBox textBox)
        {
            string valueEntered = textBox.Text;
            return (valueEntered.Trim() == string.Empty) ? 0 : Convert.ToInt32(valueEntered.Trim());
        }

        private void ShowErrorMessage(string errorMessage)
        {
            MsgError.Text = errorMessage;
            MsgError.Visible = true;
        }

        private void BtnCancel_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            ClearID();
            Response.Redirect(EmployeeTypeList.URL());
        }

        #region IAuthenticate Members
        /// <summary>
        /// Both checks run: a forbidden MANAGE action only disables Save, while a forbidden NONE
        /// action sends the user to the Forbidden page.
        /// </summary>
        public void Authenticate()
        {
            ArrayList permission = GetForbiddenActions(Constants.ActionId.EMPLOYEE_TYPES);
            if (permission.Contains(Constants.ActionItemId.MANAGE))
            {
                BtnSave.Enabled = false;
            }
            if (permission.Contains(Constants.ActionItemId.NONE))
            {
                Response.Redirect(Forbidden.URL());
            }
        }
        #endregion

        private void SetTextInPage()
        {
            GlobalizationHelper gh = GetGlobalizationHelper();
            TopCap1.Title = gh.GetUIString("LabelEmployeeTypeTitle");
            LblName.Text = gh.GetUIString("LabelName");
            LblDescription.Text = gh.GetUIString("LabelDescription");
            LblEnabled.Text = gh.GetUIString("LabelEnabled");
            LblMandatoryCaption2.Text = gh.GetUIString("LblMandatoryCaption");
            // The title follows the same query value as the add/edit mode: the edit caption when
            // "id" is present, the add caption otherwise.
            if (Request.QueryString["id"] != null)
            {
                LblPageTitle.Text = gh.GetUIString("EmployeeTypeEdit");
            }
            else
            {
                LblPageTitle.Text = gh.GetUIString("EmployeeTypeAdd");
            }

        }
    }
}
