namespace Lanbevel.UserManagement.DAO
{
    /// <summary>
    /// Defines the the required operation mode for collecting UserManagement data.
    /// </summary>
    public enum RequiredOperationMode
    {
        /// <summary>
        /// A none operation mode.
        /// </summary>
        None = 0,

        /// <summary>
        /// A runtime operation mode.
        /// </summary>
        Runtime = 1,

        /// <summary>
        /// A design time operation mode.
        /// </summary>
        Designtime = 2,

        /// <summary>
        /// A combined runtime and design time operation mode.
        /// </summary>
        Both = 3
    }
}// namespace 
