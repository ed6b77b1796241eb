/*
 * Lets an authorized administrator upload a category CSV, import it through ImportBase as a
 * category import, and see a summary with links to the log and any rejected rows. It also serves
 * the sample CSV and earlier log files as downloads. Page_Load checks permissions first, then
 * serves a log file when the logFileName query value is present, and only then sets page text.
 * BtnSave_Click saves the upload under the DataImport folder with a timestamped name, imports it
 * and deletes it. It keeps the log path in the logFileName field and in view state for the next
 * postback.
 */
using System;
using System.Collections;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Belveren.WTO.UI.UserControls;
using Belveren.WTO.UI.Helper;
using Belveren.Platform.Util;
using Belveren.WTO.Util;
using Belveren.WTO.Globalization;
using Belveren.Web.UI.WebControls;
using Belveren.Platform.Web.Controls;
using Belveren.WTO.DataImport;
using Belveren.Platform;

namespace Belveren.WTO.UI
{
    public class CategoryImport : BasePage, IAuthenticate
    {
        protected Literal LtPageTitle;
        protected Label lblPageTitle;
        protected MessageArea MessageArea1;
        protected Label lblInformation;
        protected Label LblFindMigrationFile;
        protected Label LblHelpText;
        protected RiButton BtnSave;
        protected RiButton BtnCancel;
        protected HtmlInputFile MigrationFileLocation;

        /// <summary>
        /// Relative path of the imported file, 'DataImport/' plus the timestamped name; set by
        /// BtnSave_Click and, on a later postback, restored from view state in Page_Load.
        /// </summary>
        private string logFileName;

        protected TopCap Topcap1;
        protected LinkButton LnkCategoryDownload;
        protected Label LblCSVDownload;

        private void Page_Load(object sender, System.EventArgs e)
        {
            Authenticate();
            // A log download ends the response inside DownLoadLogFile, so the rest of Page_Load
            // runs only when no log name is given or the name fails the folder check.
            if (Request.QueryString["logFileName"] != null && Request.QueryString["logFileName"].Trim().Length != 0)
            {
                DownLoadLogFile();
            }
            // Allows a request to run for up to 3600 seconds, one hour, since the import runs
            // synchronously inside BtnSave_Click.
            Server.ScriptTimeout = 3600;
            AddHTMLHeaders();

            if (!IsPostBack)
            {
                GlobalizationHelper gbh = GetGlobalizationHelper();

                string confirmMessage = gbh.GetUIString("ImportCategoriesConfirm");
                // The button's postback goes ahead only when the script call returns true; a false
                // return from an onclick handler cancels the submit.
                BtnSave.Attributes.Add("onclick", "return ShowAlert(this, \"" + confirmMessage + "\");");


                SetPageText(gbh);

            }
            else
            {
                // Page_Load runs before click handlers, so the log path saved by the previous
                // successful import is restored into the field and then cleared from view state,
                // keeping it for a single postback.
                if (ViewState["LogFileName"] != null && ViewState["LogFileName"].ToString().Length > 0)
                {
                    logFileName = ViewState["LogFileName"].ToString();
                    ViewState["LogFileName"] = string.Empty;
                }
            }
        }

        private void BtnCancel_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            Response.Redirect(GroupSetList.URL());
        }

        private void Page_Error(object sender, System.EventArgs e)
        {
            // Handles any unhandled page exception: it is kept in session under
            // FatalError.LAST_ERROR_KEY and logged, the browser is sent to the fatal error page by
            // a script written into the response, and Response.End stops further output.
            Exception lastError = Server.GetLastError();
            Session[FatalError.LAST_ERROR_KEY] = lastError;
            BelverenLogger.Error(sender, lastError.Message, lastError);
            Response.Write("<script language='javascript'>window.location='" + FatalError.URL() + "' </script>");
            Response.End();

        }


        ///<summary>
        ///Purpose:  Returns the URL of the page
        ///</summary>
        ///<returns>The URL to the page</returns>
        public new static string URL()
        {
            return "CategoryImport.aspx";
        }

        public static string URL(string logFileName)
        {
            // Builds the download address used for the log link; the value is appended to the
            // query string as given, for example 'DataImport/cats.csv.log'.
            return URL() + "?logFileName=" + logFileName;

        }

        public override Help.HelpContext.Id HelpContext()
        {
            return Help.HelpContext.Id.ImportCategories;
        }


        /// <summary>
        ///  Check for permissions
        /// </summary>
        public void Authenticate()
        {
            ArrayList forbiddenActions = this.GetForbiddenActions(Constants.ActionId.AdministrationData);

            // Access is denied when the access item appears in the forbidden list for the data
            // administration action; Response.Redirect ends the request there.
            if (forbiddenActions.Contains(Constants.ActionItemId.AdministrationDataActionItemAccess))
            {
                Response.Redirect(Forbidden.URL());
            }
        }



        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.BtnSave.Click += new System.Web.UI.ImageClickEventHandler(this.BtnSave_Click);
            this.BtnCancel.Click += new System.Web.UI.ImageClickEventHandler(this.BtnCancel_Click);
            this.LnkCategoryDownload.Click += new System.EventHandler(this.LnkCategoryDownload_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Error += new System.EventHandler(this.Page_Error);

        }

        private void SetPageText(GlobalizationHelper gbh)
        {
            this.lblPageTitle.Text = gbh.GetUIString("TitleCategoryMigration");
            this.Topcap1.Title = gbh.GetUIString("TitleCategoryMigration");

            this.LblFindMigrationFile.Text = gbh.GetUIString("FindMigrationFile");
            this.LblHelpText.Text = gbh.GetUIString("HelpTextCategoryImport");
            this.LblCSVDownload.Text = gbh.GetUIString("DataImportDownloadCSV");
        }

        private void BtnSave_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            GlobalizationHelper gbh = GetGlobalizationHelper();

            ProgressBar progressBar = new ProgressBar();

            DisplayProgressbar(progressBar, gbh);

            DataLog dataLog = null;
            string dataImportPath = "DataImport";

            try
            {
                if (this.MigrationFileLocation.PostedFile != null)
                {
                    string fileNamePath = null;
                    try
                    {
                        HttpPostedFile file = MigrationFileLocation.PostedFile;

                        DateTime currentDate = DateTime.Now;

                        // Appends the current year, month, day, hour, minute, second and
                        // millisecond without zero padding before the original extension, so month
                        // 3 adds '3' and month 11 adds '11'; only the upload's base name is kept
                        // and any client-side folder is dropped.
                        string fileName = Path.GetFileNameWithoutExtension(file.FileName) +
                                            currentDate.Year.ToString() +
                                            currentDate.Month.ToString() +
                                            currentDate.Day.ToString() +
                                            currentDate.Hour.ToString() +
                                            currentDate.Minute.ToString() +
                                            currentDate.Second.ToString() +
                                            currentDate.Millisecond.ToString() +
                                            Path.GetExtension(file.FileName);

                        this.logFileName = dataImportPath + "/" + fileName;
                        fileNamePath = Server.MapPath(dataImportPath) + Path.DirectorySeparatorChar + fileName;

                        // The saved copy exists only for the import: the finally block deletes it
                        // whether ProcessFile succeeds or throws.
                        file.SaveAs(fileNamePath);

                        ImportBase importBase = new ImportBase();
                        importBase.UserID = GetIdFromUserName();
                        // The import is given the relative log path; the returned Summary and
                        // InvalidCSVFileName are read after the progress bar is hidden.
                        dataLog = importBase.ProcessFile(fileNamePath, Constants.ImportType.Category, this.logFileName);
                    }
                    catch
                    {
                        // Any failure while saving or importing is reported as an invalid
                        // migration file, and dataLog stays null.
                        this.MessageArea1.Text = gbh.GetValidationString("InvalidMigrationFile");
                    }
                    finally
                    {
                        // fileNamePath is still null if the failure came before the path was
                        // built, in which case there is nothing to delete.
                        if (fileNamePath != null)
                        {
                            File.Delete(fileNamePath);
                        }
                    }

                }
                else
                {
                    this.MessageArea1.Text = gbh.GetValidationString("UnableToLocateMigrationFile");
                }
            }
            catch
            {
                // On this path the method returns at once, so the progress bar is not hidden and
                // no summary is shown.
                this.MessageArea1.Text = gbh.GetValidationString("UnableToLocateMigrationFile");
                return;
            }

            progressBar.HideProgressBar(this);

            // A null message text marks success, since each failure branch above sets
            // MessageArea1.Text before reaching here.
            if (this.MessageArea1.Text == null)
            {
                ViewState["LogFileName"] = this.logFileName;

                string invalidMessage = string.Empty;

                string viewLog = gbh.GetValidationString("DataImportViewLog");

                // The link points back to this page with logFileName plus '.log', so following it
                // goes through Page_Load into DownLoadLogFile.
                string logFileName = "<a href=\"" + CategoryImport.URL(this.logFileName + ".log") + "\" title='View Log'><span class=\"logViewLink\">Log</span></a>";
                if (dataLog.InvalidCSVFileName != null)
                {
                    invalidMessage = string.Format(gbh.GetUIString("DataImportDownloadInvalidCSV"), URL(dataLog.InvalidCSVFileName));
                }
                MessageArea1.Content = MessageArea.MessageType.Information;
                // viewLog is a format string whose placeholder receives the link markup; the
                // rejected-rows message is appended only when the import reported an invalid CSV
                // file.
                MessageArea1.Text = dataLog.Summary + string.Format(viewLog,logFileName) + invalidMessage;

            }

        }

        private void DisplayProgressbar(ProgressBar progressBar, GlobalizationHelper gbh)
        {
            progressBar.Title = gbh.GetUIString("TitleProductName");
            progressBar.Text = gbh.GetUIString("ImportingData");
            progressBar.SrcImage = "images/loading.gif";
            // ShowProgressBar is called before the import begins and HideProgressBar after it,
            // both with this page.
            progressBar.ShowProgressBar(this);
        }

        private void LnkCategoryDownload_Click(object sender, System.EventArgs e)
        {
            string fileName = "CategorySample.csv";
            string serverFile = Server.MapPath("SampleData/" + fileName);


            // Sends SampleData/CategorySample.csv as an attachment; Response.Clear drops page
            // output already buffered, and Response.End keeps the page markup from following the
            // file.
            using (StreamReader reader = new StreamReader(serverFile))
            {
                Response.Clear();
                Response.ContentType = "application/csv";
                Response.AddHeader("Content-Disposition", "attachment;filename=" + fileName);
                Response.Cache.SetCacheability(HttpCacheability.Private);
                Response.Write(reader.ReadToEnd());
                reader.Close();
            }

            Response.End();

        }

        private void DownLoadLogFile()
        {
            string relativeFileName = Request.QueryString["logFileName"].ToString();
            string fileName = AppDomain.CurrentDomain.BaseDirectory + relativeFileName;
            // The full path is the application base directory plus the query value; if
            // IsInImportFolder rejects it, nothing is sent and the page renders normally.
            if (!IsInImportFolder(fileName))
            {
                return;
            }

            string relativePath = relativeFileName.Replace("\\", "/");
            // The download name is the second '/'-separated segment after backslashes become
            // slashes, so 'DataImport/cats.csv.log' is offered as 'cats.csv.log'; the value must
            // contain at least one separator.
            string oFileName = relativePath.Split('/')[1];


            using (StreamReader reader = new StreamReader(fileName))
            {
                Response.Clear();
                Response.ContentType = "application/plain";
                Response.Cache.SetCacheability(HttpCacheability.Private);
                Response.AddHeader("Content-Disposition", 
                    "attachment;filename=" + oFileName);
                Response.Write(reader.ReadToEnd());
                reader.Close();
            }

            Response.End();
        }

    }
}
