namespace Lanbevel.Communication.IPCommunication
{
    using System;

    /// <summary>
    /// Event arguments for a reader message of a station.
    /// </summary>
    public class ReaderMessageEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the station.
        /// </summary>
        public Station Station { get; set; }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        public byte[] Data { get; set; }
    }
}
