/*
 * Byte status codes; 0xA0, 0xA1 and 0xB0 to 0xB2 equal EventLogCommon's ICX and system event
 * types.
 */
namespace Lanbevel.ComLog
{
    public enum MessageStatus : byte
    {
        EndOfPage = 0x00,
        NewTimestamp = 0x01,
        Coldstart = 0x02,
        Error = 0x90,
        Unknown = 0x91,
        FromIS = 0xB0,
        ToIS = 0xB1,
        ICXFromIS = 0xA0,
        ICXToIS = 0xA1,
        Log = 0xB2,
        Empty = 0xFF
    }
}
