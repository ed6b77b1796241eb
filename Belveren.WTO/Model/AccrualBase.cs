/*
 * Holds the employee id, time-off type id and action date of an accrual, each mapped through
 * Gentle column attributes to employee_id, timeoff_type_id and action_date. Setting ActionDate
 * keeps only the date part. Validate applies no checks.
 */
using System;
using System.Text;
using System.Web;
using Gentle.Framework;
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.WTO.Globalization;

namespace Belveren.WTO.Model
{
    public class AccrualBase:DomainObject,IDomainCollectionsAccess
	{
		#region Instance Variables

		private string employeeId;
		private string timeoffTypeId;
		private DateTime actionDate;
		#endregion

		#region Constructors

        public AccrualBase() 
		{
        }

		#endregion

		#region Properties

		[TableColumnAttribute("employee_id")]
		public string EmployeeId
		{
			get { return employeeId; }
            set { employeeId = value; }
		}

        [TableColumnAttribute("timeoff_type_id")]
        public string TimeoffTypeId
        {
            get { return timeoffTypeId; }
            set { timeoffTypeId = value; }
        }

        [TableColumnAttribute("action_date")]
        public DateTime ActionDate
		{
			get { return actionDate; }
			set {
				// Only the date part is stored, so a value of 14:30 on some day becomes midnight
				// of that day, and comparisons on this column ignore the time of day.
				actionDate = value.Date;
			}
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("EmployeeId = ");
			sb.Append(EmployeeId);
			sb.Append("\n");
            sb.Append("Timeoff Type Id = ");
			sb.Append(TimeoffTypeId);
			sb.Append("\n");
			sb.Append("Action Date = ");
			// ToShortDateString formats with the current thread culture, so the text differs
			// between locales.
			sb.Append(ActionDate.ToShortDateString());
			return sb.ToString();
		}

		#endregion

		#region Private Methods

		private GlobalizationHelper GetGlobalizationHelper()
		{
			// Outside a web request HttpContext.Current is null, so the helper is built without
			// the browser's language list.
			if( HttpContext.Current == null )
				return new GlobalizationHelper();
			else
				return new GlobalizationHelper( HttpContext.Current.Request.UserLanguages );
		}

		#endregion

		#region DomainObject Members

		public override ValidationResult Validate()
		{
			// A new result with no messages, so every accrual passes validation.
			ValidationResult validationResult = new ValidationResult();
			return validationResult;
		}
		#endregion
	}
}
