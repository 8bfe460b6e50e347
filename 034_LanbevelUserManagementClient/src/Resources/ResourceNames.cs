using System.Diagnostics.CodeAnalysis;

namespace Lanbevel.UserManagement.Client.Resources
{
    /// <summary>
    /// Holds the resource keys for all merged resources contained in various resource dictionaries.
    /// </summary>
    public static class ResourceNames
    {
        /// <summary>
        /// Key to receive the ActiveDirectoryMarkerBrush.
        /// </summary>
        public static readonly object ActiveDirectoryMarkerBrush = "ActiveDirectoryMarkerBrush";

        /// <summary>
        /// Edit template for group items (users/roles).
        /// </summary>
        public static readonly object GroupItemCellTemplate = "GroupItemCellTemplate";

        /// <summary>
        /// Key to receive a group item box template.
        /// </summary>
        public static readonly object GroupItemTemplate = "GroupItemTemplate";
        
        /// <summary>
        /// Key to receive datatemplate for lockednoreference types in multieditors
        /// </summary>
        public static readonly object LockedNoReferenceDataTemplate = "lockedNoReferenceData";

        /// <summary>
        /// Key to receive datatemplate for lockedreference types in multieditors
        /// </summary>
        public static readonly object LockedReferenceDataTemplate = "lockedReferenceData";

        /// <summary>
        /// Key to receive the MultiEditorTemplateSelector.
        /// </summary>
        public static readonly object MultiEditorTemplateSelector = "MultiEditorTemplateSelector";

        /// <summary>
        /// Key to receive datatemplate for unlocked types in multieditors
        /// </summary>
        public static readonly object UnLockedDataTemplate = "unlockedData";

        /// <summary>
        /// Key to receive a user item box template.
        /// </summary>
        public static readonly object UserItemTemplate = "UserItemTemplate";

        /// <summary>
        /// Image keys for merged resource dictionaries. They are the property names used in
        /// UriResources, not the file paths.
        /// </summary>
        public static readonly object ImageChangePassword = "ImageChangePassword";

        /// <summary>
        /// No key is defined for ImageLock, even though UriResources has a URI for it.
        /// </summary>
        public static readonly object ImageLockedNoReference = "ImageLockedNoReference";
        public static readonly object ImageLockedReference = "ImageLockedReference";
        public static readonly object ImageLogon = "ImageLogon";
        public static readonly object ImageLogout = "ImageLogout";
        public static readonly object ImageSwitchUser = "ImageSwitchUser";
        public static readonly object ImageUserManagement = "ImageUserManagement";
        public static readonly object ImageLockKeyHole = "ImageLockKeyHole";
    }
}
