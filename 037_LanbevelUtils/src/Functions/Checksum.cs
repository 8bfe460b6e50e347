/*
 * Computes two 16-bit checksums over a string of hex digits. It reads the string two characters at
 * a time, or one character for a trailing odd one, and returns four uppercase hex digits through
 * Conversions.
 */
using System;

namespace Lanbevel.Utils.Functions
{
    public static class Checksum
    {
        public static String CalcCRC(String dataLine)
        {
            UInt32 crc = 0x00000000;
            UInt16 data = 0;
            int ctr = 0;

            int pos = 0;
            while (pos < dataLine.Length)
            {
                // For "ABC" the pieces read are "AB" and then "C".
                int maxLength = GetMaxStringLengthForCalculation(dataLine, pos);
                // A piece that does not parse leaves data at 0, so it adds nothing.
                Conversions.HexStringToUInt(dataLine.Substring(pos, maxLength), out data);
                crc += data;
                crc *= 2;
                // Each fourth piece doubles once more, and each 32nd piece doubles yet again. For
                // input "01" the first step gives 1, then 2, 4 and 8; adding bits 8-15 adds 0, so
                // the result is "0008".
                if ((ctr & 0x0003) == 0)
                {
                    crc *= 2;
                }
                if ((ctr & 0x001F) == 0)
                {
                    crc *= 2;
                }
                crc += (crc & 0x0000ff00) >> 8;
                pos += 2;
                ++ctr;
            }

            // Only the low 16 bits of crc reach the result.
            return Conversions.UIntToHexString((UInt16)crc);
        }

        public static String CalcLenSum(String dataLine)
        {
            UInt16 sum = 0;
            UInt16 data = 0;

            for (int pos = 0; pos < dataLine.Length; pos += 2)
            {
                int maxLength = GetMaxStringLengthForCalculation(dataLine, pos);
                Conversions.HexStringToUInt(dataLine.Substring(pos, maxLength), out data);
                // The sum wraps modulo 65536 in an unchecked context; "0102" gives 1 + 2, returned
                // as "0003".
                sum += data;
            }

            return Conversions.UIntToHexString(sum);
        }

        private static int GetMaxStringLengthForCalculation(String dataLine, int index)
        {
            if (dataLine.Length % 2 == 1 && index + 1 == dataLine.Length)
            {
                return 1;
            }
            else
            {
                return 2;
            }
        }

    }

}
