/*
 * Exposes installer steps as public methods that return true on success and false on failure,
 * storing any caught exception so GetLastError can report it with its inner messages. The steps
 * edit XML configuration files, create an Access database, run database scripts and migrations,
 * set up IIS virtual directories, SQL Server databases, Start Menu shortcuts and folder
 * permissions, and fill Win32 combo boxes in a host dialog by window handle. Most methods clear
 * the stored error first, so GetLastError reflects only the latest call that cleared or set it.
 * RunScript and MigrateDatabase create a StatusManipulator on the given window and keep it in a
 * field that the private progress and status handlers write to while the work runs.
 */
using System;
using System.Xml;
using System.Text;
using System.Reflection;
using System.Net.Sockets;
using System.IO;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using IWshRuntimeLibrary;
using Microsoft.Win32.Security;

using Belveren.Resourcing.Model;

namespace Belveren.Resourcing.Installation
{
	/// <summary>
	/// Methods wrapped in try blocks turn exceptions into a false return plus a stored lastError.
	/// IsIISInstalled, PopulateIISWebSiteDropdown, DoesIISDirectoryExist, BrowseForAccessFilename
	/// and IsValidActivationKey have no such wrapper, so their exceptions reach the caller.
	/// </summary>
	public class BridgeEntry
	{
		/// <summary>
		/// The cookie name and login page are written into the forms element when SetWebConfig runs
		/// in Forms mode; ConfigureIIS registers the default document.
		/// </summary>
		private const string FORMS_AUTHENTICATION_COOKIE_NAME = "RepCookie";
		private const string FORMS_AUTHENTICATION_LOGIN_PAGE = "Login.aspx";
		private const string APPLICATION_DEFAULT_DOCUMENT = "Default.htm";
		
		// Since SQL Server enumeration takes a long time, we'll use the
		// values across instances of the bridge, in case we require
		// more than one call
		//
		private string[] availableSQLServers = null;

		// Information on the last error that occured in the bridge
		//
		private Exception lastError = null;

		// Bridge context information
		//
		private StatusManipulator status;

		//
		// PInvoke required stuff

		// Provides the ability to reconfigure data sources.  Since we're
		// using access databases, we need to create a new one;  there
		// is no .NET class for this library functionality.
		[DllImport("odbccp32.dll")]
		private static extern bool SQLConfigDataSource(UInt32 hwndParent, UInt32 request, string driver, string attributes);

		// Send a string message to the specified dialog object
		//
		[DllImport("user32.dll", EntryPoint="SendMessageA")]
		private static extern int SendStringMessage(UInt32  hDlg,
			UInt32 msg,
			UInt32 wParam,
			string lParam);

		// Send an integer message to the specified dialog object
		//
		[DllImport("user32.dll", EntryPoint="SendMessageA")]
		private static extern int SendMessage(UInt32 hDlg,
			UInt32 msg,
			UInt32 wParam,
			UInt32 lParam);


		// Get a specific dialog control
		//
		[DllImport("user32.dll", EntryPoint="GetDlgItem")]
		private static extern UInt32 GetDlgItem(UInt32 hWnd, Int32 id);

		/// <summary>
		/// PopulateDropdown reads this with GWL_STYLE to learn whether the combo box is a drop-down
		/// list, which has no editable text.
		/// </summary>
		[DllImport("user32.dll", EntryPoint="GetWindowLongA")]
		static extern long GetWindowLong(UInt32 hWnd, int idx);
		// PInvoke required stuff
		//

		public BridgeEntry()
		{
		}

		/// <summary>
		/// Walks the InnerException chain recursively, joining each level's message with CRLF. For
		/// example, an outer "Save failed" wrapping "Timeout" yields "Save failed\r\nTimeout"; the
		/// chain ends at the first exception whose InnerException is null.
		/// </summary>
		private string GetNestedExceptionMessage(Exception e)
		{
			if (null != e.InnerException)
			{
				return e.Message + "\r\n" +
					GetNestedExceptionMessage(e.InnerException);
			}

			return e.Message;
		}

		/// <summary>
		/// Returns an empty string when no error is stored. An empty result after a false return
		/// means the method declined without an exception, as UninstallFromIIS does when the
		/// directory is missing or points elsewhere.
		/// </summary>
		public string GetLastError()
		{
			if (null == lastError)
			{
				return "";
			}

			return GetNestedExceptionMessage(this.lastError);
		}

		private void ClearLastError()
		{
			lastError = null;
		}

		private void SetLastError(Exception e)
		{
			lastError = e;
		}

		//#################################################################

		public bool ConfigureGentle(string fileName,
									string provider,
									string connectionString )
		{
			// Rewrites the single DefaultProvider element so it carries only name and
			// connectionString attributes; the rest of the file is kept as loaded. Fails with the
			// error stored if the root is not Gentle.Framework or if there is not exactly one
			// DefaultProvider beneath it.
			this.ClearLastError();
			try
			{
				XmlTextReader xmlReader = new XmlTextReader(fileName);
				// A null resolver stops the reader from fetching external DTDs or entities that
				// the file references.
				xmlReader.XmlResolver = null;
				XmlDocument gentleConfig = new XmlDocument();
				gentleConfig.Load(xmlReader);
				// The reader must be closed before the same path is reopened for writing at the
				// end of the method.
				xmlReader.Close();

				if( "Gentle.Framework" !=
					gentleConfig.DocumentElement.Name )
				{
					throw new Exception(
						"Improper gentle config file structure");
				}

				XmlNodeList defaultProviderNodeList =
					gentleConfig.DocumentElement.GetElementsByTagName(
					"DefaultProvider");

				// GetElementsByTagName searches all descendants, so a second DefaultProvider
				// nested anywhere also fails this check.
				if( 1 != defaultProviderNodeList.Count )
				{
					throw new Exception(
						"Improper gentle config file structure");
				}

				XmlNode defaultProviderNode =
					defaultProviderNodeList.Item(0);
				// RemoveAll clears both attributes and child nodes, so any attribute other than
				// the two set below is dropped.
				defaultProviderNode.RemoveAll();

				XmlNode attributeNode = null;

				attributeNode = gentleConfig.CreateAttribute("name");
				attributeNode.Value = provider;
				defaultProviderNode.Attributes.SetNamedItem(
					attributeNode);

				attributeNode = gentleConfig.CreateAttribute("connectionString");
				attributeNode.Value = connectionString;
				defaultProviderNode.Attributes.SetNamedItem(
					attributeNode);

				// Clears a read-only flag first; otherwise the writer below could not open the
				// file for overwrite.
				this.EnsureWritable(fileName);

				XmlTextWriter xmlWriter =
					new XmlTextWriter(fileName,
										System.Text.Encoding.UTF8);
				xmlWriter.Formatting = Formatting.Indented;
				gentleConfig.WriteTo(xmlWriter);
				xmlWriter.Close();

				return true;
			}
			catch( Exception e )
			{
				this.SetLastError(e);
				return false;
			}
		}

		/// <summary>
		/// Applies the same structure checks as ConfigureGentle, and also fails when either the
		/// name or the connectionString attribute is missing.
		/// </summary>
		public bool ReadGentle(string fileName,
								out string provider,
								out string connectionString )
		{
			// The outputs start empty so they are defined on every failure path; on success they
			// hold the attribute values, which may themselves be empty strings.
			provider = string.Empty;
			connectionString = string.Empty;
			this.ClearLastError();

			try
			{
				XmlTextReader xmlReader = new XmlTextReader(fileName);
				xmlReader.XmlResolver = null;
				XmlDocument gentleConfig = new XmlDocument();
				gentleConfig.Load(xmlReader);
				xmlReader.Close();

				if( "Gentle.Framework" !=
					gentleConfig.DocumentElement.Name )
				{
					throw new Exception(
						"Improper gentle config file structure");
				}

				XmlNodeList defaultProviderNodeList =
					gentleConfig.DocumentElement.GetElementsByTagName(
					"DefaultProvider");

				if( 1 != defaultProviderNodeList.Count )
				{
					throw new Exception(
						"Improper gentle config file structure");
				}

				XmlNode defaultProviderNode =
					defaultProviderNodeList.Item(0);

				XmlNode attributeNode = null;

				attributeNode = defaultProviderNode.Attributes["name"];
				if( null == attributeNode )
				{
					throw new Exception(
						"Improper gentle config file structure");
				}
				provider = attributeNode.Value;

				attributeNode =
					defaultProviderNode.Attributes["connectionString"];
				if( null == attributeNode )
				{
					throw new Exception(
						"Improper gentle config file structure");
				}
				connectionString = attributeNode.Value;

				return true;
			}
			catch( Exception e )
			{
				this.SetLastError(e);
				return false;
			}
		}

		/// <summary>
		/// Wraps a single generator call in the clear, catch and record pattern; InsertSampleData
		/// and InsertCurrentUserAsAdmin have the same shape.
		/// </summary>
		public bool InsertAdminAndGuest()
		{
			this.ClearLastError();
			try
			{
				Helper.RMDataGenerator.GenerateDefaultData.AdminAndGuestOnlyData();
				return true;
			}
			catch( Exception e )
			{
				this.SetLastError(e);
				return false;
			}
		}

		public bool InsertSampleData()
		{
			this.ClearLastError();
			try
			{
				Helper.RMDataGenerator.GenerateDefaultData.SampleData();
				return true;
			}
			catch( Exception e )
			{
				this.SetLastError(e);
				return false;
			}
		}

		public bool InsertCurrentUserAsAdmin()
		{
			this.ClearLastError();
			try
			{
				Helper.RMDataGenerator.GenerateDefaultData.CurrentUserAsAdmin();
				return true;
			}
			catch( Exception e )
			{
				this.SetLastError(e);
				return false;
			}
		}

		public bool InsertActivationKey(string emailAddress, string activationKey)
		{
			this.ClearLastError();
			try
			{
				SystemPreference actKey,actEmail;
				// The preference objects come from SystemPreference's static properties, and their
				// Value is replaced before saving.
				actKey = SystemPreference.ActivationKey;
				actEmail = SystemPreference.ActivationEmail;

				actKey.Value = activationKey;
				actEmail.Value = emailAddress;
				
				// Both preferences are saved inside one transaction, and Commit runs only after
				// both saves return. If either Save throws, Commit is skipped and the using block
				// disposes the uncommitted transaction.
				using( Platform.Persistence.Transaction trans = new Platform.Persistence.Transaction() )
				{
					Persistence.BaseRepository.Save( actKey );
					Persistence.BaseRepository.Save( actEmail );
					trans.Commit();
				}
				return true;
			}
			catch( Exception e )
			{
				this.SetLastError(e);
				return false;
			}
		}

		/// <summary>
		/// Replaces the contents of the one authentication element with a mode attribute, plus a
		/// forms child carrying the cookie name and login page when mode is Forms. Any other mode
		/// except Windows throws ArgumentException before the file is made writable or written.
		/// </summary>
		private void SetWebConfig(string fileName, string mode)
		{
			XmlTextReader xmlReader = new XmlTextReader(fileName);
			xmlReader.XmlResolver = null;
			XmlDocument webConfig = new XmlDocument();
			webConfig.Load(xmlReader);
			xmlReader.Close();

			if( "configuration" !=
				webConfig.DocumentElement.Name )
			{
				throw new Exception(
					"Improper web config file structure");
			}

			XmlNodeList authenticationNodeList =
				webConfig.DocumentElement.GetElementsByTagName(
				"authentication");

			// As with the Gentle file, exactly one authentication element must exist anywhere in
			// the document.
			if( 1 != authenticationNodeList.Count )
			{
				throw new Exception(
					"Improper web config file structure");
			}

			XmlNode authenticationNode =
				authenticationNodeList.Item(0);

			// Remove all existing nodes
			//
			authenticationNode.RemoveAll();

			XmlNode attributeNode = null;
			attributeNode = webConfig.CreateAttribute("mode");
			attributeNode.Value = mode;
			authenticationNode.Attributes.SetNamedItem(
				attributeNode);

			// For example, Forms yields <authentication mode="Forms"><forms name="RepCookie"
			// loginUrl="Login.aspx" /></authentication>, while Windows leaves only the mode
			// attribute.
			switch( mode )
			{
				case "Forms":
					XmlNode formsNode = webConfig.CreateElement("forms");

					attributeNode = webConfig.CreateAttribute("name");
					attributeNode.Value = FORMS_AUTHENTICATION_COOKIE_NAME;
					formsNode.Attributes.SetNamedItem(attributeNode);

					attributeNode = webConfig.CreateAttribute("loginUrl");
					attributeNode.Value = FORMS_AUTHENTICATION_LOGIN_PAGE;
					formsNode.Attributes.SetNamedItem(attributeNode);

					authenticationNode.AppendChild(formsNode);
					break;

				case "Windows":
					// just don't add anything doofus
					break;

				default:
					throw new ArgumentException("Invalid mode specified", "mode");
			}

			this.EnsureWritable(fileName);

			XmlTextWriter xmlWriter =
				new XmlTextWriter(fileName,
					System.Text.Encoding.UTF8);
			xmlWriter.Formatting = Formatting.Indented;
			webConfig.WriteTo(xmlWriter);
			xmlWriter.Close();
		}

		public bool ConfigureAuthentication(string fileName, bool buildInAuth)
		{
			this.ClearLastError();
			try
			{
				// The web.config is always switched to Forms here; buildInAuth only decides
				// whether the stored AuthenticationMethod preference becomes BuiltIn or Windows.
				// The file is written before the preference is saved, so a failing Save leaves the
				// file already changed.
				this.SetWebConfig(fileName, "Forms");

				// BuiltIn=true WINDOWS=false
				SystemPreference SysPrefAuthMethod = SystemPreference.AuthenticationMethod;
				SysPrefAuthMethod.Value = buildInAuth ? "BuiltIn" : "Windows";
				Persistence.BaseRepository.Save( SysPrefAuthMethod );

				return true;
			}
			catch( Exception e )
			{
				this.SetLastError(e);
				return false;
			}
		}

		/// <summary>
		/// Clears only the ReadOnly bit and keeps other attributes such as Hidden or Archive. A
		/// missing file makes GetAttributes throw, and the public callers turn that into a false
		/// return.
		/// </summary>
		private void EnsureWritable(string fileName)
		{
			// Ensure if the file is read only
			// that it gets set to read/write
			//
			FileAttributes attributes = File.GetAttributes(fileName);
			
			// If the file is read only
			//
			if( (attributes & FileAttributes.ReadOnly) ==
				FileAttributes.ReadOnly )
			{
				// Turn off the read only flag
				//
				attributes &= ~FileAttributes.ReadOnly;

				File.SetAttributes(fileName, attributes);
			}
		}

		public bool ConfigureTrayASPHost(string fileName, string appPath, int port)
		{
			this.ClearLastError();
			try
			{
				// Create new tray ASP host configuration
				//
				XmlDocument config = new XmlDocument();

				// Create the XML declaration
				//
				XmlDeclaration declaration = config.CreateXmlDeclaration("1.0",
															"utf-8",
															null);

				// Create the Configuration element
				//
				XmlElement configuration = config.CreateElement("Configuration");

				// In the document, add the XML declaration and configuration
				// element at the root level
				//
				config.InsertBefore(declaration, config.DocumentElement);
				// DocumentElement is still null when the declaration is inserted, so InsertBefore
				// places it as the only child; appending the element afterwards makes it the root
				// that follows the declaration.
				config.AppendChild(configuration);

				XmlElement element = null;
				element = config.CreateElement("ApplicationPath");
				element.InnerText = appPath;
				config.DocumentElement.AppendChild(element);

				element = config.CreateElement("Port");
				element.InnerText = port.ToString();
				config.DocumentElement.AppendChild(element);


				XmlTextWriter xmlWriter =
					new XmlTextWriter(fileName,
										System.Text.Encoding.UTF8);
				xmlWriter.Formatting = Formatting.Indented;
				config.WriteTo(xmlWriter);
				xmlWriter.Close();

				return true;
			}
			catch( Exception e )
			{
				this.SetLastError(e);
				return false;
			}
		}

		/// <summary>
		/// Probes localhost ports upward from startFrom by trying a TCP connection. A successful
		/// connection means something is listening, so the next port is tried; the first attempt
		/// that throws is reported as free. For example, with listeners on 8080 and 8081 and
		/// startFrom 8080, ret becomes 8082.
		/// </summary>
		public bool GetFirstAvailablePort(int startFrom, out int ret)
		{
			this.ClearLastError();
			ret = 0;

			do
			{
				TcpClient client = null;
				try
				{
					client = new TcpClient("127.0.0.1", startFrom);
					// If we can connect, the port in is use already
					//
					startFrom++;
				}
				catch( Exception )
				{
					// If we can't connect, then the port
					// we tried to connect to is available
					//
					ret = startFrom;
					return true;
				}
			} while( startFrom <= 65535 );

			// We failed to find any available ports.  Set the reason
			//
			this.SetLastError(new Exception("Exhausted all potential ports"));

			return false;
		}

		public bool KillTrayASPHost(string path)
		{
			this.ClearLastError();
			try
			{
				// Builds a KernelEvent from the path and sets it. No wait follows the Set call
				// here, so true means only that the event was set.
				Platform.ASPHost.Util.KernelEvent hExit =
					new Belveren.Platform.ASPHost.Util.KernelEvent(path);

				hExit.Set();

				return true;
			}
			catch( Exception e )
			{
				this.SetLastError(e);
				return false;
			}
		}

		public bool CreateAccessDatabase(string path, bool overwriteExisting)
		{
			this.ClearLastError();
			try
			{
				if( overwriteExisting )
				{
					if( File.Exists(path) )
					{
						File.Delete(path);
					}
				}

				// SQLConfigDataSource reports failure only as false, so the result is turned into
				// an exception to reach the shared catch and lastError. The path is wrapped in
				// double quotes inside the CREATE_DB attribute so that a path with spaces stays
				// one value.
				if( false == SQLConfigDataSource(0, 1,
							"Microsoft Access Driver (*.mdb)",
							"CREATE_DB=\"" + path + "\""))
				{
					throw new Exception("Could not create database");
				}
				return true;
			}
			catch( Exception e )
			{
				this.SetLastError(e);
				return false;
			}
		}

		public bool RunScript(string scriptFile, string provider,
			string connectionString, UInt32 statusWindow, string statusMessage)
		{
			ClearLastError();

			try
			{
				// status must be assigned before the handlers are attached, because the runner's
				// callbacks write through this field. Progress starts at 1, with the caller's
				// message on top and an empty detail line.
				this.status = new StatusManipulator(statusWindow);
				this.status.PercentComplete = 1;
				this.status.TopText = statusMessage;
				this.status.BottomText = "";

				Belveren.Helper.DatabaseScript.DBScriptRunner runScript = new Belveren.Helper.DatabaseScript.DBScriptRunner();
				runScript.OnProgressUpdate += new Belveren.Helper.DatabaseScript.ProgressHandler(OnProgressUpdate);
				runScript.OnStatusUpdate += new Belveren.Helper.DatabaseScript.StatusHandler(OnStatusUpdate);
				runScript.ExecuteMWSScript(provider, connectionString, scriptFile);


			}
			catch( Exception e )
			{
				this.SetLastError(e);
				return false;
			}

			return true;
		}


		private void OnProgressUpdate( int percentageComplete )
		{
			// Adds one to the reported value, so a runner reporting 0 shows 1, the same as the
			// initial value set before work starts, and 99 shows 100.
			this.status.PercentComplete = percentageComplete +1;
		}


		private void OnStatusUpdate( string text )
		{
			// Detail text goes to the bottom line and leaves the caller's message on top
			// untouched.
			this.status.BottomText = text;
		}

		public bool IsIISInstalled(string minVersion)
		{
			// Compares only the major and minor numbers; build and revision are ignored. With min
			// "5.1", IIS 6.0 passes on major, 5.1 and 5.2 pass on minor, and 5.0 and 4.x fail. A
			// null IIS version gives false, and a minVersion with fewer than two components makes
			// the Version constructor throw, uncaught here.
			Version min = new Version(minVersion);
			Version iisVersion = IISConfig.GetVersion();

			if( null == iisVersion )
			{
				return false;
			}

			if( iisVersion.Major > min.Major )
			{
				return true;
			}

			if( iisVersion.Major < min.Major )
			{
				return false;
			}

			if( iisVersion.Minor >= min.Minor )
			{
				return true;
			}

			return false;
		}

		public bool PopulateIISWebSiteDropdown(UInt32 windowHandle, int dropdownId, string currentSelection)
		{
			// Returns false without touching the dialog when IISConfig lists no web sites;
			// otherwise it fills the combo box and returns true.
			string[] results = IISConfig.GetWebSites();

			// No IIS websites!
			//
			if( 0 == results.Length )
			{
				return false;
			}

			this.PopulateDropdown(windowHandle, dropdownId, results, currentSelection);

			return true;
		}

		public bool DoesIISDirectoryExist(string webSite, string vDir)
		{
			// Passes false as the third DirectoryExists argument, whereas UninstallFromIIS passes
			// true.
			return IISConfig.DirectoryExists(webSite, vDir, false);
		}

		public bool ConfigureIIS(string webSite, string vDir, string appRoot, bool builtInAuth)
		{
			this.ClearLastError();
			try
			{
				// The steps run in order and stop at the first exception, so a failure after
				// AddVirtualDirectory leaves the virtual directory created without the later
				// settings.
				IISConfig.AddVirtualDirectory(webSite, vDir, appRoot);

				// Add default document
				//
				IISConfig.EnableDefaultDocument(webSite, vDir, APPLICATION_DEFAULT_DOCUMENT);

				// Configure proper authentication schemes
				//
				IISConfig.SetAuthenticationMode(webSite, vDir, builtInAuth);

				return true;
			}
			catch( Exception e )
			{
				this.SetLastError(e);
				return false;
			}
		}

		/// <summary>
		/// Deletes the virtual directory only when it exists and its stored physical path equals
		/// appRoot after both go through Path.GetFullPath. The comparison is ordinal and
		/// case-sensitive, so C:\App against C:\APP, or C:\App against C:\App\, counts as different
		/// and returns false with no stored error.
		/// </summary>
		public bool UninstallFromIIS(string webSite, string vDir, string appRoot)
		{
			this.ClearLastError();
			try
			{
				// If we can't find it, bail
				//
				if( false == IISConfig.DirectoryExists(webSite, vDir, true) )
				{
					return false;
				}

				string storedApplicationRoot = IISConfig.GetVirtualDirPath(webSite, vDir);

				//
				// If the directories are different, that means
				// we're probably deleting the wrong vDir
				//
				storedApplicationRoot = Path.GetFullPath(storedApplicationRoot);
				appRoot = Path.GetFullPath(appRoot);
				if( false == storedApplicationRoot.Equals(appRoot) )
				{
					return false;
				}

				IISConfig.DeleteVirtualDirectory(webSite, vDir);

				return true;
			}
			catch( Exception e )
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
				// A thrown exception reads as not installed, with the exception stored in
				// lastError.
				return IISConfig.IsASPNetInstalled(webSite, version);
			}
			catch( Exception e )
			{
				this.SetLastError(e);
				return false;
			}
		}

		public bool TestSQLServerConnection(string connectionString, bool needAdminRights)
		{
			this.ClearLastError();
			try
			{
				// An exception and a plain false from SQLServerAdmin both come back as false; only
				// the exception leaves a message for GetLastError.
				return new SQLServerAdmin().TestSQLServerConnection(connectionString, needAdminRights);
			}
			catch( Exception e )
			{
				this.SetLastError(e);
				return false;
			}
		}



		public bool PerformSQLServerAdministrativeSetup(
			string adminConnectionString, ref string databaseName,
			ref string userName, string password)
		{
			this.ClearLastError();
			try
			{
				// databaseName and userName are passed by ref, so anything DoSetup assigns to
				// them, even before an exception, is visible in the caller's variables.
				return new SQLServerAdmin().DoSetup(
					adminConnectionString, ref databaseName, ref userName,
					password );
			}
			catch( Exception e )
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
				// Only the STARTED status counts as running; any other status, or an exception,
				// gives false.
				return( IISConfig.WebSiteStatus.STARTED ==
					IISConfig.GetWebSiteStatus(webSite) );
			}
			catch( Exception e )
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
			catch( Exception e )
			{
				this.SetLastError(e);
				return false;
			}
		}

		public bool GetURL(string webSite, string virtualDir, out string url)
		{
			url = string.Empty;

			this.ClearLastError();
			try
			{
				string host;
				Int16 port;
				bool useSSL =
					IISConfig.IsSSLRequired(webSite, virtualDir);

				// The scheme and the default port come from the SSL requirement, so the port can
				// be left out when it is the scheme's standard one.
				url = "http://";
				Int16 defaultPort = 80;

				if( true == useSSL )
				{
					url = "https://";
					defaultPort = 443;
				}

				IISConfig.GetHostAndPort(webSite, useSSL, out host, out port);
				url += host;

				// Don't use port if it is the default
				//
				if( defaultPort != port ) 
				{
					url += ":" + port.ToString();
				}

				// virtualDir is appended as given after a single slash, with no trailing slash
				// added.
				url += "/" + virtualDir;
				
				return true;
			}
			catch( Exception e )
			{
				this.SetLastError(e);
				return false;
			}
		}

		/// <summary>
		/// Fills a dialog combo box with entries and picks a selection. currentSelection is matched
		/// case-insensitively, and when several entries match, the last one wins. With no match, an
		/// empty currentSelection selects the first entry; a non-empty one selects the first entry
		/// in a drop-down list and is shown as typed text in an editable combo. Returns false only
		/// when the control id resolves to no window.
		/// </summary>
		private bool PopulateDropdown(UInt32 windowHandle, int dropdownId, string[] entries, string currentSelection)
		{
			UInt32 handle = GetDlgItem(windowHandle, dropdownId);

			// Bail if we can't
			//
			if( 0 == handle )
			{
				return false;
			}

			// Clear the combobox
			//
			SendMessage(handle,
				Belveren.Platform.Win32.CB_RESETCONTENT, 0, 0);

			// For example, entries SRV1 and srv2 with currentSelection SRV2 select index 1; with
			// an empty string they select index 0; with OTHER an editable combo shows OTHER.
			int selectedIndex = -1;
			for( int i = 0; i < entries.Length; i++ )
			{
				// Attempt to locate if the currently configured selection
				// is in the list and select it
				//
				if( true == currentSelection.ToLower().Equals(
					entries[i].ToLower()) )
				{
					selectedIndex = i;
				}

				SendStringMessage(handle,
					Belveren.Platform.Win32.CB_ADDSTRING, 0, entries[i]);
			}

			// Default selection logic
			//
			if( -1 == selectedIndex &&
				currentSelection.Equals(string.Empty) )
			{
				selectedIndex = 0;
			}

			// Select the item we want
			//
			if( -1 != selectedIndex )
			{
				SendMessage(handle,
					Belveren.Platform.Win32.CB_SETCURSEL,
					(UInt32)selectedIndex, 0);
			}
			else
			{
				// Index 0 is used for drop-down lists, which cannot show text that is not in the
				// list.
				selectedIndex = 0;
				long style = GetWindowLong(handle, Belveren.Platform.Win32.GWL_STYLE);

				// This is a dropdown list
				//
				if(Belveren.Platform.Win32.CBS_DROPDOWNLIST ==
					(Belveren.Platform.Win32.CBS_DROPDOWNLIST & style)  )
				{
					SendMessage(handle,
						Belveren.Platform.Win32.CB_SETCURSEL,
						(UInt32)selectedIndex, 0);
				}
				else
				{
					SendStringMessage(handle,
						Belveren.Platform.Win32.WM_SETTEXT, 0, currentSelection);
				}
			}

			return true;
		}

		public bool PopulateSQLServerDropdown(UInt32 windowHandle, int dropdownId, string currentSelection)
		{
			try
			{
				// Once availableSQLServers holds an array, the enumeration is not repeated on this
				// instance. A failed enumeration stores an empty array, so later calls show an
				// empty list rather than retrying.
				if( null == availableSQLServers )
				{
					this.availableSQLServers = new SQLServerAdmin().GetAvailableSQLServers();
				}
			}
			catch( Exception )
			{
				this.availableSQLServers = new string[0];
			}

			return this.PopulateDropdown(windowHandle, dropdownId, availableSQLServers, currentSelection);
		}

		public bool BrowseForAccessFilename(IntPtr parent, ref string filename)
		{
			// filename seeds the dialog and is replaced only when the user confirms with OK;
			// cancelling returns false and leaves it unchanged. CheckFileExists allows only
			// existing files, and the All Files filter lets non-.mdb files through.
			OpenFileDialog dialog = new OpenFileDialog();

			dialog.CheckFileExists = true;
			dialog.DefaultExt = "mdb";
			dialog.DereferenceLinks = true;
			dialog.FileName = filename;
			dialog.Filter = "Microsoft Access Databases (*.mdb)|*.mdb|All Files (*.*)|*.*";
			dialog.Multiselect = false;
			dialog.ShowReadOnly = false;
			dialog.ValidateNames = true;
				
			if( DialogResult.OK == dialog.ShowDialog(new ExistingWindow(parent)))
			{
				filename = dialog.FileName;

				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Wraps a raw window handle as an IWin32Window so the file dialog can be owned by a native
		/// window given only by its handle.
		/// </summary>
		private class ExistingWindow : IWin32Window
		{
			IntPtr handle;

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
		}

		public bool IsValidSourceDatabase(string provider, string connectionString)
		{
			this.ClearLastError();
			try
			{
				Belveren.Helper.DatabaseMigration.DatabaseMigrator dbMigrator = new Belveren.Helper.DatabaseMigration.DatabaseMigrator();

				// The database is loaded as the migrator's destination only to read its version.
				// An empty version string is treated as not this product's database and is
				// reported through lastError.
				dbMigrator.SetDestinationDatabase(provider, connectionString);

				if(string.Empty == dbMigrator.GetDestinationDatabaseVersion() )
				{
					throw new Exception("The specified database does not appear to be valid for this product.");
				}
				return true;
			}
			catch( Exception e )
			{
				this.SetLastError(e);
				return false;
			}
		}

		public bool MigrateDatabase(
			string srcProvider, string srcConnectionString,
			string dstProvider, string dstConnectionString,
			UInt32 windowHandle, string statusMessage)
		{
			this.ClearLastError();
			try
			{
				// Order matters here. The status target is set before the progress handler is
				// attached, the destination schema is created before data is copied, and the
				// version check runs last on the destination. A version mismatch fails the call
				// after the data has already been copied.
				this.status = new StatusManipulator(windowHandle);
				this.status.PercentComplete = 1;
				this.status.TopText = statusMessage;
				this.status.BottomText = "";

				Belveren.Helper.DatabaseMigration.DatabaseMigrator dbMigrator = new Belveren.Helper.DatabaseMigration.DatabaseMigrator();
				dbMigrator.OnProgressUpdate += new Belveren.Helper.DatabaseMigration.ProgressHandler(this.OnProgressUpdate);

				dbMigrator.SetSourceDatabase(srcProvider, srcConnectionString);
				dbMigrator.SetDestinationDatabase(dstProvider, dstConnectionString);

				this.status.BottomText = "Creating destination database structure...";
				dbMigrator.CreateDestinationSchema();
				// The percentage is reset to 1 after schema creation so the transfer phase counts
				// from the start.
				this.status.PercentComplete = 1;
				this.status.BottomText = "Transferring data...";

				dbMigrator.Migrate();

				string dbVersion = dbMigrator.GetDestinationDatabaseVersion();

				// Ensure that the database version is the correct version
				//
				this.EnsureDatabaseIsProperVersion(dbVersion);

				return true;
			}
			catch( Exception e )
			{
				this.SetLastError(e);
				return false;
			}
		}

		public bool UpdateDatabase(
			string provider, string connectionString,
			UInt32 windowHandle, string statusMessage)
		{
			this.ClearLastError();
			try
			{
				// Only reads the source database's version and checks it against the
				// application's; the call succeeds when they match exactly.
				Belveren.Helper.DatabaseMigration.DatabaseMigrator dbMigrator = new Belveren.Helper.DatabaseMigration.DatabaseMigrator();

				dbMigrator.SetSourceDatabase(provider, connectionString);

				// Ensure that the database version is the correct version
				//
				string dbVersion = dbMigrator.GetSourceDatabaseVersion();

				this.EnsureDatabaseIsProperVersion(dbVersion);

				return true;
			}
			catch( Exception e )
			{
				this.SetLastError(e);
				return false;
			}
		}

		private void EnsureDatabaseIsProperVersion(string dbVersion)
		{
			// Check version equality
			//
			string appVersion =
				System.Reflection.Assembly.GetAssembly(
				typeof(Belveren.Resourcing.Model.SystemInformation)
				).GetName().Version.ToString();

			if( false == appVersion.Equals(dbVersion) )
			{
				throw new Exception(
					"Database version (" + dbVersion + ") does not match " +
					"application version (" + appVersion + ")");
			}
		}

		public bool CreateStartMenuShortcut(bool allUsers, bool webLink, string subDir,
											string name, string target, string arguments,
											string icon)
		{
			this.ClearLastError();
			try
			{
				// Builds Start Menu\Programs\subDir\name.lnk, or .url for web links, under the
				// all-users or current-user Start Menu as reported by WScript.Shell. An existing
				// shortcut with that name is deleted first, so the call replaces it rather than
				// failing on it.
				string extension = ".lnk";

				if( webLink )
				{
					extension = ".url";
				}

				IWshShell shell = (IWshShell)Activator.CreateInstance(
					Type.GetTypeFromProgID("WScript.Shell"));
				// These strings are WScript.Shell special-folder keys, looked up through
				// SpecialFolders.Item.
				object folderName = allUsers == true ? "AllUsersStartMenu" : "StartMenu";
				string shortcutFilename = (string)shell.SpecialFolders.Item(
					ref folderName);

				shortcutFilename = Path.Combine(shortcutFilename, "Programs");
				shortcutFilename = Path.Combine(shortcutFilename, subDir);

				// Stored for later possible deletion, if we need
				// to clean ourselves up because of an error
				//
				string shortcutDir = shortcutFilename;


				shortcutFilename = Path.Combine(shortcutFilename, name + extension);

				// Delete existing shortcut
				if( File.Exists(shortcutFilename) )
				{
					File.Delete(shortcutFilename);
				}

				// Make sure the containing folder exists
				//
				bool newFolderCreated = false;
				if( false == Directory.Exists(shortcutDir) )
				{
					Directory.CreateDirectory(shortcutDir);
					// Records whether this call created the folder so the catch below removes only
					// a folder it made itself.
					newFolderCreated = true;
				}

				try
				{
					// Create new shortcut
					if( webLink )
					{
						IWshURLShortcut urlShortcut =
							(IWshURLShortcut)shell.CreateShortcut(shortcutFilename);
						// Web links take only a target URL; the arguments and icon parameters are
						// not applied to .url files.
						urlShortcut.TargetPath = target;
						urlShortcut.Save();
					}
					else
					{
						IWshShortcut ourShortcut =
							(IWshShortcut)shell.CreateShortcut(shortcutFilename);
						ourShortcut.TargetPath = target; 
						ourShortcut.Arguments = arguments;
						ourShortcut.IconLocation = icon;
						ourShortcut.Save();
					}
				}
				catch
				{
					// Make sure we don't pollute the file system by
					// creating a folder during this process, only to
					// generate an error afterwards.  If a new folder
					// was created, delete it.
					//
					if( true == newFolderCreated )
					{
						// A non-recursive delete succeeds only on an empty folder.
						Directory.Delete(shortcutDir);
					}

					// Rethrow the original exception
					throw;
				}

				return true;
			}
			catch( Exception e )
			{
				this.SetLastError(e);
				return false;
			}
		}

		public bool DeleteStartMenuShortcut(bool allUsers, bool webLink,
							string subDir, string name)
		{
			this.ClearLastError();
			try
			{
				// Builds the same path as CreateStartMenuShortcut, so the flags and names must
				// match those used at creation. A missing folder or shortcut still counts as
				// success, and the subDir folder is removed only when nothing else remains in it.
				string extension = ".lnk";

				if( webLink )
				{
					extension = ".url";
				}

				IWshShell shell = (IWshShell)Activator.CreateInstance(
					Type.GetTypeFromProgID("WScript.Shell"));
				object folderName = allUsers == true ? "AllUsersStartMenu" : "StartMenu";
				string shortcutFilename = (string)shell.SpecialFolders.Item(
					ref folderName);

				shortcutFilename = Path.Combine(shortcutFilename, "Programs");
				shortcutFilename = Path.Combine(shortcutFilename, subDir);

				// Stored for later possible deletion of the folder
				// once it is empty
				//
				string shortcutDir = shortcutFilename;

				shortcutFilename = Path.Combine(shortcutFilename, name + extension);

				// Delete existing shortcut
				if( Directory.Exists(shortcutDir) )
				{
					if( File.Exists(shortcutFilename) )
					{
							File.Delete(shortcutFilename);
					}

					// If there are no more files, kill the
					// directory (if empty)
					//
					string[] results =
						Directory.GetFileSystemEntries(shortcutDir);
					if( 0 == results.Length )
					{
						Directory.Delete( shortcutDir );
					}
				}

				return true;
			}
			catch( Exception e )
			{
				this.SetLastError(e);
				return false;
			}
		}

		public bool GrantASPNETUserAccess(string directory)
		{
			this.ClearLastError();

			try
			{
				//
				// ASPNET is a local user created by the
				// local user creation tool.  However,
				// we're going to support the IIS 5/XP
				// platform some day no doubt, so let's
				// be a little flexible for when that
				// time comes around
				Version iisVersion = IISConfig.GetVersion();

				// Network Service is used unless the IIS major version is 5, which selects
				// MACHINE\ASPNET instead. A null IIS version makes the Major read throw, and the
				// error is stored.
				string username = "Network Service";
				if( 5 == iisVersion.Major )
				{
					username = 
						Environment.MachineName + "\\" + "ASPNET";
				}

				directory = Path.GetFullPath(directory);
				Sid sid = new Sid(username);
				// The object and container inherit flags make the full-control entry apply to
				// files and subfolders inside the directory as well.
				AceAccessAllowed ace = new AceAccessAllowed(sid, AccessType.GENERIC_ALL, AceFlags.OBJECT_INHERIT_ACE | AceFlags.CONTAINER_INHERIT_ACE);

				// The existing DACL is read, extended with the new entry and written back, so the
				// current entries are kept.
				SecurityDescriptor descriptor = SecurityDescriptor.GetFileSecurity(directory, SECURITY_INFORMATION.DACL_SECURITY_INFORMATION);
				Dacl dacl = descriptor.Dacl;

				dacl.AddAce(ace);
				descriptor.SetDacl(dacl);

				descriptor.SetFileSecurity(directory, SECURITY_INFORMATION.DACL_SECURITY_INFORMATION);

				IntPtr pOwnerSid;
				IntPtr pGroupSid;
				IntPtr pDacl;
				IntPtr pSacl;
				IntPtr pSecurityDescriptor;

				pOwnerSid = new IntPtr();
				pGroupSid = new IntPtr();
				pDacl = new IntPtr();
				pSacl = new IntPtr();
				pSecurityDescriptor = new IntPtr();

				// Reading the DACL back and re-applying it through SetNamedSecurityInfo lets
				// Windows propagate the inheritable entry to children that already exist, which
				// the SetFileSecurity call above does not do.
				Win32.GetNamedSecurityInfo(directory, SE_OBJECT_TYPE.SE_FILE_OBJECT, SECURITY_INFORMATION.DACL_SECURITY_INFORMATION, 
					ref pOwnerSid, ref pGroupSid, ref pDacl, ref pSacl, ref pSecurityDescriptor);
				Win32.SetNamedSecurityInfo(directory, SE_OBJECT_TYPE.SE_FILE_OBJECT, SECURITY_INFORMATION.DACL_SECURITY_INFORMATION,
					pOwnerSid, pGroupSid, pDacl, pSacl);

				return true;
			}
			catch( Exception e )
			{
				this.SetLastError(e);
				return false;
			}
		}

		public bool IsValidActivationKey(string emailAddress, string activationKey)
		{
			// Delegates to ActivationKey without a try block, so an exception from it reaches the
			// caller instead of lastError.
			return new Helper.Activation.ActivationKey().IsValidActivationKey(emailAddress, activationKey);
		}
	}
}
