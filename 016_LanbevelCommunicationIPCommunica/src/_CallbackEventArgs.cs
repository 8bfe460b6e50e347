namespace Lanbevel.Communication.IPCommunication
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Base class for the event arguments passed with library callbacks.
    /// </summary>
    public class CallbackEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Class to serve as eventargs and datamodel for the data passed by the library with the event.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed.")]
    public class CallbackDownloadEventArgs : CallbackEventArgs
    {
        /// <summary>
        /// Gets or sets the station.
        /// </summary>
        public Station Station { get; set; }

        /// <summary>
        /// Gets or sets the progress e.g. for Downloads.
        /// </summary>
        public double Progress { get; set; }

        /// <summary>
        /// Gets or sets the download type.
        /// </summary>
        public DownloadStationType DownloadType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether finished.
        /// </summary>
        public bool Finished { get; set; }
    }

    /// <summary>
    /// Event arguments for a request to refresh the data grid.
    /// </summary>
    public class RefreshDataGridEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Event arguments signalling that all stations have been read.
    /// </summary>
    public class AllStationsReadEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Event arguments for a newly received data packet.
    /// </summary>
    public class NewDataPacketEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NewDataPacketEventArgs" /> class.
        /// </summary>
        public NewDataPacketEventArgs()
        {
            // Handled starts false; a receiver sets it to true once the packet has been sent on by
            // the application.
            this.Handled = false;
        }

        /// <summary>
        /// Gets or sets the MAC.
        /// </summary>
        public string Mac { get; set; }

        /// <summary>
        /// Gets or sets the type of the message.
        /// </summary>
        public IPPackets.MessageType MessageType { get; set; }

        /// <summary>
        /// Gets or sets the type of the Info.
        /// </summary>
        public IPPackets.InfoType InfoType { get; set; }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the data packet has been send via application.
        /// </summary>
        public bool Handled { get; set; }
    }

    /// <summary>
    /// Event arguments for a newly found station.
    /// </summary>
    public class NewStationEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the station.
        /// </summary>
        public Station Station { get; set; }
    }

    /// <summary>
    /// Event arguments for a download reply of a station.
    /// </summary>
    public class DownloadReplyEventArgs : EventArgs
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

    /// <summary>
    /// Event arguments for any reply of a station.
    /// </summary>
    public class AnyReplyEventArgs : EventArgs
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
