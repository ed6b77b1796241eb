/*
 * Checks one imported employee row, held in a DataRow, and gathers localized error messages into a
 * ValidationResult before the row is written. ValidateData dispatches on the import kind, and for
 * user imports ValidateDataRow runs a fixed sequence of per-column checks, passing each check's
 * ValidationResult to AddMessages on the row's result. Most checks parse or measure a single cell,
 * while others look names up through repositories and reject unknown or disabled entries. Two
 * static fields carry state between the checks for the current row: the stored identity of an
 * employee being updated, and the parsed hire date, which the time-off checks compare against, so
 * the hire-date check must run before the time-off check. The parsing helpers for time-off
 * settings signal failure by returning a sentinel string instead of throwing.
 */
using System;
using System.Collections;
using System.Data;
using System.Web.Configuration;
using System.Globalization;
using Belveren.Platform.Util;
using Belveren.Platform.Model;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Belveren.WTO.Util;
using Belveren.WTO.Globalization;
using System.Text.RegularExpressions;

namespace Belveren.Helper.WTODataGenerator {

    #region ValidateColumnData Class
    /// <summary>
    /// All validation members are static, so an instance carries no state of its own; the per-row
    /// state lives in the two static fields below and is shared by every caller.
    /// </summary>
    public class ValidateColumnData {
        #region Constructors

        public ValidateColumnData() {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Hire date parsed from the current row's DateHired cell by ValidateDateHire;
        /// ValidateTimeOffDetails requires each AsOfDate to be on or after it. It starts as the
        /// time the type was initialized and is overwritten only when parsing succeeds, because
        /// Convert.ToDateTime throws before the assignment.
        /// </summary>
        static DateTime employeeJoinDate = DateTime.Now;
        /// <summary>
        /// Identity of the stored employee whose UserName matches the row, set only for updates and
        /// cleared at the start of every row. Empty means no stored employee, which makes
        /// ValidateDateHire skip its time-off check and ValidateTimeOffDetails start with no stored
        /// time offs.
        /// </summary>
        static string importedEmployeeId = string.Empty;
        /// <summary>
        /// A new GlobalizationHelper is created on every access, so each message lookup below uses
        /// a fresh instance.
        /// </summary>
        private static GlobalizationHelper GlobalizationObject {
            get {
                return new GlobalizationHelper();
            }
        }

        #endregion

        #region Methods

        #region Constants

        /// <summary>
        /// Sentinel returned by GetEffectiveDay, GetYearlyEffectiveDay and GetNumberOfDays in place
        /// of a value when input cannot be parsed or is out of range; callers compare against it
        /// instead of catching exceptions.
        /// </summary>
        private const string ERROR_STRING = "ERROR";
        /// <summary>
        /// Codes returned by ValidateTimeOffInitialBalanceType; ValidateTimeOffDetails maps each to
        /// its own message, and an empty string means the entry is acceptable.
        /// </summary>
        private const string TIMEOFF_EXISTS = "TIMEOFFEXISTS";
        private const string WRONG_ORDER_IBTYPE = "IBTYPEWRONGORDER";

        #endregion

        #region ValidateData

        /// <summary>
        /// Kinds of import ValidateData accepts; only UserImport has checks behind it.
        /// </summary>
        public enum ImportType {
            UserImport,
            Category,
            Holiday
        }

        /// <summary>
        /// Entry point for one row. For Category, Holiday and any other value the result stays the
        /// empty ValidationResult created first, so those rows pass without any check.
        /// isDataImportInsert is forwarded so that an update can look up the employee already
        /// stored.
        /// </summary>
        public static ValidationResult ValidateData(DataRow row, ImportType importType, bool isDataImportInsert) {
            ValidationResult result = new ValidationResult();
            switch (importType) {
                case ImportType.UserImport:
                    result = ValidateDataRow(row, isDataImportInsert);
                    break;

                case ImportType.Category:
                    break;

                case ImportType.Holiday:

                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Runs every column check for a user-import row in a fixed order and merges their
        /// messages, so one row can report several problems at once. The row must carry every
        /// column named here; the DataRow indexer throws for a column the table lacks.
        /// </summary>
        private static ValidationResult ValidateDataRow(DataRow row, bool isDataImportInsert) {
            ValidationResult result = new ValidationResult();
            // Cleared first so an identity found for the previous row cannot leak into this one
            // when the lookup below finds nothing or is skipped.
            importedEmployeeId = string.Empty;
            // Only update rows look up the employee by UserName; on inserts no lookup is made.
            // When found, its identity lets ValidateDateHire compare the new hire date with that
            // employee's stored time offs and lets ValidateTimeOffDetails include them.
            if (isDataImportInsert != true) {
                Employee employeeExisits = EmployeeRepository.FindByUserName(row["UserName"].ToString());
                if (employeeExisits != null) {
                    importedEmployeeId = employeeExisits.Identity.ToString();
                }
            }

            result.AddMessages(ValidateFirstName(row["FirstName"].ToString()));
            result.AddMessages(ValidateLastName(row["LastName"].ToString()));
            result.AddMessages(ValidateUserName(row["UserName"].ToString()));
            result.AddMessages(ValidatePassword(row["Password"].ToString()));
            result.AddMessages(ValidateEmailId(row["E-mail"].ToString()));
            // Case-insensitive, so UserName "User1" with Supervisor "user1" counts as the user
            // supervising themself; then only the row's own PermissionType is checked, not a
            // stored supervisor.
            if (row["UserName"].ToString().ToLower().Equals(row["Supervisor"].ToString().ToLower())) {
                result.AddMessages(ValidateSupervisorsPermission(row["PermissionType"].ToString(), row["Supervisor"].ToString()));
            }
            else {
                result.AddMessages(ValidateSupervisor(row["Supervisor"].ToString()));
            }
            result.AddMessages(ValidateEmployeeType(row["EmployeeType"].ToString()));
            // Must stay ahead of ValidateTimeOffDetails, because it sets employeeJoinDate, which
            // the time-off check reads for the as-of date lower bound.
            result.AddMessages(ValidateDateHire(row["DateHired"].ToString(), importedEmployeeId));
            result.AddMessages(ValidatePermissionTypes(row["PermissionType"].ToString()));
            result.AddMessages(ValidateHoursPerDay(row["HoursPerDay"].ToString()));
            result.AddMessages(ValidateEmployeeId(row["EmployeeId"].ToString()));
            // Receives the whole row because it may rewrite the Enabled cell.
            result.AddMessages(ValidateEnabled(row));
            result.AddMessages(ValidateHolidayCalendar(row["HolidayCalendar"].ToString()));
            result.AddMessages(ValidateWeekends(row["DaysOff"].ToString()));
            result.AddMessages(ValidateCostPerHour(row["CostPerHour"].ToString()));
            // Receives the whole row because it walks numbered column sets whose count depends on
            // the table.
            result.AddMessages(ValidateTimeOffDetails(row));
            result.AddMessages(ValidateCategoryGroups(row));
            return result;

        }

        #endregion

        #region ValidateEmployeeId

        /// <summary>
        /// Only the length is limited, to 15 characters; an empty EmployeeId passes.
        /// </summary>
        private static ValidationResult ValidateEmployeeId(string employeeId) {
            if (employeeId.Length > 15) {
                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("CharacterLimitExceed"), "EmployeeId", "15"), ValidationResult.ErrorCode.InputNotValid);
            }
            return new ValidationResult();
        }

        #endregion

        #region ValidateFirstName

        /// <summary>
        /// FirstName is required and at most 50 characters; 51 characters yields
        /// CharacterLimitExceed formatted with the field name and "50".
        /// </summary>
        private static ValidationResult ValidateFirstName(string firstName) {
            if (firstName.Length > 50) {
                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("CharacterLimitExceed"), "FirstName", "50"), ValidationResult.ErrorCode.InputNotValid);
            }
            else if (firstName.Length == 0) {
                return new ValidationResult(GlobalizationObject.GetValidationString("UserFirstNameEmpty"), ValidationResult.ErrorCode.InputNotValid);
            }
            return new ValidationResult();
        }

        #endregion ValidateFirstName

        #region ValidateLastName

        /// <summary>
        /// Same rule as the first name: required, at most 50 characters.
        /// </summary>
        private static ValidationResult ValidateLastName(string lastName) {
            if (lastName.Length > 50) {
                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("CharacterLimitExceed"), "LastName", "50"), ValidationResult.ErrorCode.InputNotValid);
            }
            else if (lastName.Length == 0) {
                return new ValidationResult(GlobalizationObject.GetValidationString("UserLastNameEmpty"), ValidationResult.ErrorCode.InputNotValid);
            }
            return new ValidationResult();
        }
        #endregion

        #region ValidateUserName

        /// <summary>
        /// UserName is required, at most 254 characters, and may not be "root" in any letter case,
        /// since ToLower is applied before comparing.
        /// </summary>
        private static ValidationResult ValidateUserName(string userName) {
            if (userName.Length > 254) {
                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("CharacterLimitExceed"), "UserName", "254"), ValidationResult.ErrorCode.InputNotValid);
            }
            else if (userName.Length == 0) {
                return new ValidationResult(GlobalizationObject.GetValidationString("UserNameEmpty"), ValidationResult.ErrorCode.InputNotValid);
            }
            else if (userName.ToLower().Equals("root")) {
                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("UseOfUserNameRoot"), "root", "UserName"), ValidationResult.ErrorCode.InputNotValid);
            }
            return new ValidationResult();
        }
        #endregion

        #region ValidatePassword

        /// <summary>
        /// Password length is checked only under Forms authentication; under any other mode every
        /// value, including empty, passes. In Forms mode the length must be 5 to 12: a 4-character
        /// value fails the lower bound and a 13-character value the upper bound.
        /// </summary>
        private static ValidationResult ValidatePassword(string password) {
            if (WTOUtility.GetAuthenticationMode() == AuthenticationMode.Forms) {
                if (password.Length > 12) {
                    return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("CharacterLimitExceed"), "Password", "12"), ValidationResult.ErrorCode.InputNotValid);
                }
                else if (password.Length < 5) {
                    return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("CharacterLimitTrail"), "Password", "5"), ValidationResult.ErrorCode.InputNotValid);
                }
            }
            return new ValidationResult();
        }

        #endregion

        #region ValidateDateHired

        /// <summary>
        /// Returns January 1 of the year after now plus maxYear years. Example: in year Y,
        /// ReturnMaxDate(2) is January 1 of Y+3, so callers that subtract one day get December 31
        /// of Y+2 as the last allowed date.
        /// </summary>
        private static DateTime ReturnMaxDate(int maxYear) {
            int currentYear;
            DateTime maxDate;
            DateTime date = DateTime.Now;
            date = date.AddYears(maxYear);
            currentYear = date.Year;
            maxDate = new DateTime(currentYear + 1, 1, 1);
            return maxDate;
        }

        /// <summary>
        /// DateHired is parsed with the invariant culture, so the cell is read the same way
        /// whatever the server culture. Any exception inside the try, including one raised by the
        /// time-off check, yields DataImportInvalidEntry for DateHired; the out-of-range result is
        /// returned before that check runs.
        /// </summary>
        private static ValidationResult ValidateDateHire(string dateHired, string employeeId) {
            ValidationResult result = new ValidationResult();
            try {
                employeeJoinDate = Convert.ToDateTime(dateHired, DateTimeFormatInfo.InvariantInfo);
                DateTime testDate = ReturnMaxDate(2).AddDays(-1);
                // Date parts only, so a time in the cell is ignored and the limit day itself is
                // allowed.
                if (employeeJoinDate.Date.CompareTo(testDate.Date) > 0) {
                    return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportInvalidDateHired"), testDate.ToString("MM/dd/yyyy", DateTimeFormatInfo.InvariantInfo)), ValidationResult.ErrorCode.InputNotValid);
                }
                // Only for update rows with a stored employee; their existing time offs are
                // checked against the new hire date.
                if (employeeId.Length != 0) {
                    result.AddMessages(ValidateEmployeeTimeOffs(employeeId, employeeJoinDate));
                }
            }
            catch {
                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportInvalidEntry"), "DateHired"), ValidationResult.ErrorCode.InputNotValid);
            }

            return result;
        }
        #endregion

        #region ValidateEmployeeTimeOffs

        /// <summary>
        /// Fetches the employee's stored time-off types and, for each with IsAllowedDaysBlank equal
        /// to 0, adds an ElementNotFound message when its AllowedAsOf date is before the hire date.
        /// Unlike most checks it gathers every message rather than stopping at the first, naming
        /// the time off when it has a name and using a generic message otherwise.
        /// </summary>
        private static ValidationResult ValidateEmployeeTimeOffs(string employeeId, DateTime dateHired) {
            ValidationResult result = new ValidationResult();
            EmployeeTimeOffType[] ets = EmployeeTimeOffTypeRepository.FindByEmployeeId(employeeId);
            foreach (EmployeeTimeOffType et in ets) {
                if (et.IsAllowedDaysBlank == 0) {
                    // AllowedAsOf is cut to its date while dateHired is compared as given,
                    // including any time of day.
                    if (et.AllowedAsOf.Date.CompareTo(dateHired) < 0) {
                        string name = et.TimeOffName;
                        if (name.Length > 0) {
                            result.AddMessages(new ValidationResult(string.Format(GlobalizationObject.GetValidationString("InvalidEffectiveDate1"), name), ValidationResult.ErrorCode.ElementNotFound));
                        }
                        else {
                            result.AddMessages(new ValidationResult(GlobalizationObject.GetValidationString("InvalidEffectiveDate2"), ValidationResult.ErrorCode.ElementNotFound));
                        }
                    }
                }
            }
            return result;
        }

        #endregion

        #region ValidateEmailId

        /// <summary>
        /// An empty E-mail passes. A non-empty value is checked for format first, so a malformed
        /// address over 50 characters reports only the format error, while a well-formed one over
        /// 50 characters reports the length.
        /// </summary>
        private static ValidationResult ValidateEmailId(string emailId) {
            if (!(emailId.Length <= 0) && !(EmailValidation.IsValidFormat(emailId))) {
                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportInvalidEntry"), "E-mail"), ValidationResult.ErrorCode.InputNotValid);
            }
            else if (emailId.Length > 50) {
                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("CharacterLimitExceed"), "E-mail", "50"), ValidationResult.ErrorCode.InputNotValid);
            }
            return new ValidationResult();
        }
        #endregion

        #region ValidatePermissionTypes

        /// <summary>
        /// PermissionType holds names separated by '/', such as "Admin/Manager". Empty segments,
        /// such as the one after a trailing '/', are skipped. Names are checked in order and the
        /// first failure returns: a repeat of an earlier name (exact match on the ArrayList), a
        /// name PermissionTypeRepository does not find, or a disabled permission type. Example:
        /// "Admin/Admin" returns DataImportDuplicate for the second "Admin".
        /// </summary>
        private static ValidationResult ValidatePermissionTypes(string roles) {
            if (roles.Equals(string.Empty)) {
                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportInvalidEntry"), "PermissionType"), ValidationResult.ErrorCode.InputNotValid);
            }
            string[] permissionTypes = roles.Split('/');
            ArrayList permissionsList = new ArrayList();
            if (permissionTypes.Length > 0) {

                foreach (string permissionType in permissionTypes) {
                    if (permissionType != string.Empty) {
                        // The repeat test runs before the repository lookup, and the name is
                        // recorded before it is looked up.
                        if (permissionsList.Contains(permissionType)) {
                            return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportDuplicate"), "Permission Type", permissionType, "PermissionType"), ValidationResult.ErrorCode.InputNotValid);
                        }
                        permissionsList.Add(permissionType);
                        PermissionType permission = PermissionTypeRepository.FindByName(permissionType);
                        if (permission == null) {
                            return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportInvalidEntry"), "PermissionType"), ValidationResult.ErrorCode.InputNotValid);
                        }
                        if (!permission.Enabled) {
                            return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportDisabledEntry"), "PermissionType", permissionType), ValidationResult.ErrorCode.InputNotValid);
                        }
                    }

                }
            }
            else {
                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportInvalidEntry"), "PermissionType"), ValidationResult.ErrorCode.InputNotValid);
            }
            return new ValidationResult();
        }

        #endregion

        #region ValidateHoursPerDay

        private static ValidationResult ValidateHoursPerDay(string hoursPerDay) {
            try {
                double hours = Convert.ToDouble(hoursPerDay);
                if (hours > 24 || hours <= 0) {
                    return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportInvalidEntry"), "HoursPerDay"), ValidationResult.ErrorCode.InputNotValid);
                }
            }
            catch {
                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportInvalidEntry"), "HoursPerDay"), ValidationResult.ErrorCode.InputNotValid);
            }
            return new ValidationResult();
        }

        #endregion

        #region ValidateEnabled

        /// <summary>
        /// Accepts "true" or "false" in any case, and turns y/yes into "true" and n/no into "false"
        /// (any case) by writing back into the row, so code reading the Enabled cell after a
        /// passing check sees only those two spellings. Any other value, including empty, is
        /// rejected.
        /// </summary>
        private static ValidationResult ValidateEnabled(DataRow row) {
            string isEnabled = row["Enabled"].ToString().ToLower();
            if (!isEnabled.Equals("true") && !isEnabled.Equals("false")) {
                if (isEnabled.Equals("y") || isEnabled.Equals("yes")) {
                    row["Enabled"] = "true";
                }
                else if (isEnabled.Equals("n") || isEnabled.Equals("no")) {
                    row["Enabled"] = "false";
                }
                else {
                    return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportInvalidEntry"), "Enabled"), ValidationResult.ErrorCode.InputNotValid);
                }
            }
            return new ValidationResult();
        }

        #endregion

        #region ValidateEmployeeType

        /// <summary>
        /// The cell must name a type that EmployeeTypeRepository finds, and that type must be
        /// enabled; the name is passed as written in the cell.
        /// </summary>
        private static ValidationResult ValidateEmployeeType(string employeeType) {
            EmployeeType et = EmployeeTypeRepository.FindByName(employeeType);
            if (et == null) {
                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportInvalidEntry"), "EmployeeType"), ValidationResult.ErrorCode.InputNotValid);
            }
            else if (!et.Enabled) {
                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportDisabledEntry"), "EmployeeType", employeeType), ValidationResult.ErrorCode.InputNotValid);
            }
            return new ValidationResult();
        }

        #endregion

        #region ValidateHolidayCalendar

        /// <summary>
        /// Same rule for the holiday calendar: it must be found by name and be enabled.
        /// </summary>
        private static ValidationResult ValidateHolidayCalendar(string holidayCalendarName) {
            HolidayCalendar hc = HolidayCalendarRepository.FindByName(holidayCalendarName);
            if (hc == null) {
                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportInvalidEntry"), "HolidayCalendar"), ValidationResult.ErrorCode.InputNotValid);
            }
            else if (!hc.Enabled) {
                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportDisabledEntry"), "HolidayCalendar", holidayCalendarName), ValidationResult.ErrorCode.InputNotValid);
            }
            return new ValidationResult();
        }
        #endregion

        #region ValidateWeekends

        /// <summary>
        /// DaysOff is optional. A non-empty value is split on '/' and each token compared, ignoring
        /// case, with the days from Constants.GetAllDays. A three-character token is compared with
        /// the first three letters of each English day name and any other length with the full
        /// name, so "Sat" and "Sunday" match while "Satur" matches neither form.
        /// </summary>
        private static ValidationResult ValidateWeekends(string dayOffs) {
            string weekendsStr = string.Empty;
            bool day = false;
            if (dayOffs.Equals(string.Empty) == false) {
                string[] daysOff = dayOffs.Split('/');
                if (daysOff.Length > 0) {
                    DayOfWeek[] days = Constants.GetAllDays();
                    foreach (string weekDay in daysOff) {
                        foreach (DayOfWeek dayOfWeek in days) {
                            // The length of the input token, not the day name, picks which form of
                            // every day name is compared.
                            if (weekDay.Length == 3) {
                                weekendsStr = dayOfWeek.ToString().Substring(0, 3).ToLower();
                            }
                            else {
                                weekendsStr = dayOfWeek.ToString().ToLower();
                            }
                            if (weekDay.ToLower().Equals(weekendsStr)) {
                                day = true;
                                break;
                            }
                        }
                        if (day == false) {
                            return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportInvalidEntry"), "DaysOff"), ValidationResult.ErrorCode.InputNotValid);

                        }
                    }
                }
            }
            return new ValidationResult();
        }

        #endregion

        #region ValidateCostPerHour

        /// <summary>
        /// CostPerHour is optional; a given value must parse with the current culture and lie
        /// between 0 and 99999999999 inclusive, so "-1" fails and "12.5" passes.
        /// </summary>
        private static ValidationResult ValidateCostPerHour(string costPerHour) {
            try {
                if (costPerHour.Equals(string.Empty) == false) {
                    double amount = Convert.ToDouble(costPerHour);
                    if (amount < 0 || amount > 99999999999) {
                        return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportInvalidEntry"), "CostPerHour"), ValidationResult.ErrorCode.InputNotValid);
                    }

                }
            }
            catch {
                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportInvalidEntry"), "CostPerHour"), ValidationResult.ErrorCode.InputNotValid);
            }
            return new ValidationResult();
        }

        #endregion

        #region ValidateCategoryGroups
        /// <summary>
        /// Walks numbered column pairs Category1/Groups1, Category2/Groups2 and so on. Unlike most
        /// checks here it keeps going after a problem and returns every collected message. Category
        /// names must not repeat across pairs, a given category needs at least one group, each
        /// group must exist and be enabled in that category's group set, and a group must not
        /// repeat within one Groups cell.
        /// </summary>
        private static ValidationResult ValidateCategoryGroups(DataRow row) {
            string categoryValue;
            string categoryItem = string.Empty;
            string groupString = string.Empty;
            int j = 1;
            string[] groups;
            ArrayList categories = new ArrayList();
            ArrayList groupNames = new ArrayList();
            ValidationResult validationResult = new ValidationResult();
            // The loop ends only through the break below, when a numbered pair is incomplete in
            // the table.
            while (true) {
                categoryValue = "Category" + j.ToString();
                groupString = "Groups" + j.ToString();
                // Both columns of a pair must exist; with Category1, Groups1 and Category2 but no
                // Groups2, only pair 1 is checked, and any later pairs are never reached.
                if (row.Table.Columns.Contains(categoryValue) == false || row.Table.Columns.Contains(groupString) == false) {
                    break;
                }
                string groupsValue = row[groupString].ToString();
                groups = groupsValue.Split('/');
                categoryItem = row[categoryValue].ToString();
                if (categoryItem != string.Empty) {
                    // The Category cell names a group set; its Groups list decides which group
                    // names are valid for this pair.
                    GroupSet g = GroupSetRepository.FindByName(categoryItem);
                    if (g == null) {
                        validationResult = new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportInvalidEntry"), categoryValue), ValidationResult.ErrorCode.InputNotValid);
                    }
                    else {
                        if (g.Enabled == false) {
                            validationResult.AddMessages(new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportDisabledEntry"), categoryValue, categoryItem), ValidationResult.ErrorCode.InputNotValid));
                        }
                        // Compared against categories from earlier pairs of this row; the name is
                        // recorded even when it repeats.
                        if (categories.Contains(categoryItem)) {
                            validationResult.AddMessages(new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportDuplicate"), "Category", categoryItem, categoryValue), ValidationResult.ErrorCode.InputNotValid));
                        }
                        categories.Add(categoryItem);
                        // A category with an empty Groups cell is reported as
                        // DataImportCategoryWithoutGroup.
                        if (row[groupString].ToString().Length > 0) {
                            // groupNames restarts for each pair, so the same group under two
                            // different categories is not a duplicate.
                            groupNames = new ArrayList();
                            foreach (string groupItem in groups) {
                                if (groupItem != string.Empty) {
                                    if (g.Groups.Length > 0) {
                                        bool groupExists = false;
                                        foreach (Belveren.WTO.Model.Group group in g.Groups) {
                                            // Group names are matched ignoring case and the first
                                            // match decides; a disabled match adds a message but
                                            // still counts as found.
                                            if (group.Name.ToLower().Equals(groupItem.ToLower())) {
                                                groupExists = true;
                                                if (!group.Enabled) {
                                                    validationResult.AddMessages(new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportDisabledEntry"), groupString, groupItem), ValidationResult.ErrorCode.InputNotValid));
                                                }
                                                break;
                                            }
                                        }
                                        if (groupExists == false) {
                                            validationResult.AddMessages(new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportGroupNotFound"), groupItem, groupString), ValidationResult.ErrorCode.InputNotValid));
                                        }
                                        else {
                                            // Only found groups are recorded; if the set has a
                                            // group "Sales", Groups1 "Sales/Sales" adds
                                            // DataImportDuplicate for the second one.
                                            if (groupNames.Contains(groupItem)) {
                                                validationResult.AddMessages(new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportDuplicate"), "Groups", groupItem, groupString), ValidationResult.ErrorCode.InputNotValid));
                                            }
                                            groupNames.Add(groupItem);
                                        }
                                    }
                                    else {
                                        // A group set with no groups makes every non-empty group
                                        // name in the cell not found.
                                        validationResult.AddMessages(new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportGroupNotFound"), groupItem, groupString), ValidationResult.ErrorCode.InputNotValid));
                                    }
                                }
                            }
                        }
                        else {
                            validationResult.AddMessages(new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportCategoryWithoutGroup"), categoryItem, groupString), ValidationResult.ErrorCode.InputNotValid));
                        }
                    }
                }
                else {
                    // Groups filled without a Category in the same pair is an error; a pair with
                    // both cells empty is skipped.
                    if (row[groupString].ToString() != string.Empty) {
                        validationResult.AddMessages(new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportGroupWithoutCategory"), categoryValue), ValidationResult.ErrorCode.InputNotValid));
                    }
                }
                j = j + 1;
            }
            return validationResult;
        }
        #endregion

        #region ValidateTimeOffDetails

        /// <summary>
        /// Validates numbered time-off sets: TimeOffType1 with AsOfDate1, InitialBalance1,
        /// InitialBalanceType1, DefaultAccrue1, AccrueOn1, AccrueValue1, DefaultReset1, ResetOn1,
        /// ResetValueType1 and ResetValue1, then the same names ending in 2, and so on. It returns
        /// success once the next TimeOffType column is absent, and the first problem found ends it
        /// with a single message. Accepted entries are kept in Eidentities with the employee's
        /// stored time offs, so later sets in the row are checked against them.
        /// </summary>
        private static ValidationResult ValidateTimeOffDetails(DataRow row) {
            string exceptionTypeValue, exceptionTypeItem, asOfDateValue, asOfDateItem, initialBalanceValue, initialBalanceItem;
            DateTime asOfDate;
            double initialBalanceDouble;
            string defaultAccrueValue, defaultAccrueItem, accrueOnValue, accrueOnItem, accrueValueValue, accrueValueItem;
            string accrueOn = string.Empty;
            string accrueValue, defaultResetValue, defaultResetItem, resetOnValue, resetOnItem, resetValueValue, resetValueItem, resetValueType;
            string resetOn = string.Empty;
            string resetValue = string.Empty;
            string resetValueTypeItem = string.Empty;
            string resetValueTypeValue;
            string resultInitialBalanceType = string.Empty;
            string initialBalanceTypeValue;
            string initialBalanceTypeItem;
            bool isValidEnum;
            string[] arrayOfPeriodTypes;
            int i = 0;
            EmployeeTimeOffType item = null;
            // Holds stored time offs and the accepted entries of this row;
            // ValidateTimeOffInitialBalanceType compares each new entry with it.
            ArrayList Eidentities = new ArrayList();

            // Leaves only through a return or through the break in the reset branch.
            while (true) {
                i++;
                exceptionTypeValue = "TimeOffType" + i.ToString();
                // On update rows the employee's stored time offs are fetched and appended on each
                // pass of the loop, before the column test.
                if (importedEmployeeId.Equals(string.Empty) == false) {
                    EmployeeTimeOffType[] employeeTimeOffTypes = EmployeeTimeOffTypeRepository.FindByEmployeeId(importedEmployeeId);
                    if (employeeTimeOffTypes != null && employeeTimeOffTypes.Length > 0) {
                        Eidentities.AddRange(employeeTimeOffTypes);
                    }
                }

                // Once TimeOffType{i} exists, the other columns with the same number are read
                // below, so they must exist too; the DataRow indexer throws for a missing column.
                if (row.Table.Columns.Contains(exceptionTypeValue) == false) {
                    return new ValidationResult();
                }
                asOfDateValue = "AsOfDate" + i.ToString();
                initialBalanceValue = "InitialBalance" + i.ToString();
                defaultAccrueValue = "DefaultAccrue" + i.ToString();
                accrueOnValue = "AccrueOn" + i.ToString();
                accrueValueValue = "AccrueValue" + i.ToString();
                defaultResetValue = "DefaultReset" + i.ToString();
                resetOnValue = "ResetOn" + i.ToString();
                resetValueTypeValue = "ResetValueType" + i.ToString();
                resetValueValue = "ResetValue" + i.ToString();
                initialBalanceTypeValue = "InitialBalanceType" + i.ToString();
                exceptionTypeItem = row[exceptionTypeValue].ToString();
                // An empty TimeOffType cell skips the whole set without looking at its other
                // cells, and the loop moves on to the next number.
                if (!exceptionTypeItem.Equals(string.Empty)) {
                    ExceptionType et = ExceptionTypeRepository.FindByName(exceptionTypeItem);
                    if (et == null) {
                        return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportInvalidEntry"), exceptionTypeValue), ValidationResult.ErrorCode.InputNotValid);
                    }
                    else if (!et.Enabled) {
                        return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportDisabledEntry"), exceptionTypeValue, exceptionTypeItem), ValidationResult.ErrorCode.InputNotValid);
                    }

                    asOfDateItem = row[asOfDateValue].ToString();
                    initialBalanceItem = row[initialBalanceValue].ToString();
                    initialBalanceTypeItem = row[initialBalanceTypeValue].ToString();

                    // AsOfDate, InitialBalance and InitialBalanceType are all-or-none: if any is
                    // filled, the first empty one of the three, in that order, is reported
                    // missing. Example: InitialBalance1 "10" with AsOfDate1 empty reports
                    // AsOfDate1.
                    if (!asOfDateItem.Equals(string.Empty) || !initialBalanceItem.Equals(string.Empty) || !initialBalanceTypeItem.Equals(string.Empty)) {
                        if (asOfDateItem.Equals(string.Empty)) {
                            return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportTimeOffValueMissing"), asOfDateValue, exceptionTypeItem), ValidationResult.ErrorCode.InputNotValid);
                        }
                        if (initialBalanceItem.Equals(string.Empty)) {
                            return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportTimeOffValueMissing"), initialBalanceValue, exceptionTypeItem), ValidationResult.ErrorCode.InputNotValid);
                        }
                        if (initialBalanceTypeItem.Equals(string.Empty)) {
                            return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportTimeOffValueMissing"), initialBalanceTypeValue, exceptionTypeItem), ValidationResult.ErrorCode.InputNotValid);
                        }
                    }
                    defaultAccrueItem = row[defaultAccrueValue].ToString();
                    accrueOnItem = row[accrueOnValue].ToString();
                    accrueValueItem = row[accrueValueValue].ToString();
                    defaultResetItem = row[defaultResetValue].ToString();
                    resetOnItem = row[resetOnValue].ToString();
                    resetValueType = row[resetValueTypeValue].ToString();
                    resetValueItem = row[resetValueValue].ToString();

                    string hoursPerDay = string.Empty;
                    double hoursPerDayDbl = 0;
                    // HoursPerDay is parsed again here because GetNumberOfDays divides accrue and
                    // reset amounts by it.
                    hoursPerDay = row["HoursPerDay"].ToString();
                    try {
                        hoursPerDayDbl = System.Convert.ToDouble(hoursPerDay);
                    }
                    catch {
                        return new ValidationResult(); // ValidateHoursPerDay reports the invalid HoursPerDay
                    }

                    // Collects this set's exception type, date, balance and balance type so it can
                    // be compared with earlier entries.
                    item = new EmployeeTimeOffType();

                    item.ExceptionTypeId = et.Identity.ToString();
                    if (asOfDateItem.Equals(string.Empty) == false) {
                        try {
                            // The as-of date must lie from the hire date set by ValidateDateHire
                            // for this row through December 31 fifty years after the current year.
                            // Example: in year Y, ReturnMaxDate(50) is January 1 of Y+51, so the
                            // last allowed date is December 31 of Y+50.
                            asOfDate = Convert.ToDateTime(asOfDateItem, DateTimeFormatInfo.InvariantInfo);
                            if (asOfDate.Date < employeeJoinDate.Date) {
                                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("InvalidEffectiveDate1"), exceptionTypeItem), ValidationResult.ErrorCode.InputNotValid);
                            }
                            DateTime maxDate = ReturnMaxDate(50);
                            DateTime testDate = maxDate.AddDays(-1);
                            if (asOfDate.Date > testDate.Date) {
                                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("InvalidEffectiveDate3"), exceptionTypeItem, testDate.ToString("MM/dd/yyyy", DateTimeFormatInfo.InvariantInfo)), ValidationResult.ErrorCode.InputNotValid);
                            }
                            item.AllowedAsOf = asOfDate;
                        }
                        catch {
                            return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportInvalidEntry"), asOfDateValue), ValidationResult.ErrorCode.InputNotValid);
                        }
                    }
                    if (initialBalanceItem.Equals(string.Empty) == false) {
                        try {
                            // Any value the current culture can parse is accepted; no range is
                            // enforced on the initial balance.
                            initialBalanceDouble = Convert.ToDouble(initialBalanceItem);
                            item.AllowedDays = initialBalanceDouble;

                        }
                        catch {
                            return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportInvalidEntry"), initialBalanceValue), ValidationResult.ErrorCode.InputNotValid);
                        }

                    }
                    // Names of Constants.AllowedDaysType in declaration order; only the first two
                    // are accepted as balance types.
                    string[] ibTypeEnum = Enum.GetNames(typeof(Belveren.WTO.Util.Constants.AllowedDaysType));
                    if (!initialBalanceTypeItem.Equals(string.Empty)) {
                        // Spaces are removed before comparing, so a name typed with spaces between
                        // its words still matches; comparison ignores case, and Enum.Parse with
                        // ignoreCase then yields the value stored as an int.
                        initialBalanceTypeItem = initialBalanceTypeItem.Replace(" ", string.Empty);
                        if (!initialBalanceTypeItem.ToLower().Equals(ibTypeEnum[0].ToLower()) && !initialBalanceTypeItem.ToLower().Equals(ibTypeEnum[1].ToLower())) {
                            return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportInvalidEntry"), initialBalanceTypeValue), ValidationResult.ErrorCode.InputNotValid);
                        }
                        Constants.AllowedDaysType initialBalanceType;
                        initialBalanceType = (Constants.AllowedDaysType)Enum.Parse(typeof(Constants.AllowedDaysType), initialBalanceTypeItem, true);
                        item.AllowedDaysType = (int)initialBalanceType;
                    }
                    // Only sets with a balance type go through the duplicate and order check.
                    // EmployeeId is cleared first because ValidateTimeOffInitialBalanceType
                    // reports a same-date duplicate only when both entries have an empty
                    // EmployeeId.
                    if (!initialBalanceTypeItem.Equals(string.Empty)) {
                        item.EmployeeId = string.Empty;
                        resultInitialBalanceType = ValidateTimeOffInitialBalanceType(item, Eidentities);
                    }
                    // resultInitialBalanceType is declared outside the loop, and every non-empty
                    // value returns below, so when this set has no balance type it still holds an
                    // empty string and the item is added.
                    if (resultInitialBalanceType.Equals(string.Empty)) {
                        // Adding it lets later sets be checked against this one: if TimeOffType1
                        // and TimeOffType2 name the same type with the same AsOfDate and both have
                        // a balance type, the second gets DataImportTimeOffDuplicate.
                        Eidentities.Add(item);
                    }
                    else {
                        if (resultInitialBalanceType.Equals(TIMEOFF_EXISTS)) {
                            return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportTimeOffDuplicate"), asOfDateItem, exceptionTypeItem, asOfDateValue), ValidationResult.ErrorCode.InputNotValid);
                        }
                        if (resultInitialBalanceType.Equals(WRONG_ORDER_IBTYPE)) {
                            return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportTimeOffNothingToCarryOver"), exceptionTypeItem, ibTypeEnum[0], initialBalanceTypeValue), ValidationResult.ErrorCode.InputNotValid);
                        }
                    }

                    isValidEnum = false;
                    // When DefaultAccrue is given it must name a PeriodType, ignoring case, and
                    // AccrueOn and AccrueValue become required and must parse; when it is empty,
                    // filling AccrueOn or AccrueValue is reported as details without the main
                    // setting.
                    if (!defaultAccrueItem.Equals(string.Empty)) {
                        arrayOfPeriodTypes = Enum.GetNames(typeof(Belveren.WTO.Util.AccuralAndResetPeriodType.PeriodType));
                        isValidEnum = false;
                        foreach (string periodType in arrayOfPeriodTypes) {
                            if (periodType.ToLower().Equals(defaultAccrueItem.ToLower())) {
                                isValidEnum = true;
                                break;
                            }
                        }

                        if (!isValidEnum) {
                            return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportInvalidEntry"), defaultAccrueValue), ValidationResult.ErrorCode.InputNotValid);
                        }
                        Belveren.WTO.Util.AccuralAndResetPeriodType.PeriodType defaultAccrue;
                        try {
                            defaultAccrue = (Belveren.WTO.Util.AccuralAndResetPeriodType.PeriodType)Enum.Parse(typeof(Belveren.WTO.Util.AccuralAndResetPeriodType.PeriodType), defaultAccrueItem, true);
                        }
                        catch {
                            return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportInvalidEntry"), defaultAccrueValue), ValidationResult.ErrorCode.InputNotValid);
                        }
                        if (accrueOnItem.Equals(string.Empty)) {
                            return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportTimeOffValueMissing"), accrueOnValue, exceptionTypeItem), ValidationResult.ErrorCode.InputNotValid);
                        }

                        // The result is only tested for the sentinel; the parsed day is not stored
                        // on item.
                        accrueOn = GetEffectiveDay(defaultAccrue, accrueOnItem);
                        if (accrueOn.Equals(ERROR_STRING)) {
                            return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportInvalidEntry"), accrueOnValue), ValidationResult.ErrorCode.InputNotValid);
                        }
                        if (accrueValueItem.Equals(string.Empty)) {
                            return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportTimeOffValueMissing"), accrueValueValue, exceptionTypeItem), ValidationResult.ErrorCode.InputNotValid);
                        }
                        // Example: with DaysAndHours tracking and HoursPerDay 8, AccrueValue "16"
                        // becomes "2"; a non-numeric value returns the sentinel.
                        accrueValue = GetNumberOfDays(accrueValueItem, hoursPerDayDbl);
                        if (accrueValue.Equals(ERROR_STRING)) {
                            return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportInvalidEntry"), accrueValueValue), ValidationResult.ErrorCode.InputNotValid);
                        }
                    }
                    else if (!accrueOnItem.Equals(string.Empty) || !accrueValueItem.Equals(string.Empty)) {
                        return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportDetailsWOMain"), defaultAccrueValue, exceptionTypeItem), ValidationResult.ErrorCode.InputNotValid);
                    }
                    // Reset follows the accrual rules, with ResetValueType also required once
                    // DefaultReset is given.
                    if (!defaultResetItem.Equals(string.Empty)) {
                        arrayOfPeriodTypes = Enum.GetNames(typeof(Belveren.WTO.Util.AccuralAndResetPeriodType.PeriodType));
                        isValidEnum = false;
                        foreach (string periodType in arrayOfPeriodTypes) {
                            if (periodType.ToLower().Equals(defaultResetItem.ToLower())) {
                                isValidEnum = true;
                                break;
                            }
                        }
                        if (!isValidEnum) {
                            return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportInvalidEntry"), defaultResetValue), ValidationResult.ErrorCode.InputNotValid);
                        }
                        Belveren.WTO.Util.AccuralAndResetPeriodType.PeriodType defaultReset;
                        try {
                            defaultReset = (Belveren.WTO.Util.AccuralAndResetPeriodType.PeriodType)Enum.Parse(typeof(Belveren.WTO.Util.AccuralAndResetPeriodType.PeriodType), defaultResetItem, true);
                        }
                        catch {
                            return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportInvalidEntry"), defaultResetValue), ValidationResult.ErrorCode.InputNotValid);
                        }
                        if (resetOnItem.Equals(string.Empty)) {
                            return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportTimeOffValueMissing"), resetOnValue, exceptionTypeItem), ValidationResult.ErrorCode.InputNotValid);
                        }
                        resetOn = GetEffectiveDay(defaultReset, resetOnItem);
                        if (resetOn.Equals(ERROR_STRING)) {
                            return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportInvalidEntry"), resetOnValue), ValidationResult.ErrorCode.InputNotValid);
                        }
                        if (resetValueItem.Equals(string.Empty)) {
                            return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportTimeOffValueMissing"), resetValueValue, exceptionTypeItem), ValidationResult.ErrorCode.InputNotValid);
                        }
                        resetValue = GetNumberOfDays(resetValueItem, hoursPerDayDbl);
                        if (resetValue.Equals(ERROR_STRING)) {
                            return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportInvalidEntry"), resetValueValue), ValidationResult.ErrorCode.InputNotValid);
                        }
                        if (resetValueType.Equals(string.Empty)) {
                            return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportTimeOffValueMissing"), resetValueTypeValue, exceptionTypeItem), ValidationResult.ErrorCode.InputNotValid);
                        }

                        resetValueTypeItem = resetValueType;
                        // ResetValueType must match the first or second name of
                        // Constants.ResetValueType, ignoring case; a match jumps to the next
                        // numbered set through continue, which is how a set with a reset setting
                        // finishes successfully.
                        string[] resetValueEnum = Enum.GetNames(typeof(Belveren.WTO.Util.Constants.ResetValueType));
                        if (resetValueTypeItem.ToLower().Equals(resetValueEnum[0].ToLower())) {
                            continue;
                        }
                        if (resetValueTypeItem.ToLower().Equals(resetValueEnum[1].ToLower())) {
                            continue;
                        }

                        return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportInvalidEntry"), resetValueTypeValue), ValidationResult.ErrorCode.InputNotValid);
                    }
                    else if (!resetOnItem.Equals(string.Empty) || !resetValueItem.Equals(string.Empty) || !resetValueType.Equals(string.Empty)) {
                        break;
                    }
                }
            }
            // Reached only through that break; the variables still hold the DefaultReset column
            // name and time-off name of the failing set.
            return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportDetailsWOMain"), defaultResetValue, exceptionTypeItem), ValidationResult.ErrorCode.InputNotValid);
        }

        /// <summary>
        /// Turns AccrueOn or ResetOn text into a day number as a string, or ERROR_STRING. Weekly
        /// takes an abbreviated or full English day name. Semimonthly takes "a&amp;b" where a is 1
        /// to 13 and b is exactly a+15 and returns a. Monthly takes 1 to 31. Yearly is passed on to
        /// GetYearlyEffectiveDay. Any other period leaves "0", and any exception, such as a missing
        /// '&amp;' or a non-numeric part, becomes ERROR_STRING.
        /// </summary>
        private static string GetEffectiveDay(Belveren.WTO.Util.AccuralAndResetPeriodType.PeriodType periodType, string accrueOn) {
            string result = "0";
            int accrueOn1 = 0;
            int accrueOn2 = 0;
            bool isValidEnum = false;
            string valueOfAccrueOn = string.Empty;
            try {
                string[] enumValues;
                switch (periodType) {
                    case Belveren.WTO.Util.AccuralAndResetPeriodType.PeriodType.Weekly:
                        enumValues = Enum.GetNames(typeof(DayOfWeek));
                        foreach (string enumValue in enumValues) {
                            // The input's length picks abbreviated or full comparison; on a match
                            // accrueOn is replaced by the exact enum name so Enum.Parse below
                            // succeeds.
                            if (accrueOn.Length == 3) {
                                valueOfAccrueOn = enumValue.Substring(0, 3).ToLower();
                            }
                            else {
                                valueOfAccrueOn = enumValue.ToLower();
                            }
                            if (valueOfAccrueOn.Equals(accrueOn.ToLower())) {

                                accrueOn = enumValue;
                                isValidEnum = true;
                                break;
                            }
                        }
                        if (!isValidEnum) {
                            result = ERROR_STRING;

                        }
                        else {

                            // Yields the DayOfWeek number, e.g. "Mon" gives "1", "friday" gives
                            // "5" and "sun" gives "0".
                            accrueOn1 = (int)(DayOfWeek)Enum.Parse(typeof(DayOfWeek), accrueOn, true);
                            result = accrueOn1.ToString();
                        }
                        break;
                    case Belveren.WTO.Util.AccuralAndResetPeriodType.PeriodType.Semimonthly:
                        // A first day out of range only marks the error, so the second part is
                        // still parsed and a missing part throws into the catch.
                        accrueOn1 = Convert.ToInt32((accrueOn.Split('&')[0]));
                        if (accrueOn1 > 13 || accrueOn1 < 1) {
                            result = ERROR_STRING;
                        }
                        accrueOn2 = Convert.ToInt32((accrueOn.Split('&')[1]));
                        // "1&16" gives "1" and "5&20" gives "5", while "5&21" fails the +15 rule
                        // and "14&29" fails because 14 exceeds 13.
                        if (accrueOn2 != (accrueOn1 + 15) || result.Equals(ERROR_STRING)) {
                            result = ERROR_STRING;
                        }
                        else {
                            result = accrueOn1.ToString();
                        }
                        break;
                    case Belveren.WTO.Util.AccuralAndResetPeriodType.PeriodType.Monthly:
                        accrueOn1 = Convert.ToInt32(accrueOn);
                        if (accrueOn1 > 31 || accrueOn1 < 1) {
                            result = ERROR_STRING;
                        }
                        else {
                            result = accrueOn1.ToString();
                        }
                        break;

                    case Belveren.WTO.Util.AccuralAndResetPeriodType.PeriodType.Yearly:
                        result = GetYearlyEffectiveDay(accrueOn.ToLower());
                        break;
                    default:
                        break;
                }
            }
            catch {
                result = ERROR_STRING;
            }
            return result;
        }

        /// <summary>
        /// Parses a yearly day such as "jan 15", "january 15" or "15-jan" (the caller lowercases
        /// it) and returns only the day number as text, or ERROR_STRING. The month must match a
        /// full or three-letter en-US month name, and the day must run from 1 to that month's
        /// length in 2006, a non-leap year, so "feb 28" gives "28" and "feb 29" gives ERROR_STRING.
        /// </summary>
        private static string GetYearlyEffectiveDay(string valueText) {
            string[] entireStringArray = null;
            string resultString = string.Empty;
            int dayResult = 0;
            try {
                // GetEffectiveValues throws for text that neither splits into two parts on a space
                // nor contains '-', such as "jan15"; the array then stays null and the check below
                // returns ERROR_STRING.
                entireStringArray = GetEffectiveValues(valueText);
            }
            catch {
                resultString = ERROR_STRING;
            }
            if (entireStringArray == null || entireStringArray.Length < 1) {
                return ERROR_STRING;
            }
            try {
                // The day is parsed first, so a non-numeric day throws into the catch before the
                // month is examined.
                dayResult = Convert.ToInt32(entireStringArray[1]);
                if (entireStringArray[0] == null) {
                    resultString = ERROR_STRING;
                }
                DateTimeFormatInfo dateTimeFormatInfo = new CultureInfo("en-US", false).DateTimeFormat;
                string[] monthsName = dateTimeFormatInfo.MonthNames;
                ArrayList month = new ArrayList();
                month.AddRange(monthsName);
                Hashtable editableMonthList = new Hashtable();
                int monthIndex = 0;
                bool isMonth = false;
                // MonthNames holds thirteen entries, the last one empty, which is why empty names
                // are skipped.
                foreach (string monthName in monthsName) {
                    if (monthName != string.Empty) {
                        if (entireStringArray[0].Equals(monthName.ToString().ToLower()) || entireStringArray[0].Equals(monthName.ToString().Substring(0, 3).ToLower())) {
                            monthIndex = month.IndexOf(monthName);
                            editableMonthList.Add(entireStringArray[0], DateTime.DaysInMonth(2006, (monthIndex + 1)));
                            isMonth = true;
                            break;
                        }
                    }
                }
                if (!isMonth) {
                    resultString = ERROR_STRING;
                }
                // When no month matched, the Hashtable lookup returns null and ToString throws, so
                // the catch produces the sentinel.
                if (dayResult > Convert.ToInt32(editableMonthList[entireStringArray[0]].ToString())) {
                    resultString = ERROR_STRING;
                }
                else if (dayResult < 1) {
                    resultString = ERROR_STRING;
                }
                else {
                    resultString = dayResult.ToString();
                }
            }
            catch {
                resultString = ERROR_STRING;
            }

            return resultString;
        }

        /// <summary>
        /// Splits on a space; when that does not give exactly two parts, splits on '-' and swaps
        /// the first two parts, so "15-jan" becomes {"jan","15"}, the same month-first order as
        /// "jan 15". Parts after a second '-' are dropped.
        /// </summary>
        private static string[] GetEffectiveValues(string valueText) {
            string[] entireStringArray;
            string[] tempString;
            entireStringArray = valueText.Split(' ');
            if (entireStringArray.Length != 2) {
                tempString = valueText.Split('-');
                entireStringArray = new string[2];
                entireStringArray[0] = tempString[1];
                entireStringArray[1] = tempString[0];
            }
            return entireStringArray;
        }

        /// <summary>
        /// Parses an amount with the current culture and, when
        /// DataInsertionHelper.TimeOffTrackingType is DaysAndHours, divides it by hoursPerDay;
        /// otherwise the amount is returned unchanged. A parse failure returns ERROR_STRING.
        /// </summary>
        private static string GetNumberOfDays(string itemValue, double hoursPerDay) {
            double itemAccrue = 0;
            string resultString = string.Empty;
            try {
                itemAccrue = Convert.ToDouble(itemValue);
                itemAccrue = (DataInsertionHelper.TimeOffTrackingType == Constants.TrackingTimeOffType.DaysAndHours) ? (itemAccrue) / hoursPerDay : itemAccrue;
                resultString = itemAccrue.ToString();
            }
            catch {
                resultString = ERROR_STRING;
            }
            return resultString;
        }
        #endregion

        #region ValidateSupervisor

        /// <summary>
        /// The supervisor must be a stored employee, be enabled and hold supervisor permission as
        /// judged by DataInsertionHelper.IsHavingSupervisorPermission, and the first failing test
        /// returns. The name "root" is only rejected after all three pass, so a "root" value that
        /// fails an earlier test gets that earlier message.
        /// </summary>
        private static ValidationResult ValidateSupervisor(string supervisor) {
            Employee emp = EmployeeRepository.FindByUserName(supervisor);
            if (emp == null) {
                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportInvalidEntry"), "Supervisor"), ValidationResult.ErrorCode.InputNotValid);
            }
            else if (!emp.Enabled) {
                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportDisabledEntry"), "Supervisor", supervisor), ValidationResult.ErrorCode.InputNotValid);
            }
            else if (!DataInsertionHelper.IsHavingSupervisorPermission(emp)) {
                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportInvalidSupervisor"), "Supervisor", supervisor), ValidationResult.ErrorCode.InputNotValid);
            }
            if (supervisor.ToLower().Equals("root")) {
                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("UseOfUserNameRoot"), "root", "Supervisor"), ValidationResult.ErrorCode.InputNotValid);
            }
            return new ValidationResult();
        }

        #endregion

        #region ValidateTimeOffInitialBalanceType
        /// <summary>
        /// Compares a new time-off entry with the entries of the same exception type in
        /// employeeTimeOffs and returns TIMEOFF_EXISTS, WRONG_ORDER_IBTYPE or an empty string.
        /// AllowedDaysType value 1 is refused when there is no matching entry at all, when the new
        /// date is on or before the first entry in the order set by EmployeeTimeOffTypeDateSorter,
        /// or when the only matching entry is dated Constants.APP_MIN_DATE.
        /// </summary>
        private static string ValidateTimeOffInitialBalanceType(EmployeeTimeOffType item, ArrayList employeeTimeOffs) {
            string resultString = string.Empty;
            ArrayList Eitems = new ArrayList();
            foreach (EmployeeTimeOffType et in employeeTimeOffs) {
                // Entries are grouped by ExceptionTypeId string equality.
                if (item.ExceptionTypeId.Equals(et.ExceptionTypeId)) {
                    Eitems.Add(et);
                }
            }
            if (Eitems.Count < 1 && item.AllowedDaysType == 1) {
                return WRONG_ORDER_IBTYPE;
            }
            if (Eitems.Count > 0) {
                EmployeeTimeOffType[] Eitems1 = (EmployeeTimeOffType[])Eitems.ToArray(typeof(EmployeeTimeOffType));
                // Only the first element after sorting is used for the order tests below; the
                // duplicate scan looks at all of them.
                Array.Sort(Eitems1, new EmployeeTimeOffTypeDateSorter());
                foreach (EmployeeTimeOffType et in Eitems1) {

                    // The same date counts as a duplicate only when both EmployeeId values are
                    // empty; ValidateTimeOffDetails clears EmployeeId on its item before calling.
                    if (item.AllowedAsOf.Date.CompareTo(et.AllowedAsOf.Date) == 0) {
                        if (item.EmployeeId.Equals(string.Empty) && et.EmployeeId.Equals(string.Empty)) {
                            return TIMEOFF_EXISTS;
                        }
                    }
                }

                // New date equal to or before the first sorted entry's date.
                if (Eitems1[0].AllowedAsOf.Date.CompareTo(item.AllowedAsOf.Date) == 0 || item.AllowedAsOf.Date.CompareTo(Eitems1[0].AllowedAsOf.Date) < 0) {
                    if (item.AllowedDaysType == 1) {
                        return WRONG_ORDER_IBTYPE;
                    }
                }
                // A single matching entry at Constants.APP_MIN_DATE is treated like having no
                // earlier entry for value 1.
                if (Eitems1.Length == 1) {
                    if (Eitems1[0].AllowedAsOf.Date.CompareTo(Constants.APP_MIN_DATE.Date) == 0) {
                        if (item.AllowedDaysType == 1) {
                            return WRONG_ORDER_IBTYPE;
                        }
                    }
                }

            }
            return resultString;
        }
        #endregion

        #region ValidateSupervisorsPermission

        /// <summary>
        /// Used when a user is their own supervisor: no stored employee is looked up, and the row's
        /// own PermissionType text must grant supervisor permission according to
        /// DataInsertionHelper.HasSupervisorPermission.
        /// </summary>
        private static ValidationResult ValidateSupervisorsPermission(string permissions, string supervisor) {
            if (!DataInsertionHelper.HasSupervisorPermission(permissions)) {
                return new ValidationResult(string.Format(GlobalizationObject.GetValidationString("DataImportInvalidSupervisor"), "Supervisor", supervisor), ValidationResult.ErrorCode.InputNotValid);
            }
            return new ValidationResult();
        }

        #endregion
        #endregion
    }

    #endregion ValidateColumnData Class
}
