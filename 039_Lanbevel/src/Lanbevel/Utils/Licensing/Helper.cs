/*
 * Converts between ints and the dongle's byte layouts: GetInt32 reads four bytes big-endian, while
 * GetBits and Int32ToInt8 produce bits in LSB-first order and bytes in little-endian order.
 */
namespace Lanbevel.Utils.Licensing {
    using System;

    public class Helper {
        /// <summary>
        /// Bytes 00 00 01 02 give 2 + 1×256 = 258. In an unchecked context, a top byte of 0x80 or
        /// more wraps the sum to a negative value.
        /// </summary>
        internal static int GetInt32(byte[] arr, int startbyte) {
            int number = 0;
            int factor = 1;

            for (int i = 0; i < 4; i++) {
                int tmp = Convert.ToInt32(arr[startbyte + 3 - i]);
                tmp *= factor;
                number += tmp;
                factor *= 256;
            }
            return number;
        }

        internal static byte[] GetBits(int number) {
            int pos = 0;
            byte[] bits = new byte[32];

            // Zero and negative numbers leave all 32 bits clear, so Int32ToInt8 returns four zero
            // bytes for them.
            while (number > 0) {
                bits[pos] = Convert.ToByte(number % 2);
                number = number / 2;
                pos++;
            }

            return bits;
        }

        internal static byte[] Int32ToInt8(int number) {
            byte[] numberArray = new byte[4];
            byte[] bits = GetBits(number);

            for (int mb = 0; mb < 4; mb++) {
                for (int lb = 0; lb < 8; lb++) {
                    if (bits[(mb * 8) + lb] == 1) {
                        numberArray[mb] += Convert.ToByte(Math.Pow(2, lb));
                    }
                }
            }

            return numberArray;
        }
    }
}
