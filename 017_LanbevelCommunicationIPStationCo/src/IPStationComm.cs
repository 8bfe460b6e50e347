/*
 * Wraps an IPLibrary to list capture adapters, open one, query stations and write their settings,
 * and re-raises the library's events as its own. Each constructor subscribes handlers on the
 * library and on the static Station.StatusChanged event, then takes a one-time snapshot of the
 * adapters. Open finds a NetworkDevice in that snapshot by its string form and sets the library's
 * local MAC and IP before switching adapter. Dispose closes the connection and removes the
 * handlers, which otherwise keep the instance reachable through the static event.
 */
using Lanbevel.Communication.IPCommunication;
using Lanbevel.Communication.WinPcap;
using log4net.Util;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Lanbevel.Communication.IPStationCommunication
{
    public class IPStationComm : IIPStationComm, IDisposable
    {
        #region Events
        public event StationListEventHandler OnStationsReceived;
        public event StationEventHandler OnStationChanged;
        public event EventHandler OnDuplicateIP;
        #endregion

        #region Properties
            /// <summary>
            /// Assigned only in the constructors.
            /// </summary>
            protected IPLibrary IPLib { get; private set; }
        #endregion

        #region Members
        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Filled once at construction and never refreshed, so adapters that appear later are not
        /// found by GetDevice.
        /// </summary>
        private List<Device> devices;
        private bool disposed = false;
        #endregion

        #region Constructor and Dispose
        /*
         * Constructor
         */
        public IPStationComm()
        {
            IPLib = new IPLibrary();
            RegisterOnEvents();
            QueryNetworkDevices();
        }

        /// <summary>
        /// Same setup as the default constructor, but with a library supplied by the caller.
        /// </summary>
        public IPStationComm(IPLibrary ipLib)
        {
            IPLib = ipLib;
            RegisterOnEvents();
            QueryNetworkDevices();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Functions
        /// <summary>
        /// Builds a new collection on each call, with one wrapper per snapshot device in snapshot
        /// order.
        /// </summary>
        public NetworkDevices GetNetworkDevices()
        {
            NetworkDevices networkDevices = new NetworkDevices();
            foreach (Device device in devices)
            {
                networkDevices.Add(new NetworkDevice(device));
            }
            return networkDevices;
        }

        /// <summary>
        /// Opens a connection to the hardware using a specific network device.
        /// </summary>
        /// <param name="nwdevice">Network device</param>
        /// <returns>True, if the connection was established (and no timeout occurres)</returns>
        public bool Open(NetworkDevice nwdevice)
        {
            // Closing first ensures that any earlier connection is dropped before another adapter
            // is opened.
            Close();
            // An unknown device returns false before anything is opened.
            Device device = GetDevice(nwdevice.ToString());
            if (device == null) return false;

            if (!IPLib.Open(device.Name)){ return false; }

            // determine MAC-Address
            IPLib.MyMac = IPLibrary.GetMacAddress(nwdevice.ShortName);

            // determine IP-Address
            try
            {
                // The IP is tried from the adapter's short name, then parsed from device.Address,
                // and finally set to EmptyIP. A missing IP therefore never fails Open, but a
                // missing MAC does.
                IPLib.MyIP = IPLibrary.GetIPAddress(nwdevice.ShortName);
            }
            catch (Exception e)
            {
                Logger.WarnExt("Couldn't determine ip-addr using GetIPAddress", e);
                try
                {
                    IPLib.MyIP = Station.StringToIP(device.Address);
                }
                catch (Exception ex)
                {
                    Logger.WarnExt("Couldn't determine ip-addr using device.Address", ex);
                    IPLib.MyIP = IPLibrary.EmptyIP;
                }
            }

            // When no MAC is found, the connection just opened is closed again.
            if (IPLib.MyMac == null)
            {
                Close();
                return false;
            }
            // Runs only after MyMac and MyIP have been set.
            IPLib.ChangeAdapter();
            return true;
        }

        /// <summary>
        /// Closes the opened connection to hardware
        /// </summary>
        public void Close()
        {
            IPLib.Close();
        }

        public void QueryStations()
        {
            // Uses the defaults 100 and 1.
            QueryStations(100, 1);
        }

        public void QueryStations(int startValue, int incrementValue)
        {
            IPLib.QueryStations(startValue, incrementValue);
            // Settings are queried right after the station query.
            IPLib.QuerySettings();
        }

        ///<summary>
        ///Writes the settings to the stations
        ///</summary>
        public void WriteSettings(List<IPStation> stations)
        {
            // Unwraps each IPStation into its core Station, keeping the list order.
            List<Station> coreStations = new List<Station>();
            foreach (IPStation station in stations)
            {
                coreStations.Add(station.Station);
            }

            IPLib.WriteSettings(coreStations.ToArray(), false);
        }
        #endregion

        #region HelperFunctions
        protected virtual void RegisterOnEvents()
        {
            IPLib.AllStationsReadEvent += IPLib_AllStationsReadEvent;
            IPLib.NewStationEvent += IPLib_NewStationEvent;
            // The event is static, so each instance gets status changes for every station, and
            // each one must unsubscribe in Dispose.
            Station.StatusChanged += Station_StatusChanged;
        }

        protected virtual void UnregisterOnEvents()
        {
            IPLib.AllStationsReadEvent -= IPLib_AllStationsReadEvent;
            IPLib.NewStationEvent -= IPLib_NewStationEvent;
            Station.StatusChanged -= Station_StatusChanged;
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing; the disposing flag is not consulted.
            if (!disposed)
            {
                Close();

                UnregisterOnEvents();
            }
            disposed = true;
        }

        void IPLib_NewStationEvent(NewStationEventArgs e)
        {
        }

        void IPLib_AllStationsReadEvent(object sender, AllStationsReadEventArgs e)
        {
            // The duplicate check runs only when someone is listening, and it raises the event
            // with null arguments.
            if (OnDuplicateIP != null)
            {
                if (IPLib.ExistsDuplicateIp())
                {
                    OnDuplicateIP(this, null);
                }
            }

            if (OnStationsReceived != null)
            {
                // Null library arguments are passed on as null; otherwise listeners receive the
                // library's current StationList.
                if (e != null)
                {
                    OnStationsReceived(this, new StationListEventArgs(IPLib.StationList));
                }
                else
                {
                    OnStationsReceived(this, null);
                }
            }
        }

        void Station_StatusChanged(object sender, StatusChangedEventArgs e)
        {
            if (OnStationChanged != null)
            {
                // Re-raised with this object as sender, wrapping the changed Station.
                OnStationChanged(this, new StationEventArgs(e.Station));
            }
        }

        private void QueryNetworkDevices()
        {
            devices = IPLibrary.FindAllDevs();
        }

        private Device GetDevice(string deviceName)
        {
            foreach (Device device in devices)
            {
                // The first device whose string form compares equal under culture-sensitive string
                // CompareTo is returned.
                if (deviceName.CompareTo(device.ToString()) == 0)
                {
                    return device;
                }
            }
            return null;
        }
        #endregion
    }
}
