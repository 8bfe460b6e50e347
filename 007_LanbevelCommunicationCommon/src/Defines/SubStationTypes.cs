namespace Lanbevel.Communication.Common.Defines
{
    public enum SubStationTypes
    {
        /// <summary>
        /// EF030 shares the value 1 with ET806, so the two cannot be distinguished by value.
        /// </summary>
        ET806 = 1, // Main station ET806 for EF030-support
        EF030 = 1, // Main station type must be ET806
        EB2E2A = 2,
        ER800 = 3,
        /// <summary>
        /// Value 4 is unused.
        /// </summary>
        CDDD = 5, // Main station EF212S4, EF214S7, EF211S4, EF394S3, EF957P7
        EB8E4A = 6,
        // the names the firmware download (059) uses: no sub station, and the unused value 4
        NOT_USED = 0,
        SUB_ADDITIONAL_CCT = 4,
    }
}
