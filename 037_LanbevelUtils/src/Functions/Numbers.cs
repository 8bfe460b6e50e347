using System;
using System.Text;

namespace Lanbevel.Utils.Functions
{
    /// <summary>
    /// Functions for handling ints and bytes
    /// </summary>
    public static class Numbers
    {
        #region Switch bytes

        /// <summary>
        /// Convert a ushort from big-endian to little-endian and vice versa.
        /// E.g. GED uses a different byte order for call numbers than core.
        /// A call from T2203 is 0xC6B0 in core and 0xB0C6 in GED.
        /// </summary>
        /// <param name="value">ushort to convert</param>
        /// <returns>converted ushort</returns>
        public static ushort SwitchBytes(ushort value)
        {
            // Swaps the two bytes, so applying it twice gives back the input. Example: 0xC6B0
            // becomes 0xB0C6.
            return (ushort)(((value & 0x00FF) << 8) + ((value & 0xFF00) >> 8));
        }

        /// <summary>
        /// Checks call points in tracers and MC-XML and returns a switched UShort.
        /// </summary>
        /// <param name="lsb">Least significant byte</param>
        /// <param name="msb">Most significant byte</param>
        /// <returns>Byte switched ushort value</returns>
        public static ushort SwitchBytes(Byte lsb, Byte msb)
        {
            // The msb goes into the upper byte and the lsb into the lower one. Example: lsb 0xB0
            // and msb 0xC6 give 0xC6B0.
            return (ushort)((msb << 8) + lsb);
        }

        #endregion

        #region To Bytes

        /// <summary>
        /// Convert a ushort to bytes
        /// each byte will be represented in a byte array example: 4660 will become new [] { 18, 52 }
        /// switchBytes can be used to switch byte order
        /// </summary>
        /// <param name="value">ushort to convert</param>
        /// <returns>byte array</returns>
        public static byte[] ToBytes(ushort value)
        {
            return ToBytes(value, false);
        }

        /// <summary>
        /// Convert a ushort to bytes
        /// each byte will be represented in a byte array example: 4660 will become new [] { 18, 52 }
        /// switchBytes can be used to switch byte order
        /// </summary>
        /// <param name="value">ushort to convert</param>
        /// <param name="switchBytes">switch upper and lower bytes</param>
        /// <returns>byte array</returns>
        public static byte[] ToBytes(ushort value, bool switchBytes)
        {
            // Without switching, the high byte comes first: 4660 (0x1234) gives { 0x12, 0x34 }.
            // With switching it gives { 0x34, 0x12 }.
            return switchBytes
                       ? new[] { (byte)(value & 0xFF), (byte)(value >> 8) }
                       : new[] { (byte)(value >> 8), (byte)(value & 0xFF) };
        }

        /// <summary>
        /// Convert a uint to bytes
        /// each byte will be represented in a byte array example: 39101760 will become new [] { 2, 86, 90, 192 }
        /// switchBytes can be used to switch byte order
        /// </summary>
        /// <param name="value">uint to convert</param>
        /// <returns>byte array</returns>
        public static byte[] ToBytes(uint value)
        {
            return ToBytes(value, false);
        }

        /// <summary>
        /// Convert a uint to bytes
        /// each byte will be represented in a byte array example: 39101760 will become new [] { 2, 86, 90, 192 }
        /// switchBytes can be used to switch byte order
        /// </summary>
        /// <param name="value">uint to convert</param>
        /// <param name="switchBytes">switch upper and lower bytes</param>
        /// <returns>byte array</returns>
        public static byte[] ToBytes(uint value, bool switchBytes)
        {
            byte[] result = new byte[4];
            // The upper 16 bits go to positions 0-1 when not switched and to positions 2-3 when
            // switched. That makes the switched result the full 4-byte reverse: 0x02565AC0 becomes
            // { 0xC0, 0x5A, 0x56, 0x02 }.
            byte[] help = ToBytes((ushort)(value >> 16), switchBytes);

            if (switchBytes)
                Array.Copy(help, 0, result, 2, help.Length);
            else
                Array.Copy(help, result, help.Length);

            // The lower 16 bits fill the half the upper word did not take.
            help = ToBytes((ushort)(value & 0xffff), switchBytes);

            if (switchBytes)
                Array.Copy(help, result, help.Length);
            else
                Array.Copy(help, 0, result, 2, help.Length);

            return result;
        }

        #endregion

        #region To Word

        /// <summary>
        /// Convert index and index + 1 bytes in byte array to a 16 Bit Integer
        /// Index should be lsb.
        /// </summary>
        /// <param name="inArray">array</param>
        /// <param name="index">lsb</param>
        /// <returns>Integer value</returns>
        public static ushort ToWord(byte[] inArray, int index)
        {
            return ToWord(inArray, index, false);
        }

        /// <summary>
        /// Convert index and index + 1 bytes in byte array to a 16 Bit Integer
        /// switchBytes can be used to switch byte order
        /// Index should be lsb.
        /// </summary>
        /// <param name="inArray">array</param>
        /// <param name="index">lsb</param>
        /// <param name="switchBytes">switch upper and lower bytes</param>
        /// <returns>Integer value</returns>
        public static ushort ToWord(byte[] inArray, int index, bool switchBytes)
        {
            // An index at or past the end gives 0 and throws no exception. A negative index is not
            // checked here.
            if (inArray.Length <= index)
                return 0;

            // A one-byte array at index 0 returns that single byte as the whole value.
            if (inArray.Length < 2)
                return inArray[0];

            // When only one byte is left from index, that byte is returned on its own with no
            // shift.
            if (inArray.Length == index + 1)
                return inArray[index];

            // When switched, the byte at index is the low byte: { 0x34, 0x12 } gives 0x1234. When
            // not switched, the byte at index is the high byte, so the same bytes give 0x3412.
            if (switchBytes)
                return (ushort)(inArray[index] + (inArray[index + 1] << 8));

            return (ushort)(inArray[index + 1] + (inArray[index] << 8));
        }

        #endregion

        #region To DWord

        /// <summary>
        /// Convert index, index + 1, index +2 and index + 3 bytes in byte array to a 32 Bit Integer
        /// Index should be lsb.
        /// </summary>
        /// <param name="inArray">array</param>
        /// <param name="index">lsb</param>
        /// <returns>Integer value</returns>
        public static uint ToDWord(byte[] inArray, int index)
        {
            return ToDWord(inArray, index, false, 4);
        }

        /// <summary>
        /// Convert index ... index + length bytes in byte array to a 32 Bit Integer
        /// Index should be lsb.
        /// </summary>
        /// <param name="inArray">array</param>
        /// <param name="index">lsb</param>
        /// <param name="length">number of bytes to use</param>
        /// <returns>Integer value</returns>
        public static uint ToDWord(byte[] inArray, int index, int length)
        {
            return ToDWord(inArray, index, false, length);
        }

        /// <summary>
        /// Convert index, index + 1, index + 2 and index + 3 bytes in byte array to a 32 Bit Integer
        /// switchBytes can be used to switch byte order
        /// Index should be lsb.
        /// </summary>
        /// <param name="inArray">array</param>
        /// <param name="index">lsb</param>
        /// <param name="switchBytes">switch upper and lower bytes</param>
        /// <returns>Integer value</returns>
        public static uint ToDWord(byte[] inArray, int index, bool switchBytes)
        {
            return ToDWord(inArray, index, switchBytes, 4);
        }

        /// <summary>
        /// Convert index ... index + length bytes in byte array to a 32 Bit Integer
        /// switchBytes can be used to switch byte order
        /// Index should be lsb.
        /// </summary>
        /// <param name="inArray">array</param>
        /// <param name="index">lsb</param>
        /// <param name="switchBytes">switch upper and lower bytes</param>
        /// <param name="length">number of bytes to use</param>
        /// <returns>Integer value</returns>
        public static uint ToDWord(byte[] inArray, int index, bool switchBytes, int length)
        {
            // The first two bytes are read before the length is checked, so length 1 and 2 both
            // return these two bytes.
            var lsb = ToWord(inArray, index, switchBytes);
            ushort msb = 0;
            int shift = 16;

            if (length < 3)
                return ToWord(inArray, index, switchBytes);

            // With three bytes the third one is the extra part. When not switched it is appended
            // below the first word with an 8-bit shift: { 0x01, 0x02, 0x03 } gives 0x010203. When
            // switched it goes above the first word: 0x030201.
            if (length == 3)
            {
                // This index is not bounds-checked, so an array shorter than index + 3 throws
                // here.
                msb = inArray[index + 2];
                if (!switchBytes) shift = 8;
            }
            else
                msb = ToWord(inArray, index + 2, switchBytes);
            
            // When switched, the later bytes are the high part, which gives little-endian order.
            // When not switched, the first word is the high part, which gives big-endian order.
            if (switchBytes)
                return (uint)msb << shift | lsb;

            return (uint)lsb << shift | msb;
        }

        #endregion

        #region Hex & BCD

        /// <summary>
        /// Convert value in Hexadecimal into a BCD (Binary Coded Decimal).
        /// </summary>
        /// <param name="value">Hexadecimal value</param>
        /// <returns>BCD Decimal</returns>
        public static byte HexToDecimal(byte value)
        {
            // Reads each nibble as one decimal digit. Example: 0x25 gives 25. Nibbles above 9 are
            // not rejected, so 0x1A gives 20.
            return (byte)((value & 0x0F) + ((value >> 4) * 10));
        }

        /// <summary>
        /// Convert in place the values in the array from Hexadecimal to BCD (Binary Coded Decimal), e.g. before sending to SIP.
        /// </summary>
        /// <param name="bytes">Array of Hexadecimal values</param>
        public static void HexToDecimal(byte[] bytes)
        {
            // Overwrites the caller's array.
            for (var i = 0; i < bytes.Length; i++)
                bytes[i] = HexToDecimal(bytes[i]);
        }

        /// <summary>
        /// Convert a BCD value to it's Hexadecimal.
        /// </summary>
        /// <param name="value">BCD value</param>
        /// <returns>Hexadecimal</returns>
        public static ushort DecimalToHex(ushort value)
        {
            // Each decimal digit becomes one nibble. Example: 1234 gives 0x1234. Values of 10000
            // and above need more than four nibbles and are truncated to a ushort.
            ushort hex = 0;
            int i = 0;

            while (value > 0)
            {
                int digit = value % 10;     // get Rest value
                value /= 10;            // remove rightmost figure
                hex += (ushort)(digit * Math.Pow(16, i)); // add current value to the hex with base 16 exponent
                i++;
            }

            return hex;
        }

        #endregion

        #region Object numbers

        /// <summary>
        /// Convert a (partial) Block Number to number (byte).
        /// 
        /// Note: This does NOT convert a Block Number to it's corresponding Call Number in char. Those are not linear.
        /// You can do this via GetCallNr.
        /// </summary>
        /// <param name="blockNr">Block Number</param>
        /// <returns>Number</returns>
        public static byte GetBlockNr(string blockNr)
        {
            // The string is parsed as call-number hex with 'T' mapped to 'A', and only the low
            // byte is kept.
            return (byte)GetCallNr(blockNr, false, false);
        }

        /// <summary>
        /// Get the number (byte) as string.
        /// </summary>
        /// <param name="blockNr">block Number</param>
        /// <returns>Block Number string</returns>
        public static string GetBlockNr(byte blockNr)
        {
            // 0xFF is put in the high byte so the call-number formatter treats the value as the
            // FFxx group. The leading "FF" is then cut off, leaving two hex digits.
            var s =  GetCallNr((ushort) (0xFF00 + blockNr), false, true, false, false);

            if (s.Length > 2)
                s = s.Substring(2);
            
            return s;
        }

        /// <summary>
        /// Convert a Call Number string to ushort value. This is for all blocks and inputs but not for outputs and buttons.
        /// </summary>
        /// <param name="callNr">Call Number</param>
        /// <param name="styleGED">use GED style</param>
        /// <param name="raw">Add leading 0's to show full object group.</param>
        /// <returns>Converted Call Number value</returns>
        public static ushort GetCallNr(string callNr, bool styleGED, bool raw)
        {
            ushort result = 0;
            var work = new StringBuilder(callNr.ToUpper());

            if (work.Length > 0)
            {
                // Padding with "FFFF" and taking the last four characters means short input reads
                // as an FFxx group. Example: "12" becomes 0xFF12. Input longer than four
                // characters keeps only its last four.
                work.Insert(0, "FFFF");
                // The displayed 'T' prefix is stored as hex digit 'A'.
                work.Replace('T', 'A');

                // If the parse fails, the method returns whatever HexStringToUInt left in result.
                if (Conversions.HexStringToUInt(work.ToString(work.Length - 4, 4), out result) == true)
                {
                    // Both 0 and 0xFFFF mean "no number". This gives 0 normally, or 0xFFFF in raw
                    // mode.
                    if ((result == 0) || (result == 0xFFFF))
                    {
                        if (raw == true)
                            return 0xFFFF;
                        return 0;
                    }

                    if (styleGED == true)
                    {
                        // GED style stores the same number with its two bytes swapped; see
                        // SwitchBytes.
                        result = (ushort)(((result & 0x00FF) << 8) + ((result & 0xFF00) >> 8));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Convert a Call Number ushort value to string. This is for all blocks and inputs but not for outputs and buttons.
        /// </summary>
        /// <param name="callNr">Call Number</param>
        /// <param name="styleGED">use GED style</param>
        /// <param name="giveFInNumber">if result is 'FF00' return as 'FFFF'</param>
        /// <param name="giveTInNumber">return as 'T0001' instead of 'A0001'</param>
        /// <param name="raw">zero is returned as '0000' and not ''.</param>
        /// <returns>Converted Call Number string</returns>
        public static string GetCallNr(ushort callNr, bool styleGED, bool giveFInNumber, bool giveTInNumber, bool raw)
        {
            return GetCallNr(callNr, styleGED, giveFInNumber, giveTInNumber, raw, false);
        }

        /// <summary>
        /// Convert a Call Number ushort value to string.
        /// </summary>
        /// <param name="callNr">Call Number</param>
        /// <param name="styleGED">use GED style</param>
        /// <param name="giveFInNumber">if result is 'FF00' return as 'FFFF'</param>
        /// <param name="giveTInNumber">return as 'T0001' instead of 'A0001'</param>
        /// <param name="raw">zero is returned as '0000' and not ''.</param>
        /// <param name="bigEndian">in little endian and H instead of a and o instead of 0</param>
        /// <returns>Converted Call Number string</returns>
        public static string GetCallNr(ushort callNr, bool styleGED, bool giveFInNumber, bool giveTInNumber, bool raw, bool bigEndian)
        {
            // Zero is shown as "FFFF" in GED or F mode, as "0000" in raw mode, and as an empty
            // string otherwise.
            if (callNr == 0)
            {
                if (styleGED || giveFInNumber)
                    return "FFFF";

                if (raw)
                    return "0000";

                return string.Empty;
            }

            // Routability is decided by the high byte alone, through the route table.
            bool speechroute = RouteCallNr(callNr);

            //only speechroutes are valid to use as FFxx or xxFF
            if (speechroute == true)
            {
                // Despite the names, lsb holds the high byte and msb holds the upper nibble of the
                // low byte. A low-byte nibble above 10 is allowed only as 0xF, and the upper one
                // only when the high byte is 0xFF. Anything else is not treated as a speech route.
                byte lsb = (byte)(callNr >> 8 & 0xFF);
                byte msb = (byte)((callNr & 0xF0) >> 4);
                if (msb > 10)
                {
                    if ((msb != 0xF) || (lsb != 0xFF))
                        speechroute = false;
                }
                msb = (byte)(callNr & 0xF);
                if ((msb > 10) && (msb != 0xF)) speechroute = false;
            }

            string cn;

            if (styleGED == false)
            {
                cn = Conversions.UIntToHexString(callNr);

                //if 'FFxx' and not F-mode, remove FF
                if ((giveFInNumber == false) && (speechroute == true)) cn = cn.TrimStart('F');
            }
            else
            {
                if (bigEndian)
                {
                    cn = Conversions.UIntToHexString(callNr);
                }
                else
                {
                    // GED output is byte-swapped unless bigEndian is requested.
                    cn = Conversions.UIntToHexString(SwitchBytes(callNr));
                }
            }

            if ((speechroute == true) && (giveTInNumber == true))
            {
                // Every 'A' is replaced, not only the leading one.
                cn = cn.Replace('A', 'T');
            }

            return cn;
        }
        #endregion

        #region Routing

        /// <summary>
        /// Give callnumbers that are routable
        /// </summary>
        private enum RouteInfo
        {
            No = 0,
            Yes = 1,
            Out = 2,
        }
 
        /// <summary>
        /// Is a callnumber routable?
        /// </summary>
        /// <param name="callNr">callnumber</param>
        /// <returns>routable</returns>
        private static bool RouteCallNr(ushort callNr)
        {
            return RouteCallNr(callNr, false);
        }

       /// <summary>
        /// Is a callnumber routable?
        /// </summary>
        /// <param name="callNr">callnumber</param>
        /// <param name="includeOutputs">incude outputs</param>
        /// <returns>routable</returns>
        private static bool RouteCallNr(ushort callNr, bool includeOutputs)
        {
            // One entry per high-byte value, 256 in all, indexed by the high byte. In most groups
            // entries 0-10 (hex 0-A) route and 11-15 (B-F) do not. Groups 0xB0 and 0xD0-0xEF do
            // not route at all, 0xC0-0xCF are outputs, and in group 0xF0 0xFE is an output and
            // 0xFF routes.
            RouteInfo[] routeTable = new[]{
                // 0-15
                RouteInfo.Yes, 
                RouteInfo.Yes, 
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                
                // 16-31
                RouteInfo.Yes, 
                RouteInfo.Yes, 
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                
                // 32-47
                RouteInfo.Yes, 
                RouteInfo.Yes, 
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,

                // 48-63
                RouteInfo.Yes, 
                RouteInfo.Yes, 
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,

                // 64-79
                RouteInfo.Yes, 
                RouteInfo.Yes, 
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,

                // 80-95
                RouteInfo.Yes, 
                RouteInfo.Yes, 
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,

                // 96-111
                RouteInfo.Yes, 
                RouteInfo.Yes, 
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,

                // 112-127
                RouteInfo.Yes, 
                RouteInfo.Yes, 
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,

                // 128-143
                RouteInfo.Yes, 
                RouteInfo.Yes, 
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,

                // 144-159
                RouteInfo.Yes, 
                RouteInfo.Yes, 
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,

                // 160-175
                RouteInfo.Yes, 
                RouteInfo.Yes, 
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,

                // 176-191
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,

                // 192-207
                RouteInfo.Out,
                RouteInfo.Out,
                RouteInfo.Out,
                RouteInfo.Out,
                RouteInfo.Out,
                RouteInfo.Out,
                RouteInfo.Out,
                RouteInfo.Out,
                RouteInfo.Out,
                RouteInfo.Out,
                RouteInfo.Out,
                RouteInfo.Out,
                RouteInfo.Out,
                RouteInfo.Out,
                RouteInfo.Out,
                RouteInfo.Out,

                // 208-223
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,

                // 224-239
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,

                // 240-255
                RouteInfo.Yes, 
                RouteInfo.Yes, 
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.Yes,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.No,
                RouteInfo.Out,
                RouteInfo.Yes,
            };

            // A byte index always stays inside the 256-entry table.
            byte nr = (byte)((callNr & 0xFF00) >> 8);

            RouteInfo routeInfo = routeTable[nr];

            if (includeOutputs == true)
            {
                if ((routeInfo == RouteInfo.Yes) || (routeInfo == RouteInfo.Out))
                    return true;
            }
            else
            {
                if (routeInfo == RouteInfo.Yes)
                    return true;
            }

            return false;
        }
 
        #endregion
    }
}
