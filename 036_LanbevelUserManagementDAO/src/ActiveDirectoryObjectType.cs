namespace Lanbevel.UserManagement.DAO
{
    /// <summary>
    /// Defines the type of object in active directory.
    /// </summary>
    public enum ActiveDirectoryObjectType
    {
        /// <summary>
        /// A group.
        /// </summary>
        Group,

        /// <summary>
        /// A user.
        /// </summary>
        User
    }
}
