/*
 * Decides from received response packets whether a non-volatile directory download or a long
 * record read has finished. Each method takes an IDataReceived and reads fields at fixed packet
 * offsets. Each returns false when no messages have arrived.
 */
using Lanbevel.Communication.Common;
using Lanbevel.Utils;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// This class holds different receive condition check routines which could be used
    /// during various stages of communication.
    /// </summary>
    public class ReceiveConditionChecks
    {
        #region Constructor(s)

        /// <summary>
        /// Class constructor.
        /// </summary>
        public ReceiveConditionChecks()
        {

        }
        #endregion // Constructor(s)

        #region Public Methods

        /// <summary>
        /// Only the first message is examined. The check returns true when the bytes after the
        /// payload offset and descriptor are not a whole number of directory entries. For example,
        /// 25 bytes remaining with an entry size of 8 gives 25 % 8 = 1, so the result is true.
        /// </summary>
        public bool EndOfNVDirDownloadData(IDataReceived data)
        {
            if (data.MessageCount() <= 0)
                return false;

            byte descriptorSize = 0;
            byte directoryEntrySize = 0;

            byte[] byteData = (byte[])data.Messages[0];
            if (byteData[3] == (byte)ECommand.NvDirRead)
            {
                descriptorSize = 1;
                // For directory reads, the response carries a one-byte descriptor, and byte 6
                // gives the entry size.
                directoryEntrySize = byteData[6];
            }
            else if (byteData[3] == (byte)ECommand.NvFlyBdl)
            {
                descriptorSize = 0;
                directoryEntrySize = (byte)ENvDir.NvDirEntrySize;
            }
            else
            {
                return false;
            }

            if ((byte)((byte)(byteData.Length - ((int)PacketOffsets.Payload + descriptorSize)) % directoryEntrySize) > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Every message is scanned. The first qualifying message whose big-endian size, taken from
        /// the first two payload bytes, fits in the bytes that follow them ends the scan with true.
        /// For example, 0x00 0x10 (16) followed by 20 bytes gives true.
        /// </summary>
        public bool EndOfNVRecordReadLong(IDataReceived data)
        {
            if (data.MessageCount() <= 0)
                return false;

            bool connectionRequired = false;
            foreach (ICMessage message in data.Messages)
            {
                byte[] resp = (byte[])message;
                if (resp[(int)PacketOffsets.Command] == (byte)ECommand.NvRecordReadLong ||
                    resp[(int)PacketOffsets.Command] == (byte)ECommand.NvDirRead)
                {
                    short nvDirDataSize = (short)((resp[(int)PacketOffsets.Payload] << 8) + resp[(int)PacketOffsets.Payload + 1]);
                    short respDataSize = (short)(resp.Length - ((int)PacketOffsets.Payload + 2));
                    if (nvDirDataSize <= respDataSize)
                    {
                        connectionRequired = true;
                        break;
                    }
                }
            }

            return connectionRequired;
        }
        #endregion // Public Methods
    }
}
