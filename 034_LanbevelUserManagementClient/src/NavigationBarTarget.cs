namespace Lanbevel.UserManagement.Client
{
    /// <summary>
    /// The navigation target.
    /// </summary>
    public enum NavigationBarTarget
    {
        /// <summary>
        /// Own group.
        /// </summary>
        OwnGroup,

        /// <summary>
        /// User item.
        /// </summary>
        User,

        /// <summary>
        /// Groups item.
        /// </summary>
        Groups,

        /// <summary>
        /// Roles item.
        /// </summary>
        Roles,

        /// <summary>
        /// Active directory item.
        /// </summary>
        ActiveDirectory
    }
}
