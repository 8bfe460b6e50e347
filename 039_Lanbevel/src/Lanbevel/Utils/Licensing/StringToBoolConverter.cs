/*
 * Turns text into a bool: "true" or "false" in any case; otherwise it parses an integer where
 * nonzero means true, so "2" gives true and "yes" gives false.
 */
using System;

namespace Lanbevel.Utils.Licensing
{
    internal static class StringToBoolConverter
    {
        static StringToBoolConverter()
        {
            Convert = StringToBool;
        }

        public static Converter<string, bool> Convert
        {
            get;
            private set;
        }

        private static bool StringToBool(string text)
        {
            bool retValue;
            if (!bool.TryParse(text, out retValue))
            {
                return StringToIntConverter.Convert(text) != 0;
            }
            return retValue;
        }
    }
}
