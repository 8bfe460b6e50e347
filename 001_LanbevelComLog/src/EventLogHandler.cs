/*
 * Decodes hex-string answers from a logger device on a serial link into state a caller can read. A
 * caller first sets ReceiveCommandPattern, sends its request and waits on CommandReceived.
 * CheckEventLogResponse then matches each incoming string against that pattern, clears it, and
 * routes by message class and message id to a parser. The parsers write results into the public
 * properties, such as log ids, timestamps, the legacy flag and LogMessages, and the event is
 * signalled only when the answer was recognized. Event-log pages come in two layouts, legacy (id
 * 26) and current (id 2A), and both turn packed entries into LogMessage records with running
 * timestamps.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using log4net;

using Lanbevel.ComLog.Connection;
using Lanbevel.IcxMessageStorage;

using Debug = System.Diagnostics.Debug;
using Convert = System.Convert;
using Console = System.Console;
using System.Threading;

using Lanbevel.ComLog.EventLog;
using System.Globalization;

namespace Lanbevel.ComLog
{
    public class EventLogHandler
    {
        /// <summary>
        /// Shared by all instances; every catch block in the class logs here and then falls back to
        /// a default return value instead of rethrowing.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger("ComLOG.EventLog60");
        /// <summary>
        /// Starts unsignalled. Each Set releases one waiting caller and resets itself, so a signal
        /// raised before anyone waits is held for the next waiter only.
        /// </summary>
        private readonly AutoResetEvent commandReceived = new AutoResetEvent(false);
        /// <summary>
        /// Epoch of the second counters used by CalcSntpFromDate and CalcDateFromSntp. Zero seconds
        /// means 2000-01-01 00:00:00.
        /// </summary>
        private static DateTime startDate = new DateTime(2000, 1, 1);

        /// <summary>
        /// Raised through FireOnIsLegacySystem after an NvRAM answer for the Gep object type has
        /// decided the legacy flag.
        /// </summary>
        public event IsLegacySystemEventHandler OnIsLegacySystem = null;
       public delegate void IsLegacySystemEventHandler(bool value);

       /// <summary>
       /// Puts every field into an idle state. EndReadingEventLog is true, so no page read is in
       /// progress, and IsLegacySystem stays true until an NvRAM or memory-status answer changes
       /// it. ReceiveCommandPattern is not set here, so CheckEventLogResponse rejects everything
       /// until a caller assigns one. ReceivedSetNewPasswordStatus holds 99 until a 2C answer
       /// overwrites it.
       /// </summary>
       public EventLogHandler(SerialIO serialIoObject)
       {
           this.IsLegacySystem = true;
           SaveOutput = false;
           ClearLog = false;
           EndReadingEventLog = true;
           OutputPath = string . Empty;
           Password = string . Empty;
           ReceivedSetNewPasswordStatus = 99;
           OldPassword = string . Empty;
           NewPassword = string . Empty;
           Response = string . Empty;
           NvRamObjectType = NvRamObjectTypes . Unknown;
           IsReadingEventLog = false;
           ReceivedLogId = 0;
           LogIdOfFirstItem = 0;
           TimestampToReceivedLogId = 0;
           MsecToReceivedLogId = 0;
           OffsetToUtcInMinutesOfCurrentDateTime = 0;
           IsTimeOfCurrentDateTimeValid = false;
           TimestampCurrentTime = 0;
           IdOfLastColdstart = 0;
           DeltaTimeFromUtcToLocal = 0;
           OffsetServerTimeToPcTime = 0;
           SerialIoObject = serialIoObject;
       }

       /// <summary>
       /// Sets the same AutoResetEvent that CheckEventLogResponse sets, so it also releases a
       /// caller blocked on CommandReceived.
       /// </summary>
       private void SerialIoObject_OnSerialDataSend()
       {
           CommandReceived.Set();
       }


       /// <summary>
       /// Counts whole seconds from 2000-01-01 00:00 to dateTime with no time-zone adjustment, and
       /// the cast drops the fraction. For example, 2000-01-02 00:00:30.9 gives 86430. If the body
       /// throws, the error is logged and 0 is returned.
       /// </summary>
       public static uint CalcTimeInSecondsFromDate(DateTime dateTime)
       {
           try
           {
               TimeSpan timeFromJan2000 = dateTime.Subtract(new DateTime(2000, 1, 1, 0, 0, 0));
               return (uint)timeFromJan2000.TotalSeconds;
           }
           catch (Exception e)
           {
               Logger.Error("Exception in method \"CalcTimeInSecondsFromDate\": " + e);
           }
           return 0;
       }
       /// <summary>
       /// Treats dateTime as local time and turns it into seconds since startDate in UTC. For
       /// example, with a zone offset of +01:00, local 2000-01-01 01:00:10 becomes 00:00:10 UTC and
       /// the result is 10.
       /// </summary>
       public static uint CalcSntpFromDate(System.DateTime dateTime)
        {
            // GetUtcOffset gives the current zone's offset for this date, including any daylight
            // saving in effect then.
            TimeSpan utcOffset = System.TimeZone.CurrentTimeZone.GetUtcOffset(dateTime);
            System.Globalization.DaylightTime time = System.TimeZone.CurrentTimeZone.GetDaylightChanges(dateTime.Year);
            if (System.TimeZone.CurrentTimeZone.IsDaylightSavingTime(dateTime))
            {
                utcOffset.Subtract(time.Delta);
            }
            DateTime utcTime = dateTime - utcOffset;
            return (uint)(utcTime.Subtract(startDate).TotalSeconds);
        }

        /// <summary>
        /// Reverses CalcSntpFromDate. It adds the seconds to startDate and then the current zone's
        /// offset for that instant. For example, 3600 with an offset of +01:00 gives 2000-01-01
        /// 02:00.
        /// </summary>
        public static System.DateTime CalcDateFromSntp(uint sntpTimestamp)
        {
            System.DateTime UTC = startDate.AddSeconds(sntpTimestamp);
            System.TimeSpan UTCToLocalDelta = TimeZone.CurrentTimeZone.GetUtcOffset(UTC);
            System.Globalization.DaylightTime time = TimeZone.CurrentTimeZone.GetDaylightChanges(UTC.Year);
            if (System.TimeZone.CurrentTimeZone.IsDaylightSavingTime(UTC))
            {
                UTCToLocalDelta.Add(time.Delta);
            }
            return UTC + UTCToLocalDelta;
        }
        /// <summary>
        /// Decodes a legacy read-log page in hex. Chars 0-1 hold the total length, 4-5 the source
        /// id, 10-17 the log id of the first entry, 18-25 seconds since 2000 and 26-27 a fraction
        /// in 1/256 s. Packed entries start at char 28. nextLogID ends up as the header id plus one
        /// for each record and one for a 0 or 2 marker. The method returns null if the page is too
        /// short or an exception is thrown.
        /// </summary>
        private IList<LogMessage> ParseEventLogEntryLegacyData(string cmdSource, string cmd, out uint nextLogID, out bool endReadingLog)
        {
            nextLogID = 0;
            endReadingLog = false;

            try
            {
                IList<LogMessage> logMsgs = new List<LogMessage>();
                if (cmd.Length < EventLogCommon.MinLengthOfEventLogMessage)
                    return null;
                byte totalMsgLength = Convert.ToByte(cmd.Substring(0, 2), 16);
                byte sourceId = Convert.ToByte(cmd.Substring(4, 2), 16);
                nextLogID = Convert.ToUInt32(cmd.Substring(10, 8), 16);
                UInt32 timeFromSntp = Convert.ToUInt32(cmd.Substring(18, 8), 16);
                // The fraction byte counts 1/256 of a second, so 128 adds 500 ms.
                byte msecFromSntp = Convert.ToByte(cmd.Substring(26, 2), 16);
                System.DateTime timestamp = CalcDateFromSntp(timeFromSntp);
                timestamp = timestamp.AddMilliseconds(msecFromSntp * 1000.0 / 256);
                cmd = cmd.Substring((28));
                while (cmd.Length > 0 && !endReadingLog)
                {
                    // The first two bytes of an entry form a little-endian word, so they are
                    // swapped before parsing. The upper 10 bits are the time since the previous
                    // entry in 1/256 s, and the lower 6 bits are the payload length in bytes.
                    UInt16 length = Convert.ToUInt16(cmd.Substring(2, 2) + cmd.Substring(0, 2), 16);
                    UInt16 timeFromPrevMsgInAllSlotTics = (UInt16)(length >> 6);
                    UInt16 lengthInAllSlotTics = (UInt16)(length & 0x003f);
                    // An entry takes 3 header bytes plus its payload, rounded up to a multiple of
                    // 4. For example, the word bytes C5 00 read as 0x00C5: 3 ticks (about 11.7 ms)
                    // and a 5-byte payload, so 8 bytes or 16 chars are skipped.
                    UInt16 lengthInBytes = (UInt16)(3 + lengthInAllSlotTics);
                    if (lengthInBytes % 4 > 0)
                        lengthInBytes += (UInt16)(4 - lengthInBytes % 4);
                    byte msgId = 0;
                    // If only 4 or 5 chars remain, msgId stays 0 and the page ends as it does for
                    // a 0 marker.
                    if (cmd.Length >= (4+2))
                        msgId = Convert.ToByte(cmd.Substring(4, 2), 16);
                    // Only real entries advance the running timestamp and are checked for a
                    // truncated payload. A cut-off entry ends the loop and keeps the records
                    // collected so far.
                    if (msgId != 255 && msgId != 0)
                    {
                        timestamp = timestamp.AddMilliseconds(timeFromPrevMsgInAllSlotTics * 1000.0 / 256);
                        if (cmd.Length < (6 + (lengthInAllSlotTics * 2)))
                            break;
                    }
                    switch (msgId)
                    {
                        case 0:
                        // Marks the end of this page. The counter is bumped so the caller
                        // continues after the marker, and endReadingLog stays false so reading
                        // goes on.
                        case 2:
                            nextLogID++;
                            return logMsgs;
                        case 255:
                            // Marks the end of the whole log. The loop stops on the flag and the
                            // string is not advanced any further.
                            endReadingLog = true;
                            break;
                        case 1:
                            // A time-sync entry: a 4-byte little-endian seconds value at chars
                            // 8-15 with its 1/256 s fraction at chars 6-7. It replaces the running
                            // timestamp for the entries that follow.
                            UInt32 currentSntp = Convert.ToUInt32(cmd.Substring(14, 2) +
                                                        cmd.Substring(12, 2) +
                                                        cmd.Substring(10, 2) +
                                                        cmd.Substring(8, 2), 16);
                            msecFromSntp = Convert.ToByte(cmd.Substring(6, 2), 16);
                            timestamp = CalcDateFromSntp(currentSntp);
                            timestamp = timestamp.AddMilliseconds(msecFromSntp * 1000.0 / 256);
                            break;
                        default:
                            // The stored record is rebuilt as the page length, entry id, source id
                            // and then the raw payload hex, and is converted to bytes.
                            string logMsg = string.Format("{0}{1}{2}{3}", totalMsgLength.ToString("X2"), msgId.ToString("X2"), sourceId.ToString("X2"), cmd.Substring(6, lengthInAllSlotTics * 2));
                            LogMessage msg = new LogMessage();
                            msg.IsLogEventPage = IsReadingEventLog;
                            msg.Timestamp = timestamp;
                            // Only ids B0, B1 and B2 map directly onto MessageStatus values in
                            // this layout. Every other id becomes Unknown.
                            if (msgId == 0xb0 || msgId == 0xb1 || msgId == 0xb2)
                            {
                                msg.Status = ( MessageStatus ) msgId;
                            }
                            else
                            {
                                msg.Status = MessageStatus.Unknown;
                            }
                            msg.Source = cmdSource;
                            msg.Data = DataConverter.GetBytesFromHexString(logMsg);
                            logMsgs.Add(msg);
                            nextLogID++;
                            break;
                    }
                    // Skips this entry's padded size. This is 2 chars per byte, which is why
                    // lengthInBytes is doubled.
                    if (!endReadingLog)
                        cmd = cmd.Substring((lengthInBytes * 2));
                }
                return logMsgs;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"ParseEventLogEntryLegacyData\": " + e);
            }
            return null;
        }
       /// <summary>
       /// Decodes a current-format read-log page. The header matches the legacy one, but an extra
       /// offsets-and-flags byte at chars 28-29 moves the entries to char 30. Server time is turned
       /// into local time through EventLogUtils, using the UTC offset, the time-valid flag, whether
       /// the first item lies at or after the last cold start, and the server-to-PC offset. Unlike
       /// the legacy parser, it does not count a 0 or 2 marker in nextLogID, and it returns an
       /// empty list rather than null when local time cannot be computed.
       /// </summary>
       private IList<LogMessage> ParseEventLogEntry(string cmdSource, string cmd, out uint nextLogID, out bool endReadingLog)
       {
           nextLogID = 0;
           endReadingLog = false;

           try
           {
               IList<LogMessage> logMsgs = new List<LogMessage>();
               if (cmd.Length < EventLogCommon.MinLengthOfEventLogMessage){
                   return null;
               }
               byte totalMsgLength = Convert.ToByte(cmd.Substring(0, 2), 16);
               byte sourceId = Convert.ToByte(cmd.Substring(4, 2), 16);
               nextLogID = Convert.ToUInt32(cmd.Substring(10, 8), 16);
               UInt32 serverTimeFromSntp = Convert.ToUInt32(cmd.Substring(18, 8), 16);
               byte serverMsecFromSntp = Convert.ToByte(cmd.Substring(26, 2), 16);
               // One byte carries both the UTC offset and the time-valid flag. The EventLogUtils
               // helpers extract each of them.
               byte offsetsAndFlags = Convert.ToByte(cmd.Substring(28, 2), 16);
               
               // get UTC offset
               int offsetToUtcInSeconds = EventLogUtils.GetOffsetToUtcInSecondsFromData(offsetsAndFlags);
               bool isTimeValid = EventLogUtils.IsTimeValid(offsetsAndFlags);
               
               DateTime servertimestamp = EventLogUtils.CalcDateTimeFromSeconds(serverTimeFromSntp);
               servertimestamp = servertimestamp.AddMilliseconds(serverMsecFromSntp * 1000.0 / 256);

               // The local time is recomputed from the server time at every step because the
               // offsets are applied to each entry's own instant.
               DateTime localtimestamp = EventLogUtils.CalculateLocalTime(isTimeValid, (this.LogIdOfFirstItem >= IdOfLastColdstart), servertimestamp,
                   offsetToUtcInSeconds, this.OffsetServerTimeToPcTime);
               //It's an error happen if DateTime=1970 from calculate function.
               if (localtimestamp.Year == 1970)
               {
                   Logger.Error("Methode \"ParseEventLogEntry\": Error on calculating local time!");
                   // The page is thrown away as a whole, so no record carries a local time that
                   // failed to compute.
                   logMsgs.Clear();
                   return logMsgs;
               }

               cmd = cmd.Substring(30);

               while (cmd.Length > 0 && !endReadingLog)
               {
                   UInt16 length = Convert.ToUInt16(cmd.Substring(2, 2) + cmd.Substring(0, 2), 16);
                   UInt16 timeFromPrevMsgInAllSlotTics = (UInt16)(length >> 6);
                   UInt16 lengthInAllSlotTics = (UInt16)(length & 0x003f);
                   UInt16 lengthInBytes = (UInt16)(3 + lengthInAllSlotTics);
                   if (lengthInBytes % 4 > 0)
                       lengthInBytes += (UInt16)(4 - lengthInBytes % 4);
                   byte msgId = 0;
                   if(cmd.Length >= (4+2))
                       msgId = Convert.ToByte(cmd.Substring(4, 2), 16);
                   if (msgId != 0xff && msgId != 0)
                   {
                       // The tick delta is added to the server time and the local time is then
                       // derived again; adding the ticks to the local time directly would skip
                       // that conversion.
                       servertimestamp = servertimestamp.AddMilliseconds(timeFromPrevMsgInAllSlotTics * 1000.0 / 256);
                       localtimestamp = EventLogUtils.CalculateLocalTime(isTimeValid,
                           LogIdOfFirstItem >= IdOfLastColdstart, servertimestamp,
                           offsetToUtcInSeconds, OffsetServerTimeToPcTime);
                       if (localtimestamp.Year == 1970)
                       {
                           Logger.Error("Methode \"ParseEventLogEntry\": Error on calculating local time!");
                           logMsgs.Clear();
                           return logMsgs;
                       }
                       if (cmd.Length < (6 + (lengthInAllSlotTics * 2)))
                           break;
                   }
                   switch (msgId)
                   {
                       case 0:
                       case 2:
                           // The end of the page is reached without incrementing nextLogID, so the
                           // caller resumes at the id reached by the last record.
                           return logMsgs;
                       case 0xff:
                           endReadingLog = true;
                           break;
                       case 1:
                           // A time-sync entry, laid out as in the legacy parser. It resets the
                           // server time and so the local time of the entries that follow.
                           UInt32 serverTime = Convert.ToUInt32(cmd.Substring(14, 2) +
                                                       cmd.Substring(12, 2) +
                                      cmd.Substring(10, 2) +
                                      cmd.Substring(8, 2), 16);
                           serverMsecFromSntp = Convert.ToByte(cmd.Substring(6, 2), 16);
                           servertimestamp = EventLogUtils.CalcDateTimeFromSeconds(serverTime);
                           servertimestamp = servertimestamp.AddMilliseconds(serverMsecFromSntp*1000.0/256);

                           localtimestamp = EventLogUtils.CalculateLocalTime(isTimeValid,
                               LogIdOfFirstItem >= IdOfLastColdstart, servertimestamp,
                               offsetToUtcInSeconds, OffsetServerTimeToPcTime);
                           if (localtimestamp.Year == 1970)
                           {
                               Logger.Error("Methode \"ParseEventLogEntry\": Error on calculating local time!");
                               logMsgs.Clear();
                               return logMsgs;
                           }
                           break;
                       default:
                           string logMsg = string.Format("{0}{1}{2}{3}", totalMsgLength.ToString("X2"), msgId.ToString("X2"), sourceId.ToString("X2"), cmd.Substring(6, lengthInAllSlotTics * 2));
                           LogMessage msg = new LogMessage();
                           msg.IsLogEventPage = IsReadingEventLog;
                           msg.Timestamp = localtimestamp;
                           // This layout also accepts A0 and A1 as direct MessageStatus values, in
                           // addition to B0 to B2.
                           if ( msgId == 0xb0
                           || msgId == 0xa0
                           || msgId == 0xb1
                           || msgId == 0xa1
                           || msgId == 0xb2 )
                           {
                               msg.Status = (MessageStatus)msgId;
                           }
                           else
                           {
                               msg.Status = MessageStatus.Unknown;
                           }
                           msg.Source = cmdSource;
                           msg.Data = DataConverter.GetBytesFromHexString(logMsg);
                           logMsgs.Add(msg);
                           nextLogID++;
                           break;
                   }
                   if (!endReadingLog)
                       cmd = cmd.Substring((lengthInBytes * 2));
               }
               return logMsgs;
           }
           catch (Exception e)
           {
               Logger.Error("Exception in method \"ParseEventLogEntry\": " + e);
           }
           return null;
       }

       /// <summary>
       /// Parses the answer of the IcxLogger for a Log Event Status.
       /// </summary>
       /// <param name="cmd"></param>
       /// <param name="nextLogId"></param>
       /// <returns></returns>
       private bool ParseEventLogStatus(string cmd, out UInt32 nextLogId)
       {
           nextLogId = 0;

           try
           {
               if (cmd.Length < EventLogCommon.MinLengthOfEventLogStatusMessage)
                   return false;
               // The result is discarded, but the call throws if the first two chars are not hex,
               // which makes the method return false.
               Convert.ToByte(cmd.Substring(0, 2), 16);
               // The next log id sits at byte 13 of the answer, which is char offset 26, as 8 hex
               // chars.
               nextLogId = Convert.ToUInt32(cmd.Substring(10 * 2 + 6, 8), 16);

               return true;
           }
           catch (Exception e)
           {
               Logger.Error("Exception in method \"ParseEventLogStatus\": " + e);
           }
           return false;
       }

       /// <summary>
       /// Check whether the received string from the IcxLogger is an requested Log Event message.
       /// </summary>
       /// <param name="cmdSource">Source of input string (for example: Bus, on COM1 or on COM2).</param>
       /// <param name="cmd">Input string from the IcxLogger.</param>
       /// <returns>Return true if received string is a Log Event message by IcxLogger.</returns>
       public bool CheckEventLogResponse(string cmdSource, string cmd)
       {
           try
           {
               // With no pending request, every incoming string is rejected, so unrelated traffic
               // never signals a waiter.
               if (string.IsNullOrEmpty(ReceiveCommandPattern))
                   return false;

               // The pattern is compiled on each call.
               Regex receiveRegex = new Regex(ReceiveCommandPattern);
               if (!receiveRegex.IsMatch(cmd))
                   return false;

               // The pattern is cleared after the first match, so each request accepts at most one
               // answer. Response is reset before the parser fills it in.
               ReceiveCommandPattern = string.Empty;
               Response = string.Empty;

               // The byte at chars 2-3 is the message class. NvRAM read answers go to
               // EditNvRamResponse and all other classes go to EditLogEventResponse, whose ids
               // include 28 as well.
               bool logEventResponse = (Convert.ToByte(cmd.Substring(2, 2), 16) == (byte)MessageClasses.ResponseReadNvRam ? EditNvRamResponse(cmdSource, cmd) : EditLogEventResponse(cmdSource, cmd));

               // The waiter is woken only when the parser recognized the answer. An unknown id
               // leaves the caller blocked even though the pattern has already been cleared.
               if (logEventResponse)
                   CommandReceived.Set();

               return logEventResponse;
           }
           catch (Exception e)
           {
               Logger.Error("Exception in method \"CheckEventLogResponse\": " + e);
           }
           return false;
       }

       /// <summary>
       /// Only message id 28 is accepted. It stores the raw answer and the object type found at
       /// chars 8-9. Any other id clears Response, resets the type to Unknown and returns false.
       /// </summary>
       private bool EditNvRamResponse(string cmdSource, string cmd)
       {
           bool logEventResponse = false;
           try
           {
               string msgId = cmd.Substring(6, 2);
               switch (msgId)
               {
                   case "28":
                       Response = cmd;
                       NvRamObjectType = (NvRamObjectTypes)Convert.ToByte(cmd.Substring(8, 2), 16);      
                       if (NvRamObjectType == NvRamObjectTypes.Gep)
                       {
                           // For the Gep object the register at chars 30-31 decides the format. If
                           // its low 5 bits are 6 or more, the system is not legacy: 0x26 gives 6,
                           // so not legacy, while 0x05 gives legacy.
                           byte reg4 = Convert.ToByte(cmd.Substring(30, 2), 16);
                           if ((reg4 & 0x1f) >= 6)
                           {
                               IsLegacySystem = false;
                           }
                           else
                           {
                               IsLegacySystem = true;
                           }

                           // Subscribers are notified after every Gep answer, even when the value
                           // has not changed.
                           FireOnIsLegacySystem(IsLegacySystem);
                       }

                       logEventResponse = true;
                       break;
                   default:
                       Response = string.Empty;
                       NvRamObjectType = NvRamObjectTypes.Unknown;
                       logEventResponse = false;
                       break;
               }
               return logEventResponse;
           }
           catch (Exception e)
           {
               Logger.Error("Exception in method \"EditNvRamResponse\": " + e);
           }
           return logEventResponse;
       }

       /// <summary>
       /// Routes log-event answers by the id at chars 6-7. 25 and 29 locate an id, 26 and 2A read a
       /// legacy or current page, 27 and 2B clear the log, 24 and 28 report memory status, and 2C
       /// carries the password-change status.
       /// </summary>
       private bool EditLogEventResponse(string cmdSource, string cmd)
       {
           bool logEventResponse = false;
           try
           {
               string msgId = cmd.Substring(6, 2);
               switch (msgId)
               {
                   case "25":
                   case "29":
                       ParseFindIdMessage(cmd);
                       // Find-id answers always count as recognized, even when ParseFindIdMessage
                       // returned early on a short string.
                       logEventResponse = true;
                       break;
                   case "26":
                       // The page parsers return true when reading must stop: on the end-of-log
                       // marker, on a string that is too short, or on an exception.
                       EndReadingEventLog = ParseReadLogMessageLegacyData(cmdSource, cmd);
                       logEventResponse = true;
                       break;
                   case "2A":
                       EndReadingEventLog = ParseReadLogMessage(cmdSource, cmd);
                       logEventResponse = true;
                       break;
                   case "27":
                   case "2B":
                       logEventResponse = ParseClearLogMessage(cmd);
                       break;
                   case "28":
                   case "24":
                       logEventResponse = ParseMemoryStatusMessage(cmd);
                       break;
                   case "2C":
                       // The status byte at chars 10-11 replaces the constructor's 99.
                       ReceivedSetNewPasswordStatus = Convert.ToInt32(cmd.Substring(10, 2), 16);
                       logEventResponse = true;
                       break;
                   default:
                       logEventResponse = false;
                       break;
               }
               return logEventResponse;
           }
           catch (Exception e)
           {
               Logger.Error("Exception in method \"EditLogEventResponse\": " + e);
           }
           return logEventResponse;
       }

        public bool ClearLog { get; set; }
        /// <summary>
        /// Exposes the same event instance for the whole lifetime of the handler. Callers wait on
        /// it after each request.
        /// </summary>
        public AutoResetEvent CommandReceived { get { return commandReceived; } }
        /// <summary>
        /// Set from the read-page parsers, so a caller looping over pages stops once this turns
        /// true.
        /// </summary>
        public bool EndReadingEventLog { get; set; }
        public bool IsLegacySystem { get; set; }
        public LogEventClasses LogEventClass { get; set; }
        public DateTime? From { get; set; }
        public DateTime? Until { get; set; }
        public byte IntercomServer { get; set; }
        /// <summary>
        /// Replaced on every page answer. It may be null or empty when parsing failed, as the
        /// parsers above show.
        /// </summary>
        public IList<LogMessage> LogMessages { get; set; }
        public bool ReadingEventLog { get; set; }
        /// <summary>
        /// A regex for the next expected answer. Null or empty means no request is pending, and a
        /// successful match clears it.
        /// </summary>
        public String ReceiveCommandPattern { get; set; }
        public String ReceivedCommandString { get; set; }
        public uint ReceivedLogId { get; set; }
        public uint LogIdOfFirstItem { get; set; }
        public uint TimestampToReceivedLogId { get; set; }
        public uint MsecToReceivedLogId { get; set; }
        public int OffsetToUtcInMinutesOfCurrentDateTime { get; set; }
        public bool IsTimeOfCurrentDateTimeValid { get; set; }
        public uint TimestampCurrentTime { get; set; }
        /// <summary>
        /// Compared with LogIdOfFirstItem when local times are calculated. Only the long
        /// memory-status answer sets it.
        /// </summary>
        public uint IdOfLastColdstart { get; set; }
        /// <summary>
        /// Written only by ParseMemoryStatusMessage.
        /// </summary>
        public uint DeltaTimeFromUtcToLocal { get; private set; }
        /// <summary>
        /// Filled from the long memory-status answer and passed to every local-time calculation in
        /// ParseEventLogEntry.
        /// </summary>
        internal uint OffsetServerTimeToPcTime { get; set; }
        public int ReceivedSetNewPasswordStatus { get; set; }
        public bool SaveOutput { get; set; }
        public string OutputPath { get; set; }
        public string Password { get; set; }
        public string OldPassword { get; set; }
        public string NewPassword { get; set; }
        public string Response { get; set; }
        public NvRamObjectTypes NvRamObjectType { get; set; }
        public bool IsReadingEventLog { get; set; }
        public SerialIO SerialIoObject { get; set; }

        /// <summary>
        /// Parses the answer of the IcxLogger for the memory status.
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        private bool ParseMemoryStatusMessage(string cmd)
        {
            try
            {
                // The two ids use different layouts. 24 is short, with the current time at byte
                // 21. Answer 28 needs at least 39 bytes, or 78 chars, and carries the current time
                // at byte 29, the cold-start id at byte 35 and the data for the server-to-PC
                // offset.
                string msgId = cmd.Substring(6, 2);
                if (msgId == "24")
                {
                    Response = cmd;
                    // Byte offsets are doubled to char offsets. For example, byte 13 starts at
                    // char 26.
                    LogIdOfFirstItem = Convert.ToUInt32(cmd.Substring(13 * 2, 8), 16);
                    TimestampCurrentTime = Convert.ToUInt32(cmd.Substring(21 * 2, 8), 16);

                    return true;
                }
                else if (cmd.Length >= 39 * 2)
                {
                    Response = cmd;
                    LogIdOfFirstItem = Convert.ToUInt32(cmd.Substring(13 * 2, 8), 16);
                    TimestampCurrentTime = Convert.ToUInt32(cmd.Substring(29 * 2, 8), 16);
                    DeltaTimeFromUtcToLocal = EventLogUtils.GetDeltaTimeFromUtcToLocalInSeconds();
                    // calculate offset between PC-Time and Server-Time
                    OffsetServerTimeToPcTime = EventLogUtils.GetOffsetServerTimeToPcTimeInSeconds(EventLogUtils.StringToByteArray(cmd));
                    IdOfLastColdstart = Convert.ToUInt32(cmd.Substring( 35*2, 8), 16);    // last Coldstart logID
                    // This branch is reached only for id 28 from EditLogEventResponse, so here the
                    // flag ends up false.
                    IsLegacySystem = !(msgId == "28");
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in method \"ParseMemoryStatusMessage\": " + ex);
            }
            // A 28 answer shorter than 78 chars returns false, so CheckEventLogResponse does not
            // signal the waiter.
            return false;
        }

        /// <summary>
        /// Parses the answer of the IcxLogger for a cleared log message.
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        private bool ParseClearLogMessage(string cmd)
        {
            bool parseResult = false;
            try
            {
                // Checked against the event-message minimum first, then ParseEventLogStatus
                // applies its own status minimum.
                if (cmd.Length < EventLogCommon.MinLengthOfEventLogMessage)
                    return false;
                UInt32 nextLogId=0;
                parseResult = ParseEventLogStatus(cmd, out nextLogId);
                // ReceivedLogId is overwritten even on failure, in which case it becomes 0.
                ReceivedLogId = nextLogId;
                return parseResult;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"ParseClearLogMessage\": " + e);
            }
            return parseResult;
        }

        /// <summary>
        /// Parses the answer of the IcxLogger for a locate Log ID message.
        /// </summary>
        /// <param name="cmd"></param>
        private void ParseFindIdMessage(string cmd)
        {
            try
            {
                if (cmd.Length < EventLogCommon.MinLengthOfEventLogMessage)
                    return;
                string msgId = cmd.Substring(6, 2);
                // Uses the same header offsets as a read-log page: the log id at char 10, the
                // seconds at char 18 and the 1/256 s fraction at char 26.
                ReceivedLogId = Convert.ToUInt32(cmd.Substring(10, 8), 16);
                TimestampToReceivedLogId = Convert.ToUInt32(cmd.Substring(18, 8), 16);
                MsecToReceivedLogId = Convert.ToUInt32(cmd.Substring(26, 2), 16);
                // Only the current-format answer (29) carries the offsets-and-flags byte at chars
                // 28-29.
                if (msgId == "29")
                {
                    byte offsetsAndFlags = Convert.ToByte(cmd.Substring(28, 2), 16);
                    OffsetToUtcInMinutesOfCurrentDateTime = EventLogUtils.GetOffsetToUtcInSecondsFromData(offsetsAndFlags);
                    IsTimeOfCurrentDateTimeValid = EventLogUtils.IsTimeValid(offsetsAndFlags);
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"ParseFindIdMessage\": " + e);
            }
        }

        /// <summary>
        /// Parses the answer of the IcxLogger for log messages.
        /// </summary>
        /// <param name="cmd"></param>
        private bool ParseReadLogMessage(string cmdSource, string cmd)
        {
            try
            {
                if (cmd.Length < EventLogCommon.MinLengthOfEventLogMessage)
                    return true;
                string msgId = cmd.Substring(6, 2);
                bool endReadingLog;
                UInt32 nextLogId;
                // This may leave LogMessages null or empty. ReceivedLogId then reflects only what
                // the parser got through before returning.
                LogMessages = ParseEventLogEntry(cmdSource, cmd, out nextLogId, out endReadingLog);
                ReceivedLogId = nextLogId;
                TimestampToReceivedLogId = Convert.ToUInt32(cmd.Substring(18, 8), 16);
                MsecToReceivedLogId = Convert.ToUInt32(cmd.Substring(26, 2), 16);
                if (msgId == "2A")
                {
                    byte offsetsAndFlags = Convert.ToByte(cmd.Substring(28, 2), 16);
                    OffsetToUtcInMinutesOfCurrentDateTime = EventLogUtils.GetOffsetToUtcInSecondsFromData(offsetsAndFlags);
                    IsTimeOfCurrentDateTimeValid = EventLogUtils.IsTimeValid(offsetsAndFlags);
                }
                return endReadingLog;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"ParseReadLogMessage\": " + e);
            }
            return true;
        }

        /// <summary>
        /// Parses the answer of the IcxLogger for log messages.
        /// </summary>
        /// <param name="cmd"></param>
        private bool ParseReadLogMessageLegacyData(string cmdSource, string cmd)
        {
            try
            {
                if (cmd.Length < EventLogCommon.MinLengthOfEventLogMessage)
                    return true;

                bool endReadingLog;
                UInt32 nextLogId;
                LogMessages = ParseEventLogEntryLegacyData(cmdSource, cmd, out nextLogId, out endReadingLog);
                ReceivedLogId = nextLogId;
                return endReadingLog;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"ParseReadLogMessage\": " + e);
            }
            return true;
        }

        /// <summary>
        /// Exceptions thrown by subscribers are logged and not passed on, so a faulty handler
        /// cannot break the parsing of the answer.
        /// </summary>
        internal void FireOnIsLegacySystem(bool value)
        {
            try
            {
                if (OnIsLegacySystem != null)
                    OnIsLegacySystem.Invoke(value);
            }
            catch (Exception e)
            {
                Logger.Error("Exception in method \"FireOnIsLegacySystem\": " + e);
            }
        }
    }
}
