/*
 * Parses a version string into a dotted numeric first part and an optional suffix, and orders such
 * versions. The suffix starts at the first '~' or '+', which sets its type to ReleaseCandidate or
 * Modified, and is split into runs of digits and non-digits. Both constructors end in Parse, which
 * fills FirstPart, SecondPart and SecondPartType. Major, Minor and SubVersion read the first three
 * numbers, and CompareTo walks all the parts. Parse errors are logged and swallowed, so a bad
 * string yields a partly filled object rather than an exception.
 */
using Lanbevel.Communication.Common.Defines;
using log4net;
using System;
using System.Collections.Generic;

namespace Lanbevel.Communication.Common.DataTypes
{
    public class SISVersionInfoInternal : IComparable<SISVersionInfoInternal>
    {
        #region private Variables

        /// <summary>
        /// One logger is shared by all instances for the errors that Parse, its helpers and
        /// CompareTo swallow.
        /// </summary>
        private static ILog logger = LogManager.GetLogger(typeof(Lanbevel.Communication.Common.Cct.DataLineSisVersionData));
        /// <summary>
        /// Revision bytes above this value stand for test builds rather than releases.
        /// </summary>
        private static int highestReleaseRevision = 127;

        #endregion

        #region Constructor

        public SISVersionInfoInternal(byte major, byte minor, byte revision, byte package)
        {
            // Revisions 0 to 127 print as a plain three-part release, such as 1.2.5.
            if (revision <= highestReleaseRevision)
            {
                VersionString = string.Format("{0:d}.{1:d}.{2:d}", major, minor, revision);
            }
            else
            {
                // Test builds count from 1 above the limit: major 1, minor 2 and revision 130 give
                // "1.2~test3", which Parse reads as a ReleaseCandidate suffix with the tokens test
                // and 3.
                VersionString = string.Format("{0:d}.{1:d}~test{2:d}", major, minor, revision - highestReleaseRevision);
            }

            Parse(VersionString);
        }

        public SISVersionInfoInternal(string version)
        {
            VersionString = version;
            Parse(VersionString);
        }

        #endregion

        #region Properties

        public byte Major
        {
            get
            {
                // These getters fall back to 0 when the part is missing, so "3" has Minor 0 and
                // "1.2" has SubVersion 0.
                if (FirstPartCount > 0)
                {
                    return FirstPart[0];
                }
                return 0;
            }
        }

        public byte Minor
        {
            get
            {
                if (FirstPartCount > 1)
                {
                    return FirstPart[1];
                }
                return 0;
            }
        }

        public int SubVersion
        {
            get
            {
                if (FirstPartCount > 2)
                {
                    // Returns the third number of the first part, which is the revision when the
                    // object was built from bytes.
                    return FirstPart[2];
                }
                return 0;
            }
        }

        #endregion

        #region Functions

        public object Clone()
        {
            // Copies by reparsing the stored string.
            return new SISVersionInfoInternal(VersionString);
        }

        public override string ToString()
        {
            return VersionString;
        }

        /// <summary>
        /// Any exception, such as a null other or a version whose parts were never parsed, is
        /// logged, and the method returns 0, so those cases compare as equal.
        /// </summary>
        public int CompareTo(SISVersionInfoInternal other)
        {
            try
            {
                // FirstPart
                {
                    // Numbers are compared position by position, and the first difference decides.
                    var firstPartMinCount = Math.Min(FirstPart.Count, other.FirstPart.Count);
                    for (var i = 0; i < firstPartMinCount; i++)
                    {
                        if (FirstPart[i] > other.FirstPart[i])
                        {
                            return 1;
                        }
                        if (FirstPart[i] < other.FirstPart[i])
                        {
                            return -1;
                        }
                    }
                }

                // With a common prefix the longer version wins, so 1.2.0 ranks above 1.2.
                if (FirstPart.Count > other.FirstPart.Count)
                {
                    return 1;
                }
                if (FirstPart.Count < other.FirstPart.Count)
                {
                    return -1;
                }

                // Second Part Type
                if (SecondPartType > other.SecondPartType)
                {
                    // A higher SISVersionInfoSuffixType value ranks higher before any token is
                    // looked at.
                    return 1;
                }
                if (SecondPartType < other.SecondPartType)
                {
                    return -1;
                }

                // Second Part
                {
                    var secondPartMinCount = Math.Min(SecondPartCount, other.SecondPartCount);

                    for (var i = 0; i < secondPartMinCount; i++)
                    {
                        var itemThis = SecondPart[i];
                        var itemOther = other.SecondPart[i];

                        // both numbers?
                        int numericThis, numericOther;
                        // A numeric token beats a text token at the same position, and two numeric
                        // ones compare by value, so rc10 beats rc9. A digit run too long for an
                        // int fails TryParse and is handled as text.
                        var isNumericThis = int.TryParse(itemThis, out numericThis);
                        var isNumericOther = int.TryParse(itemOther, out numericOther);
                        if (isNumericThis &&
                            !isNumericOther)
                        {
                            return 1; // numeric higher
                        }
                        if (!isNumericThis &&
                            isNumericOther)
                        {
                            return -1; // numeric higher
                        }
                        if (isNumericThis &&
                            isNumericOther)
                        {
                            if (numericThis > numericOther)
                            {
                                return 1;
                            }
                            if (numericThis < numericOther)
                            {
                                return -1;
                            }
                            // Equal numbers move on to the next token.
                            continue;
                        }

                        // Text tokens compare by character code and then by length, so "B" ranks
                        // below "a" and "rc" below "rca".
                        var charCount = Math.Min(itemThis.Length, itemOther.Length);
                        for (var j = 0; j < charCount; j++)
                        {
                            var charThis = itemThis[j];
                            var charOther = itemOther[j];

                            if (charThis > charOther)
                            {
                                return 1;
                            }
                            if (charThis < charOther)
                            {
                                return -1;
                            }
                        }

                        if (itemThis.Length > itemOther.Length)
                        {
                            return 1;
                        }
                        if (itemThis.Length < itemOther.Length)
                        {
                            return -1;
                        }
                    }
                }

                // When all shared tokens are equal, the version with more tokens ranks higher.
                if (SecondPartCount > other.SecondPartCount)
                {
                    return 1;
                }
                if (SecondPartCount < other.SecondPartCount)
                {
                    return -1;
                }

                return 0;
            }
            catch (Exception e)
            {
                logger.Error("Exception in SISVersionInfoInternal.CompareTo:", e);
            }

            return 0;
        }

        #endregion
        #region private Functions

        private void Parse(string version)
        {
            try
            {
                // A null or empty string returns here with FirstPart and SecondPart left null, and
                // Major, Minor and SubVersion then return 0.
                if (string.IsNullOrEmpty(version))
                {
                    return;
                }

                var splitPos = -1;
                var one = version.IndexOf("~", StringComparison.Ordinal);
                var two = version.IndexOf("+", StringComparison.Ordinal);
                if (one != -1 ||
                    two != -1)
                {
                    // at least one Index is found

                    // check lower index
                    splitPos = one < two ? one : two;

                    // ignore not found values
                    splitPos = one == -1 ? two : two == -1 ? one : splitPos;
                }

                if (splitPos == -1)
                {
                    // no split found
                    ParseFirstPart(version);
                    ParseSecondPart(null);
                }
                else
                {
                    // The marker stays at the front of the second part, where ParseSecondPart
                    // reads the type from it; "1.2~rc1+git" splits into "1.2" and "~rc1+git".
                    ParseFirstPart(version.Substring(0, splitPos));
                    ParseSecondPart(version.Substring(splitPos));
                }
            }
            catch (Exception e)
            {
                logger.Error("Exception in SISVerisonInfoInternal.Parse: ", e);
            }
        }

        private void ParseFirstPart(string firstPart)
        {
            try
            {
                var splitted = firstPart.Split('.');
                // The list is created before parsing, so on a bad item the numbers before it stay:
                // "1.x.3" leaves FirstPart as [1] and logs the error.
                FirstPart = new List<byte>();
                foreach (var item in splitted)
                {
                    FirstPart.Add(byte.Parse(item));
                }
            }
            catch (Exception e)
            {
                logger.Error("Exception in SISVerisonInfoInternal.ParseFirstPart: ", e);
            }
        }

        private void ParseSecondPart(string secondPart)
        {
            try
            {
                // sisRelease stays true for a '~' suffix and turns false for '+', which chooses
                // the other marker that ends the suffix.
                var sisRelease = true;
                SecondPart = new List<string>();
                if (string.IsNullOrEmpty(secondPart))
                {
                    // Without a suffix the version counts as a plain Release with no tokens.
                    SecondPartType = SISVersionInfoSuffixType.Release;
                }
                else
                {
                    // determine release type
                    switch (secondPart.Substring(0, 1))
                    {
                        case "~":
                            SecondPartType = SISVersionInfoSuffixType.ReleaseCandidate;
                            break;
                        case "+":
                            SecondPartType = SISVersionInfoSuffixType.Modified;
                            sisRelease = false;
                            break;
                    }

                    // The marker is dropped; a '~' suffix ends at a later '+' and a '+' suffix at
                    // a later '~', so "~rc1+git" keeps only "rc1" and "+a~b" keeps only "a".
                    var actualParsing = secondPart.Substring(1);
                    if (sisRelease)
                    {
                        var index = actualParsing.IndexOf('+');
                        if (index > -1)
                        {
                            actualParsing = actualParsing.Substring(0, index);
                        }
                    }
                    else
                    {
                        var index = actualParsing.IndexOf('~');
                        if (index > -1)
                        {
                            actualParsing = actualParsing.Substring(0, index);
                        }
                    }

                    // previousCharType is null at the start and after each dot, true after a digit
                    // and false after any other character. A change of type or a dot closes the
                    // current token, so "rc1" becomes rc and 1.
                    bool? previousCharType = null;
                    var tempSecondPart = string.Empty;
                    for (var i = 0; i < actualParsing.Length; i++)
                    {
                        var character = actualParsing[i];

                        if (character == '.')
                        {
                            // point => stop temp part
                            if (!string.IsNullOrEmpty(tempSecondPart))
                            {
                                SecondPart.Add(tempSecondPart);
                                tempSecondPart = string.Empty;
                            }
                            previousCharType = null;
                        }
                        else
                        {
                            var currentCharIsNumeric = character >= '0' &&
                                                       character <= '9';

                            if (previousCharType != null)
                            {
                                if (currentCharIsNumeric != previousCharType)
                                {
                                    // char type changed => stop temp part
                                    SecondPart.Add(tempSecondPart);
                                    tempSecondPart = string.Empty;
                                }
                            }
                            tempSecondPart += character;
                            previousCharType = currentCharIsNumeric;
                        }
                    }

                    // The last token is added even when empty, so a bare "~" yields one empty
                    // token and "~a." yields "a" and an empty token.
                    SecondPart.Add(tempSecondPart);
                }
            }
            catch (Exception e)
            {
                logger.Error("Exception in SISVerisonInfoInternal.ParseSecondPart: ", e);
            }
        }

        #endregion

        #region Properties

        private string VersionString { get; set; }

        private List<byte> FirstPart { get; set; }

        /// <summary>
        /// This null-safe count serves the public getters, while CompareTo reads FirstPart.Count
        /// directly.
        /// </summary>
        private int FirstPartCount
        {
            get
            {
                if (FirstPart != null)
                {
                    return FirstPart.Count;
                }
                return 0;
            }
        }

        private SISVersionInfoSuffixType SecondPartType { get; set; }

        private List<string> SecondPart { get; set; }

        private int SecondPartCount
        {
            get
            {
                if (SecondPart != null)
                {
                    return SecondPart.Count;
                }
                return 0;
            }
        }

        #endregion
    }
}
