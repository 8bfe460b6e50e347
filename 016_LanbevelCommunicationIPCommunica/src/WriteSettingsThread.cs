#region

using System;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using Lanbevel.Communication.WinPcap;
using log4net;
using Encoding = System.Text.Encoding;
using UnicodeEncoding = System.Text.UnicodeEncoding;

#endregion

namespace Lanbevel.Communication.IPCommunication
{
    internal class WriteSettingsThread
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private dotnetWinpCap pcap;
        private IPLibrary ipLib;

        /// <summary>
        /// FireStatusCallback always passes a freshly constructed CallbackEventArgs, so the handler
        /// gets no details about the state. It should read the station itself.
        /// </summary>
        public delegate void Callback(CallbackEventArgs e);

        /// <summary>
        /// macAddress and ipAddress are this host's addresses and serve as the source of every
        /// packet. station is the target device.
        /// </summary>
        private byte[] macAddress;
        private byte[] ipAddress;
        private Station station;

        /// <summary>
        /// These values are copied into packets unchanged. Each packet is addressed to
        /// station.IPAddressOld and the station's MAC, not to newIP.
        /// </summary>
        private byte[] newIP;
        private byte[] newSubnetMask;
        private byte[] newRouterIP;
        private byte[] newCentralIP;
        private uint newFirstPort;
        private byte[] newFallbackIP;
        private uint newFallbackPort;
        private byte[] newFallbackIP3;
        private uint newFallbackPort3;
        private byte newSpeedDuplex;
        private bool newEnableDHCP;
        private bool newDynamicLogin;
        private byte newGarpUpDownlinks;
        private uint newVlanTag;
        private byte newBootSIP;
        private byte snmpOnOff;
        private byte[] snmpIp;
        private byte[] snmpSubnetMask;
        private byte[] snmpTrapIP1;
        private uint snmpTrapPort1;
        private byte[] snmpTrapIP2;
        private uint snmpTrapPort2;
        private Callback callbackDelegate;

        public WriteSettingsThread(
            dotnetWinpCap pcap,
            IPLibrary myIpLib,
            byte[] myMac,
            byte[] myIP,
            Station station,
            byte[] newIP,
            byte[] newSubnetMask,
            byte[] newRouterIP,
            byte[] newCentralIP,
            uint newFirstPort,
            byte[] newFallbackIP,
            uint newFallbackPort,
            byte[] newFallbackIP3,
            uint newFallbackPort3,
            byte newSpeedDuplex,
            bool newEnableDHCP,
            bool newDynamicLogin,
            byte newGarpUpDownlinks,
            uint newVlanTag,
            byte newBootSIP,
            byte snmpOnOff,
            byte[] snmpIp,
            byte[] snmpSubnetMask,
            byte[] snmpTrapIP1,
            uint snmpTrapPort1,
            byte[] snmpTrapIP2,
            uint snmpTrapPort2,
            Callback callbackDelegate)
        {
            ipLib = myIpLib;
            this.pcap = pcap;
            macAddress = myMac;
            ipAddress = myIP;
            this.station = station;

            this.newIP = newIP;
            this.newSubnetMask = newSubnetMask;
            this.newRouterIP = newRouterIP;
            this.newCentralIP = newCentralIP;
            this.newFirstPort = newFirstPort;
            this.newFallbackIP = newFallbackIP;
            this.newFallbackPort = newFallbackPort;
            this.newFallbackIP3 = newFallbackIP3;
            this.newFallbackPort3 = newFallbackPort3;
            this.newSpeedDuplex = newSpeedDuplex;
            this.newEnableDHCP = newEnableDHCP;
            this.newDynamicLogin = newDynamicLogin;
            this.newVlanTag = newVlanTag;
            this.newBootSIP = newBootSIP;
            this.callbackDelegate = callbackDelegate;
            this.newGarpUpDownlinks = newGarpUpDownlinks;
            this.snmpOnOff = snmpOnOff;
            this.snmpIp = snmpIp;
            this.snmpSubnetMask = snmpSubnetMask;
            this.snmpTrapIP1 = snmpTrapIP1;
            this.snmpTrapPort1 = snmpTrapPort1;
            this.snmpTrapIP2 = snmpTrapIP2;
            this.snmpTrapPort2 = snmpTrapPort2;
            // Starts true, so a caller polling before WriteSettingsMethod runs sees the instance
            // as finished.
            IsFinished = true;
        }

        public bool IsFinished { get; private set; }

        /// <summary>
        /// A null callback is ignored.
        /// </summary>
        public static void FireStatusCallback(Callback callback)
        {
            if (callback != null)
            {
                var status = new CallbackEventArgs();
                callback(status);
            }
        }

        public void WriteSettingsMethod()
        {
            IsFinished = false;
            try
            {
                if (station == null)
                {
                    IsFinished = true;
                    return;
                }

                // Serializes concurrent WriteSettingsMethod calls on the same instance.
                lock (this)
                {
                    var macOld = station.MacAddress;
                    // The keys are captured before any writes. StationListOld is looked up both by
                    // the plain MAC and by MAC, IP and port concatenated into one string.
                    var stationIndexOld = station.MacAddress + station.IPAddress + station.FirstPort;

                    Log.Debug("Start to write the settings changed 1 ...");

                    // VerifyPassword can set Status to WrongPassword, which the next check treats
                    // as a reason to stop.
                    ipLib.VerifyPassword(station);

                    if (station.Status == Station.StatusE.WrongPassword)
                    {
                        IsFinished = true;
                        return;
                    }

                    Log.Debug("Start to write the settings changed 2 ...");

                    // Spaces are stripped before comparing, so "0. 0. 0. 0" is also rejected as
                    // InvalidIP.
                    if (station.IPAddress.Replace(" ", string.Empty) == "0.0.0.0")
                    {
                        station.Status = Station.StatusE.InvalidIP;
                        IsFinished = true;
                        return;
                    }

                    Log.Debug("Start to write the settings changed 3 ...");

                    station.Status = Station.StatusE.Programming;
                    Log.Debug("Start to write the settings changed 4 ...");

                    // Reset here and later set to the round index 0–5, so it shows which round is
                    // in progress.
                    station.ProgramRetryCount = 0;
                    Log.Debug("Start to write the settings changed 5 ...");

                    var macFrom = "00:0C:AB:00:00:00";
                    Log.Debug("Start to write the settings changed 6 ...");

                    // When StationListOld is null the comparison is true, and the inner null check
                    // skips the lookups. An empty dictionary also makes the comparison true, and
                    // the inner count check skips the lookups.
                    if (station.StationListOld?.FirstOrDefault().Value?.MacAddress != macFrom)
                    {
                        Log.Debug("Start to write the settings changed 7 ...");

                        if (station.StationListOld != null && station.StationListOld.Count > 0)
                        {
                            // A BootMode that differs from the old entry sets CheckSettings to
                            // false. This sends the polling loop below into its branch that waits
                            // longer and then marks the station Querying.
                            if (station.StationListOld.ContainsKey(macOld) && station.BootMode != station.StationListOld[macOld].BootMode)
                            {
                                Log.Debug("Start to write the settings changed 8 ...");

                                station.CheckSettings = false;
                                Log.Debug("Start to write the settings changed 9 ...");

                            }
                            if (station.StationListOld.ContainsKey(stationIndexOld) && station.BootMode != station.StationListOld[stationIndexOld].BootMode)
                            {
                                Log.Debug("Start to write the settings changed 8 ...");

                                station.CheckSettings = false;
                                Log.Debug("Start to write the settings changed 9 ...");

                            }
                        }
                    }

                    Log.Debug("Start to write the settings changed ...");

                    // A round does work only while Status is Programming. Any other status, such
                    // as Querying, makes the remaining rounds do nothing.
                    for (var t = 0; t < 6; t++)
                    {
                        if (station.Status == Station.StatusE.Success)
                        {
                            IsFinished = true;
                            return;
                        }
                        if (station.Status == Station.StatusE.Programming)
                        {
                            Log.Debug(string.Format("--- writing addresses, port, Desc, CallNr, Password & Color  to {0} (IP={1})---", station.MacAddress, station.IPAddressOld));

                            station.ProgramRetryCount = t;

                            // Every builder gets IPLibrary.SendRawEther as its last argument, and
                            // every packet is sent right after it is built.
                            var paket = IPPackets.BuildSetAddressesUdpPacket(macAddress, Station.StringToMac(station.MacAddress), ipAddress, Station.StringToIP(station.IPAddressOld), newIP, newSubnetMask, newRouterIP, newCentralIP, newFallbackIP, newFallbackPort, newFallbackIP3, newFallbackPort3, IPLibrary.SendRawEther);
                            IPLibrary.SendPacket(pcap, paket, "set address");

                            paket = IPPackets.BuildSetPortUdpPacket(macAddress, Station.StringToMac(station.MacAddress), ipAddress, Station.StringToIP(station.IPAddressOld), newFirstPort, newSpeedDuplex, newEnableDHCP, newDynamicLogin, newGarpUpDownlinks, newVlanTag, newBootSIP, IPLibrary.SendRawEther );
                            IPLibrary.SendPacket(pcap, paket, "set port");

                            paket = IPPackets.BuildSetSNMPUdpPacket(macAddress, Station.StringToMac(station.MacAddress), ipAddress, Station.StringToIP(station.IPAddressOld), snmpOnOff, snmpIp, snmpSubnetMask, snmpTrapIP1, snmpTrapPort1, snmpTrapIP2, snmpTrapPort2, IPLibrary.SendRawEther);
                            IPLibrary.SendPacket(pcap, paket, "set snmp");

                            // UnicodeEncoding gives UTF-16 little-endian, two bytes per character.
                            // A null Description or CallNr throws here, and the outer catch ends
                            // the method.
                            paket = IPPackets.BuildWriteInfoPacket(macAddress, Station.StringToMac(station.MacAddress), ipAddress, Station.StringToIP(station.IPAddressOld), IPPackets.InfoType.Description, new UnicodeEncoding().GetBytes(station.Description), IPLibrary.SendRawEther);
                            IPLibrary.SendPacket(pcap, paket, "set description");

                            paket = IPPackets.BuildWriteInfoPacket(macAddress, Station.StringToMac(station.MacAddress), ipAddress, Station.StringToIP(station.IPAddressOld), IPPackets.InfoType.CallNr, new UnicodeEncoding().GetBytes(station.CallNr), IPLibrary.SendRawEther);
                            IPLibrary.SendPacket(pcap, paket, "set callnr");

                            // Only R, G and B are sent and alpha is dropped, so MarkColor
                            // 0xFF102030 becomes {0x10, 0x20, 0x30}.
                            var col = Color.FromArgb(station.MarkColor);

                            paket = IPPackets.BuildWriteInfoPacket(macAddress, Station.StringToMac(station.MacAddress), ipAddress, Station.StringToIP(station.IPAddressOld), IPPackets.InfoType.Color, new[] { col.R, col.G, col.B }, IPLibrary.SendRawEther);
                            IPLibrary.SendPacket(pcap, paket, "set color");

                            if (station.HostName != null)
                            {
                                // The host name is cut to at most 64 characters and ASCII-encoded,
                                // with non-ASCII characters becoming '?'. A null HostName skips
                                // this packet.
                                paket = IPPackets.BuildWriteInfoPacket(macAddress, Station.StringToMac(station.MacAddress), ipAddress, Station.StringToIP(station.IPAddressOld), IPPackets.InfoType.HostName, new ASCIIEncoding().GetBytes(station.HostName.Substring(0, Math.Min(station.HostName.Length, 64))), IPLibrary.SendRawEther);
                                IPLibrary.SendPacket(pcap, paket, "set hostname");
                            }

                            // A 38-byte layout: bytes 0–5 hold the first six bytes of
                            // LogonHashCode, and bytes 6–37 hold up to 32 ASCII characters of the
                            // user name. For user "admin", bytes 6–10 hold the name and bytes
                            // 11–37 stay zero.
                            byte[] credentials = new byte[38];
                            if (!string.IsNullOrEmpty(station.LogonUserName))
                            {
                                
                                // LogonHashCode must hold at least six bytes, or Array.Copy throws
                                // and the method ends through the catch.
                                Array.Copy(station.LogonHashCode, 0, credentials, 0, 6);
                                int length = Math.Min(station.LogonUserName.Length, 32);
                                Array.Copy(new ASCIIEncoding().GetBytes(station.LogonUserName.Substring(0, length)), 0, credentials, 6, length);
                            }
                            else
                            {
                                // Clears the block so that the device gets 38 zero bytes when no
                                // user name is set.
                                for (int i = 0; i < credentials.Length; i++)
                                {
                                    credentials[i] = 0;
                                }
                            }
                            paket = IPPackets.BuildWriteInfoPacket(macAddress, Station.StringToMac(station.MacAddress), ipAddress, Station.StringToIP(station.IPAddressOld), IPPackets.InfoType.Credentials, credentials, IPLibrary.SendRawEther);
                            IPLibrary.SendPacket(pcap, paket, "set credentials");

                            // Only WI_BS and WI_CO cards get the 10-byte RFPI block, with five
                            // bytes from RFPI0 followed by five from RFPI1. Each array must hold
                            // at least five bytes.
                            if (station.CardType == IPPackets.CardType.WI_BS || station.CardType == IPPackets.CardType.WI_CO)
                            {
                                byte[] arr2 = new byte[10];
                                Array.Copy(station.RFPI0, 0, arr2, 0, 5);
                                Array.Copy(station.RFPI1, 0, arr2, 5, 5);
                                paket = IPPackets.BuildWriteInfoPacket(macAddress, Station.StringToMac(station.MacAddress), ipAddress, Station.StringToIP(station.IPAddressOld), IPPackets.InfoType.RFPI, arr2, IPLibrary.SendRawEther);
                                IPLibrary.SendPacket(pcap, paket, "set RFPI");
                            }

                            Thread.Sleep(500);

                            Log.Debug(string.Format("--- writing *program* to (IP={1}){0} ---", station.MacAddress, station.IPAddressOld));

                            string stType = "WS";
                            // Uses the delayed reboot only when the StationType name starts with
                            // "WS" and BootMode is at most 2. Every other station gets the system
                            // start packet.
                            if (station.StationType.ToString().StartsWith(stType) && station.BootMode <= 2)
                            {
                                paket = IPPackets.BuildRebootWithDelayPacket(macAddress, Station.StringToMac(station.MacAddress), ipAddress, Station.StringToIP(station.IPAddressOld), 250, IPLibrary.SendRawEther);
                            }
                            else
                            {
                                paket = IPPackets.BuildSystemStartPacket(macAddress, Station.StringToMac(station.MacAddress), ipAddress, Station.StringToIP(station.IPAddressOld), IPLibrary.SendRawEther);
                            }
                            IPLibrary.SendPacket(pcap, paket, "-->program!");

                            Thread.Sleep(4000); // wait a bit before calling QuerySettingsDo()

                            // Each round runs up to ten polls. When Status stays Programming with
                            // CheckSettings true, a round lasts about 0.5 + 4 + 10 × 2 = 24.5 s
                            // plus query time. Six such rounds come to roughly 147 s before
                            // Timeout.
                            for (var i = 0; i < 10; i++)
                            {
                                if (station.Status == Station.StatusE.Success)
                                {
                                    IsFinished = true;
                                    return;
                                }
                                // This branch runs once: it sets Status to Querying, after which
                                // neither branch matches. Later iterations and rounds do nothing
                                // unless Status becomes Success.
                                if (station.Status == Station.StatusE.Programming && station.CheckSettings == false)
                                {
                                    if (station.BootMode == 2)
                                    {
                                        // A station with BootMode 2 gets 20 s before the query;
                                        // every other boot mode gets 4 s.
                                        Thread.Sleep(20000);
                                    }
                                    else
                                    {
                                        Thread.Sleep(4000); // wait a bit before calling QuerySettingsDo()
                                    }
                                    IPLibrary.QuerySettingsDo(pcap, station, macAddress, ipAddress);
                                    station.Status = Station.StatusE.Querying;
                                    FireStatusCallback(callbackDelegate);
                                }
                                else if (station.Status == Station.StatusE.Programming)
                                {
                                    Log.Debug(string.Format("--- attempt #{0}: {1} (IP={2})---", i, station.MacAddress, station.IPAddress));

                                    Thread.Sleep(2000); // wait a bit before calling QuerySettingsDo()
                                    // The static QueryRuntimeInfoEnabled flag is set to false for
                                    // this query and to true after it, whatever its earlier value
                                    // was.
                                    IPLibrary.QueryRuntimeInfoEnabled = false;
                                    IPLibrary.QuerySettingsDo(pcap, station, macAddress, ipAddress);
                                    IPLibrary.QueryRuntimeInfoEnabled = true;
                                    FireStatusCallback(callbackDelegate);
                                }
                            }
                        }
                    }
                    // Only Programming becomes Timeout. A station left in Querying or any other
                    // status keeps that status.
                    if (station.Status == Station.StatusE.Programming)
                    {
                        station.Status = Station.StatusE.Timeout;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception is logged and leaves station.Status as it was.
                Log.Error("Exception in IPCommunication: " + ex);
                IsFinished = true;
            }
            // Runs after both normal completion and the catch, so a finished or failed run always
            // reports finished.
            IsFinished = true;
        }
    }
}
