/*
 * Splits a ushort into its two bytes by shifting right eight bits or masking with 0xFF, so 0x1234
 * gives 0x12 and 0x34.
 */
namespace Lanbevel.Communication.Common.Utils
{
    public static class UShortExtensions
    {
        static int shiftByte = 8;
        static byte lowByte = 0xff;

        public static byte GetHighByte(this ushort value)
        {
            return (byte)(value >> shiftByte);
        }

        public static byte GetLowByte(this ushort value)
        {
            return (byte)(value & lowByte);
        }
    }
}
