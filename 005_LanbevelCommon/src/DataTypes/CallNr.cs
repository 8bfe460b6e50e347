/*
 * Holds a call number as a uint. The constructors take a raw value, a high and a low byte, or
 * text: trimmed text longer than four characters is read as hex, and shorter text goes through
 * Numbers.GetCallNr. The value's size decides the output. ToString and ToBytes use the 32-bit form
 * above 0xFFFF and the 16-bit form otherwise, and Digits and MoreThan4Digits draw the same line.
 */
using System;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Common.DataTypes
{
    /// <summary>
    /// Call number: up to 4 hex digits in a word, longer numbers (6 or 8 digits) in the high
    /// word too. Text conversion of 4-digit numbers goes through Numbers.GetCallNr.
    /// </summary>
    public class CallNr : ICallNr
    {
        public CallNr()
        {
        }

        public CallNr(uint callNr)
        {
            this.callNr = callNr;
        }

        public CallNr(byte msb, byte lsb)
        {
            // The msb fills bits 8 to 15. For example, msb 0x12 and lsb 0x34 give 0x1234.
            this.callNr = (uint)((msb << 8) | lsb);
        }

        public CallNr(string callNr)
        {
            // The length is counted after Trim, so " 123456 " counts 6 characters and takes the
            // hex path, while text of exactly four characters goes to Numbers.GetCallNr. A null
            // string throws at Trim.
            if (callNr.Trim().Length > 4)
            {
                Conversions.HexStringToUInt32(callNr.Trim(), out this.callNr);
            }
            else
            {
                this.callNr = Numbers.GetCallNr(callNr.Trim(), false, false);
            }
        }

        public uint Number
        {
            get { return callNr; }
            set { callNr = value; }
        }

        public CallNrDigits Digits
        {
            get
            {
                if (callNr == 0)
                    return CallNrDigits.Empty;
                // The boundaries are inclusive: 0xFFFF is Digits4, 0x10000 is Digits6 and
                // 0x1000000 is Digits8.
                if (callNr <= 0xFFFF)
                    return CallNrDigits.Digits4;
                if (callNr <= 0xFFFFFF)
                    return CallNrDigits.Digits6;
                return CallNrDigits.Digits8;
            }
        }

        public bool MoreThan4Digits
        {
            get { return callNr > 0xFFFF; }
        }

        public override string ToString()
        {
            return ToString(false);
        }

        public string ToString(bool styleGED)
        {
            return ToString(styleGED, false, false, false, false);
        }

        public string ToString(bool styleGED, bool giveFInNumber, bool giveTInNumber)
        {
            return ToString(styleGED, giveFInNumber, giveTInNumber, false, false);
        }

        public string ToString(bool styleGED, bool giveFInNumber, bool giveTInNumber, bool raw)
        {
            return ToString(styleGED, giveFInNumber, giveTInNumber, raw, false);
        }

        public string ToString(bool styleGED, bool giveFInNumber, bool giveTInNumber, bool raw, bool bigEndian)
        {
            // Above 0xFFFF only giveFInNumber and raw are passed on; styleGED, giveTInNumber and
            // bigEndian are ignored. Below that, the cast to ushort loses nothing.
            if (MoreThan4Digits)
            {
                return ToString8Digits(giveFInNumber, raw);
            }

            return Numbers.GetCallNr((ushort)callNr, styleGED, giveFInNumber, giveTInNumber, raw, bigEndian);
        }

        public string ToString8Digits()
        {
            return ToString8Digits(false, false);
        }

        /// <summary>
        /// Eight hex digits; zero is "FFFFFFFF" with giveFInNumber, "00000000" with raw, else empty.
        /// </summary>
        public string ToString8Digits(bool giveFInNumber, bool raw)
        {
            // ToString never reaches this zero case, because MoreThan4Digits is false for zero;
            // only direct calls get here.
            if (callNr == 0)
            {
                if (giveFInNumber)
                    return "FFFFFFFF";
                return raw ? "00000000" : string.Empty;
            }

            return Conversions.UInt32ToHexString(callNr);
        }

        public byte[] ToBytes()
        {
            if (MoreThan4Digits)
            {
                // The overload follows the value: uint above 0xFFFF, ushort otherwise.
                return Numbers.ToBytes(callNr);
            }

            return Numbers.ToBytes((ushort)callNr);
        }

        public object Clone()
        {
            // The clone is a separate instance, so setting Number on it leaves the original
            // unchanged.
            return new CallNr(callNr);
        }

        public int CompareTo(ICallNr other)
        {
            // Ordering is by numeric value only. A null other throws.
            return Number.CompareTo(other.Number);
        }

        private uint callNr;
    }
}
