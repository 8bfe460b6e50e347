namespace Lanbevel.Communication.IPStationCommunication
{
    /// <summary>
    /// Specifies the volume of the speaker in percent.
    /// </summary>
    public enum ReaderVolume
    {
        /// <summary>
        /// The speaker is muted.
        /// </summary>
        Out = 0,

        /// <summary>
        /// Percentage of maximum speaker-volume.
        /// </summary>
        Percent10 = 0x6,

        /// <summary>
        /// Percentage of maximum speaker-volume.
        /// </summary>
        Percent25 = 0x8,

        /// <summary>
        /// Percentage of maximum speaker-volume.
        /// </summary>
        Percent50 = 0xA,

        /// <summary>
        /// Percentage of maximum speaker-volume.
        /// </summary>
        Percent75 = 0xD,

        /// <summary>
        /// Percentage of maximum speaker-volume.
        /// </summary>
        Percent100 = 0xF,
    }

    /// <summary>
    /// Specifies the brightness of the LEDs.
    /// </summary>
    public enum ReaderBrightness
    {
        /// <summary>
        /// If the brightness is set to zero, the LEDs are constantly off.
        /// </summary>
        Out = 0,

        /// <summary>
        /// Percentage of maximum LED-brightness.
        /// </summary>
        Percent10 = 1,

        /// <summary>
        /// Percentage of maximum LED-brightness.
        /// </summary>
        Percent25 = 3,

        /// <summary>
        /// Percentage of maximum LED-brightness.
        /// </summary>
        Percent50 = 7,

        /// <summary>
        /// Percentage of maximum LED-brightness.
        /// </summary>
        Percent75 = 11,

        /// <summary>
        /// Constant LED-brightness of 100%
        /// </summary>
        Percent100 = 0xF
    }

    /// <summary>
    /// Specifies the LED-color.
    /// </summary>
    public enum ReaderLED
    {
        /// <summary>
        /// Values are sent as raw bytes in the LED command.
        /// </summary>
        Blue = 0,
        Green = 1,
        Red = 2
    }
}
