using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Utils.Functions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanbevel.Communication.Common.Cct.Download
{
    /// <summary>
    /// Helper object to read GEHmetadata
    /// </summary>
    public class GEHFileHeaderData
    {
        /// <summary>
        /// Generation of 150 card
        /// </summary>
        public enum FeatureGenerations : byte
        {
            isGE150GEHFile = 0x01,
        }
        /// <summary>
        /// Maximum firmware size for generation 2 Storage media
        /// </summary>
        private static int firmwaresizeMaxGeneration2 = 0x00180000;
        /// <summary>
        /// The firmware type value of CPUCard Firmware files
        /// </summary>
        private static byte cpucardfirmwareType = 0x0E;
        /// <summary>
        /// Checks if this GEH is a CPUCard based GEH file
        /// </summary>
        public bool IsCPUCardGEHFile { get; private set; }
        /// <summary>
        /// Check for GE150card type
        /// </summary>
        public bool IsGE150GEHFile { get; private set; }
        /// <summary>
        /// Detected ISGeneration of the CPUCardGEHfile
        /// </summary>
        public ISGeneration ISGeneration { get; private set; }
        /// <summary>
        /// The firmware class for the CCT of the given GEHfile
        /// </summary>
        public byte FirmwareClass { get; private set; }

        #region Data variables fill, version, checksum, checks, types
        private byte firmwareVersion;               //  1 Version
        private byte zipType;                       //  1 Type of ZIP (Deflate / Shrink)
        private byte[] fillVariable1 = new byte[12];// 12 Variable or unregistered data
        private byte[] checksum = new byte[2];      //  2 Contains the checksum of all CPU data
        private byte[] fillVariable2 = new byte[6]; //  6 Variable or unregistered data
        private byte[] downloadATMega = new byte[2];//  2 Used by ST-4 to code firmware for communication.  Must be carefully coordinated with the programs which update the firmware files.  Currently only 0x0201
        private byte[] downloadID = new byte[4];    //  4 Software up to revision 0x00050007 the downloadID = FileType (see advancing GEH download header)
        private byte[] firmwareSize = new byte[4];  //  4 File size.  The main program updates this field with the actual programmed size.  The programmed values in this field contain powers of 2 only.

        private byte[] firmwareTypeCheck = new byte[2];//  2 Type of firmware
        private byte firmwareType;                  //  1 Type of firmware
        private byte firmwareTypeSub;               //  1 Subtype of firmware
        private byte stationType;                   //  1 Stationtype for which the firmware is used
        private byte stationTypeSub;                //  1 Subtype of the stationtype
        private byte cardTypeSub;                   //  1 Special key (card) subtype for the station
        private byte stationDriverClass;            //  1 Indicates to which driver class the station belongs
        private byte stationClassSub;               //  1 Subtype of class
        private byte driverMode;                    //  1 Indicates the profile set used by the WSSpi driver
        private byte wsspiClass;                    //  1 WSSpi-class: (Fixed in firmwarecompilation)
        private byte firmwareClass;                 //  1 Firmware class: Additional feature extension for CCT2 behavior combination with WSSpi class
        private byte[] fillFix = new byte[13];      // 13 Major fixed data

        private byte featureGeneration;             //  1 Indicates the FW generation (Bitmassking)
        private byte firmwareCPUSubtype;            //  1 Subtype of the firmware's destination CPU-card (behavior depends on the firmwaretype)
        private byte firmwareCPUType;               //  1 Type of the firmware's destination CPU-card (behavior depends on the firmwaretype)
        private byte[] firmwareSizeMax = new byte[4];//  4 File size for Hardware
        #endregion

        /// <summary>
        /// Parses the header data and derives the properties
        /// </summary>
        /// <param name="data">Data arraylist of the GEH file per byte</param>
        public void Init(IList<string> data)
        {
            ParseData(data);
            ConvertData();
        }

        /// <summary>Parses the GEH header info.</summary>
        /// <param name="data">The GEH data lines..</param>
        private void ParseData(IList<string> data)
        {
            foreach (string aLine in data)
            {
                int offset = 0;
                string lineIndex = GEHFile.GetLineIndex(aLine);
                // Every line is decoded, including non-header lines, before its index is checked.
                // A line too short for the fixed offsets throws here.
                string lineData = GEHFile.GetLineData(aLine);
                if (lineIndex.CompareTo("000C") == 0)
                {
                    ParseGEHHeaderSingleByte(lineData, ref firmwareVersion, ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref zipType, ref offset);
                    // Multi-byte fields are stored in reverse order, so the first byte in the line
                    // goes to the highest array index. This keeps each array in big-endian order
                    // for hex conversion.
                    ParseGEHHeaderSingleByte(lineData, ref fillVariable1[11], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref fillVariable1[10], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref fillVariable1[9], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref fillVariable1[8], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref fillVariable1[7], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref fillVariable1[6], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref fillVariable1[5], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref fillVariable1[4], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref fillVariable1[3], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref fillVariable1[2], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref fillVariable1[1], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref fillVariable1[0], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref checksum[1], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref checksum[0], ref offset);
                }
                else if (lineIndex.CompareTo("000D") == 0)
                {
                    ParseGEHHeaderSingleByte(lineData, ref fillVariable2[5], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref fillVariable2[4], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref fillVariable2[3], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref fillVariable2[2], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref fillVariable2[1], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref fillVariable2[0], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref downloadATMega[1], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref downloadATMega[0], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref downloadID[3], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref downloadID[2], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref downloadID[1], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref downloadID[0], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref firmwareSize[3], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref firmwareSize[2], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref firmwareSize[1], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref firmwareSize[0], ref offset);
                }
                else if (lineIndex.CompareTo("000E") == 0)
                {
                    ParseGEHHeaderSingleByte(lineData, ref firmwareTypeCheck[1], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref firmwareTypeCheck[0], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref firmwareType, ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref firmwareTypeSub, ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref stationType, ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref stationTypeSub, ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref cardTypeSub, ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref stationDriverClass, ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref stationClassSub, ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref driverMode, ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref wsspiClass, ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref firmwareClass, ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref fillFix[12], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref fillFix[11], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref fillFix[10], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref fillFix[9], ref offset);
                }
                else if (lineIndex.CompareTo("000F") == 0)
                {
                    ParseGEHHeaderSingleByte(lineData, ref fillFix[8], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref fillFix[7], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref fillFix[6], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref fillFix[5], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref fillFix[4], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref fillFix[3], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref fillFix[2], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref fillFix[1], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref fillFix[0], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref featureGeneration, ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref firmwareCPUSubtype, ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref firmwareCPUType, ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref firmwareSizeMax[3], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref firmwareSizeMax[2], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref firmwareSizeMax[1], ref offset);
                    ParseGEHHeaderSingleByte(lineData, ref firmwareSizeMax[0], ref offset);
                    // Line 000F holds the last header field, so scanning stops here. Later data
                    // lines are never examined.
                    break;
                }
            }
        }

        /// <summary>Parses single bytes</summary>
        /// <param name="line">The line.</param>
        /// <param name="data">The data.</param>
        /// <param name="offset">The offset.</param>
        private void ParseGEHHeaderSingleByte(string line, ref byte data, ref int offset)
        {
            // Each call reads two hex characters from offset and then moves on, so the order of
            // the calls must match the byte order in the line.
            Conversions.HexStringToByte(line.Substring(offset, 2), out data);
            offset += 2;
        }
        /// <summary>
        /// Derives the public properties from the parsed header data
        /// </summary>
        private void ConvertData()
        {
            // All derived values come from fields filled in by ParseData. When the header lines
            // are missing, the fields stay 0, so the file is not a CPU card file and the
            // generation is not set.
            SetFirmwareClass();
            SetIsCPUCardGEHFile();
            SetISGeneration();
            SetIsGE150GEHFile();
        }
        /// <summary>
        /// Sets the firmware class
        /// </summary>
        private void SetFirmwareClass()
        {
            FirmwareClass = this.firmwareClass;
        }

        /// <summary>
        /// Sets the ISGeneration
        /// </summary>
        private void SetISGeneration()
        {
            // ISGeneration is set only for CPU card firmware. For other files it keeps its default
            // value.
            if (this.firmwareType != GEHFileHeaderData.cpucardfirmwareType)
                return;
            uint size;
            Conversions.HexStringToUInt32(Conversions.BytesToHexString(this.firmwareSizeMax), out size);
            this.ISGeneration = (size < firmwaresizeMaxGeneration2) ?
                   Common.DataTypes.ISGeneration.Generation1 : ISGeneration.Generation2;
        }

        /// <summary>
        /// Sets if this is a CPU file
        /// </summary>
        private void SetIsCPUCardGEHFile()
        {
            this.IsCPUCardGEHFile = this.firmwareType == GEHFileHeaderData.cpucardfirmwareType;
        }

        /// <summary>
        /// Sets if this is a GE150 file
        /// </summary>
        private void SetIsGE150GEHFile()
        {
            this.IsGE150GEHFile = this.featureGeneration == (byte)FeatureGenerations.isGE150GEHFile;
        }
    }
}
