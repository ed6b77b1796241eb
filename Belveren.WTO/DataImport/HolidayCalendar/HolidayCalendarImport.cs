/*
 * Validates holiday calendar rows read from a CSV file and saves them as holiday calendars.
 * ValidateColumnName checks the header: a fixed run of calendar columns followed by numbered
 * groups such as HolidayDescriptionN, HolidayDateN and HolidayIconN. ProcessHolidayData then walks
 * the rows. Rows whose calendar name occurs more than once go straight to the invalid-rows CSV.
 * Other rows are checked by ValidateHolidayColumnData.ValidateData and then inserted as a new
 * calendar or used to replace the holidays of the stored calendar with that name. Failed rows are
 * queued in invalidCSVCreator and messages go to importLog, both inherited from ImportBase.
 */
using System;
using System.Data;
using System.Collections;
using System.IO;

using Belveren.Platform.Util;
using Belveren.WTO.Globalization;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Belveren.WTO.Util;
using static Belveren.WTO.Util.Constants;

namespace Belveren.WTO.DataImport.HolidayCalendar
{
    /// <summary>
    /// Row-level checks for one holiday calendar row; each check returns a ValidationResult holding
    /// at most the first problem it found.
    /// </summary>
    public class ValidateHolidayColumnData : ImportBase
    {
        public ValidateHolidayColumnData()
            : base()
        {
        }

        /// <summary>
        /// Each access builds a new GlobalizationHelper, which supplies localized message templates
        /// by key.
        /// </summary>
        private static GlobalizationHelper GlobalizationObject
        {
            get { return new GlobalizationHelper(); }
        }

        /// <summary>
        /// All three checks run and their messages are merged, so one row can report a name
        /// problem, an Enabled problem and a holiday problem together.
        /// </summary>
        public static ValidationResult ValidateData(DataRow row)
        {
            ValidationResult validationResult = new ValidationResult();
            validationResult.AddMessages(ValidateHolidayCalendarName(row["HolidayCalendarName"].ToString()));
            validationResult.AddMessages(ValidateEnabled(row["Enabled"].ToString(), row["HolidayCalendarName"].ToString()));
            validationResult.AddMessages(ValidateHolidayDetails(row));
            return validationResult;
        }

        private static ValidationResult ValidateHolidayCalendarName(string Name)
        {
            // Length is checked before trimming, so a name of 51 spaces reports the length limit
            // rather than the empty-name message.
            if (Name.Length > 50)
                return new ValidationResult(String.Format(GlobalizationObject.GetValidationString("CharacterLimitExceed"),
                    "HolidayCalendarName", "50"), ValidationResult.ErrorCode.ERRORCODE_OUT_OF_RANGE);

            if (Name.Trim().Length == 0)
                return new ValidationResult(String.Format(GlobalizationObject.GetValidationString(
                    "holidayNameEmpty"), "HolidayCalendarName"), ValidationResult.ErrorCode.ERRORCODE_OUT_OF_RANGE);

            // Any < or > character is rejected, not only complete tags.
            if ((Name.IndexOf(">") >= 0) || (Name.IndexOf("<") >= 0))
                return new ValidationResult(String.Format(GlobalizationObject.GetValidationString(
                    "HtmlTagsNotAllowed"), "HolidayCalendarName"), ValidationResult.ErrorCode.ERRORCODE_OUT_OF_RANGE);

            return new ValidationResult();
        }


        /// <summary>
        /// Returns 1 January of the year after the current year plus maxYear; with maxYear 2 and
        /// current year Y, that is 1 January of Y + 3.
        /// </summary>
        private static DateTime ReturnMaxDate(int maxYear)
        {
            int year;
            DateTime maxDate;

            DateTime now = DateTime.Now;
            now = now.AddYears(maxYear);
            year = now.Year;
            maxDate = new DateTime(year + 1, 1, 1);
            return maxDate;
        }

        private static ValidationResult ValidateEnabled(string Enabled, string holdiayCalendarName)
        {
            // No trimming happens here; values split by GetValues in BaseCSVReader are already
            // trimmed.
            string enabled = Enabled.ToLower().ToString();

            if (enabled.Equals(string.Empty))
                return new ValidationResult(String.Format(GlobalizationObject.GetValidationString(
                  "holidayDetailsEmpty"), holdiayCalendarName, "Enabled"), ValidationResult.ErrorCode.ERRORCODE_OUT_OF_RANGE);

            // Only y, yes, n and no pass, in any letter case; GetBoolValue later maps y and yes to
            // true and everything else to false.
            if ((!enabled.ToString().ToLower().Equals("y")) && (!enabled.ToString().ToLower().Equals("yes"))
                && (!enabled.ToString().ToLower().Equals("n")) && (!enabled.ToString().ToLower().Equals("no")))
                return new ValidationResult(String.Format(GlobalizationObject.GetValidationString(
                  "holidayDetailsInvalid"), holdiayCalendarName, "Enabled"), ValidationResult.ErrorCode.ERRORCODE_OUT_OF_RANGE);

            return new ValidationResult();
        }


        /// <summary>
        /// Walks holiday groups numbered from 1 and stops at the first number with no
        /// HolidayDescriptionN column. With HolidayDescription1 and HolidayDescription2 present, it
        /// checks groups 1 and 2, then breaks at 3. It returns on the first problem, so it yields
        /// at most one message per row.
        /// </summary>
        private static ValidationResult ValidateHolidayDetails(DataRow row)
        {
            string holidayCalendarName_ = "HolidayCalendarName";
            string holidayCalendarName = row[holidayCalendarName_].ToString().Trim();
            string holidayDescription;
            string holidayIcon = string.Empty;
            string holidayDate_;
            string holidayDate;
            string holidayString = string.Empty;
            int NumberOfHolidays = 0;
            DateTime holidayDateTime;

            // Holds date-plus-description keys of the holidays already seen in this row, so that
            // repeats can be caught.
            ArrayList arrHolidays = new ArrayList();

            while (true)
            {
                NumberOfHolidays++;
                holidayCalendarName_ = "HolidayCalendarName";
                holidayCalendarName = row[holidayCalendarName_].ToString().Trim();

                if (!row.Table.Columns.Contains(holidayCalendarName_))
                    break;

                string holidayDetail_ = "HolidayDescription" + NumberOfHolidays.ToString();
                if (!row.Table.Columns.Contains(holidayDetail_))
                    break;

                holidayDate_ = "HolidayDate" + NumberOfHolidays.ToString();
                string holidayIcon_ = "HolidayIcon" + NumberOfHolidays.ToString();
                holidayDescription = row[holidayDetail_].ToString();

                // A group with an empty description is skipped unless its date cell has a value,
                // which the else branch reports.
                if (!holidayDescription.Equals(string.Empty))
                {
                    if (holidayDescription.Length > 50)
                        return new ValidationResult(String.Format(GlobalizationObject.GetValidationString(
                            "HolidayDescriptionLengthy"), holidayDetail_, holidayCalendarName),
                            ValidationResult.ErrorCode.ERRORCODE_OUT_OF_RANGE);

                    if ((holidayDescription.IndexOf(">") >= 0) || (holidayDescription.IndexOf("<") >= 0))
                        return new ValidationResult(String.Format(GlobalizationObject.GetValidationString(
                            "HtmlTagsNotAllowed"), holidayDetail_), ValidationResult.ErrorCode.ERRORCODE_OUT_OF_RANGE);

                    holidayDate = row[holidayDate_].ToString();
                    holidayIcon = row[holidayIcon_].ToString();

                    if (holidayDate.Equals(string.Empty))
                        return new ValidationResult(String.Format(GlobalizationObject.GetValidationString(
                            "holidayDetailsEmpty"), holidayDate_, holidayCalendarName),
                            ValidationResult.ErrorCode.ERRORCODE_OUT_OF_RANGE);

                    try
                    {
                        // Parsed with the invariant culture, so the same text gives the same date
                        // whatever the server locale; a parse failure lands in the catch below.
                        holidayDateTime = Convert.ToDateTime(holidayDate, System.Globalization.DateTimeFormatInfo.InvariantInfo);
                        // Accepts years from 1900 through two years after the current year; for
                        // example, if the current year is Y, a date in Y + 3 is rejected.
                        if (holidayDateTime.Year < 1900 || holidayDateTime.Year > DateTime.Now.Year + 2)
                            return new ValidationResult(String.Format(GlobalizationObject.GetValidationString(
                                "DataImportHolidayDateOutOfRange"), holidayDate_, holidayCalendarName),
                                ValidationResult.ErrorCode.ERRORCODE_OUT_OF_RANGE);

                        // The key joins the date text and the description, so one description on
                        // two different dates is allowed but the same pair twice is not.
                        holidayString = Convert.ToString(holidayDateTime) + holidayDescription;
                        if (arrHolidays.Contains(holidayString))
                            return new ValidationResult(String.Format(GlobalizationObject.GetValidationString(
                                "HolidayAlreadyPresent"), holidayDescription, holidayCalendarName),
                                ValidationResult.ErrorCode.ERRORCODE_OUT_OF_RANGE);

                        arrHolidays.Add(holidayString);
                        if (holidayIcon.Equals(string.Empty))
                            return new ValidationResult(String.Format(GlobalizationObject.GetValidationString(
                                "holidayDetailsEmpty"), holidayCalendarName, holidayIcon_),
                                ValidationResult.ErrorCode.ERRORCODE_OUT_OF_RANGE);

                        // Any name containing a dot passes this step; whether the image actually
                        // exists is checked next by IsValidHolidayIcon.
                        if ((holidayIcon.ToLower().IndexOf(".gif") < 0) && (holidayIcon.ToLower().IndexOf(".jpg") < 0) &&
              (holidayIcon.ToLower().IndexOf(".jpeg") < 0) && (holidayIcon.ToLower().IndexOf(".") < 0))
                            return new ValidationResult(String.Format(GlobalizationObject.GetValidationString(
                            "HolidayImageNotValid"), holidayCalendarName, holidayIcon_), ValidationResult.ErrorCode
                            .ERRORCODE_OUT_OF_RANGE);

                        // Validation stops at the first group whose icon is not among the files in
                        // the holidays image folder.
                        if (!IsValidHolidayIcon(holidayIcon))
                            return new ValidationResult(String.Format(GlobalizationObject.GetValidationString("HolidayImageNotFound"),
                                holidayIcon_, holidayCalendarName), ValidationResult.ErrorCode.ERRORCODE_OUT_OF_RANGE);
                    }
                    catch
                    {
                        // Any exception in the block, including a missing HolidayDateN or
                        // HolidayIconN column, is reported as an invalid value of the date column.
                        return new ValidationResult(String.Format(GlobalizationObject.GetValidationString(
                            "holidayDetailsInvalid"), holidayCalendarName, holidayDate_),
                            ValidationResult.ErrorCode.ERRORCODE_OUT_OF_RANGE);
                    }
                }
                else if ((holidayDescription.Equals(string.Empty)) && ((!row[holidayDate_].Equals(System.DBNull.Value)
                    && (!row[holidayDate_].Equals(string.Empty)))))
                {
                    // Reached when the description is empty but the date cell holds a value, so a
                    // date without a description is rejected.
                    return new ValidationResult(String.Format(GlobalizationObject.GetValidationString(
                      "holidayDetailsEmpty"), holidayCalendarName, holidayDetail_),
                           ValidationResult.ErrorCode.ERRORCODE_OUT_OF_RANGE);
                }
            }
            return new ValidationResult();
        }

        /// <summary>
        /// Compares the icon name with each image file name in the holidays folder, ignoring case;
        /// if the folder yields no images, every icon is invalid.
        /// </summary>
        private static bool IsValidHolidayIcon(string holidayIcon)
        {
            bool holidayIconValid = false;
            ArrayList arrHolidayIcons = GetHolidayIcons();

            if (arrHolidayIcons.Count > 0)
            {
                foreach (string icon in arrHolidayIcons)
                {
                    if (icon.ToLower().Equals(holidayIcon.ToLower()))
                    {
                        holidayIconValid = true;
                        break;
                    }
                }
            }
            return holidayIconValid;
        }

        private static ArrayList GetHolidayIcons()
        {
            ArrayList iconList = new ArrayList();
            try
            {
                // The folder is read again on every call, so an image added while the application
                // runs is found by the next check.
                DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory + IMAGES_FOLDER_LOCATION);
                FileSystemInfo[] Files = d.GetFileSystemInfos();

                foreach (FileSystemInfo file in Files)
                {
                    // Names are matched by substring, and IndexOf > 0 leaves out a name that
                    // starts with the extension, such as ".gif".
                    if ((file.Name.ToLower().IndexOf(".gif") > 0) || ((file.Name.ToLower().IndexOf(".jpg") > 0) ||
                     (file.Name.ToLower().IndexOf(".jpeg") > 0)))
                        iconList.Add(file.Name);

                }
            }
            catch
            {
            }
            // Any error while reading the folder is swallowed and an empty list is returned.
            return iconList;
        }

        /// <summary>
        /// Relative folder path that GetHolidayIcons appends to the application base directory.
        /// </summary>
        private static string IMAGES_FOLDER_LOCATION = Path.DirectorySeparatorChar + "images" + Path.DirectorySeparatorChar + "holidays";
    }

    /// <summary>
    /// Drives the holiday import for a whole table: duplicate detection, validation, insert or
    /// update, logging, the summary and the invalid-rows file.
    /// </summary>
    public class ValidateHolidayImportData : ImportBase
    {
        public ValidateHolidayImportData()
            : base()
        {
        }

        /// <summary>
        /// These markers are matched as substrings of importLog messages; ProcessHolidayRecord
        /// writes success texts that contain the first two.
        /// </summary>
        private string IMPORT_SUCCESS = "Successfully Imported";
        private string IMPORT_UPDATE = "Successfully Updated";
        private string FAILED = "Failed:";

        /// <summary>
        /// Process the data from CSV FIle
        /// </summary>
        public DataLog ProcessHolidayData(DataTable holidayTable)
        {
            string holidayCalendarName = string.Empty;
            foreach (DataRow row in holidayTable.Rows)
            {
                // Each row is judged by its trimmed calendar name; a name shared by several rows
                // sends every one of those rows to the invalid file, and none of them is imported.
                holidayCalendarName = GetNameForHoliday(row);
                if (IsDuplicate(holidayCalendarName, holidayTable))
                {
                    this.invalidCSVCreator.AddRow(row);
                }
                else
                {
                    ProcessHolidayRecord(row);
                }
            }
            // Calculate No:Of Records  imported or Not
            foreach (string logMessages in this.importLog)
            {
                // AddSummary runs once per log entry, and in each branch the imported count works
                // out to total rows minus invalid rows; with 5 rows and 2 invalid it is
                // AddSummary(3, 5, "Holiday Calendar"). IndexOf > 0 requires the marker to come
                // after the start of the message.
                if ((logMessages.IndexOf(IMPORT_SUCCESS) > 0) || (logMessages.IndexOf(IMPORT_UPDATE) > 0))
                {
                    AddSummary(holidayTable.Rows.Count - invalidCSVCreator.GetRecordCount, holidayTable.Rows.Count, "Holiday Calendar");
                }
                else
                {
                    // When every row is invalid, total minus invalid is also 0, so this branch
                    // yields the same numbers as the others.
                    if ((logMessages.IndexOf(FAILED) > 0) && holidayTable.Rows.Count.Equals(invalidCSVCreator.GetRecordCount))
                    {
                        AddSummary(0, holidayTable.Rows.Count, "Holiday Calendar");
                    }
                    else
                    {
                        AddSummary(holidayTable.Rows.Count - invalidCSVCreator.GetRecordCount, holidayTable.Rows.Count, "Holiday Calendar");
                    }
                }
            }

            // The invalid-rows file is written only if at least one row stayed out of it, so when
            // every row failed no file is created; CreateCSV itself writes nothing when no row
            // failed.
            if (!holidayTable.Rows.Count.Equals(invalidCSVCreator.GetRecordCount))
            {
                this.invalidCSVCreator.CreateCSV();
            }

            return this.importLog;
        }

        private string GetNameForHoliday(DataRow itemToProcess)
        {
            return itemToProcess["HolidayCalendarName"].ToString().Trim();
        }

        /// <summary>
        /// Determines if the Holiday Calendar is new, or only being updated
        /// </summary>
        private void ProcessHolidayRecord(DataRow HolidayData)
        {
            // Stays empty when the insert or update fails, so the log entry for that row then has
            // an empty message.
            string currentResult = string.Empty;
            string currentHolidayCalendarName = HolidayData["HolidayCalendarName"].ToString().Trim();

            ValidationResult validationResult = new ValidationResult();

            // Validation
            validationResult = ValidateHolidayColumnData.ValidateData(HolidayData);

            // A valid row is inserted when no stored calendar has its name and updated otherwise;
            // a failed save sends the row to the invalid file.
            if (validationResult.IsValid == true)
            {
                // valid ,new record should be inserted
                if (IsNewEntry(currentHolidayCalendarName))
                {
                    if (InsertHolidayCalendar(HolidayData))
                    {
                        currentResult = "Import Success:  '" + currentHolidayCalendarName + "' Successfully Imported.";
                    }
                    else
                        this.invalidCSVCreator.AddRow(HolidayData);
                }
                else if (UpdateHolidayCalendar(HolidayData))
                {
                    currentResult = "Import Success:  '" + currentHolidayCalendarName + "' Successfully Updated.";
                }
                else
                    this.invalidCSVCreator.AddRow(HolidayData);
                // add any log messages
                this.importLog.AddLog(currentHolidayCalendarName, currentResult);
            }
            else
            {
                this.invalidCSVCreator.AddRow(HolidayData);
                // Rows that fail validation are queued as invalid, and all their messages are
                // logged under the calendar name, one per line.
                this.importLog.AddLog(currentHolidayCalendarName, validationResult.AllMessagesAsString(Environment.NewLine));
            }
        }

        /// <summary>
        /// In this the Holiday Calendar is imported for the fiirst time
        /// </summary>
        private bool InsertHolidayCalendar(DataRow HolidayData)
        {
            // Returns true only after SaveHolidayCalendar completes; any exception, such as an
            // unparseable date, is swallowed and yields false.
            bool Result = false;
            try
            {
                string holidayCalendarName_ = "HolidayCalendarName";
                string holidayCalendarName = HolidayData[holidayCalendarName_].ToString();
                string holidayDescription;
                string holidayDate_;
                string holidayIcon_;
                DateTime holidayDate;
                int NumberOfHolidays = 0;

                bool enabled = GetBoolValue(HolidayData["Enabled"].ToString());
                string holidayIcon;
                Belveren.WTO.Model.HolidayCalendar holidayCalendar = new Belveren.WTO.Model.HolidayCalendar();
                ArrayList arrHolidayCalendars = new ArrayList();

                // This loop reads the same numbered groups as ValidateHolidayDetails; only groups
                // with a non-empty description become holidays.
                while (true)
                {
                    NumberOfHolidays++;
                    holidayCalendarName_ = "HolidayCalendarName";
                    holidayCalendarName = HolidayData[holidayCalendarName_].ToString();

                    if (!HolidayData.Table.Columns.Contains(holidayCalendarName_))
                        break;

                    string holidayDetail_ = "HolidayDescription" + NumberOfHolidays.ToString();
                    if (!HolidayData.Table.Columns.Contains(holidayDetail_))
                        break;

                    holidayDate_ = "HolidayDate" + NumberOfHolidays.ToString();
                    holidayIcon_ = "HolidayIcon" + NumberOfHolidays.ToString();
                    holidayDescription = HolidayData[holidayDetail_].ToString();

                    if (!holidayDescription.Equals(string.Empty))
                    {
                        // Parsed with the invariant culture, as in validation, so a date that
                        // passed validation parses to the same value here.
                        holidayDate = Convert.ToDateTime(HolidayData[holidayDate_].ToString(), System.Globalization.DateTimeFormatInfo.InvariantInfo);
                        holidayIcon = HolidayData[holidayIcon_].ToString();
                        HolidayCalendarDetails holidayCalendarDetails = new HolidayCalendarDetails();
                        // Each detail takes the Identity of the new calendar object before that
                        // calendar is saved.
                        holidayCalendarDetails.HolidayCalendarId = holidayCalendar.Identity.ToString();
                        holidayCalendarDetails.HolidayCalendar = holidayCalendar;
                        holidayCalendarDetails.Description = holidayDescription;
                        holidayCalendarDetails.HolidayDate = holidayDate;
                        holidayCalendarDetails.IconName = holidayIcon;
                        arrHolidayCalendars.Add(holidayCalendarDetails);
                    }
                }
                // The name is taken from the cell untrimmed; GetValues has already trimmed it when
                // the file was read.
                holidayCalendar.Name = holidayCalendarName;
                holidayCalendar.Enabled = enabled;
                foreach (HolidayCalendarDetails holidayCalendarDetails in arrHolidayCalendars)
                    holidayCalendar.HolidayList.Add(holidayCalendarDetails);

                HolidayCalendarRepository.SaveHolidayCalendar(holidayCalendar);
                Result = true;
            }
            catch
            {
            }
            return Result;
        }

        /// <summary>
        /// In this the Holiday Calendar is updated
        /// </summary>
        private bool UpdateHolidayCalendar(DataRow HolidayData)
        {
            // Replaces the Enabled flag and the whole holiday list of the stored calendar with
            // this name, keeping the calendar itself; any exception yields false.
            bool Result = false;
            try
            {
                string holidayCalendarName_ = "HolidayCalendarName";
                string holidayCalendarName = HolidayData[holidayCalendarName_].ToString();
                string holidayDescription;
                string holidayDate_;
                string holidayIcon_;
                DateTime holidayDate;
                int NumberOfHolidays = 0;

                bool enabled = GetBoolValue(HolidayData["Enabled"].ToString());
                string holidayIcon;
                ArrayList arrHolidayCalendars = new ArrayList();
                Belveren.WTO.Model.HolidayCalendar holidayCalendar = HolidayCalendarRepository.FindByName(holidayCalendarName);

                // The stored holiday details are deleted through the repository before the new
                // ones are built; the in-memory list is then emptied by RemoveAll and refilled.
                foreach(HolidayCalendarDetails holidayCalendarDetails_ in holidayCalendar.Holidays)
                    BaseRepository.Delete(holidayCalendarDetails_);

                if (holidayCalendar != null)
                {
                    while (true)
                    {
                        NumberOfHolidays++;
                        holidayCalendarName_ = "HolidayCalendarName";
                        holidayCalendarName = HolidayData[holidayCalendarName_].ToString();

                        if (!HolidayData.Table.Columns.Contains(holidayCalendarName_))
                            break;

                        string holidayDetail_ = "HolidayDescription" + NumberOfHolidays.ToString();
                        if (!HolidayData.Table.Columns.Contains(holidayDetail_))
                            break;

                        holidayDate_ = "HolidayDate" + NumberOfHolidays.ToString();
                        holidayIcon_ = "HolidayIcon" + NumberOfHolidays.ToString();
                        holidayDescription = HolidayData[holidayDetail_].ToString();

                        if (!holidayDescription.Equals(string.Empty))
                        {
                            holidayDate = Convert.ToDateTime(HolidayData[holidayDate_].ToString(), System.Globalization.DateTimeFormatInfo.InvariantInfo);
                            holidayIcon = HolidayData[holidayIcon_].ToString();
                            HolidayCalendarDetails holidayCalendarDetails = new HolidayCalendarDetails();
                            holidayCalendarDetails.HolidayCalendarId = holidayCalendar.Identity.ToString();
                            // New details point at the existing calendar and its Identity, so they
                            // attach to the stored record rather than a new one.
                            holidayCalendarDetails.HolidayCalendar = holidayCalendar;
                            holidayCalendarDetails.Description = holidayDescription;
                            holidayCalendarDetails.HolidayDate = holidayDate;
                            holidayCalendarDetails.IconName = holidayIcon;
                            arrHolidayCalendars.Add(holidayCalendarDetails);
                        }
                    }
                    holidayCalendar.Enabled = enabled;
                    holidayCalendar.HolidayList.RemoveAll();
                    foreach (HolidayCalendarDetails holidayCalendarDetails in arrHolidayCalendars)
                        holidayCalendar.HolidayList.Add(holidayCalendarDetails);

                    // Saved through BaseRepository.Save, while an insert goes through
                    // HolidayCalendarRepository.SaveHolidayCalendar.
                    BaseRepository.Save(holidayCalendar);
                    Result = true;
                }
            }
            catch
            {
            }
            return Result;
        }

        /// <summary>
        /// Determines whther the given value is enabled or not
        /// </summary>
        private bool GetBoolValue(string enabled)
        {
            // Case-insensitive; only y and yes give true, so n, no and any other text give false.
            if ((enabled.ToLower().Equals("y")) || (enabled.ToLower().Equals("yes")))
                return true;

            return false;
        }

        /// <summary>
        /// checks whether it is a new holiday calendar
        /// </summary>
        private bool IsNewEntry(string holidayCalendarName)
        {
            // A calendar counts as new when FindByName returns null for this name.
            Belveren.WTO.Model.HolidayCalendar holidayCalendar = HolidayCalendarRepository.FindByName(holidayCalendarName);
            if (holidayCalendar != null)
                return false;
            return true;
        }

        /// <summary>
        /// Determines if the given row is duplicate
        /// </summary>
        private bool IsDuplicate(string holidayCalendarName, DataTable holidayTable)
        {
            // Single quotes are doubled so the name stays one string literal in the Select filter;
            // WriteLog also receives this escaped form.
            holidayCalendarName = holidayCalendarName.Replace("'", "''");
            // DataTable string comparison ignores case unless CaseSensitive is set, and ConnectCSV
            // does not set it, so names that differ only in case count as duplicates.
            DataRow[] holidayRows = holidayTable.Select("HolidayCalendarName = '" + holidayCalendarName + "'");
            // More than one match is required because the row being checked always matches itself.
            if (holidayRows.Length > 1)
            {
                WriteLog(holidayCalendarName, "Duplicate Holiday Calendar Name \"" + holidayCalendarName + "\" found in the CSV file. ");
                return true;
            }
            return false;
        }

        public static ValidationResult ValidateColumnName(string[] columnNames)
        {
            ValidationResult validationResult = new ValidationResult();

            int numbersOfHoliday = 0;

            // A trailing comma in the header produces an empty last name; that case gets one
            // message and no further column checks.
            if (columnNames[columnNames.Length - 1].ToString().Equals(string.Empty))
            {
                validationResult.AddMessage("Please remove the last comma from the Column Names and attempt to import the file again.", ValidationResult.ErrorCode.ERRORCODE_INVALID_CSV_HEADER);
            }
            else
            {
                int columnIndex = 0;
                while (columnIndex < columnNames.Length)
                {
                    // Validate the fixed holiday calendar columns
                    if (columnIndex < ImportHolidaysDataColumn.HolidayCalendarColumnNames.Count)
                    {
                        // The fixed calendar columns must match by position, ignoring case.
                        if (!columnNames[columnIndex].ToString().ToLower().Equals(ImportHolidaysDataColumn.HolidayCalendarColumnNames[columnIndex].ToString().ToLower()))
                        {
                            var ColumnName = columnNames[columnIndex];
                            // Any header name containing "Column" is shown in the message as a
                            // blank column.
                            if (columnNames[columnIndex].ToString().IndexOf("Column") >= 0)
                                ColumnName = "blank column";

                            validationResult.AddMessage("Expected \"" + ImportHolidaysDataColumn.HolidayCalendarColumnNames[columnIndex] + "\" instead of \"" + ColumnName + "\". ", ValidationResult.ErrorCode.ERRORCODE_INVALID_DATA);
                        }
                        columnIndex++;
                    }
                    else if (columnNames[columnIndex].ToString().ToLower().IndexOf(ImportHolidaysDataColumn.HolidayColumnNames[0].ToString().ToLower()) >= 0)
                    {
                        // A name containing the first holiday column name opens the next group;
                        // ValidateHolidayDetails checks the whole group and moves columnIndex past
                        // it through the ref parameter.
                        numbersOfHoliday++;
                        ValidationResult validationResult_ = ValidateHolidayDetails(columnNames, ref columnIndex, numbersOfHoliday);
                        validationResult.AddMessages(validationResult_);
                    }
                    else if (columnNames[columnIndex].ToString().Length > 0)
                    {
                        // Any other non-empty name stops the scan after one message; empty names
                        // are skipped.
                        validationResult.AddMessage("Expected \"" + ImportHolidaysDataColumn.HolidayColumnNames[0] + (numbersOfHoliday + 1) + "\"\" instead of \"" + columnNames[columnIndex].ToString() + "\". ", ValidationResult.ErrorCode.ERRORCODE_INVALID_DATA);
                        break;
                    }
                    else
                        columnIndex++;
                }
            }
            return validationResult;
        }

        /// <summary>
        /// For each expected name from GetHolidayColumnNames, compares the column at columnIndex
        /// with that name plus holidayNumber, ignoring case, and then advances columnIndex by one
        /// even on a mismatch, so a group uses one column per expected name. If the header ends
        /// early, it reports the first missing name and stops.
        /// </summary>
        public static ValidationResult ValidateHolidayDetails(string[] columnNames, ref int columnIndex, int holidayNumber)
        {
            ValidationResult validationResult = new ValidationResult();
            string ColumnName;
            int holidayIndex;

            foreach (string holidayColumnName in ImportHolidaysDataColumn.GetHolidayColumnNames())
            {
                if (columnIndex >= columnNames.Length)
                {
                    validationResult.AddMessage("Expected \"" + holidayColumnName + holidayNumber + "\". ", ValidationResult.ErrorCode.ERRORCODE_INVALID_DATA);
                    break;
                }
                if (columnNames[columnIndex].ToLower().ToString() != holidayColumnName.ToLower() + holidayNumber.ToString())
                {
                    ColumnName = columnNames[columnIndex].ToString();
                    if (columnNames[columnIndex].ToString().IndexOf("Column") >= 0)
                        ColumnName = "blank column";
                    // holidayIndex is the column's offset within its group and picks the expected
                    // name shown in the message.
                    holidayIndex = GetHolidayIndexValue(columnIndex, holidayNumber);
                    validationResult.AddMessage("Expected \"" + ImportHolidaysDataColumn.HolidayColumnNames[holidayIndex]
                        + holidayNumber + "\" instead of \"" + ColumnName + "\". ", ValidationResult.ErrorCode.ERRORCODE_INVALID_DATA);

                }
                columnIndex = columnIndex + 1;
            }
            return validationResult;
        }

        private static int GetHolidayIndexValue(int columnIndex, int holidayNumber)
        {
            // Subtracts the columns that come before this group; with 2 fixed columns and 3 per
            // group, index 6 in holiday 2 gives 6 − (1 × 3 + 2) = 1.
            return (columnIndex - ((holidayNumber - 1) * ImportHolidaysDataColumn.HolidayColumnNames.Count +
                ImportHolidaysDataColumn.HolidayCalendarColumnNames.Count));
        }
    }
}
