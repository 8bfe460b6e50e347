/*
 * Static helpers that convert between bytes and pairs of ASCII characters, one per nibble. Only
 * TwoAscii2Byte computes anything here; every other member forwards to MsgTransformer.
 */
using Lanbevel.Communication.Transform;

namespace Lanbevel.Communication.Transform
{
    public class Transformer
    {
        /// <summary>
        /// The constructor is protected, so the class is used through its static members or through
        /// a derived class.
        /// </summary>
        protected Transformer() 
        {

        }

        public static byte[] ByteArray2TwoAsciiArray(byte[] cmd, bool calcChecksum)
        {
            return MsgTransformer.ByteArray2TwoAsciiArray(cmd, calcChecksum);
        }

        public static string ByteArray2String(byte[] bytes)
        {
            return MsgTransformer.ByteArray2String(bytes);
        }

        public static void Byte2TwoAscii(byte cmd, out byte upper, out byte lower)
        {
            MsgTransformer.Byte2TwoAscii(cmd, out upper, out lower);
        }

        protected static byte TwoAscii2Byte(byte upper, byte lower)
        {
            // The upper character gives the high nibble. For example, if GetByteValue yields 10
            // and 3, the result is 10*16+3 = 163.
            return (byte)((GetByteValue(upper) * 16) + GetByteValue(lower));
        }

        protected static byte GetAsciiValue(byte nibble)
        {
            return MsgTransformer.GetAsciiValue(nibble);
        }

        protected static byte GetByteValue(byte asciiValue)
        {
            return MsgTransformer.GetByteValue(asciiValue);
        }

    }
}
