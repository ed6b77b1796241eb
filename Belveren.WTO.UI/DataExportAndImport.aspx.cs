/*
 * Two pages move data in and out of the application as files. DataExport reads the export kind
 * from Session["ExportType"] and checks the matching permission. It then shows either the employee
 * filter panel or a checkbox list of categories or holiday calendars. On save it hands the chosen
 * ids to an exporter that writes a time-stamped CSV into DATA_EXPORT_FOLDER and returns a DataLog,
 * whose summary becomes the page message with download and log links. Those links call the same
 * page again with a logFileName query value, which Page_Load handles before anything else by
 * streaming the file. DataImport saves an uploaded file under a timestamped name, passes it to an
 * importer, deletes it, and shows the log summary with a link back to itself for the log.
 */
namespace Belveren.WTO.UI {
    using System;
    using System.Data;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Text;
    using System.Web.UI.HtmlControls;
    using System.Collections;
    using Belveren.Platform.Web.Controls;
    using Belveren.Platform.Util;
    using Belveren.Platform;
    using Belveren.Web.UI;
    using Belveren.Web.UI.WebControls;
    using eWorld.UI;
    using System.Web.Security;
    using Belveren.WTO.Security;   
    using Belveren.WTO;
    using Belveren.WTO.Util;
    using Belveren.WTO.Globalization;
    using Belveren.WTO.UI.UserControls;
    using System.Web.Configuration;
    using System.ComponentModel;
    using Belveren.WTO.UI.Helper;
    using ComponentArt.Web.UI;
    using System.IO;
    using Belveren.WTO.DataExport;
    using Belveren.WTO.DataExport.Category;
    using Belveren.WTO.DataExport.Employee;
    using Belveren.WTO.DataExport.Holiday;

    /// <summary>
    /// Serves employee, category and holiday calendar export; the kind comes from the session, not
    /// the query string.
    /// </summary>
    public class DataExport : BasePage {
		#region Controls
	    protected System.Web.UI.WebControls.Label LblExportHeader;
	    protected System.Web.UI.WebControls.Literal LtPageTitle;
	    
	    protected MessageArea MsgError;
        protected Belveren.WTO.UI.UserControls.TopCap Topcap2;
	    protected Belveren.Platform.Web.Controls.RiButton BtnSave;
	    protected Belveren.Platform.Web.Controls.RiButton BtnCancel;
	    protected System.Web.UI.WebControls.Label LblNoData;
        protected System.Web.UI.HtmlControls.HtmlTableRow DataNotAvailableRow;
      	protected FilterPanel FilterPanel1;
      	protected System.Web.UI.WebControls.Label LblEmployeeExportMessage;
        protected System.Web.UI.HtmlControls.HtmlTableRow CategoryHolidayExportRow;
        protected System.Web.UI.WebControls.Label LblName;
        protected System.Web.UI.WebControls.LinkButton LnkSelect;
        protected System.Web.UI.WebControls.Label LblSeperator;
        protected System.Web.UI.WebControls.LinkButton LnkDeSelect;
        protected Belveren.Web.UI.WebControls.WTOCheckBoxList ChkExport;
        protected System.Web.UI.WebControls.Label LblCatHolidayMessage;
        protected System.Web.UI.HtmlControls.HtmlTableRow DataAvailableRow;
        protected System.Web.UI.WebControls.Label LblNoPermissionRow;
        /// <summary>
        /// Set by ExportItems from the exporter's result and read right after by Export within the
        /// same postback; it stays null until an export has run in the current request.
        /// </summary>
        private DataLog exportLog=null;
        protected System.Web.UI.HtmlControls.HtmlTableRow EmployeeExportRow;
	    protected System.Web.UI.HtmlControls.HtmlTableRow EmployeeNoPermissionRow;
	    #endregion Control declarations
	    
	    private void Page_Load(object sender, System.EventArgs e) {
		    // Runs first, so a user who may not export is redirected before any file is streamed;
		    // Response.Redirect ends the request.
		    Authenticate();
            // A logFileName value comes from the links built in Export; DownloadCSVFile serves a
            // value ending in .log as the log and any other value as the CSV.
            if (Request.QueryString["logFileName"] != null && Request.QueryString["logFileName"].Length > 0)
            {
                DownloadCSVFile(Request.QueryString["logFileName"].ToString());
            }

            // 3600 seconds, one hour, so a large export is not cut off while the exporter runs.
            Server.ScriptTimeout = 3600;
		    AddHTMLHeaders();
  			// Runs on every request, postbacks included, because it initializes FilterPanel1 and
  			// sets which rows are visible. Load fires before button click handlers, so the panel
  			// is ready when ReturnSelectedIds asks it for the chosen users.
  			HideAndShowCorrespondingDivs();
		    if (!IsPostBack) {
			    SetTextInPage();
		    }
	    }
        /// <summary>
        /// The kind is stored in session as a number and cast to the enum; with no session value
        /// the page acts as the employee export.
        /// </summary>
        private Constants.ImportExportType ReturnExportType() {
            Constants.ImportExportType exportType = Constants.ImportExportType.EmployeeExport;
            if (Session["ExportType"] != null) {
                exportType = (Constants.ImportExportType)Convert.ToInt32(Session["ExportType"]);
            }
            return exportType;
        }
        public static new string URL()
        {
            return "DataExport.aspx";
        }

        /// <summary>
        /// Builds DataExport.aspx?logFileName=value; Page_Load treats a request carrying that value
        /// as a download, not a page view.
        /// </summary>
        public static string URL(string logFileName)
        {
            return URL() + "?logFileName=" + logFileName;
        }
        /// <summary>
        /// Fills ChkExport only on the first request. On postbacks the list is left as the control
        /// holds it, so the user's choices are not reset. With no rows, the no-data row replaces
        /// the list and both buttons are hidden.
        /// </summary>
        private void PopulateExportList(Constants.ImportExportType exportType) {
            if (!IsPostBack) {
                DataTable exportTable = ExportHelper.ReturnExportList(exportType);
                this.DataAvailableRow.Visible = false;
                DataNotAvailableRow.Visible=false;
                if (exportTable != null && exportTable.Rows.Count > 0) {
                    this.DataAvailableRow.Visible = true;
                    SetItemsToCheckBox(this.ChkExport, exportTable);
                    // The rows have already been copied into list items, so the table is no longer
                    // needed.
                    exportTable.Dispose();
                    this.BtnSave.Visible = true;
                    this.BtnCancel.Visible = true;
                } else {
                    DataNotAvailableRow.Visible=true;
                    this.BtnSave.Visible = false;
                    this.BtnCancel.Visible = false;
                }
            }
        }
        /// <summary>
        /// Every added item starts checked, so by default the export takes all listed entries. A
        /// row whose ValueMember is already in the list is skipped; this also keeps
        /// displayAttributes.Add from throwing on a repeated Hashtable key.
        /// </summary>
        private void SetItemsToCheckBox(WTOCheckBoxList chkList, DataTable exportTable) {
            Hashtable displayAttributes = new Hashtable();
            foreach (DataRow dr in exportTable.Rows) {
                StringBuilder htmlAttribute = new StringBuilder();
                string value = Convert.ToString(dr["ValueMember"]);
                string itemText = Convert.ToString(dr["DisplayMember"]);
                string htmlTitle = Convert.ToString(dr["DisplayMember"]);	//For HTML Title
                if (chkList.Items.FindByValue(value) == null) {
                    // Display text is cut to 50 characters plus "...", so a 60-character name
                    // shows as 53 characters; the full name stays in the title attribute.
                    if (itemText.Length > 50) {
                        itemText = itemText.Substring(0, 50) + "...";
                    }
                    ListItem item = new ListItem(itemText, value);
                    item.Selected = true;
                    item.Attributes.Add("title", htmlTitle);
                    chkList.Items.Add(item);
                    StringBuilder sbToolTip = new StringBuilder();
                    sbToolTip.Append(chkList);
                    sbToolTip = sbToolTip.Replace("<", "&lt");
                    sbToolTip = sbToolTip.Replace(">", "&gt");
                    sbToolTip = sbToolTip.Replace("'", "&quot");
                    // displayAttributes maps each value to a string such as " title='Full Name'",
                    // and the whole table is handed to the list once all rows are read.
                    htmlAttribute.Append(" title='"); htmlAttribute.Append(htmlTitle); htmlAttribute.Append("'");
                    displayAttributes.Add(value, htmlAttribute.ToString());
                }
            }
            chkList.DisplayAttributes = displayAttributes;
        }
        /// <summary>
        /// Hides all three rows first, then shows one. For employee export that is the export row
        /// or the no-permission row; for the other kinds it is the category/holiday row.
        /// </summary>
        private void HideAndShowCorrespondingDivs() {
            Constants.ImportExportType exportType = ReturnExportType();
            this.CategoryHolidayExportRow.Visible = false;
            this.EmployeeExportRow.Visible = false;
            this.EmployeeNoPermissionRow.Visible = false;
            MsgError.Content = MessageArea.MessageType.Error;
            GlobalizationHelper gbh = GetGlobalizationHelper();
            if (exportType == Constants.ImportExportType.EmployeeExport) {
                FilterPanel1.InitializeUserControl(MsgError, "5832CE50-A3F1-42bc-ACF7-C53E200F8688");
                FilterPanel1.DisplayBreakFilterRow = false;
                LblEmployeeExportMessage.Text = string.Format(gbh.GetUIString("ExportWriteUp"), gbh.GetUIString("ExportEmployeeWriteUp"));
                LblNoPermissionRow.Text = string.Format(gbh.GetUIString("ExportWriteUp"), gbh.GetUIString("ExportEmployeeWriteUp"));
                // Employee export is offered to users who may see all employees or who have direct
                // reports; anyone else gets the no-permission text.
                bool isAdmin = FilterPanel1.HasAllEmployeesPermission;
                bool isRp = FilterPanel1.HasDirectReportingEmployee;
                if (isAdmin || isRp) {
                    this.EmployeeExportRow.Visible = true;
                } else {
                    this.EmployeeNoPermissionRow.Visible = true;
                }
            } else {
                this.CategoryHolidayExportRow.Visible = true;
                PopulateExportList(exportType);
                // Any kind other than category export is treated as holiday export for this
                // message.
                string type = exportType == Constants.ImportExportType.CategoryExport ? gbh.GetUIString("ExportCategoryWriteUp") : gbh.GetUIString("ExportHolidayCalendarWriteUp");
                LblCatHolidayMessage.Text = string.Format(gbh.GetUIString("ExportWriteUp"), type);
            }
        }
        /// <summary>
        /// Maps each export kind to its help topic; a value that matches none falls back to the
        /// About topic.
        /// </summary>
        public override Help.HelpContext.Id HelpContext() {
            if (ReturnExportType().Equals(Constants.ImportExportType.EmployeeExport)) {
                return Help.HelpContext.Id.ExportEmployees;
            }
            if (ReturnExportType().Equals(Constants.ImportExportType.CategoryExport)) {
                return Help.HelpContext.Id.ExportCategories;
            }
            if (ReturnExportType().Equals(Constants.ImportExportType.HolidayExport)) {
                return Help.HelpContext.Id.ExportHolidayCalendar;
            }
            return Help.HelpContext.Id.About;
        }
		/// <summary>
		/// Each kind is checked against its own action id; the user is sent to the forbidden page
		/// if ExportItem is among the forbidden items.
		/// </summary>
		public void Authenticate() {
            ArrayList forbiddenId = null;
            Constants.ImportExportType exportType = ReturnExportType();
            switch (exportType) {
                case Constants.ImportExportType.EmployeeExport:
                    forbiddenId = GetForbiddenActions(Constants.ActionId.ManageUserDataExport);
                    break;
                case Constants.ImportExportType.CategoryExport:
                    forbiddenId = GetForbiddenActions(Constants.ActionId.ManageProjectDataExport);
                    break;
                case Constants.ImportExportType.HolidayExport:
                    forbiddenId = GetForbiddenActions(Constants.ActionId.ManageCalendarDataExport);
                    break;
            }
            if (forbiddenId.Contains(Constants.ActionItemId.ExportItem)) {
                Response.Redirect(Forbidden.URL());
            }
        }
        /// <summary>
        /// The header is the "lblExport" text, a space, and the plural name of the kind. The same
        /// name fills the section label and the no-data message, and in lower case the save
        /// button's tooltip.
        /// </summary>
        private void SetTextInPage() {
            GlobalizationHelper gbh = GetGlobalizationHelper();
            Constants.ImportExportType exportType = ReturnExportType();
            StringBuilder headerText = new StringBuilder(gbh.GetUIString("lblExport"));
            headerText.Append(" ");
            string displayHeader = string.Empty;
            string sectionName = string.Empty;
            switch (exportType) {
                case Constants.ImportExportType.EmployeeExport:
                    headerText.Append(gbh.GetUIString("ExpImpEmployees"));
					sectionName = gbh.GetUIString("ExpImpEmployees");
					displayHeader = gbh.GetUIString("ExpImpEmployees");
                    break;
                case Constants.ImportExportType.CategoryExport:
                    headerText.Append(gbh.GetUIString("ExpImpCategories"));
					sectionName = gbh.GetUIString("ExpImpCategories");
					displayHeader = gbh.GetUIString("ExpImpCategories");
                    break;
                case Constants.ImportExportType.HolidayExport:
                    headerText.Append(gbh.GetUIString("ExpImpHolidayCalenders"));
					sectionName = gbh.GetUIString("ExpImpHolidayCalenders");
					displayHeader = gbh.GetUIString("ExpImpHolidayCalenders");
                    break;
            }
            this.LblExportHeader.Text = headerText.ToString();
            Topcap2.Title = headerText.ToString();
            this.LnkSelect.Text = gbh.GetUIString("LblSelectAll");
            this.LnkDeSelect.Text = gbh.GetUIString("LblDeSelectAll");
            this.LblSeperator.Text = gbh.GetUIString("LblSeperator");
            this.LblNoData.Text = "<br>" + string.Format(gbh.GetUIString("NothingToAssign"), sectionName) + "<br><br>";
            // The client function receives 'S' or 'D' and the list's client id; because the
            // handler returns its result, a false return stops the link from posting back.
            this.LnkSelect.Attributes.Add("onClick", "return SelectDeselectcheckBox('S','" + this.ChkExport.ClientID + "')");
            this.LnkDeSelect.Attributes.Add("onClick", "return SelectDeselectcheckBox('D','" + this.ChkExport.ClientID + "')");

        	string DataTipExport = string.Format(gbh.GetUIString("ExportToolTip"), displayHeader.ToLower());
        	this.BtnSave.ToolTip = DataTipExport;            
			this.LblName.Text = displayHeader;
        }
		#region Methods
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e) {
			InitializeComponent();
			base.OnInit(e);
			this.BtnCancel.Click += new ImageClickEventHandler(this.BtnCancel_Click);
        }   
		/// Required method for Designer support - do not modify the contents of this method with the code editor.
		private void InitializeComponent() {                        
			this.BtnSave.Click += new ImageClickEventHandler(this.BtnSave_Click);
			this.BtnCancel.Click += new ImageClickEventHandler(this.BtnCancel_Click);
			this.Error += new EventHandler(this.DataExport_Error);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		
		/// <summary>
		/// Keeps the exception in session under FatalError.LAST_ERROR_KEY for the error page and
		/// logs it. It then sends the browser there by writing a script and ends the response, so
		/// no page markup follows.
		/// </summary>
		private void DataExport_Error(object sender, EventArgs e) {
			System.Exception ex = Server.GetLastError();
			Session[FatalError.LAST_ERROR_KEY] = ex;
			BelverenLogger.Error(sender, ex.Message, ex);
			Response.Write("<script language='javascript'>window.location='" + FatalError.URL() + "' </script>");
			Response.End();
		}
        /// <summary>
        /// Returns to the list page that matches the current export kind.
        /// </summary>
        private void BtnCancel_Click(object sender, System.Web.UI.ImageClickEventArgs e) {
            Constants.ImportExportType exportType = ReturnExportType();
            string redirectURL = string.Empty;
            switch (exportType) {
                case Constants.ImportExportType.CategoryExport:
                    redirectURL = GroupSetList.URL(); break;
                case Constants.ImportExportType.HolidayExport:
                    redirectURL = HolidayCalendarList.URL(); break;
                case Constants.ImportExportType.EmployeeExport:
                    redirectURL = "UserList.aspx"; break;
            }
            Response.Redirect(redirectURL);
        }
        /// <summary>
        /// Employee ids come from the filter panel; for the other kinds they are the values of the
        /// checked items, in list order. An empty result makes Export show a message instead of
        /// exporting.
        /// </summary>
        ArrayList ReturnSelectedIds() {
            Constants.ImportExportType exportType = ReturnExportType();
            ArrayList exportArrayList = null;
            if (exportType == Constants.ImportExportType.EmployeeExport) {
                exportArrayList = FilterPanel1.GetSelectedUsersForExport();
            } else {
                exportArrayList = new ArrayList();
                foreach (ListItem item in ChkExport.Items) {
                    if (item.Selected) {
                        exportArrayList.Add(item.Value);
                    }
                }
            }
            return exportArrayList;
        }
        /// <summary>
        /// Fills the placeholder of the "SelectExport" validation string with the lower-cased name
        /// of the current kind.
        /// </summary>
        string ReturnErrorAsPerExportType() {
            Constants.ImportExportType exportType = ReturnExportType();
            GlobalizationHelper gbh = GetGlobalizationHelper();
            string error = gbh.GetValidationString("SelectExport");
            switch (exportType) {
                case Constants.ImportExportType.EmployeeExport:
                    error = string.Format(error, gbh.GetUIString("LblERUser").ToLower()); break;
                case Constants.ImportExportType.CategoryExport:
                    error = string.Format(error, gbh.GetUIString("LabelGroupSet").ToLower()); break;
                case Constants.ImportExportType.HolidayExport:
                    error = string.Format(error, gbh.GetUIString("LblHolidayCalendar").ToLower()); break;
            }
            return error;
        }
        /// <summary>
        /// Shows the progress bar before the export and hides it after. exportObject must be a
        /// DataCollection subclass, or the cast throws. Returns the generated file name with its
        /// extension, which Export turns into links.
        /// </summary>
        private string ExportItems(string fileName, object exportObject, ArrayList exportArrayList) {
            GlobalizationHelper gbh = GetGlobalizationHelper();
            ProgressBar progressBar = new ProgressBar();
            //We will utilize existing progress bar only. 
            progressBar.Title = gbh.GetUIString("TitleProductName");
            progressBar.Text = gbh.GetUIString("ExportingData");
            progressBar.SrcImage = "images/loading.gif";
            progressBar.ShowProgressBar(this);
            DateTime dtNow = DateTime.Now;   
            // Date parts are joined without zero padding, so month 1 with day 14 and month 11 with
            // day 4 both give "114"; the time parts down to milliseconds set names apart.
            fileName = fileName + dtNow.Year.ToString() + dtNow.Month.ToString() + dtNow.Day.ToString() + dtNow.Hour.ToString() + dtNow.Minute.ToString() + dtNow.Second.ToString() + dtNow.Millisecond.ToString() + CSV_EXTENSION;
            // The physical path goes to the exporter as CSVFileName, while ExportFileName keeps
            // the folder-relative form.
            string csvPath = Server.MapPath(DATA_EXPORT_FOLDER) + Path.DirectorySeparatorChar + fileName;
            DataCollection exporter = (DataCollection)exportObject;
            UserAuthentication userAuthentication = new UserAuthentication();
            AuthenticationMode mode = userAuthentication.GetAuthenticationMode();
            // The exporter is told when the site runs under Windows authentication; otherwise the
            // flag is left as the exporter sets it.
            if (mode == AuthenticationMode.Windows) {
                exporter.WindowsAuthenticationEnabled = true;
            }
            exporter.WebAccess = true;
            exporter.IncludeCostPerHour = true;
            exporter.ExportFileName = DATA_EXPORT_FOLDER + Path.DirectorySeparatorChar + fileName;
            exporter.UserId = GetIdFromUserName();
            exporter.CSVFileName = csvPath;
            exporter.SubscribeEvents = false;
            // The DataLog goes to the field because the method already returns the file name;
            // Export reads it right after this call.
            this.exportLog = exporter.Export(exportArrayList);
            progressBar.HideProgressBar(this);
            return fileName;
        }
        /// <summary>
        /// Stops with a kind-specific message when nothing is selected. Otherwise it picks the file
        /// prefix and exporter for the kind, runs ExportItems, and builds an information message
        /// from the log summary.
        /// </summary>
        private void Export() {
            ArrayList masterIdCollection = ReturnSelectedIds();
            GlobalizationHelper gbh = GetGlobalizationHelper();
            if (masterIdCollection.Count == 0) {
                MsgError.Text = ReturnErrorAsPerExportType();
                return;
            }
            Constants.ImportExportType exportType = ReturnExportType();
            string fileName = string.Empty;
            string physicalFileName = string.Empty;
            switch (exportType) {
                case Constants.ImportExportType.EmployeeExport:
                    // Saves the panel's employee selection before the export runs.
                    FilterPanel1.SaveSelectedEmployees();
                    physicalFileName = "ExportEmployee";
                    fileName = ExportItems(physicalFileName, new EmployeeList(), masterIdCollection);
                    break;
                case Constants.ImportExportType.CategoryExport:
                    physicalFileName = "ExportCategory";
                    fileName = ExportItems(physicalFileName, new CategoryList(), masterIdCollection);
                    break;
                case Constants.ImportExportType.HolidayExport:
                    physicalFileName = "ExportHoliday";
                    fileName = ExportItems(physicalFileName, new HolidayList(), masterIdCollection);
                    break;
            }
            string summaryMessage = exportLog.Summary;                 
            this.MsgError.Content = MessageArea.MessageType.Information;
            StringBuilder sbMessage = new StringBuilder();
            sbMessage.Append(summaryMessage);
            // A summary starting with "No" is taken to mean there is no file to offer, so only the
            // log link is added.
            if (!(summaryMessage.StartsWith("No"))) {
                sbMessage.Append(string.Format(gbh.GetUIString("DataExportDownloadCSV"), URL(fileName)));
            }              
            // The log link is the export folder, a slash, the CSV name and ".log". The trailing
            // ".log" makes Page_Load route the request to DownLoadLogFile instead of the CSV
            // download.
            string logFileName = DATA_EXPORT_FOLDER + "/" + fileName + ".log";
            string messageString = gbh.GetValidationString("DataImportViewLog");
            string url = " <a href=\"" + URL(logFileName) + "\" title='View Log'><span class=\"logViewLink\">Log</span></a>";
            sbMessage.Append(" ");
            sbMessage.Append(string.Format(messageString, url));
            MsgError.Text = sbMessage.ToString();
        }
        private void BtnSave_Click(object sender, System.Web.UI.ImageClickEventArgs e) {
            Export();
        }

        /// <summary>
        /// Path.GetFileName keeps only the last segment of the query value, which is then joined to
        /// the mapped export folder. The name passed on has CSV_EXTENSION removed.
        /// </summary>
        private void DownloadCSVFile(string physicalfileName)
        {
            if (!physicalfileName.EndsWith(".log"))
            {
                string filepath = Server.MapPath(DATA_EXPORT_FOLDER) + Path.DirectorySeparatorChar + Path.GetFileName(physicalfileName);
                string fileName = physicalfileName.Replace(CSV_EXTENSION, "");
                SaveCSVFileForExport(filepath, fileName);
            }
            else
            {
                DownLoadLogFile(DATA_EXPORT_FOLDER + "/" + Path.GetFileName(physicalfileName));
            }
        }

        /// <summary>
        /// Expects a folder-relative path of two segments. After backslashes become slashes,
        /// element 1 of the split is the download name, so "folder/name.log" is offered as
        /// "name.log". The whole file is written as an attachment, and Response.End stops the page.
        /// </summary>
        private void DownLoadLogFile(string logFileName)
        {
            string filepath = Server.MapPath(logFileName);
            string strTmp = logFileName.Replace("\\", "/");
            string filename = strTmp.Split('/')[1];
            StreamReader sr = new StreamReader(filepath);
            Response.Clear();
            Response.ContentType = "application/plain";
            Response.Cache.SetCacheability(HttpCacheability.NoCache);
            Response.AddHeader("Content-Disposition", "attachment;filename=" + filename);
            Response.Write(sr.ReadToEnd());
            sr.Close();
            Response.End();
        }
		#endregion
	}
}

namespace Belveren.WTO.UI {
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Text;
    using Belveren.Web.UI;
    using Belveren.Web.UI.WebControls;
    using Belveren.Platform.Util;
    using Belveren.Platform.Web.Controls;
    using System.Collections;
    using System.Data;
    using System.Security.Principal;
    using System.Web.Security;
    using Belveren.WTO.Security;
    using Belveren.WTO;
    using Belveren.WTO.Util;
    using Belveren.WTO.UI.Helper;
    using Belveren.WTO.UI.UserControls;
    using Belveren.WTO.Globalization;
    using System.Data.SqlClient;
    using System.Web.Configuration;
    using System.ComponentModel;
    using System.IO;
    using Belveren.Helper.WTODataGenerator;

	/// <summary>
	/// Imports employee data from an uploaded file; access follows the ImportItem action under
	/// employee data management.
	/// </summary>
	public class DataImport : BasePage , IAuthenticate {
		
		protected System.Web.UI.WebControls.Label lblPageTitle;
		protected MessageArea MessageArea1;
		protected System.Web.UI.WebControls.Label lblInformation;
		protected Belveren.Platform.Web.Controls.RiButton BtnSave;
		protected FinePrint finePrint;
		protected Belveren.Platform.Web.Controls.RiButton BtnCancel;
		protected System.Web.UI.HtmlControls.HtmlInputFile MigrationFileLocation;
		protected System.Web.UI.WebControls.Label LblFindMigrationFile;
		protected Belveren.WTO.UI.UserControls.TopCap Topcap1;
		protected System.Web.UI.WebControls.Label LblHelpText;
		protected System.Web.UI.WebControls.Label LblCSVDownload;
		/// <summary>
		/// Folder-relative log path of the last import. BtnSave_Click sets it and stores it in
		/// ViewState; on the next postback Page_Load reads it back and clears the entry, so it
		/// lasts one round trip.
		/// </summary>
		private string logFileName;
        protected System.Web.UI.WebControls.Literal LtPageTitle;
        protected LinkButton LnkDownload;

		private void Page_Load(object sender, System.EventArgs e) {
            Authenticate();
            // The value is trimmed first, so a query value of only spaces loads the page normally.
            if (Request.QueryString["logFileName"] != null && Request.QueryString["logFileName"].Trim().Length != 0)
            {
                DownLoadLogFile();
            }

            Server.ScriptTimeout = 3600;
			AddHTMLHeaders();
            if (!IsPostBack)
            {                
                GlobalizationHelper gbh = GetGlobalizationHelper();
                string ConfirmMessage = gbh.GetUIString("ImportEmployeeConfirm");
                // The button's click first runs the client ShowAlert with the confirmation text; a
                // false return stops the upload from posting.
                BtnSave.Attributes.Add("onclick", "return ShowAlert(this, \"" + ConfirmMessage + "\");");
                SetPageText(gbh);
            }
            else
            {
                // Picks up the log path stored by the previous import and empties the ViewState
                // entry so it is not read again.
                if (this.ViewState["LogFileName"] != null && this.ViewState["LogFileName"].ToString().Length > 0)
                {
                    logFileName = this.ViewState["LogFileName"].ToString();
                    this.ViewState["LogFileName"] = string.Empty;
                }
            }
		}

        private void BtnCancel_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            Response.Redirect(UserListPage.URL());
        }

        private void Page_Error(object sender, System.EventArgs e)
        {
            System.Exception ex = Server.GetLastError();
            Session[FatalError.LAST_ERROR_KEY] = ex;
            BelverenLogger.Error(sender, ex.Message, ex);
            Response.Write("<script language='javascript'>window.location='" + FatalError.URL() + "' </script>");
            Response.End();
        }

        public override Belveren.WTO.UI.Help.HelpContext.Id HelpContext() {
            return Help.HelpContext.Id.DataImport;
        }

        public static new string URL()
        {
            return "DataImport.aspx";
        }

        public static string URL(string logFileName)
        {
            return URL() + "?logFileName=" + logFileName;
        }
        
        /// <summary>
        /// Uses the employee data export action id and redirects when ImportItem is forbidden.
        /// </summary>
        public void Authenticate() {
            ArrayList forbiddenId = GetForbiddenActions(Constants.ActionId.ManageUserDataExport);
            if (forbiddenId.Contains(Constants.ActionItemId.ImportItem)) {
                Response.Redirect(Forbidden.URL());
            }
        }
		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e) {
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {    
            this.LnkDownload.Click += new EventHandler(this.LnkDownload_Click);
			this.BtnSave.Click += new ImageClickEventHandler(this.BtnSave_Click);
			this.BtnCancel.Click += new ImageClickEventHandler(this.BtnCancel_Click);
			this.Error += new EventHandler(this.Page_Error);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
       
		private void SetPageText(GlobalizationHelper gbh) {            
			lblPageTitle.Text = gbh.GetUIString("TitleDataMigration");
            Topcap1.Title=gbh.GetUIString("TitleDataMigration");
            LblFindMigrationFile.Text = gbh.GetUIString("FindMigrationFile");
			LblHelpText.Text =  gbh.GetUIString("HelpTextDataImport");
            LblCSVDownload.Text = gbh.GetUIString("DataImportDownloadCSV");
		}
        /// <summary>
        /// Saves the upload, processes it, and deletes it again. Failures while saving or
        /// processing set an "invalid file" message, and no posted file sets "unable to locate".
        /// The summary is built only when no message was set in this request.
        /// </summary>
        private void BtnSave_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            GlobalizationHelper gbh = GetGlobalizationHelper();
            ProgressBar progressBar = new ProgressBar();
            DisplayProgressbar(progressBar, gbh);
            DataLog log = null;
            string physicalFileName = "DataImport";
            try
            {
                if (MigrationFileLocation.PostedFile != null)
                {
                    string filePath = null;
                    try
                    {
                        HttpPostedFile file = MigrationFileLocation.PostedFile;
                        DateTime dtNow = DateTime.Now;
                        // The original name keeps its extension around an inserted timestamp, so
                        // "staff.csv" becomes "staff" plus the date and time digits plus ".csv".
                        string fileName = Path.GetFileNameWithoutExtension(file.FileName) + dtNow.Year.ToString() + dtNow.Month.ToString() + dtNow.Day.ToString() + dtNow.Hour.ToString() + dtNow.Minute.ToString() + dtNow.Second.ToString() + dtNow.Millisecond.ToString() + Path.GetExtension(file.FileName);
                        // Matches the link format that DownLoadLogFile later splits: the
                        // "DataImport" folder, a slash, then the stored file name with ".log".
                        logFileName = physicalFileName + "/" + fileName + ".log";
                        filePath = Server.MapPath(physicalFileName) + Path.DirectorySeparatorChar + fileName;
                        file.SaveAs(filePath);
                        Belveren.Helper.WTODataGenerator.DataImport importer = new Belveren.Helper.WTODataGenerator.DataImport();
                        // The importer gets the folder-relative path, not the physical one used by
                        // SaveAs.
                        log = importer.ProcessFile(physicalFileName + Path.DirectorySeparatorChar + fileName);
                    }
                    catch
                    {
                        MessageArea1.Text = gbh.GetValidationString("InvalidMigrationFile");
                    }
                    finally
                    {
                        // filePath is set before SaveAs; File.Delete does not throw for a missing
                        // file, so cleanup also runs after a failed save or a failed import.
                        if (filePath != null)
                        {
                            File.Delete(filePath);
                        }
                    }
                }
                else
                {
                    MessageArea1.Text = gbh.GetValidationString("UnableToLocateMigrationFile");
                }
            }
            catch
            {
                MessageArea1.Text = gbh.GetValidationString("UnableToLocateMigrationFile");
                return;
            }
            progressBar.HideProgressBar(this);
            // A null Text is taken to mean neither catch nor the missing-file branch set a
            // message, so a log is present.
            if (MessageArea1.Text == null)
            {
                this.ViewState["LogFileName"] = logFileName;
                string invalidCsvMessage = string.Empty;
                string viewLog = gbh.GetValidationString("DataImportViewLog");
                string url = "<a href=\"" + URL(logFileName) + "\" title='View Log'><span class=\"logViewLink\">Log</span></a>";
                // A link to the rejected rows is added only when the importer reports an
                // invalid-rows file name.
                if (log.InvalidCSVFileName != null)
                {
                    invalidCsvMessage = string.Format(gbh.GetUIString("DataImportDownloadInvalidCSV"), URL(log.InvalidCSVFileName));
                }
                MessageArea1.Content = MessageArea.MessageType.Information;
                MessageArea1.Text = log.Summary + string.Format(viewLog, url) + invalidCsvMessage;
            }
        }
        /// <summary>
        /// Sets the title, import text and loading image, then shows the bar before the upload is
        /// processed.
        /// </summary>
        private void DisplayProgressbar(ProgressBar progressBar, GlobalizationHelper gbh)
        {
            progressBar.Title = gbh.GetUIString("TitleProductName");
            progressBar.Text = gbh.GetUIString("ImportingData");
            progressBar .SrcImage = "images/loading.gif";
            progressBar.ShowProgressBar(this);
        }
    /// <summary>
    /// Streams the sample file from the SampleData folder as a CSV attachment; Response.End stops
    /// the page after the write.
    /// </summary>
    private void LnkDownload_Click(object sender, EventArgs e)
    {
        string filename = "WTOSample.csv";
        string filepath = Server.MapPath("SampleData/" + filename);
        using (StreamReader sr = new StreamReader(filepath))
        {
            Response.Clear();
            Response.ContentType = "application/csv";
            Response.AddHeader("Content-Disposition", "attachment;filename=" + filename);
            Response.Cache.SetCacheability(HttpCacheability.NoCache);
            Response.Write(sr.ReadToEnd());
            sr.Close();
        }
        Response.End();
    }
    /// <summary>
    /// Takes the path from the query string, maps it, and sends the user to the forbidden page when
    /// IsInImportFolder rejects the mapped path. Otherwise element 1 of the slash-split path is
    /// used as the attachment name.
    /// </summary>
    private void DownLoadLogFile()
    {
        string logFileName = Request.QueryString["logFileName"].ToString();
        string filepath = Server.MapPath(logFileName);
        if (!IsInImportFolder(filepath))
        {
            Response.Redirect(Forbidden.URL());
        }
        string strTmp = logFileName.Replace("\\", "/");
        string filename = strTmp.Split('/')[1];
        StreamReader sr = new StreamReader(filepath);
        Response.Clear();
        Response.ContentType = "application/plain";
        Response.Cache.SetCacheability(HttpCacheability.NoCache);
        Response.AddHeader("Content-Disposition", "attachment;filename=" + filename);
        Response.Write(sr.ReadToEnd());
        sr.Close();
        Response.End();
    }
	}
}
