/*
 * Runs a CSV import end to end: it reads the file into a holiday or category table, hands a clean
 * table to the matching importer, and writes the resulting log to disk. The log object, the
 * invalid-rows CSV writer and the insert/update flag are shared state that WriteLog and AddSummary
 * use to record each row's outcome and the final summary. The invalid-rows file name is derived
 * here and copied into whichever importer runs, so rejected rows go to that same name.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Belveren.WTO.DataImport.Categories;
using Belveren.WTO.Util;
using Belveren.Platform.Util;
using Belveren.WTO.Globalization;

namespace Belveren.WTO.DataImport
{
    public class ImportBase
    {
        #region Private Constants

        private const string LOG_FILE_EXTN = ".log";

        #endregion Private Constants

        #region Protected Members

        /// <summary>
        /// Collects rows that failed validation; its file name is set on each run in ProcessFile.
        /// </summary>
        protected CSVCreator invalidCSVCreator = new CSVCreator();

        #endregion Protected Members

        #region Public Members

        /// <summary>
        /// Log handed back to callers; ProcessFile replaces it with the importer's own log when the
        /// file reads cleanly.
        /// </summary>
        public DataLog importLog = new DataLog();
        #endregion Public Members

        #region Private Members

        /// <summary>
        /// Base name for the written log; stays empty unless the three-argument ProcessFile or
        /// SetLogFileName sets it.
        /// </summary>
        private string importLogFileName = string.Empty;
        private DataTable holidayTable;
        private DataTable categoryTable;
        private bool isDataImport;
        #endregion Private Members

        #region Public Properties

        public string UserID
        {
            get { return userId; }
            set { userId = value; }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// The name is stored first because the two-argument overload writes the log under it
        /// before returning.
        /// </summary>
        public DataLog ProcessFile(string fileName, Constants.ImportType importType, string importLogFileName)
        {
            this.importLogFileName = importLogFileName;
            ProcessFile(fileName, importType);
            return importLog;
        }

        /// <summary>
        /// Function to read from CSV data file.
        /// </summary>
        /// <param name="fileName">File name to read from</param>
        /// <param name="importType">Type of data to import</param>
        /// <returns>The import log</returns>
        public DataLog ProcessFile(string fileName, Constants.ImportType importType)
        {
            // Keeps the last path separator, so "C:\in\cats.csv" becomes "DataImport\cats.csv" and
            // the invalid-rows name "DataImport\catsInvalid.csv"; a name with no separator makes
            // Substring(-1) throw.
            string dataImportFileName = "DataImport" + fileName.Substring(fileName.LastIndexOf(Path.DirectorySeparatorChar));
            invalidCSVCreator.FileName = dataImportFileName.Replace(".csv", "Invalid.csv");
            isDataImport = isDataImport;

            ValidationResult validReadRow = ReadDataFromCSV(fileName, importType);

            // Only a clean read reaches an importer; on bad column names the summary and log entry
            // from the read step are what gets written.
            if (validReadRow.IsValid)
            {
                // Any import type other than Holiday goes down the category path.
                if (importType == Constants.ImportType.Holiday)
                {
                    HolidayCalendar.ValidateHolidayImportData holidayImport = new HolidayCalendar.ValidateHolidayImportData();
                    holidayImport.invalidCSVCreator.FileName = invalidCSVCreator.FileName;
                    importLog = holidayImport.ProcessHolidayData(holidayTable);
                }
                else
                {
                    ValidateCategoryImportData categoryImport = new ValidateCategoryImportData();
                    categoryImport.invalidCSVCreator.FileName = invalidCSVCreator.FileName;
                    // The category importer receives the current user id; the holiday importer
                    // does not.
                    categoryImport.UserID = UserID;
                    importLog = categoryImport.ProcessCategoryData(categoryTable);
                }
            }

            // Runs whether or not an importer ran; with an empty log name the file is the base
            // directory plus ".log".
            WriteLogToFile(importLogFileName);

            return importLog;
        }

        /// <summary>
        /// Function to read from CSV
        /// </summary>
        /// <param name="fileName">File name to read from</param>
        /// <param name="importType">Type of data to import</param>
        private ValidationResult ReadDataFromCSV(string fileName, Constants.ImportType importType)
        {
            ValidationResult isValidResult = null;
            try
            {
                // Only the table for this import type is filled; the other keeps whatever it held
                // before.
                if (importType == Constants.ImportType.Holiday)
                    holidayTable = Belveren.WTO.DataImport.BaseCSVReader.ConnectCSV(fileName, importType, out isValidResult);
                else
                    categoryTable = Belveren.WTO.DataImport.BaseCSVReader.ConnectCSV(fileName, importType, out isValidResult);

                if (isValidResult.IsNotValid)
                {
                    importLog.Summary = "Invalid CSV column name(s) found. ";
                    importLog.AddLog("InvalidColumns", isValidResult.AllMessagesAsString("\n\r"));
                }
            }
            catch (Exception ex)
            {
                // Any read failure is rethrown with an "Invalid Import File." prefix and the
                // original as inner exception, so no log file is written for that run.
                throw new Exception("Invalid Import File. " + ex.Message, ex);
            }
            return isValidResult;
        }

        /// <summary>
        /// Function to set the log file name
        /// </summary>
        /// <param name="fileName">Log file name without extension</param>
        void SetLogFileName(string fileName)
        {
            if (importLogFileName.Length == 0)
            {
                // Fills the name only when it is still empty, placing it under a Log subfolder, so
                // "imp" gives the base directory plus "Log\imp.log".
                importLogFileName = AppDomain.CurrentDomain.BaseDirectory + "Log\\" + fileName + LOG_FILE_EXTN;
            }
        }

        static GlobalizationHelper GlobalizationObject
        {
            get { return new GlobalizationHelper(); }
        }

        /// <summary>
        /// Function to write the log file
        /// </summary>
        /// <param name="fileName">Log file name without extension</param>
        public void WriteLogToFile(string fileName)
        {
            // The name is taken relative to the application base directory with ".log" appended,
            // and StreamWriter overwrites any existing file; the summary is written first, then
            // each entry.
            using (TextWriter tw = new StreamWriter(AppDomain.CurrentDomain.BaseDirectory + fileName + LOG_FILE_EXTN))
            {
                tw.WriteLine(importLog.Summary);
                foreach (string log in importLog)
                    tw.WriteLine(log);

                tw.Close();
            }
        }

        public void AddSummary(int importedCount, int totalRecordCount, string importType)
        {
            string summary;
            // Imported 3 of 5 with type "Categories" gives "Successfully imported 3/5
            // Categories."; the invalid-rows file is reported only when something was imported and
            // at least one invalid row was written.
            if (importedCount > 0)
            {
                summary = "Successfully imported " + importedCount + "/" + totalRecordCount + " " + importType + ".";
                //import summary
                if (invalidCSVCreator.GetRecordCount > 0)
                    importLog.InvalidCSVFileName = invalidCSVCreator.FileName;
            }
            else
                summary = "No " + importType + " imported. ";

            importLog.Summary = summary;
        }

        public void WriteLog(string keyName)
        {
            WriteLog(keyName, string.Empty);
        }

        public void WriteLog(string keyName, string exception)
        {
            WriteLog(keyName, exception, 0);
        }

        public void WriteLog(string keyName, string exception, int remainingLicense)
        {
            string logFormat = " Import {0}: \"{1}\" {2}. ";

            StringBuilder logMessage = new StringBuilder();
            logMessage.Append(System.DateTime.Now.ToString());

            // A non-empty exception string marks the entry as a failure; isDataImportInsert picks
            // insert or update wording.
            if (exception.Length > 0)
            {
                logMessage.Append(string.Format(logFormat, "Failure", keyName, (isDataImportInsert ? "insertion failed" : "update failed")));
                logMessage.Append(exception);
            }
            else
            {
                logMessage.Append(string.Format(logFormat, "Success", keyName, (isDataImportInsert ? "inserted successfully" : "updated successfully")));
                // The shorter overloads pass 0 here, so their success entries also carry the
                // disabled-status note.
                if (remainingLicense == 0)
                    logMessage.Append("Imported the employee with \"Disabled\" status as licensed seats quota exceeded. ");
            }

            // Keys must be unique, so a repeated key gets the log's count plus one appended:
            // "Sales" with 4 entries already logged becomes "Sales5".
            if (importLog.IsLogExists(keyName))
            {
                int count = importLog.LogCount + 1;
                keyName += count.ToString();
            }
            
            importLog.AddLog(keyName, logMessage.ToString());
        }

        public bool isDataImportInsert = true;
        private string userId;
        #endregion
    }
}
