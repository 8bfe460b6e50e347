namespace Lanbevel.UserManagement.Client
{
    /// <summary>
    /// Defines license hints.
    /// </summary>
    public enum LicenseHint
    {
        /// <summary>
        /// No hint.
        /// </summary>
        None,

        /// <summary>
        /// Demo mode.
        /// </summary>
        DemoMode,

        /// <summary>
        /// Demo mode expired.
        /// </summary>
        DemoModeExpired
    }
}
