/*
 * Performs a product's installation steps without the native installer. Main requires exactly six
 * arguments. When the first argument is "resourcing", it creates the entry class from the web
 * root's bin folder and calls its methods by reflection. Any other value loads the bridge
 * assembly's Module and calls its static methods through delegates, passing strings as unmanaged
 * ANSI pointers. The steps are chained with &&, so the first one that returns false stops the
 * rest; its GetLastError text then goes to standard error and Main returns 1. Success prints one
 * line and returns 0.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Belveren.Tools.InstallerHost
{
    /// <summary>
    /// Does what the native installer does when it installs a product on a database.
    /// Usage: InstallerHost wto web-root schema-file provider connection-string root-password
    ///        InstallerHost resourcing web-root schema-file provider connection-string admin|sample
    /// </summary>
    public static class InstallerHost
    {
        public static int Main(string[] args)
        {
            if (args.Length != 6)
            {
                Console.Error.WriteLine("usage: InstallerHost wto|resourcing web-root schema-file provider connection-string root-password|admin|sample");
                return 2;
            }
            // The paths are made absolute against the current directory before they are passed to
            // the bridge code.
            string webRoot = Path.GetFullPath(args[1]), gentle = Path.Combine(webRoot, "Gentle.config"), script = Path.GetFullPath(args[2]);
            bool done;
            string error;
            if (args[0] == "resourcing")
            {
                ResourcingBridge bridge = new ResourcingBridge(webRoot);
                // Any last argument other than "sample" inserts the admin and guest users. 0u must
                // be a uint because reflection does not convert an int argument to a uint
                // parameter.
                done = bridge.Call("ConfigureGentle", gentle, args[3], args[4])
                    && bridge.Call("RunScript", script, args[3], args[4], 0u, "Creating the database")
                    && bridge.Call(args[5] == "sample" ? "InsertSampleData" : "InsertAdminAndGuest");
                error = bridge.GetLastError();
            }
            else
            {
                WtoBridge bridge = new WtoBridge(webRoot);
                // This branch treats the last argument as the root password and inserts the sample
                // data after it.
                done = bridge.ConfigureGentle(gentle, args[3], args[4])
                    && bridge.RunScript(script, args[3], args[4], "Creating the database")
                    && bridge.InsertAdminAndRoot(args[5])
                    && bridge.InsertSampleData();
                error = bridge.GetLastError();
            }
            if (!done)
            {
                Console.Error.WriteLine(error);
                return 1;
            }
            Console.WriteLine("Installed.");
            return 0;
        }
    }

    /// <summary>
    /// WTO's installation bridge as the native installer calls it: InstallationBridge.dll from the web application's
    /// bin folder, whose Module takes strings as pointers to ANSI characters and answers into buffers.
    /// </summary>
    public unsafe class WtoBridge
    {
        /// <summary>
        /// These delegate types mirror the Module's method signatures; CreateDelegate accepts only
        /// exact parameter and return types.
        /// </summary>
        private delegate bool Entry0();
        private delegate bool Entry1(sbyte* a);
        private delegate bool Entry2(sbyte* a, sbyte* b);
        private delegate bool Entry3(sbyte* a, sbyte* b, sbyte* c);
        private delegate bool FlagEntry(sbyte* a, [MarshalAs(UnmanagedType.U1)] bool flag);
        private delegate bool PortEntry(sbyte* a, sbyte* b, int port);
        private delegate bool ReadEntry(sbyte* file, sbyte* provider, uint providerLength, sbyte* connection, uint connectionLength);
        private delegate bool ScriptEntry(sbyte* script, sbyte* provider, sbyte* connection, uint window, sbyte* message);
        private delegate bool UpdateEntry(sbyte* provider, sbyte* connection, uint window, sbyte* message);
        private delegate void TextEntry(sbyte* buffer, uint length);

        /// <summary>
        /// Every answer buffer is this size, and this same length is passed to the entries that
        /// take one.
        /// </summary>
        private const int BufferLength = 4096;
        private readonly Type module;

        public WtoBridge(string webRoot)
        {
            // The Module type is looked up without a namespace; InitializeBridge is called once
            // here, before any entry is used.
            module = Assembly.LoadFrom(Path.Combine(webRoot, "bin", "InstallationBridge.dll")).GetType("Module");
            module.GetMethod("InitializeBridge").Invoke(null, null);
        }

        /// <summary>
        /// The entry fills a fresh buffer, and Text reads it up to the first zero byte.
        /// </summary>
        public string GetLastError() { return Text(buffer => Get<TextEntry>("GetLastError")((sbyte*)buffer, BufferLength)); }
        public bool ConfigureGentle(string file, string provider, string connection) { return Get<Entry3>("ConfigureGentle")(Ansi(file), Ansi(provider), Ansi(connection)); }
        public bool ConfigureAuthentication(string webConfig, bool builtIn) { return Get<FlagEntry>("ConfigureAuthentication")(Ansi(webConfig), builtIn); }
        public bool ConfigureTrayASPHost(string file, string appPath, int port) { return Get<PortEntry>("ConfigureTrayASPHost")(Ansi(file), Ansi(appPath), port); }
        public bool RunScript(string script, string provider, string connection, string message) { return Get<ScriptEntry>("RunScript")(Ansi(script), Ansi(provider), Ansi(connection), 0, Ansi(message)); }
        public bool InsertAdminAndRoot(string rootPassword) { return Get<Entry1>("InsertAdminAndRoot")(Ansi(rootPassword)); }
        public bool InsertAdminUser(string adminUser) { return Get<Entry1>("InsertAdminUser")(Ansi(adminUser)); }
        public bool ChangeRootPassword(string rootPassword) { return Get<Entry1>("ChangeRootPassword")(Ansi(rootPassword)); }
        public bool InsertSampleData() { return Get<Entry0>("InsertSampleData")(); }
        public bool IsValidSourceDatabase(string provider, string connection) { return Get<Entry2>("IsValidSourceDatabase")(Ansi(provider), Ansi(connection)); }
        public bool UpdateDatabase(string provider, string connection, string message) { return Get<UpdateEntry>("UpdateDatabase")(Ansi(provider), Ansi(connection), 0, Ansi(message)); }
        public bool InsertActivationKey(string email, string key) { return Get<Entry2>("InsertActivationKey")(Ansi(email), Ansi(key)); }
        public bool IsValidActivationKey(string email, string key) { return Get<Entry2>("IsValidActivationKey")(Ansi(email), Ansi(key)); }

        public string GetCurrentUserName()
        {
            return Text(buffer => Get<Entry1>("GetCurrentUserName")((sbyte*)buffer));
        }

        /// <summary>Reads Gentle.config; the provider and connection come back through the buffers.</summary>
        public bool ReadGentle(string file, out string provider, out string connection)
        {
            // Both buffers start with a zero byte, so an entry that writes nothing leaves provider
            // and connection as empty strings.
            sbyte* providerBuffer = Buffer(), connectionBuffer = Buffer();
            bool done = Get<ReadEntry>("ReadGentle")(Ansi(file), providerBuffer, BufferLength, connectionBuffer, BufferLength);
            provider = new string(providerBuffer);
            connection = new string(connectionBuffer);
            return done;
        }

        private T Get<T>(string entry) where T : class
        {
            // The public static method is looked up by name on every call; CreateDelegate throws
            // if its signature does not match T.
            return Delegate.CreateDelegate(typeof(T), module.GetMethod(entry, BindingFlags.Public | BindingFlags.Static)) as T;
        }

        private static string Text(Action<IntPtr> fill)
        {
            sbyte* buffer = Buffer();
            fill((IntPtr)buffer);
            // new string(sbyte*) decodes the zero-terminated bytes with the system's default ANSI
            // encoding.
            return new string(buffer);
        }

        private static sbyte* Buffer()
        {
            sbyte* buffer = (sbyte*)Marshal.AllocHGlobal(BufferLength);
            // AllocHGlobal does not clear memory; zeroing the first byte makes an untouched buffer
            // read as an empty string.
            buffer[0] = 0;
            return buffer;
        }

        private static sbyte* Ansi(string text)
        {
            // The text is copied into unmanaged memory as zero-terminated ANSI; a null string
            // gives a null pointer.
            return (sbyte*)Marshal.StringToHGlobalAnsi(text);
        }
    }

    /// <summary>Resourcing's installation entries (its BridgeEntry), whose native bridge module is not part of the product.</summary>
    public class ResourcingBridge
    {
        private readonly Type type;
        private readonly object entry;

        public ResourcingBridge(string webRoot)
        {
            // One BridgeEntry instance is created here and receives every call, so any state it
            // keeps carries across the steps.
            type = Assembly.LoadFrom(Path.Combine(webRoot, "bin", "Belveren.Resourcing.Installation.dll")).GetType("Belveren.Resourcing.Installation.BridgeEntry");
            entry = Activator.CreateInstance(type);
        }

        public bool Call(string name, params object[] args)
        {
            // GetMethod matches by name only, and the method's boolean result is passed straight
            // back to the caller.
            return (bool)type.GetMethod(name).Invoke(entry, args);
        }

        public bool GetFirstAvailablePort(int startFrom, out int port)
        {
            object[] args = { startFrom, 0 };
            bool done = Call("GetFirstAvailablePort", args);
            // Reflection writes an out parameter back into the argument array, so the port is read
            // from args[1] after the call.
            port = (int)args[1];
            return done;
        }

        public string GetLastError()
        {
            return (string)type.GetMethod("GetLastError").Invoke(entry, null);
        }
    }
}
