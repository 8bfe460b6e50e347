namespace Lanbevel.Communication.Common.Defines
{
    public enum CentralFlag
    {
        /// <summary>
        /// These values are numbers, probably bit positions within the central flag byte.
        /// </summary>
        ErrorSystem = 0,
        ErrorCard = 1,
        LicenseManual = 2,
    }
    public enum ChannelClientResources
    {
        /// <summary>
        /// 0x40 and 0x80 are single bits, so both resources can be combined in one byte.
        /// </summary>
        DuplexController = 0x40,

        /// <remarks>
        /// >= 4.4.4/8W
        /// </remarks>
        Codec = 0x80
    }

    public enum LicenseFeatureID
    {
        AddClient = 0,
        AddVideo = 1,
        AddDDModule = 2
    }

    /// <summary>
    /// Level enumeration
    /// </summary>
    public enum LicenseFeatureLevel
    {
        A = 0,
        B = 1,
        C = 2,
        D = 3,
        /// <summary>
        /// 255 marks a level that is not defined; the real levels run from 0 to 3.
        /// </summary>
        Undefined = 255
    }

    /// <summary>
    /// States for licensed features
    /// </summary>
    public enum FeatureLicensedResult
    {
        /// <summary>
        /// common default value
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Ok is 4, so a default of 0 never counts as licensed.
        /// </summary>
        Error = 1,
        WrongServerVersion = 2,
        MissingLicense = 3,
        Ok = 4
    }
}
