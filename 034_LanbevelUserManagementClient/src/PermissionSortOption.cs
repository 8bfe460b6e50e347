namespace Lanbevel.UserManagement.Client
{
    /// <summary>
    /// defines different sort options.
    /// </summary>
    public enum PermissionSortOption
    {
        /// <summary>
        /// The order of members sets their numeric values, so adding new members at the end keeps
        /// any stored values valid.
        /// </summary>
        Default,
        Name,
        CreationTime
    }
}
