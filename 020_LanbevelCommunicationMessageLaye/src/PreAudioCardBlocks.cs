using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Common.DataTypes;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.MessageLayer
{
    public class PreAudioCardBlocks : IPreAudioCardBlocks
    {
        public PreAudioCardBlocks(IISNr isNr, IDataReceived data)
        {
            ISNr = isNr;
            // Only the first message is used; an empty message list throws.
            ICMessage msg = data.Messages[0];
            // We must clone the data that was passed,
            // because afterwards the byte[] data maybe gets re-used!
            Data = (byte[])msg.Data.Clone();
        }

        #region Properties
        public IISNr ISNr { get; private set; }
        private byte[] Data { get; set; }
        #endregion

        /// <summary>
        /// Each slot's block size is the data byte at the slot index, so a slot past the end of the
        /// data throws.
        /// </summary>
        public PreAudioBlockSize GetBlockSize(IAddress address)
        {
            return (PreAudioBlockSize)Data[address.Slot];
        }
    }
}
