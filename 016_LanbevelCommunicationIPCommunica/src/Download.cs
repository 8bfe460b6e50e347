namespace Lanbevel.Communication.IPCommunication
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Holds the downloading data from the Intel-hex file,
    /// which can be used by the lower downloading classes to provide its protocol specific formatted lines.
    /// </summary>
    public class Download
    {
        /// <summary>
        /// the bytes decoded per one uC instruction command element.
        /// </summary>
        public const int BytesPerEntry = 16;

        /// <summary>
        /// The hextable that stores the data from the Intel-hex-file.
        /// </summary>
        private Hashtable gehdata;

        /// <summary>
        /// the type of the remote station of which we want to download.
        /// </summary>
        private DownloadStationType downloadstation;

        /// <summary>
        /// The module number of the remote dect station of which we want to download.
        /// </summary>
        private int dectmodule;

        /// <summary>
        /// The debug flag that we want to start dect debug.
        /// </summary>
        private bool dectdebug;

        /// <summary>
        /// The the trace flag that we want to start bfin trace.
        /// </summary>
        private bool bfintrace;

        /// <summary>
        /// Array list to store the hsx data.
        /// </summary>
        private ArrayList hsxdata;

        /// <summary>
        /// Array list to store the DECT EEPROM data.
        /// </summary>
        private ArrayList eepromdata;

        /// <summary>
        /// A table of integers (shorts) used for the hexadecimal decrypting.
        /// </summary>
        private ushort[] cryptTable = new ushort[] {
            0x0000, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000,
            0x0000, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000, 0x0000
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="Download"/> class.
        /// </summary>
        public Download()
        {
            // Only MaxAddress is reset here, so the station type keeps its enum default until the
            // other constructor is used.
            this.MaxAddress = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Download"/> class.
        /// </summary>
        /// <param name="dlt">Type of the downloaded station.</param>
        public Download(DownloadStationType dlt)
        {
            this.downloadstation = dlt;
        }

        /// <summary>
        /// Thrown on a checksum error in the file to download.
        /// </summary>
        public class ChecksumException : Exception
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="ChecksumException"/> class.
            /// </summary>
            /// <param name="message">the message to display in the exceptions message box</param>
            public ChecksumException(string message)
                : base(message)
            {
            }
        }

        /// <summary>
        /// Callback delegate to callback methods.
        /// </summary>
        /// <param name="sender">sender object is not used here</param>
        /// <param name="e">The argument that are passed back with the callback.</param>
        public delegate void ProgressCallback(object sender, ProgressCallbackEventArgs e);

        /// <summary>
        /// Gets  or sets the max address of the file to download.
        /// </summary>
        public uint MaxAddress { get; set; }

        /// <summary>
        /// Gets the byte at the specific location from the tele  string.
        /// </summary>
        /// <param name="tele">Received tele string.</param>
        /// <param name="byteNr">Byte Number to retreive.</param>
        /// <returns>the byte derived from the tele string.</returns>
        public static byte GetByte(string tele, int byteNr)
        {
            // byteNr counts hex digit pairs, not characters: byteNr 1 reads characters 2 and 3, so
            // "100C00" gives 0x0C.
            try
            {
                // return 0 for no data --- GEH-lines can be smaller than 16 bytes
                if (tele.Length < (byteNr * 2) + 2)
                {
                    // A line too short for the requested pair yields 0 instead of failing, so a
                    // short line reads as zero-padded.
                    return 0;
                }

                return byte.Parse(tele.Substring(byteNr * 2, 2), System.Globalization.NumberStyles.HexNumber);
            }
            catch
            {
                // Any parse failure is rethrown with the character position of the pair (byteNr *
                // 2), and the original exception is dropped.
                throw new Exception(string.Format("Non-Hex-Digit in '{0}' \r\nat pos {1}", tele, byteNr * 2));
            }
        }

        /// <summary>
        /// To get the type of the remote station for which we wanna update the fw.
        /// </summary>
        /// <returns>The type the remote station is.</returns>
        public DownloadStationType GetStationType()
        {
            return this.downloadstation;
        }

        /// <summary>
        /// To set the dect module number.
        /// </summary>
        /// <param name="dect_module">he module number of the remote dect station which we wanna update.</param>
        public void SetDectModule(int dect_module)
        {
            this.dectmodule = dect_module;
        }

        /// <summary>
        /// To get the dect module number.
        /// </summary>
        /// <returns>The module number of the remote dect station which we wanna update.</returns>
        public int GetDectModule()
        {
            return this.dectmodule;
        }

        /// <summary>
        /// To set the blackfin trace flag.
        /// </summary>
        /// <param name="activate">The flag to activate the debug.</param>
        public void SetBfinTrace(bool activate)
        {
            this.bfintrace = activate;
        }

        /// <summary>
        /// To get the Blackfin trace flag.
        /// </summary>
        /// <returns>The flag indicating if the Bfin trace should be activated.</returns>
        public bool GetBfinTrace()
        {
            return this.bfintrace;
        }

        /// <summary>
        /// To set the dect debug flag.
        /// </summary>
        /// <param name="activate">The flag to activate the debug.</param>
        public void SetDectDebug(bool activate)
        {
            this.dectdebug = activate;
        }

        /// <summary>
        /// To get the dect debug flag.
        /// </summary>
        /// <returns>The flag indicating if the dect debug should be activated.</returns>
        public bool GetDectDebug()
        {
            return this.dectdebug;
        }

        /// <summary>
        /// To set the dect eeprom data.
        /// </summary>
        /// <param name="data">The dect module eeprom data</param>
        public void SetDectEEPROMData(byte[] data)
        {
            this.eepromdata = new ArrayList();
            for (int i = 0; i < data.Length; i++)
            {
                this.eepromdata.Add(data[i]);
            }
        }

        /// <summary>
        /// To set the download maximum address length.
        /// </summary>
        /// <param name="adr">the maximum address that the file can download.</param>
        public void SetMaxAdress(uint adr)
        {
            this.MaxAddress = adr;
        }

        /// <summary>
        /// To read the file according to its download type.
        /// </summary>
        /// <param name="fileName">the name of the file that should be downloaded.</param>
        public void ReadFile(string fileName)
        {
            // Only the ET and DECT station types load a file; every other type leaves the data
            // tables unset.
            if (DownloadStationType.DOWNLOAD_STATION_BLACKFIN == this.downloadstation)
            {
                this.ReadFileGEH(fileName);
            }

            if (DownloadStationType.DOWNLOAD_STATION_DECT == this.downloadstation)
            {
                this.ReadFileDECT(fileName);
            }
        }

        /// <summary>
        /// Does the GEH file reading here.
        /// </summary>
        /// <param name="fileName">the file to read.</param>
        /// <exception cref="ChecksumException">throw exception in case of file or line checksum error.</exception>
        public void ReadFileGEH(string fileName)
        {
            // Lines are keyed by their full address (load offset plus the extended high part), so
            // a later line with the same address replaces the earlier one.
            this.gehdata = new Hashtable(4 * 1024);
            string line;

            uint highAdress = 0;
            uint adress = 0;
            int i = 0;
            byte[] data;
            ushort checkSum = 0;
            ushort adressCheckSum = 0;
            using (StreamReader sr = new StreamReader(fileName))
            {
                do
                {
                    line = sr.ReadLine();
                    // Reading ends at end of stream or at the end-of-file record, and anything
                    // after that record is ignored.
                    if (line == null)
                    {
                        break;
                    }
                    else if (line == ":00000001FF")
                    {
                        break;
                    }

                    // Every line must start with a colon; the rest is trimmed before decoding.
                    if (line.StartsWith(":"))
                    {
                        line = line.Substring(1).Trim();
                    }
                    else
                    {
                        throw new Exception("#EX# invalid line in GEH-file:\r\n" + line);
                    }

                    // i counts the lines read, so the second line of the file (i == 1) is skipped
                    // completely: it gets no checksum, no decoding and no storage.
                    if (i != 1)
                    {
                        // cut out trailing comment
                        if (line.IndexOf(';') >= 0)
                        {
                            line = line.Substring(0, line.IndexOf(';')).Trim();
                        }

                        // Hex pairs are converted left to right; an odd trailing character is
                        // ignored.
                        data = this.HexStringToBytes(line);
                        byte opcode = data[0]; // command type value with the word for the implied operation's machine code.
                        // The switch below keys on the fourth byte of the line, data[3], and the
                        // line length is not checked, so a line shorter than 4 bytes throws here.
                        byte byteCount = data[3]; // number of manchine code bytes in this line -> default is 16

                        // calc Adress
                        adress = (uint)((GetByte(line, 1) << 8) + GetByte(line, 2)); // record load offset from the base adress.

                        // The values 1, 2, 3, 5 and 0x7E are skipped explicitly, and any value not
                        // listed is skipped as well.
                        switch (byteCount)
                        {
                            case 0x01:
                            case 0x02:
                            case 0x03:
                            case 0x05:
                            case 0x7E:
                                {
                                    break;
                                }

                            case 0x00:
                            case 0x10: // 16 DEC
                                {
                                    // All bytes of the line, including its trailing checksum byte,
                                    // must sum to 0 modulo 256, which is checked before any
                                    // decoding.
                                    if (this.CalcLineCheckSum(data) != 0)
                                    {
                                        throw new ChecksumException("Line checksum error!");
                                    }

                                    // Only lines with 0x10 in data[3] are decoded; lines with 0x00
                                    // are stored as read.
                                    if (byteCount == BytesPerEntry)
                                    {
                                        data = this.DecodeLineIntelHex(data);
                                    }

                                    // The line at address 0xC0 carries the expected file checksum
                                    // as a little-endian word in bytes 18 and 19, so that line
                                    // needs at least 20 bytes.
                                    if (adress == 0xC0)
                                    {
                                        adressCheckSum = (ushort)(data[18] + (data[19] << 8));
                                    }

                                    // The word sum is 16 bits and wraps on overflow.
                                    checkSum += this.CalcWordCheckSum(data);
                                    // The 4 header bytes and the trailing checksum byte are
                                    // dropped, so a 21-byte line stores 16 data bytes.
                                    byte[] hexLine = new byte[data.Length - 5];
                                    Array.Copy(data, 4, hexLine, 0, hexLine.Length);

                                    // if datasegment is detected than remember the first dataword for later comparison
                                    this.gehdata[adress + highAdress] = hexLine;

                                    // remember MaxAddress for download
                                    this.MaxAddress = adress + highAdress;
                                    // MaxAddress becomes the start address of the last stored
                                    // line, not the highest address in the file.
                                    break;
                                }

                            case 0x04:
                                {
                                    // An extended address line sets the upper 16 bits of the
                                    // address from data[4] and data[5]: 0x00, 0x01 gives
                                    // 0x00010000.
                                    highAdress = (uint)((data[4] << 24) + (data[5] << 16));
                                    break;
                                }
                        }
                    }

                    i++;
                }
                while (line != null);
            }

            // The file checksum error is raised only when both the expected value and the
            // accumulated sum are non-zero.
            if (adressCheckSum != 0 && checkSum != 0)
            {
                throw new ChecksumException("File checksum error!");
            }
        }

        /// <summary>
        /// Does the file reading here.
        /// </summary>
        /// <param name="fileName">the file to read.</param>
        /// <exception cref="Exception">thrown in case of exception while reading hsx</exception>
        public void ReadFileDECT(string fileName)
        {
            // The extension is matched case-insensitively; any other extension leaves hsxdata
            // unset.
            if (fileName.ToLower().EndsWith("bin"))
            {
                this.ReadFileBIN(fileName);
            }

            if (fileName.ToLower().EndsWith("hsx"))
            {
                this.ReadFileHSX(fileName);
            }
        }

        /// <summary>
        /// Does the BIN file reading here.
        /// </summary>
        /// <param name="fileName">the file to read.</param>
        public void ReadFileBIN(string fileName)
        {
            this.hsxdata = new ArrayList();
            // The reader and stream are closed only when the whole file has been read without an
            // exception.
            FileStream fileStream = File.OpenRead(fileName);
            BinaryReader readFile = new BinaryReader(fileStream);

            int i = 0;
            for (int len = (int)readFile.BaseStream.Length; i < len; i++)
            {
                byte tmpdata = readFile.ReadByte();
                this.hsxdata.Add(tmpdata);
            }

            // MaxAddress is the byte count, one past the last index: a 1024-byte file gives 1024.
            this.MaxAddress = (uint)i;
            readFile.Close();
            fileStream.Close();
        }

        /// <summary>
        /// Does the HSX file reading here.
        /// </summary>
        /// <param name="fileName">the file to read.</param>
        public void ReadFileHSX(string fileName)
        {
            this.hsxdata = new ArrayList();
            string line;

            int line_count = 0;
            int last_adress = 0;
            long start_adress = 0;
            long start_lo = 0;
            long end_lo = 0;

            using (StreamReader sr = new StreamReader(fileName))
            {
                line = sr.ReadLine();
                do
                {
                    // The leading start character is skipped, and length is the number of hex
                    // pairs that follow it.
                    int length = (line.Length - 1) / 2;
                    int cur_adress = 0;
                    Hsx_state_t state = Hsx_state_t.HSX_STATE_NONE;

                    for (int i = 0; i < length; i++)
                    {
                        // The case is folded and then a-f are shifted to follow '9', so
                        // subtracting '0' gives 10-15. Other characters are not validated.
                        byte highDigit = (byte)(char.ToLower(line[(i * 2) + 1]));
                        if (highDigit >= 'a')
                        {
                            highDigit -= (byte)('a' - '0' - 10);
                        }

                        byte lowDigit = (byte)(char.ToLower(line[(i * 2) + 2]));
                        if (lowDigit >= 'a')
                        {
                            lowDigit -= (byte)('a' - '0' - 10);
                        }

                        // Both verified a-f as lower-case, so get value via 0-9 as upper bound in hex notation.
                        int value = ((highDigit - '0') * 16) + (lowDigit - '0');

                        // Pair 0 is not used. Pairs 1 and 2 form the 16-bit record address, high
                        // byte first. Pair 3 is the record type. The last pair is excluded by the
                        // i < length - 1 test.
                        switch (i)
                        {
                            case 1: // Nr of bytes
                                {
                                    cur_adress = value * 256;
                                    break;
                                }

                            case 2: // Adress
                                {
                                    cur_adress += value;
                                    break;
                                }

                            case 3: // Type
                                {
                                    if (value == 4)
                                    {
                                        state = Hsx_state_t.HSX_STATE_ADR;
                                    }

                                    if (value == 0)
                                    {
                                        state = Hsx_state_t.HSX_STATE_DATA;
                                    }

                                    break;
                                }

                            default:
                                {
                                    break;
                                }
                        }

                        if (i >= 4 && i < length - 1)
                        {
                            if (Hsx_state_t.HSX_STATE_DATA == state)
                            {
                                // Any gap between the last written byte and this byte's absolute
                                // address is filled with 0xFF. A negative gap adds nothing, so
                                // overlapping data is appended, not overwritten.
                                long len = start_adress + cur_adress - last_adress;

                                // fill the gap up to cur_adress with 0xff
                                for (int j = 0; j < len; j++)
                                {
                                    this.hsxdata.Add((byte)0xff);
                                    last_adress++;
                                }

                                this.hsxdata.Add((byte)value);
                                last_adress++;
                            }

                            if (Hsx_state_t.HSX_STATE_ADR == state)
                            {
                                // The first line's extended address is taken as the base. Later
                                // extended addresses are measured against it, so base 0x0800
                                // followed by 0x0801 puts data at 0x10000.
                                if (line_count == 0)
                                {
                                    if (i == 4)
                                    {
                                        start_lo = value * 256;
                                    }
                                    else
                                    {
                                        start_lo += value;

                                        // (BaseAdress low)
                                        end_lo = start_lo;
                                    }
                                }
                                else
                                {
                                    if (i == 4)
                                    {
                                        end_lo = value * 256;
                                    }
                                    else
                                    {
                                        end_lo += value;
                                    }
                                }

                                if (i == 5)
                                {
                                    // Only the difference from the first extended address is kept,
                                    // shifted into the upper 16 bits.
                                    start_adress = (end_lo - start_lo) << 16;
                                }
                            }
                        }
                    }

                    line = sr.ReadLine();
                    line_count++;
                }
                while (line != null);
            }

            // MaxAddress is the number of bytes produced, including the 0xFF fill.
            this.MaxAddress = (uint)last_adress;
        }

        /// <summary>
        /// Writes the whole data block to the console.
        /// </summary>
        public void SendData()
        {
            // The loop is inclusive of MaxAddress and reads only the GEH table, so it needs
            // ReadFileGEH to have run.
            for (uint adr = 0; adr <= this.MaxAddress; adr += 16)
            {
                byte[] data = this.GetData(adr, Download.BytesPerEntry);
                StringBuilder strBuffer = new StringBuilder();
                for (int i = 0; i < data.Length; i++)
                {
                    strBuffer.Append(data[i].ToString("X2") + " ");
                }

                Console.WriteLine("0x" + adr.ToString("X4") + " = " + strBuffer.ToString());
            }
        }

        /// <summary>
        /// Gets the data from the GEH hextable
        /// </summary>
        /// <param name="address">where to start reading in the table</param>
        /// <param name="len">byte count to read for one line</param>
        /// <returns>the data that was read from the position inside the GEH table</returns>
        public byte[] GetDataGEH(uint address, uint len)
        {
            byte[] data = new byte[len];
            uint actLen = 0;
            while (actLen < len)
            {
                // Table keys are 16-byte aligned, and the low nibble indexes into the stored line:
                // address 0x1234 reads key 0x1230, index 4.
                uint tmpAdress = (address + actLen) & 0xFFFFFFF0;
                uint index = (address + actLen) & 0xF;
                if (this.gehdata.Contains(tmpAdress) == true)
                {
                    byte[] hexData = this.gehdata[tmpAdress] as byte[];
                    // Reading stops at the first missing key or short line, so the result can be
                    // shorter than len, or even empty.
                    if (hexData.Length <= index)
                    {
                        break;
                    }

                    data[actLen] = hexData[index];
                    actLen++;
                }
                else
                {
                    break;
                }
            }

            // The full buffer is returned only when every requested byte was found; otherwise it
            // is trimmed to the bytes actually read.
            if (actLen == len)
            {
                return data;
            }
            else
            {
                byte[] returnData = new byte[actLen];
                Array.Copy(data, 0, returnData, 0, actLen);
                return returnData;
            }
        }

        /// <summary>
        /// Gets the data from the DECT BIN arraylist.
        /// </summary>
        /// <param name="adress">where to start reading in the table"</param>
        /// <param name="len">byte count to read for one line"</param>
        /// <returns>the data that was read from the position inside the DECT BIN array</returns>
        public byte[] GetDataBin(uint adress, uint len)
        {
            byte[] pucData_uc = null;
            // A start address past the end gives an empty array; otherwise the count is clamped to
            // what remains in hsxdata.
            uint actLen = adress < this.hsxdata.Count ? Math.Min((uint)(this.hsxdata.Count - adress), len) : 0;

            pucData_uc = new byte[actLen];
            for (int i = 0; i < actLen; i++)
            {
                pucData_uc[i] = (byte)this.hsxdata[(int)(adress + i)];
            }

            return pucData_uc;
        }

        /// <summary>
        /// Gets the data from the DECT EEPROM arraylist.
        /// </summary>
        /// <param name="adress">where to start reading in the table"</param>
        /// <param name="len">byte count to read for one line"</param>
        /// <returns>the data that was read from the position inside the DECT EEPROM array</returns>
        public byte[] GetDataEEPROM(uint adress, uint len)
        {
            byte[] pucData_uc = null;
            // This is the same clamping as GetDataBin, applied to eepromdata, which must be set by
            // SetDectEEPROMData first.
            uint actLen = adress < this.eepromdata.Count ? Math.Min((uint)(this.eepromdata.Count - adress), len) : 0;

            pucData_uc = new byte[actLen];
            for (int i = 0; i < actLen; i++)
            {
                pucData_uc[i] = (byte)this.eepromdata[(int)(adress + i)];
            }

            return pucData_uc;
        }

        /// <summary>
        /// Gets the data from the GEH hextable.
        /// </summary>
        /// <param name="address">where to start reading in the table"</param>
        /// <param name="len">byte count to read for one line"</param>
        /// <returns>the data that was read from the position inside the GEH table</returns>
        public byte[] GetData(uint address, int len)
        {
            byte[] data = new byte[len];
            uint actLen = 0;
            while (actLen < len)
            {
                // This has the same 16-byte keying and early stop as GetDataGEH, but len is signed
                // here.
                uint tmpAdress = (address + actLen) & 0xFFFFFFF0;
                uint index = (address + actLen) & 0xF;
                if (this.gehdata.Contains(tmpAdress) == true)
                {
                    byte[] hexData = this.gehdata[tmpAdress] as byte[];
                    if (hexData.Length <= index)
                    {
                        break;
                    }

                    data[actLen] = hexData[index];
                    actLen++;
                }
                else
                {
                    break;
                }
            }

            if (actLen == len)
            {
                return data;
            }
            else
            {
                byte[] returnData = new byte[actLen];
                Array.Copy(data, 0, returnData, 0, actLen);
                return returnData;
            }
        }

        /// <summary>
        /// Encodes the command according to the intelhex specification.
        /// </summary>
        /// <param name="data">the GEH data to encode</param>
        /// <returns>the encoded data that will be decrypted at the station again ^^</returns>
        private byte[] EncodeLineIntelHex(byte[] data)
        {
            uint address = (uint)((data[1] << 8) + data[2]);
            data[3] = Download.BytesPerEntry;

            /* encode data line */
            ushort ucClock = 0;
            for (int i = 0; i < data.Length - 5; i += 2)
            {
                ushort data_us1 = (ushort)(data[4 + i] | (data[5 + i] << 8));
                data_us1 -= (ushort)address;
                for (ushort w = 0; w < Download.BytesPerEntry; w++)
                {
                    ucClock = this.cryptTable[w];
                    if (((data_us1 ^ ucClock) & 0xf) == w)
                    {
                        break;
                    }
                }

                data_us1 ^= ucClock;
                data_us1 ^= (ushort)(data_us1 << 8);

                data[4 + i] = (byte)((data_us1) & 0xFF);
                data[5 + i] = (byte)(((data_us1) >> 8) & 0xFF);

                address = unchecked(address + 2);
            }

            return data;
        }

        /// <summary>
        /// Decodes the command according to the intelhex specification.
        /// </summary>
        /// <param name="data">the encoded intelhex data to decode</param>
        /// <returns>the decoded GEH data</returns>
        private byte[] DecodeLineIntelHex(byte[] data)
        {
            // The base address comes from bytes 1 and 2. data[3] is cleared after the line
            // checksum has already been verified by the caller.
            uint address = (uint)((data[1] << 8) + data[2]);
            data[3] = 0x00;

            /* decode data line */
            for (int i = 0; i < data.Length - 5; i += 2)
            {
                // Data is handled as little-endian 16-bit words starting at byte 4.
                ushort data_us1 = (ushort)(data[4 + i] | (data[5 + i] << 8));

                /* decode data */
                data_us1 ^= (ushort)(data_us1 << 8);
                data_us1 ^= this.cryptTable[data_us1 & 0xF];

                /* add address */
                data_us1 += (ushort)(address + i);
                data[4 + i] = (byte)((data_us1) & 0xFF);
                data[5 + i] = (byte)(((data_us1) >> 8) & 0xFF);
            }

            return data;
        }

        /// <summary>
        /// Computes the checksum over one line.
        /// </summary>
        /// <param name="data">data of which we wanna compute the checksum (in bytes)</param>
        /// <returns>the checksum as byte value.</returns>
        private byte CalcLineCheckSum(byte[] data)
        {
            uint sum = 0;
            for (int i = 0; i < data.Length; i++)
            {
                sum += data[i];
            }

            // Returns the two's complement of the low byte of the sum, which is 0 exactly when all
            // bytes sum to 0 modulo 256.
            return (byte)(-(sum & 0xFF));
        }

        /// <summary>
        /// Calculates the checksum over one hlex line.
        /// </summary>
        /// <param name="data">the data of which we want to compute the checksum</param>
        /// <returns>a 16 bit checksum computed from the parameter</returns>
        private ushort CalcWordCheckSum(byte[] data)
        {
            ushort sum = 0;
            // Sums little-endian words from byte 4, stopping before the last two bytes: a 21-byte
            // line adds the words starting at bytes 4 to 18, 8 words in all.
            for (int i = 4; i < data.Length - 2; i += 2)
            {
                sum += (ushort)(data[i] + (data[i + 1] << 8));
            }

            return sum;
        }

        /// <summary>
        /// Converts Parameter of hexstring type into a byte-array.
        /// </summary>
        /// <param name="hexString">the hexString to convert to an array of bytes</param>
        /// <returns>an array of bytes decoded from the hex string.</returns>
        private byte[] HexStringToBytes(string hexString)
        {
            byte[] bytes = new byte[hexString.Length / 2];
            for (int i = 0; i < hexString.Length / 2; i++)
            {
                bytes[i] = byte.Parse(hexString.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber);
            }

            return bytes;
        }

        /// <summary>
        /// ProgressCallBack gets called everytime download progress is updated.
        /// It notifies the using class on the current status of the download.
        /// </summary>
        public class ProgressCallbackEventArgs : EventArgs
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="ProgressCallbackEventArgs"/> class.
            /// </summary>
            /// <param name="min">min progress byte count seen</param>
            /// <param name="max">max download byte count seen since download start</param>
            /// <param name="progress">The bytes that are already downloaded to the station.</param>
            public ProgressCallbackEventArgs(uint min, uint max, uint progress)
            {
                this.Min = min;
                this.Max = max;
                this.Progress = progress;
            }

            /// <summary>
            /// Gets or sets the value indicating the minimum download progress seen.
            /// </summary>
            public uint Min { get; set; }

            /// <summary>
            /// Gets or sets the value indicating the maximum download progress seen so far.
            /// </summary>
            public uint Max { get; set; }

            /// <summary>
            /// Gets or sets the value indicating the current download progress.
            /// </summary>
            public uint Progress { get; set; }
        }
    }
}
