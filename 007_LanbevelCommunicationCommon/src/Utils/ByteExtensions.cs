namespace Lanbevel.Communication.Common.Utils
{
    /// <summary>
    /// Bit helpers for a byte. Out-of-range start and count values are clamped to the 8 bits, not
    /// rejected.
    /// </summary>
    public static class ByteExtensions
    {
        static int bits = 8;

        static string mask0 = "00000000";

        static string mask1 = "11111111";

        /// <summary>
        /// Get the high bitfield starting at the most left bit (MSB).
        /// </summary>
        /// <param name="value">byte to work on</param>
        /// <param name="count">number of bits</param>
        /// <returns>Bit field from 0</returns>
        public static byte GetHighBits(this byte value, int count)
        {
            return value.GetMidBits(bits - count, count);
        }

        /// <summary>
        /// Get the low bitfield starting at the most right bit (LSB).
        /// </summary>
        /// <param name="value">byte to work on</param>
        /// <param name="count"> number of bits</param>
        /// <returns>Bit field from 0</returns>
        public static byte GetLowBits(this byte value, int count)
        {
            return value.GetMidBits(0, count);
        }

        /// <summary>
        /// Get the mid bitfield starting at a given bit (startIndex) with a given number of bits.
        /// The returned value is aligned so that the first bit will be the LSB.
        /// </summary>
        /// <param name="value">byte to work on</param>
        /// <param name="startIndex">startIndex of bit, starting at the LSB index 0</param>
        /// <param name="count">number of bits</param>
        /// <returns>Bit field located at start index aligned to the LSB</returns>
        public static byte GetMidBits(this byte value, int startIndex, int count)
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

            byte filter = System.Convert.ToByte(filterBits, 2);

            return (byte)((value & filter) >> startIndex);
        }

        /// <summary>
        /// Checks if the specified bit in the given value is set or not.
        /// </summary>
        /// <param name="value">byte to work on</param>
        /// <param name="index">index of bit to check, from bit 0 to 7</param>
        /// <returns>True if the bit is set, otherwise false</returns>
        public static bool IsBitSet(this byte value, int index)
        {
            return (value.GetMidBits(index, 1) == 1);
        }

        /// <summary>
        /// Sets the specified bit in the given value.
        /// </summary>
        /// <param name="value">byte to work on</param>
        /// <param name="index">index of bit to set, from bit 0 to 7</param>
        /// <param name="set">true to set bit, false to clear bit</param>
        /// <returns>Byte value where bit is set</returns>
        public static byte SetBit(this byte value, int index, bool set)
        {
            if (set)
            {
                return (byte)(value | (1 << index));
            }

            return (byte)(value & ~(1 << index));
        }

    }
}
