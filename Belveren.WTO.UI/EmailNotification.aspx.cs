/*
 * Edits one stored e-mail notification template, chosen by the id query parameter. On the first
 * request, Page_Load checks View permission and fills the labels from the globalization helper.
 * LoadTemplate then copies the template into the controls and records its notification type in
 * currentTemplateNotifType, which LoadAllTags reads to list the tags for that type. Save reads the
 * template again by id, copies the form fields in, validates it and stores it before returning to
 * the list page. Restore only refills the form with the template's default values, and Cancel
 * returns to the list without saving.
 */
using System;
using System.Collections;
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Belveren.WTO.UI.Help;
using Belveren.WTO.UI.UserControls;
using Belveren.WTO.Util;
using Belveren.WTO.Globalization;

namespace Belveren.WTO.UI
{
    /// <summary>
    /// This page displays a form for defining a template.
    /// </summary>
    public class EmailNotification : BasePage, IAuthenticate
    {
        protected System.Web.UI.WebControls.Label LblPageTitle;
        protected MessageArea MsgError;
        protected System.Web.UI.WebControls.Label LblNotifTypeValue;
        protected System.Web.UI.WebControls.Label LblDescription;
        protected System.Web.UI.WebControls.Label LblEnabled;
        protected System.Web.UI.WebControls.Label LblDescriptionValue;
        protected System.Web.UI.WebControls.Label LblMandatoryCaption;
        protected System.Web.UI.WebControls.CheckBox CbxEnabled;
        protected System.Web.UI.WebControls.Label LblReplyTo;
        protected System.Web.UI.WebControls.TextBox TbxReplyTo;
        protected System.Web.UI.WebControls.Label LblSubject;
        protected System.Web.UI.WebControls.TextBox TbxSubject;
        protected System.Web.UI.WebControls.Label LblBody;
        protected Belveren.Platform.Web.Controls.RiButton BtnSave;
        protected Belveren.Platform.Web.Controls.RiButton BtnCancel;
        protected System.Web.UI.WebControls.TextBox TbxBody;
        protected System.Web.UI.WebControls.DataGrid DgrTags;
        protected Belveren.WTO.UI.UserControls.TopCap TopCap1;
        protected Belveren.WTO.UI.UserControls.TopCap TopCap2;
        protected System.Web.UI.WebControls.Label Label2;
        protected Belveren.Platform.Web.Controls.RiButton BtnRestore;
        protected System.Web.UI.WebControls.Literal LtPageTitle;
        protected System.Web.UI.WebControls.Label LblNotifType;

        /// <summary>
        /// Set by LoadTemplate and read by LoadAllTags, so LoadTemplate must run first; when the
        /// request has no id parameter it keeps the enum's default value of zero.
        /// </summary>
        private Belveren.WTO.Util.Constants.NotificationType currentTemplateNotifType;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Runs on every request, postbacks included, so a user without View permission is
            // redirected before any button handler runs.
            Authenticate();
            AddHTMLHeaders();

            // Controls keep their values across postbacks through view state and posted data, so
            // text and data load only on the first request; reloading them here on a postback
            // would overwrite the user's edits before BtnSave_Click reads them.
            if (!Page.IsPostBack)
            {
                SetTextInPage();
                LoadData();
            }
        }

        public override Belveren.WTO.UI.Help.HelpContext.Id HelpContext()
        {
            return Belveren.WTO.UI.Help.HelpContext.Id.EmailNotification;
        }

        private void LoadData()
        {
            LoadTemplate();
            LoadAllTags();
        }

        private void LoadTemplate()
        {
            // Display names are indexed by the numeric value of the template's notification type,
            // so their order must match the values of Constants.NotificationType.
            string[] notifType = { 
				"Time off request is waiting for your approval" 
				, "Time off request is approved" 
				, "Time off request is rejected" 
				, "Time off request is withdrawn" 
				, "Welcome message"
                , "Welcome message (for Windows Authentication)"};

            // Load the entity specified in the query string to the page
            if (Request.Params["id"] != null)
            {
                string id = Request.Params["id"];

                EmailTemplate emailTemplate = EmailTemplateRepository.FindById(id);

                // If there is no such entity, redirect to list page with error
                if (emailTemplate == null)
                {
                    // The flag is left in session for the list page, and Response.Redirect with a
                    // single argument ends the response, so the lines below do not run for a
                    // missing template.
                    Session["IsError"] = true;
                    Response.Redirect(EmailNotificationList.URL());
                }

                currentTemplateNotifType = (Constants.NotificationType)emailTemplate.NotificationType;

                // Load the attributes of the entity to the controls
                LblNotifTypeValue.Text = notifType[(int)currentTemplateNotifType];
                LblDescriptionValue.Text = emailTemplate.Description;
                CbxEnabled.Checked = emailTemplate.Enabled;
                TbxReplyTo.Text = emailTemplate.ReplyTo;
                TbxSubject.Text = emailTemplate.Subject;
                TbxBody.Text = emailTemplate.Body;
            }
        }

        private void LoadAllTags()
        {
            // Only the tags for the loaded template's type are listed, ordered by
            // TemplateTagSorter before they are bound to the grid.
            TemplateTag[] tags = TemplateTagRepository.FindByNotificationType(currentTemplateNotifType);
            Array.Sort(tags, new TemplateTagSorter());

            DgrTags.DataSource = tags;
            DgrTags.DataBind();
        }

        protected override void OnInit(EventArgs e)
        {
            // The button and Load handlers are attached here on every request, so clicks are
            // dispatched on postback.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.BtnSave.Click += new System.Web.UI.ImageClickEventHandler(this.BtnSave_Click);
            this.BtnCancel.Click += new System.Web.UI.ImageClickEventHandler(this.BtnCancel_Click);
            this.BtnRestore.Click += new System.Web.UI.ImageClickEventHandler(this.BtnRestore_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }

        public static string URL() {return "EmailNotification.aspx";}
        public static string URL(string id)
        {
            // Example: URL("42") gives "EmailNotification.aspx?id=42"; the id is inserted exactly
            // as given.
            return string.Format("{0}?id={1}", URL(), id);
        }

        //This method authenticates the User
        public void Authenticate()
        {
            //Obtain the actions that the user cannot perform in this page
            ArrayList forbiddenActions = GetForbiddenActions(WTO.Util.Constants.ActionId.EmailNotification);

            // Only the View action is checked on this page; a user who lacks it is sent to the
            // Forbidden page.
            if (forbiddenActions.Contains(WTO.Util.Constants.ActionItemId.View))
                Response.Redirect(Forbidden.URL());
        }

        private void SetTextInPage()
        {
			
            // Retrieve the global-invariant and locale-specific strings
            // for labels and messages from resource file
            GlobalizationHelper globalizationHelper = this.GetGlobalizationHelper();
			
            TopCap1.Title = globalizationHelper.GetUIString("TitleDefineNotifTemplate");

            TopCap2.Title = globalizationHelper.GetUIString("LabelAvailableTags");

            LblBody.Text = globalizationHelper.GetUIString("LabelBody");
            LblDescription.Text = globalizationHelper.GetUIString("LabelDescription");
            LblEnabled.Text = globalizationHelper.GetUIString("LabelEnabled");
            LblReplyTo.Text = globalizationHelper.GetUIString("LabelReplyTo");
            LblSubject.Text = globalizationHelper.GetUIString("LabelSubject");
            LblMandatoryCaption.Text = globalizationHelper.GetUIString("LblMandatoryCaption");
            LblNotifType.Text = globalizationHelper.GetUIString("LabelNotificationType");
            LblPageTitle.Text = globalizationHelper.GetUIString("TitleEditNotifTemplate");
        }

        private void BtnSave_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // Edit template to database
            if (Request.Params["id"] != null)
            {
                string id = Request.Params["id"];

                // The template is fetched again because the page holds no object across postbacks;
                // only the editable fields are overwritten, so the description and notification
                // type stay as stored.
                EmailTemplate emailTemplate = EmailTemplateRepository.FindById(id);

                emailTemplate.Enabled = CbxEnabled.Checked;
                emailTemplate.ReplyTo = TbxReplyTo.Text;
                emailTemplate.Subject = TbxSubject.Text;
                emailTemplate.Body = TbxBody.Text;
				
                // On failure, every validation message is joined with HTML line breaks and shown
                // in the error area, nothing is saved, and the user's input stays in the controls.
                ValidationResult result = emailTemplate.Validate();
                if (result.IsNotValid)
                {
                    MsgError.Text = result.AllMessagesAsString("<br>");
                    MsgError.Content = MessageArea.MessageType.Error;
                    return;
                }

                // The page returns to the list only after a successful save.
                EmailTemplateRepository.Save(emailTemplate);
                Response.Redirect(EmailNotificationList.URL());
            }
        }

        private void BtnCancel_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            Response.Redirect(EmailNotificationList.URL());
        }

        private void BtnRestore_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // Without an id there is no template to read defaults from, so the click does nothing.
            if (Request["id"] == null)
            {
                return;
            }

            string id = Request["id"].ToString();
            EmailTemplate emailTemplate = EmailTemplateRepository.FindById(id);

            // Only the form is refilled, so the defaults reach the database only if Save is
            // clicked afterwards; Enabled is set to true whatever its stored value.
            TbxBody.Text = emailTemplate.DefaultTemplate;
            TbxSubject.Text = emailTemplate.DefaultSubject;
            TbxReplyTo.Text = emailTemplate.DefaultReplyTo;
            CbxEnabled.Checked = true;
        }
    }
}
