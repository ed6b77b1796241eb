using System;

using System.Collections;
using System.DirectoryServices; // necessary to use System.DirectoryServices
using System.IO; // necessary to use System.IO
using System.Threading;

namespace Belveren.Resourcing.Installation
{
    /// <summary>
    /// This class allows one to configure IIS using the metabase.
    /// For sstudying the available properties for an object like a virtual directory, 
    /// download the metabase explorer from http://www.microsoft.com/Downloads/Release.aspx?ReleaseID=21738.
    /// For an introduction to administrating IIS, see http://www.15seconds.com/issue/020613.htm
    /// </summary>
    public class IISConfig
    {
        #region Public Methods

        /// <summary>
        /// Returns the full version of the IIS, based on the registry.
        /// </summary>
        /// <returns>The version of IIS or null if the version cannot be determined.</returns>
        public static Version GetVersion()
        {
            // Declared outside the try so finally can close it on every path.
            Microsoft.Win32.RegistryKey parametersKey = null;
            try
            {
                parametersKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\W3SVC\Parameters");
                if (parametersKey == null)
                    return null;

                // The casts throw if a value is missing or not an integer; the catch turns that,
                // like any registry error, into null.
                int major = (int)parametersKey.GetValue("MajorVersion");
                int minor = (int)parametersKey.GetValue("MinorVersion");

                return new Version(major, minor);
            }
            catch
            {
                return null;
            }
            finally
            {
                if (parametersKey != null)
                    parametersKey.Close();
            }
        }

        /// <summary>
        /// Returns the names of all the sites on the local computer (http://localhost)
        /// </summary>
        /// <returns></returns>
        public static string[] GetWebSites()
        {
            ArrayList webSites = new ArrayList();
            
            DirectoryEntry root = new DirectoryEntry("IIS://localhost/W3SVC");

            foreach (DirectoryEntry childDir in root.Children)
            {
                // Only web site nodes count; the W3SVC root also holds other children, such as the
                // IIsFilters node.
                if (childDir.SchemaClassName.Equals("IIsWebServer"))
                    webSites.Add(childDir.Properties["ServerComment"][0]);
            }

            return (string[]) webSites.ToArray(typeof(string));
        }

        /// <summary>
        /// Adds a virtual directory and populates all of its configuration, setting applications
        /// isolation to high which adds the application to com+ as well.
        /// </summary>
        /// <param name="webSite">The name of the web site on localhost to add a virtual directory to.</param>
        /// <param name="virtualDir">The name of the virtual directory to add.</param>
        /// <param name="path">The path on the file system that the virtual directory corresponds to.</param>
        public static void AddVirtualDirectory(string webSite, string virtualDir, string path)
        {
            // Get the site object and parent dir with which to add the virtual directory
            DirectoryEntry iisSite = FindWebSite(webSite); 
            // Virtual directories go under the site's "root" directory, not under the site node
            // itself.
            DirectoryEntry parent = FindDirectory(iisSite, null, true);

            // Add the virtual directory and set its properties
            DirectoryEntry vDir = null;
            vDir = parent.Children.Add(virtualDir, "IIsWebVirtualDir");      // Add the virtual directory.
            vDir.Properties["Path"][0] = path;                              // Set the local machine path.
            vDir.Properties["AppIsolated"][0] = 2;                          // Set the application isolation. use 2 for highest
            // 513 is 0x200 (script) + 0x1 (read); bits such as write and execute stay off.
            vDir.Properties["AccessFlags"][0] = 513;                        // Set the protection to Script and Read
            // iisSite.Name is the site's number, not its ServerComment: site 1 and virtualDir
            // "app" give "/LM/W3SVC/1/ROOT/app".
            vDir.Properties["AppRoot"][0] = "/LM/W3SVC/" + iisSite.Name + "/ROOT/" + virtualDir;
            vDir.Properties["AppFriendlyName"][0] = virtualDir;

            // Save the changes.
            vDir.CommitChanges();
        }

        /// <summary>
        /// Deletes a virtual directory from the local machine (localhost)
        /// </summary>
        /// <param name="webSite">The name of the web site the virtual directory is under.</param>
        /// <param name="virtualDir">The name of the virtual directory to delete.</param>
        public static void DeleteVirtualDirectory(string webSite, string virtualDir)
        {
            DirectoryEntry iisSite = FindWebSite(webSite);
            DirectoryEntry parent = FindDirectory(iisSite, null, true);

            // FindDirectory looks under the root directory itself, so this entry is a child of
            // parent.
            DirectoryEntry virtualDirectory=FindDirectory(iisSite, virtualDir, true);

            // The removal is saved on the parent, whose child list changed.
            parent.Children.Remove(virtualDirectory);
            parent.CommitChanges();
        }

        /// <summary>
        /// Test whether a directory exists with the given web site. The directory does not necessarily have a
        /// corresponding foler on disk.
        /// </summary>
        /// <param name="webSite">The name of the web site.</param>
        /// <param name="subDirectory">The name of the directory to test.</param>
        /// <param name="searchVirtualDirectoriesOnly">Flag indicating whether to search only virtual directories or all directories.</param>
        /// <returns>true if the directory exists, false otherwise.</returns>
        public static bool DirectoryExists(string webSite, string subDirectory, bool searchVirtualDirectoriesOnly)
        {
            // Any failure, including a missing site or directory, reads as not existing.
            try
            {
                DirectoryEntry iisSite = FindWebSite(webSite);
                DirectoryEntry iisFolder = FindDirectory(iisSite, subDirectory, searchVirtualDirectoriesOnly);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Enables (or creates the path if it doesn't exist) a default document for a virtual directory.
        /// </summary>
        /// <param name="webSite">The name of the web site.</param>
        /// <param name="virtualDirectory">The name of the virtual directory to add the default document to.</param>
        /// <param name="defaultDoc">The name of the default document to add to the virtual directory.</param>
        public static void EnableDefaultDocument(string webSite, string virtualDirectory, string defaultDoc)
        {
            DirectoryEntry iisSite = FindWebSite(webSite);
            DirectoryEntry iisFolder = FindDirectory(iisSite, virtualDirectory, true);

            // mod the dir browse flags
            int dirBrowseFlags = (int) iisFolder.Properties["DirBrowseFlags"][0];
            // 0x40000000 turns default documents on; the other browse bits are kept.
            iisFolder.Properties["DirBrowseFlags"][0] = dirBrowseFlags | 0x40000000;
            iisFolder.CommitChanges();
            // Re-read so DefaultDoc below is taken from the saved entry.
            iisFolder.RefreshCache();

            // Names compare without case and surrounding spaces, so "Default.aspx " matches
            // "default.aspx".
            defaultDoc = defaultDoc.Trim().ToLower(); // use canonical version
            string propDefaultDoc = iisFolder.Properties["DefaultDoc"][0].ToString();
            // DefaultDoc is one comma-separated string such as "index.htm,default.aspx"; a new
            // name is appended as ", name".
            string[] defaultDocList = propDefaultDoc.Split(',');
            bool contains = false;
            foreach (string doc in defaultDocList)
            {
                if (defaultDoc.Equals(doc.Trim().ToLower()))
                    contains = true;
            }

            if (!contains)
            {
                if (defaultDocList.Length == 0)
                    iisFolder.Properties["DefaultDoc"][0] = defaultDoc;
                else
                    iisFolder.Properties["DefaultDoc"][0] += (", " + defaultDoc);
            }

            // Save the changes.
            iisFolder.CommitChanges();
        }

        /// <summary>
        /// Configures the authentication mode for a web site (at the root level).
        /// </summary>
        /// <param name="webSite">The name of the web site to configure.</param>
        /// <param name="anonymous">true if anonymous access is enabled, false if Windows authentication is enabled instead.</param>
        public static void SetAuthenticationMode(string webSite, string virtualDir, bool anonymous)
        {
            DirectoryEntry iisSite = FindWebSite(webSite);
            DirectoryEntry iisFolder = FindDirectory(iisSite, virtualDir, true);

            // MD_AUTHORIZATION (1040)
            //   MD_AUTH_ANONYMOUS (1)
            //   MD_AUTH_NT (4)
            int autherizationFlags = anonymous ? 0x00000001 : 0x00000004;

            // Replaces every authentication bit, so choosing one mode turns all other methods off.
            iisFolder.Properties["AuthFlags"][0] = autherizationFlags;
            iisFolder.CommitChanges();
        }

        /// <summary>
        /// Returns the path on disk that corresponds to the specified virtual directory.
        /// </summary>
        /// <param name="webSite">The name of the web site.</param>
        /// <param name="virtualDir">The name of the virtual directory.</param>
        /// <returns>The path on disk that corresponds to the specified virtual directory.</returns>
        public static string GetVirtualDirPath(string webSite, string virtualDir)
        {
            DirectoryEntry iisSite = FindWebSite(webSite);
            DirectoryEntry iisFolder = FindDirectory(iisSite, virtualDir, true);

            return iisFolder.Properties["Path"][0].ToString();
        }

        /// <summary>
        /// Determines whether SSL connections are required for the web site/virtual directory.
        /// </summary>
        /// <param name="webSite">The name of the web site.</param>
        /// <param name="virtualDir">The name of the virtual directory or pass null to test if SSL is required for the web site.</param>
        /// <returns>true if SSL connections are required context, false if they are not.</returns>
        public static bool IsSSLRequired(string webSite, string virtualDir)
        {
            DirectoryEntry iisSite = FindWebSite(webSite);
            DirectoryEntry iisDirectory = iisSite;
            // A null or empty virtualDir tests the site node itself.
            if (virtualDir != null && !virtualDir.Equals(String.Empty))
            {
                iisDirectory = FindDirectory(iisSite, virtualDir, true);
            }

            // MD_ACCESS_SSL_REQUIRE_SSL = 0x00000008;
            return 0 != ((int) iisDirectory.Properties["AccessSSLFlags"][0] & 0x00000008);
        }

        /// <summary>
        /// Determines the hostname and port of a site based on its SSL connection requirement.
        /// </summary>
        /// <param name="webSite">The name of the web site.</param>
        /// <param name="ssl">true to look at the SSL bindings of the website, false for non-SSL bindings.</param>
        /// <param name="host">The hostname of the site or "localhost" if no hostname is defined.</param>
        /// <param name="port">The port of the site.</param>
        public static void GetHostAndPort(string webSite, bool ssl, out string host, out short port)
        {
            // The host default stands unless the bindings name one; the port is always overwritten
            // from the bindings.
            host = "localhost";
            port = (short) (ssl ? 443 : 80);

            DirectoryEntry iisSite = FindWebSite(webSite);
            // [0] takes only the first binding when a site has several.
            string bindings = (string) iisSite.Properties[ssl ? "SecureBindings" : "ServerBindings"][0];

            // A binding reads "IP:port:hostheader"; ":80:" splits into "", "80", "", giving port
            // 80 and host "localhost".
            string[] splitBindings = bindings.Split(':');
            
            port = Int16.Parse(splitBindings[1]);

            // For plain HTTP a host header wins over the IP; SSL bindings only use the IP part.
            if (!ssl && !(splitBindings[2].Equals(String.Empty)))
            {
                host = splitBindings[2];
                return;
            }

            if (!splitBindings[0].Equals(String.Empty))
                host = splitBindings[0];
        }

        /// <summary>
        /// Determines whether the specified version of ASP.NET is installed for the given web site.
        /// </summary>
        /// <param name="webSite">The name of the web site.</param>
        /// <param name="aspNetVersion">The version of ASP.NET to check for (use "1.0" or "1.1")</param>
        /// <returns>true if the version of ASP.NET is installed for the web site, false otherwise.</returns>
        public static bool IsASPNetInstalled(string webSite, string aspNetVersion)
        {
            DirectoryEntry root = new DirectoryEntry("IIS://localhost/W3SVC");
            // Without aspnet_client on the site it counts as not installed, whatever the filters
            // say.
            if (!DirectoryExists(webSite, "aspnet_client", false))
                return false;

            // Filters are looked for at the service root first, then on the site.
            if (ContainsASPNetFilter(root, aspNetVersion))
                return true;

            if (ContainsASPNetFilter(FindWebSite(webSite), aspNetVersion))
                return true;

            return false;
        }

        /// <summary>
        /// Determines whether any of the children in the specified node have an ASP.NET filter version enabled.
        /// </summary>
        /// <param name="node">The directory entry to test</param>
        /// <param name="version">The version of ASP.NET to check for (use "1.0" or "1.1")</param>
        /// <returns>true if a filter is enabled, false otherwise</returns>
        private static bool ContainsASPNetFilter(DirectoryEntry node, string version)
        {
            // The trailing dot keeps version "1.1" from matching a filter named "ASP.NET_1.10...".
            string prefix = "ASP.NET_" + version + ".";

            foreach (DirectoryEntry child in node.Children)
            {
                if (child.SchemaClassName.Equals("IIsFilters"))
                {
                    foreach (DirectoryEntry filter in child.Children)
                    {
                        bool enabled = (bool) filter.Properties["FilterEnabled"].Value;
                        if (filter.Name.StartsWith(prefix) && enabled)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Enumeration of values returned by MD_SERVER_STATE from the mettabase (note these are the values
        /// listed in the md_set_data.htm file and are correct).
        /// </summary>
        public enum WebSiteStatus
        {
            /// <summary>
            /// ServerState is cast straight to this enum, so these numbers must match the metabase
            /// values.
            /// </summary>
            STARTING = 1,
            STARTED = 2,
            STOPPING = 3,
            STOPPED = 4,
            PAUSING = 5,
            PAUSED = 6,
            CONTINUING = 7,
        }

        /// <summary>
        /// Returns the identifier (the metabase number) of the web site.
        /// </summary>
        /// <param name="webSite">The name of the web site.</param>
        public static string GetWebSiteIdentifier(string webSite)
        {
            return FindWebSite(webSite).Name;
        }

        /// <summary>
        /// Returns the current status of the web site.
        /// </summary>
        /// <param name="webSite">The name of the web site.</param>
        /// <returns>The current status of the web site.</returns>
        public static WebSiteStatus GetWebSiteStatus(string webSite)
        {
            DirectoryEntry iisSite = FindWebSite(webSite);
            // An unlisted value still casts without error and prints as a number.
            return (WebSiteStatus) iisSite.Properties["ServerState"][0];
        }

        /// <summary>
        /// Starts the specified web site.
        /// </summary>
        /// <param name="webSite">The name of the web site to start.</param>
        public static void Start(string webSite)
        {
            WebSiteCommand(webSite, "start", WebSiteStatus.STARTING, WebSiteStatus.STARTED);
        }

        /// <summary>
        /// Stops the specified web site.
        /// </summary>
        /// <param name="webSite">The name of the web site to stop.</param>
        public static void Stop(string webSite)
        {
            WebSiteCommand(webSite, "stop", WebSiteStatus.STOPPING, WebSiteStatus.STOPPED);
        }

        /// <summary>
        /// Pauses the specified web site.
        /// </summary>
        /// <param name="webSite">The name of the web site to pause.</param>
        public static void Pause(string webSite)
        {
            WebSiteCommand(webSite, "pause", WebSiteStatus.PAUSING, WebSiteStatus.PAUSED);
        }

        /// <summary>
        /// Continues the specified web site (assumes the web site is currently paused).
        /// </summary>
        /// <param name="webSite">The name of the web site to continue.</param>
        public static void Continue(string webSite)
        {
            WebSiteCommand(webSite, "continue", WebSiteStatus.CONTINUING, WebSiteStatus.STARTED);
        }

        /// <summary>
        /// Executes the specified command on the web site passed and waits until the waitStatus value
        /// is no longer returned from the metabase or until 30 seconds have passed.
        /// </summary>
        /// <param name="webSite">The name of the web site.</param>
        /// <param name="method">The COM method to invoke on the web site.</param>
        /// <param name="waitStatus">The status value that we are waiting on before determining success or failure.</param>
        /// <param name="successStatus">The value that indiciates a successful operation.</param>
        private static void WebSiteCommand(string webSite, string method, WebSiteStatus waitStatus, WebSiteStatus successStatus)
        {
            DirectoryEntry iisSite = FindWebSite(webSite);

            iisSite.Invoke(method);

            WebSiteStatus test = WebSiteStatus.STARTED;
            // 300 polls 100 ms apart: about 30 seconds at most.
            for (int ii = 0; ii < 300; ii++)
            {
                // Without the refresh ServerState would keep its cached value.
                iisSite.RefreshCache();
                test = (WebSiteStatus) iisSite.Properties["ServerState"][0];
                // Any state other than the transitional one ends the wait; whether it is the right
                // one is checked below.
                if (test != waitStatus)
                    break;

                Thread.Sleep(100);
            }
            
            // On timeout test still equals waitStatus, which differs from successStatus for every
            // caller, so this throws.
            if (test != successStatus)
                throw new Exception("Web site command '" + method + "' failed, current status: " + test.ToString());
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Finds the virtual directory node with the given name.
        /// </summary>
        /// <param name="webSiteName">The name of the virtual directory and its parent virtual directory.</param>
        /// <returns>The directory entry object representing the virtual directory.</returns>
        private static DirectoryEntry FindWebSite(string webSiteName)
        {
            DirectoryEntry iisRoot = new DirectoryEntry("IIS://localhost/W3SVC");
            foreach (DirectoryEntry childDir in iisRoot.Children)
            {
                // The name match is exact and case-sensitive; the first matching site wins.
                if (childDir.SchemaClassName.Equals("IIsWebServer") && webSiteName.Equals(childDir.Properties["ServerComment"][0]))
                    return childDir;
            }

            throw new Exception("Web site '" + webSiteName + "' does not exist.");
        }

        /// <summary>
        /// Finds the subdirectory (virtual directory or directory) under the specified directory. If directory
        /// is null, the web site root ("root") directory is returned.
        /// </summary>
        /// <param name="webSite">The web site directory entry (retured by FindWebSite)</param>
        /// <param name="directory">The directory to find, or null to return the web site root directory.</param>
        /// <param name="searchVirtualDirectoriesOnly">Flag indicating whether to search only virtual directories or all directories.</param>
        /// <returns></returns>
        private static DirectoryEntry FindDirectory(DirectoryEntry webSite, string directory, bool searchVirtualDirectoriesOnly)
        {
            if (webSite == null)
                throw new ArgumentException("webSite cannot be null");

            DirectoryEntry search = webSite;
            if (directory != null)
            {
                // A named directory is looked for only one level under the site's root directory,
                // never in nested paths.
                search = FindDirectory(webSite, null, true);
                // Lower-cased so names compare without case; the error message below shows the
                // lower-cased name.
                directory = directory.ToLower();
            }
            else
                directory = "root";

            foreach (DirectoryEntry childDir in search.Children)
            {
                // The site's root directory is itself an IIsWebVirtualDir named "root", so the
                // null case matches it under the site node.
                if (childDir.Name.ToLower().Equals(directory) &&
                    (childDir.SchemaClassName.Equals("IIsWebVirtualDir") || (!searchVirtualDirectoriesOnly && childDir.SchemaClassName.Equals("IIsWebDirectory"))))
                {
                    return childDir;
                }
            }

            throw new Exception("Could not find directory '" + directory + "' on web site '" + webSite.Properties["ServerComment"][0] + "'");
        }

        #endregion
    }
}
