using System.IO;

namespace Lanbevel.PreAudioClient.Support
{
    /// <summary>
    /// Data block of a playlist with its data size and the stream holding header and data
    /// </summary>
    public struct DataBlock
    {
        /// <summary>
        /// Number of audio bytes in the block, not counting headers or padding.
        /// </summary>
        public uint DataSize;
        /// <summary>
        /// Holds the header table, the audio data and the 0xFF fill, and is positioned at 0 when
        /// created.
        /// </summary>
        public MemoryStream DataStream;

        public DataBlock(uint dataSize, MemoryStream dataStream)
        {
            DataStream = dataStream;
            DataSize = dataSize;
        }
    }
}
