/*
 * Holds the accrual and reset schedule shared by time-off settings such as EmployeeTimeOffType:
 * type codes, a yearly month, an effective day and a day count for each, every one mapped to a
 * column. It provides range checks for the two day counts that return localized error messages.
 * Each check builds its message through a helper that takes the language list from the current web
 * request when one exists, and otherwise uses default settings. Its own Validate adds no messages,
 * so subclasses must call AccruedDaysValidation and ResetDaysValidation from their own Validate,
 * as EmployeeTimeOffType does.
 */
using System.Web;
using Belveren.Platform.Model;
using Belveren.Platform.Util;
using Belveren.WTO.Globalization;
using Belveren.WTO.Util;
using Gentle.Framework;

namespace Belveren.WTO.Model 
{
	/// <summary>
	/// Summary description for TimeOffTypeBase.
	/// </summary>
	public class TimeOffTypeBase : DomainObject, IDomainCollectionsAccess 
	{
		#region Members

		private int defaultAccrueType;
		private int defaultResetType;
		private int accrueYearlyMonth;
		private int accrueEffectiveDay;
		/// <summary>
		/// Day counts are doubles, so fractional values such as 1.5 are allowed.
		/// </summary>
		private double accrueNumDays;
		private int resetYearlyMonth;
		private int resetEffectiveDay;
		private double resetNumDays;

		#endregion

		#region Contructor
		public TimeOffTypeBase()
		{
		}

		#endregion
		

		#region Properties
		[TableColumn("default_accrue_type", false)]
		public int DefaultAccrueType
		{
			get { return defaultAccrueType; }
			set { defaultAccrueType = value; }
		}

		[TableColumn("default_reset_type", false)]
		public int DefaultResetType
		{
			get { return defaultResetType; }
			set { defaultResetType = value; }
		}

		[TableColumn("accrue_yearly_month", false)]
		public int AccrueYearlyMonth
		{
			get { return accrueYearlyMonth; }
			set { accrueYearlyMonth = value; }
		}

		[TableColumn("accrue_effective_day", false)]
		public int AccrueEffectiveDay
		{
			get { return accrueEffectiveDay; }
			set { accrueEffectiveDay = value; }
		}

		[TableColumn("accrue_num_days", false)]
		public double AccrueNumDays
		{
			get { return accrueNumDays; }
			set { accrueNumDays = value; }
		}

		[TableColumn("reset_yearly_month", false)]
		public int ResetYearlyMonth
		{
			get { return resetYearlyMonth; }
			set { resetYearlyMonth = value; }
		}

		[TableColumn("reset_effective_day", false)]
		public int ResetEffectiveDay
		{
			get { return resetEffectiveDay; }
			set { resetEffectiveDay = value; }
		}

		[TableColumn("reset_num_days", false)]
		public double ResetNumDays
		{
			get { return resetNumDays; }
			set { resetNumDays = value; }
		}

		#endregion

		#region Overriden Methods
		public override ValidationResult Validate()
		{
			ValidationResult result = new ValidationResult();
			return result;
		}

        public ValidationResult AccruedDaysValidation()
            {
                GlobalizationHelper gh = GetGlobalizationHelper();
                // Uses the same inclusive bounds as AllowedDaysValidation. For example, 1e11 fails
                // and -99999999999 passes.
                if ( ( AccrueNumDays > 99999999999.0 ) || ( AccrueNumDays < -99999999999.0 ) )
                {
                    // Shares the "AccrualDaysRange" template with the other checks. Only the
                    // quoted field label differs.
                    return new ValidationResult( string.Format( gh.GetValidationString( "AccrualDaysRange" ), "'Accrue day(s)'" ), ValidationResult.ErrorCode.InvalidArgument );
                }
                else
                    return new ValidationResult();

            }

        public ValidationResult ResetDaysValidation()
            {
                GlobalizationHelper gh = GetGlobalizationHelper();
                // Same bounds as the accrue check, applied to ResetNumDays.
                if ( ( ResetNumDays > 99999999999.0 ) || ( ResetNumDays < -99999999999.0 ) )
                {
                    return new ValidationResult( string.Format( gh.GetValidationString( "AccrualDaysRange" ), "'Reset day(s)'"), ValidationResult.ErrorCode.InvalidArgument );
                }
                else
                    return new ValidationResult();
            }

        /// <summary>
        /// With no current web request, for example in a background task, the helper is built with
        /// default settings. Otherwise it receives the request's Accept-Language list through
        /// Request.UserLanguages.
        /// </summary>
        protected GlobalizationHelper GetGlobalizationHelper()
            {
                if ( HttpContext.Current == null )
                    return new GlobalizationHelper();
                else
                    return new GlobalizationHelper( HttpContext.Current.Request.UserLanguages );
            }
		#endregion


	}
}
