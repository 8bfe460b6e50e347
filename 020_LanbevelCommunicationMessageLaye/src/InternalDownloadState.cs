/*
 * Holds the last IS in a chain and a remaining byte count, either given directly or read from the
 * first message of a reply. IsObjectPossible applies the same six-byte check as the reading
 * constructor, so callers can test a reply first.
 */
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Transform;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.MessageLayer
{
    public class InternalDownloadState : IInternalDownloadState
    {
        private IISNr lastISInChain;
        private uint restOfBytes;

        public InternalDownloadState(IISNr lastISInChain, uint restOfBytes)
        {
            this.lastISInChain = lastISInChain;
            this.restOfBytes = restOfBytes;
        }

        public InternalDownloadState(IDataReceived data)
        {
            // Byte 0 gives the IS number, byte 1 is skipped and the count is read from offset 2.
            // Replies that fail the check leave the fields at null and 0.
            if (data.MessageCount() > 0 && data.Messages[0].Length >= 6)
            {
                byte[] b = (byte[])data.Messages[0];

                this.lastISInChain = new ISNr(b[0]);
                this.restOfBytes = Numbers.ToDWord(b, 2);
            }
        }

        public static bool IsObjectPossible(IDataReceived data)
        {
            if (data.MessageCount() > 0 && data.Messages[0].Length >= 6)
            {
                return true;
            }

            return false;
        }

        public IISNr LastISInChain
        {
            get { return this.lastISInChain; }
        }

        public uint RestOfBytes
        {
            get { return this.restOfBytes; }
        }
    }
}
