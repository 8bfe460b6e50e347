namespace Lanbevel.UserManagement.DAO
{
    /// <summary>
    /// Defines the authorization system type.
    /// </summary>
    public enum AuthorizationSystemType
    {
        /// <summary>
        /// The built-in access system.
        /// </summary>
        ComWIN,

        /// <summary>
        /// The active directory.
        /// </summary>
        ActiveDirectory
    }
}// namespace  
