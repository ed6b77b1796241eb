using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using Belveren.Tests.PageHost;

namespace Belveren.Tests
{
    /// <summary>Posts a page back as a browser does: with the values of the fields as the page rendered them.</summary>
    public static class PageForm
    {
        /// <summary>
        /// Posts the page that was shown with its fields changed: "name=value" sets a field, "!name" leaves it out
        /// (an unticked box) and a bare "name" clicks that image button.
        /// </summary>
        public static PageResponse Post(this PageHost.PageHost host, string page, PageResponse shown, params string[] changes)
        {
            // Starts from the values the page rendered, so every field not named in the changes
            // posts back unchanged.
            Dictionary<string, string> form = shown.Form();
            foreach (string change in changes)
            {
                int equals = change.IndexOf('=');
                // The "!" test comes first, so any change starting with "!" is a removal, even one
                // that holds an '='.
                if (change.StartsWith("!"))
                    form.Remove(change.Substring(1));
                else if (equals < 0)
                    form[change + ".x"] = form[change + ".y"] = "1";
                else
                    form[change.Substring(0, equals)] = change.Substring(equals + 1);
            }
            return host.Run(page, form);
        }

        /// <summary>Gets the page, then posts it back with the changes.</summary>
        public static PageResponse Post(this PageHost.PageHost host, string page, params string[] changes)
        {
            return host.Post(page, host.Run(page, null), changes);
        }

        /// <summary>A string of the pages, as they read it for a browser that names no language.</summary>
        public static string Text(this ResourcingDatabase database, string key)
        {
            Assembly pages = Assembly.LoadFrom(Path.Combine(database.Site, "bin", "Belveren.Resourcing.UI.dll"));
            // The resources are read for en-US, which is what the pages show to a browser sending
            // no language.
            return new ResourceManager("Belveren.Resourcing.UI.Resources.Belveren.Resourcing.UI", pages).GetString(key, new CultureInfo("en-US"));
        }
    }
}
