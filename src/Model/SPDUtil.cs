using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;

namespace SyvaVel.Model
{
    /// <summary>
    /// The maker's utility library, as far as the program uses it: whether a user may read or write a file or folder.
    /// right: 0 read, 1 write (SPDUtility.SPDRight).
    /// </summary>
    public static class SPDUtil
    {
        private const int RIGHT_READ = 0;

        /// <summary>
        /// Reads the access rules of the file or folder: true when a rule grants the user (or one of the user's
        /// groups) read data / write data and no rule denies it. user "" is the current user. False when the rules
        /// cannot be read.
        /// </summary>
        public static bool UserHasPermission(string user, string path, int right)
        {
            Log.TRACE("SPDUtil", MethodBase.GetCurrentMethod().Name, "START");
            try
            {
                FileSystemSecurity security = File.Exists(path) ? (FileSystemSecurity)File.GetAccessControl(path)
                                                                : Directory.GetAccessControl(path);
                List<IdentityReference> identities = GetIdentities(user);
                FileSystemRights wanted = (right == RIGHT_READ) ? FileSystemRights.ReadData : FileSystemRights.WriteData;
                bool allowed = false;

                foreach (FileSystemAccessRule rule in security.GetAccessRules(true, true, typeof(SecurityIdentifier)))
                {
                    if ((rule.PropagationFlags & PropagationFlags.InheritOnly) != 0 ||
                        (rule.FileSystemRights & wanted) == 0 ||
                        !identities.Contains(rule.IdentityReference))
                    {
                        continue;
                    }
                    if (rule.AccessControlType == AccessControlType.Deny)
                    {
                        Log.TRACE("SPDUtil", MethodBase.GetCurrentMethod().Name, "END,Denied");
                        return false;
                    }
                    allowed = true;
                }
                Log.TRACE("SPDUtil", MethodBase.GetCurrentMethod().Name, "END,{0}", allowed);
                return allowed;
            }
            catch (Exception e)
            {
                Log.ERROR("SPDUtil", MethodBase.GetCurrentMethod().Name, "Exception : {0}", e.Message);
                return false;
            }
        }

        /// <summary>
        /// Tries the access itself: opens the file for reading or writing (nothing is changed), lists the folder, or
        /// creates and deletes a temporary file in it.
        /// </summary>
        public static bool CheckPermissionByUseCreateFIle(string path, int right)
        {
            Log.TRACE("SPDUtil", MethodBase.GetCurrentMethod().Name, "START");
            try
            {
                if (File.Exists(path))
                {
                    FileAccess access = (right == RIGHT_READ) ? FileAccess.Read : FileAccess.Write;
                    using (new FileStream(path, FileMode.Open, access, FileShare.ReadWrite | FileShare.Delete))
                    {
                    }
                }
                else if (right == RIGHT_READ)
                {
                    Directory.EnumerateFileSystemEntries(path).Any();
                }
                else
                {
                    string probe = Path.Combine(path, Guid.NewGuid().ToString("N") + ".tmp");
                    using (new FileStream(probe, FileMode.CreateNew, FileAccess.Write, FileShare.None, 1, FileOptions.DeleteOnClose))
                    {
                    }
                }
                Log.TRACE("SPDUtil", MethodBase.GetCurrentMethod().Name, "END");
                return true;
            }
            catch (Exception e)
            {
                Log.ERROR("SPDUtil", MethodBase.GetCurrentMethod().Name, "Exception : {0}", e.Message);
                return false;
            }
        }

        /// <summary>
        /// The user and the user's groups; for a named user other than the current one, the user and Everyone.
        /// </summary>
        private static List<IdentityReference> GetIdentities(string user)
        {
            List<IdentityReference> identities = new List<IdentityReference>();
            if (string.IsNullOrEmpty(user))
            {
                WindowsIdentity current = WindowsIdentity.GetCurrent();
                identities.Add(current.User);
                identities.AddRange(current.Groups.Cast<IdentityReference>());
            }
            else
            {
                identities.Add(new NTAccount(user).Translate(typeof(SecurityIdentifier)));
                identities.Add(new SecurityIdentifier(WellKnownSidType.WorldSid, null));
            }
            return identities;
        }
    }
}
