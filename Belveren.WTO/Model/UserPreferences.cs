/*
 * Holds per-employee display settings stored in user_preferences: records shown per page, a date
 * format string and the owning employee id. New instances default to 10 records per page and empty
 * strings. Validation has a single rule: at least one record per page.
 */
using Belveren.Platform.Model;
using Belveren.Platform.Persistence;
using Belveren.Platform.Util;
using Gentle.Framework;
using Belveren.WTO.Persistence;
using System.Web;
using Belveren.WTO.Util;
using Belveren.WTO.Globalization;
using Belveren.WTO.Security;

namespace Belveren.WTO.Model
{
	/// <summary>
	/// Summary description for UserPreferences.
	/// </summary>

    [TableName("user_preferences")]
    public class UserPreferences : DomainObject
	{
        string dateFormat = string.Empty;
        /// <summary>
        /// Default page size used until a stored value or a caller sets it.
        /// </summary>
        int recordsPerPage = 10;
        string employeeId = string.Empty;

        public UserPreferences()
        {
        }

        /// <summary>
        /// Passes an existing identity to the base object, for example to build an instance for a
        /// known row.
        /// </summary>
        public UserPreferences(DomainIdentity identity)
            : base(identity)
        {

        }

        [TableColumn("records_page")]
        public int RecordsPerPage { get { return recordsPerPage; } set { recordsPerPage = value; } }

        [TableColumn("date_format")]
        public string ETTDateFormat { get { return dateFormat; } set { dateFormat = value; } }

        [TableColumn("employee_id", false)]
        public string EmployeeId { get { return employeeId; } set { employeeId = value; } }

        #region Validation
        public override ValidationResult Validate()
        {
            ValidationResult result = new ValidationResult();
            result.AddMessages(CheckRecordsPerPage());
            return result;
        }

        private GlobalizationHelper GetGlobalizationHelper()
        {
            // Outside a web request the default helper is used; otherwise the request's preferred
            // languages choose the message text.
            if (HttpContext.Current == null) return new GlobalizationHelper();
            return new GlobalizationHelper(HttpContext.Current.Request.UserLanguages);
        }

        private ValidationResult CheckRecordsPerPage()
        {
            GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
            // Zero or a negative count is refused, so 1 is the smallest accepted page size.
            if (RecordsPerPage < 1)
                return new ValidationResult(globalizationHelper.GetValidationString("InvalidRecordsPerPage"), ValidationResult.ErrorCode.CannotBeEmpty);
            return new ValidationResult();
        }

        #endregion
    }
}
