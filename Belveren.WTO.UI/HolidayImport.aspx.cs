/*
 * Handles upload of a holiday-calendar migration file. The Save click saves the posted file under
 * DataImport with a timestamped name, hands it to ImportBase for processing, deletes the saved
 * copy, and shows the resulting summary with links to the generated log and to any invalid-row
 * CSV. Those links point back at this page with a logFileName query value, which Page_Load checks
 * on every request and streams as a download before doing anything else. A second link streams a
 * bundled sample CSV. A progress bar is shown while the import runs, and the log name is carried
 * across postbacks in ViewState.
 */
using System;
using System.Collections;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;


using Belveren.Platform.Util;
using Belveren.WTO.Util;
using Belveren.WTO.Model;
using Belveren.WTO.UI.UserControls;
using Belveren.WTO.Globalization;
using Belveren.WTO.DataImport;
using Belveren.WTO.DataExport;
using Belveren.WTO.UI.Help;
using Belveren.Web.UI.WebControls;

namespace Belveren.WTO.UI {
    public class HolidayImport : BasePage, IAuthenticate {
        protected Literal LtPageTitle;
        protected Label lblPageTitle;
        protected Belveren.WTO.UI.UserControls.MessageArea MessageArea1;
        protected Label lblInformation;
        protected Label LblFindMigrationFile;
        protected Label LblHelpText;
        protected global::Belveren.Platform.Web.Controls.RiButton BtnSave;
        protected global::Belveren.Platform.Web.Controls.RiButton BtnCancel;
        protected HtmlInputFile MigrationFileLocation; 
        /// <summary>
        /// Relative path such as "DataImport/name.csv", set by BtnSave_Click and restored from
        /// ViewState on postback; the log link is this value plus ".log".
        /// </summary>
        private string logFileName;
        protected Belveren.WTO.UI.UserControls.TopCap Topcap1;
        protected LinkButton LnkHolidayDownload;
        protected Label LblCSVDownload;

        /// <summary>
        /// Download requests are served before any other work; DownLoadLogFile ends the response,
        /// so the rest of this handler does not run for them.
        /// </summary>
        private void Page_Load(object sender, EventArgs e) {

            Authenticate();

            if (Request.QueryString["logFileName"] != null &&
                Request.QueryString["logFileName"].Trim().Length != 0) {
                DownLoadLogFile();
            }
            // One hour (the value is in seconds), because a large import runs inside this request.
            Server.ScriptTimeout = 3600;

            AddHTMLHeaders();

            if (!IsPostBack) {

                GlobalizationHelper gbh = GetGlobalizationHelper();
                string importConfirmationMsg = gbh.GetUIString("ImportHolidayConfirm");
                // The confirmation text is placed inside a double-quoted script string; a false
                // return from the onclick handler cancels the postback, so the import starts only
                // after the user confirms.
                BtnSave.Attributes.Add("onclick", "return ShowAlert(this, \"" + importConfirmationMsg + "\");");

                
                SetPageText(gbh);

            }
            else {
                // Copies a log name saved by an earlier Save into the field, then blanks the
                // ViewState entry so it is picked up on only one postback.
                if (ViewState["LogFileName"] != null && ViewState["LogFileName"].ToString().Length > 0) {
                    logFileName = ViewState["LogFileName"].ToString();
                    ViewState["LogFileName"] = string.Empty;
                }
            }
        }

        private void BtnCancel_Click(object sender, ImageClickEventArgs e) {

            Response.Redirect(HolidayCalendarList.URL());
        }

        #region ErrorHandling
        /// <summary>
        /// Runs for exceptions not handled on this page: the exception is put in Session under
        /// FatalError.LAST_ERROR_KEY for the error page to read, logged, and the browser is sent to
        /// FatalError by script.
        /// </summary>
        private void Page_Error(object sender, EventArgs e) {
            Exception error = Server.GetLastError();
            Session[FatalError.LAST_ERROR_KEY] = error;
            BelverenLogger.Error(sender, error.Message, error);

            // need to use javascript here because we could be in a frame and redirecting is sometimes buggy
            Response.Write("<script language='javascript'>window.location='" + FatalError.URL() + "' </script>");

            // Stops the page here so no further output follows the redirect script.
            Response.End();
        }

        #endregion

        #region URL
        public static string URL() {
            return "HolidayImport.aspx";
        }

        /// <summary>
        /// Builds the download link that Page_Load handles; URL("DataImport/h.csv.log") gives
        /// "HolidayImport.aspx?logFileName=DataImport/h.csv.log". The value is appended as given,
        /// without encoding.
        /// </summary>
        public static string URL(string logFileName) {
            return URL() + "?logFileName="+ logFileName;
        }
        #endregion

        #region HelpContext
        public override HelpContext.Id HelpContext() {
            return Belveren.WTO.UI.Help.HelpContext.Id.ImportHolidayCalendars;
        }
        #endregion

        #region Web Form Designer generated code
        protected override void OnInit(EventArgs e) {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.BtnSave.Click += new System.Web.UI.ImageClickEventHandler(this.BtnSave_Click);
            this.BtnCancel.Click += new System.Web.UI.ImageClickEventHandler(this.BtnCancel_Click);
            LnkHolidayDownload.Click += new EventHandler(this.LnkHolidayDownload_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Error += new EventHandler(this.Page_Error);
        }
        #endregion

        #region IAuthenticate Members

        /// <summary>
        /// Sends the user to the Forbidden page when the import holiday calendar action item is
        /// among their forbidden actions; Page_Load calls this first on every request.
        /// </summary>
        public void Authenticate() {
            ArrayList exceptions = GetForbiddenActions(Constants.ActionId.ImportHolidayCalendar);

            if (exceptions.Contains(Constants.ActionItemId.ImportHolidayCalendar)) {
                Response.Redirect(Forbidden.URL());
            }

        }
        #endregion

        #region private Methods

        private void SetPageText(GlobalizationHelper gbh) {

            lblPageTitle.Text = gbh.GetUIString("TitleHolidayMigration");
            Topcap1.Title = gbh.GetUIString("TitleHolidayMigration");
            LblFindMigrationFile.Text = gbh.GetUIString("FindMigrationFile");
            LblHelpText.Text = gbh.GetUIString("HelpTextHolidayImport");
            LblCSVDownload.Text = gbh.GetUIString("DataImportDownloadCSV");

        }

        /// <summary>
        /// Streams SampleData/HolidaySample.csv from the site folder as a CSV attachment;
        /// Response.End stops the rest of the page, so only the file reaches the browser.
        /// </summary>
        private void LnkHolidayDownload_Click(object sender, EventArgs e) {
            string sampleHolidayFileName = "HolidaySample.csv";
            string physicalFilePath = Server.MapPath("SampleData/"+sampleHolidayFileName);
            using (StreamReader srHolidayFileData = new StreamReader(physicalFilePath)) {
                Response.Clear();
                Response.ContentType = "application/csv";
                Response.AddHeader("Content-Disposition", "attachment;filename=" + sampleHolidayFileName);
                Response.Cache.SetCacheability(HttpCacheability.Private);
                Response.Write(srHolidayFileData.ReadToEnd());
                srHolidayFileData.Close();
            }
            Response.End();
        }

        /// <summary>
        /// Serves the file named in the logFileName query value, resolved against the application
        /// base directory; when IsInImportFolder returns false the user is sent to Forbidden.
        /// </summary>
        private void DownLoadLogFile() {

            string sFile = Request.QueryString["logFileName"].ToString();
            string sLogFilePath = System.AppDomain.CurrentDomain.BaseDirectory + sFile;
            if (!IsInImportFolder(sLogFilePath)) {
                Response.Redirect(Forbidden.URL());
            }
            string sLogfN = sFile.Replace("\\","/");
            // The download name is the element after the first slash once backslashes become
            // slashes, so "DataImport/h.csv.log" yields "h.csv.log"; this expects one folder in
            // front of the name.
            string fileName = sLogfN.Split('/')[1];
            StreamReader srLogFileData = new StreamReader(sLogFilePath);

            Response.Clear();
            Response.ContentType = "application/plain";
            Response.Cache.SetCacheability(HttpCacheability.Private);
            Response.AddHeader("Content-Disposition", "attachment;filename=" + fileName);
            Response.Write(srLogFileData.ReadToEnd());
            srLogFileData.Close();

            Response.End();

        }

        /// <summary>
        /// The progress bar is sent before the import so the user sees it during the long request;
        /// results and errors come back as MessageArea1 text.
        /// </summary>
        private void BtnSave_Click(object sender, ImageClickEventArgs e) {

            GlobalizationHelper gbh = GetGlobalizationHelper();

            //Create the progress bar ...
            ProgressBar progressBar = new ProgressBar();
            DisplayProgressbar(progressBar, gbh);

            //and do the work after this:
            Belveren.WTO.Util.DataLog log = null;
            string dirPath = "DataImport";
            try {

                if ((MigrationFileLocation.PostedFile != null)) {
                    string localPath = null;
                    try {

                        HttpPostedFile file = MigrationFileLocation.PostedFile;

                        DateTime today = System.DateTime.Now;

                        // The date and time parts are appended without padding, so month 3 adds
                        // "3" rather than "03". "holidays.csv" becomes "holidays" followed by
                        // those digits and then ".csv", which keeps repeat uploads from sharing a
                        // name while keeping the original extension.
                        string newFileName =
                                          System.IO.Path.GetFileNameWithoutExtension(file.FileName)
                                        + today.Year.ToString()
                                        + today.Month.ToString()
                                        + today.Day.ToString()
                                        + today.Hour.ToString()
                                        + today.Minute.ToString()
                                        + today.Second.ToString()
                                        + today.Millisecond.ToString()
                                        + System.IO.Path.GetExtension(file.FileName);
                        logFileName = dirPath + "/" + newFileName;
                        // logFileName keeps a forward-slash relative form for links, while
                        // localPath is the full disk path used to save and read the file.
                        localPath = Server.MapPath(dirPath) + Path.DirectorySeparatorChar + newFileName;
                        file.SaveAs(localPath);

                        ImportBase importBase = new ImportBase();

                        importBase.UserID = this.GetIdFromUserName();
                        // ProcessFile receives logFileName, so the log and any invalid CSV it
                        // writes are named from it; the returned DataLog supplies the summary
                        // shown below.
                        log = importBase.ProcessFile(localPath, Constants.ImportType.Migration, logFileName);
                    }
                    catch {
                        // Any failure while saving or processing is reported as an invalid
                        // migration file; the finally block still removes the saved copy.
                        MessageArea1.Text = gbh.GetValidationString("InvalidMigrationFile");
                    }
                    finally {
                        if (localPath != null) {
                            // The uploaded copy is deleted after processing whether or not it
                            // succeeded; only the log outputs remain in DataImport.
                            System.IO.File.Delete(localPath);
                        }
                    }

                }
                else {
                    MessageArea1.Text = gbh.GetValidationString("UnableToLocateMigrationFile");
                }
            }
            catch {
                MessageArea1.Text = gbh.GetValidationString("UnableToLocateMigrationFile");
                return;
            }

            progressBar.HideProgressBar(this);

            // Text is still null only when none of the error branches above ran, meaning log was
            // returned by ProcessFile.
            if (MessageArea1.Text == null) {
                // Saved so that the next postback restores logFileName in Page_Load.
                ViewState["LogFileName"] = logFileName;
                string invlidFileMsg = string.Empty;
                string viewLogMessage =  gbh.GetValidationString("DataImportViewLog");
                string viewLogLink = "<a href=\"" + URL(logFileName + ".log") + "\" title='View Log'><span class=\"logViewLink\">Log</span></a>";

                if(log.InvalidCSVFileName != null){
                    // The localized template takes the invalid-CSV download link as its {0}
                    // argument; the link is routed through this page's logFileName handler.
                    invlidFileMsg = string.Format(gbh.GetUIString("DataImportDownloadInvalidCSV"), URL(log.InvalidCSVFileName));
                }
                MessageArea1.Content = Belveren.WTO.UI.UserControls.MessageArea.MessageType.Information;
                // Combines the import summary, the log link inserted into the DataImportViewLog
                // template, and the optional invalid-CSV link.
                MessageArea1.Text = log.Summary + string.Format(viewLogMessage,viewLogLink) + invlidFileMsg;
            }
        }

        /// <summary>
        /// Fills the progress bar's title, text and loading image from localized strings before
        /// ShowProgressBar renders it to the page.
        /// </summary>
        private void DisplayProgressbar(ProgressBar progressBar, GlobalizationHelper gbh) {
            progressBar.Title = gbh.GetUIString("TitleProductName");
            progressBar.Text = gbh.GetUIString("ImportingData");
            progressBar.SrcImage = "images/loading.gif";
            progressBar.ShowProgressBar(this);
        }

        #endregion
    }
}
