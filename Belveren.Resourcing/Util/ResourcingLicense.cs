/*
 * Checks the product license through the component-model LicenseManager and reports every problem
 * as a ValidationResult rather than an exception. ValidateLicense must run first, because it
 * stores the license that the seat, expiry and maintenance queries read. The public properties
 * return placeholders such as "-" or "0", or false, while no license is loaded. After a successful
 * validation the code checks the expiry date, then the maintenance agreement against the
 * assembly's build date, then the enabled resources against the licensed seats. When validation
 * throws, the exception text is parsed for a known reason line and turned into a user message.
 * UpdateActivation stores a new activation key and e-mail, then validates again.
 * ValidationException wraps a failed result.
 */
using System;
using System.Reflection;
using System.Globalization;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Security.Authentication;
using System.Security.Cryptography;
using Belveren.Platform.Model;
using Belveren.Platform.Util;

using Xheo.Licensing;

using Belveren.Resourcing.Model;
using Belveren.Resourcing.Persistence;
using Belveren.Resourcing.Security;
using Belveren.Helper.Activation;

namespace Belveren.Resourcing.Util
{
	/// <summary>
	/// Used to validate license related.
	/// </summary>
	[LicenseProvider(typeof(Xheo.Licensing.ExtendedLicenseProvider))]
	public class ResourcingLicense : System.IDisposable
	{
		/// <summary>
		/// Fragments that PopulateErrorMessage looks for in the reason line of a LicenseException,
		/// tested in a fixed order to choose the user message.
		/// </summary>
		private const string noLicFoundString = "No licenses found in ";
		private const string couldNotValidate = "Could not validate (or skipped) ";
		private const string tamperedString = "The data at the root level is invalid";
		private const string couldNotFindPublicKey = "Could not locate public license key embedded in assembly";
		private const string trialLicExpires = "The trial license has expired";
		
		/// <summary>
		/// Shown by LicensedSeats when the license's Resources value is -1, which the seat checks
		/// treat as having no limit.
		/// </summary>
		public const string UNLIMITED_SEATS = "Unlimited";

		/// <summary>
		/// Set by ValidateLicense and released by Dispose; it is not reassigned when
		/// LicenseManager.Validate throws.
		/// </summary>
		private License license = null;

		/// <summary>
		/// Only instantiated the license if requested.
		/// </summary>
		public ValidationResult ValidateLicense()
		{
			ValidationResult vr = new ValidationResult();
			try 
			{
				// The three checks below run only if validation succeeds, and each adds its
				// messages to vr. Only LicenseException is caught here, so exceptions from the
				// checks, such as DateOfThisBuild's, reach the caller.
				license = LicenseManager.Validate(typeof(ResourcingLicense), this);
				vr.AddMessages(ValidateExpiryDate());
				vr.AddMessages(ValidateMaintenanceAgreementExpiryDate());
				vr.AddMessages(ValidateUsedSeats());
			}
			catch (LicenseException e) 
			{
				BelverenLogger.Debug(this, "Error creating license.", e);
				try
				{
					string message = e.Message;
					// Parsing can throw, for example when the message has fewer line breaks than
					// ParseContentLine expects; the inner catch then falls back to the
					// missing-license message.
					PopulateErrorMessage(message, vr);
				}
				catch (Exception exceptionInParsingTheLicense)
				{
					BelverenLogger.Debug(this, "Exception parsing License Exception.", exceptionInParsingTheLicense);
					vr.AddMessage("The system is unable to locate a license file. Please upload a valid license file.", ValidationResult.ErrorCode.LICENSE_EXCEPTION_LOCATION);
				}
			}
			return vr;
		}

		private void PopulateErrorMessage(string message, ValidationResult vr)
		{
			// The first matching fragment wins, so a reason line that holds both the trial-expiry
			// text and the could-not-validate text reports the trial expiry.
			string contentLine = ParseContentLine(message);
			if (contentLine.IndexOf(trialLicExpires) != -1)
				vr.AddMessage("Your trial license has expired and can no longer be extended. Please obtain a valid license.", ValidationResult.ErrorCode.LICENSE_EXCEPTION);
			else if (contentLine.IndexOf(couldNotValidate) != -1)
			{
				// This branch relies on the reason line holding an "Expiration date was " phrase,
				// which ParseOutExpirationDate reformats as a long date.
				string date = ParseOutExpirationDate(contentLine);
				vr.AddMessage("The current license expired on " + date + ". Please replace the license file.", ValidationResult.ErrorCode.LICENSE_EXCEPTION);
			}
			else if (contentLine.IndexOf(tamperedString) != -1)
				vr.AddMessage("The license file provided seems to have been changed. Please upload a valid license file.", ValidationResult.ErrorCode.LICENSE_EXCEPTION);
			else if (contentLine.IndexOf(noLicFoundString) != -1)
				vr.AddMessage("The system is unable to locate a license file. Please upload a valid license file.", ValidationResult.ErrorCode.LICENSE_EXCEPTION_LOCATION);
			else if (contentLine.IndexOf(couldNotFindPublicKey) != -1)
				vr.AddMessage(contentLine + "  This error is usually caused by Xheo.Licensing.dll being in the GAC, but not in the local bin directory.", ValidationResult.ErrorCode.LICENSE_EXCEPTION);
			else
			{
				// An unrecognised reason logs the whole exception text and still reports a missing
				// license, but with the general error code instead of the location code.
				BelverenLogger.Error(this, "Unable to parse content line from xheo exception. " + message);
				vr.AddMessage("The system is unable to locate a license file. Please upload a valid license file.", ValidationResult.ErrorCode.LICENSE_EXCEPTION);
			}
		}

		private ValidationResult ValidateExpiryDate()
		{
			// Only calendar dates are compared, so a license that expires today still passes. The
			// failure uses the activation error code.
			if (ExpiryDateAsDate().Date < DateTime.Now.Date)
				return new ValidationResult("The current trial license expired on " + ExpiryDateAsDate().ToLongDateString() + ". Please obtain a new activation key.", ValidationResult.ErrorCode.ACTIVATION_FAILURE);
			else
				return new ValidationResult();
		}
		
		private ValidationResult ValidateMaintenanceAgreementExpiryDate()
		{
			// Fails when the maintenance agreement ended on or before the date this assembly was
			// built.
			if (! CanUpgrade())
				return new ValidationResult("Maintenance Aggreement has expired.", ValidationResult.ErrorCode.LICENSE_EXCEPTION);
			else
				return new ValidationResult();
		}

		private ValidationResult ValidateUsedSeats()
		{
			if (HasResourceCountExceededLicense())
				return new ValidationResult("The number of bookable resources has exceeded your license agreement.", ValidationResult.ErrorCode.LICENSE_EXCEPTION);
			else
				return new ValidationResult();
		}
		
		#region parsing the license exception message

		/// <summary>
		/// Returns the message unchanged when it has no "Reason:" tag. Otherwise it skips the tag
		/// and the two characters after it. If the first line lacks "asp.net", the text between the
		/// sixth and seventh breaks is returned. Otherwise the reason is taken from the later
		/// lines.
		/// </summary>
		public string ParseContentLine(string message)
		{
			string reasonTag = "Reason:";
			if (message.IndexOf(reasonTag) == -1)
				return message;
			string substr = message.Substring(message.IndexOf(reasonTag) + (reasonTag.Length + 2));

			//find the linefeeds, using their nth position in the message to determine which line the needed message is
			int lf1 = substr.IndexOf(Environment.NewLine);
			// Each search starts two characters past the previous break so that it finds the next
			// break. A missing break yields -1, and the following search then restarts near the
			// start of the text.
			int lf2 = substr.IndexOf(Environment.NewLine, lf1 + 2);
			int lf3 = substr.IndexOf(Environment.NewLine, lf2 + 2);
			int lf4 = substr.IndexOf(Environment.NewLine, lf3 + 2);
			int lf5 = substr.IndexOf(Environment.NewLine, lf4 + 2);
			int lf6 = substr.IndexOf(Environment.NewLine, lf5 + 2);
			int lf7 = substr.IndexOf(Environment.NewLine, lf6 + 2);

			// Only whether this first line contains "asp.net" matters here.
			string testForWebForm = substr.Substring(0, lf1-2);
			if (testForWebForm.IndexOf("asp.net") == -1)
				return substr.Substring(lf6 + 2, lf7 - lf6 -2);

			// With no seventh break, everything after the sixth break is the reason.
			if (lf7 == -1)
				return substr.Substring(lf6 + 2, substr.Length - lf6 - 2);
			else
			{
				//return the license error message from the exception 
				//(the web and win gui messages can be different so the following code takes care of both)
				int lf8 = substr.IndexOf(Environment.NewLine, lf7 + 2);
				int lf9 = substr.IndexOf(Environment.NewLine, lf8 + 2); 

				// The ninth line is the web form of the reason, and the text four characters past
				// the ninth break is the desktop form. Whichever one contains the
				// could-not-validate fragment is returned, with the web line as the fallback.
				string webString = substr.Substring(lf8 + 2, lf9 - lf8 - 2);
				if (webString.IndexOf(couldNotValidate) != -1)
					return webString;
				string winString = substr.Substring(lf9 + 4, (substr.Length - lf9) - 4);
				if (winString.IndexOf(couldNotValidate) != -1)
					return winString;
				return webString;
			}
		}

		public string ParseOutExpirationDate(string contentLine)
		{
			//get the date 
			string msg = "Expiration date was ";
			// Takes the text after the phrase and drops its final character. If the phrase is
			// missing, IndexOf gives -1 and the start falls just before the phrase length.
			int startIndex = contentLine.IndexOf(msg) + msg.Length;
			int length = contentLine.Length - startIndex - 1;
			string dateOnly = contentLine.Substring(startIndex, length);

			// DateTime.Parse uses the current culture and throws on text it cannot read.
			return DateTime.Parse(dateOnly).ToLongDateString();
		}
		#endregion
		
		public static void ResetCache()
		{
			// Asks the licensing provider to reset what it has cached for this type, so a later
			// ValidateLicense reads the license again.
			ExtendedLicenseProvider.ResetCacheForType(typeof(ResourcingLicense));
		}

		#region Properties

		public string LicenseKeyLocation
		{
			get
			{
				if (license == null)
					return "-";
				return "-";
			}
		}
		public string LicensedSeats
		{
			get
			{
				if( license == null )
					return "-";
				// A value of -1 from the license means there is no seat limit.
				return NumberOfLicensedSeats == -1 ? UNLIMITED_SEATS : NumberOfLicensedSeats.ToString();
			}
		}

		public string UsedLicenses
		{
			// Before a license has been validated this shows "0", not a placeholder dash.
			get	{ return NumberOfUsedLicences.ToString(); }
		}
		
		private bool HasResourceCountExceededLicense()
		{
			// With no license the seat count counts as exceeded.
			if (license == null)
				return true;
			int numLicensed = NumberOfLicensedSeats;
			if (numLicensed == -1)
				return false;
			// Strictly greater, so using exactly the licensed seats passes validation. With 5
			// seats and 5 enabled resources this returns false, and CanAddMoreResources also
			// returns false, because 5 < 5 fails.
			return NumberOfUsedLicences > numLicensed;
		}
		
		public bool CanAddMoreResources()
		{
			if (license == null)
				return false;
			int numLicensed = NumberOfLicensedSeats;
			if (numLicensed == -1) 
				return true;
			return NumberOfUsedLicences < numLicensed;
		}

		private int NumberOfLicensedSeats
		{
			get
			{
				if (license == null)
					return 0;
				ExtendedLicense eLicense = (ExtendedLicense) license;
				// int.Parse throws if the Resources value is not a number.
				return int.Parse(eLicense.Values["Resources"]);
			}
		}

		private int NumberOfUsedLicences
		{
			get
			{
				if (license == null)
					return 0;
				// Queries the repository on every read, so each seat check uses the current count
				// of enabled resources.
				Resource[] resources = ResourceRepository.FindAllEnabled();
				return resources.Length;
			}
		}
		
		public string ExpiryDate
		{
			get
			{
				if (license == null)
					return "-";
				return ExpiryDateAsDate().ToLongDateString();
			}
		}

		private DateTime ExpiryDateAsDate()
		{
			ExtendedLicense eLicense = (ExtendedLicense) license;
			// Requires a loaded license. A license with exactly one limit takes its expiry from
			// the stored activation key; any other license uses its own Expires date.
			if (eLicense.Limits.Count == 1)
				return GetExtendedLicenseExpiryDate();
			return eLicense.Expires;
		}

		private DateTime GetExtendedLicenseExpiryDate()
		{
			ActivationKey key = new ActivationKey();
			string licenseString = SystemPreference.ActivationKey.Value;
			// A stored value of "false" means no key has been saved. Returning yesterday makes
			// ValidateExpiryDate report the license as expired.
			if (licenseString == "false")
			{
				BelverenLogger.Debug(this, "ActivationKey is not avaliable in the database.");
				return DateTime.Now.AddDays(-1d);
			}
			// Decodes the date from the key together with the e-mail address that UpdateActivation
			// stored with it.
			return key.GetDateFromActivationKey(SystemPreference.ActivationEmail.Value, licenseString);
		}

		public string MaintenanceAgreementExpiryDate
		{
			get
			{
				if (license == null)
					return "-";
				ExtendedLicense eLicense = (ExtendedLicense) license;
				string date;
				// Uses the same one-limit rule as ExpiryDateAsDate, but other licenses show the
				// maintenance agreement date instead of Expires.
				if (eLicense.Limits.Count == 1)
					date = GetExtendedLicenseExpiryDate().ToLongDateString();
				else
					date = GetMaintenanceAgreementExpiryDate().ToLongDateString();
				return date;
			}
		}

		private DateTime GetMaintenanceAgreementExpiryDate()
		{
			ExtendedLicense eLicense = (ExtendedLicense) license;
			string maintenanceExpiryDate = eLicense.Values["MaintenanceAgreementExpires"];

			// Parsed with the current culture; a missing or unreadable value throws.
			return DateTime.Parse(maintenanceExpiryDate);
		}
		
		protected bool CanUpgrade()
		{
			// Strictly later than the build date, so an agreement that ends on the build date
			// fails.
			return (GetMaintenanceAgreementExpiryDate() > DateOfThisBuild());
		}

		private DateTime DateOfThisBuild()
		{
			object[] customAttributes = Assembly.GetExecutingAssembly().GetCustomAttributes(true);
			foreach (object attribute in customAttributes)
			{
				if (attribute.GetType().Equals(typeof(AssemblyInformationalVersionAttribute)))
				{
					AssemblyInformationalVersionAttribute version = (AssemblyInformationalVersionAttribute)attribute;
					// The informational version is parsed as a date with the US English culture,
					// so the day and month order does not depend on the machine's settings.
					IFormatProvider formatProvider = new CultureInfo("en-US", true);
					return DateTime.Parse(version.InformationalVersion, formatProvider);
				}
			}
			BelverenLogger.Error(typeof(ResourcingLicense), "Unable to locate the time this assembly was built.");
			// Thrown when the assembly has no informational version, so CanUpgrade cannot return a
			// result.
			throw new Exception("Unable to locate the time this assembly was built.");
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			if (license != null)
			{
				license.Dispose();
				// Cleared so that a second Dispose does nothing and the properties fall back to
				// their placeholders.
				license = null;
			}
		}

		#endregion

		/// <summary>
		/// Stores the activation key and e-mail address when the key is valid, then validates the license again.
		/// </summary>
		/// <param name="emailAddress"></param>
		/// <param name="activationKey"></param>
		public ValidationResult UpdateActivation(string emailAddress, string activationKey)
		{
			ActivationKey key = new ActivationKey();
			// An invalid key returns a failure and leaves the stored preferences unchanged.
			if (key.IsValidActivationKey(emailAddress, activationKey))
			{
				SystemPreference activationKeyFromDb = SystemPreference.ActivationKey;
				activationKeyFromDb.Value = activationKey;
				// Both preferences are saved before revalidation, because
				// GetExtendedLicenseExpiryDate reads the key and the e-mail during it.
				BaseRepository.Save(activationKeyFromDb);

				SystemPreference activationEmail = SystemPreference.ActivationEmail;
				activationEmail.Value = emailAddress;
				BaseRepository.Save(activationEmail);

				return ValidateLicense();
			}
		 
			return new ValidationResult("The activation key provided is not valid.",ValidationResult.ErrorCode.ACTIVATION_FAILURE);
		}
		
		public bool IsSliding
		{
			get 
			{
				BelverenLogger.Debug(this, "In IsSliding...");
				if (license == null)
					return false;
				ExtendedLicense eLicense = (ExtendedLicense) license;
				// Any limit marks the license as sliding, while ExpiryDateAsDate uses the
				// activation key only when there is exactly one limit.
				return eLicense.Limits.Count > 0;
			}
		}
	}

	/// <summary>
	/// ValidationException class.
	/// </summary>
	public class ValidationException : ApplicationException
	{
		#region Fields
		/// <summary>
		/// Kept so callers can read each message. The exception text joins all messages one per
		/// line, and a passing result gets a fixed message instead.
		/// </summary>
		private ValidationResult vr;
		#endregion
	
		#region Constructors
		/// <summary>
		/// ValidationException constructor.
		/// </summary>
		/// <param name="vr">Result of a validation operation.</param>
		public ValidationException(ValidationResult vr) :
			base((
					vr.IsNotValid ? vr.AllMessagesAsString(Environment.NewLine) :
						"A positive validation was passed to validation exception."
				)
			)
		{
			this.vr = vr;
		}
		#endregion
		
		#region Properties
		/// <summary>
		/// Gets the validation result.
		/// </summary>
		public ValidationResult ValidationResult
		{
			get
			{
				return vr;
			}
		}

		#endregion
	}
}
