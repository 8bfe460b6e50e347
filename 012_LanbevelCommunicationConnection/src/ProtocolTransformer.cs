namespace Lanbevel.Communication.Connection
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Protocol transformation for the v.24-Protocol using the <b>Zweiton (Two-Ascii)</b>
    /// method.
    /// </summary>
    /// <remarks>In the <b>Two-Ascii</b> procedure, every byte of the data stream is split into
    /// the upper and lower nibble, which then are encoded on two ASCII characters.</remarks>
    /// <example>
    /// The Pin 0x35 is tranformed to two characters '3' and '5' by using integer
    /// divison 0x35/16 to get the upper nibble '3', and modulo 16 (0x35%16) to get '5'
    /// for the lower nibble.
    /// </example>
    public static class ProtocolTransformer
    {
        /// <summary>
        /// Transforms a byte into two ascii characters
        /// </summary>
        /// <param name="cmd">the byte</param>
        /// <param name="upper">ascii character of the highest nibble</param>
        /// <param name="lower">ascii character of the lowest nibble</param>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#", Justification = "OK.")]
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#", Justification = "OK.")]
        public static void Byte2TwoAscii(byte cmd, out byte upper, out byte lower)
        {
            upper = 0;

            lower = 0;

            // Division by 16 keeps the upper nibble, so 0xA7 gives 0x0A, which is encoded as 'A'
            // (0x41).
            byte nib = (byte)(cmd / 16);
            upper = GetAsciiValue(nib); // highest 4 bits

            // The remainder keeps the lower nibble, so 0xA7 gives 0x07, which is encoded as '7'
            // (0x37).
            nib = (byte)(cmd % 16);
            lower = GetAsciiValue(nib); // lowest 4 bits
        }

        /// <summary>
        /// Transform a byte array for sending as two-ascii-style message
        /// </summary>
        /// <param name="cmd">array to transform</param>
        /// <returns>byte array for sending in two-ascii-style</returns>
        public static byte[] ByteArray2TwoAsciiArray(byte[] cmd)
        {
            byte upper,
                lower;

            // Every input byte becomes exactly two characters, so a 3-byte command yields a 6-byte
            // message, and an empty array yields an empty one.
            byte[] msg = new byte[cmd.Length * 2];

            for (int i = 0; i < cmd.Length; i++)
            {
                Byte2TwoAscii(cmd[i], out upper, out lower);

                msg[i * 2] = upper;

                msg[(i * 2) + 1] = lower;
            }

            return msg;
        }

        /// <summary>
        /// Transforms an ASCII character to the represented byte
        /// </summary>
        /// <param name="asciiValue">ASCII character (0-9,A-F) to transform</param>
        /// <returns>the byte value</returns>
        public static byte GetByteValue(byte asciiValue)
        {
            // Digits '0'..'9' (0x30..0x39) map to 0..9.
            if (asciiValue >= 0x30 && asciiValue <= 0x39)
            {
                return (byte)(asciiValue - 0x30);
            }

            // Only uppercase 'A'..'F' (0x41..0x46) map to 10..15, so lowercase hex falls through
            // to the default.
            if (asciiValue >= 0x41 && asciiValue <= 0x46)
            {
                return (byte)(asciiValue - 0x41 + 0xA);
            }

            // Any character outside 0-9 and A-F decodes silently as 0 rather than throwing.
            return 0;
        }

        /// <summary>
        /// Transforms two bytes representing two ASCII characters to a byte
        /// </summary>
        /// <param name="upper">upper ASCII character (0-9,A-F) of highest nibble</param>
        /// <param name="lower">lower ASCII character (0-9,A-F) of lowest nibble</param>
        /// <returns>the byte value</returns>
        public static byte TwoAscii2Byte(byte upper, byte lower)
        {
            // The upper character supplies the high nibble, so 'A','7' gives 10*16+7 = 0xA7. The
            // sum never exceeds 255 because each nibble is at most 15.
            return (byte)((GetByteValue(upper) * 16) + GetByteValue(lower));
        }

        /// <summary>
        /// Transform a two-ascii-style message to a byte array
        /// </summary>
        /// <param name="msg">two-ascii-style message</param>
        /// <returns>byte array from two-ascii-style message</returns>
        public static byte[] TwoAsciiArray2ByteArray(byte[] msg)
        {
            // An odd length cannot be split into character pairs, and the loop below would read
            // past the end.
            if (msg.Length % 2 == 1)
            {
                throw new ArgumentException("message length not even.", "msg");
            }

            // The output is half the input length, so "A7" (two bytes) becomes the single byte
            // 0xA7.
            byte[] cmd = new byte[msg.Length / 2];

            int j = 0;

            for (int i = 0; i < msg.Length; i += 2)
            {
                cmd[j++] = ProtocolTransformer.TwoAscii2Byte(msg[i], msg[i + 1]);
            }

            return cmd;
        }

        /// <summary>
        /// Transform a nibble to its ascii character value
        /// </summary>
        private static byte GetAsciiValue(byte nibble)
        {
            // max 4bit (15)
            if (nibble > 15)
            {
                // A value above 15 is not a nibble and is encoded as 0. Callers in this class only
                // pass 0..15.
                return 0;
            }

            if (nibble < 10)
            {
                return (byte)(nibble + 0x30);
            }

            // ascii characters from A = hex 41
            return (byte)((nibble - 10) + 0x41);
        }
    }
}
