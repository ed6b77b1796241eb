// Stand-in for IWshRuntimeLibrary (the Windows Script Host COM interop), which can't be had here.
// Written from this project's calls (the two installation BridgeEntry.cs files). Interfaces only: the callers get
// an instance from Type.GetTypeFromProgID("WScript.Shell"), which finds nothing on this machine, and they catch that.
namespace IWshRuntimeLibrary
{
    public interface IWshShell
    {
        /// <summary>Special folders by name ("AllUsersStartMenu", "StartMenu").</summary>
        IWshCollection SpecialFolders { get; }

        /// <summary>Returns an IWshShortcut for a .lnk path, an IWshURLShortcut for a .url path.</summary>
        object CreateShortcut(string PathLink);
    }

    public interface IWshCollection
    {
        object Item(ref object Index);
    }

    public interface IWshShortcut
    {
        string TargetPath { get; set; }
        string Arguments { get; set; }
        string IconLocation { get; set; }
        void Save();
    }

    public interface IWshURLShortcut
    {
        string TargetPath { get; set; }
        void Save();
    }
}
