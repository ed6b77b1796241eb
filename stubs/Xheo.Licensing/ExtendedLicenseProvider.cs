// Stand-in for Xheo.Licensing (Xheo's licence provider), which can't be had here.
// Written from this project's calls (WTOLicense.cs, ResourcingLicense.cs). It never grants a licence:
// no setting, file or key makes it accept, so validation always ends in the callers' "no licence found" case.
using System;
using System.ComponentModel;
using System.IO;
using System.Web;

namespace Xheo.Licensing
{
    /// <summary>
    /// Named in [LicenseProvider(typeof(ExtendedLicenseProvider))]; LicenseManager.Validate creates it and calls GetLicense.
    /// </summary>
    public class ExtendedLicenseProvider : LicenseProvider
    {
        public ExtendedLicenseProvider()
        {
        }

        /// <summary>Nothing is cached here, so there is nothing to reset.</summary>
        public static void ResetCacheForType(Type type)
        {
        }

        /// <summary>
        /// Finds no licence: throws a LicenseException whose message starts with "No licenses found in " (the text the
        /// callers read as "no licence") when exceptions are allowed, and returns null otherwise.
        /// </summary>
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            if (allowExceptions)
                throw new LicenseException(type, instance, "No licenses found in " + LicenseFolder(type) + ".");
            return null;
        }

        // The web application's license folder (where the callers keep the *.lic file), else the type's assembly folder.
        private static string LicenseFolder(Type type)
        {
            string appPath = HttpRuntime.AppDomainAppPath;
            if (!string.IsNullOrEmpty(appPath))
                return Path.Combine(appPath, "license");
            string location = type == null ? null : type.Assembly.Location;
            return string.IsNullOrEmpty(location) ? AppDomain.CurrentDomain.BaseDirectory : Path.GetDirectoryName(location);
        }
    }
}
