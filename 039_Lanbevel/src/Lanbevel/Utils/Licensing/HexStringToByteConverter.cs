/*
 * Exposes a string-to-byte Converter that removes an optional 0x prefix in any letter case and
 * parses the rest as hex. A null string or any exception thrown during parsing is swallowed, and
 * the value held at that point is returned, which starts at 0.
 */
using System;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Utils.Licensing
{
    internal static class HexStringToByteConverter
    {
        public static Converter<string, byte> Convert { get; private set; }

        static HexStringToByteConverter()
        {
            Convert = HexStringToByte;
        }

        private static byte HexStringToByte(string text)
        {
            byte val = 0x00;

            try
            {
                if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                {
                    text = text.Substring(2);
                }

                Conversions.HexStringToByte(text, out val);
            }
            catch (Exception)
            {
            }

            return val;
        }
    }
}
