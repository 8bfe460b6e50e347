/*
 * Parses text as an int and returns 0 for null, empty, non-numeric or out-of-range text such as
 * "abc".
 */
using System;

namespace Lanbevel.Utils.Licensing
{
    internal static class StringToIntConverter
    {
        static StringToIntConverter()
        {
            Convert = StringToInt;
        }

        public static Converter<string, int> Convert
        {
            get;
            private set;
        }

        private static int StringToInt(string text)
        {
            int retValue = 0;
            // The result flag is not needed: on failure TryParse sets the out value to 0.
            int.TryParse(text, out retValue);
            return retValue;
        }
    }
}
