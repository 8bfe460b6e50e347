/*
 * Turns raw bytes from a station into uppercase hexadecimal text, writing each byte as two ASCII
 * digit bytes. A two-digit checksum can optionally follow the digits. ByteArray2String builds the
 * digits without a checksum and decodes them as UTF-8 to form tag codes.
 */
namespace Lanbevel.Communication.IPStationCommunication
{
    using System.Text;

    /// <summary>
    /// Class Transformer for handling the data from the station.
    /// </summary>
    internal static class Transformer
    {
        public static string ByteArray2String(byte[] bytes)
        {
            return Encoding.UTF8.GetString(ByteArray2TwoAsciiArray(bytes, false));
        }

        public static byte[] ByteArray2TwoAsciiArray(byte[] cmd, bool calcChecksum)
        {
            byte[] ret = null;

            ushort checksum = 0;
            int index = 0;
            byte upperByte;
            byte lowerByte;

            if (calcChecksum)
            {
                // add two-byte-checksum
                ret = new byte[(cmd.Length * 2) + 2];
            }
            else
            {
                ret = new byte[cmd.Length * 2];
            }

            for (int i = 0; i < cmd.Length; i++)
            {
                Byte2TwoAscii(cmd[i], out upperByte, out lowerByte);

                ret[index++] = upperByte;
                ret[index++] = lowerByte;

                // The sum is a ushort and wraps past 65535, and only its low byte is encoded
                // later.
                checksum += cmd[i];
            }

            if (calcChecksum)
            {
                // checksum code
                checksum = (ushort)(0xFFFF - checksum);
                // Example: bytes 01 02 sum to 3, 0xFFFF - 3 = 0xFFFC, and its low byte FC adds the
                // digits F and C, making a six-byte result.
                Byte2TwoAscii((byte)(checksum % 256), out upperByte, out lowerByte);
                ret[index++] = upperByte;
                ret[index++] = lowerByte;
            }

            return ret;
        }

        public static void Byte2TwoAscii(byte cmd, out byte upper, out byte lower)
        {
            upper = 0;
            lower = 0;

            // Example: 0x3C splits into a high nibble of 3, which becomes ASCII '3' (0x33), and a
            // low nibble of 12, which becomes 12 - 10 + 0x41 = 'C'.
            byte nibble = (byte)(cmd / 0x10);

            upper = GetAsciiValue(nibble);

            nibble = (byte)(cmd % 0x10);

            lower = GetAsciiValue(nibble);
        }

        public static byte GetAsciiValue(byte nibble)
        {
            // ascii von 0..9
            if (nibble < 10)
            {
                return (byte)(nibble + 0x30);
            }

            // ascii von A..F
            return (byte)(nibble - 10 + 0x41);
        }
    }
}
