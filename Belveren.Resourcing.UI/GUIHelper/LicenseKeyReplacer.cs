/*
 * Replaces the license file in a directory with new bytes and keeps it only if it loads. Replace
 * checks the file name, renames every existing .lic file to .lic.bak, writes the new file and then
 * constructs a ResourcingLicense. If that raises LicenseException, it deletes the new file and
 * moves the backups back. Either way, the remaining .bak files are deleted at the end. The license
 * cache is reset around the write and again after a failed load.
 */
using System;
using System.Web;
using System.Web.UI;
using Belveren.Platform.Util;
using System.IO;
using Belveren.Platform.Persistence;
using System.Collections;

namespace Belveren.Resourcing.UI.GUIHelper
{
	public class LicenseKeyReplacer
	{
		private readonly string licenseKeyFileName;
		private readonly string licenseKeyDirectory;
		private byte[] licenseKeyFileAsBytes;

		public LicenseKeyReplacer( string licenseKeyFileName, string licenseKeyDirectory, byte[] licenseKeyFileAsBytes)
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

		public ValidationResult Validate()
		{
			return new ValidationResult();
		}

		/// <summary>
		/// This is plain concatenation, so licenseKeyDirectory must end with a path separator.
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
			ValidationResult vr = new ValidationResult();
			// The name must end with ".lic" (case-sensitive) and contain no characters that are
			// invalid in a file name. Otherwise nothing on disk is touched.
			if (!licenseKeyFileName.EndsWith(".lic") || licenseKeyFileName.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
			{
				vr.AddMessage("Must be a valid license file name ending with a .lic extension.", ValidationResult.ErrorCode.BAD_LICENSE_SYNTAX);
				return vr;
			}

			Util.ResourcingLicense.ResetCache();
			BackUpLicense();
			BelverenLogger.Debug(this, "Writing license file ... " + Path);
			WriteToFile(Path, ref licenseKeyFileAsBytes, vr);
			Util.ResourcingLicense.ResetCache();

			try
			{
				new Belveren.Resourcing.Util.ResourcingLicense();
			}
			catch (System.ComponentModel.LicenseException ex)
			{
				// On this path the result carries an error code and the previous license files are
				// restored.
				vr.AddMessage("Licence file is invalid.", ValidationResult.ErrorCode.BAD_LICENSE_EXPIRED);
				BelverenLogger.Debug(this, "License file is invalid.", ex);
				File.Delete(Path);
				UnbackupLicense();
				Util.ResourcingLicense.ResetCache();
			  
			}

			DeleteBackupLicence();

			return vr;
		}

		private void DeleteBackupLicence()
		{
			foreach (string licFile in GetBakFiles())
				File.Delete(licFile);
		}

		private void UnbackupLicense()
		{
			// Removes the trailing ".bak" so that "a.lic.bak" becomes "a.lic" again.
			foreach (string licFile in GetBakFiles())
				File.Move(licFile, licFile.Remove(licFile.Length - 4, 4));
		}

		private string[] GetBakFiles()
		{
			return GetFiles(licenseKeyDirectory, "*.bak", "bak");
		}

		public static bool IsThereOnlyOneLicenceFile(string licenseKeyDirectory)
		{
			string[] candidateFiles = GetFiles(licenseKeyDirectory, "*.lic", "lic");
			// True only for exactly one file, so both zero and two return false.
			return candidateFiles.Length == 1;
		}

		private string[] GetLicFiles()
		{
			return GetFiles(licenseKeyDirectory, "*.lic", "lic");
		}

		/// <summary>
		/// The wildcard search can also match longer extensions that begin with the same letters,
		/// so the suffix check keeps only exact endings.
		/// </summary>
		private static string[] GetFiles(string directory, string pattern, string ext)
		{
			string[] candidateFiles = Directory.GetFiles(directory, pattern);
			ArrayList licFiles = new ArrayList();
			foreach (string candidateFile in candidateFiles)
				if (candidateFile.EndsWith(ext))
					licFiles.Add(candidateFile);

			return (string[])licFiles.ToArray(typeof(System.String));
		}

		private void BackUpLicense()
		{
			foreach (string licFile in GetLicFiles())
			{
				// File.Copy does not overwrite, so an existing "x.lic.bak" makes this throw
				// IOException.
				File.Copy(licFile, licFile + ".bak");
				File.Delete(licFile);
			}
		}

		private void WriteToFile(string strPath, ref byte[] Buffer, ValidationResult vr)
		{
			// FileMode.Create truncates any existing file at strPath.
			FileStream newFile = new FileStream(strPath, FileMode.Create);
			if (!newFile.CanWrite)
				vr.AddMessage("Unable write file. Check permisions for directory. " + strPath, ValidationResult.ErrorCode.NO_FILE_PERMISSION);

			// Write the data to the file
			newFile.Write(Buffer, 0, Buffer.Length);

			// Close file
			newFile.Close();
		}
	}
}
