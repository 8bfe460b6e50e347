using System;
using System.Collections;
using System.IO;
using System.Text;
using Lanbevel.Communication.PreAudioClient.Support;
using Lanbevel.Utils.Functions;

namespace Lanbevel.PreAudioClient.Support
{
    /// <summary>
    /// Audio file of a playlist that is downloaded to the player.
    /// </summary>
    [Serializable]
    public class DLAudioFile
    {
        /// <summary>
        /// Flag wether this audiofile is marked for downlaod or not
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Filename of the audiofile
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Path, the audiofile is localy stored
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Id of the audiofile in the player
        /// </summary>
        public uint Id { get; set; }

        /// <summary>
        /// Quality of the audiofile
        /// </summary>
        public uint Quality { get; set; }

        /// <summary>
        /// Size of the file
        /// </summary>
        public uint Filesize { get; set; }

        /// <summary>
        /// ClientIndex of the audiofile
        /// </summary>
        public byte Client { get; set; }

        /// <summary>
        /// Localy loaded Filedata
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public byte[] FileData { get; set; }

        /// <summary>
        /// Property to get the filetype of the audiofile
        /// </summary>
        public PreAudioFileType FileType
        {
            // Only the extension counts, compared case-insensitively; an empty name or any other
            // extension gives Unknown.
            get
            {
                if (!string.IsNullOrEmpty(FileName))
                {
                    string extension = System.IO.Path.GetExtension(FileName).ToLower();
                    if (extension.Equals(".wav"))
                        return PreAudioFileType.Wav;
                    // Both ".g722" and ".g722e" map to the same Lanbevel type.
                    if (extension.Equals(".g722") || extension.Equals(".g722e"))
                        return PreAudioFileType.Lanbevel;
                }
                return PreAudioFileType.Unknown;
            }
        }

        /// <summary>
        /// Constructor for empty object
        /// </summary>
        public DLAudioFile()
        {
            Path = string.Empty;
            // 0xFF marks an Id that has not been assigned yet; the header keeps only its low byte.
            Id = 0xFF;
            Client = 0;
            Quality = 0;
            FileName = string.Empty;
            Filesize = 0;
            // Starts as an empty array rather than null, so FileData.Length can be read on a fresh
            // object.
            FileData = new byte[0];
        }

        /// <summary>
        /// Constructor for usage on player playlist
        /// </summary>
        /// <param name="file"></param>
        /// <param name="id"></param>
        /// <param name="clientStr"></param>
        /// <param name="quality"></param>
        /// <param name="name"></param>
        /// <param name="filesize"></param>		
        public DLAudioFile(string file, uint id, string clientStr, uint quality, string name, uint filesize)
        {
            // Files built this way start disabled.
            Init(file, id, clientStr, quality, name, false, filesize);
        }

        public DLAudioFile(string file, uint id, string clientStr, uint quality, string name, bool enabled, uint filesize)
        {
            Init(file, id, clientStr, quality, name, enabled, filesize);
        }

        /// <summary>
        /// Constructor for usage on pc filelist with included td loading
        /// </summary>
        /// <param name="header"></param>
        /// <param name="stream"></param>
        public DLAudioFile(byte[] header, Stream stream)
        {
            // The header has to be read before the audio data; a header that is not 32 bytes long
            // is ignored and leaves those fields unset.
            LoadHeader(header);
            LoadAudioData(stream);
        }

        /// <summary>
        /// Converts the alowed client string "1, 2, 3..." to the image used in the 
        /// headerblocks send to the player
        /// </summary>
        /// <param name="clientStr"></param>
        /// <returns></returns>
        public static byte GetClientByte(string clientStr)
        {
            // Bit n-1 stands for client n, and CopyTo puts bit 0 in the lowest bit of the byte.
            // For example, "1,3" gives 0x05 and "1,2,3" gives 0x07.
            BitArray bitArray = new BitArray(8);
            string[] clientStrs = clientStr.Split(new char[] { ',' });

            foreach (string client in clientStrs)
            {
                int value = 0;
                // Entries that do not parse are read as 0 and skipped, and so is any value outside
                // 1..8. An empty string gives 0, and a null string throws.
                int.TryParse(client, out value);
                if (value > 0 && value < 9)
                {
                    bitArray.Set(value - 1, true);
                }
            }

            byte[] bytes = new byte[1];
            bitArray.CopyTo(bytes, 0);
            return bytes[0];
        }

        /// <summary>
        /// Converts the client array from the player and creates a string like 1, 2, 3...
        /// </summary>
        /// <param name="client"></param>
        /// <returns></returns>
        public static string GetClientStringList(byte client)
        {
            // This is the inverse of GetClientByte. For example, 0x05 gives "1,3" and 0 gives "".
            BitArray bitArray = new BitArray(new byte[] { client });
            StringBuilder sb = new StringBuilder("");
            for (int i = 0; i < bitArray.Length; i++)
            {
                if (bitArray.Get(i))
                {
                    sb.Append(i + 1);
                    sb.Append(",");
                }
            }

            // Drops the trailing comma, but only when at least one client was found.
            if (sb.Length > 0)
            {
                sb = sb.Remove(sb.Length - 1, 1);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Create a playlist-header committed by player
        /// </summary> 
        public byte[] GetHeader(ushort startSector, ushort blockCount)
        {
            // The layout is 0-1 start sector, 2-3 sector count, 4 Id, 5 client mask, 6 quality
            // flag, 7 reserved (0), and 8-31 the ASCII name. AddBlockStream reads these back.
            byte[] header = new byte[32];
            byte[] numBytes = Numbers.ToBytes(startSector, true);
            header[0] = numBytes[0];
            header[1] = numBytes[1];

            numBytes = Numbers.ToBytes(blockCount, true);
            header[2] = numBytes[0];
            header[3] = numBytes[1];

            header[4] = (byte)Id;
            header[5] = Client;

            // Quality 8 is stored as 0 and any other value as 1; LoadHeader turns these back into
            // 8 and 16.
            header[6] = (Quality == 8) ? (byte)0x00 : (byte)0x01;
            //Reserved :: header[7]

            //only use the first 24 bytes - we need the rest for the header
            string fileName = FileName;
            // A name of 24 characters or more fills bytes 8-31 completely and has no zero
            // terminator; shorter names are padded with zeros.
            if (FileName.Length > 24)
            {
                fileName = FileName.Substring(0, 24);
            }

            // ASCIIEncoding writes '?' for characters outside ASCII, so those characters do not
            // survive the round trip.
            numBytes = new ASCIIEncoding().GetBytes(fileName);
            for (int i = 8, j = 0; i < 32 && j < numBytes.Length; i++, j++)
            {
                header[i] = numBytes[j];
            }

            return header;
        }

        /// <summary>
        /// Initializer for player constructor, set attributes
        /// </summary>
        /// <param name="file"></param>
        /// <param name="id"></param>
        /// <param name="clientStr"></param>
        /// <param name="quality"></param>
        /// <param name="name"></param>
        /// <param name="selected"></param>
        /// <param name="filesize"></param>
        private void Init(string file, uint id, string clientStr, uint quality, string name, bool selected, uint filesize)
        {
            Path = file;
            Id = id;
            Client = GetClientByte(clientStr);
            Quality = quality;
            FileName = name;
            Enabled = selected;
            FileData = new byte[0];
            Filesize = filesize;
        }

        /// <summary>
        /// load the header to the audiofile
        /// </summary>
        /// <param name="header"></param>
        /// <returns></returns>
        private bool LoadHeader(byte[] header)
        {
            if (header.Length == 32)
            {
                // Each single byte is widened to uint; GetBytes returns zeros if the range falls
                // outside the header.
                Id = GetBytes(header, 4, 1)[0];
                Client = GetBytes(header, 5, 1)[0];
                Quality = GetBytes(header, 6, 1)[0];
                // count 8 kHz, 16 kHz => value 0 means 8
                Quality = 8 + Quality * 8;
                FileName = Conversions.BytesToHexString(GetBytes(header, 8, 24));

                // The name is cut at the first "00" in its hex text, which drops the zero padding
                // that GetHeader adds.
                int i = FileName.IndexOf("00"); //first terminator
                if (i >= 0)
                {
                    FileName = FileName.Substring(0, i);
                }
                FileName = Conversions.HexStringToUnicode(FileName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// load the audio-data of the passed stream into the file data
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private bool LoadAudioData(Stream data)
        {
            // Reads from the stream's current position into a buffer the size of the whole stream;
            // callers pass streams positioned at 0.
            FileData = new byte[data.Length];
            data.Read(FileData, 0, (int)data.Length);
            return true;
        }

        /// <summary>
        /// Copy part of a byte-stream to a new stream
        /// </summary>
        /// <param name="source"></param>
        /// <param name="offset"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        private byte[] GetBytes(byte[] source, int offset, int count)
        {
            byte[] bytes = new byte[count];

            // If the range runs past the end of the source, the result is all zeros instead of an
            // exception.
            if (offset + count <= source.Length)
            {
                for (int i = 0; i < count; i++)
                {
                    bytes[i] = source[offset + i];
                }
            }

            return bytes;
        }
    }
}
