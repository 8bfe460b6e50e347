/*
 * Constants and enums for the event-log protocol: message-class and event-type byte codes, fixed
 * offsets and minimum lengths for parsing replies, request frames as hex text, and result codes.
 * Message types are two-digit hex text in pairs, each 60 code its legacy code plus 4 (0x24 to 0x27
 * become 0x28 to 0x2B).
 */
namespace Lanbevel.ComLog.EventLog
{
   public enum IntercomServerTypes : byte
   {
      GE100,
      GE150,
      GE200,
      GE300,
      IP32,
      IS300,
      /// <summary>
      /// The explicit value skips 6, so IS300 is 5 and GE700, GE800, GE700U and SIS are 7 through
      /// 10.
      /// </summary>
      GE700 = 0x07,
      GE800,
      GE700U,
      SIS
   }

   public static class EventLogCommon
   {
      // Difference between 1970 and 2000 in seconds
      public const uint DeltaInSeconds_1970_2000 = 946684799;

      public const uint EventLogSecret = 3846877578;

      // Time out in ms
      public const double CommunicationTimeOut = 3 * 1000;

      // 241 => 0xF1
      public const byte TypeOfIdleMessage = 241;

      /// <summary>
      /// Zero-based index 39 is the last byte of a MinLengthOfCpuObject (40) byte array, so a
      /// minimum-length object still holds the server type.
      /// </summary>
      public const int PosOfServerType = 39;
      public const int MinLengthOfCpuObject = 40;
      public const int MinLengthOfEventLogMessage = 28;
      public const int MinLengthOfEventLogStatusMessage = 34;
      public const int MaxLengthOfByteArrayWithSeconds = 4;

      public const int LengthOfEmptyCommentObject = 12;

      /// <summary>
      /// 36 is 0x24, the same code as MsgTypeMemoryStatusLegacy.
      /// </summary>
      public const byte LegacySystem = 36;

      /// <summary>
      /// 160 and 161 are 0xA0 and 0xA1, the values of MessageStatus.ICXFromIS and ICXToIS.
      /// </summary>
      public const byte IcxLogEventType1 = 160;
      public const byte IcxLogEventType2 = 161;
      /// <summary>
      /// 144 to 146 are 0x90 to 0x92 and 176 to 178 are 0xB0 to 0xB2.
      /// </summary>
      public const byte SystemLogEventType1 = 144;
      public const byte SystemLogEventType2 = 145;
      public const byte SystemLogEventType3 = 146;
      public const byte SystemLogEventType4 = 176;
      public const byte SystemLogEventType5 = 177;
      public const byte SystemLogEventType6 = 178;

      /// <summary>
      /// Starts with 0xAA (MessageClasses.RequestReadNvRam), then 00, type 28 and 0E
      /// (NvRamObjectTypes.Gep).
      /// </summary>
      public const string RequestGepObject = "AA00280E00";

      /// <summary>
      /// Starts with 0xA8 (MessageClasses.RequestLogEventData) and carries legacy type 24.
      /// </summary>
      public const string RequestMemoryStatus = "A8002412";

      // 36
      public const string MsgTypeMemoryStatusLegacy = "24";

      // 40
      public const string MsgTypeMemoryStatus60 = "28";

      // 37
      public const string MsgTypeFindIdLegacy = "25";

      // 41
      public const string MsgTypeFindId60 = "29";

      // 38 
      public const string MsgTypeReadLogLegacy = "26";

      // 42
      public const string MsgTypeReadLog60 = "2A";

      // 39
      public const string MsgTypeClearLogLegacy = "27";

      // 43
      public const string MsgTypeClearLog60 = "2B";

      // 44
      public const string MsgTypeSetNewPassword = "2C";

      public const string MsgTypeReadNvRam = "28";

      public const int StartPosOfIntercomServerComment = 24;
      public const string IntercomServerCommentDeliminator = "00";

      public const string IcxCategoryName = "ICX events";
      public const string SystemCategoryName = "System events";

      public const string SerialDataSource = "serial";
      public const string TcpDataSource = "tcp";

      public const uint LogIdStart = 0;
      /// <summary>
      /// 1048575 is 0xFFFFF, so IDs span 0 to 2^20 - 1.
      /// </summary>
      public const uint LogIdEnd = 1048575;
   }

   public enum MessageClasses : byte
   {
      RequestLogEventData = 0xA8,
      /// <summary>
      /// Each response class is its request class plus 0x10: 0xA8 to 0xB8, 0xAA to 0xBA.
      /// </summary>
      ResponseLogEventData = 0xB8,
      RequestReadNvRam = 0xAA,
      ResponseReadNvRam = 0xBA
   }

   public enum NvRamObjectTypes : byte
   {
      Unknown = 0, 
      Gep = 0x0E,
      Comment = 0x4F,
      NoResponse = 0xFF
   }

   public enum TimeRequestErrors
   {
      TimeFrom_ToEarly,
      TimeUntil_ToLate,
      TimeFrom_ToEarlyAndTimeUntil_ToLate,
      TimeBasesOk,
      UnknownError
   }

   public enum LogEventCommunicationErrors
   {
      NoError,
      NoAnswerFromServer,
      Unknown = 9999
   }

   public enum LogEventSetNewPasswordResults 
   {
      /// <summary>
      /// Negative, kept apart from codes 0 to 2 and 99.
      /// </summary>
      IsLegacySystem = -1,
      Ok = 0,
      WrongPassword = 1,
      WrongClass = 2,
      Unknown = 99
   }

   public enum LogEventTabs
   {
      ReadEventLog,
      ClearEventLog,
      ChangePwd
   }

   // memory status message parts striped to its byte positions
   public enum MemoryStatusParts
   {
      NumberOfExistingEntries = 0x01,
      NumberOfFreeEntries = 0x02,
      IdOfFirstEntrie = 0x03,
      TimeStampOfFirstEntrie = 0x04,
      TimeStampOfLastEntrie = 0x05,
      TimeStampOfCurrentTime = 0x06
   }

   public enum NextActions
   {
      ReadEventLog,
      ClearEventLog
   }

   public enum LogEventClasses
   {
      SystemClass,
      IcxClass,
      UnKnown = 9999
   }

   public enum CurrentCommunicationStatus
   {
      RequestServerType,
      RequestServerName,
      RequestSystemMessageStatus,
      RequestIcxMessageStatus,
      Unknown = 99
   }
}
