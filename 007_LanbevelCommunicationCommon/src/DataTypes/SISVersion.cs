/*
 * Turns SIS version text or a 4-byte array into SISVersionInfo objects, and turns such an array
 * back into display text. Text is read in one of two layouts. If it contains "test" or "Test", the
 * package number is taken from a marked suffix. Otherwise the text is read as dotted
 * major.minor.package. A layout that is rejected returns null, while an exception during parsing
 * is logged and returns an empty object. GetDisplayStringFromSoftwareVersion goes through
 * GetSoftwareVersion and then ToString on the result.
 */
namespace Lanbevel.Communication.Common.DataTypes
{
    using System;

    using log4net;

    /// <summary>
    /// Version info object for SIS software
    /// </summary>
    public static class SISVersion
    {
        private static readonly ILog Logger = LogManager.GetLogger("SISVersion");

        public static SISVersionInfo GetSoftwareVersionFromDisplayString(string data)
        {
            try
            {
                // Null, empty or very short text is rejected early with null, not with an empty
                // object.
                if (string.IsNullOrEmpty(data) || (data.Length < 5))
                {
                    return null;
                }

                string major;
                string minor;
                string revision;
                string package;

                // Unlike VersionInfo.IsSisTestVersion, this check does not need a '~' or '+' to
                // choose the test layout.
                if ((data.IndexOf("test") > -1) || (data.IndexOf("Test") > -1))
                {
                    var firstPeriodPos = data.IndexOf('.', 0);
                    if (firstPeriodPos < 1)
                    {
                        return null;
                    }

                    major = data.Substring(0, firstPeriodPos);

                    // The minor part ends at the first '~' after the period. If there is none, it
                    // ends at the first space.
                    var firstSpacePos = data.IndexOf('~', firstPeriodPos + 1);
                    if (firstSpacePos == -1)
                    {
                        firstSpacePos = data.IndexOf(' ', firstPeriodPos + 1);
                    }

                    if (firstSpacePos < 3)
                    {
                        return null;
                    }

                    minor = data.Substring(firstPeriodPos + 1, firstSpacePos - (firstPeriodPos + 1));

                    var packageText = string.Empty;
                    // A '-' at index 5 or later cuts off the package text. If there is no '-', or
                    // it comes earlier, everything after the delimiter is used.
                    firstPeriodPos = data.IndexOf('-');
                    packageText = firstPeriodPos < 5 ? data.Substring(firstSpacePos + 1) : data.Substring(firstSpacePos + 1, firstPeriodPos - (firstSpacePos + 1));

                    // Anything from a '+' onward is dropped, and then Substring(4) skips the first
                    // four characters. For example, "3.12~test5" gives major "3", minor "12",
                    // package text "test5", and then "5".
                    var firstPlusPos = packageText.IndexOf('+');
                    if (firstPlusPos > -1)
                    {
                        packageText = packageText.Substring(0, firstPlusPos);
                    }

                    package = packageText.Substring(4);
                    // A numeric test package is shifted up by 127, so "5" becomes "132". Text that
                    // is not numeric becomes "0". A package above 128 exceeds byte range in the
                    // final Convert.ToByte, which leads to the catch.
                    int packageNumber;
                    package = int.TryParse(package, out packageNumber) ? (Convert.ToInt32(package) + 127).ToString() : "0";
                    revision = "0";
                }
                else
                {
                    // The plain layout: major is before the first '.', minor is between the first
                    // and second '.', and package is after the second '.'. For example,
                    // "3.12.7-rc" gives 3, 12 and "7".
                    var firstPeriodPos = data.IndexOf('.', 0);
                    if (firstPeriodPos < 1)
                    {
                        return null;
                    }

                    major = data.Substring(0, firstPeriodPos);

                    var secondPeriodPos = data.IndexOf('.', firstPeriodPos + 1);
                    if (secondPeriodPos < 3)
                    {
                        return null;
                    }

                    minor = data.Substring(firstPeriodPos + 1, secondPeriodPos - (firstPeriodPos + 1));

                    // The same '-' rule as in the test layout decides where the package text ends.
                    firstPeriodPos = data.IndexOf('-');
                    package = firstPeriodPos < 5 ? data.Substring(secondPeriodPos + 1) : data.Substring(secondPeriodPos + 1, firstPeriodPos - (secondPeriodPos + 1));
                    revision = "0";
                }

                return new SISVersionInfo(Convert.ToByte(major), Convert.ToByte(minor), Convert.ToByte(package), Convert.ToByte(revision));
            }
            catch (Exception ex)
            {
                // Non-numeric parts or values over 255 end up here. The caller gets a non-null
                // all-zero object, which reports IsEmpty as true.
                Logger.Error("EXCEPTION in VersionInfo.GetSoftwareVersionFromDisplayString: ", ex);
                return new SISVersionInfo();
            }
        }

        /// <summary>
        /// Reads the first four bytes in order. A null array or one with fewer than four bytes
        /// throws, and that is logged and returns null.
        /// </summary>
        public static SISVersionInfo GetSoftwareVersion(byte[] data)
        {
            try
            {
                return new SISVersionInfo(data[0], data[1], data[2], data[3]);
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in SISVersion.GetSoftwareVersion: ", ex);
            }

            return null;
        }

        /// <summary>
        /// Returns an empty string both for a null parse and for an all-zero major and minor,
        /// because SISVersionInfo.ToString returns empty in that case.
        /// </summary>
        public static string GetDisplayStringFromSoftwareVersion(byte[] data)
        {
            var info = GetSoftwareVersion(data);
            if (info == null)
            {
                return string.Empty;
            }

            return info.ToString();
        }
    }
}
