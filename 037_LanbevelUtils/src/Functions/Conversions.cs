/*
 * Converts between hex strings, numbers, byte arrays, text, dotted IP addresses and
 * colon-separated MAC addresses, and builds space-grouped hex packages. Parsing goes through
 * TryParse, so a piece that does not parse becomes 0 instead of throwing. Formatting uses
 * fixed-width uppercase hex. The address and text helpers reuse the single-value converters here,
 * and Checksum uses the 16-bit ones.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

namespace Lanbevel.Utils.Functions
{
    public static class Conversions
    {
        /// <summary>
        /// Returns false and sets number to 0 when str is not plain hex or is out of range;
        /// NumberStyles.HexNumber does not accept a "0x" prefix.
        /// </summary>
        public static bool HexStringToUInt32(String str, out uint number)
        {
            return uint.TryParse(str, NumberStyles.HexNumber, null, out number);
        }

        public static bool HexStringToUInt(String str, out UInt16 number)
        {
            return UInt16.TryParse(str, NumberStyles.HexNumber, null, out number);
        }

        public static bool HexStringToByte(String str, out byte number)
        {
            return byte.TryParse(str, NumberStyles.HexNumber, null, out number);
        }

        public static byte[] HexStringToBytes(String str)
        {
            return HexStringToBytes(str, null);
        }

        /// <summary>
        /// With an encoding the string is encoded as text, not read as hex, so ASCII turns "01"
        /// into {0x30, 0x31}.
        /// </summary>
        public static byte[] HexStringToBytes(String str, System.Text.Encoding encoding)
        {
            if (encoding != null)
            {
                return encoding.GetBytes(str);
            }
            else
            {
                // Spaces are removed, so "01 02" and "0102" both give {1, 2}. With an odd length
                // the last single character is ignored.
                str = str.Replace(" ", String.Empty);
                // A pair that fails to parse, such as "0G", gives a 0 byte.
                byte[] bytes = new byte[str.Length / 2];
                byte b;
                for (int i = 0; i + 1 < str.Length; i += 2)
                {
                    HexStringToByte(str.Substring(i, 2), out b);
                    bytes[i / 2] = b;
                }
                return bytes;
            }
        }

        public static String UInt32ToHexString(uint number)
        {
            return string.Format("{0:X8}", number);
        }

        public static String UIntToHexString(UInt16 number)
        {
            return string.Format("{0:X4}", number);
        }

        public static String ByteToHexString(byte number)
        {
            return string.Format("{0:X2}", number);
        }

        public static String BytesToHexString(byte[] bytes)
        {
            return BytesToHexString(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Writes length bytes starting at index, two uppercase digits each with no separator, so
        /// {0x0A, 0xFF} gives "0AFF"; the range must lie inside the array.
        /// </summary>
        public static String BytesToHexString(byte[] bytes, int index, int length)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = index; i < index + length; ++i)
            {
                sb.AppendFormat("{0:X2}", bytes[i]);
            }
            return sb.ToString();
        }

        public static String HexStringToUnicode(String hexString)
        {
            // Odd-length input yields an empty string rather than a partial decode.
            if (hexString.Length % 2 != 0)
            {
                return String.Empty;
            }

            List<byte> list = new List<byte>();

            for (int i = 0; i < hexString.Length; i += 2)
            {
                byte b;
                HexStringToByte(hexString.Substring(i, 2), out b);
                // A 00 byte ends the text, so for "41420043" only the bytes 41 and 42 are decoded.
                if (b == 0)
                {
                    break;
                }
                list.Add(b);
            }

            // Encoding.Default depends on the platform; UnicodeToHexString uses the same encoding,
            // so the two reverse each other up to the first 00 byte.
            return Encoding.Default.GetString(list.ToArray());
        }

        public static String UnicodeToHexString(String unicodeString)
        {
            byte[] bytes = Encoding.Default.GetBytes(unicodeString);
            StringBuilder sb = new StringBuilder();
            foreach (byte b in bytes)
            {
                sb.Append(ByteToHexString(b));
            }
            return sb.ToString();
        }

        public static byte[] IPAddressStringToBytes(String ipAddress)
        {
            byte[] result = new byte[4];
            if (!String.IsNullOrEmpty(ipAddress))
            {
                // Parts are decimal: "10.0.5" gives {10, 0, 5, 0}. Parts past the fourth are
                // ignored, an unparsable part stays 0, and null or empty input gives 0.0.0.0.
                String[] parts = ipAddress.Split('.');
                for (int i = 0; i < parts.GetLength(0) && i < 4; i++)
                {
                    Byte.TryParse(parts[i], out result[i]);
                }
            }

            return result;
        }

        public static String IPAddressBytesToString(byte[] ipBytes)
        {
            StringBuilder result = new StringBuilder();
            if (ipBytes != null)
            {
                // Null input gives an empty string, and only the first four bytes are written, in
                // decimal.
                for (int i = 0; i < ipBytes.GetLength(0) && i < 4; i++)
                {
                    if (i > 0)
                    {
                        result.Append(".");
                    }
                    result.Append(ipBytes[i].ToString());
                }
            }

            return result.ToString();
        }

        public static byte[] MacAddressStringToBytes(String macAddress)
        {
            byte[] result = new byte[6];
            if (!String.IsNullOrEmpty(macAddress))
            {
                // Parts are read as hex without regard to case. Missing parts stay 0, and parts
                // past the sixth are ignored.
                String[] parts = macAddress.Split(':');
                for (int i = 0; i < parts.GetLength(0) && i < 6; i++)
                {
                    HexStringToByte(parts[i], out result[i]);
                }
            }

            return result;
        }

        public static String MacAddressBytesToString(byte[] macBytes)
        {
            StringBuilder result = new StringBuilder();
            if (macBytes != null)
            {
                // Each byte gets two uppercase digits, so {0x0A, 0x1B} gives "0A:1B".
                for (int i = 0; i < macBytes.GetLength(0) && i < 6; i++)
                {
                    if (i > 0)
                    {
                        result.Append(":");
                    }
                    result.Append(Conversions.ByteToHexString(macBytes[i]));
                }
            }

            return result.ToString();
        }

        public static byte[] ToNetworkAddress(byte[] ipAddress, byte[] subnetMask)
        {
            // Both arrays must hold exactly four bytes; otherwise the result is null.
            if (ipAddress == null || subnetMask == null || ipAddress.GetLength(0) != 4 || subnetMask.GetLength(0) != 4)
            {
                return null;
            }

            byte[] networkAddress = new byte[4];

            for (int i = 0; i < 4; i++)
            {
                networkAddress[i] = (byte)(ipAddress[i] & subnetMask[i]);
            }

            return networkAddress;
        }

        public static String MakeGEDPackage(String source)
        {
            StringBuilder sb = new StringBuilder(source);

            int pos = 0;

            // Each pass inserts a space after a four-character group, and pos then moves past the
            // space and the next four characters. "ABCDEF" becomes "ABCD EF", and pos ends at 9.
            for (pos = 4; pos < sb.Length; ++pos, pos += 4)
            {
                sb.Insert(pos, ' ');
            }
            // Pads the last group with "0" up to four characters, so "ABCD EF" becomes "ABCD
            // EF00". Empty input becomes "0000", and "ABCD" stays unchanged.
            while (sb.Length < pos)
            {
                sb.Append("0");
            }

            return sb.ToString();
        }
    }

}
