using System;

namespace Belveren.Platform.Util
{
    public static class UrlValidation
    {
        /// <summary>Whether the address is relative, so that it leads to a page of this site (no scheme, no "//host").</summary>
        public static bool IsLocal(string url)
        {
            Uri uri;
            // Tabs and line breaks are removed first, because browsers drop them inside a URL, so
            // "/\t/host" is checked as "//host".
            string trimmed = url.Trim().Replace("\t", "").Replace("\r", "").Replace("\n", "");
            // A relative Uri can still start with "//" or "/\", which browsers read as another
            // host; those are refused. url must not be null.
            return Uri.TryCreate(trimmed, UriKind.Relative, out uri)
                && !trimmed.StartsWith("//") && !trimmed.StartsWith("/\\") && !trimmed.StartsWith("\\");
        }
    }
}
