using System;
using System.ComponentModel;
using System.Reflection;
using System.Web;
using Xheo.Licensing;
using System.Collections.Specialized;
using System.Globalization;
using Belveren.Platform.Util;
using Belveren.WTO.Globalization;
using Belveren.WTO.Model;
using Belveren.WTO.Persistence;
using Belveren.Helper.Activation;

namespace Belveren.WTO.Util
{
	/// <remarks> 
	/// This class is used for license validation, reissue and upgradation.
	/// </remarks>
	[LicenseProvider(typeof(ExtendedLicenseProvider))]
	public class WTOLicense : IDisposable
	{
	    private const string noLicFoundString = "No licenses found in ";
        private const string couldNotValidate = "Could not validate (or skipped) ";
        private const string tamperedString = "The data at the root level is invalid";
        private const string couldNotFindPublicKey = "Could not locate public license key embedded in assembly";
        private const string trialLicExpires = "The trial license has expired";

		// Belveren license allows Unlimited number of employees
		public const string UNLIMITED_SEATS = "Unlimited";
		private License license = null;
		private string dateFormat;

		/// <summary>
		/// Validates the given License file. If the license is tampered,
		/// cannot be loaded or has expired , it invalidates the license
		/// </summary>
		/// <returns>Validation Output</returns>

		public ValidationResult ValidateLicense()
		{
			var _resourceHelper = GetGlobalizationHelper(); // Added to support proper multi-lingual messages

			ValidationResult validationResult = new ValidationResult();
			// Only LicenseException is caught here; a missing build date attribute or an
			// unreadable maintenance date in the checks below reaches the caller.
			try
			{
				// The license must be assigned before the checks below, which all read it;
				// Validate throws instead of returning when no valid license is found.
				license = LicenseManager.Validate(typeof(WTOLicense), this);
				// All three checks run, so one result can carry several messages.
				validationResult.AddMessages(ValidateExpiryDate());
				validationResult.AddMessages(ValidateMaintenanceAgreementExpiryDate());
				validationResult.AddMessages(ValidateUsedSeats());
			}
			catch (LicenseException licenseException)
			{

                BelverenLogger.Debug(this, "Error creating license.", licenseException);
				string message = licenseException.Message;

				// The fallback messages below are added only if PopulateErrorMessage throws; any
				// message it added before throwing stays in the result.
				try
				{
				    PopulateErrorMessage(message, validationResult);
                }
                catch (Exception ex)
                {
                    BelverenLogger.Debug(this, "Exception parsing License Exception.", ex);

                    if (message.IndexOf("License has been altered or was not signed for current assembly") > 0 )
					{
						validationResult.AddMessage(_resourceHelper.GetValidationString("LicenseChanged")
							,ValidationResult.ErrorCode.InvalidLicense);
					}

					if (message.IndexOf("Could not load license pack") > 0)
					{
						validationResult.AddMessage("Invalid license file uploaded."
							,ValidationResult.ErrorCode.InvalidLicense);
					}
                }
			}

			return validationResult;
		}

		private GlobalizationHelper GetGlobalizationHelper()
		{
			// Outside a web request the helper is built with its default language; inside one it
			// follows the browser's preferred languages.
			return (HttpContext.Current == null) ? new GlobalizationHelper() : new GlobalizationHelper(HttpContext.Current.Request.UserLanguages);
		}

		private void PopulateErrorMessage(string message, ValidationResult vr)
		{
			var _resourceHelper = GetGlobalizationHelper(); // Added to support proper multi-lingual messages
			
			// The checks run in order and the first match wins, so exactly one message is added
			// per exception.
			if (message.IndexOf(trialLicExpires) != -1)
			{
				vr.AddMessage(_resourceHelper.GetValidationString("TrialExpired")
					, ValidationResult.ErrorCode.LicenseError);
			}
            else if (message.IndexOf(couldNotValidate) != -1)
            {
                try
                {
                    string contentLine = ParseContentLine(message);
					string formattedLongDate = ParseOutExpirationDate(contentLine);

					vr.AddMessage(_resourceHelper.GetValidationString("ChangeLicense") + // Changed 'Already Generation' validation message in globalization file.

						"'" + formattedLongDate + "'.",
						ValidationResult.ErrorCode.LicenseError);
                }
                catch (Exception ex)
                {
                    BelverenLogger.Error(this, "Unable to parse content line from xheo exception. " + message, ex);

                    vr.AddMessage("The current license has expired. Please replace the license file.", ValidationResult.ErrorCode.LicenseError);
                }
            }
            else if (message.IndexOf(tamperedString) != -1)
            {
                vr.AddMessage(_resourceHelper.GetValidationString("LicenseChanged")
                    , ValidationResult.ErrorCode.LicenseError);
            } // Changed license tampered validation message in globalization file.
            else if(message.IndexOf(noLicFoundString)!= -1)
            {
               vr.AddMessage(_resourceHelper.GetValidationString("UnableToLocate")
                   , ValidationResult.ErrorCode.InvalidLicense);
            }//Changed license not found validation message in globalization file.
           else if(message.IndexOf(couldNotFindPublicKey)!= -1)
            {
                // ParseContentLine returns the whole message unchanged when it has no "Reason:"
                // section.
                string contentLine = ParseContentLine(message);

                vr.AddMessage("'" + contentLine + "'" + _resourceHelper.GetValidationString("ErrorCaused"),
                        ValidationResult.ErrorCode.LicenseError);
            } // Changed couldNotFind public key validation message in globalization file.
			else
			{
                BelverenLogger.Error(this, "Unable to parse content line from xheo exception. " + message);

				vr.AddMessage(_resourceHelper.GetValidationString("UnableToLocate")
					,ValidationResult.ErrorCode.LicenseError);
			}
		}

		/// <summary>
		/// Invalidates the license if it has expired
		/// </summary>
		/// <returns>Validation Result </returns>
		
        private ValidationResult ValidateExpiryDate()
		{
			var _resourceHelper = GetGlobalizationHelper(); // Added to support proper multi-lingual messages
			
			// Only the date parts are compared, so a license stays valid through its whole expiry
			// day.
			if(ExpiryDateAsDate().Date < DateTime.Now.Date)
			{
				return new ValidationResult(
					_resourceHelper.GetValidationString("GetNewActivationKey") + "'" + ExpiryDateAsDate().ToLongDateString() + "'.",
					ValidationResult.ErrorCode.ActivationKeyError);
			}
			return new ValidationResult();
		}

		/// <summary>
		/// Invalidates the maintenance agreement if it has expired
		/// </summary>
		/// <returns>Validation Result </returns>
        private ValidationResult ValidateMaintenanceAgreementExpiryDate()
		{
			var _resourceHelper = GetGlobalizationHelper(); // Added to support proper multi-lingual messages
			
			if (!CanUpgrade())
			{
				return new ValidationResult(
						_resourceHelper.GetValidationString("MaintenanceAggreement"), // Changed Maintenance Aggreement validation message in globalization file.
						ValidationResult.ErrorCode.LicenseError);
			}
			return new ValidationResult();
		}

        /// <summary>
        /// Invalidates the license if has exceeded the license limit
        /// </summary>
        /// <returns>Validation Result </returns>
        public ValidationResult ValidateUsedSeats()
		{
		    var _resourceHelper = GetGlobalizationHelper(); // Added to support proper multi-lingual messages
			
			if (HasEmployeeCountExceededLicense())
			{
				return new ValidationResult(
						_resourceHelper.GetValidationString("EmployeesExceeded"), // Changed Employeesexceeded validation message in globalization file.
						ValidationResult.ErrorCode.LicenseError);
			}

			return new ValidationResult();
		}

		/// <summary>
		/// Used to get the error message for the license exception
		/// </summary>
		/// <param name="message"></param>
		/// <returns></returns>
        public string ParseContentLine(string message)
        {

            const string reasonString = "Reason:";

            if (message.IndexOf(reasonString) == -1)
            {
                return message;
            }

            // The skip of two characters past "Reason:" steps over a two-character line break, so
            // body starts at the first reason line.
            string body = message.Substring(message.IndexOf(reasonString) + reasonString.Length + 2);

            int endOfFirstLine = body.IndexOf(Environment.NewLine);
            int endOfSecondLine = body.IndexOf(Environment.NewLine, endOfFirstLine + 2);
            int endOfThirdLine = body.IndexOf(Environment.NewLine, endOfSecondLine + 2);
            int endOfFourthLine = body.IndexOf(Environment.NewLine, endOfThirdLine + 2);
            int endOfFifthLine = body.IndexOf(Environment.NewLine, endOfFourthLine + 2);
            int endOfSixthLine = body.IndexOf(Environment.NewLine, endOfFifthLine + 2);
            int endOfSeventhLine = body.IndexOf(Environment.NewLine, endOfSixthLine + 2);

            string line1 = body.Substring(0, endOfFirstLine - 2);

            if (line1.IndexOf("asp.net") == -1)
            {
                // A body whose first line lacks "asp.net" yields the seventh line, the text
                // between the sixth and seventh line breaks.
                return body.Substring(endOfSixthLine + 2, endOfSeventhLine - endOfSixthLine - 2);
            }

            if (endOfSeventhLine == -1)
            {
                // With no seventh break, the rest of the body after the sixth break is returned.
                return body.Substring(endOfSixthLine + 2, body.Length - endOfSixthLine - 2);
            }

            int endOfEightLine = body.IndexOf(Environment.NewLine, endOfSeventhLine + 2);
            int endOfNinthLine = body.IndexOf(Environment.NewLine, endOfEightLine + 2);

            string line8 = body.Substring(endOfEightLine + 2, endOfNinthLine - endOfEightLine - 2);

            if (line8.IndexOf(couldNotValidate) != -1)
            {
                return line8;
            }

            // The plus 4 skips the line break and two further characters ahead of the ninth line,
            // which runs to the end of the body.
            string line9 = body.Substring(endOfNinthLine + 4, body.Length - endOfNinthLine - 4);

            if (line9.IndexOf(couldNotValidate) != -1)
            {
                return line9;
            }

            // When neither line names the failed validation, the eighth line is the default.
            return line8;
        }

		/// <summary>
		/// Used to get the expiry date from the string returned by exception.
		/// </summary>
		/// <param name="contentLine"></param>
		/// <returns></returns>
		public string ParseOutExpirationDate(string contentLine)
		{
			const string expirationString = "Expiration date was ";
			// The date runs from just after the phrase to one character before the end, dropping a
			// trailing character such as a closing period.
			int startIndex = contentLine.IndexOf(expirationString) + expirationString.Length;
			int endIndex = contentLine.Length - startIndex - 1;

			string expDateString = contentLine.Substring(startIndex,endIndex);

			// DateTime.Parse uses the current culture and throws on text it cannot read; the
			// caller in PopulateErrorMessage catches that and adds a generic expiry message.
			return System.DateTime.Parse(expDateString).ToLongDateString();
		}

        /// <summary>
        /// Removes from cache
        /// </summary>

        public static void ResetCache()
		{
			// Clears the provider's cached result for this type so the next Validate call does not
			// reuse it.
			ExtendedLicenseProvider.ResetCacheForType(typeof(WTOLicense));
		}

		/// <summary>
		/// Used to get the location of the license key; always "-"
		/// </summary>
		public string LicenseKeyLocation
		{
			get
			{
				// Both branches return "-", so the value never depends on the license.
				return (license == null) ? "-" : "-";
			}
		}

		/// <summary>
		/// Used to get the maximum number of employees applicable for the license. Displays "Unlimited" if the license allows unlimited employees
		/// </summary>
		public string LicensedSeats
		{
			get
			{
			    string result = string.Empty;

				if (license == null)
				{
					result = "-"; // used for condition if license is empty for label.text
				}
				else
				{
                    // A "Resources" value of -1 marks unlimited seats.
                    result = NumberOfLicensedSeats == -1 ? UNLIMITED_SEATS : NumberOfLicensedSeats.ToString();
				}

                return result;
			}
		}

		/// <summary>
		/// Used to get the number of seats consumed
		/// </summary>
		public string UsedLicenses
		{
			get { return NumberOfUsedLicences.ToString(); }
		}

        private bool HasEmployeeCountExceededLicense()
        {
            if (license == null)
            {
                // Without a license every seat count is treated as exceeded.
                return true;
            }

            int allowedNumberOfEmployees = NumberOfLicensedSeats;
            if (allowedNumberOfEmployees == -1) //Licensed for Unlimited Seats
            {
                return false;
            }

            // Usage equal to the limit is not an excess; for example, 10 used of 10 passes here,
            // while CanAddMoreEmployees refuses an eleventh.
            return (NumberOfUsedLicences > allowedNumberOfEmployees);
        }

		/// <summary>
		/// Used to check if the consumed seats is less than the license limit
		/// </summary>
		/// <returns>true , if seats are available</returns>
		public bool CanAddMoreEmployees()
		{
			if (license == null)
			{
				return false;
			}

			int allowedNumberOfEmployees = NumberOfLicensedSeats;
			if (allowedNumberOfEmployees == -1) //Licensed for Unlimited Seats
			{
				return true;
			}
			return (NumberOfUsedLicences < allowedNumberOfEmployees);
		}
		
		/// <summary>
		/// Used to get the number of available licenses (licensed seats minus used seats)
		/// </summary>
		public Int32 NumberOfRemainingLicense
		{
			// With no license both terms are 0. With unlimited seats the result is negative, for
			// example -1 minus 5 used gives -6.
			get { return NumberOfLicensedSeats - NumberOfUsedLicences; }
		}

		/// <summary>
		/// Used to get the license limit
		/// </summary>
		private Int32 NumberOfLicensedSeats
		{
			get
			{
				if (license == null)
				{
					return 0;
				}
				ExtendedLicense licenseImp = (ExtendedLicense)license;
				var numberOfEmployees = 0;
				// Parse throws when "Resources" is absent or not a whole number.
				numberOfEmployees = Int32.Parse(((NameValueCollection)licenseImp.Values)["Resources"]);
				return numberOfEmployees;

			}
		}

		/// <summary>
		/// Used to get the number of seats consumed
		/// </summary>
		private Int32 NumberOfUsedLicences
		{
			get
			{
				if (license == null)
				{
					return 0;
				}

				// The count is read afresh on every access; nothing is cached here.
				var numberOfEmployees = UserRepository.FindAllEnabled();
				return numberOfEmployees;
			}
		}

		/// <summary>
		/// Used to get the license expiry date 
		/// </summary>
		public string ExpiryDate
		{
			get
			{
				if (license == null)
				{
					return "-";
				}
				DateTime expiryDate = ExpiryDateAsDate();
                //expiry date is a "nominal" day as per the schema rather than a date timestamp
                //it should be displayed as is, without converting to local datetime
                //hence taking its .Date part.
                expiryDate = expiryDate.Date;
                // The invariant culture keeps separators and month names fixed, independent of the
                // server's culture.
                return expiryDate.ToString(DateFormat, DateTimeFormatInfo.InvariantInfo);

            }
		}

		/// <summary>
		/// Used to get the required date display format . For eg : mm/dd/yyyy
		/// </summary>
		public string DateFormat
		{
			get { return dateFormat; }
			set { dateFormat = value; }
		}

		/// <summary>
		/// Used to get the license expiry date
		///	It changed for activation key. 
		/// It expiry date is for trail versions. And should be replaced with new activation key.
		/// </summary>
		private DateTime ExpiryDateAsDate()
		{
			ExtendedLicense licenseImp = (ExtendedLicense)license;

			// A license with exactly one limit takes its expiry from the activation key stored in
			// the database; any other count uses the license's own expiry.
			if(licenseImp.Limits.Count == 1)
			{
				return GetExtendedLicenseExpiryDate();
			}
			else
			{
				return licenseImp.Expires;
			}
		}

		/// <summary>
		/// Used to get the Application Activation Key expiry date.
		/// Based upon Activation Email and Activation Key from the database.
		/// </summary>
		/// <returns>DateTime</returns>
		private DateTime GetExtendedLicenseExpiryDate()
		{	
			/*
			 *	Currently Activation Key and Email are stored in the database 
			 *		during activation.
			 */
			var activationKey = new ActivationKey();
			
			String applicationActivationKey = ApplicationInformation.ActivationKey.Value;

			//False is the value, when Application Information is inserted during installation.
			if(applicationActivationKey == "false")
			{	
				BelverenLogger.Debug(this, "ActivationKey is not avaliable in the database.");
				// The "false" sentinel maps to yesterday, so the day comparison in
				// ValidateExpiryDate always reports it as expired.
				return DateTime.Now.AddDays(-1);
			} 

			String emailAddress = ApplicationInformation.ActivationEmail.Value;

			return activationKey.GetDateFromActivationKey(emailAddress, applicationActivationKey);			
		}

        /// <summary>
        /// Used to get the Maintenance Agreement expiry date
        /// </summary>
        /// 
        public string MaintenanceAgreementExpiryDate
        {
            get
            {
                if (license == null)
                {
                    return "-";
                }

                // if this is sliding license then return expire date
                ExtendedLicense licenseImp = (ExtendedLicense)license;

                // The same one-limit rule applies: such a license shows the activation key expiry,
                // every other count shows the MaintenanceAgreementExpires value.
                string result = (licenseImp.Limits.Count != 1) ? GetMaintenanceAgreementExpiryDate().ToString(DateFormat, DateTimeFormatInfo.InvariantInfo) : GetExtendedLicenseExpiryDate().ToString(DateFormat, DateTimeFormatInfo.InvariantInfo);

                return result;
            }
        }
			
		private DateTime GetMaintenanceAgreementExpiryDate()
		{
			ExtendedLicense licenseImp = (ExtendedLicense)license;
			string expiryDateText = ((NameValueCollection)licenseImp.Values)["MaintenanceAgreementExpires"];
			// A missing or unreadable MaintenanceAgreementExpires value makes Parse throw.
			return DateTime.Parse(expiryDateText);	
		}

		/// <summary>
		/// Used to check if the current version is available in customer maintenance period
		/// </summary>
		/// <returns>false , if version is not available in maintenance period</returns>
		protected bool CanUpgrade()
		{
			// The agreement must end strictly after the build date; ending on the build instant
			// itself blocks the upgrade.
			return GetMaintenanceAgreementExpiryDate() > DateOfThisBuild();
		}

		/// <summary>
		/// Used to get the date this version was released
		/// </summary>
		/// <returns>datetime of current application build </returns>
		private DateTime DateOfThisBuild()
		{
			// Only an attribute of exactly this type counts; a subclass of it is not matched.
			object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(true);
			foreach (Object attribute in attributes)
				if (attribute.GetType().Equals(typeof(AssemblyBuildDateAttribute)))
					return (attribute as AssemblyBuildDateAttribute).BuildDate;

			BelverenLogger.Error(typeof(WTOLicense), "Unable to locate the time this assembly was built.");
			throw new Exception("Unable to locate the time this assembly was built.");
		}


		/// <summary>
		/// Dispose off the current object
		/// </summary>
		public void Dispose()
		{

			if (license != null)
			{
				license.Dispose();
				// Clearing the field makes a second Dispose a no-op and makes later reads behave
				// as if no license were loaded.
				license = null;
			}

		}

		/// <summary>
		/// Used for final license validation , it checks the customer entered activation key with 
		/// that in license . Invoked from administration page during license reissues.
		/// </summary>
		/// <param name="emailAddress">Customer Email at the time of product purchase</param>
		/// <param name="activationKey">Activation Key got after purchase</param>
		/// <returns>Validation Result</returns>
		public ValidationResult UpdateActivation(String emailAddress, String activationKey)
		{			
			var _resourceHelper = GetGlobalizationHelper(); // Added to support proper multi-lingual messages
			
			var activationKeyObj = new ActivationKey();
			
			if(activationKeyObj.IsValidActivationKey(emailAddress, activationKey))
			{
				// The key and email are saved before revalidating, because the expiry check reads
				// them back from ApplicationInformation. They stay saved even if the revalidation
				// then fails.
				ApplicationInformation applicationActivationKeyEntity = ApplicationInformation.ActivationKey;
				applicationActivationKeyEntity.Value = activationKey;
				BaseRepository.Save(applicationActivationKeyEntity);

				ApplicationInformation applicationActivationEmailEntity = ApplicationInformation.ActivationEmail;
				applicationActivationEmailEntity.Value = emailAddress;
				BaseRepository.Save(applicationActivationEmailEntity);

				return ValidateLicense();
			}
			return new ValidationResult(_resourceHelper.GetValidationString("InvalidKey") // Changed Activation key validation message in globalization file.
										,ValidationResult.ErrorCode.ActivationKeyError);
		}

		/// <summary>
		/// Used to check if this is a sliding license
		/// </summary>
		public bool IsSliding
		{
			get
			{
				BelverenLogger.Debug(this, "In IsSliding...");
				if (null == license)
				{
					return false;
				}

				ExtendedLicense licenseImp = (ExtendedLicense)license;
				// Any limit at all counts as sliding here, while the expiry paths single out
				// exactly one limit.
				return (licenseImp.Limits.Count > 0);
			}
		}
	}
}
