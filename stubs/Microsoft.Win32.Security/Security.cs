// Stand-in for the Microsoft.Win32.Security ACL helper library, which can't be had here.
// Written from this project's calls (GrantASPNETUserAccess in the two installation BridgeEntry.cs files).
// Windows ACLs don't exist here: these types let the installation code run through, keeping the ACEs in memory only.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Win32.Security
{
    [Flags]
    public enum AccessType : uint
    {
        GENERIC_ALL = 0x10000000
    }

    [Flags]
    public enum AceFlags : byte
    {
        OBJECT_INHERIT_ACE = 0x1,
        CONTAINER_INHERIT_ACE = 0x2
    }

    public enum SECURITY_INFORMATION : uint
    {
        DACL_SECURITY_INFORMATION = 0x4
    }

    public enum SE_OBJECT_TYPE
    {
        SE_FILE_OBJECT = 1
    }

    /// <summary>An account, by name ("Network Service", "MACHINE\ASPNET"); the name is not looked up.</summary>
    public class Sid
    {
        private readonly string accountName;

        public Sid(string accountName)
        {
            if (accountName == null) throw new ArgumentNullException("accountName");
            this.accountName = accountName;
        }
    }

    /// <summary>An access control entry.</summary>
    public abstract class Ace
    {
    }

    /// <summary>An entry granting an account access.</summary>
    public class AceAccessAllowed : Ace
    {
        private readonly Sid sid;
        private readonly AccessType accessType;
        private readonly AceFlags flags;

        public AceAccessAllowed(Sid sid, AccessType accessType, AceFlags flags)
        {
            if (sid == null) throw new ArgumentNullException("sid");
            this.sid = sid;
            this.accessType = accessType;
            this.flags = flags;
        }
    }

    /// <summary>A list of entries, kept in memory.</summary>
    public class Dacl
    {
        private readonly List<Ace> aces = new List<Ace>();

        internal Dacl()
        {
        }

        public void AddAce(Ace ace)
        {
            if (ace == null) throw new ArgumentNullException("ace");
            aces.Add(ace);
        }
    }

    /// <summary>A file's security descriptor; reading one starts from an empty list, writing one changes nothing on disk.</summary>
    public class SecurityDescriptor
    {
        private Dacl dacl = new Dacl();

        private SecurityDescriptor()
        {
        }

        public static SecurityDescriptor GetFileSecurity(string path, SECURITY_INFORMATION securityInformation)
        {
            CheckExists(path);
            return new SecurityDescriptor();
        }

        public Dacl Dacl { get { return dacl; } }

        public void SetDacl(Dacl dacl)
        {
            if (dacl == null) throw new ArgumentNullException("dacl");
            this.dacl = dacl;
        }

        public void SetFileSecurity(string path, SECURITY_INFORMATION securityInformation)
        {
            CheckExists(path);
        }

        private static void CheckExists(string path)
        {
            if (path == null) throw new ArgumentNullException("path");
            if (!File.Exists(path) && !Directory.Exists(path))
                throw new FileNotFoundException("No such file or directory: " + path, path);
        }
    }

    /// <summary>The advapi32 calls the callers make; here they succeed (return 0) and leave every pointer zero.</summary>
    public static class Win32
    {
        public static uint GetNamedSecurityInfo(string pObjectName, SE_OBJECT_TYPE objectType, SECURITY_INFORMATION securityInfo,
            ref IntPtr pSidOwner, ref IntPtr pSidGroup, ref IntPtr pDacl, ref IntPtr pSacl, ref IntPtr pSecurityDescriptor)
        {
            // Windows' GetNamedSecurityInfo, on success, points pDacl and pSecurityDescriptor at a
            // descriptor the caller frees with LocalFree. This stub leaves every pointer zero.
            pSidOwner = IntPtr.Zero;
            pSidGroup = IntPtr.Zero;
            pDacl = IntPtr.Zero;
            pSacl = IntPtr.Zero;
            pSecurityDescriptor = IntPtr.Zero;
            return 0;
        }

        public static uint SetNamedSecurityInfo(string pObjectName, SE_OBJECT_TYPE objectType, SECURITY_INFORMATION securityInfo,
            IntPtr psidOwner, IntPtr psidGroup, IntPtr pDacl, IntPtr pSacl)
        {
            // This stub changes nothing, unlike Windows, which applies the given DACL to the
            // object.
            return 0;
        }
    }
}
