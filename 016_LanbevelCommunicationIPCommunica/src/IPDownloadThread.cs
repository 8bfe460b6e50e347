namespace Lanbevel.Communication.IPCommunication
{
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Threading;
    using log4net.Util;
    using Lanbevel.Communication.WinPcap;

    /// <summary>
    /// Performs firmware downloads and related commands to a set of stations.
    /// </summary>
    public class IPDownloadThread
    {
        /// <summary>
        /// The logger of this class.
        /// </summary>
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The packet capture driver to use.
        /// </summary>
        private dotnetWinpCap pcap;

        /// <summary>
        /// The ip packet library to use.
        /// </summary>
        private IPLibrary ipLib;

        /// <summary>
        /// The station currently being downloaded.
        /// </summary>
        private Station currentStation;

        /// <summary>
        /// The stations to download.
        /// </summary>
        private Station[] ipStations;

        /// <summary>
        /// The callback method.
        /// </summary>
        private Callback callbackDelegate;

        /// <summary>
        /// My mac address.
        /// </summary>
        private byte[] macAddress;

        /// <summary>
        /// The ip of the local interface.
        /// </summary>
        private byte[] ipAddress;

        /// <summary>
        /// The object containing the downloading data.
        /// </summary>
        private Download download;

        /// <summary>
        /// The lock object used to wait for a download reply.
        /// </summary>
        private WaitForDownloadReplyLockObject waitForDownloadReplyLockObject;

        /// <summary>
        /// Initializes a new instance of the <see cref="IPDownloadThread"/> class.
        /// </summary>
        /// <param name="pcap">the packet capture driver to use</param>
        /// <param name="ipLib">the ip packet library  to use</param>
        /// <param name="myMac">my mac address to be used</param>
        /// <param name="myIP">the ip of the local interface to use</param>
        /// <param name="ipStations">the ip addresses to download</param>
        /// <param name="callbackDelegate">A callback method</param>
        /// <param name="download">the containing the downloading data</param>
        public IPDownloadThread(dotnetWinpCap pcap, IPLibrary ipLib, byte[] myMac, byte[] myIP, Station[] ipStations, Callback callbackDelegate, Download download)
        {
            this.pcap = pcap;
            this.ipLib = ipLib;
            this.ipStations = ipStations;
            this.callbackDelegate = callbackDelegate;
            this.macAddress = myMac;
            this.ipAddress = myIP;
            this.download = download;

            this.waitForDownloadReplyLockObject = new WaitForDownloadReplyLockObject();
        }

        /// <summary>
        /// Delegate that callback Methods in Download have to use.
        /// </summary>
        /// <param name="sender">not used here</param>
        /// <param name="e">passes data in form of callback arguments</param>
        public delegate void Callback(object sender, CallbackDownloadEventArgs e);

        /// <summary>
        /// Describes a delegate to get the data from the Download class.
        /// </summary>
        /// <param name="address">the starting address of the sequence</param>
        /// <param name="len">the length of the sequence</param>
        /// <returns>the data of the sequence</returns>
        public delegate byte[] GetDataDelegateType(uint address, uint len);

        /// <summary>
        /// Reports the download progress of a station to the callback.
        /// </summary>
        /// <param name="station">the remote station.</param>
        /// <param name="progress">the current progress.</param>
        /// <param name="finished">true if finished, otherwise false.</param>
        /// <param name="dltype">the downloadtype</param>
        public void OnDownloadCallback(Station station, double progress, bool finished, DownloadStationType dltype)
        {
            // The progress value is also written into the station itself, not only into the event
            // arguments.
            if (this.callbackDelegate != null)
            {
                CallbackDownloadEventArgs args = new CallbackDownloadEventArgs();
                args.Station = station;
                args.Station.DownloadProgress = progress;
                args.Progress = progress;
                args.Finished = finished;
                args.DownloadType = dltype;
                this.callbackDelegate.Invoke(null, args);
            }
        }

        /// <summary>
        /// Called to output messages for debugging.
        /// </summary>
        /// <param name="station">the remote station that sends the msg</param>
        /// <param name="message">the message to display</param>
        public void OnDebugCallback(Station station, string message)
        {
            // The message text is not passed on; the callback receives only the station.
            if (this.callbackDelegate != null)
            {
                CallbackDownloadEventArgs args = new CallbackDownloadEventArgs();
                args.Station = station;
                this.callbackDelegate(null, args);
            }
        }

        /// <summary>
        /// Downloads one by one station.
        /// </summary>
        public void DownloadMethod()
        {
            // The first pass marks the eligible stations. An ET901 below version 2.1 is excluded
            // and marked DownloadNotPossible.
            foreach (Station station in this.ipStations)
            {
                if (station != null)
                {
                    if (station.Status == Station.StatusE.Ready || station.Status == Station.StatusE.Success || station.Status == Station.StatusE.PasswordOk)
                    {
                        if (station.StationType == Station.StationTypeE.ET901 && (station.VersionDouble < 2.1))
                        {
                            station.Status = Station.StatusE.DownloadNotPossible;
                        }
                        else
                        {
                            station.Status = Station.StatusE.DownloadFirmware;
                        }
                    }
                }
            }

            // The second pass handles only stations still marked DownloadFirmware, one after
            // another.
            foreach (Station station in this.ipStations)
            {
                if (station != null && station.Status == Station.StatusE.DownloadFirmware)
                {
                    this.DownloadOneStation(station);
                }
            }

            // For read, debug and trace commands every station is reset to Ready, so the reboot
            // step below skips them.
            if (download.GetStationType() == DownloadStationType.DOWNLOAD_STATION_DECT_EPROM_READ ||
                download.GetStationType() == DownloadStationType.DOWNLOAD_STATION_DECT_ARI_EPEI_READ ||
                download.GetStationType() == DownloadStationType.DOWNLOAD_STATION_DECT_DEBUG ||
                download.GetStationType() == DownloadStationType.DOWNLOAD_STATION_BLACKFIN_SET_TRACE)
            {
                foreach (Station station in this.ipStations)
                {
                    if (station != null)
                    {
                        station.Status = Station.StatusE.Ready;
                    }
                }
            }

            this.RebootAndRequeryStations();
        }

        /// <summary>
        /// Downloads one by one station.
        /// </summary>
        /// <param name="station">The station that should be downloaded to.</param>
        public void DownloadOneStation(Station station)
        {
            this.currentStation = station;

            // The password is compared locally before any packet is sent.
            if (station.Password != station.StoredPassword)
            {
                station.Status = Station.StatusE.WrongPassword;
                return;
            }

            // VerifyPassword may set WrongPassword on the station, and that status is checked
            // right after.
            this.ipLib.VerifyPassword(station);
            if (station.Status == Station.StatusE.WrongPassword)
            {
                return;
            }

            station.Status = Station.StatusE.DownloadFirmware;
            Log.InfoFormatExt(">>> start download to {0} (IP={1}) <<<", station.MacAddress, station.IPAddress);

            // send data to the uC first
            byte[] ipData = null;
            if (download.GetStationType() == DownloadStationType.DOWNLOAD_STATION_BLACKFIN)
            {
                // The first byte is the command. ET, DECT and EPEI-write set ipData, which is what
                // starts the block loop below.
                ipData = this.SendDataStationState(station, new byte[] { 0x50, 0, 0, 0, 0 }, 4000);
            }

            if (DownloadStationType.DOWNLOAD_STATION_DECT_ARI_EPEI_WRITE == download.GetStationType())
            {
                // Only the first EEPROM byte is sent, so the EEPROM data must be set and
                // non-empty, or the index throws.
                byte[] eepromData = new GetDataDelegateType(download.GetDataEEPROM)(0x00000000, 0x00000001);
                ipData = this.SendDataStationState(station, new byte[] { 0xe0, eepromData[0], 0x00, 0x00, 0x00 }, 4000);
            }

            if (DownloadStationType.DOWNLOAD_STATION_DECT == download.GetStationType())
            {
                byte[] downloadData = new byte[] { 0xa0, 0x00, 0x00, 0x00, 0x00 };
                byte module = (byte)download.GetDectModule();
                downloadData[1] = module;
                ipData = this.SendDataStationState(station, downloadData, 4000);
            }

            if ((DownloadStationType.DOWNLOAD_STATION_DECT_EPROM_WRITE == download.GetStationType()) || (DownloadStationType.DOWNLOAD_STATION_DECT_EPROM_READ == download.GetStationType()))
            {
                // Up to 0x80 bytes are sent after a 6-byte header; byte 1 holds the actual length.
                byte[] eepromData = new GetDataDelegateType(download.GetDataEEPROM)(0x00000000, 0x00000080);
                byte[] eepromDectData = new byte[eepromData.Length + 6];
                Array.Copy(eepromData, 0, eepromDectData, 6, eepromData.Length);
                eepromDectData[0] = download.GetStationType() == DownloadStationType.DOWNLOAD_STATION_DECT_EPROM_WRITE ? (byte)0xb0 : (byte)0xb1; // Command DECT_EPROM_WRITE;
                eepromDectData[1] = (byte)(eepromData.Length);
                eepromDectData[4] = (byte)download.GetDectModule(); // Single DECT module selected;
                eepromDectData[2] = 0x00; // unused;
                eepromDectData[3] = 0x00; // unused;
                eepromDectData[5] = 0x00; // unused;
                ipData = this.SendDataStationState(station, eepromDectData, 4000);
                if (ipData != null)
                {
                    Console.WriteLine("Access DECT EEPROM.\n");
                }

                return;
            }

            if (DownloadStationType.DOWNLOAD_STATION_DECT_DEBUG == download.GetStationType())
            {
                byte[] dbgData = new byte[] { 0xf0, 0x00, 0x00, 0x00, 0x00 };
                byte module = (byte)download.GetDectModule();
                byte active = download.GetDectDebug() ? (byte)1 : (byte)0;
                // The module number sits in the low bits and the active flag in bit 3: module 2
                // active gives 10.
                dbgData[1] = (byte)(module + (8 * active));
                ipData = this.SendDataStationState(station, dbgData, 4000);
                if (ipData != null)
                {
                    Console.WriteLine("Init DECT DEBUG!\n");
                }

                return;
            }

            if (DownloadStationType.DOWNLOAD_STATION_BLACKFIN_SET_TRACE == download.GetStationType())
            {
                byte[] dbgData = new byte[] { 0xf5, 0x00, 0x00, 0x00, 0x00 };
                dbgData[1] = download.GetBfinTrace() ? (byte)1 : (byte)0;
                ipData = this.SendDataStationState(station, dbgData, 4000);
                if (ipData != null)
                {
                    Console.WriteLine("Init Bfin Trace!\n");
                }

                return;
            }

            if (DownloadStationType.DOWNLOAD_STATION_DECT_ARI_EPEI_READ == download.GetStationType())
            {
                // Only the low byte of MaxAddress is sent as the parameter.
                byte[] eepromDectData = new byte[] { 0xe2, (byte)download.MaxAddress, 0x00, 0x00, 0x00 };
                ipData = this.SendDataStationState(station, eepromDectData, 4000);
                if (ipData != null)
                {
                    Console.WriteLine("DECT_ARI_EPEI_READ.\n");
                }

                return;
            }

            if (DownloadStationType.DOWNLOAD_STATION_BLACKFIN_SET_MAC == download.GetStationType())
            {
                byte[] macData = new GetDataDelegateType(download.GetDataEEPROM)(0x00000000, 0x00000006);
                byte[] macDectData = new byte[macData.Length + 6];
                Array.Copy(macData, 0, macDectData, 6, macData.Length);
                macDectData[0] = 0xc0; // Command SET_MAC_ADR;
                macDectData[1] = (byte)(macData.Length);
                macDectData[2] = 0x00; // unused;
                macDectData[3] = 0x00; // unused;
                macDectData[4] = 0x00; // unused;
                macDectData[5] = 0x00; // unused;
                ipData = this.SendDataStationState(station, macDectData, 4000);
                if (ipData != null)
                {
                    Console.WriteLine("Write SET MAC.\n");
                }

                return;
            }

            if (ipData != null)
            {
                // send data to the uC first
                this.OnDownloadCallback(station, 0, false, download.GetStationType());

                Log.DebugFormatExt(">>> dl:START sending data to {0} (IP={1})", station.MacAddress, station.IPAddress);

                // MemAddr info is in Quadword (2 Bytes)
                uint memAddress = ((uint)ipData[46] << 24) + ((uint)ipData[47] << 16) + ((uint)ipData[48] << 8) + (uint)ipData[49];
                double lastReportedProgress = 0.0;
                // The station's reply drives progress. A null reply ends the download of this
                // station.
                while (memAddress <= download.MaxAddress)
                {
                    // no MemAddr multiplication necessary, because we have a byte stream here.
                    double progress = (double)memAddress / (double)download.MaxAddress;

                    // Callback to let the application indicate progress.
                    if ((progress - lastReportedProgress) > 0.05)
                    {
                        this.OnDownloadCallback(station, progress, false, download.GetStationType());
                        lastReportedProgress = progress;
                    }

                    byte[] data;
                    if (download.GetStationType() == DownloadStationType.DOWNLOAD_STATION_DECT)
                    {
                        // Blocks are 128 bytes and may be shorter or empty near the end of the
                        // data.
                        data = download.GetDataBin(memAddress, 128);
                    }
                    else
                    {
                        data = download.GetData(memAddress, 128);
                    }

                    // add the 6 byte download header: command, length and 32 bit address
                    byte[] dltEtData = new byte[data.Length + 6];
                    Array.Copy(data, 0, dltEtData, 6, data.Length);
                    dltEtData[0] = 0x90; // Command DOWNLOAD_SEND_DATA;
                    dltEtData[1] = (byte)(data.Length);
                    dltEtData[2] = (byte)((memAddress >> 24) & 0xff);
                    dltEtData[3] = (byte)((memAddress >> 16) & 0xff);
                    dltEtData[4] = (byte)((memAddress >> 8) & 0xff);
                    dltEtData[5] = (byte)(memAddress & 0xff);

                    ipData = this.SendDataStationState(station, dltEtData, 1500);

                    if (ipData != null)
                    {
                        memAddress = ((uint)ipData[46] << 24) + ((uint)ipData[47] << 16) + ((uint)ipData[48] << 8) + (uint)ipData[49];
                    }
                    else
                    {
                        return;
                    }
                }

                this.OnDownloadCallback(station, 1.0, true, download.GetStationType());
            }

            // These card types report their internal progress through the station; the loop polls
            // every 200 ms until that value goes negative.
            if (station.CardType == IPPackets.CardType.WI_BS || station.CardType == IPPackets.CardType.WI_CO || station.CardType == IPPackets.CardType.WI_0x4E_RESERVED)
            {
                station.Status = Station.StatusE.DownloadWIInternal;
                station.DownloadProgressWIInternal = 0;
                while (station.DownloadProgressWIInternal >= 0)
                {
                    station.DownloadProgress = (double)station.DownloadProgressWIInternal / (double)download.MaxAddress;
                    this.OnDownloadCallback(station, station.DownloadProgress, false, download.GetStationType());
                    Thread.Sleep(200);
                }
            }
        }

        /// <summary>
        /// Handles a download reply of the library and wakes up the waiting sender.
        /// </summary>
        /// <param name="sender">not used here</param>
        /// <param name="e">data to be passed to the download</param>
        public void IPLibrary_DownloadReply(object sender, DownloadReplyEventArgs e)
        {
            // Replies are matched by MAC address, so a reply from any other station is ignored.
            if (this.waitForDownloadReplyLockObject.Station != null && this.waitForDownloadReplyLockObject.Station.MacAddress == e.Station.MacAddress)
            {
                lock (this.waitForDownloadReplyLockObject)
                {
                    this.waitForDownloadReplyLockObject.Data = e.Data;
                    Monitor.Pulse(this.waitForDownloadReplyLockObject);
                }
            }
        }

        /// <summary>
        /// Actually sends the data to the station and wait for a reply.
        /// </summary>
        /// <param name="data">data to send as ip packet</param>
        /// <param name="timeout">timeout to exceed for waiting for a receive of data</param>
        /// <returns>the data retrieved from the remote ip station</returns>
        private byte[] SendDataAndWaitForReply(byte[] data, int timeout)
        {
            byte[] ipPacket = IPPackets.BuildDownloadPacket(this.macAddress, Station.StringToMac(this.currentStation.MacAddress), this.ipAddress, Station.StringToIP(this.currentStation.IPAddressOld), data, IPLibrary.SendRawEther);

            // The handler is subscribed inside the lock before sending. A reply that arrives early
            // waits for the lock, which Monitor.Wait releases, so the pulse cannot be missed.
            lock (this.waitForDownloadReplyLockObject)
            {
                this.waitForDownloadReplyLockObject.Station = this.currentStation;
                this.waitForDownloadReplyLockObject.Data = null;
                IPLibrary.DownloadReply += this.IPLibrary_DownloadReply;

                IPLibrary.SendPacket(this.pcap, ipPacket, "download reply");

                // wait up to timeout miliseconds for the reply
                Monitor.Wait(this.waitForDownloadReplyLockObject, timeout);

                // The handler is removed after every exchange, so a late reply cannot overwrite
                // the data of the next request.
                IPLibrary.DownloadReply -= this.IPLibrary_DownloadReply;

                if (this.waitForDownloadReplyLockObject.Data == null)
                {
                    return null; // timeout
                }

                return this.waitForDownloadReplyLockObject.Data;
            }
        }

        /// <summary>
        /// Sends whole data block to station IP.
        /// </summary>
        /// <param name="station">the station as a decoded IP address.</param>
        /// <param name="data">additional data to send to Callback of the specified station.</param>
        /// <param name="timeout">the timeout to use while waiting for a complete transaction.</param>
        /// <returns>the data that came from the station.</returns>
        private byte[] SendDataStationState(Station station, byte[] data, int timeout)
        {
            byte[] ipData;
            int tries = 0;
            // There are at most 7 sends in total: the first one plus 6 retries, each waiting for
            // the full timeout.
            while ((ipData = this.SendDataAndWaitForReply(data, timeout)) == null && tries < 6)
            {
                Log.DebugFormatExt(">>> dl:TIMEOUT#{2} from {0} (IP={1})", station.MacAddress, station.IPAddress, tries);
                tries++;
            }

            if (ipData == null)
            {
                Log.DebugFormatExt(">>> dl1:TIMEOUT-limit exceeded; giving up... from {0} (IP={1})", station.MacAddress, station.IPAddress);
                station.Status = Station.StatusE.Timeout;
                return null;
            }

            // a reply carries the status byte at offset 44 and the 32 bit memory address at offsets 46..49
            if (ipData.Length < 50)
            {
                station.Status = Station.StatusE.DownloadFailed;
                return null;
            }

            switch (ipData[44])
            {
                case 0x01:
                    {
                        station.Status = Station.StatusE.DownloadFailed;
                        return null;
                    }

                case 0x02:
                    {
                        station.Status = Station.StatusE.DownloadFailedWrongSubtype;
                        return null;
                    }

                case 0xFF:
                    {
                        station.Status = Station.StatusE.DownloadFailedBoxOnline;
                        return null;
                    }

                // Both 0x90 and any unlisted status value are accepted as a valid reply.
                case 0x90: // right Answer
                    {
                        break;
                    }

                default:
                    {
                        break;
                    }
            }

            return ipData;
        }

        /// <summary>
        /// Reboot the station.
        /// </summary>
        private void RebootAndRequeryStations()
        {
            foreach (Station station in this.ipStations)
            {
                lock (this)
                {
                    if (station != null)
                    {
                        if (station.Status == Station.StatusE.DownloadFirmware || station.Status == Station.StatusE.DownloadWIInternal)
                        {
                            // reboot Stations
                            byte[] ipData = IPPackets.BuildRebootWithDelayPacket(this.macAddress, Station.StringToMac(station.MacAddress), this.ipAddress, Station.StringToIP(station.IPAddressOld), 500, IPLibrary.SendRawEther);
                            IPLibrary.SendPacket(this.pcap, ipData, "reboot");
                            station.Status = Station.StatusE.Rebooting;
                        }
                    }
                }
            }

            // Waits 7 s for the reboots, then queries in 15 rounds 2 s apart, about 30 s in total.
            Thread.Sleep(7000);

            for (int t = 0; t < 15; t++)
            {
                // requery Stations
                foreach (Station station in this.ipStations)
                {
                    if (station != null)
                    {
                        if ((station.Status == Station.StatusE.Rebooting) || (station.Status == Station.StatusE.QueryingFailed))
                        {
                            IPLibrary.QuerySettingsDo(this.pcap, station, this.macAddress, this.ipAddress);
                        }
                    }
                }

                Thread.Sleep(2000);
            }

            // Stations that still have not answered after all rounds end up marked QueryingFailed.
            foreach (Station station in this.ipStations)
            {
                if (station != null)
                {
                    if ((station.Status == Station.StatusE.Rebooting) || (station.Status == Station.StatusE.QueryingFailed))
                    {
                        station.Status = Station.StatusE.QueryingFailed;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Lock object holding the station and the data of an awaited download reply.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed.")]
    internal class WaitForDownloadReplyLockObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WaitForDownloadReplyLockObject"/> class.
        /// </summary>
        public WaitForDownloadReplyLockObject()
        {
            this.Data = null;
        }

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
