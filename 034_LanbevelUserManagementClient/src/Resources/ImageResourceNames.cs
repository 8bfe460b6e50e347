/*
 * Holds the relative paths of the user management images as constant strings under an Images
 * folder; UriResources appends each one to a shared pack URI prefix to build the full image URIs.
 */
namespace Lanbevel.UserManagement.Client.Resources
{
    public static class ImageResourceNames
    {
        public const string ImageChangePassword = "Images/change_password.png";
        public const string ImageLock = "Images/lock.png";
        public const string ImageLockedNoReference = "Images/locked_no_reference.png";
        public const string ImageLockedReference = "Images/locked_reference.png";
        public const string ImageLogon = "Images/login.png";
        public const string ImageLogout = "Images/logout.png";
        public const string ImageSwitchUser = "Images/switch%20user.png";
        public const string ImageUserManagement = "Images/user.png";
        public const string ImageLockKeyHole = "Images/lock_keyhole.png";
    }
}
