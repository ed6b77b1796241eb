/*
 * Replaces the license file in a directory with uploaded bytes and reports problems through a
 * ValidationResult. Replace accepts only a plain file name ending in ".lic", renames every
 * existing .lic file to .lic.bak, writes the new bytes, then constructs WTOLicense to check them,
 * resetting the license cache before and after the write. If that check throws LicenseException,
 * an error is added and the backups are renamed back; after either outcome the remaining .bak
 * files are deleted. Messages are localized from the current request's languages when a request
 * exists.
 */
using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Web;
using Belveren.Platform.Util;
using Belveren.WTO.Util;
using Belveren.WTO.Globalization;

namespace Belveren.WTO.UI.GUIHelper
{
	public class LicenseKeyReplacer
	{
		private string licenseKeyFileName;
		private string licenseKeyDirectory;
		private byte[] licenseKeyFileAsBytes;
		public LicenseKeyReplacer(string licenseKeyFileName, string licenseKeyDirectory, byte[] licenseKeyFileAsBytes)
		{
			this.licenseKeyFileName = licenseKeyFileName;
			this.licenseKeyDirectory = licenseKeyDirectory;
			this.licenseKeyFileAsBytes = licenseKeyFileAsBytes;
		}
		public string LicenseKeyFileName
		{
			get
			{
				return licenseKeyFileName;
			}
		}
		public string LicenseKeyDirectory
		{
			get
			{
				return licenseKeyDirectory;
			}
		}
		/// <summary>
		/// Performs no checks and returns an empty result.
		/// </summary>
		public ValidationResult Validate()
		{
			return new ValidationResult();
		}
		/// <summary>
		/// Joins directory and name with no separator, so licenseKeyDirectory needs a trailing one;
		/// "lic\" and "a.lic" give "lic\a.lic".
		/// </summary>
		private string Path
		{
			get
			{
				return licenseKeyDirectory + licenseKeyFileName;
			}
		}
		public ValidationResult Replace()
		{
			ValidationResult result = new ValidationResult();
			GlobalizationHelper globalizationHelper = GetGlobalizationHelper();
			// Names with a directory part or invalid characters are rejected, so the file is
			// written directly into licenseKeyDirectory.
			if (licenseKeyFileName.EndsWith(".lic") && IsPlainFileName(licenseKeyFileName))
			{
				WTOLicense.ResetCache();
				// The backup runs before the write, leaving the new file as the only .lic file in
				// the directory.
				BackUpLicense();
				BelverenLogger.Debug(this, "Writing license file ... " + Path);
				WriteToFile(Path, ref licenseKeyFileAsBytes, result);
				WTOLicense.ResetCache();
				try
				{
					new WTOLicense();
				}
				catch (LicenseException e)
				{
					result.AddMessage(globalizationHelper.GetValidationString("LicenseInvalid"), ValidationResult.ErrorCode.LICENSE_INVALID);
					BelverenLogger.Debug(this, "License file is invalid.", e);
					// Restores the earlier files by stripping ".bak" from each backup name.
					UnbackupLicense();
					WTOLicense.ResetCache();
				}
				DeleteBackupLicence();
			}
			else
			{
				result.AddMessage(globalizationHelper.GetValidationString("UploadValidLicense"), ValidationResult.ErrorCode.INCORRECT_LICENSE_FILE_NAME);
			}
			return result;
		}
		private static bool IsPlainFileName(string fileName)
		{
			// Both tests must pass: no invalid file-name characters, and GetFileName must return
			// the name unchanged, meaning it has no directory part.
			if (fileName.Length == 0 || fileName.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
			{
				return false;
			}
			return System.IO.Path.GetFileName(fileName) == fileName;
		}
		private void DeleteBackupLicence()
		{
			string[] bakFiles = GetBakFiles();
			foreach (string fileName in bakFiles)
			{
				File.Delete(fileName);
			}
		}
		private void UnbackupLicense()
		{
			string[] bakFiles = GetBakFiles();
			foreach (string oldName in bakFiles)
			{
				// Removes the 4-character ".bak" suffix, so "x.lic.bak" becomes "x.lic".
				string newName = oldName.Remove(oldName.Length - 4, 4);
				File.Move(oldName, newName);
			}
		}
		private string[] GetBakFiles()
		{
			return GetFiles(licenseKeyDirectory, "*.bak", "bak");
		}
		public static bool IsThereOnlyOneLicenceFile(string licenseKeyDirectory)
		{
			string[] licenseFiles = GetFiles(licenseKeyDirectory, "*.lic", "lic");
			// True only for exactly one match; zero or several give false.
			return (licenseFiles.Length == 1);
		}
		private string[] GetLicFiles()
		{
			return GetFiles(licenseKeyDirectory, "*.lic", "lic");
		}
		private static string[] GetFiles(string directory, string pattern, string ext)
		{
			// A three-character extension in a search pattern can also match longer extensions
			// such as ".licx", so the results are filtered with EndsWith.
			string[] allFiles = Directory.GetFiles(directory, pattern);
			ArrayList list = new ArrayList();
			foreach (string file in allFiles)
			{
				if (file.EndsWith(ext))
				{
					list.Add(file);
				}
			}
			return (string[])list.ToArray(typeof(string));
		}
		private void BackUpLicense()
		{
			string[] oldLicFiles = GetLicFiles();

			foreach (string fileName in oldLicFiles)
			{
				// Copy then delete acts as a rename; File.Copy throws if that .bak name already
				// exists.
				File.Copy(fileName, fileName + ".bak");
				File.Delete(fileName);
			}
		}
		private void WriteToFile(string strPath, ref byte[] Buffer, ValidationResult vr)
		{
			GlobalizationHelper validationStringHelper = GetGlobalizationHelper();
			// FileMode.Create makes a new file or truncates an existing one of the same name.
			FileStream newFile = new FileStream(strPath, FileMode.Create);
			if (!newFile.CanWrite)
			{
				vr.AddMessage(validationStringHelper.GetValidationString("UnableToWrite") + strPath,
							  ValidationResult.ErrorCode.UNABLE_TO_WRITE_LICENSE_FILE);
			}
			newFile.Write(Buffer, 0, Buffer.Length);
			newFile.Close();
		}
		private GlobalizationHelper GetGlobalizationHelper()
		{
			if (HttpContext.Current == null)
			{
				return new GlobalizationHelper();
			}
			else
			{
				return new GlobalizationHelper(HttpContext.Current.Request.UserLanguages);
			}
		}
	}
}
