/*
 * Builds absolute WPF pack URIs for the user management images by joining one shared assembly
 * component prefix with each relative path from ImageResourceNames. The fields are static
 * readonly, so each Uri is created once, when the class is first initialized.
 */
using System;

namespace Lanbevel.UserManagement.Client.Resources
{
    public static class UriResources
    {
        /// <summary>
        /// The prefix ends with a slash, so the relative image paths, which have no leading slash,
        /// join straight onto it.
        /// </summary>
        private const string CommonPart = "pack://application:,,,/Lanbevel.Resources.UserManagement;component/";

        public static readonly System.Uri ImageChangePassword = new Uri($"{CommonPart}{ImageResourceNames.ImageChangePassword}");
        public static readonly System.Uri ImageLock= new Uri($"{CommonPart}{ImageResourceNames.ImageLock}");        
        public static readonly System.Uri ImageLockedNoReference= new Uri($"{CommonPart}{ImageResourceNames.ImageLockedNoReference}");
        public static readonly System.Uri ImageLockedReference= new Uri($"{CommonPart}{ImageResourceNames.ImageLockedReference}");
        public static readonly System.Uri ImageLogon= new Uri($"{CommonPart}{ImageResourceNames.ImageLogon}");
        public static readonly System.Uri ImageLogout= new Uri($"{CommonPart}{ImageResourceNames.ImageLogout}");
        public static readonly System.Uri ImageSwitchUser= new Uri($"{CommonPart}{ImageResourceNames.ImageSwitchUser}");
        public static readonly System.Uri ImageUserManagement= new Uri($"{CommonPart}{ImageResourceNames.ImageUserManagement}");
        public static readonly System.Uri ImageLockKeyHole= new Uri($"{CommonPart}{ImageResourceNames.ImageLockKeyHole}");        
    }
}
