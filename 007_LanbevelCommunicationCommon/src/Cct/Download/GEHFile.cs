using System;
using System.Collections.Generic;
using System.IO;
using Lanbevel.Utils;
using Lanbevel.Communication.Common.DataTypes;
using log4net;
using Lanbevel.Utils.Functions;
using Lanbevel.Communication.Common.Cct.Download;
using Version = Lanbevel.Communication.Common.DataTypes.Version;

namespace Lanbevel.Communication.Common.Cct.Download
{
    /// <summary>GEH file including page types, positions, check sums</summary>
    public class GEHFile : ICloneable
    {
        private static ILog logger = LogManager.GetLogger(typeof(GEHFile));

        /// <summary>Properties of header lines</summary>
        private GEHFileConfig config;
        /// <summary>Type of unit the firmware belongs to</summary>
        private byte downloadType;
        /// <summary>File may be downloaded</summary>
        private bool downloadable;
        /// <summary>Type of hardware where file is intended for</summary>
        private HeaderType headerType;
        /// <summary>Firmware version</summary>
        private VersionInfo softwareVersion;
        /// <summary>Firmware sub version</summary>
        private VersionInfo softwareSubVersion;
        /// <summary>Firmware version of unit</summary>
        private VersionInfo newSoftwareVersion;
        /// <summary>Firmware version according to SIS</summary>
        private SISVersionInfo softwareVersionSIS;
        /// <summary>Firmware version of SIS</summary>
        private SISVersionInfo newSoftwareVersionSIS;
        /// <summary>Length of firmware in bytes</summary>
        private int length;
        /// <summary>Revision of downloading program</summary>
        private ushort revisionType;
        /// <summary>Time needed for restarting after downloading</summary>
        private byte restartTime;
        /// <summary>To what CPU card generation the firmware belongs</summary>
        private byte cardISGeneration;
        /// <summary>Hardware generation (for firmware files containing this information only)</summary>
        private byte hardwareGeneration;
        /// <summary>To be filled from GEH header</summary>
        GEHFileHeaderData gehFileHeaderData;
        /// <summary>Bool to indicate if GEH has been read with hardware generation</summary>
        private bool containsHardwareGeneration;
        /// <summary>Indicates CCT behavior on how to handle the GEH file</summary>
        private byte downloadClass;
        /// <summary>Indicates CCT behavior on how to handle the specific type of Firmware</summary>
        private byte firmwareClass;
        /// <summary>Bool to indicate if GEH has been read with download class</summary>
        private bool containsDownloadClass;
        /// <summary>File contents</summary>
        private IList<string> data ;
        /// <summary>Create object</summary>
        public GEHFile()
        {
            config = new GEHFileConfig();
            containsHardwareGeneration = false;
            cardISGeneration = 0;
            FileType = DownloadFileType.GEH;
            data = new List<string>();
        }

        /// <summary>Configuration object</summary>
        public GEHFileConfig Configuration
        {
            get => config;
            set => config = value;
        }

        /// <summary>Get download type</summary>
        public byte DownloadType
        {
            get => downloadType;
        }

        /// <summary>Allow to download this file</summary>
        public bool IsDownloadable
        {
            get => downloadable;
        }

        /// <summary>Get type of header</summary>
        public HeaderType HeaderType
        {
            get => headerType;
        }

        /// <summary>Version of software</summary>
        public VersionInfo SoftwareVersion
        {
            get => softwareVersion;
        }

        /// <summary>Version of subsoftware</summary>
        public VersionInfo SoftwareSubVersion
        {
            get => softwareSubVersion;
        }

        /// <summary>new software version of unit</summary>
        public VersionInfo NewSoftwareVersion
        {
            get => newSoftwareVersion;
        }

        /// <summary>Version of software SIS</summary>
        public SISVersionInfo SoftwareVersionSIS
        {
            get => softwareVersionSIS;
        }

        /// <summary>New version of software SIS</summary>
        public SISVersionInfo NewSoftwareVersionSIS
        {
            get => newSoftwareVersionSIS;
        }

        /// <summary>Length of the file data in bytes (estimation)</summary>
        public int Length
        {
            get => length;
        }

        /// <summary>Get file contents</summary>
        public IList<string> Data
        {
            get => data;
        }

        /// <summary>Revision of downloading program</summary>
        public ushort RevisionType
        {
            get => revisionType;
        }

        /// <summary>Time needed for restarting after downloading</summary>
        public byte RestartTime
        {
            get { return restartTime; }
        }

        /// <summary>To what CPU card generation the firmware belongs</summary>
        public byte CardISGeneration
        {
            get => cardISGeneration;
        }

        /// <summary>Hardware generation (for firmware files containing this information only)</summary>
        public byte HardwareGeneration
        {
            get => hardwareGeneration;
        }

        /// <summary>Retrieve header data object</summary>
        public GEHFileHeaderData GehFileHeaderData
        {
            get => gehFileHeaderData;
        }

        /// <summary>Retrieve bool to determine if GEH is read with Generation byte</summary>
        public bool ContainsHardwareGeneration
        {
            get => containsHardwareGeneration;
        }

        /// <summary>Get Downloadclass of GEH file</summary>
        public byte DownloadClass
        {
            get => downloadClass;
        }

        /// <summary>Get Firmware Class of GEH file</summary>
        public byte FirmwareClass
        {
            get => firmwareClass;
        }

        /// <summary>Retrieve bool to determin if GEH is read with download class byte</summary>
        public bool ContainsDownloadClass
        {
            get => containsDownloadClass;
        }

        /// <summary>True when the file is a GTEL .ASC file</summary>
        public bool IsGTEL_ASCFile
        {
            get => FileType == DownloadFileType.GTEL_ASC;
        }

        /// <summary>Type of the file</summary>
        public DownloadFileType FileType { get; private set; }

        /// <summary>File name. If no file was loaded, this returns <code>null</code>.</summary>
        public string FileName { get; private set; }

        /// <summary>Determine page type from data line</summary>
        /// <param name="dataLine">Line of data</param>
        /// <returns>Page type data belongs to</returns>
        public static PageType GetPageType(string dataLine)
        {
            // Character 0 of a line is the record marker, so the two hex digits at positions 7-8
            // hold the record type. Only 00, 10 and 01 are recognised here; any other value yields
            // Unknown instead of throwing.
            byte type = 0;
            Conversions.HexStringToByte(dataLine.Substring(7, 2), out type);
            switch (type)
            {
                case 0:
                    {
                        return PageType.Data;
                    }
                case 0x10:
                    {
                        return PageType.DataEncrypted;
                    }
                case 1:
                    {
                        return PageType.End;
                    }
                default:
                    {
                        return PageType.Unknown;
                    }
            }
        }

        /// <summary>Convert GEH firmware data bytes (2-bytes words) for data/code bytes</summary>
        /// <param name="data">Data as delivered by five and echo. 2 bytes data in each word</param>
        /// <param name="address">If relative: set line address in GEH header</param>
        /// <returns></returns>
        public static string Decrypt(string data, ushort address)
        {
            // Data is handled as 4-hex-digit words (two bytes). A length that is not a multiple of
            // 4 makes Substring throw on the last word.
            string result = "";
            ushort part2Or3 = 0;
            for (int n = 0; n < data.Length; n += 4)
            {
                Conversions.HexStringToUInt(data.Substring(n, 4), out part2Or3);
                // Words are stored low byte first, so bytes are swapped before and after the
                // arithmetic and the output keeps the file's byte order.
                part2Or3 = Numbers.SwitchBytes(part2Or3);
                // XOR-ing the low byte into the high byte is undone by repeating the same XOR,
                // because the low byte itself does not change.
                part2Or3 ^= (ushort)(part2Or3 << 8);
                // The table index is the low nibble after the XOR. Encrypt has to find the table
                // entry whose XOR gives back that same nibble.
                part2Or3 ^= cryptTable[part2Or3 & 0xf];
                // n counts hex characters, so n / 2 is a byte offset. The third word (n = 8) adds
                // address + 4. The ushort addition wraps at 0x10000.
                part2Or3 += (ushort)(address + n / 2); // use relative address for u-hex checking (BUT n/2 is used for AVR firmware)
                part2Or3 = Numbers.SwitchBytes(part2Or3);
                result += Conversions.UIntToHexString(part2Or3);
            }
            return result;
        }

        /// <summary>Encode GEH firmware data bytes into encrypted structure. Reverse algoritm of decrypt function.</summary>
        /// <param name="data">Data as delivered by five and echo. 2 bytes data in each word</param>
        /// <param name="address">If relative: set line address in GEH header</param>
        /// <returns></returns>
        public static string Encrypt(string data, ushort address)
        {
            // Exact inverse of Decrypt, with the steps in reverse order: subtract the address
            // offset, find the table entry, then undo the high/low XOR.
            ushort part2Or3 = 0;
            ushort cryptTableValue = 0;
            string result = "";
            for (int n = 0; n < data.Length; n += 4)
            {
                Conversions.HexStringToUInt(data.Substring(n, 4), out part2Or3);
                part2Or3 = Numbers.SwitchBytes(part2Or3);
                part2Or3 -= (ushort)(address + n / 2); // use relative address for u-hex checking (BUT n/2 is used for AVR firmware)
                // Searches for the entry e whose (e ^ value) low nibble equals its own index,
                // which is the index Decrypt will pick. If none matches, the last entry examined,
                // index 15, is used as it stands.
                for (int i = 0; i < cryptTable.Length; i++)
                {
                    cryptTableValue = cryptTable[i];
                    if (((cryptTableValue ^ part2Or3) & 0xf) == i)
                    {
                        break;
                    }
                }
                part2Or3 ^= cryptTableValue;
                // After the table XOR, the low byte is final, so this XOR makes the high byte
                // equal to the high byte before Decrypt's XOR.
                part2Or3 ^= (ushort)(part2Or3 << 8);
                part2Or3 = Numbers.SwitchBytes(part2Or3);
                result += Conversions.UIntToHexString(part2Or3);
            }
            return result;
        }

        /// <summary>Get data bytes from a dataline</summary>
        /// <param name="dataLine">Line of data</param>
        /// <returns>data part without length, address, type and checksum</returns>
        public static string GetLineData(string dataLine)
        {
            string result = GetData(dataLine);
            // Only type 0x10 lines are scrambled, and they are decoded with the line's own
            // address. Plain data lines are returned unchanged.
            if (GetPageType(dataLine) == PageType.DataEncrypted)
            {
                ushort address = GetRestOfAddress(dataLine);
                result = Decrypt(result, address);
            }
            return result;
        }

        /// <summary>
        /// Retrieve index of line
        /// </summary>
        public static string GetLineIndex(string dataLine)
        {
            // Four hex digits at positions 2-5, compared as text against "000C".."000F" when the
            // header data is read.
            return dataLine.Substring(2, 4);
        }

        /// <summary>Get first address bytes from a dataline</summary>
        /// <param name="dataLine">Line of data</param>
        /// <returns>First part of address in data</returns>
        public static byte GetFirstAddress(string dataLine)
        {
            byte address = 0;
            Conversions.HexStringToByte(dataLine.Substring(11, 2), out address);
            return address;
        }

        /// <summary>Get rest of address bytes from a dataline</summary>
        /// <param name="dataLine">Line of data</param>
        /// <returns>Rest of address in data</returns>
        public static ushort GetRestOfAddress(string dataLine)
        {
            ushort address = 0;
            // Reads positions 3-6, which is one character later than GetLineIndex. This value is
            // the address used to decrypt the line.
            Conversions.HexStringToUInt(dataLine.Substring(3, 4), out address);
            return address;
        }

        /// <summary>Get data from a dataline</summary>
        /// <param name="dataLine">Line of data</param>
        /// <returns>data part without length, address, type and checksum</returns>
        public static string GetData(string dataLine)
        {
            // The payload starts at position 9, after the marker, length, address and type fields.
            // The length field counts bytes, so it is doubled to get hex characters, e.g. 0x10
            // bytes gives 32 characters.
            return dataLine.Substring(9, GetLength(dataLine) * 2);
        }

        /// <summary>Get length from a dataline</summary>
        /// <param name="dataLine">Line of data</param>
        /// <returns>length of data in bytes</returns>
        public static byte GetLength(string dataLine)
        {
            byte result = 0;
            Conversions.HexStringToByte(dataLine.Substring(1, 2), out result);
            return result;
        }

        /// <summary>Parse checksum (second part of EOF type)</summary>
        /// <param name="checksumLine">Checksum line including EOF type part</param>
        /// <returns>Value checksum checksum</returns>
        public static ushort GetChecksum(string checksumLine)
        {
            ushort result = 0;
            // The checksum word sits at fixed characters 28-31 of the end line and is stored low
            // byte first, so the bytes are swapped.
            Conversions.HexStringToUInt(checksumLine.Substring(28, 4), out result);
            result = Numbers.SwitchBytes(result);
            return result;
        }

        /// <summary>Load and parse file contents</summary>
        /// <param name="fileName">File name to load</param>
        /// <returns>Success of parsing</returns>
        public bool Load(string fileName)
        {
            try
            {
                if (!File.Exists(fileName))
                {
                    logger.ErrorFormat("GEH file {0:s} does not exist.", fileName);
                    return false;
                }

                FileName = fileName;
                // SIS packages are chosen by file extension alone and are never read as text. Only
                // the package manifest version is filled in, and Data is left empty.
                if (DownloadFileTypes.GetFileType(Path.GetExtension(fileName).TrimStart(' ', '.')) == DownloadFileType.SIS)
                {
                    downloadable = true;
                    FileType = DownloadFileType.SIS;
                    downloadType = 14; // AR200
                    headerType = HeaderType.PRO800;
                    newSoftwareVersionSIS = SisDownloadFile.GetFileVersion(fileName);
                    softwareVersionSIS = new SISVersionInfo();
                    data.Clear();
                }
                else
                {
                    // The stream-based Load closes this reader on every path that returns, so it
                    // is not wrapped in a using block.
                    StreamReader reader = new StreamReader(File.OpenRead(fileName));
                    return Load(reader);
                }
                return true;
            }
            catch (Exception ex)
            {
                logger.Error("EXCEPTION in methode GEHFile.Load: ", ex);
                return false;
            }
        }

        /// <summary>Load streaming file contents like GEH or Manager</summary>
        /// <param name="streamReader">StreamReader to load from</param>
        /// <returns>Success</returns>
        public bool Load(StreamReader streamReader)
        {
            if (streamReader == null)
            {
                logger.Error("GEH file stream is null.");
                return false;
            }

            // First line is assumed the header line, the rest is assumed regular lines
            string header = streamReader.ReadLine();
            // Remove comments 
            header = header.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries)[0]; // For both GEH and ST files
            // Remove spaces
            header = header.Replace(" ", string.Empty);
            // Determine if file is normal GEH of ST file (firmware IROC)
            downloadable = false;

            bool isFirmwareFile = IsFirmwareFile(header);

            if(isFirmwareFile)
            {
                FileType = DownloadFileType.GEH;
                // Decode header
                byte type;
                // This runs before the header length check. A header shorter than 9 characters
                // makes Substring throw before config.MinHeaderLineLength is ever tested.
                Conversions.HexStringToByte(header.Substring(7, 2), out type); // IS Type (OE8, OE11)
                bool headerTypeFound = false;
                // A type byte missing from the table makes the file rejected. A type listed with
                // false is loaded but marked as not downloadable.
                foreach (KeyValuePair<HeaderType, bool> pair in config.HeaderTypes)
                {
                    if (pair.Key == (HeaderType)type)
                    {
                        downloadable = pair.Value;
                        headerType = pair.Key;
                        headerTypeFound = true;
                        break;
                    }
                }
                if (!headerTypeFound || (header.Length < config.MinHeaderLineLength))
                {
                    streamReader.Close();
                    logger.Error("GEH file : header type not allowed or header line too short.");
                    return false;
                }
                // Byte 4&5                 Type of unit where firmware belongs to
                Conversions.HexStringToByte(header.Substring(5, 2), out downloadType);
                // Byte 8&9                 Revision type
                Conversions.HexStringToUInt(header.Substring(17, 4), out revisionType);
                // Byte 11                  Restart time
                Conversions.HexStringToByte(header.Substring(23, 2), out restartTime);
                // Byte 12                  Card IS generation (409x0001: iS Gen1, 409x0006: IS Gen2)
                if (header.Length >= 27)
                {
                    containsHardwareGeneration = true;
                    // Each field is one hex digit, not a byte pair: character 25 is the card
                    // generation and character 26 is the hardware generation.
                    Conversions.HexStringToByte(header.Substring(25, 1), out cardISGeneration);
                    // Bye 13                   Hardware generation
                    Conversions.HexStringToByte(header.Substring(26, 1), out hardwareGeneration);
                }
                // Byte 14                  GEH download class
                if (header.Length >= 29)
                {
                    containsDownloadClass = true;
                    Conversions.HexStringToByte(header.Substring(27, 2), out downloadClass);
                }
                // Calculate length in bytes of GEH file (no header included)
                length = 0;
                data.Clear(); // Remove old existing data.

                // Read the data and compute the data length
                while (!streamReader.EndOfStream)
                {
                    string aLine = streamReader.ReadLine();
                    data.Add(aLine);
                    // Only lines of card or device length count toward Length. For each one, the
                    // marker character is removed and the rest halved, e.g. a 43-character line
                    // adds 21.
                    if (aLine.Length == config.CardLineLength || aLine.Length == config.DeviceLineLength)
                    {
                        length += (aLine.Length - 1) / 2;
                    }
                }
            }
            else if(IsGTELFile(header))
            {
                // Decode header
                if (header[0] != '!')
                {
                    streamReader.Close();
                    logger.ErrorFormat("ASC file : header doesn't start with '!'.");
                    return false;
                }

                downloadable = true;
                FileType = DownloadFileType.GTEL_ASC;
                downloadType = 20; // AR200
                headerType = HeaderType.Card;
                softwareVersion = Version.GetSoftwareVersionFromByteString(header.Substring(9, 4));
                data.Clear();

                // Read the header of the GTEL ASC file, without the ! marker 
                data.Add(header.Substring(1));
                // Then read the data
                while (!streamReader.EndOfStream)
                {
                    string aLine = streamReader.ReadLine();
                    data.Add(aLine);
                }
            }
            else
            {
                streamReader.Close();
                logger.Error("GEH file : unknown header line.");
                return false;
            }

            // Parse data in GEH object data
            ParseGEHHeaderData();

            // Versions are decoded only now, because CPU card files need the IS generation taken
            // from header data, and that data comes from the lines read above.
            if (isFirmwareFile)
            {
                string version = header.Substring(9, 4);
                string subVersion = header.Substring(13, 2);
                if (gehFileHeaderData.IsCPUCardGEHFile)
                {
                    softwareVersion = ISVersion.GetISSoftwareVersionFromByteString((byte)gehFileHeaderData.ISGeneration, version);
                    softwareSubVersion = Version.GetSoftwareSubVersionFromByteString(subVersion);
                    newSoftwareVersion = ISVersion.GetISSoftwareVersion(softwareVersion, softwareSubVersion);
                }
                else
                {
                    softwareVersion = Version.GetSoftwareVersionFromByteString(version);
                    softwareSubVersion = Version.GetSoftwareSubVersionFromByteString(subVersion);
                    newSoftwareVersion = Version.GetSoftwareVersion(softwareVersion, softwareSubVersion);
                    firmwareClass = gehFileHeaderData.FirmwareClass;
                }
            }
            streamReader.Close();
            return true;
        }

        /// <summary>Parse data in GEH object data</summary>
        /// <returns></returns>
        public void ParseGEHHeaderData()
        {
            gehFileHeaderData = new GEHFileHeaderData();
            gehFileHeaderData.Init(this.data);
        }

        /// <summary>Check if address is index address or absolute address</summary>
        /// <param name="dataLine"></param>
        /// <returns></returns>
        public bool IsRelativeAddress(string dataLine)
        {
            byte dataType = 0;
            Conversions.HexStringToByte(dataLine.Substring(7, 2), out dataType);
            // Record type 02 carries an absolute address. Every other type is treated as an
            // address relative to the line.
            if (dataType == 2)
            {
                return false;
            }
            return true;
        }

        /// <summary>Make deep clone of this object</summary>
        /// <returns>Cloned object</returns>
        public object Clone()
        {
            GEHFile cloned = new GEHFile();
            cloned.downloadable = downloadable;
            cloned.downloadType = downloadType;
            cloned.headerType = headerType;
            cloned.length = length;
            cloned.revisionType = revisionType;
            cloned.restartTime = restartTime;
            cloned.cardISGeneration = cardISGeneration;
            cloned.hardwareGeneration = hardwareGeneration;
            // The header data object is shared with the original, not copied. It is only replaced,
            // never changed in place, when ParseGEHHeaderData runs.
            cloned.gehFileHeaderData = gehFileHeaderData;
            cloned.containsHardwareGeneration = containsHardwareGeneration;
            cloned.downloadClass = downloadClass;
            cloned.firmwareClass = firmwareClass;
            cloned.containsDownloadClass = containsDownloadClass;
            cloned.FileType = FileType;
            cloned.FileName = FileName;

            if (softwareVersion != null)
            {
                cloned.softwareVersion = (VersionInfo)softwareVersion.Clone();
            }
            if (softwareSubVersion != null)
            {
                cloned.softwareSubVersion = (VersionInfo)softwareSubVersion.Clone();
            }
            if (newSoftwareVersion != null)
            {
                cloned.newSoftwareVersion = (VersionInfo)newSoftwareVersion.Clone();
            }
            if (softwareVersionSIS != null)
            {
                cloned.softwareVersionSIS = (SISVersionInfo)softwareVersionSIS.Clone();
            }
            if (newSoftwareVersionSIS != null)
            {
                cloned.newSoftwareVersionSIS = (SISVersionInfo)newSoftwareVersionSIS.Clone();
            }

            // A new object already starts with the default config, so a copy is made only when
            // this object's config differs from those defaults.
            if (cloned.config.CompareTo(this.config) != 0)
                cloned.config = (GEHFileConfig) this.config.Clone();

            foreach (string line in this.data)
            {
                cloned.Data.Add(line);
            }

            return cloned;
        }

        /// <summary>The set of cryptic values</summary>
        private static ushort[] cryptTable = new ushort[]
            {
                6521, 20667, 58582, 17150, 26021, 45538, 15808, 44551, 39453, 11078, 62312, 51349, 31828, 34598, 54914, 3900
            };


        /// <summary>Does headerline correspond to a firmware file?</summary>
        /// <param name="headerLine">Line to check</param>
        /// <returns>Yes or no</returns>
        private bool IsFirmwareFile(string headerLine)
        {
            // Header detection is a plain prefix test. With the defaults, ":06" is tested first in
            // Load, and the GTEL test is reached only when it fails.
            return headerLine.StartsWith(config.FileStart);
        }

        /// <summary>Is file a GTEL file?</summary>
        /// <param name="headerLine">Line to check</param>
        /// <returns>Yes or no</returns>
        private bool IsGTELFile(string headerLine)
        {
            return headerLine.StartsWith(config.FileStartGTEL);
        }
    }
}
