/*
 * Static helpers that convert between raw bytes and their text forms: bytes to a hex string, a hex
 * string back to bytes, ASCII hex-digit bytes to the byte values they spell, and bytes to
 * printable characters. None of them keeps state.
 */
using System;
using System.Globalization;
using System.Text;

namespace Lanbevel.IcxMessageStorage
{
    public class DataConverter
    {
        public static string GetHexString(byte[] data)
        {
            // The count of 99999 caps the output at that many bytes, and spaces are added, e.g.
            // {0x0A, 0xFF} gives "0A FF".
            return GetHexString(data, 99999, true);
        }

        public static string GetHexString(byte[] data, int count, bool addSpaces)
        {
            if (data == null)
            {
                return string.Empty;
            }

            var sb = new StringBuilder();
            for (var i = 0; i < Math.Min(data.Length, count); i++)
            {
                sb.Append(data[i].ToString("X2"));
                if (addSpaces)
                {
                    sb.Append(" ");
                }
            }

            // TrimEnd drops the space left after the last byte; an empty array gives an empty
            // string.
            return sb.ToString().TrimEnd();
        }

        public static byte[] GetBytesFromHexString(string message)
        {
            // Spaces are removed first, so "0A FF" and "0AFF" parse alike; message must not be
            // null.
            message = message.Replace(" ", string.Empty);

            // An odd digit count returns null instead of guessing where the pairs split.
            if ((message.Length % 2) != 0)
            {
                return null;
            }

            var data = new byte[message.Length / 2];
            for (var i = 0; i < data.Length; i++)
            {
                int parsedByte;
                // A pair that is not hex, e.g. "G1", becomes 0 instead of failing the whole
                // conversion.
                if (int.TryParse(message.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out parsedByte))
                {
                    data[i] = (byte)parsedByte;
                }
                else
                {
                    data[i] = 0;
                }
            }

            return data;
        }

        /// <summary>
        /// Each output byte comes from two input bytes read as hex-digit characters, e.g.
        /// {'1','0','9','A'} gives {0x10, 0x9A}. An odd trailing input byte is ignored.
        /// </summary>
        public static byte[] ToAscii(byte[] inData)
        {
            var outData = new byte[inData.Length / 2];

            // run through the HEX array (109A98) creating hexstring pairs, convert them to decimal and store the decimal in outData array
            for (var i = 0; i < (inData.Length / 2); i++)
            {
                if (!byte.TryParse(string.Empty + (char)inData[2 * i] + (char)inData[(2 * i) + 1], NumberStyles.HexNumber, null, out outData[i]))
                {
                    outData[i] = 0;
                }
            }

            return outData;
        }

        public static string ToAsciiString(byte[] inData)
        {
            if (inData == null)
            {
                return string.Empty;
            }

            var ascii = new StringBuilder(inData.Length);

            for (int i = 0; i < inData.Length; i++)
            {
                // Control characters (0x00-0x1F and 0x7F-0x9F) are shown as a middle dot, so the
                // output keeps exactly one char per byte.
                if (!char.IsControl((char)inData[i]))
                {
                    ascii.Append((char)inData[i]);
                }
                else
                {
                    ascii.Append('·');
                }
            }

            return ascii.ToString();
        }
    }
}
