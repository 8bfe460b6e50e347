namespace Lanbevel.Communication.IPStationCommunication
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Discovery and programming of stations; results come back through the events, not as return
    /// values.
    /// </summary>
    public interface IIPStationComm : IDisposable
    {
        event StationListEventHandler OnStationsReceived;
        event StationEventHandler OnStationChanged;
        event EventHandler OnDuplicateIP;

        /// <summary>
        /// Gets all available network interfaces of the host.
        /// Can be used to select an interface for querying the stations via IPCommunication.Open()
        /// </summary>
        /// <returns>Collection of available network interfaces named "NetworkDevice".</returns>
        NetworkDevices GetNetworkDevices();

        /// <summary>
        /// Opens the communication.
        /// </summary>
        /// <param name="nwdevice">The network device to open communication on.</param>
        /// <returns>True, when opening communication succeeded; otherwise, False.</returns>
        bool Open(NetworkDevice nwdevice);

        /// <summary>
        /// Closes all communication-iterfaces.
        /// </summary>
        void Close();

        /// <summary>
        /// Triggers the querying/discovering of all stations via UDP-broadcast.
        /// AddStationListeners needs to be used before calling this method.
        /// </summary>
        void QueryStations();

        /// <summary>
        /// Triggers the querying/discovering of all stations via UDP-broadcast.
        /// AddStationListeners needs to be used before calling this method.
        /// </summary>
        /// <param name="startValue">Start addition value for IPAddress.</param>
        /// <param name="incrementValue">Increment value for IPAddress.</param>
        void QueryStations(int startValue, int incrementValue);

        /// <summary>
        /// Programs all IPStations via UDP-unicast with the new values.
        /// AddStationListeners needs to be used before calling this method.
        /// </summary>
        /// <param name="stations">Collection of IPStations.</param>
        void WriteSettings(List<IPStation> stations);
    }
}
