/*
 * Wraps the lower-level Station record in a public IPStation view whose properties read and write
 * the wrapped Station, and which maps its detailed status codes onto three coarse states. It also
 * wraps capture-library Device objects as NetworkDevice entries, gathered in the NetworkDevices
 * list. The communication interface returns that list from GetNetworkDevices and takes one entry
 * in Open. Tag-read and station events build a new IPStation around each received Station.
 */
using Lanbevel.Communication.IPCommunication;
using Lanbevel.Communication.WinPcap;
namespace Lanbevel.Communication.IPStationCommunication
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    public class IPStation
    {
        /// <summary>
        /// Only code in this assembly can build a station, always around an existing Station.
        /// </summary>
        internal IPStation(Station station)
        {
            this.Station = station;
        }

        private IPStation()
        { }

        /// <summary>
        /// Every property here reads or writes the wrapped Station directly; the wrapper keeps no
        /// value of its own.
        /// </summary>
        public string HostName
        {
            get { return this.Station.HostName; }
            set { this.Station.HostName = value; }
        }

        public string Description
        {
            get { return this.Station.Description; }
            set { this.Station.Description = value; }
        }

        public string IPEI
        {
            get { return this.Station.IPEI; }
        }

        public string MacAddress
        {
            get { return this.Station.MacAddress; }
            set { this.Station.MacAddress = value; }
        }

        public string IPAddress
        {
            get { return this.Station.IPAddress; }
            set { this.Station.IPAddress = value; }
        }

        public string SubnetMask
        {
            get { return this.Station.SubnetMask; }
            set { this.Station.SubnetMask = value; }
        }

        public string RouterIP
        {
            get { return this.Station.RouterIP; }
            set { this.Station.RouterIP = value; }
        }

        /// <summary>
        /// The public name differs from the underlying member: this reads and writes the Station's
        /// CentralIP.
        /// </summary>
        public string IntercomServerIP
        {
            get { return this.Station.CentralIP; }
            set { this.Station.CentralIP = value; }
        }

        public string Version
        {
            get { return this.Station.VersionString; }
        }

        /// <summary>
        /// The same Station object is also handed out publicly by GetStation.
        /// </summary>
        internal Station Station { get; private set; }

        public Station GetStation()
        {
            return this.Station;
        }

        /// <summary>
        /// Determines whether the current station is a table reader.
        /// </summary>
        /// <returns>True, if the current station is a table reader; otherwise, false.</returns>
        public bool IsTableReader()
        {
            // True only when the station class is TagReader; any other class value gives false.
            if (this.Station.StationClass == Station.StationClassE.TagReader)
            {
                return true;
            }

            return false;
        }

        public override string ToString()
        {
            // Returns the wrapped station's IPAddress, so a station prints as its address.
            return this.IPAddress;
        }

        /// <summary>
        /// Translates the station state to Ready, Programming or Failed, starting from a status flag.
        /// </summary>
        /// <value>The state.</value>
        public StationState State
        {
            get
            {
                // Ten error statuses map to Failed and seven in-progress statuses map to
                // Programming. Every other value, including any status not named here, falls
                // through to Ready.
                switch (Station.Status)
                {
                    case Station.StatusE.HostNameLengthOverflow:
                    case Station.StatusE.InvalidIP:
                    case Station.StatusE.ProgrammingFailed:
                    case Station.StatusE.SubnetMaskInvalid:
                    case Station.StatusE.HostNameExists:
                    case Station.StatusE.UnknownSIP:
                    case Station.StatusE.WrongPassword:
                    case Station.StatusE.RouterAddressInvalid:
                    case Station.StatusE.UpdateFailed:
                    case Station.StatusE.DHCPFailed:
                        return StationState.Failed;
                   
                    case Station.StatusE.SettingIPAddress:
                    case Station.StatusE.ProgrammingInProgress:
                    case Station.StatusE.Resetting:
                    case Station.StatusE.SettingCentralIP:
                    case Station.StatusE.Updating:
                    case Station.StatusE.WaitingForReset:
                    case Station.StatusE.SettingHostName:
                        return StationState.Programming;
                    default:
                        return StationState.Ready;
                }
            }
        }
    }

    /// <summary>
    /// Collection of NetworkDevices
    /// </summary>
    public class NetworkDevices : List<NetworkDevice>
    {
        public NetworkDevices()
        { }
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", 
        Justification = "Reviewed.")]
    public class NetworkDevice
    {
        /// <summary>
        /// Capture-library device whose Name, Address and ToString feed the properties below.
        /// </summary>
        private Device device;

        /// <summary>
        /// Network device.
        /// </summary>
        /// <param name="device"></param>
        public NetworkDevice(Device device)
        {
            this.device = device;
        }

        private NetworkDevice()
        { }

        /// <summary>
        /// Name of the device.
        /// </summary>
        public string Name
        {
            get { return device.Name; }
        }

        /// <summary>
        /// Name of the device without "\Device\NPF_" .
        /// </summary>
        public string ShortName
        {
            // Example: a Name of \Device\NPF_{1234} gives {1234}. Replace removes that text
            // wherever it occurs, not only at the start.
            get { return GetShortDeviceName(device.Name); }
        }

        /// <summary>
        /// IPv4 address of the device.
        /// </summary>
        public string IPAddress
        {
            get { return device.Address; }
        }

        public override string ToString()
        {
            // Strips the same text from the device's own ToString result rather than from Name.
            return GetShortDeviceName(device.ToString());
        }

        /// <summary>
        /// Returns the name of the device without "\Device\NPF_".
        /// </summary>
        /// <param name="deviceName"></param>
        /// <returns></returns>
        private string GetShortDeviceName(string deviceName)
        {
            return deviceName.Replace(@"\Device\NPF_", string.Empty);
        }
    }
}
