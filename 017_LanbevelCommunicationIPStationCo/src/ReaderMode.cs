namespace Lanbevel.Communication.IPStationCommunication
{
    /// <summary>
    /// Specifies the modes of the table reader.
    /// </summary>
    public enum ReaderMode
    {
        /// <summary>
        /// Unknown also stands for a reply that could not be read; the other values are raw reader
        /// bytes.
        /// </summary>
        Unknown = 0x00,
        Master = 0x01,
        Slave = 0x02,
        ComAccess = 0x03
    }
}
