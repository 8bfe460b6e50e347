using log4net;
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Lanbevel.Utils.ExtensionMethods
{
    /// <summary>
    /// Class extender for FileInfo functions
    /// </summary>
    public static class FileInfoExtensions
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(FileInfoExtensions));
        /// <summary>
        /// Sets the access control options.
        /// </summary>
        /// <param name="fileInfo">The file info object.</param>
        /// <param name="rights">Access rights.</param>
        /// <param name="identity">Who</param>
        /// <param name="type">Allow or Deny.</param>
        /// <returns>Success or failure.</returns>
        public static bool SetAccessControl(this FileInfo fileInfo, FileSystemRights rights = FileSystemRights.FullControl, WellKnownSidType identity = WellKnownSidType.WorldSid, AccessControlType type = AccessControlType.Allow)
        {
            // Flag combinations of FileSystemRights that are not single defined values, such as
            // Read | Write, fail this check and return false.
            if (!Enum.IsDefined(typeof(FileSystemRights), rights) ||
                !Enum.IsDefined(typeof(WellKnownSidType), identity) ||
                !Enum.IsDefined(typeof(AccessControlType), type))
            {
                return false;
            }

            // A null or missing file returns false before any ACL work is done.
            if ((fileInfo == null) || !fileInfo.Exists)
                return false;

            return GrantAccessControlInternal(fileInfo, rights, identity, type);
        }

        /// <summary>
        /// Grants the access control.
        /// </summary>
        /// <param name="fileInfo">The file info object.</param>
        /// <param name="rights">Which right.</param>
        /// <param name="identity">For who.</param>
        /// <param name="type">Allow of Deny.</param>
        /// <returns>Success or failure</returns>
        private static bool GrantAccessControlInternal(FileInfo fileInfo, FileSystemRights rights, WellKnownSidType identity, AccessControlType type)
        {
            string errormessage = null;
            try
            {
                var fileSecurity = fileInfo.GetAccessControl();

                // The rule is added to the ACL that is already there, so earlier rules stay. The
                // null domain works for well-known SIDs that need no domain.
                fileSecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(identity, null), rights, type));

                fileInfo.SetAccessControl(fileSecurity);

                return true;
            }
            catch (PrivilegeNotHeldException ex)
            {
                errormessage = ex.Message;
            }
            catch (UnauthorizedAccessException ex)
            {
                errormessage = ex.Message;
            }
            catch (IOException ex)
            {
                errormessage = ex.Message;
            }
            catch (PlatformNotSupportedException ex)
            {
                errormessage = ex.Message;
            }
            catch (SystemException ex)
            {
                errormessage = ex.Message;
            }

            // Every caught failure is logged once and reported as false. Exceptions outside these
            // types still propagate.
            Logger.ErrorFormat("Unable to set accessrights.{0}{1}", Environment.NewLine, errormessage);
            return false;
        }
    }
}
