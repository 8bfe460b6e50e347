using System;
using System.Collections.Generic;
using System.Linq;
using Lanbevel.Communication.PreAudioClient.Support;
using System.Text;
using System.IO;
using Lanbevel.Utils.Functions;

// ReSharper disable once CheckNamespace
namespace Lanbevel.PreAudioClient.Support
{
    [Serializable]
    public class DLPlaylist
    {
        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger("Communication");

        //constants
        
        private const uint MaxBlockSize = 1572864; //1,5MByte
        /// <summary>
        /// The general header is exactly 16 hex records of 16 bytes each, as written by
        /// WriteHeader.
        /// </summary>
        private const uint GeneralHeaderSize = 256;
        /// <summary>
        /// The header table has room for 120 entries of 32 bytes each (3840 bytes), so header plus
        /// table is 4096 bytes.
        /// </summary>
        private const uint HeaderPerBlock = 120;
        private const uint AudioHeaderSize = 32;


        /// <summary>
        /// Filled by FillDownloadStreams; null until it has run, so Clear would throw before that.
        /// </summary>
        private List<StreamReader> _blockStreams;
        private int _cardMemory;
        private string _name;
        private uint _checkSum;
        private List<DLAudioFile> _files;
        private MemoryStream _dataStream = new MemoryStream();

        /// <summary>
        /// Maximum number of data blocks that can be transmitted to the player.
        /// </summary>
        public int MaxBlockCount
        {
            get
            {
                // A card no larger than one block gets a single block; any larger card is allowed
                // up to 5 blocks.
                return _cardMemory <= MaxBlockSize ? 1 : 5;
            }
        }

        /// <summary>
        /// BlockStreams streams that can be send via PreAudio to the device, these streams are not persistent for serialization.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public List<StreamReader> BlockStreams
        {
            get { return _blockStreams; }
        }

        /// <summary>
        /// Sets and gets the name of the playlist
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Sets and gets the checksum of the playlist. 
        /// </summary>
        public uint CheckSum
        {
            get { return _checkSum; }
            set { _checkSum = value; }
        }

        /// <summary>
        /// Sets and gets the List of audiofiles contained with playlist
        /// </summary>
        public List<DLAudioFile> Files
        {
            get { return _files; }
            set { _files = value; }
        }

        /// <summary>
        /// sets and gets the cardMemory-Size
        /// </summary>
        public int CardMemory
        {
            get { return _cardMemory; }
            set { _cardMemory = value; }
        }

        #region debug

        private bool _doWriteDebugFile;
        private TextWriter _writer;

        #endregion

        /// <summary>
        /// Parameterless c'tor
        /// </summary>
        public DLPlaylist()
        {
            Init();
        }

        /// <summary>
        /// Construct a playlist with a name and a max size the audiofiles are allowed to have together
        /// </summary>
        /// <param name="name"></param>
        /// <param name="cardMemory"></param>
        public DLPlaylist(string name, int cardMemory)
        {
            Init();
            _name = name;
            _cardMemory = cardMemory;
            _files = new List<DLAudioFile>();
            _checkSum = 0;
        }

        /// <summary>
        /// Clears the Blockstreams to free memory.
        /// </summary>
        public void Clear()
        {
            _blockStreams.Clear();
        }

        /// <summary>
        /// Fills the stream to download with data
        /// </summary>
        /// <returns></returns>
        public bool FillDownloadStreams()
        {
            // Returns false on any failure. Blocks finished before the failure stay in
            // BlockStreams.
            bool functionReturnValue = true;
            _blockStreams = new List<StreamReader>();
            StreamWriter writer = null;
            int blockNumber = 0;

            try
            {
                //One Sector is allways 256 byte
                //start address is 256 bytes so the Header is size 0x800
                List<DataBlock> dataBlockStreams = GetAudioBlockStreams();
                ushort headerEndOffset = 0;
                // GetAudioBlockStreams returns null on error, for example when the playlist has no
                // files.
                if (dataBlockStreams == null || dataBlockStreams.Count == 0)
                    throw new Exception("Error getting AudioBlockStreams!");

                foreach (DataBlock audioInfo in dataBlockStreams)
                {
                    OpenDebugWriter(blockNumber);

                    //Write data to .gehex file
                    writer = GetGEHFileStream(blockNumber++);
                    // The order is fixed: the head line, then the extended address record for
                    // segment 0, then the 256-byte general header starting at address 0, then the
                    // audio data from address 0x100 onward.
                    WriteGEHFileHeadLine(writer);
                    WriteGEHBlockLine(writer, 0);

                    headerEndOffset = WriteHeader(writer, _checkSum, audioInfo.DataSize);
                    WriteDataBlock(writer, audioInfo.DataStream, headerEndOffset);
                    writer.Flush();

                    // The reader wraps the writer's MemoryStream; it has to be rewound because
                    // writing left the position at the end.
                    var reader = new StreamReader(writer.BaseStream);
                    reader.BaseStream.Seek(0, SeekOrigin.Begin);
                    _blockStreams.Add(reader);

                    CloseDebugWriter();
                }

            }
            catch (Exception ex)
            {
                Logger.Error("PreAudioClientCtrl :: DLPlaylist : FillDownloadStreams()", ex);
                functionReturnValue = false;
            }

            return functionReturnValue;
        }

        /// <summary>
        /// Creates the writer for an intel hex file stream of a playlist block.
        /// </summary>
        /// <returns></returns>
        private StreamWriter GetGEHFileStream(int number)
        {
            return new StreamWriter(new MemoryStream());
        }

        /// <summary>
        /// Generates the checksum string for the passes hex-value in bytes and returns a string of the result
        /// e.g. 256 - (0x10 + 0xF1 + ... usw.) = checksum
        /// </summary>
        private string GetCheckSumStr(byte[] bytes)
        {
            // This is the Intel HEX checksum, the two's complement of the byte sum. The byte sum
            // wraps modulo 256. For example, 10 00 00 sums to 0x10, and 256 - 16 = 240 gives "F0".
            ushort minuend = 256;
            byte byteSum = 0;
            for (int i = 0; i < bytes.Length; i++)
                byteSum += bytes[i];
            // The result can be 256 when the sum is 0, so only element [1] of the converted value
            // is used as the checksum byte.
            return Conversions.ByteToHexString(Numbers.ToBytes((ushort)(minuend - byteSum))[1]);
        }


        #region debug methodes

        /// <summary>
        /// Opens the debug file for the current playlist block
        /// </summary>
        private void OpenDebugWriter(int number)
        {
            if (_doWriteDebugFile)
            {
                try
                {
                    _writer = new StreamWriter(@"c:\temp\data\data_" + number + ".hex");
                }
                catch (Exception)
                {
                    // If the debug file cannot be opened, debug output stays off for the rest of
                    // this instance.
                    _doWriteDebugFile = false;
                }
            }
        }

        /// <summary>
        /// Closes the debug writer to output debug information to this playlist block
        /// </summary>
        private void CloseDebugWriter()
        {
            if (_doWriteDebugFile)
            {
                try
                {
                    _writer.Flush();
                    _writer.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Writes debug information to the currently opened debug file
        /// </summary>
        /// <param name="data"></param>
        private void WriteToDebugFile(string data)
        {
            if (_doWriteDebugFile)
            {
                try
                {
                    // Writes only the 32 hex digits of the payload, skipping ':', the count, the
                    // address and the type.
                    var token = data.Substring(9, 32);
                    _writer.WriteLine(token);
                    _writer.Flush();
                }
                catch (Exception)
                {
                }
            }
        }

        #endregion

        /// <summary>
        /// Writes the Header of the playlist. 
        /// </summary>
        /// <returns></returns>
        private ushort WriteHeader(StreamWriter writer, uint checkSum, uint dataSize)
        {
            // i is the record address. It rises by 16 on each of the 16 lines, so the method
            // returns 0x100, the offset where the audio data starts.
            ushort i = 0; // 0x000 m*256 +

            byte[] bytes = null;
            byte[] recordBytes = null;

            var value = new StringBuilder(32);
            var data = "";
            bytes = Numbers.ToBytes(i, false);

            //build first row
            //bytes of gehex +data size of data + fillup
            value.Append(Conversions.UInt32ToHexString(checkSum));
            // The end address of the block is header 0x100 + 0xF00 table + data - 1. For example,
            // 4096 bytes of data give 0x1FFF. Three of its bytes follow the 4-byte checksum, and 9
            // bytes of FF complete the 16-byte record.
            var endAddressBytes = Numbers.ToBytes(GeneralHeaderSize + 0x0f00 + dataSize - 1, false);
            value.Append(Conversions.BytesToHexString(endAddressBytes, 1, 3));
            value.Append('F', 18);
            data = string.Format("{0}{1}00{2}", "10", Conversions.BytesToHexString(bytes), value);

            recordBytes = Conversions.HexStringToBytes(data);
            data = string.Format(":{0}{1}", data, GetCheckSumStr(recordBytes));
            // Ends the block record line, which WriteGEHBlockLine writes without a line break.
            writer.WriteLine();

            writer.WriteLine(data);

            WriteToDebugFile(data);
            i += 16;

            //filling 11 * 16bytes and 32 0xFF
            value.Remove(0, value.Length);
            // Lines 2 to 12 are all 0xFF.
            for (int x = 0; x < 11; x++)
            {
                //header
                bytes = Numbers.ToBytes(i, false);
                //prepare
                value.Append('F', 32);

                //build string
                data = string.Format("{0}{1}00{2}", "10",
                    Conversions.BytesToHexString(bytes), value);

                recordBytes = Conversions.HexStringToBytes(data);
                data = string.Format(":{0}{1}", data, GetCheckSumStr(recordBytes));
                //write
                writer.WriteLine(data);
                WriteToDebugFile(data);

                i += 16;
                value.Remove(0, value.Length);
            }

            //line with nuber of 32 0 are marking the end of fill up
            bytes = Numbers.ToBytes(i, false);

            // A record of all zero bytes marks the end of the 0xFF fill.
            value.Append('0', 32);

            //build string
            data = string.Format("{0}{1}00{2}", "10",
                Conversions.BytesToHexString(bytes), value);

            recordBytes = Conversions.HexStringToBytes(data);
            data = string.Format(":{0}{1}", data, GetCheckSumStr(recordBytes));
            writer.WriteLine(data);
            WriteToDebugFile(data);
            value.Remove(0, value.Length);
            i += 16;

            //max block size
            bytes = Numbers.ToBytes(i, false);

            // This record is 8 zero bytes and 4 0xFF bytes, followed by the 4 bytes of
            // MaxBlockSize.
            value.Append('0', 16);
            value.Append('F', 8);
            var maxBlockSize = Conversions.BytesToHexString(Numbers.ToBytes(MaxBlockSize, true));

            data = string.Format("{0}{1}00{2}{3}", "10",
                Conversions.BytesToHexString(bytes), value, maxBlockSize);

            recordBytes = Conversions.HexStringToBytes(data);
            data = string.Format(":{0}{1}", data, GetCheckSumStr(recordBytes));
            writer.WriteLine(data);
            WriteToDebugFile(data);
            value.Remove(0, value.Length);
            i += 16;

            //line with operation
            bytes = Numbers.ToBytes(i, false);

            // The operation record is F1 followed by 15 zero bytes.
            value.Append("F1");
            value.Append('0', 30);

            //build string
            data = string.Format("{0}{1}00{2}", "10",
                Conversions.BytesToHexString(bytes), value);

            recordBytes = Conversions.HexStringToBytes(data);
            data = string.Format(":{0}{1}", data, GetCheckSumStr(recordBytes));
            writer.WriteLine(data);
            WriteToDebugFile(data);
            value.Remove(0, value.Length);
            i += 16;

            //last header line with F0 marker
            bytes = Numbers.ToBytes(i, false);

            // The last header record has F0 at byte 11 and zeros everywhere else.
            value.Append('0', 22);
            value.Append("F0");
            value.Append('0', 8);

            //build string
            data = string.Format("{0}{1}00{2}", "10",
                Conversions.BytesToHexString(bytes), value);

            recordBytes = Conversions.HexStringToBytes(data);
            data = string.Format(":{0}{1}", data, GetCheckSumStr(recordBytes));
            writer.WriteLine(data);
            WriteToDebugFile(data);
            value.Remove(0, value.Length);
            i += 16;

            writer.Flush();

            //Rest of address is adjusted
            return i;
        }


        /// <summary>
        /// Writes the actual data-block to the .gehex file
        /// </summary>
        private void WriteDataBlock(StreamWriter writer, MemoryStream dataStream, ushort restOfAddress)
        {
            // Records carry 16 bytes each and 16-bit addresses. Each 64 KiB segment is started by
            // its own extended linear address record.
            ushort bytesRead;
            byte[] bytes = null;
            byte segmentNumber = 0;
            byte[] buffer = new byte[0x10];
            bool segmentEndReached = false;

            byte[] recordBytes = null;
            string data = string.Empty;
            bool first = true;

            try
            {
                //data
                while ((bytesRead = (ushort)dataStream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    // The record just before this one was at 0xFFF0, so the next segment number is
                    // written and the address starts again at 0.
                    if (segmentEndReached)
                    {
                        segmentNumber = (byte)(segmentNumber + 1);

                        //reset the address and write a block line
                        restOfAddress = 0x00;
                        WriteGEHBlockLine(writer, segmentNumber);
                    }

                    bytes = Numbers.ToBytes(restOfAddress, false);
                    data = string.Format("{0}{1}00{2}", "10",
                        Conversions.BytesToHexString(bytes),
                        Conversions.BytesToHexString(buffer));

                    recordBytes = Conversions.HexStringToBytes(data);
                    data = string.Format(":{0}{1}", data, GetCheckSumStr(recordBytes));

                    // Line breaks go before records instead of after them, so the output never
                    // ends with an empty line.
                    if (!first)
                    {
                        writer.WriteLine();
                    }

                    writer.Write(data);

                    WriteToDebugFile(data);

                    //last address of the 64k segment reached
                    segmentEndReached = restOfAddress == 0xfff0;
                    restOfAddress = (ushort)(restOfAddress + bytesRead);

                    writer.Flush();
                    first = false;
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged here, so FillDownloadStreams still adds the partly
                // written block.
                Logger.Error("PreAudioClientCtrl :: DLPlaylist : WriteDataBlock()", ex);
            }
        }

        /// <summary>
        /// Returns the sorted Filelist, sorted so this files are downloaded with minimum memory space allocated 
        /// </summary>
        /// <returns></returns>
        private List<DLAudioFile> GetSortedFileList()
        {
            //get all audiofiles in playlist sorted by size, biggest size on top
            var sortedDLAudioFilesByFileSize = Files.OrderByDescending(element => element.Filesize);

            var DataBlockList1 = new List<DLAudioFile>();
            var DataBlockList2 = new List<DLAudioFile>();
            var DataBlockList3 = new List<DLAudioFile>();
            var DataBlockList4 = new List<DLAudioFile>();
            var DataBlockList5 = new List<DLAudioFile>();

            //file counter per file list
            var fileCount = new[] { 0, 0, 0, 0, 0 };

            //get max block size
            var maxBlockSize = PreAudioClientSizeConstants.MaxBlockSize();

            // First-fit decreasing: each file, largest first, goes into the first block that still
            // has room for it.
            foreach (var element in sortedDLAudioFilesByFileSize)
            {
                for (int f = 0; f < MaxBlockCount; f++)
                {
                    //file is allowed to add to the list if the max size is not exceeded
                    if (maxBlockSize - fileCount[f] > element.Filesize)
                    {
                        fileCount[f] += (int)element.Filesize;
                        switch (f)
                        {
                            case 0: DataBlockList1.Add(element); break;
                            case 1: DataBlockList2.Add(element); break;
                            case 2: DataBlockList3.Add(element); break;
                            case 3: DataBlockList4.Add(element); break;
                            case 4: DataBlockList5.Add(element); break;
                            default: break;
                        }
                        break;
                    }
                }
            }

            // Files are concatenated block by block, so GetAudioBlockStreams meets them in the
            // same grouping.
            var sortedDLAudioFiles = new List<DLAudioFile>();
            sortedDLAudioFiles.AddRange(DataBlockList1.GetRange(0, DataBlockList1.Count));
            sortedDLAudioFiles.AddRange(DataBlockList2.GetRange(0, DataBlockList2.Count));
            sortedDLAudioFiles.AddRange(DataBlockList3.GetRange(0, DataBlockList3.Count));
            sortedDLAudioFiles.AddRange(DataBlockList4.GetRange(0, DataBlockList4.Count));
            sortedDLAudioFiles.AddRange(DataBlockList5.GetRange(0, DataBlockList5.Count));
            //return sorted list
            return sortedDLAudioFiles;
        }

        /// <summary>
        /// Combine the audiofiles alowed in Playlists and their headers to DataBlock
        /// Get the headers for the files in playlist, compose and load the data 
        /// to write all to the ram of the player
        /// </summary>
        private List<DataBlock> GetAudioBlockStreams()
        {
            var totalDataStreams = new List<DataBlock>();

            try
            {
                MemoryStream headerStream = null;
                MemoryStream dataStream = null;
                MemoryStream blockStream;
                // The sector start is the total header size divided by the sector size.
                var phisicalSectorSize = (ushort)PreAudioClientSizeConstants.TotalHeaderSize();
                //152 (256 byte minimum mem allocation) 
                var headerSectorOffset = (ushort)PreAudioClientSizeConstants.GEHFileSectorSize();
                //2 
                var sectorStart = (ushort)(phisicalSectorSize / headerSectorOffset);
                //2
                ushort unallocatedSectorStart = sectorStart;

                //current data length
                uint headerDataLength = 0;

                //file count
                ushort fileCounter = 0;
                int filesPerBlockCounter = 0;

                //get sorted filelist with allowed files
                var listSort = GetSortedFileList();

                ushort sectorCount;
                ushort restOfSelectedSector;
                uint selectedDataFileLength;
                foreach (DLAudioFile element in listSort)
                {
                    var sEntryFile = element.Path;
                    //open stream to file
                    using (FileStream fileStream = System.IO.File.OpenRead(sEntryFile))
                    {
                        //check if new headerdatablock needed
                        filesPerBlockCounter++;
                        // Only whole sectors are sent; the trailing bytes (Length % sector size)
                        // are never read or sent.
                        sectorCount = (ushort)(fileStream.Length / headerSectorOffset);
                        //how many bytes are left un-downloaded
                        restOfSelectedSector = (ushort)(fileStream.Length % headerSectorOffset);
                        selectedDataFileLength = (uint)(fileStream.Length - restOfSelectedSector);
                        // A new block starts with the first file, when the data would pass
                        // MaxBlockSize minus the header area, or once the file counter passes 120.
                        if ((headerDataLength + selectedDataFileLength) >
                            MaxBlockSize - phisicalSectorSize ||
                            headerDataLength == 0 || filesPerBlockCounter > 120)
                        {
                            //finish the current audioblock download because it reached maximum
                            if (headerDataLength > 0)
                            {
                                //create data block stream
                                //with max size of 1Mbyte and 256byte general header 
                                //stream contains header, filler (to male it 3840?) and data 
                                blockStream = GetTotalStream(headerStream, fileCounter, dataStream, headerDataLength);
                                if (blockStream == null)
                                    throw new Exception("GetTotalStream returned null stream!");

                                //added the header and its data
                                totalDataStreams.Add(new DataBlock(headerDataLength, blockStream));

                                headerDataLength = 0;
                                filesPerBlockCounter = 1;
                            }

                            //start a new block
                            unallocatedSectorStart = sectorStart;
                            // If no file triggers this, headerStream stays null; with an empty
                            // list the final GetTotalStream fails and the method returns null.
                            headerStream = new MemoryStream();
                            dataStream = new MemoryStream();

                            fileCounter = 0;
                        }

                        // Sectors are numbered from the start of the block. Each file takes the
                        // sectors right after the previous one.
                        var headerBytes = element.GetHeader(unallocatedSectorStart, sectorCount);
                        headerStream.Write(headerBytes, 0, headerBytes.Length);
                        unallocatedSectorStart += sectorCount;

                        //one file added
                        fileCounter++;

                        // SetLength grows the stream, but the position stays at the end of the old
                        // data, so the Write that follows appends the file bytes.
                        dataStream.SetLength(dataStream.Length + selectedDataFileLength);
                        var fileBytes = new byte[selectedDataFileLength];

                        fileStream.Read(fileBytes, 0, (int)selectedDataFileLength);
                        dataStream.Write(fileBytes, 0, (int)selectedDataFileLength);

                        headerDataLength += selectedDataFileLength;
                    }
                }

                // Flushes the last block, which the loop never closes itself.
                blockStream = GetTotalStream(headerStream, fileCounter, dataStream, headerDataLength);

                if (blockStream == null)
                    throw new Exception("GetTotalStream returned null stream!");

                totalDataStreams.Add(new DataBlock(headerDataLength, blockStream));
            }
            catch (Exception ex)
            {
                Logger.Error("PreAudioClientCtrl :: DLPlaylist : GetAudioBlockStreams()", ex);
                // The caller treats null as failure.
                totalDataStreams = null;
            }

            return totalDataStreams;
        }


        /// <summary>
        /// Create a data block stream composed of
        /// headerstream with max size of 1Mbyte with 256 general header, and datastream 
        /// </summary>
        /// <param name="headerStream"></param>
        /// <param name="usedHeaderCount"></param>
        /// <param name="dataStream"></param>
        /// <param name="currentBlockLength"></param>
        /// <returns></returns>
        private MemoryStream GetTotalStream(MemoryStream headerStream, ushort usedHeaderCount, MemoryStream dataStream,
            uint currentBlockLength)
        {
            MemoryStream totalStream = null;
            try
            {
                int maxSizeMemory = 1572864;
                totalStream = new MemoryStream(maxSizeMemory);

                var headerDataStreamLength = PreAudioClientSizeConstants.TotalHeaderSize();

                //add missing headers
                uint missingHeaderCount = HeaderPerBlock - usedHeaderCount;
                // Unused header entries are filled with 0xFF, so their start sector reads 0xFFFF
                // and AddBlockStream skips them.
                if (missingHeaderCount > 0)
                {
                    headerStream.Write(GetFillUpBytes(missingHeaderCount * AudioHeaderSize), 0, (int)missingHeaderCount * 32);
                }

                //padding datalength
                currentBlockLength += PreAudioClientSizeConstants.AudioHeaderSize();
                // Blocks that would overflow are rejected with null instead of being cut short.
                if (currentBlockLength > (MaxBlockSize - PreAudioClientSizeConstants.GEHHeaderSize()))
                {
                    //disable passing this data block to avoid exceptions
                    Logger.Error("PreAudioClientCtrl :: DLPlaylist : GetTotalStream() Error! currentBlockLength too big!");
                    return null;
                }

                //write data into file which will be transmitted
                totalStream.Write(headerStream.ToArray(), 0, (int)headerStream.Length);
                totalStream.Write(dataStream.ToArray(), 0, (int)dataStream.Length);

                // Everything after the data is padded with 0xFF, so every block has the same total
                // size.
                uint dataFillUpCount =
                    MaxBlockSize - PreAudioClientSizeConstants.GEHHeaderSize() -
                    currentBlockLength;
                if (dataFillUpCount > 0)
                {
                    totalStream.Write(GetFillUpBytes(dataFillUpCount), 0, (int)dataFillUpCount);
                }

                //reset streams
                totalStream.Seek(0, SeekOrigin.Begin);
                return totalStream;
            }

            catch (Exception ex)
            {
                Logger.Error("PreAudioClientCtrl :: DLPlaylist : GetTotalStream()", ex);
                totalStream = null;
            }

            return totalStream;
        }


        /// <summary>
        /// Return a byte-array of a given lenght filled with 0xFF
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        private byte[] GetFillUpBytes(uint count)
        {
            // A count of 0 gives an empty array.
            if (count > 0)
            {
                var sbFillUp = new StringBuilder();
                sbFillUp.Append('F', (int)count * 2);
                Conversions.HexStringToBytes(sbFillUp.ToString());

                return Conversions.HexStringToBytes(sbFillUp.ToString());
            }
            return new byte[0];
        }


        /// <summary>
        /// GEH file header
        /// https://en.wikipedia.org/wiki/Intel_HEX#Record_types
        /// </summary>
        /// <param name="writer"></param>
        private void WriteGEHFileHeadLine(StreamWriter writer)
        {
            // This fixed head line starts every block file. The text after ';' is a comment for
            // the reader and is not parsed as a record.
            var data = string.Format(@":0610F17E0100E200000014FF11    ; g8-sub V01.0 Test34");
            writer.Write(data);
        }

        /// <summary>
        /// Writes an extended linear address line for the next data block
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="firstAddress"></param>
        private void WriteGEHBlockLine(StreamWriter writer, byte firstAddress)
        {
            // An Intel HEX type 04 record. The upper 16 bits of the address are 00 followed by the
            // segment number, so the segments run 0-255.
            var data = string.Format("0200000400{0}", Conversions.ByteToHexString(firstAddress));
            var bytes = Conversions.HexStringToBytes(data);
            data = string.Format(":{0}{1}", data, GetCheckSumStr(bytes));

            writer.WriteLine();
            writer.Write(data);
        }

        /// <summary>
        /// Adds a GEHFile-Block to the Block-Lists of this Playlist
        /// </summary>
        /// <param name="stream"></param>
        public void AddBlockStream(System.IO.Stream stream)
        {
            if (stream == null)
                return;

            DLAudioFile dlAudioFile = null;

            // The stream is expected to start with the 120-entry header table of 32 bytes each.
            stream.Seek(0, System.IO.SeekOrigin.Begin);
            byte[] headerBuffer = null;
            ushort numberHeader;

            for (int j = 0; j < 120; j++)
            {
                //calc position in playlist
                stream.Seek(j * 32, System.IO.SeekOrigin.Begin);
                //new header data
                headerBuffer = new byte[32];

                //will read the first block from PlayLIst/Audiogehex
                stream.Read(headerBuffer, 0, 32);

                //get number of files 0xFFFF if no
                numberHeader = Numbers.ToWord(new byte[] { headerBuffer[0], headerBuffer[1] }, 0, true);

                // 0xFFFF marks an unused entry, which is the fill written by GetTotalStream.
                if (numberHeader != 0xFFFF)
                {
                    //next audiofile is there
                    numberHeader--;

                    //getting count, how much fills the file 256 byte units
                    ushort sectorCount = Numbers.ToWord(new byte[] { headerBuffer[2], headerBuffer[3] }, 0, true);
                    //seek the start of the file
                    stream.Seek(numberHeader * 256, System.IO.SeekOrigin.Begin);

                    //get data from fileaccording to header param
                    var audioData = new byte[sectorCount * 256];
                    stream.Read(audioData, 0, sectorCount * 256);

                    //build stream from audio data
                    System.IO.Stream audioStream = new MemoryStream(audioData);

                    //create new audiofile from header and new data
                    if (audioStream != null && audioStream.Length > 0)
                    {
                        dlAudioFile = new DLAudioFile(headerBuffer, audioStream);

                        // The name from the header is replaced with the playlist name and the Id,
                        // so rebuilt files are named uniformly.
                        dlAudioFile.FileName = $"{Name}_{dlAudioFile.Id}";

                        //add audiofile to the playlist
                        _files.Add(dlAudioFile);
                    }
                }
            }
        }

        /// <summary>
        /// Initialization between the construction
        /// </summary>
        private void Init()
        {
            _name = string.Empty;
            _cardMemory = 0;
            _files = new List<DLAudioFile>();
            _checkSum = 0;
        }

        /// <summary>
        /// Serialize the playlist instance to path to download.pkg file in the path
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool SaveToPath(string path)
        {
            bool errorCheck;
            StreamWriter writer = null;
            System.Xml.Serialization.XmlSerializer serializer;

            // The package is always named download.pkg inside the given folder.
            path = Path.Combine(path, "download.pkg");

            try
            {
                //write to download.pkg
                serializer = new System.Xml.Serialization.XmlSerializer(typeof(DLPlaylist), new Type[] { typeof(DLAudioFile) });
                writer = new StreamWriter(path);

                serializer.Serialize(writer, this);
                errorCheck = true;
            }
            catch (Exception ex)
            {
                Logger.Error("PreAudioClientCtrl :: DLPlaylist : SaveToPath()", ex);
                errorCheck = false;
            }
            finally
            {
                if (writer != null)
                    writer.Close();
            }
            return errorCheck;
        }

        /// <summary>
        /// Static method to load the .pkg content to this instance of the object
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static DLPlaylist LoadFromPath(string path)
        {
            StreamReader reader = null;
            DLPlaylist dlPlaylist = null;
            System.Xml.Serialization.XmlSerializer serializer = null;

            path = Path.Combine(path, "download.pkg");

            try
            {
                // Returns null if the package is missing or cannot be read.
                if (System.IO.File.Exists(path))
                {
                    serializer = new System.Xml.Serialization.XmlSerializer(typeof(DLPlaylist), new Type[] { typeof(DLAudioFile) });
                    reader = new StreamReader(path);

                    dlPlaylist = (DLPlaylist)serializer.Deserialize(reader);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("PreAudioClientCtrl :: DLPlaylist : LoadFromPath()", ex);
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            return dlPlaylist;
        }

        /// <summary>
        /// Prefixes the path of every audio file with the given path
        /// </summary>
        /// <param name="path"></param>
        public void UpdateFilePath(string path)
        {
            for (var i = 0; i < _files.Count; i++)
            {
                DLAudioFile file = _files[i];
                // Path.Combine returns file.Path unchanged when it is already rooted.
                file.Path = System.IO.Path.Combine(path, file.Path);

                _files[i] = file;
            }
        }
    }
}
