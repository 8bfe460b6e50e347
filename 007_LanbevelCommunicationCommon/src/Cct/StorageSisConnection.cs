/*
 * Keeps the parsed state of connected SIS masters from CCT data lines, with one entry per master
 * serial number. Each incoming line goes to StorageSisConnection.AddLine, which first hands it to
 * the DataContainer base. It then reads a fixed header through LineReader with one shared offset
 * and, by the header's tag, parses master, version or connection details into properties.
 * StorageSisConnections collects these objects, skipping exact duplicates, merging data for a
 * serial number it already holds, and exposing the one marked as current. Parse failures are
 * logged and swallowed at each step, so properties can be left partly updated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Defines;
using Lanbevel.Communication.Common.Utils;
using log4net;

namespace Lanbevel.Communication.Common.Cct
{
    /// <summary>
    /// At most one entry per SisMasterSerialNr is kept by Add. Add hides List.Add rather than
    /// overriding it, so the rule holds only for calls made through a StorageSisConnections
    /// reference.
    /// </summary>
    public class StorageSisConnections : List<StorageSisConnection>
    {
        public StorageSisConnections()
        {
            CurrentSisConnection = null;
        }

        public StorageSisConnection CurrentSisConnection { get; set; }

        /// <summary>
        /// Requires CurrentSisConnection to be set; when it is null this throws
        /// NullReferenceException. The uint serial number is widened to ulong.
        /// </summary>
        public ulong GetCurrentSisMasterSerialNr()
        {
            return CurrentSisConnection.SisMasterSerialNr;
        }

        /// <summary>
        /// The scan stops at the first entry that either equals the new one in every compared
        /// field, in which case nothing changes, or has the same serial number. In the second case
        /// only that entry's Data is replaced, and its parsed properties stay as they were.
        /// </summary>
        public void Add(StorageSisConnection sisConnectionData)
        {
            foreach (StorageSisConnection storage in this)
            {
                if (storage.CompareTo(sisConnectionData) == 0)
                {
                    // zeile ist genauso vorhanden
                    return;
                }

                if (storage.SisMasterSerialNr.CompareTo(sisConnectionData.SisMasterSerialNr) == 0)
                {
                    // zeile mit gleicher Seriennummer noch nicht fhandeln, eigentlich kommt diese
                    // nur einmal pro CCT vor, hier wird die vorhandene überschrieben und ersetzt
                    storage.Data = sisConnectionData.Data;
                    return;
                }
            }

            // Reached only when no existing entry shares the serial number.
            base.Add(sisConnectionData);
        }
    }

    /// <summary>
    /// Properties mirror the header and body fields of SIS data lines. Most setters are internal,
    /// so outside this assembly the values change only through parsing, Reset or Clone.
    /// </summary>
    public class StorageSisConnection : DataContainer, IComparable<StorageSisConnection>
    {
        private static ILog logger = LogManager.GetLogger(typeof(StorageSisConnection));
        /// <summary>
        /// Prefix of the package entry that carries the SIS version; ParseSisVersion strips it.
        /// </summary>
        private static string lanbevelSisPackage = "lanbevel-sis=";

        public StorageSisConnection()
        {
            Reset();
        }

        public StorageSisConnection(uint sisMasterSerialNr)
        {
            Reset();
            SisMasterSerialNr = sisMasterSerialNr;
        }

        /// <summary>
        /// Only the number of isNr is copied, into the ISNr object created by Reset, so this
        /// instance does not keep the caller's object.
        /// </summary>
        public StorageSisConnection(uint sisMasterSerialNr, IISNr isNr)
        {
            Reset();
            SisMasterSerialNr = sisMasterSerialNr;
            IsNr.Number = isNr.Number;
        }

        [DefaultValue("")]
        public string SisVersion { get; internal set; }

        [DefaultValue(SisPlatforms.Unknown)]
        public SisPlatforms SisPlatform { get; internal set; }

        [DefaultValue(0)]
        public DataLineTag Tag { get; internal set; }

        public Address Address { get; internal set; }

        [DefaultValue(0)]
        public ushort Length { get; internal set; }

        [DefaultValue(0)]
        public byte PassNr { get; internal set; }

        public ISNr IsNr { get; internal set; }

        [DefaultValue(0)]
        public uint SisMasterSerialNr { get; internal set; }

        [DefaultValue(0)]
        public byte TextEncoding { get; internal set; }

        [DefaultValue(0)]
        public byte Reserved01 { get; internal set; }

        [DefaultValue(0)]
        public byte Flags { get; internal set; }

        [DefaultValue(false)]
        public bool ForceIcxConnection { get; set; }

        [DefaultValue("")]
        public string Hostname { get; internal set; }

        public List<byte> ServerIds { get; internal set; }

        [DefaultValue(0)]
        public ushort SshPort { get; internal set; }

        public StorageSisNetworkInterfaces NetworkInterfaces { get; internal set; }

        public ConnectionDetailsServer LastWorkingSshConnection { get; set; }

        /// <summary>
        /// Existing Address, IsNr and NetworkInterfaces objects are reset in place rather than
        /// replaced, so a clone sharing them sees the reset too. ServerIds keeps its length with
        /// every entry set to 0, while a newly created list starts empty with capacity 10.
        /// Hostname, Flags, ForceIcxConnection and LastWorkingSshConnection are left unchanged.
        /// Exceptions are logged, not thrown.
        /// </summary>
        public void Reset()
        {
            try
            {
                SisVersion = string.Empty;
                if (this.Address == null)
                {
                    this.Address = new Address(0x00, 0x00);
                }
                this.Address.Reset();

                if (this.IsNr == null)
                {
                    IsNr = new ISNr(0x00);
                }
                this.IsNr.Number = 0x00;

                if (this.NetworkInterfaces == null)
                {
                    this.NetworkInterfaces = new StorageSisNetworkInterfaces();
                }
                this.NetworkInterfaces.Reset();

                if (ServerIds == null)
                {
                    ServerIds = new List<byte>(10);
                }
                for (int cnt = 0; cnt < this.ServerIds.Count; cnt++)
                {
                    this.ServerIds[cnt] = 0x00;
                }

                SisPlatform = SisPlatforms.Unsupported;
                Tag = DataLineTag.Unknown;
                Length = 0x0000;
                PassNr = 0x00;
                SisMasterSerialNr = 0;
                TextEncoding = 0x00;
                Reserved01 = 0x00;
                SshPort = 0x0000;
            }
            catch (Exception e)
            {
                logger.Error("Exception in StorageSisConnection.Reset: ", e);
            }
        }

        /// <summary>
        /// The header is read from the start of the line with one running offset, and the tag then
        /// selects the body parser, which continues where the header stopped. Any other tag leaves
        /// only the header fields updated. ParseHeader swallows its own exceptions, so the switch
        /// uses whatever Tag was set before a failure.
        /// </summary>
        public override void AddLine(string line)
        {
            try
            {
                base.AddLine(line);
                int offset = 0;
                this.ParseHeader(line, ref offset);

                switch (Tag)
                {
                    case DataLineTag.SISMaster:
                        this.ParseSisMaster(line, ref offset);
                        break;

                    case DataLineTag.SISVersion:
                        this.ParseSisVersion(line, ref offset);
                        break;

                    case DataLineTag.SISCON:
                        this.ParseSisConnection(line, ref offset);
                        break;
                }
            }
            catch (Exception e)
            {
                logger.Error("Exception in StorageSisConnection.AddLine: ", e);
            }
        }

        /// <summary>
        /// The platform is stored even when no line gets updated. The key built from IsNr, Address,
        /// Tag and serial number selects the stored data line, and
        /// DataLineSisConnectionData.UpdateLine rewrites it from this object; its result is
        /// returned. The method returns false when no line, or a null line, is stored under that
        /// key.
        /// </summary>
        public bool UpdateSisConnectionLine(uint sisMasterNr, SisPlatforms sisPlatform)
        {
            SisPlatform = sisPlatform;

            uint key = GetKey(this.IsNr, this.Address, this.Tag, this.SisMasterSerialNr);

            StorageData sd = null;
            if (Data.TryGetValue(key, out sd) && sd != null)
            {
                DataLineSisConnectionData dataline = new DataLineSisConnectionData();
                return dataline.UpdateLine(sd, this);
            }

            return false;
        }

        /// <summary>
        /// Writes one Info entry for the connection, then one per network interface, followed by
        /// one per IP address of that interface.
        /// </summary>
        public void DumpToProtocolFile()
        {
            logger.InfoFormat(
                "SisConnection: SIS Platform: {0}; SIS version: {1}; Serial number: {2}; SSH-Port: {3}; Hostname: {4}; Anzahl NW-Schnittstellen: {5}"
                , this.SisPlatform
                , this.SisVersion
                , this.SisMasterSerialNr
                , this.SshPort
                , this.Hostname
                , this.NetworkInterfaces.Count);

            for (int cnt = 0; cnt < this.NetworkInterfaces.Count; cnt++)
            {
                logger.InfoFormat(
                    "SisConnection\": NW-Schnittstelle {0}: Name: {1}; Konfigurierbar: {2}; Outbound: {3}; Anzahl IP-Adressen: {4}"
                    , cnt
                    , this.NetworkInterfaces[cnt].Name
                    , this.NetworkInterfaces[cnt].IsConfigurable
                    , this.NetworkInterfaces[cnt].IsOutbound
                    , this.NetworkInterfaces[cnt].IpAddresses.Count);

                for (int cnt2 = 0; cnt2 < this.NetworkInterfaces[cnt].IpAddresses.Count; cnt2++)
                {
                    logger.InfoFormat(
                        "SisConnection\":       IP-Adresse {0}: Typ: {1}; CIDR Netmask: {2}; IP-Adresse: {3}"
                        , cnt2
                        , this.NetworkInterfaces[cnt].IpAddresses[cnt2].Type
                        , this.NetworkInterfaces[cnt].IpAddresses[cnt2].CidrNetmask
                        , this.NetworkInterfaces[cnt].IpAddresses[cnt2].IpAddress);
                }
            }
        }

        /// <summary>
        /// Value properties are copied, but NetworkInterfaces, ServerIds, Address and IsNr are
        /// assigned by reference, so the clone shares those objects. ParseHeader writes Address and
        /// IsNr in place, so parsing on either object changes both. The parse methods replace
        /// ServerIds and NetworkInterfaces with new objects, which leaves a clone's copies
        /// untouched. Returns null after a logged exception.
        /// </summary>
        public override System.Object Clone()
        {
            try
            {
                StorageSisConnection newStorage = new StorageSisConnection();
                newStorage.SisVersion = this.SisVersion;
                newStorage.SisPlatform = SisPlatform;
                newStorage.NetworkInterfaces = this.NetworkInterfaces;
                newStorage.ServerIds = this.ServerIds;
                newStorage.Tag = this.Tag;
                newStorage.Address = this.Address;
                newStorage.Length = this.Length;
                newStorage.PassNr = this.PassNr;
                newStorage.IsNr = this.IsNr;
                newStorage.SisMasterSerialNr = this.SisMasterSerialNr;
                newStorage.TextEncoding = this.TextEncoding;
                newStorage.SshPort = this.SshPort;
                newStorage.Reserved01 = this.Reserved01;

                CloneData(newStorage);

                return newStorage;
            }
            catch (Exception e)
            {
                logger.Error("Exception in StorageSisConnection.Clone: ", e);
            }

            return null;
        }

        /// <summary>
        /// Compares field by field, lexicographically: the base container first, then version,
        /// platform, header fields, flags, hostname, the server ID list, SSH port and finally the
        /// network interfaces. The first non-zero result decides. ForceIcxConnection and
        /// LastWorkingSshConnection are not compared. Each step runs only while result is 0, so any
        /// exception is logged and 0 is returned.
        /// </summary>
        public int CompareTo(StorageSisConnection other)
        {
            int result = 0;

            try
            {
                result = base.CompareTo(other);

                if (result == 0)
            {
                    result = this.SisVersion.CompareTo(other.SisVersion);
                    if (result == 0)
                {
                        result = this.SisPlatform.CompareTo(other.SisPlatform);
                        if (result == 0)
                        {
                            result = this.Tag.CompareTo(other.Tag);
                            if (result == 0)
                            {
                                result = this.Address.CompareTo(other.Address);
                                if (result == 0)
                                {
                                    result = this.Length.CompareTo(other.Length);
                                    if (result == 0)
                                    {
                                        result = this.PassNr.CompareTo(other.PassNr);
                                        if (result == 0)
                                        {
                                            result = this.IsNr.CompareTo(other.IsNr);
                                            if (result == 0)
                            {
                                                result = this.SisMasterSerialNr.CompareTo(other.SisMasterSerialNr);
                                                if (result == 0)
                                {
                                                    result = this.TextEncoding.CompareTo(other.TextEncoding);
                                                    if (result == 0)
                                {
                                                        result = this.Reserved01.CompareTo(other.Reserved01);
                                                        if (result == 0)
                                    {
                                                            result = this.Flags.CompareTo(other.Flags);
                                                            if (result == 0)
                                        {
                                                                result = this.Hostname.CompareTo(other.Hostname);
                                                                if (result == 0)
                                            {
                                                                    // A shorter server ID list sorts first. With equal
                                                                    // counts, the first differing byte decides, and
                                                                    // indexing other.ServerIds by i stays in range.
                                                                    result = this.ServerIds.Count.CompareTo(other.ServerIds.Count);
                                                                    if (result == 0)
                                                {
                                                                        for (int i = 0; i < this.ServerIds.Count; i++)
                                                    {
                                                                            result = this.ServerIds[i].CompareTo(other.ServerIds[i]);
                                                                            if (result != 0)
                                                        {
                                                                                break;
                                                        }
                                                    }

                                                                        if (result == 0)
                                                    {
                                                                            result = this.SshPort.CompareTo(other.SshPort);

                                                                            if (result == 0)
                                                        {
                                                                result = this.NetworkInterfaces.CompareTo(other.NetworkInterfaces);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                            }
                        }
                    }
                }
            }
            }
            }
            catch (Exception e)
            {
                logger.Error("Exception in StorageSisConnection.CompareTo: ", e);
            }

            return result;
        }

        #region private methods

        /// <summary>
        /// Reads the header in line order: tag, address, a length word, pass number, IS number,
        /// master serial number, text encoding and a reserved byte. Each call advances offset past
        /// what it consumed, so the order must match the line layout, because every later field is
        /// read at the offset the earlier reads left. Address and IsNr are written in place.
        /// </summary>
        private void ParseHeader(string line, ref int offset)
        {
            try
            {
                this.Tag = (DataLineTag)LineReader.ReadByte(line, ref offset);
                this.Address.Number = LineReader.ReadByte(line, ref offset);
                this.Length = LineReader.ReadWord(line, ref offset);
                this.PassNr = LineReader.ReadByte(line, ref offset);
                this.IsNr.Number = LineReader.ReadByte(line, ref offset);
                this.SisMasterSerialNr = LineReader.ReadSerialNumber(line, ref offset);
                this.TextEncoding = LineReader.ReadByte(line, ref offset);
                this.Reserved01 = LineReader.ReadByte(line, ref offset);

                logger.InfoFormat("Method \"StorageSisConnection.ParseHeader\": line {0}", line);
            }
            catch (Exception e)
            {
                logger.Error("Exception in StorageSisConnection.ParseHeader: ", e);
            }
        }

        /// <summary>
        /// The body holds a flag byte, the hostname, a count and that many server ID bytes, the SSH
        /// port word, and a count followed by that many network interface records, which
        /// StorageSisNetworkInterfaces parses from the same offset.
        /// </summary>
        private void ParseSisConnection(string line, ref int offset)
        {
            try
            {
                this.Flags = LineReader.ReadByte(line, ref offset);
                // BitArray numbers bits from the least significant one, so flags[0] is bit 0:
                // Flags 0x05 sets ForceIcxConnection, and 0x04 clears it.
                BitArray flags = new BitArray(new[] { this.Flags });
                this.ForceIcxConnection = flags[0]; // zum erzwingen einer nur Best-Effort ICX verbindung.

                // The string at this position is the hostname.
                this.Hostname = LineReader.ReadString(line, ref offset);

                // A count of 0 leaves ServerIds empty; because the count is one byte, the list
                // holds at most 255 entries.
                byte serverAdapterCnt = LineReader.ReadByte(line, ref offset);
                // The list is replaced rather than refilled, so a clone that shares the old list
                // keeps its entries.
                ServerIds = new List<byte>(serverAdapterCnt);
                for (int cnt = 0; cnt < serverAdapterCnt; cnt++)
                {
                    ServerIds.Add(LineReader.ReadByte(line, ref offset));
                }

                this.SshPort = LineReader.ReadWord(line, ref offset);

                byte networkInterfaceCnt = LineReader.ReadByte(line, ref offset);
                // The old collection is replaced, not cleared, so clones that share it keep their
                // interfaces.
                this.NetworkInterfaces = new StorageSisNetworkInterfaces();
                this.NetworkInterfaces.ParseSisNetworkInterfaces(networkInterfaceCnt, line, ref offset);

                logger.InfoFormat("Method \"StorageSisConnection.ParseSisConnection\": line {0}", line);
            }
            catch (Exception e)
            {
                logger.Error("Exception in StorageSisConnection.ParseSisConnection: ", e);
            }
        }

        /// <summary>
        /// A count byte is followed by that many strings. For "lanbevel-sis=abc" the stored version
        /// is "abc"; every other entry is read only to advance the offset.
        /// </summary>
        private void ParseSisVersion(string line, ref int offset)
        {
            try
            {
                byte cnt = LineReader.ReadByte(line, ref offset);

                for (int i = 0; i < cnt; i++)
                {
                    string version = LineReader.ReadString(line, ref offset);

                    // Out of the listed package strings, only the one with the "lanbevel-sis="
                    // prefix sets SisVersion. If several match, the last one wins. If none match,
                    // the previous value is kept.
                    if (version.StartsWith(lanbevelSisPackage))
                    {
                        this.SisVersion = version.Substring(lanbevelSisPackage.Length);
                    }
                }

                logger.InfoFormat("Method \"StorageSisConnection.ParseSisVersion\": line {0}", line);
            }
            catch (Exception e)
            {
                logger.Error("Exception in StorageSisConnection.ParseSisVersion: ", e);
            }
        }

        /// <summary>
        /// A temporary StorageSisMaster parses the master body from the current offset. Only its
        /// Platform is kept; the rest of its parsed data is discarded.
        /// </summary>
        private void ParseSisMaster(string line, ref int offset)
        {
            try
            {
                StorageSisMaster storageSisMaster = new StorageSisMaster();
                storageSisMaster.ParseSISMaster(line, ref offset);
                SisPlatform = storageSisMaster.Platform;

                logger.InfoFormat("Method \"StorageSisConnection.ParseSisMaster\": line {0}", line);
            }
            catch (Exception e)
            {
                logger.Error("Exception in StorageSisConnection.ParseSisMaster: ", e);
            }
        }

        #endregion
    }
}
