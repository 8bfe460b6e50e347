namespace Lanbevel.UserManagement.Contract
{
    /// <summary>
    /// Enumeration to determine how many hours to wait between synchronizations arising from an active directory import. 
    /// </summary>
    public enum ActiveDirectorySyncInterval
    {
        /// <summary>
        /// Deactivates the active directory synchronization.
        /// </summary>
        Disabled = 0,

        /// <summary>
        /// Sets the interval to one hour.
        /// </summary>
        OneHour = 1,

        /// <summary>
        /// Sets the interval to two hours.
        /// </summary>
        TwoHours = 2,

        /// <summary>
        /// Sets the interval to three hours.
        /// </summary>
        ThreeHours = 3,

        /// <summary>
        /// Sets the interval to six hours.
        /// </summary>
        SixHours = 6,

        /// <summary>
        /// Sets the interval to twelve hours.
        /// </summary>
        TwelveHours = 12,

        /// <summary>
        /// Sets the interval to twenty four hours (one day).
        /// </summary>
        TwentyFourHours = 24
    }
}
