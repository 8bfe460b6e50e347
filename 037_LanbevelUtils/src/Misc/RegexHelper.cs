using System;
using System.Linq;

namespace Lanbevel.Utils.Misc {
    /// <summary>
    /// A class providing regular expressions for numbers with limited value ranges.
    /// </summary>
    public static class RegexHelper {
        /// <summary>
        /// Regular expression describing either single or double IEEE float.
        /// </summary>
        public const string SingleOrDoubleRegex = @"[-+]?[0-9]*[\.,]?[0-9]+([eE][-+]?[0-9]+)?";

        /// <summary>
        /// Regular expression describing a decimal number.
        /// </summary>
        public const string DecimalRegex = @"\d+\.?\d*";

        /// <summary>
        /// Regular expression describing an unsigned byte.
        /// </summary>
        public static readonly string ByteRegex = BuildRegex(0, byte.MaxValue, false);

        /// <summary>
        /// Regular expression describing a signed byte.
        /// </summary>
        public static readonly string SignedByteRegex = BuildRegex(sbyte.MinValue, sbyte.MaxValue, true);

        /// <summary>
        /// Regular expression describing a signed short.
        /// </summary>
        public static readonly string SignedShortRegex = BuildRegex(short.MinValue, short.MaxValue, true);

        /// <summary>
        /// Regular expression describing an unsigned short.
        /// </summary>
        public static readonly string UnsignedShortRegex = BuildRegex(ushort.MinValue, ushort.MaxValue, false);

        /// <summary>
        /// Regular expression describing a signed int.
        /// </summary>
        public static readonly string SignedIntRegex = BuildRegex(int.MinValue, int.MaxValue, true);

        /// <summary>
        /// Regular expression describing an unsigned int.
        /// </summary>
        public static readonly string UnsignedIntRegex = BuildRegex(uint.MinValue, uint.MaxValue, false);

        /// <summary>
        /// Regular expression describing a signed long.
        /// </summary>
        public static readonly string SignedLongRegex = BuildRegex(long.MinValue, long.MaxValue, true);

        /// <summary>
        /// Regular expression describing an unsigned long.
        /// </summary>
        public static readonly string UnsignedLongRegex = BuildRegex(ulong.MinValue, ulong.MaxValue, false);

        /// <summary>
        /// Regular expression describing a list of unsigned bytes seperated by a semicon.
        /// </summary>
        public static readonly string ByteListRegex = String.Format(NumberListFormat, ByteRegex);

        /// <summary>
        /// Regular expression describing a list of signed bytes seperated by a semicon.
        /// </summary>
        public static readonly string SignedByteListRegex = String.Format(NumberListFormat, SignedByteRegex);

        /// <summary>
        /// Regular expression describing a list of signed shorts seperated by a semicon.
        /// </summary>
        public static readonly string SignedShortListRegex = String.Format(NumberListFormat, SignedShortRegex);

        /// <summary>
        /// Regular expression describing a list of unsigned shorts seperated by a semicon.
        /// </summary>
        public static readonly string UnsignedShortListRegex = String.Format(NumberListFormat, UnsignedShortRegex);

        /// <summary>
        /// Regular expression describing a list of signed ints seperated by a semicon.
        /// </summary>
        public static readonly string SignedIntListRegex = String.Format(NumberListFormat, SignedIntRegex);

        /// <summary>
        /// Regular expression describing a list of unsigned ints seperated by a semicon.
        /// </summary>
        public static readonly string UnsignedIntListRegex = String.Format(NumberListFormat, UnsignedIntRegex);

        /// <summary>
        /// Regular expression describing a list of signed longs seperated by a semicon.
        /// </summary>
        public static readonly string SignedLongListRegex = String.Format(NumberListFormat, SignedLongRegex);

        /// <summary>
        /// Regular expression describing a list of unsigned longs seperated by a semicon.
        /// </summary>
        public static readonly string UnsignedLongListRegex = String.Format(NumberListFormat, UnsignedLongRegex);

        /// <summary>
        /// Regular expression describing a list of either single or double IEEE floats seperated by a semicon.
        /// </summary>
        public static readonly string SingleOrDoubleListRegex = String.Format(NumberListFormat, SingleOrDoubleRegex);

        /// <summary>
        /// Regular expression describing a list of decimal numbers seperated by a semicon.
        /// </summary>
        public static readonly string DecimalListRegex = String.Format(NumberListFormat, DecimalRegex);

        private const string NumberListFormat = @"({0})(; ?({0}))*";

        /// <summary>
        /// Builds a regular expression for description numbers with the specified parameters.
        /// </summary>
        /// <param name="minValue">The minimum value for the described number.</param>
        /// <param name="maxValue">The maximum value for the described number.</param>
        /// <param name="signed">True if the description should be for a signed number.</param>
        /// <returns>The regular expression.</returns>
        private static string BuildRegex(decimal minValue, decimal maxValue, bool signed) {
            // For a signed type the exact minimum, such as -128, is its own alternative. Every
            // other value takes an optional minus sign and must fit the positive bound.
            System.Text.StringBuilder regexBuilder = signed ? new System.Text.StringBuilder(minValue.ToString()).Append("|-?(") : new System.Text.StringBuilder();
            // Splits the bound into decimal digits, so 255 becomes [2,5,5]. Each nonzero digit
            // adds one alternative covering the numbers that share the earlier digits and are
            // smaller at this position.
            int[] digits = maxValue.ToString().Select(c => int.Parse(c.ToString())).ToArray();
            // Counts how many free digits follow the current position, since those positions can
            // take any digit.
            int groupingZeroCount = digits.Length - 1;
            for (int i = 0; i < digits.Length; ++i, --groupingZeroCount) {
                int digit = digits[i];
                // A zero digit allows nothing lower at that position, so it adds no alternative.
                if (digit == 0) {
                    continue;
                }
                if (i > 0) {
                    regexBuilder.Append("|");
                }
                // Repeats the higher digits of the bound exactly, as a prefix to the alternative.
                regexBuilder.Append(String.Concat(digits.Take(i)));
                if (digit == 1) {
                    if (i > 0) {
                        regexBuilder.Append("0");
                    }
                } else {
                    if (i > 0) {
                        // The last digit may equal the bound's digit. Earlier positions must be
                        // one lower, because the equal case is covered by later alternatives.
                        regexBuilder.AppendFormat("[0-{0}]", i == digits.Length - 1 ? digit : digit - 1);
                    } else {
                        // At the first position the digit is optional, so shorter numbers also
                        // match. For a leading 2 this gives "1?".
                        if (digit - 1 == 1) {
                            regexBuilder.Append("1?");
                        } else {
                            regexBuilder.AppendFormat("[1-{0}]?", i == digits.Length - 1 ? digit : digit - 1);
                        }
                    }
                }
                if (groupingZeroCount > 1) {
                    if (i == 0) {
                        // At the first position the free digits are 1 up to n, which lets numbers
                        // of every shorter length match. For 255 the result is
                        // "1?\d{1,2}|2[0-4]\d|25[0-5]".
                        regexBuilder.AppendFormat(@"\d{0}1,{1}{2}", "{", groupingZeroCount, "}");
                    } else {
                        regexBuilder.AppendFormat((@"\d" + "{0}{1}{2}"), "{", groupingZeroCount, "}");
                    }
                } else if (groupingZeroCount == 1) {
                    regexBuilder.Append(@"\d");
                }
            }
            return (signed ? regexBuilder.Append(")") : regexBuilder).ToString();
        }
    }
}
