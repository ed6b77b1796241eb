using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Belveren.Tools.InstallerHost
{
    /// <summary>
    /// Does what the native installer does when it installs a product on a database.
    /// WTO: it loads InstallationBridge.dll from the web application's bin folder and calls the entries of its
    /// Module with the installer's values, strings passed as pointers to ANSI characters.
    /// Resourcing (whose bridge module is not part of the product): it calls the entries of its BridgeEntry.
    /// Usage: InstallerHost wto web-root schema-file provider connection-string root-password
    ///        InstallerHost resourcing web-root schema-file provider connection-string admin|sample
    /// </summary>
    public static unsafe class InstallerHost
    {
        private delegate bool Entry();
        private delegate bool Entry1(sbyte* a);
        private delegate bool Entry3(sbyte* a, sbyte* b, sbyte* c);
        private delegate bool RunScriptEntry(sbyte* script, sbyte* provider, sbyte* connection, uint window, sbyte* message);
        private delegate void TextEntry(sbyte* buffer, uint length);

        private static Type module;

        public static int Main(string[] args)
        {
            if (args.Length != 6)
            {
                Console.Error.WriteLine("usage: InstallerHost wto|resourcing web-root schema-file provider connection-string root-password|admin|sample");
                return 2;
            }
            if (args[0] == "resourcing")
                return InstallResourcing(Path.GetFullPath(args[1]), Path.GetFullPath(args[2]), args[3], args[4], args[5] == "sample");
            args = new string[] { args[1], args[2], args[3], args[4], args[5] };
            string webRoot = Path.GetFullPath(args[0]);
            module = Assembly.LoadFrom(Path.Combine(webRoot, "bin", "InstallationBridge.dll")).GetType("Module");
            module.GetMethod("InitializeBridge").Invoke(null, null);

            sbyte* gentle = Ansi(Path.Combine(webRoot, "Gentle.config")), script = Ansi(Path.GetFullPath(args[1]));
            sbyte* provider = Ansi(args[2]), connection = Ansi(args[3]), password = Ansi(args[4]), message = Ansi("Creating the database");
            bool done = Get<Entry3>("ConfigureGentle")(gentle, provider, connection)
                && Get<RunScriptEntry>("RunScript")(script, provider, connection, 0, message)
                && Get<Entry1>("InsertAdminAndRoot")(password)
                && Get<Entry>("InsertSampleData")();
            if (!done)
            {
                sbyte* error = (sbyte*)Marshal.AllocHGlobal(4096);
                Get<TextEntry>("GetLastError")(error, 4096);
                Console.Error.WriteLine(new string(error));
                return 1;
            }
            Console.WriteLine("Installed.");
            return 0;
        }

        private static int InstallResourcing(string webRoot, string script, string provider, string connection, bool sample)
        {
            Type type = Assembly.LoadFrom(Path.Combine(webRoot, "bin", "Belveren.Resourcing.Installation.dll"))
                .GetType("Belveren.Resourcing.Installation.BridgeEntry");
            object entry = Activator.CreateInstance(type);
            Func<string, object[], bool> call = delegate(string name, object[] values) { return (bool)type.GetMethod(name).Invoke(entry, values); };
            bool done = call("ConfigureGentle", new object[] { Path.Combine(webRoot, "Gentle.config"), provider, connection })
                && call("RunScript", new object[] { script, provider, connection, 0u, "Creating the database" })
                && call(sample ? "InsertSampleData" : "InsertAdminAndGuest", new object[0]);
            if (!done)
            {
                Console.Error.WriteLine(type.GetMethod("GetLastError").Invoke(entry, null));
                return 1;
            }
            Console.WriteLine("Installed.");
            return 0;
        }

        private static T Get<T>(string entry) where T : class
        {
            return Delegate.CreateDelegate(typeof(T), module.GetMethod(entry, BindingFlags.Public | BindingFlags.Static)) as T;
        }

        private static sbyte* Ansi(string text)
        {
            return (sbyte*)Marshal.StringToHGlobalAnsi(text);
        }
    }
}
