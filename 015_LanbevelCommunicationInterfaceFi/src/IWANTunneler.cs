using Lanbevel.Communication.MessageLayer;

namespace Lanbevel.Communication.InterfaceFilesInterface
{
    /// <summary>
    ///     Interface that controls the behaviour of ISWANTunneler devices.
    /// </summary>
    public interface IWANTunneler
    {
        /// <summary>
        ///     Gets or sets the duration for the WAN routing.
        /// </summary>
        /// <value>
        ///     The duration for the WAN routing.
        /// </value>
        byte Duration { get; set; }

        /// <summary>
        ///     Gets or sets the connected WANRegion.
        /// </summary>
        /// <value>
        ///     The connected WANRegion.
        /// </value>
        IWANRegion ConnectedWANRegion { get; set; }

        /// <summary>
        ///     Gets a value indicating whether this instance is connected to WAN.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is connected to WAN; otherwise, <c>false</c>.
        /// </value>
        bool IsConnectedToWAN { get; }

        /// <summary>
        ///     Tells if the tunneler is handling the WAN communication.
        /// </summary>
        void Start();

        /// <summary>
        ///     Tells to stop handling the WAN communication.
        /// </summary>
        void Stop();
    }
}
