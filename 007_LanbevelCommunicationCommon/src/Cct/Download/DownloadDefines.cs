namespace Lanbevel.Communication.Common.Cct.Download
{
    /// <summary>
    /// Type of a download file
    /// </summary>
    public enum DownloadFileType
    {
        /// <summary>
        /// These values are fixed numbers, so changing them changes what stored or exchanged data
        /// means.
        /// </summary>
        GEH = 0,
        GTEL_ASC = 1,
        SIS = 2,
        // the names the firmware download (059) uses
        Sis = SIS,
        HexSis = SIS
    }

    /// <summary>
    /// Header type of a download
    /// </summary>
    public enum HeaderType
    {
        /// <summary>
        /// Header values are fixed wire numbers and are not in order; add a new one with an
        /// explicit value.
        /// </summary>
        DeviceWI = 123,
        Device = 124,
        DeviceARM = 120,
        Card = 126,
        CardARM = 122,
        PRO800 = 119,
        Unknown72 = 114,
        Unknown7D = 125,
        Unknown7F = 127,
        // the names the firmware download dialog (014) gives the two intercom-server header types that load but are not downloadable
        IntercomServerAG5000BOS = Unknown7D,
        IntercomServerAG5000IIBOS = Unknown7F
    }

    /// <summary>
    /// Page type of a download
    /// </summary>
    public enum PageType
    {
        /// <summary>
        /// DataEncrypted is 16 rather than 2; keep these exact values because they are matched
        /// against page data.
        /// </summary>
        Data = 0,
        End = 1,
        DataEncrypted = 16,
        Unknown = 255
    }
}
