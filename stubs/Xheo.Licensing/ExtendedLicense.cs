// Stand-in for Xheo.Licensing (Xheo's licence object), which can't be had here.
// Written from this project's calls (WTOLicense.cs, ResourcingLicense.cs): the members they read from a granted licence.
// The stand-in provider never grants one, so nothing creates this type.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Xheo.Licensing
{
    public class ExtendedLicense : License
    {
        private readonly ArrayList limits = new ArrayList();
        private readonly NameValueCollection values = new NameValueCollection();

        private ExtendedLicense()
        {
        }

        /// <summary>Callers read only Count (1: activation-key licence; above 0: sliding licence).</summary>
        public ICollection Limits { get { return limits; } }

        public DateTime Expires { get { return DateTime.MinValue; } }

        /// <summary>Callers read "Resources" and "MaintenanceAgreementExpires".</summary>
        public NameValueCollection Values { get { return values; } }

        public override string LicenseKey { get { return string.Empty; } }

        public override void Dispose()
        {
        }
    }
}
