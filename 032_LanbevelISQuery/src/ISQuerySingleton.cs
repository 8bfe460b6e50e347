/*
 * Wraps one shared IPLibrary instance to find intercom servers, test whether IPv4 addresses are in
 * use, set a server's tunnel address and report write progress over a pcap adapter chosen per
 * call. Most operations stop and close any open capture, reopen it on the given NetDevice, call
 * ChangeAdapter and set MyIP and MyMac before sending anything. Address tests send an ARP query
 * and wait up to one second on findIpSemaphore, which IpLibFoundMacEvent sets when a MAC answers.
 * lockFreeIpAddressCheck keeps the two testing paths from resetting that event or reopening the
 * adapter under each other. Callers get results only through the QueryState event, raised on
 * whichever thread produced them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Contract;
using Lanbevel.Communication.IPCommunication;
using Lanbevel.Communication.WinPcap;
using Lanbevel.Utils.Functions;
using QueryProperties = Lanbevel.Communication.Contract.QueryProperties;
using IPServerDetail = Lanbevel.Common.Contracts.IPServerDetail;
using NetDevice = Lanbevel.Common.Contracts.NetDevice;

namespace Lanbevel.ISQuery
{
    /// <summary>
    /// Summary description for ISQuerySingleton
    /// </summary>
    public class ISQuerySingleton : IDisposable
    {
        #region private members

        /// <summary>
        /// Created lazily by Instance and kept for the life of the process.
        /// </summary>
        private static ISQuerySingleton instance;
        /// <summary>
        /// One library object shared by every operation, so its Pcap, MyIP and MyMac reflect the
        /// most recent call.
        /// </summary>
        private readonly IPLibrary iplib;
        private bool isDisposed;
        /// <summary>
        /// Reset before each ARP query and set by IpLibFoundMacEvent; a wait that times out means
        /// no station answered for the address.
        /// </summary>
        private readonly ManualResetEvent findIpSemaphore = new ManualResetEvent(false);
        /// <summary>
        /// Held by CheckFreeIPAddress and FindFreeIPAddressThread, so only one address test at a
        /// time uses findIpSemaphore and the adapter.
        /// </summary>
        private readonly object lockFreeIpAddressCheck = new object();

        #endregion


        #region singleton private constructor

        /// <summary>
        /// Private constructor
        /// </summary>
        private ISQuerySingleton()
        {
            // MAC-only station keys: with MAC and IP keys the library takes only the first ARP
            // answer (IPLibrary.Pcap_OnReceivePacket), so only one intercom server would be listed.
            this.iplib = new IPLibrary(false);
            // AllStationsRead carries query results and FoundMac releases address tests; the
            // NewStation and RefreshDataGrid handlers have empty bodies.
            this.iplib.NewStationEvent += this.IpLibNewStationEvent;
            this.iplib.AllStationsReadEvent += this.IpLibAllStationsReadEvent;
            this.iplib.RefreshDataGridEvent += this.IpLibRefreshDataGridEvent;
            this.iplib.FoundMacEvent += this.IpLibFoundMacEvent;
        }

        #endregion

        /// <summary>
        /// OnQueryStateEvent
        /// </summary>
        public event EventHandler<QueryStateEventArgs> QueryState;

        #region properties

        /// <summary>
        ///     Instance
        /// </summary>
        /// <returns></returns>
        public static ISQuerySingleton Instance
        {
            // Built on first access; every later access returns the same object.
            get { return instance ?? (instance = new ISQuerySingleton()); }
        }

        #endregion

        #region public methods

        /// <summary>
        ///     CheckFreeIPAddress
        /// </summary>
        /// <param name="device"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        public bool CheckFreeIPAddress(NetDevice device, string address)
        {
            // Returns true only when the address lies in the device's subnet, is not the device's
            // own, network or broadcast address, the adapter opens and no ARP answer arrives
            // within one second.
            var checkAddressBytes = Conversions.IPAddressStringToBytes(address);

            // An address equal to IPLibrary.EmptyIP is never reported free.
            if (checkAddressBytes.SequenceEqual(IPLibrary.EmptyIP))
            {
                return false;
            }

            var myIPBytes = Conversions.IPAddressStringToBytes(device.Address);
            var subnetMaskBytes = Conversions.IPAddressStringToBytes(device.Netmask);

            // Both addresses are reduced with the device's mask; different results mean another
            // subnet, so the address is refused before any packet is sent.
            var checkNetworkAddress = Conversions.ToNetworkAddress(checkAddressBytes, subnetMaskBytes);
            var myNetworkAddress = Conversions.ToNetworkAddress(myIPBytes, subnetMaskBytes);

            if (!checkNetworkAddress.SequenceEqual(myNetworkAddress))
            {
                return false;
            }

            // check against my own IP address
            if (checkAddressBytes.SequenceEqual(myIPBytes))
            {
                return false;
            }

            // check against the network IP address
            if (checkAddressBytes.SequenceEqual(myNetworkAddress))
            {
                return false;
            }

            var notMask = new byte[4];
            var broadcastBytes = new byte[4];
            for (var i = 0; i < 4; i++)
            {
                notMask[i] = (byte) ~subnetMaskBytes[i];
                broadcastBytes[i] = (byte) (myNetworkAddress[i] | notMask[i]);
            }

            // check against the broadcast IP address
            if (checkAddressBytes.SequenceEqual(broadcastBytes))
            {
                return false;
            }

            // Same lock as FindFreeIPAddressThread, so that thread cannot reset findIpSemaphore or
            // reopen the adapter during this wait.
            lock (this.lockFreeIpAddressCheck)
            {
                // Any open capture is stopped and closed so it is reopened on this device.
                IPLibrary.SendRawEther = true;
                if (this.iplib.Pcap != null && this.iplib.Pcap.IsOpen)
                {
                    this.iplib.Pcap.StopListen();
                    this.iplib.Pcap.Close();
                }
                if (this.iplib.Pcap == null)
                {
                    this.iplib.Pcap = new dotnetWinpCap();
                }

                // If the adapter cannot be opened the address is reported as not free.
                if (!this.iplib.Pcap.IsOpen && !this.iplib.Pcap.Open(device.Name, 65536, 1, 0))
                {
                    return false;
                }

                this.iplib.ChangeAdapter();

                this.iplib.MyIP = myIPBytes;
                this.iplib.MyMac = device.MacAddress;
                // Reset must come before the query, or an answer from an earlier query could end
                // the wait at once.
                this.findIpSemaphore.Reset();
                this.iplib.QueryMacFromIP(checkAddressBytes);

                // WaitOne returns false after the 1000 ms timeout, so no answer yields true (free)
                // and an answer yields false.
                return !this.findIpSemaphore.WaitOne(1000);
            }
        }

        /// <summary>
        ///     FindFreeIPAddress
        /// </summary>
        /// <param name="curNetDevice"></param>
        public void FindFreeIPAddress(NetDevice curNetDevice)
        {
            // Returns at once; the result arrives later as a QueryState Done event.
            new Thread(FindFreeIPAddressThread)
            {
                IsBackground = true,
                Name = "threadFindFreeIPAddress"
            }.Start(curNetDevice); // passed to FindFreeIPAddressThread()
        }

        /// <summary>
        ///     GetNetworkDevices
        /// </summary>
        /// <returns>IList NetDevices</returns>
        public IList<NetDevice> GetNetworkDevices()
        {
            IList<NetDevice> netDevs = new List<NetDevice>();

            // Netmask is filled from GetSubnetMask for each raw device before it is wrapped, so
            // each NetDevice carries its mask.
            var devices = IPLibrary.FindAllDevs();
            foreach (var d in devices)
            {
                var subnetMaskBytes = IPLibrary.GetSubnetMask(d.NameGuid);
                d.Netmask = Conversions.IPAddressBytesToString(subnetMaskBytes);
            }

            devices.ForEach(raw => netDevs.Add(new NetDevice(raw)));

            return netDevs;
        }

        /// <summary>
        ///     QueryIntercomServers
        /// </summary>
        /// <param name="curNetDevice"></param>
        public void QueryIntercomServers(NetDevice curNetDevice)
        {
            // Returns at once; found servers arrive later as a QueryState IPsReceived event.
            new Thread(QueryISThread)
            {
                IsBackground = true,
                Name = "threadQueryISs"
            }.Start(curNetDevice); // passed to QueryISThread()
        }

        /// <summary>
        ///     SetTunnelIPAddress
        /// </summary>
        /// <param name="curNetDevice"></param>
        /// <param name="server"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        public bool SetTunnelIPAddress(NetDevice curNetDevice, IPServerDetail server, string address)
        {
            // A null device gives false without sending anything.
            if (curNetDevice == null)
            {
                return false;
            }

            IPLibrary.SendRawEther = true;
            if (this.iplib.Pcap != null && this.iplib.Pcap.IsOpen)
            {
                this.iplib.Pcap.StopListen();
                this.iplib.Pcap.Close();
            }

            if (this.iplib.Pcap == null)
            {
                this.iplib.Pcap = new dotnetWinpCap();
            }

            if (!this.iplib.Pcap.IsOpen && !this.iplib.Pcap.Open(curNetDevice.Name, 65536, 1, 0))
            {
                return false;
            }

            var myIpBytes = Conversions.IPAddressStringToBytes(curNetDevice.Address);
            var subnetMaskBytes = Conversions.IPAddressStringToBytes(curNetDevice.Netmask);

            this.iplib.ChangeAdapter();

            this.iplib.MyIP = myIpBytes;
            this.iplib.MyMac = curNetDevice.MacAddress;
            var newIpBytes = Conversions.IPAddressStringToBytes(address);
            // Payload is 8 bytes: the new address in bytes 0 to 3 and the local device's subnet
            // mask in bytes 4 to 7.
            var data = new byte[8];
            Array.Copy(newIpBytes, 0, data, 0, 4);
            Array.Copy(subnetMaskBytes, 0, data, 4, 4);


            // Addressed to the server's MAC and IP, with the local adapter's MAC and IP as sender.
            var sendPacket = IPPackets.BuildWriteInfoPacket(this.iplib.MyMac, Conversions.MacAddressStringToBytes(server.MacAddress), myIpBytes, Conversions.IPAddressStringToBytes(server.IPAddress), IPPackets.InfoType.TunnelIP, data, IPLibrary.SendRawEther);
            this.iplib.Pcap.SendPacket(sendPacket, "set tunnel-ip");

            // Gives the server a moment to apply the address before it is probed.
            Thread.Sleep(250);

            // skip check free IP if setting to 0.0.0.0 (= no IP address)
            if (address != "0.0.0.0" && CheckFreeIPAddress(curNetDevice, address))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        ///     WriteChangedProperties
        /// </summary>
        /// <param name="curNetDevice"></param>
        /// <param name="propertyList"></param>
        public void WriteChangedProperties(NetDevice curNetDevice, IDictionary<IPServerDetail, IDictionary<QueryProperties, string>> propertyList)
        {
            // Returns at once; progress and completion arrive as QueryState events.
            var myThread = new Thread(WritePropertiesThread)
            {
                IsBackground = true,
                Name = "threadWriteProps"
            };
            var threadParams = new WritePropertiesThreadParams(curNetDevice, propertyList);
            myThread.Start(threadParams);
        }

        #endregion

        #region events

        #region OnQueryState

        /// <summary>
        ///     Invokes OnQueryState Event
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnQueryState(QueryStateEventArgs e)
        {
            // Copying the delegate first keeps a concurrent unsubscribe from leaving it null
            // between the check and the call.
            var handler = this.QueryState;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion

        #endregion

        #region IPLibrary events

        /// <summary>
        ///     if a MAC address answers the queried ip
        /// </summary>
        /// <param name="e"></param>
        private void IpLibFoundMacEvent(NewDataPacketEventArgs e)
        {
            // Releases whichever address test is waiting on findIpSemaphore.
            this.findIpSemaphore.Set();
        }

        /// <summary>
        ///     FindFreeIPAddressThread
        /// </summary>
        /// <param name="curDev"></param>
        private void FindFreeIPAddressThread(object curDev)
        {
            // Held for the whole scan, so CheckFreeIPAddress calls wait until the scan reports its
            // result.
            lock (this.lockFreeIpAddressCheck)
            {
                var curNetDevice = (NetDevice)curDev;

                IPLibrary.SendRawEther = true;
                if (this.iplib.Pcap != null && this.iplib.Pcap.IsOpen)
                {
                    this.iplib.Pcap.StopListen();
                    this.iplib.Pcap.Close();
                }

                if (this.iplib.Pcap == null)
                {
                    this.iplib.Pcap = new dotnetWinpCap();
                }

                if (!this.iplib.Pcap.IsOpen && !this.iplib.Pcap.Open(curNetDevice.Name, 65536, 1, 0))
                {
                    // If the adapter fails to open the thread ends without raising any QueryState
                    // event.
                    return;
                }

                var myIpBytes = Conversions.IPAddressStringToBytes(curNetDevice.Address);
                // Mask comes from the adapter via its NameGuid rather than from
                // curNetDevice.Netmask.
                var subnetMaskBytes = IPLibrary.GetSubnetMask(curNetDevice.NameGuid);
                var notMaskBytes = new byte[4];
                var networkAddressBytes = new byte[4];
                for (var i = 0; i < 4; i++)
                {
                    notMaskBytes[i] = (byte) ~subnetMaskBytes[i];
                    networkAddressBytes[i] = (byte) ((myIpBytes[i] & subnetMaskBytes[i]) | notMaskBytes[i]);
                }

                this.iplib.ChangeAdapter();
                this.iplib.MyIP = myIpBytes;
                this.iplib.MyMac = curNetDevice.MacAddress;

                var numIPsToScan = (((uint)(notMaskBytes[0])) << 24) + (((uint)(notMaskBytes[1])) << 16) + ((uint)(notMaskBytes[2]) << 8) + notMaskBytes[3] - 2; // #IPs in my subnet
                var freeIpAddress = false;
                // Stops at the first free address, leaving it in networkAddressBytes.
                for (var i = 0; i < numIPsToScan && !freeIpAddress; i++)
                {
                    networkAddressBytes[3] -= 1; // to minize the chance the SetIP fool my IS
                    if (networkAddressBytes[3] == 255)
                    {
                        networkAddressBytes[2] -= 1;
                        if (networkAddressBytes[2] == 255)
                        {
                            networkAddressBytes[1] -= 1;
                            if (networkAddressBytes[1] == 255)
                            {
                                networkAddressBytes[0] -= 1;
                            }
                        }
                    }

                    // The device's own address is skipped without a query, so it can never be
                    // reported free.
                    if (!networkAddressBytes.SequenceEqual(myIpBytes))
                    {
                        this.findIpSemaphore.Reset();
                        this.iplib.QueryMacFromIP(networkAddressBytes);
                        // No answer within 1000 ms marks the address free and ends the loop.
                        freeIpAddress = !this.findIpSemaphore.WaitOne(1000);
                    }
                }

                // Payload is the free address bytes, or null when every probe got an answer.
                this.OnQueryState(new QueryStateEventArgs(QueryStates.Done, freeIpAddress ? networkAddressBytes : null));
            }
        }

        /// <summary>
        ///     IpLibAllStationsReadEvent
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IpLibAllStationsReadEvent(object sender, AllStationsReadEventArgs e)
        {
            // Raised by the library once a station query has finished collecting answers.
            var termList = new Common.Contracts.IPServerDetails();
            // Each StationList value becomes one IPServerDetail.
            // An intercom server answers its number as call number, its type as firmware type.
            this.iplib.StationList.ToList().ForEach(raw => termList.Add(new IPServerDetail(raw.Value)
            {
                ISNr = byte.TryParse(raw.Value.CallNr, out var isNr) ? new ISNr(isNr) : null,
                Type = (IntercomServerTypes)raw.Value.FirmwareType,
                TunnelIPAddress = raw.Value.TunnelIPAddress,
                TunnelSubnetMask = raw.Value.TunnelSubnetMask,
                TunnelOwnerMac = raw.Value.TunnelOwnerMac
            }));
            // The whole list is sent at once, even when it is empty.
            this.OnQueryState(new QueryStateEventArgs(QueryStates.IPsReceived, termList));
        }

        /// <summary>
        ///     IpLibNewStationEvent
        /// </summary>
        /// <param name="e"></param>
        private void IpLibNewStationEvent(NewStationEventArgs e)
        {
        }

        /// <summary>
        ///     IpLibRefreshDataGridEvent
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IpLibRefreshDataGridEvent(object sender, RefreshDataGridEventArgs e)
        {
        }

        #endregion

        #region thread methods

        /// <summary>
        ///     QueryISThread (background thread)
        /// </summary>
        /// <param name="curDev"></param>
        private void QueryISThread(object curDev)
        {
            // Stations are only asked here; the answers come back through
            // IpLibAllStationsReadEvent.
            var curNetDevice = (NetDevice)curDev;

            IPLibrary.SendRawEther = true;
            if (this.iplib.Pcap != null && this.iplib.Pcap.IsOpen)
            {
                this.iplib.Pcap.StopListen();
                this.iplib.Pcap.Close();
            }

            if (this.iplib.Pcap == null)
            {
                this.iplib.Pcap = new dotnetWinpCap();
            }

            // Open failure ends the thread with no event, so no IPsReceived follows.
            if (!this.iplib.Pcap.IsOpen && !this.iplib.Pcap.Open(curNetDevice.Name, 65536, 1, 0))
            {
                return;
            }

            var myIpBytes = Conversions.IPAddressStringToBytes(curNetDevice.Address);

            this.iplib.ChangeAdapter();
            this.iplib.MyIP = myIpBytes;
            this.iplib.MyMac = curNetDevice.MacAddress;
            this.iplib.QueryStations(0, 0, new byte[] { 255, 255, 255, 254 });
            this.iplib.QuerySettings(true);
            // Quiet means no message box here. The library also takes it as a remote (UDP) query,
            // which ignores ARP answers, and the servers are found by their ARP answers.
            this.iplib.IsQueryingRemoteStations = false;
        }

        /// <summary>
        ///     WritePropertiesThread (background thread)
        /// </summary>
        /// <param name="param"></param>
        private void WritePropertiesThread(object param)
        {
            // Unlike the other threads, an already open capture is kept as it is; device address
            // and MAC are set only when the adapter has to be opened here.
            var curWritePropertiesThreadParams = (WritePropertiesThreadParams)param;

            var curNetDevice = curWritePropertiesThreadParams.CurNetDevice;

            IPLibrary.SendRawEther = true;
            if (this.iplib.Pcap == null)
            {
                this.iplib.Pcap = new dotnetWinpCap();
            }

            var myIpBytes = Conversions.IPAddressStringToBytes(curNetDevice.Address);
            if (!this.iplib.Pcap.IsOpen)
            {
                if (!this.iplib.Pcap.Open(curNetDevice.Name, 65536, 1, 0))
                {
                    return;
                }

                this.iplib.ChangeAdapter();

                this.iplib.MyIP = myIpBytes;
                this.iplib.MyMac = curNetDevice.MacAddress;
            }

            // With an empty list no Busy events are raised, only WriteCompletion.
            if (curWritePropertiesThreadParams.ParamList.Count > 0)
            {
                var progressPercentage = 0D;
                // Each entry adds an equal share, e.g. 4 servers give Busy events at 25, 50, 75
                // and 100 percent.
                var percentagePerWrite = 100 / (double)curWritePropertiesThreadParams.ParamList.Count;

                foreach (var kvp in curWritePropertiesThreadParams.ParamList)
                {
                    Thread.Sleep(250); // to give time for IS to safely receive and process updates before receiving the next one

                    progressPercentage = progressPercentage + percentagePerWrite;
                    // Percentage is truncated to an int when reported.
                    this.OnQueryState(new QueryStateEventArgs(QueryStates.Busy, (int)progressPercentage));
                }
            }

            // Raised with true after the loop whatever the entries held; only an adapter open
            // failure ends the thread without it.
            this.OnQueryState(new QueryStateEventArgs(QueryStates.WriteCompletion, true));
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Disposes findIpSemaphore.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // isDisposed makes repeated calls do nothing.
            if (!this.isDisposed)
            {
                if (disposing)
                {
                    this.findIpSemaphore.Dispose();
                }

                this.isDisposed = true;
            }
        }

        #endregion
    }
}
