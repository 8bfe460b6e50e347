using System;
using System.Linq;

namespace Lanbevel.Communication.Common.Utils
{
    /// <summary>
    /// Same clamped bit-field logic as the byte version, widened to 32 bits.
    /// </summary>
    public static class UIntExtensions
    {
        static int bits = 32;
        static string mask0 = "00000000000000000000000000000000";
        static string mask1 = "11111111111111111111111111111111";

        /// <summary>
        /// Get the high bitfield starting at the most left bit (MSB).
        /// </summary>
        /// <param name="value">uint to work on</param>
        /// <param name="count">number of bits</param>
        /// <returns>Bit field from 0</returns>
        public static uint GetHighBits(this uint value, int count)
        {
            return value.GetMidBits(bits - count, count);
        }

        /// <summary>
        /// Get the low bitfield starting at the most right bit (LSB).
        /// </summary>
        /// <param name="value">uint to work on</param>
        /// <param name="count"> number of bits</param>
        /// <returns>Bit field from 0</returns>
        public static uint GetLowBits(this uint value, int count)
        {
            return value.GetMidBits(0, count);
        }

        /// <summary>
        /// Get the mid bitfield starting at a given bit (startIndex) with a given number of bits.
        /// The returned value is aligned so that the first bit will be the LSB.
        /// </summary>
        /// <param name="value">uint to work on</param>
        /// <param name="startIndex">startIndex of bit, starting at the LSB index 0</param>
        /// <param name="count">number of bits</param>
        /// <returns>Bit field located at start index aligned to the LSB</returns>
        public static uint GetMidBits(this uint value, int startIndex, int count)
        {
            if (startIndex < 0)
                startIndex = 0;
            else if (startIndex > bits)
                startIndex = bits;

            if (count < 0)
                count = 0;
            else if (count > bits - startIndex)
                count = bits - startIndex;

            string bits0 = mask0.Substring(0, (bits - startIndex - count));
            string bits1 = mask1.Substring(startIndex, count);

            string filterBits = bits0 + bits1 + mask0.Substring(0, startIndex);

            uint filter = System.Convert.ToUInt32(filterBits, 2);

            return (value & filter) >> startIndex;
        }

        /// <summary>
        /// Checks if the specified bit in the given value is set or not.
        /// </summary>
        /// <param name="value">uint to work on</param>
        /// <param name="index">index of bit to check, from bit 0 to 31</param>
        /// <returns>True if the bit is set, otherwise false</returns>
        public static bool IsBitSet(this uint value, int index)
        {
            return (value.GetMidBits(index, 1) == 1);
        }
    }
}
