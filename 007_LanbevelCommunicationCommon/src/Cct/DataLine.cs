using System;
using System.Collections.Generic;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.Defines;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Utils.Functions;
using log4net;

namespace Lanbevel.Communication.Common.Cct
{
    /// <summary>
    /// Represents the interface of a data line instance.
    /// </summary>
    public class DataLine : IDataLine, ICCTLine
    {
        /// <summary>
        /// Logging instance.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(DataLine));

        /// <summary>
        /// Data line code defintion.
        /// </summary>
        internal const string DataLINE = "DATA=";

        /// <summary>
        /// Sismas line code definition.
        /// </summary>
        internal const string SismasLine = "SISMAS=40";

        /// <summary>
        /// Sistru line code definition.
        /// </summary>
        internal const string SistruLine = "SISTRU=41";

        /// <summary>
        /// Siscli line code definition.
        /// </summary>
        internal const string SiscliLine = "SISCLI=42";

        /// <summary>
        /// Siskey line code definition.
        /// </summary>
        internal const string SiskeyLine = "SISKEY=43";

        /// <summary>
        /// Siscsa line code definition.
        /// </summary>
        internal const string SiscsaLine = "SISCSA=44";

        /// <summary>
        /// Sisver line code definition.
        /// </summary>
        internal const string SisverLine = "SISVER=45";

        /// <summary>
        /// Siscon line code definition.
        /// </summary>
        internal const string SisconLine = "SISCON=46";

        /// <summary>
        /// Sisunk line code definition.
        /// </summary>
        internal const string SisunkLine = "SISUNK=";

        /// <summary>
        /// Virtual data line code definition.
        /// </summary>
        private const string ExDataLine = "VIRT=";

        /// <summary>
        /// The minimum length of a data line.
        /// </summary>
        private const int MinLength = 24;

        /// <summary>
        /// The extended line objects.
        /// </summary>
        private List<ICCTLine> extendedLines;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataLine" /> class.
        /// </summary>
        public DataLine()
        {
            // Order matters: the first extended line whose CheckLine accepts a line processes it,
            // so more specific line types must come before broader ones.
            this.extendedLines = new List<ICCTLine>();
            this.extendedLines.Add(new DataLineCPUCard());
            this.extendedLines.Add(new DataLineComment());
            this.extendedLines.Add(new DataLineEE880());
            this.extendedLines.Add(new DataLineControlDesk());
            this.extendedLines.Add(new DataLineLicense());
            this.extendedLines.Add(new DataLineSisMasterData());
            this.extendedLines.Add(new DataLineSisTrunkData());
            this.extendedLines.Add(new DataLineSisClientData());
            this.extendedLines.Add(new DataLineSisKeyMacData());
            this.extendedLines.Add(new DataLineSisCSAData());
            this.extendedLines.Add(new DataLineSisVersionData());
        }

        public string LineCode
        {
            get { return DataLINE; }
        }

        public string ExLineCode
        {
            get { return ExDataLine; }
        }

        public string SisMasterLineCode
        {
            get { return SismasLine; }
        }

        public string SisTrunkLineCode
        {
            get { return SistruLine; }
        }

        public string SisKeyMacLineCode
        {
            get { return SiskeyLine; }
        }

        public string SisClientLineCode
        {
            get { return SiscliLine; }
        }

        public string SisCSALineCode
        {
            get { return SiscsaLine; }
        }

        public string SisVersionLineCode
        {
            get { return SisverLine; }
        }

        /// <summary>
        /// Gets the data line tag of one 
        /// CCT data line.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>A valid tag or DataLineTag.Unknown.</returns>
        public static DataLineTag GetDataLineTag(string data)
        {
            DataLineTag[] values = (DataLineTag[])Enum.GetValues(typeof(DataLineTag));
            // Returns the first enum value whose two-digit hex code starts the data, so the
            // declaration order of the enum decides ties.
            foreach (var dataLineTag in values)
            {
                string tag = ((int)dataLineTag).ToString("X2");
                if (data.StartsWith(tag))
                {
                    return dataLineTag;
                }
            }

            return DataLineTag.Unknown;
        }

        /// <summary>
        /// Checks if block data.
        /// </summary>
        /// <param name="isNr">The intercom server number.</param>
        /// <param name="address">The CPU card client address.</param>
        /// <param name="tag">The tag.</param>
        /// <returns>True if block data, otherwise false.</returns>
        public static bool IsBlockData(IISNr isNr, IAddress address, byte tag)
        {
            // Only lines of server number 0 can be block data.
            if (isNr.Number > 0)
            {
                return false;
            }

            return IsBlockData(address, tag);
        }

        /// <summary>
        /// Checks if block data.
        /// </summary>
        /// <param name="address">The CPU card client address.</param>
        /// <param name="tag">The tag.</param>
        /// <returns>True if block data, otherwise false.</returns>
        public static bool IsBlockData(IAddress address, byte tag)
        {
            // Tag 0x47 on addresses 0x10 to 0x18 is always server data, checked before the broader
            // tag 0x47 rule below.
            if (tag == 0x47 && address.Number >= 0x10 && address.Number <= 0x18)
            {
                return false;
            }

            if (address.Number == 0x00 && tag >= 0x80)
            {
                return true;
            }

            if (tag == 0x47)
            {
                // Tag 0x47 counts as block data outside the address ranges 0xA1 to 0xAF and 0xD0
                // to 0xEF.
                if (address.Number < 0xA1 || ((address.Number > 0xAF) && (address.Number < 0xD0)) || address.Number > 0xEF)
                {
                    return true;
                }
            }

            if (
                address.Number == 0x00
                && (
                    tag == 0x43
                    || tag == 0x48
                    || tag == 0x4B
                    || tag == 0x44
                    || tag == 0x49
                    )
                )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether [is block data] [the specified line].
        /// </summary>
        /// <param name="line">The line.</param>
        /// <returns>
        ///   <c>true</c> if [is block data] [the specified line]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsBlockData(string line)
        {
            byte tag;
            IAddress address;
            IISNr isNr;
            DataLine.LineData(line, out isNr, out address, out tag);
            return DataLine.IsBlockData(isNr, address, tag);
        }

        /// <summary>
        /// Checks, if this cct line object can process the line.
        /// </summary>
        /// <param name="line">The line to be checked.</param>
        /// <returns>
        /// True if this object can process this line, otherwise false.
        /// </returns>
        public bool CheckLine(string line)
        {
            // The non-short-circuit | tests every prefix; a null line throws here.
            return
                line.StartsWith(LineCode)
                | line.StartsWith(ExLineCode)
                | line.StartsWith(SisMasterLineCode)
                | line.StartsWith(SisTrunkLineCode)
                | line.StartsWith(SisClientLineCode)
                | line.StartsWith(SisKeyMacLineCode)
                | line.StartsWith(SisCSALineCode)
                | line.StartsWith(SisVersionLineCode);
        }

        /// <summary>
        /// Processes a line read from import file e.g. CCT file.
        /// </summary>
        /// <param name="line">The line.</param>
        /// <param name="storage">The storage.</param>
        /// <returns>True if processing line successful.</returns>
        public bool ProcessLine(string line, CCTStorage storage, IDictionary<string, string> sisVersions = null)
        {
            try
            {
                if (line == null || storage == null || storage.IntercomServers == null)
                {
                    logger.Error("Object is null!");
                    return false;
                }

                // Shorter lines would make the fixed-offset field reads below throw.
                if (line.Length < MinLength)
                {
                    logger.ErrorFormat("Data length to short. Line {0:s}", line);
                    return false;
                }

                // SIS lines are handed to the first matching extended line only and are not stored
                // as server data.
                if (line.StartsWith(SisMasterLineCode) ||
                    line.StartsWith(SisTrunkLineCode) ||
                    line.StartsWith(SisClientLineCode) ||
                    line.StartsWith(SisKeyMacLineCode) ||
                    line.StartsWith(SisVersionLineCode) ||
                    line.StartsWith(SisCSALineCode))
                {
                    bool success = true;
                    foreach (var extendedLine in this.extendedLines)
                    {
                        if (extendedLine != null)
                        {
                            if (extendedLine.CheckLine(line))
                            {
                                success &= extendedLine.ProcessLine(line, storage);
                                break;
                            }
                        }
                    }

                    return success;
                }

                byte tag;
                IAddress address;
                IISNr isNr;
                LineData(line, out isNr, out address, out tag);

                // Block data goes to the current block and stops there; without a current block
                // the line falls through and is treated as server data.
                if (this.IsBlockData(line))
                {
                    if (storage.Blocks != null)
                    {
                        StorageBlock block = storage.Blocks.CurrentBlock;

                        if (block != null)
                        {
                            block.AddLine(line.Substring(DataLINE.Length), isNr, address, tag, false);

                            return true;
                        }
                    }
                }

                // A change of server number switches the current server, creating and adding it on
                // first use, so later lines without their own number belong to it.
                if (!DataLineControlDesk.IsControlDesk(line))
                {
                    if (
                        (storage.IntercomServers.CurrentIntercomServer == null)
                        || (storage.IntercomServers.CurrentIntercomServer.Number.CompareTo(isNr) != 0))
                    {
                        storage.IntercomServers.CurrentIntercomServer = storage.IntercomServers.GetIntercomServer(isNr);

                        if (storage.IntercomServers.CurrentIntercomServer == null)
                        {
                            storage.IntercomServers.CurrentIntercomServer = new StorageIntercomServer(isNr);
                            storage.IntercomServers.Add(storage.IntercomServers.CurrentIntercomServer);
                        }
                    }
                }
                else
                {
                    if (storage.IntercomServers.CurrentIntercomServer != null)
                    {
                        // Control desk lines always belong to the server that was current before
                        // them, whatever number they carry.
                        isNr = (IISNr)storage.IntercomServers.CurrentIntercomServer.Number.Clone();
                    }
                }

                bool retVal = true;

                foreach (var extendedLine in this.extendedLines)
                {
                    if (extendedLine != null)
                    {
                        if (extendedLine.CheckLine(line))
                        {
                            retVal &= extendedLine.ProcessLine(line, storage);
                            break;
                        }
                    }
                }

                if (!DataLineControlDesk.IsControlDesk(line))
                {
                    if (!DataLineLicense.IsLicense(line))
                    {
                        if (storage.IntercomServers != null && storage.IntercomServers.CurrentIntercomServer != null)
                        {
                            storage.IntercomServers.CurrentIntercomServer.AddLine(line.Substring(DataLINE.Length), isNr, address, tag, line.StartsWith(DataLine.ExDataLine));
                            if (sisVersions != null)
                            {
                                string sisVer = null;
                                string serial = storage.IntercomServers.CurrentIntercomServer.SerialNr;
                                // TryGetValue throws on a null serial; the catch below then
                                // reports the line as failed.
                                sisVersions.TryGetValue(serial, out sisVer);
                                if (sisVer != null)
                                {
                                    storage.IntercomServers.CurrentIntercomServer.Version.SISVersionString = sisVer;
                                }
                            }
                        }
                    }
                }

                return retVal;
            }
            catch (Exception ex)
            {
                logger.Error("EXCEPTION in DataLine.ProcessLine: " + ex);
                return false;
            }
        }

        /// <summary>
        /// Writes lines from export files e.g. CCT file.
        /// </summary>
        /// <param name="storageData">The server data.</param>
        /// <returns>Text line for export file.</returns>
        public string WriteLine(StorageData storageData)
        {
            // Lines are written with a trailing slash, which the reading code strips again.
            return (storageData.IsExData == true ? ExDataLine : DataLINE) + storageData.ToString() + "/";
        }

        /// <summary>
        /// Writes the sis master data line.
        /// </summary>
        /// <param name="storageData">The storage data.</param>
        /// <returns>The line for export file or an empty string.</returns>
        public string WriteSisMasterDataLine(StorageData storageData)
        {

            string lineText = storageData.ToString() + "/";

            switch (GetDataLineTag(lineText))
            {
                case DataLineTag.SISMaster:
                    // The first two characters hold the tag, which the SIS prefix replaces because
                    // it already contains that tag.
                    lineText = SismasLine + lineText.Substring(2);
                    break;
                case DataLineTag.SISTrunk:
                    lineText = SistruLine + lineText.Substring(2);
                    break;
                case DataLineTag.SISClient:
                    lineText = SiscliLine + lineText.Substring(2);
                    break;
                case DataLineTag.SISKeyMac:
                    lineText = SiskeyLine + lineText.Substring(2);
                    break;
                case DataLineTag.SISCSA:
                    lineText = SiscsaLine + lineText.Substring(2);
                    break;
                case DataLineTag.SISVersion:
                    lineText = SisverLine + lineText.Substring(2);
                    break;
                default:
                    lineText = string.Empty;
                    break;
            }

            return lineText;
        }

        /// <summary>
        /// Determines the intercom server number, CPU card client address and tag from a CCT line.
        /// </summary>
        /// <param name="line">The line.</param>
        /// <param name="isNr">Intercom server number.</param>
        /// <param name="address">CPU card client address.</param>
        /// <param name="tag">Tag.</param>
        internal static void LineData(string line, out IISNr isNr, out IAddress address, out byte tag)
        {
            // Offsets count from the start of the full line including the five-character DATA= or
            // VIRT= prefix.
            isNr = new ISNr(line.Substring(15, 2));
            address = new Address(line.Substring(7, 2));
            Conversions.HexStringToByte(line.Substring(5, 2), out tag);
        }
    }
}
