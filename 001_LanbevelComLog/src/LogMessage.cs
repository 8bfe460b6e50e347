/*
 * Holds one logged message: raw bytes, source, status, text and timestamp. Task and type bytes are
 * read from fixed offsets of Data, and the type offset depends on the task byte and on the length
 * left after the ChecksumBytes trailing bytes. Setting Timestamp fills DeltaMs from a static
 * previous timestamp that all instances share, so the order in which messages are stamped decides
 * each delta.
 */
using DevExpress.Data;
using Lanbevel.IcxMessageStorage;
using System;
using System.ComponentModel;

namespace Lanbevel.ComLog
{
    public class LogMessage
    {
        #region Variables

        private string _source;
        private MessageDefinition _icxMessageMatch;

        #endregion Variables

        #region Properties

        public int ChecksumBytes { get; set; }
        public byte[] Data { get; set; }

        public long DeltaMs { get; set; }

        public MessageDefinition IcxMessageMatch
        {
            get
            {
                return _icxMessageMatch;
            }
            set
            {
                _icxMessageMatch = value;
                // Marks the match as known, so GetIcxMessageMatch returns this value without
                // searching again, even when it is null.
                IcxMessageMatchAlreadySet = true;
            }
        }

        public bool IcxMessageMatchAlreadySet { get; set; }

        public int Id { get; set; }
        public string Info { get; set; }

        public bool IsLogEventPage { get; set; }

        public string Source
        {
            get
            {
                return _source;
            }
            set
            {
                _source = value;
            }
        }

        public MessageStatus Status { get; set; }
        public byte? Task
        {
            get
            {
                return GetTask(this);
            }
        }

        public int TaskPos
        {
            get
            {
                return GetTaskPos(this);
            }
        }

        public string TextMessage { get; set; }

        public DateTime Timestamp
        {
            get
            {
                return timestamp;
            }
            set
            {
                timestamp = value;

                var now = DateTime.Now;
                var age = now.Subtract(timestamp);

                // A stamp on a log event page that is one second old or less, or lies in the
                // future, leaves DeltaMs and the shared previous timestamp unchanged.
                if (age.TotalSeconds <= 1 && IsLogEventPage)
                    return;

                // A stamp earlier than the previous one restarts the chain, so the delta becomes 0
                // instead of negative.
                if (prevTimestamp > timestamp)
                {
                    prevTimestamp = timestamp;
                }

                // Example: a previous stamp of 10:00:00.000 and this one at 10:00:01.250 give
                // 12,500,000 ticks / 10,000 = 1250 ms.
                long delta = (timestamp - prevTimestamp).Ticks / TimeSpan.TicksPerMillisecond;

                if (delta > 500000000000)
                    delta = 0;

                DeltaMs = delta;

                prevTimestamp = timestamp;
            }
        }

        public byte? Type
        {
            get
            {
                return GetType(this);
            }
        }

        public int TypePos
        {
            get
            {
                return GetTypePos(this);
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Returns Data[1], or 0 when Data is null or shorter than two bytes, so the result is
        /// never null.
        /// </summary>
        public static byte? GetTask(LogMessage msg)
        {
            int taskPos = GetTaskPos(msg);

            if (taskPos >= 0 && taskPos < msg.Data.Length)
                return msg.Data[taskPos];

            return (byte)0;
        }

        public static int GetTaskPos(LogMessage msg)
        {
            if (msg.Data != null && msg.Data.Length > 1)
                return 1;

            return -1;
        }

        public static byte? GetType(LogMessage msg)
        {
            int typePos = GetTypePos(msg);

            if (typePos >= 0 && typePos < msg.Data.Length)
                return msg.Data[typePos];

            return (byte)0;
        }

        /// <summary>
        /// A task byte below 0x60 or equal to 0x90 puts the type at offset 7, but only if exactly 8
        /// bytes remain without the checksum (for example, 10 bytes with ChecksumBytes 2). Any
        /// other task puts it at offset 3 when Data has more than 4 bytes. -1 means there is no
        /// type byte.
        /// </summary>
        public static int GetTypePos(LogMessage msg)
        {
            if (msg.Data == null)
                return -1;

            var task = GetTask(msg);

            if (task != null &&
                ((int)task < 0x60 ||
                 (int)task == 0x90))
            {
                if (msg.Data.Length - msg.ChecksumBytes == 8)
                {
                    return 7;
                }

                return -1;
            }

            if (task != null)
            {
                if (msg.Data.Length > 4)
                {
                    return 3;
                }

                return -1;
            }

            return -1;
        }

        public MessageDefinition GetIcxMessageMatch(BindingList<MessageDefinition> messages)
        {
            if (IcxMessageMatchAlreadySet)
            {
                return _icxMessageMatch;
            }

            if (this.Data != null)
            {
                // The lookup text is the hex form of Data without its trailing checksum bytes, so
                // checksums play no part in the match.
                return MessageDefinitionList.GetMatchingMessage(DataConverter.GetHexString(this.Data, this.Data.Length - this.ChecksumBytes, false), messages, false);
            }

            return null;
        }

        #endregion Methods

        private DateTime timestamp = DateTime.Now;

        /// <summary>
        /// Static, so deltas run across all instances in the order their Timestamp setters are
        /// called.
        /// </summary>
        private static DateTime prevTimestamp = DateTime.Now;
    }
}
