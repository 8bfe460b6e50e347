namespace Lanbevel.UserManagement.Client
{
    /// <summary>
    /// Holds the stored values for a recent sign-in. SingleSignOn is the flag that relates to
    /// directory accounts.
    /// </summary>
    public interface IRecent
    {
        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether [automatic logon].
        /// </summary>
        /// <value><c>true</c> if [automatic logon]; otherwise, <c>false</c>.</value>
        bool AutoLogon { get; }

        /// <summary>
        /// Gets the Password.
        /// </summary>
        string Password { get; }

        /// <summary>
        /// Gets a value indicating whether [uses actve directory].
        /// </summary>
        bool SingleSignOn { get; }

        /// <summary>
        /// Gets the name of the user.
        /// </summary>
        string UserName { get; }

        #endregion
    }
}
