/*
 * Holds one employee's settings for one time-off exception type, stored in employee_timeoff_type.
 * It covers the allowed days and their start date, several int-coded flags, and the accrual and
 * reset schedule inherited from TimeOffTypeBase. TimeOffName looks up the exception type's name
 * from its repository on every read, and the name sorter depends on it. Validate merges three
 * range checks into one result. Those checks cover the initial balance defined here and the accrue
 * and reset day counts defined in the base class. EmployeeAccrualTimeOffType copies these
 * properties in its constructor, and the date sorters order objects by AllowedAsOf.
 */
using System;
using System.Text;
using System.Web;
using Gentle.Framework;
using Belveren.Platform.Util;
using Belveren.WTO.Globalization;
using Belveren.WTO.Persistence;
using Belveren.WTO.Util;

namespace Belveren.WTO.Model
{
	/// <summary>
	/// Summary description for EmployeeTimeOffType.
	/// </summary>
	[ TableName( "employee_timeoff_type" ) ]
	public class EmployeeTimeOffType : TimeOffTypeBase
	{
		/// <summary>Values of IsAllowedDaysBlank.</summary>
		public enum TimeOffConstants
		{
			/// <summary>
			/// Takes its value from the SetDays member of
			/// Constants.TimeOffTypeValuesInIsAllowedBlank. Compare it with IsAllowedDaysBlank
			/// after casting it to int.
			/// </summary>
			NOT_BLANK = Constants.TimeOffTypeValuesInIsAllowedBlank.SetDays
		}

		#region Members
		private string employeeId = string.Empty;
		private string exceptionTypeId = string.Empty;
		private double allowedDays = 0.0;
		private int resetValueType= 0 ;
		/// <summary>
		/// Starts at DateTime.MinValue until set or loaded, so the date sorters place such entries
		/// first.
		/// </summary>
		private DateTime allowedAsOf = DateTime.MinValue ;
		private DateTime lastChangedOn = DateTime.MinValue ;
		private int isAllowedDaysBlank =0;
		private int isAllowed =0;
		/// <summary>
		/// WorkingHoursPerDay and TimeOffTrackingType have no column attribute, unlike the other
		/// stored properties.
		/// </summary>
		private double workingHoursPerDay;
		private int allowedDaysType =0 ;
		private int timeOffTrackingType;
		#endregion

		#region Constructor

		public EmployeeTimeOffType()
		{
			resetValueType=0;		
		}
		#endregion

		#region Properties

		[ TableColumn( "employee_id", false ) ]
		public string EmployeeId
		{
			get { return employeeId; }
			set { employeeId = value; }
		}

		[ TableColumn( "exception_type_id", false ) ]
		public string ExceptionTypeId
		{
			get { return exceptionTypeId; }
			set { exceptionTypeId = value; }
		}

		[ TableColumn( "allowed_days", false ) ]
		public double AllowedDays
		{
			get { return allowedDays; }
			set { allowedDays = value; }
		}

		[ TableColumn( "allowed_days_type", false ) ]
		public int AllowedDaysType
		{
			get { return allowedDaysType;}
			set { allowedDaysType = value; }
		}

		/// <summary>
		/// AllowedAsOf and LastChangedOn pass true as the second column attribute argument, while
		/// all other columns pass false.
		/// </summary>
		[ TableColumn( "allowed_as_of", true ) ]
		public DateTime AllowedAsOf
		{
			get { return allowedAsOf; }
			set { allowedAsOf = value; }
		}

		[ TableColumn( "last_changed_on", true ) ]
		public DateTime LastChangedOn
		{
			get { return lastChangedOn; }
			set { lastChangedOn = value; }
		}

		[ TableColumn( "is_allow_blank", false ) ]
		public int IsAllowedDaysBlank
		{
			get { return isAllowedDaysBlank; }
			set { isAllowedDaysBlank = value; }
		}

		[ TableColumn( "is_allowed", false ) ]
		public int IsAllowed
		{
			get { return isAllowed; }
			set { isAllowed = value; }
		}

		[ TableColumn( "reset_value_type", false ) ]
		public int ResetValueType
		{
			get { return resetValueType; }
			set { resetValueType = value; }
		}

		/// <summary>
		/// Returns an empty string when no exception type matches ExceptionTypeId. Each read costs
		/// one repository lookup.
		/// </summary>
		public string TimeOffName
		{
			get
			{
				string result = string.Empty;
				ExceptionType exceptionType = null;

				exceptionType = ExceptionTypeRepository.FindById( ExceptionTypeId );
				if ( exceptionType != null )
				{
					result = exceptionType.Name;
                }
				return result;
			}
		}

		public double WorkingHoursPerDay
		{
			get{ return workingHoursPerDay; }
			set{ workingHoursPerDay = value; }
		}

		public int TimeOffTrackingType
		{
			get{ return timeOffTrackingType;}
			set{ timeOffTrackingType = value; }
		}
		#endregion		

		#region Overriden methods

		/// <summary>
		/// Lists the identity, allowance and schedule fields one per line. The flags,
		/// ResetValueType and LastChangedOn are left out.
		/// </summary>
		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append( "EmployeeId=" );
			builder.Append( EmployeeId );
			builder.Append( "\n" );
			builder.Append( "ExceptionTypeId=" );
			builder.Append( ExceptionTypeId );
			builder.Append( "\n" );
			builder.Append( "AllowedDays=" );
			builder.Append( AllowedDays.ToString() );
			builder.Append( "\n" );
			builder.Append( "AllowedAsOf=" );
			builder.Append( AllowedAsOf.ToString() );
			builder.Append( "\n" );
			builder.Append( "DefaultAccrueType=" + DefaultAccrueType + "\n" );
			builder.Append( "DefaultResetType=" + DefaultResetType + "\n" );
			builder.Append( "AccrueYearlyMonth=" + AccrueYearlyMonth + "\n" );
			builder.Append( "AccrueEffectiveDay=" + AccrueEffectiveDay + "\n" );
			builder.Append( "AccrueNumDays=" + AccrueNumDays + "\n" );
			builder.Append( "ResetYearlyMonth=" + ResetYearlyMonth + "\n" );
			builder.Append( "ResetEffectiveDay=" + ResetEffectiveDay + "\n" );
			builder.Append( "ResetNumDays=" + ResetNumDays + "\n" );
			return builder.ToString();		
		}
		#endregion

		#region Validations
		/// <summary>
		/// Runs all three checks and keeps every message in order: initial balance, accrue days,
		/// then reset days.
		/// </summary>
		public override ValidationResult Validate()
		{			
			ValidationResult result = new ValidationResult();
			
			result.AddMessages( AllowedDaysValidation() );
			result.AddMessages( AccruedDaysValidation() );
			result.AddMessages( ResetDaysValidation() );
			return result;
		}

		public ValidationResult AllowedDaysValidation()
            {
                GlobalizationHelper gh = GetGlobalizationHelper();
                // Accepts values from -99999999999 to 99999999999 inclusive. For example,
                // 99999999999.0 passes and 100000000000.0 fails. NaN passes, because both
                // comparisons are false for it.
                if ( ( AllowedDays > 99999999999.0 ) || ( AllowedDays < -99999999999.0 ) )
                {
                    // The localized "AccrualDaysRange" template gets the field label as its first
                    // placeholder.
                    return new ValidationResult( string.Format( gh.GetValidationString( "AccrualDaysRange" ), "'Initial Balance'" ), ValidationResult.ErrorCode.InvalidArgument );
                }
                else
                    return new ValidationResult();
            }

		#endregion
	}
}
