/*
 * Reads a two-byte copy protection settings record from a byte buffer, starting at a given offset,
 * and keeps it with the IISNr the caller passes in.
 */
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    public class SisCopyProtectionSettings : ISisCopyProtectionSettings
    {
        internal const int Length = 2;

        public SisCopyProtectionSettings(IISNr isNr, byte[] bytes)
            :this(isNr, bytes, 0)
        {
        }
        public SisCopyProtectionSettings(IISNr isNr, byte[] bytes, int index)
        {
            ISNr = isNr;
            // If fewer than two bytes remain from index, both values stay 0 and no exception is
            // thrown; e.g. a 3-byte buffer with index 2 fails, since 3 < 4.
            if (bytes.Length >= index+Length)
            {
                ChangePercent = bytes[index];
                NumberOfStates = bytes[index+1];
            }
        }

        public IISNr ISNr { get; private set; }
        public byte ChangePercent { get; private set; }
        public byte NumberOfStates { get; private set; }
    }
}
