using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Defines;
using Lanbevel.Communication.Common.Utils;
using log4net;

namespace Lanbevel.Communication.Common.Cct
{
    /// <summary>
    /// Class to store the data of a SisMaster
    /// </summary>


    public class StorageSisMaster : DataContainer, IComparable<StorageSisMaster>
    {
        /// <summary>
        /// Every method below catches its own exceptions and logs them here instead of throwing.
        /// </summary>
        private static ILog logger = LogManager.GetLogger(typeof(StorageSisMaster));

        /// <summary>
        /// Prefix of the package entry whose remainder becomes LanbevelSisVersion.
        /// </summary>
        private static string lanbevelSisPackage = "lanbevel-sis=";
        /// <summary>
        /// Constructor with no params sets SisMasterNo to 0
        /// </summary>
        public StorageSisMaster()
        {
            SisMasterNo = 0;
            IsNo = new ISNr(0);
            IntercomServerAddedToThisSisMaster = new List<IISNr>();
            Platform = Defines.SisPlatforms.CCTInternal;
        }

        /// <summary>
        /// Constructor with SisMasterNo
        /// </summary>
        /// <param name="sisMasterNo"></param>
        public StorageSisMaster(uint sisMasterNo)
        {
            SisMasterNo = sisMasterNo;
            IsNo = new ISNr(0);
            IntercomServerAddedToThisSisMaster = new List<IISNr>();
            Platform = Defines.SisPlatforms.CCTInternal;
        }

        /// <summary>
        /// Constructor with SisMasterNo and Isno
        /// </summary>
        public StorageSisMaster(uint sisMasterNo, IISNr isNo)
        {
            SisMasterNo = sisMasterNo;
            IsNo = new ISNr(isNo.Number);
            IntercomServerAddedToThisSisMaster = new List<IISNr>();
            Platform = Defines.SisPlatforms.CCTInternal;
        }

        /// <summary>
        /// Get SisMasterNo
        /// </summary>
        public uint SisMasterNo { get; internal set; }

        /// <summary>
        /// Get IsNo
        /// </summary>
        public IISNr IsNo { get; internal set; }

        /// <summary>
        /// Get Platform
        /// </summary>
        public Defines.SisPlatforms Platform { get; internal set; }

        /// <summary>
        /// Get BridgeIP
        /// </summary>
        public IPAddress BridgeIP { get; internal set; }

        /// <summary>
        /// Get SSHPort
        /// </summary>
        public int SSHPort { get; internal set; }

        /// <summary>
        /// Get LanbevelSisVersion
        /// </summary>
        public string LanbevelSisVersion { get; internal set; }

        /// <summary>
        ///  Get IntercomServerAddedToThisSisMaster
        /// </summary>
        public List<IISNr> IntercomServerAddedToThisSisMaster { get; internal set; }

        /// <summary>
        /// Method to add an intercom server
        /// </summary>
        public bool AddIntercomServer(IISNr isNo)
        {
            try
            { 
                  // Returns false only when the list is missing; an already present number still
                  // counts as success.
                  if (IntercomServerAddedToThisSisMaster == null) return false;

                // Duplicates are judged by Number, not by reference, so a second object with the
                // same number is not added.
                if (IntercomServerAddedToThisSisMaster.Any(intercomServer => intercomServer.Number == isNo.Number)) return true;
                else
                {
                    IntercomServerAddedToThisSisMaster.Add(isNo);
                    return true;
                }
     
            }
            catch (Exception exception)
            {
                logger.Error("Exception in StorageSisMaster.AddIntercomServer: ", exception);
            }

            return false;
        }

        /// <summary>
        /// Method to empty a IntercomServer list
        /// </summary>
        public bool ClearAllAddedIntercomServer()
        {
            try
            {
                if (IntercomServerAddedToThisSisMaster == null) return false;
                IntercomServerAddedToThisSisMaster.Clear();
                return true;
            }
            catch (Exception exception)
            {
                logger.Error("Exception in StorageSisMaster.ClearAllAddedIntercomServer: ", exception);
            }

            return false;
        }

        /// <summary>
        /// Method to delete Intercom Server in the list
        /// </summary>
        /// <returns></returns>
        public bool? DeleteSpecificIntercomServer(IISNr isNo)
        {
            try
            {
                if (IntercomServerAddedToThisSisMaster == null) return false;
                // Remove uses the default equality of IISNr, unlike AddIntercomServer which
                // matches by Number; an equal Number on another object may not be found.
                return IntercomServerAddedToThisSisMaster.Remove(isNo);
            }
            catch (Exception exception)
            {
                logger.Error("Exception in StorageSisMaster.DeleteSpecificIntercomServer: ", exception);
            }

            // null means an exception was logged, as opposed to false for a missing list or item.
            return null;
        }

        /// <summary>
        /// Method to find the SpecificIntercomServer
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public IISNr GetSpecificIntercomServer(int index)
        {
            try
            {
                if (IntercomServerAddedToThisSisMaster == null) return null;
                // An index outside the list throws, which is logged and yields null.
                return IntercomServerAddedToThisSisMaster[index];
            }
            catch (Exception exception)
            {
                logger.Error("Exception in StorageSisMaster.GetSpecificIntercomServer: ", exception);
            }

            return null;
        }

        /// <summary>
        /// Clears all data of the object
        /// </summary>
        public override void Clear()
        {
            SisMasterNo = 0;
            // Sets the number on the existing IsNo object.
            IsNo.Number = 0;
            Platform = Defines.SisPlatforms.Unknown;
            BridgeIP = IPAddress.None;
            SSHPort = 0;
            IntercomServerAddedToThisSisMaster.Clear();
            base.Clear();
        }


        /// <summary>
        /// Add a line and parse it, so BridgeIp and ISNR are extracted.
        /// </summary>
        /// <param name="line"></param>
        public override void AddLine(string line)
        {
            try
            {
                // The raw line is stored first, so it is kept even if the parsing below fails.
                base.AddLine(line);
                var offset = 0;
                // The first byte selects the line kind; unknown tags are stored but not parsed.
                var dataTag = (DataLineTag)LineReader.ReadByte(line, ref offset);

                switch (dataTag)
                {
                    case DataLineTag.SISMaster:
                        // Every parsed kind begins with the same header, which must be skipped
                        // before the body is read.
                        ParseHeader(line, ref offset);
                        ParseSISMaster(line, ref offset);
                        break;
                    case DataLineTag.SISVersion:
                        ParseHeader(line, ref offset);
                        ParseSISVersion(line, ref offset);
                        break;
                    case DataLineTag.SISCON:
                        ParseHeader(line, ref offset);
                        ParseSisConnection(line, ref offset);
                        break;
                }

            }
            catch (Exception exception)
            {
                logger.Error("Exception in StorageSisMaster.AddLine: ", exception);
            }
        }

        /// <summary>
        /// Parse the info from  a Sis with ssh: get the SIS version
        /// </summary>
        /// <param name="line"></param>
        public void ParseSisData(string line)
        {
            try
            {
                var offset = 0;
                // Unlike AddLine, the line is only parsed, not stored.
                var dataTag = (DataLineTag)LineReader.ReadByte(line, ref offset);
                if (dataTag == DataLineTag.SISVersion)
                {
                    ParseHeader(line, ref offset);
                    ParseSISVersion(line, ref offset);
                }
            }
            catch (Exception exception)
            {
                logger.Error("Exception in StorageSisMaster.ParseSisData: ", exception);
            }
        }

        /// <summary>
        /// Update line with private flag (false, master = 0040) and all possible versions (0/0/0/0/0/0/0/0)
        /// </summary>
        /// <param name="sisMasterNo"></param>
        /// <param name="platform"></param>
        /// <returns></returns>
        public bool UpdateSisMasterLine(uint sisMasterNo, SisPlatforms platform)
        {
            // The platform is set even when no line is found and false is returned.
            Platform = platform;

            // Looks up the stored master line by IsNo, 0 and 0x40 with this object's SisMasterNo;
            // the sisMasterNo argument is not used for the key.
            var key = GetKey(IsNo.Number, 0, 0x40, SisMasterNo);
            StorageData line;
            if (Data.TryGetValue(key, out line) && line != null)
            {
                DataLineSisMasterData dataLine = new DataLineSisMasterData();
                return dataLine.UpdateLine(line, this);
            }
            return false;
        }

        /// <summary>
        /// Clones the storage
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            try
            {
                // IsNo and the intercom server list are copied, so changes on one do not show on
                // the other.
                var clone = new StorageSisMaster() { SisMasterNo = SisMasterNo, IsNo = IsNo == null ? null : new ISNr(IsNo.Number), BridgeIP = BridgeIP, SSHPort = SSHPort, Platform = Platform, IntercomServerAddedToThisSisMaster = IntercomServerAddedToThisSisMaster == null ? null : new List<IISNr>(IntercomServerAddedToThisSisMaster)}; 
                this.CloneData(clone);
                return clone;
            }
            catch (Exception exception)
            {
                logger.Error("Exception in StorageSisMaster.Clone: ", exception);
            }

            return null;
        }

        #region Implementation of IComparable<in StorageSisMasterData>
        /// <summary>Compares the current object with another object of the same type.</summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>A value that indicates the relative order of the objects being compared. The return value has the following meanings: Value Meaning Less than zero This object is less than the <paramref name="other" /> parameter.Zero This object is equal to <paramref name="other" />. Greater than zero This object is greater than <paramref name="other" />.</returns>
        public int CompareTo(StorageSisMaster other)
        {
            try
            {
                var sisMasterNoComparison = this.SisMasterNo.CompareTo(other.SisMasterNo);
                // Equal numbers fall back to the base comparison of the stored data.
                if (sisMasterNoComparison == 0) sisMasterNoComparison = base.CompareTo(other);
                return sisMasterNoComparison;
            }
            catch (Exception exception)
            {
                logger.Error("Exception in StorageSisMaster.CompareTo: ", exception);
            }

            // An exception, such as a null other, returns 0, which reads as equal; Add in
            // StorageSisMasters then treats the entries as the same.
            return 0;
        }
        #endregion
        #region parser

        /// <summary>
        /// Parse Line with SisMaster-Info
        /// Get Platform, BridgeIP, SSHPort
        /// </summary>
        /// <param name="line">10xx11xxx20xxxxxx30yyiiiiiiii302a2b2c2d2e2f2g2h2i2jQQ2502xxyy1xxxxxxiiiiiiii1yyy2cxxxxi3xxxxxx3yyiiiiiiii3mmmmmmm3yyy1jxxxxxYZ
        /// Offset - : 06  07   08     12     16  17     19     23     27     31     33     35     36     37 39     43     47    48=68 
        /// Format - : ll  vvvv ssss   ffff    cf  oooo   mmmm   lllll  blke   secuL  secuW  afe	  rlc  ppppppfa  iiiiiil iiii esus ... fc  ... kk  mmmmhhhhjdYZ
        /// l = # bytes
        /// w = 2 bytes.s
        /// v = Version (4 Byte)
        /// s = SisMaster no
        /// f = Platform
        /// c = 1*--> BridgeIP @33na*211*aaa.aaa.aaa.aaa*lm_f* --> bridge
        /// q = 5*--> BridgeIP @33na*211*aaa.aaa.aaa.aaa*lm_f*192*dne
        /// o = # Isnr
        /// i = i as 32bit IsNo
        /// m = n as 32bit MAC address
        /// e = Secure access; Level number; 1 Byte x.x
        /// l = LowerKey; props LLK(T/F) low byte
        /// k = UpperKey;  props ULK(T/F) high byte
        /// p = public LAN
        /// a = #protocol
        /// c = spindle code follows
        /// j = Private
        /// d = delay time
        /// n = Unique ID
        /// </param>
        internal void ParseSISMaster(string line, ref int offset)
        {
            try
            {
                // The fields before the platform are read only to move the offset; the read order
                // must match the line layout exactly.
                LineReader.ReadWord(line, ref offset);
                LineReader.ReadWord(line, ref offset);
                Platform = (SisPlatforms)LineReader.ReadByte(line, ref offset);
                 LineReader.ReadByte(line, ref offset);
                LineReader.ReadByte(line, ref offset);
                LineReader.ReadByte(line, ref offset);
                LineReader.ReadByte(line, ref offset);
                LineReader.ReadByte(line, ref offset);
                LineReader.ReadByte(line, ref offset);
                LineReader.ReadByte(line, ref offset);
                // Each IsNo entry holds a byte, a protocol count, a string and then that many
                // address records.
                var amountIsNo = LineReader.ReadByte(line, ref offset);
                for (var i = 0; i < amountIsNo; i++)
                {
                    LineReader.ReadByte(line, ref offset);
                    var amountProtocols = LineReader.ReadByte(line, ref offset);
                    LineReader.ReadString(line, ref offset);

                    for (var j = 0; j < amountProtocols; j++)
                    {
                        var ipV4 = LineReader.ReadBool(line, ref offset);
                        var mode = LineReader.ReadByte(line, ref offset);
                        var ip = LineReader.ReadIPAddress(line, ipV4, ref offset);
                        // Only the first address ever read is kept; once BridgeIP is set, later
                        // lines and entries do not change it here.
                        if (BridgeIP == null)
                        {
                            BridgeIP = ip;
                        }
                    }
                }
                // Read after all entries, so a wrong count above shifts the port to a wrong
                // position.
                SSHPort = LineReader.ReadWord(line, ref offset);
            }
            catch (Exception exception)
            {
                logger.Error("Exception in StorageSisMaster.ParseSISMaster: ", exception);
            }
        }

        /// <summary>
        /// Skips a fixed header of one byte, one word and eight bytes; the values are not used.
        /// </summary>
        private void ParseHeader(string line, ref int offset)
        {
            try
            {
                // Errors are logged here and the caller goes on from the offset reached, so a
                // broken header can lead to wrong body values.
                LineReader.ReadByte(line, ref offset);
                LineReader.ReadWord(line, ref offset);
                LineReader.ReadByte(line, ref offset);
                LineReader.ReadByte(line, ref offset);
                LineReader.ReadByte(line, ref offset);
                LineReader.ReadByte(line, ref offset);
                LineReader.ReadByte(line, ref offset);
                LineReader.ReadByte(line, ref offset);
                LineReader.ReadByte(line, ref offset);
                LineReader.ReadByte(line, ref offset);
            }
            catch (Exception exception)
            {
                logger.Error("Exception in StorageSisMaster.ParseHeader: ", exception);
            }
           
        }

        private void ParseSISVersion(string line, ref int offset)
        {
            try
            {
                var amountOfPackages = LineReader.ReadByte(line, ref offset);
                // If several packages carry the prefix, the last one wins.
                for (var i = 0; i < amountOfPackages; i++)
                {
                    var version = LineReader.ReadString(line, ref offset);
                    if (version.StartsWith(lanbevelSisPackage))
                    {
                        LanbevelSisVersion = version.Substring(lanbevelSisPackage.Length);
                    }
                }
            }
            catch (Exception exception)
            {
                logger.Error("Exception in StorageSisMaster.ParseSISVersion: ", exception);
            }
        }

        private void ParseSisConnection(string line, ref int offset)
        {
            try
            {
                var connectionStatus = LineReader.ReadByte(line, ref offset);
                // Bit 0 of the status byte is the lowest bit, giving the direction.
                BitArray connectionType = new BitArray(new []{connectionStatus});
                bool connectionDirectionIn = connectionType[0];
                LineReader.ReadString(line, ref offset);
                var firewallLen = LineReader.ReadByte(line, ref offset);
                List<byte> firewallList = new List<byte>(firewallLen);
                for (var j = 0; j < firewallLen; j++)
                {
                    firewallList.Add(LineReader.ReadByte(line, ref offset));
                }
                // The port is only applied together with a bridge address found below.
                var sshPort = LineReader.ReadWord(line, ref offset);
                var sisNwIfaceLen = LineReader.ReadByte(line, ref offset);
                StorageSisNetworkInterfaces networkInterfaces = new StorageSisNetworkInterfaces();
                // Get SIS communication network interface list
                networkInterfaces.ParseSisNetworkInterfaces(sisNwIfaceLen, line, ref offset);
                foreach (var networkInterface in networkInterfaces)
                {
                    var parseComplete = false;
                    // Only the interface named exactly "br0", matched case-sensitively, provides
                    // the bridge address.
                    if (networkInterface != null && string.Compare(networkInterface.Name, "br0", StringComparison.Ordinal) == 0)
                    {
                        // The first address of type 0 is taken; if none exists, BridgeIP and
                        // SSHPort remain unchanged.
                        foreach (var ipV6Add in networkInterface.IpAddresses.Where(ipV6Add => ipV6Add.Type == 0))
                        {
                            BridgeIP = ipV6Add.IpAddress;
                            SSHPort = sshPort;
                            parseComplete = true;
                            break;
                        }
                    }
                    if (parseComplete) break;
                }
                logger.InfoFormat("Method \"StorageSisMasterData.ParseSisConnection\": line {0}", line);
            }
            catch (Exception exception)
            {
                logger.Error("Exception in StorageSisMasterData.ParseSisConnection: ", exception);
            }
        }
        #endregion
    }
}
