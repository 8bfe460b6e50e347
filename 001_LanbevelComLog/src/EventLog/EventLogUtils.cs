/*
 * Decodes fixed-position fields from an event-log object sent by an intercom server, given as a
 * byte array or a hex string, and converts times between server time and PC time. Each field
 * reader checks a minimum length, then reads four bytes in reverse order so that a big-endian
 * value comes out right on a little-endian host. Server timestamps count seconds since 1 Jan 2000.
 * CalcDateTimeFromSeconds turns them into DateTime values, CalculateLocalTime adjusts those for
 * display, and CalculateEventLogRequestTime subtracts the same amounts to turn a filter time back
 * into stored form. ConnectedServerNo is shared static state, taken from the first object seen,
 * and most methods log any exception and return a fallback value.
 */
using log4net;
using System;
using System.Globalization;
using System.Linq;

namespace Lanbevel.ComLog.EventLog
{
    public static class EventLogUtils
    {
        /// <summary>
        /// All methods log through this one named logger, so a catch block writes its method name
        /// into the message to show where the error came from.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger("ComLOG.EventLog60");

        /// <summary>
        /// Stays 0 until the first GetDefaultServerName(byte[]) call copies data[0] into it. After
        /// that it is never overwritten here, so later objects keep the first server number.
        /// </summary>
        public static byte ConnectedServerNo { get; set; }

        /// <summary>
        /// Parses the hex text into bytes and hands them to the byte[] overload. Any failure, such
        /// as odd-length or non-hex text, is logged and turns into null. The byte[] overload
        /// returns an empty string instead.
        /// </summary>
        public static string GetDefaultServerName(string hexData)
        {
            try
            {
                return GetDefaultServerName(StringToByteArray(hexData));
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in method \"GetDefaultServerName(string)\": " + exception);
            }
            return null;
        }

        public static string GetDefaultServerName(byte[] data)
        {
            // This check sits outside the try block, so a null array throws to the caller instead
            // of being logged.
            if (data.Length < EventLogCommon.MinLengthOfCpuObject)
            {
                Logger.Info("Methode \"GetDefaultServerName\": Object ist too short!");
                return string.Empty;
            }

            try
            {
                // Zero means "not yet set", so only the first object with enough bytes fixes the
                // server number used in every later name.
                if (ConnectedServerNo == 0)
                {
                    ConnectedServerNo = data[0];
                }

                // The name is the enum member's name, a space, then the latched server number. For
                // example, type 3 with server number 12 gives "<member name for 3> 12". Type 6 and
                // any value above 10 fall through to "Unknown".
                switch (data[EventLogCommon.PosOfServerType])
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 7:
                    case 8:
                    case 9:
                    case 10: return ((IntercomServerTypes)data[EventLogCommon.PosOfServerType]) + " " + Convert.ToString(ConnectedServerNo);

                    case 6:
                    default: return "Unknown";
                }
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in method \"GetDefaultServerName(byte[])\": " + exception);
            }

            return string.Empty;
        }

        /// <summary>
        /// Bytes 5..8 hold the used-memory count as a big-endian value. For example, 00 00 04 00
        /// becomes 1024.
        /// </summary>
        public static string GetUsedMemoryFromData(byte[] data)
        {
            try
            {
                if (data.Length < 9)
                {
                    Logger.Warn("Method \"GetUsedMemoryFromData\": Too few data available!");
                    return string.Empty;
                }

                // The reversed order makes BitConverter, which reads the host's byte order, see
                // the big-endian field correctly on a little-endian machine. The same pattern is
                // used by every reader below.
                var bytes = new byte[]
                {
                    data[8],
                    data[7],
                    data[6],
                    data[5]
                };

                // This is read as a signed Int32, so a field with its top bit set comes out as a
                // negative number.
                var used = BitConverter.ToInt32(bytes, 0);
                return used.ToString(CultureInfo.CurrentCulture);
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in method \"GetUsedMemoryFromData\": " + exception);
            }

            return string.Empty;
        }

        /// <summary>
        /// Bytes 9..12 hold the free-memory count, read the same way as the used memory. Too short
        /// data gives an empty string, not "0".
        /// </summary>
        public static string GetFreeMemoryFromData(byte[] data)
        {
            try
            {
                if (data.Length < 13)
                {
                    Logger.Warn("Method \"GetFreeMemoryFromData\": Too few data available!");
                    return string.Empty;
                }

                var bytes = new byte[]
                {
                    data[12],
                    data[11],
                    data[10],
                    data[9]
                };

                var free = BitConverter.ToInt32(bytes, 0);
                return free.ToString(CultureInfo.CurrentCulture);
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in method \"GetFreeMemoryFromData\": " + exception);
            }

            return string.Empty;
        }

        /// <summary>
        /// Bytes 13..16 hold the first event's ID. For example, 00 00 01 02 gives 258. With fewer
        /// than 17 bytes the result is 0, which cannot be told apart from a real ID of 0.
        /// </summary>
        public static uint GetIdOfFirstEvent(byte[] data)
        {
            try
            {
                if (data.Length < 17)
                {
                    Logger.Warn("Method \"GetIdOfFirstEvent\": Too few data available!");
                    return 0;
                }

                // Get ID of first event from object data (4 bytes, swap!)
                var bytes = new byte[]
                {
                    data[16],
                    data[15],
                    data[14],
                    data[13]
                };

                var idOfFirstEvent = BitConverter.ToUInt32(bytes, 0);
                return idOfFirstEvent;
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in method \"GetIdOfFirstEvent\": " + exception);
            }

            return 0;
        }

        //Note: This time is always referring to the local ICX/Server time from start on!
        //GetCurrentServerTimeInSeconds == GetFirstEventInSecondsFromData + UtcFragmentInMsecOfFirstEvent + OffsetToUtcInSecondsOfFirstEvent!
        public static uint GetCurrentServerTimeInSeconds(byte[] data)
        {
            try
            {
                // Bytes 29..32 hold the server's current clock, needing at least 33 bytes.
                // GetOffsetServerTimeToPcTimeInSeconds(byte[]) relies on this reader.
                if (data.Length < 33)
                {
                    Logger.Warn("Method \"GetCurrentServerTimeInSeconds\": Too few data available!");
                    return 0;
                }

                // Get current server date and time from object data
                // Representation of time: epoch time (number of seconds since 1. Jan 2000).
                var bytes = new byte[]
                {
                    data[32],
                    data[31],
                    data[30],
                    data[29]
                };

                var currentServerTimeInSeconds = BitConverter.ToUInt32(bytes, 0);
                return currentServerTimeInSeconds;
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in method \"GetCurrentServerTimeInSeconds\": " + exception);
            }

            return 0;
        }

        /// <summary>
        /// Bytes 17..20 hold the first event's timestamp in seconds since 2000. Pass the result to
        /// CalcDateTimeFromSeconds to get a DateTime.
        /// </summary>
        public static uint GetFirstEventInSecondsFromData(byte[] data)
        {
            try
            {
                if (data.Length < 21)
                {
                    Logger.Warn("Method \"GetFirstEventInSecondsFromData\": Too few data available!");
                    return 0;
                }

                // Get date and time of first event from object data
                // Representation of time: epoch time (number of seconds since 1. Jan 2000). The timestamp created by time() is sent to the controller and
                // is stored as date and time of the selected page and frame.
                var bytes = new byte[]
                {
                    data[20],
                    data[19],
                    data[18],
                    data[17]
                };

                var firstEventInSeconds = BitConverter.ToUInt32(bytes, 0);
                return firstEventInSeconds;
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in method \"GetFirstEventInSecondsFromData\": " + exception);
            }

            return 0;
        }

        /// <summary>
        /// Reads four bytes ending at index, going backwards: index is the least significant byte
        /// and index-3 the most. For example, index 26 reads the same field as
        /// GetLastEventInSecondsFromData.
        /// </summary>
        public static uint GetEventInSecondsFromData(byte[] data, int index)
        {
            try
            {
                // Only the upper bound is checked. An index below 3 makes the array access throw,
                // and the catch block turns that into 0.
                if (index >= data.Length)
                {
                    Logger.Warn("Method \"GetLastEventInSecondsFromData\": Index out of range!");
                    return 0;
                }

                var bytes = new byte[]
                {
                    data[index--],
                    data[index--],
                    data[index--],
                    data[index]
                };
                var eventInSeconds = BitConverter.ToUInt32(bytes, 0);

                return eventInSeconds;
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in method \"GetEventInSecondsFromData\": " + exception);
            }

            return 0;
        }

        /// <summary>
        /// Bit 0 is masked off, because IsTimeValid reads it. The remaining bits are a signed count
        /// of quarter hours, multiplied by 15 and then 60. For example, 0x09 gives 8/2=4, then 60
        /// min, so 3600 s. 0xF8 gives -8/2=-4, so -3600 s.
        /// </summary>
        public static int GetOffsetToUtcInSecondsFromData(byte value)
        {
            try
            {
                var offsetToUtcInSeconds = ((sbyte)(value & 0xFE) / 2) * 15 /*in minutes*/ * 60; /*in seconds*/
                return offsetToUtcInSeconds;
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in method \"GetOffsetToUtcInSecondsFromData\": " + exception);
            }

            return 0;
        }

        /// <summary>
        /// True exactly when bit 0 of the flag byte is set. The other bits are ignored.
        /// </summary>
        public static bool IsTimeValid(byte value)
        {
            try
            {
                var isTimeValid = ((value = (byte) (value & 0x01)) > 0);
                return isTimeValid;
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in method \"IsTimeValid\": " + exception);
            }

            return false;
        }

        /// <summary>
        /// Bytes 23..26 hold the last event's timestamp in seconds since 2000, needing at least 27
        /// bytes.
        /// </summary>
        public static uint GetLastEventInSecondsFromData(byte[] data)
        {
            try
            {
                if (data.Length < 27)
                {
                    Logger.Warn("Method \"GetLastEventInSecondsFromData\": Too few data available!");
                    return 0;
                }

                var bytes = new byte[]
                {
                    data[26],
                    data[25],
                    data[24],
                    data[23]
                };
                var eventInSeconds = BitConverter.ToUInt32(bytes, 0);

                return eventInSeconds;
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in method \"GetLastEventInSecondsFromData\": " + exception);
            }

            return 0;
        }

        /// <summary>
        /// Bytes 35..38 hold the ID of the last coldstart event. Callers compare event IDs with it
        /// to pick the branch in CalculateLocalTime.
        /// </summary>
        public static uint GetIdOfLastColdstart(byte[] data)
        {
            try
            {
                if (data.Length < 39)
                {
                    Logger.Warn("Method \"GetIdOfLastColdstart\": Too few data available!");
                    return 0;
                }

                var bytes = new byte[]
                {
                    data[38],
                    data[37],
                    data[36],
                    data[35]
                };

                var idOfLastColdstart = BitConverter.ToUInt32(bytes, 0);
                return idOfLastColdstart;
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in method \"GetIdOfLastColdstart\": " + exception);
            }

            return 0;
        }

        public static uint GetDeltaTimeFromUtcToLocalInSeconds()
        {
            try
            {
                // Now and UtcNow are read one after the other. The cast to int drops the
                // fractional seconds of the difference.
                var delta = (DateTime.Now - DateTime.UtcNow);
                // A zone west of UTC gives a negative delta. It is returned as its two's
                // complement, so callers cast the result back to int.
                return unchecked((uint) (int) delta.TotalSeconds);
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in method \"GetDeltaTimeFromUtcToLocalInSeconds\": " + exception);
            }

            return 0;
        }

        public static uint GetOffsetServerTimeToPcTimeInSeconds(byte[] data)
        {
            try
            {
                // When the data is too short, the server time reads as 0, so the offset becomes
                // roughly the PC's seconds since 2000.
                return GetOffsetServerTimeToPcTimeInSeconds(GetCurrentServerTimeInSeconds(data));
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in method \"GetOffsetServerTimeToPcTimeInSeconds 1\": " + exception);
            }

            return 0;
        }

        public static uint GetOffsetServerTimeToPcTimeInSeconds(uint currentServerTimeInSeconds)
        {
            try
            {
                var currentUtcPcTimeInSeconds = GetCurrentUtcPcTimeInSeconds();
                // Moves the server's 2000-based count onto the same 1970-based scale as
                // GetCurrentUtcPcTimeInSeconds, so that the two can be subtracted.
                var currentServerTime = (currentServerTimeInSeconds + EventLogCommon.DeltaInSeconds_1970_2000 /*Seconds between PC Time 1.1.1970 and Intercom Time 1.1.2000*/);
                // The result is never negative. If the PC is 120 s ahead it returns 120, but if
                // the server is ahead or equal it returns 0.
                return (uint) (currentUtcPcTimeInSeconds > currentServerTime ? currentUtcPcTimeInSeconds - currentServerTime : 0);
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in method \"GetOffsetServerTimeToPcTimeInSeconds 2\": " + exception);
            }

            return 0;
        }

        /// <summary>
        /// Unix seconds of the current UTC time, truncated to whole seconds.
        /// </summary>
        public static uint GetCurrentUtcPcTimeInSeconds()
        {
            try
            {
                var startTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                var delta = (DateTime.UtcNow - startTime);
                return (uint) delta.TotalSeconds;
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in method \"GetCurrentPcTimeInSeconds\": " + exception);
            }

            return 0;
        }

        public static DateTime CalcDateTimeFromSeconds(uint timeInSeconds)
        {
            try
            {
                var firstEventDateTime = new DateTime(2000, 1, 1, 0, 0, 0);
                // The result has DateTimeKind Unspecified. A uint of seconds adds at most about
                // 136 years, so it stays within DateTime's range.
                return firstEventDateTime.AddSeconds(timeInSeconds);
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in method \"CalcDateTimeFromSeconds\": " + exception);
            }

            return new DateTime(1970, 1, 1, 0, 0, 0);
        }

        //Hint: Use *only* GetCurrentServerTimeInSeconds to calculate the remote server time!
        public static string FormatDateTimeToStringFromServerTimeInSeconds(DateTime dateTime)
        {
            try
            {
                // The format is dd.MM.yyyy HH:mm:ss. "D2" on the year only pads, so a four-digit
                // year prints in full.
                var timeString = dateTime.Day.ToString("D2") + "."
                                 + dateTime.Month.ToString("D2") + "."
                                 + dateTime.Year.ToString("D2") + " "
                                 + dateTime.Hour.ToString("D2") + ":"
                                 + dateTime.Minute.ToString("D2") + ":"
                                 + dateTime.Second.ToString("D2");

                return timeString;
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in method \"FormatDateTimeToStringFromServerTimeInSeconds\": " + exception);
            }

            return string.Empty;
        }

        /// <summary>
        /// Method to calculate right local time. This depends on the request item data.
        /// </summary>
        /// <param name="isValidTime">Gets or sets if time is valid or not.</param>
        /// <param name="isIsLogIdOfFirstItemGreaterOrEqualThanIdOfLastColdstart">Gets or sets if is is younger than Id of last Coldstart event.</param>
        /// <param name="utcTimeFromEventLogMemory">Gets or sets UTC time from EventLogMemory.</param>
        /// <param name="utcOffset">Gets or sets UTC offset.</param>
        /// <param name="offsetServerTimeToPcTime">Gets or sets offset server time to PC time.</param>
        /// <returns>The calculated local date time + UTC offset.</returns>
        public static DateTime CalculateLocalTime(bool isValidTime, bool isIsLogIdOfFirstItemGreaterOrEqualThanIdOfLastColdstart, DateTime utcTimeFromEventLogMemory, int utcOffset, uint offsetServerTimeToPcTime)
        {
            try
            {
                DateTime calculatedDateTime;

                // There are three branches. With valid time, the stored value is UTC plus
                // utcOffset, so 10:00 with 3600 gives 11:00. After the last coldstart, the
                // server-to-PC offset is added first, so 10:00 with 120 and 3600 gives 11:02.
                // Otherwise the PC's own UTC-to-local delta is used, cast back to int so that
                // zones west of UTC subtract.
                if (isValidTime)
                {
                    // Calc from UTC time
                    calculatedDateTime = utcTimeFromEventLogMemory.AddSeconds(utcOffset /*in seconds*/);
                }
                else if (isIsLogIdOfFirstItemGreaterOrEqualThanIdOfLastColdstart)
                {
                    // Calc from first item (Local Server Start) and UTC offset
                    calculatedDateTime = utcTimeFromEventLogMemory.AddSeconds(offsetServerTimeToPcTime);
                    // Both additions are needed. Without the first, the server's clock lag against
                    // the PC would be missing from the result.
                    calculatedDateTime = calculatedDateTime.AddSeconds(utcOffset /*in seconds*/);
                }
                else
                {
                    // Calc from UTC time of local machine  
                    calculatedDateTime = utcTimeFromEventLogMemory.AddSeconds(unchecked((int)GetDeltaTimeFromUtcToLocalInSeconds()));
                }

                return calculatedDateTime;
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in method \"CalculateLocalTime\": " + exception);
            }

            return new DateTime(1970, 1, 1);
        }

        /// <summary>
        /// Method to calculate event log request time. This depends on the filter data!
        /// </summary>
        /// <param name="isValidTime">Gets or sets if time is valid or not.</param>
        /// <param name="isIsLogIdOfFirstItemGreaterOrEqualThanIdOfLastColdstart">Gets or sets if is is younger than Id of last Coldstart event.</param>
        /// <param name="utcTimeFromEventLogMemory">Gets or sets UTC time from EventLogMemory.</param>
        /// <param name="utcOffset">Gets or sets UTC offset.</param>
        /// <param name="offsetServerTimeToPcTime">Gets or sets offset server time to PC time.</param>
        /// <returns>The calculated local date time + UTC offset.</returns>
        public static DateTime CalculateEventLogRequestTime(bool isValidTime, bool isIsLogIdOfFirstItemGreaterOrEqualThanIdOfLastColdstart, DateTime utcTimeFromEventLogMemory, int utcOffset, uint offsetServerTimeToPcTime)
        {
            try
            {
                DateTime calculatedDateTime;

                // Each branch is the reverse of the matching branch in CalculateLocalTime. For
                // example, a filter time of 11:02 with offset 120 and utcOffset 3600 becomes 11:02
                // - 120 s - 3600 s = 10:00, the stored form.
                if (isValidTime)
                {
                    // Calc from UTC time
                    var utcOffestDT = new TimeSpan(0, 0, utcOffset /*UTC offset in seconds*/);
                    calculatedDateTime = utcTimeFromEventLogMemory.Subtract(utcOffestDT);
                }
                else if (isIsLogIdOfFirstItemGreaterOrEqualThanIdOfLastColdstart)
                {
                    // Calc from first item (Local Server Start) and UTC offset
                    var offsetServerTimeToPcTimeDT = new TimeSpan(0, 0, (int)offsetServerTimeToPcTime);
                    var utcOffestDT = new TimeSpan(0, 0, utcOffset /*UTC offset in seconds*/);
                    calculatedDateTime = utcTimeFromEventLogMemory.Subtract(offsetServerTimeToPcTimeDT);
                    calculatedDateTime = calculatedDateTime.Subtract(utcOffestDT);
                }
                else
                {
                    // Calc from UTC time of local machine  
                    var localTimeDT = new TimeSpan(0, 0, unchecked((int)GetDeltaTimeFromUtcToLocalInSeconds()));
                    // The unchecked cast turns the two's-complement value back into a negative
                    // delta, so a zone west of UTC moves the time forward here.
                    calculatedDateTime = utcTimeFromEventLogMemory.Subtract(localTimeDT);
                }

                return calculatedDateTime;
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in method \"CalculateEventLogRequestTime\": " + exception);
            }

            return new DateTime(1970, 1, 1);
        }

        /// <summary>
        /// Fills 8 bytes from the cryptographic random generator. Any exception gives null instead
        /// of an array.
        /// </summary>
        public static byte[] CreateRandom64()
        {
            try
            {
                var random64 = new byte[8];

                var rng = new System.Security.Cryptography.RNGCryptoServiceProvider();
                rng.GetBytes(random64);

                return random64;
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in method \"CreateRandom64\": " + exception);
            }

            return null;
        }

        public static byte[] CreateMD5Hash(byte[] valueToHash)
        {
            try
            {
                // Null or empty input gives null rather than the digest of nothing. Otherwise the
                // result is the 16-byte MD5 digest.
                if (valueToHash == null || valueToHash.Length == 0)
                {
                    return null;
                }

                var md5 = System.Security.Cryptography.MD5.Create();
                return md5.ComputeHash(valueToHash);
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in method \"CreateMD5Hash\": " + exception);
            }

            return null;
        }

        public static byte[] StringToByteArray(string data)
        {
            // Takes every even index and parses the two characters there as one byte. For example,
            // "0A1F" gives {0x0A, 0x1F}. Odd-length or non-hex input throws, because this method
            // has no catch.
            return Enumerable.Range(0, data.Length)
                             .Where(x => x % 2 == 0)
                             .Select(x => Convert.ToByte(data.Substring(x, 2), 16))
                             .ToArray();
        }

        public static string HexStringToAscii(string hexString)
        {
            try
            {
                var builder = new System.Text.StringBuilder();

                for (var index = 0; index < hexString.Length; index += 2)
                {
                    var hexChar = hexString.Substring(index, 2);
                    // Each hex pair becomes the character with that code, so "4142" gives "AB". If
                    // any pair fails to parse, the whole result is lost and an empty string is
                    // returned.
                    builder.Append(Convert.ToChar(Convert.ToUInt32(hexChar, 16)).ToString(CultureInfo.InvariantCulture));
                }
                return builder.ToString();
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in method \"HexStringToAscii\": " + exception);
            }

            return string.Empty;
        }

        /// <summary>
        /// Method to create filename for event log extraction.
        /// </summary>
        /// <param name="logEventClass">Selected event class e.g. IcxClass, SystemEvent</param>
        /// <param name="intercomServerNo">Selected intercom server number.</param>
        /// <returns>File name of the logged data.</returns>
        public static string CreateOutputFileName(LogEventClasses logEventClass, byte intercomServerNo)
        {
            try
            {
                var actTime = DateTime.Now;

                // The pattern is "#NNN_yyyyMMdd_HHmmss.comlog" in the PC's local time, with the
                // server number padded to three digits. For example, server 7 gives "#007_".
                var outputFileName = "#" + intercomServerNo.ToString("D3") + "_" + actTime.Year.ToString("D4") + actTime.Month.ToString("D2") + actTime.Day.ToString("D2") + "_" + actTime.Hour.ToString("D2") + actTime.Minute.ToString("D2") + actTime.Second.ToString("D2") + ".comlog";

                // Only SystemClass and IcxClass get a prefix. Any other class returns an empty
                // string, so callers must check for it before creating a file.
                if (logEventClass == LogEventClasses.SystemClass)
                {
                    outputFileName = "System_events_" + outputFileName;
                }
                else if (logEventClass == LogEventClasses.IcxClass)
                {
                    outputFileName = "ICX_events_" + outputFileName;
                }
                else
                {
                    return string.Empty;
                }

                return outputFileName;
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in method \"CreateOutputFileName\": " + exception);
            }

            return string.Empty;
        }
    }
}
