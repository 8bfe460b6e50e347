namespace Lanbevel.Communication.FirmwareDownload
{
    /// <summary>
    /// Download types (the "type of unit" byte of a firmware file header) the firmware download
    /// dialog tells apart.
    /// </summary>
    public enum DownloadTypes : byte
    {
        /// <summary>
        /// Intercom server firmware: the type of the CPU card, which is the server itself (tag 14
        /// in the download data, firmware type 0E in the file's header data).
        /// </summary>
        IntercomServer = 0x0E,

        /// <summary>
        /// CPU card of a GE150: the CPU card type with the GE150 bit (0x40) of a card's generation
        /// byte; the card's revision must match the hardware generation of the file.
        /// </summary>
        GE150CPU = 0x4E,

        /// <summary>
        /// The server type of rows whose server is not known (IntercomServerTypes.Unknown): they
        /// take no generic firmware and are shown grey.
        /// </summary>
        GenericNotSupported = 0xFF
    }
}
