/*
 * Exposes installation operations to unmanaged callers that pass null-terminated ANSI byte strings
 * and receive one-byte booleans. Each Module wrapper decodes its pointer arguments into managed
 * strings, forwards them to the single BridgeEntry held by Bridge, and returns that call's result.
 * String results are copied back into caller-owned buffers through StringToCharArray, which
 * truncates to the given length and terminates the result. InitializeBridge registers
 * InstallationSupport's resolver, so that assemblies not found by normal probing are looked up as
 * DLLs in the directory of this module.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using Belveren.WTO.Installation;


// PURPOSE: expose methods for the invocation of methods in the Belveren.WTO.Installation namespace

unsafe class Module
{

    /// <summary>
    /// Produces a null-terminated ANSI copy of s in the caller's buffer. The string is first
    /// converted into temporary unmanaged memory, then copied byte by byte up to its terminator or
    /// until bufferLength - 1 bytes are written, and a zero byte is always placed after the last
    /// copied byte. For example, "abcdef" with bufferLength 4 yields "abc" followed by 0, and
    /// bufferLength 1 yields only the terminator.
    /// </summary>
    public unsafe static void StringToCharArray(string s, sbyte* buffer, uint bufferLength)
    {
        IntPtr buffPtr;
        sbyte* charPtr;
        sbyte cs;
        sbyte* pDest;

        buffPtr = Marshal.StringToHGlobalAnsi(s);
        pDest = (sbyte*) buffPtr;

        // One byte of the buffer is reserved for the terminator, so at most bufferLength - 1
        // characters are copied.
        int copyLength = (int) bufferLength - 1;
        // The distance between the converted source and the destination lets a single pointer walk
        // both: charPtr + offset always addresses the source byte matching the destination byte.
        long offset = (long) pDest - (long) buffer;
        for (charPtr = buffer; copyLength > 0; copyLength--)
        {
            cs = *(sbyte*) ((long) charPtr + offset);
            // Stopping at the source terminator keeps the copy from reading past the end of the
            // converted string when it is shorter than the buffer.
            if (cs == 0)
            {
                break;
            }
            *charPtr = cs;
            charPtr++;
        }
       *charPtr = (sbyte)0;
        
        // Memory allocated by StringToHGlobalAnsi must be released with FreeHGlobal; it is freed
        // only after the copy has finished reading from it.
        IntPtr freePtr = new IntPtr(pDest);
        Marshal.FreeHGlobal(freePtr);

    }
    // prepare this module for use by registering a resolver that locates
    //  dependent assemblies beside this module
    public static void InitializeBridge()
    {
        // Each call adds another subscription of the same handler to the current AppDomain's
        // AssemblyResolve event.
        InstallationSupport.LoadAssemblyResolver();
    }

    // this method provides a string populated with descriptions of errors
    //  that occurred during the installation
    public static void GetLastError(sbyte* buffer, uint bufferLength)
    {
        // The error text is truncated to fit bufferLength, including its terminator.
        StringToCharArray(Bridge.GetEntry().GetLastError(), buffer, bufferLength);
    }

    /// <summary>
    /// U1 marshals the result as a single byte holding 0 or 1 rather than a four-byte value; every
    /// wrapper below uses the same convention.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static bool ConfigureGentle(sbyte* fileName, sbyte* provider, sbyte* connectionString)
    {
        // new string(sbyte*) reads bytes up to the first zero, so every string argument must be
        // null-terminated.
        return Bridge.GetEntry().ConfigureGentle(new String(fileName), new string(provider), new string(connectionString));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool ReadGentle(sbyte* fileName, sbyte* provider, uint providerLen, sbyte* connectionString, uint connStrLen)
    {
        string providerString;
        providerString = null;
        string connectionStr;
        connectionStr = null;

        providerString = new string(provider);
        connectionStr = new string(connectionString);

        // On success both strings are written back into the same buffers that were passed in, each
        // truncated to its own length; on failure the buffers are left as they were.
        if (Bridge.GetEntry().ReadGentle(new string(fileName), out providerString, out connectionStr))
        {
            StringToCharArray(providerString, provider, providerLen);
            StringToCharArray(connectionStr, connectionString, connStrLen);

            return true;
        }

        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool ConfigureAuthentication(sbyte* fileName, [MarshalAs(UnmanagedType.U1)] bool builtInAuth)
    {
        return Bridge.GetEntry().ConfigureAuthentication(new string(fileName), builtInAuth);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool ConfigureAuthenticationWhenChanged(sbyte* fileName, [MarshalAs(UnmanagedType.U1)] bool builtInAuth, sbyte* appPath)
    {
        return Bridge.GetEntry().ConfigureAuthenticationWhenChanged(new string(fileName), builtInAuth, new string(appPath));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool ConfigureTrayASPHost(sbyte* fileName, sbyte* appPath, int port)
    {
        return Bridge.GetEntry().ConfigureTrayASPHost(new string(fileName), new string(appPath), port);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool KillTrayASPHost(sbyte* path)
    {
        return Bridge.GetEntry().KillTrayASPHost(new string(path));
    }


    [return: MarshalAs(UnmanagedType.U1)]
    public static bool CreateAccessDatabase(sbyte* path, [MarshalAs(UnmanagedType.U1)] bool overwriteExisting)
    {
        return Bridge.GetEntry().CreateAccessDatabase(new string(path), overwriteExisting);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool RunScript(sbyte* scriptFile, sbyte* provider, sbyte* connectionString, uint statusWindow, sbyte* statusMessage)
    {
        return Bridge.GetEntry().RunScript(new string(scriptFile), new string(provider), new string(connectionString), statusWindow, new string(statusMessage));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool InsertAdminAndRoot(sbyte* rootPassword)
    {
        return Bridge.GetEntry().InsertAdminAndRoot(new string(rootPassword));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool InsertSampleData()
    {
        return Bridge.GetEntry().InsertSampleData();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool ChangeRootPassword(sbyte* rootPassword)
    {
        return Bridge.GetEntry().ChangeRootPassword(new string(rootPassword));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool InsertAdminUser(sbyte* adminUser)
    {
        return Bridge.GetEntry().InsertAdminUser(new string(adminUser));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool GetCurrentUserName(sbyte* userName)
    {
        // The fixed length of 255 means the caller's buffer must hold at least 255 bytes, giving
        // up to 254 characters plus the terminator. The wrapper reports true regardless of the
        // name obtained.
        StringToCharArray(Bridge.GetEntry().GetCurrentUserName(), userName, 255);

        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool PopulateIISWebSiteDropdown(uint windowHandle, int dropdownId, sbyte* currentSelection)
    {
       // The window handle and dropdown identifier are forwarded unchanged, so the entry fills a
       // control owned by the unmanaged caller.
       return Bridge.GetEntry().PopulateIISWebSiteDropdown(
                                                                windowHandle,
                                                                dropdownId,
                                                                new string(currentSelection)
                                                                              );
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool DoesIISDirectoryExist(sbyte* webSite, sbyte* virtualDir)
    {
        return Bridge.GetEntry().DoesIISDirectoryExist(new string(webSite), new string(virtualDir));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool ConfigureIIS(sbyte* webSite, sbyte* virtualDir, sbyte* appRoot, [MarshalAs(UnmanagedType.U1)] bool builtInAuth)
    
    {
        return Bridge.GetEntry().ConfigureIIS(new string(webSite), new string(virtualDir), new string(appRoot), builtInAuth);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool PopulateSQLServerDropdown(uint windowHandle, int dropdownId, sbyte* currentSelection)
    {
        return Bridge.GetEntry().PopulateSQLServerDropdown(
                                                                windowHandle,
                                                                dropdownId,
                                                                new string(currentSelection)
                                                                              );
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool TestSQLServerConnection(sbyte* connectionString, [MarshalAs(UnmanagedType.U1)] bool needAdminRights)
    {
        return Bridge.GetEntry().TestSQLServerConnection(new string(connectionString), needAdminRights);
    }


    [return: MarshalAs(UnmanagedType.U1)]
    public static bool PerformSQLServerAdministrativeSetup(sbyte* adminConnectionString,
                                                           sbyte* databaseName, uint databaseBuffLen,
                                                           sbyte* userName, uint userBuffLen,
                                                           sbyte* password)
    {

        string userNameString;
        userNameString = null;
        string dbName;
        dbName = null;

        // The current contents of both buffers are decoded and passed by reference, so they act as
        // inputs to the setup.
        userNameString = new string(userName);
        dbName = new string(databaseName);
        // The setup may change the database and user names; on success each is copied back into
        // its buffer using its own length, while on failure the buffers keep their input values.
        if (Bridge.GetEntry().PerformSQLServerAdministrativeSetup(new string(adminConnectionString), ref dbName, ref userNameString, new string(password)))
        {
            StringToCharArray(userNameString, userName, userBuffLen);
            StringToCharArray(dbName, databaseName, databaseBuffLen);
            return true;
        }

        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool UninstallFromIIS(sbyte* webSite, sbyte* virtualDir, sbyte* appRoot)
    {
        return Bridge.GetEntry().UninstallFromIIS(new string(webSite), new string(virtualDir), new string(appRoot));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool IsWebSiteRunning(sbyte* webSite)
    {
        return Bridge.GetEntry().IsWebSiteRunning(new string(webSite));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool StartWebSite(sbyte* webSite)
    {
        return Bridge.GetEntry().StartWebSite(new string(webSite));
    }


    [return: MarshalAs(UnmanagedType.U1)]
    public static bool GetURL(sbyte* webSite, sbyte* virtualDir, sbyte* urlBuffer, uint urlBufferLength)
    {

        string url;
        url = null;
        // GetURL passes url as an out argument, so this value is replaced by whatever the entry
        // assigns.
        url = new string(urlBuffer);
        if (Bridge.GetEntry().GetURL(new string(webSite), new string(virtualDir), out url))
        {
            // The URL is written back only when the lookup succeeds, truncated to urlBufferLength.
            StringToCharArray(url, urlBuffer, urlBufferLength);
            return true;
        }
        return false;
    }


    [return: MarshalAs(UnmanagedType.U1)]
    public static bool IsASPNetInstalled(sbyte* webSite, sbyte* version)
    {
        return Bridge.GetEntry().IsASPNetInstalled(new string(webSite), new string(version));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool BrowseForAccessFilename(uint parent, sbyte* filename, int filenameLength)
    {
        string fileNameString;
        fileNameString = null;
        fileNameString = new string(filename);
        IntPtr parentIntPtr;
        // The parent window handle arrives as a 32-bit unsigned value and is widened to IntPtr for
        // the managed call.
        parentIntPtr = new IntPtr((long) parent);


        // The buffer's current text is passed by reference as the starting file name, and the
        // chosen name replaces it only when the call succeeds.
        if (Bridge.GetEntry().BrowseForAccessFilename(parentIntPtr, ref fileNameString))
        {
            // The signed length is cast to uint before the copy, which reserves the last byte for
            // the terminator.
            StringToCharArray(fileNameString, filename, (uint) filenameLength);
            return true;
        }
        return false;
    }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool IsValidSourceDatabase(sbyte* provider, sbyte* connectionString)
        {
            return Bridge.GetEntry().IsValidSourceDatabase(new string(provider), new string(connectionString));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool MigrateDatabase(sbyte* srcProvider, sbyte* srcConnectionString, sbyte* dstProvider, sbyte* dstConnectionString, uint statusWindow, sbyte* statusMessage)
        {
            return Bridge.GetEntry().MigrateDatabase(new string(srcProvider), new string(srcConnectionString), new string(dstProvider), new string(dstConnectionString), statusWindow, new string(statusMessage));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool UpdateDatabase(sbyte* provider, sbyte* connectionString, uint statusWindow, sbyte* statusMessage)
        {
            return Bridge.GetEntry().UpdateDatabase(new string(provider), new string(connectionString), statusWindow, new string(statusMessage));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool CreateStartMenuShortcut([MarshalAs(UnmanagedType.U1)] bool allUsers, [MarshalAs(UnmanagedType.U1)] bool webLink,
                                            sbyte* subDir, sbyte* name, sbyte* target,
                                            sbyte* arguments, sbyte* icon)
        {
            // Both flags and all five strings are forwarded in the order received.
            return Bridge.GetEntry().CreateStartMenuShortcut(allUsers, webLink, new string(subDir),
                                                            new string(name), new string(target),
                                                            new string(arguments), new string(icon));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool DeleteStartMenuShortcut([MarshalAs(UnmanagedType.U1)] bool allUsers, [MarshalAs(UnmanagedType.U1)] bool webLink, sbyte* subDir, sbyte* name)
        {
            return Bridge.GetEntry().DeleteStartMenuShortcut(allUsers, webLink, new string(subDir),
                                                            new string(name));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool GrantASPNETUserAccess(sbyte* directory)
        {
            return Bridge.GetEntry().GrantASPNETUserAccess(new string(directory));
        }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool IsValidActivationKey(sbyte* emailAddress, sbyte* activationKey)
    {
        return Bridge.GetEntry().IsValidActivationKey(new string(emailAddress), new string(activationKey));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool InsertActivationKey(sbyte* emailAddress, sbyte* activationKey)
    {
        return Bridge.GetEntry().InsertActivationKey(new string(emailAddress), new string(activationKey));
    }
    public static void GetVirtualServerIdentifier(sbyte* identifier, sbyte* webSite)
    {
        // The identifier buffer receives at most four characters plus the terminator, so it must
        // be at least five bytes long.
        StringToCharArray(Bridge.GetEntry().GetVirtualServerIdentifier(new string(webSite)), identifier, 5);
    }

}

// provides resolution of other assemblies
class InstallationSupport 
{
    static private Assembly ResolveHandler(object sender, ResolveEventArgs args)
    {
        string path;
        string partialName;
        int index;

        //Parse the assembly short name.
        partialName = args.Name;
        index = partialName.IndexOf(',');
        // A name without a comma is already a short name and is used as is.
        if (-1 != index)
        {
            partialName = partialName.Substring(0, index);
        }

        //Remove the "file:///" prefix from the current directory.
        path = System.Reflection.Assembly.GetExecutingAssembly().CodeBase.Substring(8);

        //Locate the position of the last '/'
        index = path.LastIndexOf("/");
        // A path with no '/' has no directory part to build from, so resolution falls through to
        // null.
        if (-1 != index) 
        {
            //Build the qualified path name for this assembly.
            path = path.Substring(0, index + 1) + partialName + @".dll";

            //Find the assembly.
            if (System.IO.File.Exists(path))
            {
                // LoadFrom loads the assembly from the exact path built above.
                return System.Reflection.Assembly.LoadFrom(path);
            }

        }
        // Returning null tells the runtime this handler could not supply the assembly.
        return null;
    }
    
    static public void LoadAssemblyResolver()
    {
        // The handler remains subscribed for the lifetime of the AppDomain.
        AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(InstallationSupport.ResolveHandler);
    }

}

// bridge between unmanaged code and managed assemblies
class Bridge
{
    // the glue object that unmanaged code interacts with
    private static Belveren.WTO.Installation.BridgeEntry m_bridgeEntry;

    /// <summary>
    /// Runs once, before Bridge's first use, so every GetEntry call sees the same BridgeEntry. If
    /// the constructor of BridgeEntry throws, Bridge fails type initialization and later accesses
    /// to it also fail.
    /// </summary>
    static Bridge()
    {
        // create an instance of the entry conduit
        m_bridgeEntry = null;
        m_bridgeEntry = new Belveren.WTO.Installation.BridgeEntry();
    }

    /// <summary>
    /// Returns the shared instance created by the static constructor rather than a new object on
    /// each call.
    /// </summary>
    public static Belveren.WTO.Installation.BridgeEntry GetEntry()
    {
        return m_bridgeEntry;
    }
}
