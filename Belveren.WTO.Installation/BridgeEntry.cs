/*
 * Bridges an installer to the setup tasks it needs: it rewrites XML configuration files, fills
 * database tables, creates an Access database, configures IIS virtual directories through ADSI,
 * grants folder access, manages Start menu shortcuts and fills native combo boxes. Most public
 * methods share one pattern: clear lastError, do the work inside try, and on any exception store
 * it and return false. The caller then reads the text through GetLastError. RunScript,
 * MigrateDatabase and UpdateDatabase each create a new status wrapper in the shared status field,
 * and OnProgressUpdate and OnStatusUpdate write to whichever wrapper was created last.
 */
using System;
using System.IO;
using System.DirectoryServices;
using System.Runtime.InteropServices;
using System.Xml;
using System.Windows.Forms;
using Belveren.Helper.DatabaseUtilities;
using Belveren.Helper.DatabaseScript;
using Belveren.Helper.WTODataGenerator;
using Belveren.WTO.Persistence;
using Belveren.WTO.Model;
using Belveren.WTO.Util;
using Belveren.Platform.Persistence;
using Belveren.Platform.ASPHost.Util;
using Microsoft.Win32.Security;
using Belveren.Resourcing.Installation;

namespace Belveren.WTO.Installation
{
	/// <summary>
	/// Every operation is exposed as a plain method returning bool or string, so a caller that
	/// cannot catch managed exceptions still gets a success flag and can then ask GetLastError for
	/// the reason.
	/// </summary>
	public class BridgeEntry
	{
		#region Constants
		
		/// <summary>
		/// Cookie name and login page written into the forms element that SetWebConfig adds when
		/// the mode is Forms.
		/// </summary>
		private const string FORMS_AUTHENTICATION_COOKIE_NAME = "WTORepCookie";
		private const string FORMS_AUTHENTICATION_LOGIN_PAGE = "Login.aspx";
		/// <summary>
		/// Document enabled as the default page on the virtual directory by ConfigureIIS.
		/// </summary>
		private const string APPLICATION_DEFAULT_DOCUMENT = "Default.htm";
		private const int LOGON32_PROVIDER_DEFAULT = 0;
		private const int LOGON32_LOGON_NETWORK = 3;

		#endregion		// Constants

		#region Member Variables

		[DllImport("advapi32.dll", EntryPoint = "LogonUser", SetLastError = true)]
		public static extern int LogonUser(string lpszUsername, 
			string lpszDomain, 
			string lpszPassword, 
			int dwLogonType, 
			int dwLogonProvider, 
			out IntPtr phToken); 

		/// <summary>
		/// Cache of SQL Server names, filled on the first PopulateSQLServerDropdown call. If
		/// enumeration throws, it becomes an empty array, so later calls reuse the empty list
		/// instead of enumerating again.
		/// </summary>
		private string [] availableSQLServers = null;
		/// <summary>
		/// Exception from the most recent failed call. Each wrapper clears it on entry, so
		/// GetLastError only ever reports the latest operation.
		/// </summary>
		private Exception lastError = null;
		/// <summary>
		/// Progress window wrapper used by the progress handlers. It is replaced on each script
		/// run, migration or update, and the handlers dereference it, so they must only fire after
		/// one of those methods has created it.
		/// </summary>
		private StatusManipulator status;

		#endregion		// Member Variables

		#region Private Methods

        /// <summary>
        /// ODBC installer entry point. CreateAccessDatabase uses it with a CREATE_DB attribute to
        /// make an empty database file.
        /// </summary>
        [DllImport("odbccp32.dll", EntryPoint = "SQLConfigDataSource")]
        private static extern bool SQLConfigDataSource(uint hwndParent, uint request, string driver, string attributes);
    
        /// <summary>
        /// The same native SendMessageA export is declared twice. This version marshals lParam as a
        /// string for CB_ADDSTRING and WM_SETTEXT, and the next one passes a number for the other
        /// messages.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessageA")]
        private static extern int SendStringMessage( UInt32 hDlg,    UInt32 msg,   UInt32 wParam,  string lParam );

        [DllImport("user32.dll", EntryPoint = "SendMessageA")]
        private static extern int SendMessage( UInt32 hDlg,    UInt32 msg,   UInt32 wParam,  UInt32 lParam );

        [DllImport("user32.dll", EntryPoint = "GetWindowLongA")]
        private static extern long GetWindowLong(UInt32 hWnd, Int32 idx);

        [DllImport("user32.dll", EntryPoint = "GetDlgItem")]
        private static extern UInt32 GetDlgItem(UInt32 hWnd, Int32 id);


      /// <summary>
      /// Recurses down the InnerException chain and joins the messages with CRLF. For example,
      /// outer "Setup failed" with inner "Access denied" yields "Setup failed\r\nAccess denied".
      /// </summary>
      private string GetNestedExceptionMessage(Exception e)
      {
        if (null == e.InnerException)
        {
          return e.Message;
        }

        return e.Message + "\r\n" + GetNestedExceptionMessage(e.InnerException);
      }

      #endregion

      #region Error Handling

      /// <summary>
      /// Returns an empty string when the last call recorded no error; otherwise it returns the
      /// full nested message chain.
      /// </summary>
      public string GetLastError()
        {
        if(null == lastError)
        {
          return "";
        }

        return GetNestedExceptionMessage(lastError);
      }

      private void ClearLastError()
      {
        this.lastError = null;
      }

      private void SetLastError(Exception e)
      {
        this.lastError = e;
      }

    #endregion

		/// <summary>
		/// Replaces the DefaultProvider settings in the framework config file. The root element
		/// must be named Gentle.Framework, and exactly one DefaultProvider element must exist
		/// anywhere beneath it, because GetElementsByTagName searches all descendants. Zero or two
		/// matches both throw.
		/// </summary>
		public bool ConfigureGentle(string fileName, string provider, string connectionString)
		{
		    ClearLastError();

        try
		    {
		        XmlTextReader reader = new XmlTextReader(fileName);
		        // A null resolver stops the reader from fetching external DTDs or entities while
		        // loading.
		        reader.XmlResolver = null;

		        XmlDocument document = new XmlDocument();
		        document.Load(reader);
		        // The reader is closed before the writer below reopens the same file for output.
		        reader.Close();

		        if ( "Gentle.Framework" != document.DocumentElement.Name )
		        {
		          throw new Exception("Improper gentle config file structure");
		        }

		        XmlNodeList providerNode = document.DocumentElement.GetElementsByTagName("DefaultProvider");
		        if (1 != providerNode.Count)
		        {
		          throw new Exception("Improper gentle config file structure");
		        }

		        XmlNode node = providerNode.Item(0);
		        // RemoveAll drops every existing attribute and child, so afterwards the element
		        // carries only name and connectionString.
		        node.RemoveAll();

		        XmlNode attr = document.CreateAttribute("name");
		        attr.Value = provider;
		        node.Attributes.SetNamedItem(attr);

		        attr = document.CreateAttribute("connectionString");
		        attr.Value = connectionString;
		        node.Attributes.SetNamedItem(attr);

            // The file is made writable first, otherwise creating the writer would fail on a
            // read-only file.
            EnsureWritable(fileName);
		        XmlTextWriter writer = new XmlTextWriter(fileName, System.Text.Encoding.UTF8);
		        writer.Formatting = Formatting.Indented;
		        document.WriteTo(writer);
		        writer.Close();

		        return true;
		    }
		    catch(Exception e)
		    {
		        this.SetLastError(e);
		        return false;
		    }
        }

        /// <summary>
        /// Reads back the two attributes that ConfigureGentle writes. Both outputs are preset to
        /// empty, so on failure the caller gets empty strings plus a recorded error rather than
        /// partial values.
        /// </summary>
        public bool ReadGentle(string fileName, out string provider, out string connectionString)
        {
          provider = string.Empty;
          connectionString = string.Empty;

            this.ClearLastError();
		    try
            {
	            XmlTextReader reader = new XmlTextReader(fileName);
	            reader.XmlResolver = null;

	            XmlDocument document = new XmlDocument();

              	document.Load(reader);
              	reader.Close();

              	if ( "Gentle.Framework" != document.DocumentElement.Name )
		        {
		          throw new Exception("Improper gentle config file structure");
		        }

              	XmlNodeList providerNode = document.DocumentElement.GetElementsByTagName("DefaultProvider");
              	if (1 != providerNode.Count)
		        {
		          throw new Exception("Improper gentle config file structure");
		        }

              	XmlNode node = providerNode.Item(0);
              	XmlNode attr = node.Attributes["name"];

              	// A missing attribute is treated like a malformed file, so the caller never
              	// receives a null provider or connection string.
              	if (null == attr)
		        {
		          throw new Exception("Improper gentle config file structure");
		        }

              	provider = attr.Value;

              	attr = node.Attributes["connectionString"];
              	if (null == attr)
		        {
		          throw new Exception("Improper gentle config file structure");
		        }

              	connectionString = attr.Value;

              	return true;
            }
            catch(Exception e)
            {
              this.SetLastError(e);
              return false;
            }
          }

		/// <summary>
		/// Each of the next data methods delegates to a different DataInsertion overload, chosen by
		/// the arguments, and wraps it in the shared error pattern.
		/// </summary>
		public bool InsertAdminAndRoot(string rootPassword)
		{
		    ClearLastError();

        try
		    {
        	DataInsertion.DevelopmentData(false, rootPassword);
		    	return true;
		    }
		    catch(Exception e)
		    {
		    	this.SetLastError(e);
		    	return false;
		    }
		}

		public bool InsertAdminUser(string adminUser)
		{
		    ClearLastError();

        try
		    {
		    	DataInsertion.DevelopmentData(adminUser);
		    	return true;
		    }
		    catch(Exception e)
		    {
		    	this.SetLastError(e);
		    	return false;
		    }
		}

		public bool ChangeRootPassword(string rootPassword)
		{
		    ClearLastError();

        try
		    {
		    	DataInsertion.ChangeRootPassword(rootPassword);
		    	return true;
		    }
		    catch(Exception e)
		    {
		    	this.SetLastError(e);
		    	return false;
		    }
		}

		public bool InsertSampleData()
		{
		    ClearLastError();

        try
		    {
		    	DataInsertion.DevelopmentData();
		    	return true;
		    }
		    catch(Exception e)
		    {
		    	this.SetLastError(e);
		    	return false;
		    }
		}

        /// <summary>
        /// Stores the activation key and e-mail address as two application settings. Commit is
        /// reached only after both saves succeed; if either save throws, the transaction is
        /// disposed without committing.
        /// </summary>
        public bool InsertActivationKey(string emailAddress, string activationKey)
        {
            ClearLastError();

            try
            {
                ApplicationInformation keyInfo = ApplicationInformation.ActivationKey;
                ApplicationInformation emailInfo = ApplicationInformation.ActivationEmail;

                keyInfo.Value = activationKey;
                emailInfo.Value = emailAddress;

                using (Transaction tran = new Transaction())
                {
                    BaseRepository.Save(keyInfo);
                    BaseRepository.Save(emailInfo);
                    tran.Commit();
                }
                return true;
            }
            catch (Exception e)
            {
                this.SetLastError(e);
                return false;
            }
        }

		/// <summary>
		/// Rewrites web.config in place. The root must be configuration, and exactly one
		/// compilation and one authentication element must exist. Compilation is reset to
		/// defaultLanguage c# and debug false, and authentication is reset to the given mode.
		/// </summary>
		private void SetWebConfig(string fileName, string mode)
		{
            XmlTextReader reader = new XmlTextReader(fileName);
            reader.XmlResolver = null;
		    
            XmlDocument document = new XmlDocument();
		    document.Load(reader);
		    reader.Close();

		    if ( "configuration" != document.DocumentElement.Name )
		    {
		      throw new Exception("Improper web config file structure");
		    }

		    XmlNodeList compileNode = document.DocumentElement.GetElementsByTagName("compilation");
		    if (1 != compileNode.Count)
		    {
		      throw new Exception("Improper web config file structure");
		    }

		    XmlNode node = compileNode.Item(0);
		    node.RemoveAll();

		    XmlNode attr = document.CreateAttribute("defaultLanguage");
		    attr.Value = "c#";
		    node.Attributes.SetNamedItem(attr);

		    attr = document.CreateAttribute("debug");
		    attr.Value = "false";
		    node.Attributes.SetNamedItem(attr);


		    XmlNodeList authNode = document.DocumentElement.GetElementsByTagName("authentication");

		    if (1 != authNode.Count)
		    {
		      throw new Exception("Improper web config file structure");
		    }

		    node = authNode.Item(0);
		    node.RemoveAll();

		    attr = document.CreateAttribute("mode");
		    attr.Value = mode;
		    node.Attributes.SetNamedItem(attr);

		    // Forms mode gets a forms child carrying the cookie name and login page. Windows mode
		    // needs no child. Any other mode throws before the writer opens, so the file on disk
		    // stays unchanged even though the in-memory document was already edited.
		    if("Forms" == mode)
		    {
				XmlNode formNode = document.CreateElement("forms");

				attr = document.CreateAttribute("name");
				attr.Value = FORMS_AUTHENTICATION_COOKIE_NAME;
				formNode.Attributes.SetNamedItem(attr);

				attr = document.CreateAttribute("loginUrl");
				attr.Value = FORMS_AUTHENTICATION_LOGIN_PAGE;
				formNode.Attributes.SetNamedItem(attr);

				node.AppendChild(formNode);
		    }
		    else if("Windows" != mode)
		    {
		    	throw new ArgumentException("Invalid mode specified", "mode");
		    }

            this.EnsureWritable(fileName);
		    XmlTextWriter writer = new XmlTextWriter(fileName, System.Text.Encoding.UTF8);
		    writer.Formatting = Formatting.Indented;
		    document.WriteTo(writer);
		    writer.Close();
        }

		/// <summary>
		/// Maps the flag two ways: true gives Forms in web.config and "BuiltIn" in the stored
		/// setting, and false gives Windows for both. The file is written before the setting is
		/// saved, so a save failure leaves the new file in place.
		/// </summary>
		public bool ConfigureAuthentication(string fileName, bool buildInAuth)
		{
		    ClearLastError();

        try
		    {
				string mode = "Forms";
				if(false == buildInAuth)
				{
					mode = "Windows";
				}

				this.SetWebConfig(fileName, mode);

				ApplicationInformation ai = ApplicationInformation.AuthenticationMethod;
				ai.Value = buildInAuth ? "BuiltIn" : "Windows";
				BaseRepository.Save(ai);

				return true;
		    }
		    catch(Exception e)
		    {
		    	this.SetLastError(e);
		    	return false;
		    }
		}

		/// <summary>
		/// Does the same as ConfigureAuthentication and also switches the IIS authentication mode
		/// of the virtual directory that serves appRoot.
		/// </summary>
		public bool ConfigureAuthenticationWhenChanged(string fileName, bool buildInAuth, string appRoot)
		{
		    ClearLastError();

		    try
		    {
				string mode = "Forms";
				string webSite = string.Empty;
		        string vDir = string.Empty;
				if(false == buildInAuth)
				{
					mode = "Windows";
				}

				this.SetWebConfig(fileName, mode);

				ApplicationInformation ai = ApplicationInformation.AuthenticationMethod;
				ai.Value = buildInAuth ? "BuiltIn" : "Windows";
				BaseRepository.Save(ai);

				// If no virtual directory maps to the full path of appRoot, this returns false
				// with no error recorded, after web.config and the stored setting were already
				// changed.
				if (false == this.VirtualFolderFromPhysicalPath(ref webSite,ref vDir,Path.GetFullPath(appRoot)))
				{
					return false;
				}

				IISConfig.SetAuthenticationMode(webSite, vDir, buildInAuth);

				return true;
		    }
		    catch(Exception e)
		    {
		    	this.SetLastError(e);
		    	return false;
		    }
		}

		private void EnsureWritable( string fileName )
		{
		    //make sure web config file is not tagged as read-only (and remove that bit if it is)
		    FileAttributes attrs = File.GetAttributes(fileName);
		    // Only the read-only bit is cleared; all other attributes are written back as they
		    // were.
		    if (0 != (attrs & FileAttributes.ReadOnly))
		    {
		      attrs &= ~FileAttributes.ReadOnly;
		      File.SetAttributes(fileName, attrs);
		    }
		}

		/// <summary>
		/// Creates the tray host config from scratch and overwrites any existing file. The file
		/// holds a Configuration root with ApplicationPath and Port children.
		/// </summary>
		public bool ConfigureTrayASPHost(string fileName, string appPath, int port)
		{
		    ClearLastError();

        try
		    {
		        XmlDocument document = new System.Xml.XmlDocument();

		        XmlDeclaration dec = document.CreateXmlDeclaration("1.0","utf-8",null);
		        XmlElement mainElement = document.CreateElement("Configuration");

		        // DocumentElement is still null here, and InsertBefore with a null reference node
		        // appends, so the declaration becomes the first node and the root follows it.
		        document.InsertBefore(dec,document.DocumentElement);
		        document.AppendChild(mainElement);

		        //add application path
		        XmlElement appPathElement;

		        appPathElement = document.CreateElement("ApplicationPath");

		        appPathElement.InnerText = appPath;
		        document.DocumentElement.AppendChild(appPathElement);

		        appPathElement = document.CreateElement("Port");

		        appPathElement.InnerText = port.ToString();
		        document.DocumentElement.AppendChild(appPathElement);

		        XmlTextWriter writer = new XmlTextWriter(fileName, System.Text.Encoding.UTF8);

		        writer.Formatting = Formatting.Indented;

		        document.WriteTo(writer);
		        writer.Close();

		        return true;
		    }
		    catch(Exception e)
		    {
		        this.SetLastError(e);
		        return false;
		    }
		}

		/// <summary>
		/// Probes ports upward by trying a TCP connection to the loopback address. A successful
		/// connection means something is listening, so the next port is tried. The first port whose
		/// connection throws is returned. For example, from 8080 with listeners on 8080 and 8081
		/// only, ret becomes 8082.
		/// </summary>
		public bool GetFirstAvailablePort(int startFrom, out int ret)
		{
            ClearLastError();
            ret = 0;

            //find any ports open for listening
            do
            {
                try
                {
                    System.Net.Sockets.TcpClient client = new System.Net.Sockets.TcpClient("127.0.0.1",startFrom);
                }
                catch(Exception)
                {
                    //exception means port is not in use
                    break;
                }

                startFrom++;
            } while(startFrom <= 65535);

            // The loop leaves with startFrom at 65536 only when every port up to 65535 accepted a
            // connection. In that case ret stays 0.
            if (startFrom > 65535)
            {
                this.SetLastError(new Exception("Exhausted all potential ports"));
                return false;
            }

            ret = startFrom;
            return true;
		}

    /// <summary>
    /// Signals the KernelEvent identified by path. Anything waiting on that event is released; this
    /// method itself does not stop a process.
    /// </summary>
    public bool KillTrayASPHost(string path)
    {
		    ClearLastError();

        try
        {
            KernelEvent hostEvent = new KernelEvent(path);
            hostEvent.Set();

            return true;
        }
        catch(Exception e)
        {
	        this.SetLastError(e);
	        return false;
        }
    }


		/// <summary>
		/// Makes an empty Access file through the ODBC Access driver. The path is wrapped in quotes
		/// inside the CREATE_DB attribute so spaces survive. When overwriteExisting is false and
		/// the file exists, the driver's own behaviour decides the outcome.
		/// </summary>
		public bool CreateAccessDatabase(string path, bool overwriteExisting)
        {
            this.ClearLastError();

            try
            {
                const uint ODBC_ADD_DSN = 1;
                const string ACCESS_DRIVER_STRING = "Microsoft Access Driver (*.mdb)";

                if (overwriteExisting)
                {
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }

                // SQLConfigDataSource gives only a bool, so a failure is turned into a generic
                // exception and then recorded like any other.
                if (!SQLConfigDataSource(0, ODBC_ADD_DSN, ACCESS_DRIVER_STRING, "CREATE_DB=\"" + path + "\""))
                {
                    throw new Exception("Could not create database");
                }

                return true;
            }
            catch (Exception e)
            {
                this.SetLastError(e);
                return false;
            }
        }

	  /// <summary>
	  /// Runs a database script while showing progress in a native status window. Progress starts
	  /// at 1 and the handlers shift every reported value up by one. Success means only that
	  /// ExecuteMWSScript returned without throwing.
	  /// </summary>
	  public bool RunScript(string scriptFile, string provider, string connectionString, uint statusWindow, string statusMessage)
    {
      this.ClearLastError();

      try
      {
        this.status = new StatusManipulator(statusWindow);

        this.status.PercentComplete = 1;
        this.status.TopText = statusMessage;
        this.status.BottomText = "";

        DBScriptRunner scriptRunner = new DBScriptRunner();

        scriptRunner.OnProgressUpdate += new ProgressHandler(this.OnProgressUpdate);
        scriptRunner.OnStatusUpdate += new StatusHandler(this.OnStatusUpdate);

        scriptRunner.ExecuteMWSScript(provider, connectionString, scriptFile);
      }
      catch (Exception e)
      {
        this.SetLastError(e);
        return false;
      }

      return true;
    }

    /// <summary>
    /// The +1 offset keeps the display in step with the initial value of 1. For example, a reported
    /// 0 shows 1, and 99 shows 100.
    /// </summary>
    private void OnProgressUpdate(int percentageComplete)
    {
      this.status.PercentComplete = percentageComplete + 1;
    }

    private void OnStatusUpdate(string text)
    {
      this.status.BottomText = text;
    }

    /// <summary>
    /// Compares only major and minor numbers; build and revision are ignored. With minVersion
    /// "6.0": 5.1 gives false, 6.0 gives true, and 7.0 gives true. A null version from IIS counts
    /// as not installed. A malformed minVersion throws here, because this method has no try block.
    /// </summary>
    public bool IsIISInstalled(string minVersion)
    {
      Version target = new Version(minVersion);
      Version actual = IISConfig.GetVersion();

      if (null == actual)
      {
        return false;
      }

      if (actual.Major > target.Major)
      {
        return true;
      }

      if (actual.Major < target.Major)
      {
        return false;
      }

      //major version is equal...check minor version
      if (actual.Minor >= target.Minor)
      {
        return true;
      }

      return false;
    }

    public bool PopulateIISWebSiteDropdown(uint windowHandle, int dropdownId, string currentSelection)
    {
      string[] entries = IISConfig.GetWebSites();
      // With no web sites, the dropdown is left untouched and false is returned. Otherwise the
      // result is true whatever PopulateDropdown reports.
      if (0 == entries.Length)
      {
        return false;
      }

      this.PopulateDropdown(windowHandle, dropdownId, entries, currentSelection);

      return true;
    }

    public bool DoesIISDirectoryExist(string webSite, string vDir)
    {
      return IISConfig.DirectoryExists(webSite, vDir, false);
    }

    /// <summary>
    /// The three IIS steps run in order: create the directory, enable the default document, set
    /// authentication. If a later step throws, the earlier changes stay in IIS.
    /// </summary>
    public bool ConfigureIIS(string webSite, string vDir, string appRoot, bool builtInAuth)
    {
      this.ClearLastError();
      try
      {
        IISConfig.AddVirtualDirectory(webSite, vDir, appRoot);
        IISConfig.EnableDefaultDocument(webSite, vDir, APPLICATION_DEFAULT_DOCUMENT);
        IISConfig.SetAuthenticationMode(webSite, vDir, builtInAuth);

        return true;	  
      }
      catch (Exception e)
      {
        this.SetLastError(e);
        return false;
      }
	}

	/// <summary>
	/// Deletes the virtual directory only when it exists and its physical path, after both sides
	/// are normalised with GetFullPath, equals appRoot exactly. Equals is a case-sensitive ordinal
	/// comparison, so paths differing only in case count as foreign. Both "skip" cases return false
	/// without an error.
	/// </summary>
	public bool UninstallFromIIS(string webSite, string vDir, string appRoot)
	{
		this.ClearLastError();
		try
		{
			if( false == IISConfig.DirectoryExists(webSite, vDir, true))
			{
				// Nothing to do here...this virtual directory doesn't exist
				return false;
			}

			string configuredVDir = IISConfig.GetVirtualDirPath( webSite, vDir );

			configuredVDir = Path.GetFullPath( configuredVDir );
      appRoot = Path.GetFullPath( appRoot );

			if(false == configuredVDir.Equals(appRoot))
			{
				// This virtual directory exists, but WE are not its source
				return false;
			}

			IISConfig.DeleteVirtualDirectory(webSite, vDir);

			return true;	
		}
		catch(Exception e)
		{
		    this.SetLastError(e);
		    return false;
		}
	}

      public bool IsASPNetInstalled(string webSite, string version)
      {
        this.ClearLastError();
        try
        {
          return IISConfig.IsASPNetInstalled(webSite, version);
        }
        catch(Exception e)
        {
          this.SetLastError(e);
          return false;
        }
      }

    /// <summary>
    /// Both SQL Server methods delegate to SQLServerAdmin, and any exception becomes lastError.
    /// DoSetup may rewrite databaseName and userName through the ref parameters.
    /// </summary>
    public bool TestSQLServerConnection(string connectionString, bool needAdminRights)
    {
        this.ClearLastError();

        try
        {
            SQLServerAdmin admin = new SQLServerAdmin();

            return admin.TestSQLServerConnection(connectionString, needAdminRights);
        }
        catch (Exception e)
        {
            this.SetLastError(e);
            return false;
        }
    }

    public bool PerformSQLServerAdministrativeSetup(string adminConnectionString,  ref string databaseName, ref string userName, string password)
    {
        this.ClearLastError();

        try
        {
            SQLServerAdmin admin = new SQLServerAdmin();
            
            return admin.DoSetup(adminConnectionString, ref databaseName, ref userName, password);
        }
        catch (Exception e)
        {
            this.SetLastError(e);
            return false;
        }        
    }

	public bool IsWebSiteRunning(string webSite)
	{
		this.ClearLastError();

		try
		{
			// Only the STARTED state counts as running; every other status returns false without
			// an error.
			return (IISConfig.WebSiteStatus.STARTED == IISConfig.GetWebSiteStatus(webSite));
		}
		catch(Exception e)
		{
			this.SetLastError(e);
			return false;
		}
	}

	public bool StartWebSite(string webSite)
	{
		this.ClearLastError();
		try
		{
			IISConfig.Start(webSite);
			return true;
		}
		catch(Exception e)
		{
			this.SetLastError(e);
			return false;
		}
	}

    public bool GetURL(string webSite, string virtualDir, out string url)
    {
        const short PORT_HTTP  = 80;
        const short PORT_HTTPS = 443;

        url = string.Empty;

        this.ClearLastError();
        try
        {
            string hostname;
            short port;
            bool useSsl = IISConfig.IsSSLRequired(webSite, virtualDir);

            url = "http://";
            short defaultPort = PORT_HTTP;

            if (useSsl)
            {
                url = "https://";
                defaultPort = PORT_HTTPS;
            }

            IISConfig.GetHostAndPort(webSite, useSsl, out hostname, out port);
            url += hostname;
            if (defaultPort != port)
            {
                url += ":" + port;
            }

            url += "/" + virtualDir;
            return true;
        }
        catch (Exception e)
        {
            this.SetLastError(e);
            return false;
        }
    }

    /// <summary>
    /// Fills a native combo box. It resets the contents, adds each entry in order, then picks a
    /// selection. A case-insensitive match wins; with no match and an empty selection, the first
    /// item is chosen. Otherwise, a drop-down-list control selects item 0, and an editable control
    /// has its edit text set to currentSelection.
    /// </summary>
    private bool PopulateDropdown(uint windowHandle, int dropdownId, string[] entries, string currentSelection)
    {
      const uint CB_RESETCONTENT = 0x014B;
      const uint CB_ADDSTRING = 0x0143;
      const uint CB_SETCURSEL = 0x014E;
      const uint WM_SETTEXT = 0x0C;
      const int GWL_STYLE = -16;
      const uint CBS_DROPDOWNLIST = 0x0003;

      uint hDropDown = GetDlgItem(windowHandle, dropdownId);

      // GetDlgItem gives 0 when the control id does not exist in the dialog. The method then
      // reports false without sending any messages.
      if(0 == hDropDown)
      {
        return false;
      }

      SendMessage(hDropDown, CB_RESETCONTENT, 0, 0);

      int selIndex = -1;
      int i;
      for (i = 0; i < entries.Length; i++)
      {
        // The loop does not break on a match, so when entries repeat ignoring case, the last match
        // is the one selected.
        if (currentSelection.ToLower().Equals(entries[i].ToLower()))
        {
          selIndex = i;
        }

        SendStringMessage(hDropDown, CB_ADDSTRING, 0, entries[i]);
      }

      if (-1 == selIndex && currentSelection.Equals(String.Empty))
      {
        selIndex = 0;  //select the first item in the dropdown
      }

      if (-1 != selIndex)
      {
        SendMessage(hDropDown, CB_SETCURSEL, Convert.ToUInt32(selIndex), 0);
        return true;
      }

      selIndex = 0;

      long style = GetWindowLong(hDropDown, GWL_STYLE);
      // The mask result equals CBS_DROPDOWNLIST only for that style. Simple and plain drop-down
      // combos fall into the WM_SETTEXT branch.
      if (CBS_DROPDOWNLIST == (CBS_DROPDOWNLIST & style))
      {
        SendMessage(hDropDown, CB_SETCURSEL, Convert.ToUInt32(selIndex), 0);
      }
      else
      {
        SendStringMessage(hDropDown, WM_SETTEXT, 0, currentSelection);
      }

      return true;
    }

    /// <summary>
    /// Lists SQL Server instances, using the cached list when one exists. The incoming selection is
    /// replaced by an empty string, so PopulateDropdown selects the first server whenever any are
    /// found.
    /// </summary>
    public bool PopulateSQLServerDropdown(uint windowHandle, int dropdownId, string currentSelection)
    {
			try
			{
				if (null == availableSQLServers)
					availableSQLServers = new SQLServerAdmin().GetAvailableSQLServers();
			}
			catch
			{
				availableSQLServers = new string[0];
			}

			currentSelection = "";

      return this.PopulateDropdown(windowHandle, dropdownId, availableSQLServers, currentSelection);
    }

    /// <summary>
    /// Shows a file dialog for an existing .mdb file, owned by the native parent window. On cancel
    /// it returns false and leaves filename as passed in.
    /// </summary>
    public bool BrowseForAccessFilename(IntPtr parent, ref string filename)
    {
      OpenFileDialog dialog = new OpenFileDialog();

      dialog.CheckFileExists = true;
      dialog.DefaultExt = "mdb";
      dialog.DereferenceLinks = true;
      dialog.FileName = filename;
      dialog.Filter = "Microsoft Access Databases (*.mdb)|*.mdb|All Files (*.*)|*.*";
      dialog.Multiselect = false;
      dialog.ShowReadOnly = false;
      dialog.ValidateNames = true;

      if (DialogResult.OK == dialog.ShowDialog(new ExistingWindow(parent)))
      {
        filename = dialog.FileName;
        return true;
      }

      return false;
    }

    /// <summary>
    /// Asks DatabaseManipulator whether the database can be brought to the release that matches
    /// this application's build code name. A refusal becomes an ApplicationException, so
    /// GetLastError carries the explanation.
    /// </summary>
    public bool IsValidSourceDatabase(string provider, string connectionString)
    {
        this.ClearLastError();

        try
        {
            DatabaseManipulator manip = new DatabaseManipulator();

            if (!manip.CanUpdateDatabase(provider, connectionString, manip.GetReleaseNameFromBuildCodeName(this.GetAppVersion())))
            {
              throw new System.ApplicationException("The specified database is either not valid for this product, or cannot be updated to the required version");
            }

            return true;
        }
        catch (Exception e)
        {
            this.SetLastError(e);
            return false;
        }
    }

    /// <summary>
    /// Copies or updates the source database into the destination at the application's release. It
    /// then reads the destination's build code name and requires it to equal the application's; a
    /// mismatch is recorded as an error even though the update itself completed.
    /// </summary>
    public bool MigrateDatabase(string srcProvider, string srcConnectionString, string dstProvider, string dstConnectionString, uint windowHandle, string statusMessage)
    {
        this.ClearLastError();

        try
        {
            this.status = new StatusManipulator(windowHandle);

            this.status.PercentComplete = 1;
            this.status.TopText = statusMessage;
            this.status.BottomText = "";

            DatabaseManipulator manip = new DatabaseManipulator();
            manip.OnProgressUpdate += new ProgressHandler(this.OnProgressUpdate);
            manip.OnStatusUpdate += new StatusHandler(this.OnStatusUpdate);

            manip.UpdateDatabase(srcProvider, srcConnectionString, dstProvider, dstConnectionString, manip.GetReleaseNameFromBuildCodeName(this.GetAppVersion()));
            this.EnsureDatabaseIsProperVersion(manip.GetDatabaseBuildCodeName(dstProvider, dstConnectionString));

            // Clears the lower status line so no stale per-step text remains after the work
            // finishes.
            this.OnStatusUpdate("");  //this is just to make sure we're being nice

            return true;
        }
        catch (Exception e)
        {
            this.SetLastError(e);
            return false;
        }
    }

	/// <summary>
	/// In-place version of MigrateDatabase: it updates one database and then checks that same
	/// database's build code name against the application's.
	/// </summary>
	public bool UpdateDatabase(string provider, string connectionString, uint windowHandle, string statusMessage)
	{
    this.ClearLastError();

		try
		{
			this.status = new StatusManipulator(windowHandle);

			this.status.PercentComplete = 1;
			this.status.TopText = statusMessage;
			this.status.BottomText = "";

			DatabaseManipulator manip = new DatabaseManipulator();
			manip.OnProgressUpdate += new ProgressHandler(this.OnProgressUpdate);
			manip.OnStatusUpdate += new StatusHandler(this.OnStatusUpdate);

			manip.UpdateDatabase(provider, connectionString, manip.GetReleaseNameFromBuildCodeName(this.GetAppVersion()));
			this.EnsureDatabaseIsProperVersion(manip.GetDatabaseBuildCodeName(provider, connectionString));

			this.OnStatusUpdate("");  //this is just to make sure we're being nice

	      	return true;
		}
		catch (Exception e)
		{
		    this.SetLastError(e);
		    return false;
		}
	}

  /// <summary>
  /// Reads the build code name from the custom attributes of the model assembly. If several
  /// attributes of that type exist, the last one in the array wins. A missing or empty code name
  /// throws.
  /// </summary>
  private string GetAppVersion()
  {
    string buildCodeName = string.Empty;

    Object[] reflAttributes = System.Reflection.Assembly.GetAssembly(typeof(Belveren.WTO.Model.SystemInformation)).GetCustomAttributes(true);
    foreach (object o in reflAttributes)
    {
      if (o.GetType().Equals(typeof(AssemblyBuildCodeNameAttribute)))
      {
        buildCodeName = (o as AssemblyBuildCodeNameAttribute).CodeName;
      }
    }

    if (0 == buildCodeName.Length)
    {
      throw new Exception("Unable to read assembly build version.");
    }

    return buildCodeName;
  }

  /// <summary>
  /// Does an exact, case-sensitive string comparison of the code names; any difference throws with
  /// both values in the message.
  /// </summary>
  private void EnsureDatabaseIsProperVersion(string dbVersion)
  {
    string appVersion = GetAppVersion();

    if (!appVersion.Equals(dbVersion))
    {
      throw new Exception("Database version (" + dbVersion + ") does not match application version (" + appVersion + ")");
    }
  }

  /// <summary>
  /// Creates a Start menu shortcut. The path is the StartMenu or AllUsersStartMenu special folder,
  /// then Programs, then subDir, then name plus .lnk, or .url for web links. Any existing shortcut
  /// at that path is deleted first. The subDir folder is created if missing.
  /// </summary>
  public bool CreateStartMenuShortcut(bool allUsers, bool webLink, string subDir, string name, string target, string arguments, string icon)
    {
      this.ClearLastError();

      try
      {
        string linkExt = ".lnk";
        if (webLink)
        {
          linkExt = ".url";
        }

        // WScript.Shell is created late-bound through its ProgID, and SpecialFolders.Item needs
        // its key passed by reference as an object.
        IWshRuntimeLibrary.IWshShell wsh = (IWshRuntimeLibrary.IWshShell)Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));

        String location;
        if (allUsers)
        {
          location = "AllUsersStartMenu";
        }
        else
        {
          location = "StartMenu";
        }

        object loc = location;
        location = (String)wsh.SpecialFolders.Item(ref loc);
        location = Path.Combine(location, "Programs");

        location = Path.Combine(location, subDir);
        String dirLocation = location;

        location = Path.Combine(location, name + linkExt);
        if(File.Exists(location))
        {
          File.Delete(location);
        }

        bool createdDir = false;

        if (!Directory.Exists(dirLocation))
        {
          Directory.CreateDirectory(dirLocation);
          createdDir = true;
        }

        try
        {
          if (webLink)
          {
            IWshRuntimeLibrary.IWshURLShortcut link = (IWshRuntimeLibrary.IWshURLShortcut)wsh.CreateShortcut(location);

            link.TargetPath = target;
            link.Save();
          }
          else
          {
            IWshRuntimeLibrary.IWshShortcut link = (IWshRuntimeLibrary.IWshShortcut)wsh.CreateShortcut(location);

            link.TargetPath = target;
            link.Arguments = arguments;
            link.IconLocation = icon;

            link.Save();
          }
        }
        catch
        {
          // Only a folder this call created is removed when shortcut creation fails, so a folder
          // that already existed survives.
          if (createdDir)
          {
            Directory.Delete(dirLocation);
          }
          // Rethrowing hands the original exception to the outer catch, which records it and
          // returns false.
          throw;
        }

        return true;
      }
      catch (Exception e)
      {
        this.SetLastError(e);
        return false;
      }
    }

    /// <summary>
    /// Uses the same path rules as CreateStartMenuShortcut. It deletes the shortcut, then removes
    /// subDir only if nothing else remains in it. A missing folder still returns true.
    /// </summary>
    public bool DeleteStartMenuShortcut(bool allUsers, bool webLink, string subDir, string name)
    {
      this.ClearLastError();

      try
      {
        string linkExt = ".lnk";
        if (webLink)
        {
          linkExt = ".url";
        }

        IWshRuntimeLibrary.IWshShell wsh = (IWshRuntimeLibrary.IWshShell)Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));

        String location;
        if (allUsers)
        {
          location = "AllUsersStartMenu";
        }
        else
        {
          location = "StartMenu";
        }

        object loc = location;
        location = (String)wsh.SpecialFolders.Item(ref loc);
        location = Path.Combine(location, "Programs");

        location = Path.Combine(location, subDir);
        String dirLocation = location;

        location = Path.Combine(location, name + linkExt);

        if (Directory.Exists(dirLocation))
        {
          if (File.Exists(location))
          {
            File.Delete(location);
          }

          String[] files = Directory.GetFileSystemEntries(dirLocation);
          if (0 == files.Length)
          {
            Directory.Delete(dirLocation);
          }
        }

        return true;
      }
      catch (Exception e)
      {
        this.SetLastError(e);
        return false;
      }
    }

    /// <summary>
    /// Grants the ASP.NET worker account full control of the directory, inheriting to files and
    /// subfolders. The account is MACHINE\ASPNET on IIS 5 and Network Service otherwise. The new
    /// entry is added to the existing DACL, not substituted for it.
    /// </summary>
    public bool GrantASPNETUserAccess(string directory)
    {
        this.ClearLastError();

        try
        {
          // A null version here throws on the Major access below, and the catch turns that into a
          // false result.
          Version iisVersion = IISConfig.GetVersion();
          String aspnetUserName = "Network Service";  //ASP.NET runs as Network Service on IIS 6

          if (5 == iisVersion.Major)  //for Windows 2000/XP version 5
          {
            aspnetUserName = Environment.MachineName + "\\ASPNET";
          }

          //mark the directory as readable/writeable for ASP.NET
          directory = Path.GetFullPath(directory);

          Sid aspnetUserSid = new Sid(aspnetUserName);
          AceAccessAllowed aspnetAce = new AceAccessAllowed(aspnetUserSid, AccessType.GENERIC_ALL,
            AceFlags.OBJECT_INHERIT_ACE | AceFlags.CONTAINER_INHERIT_ACE);
          SecurityDescriptor sd = SecurityDescriptor.GetFileSecurity(directory, SECURITY_INFORMATION.DACL_SECURITY_INFORMATION);
          Dacl origDacl = sd.Dacl;
          origDacl.AddAce(aspnetAce);
          sd.SetDacl(origDacl);
          sd.SetFileSecurity(directory, SECURITY_INFORMATION.DACL_SECURITY_INFORMATION);

          IntPtr sidOwner = IntPtr.Zero;
          IntPtr aclOrig = IntPtr.Zero;
          IntPtr sdPtr = IntPtr.Zero;
          IntPtr aclNew = IntPtr.Zero;
          IntPtr childSD = IntPtr.Zero;

          Win32.GetNamedSecurityInfo(directory, SE_OBJECT_TYPE.SE_FILE_OBJECT, SECURITY_INFORMATION.DACL_SECURITY_INFORMATION,
            ref sidOwner, ref aclOrig, ref sdPtr, ref aclNew, ref childSD);

          Win32.SetNamedSecurityInfo(directory, SE_OBJECT_TYPE.SE_FILE_OBJECT, SECURITY_INFORMATION.DACL_SECURITY_INFORMATION,
            sidOwner, aclOrig, sdPtr, aclNew);
        }
        catch (Exception e)
        {
          this.SetLastError(e);
	      return false;
        }

        return true;
    }

    /// <summary>
    /// Delegates directly to ActivationKey without the error wrapper, so an exception here reaches
    /// the caller.
    /// </summary>
    public bool IsValidActivationKey(string emailAddress, string activationKey)
    {
        Belveren.Helper.Activation.ActivationKey key = new Belveren.Helper.Activation.ActivationKey();
        return key.IsValidActivationKey(emailAddress, activationKey);
    }

    public string GetVirtualServerIdentifier(string webSite)
    {
        string vsid = string.Empty;
      vsid = IISConfig.GetWebSiteIdentifier(webSite);
      
      return vsid;
    }

    public string GetCurrentUserName()
    {
      string user = Environment.UserName;

      return user;
    }

    /// <summary>
    /// Finds which web site and virtual directory serve a physical path. For each site, it looks
    /// two levels down (the site's children, then their children) for an IIsWebVirtualDir whose
    /// Path equals appRoot exactly. Entries at the first level are not compared themselves.
    /// </summary>
    public bool VirtualFolderFromPhysicalPath(ref string webSite, ref string vDir, string appRoot)
    {
      string[] sites = GetWebSitePaths();

      foreach (string site in sites)
      {
        DirectoryEntry web = new DirectoryEntry(site);

        foreach (DirectoryEntry root in web.Children)
        {
          DirectoryEntry inner = root;
          foreach (DirectoryEntry smallChild in inner.Children)
          {
            if ((smallChild.SchemaClassName == "IIsWebVirtualDir") && smallChild.Properties["Path"][0].ToString().Equals(appRoot))
            {
              // The site's ServerComment is returned, which is the name the other IIS helpers in
              // this class take as their webSite argument.
              webSite = web.Properties["ServerComment"][0].ToString();
              vDir = smallChild.Name;
              return true;  
            }
          }
        }
      }//web site paths

      return false;
    }

    /// <summary>
    /// Wraps a raw native window handle as IWin32Window so a Windows Forms dialog can be owned by a
    /// non-managed window.
    /// </summary>
    private class ExistingWindow : IWin32Window
    {
      public ExistingWindow(IntPtr handle)
      {
        this.handle = handle;
      }

      public IntPtr Handle
      {
        get
        {
          return this.handle;
        }
      }

      private IntPtr handle;
    }

    /// <summary>
    /// Enumerates the local W3SVC metabase node and returns the ADSI path of each child whose
    /// schema class is IIsWebServer. Children of any other class are skipped.
    /// </summary>
    public static string[] GetWebSitePaths()
    {
      System.Collections.ArrayList ret = new System.Collections.ArrayList();

      DirectoryEntry obj = new DirectoryEntry("IIS://localhost/W3SVC");

      foreach (DirectoryEntry site in obj.Children)
      {
        if (site.SchemaClassName.Equals("IIsWebServer"))
        {
          ret.Add(site.Path);
        }
      }
      return (string[])ret.ToArray(typeof(string));
    }
	}
}
