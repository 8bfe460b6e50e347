namespace Lanbevel.ComLog
{
    using System.Drawing;
    using Lanbevel.ComLog.Connection;
    using DevExpress.XtraEditors;
    using log4net;

    public partial class FormMain : XtraForm
    {
        /// <summary>
        /// One logger for the type, shared by every FormMain instance.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(FormMain));

        // Events --------------------------------------------------------------------------------
        // These delegates (but the byte-array one) stand again in FormMain.EventLogReading.cs; that copy is built.
        #if DUPLICATE_DELEGATES
        public delegate void EventLogStringEventHandler(string text);

        /// <summary>
        /// Event payloads carry a log text and/or an EventLog classification, so handlers can route
        /// or colour a line without parsing the text.
        /// </summary>
        public delegate void EventLogLogEventClassesEventHandler(EventLog.LogEventClasses logEventClass);

        public delegate void LogStatusEventHandler(string text, EventLog.LogEventClasses logEventClasses);

        public delegate void NvRamObjectEventHandler(string text, EventLog.NvRamObjectTypes nvRamObjectType);
        #endif

        public delegate void EventLogByteArrayEventHandler(byte[] data);

        #if DUPLICATE_DELEGATES
        public delegate void EventLogInt32EventHandler(int value);

        public delegate void EventLogBoolEventHandler(bool boolValue);
        #endif

        // Definitions ---------------------------------------------------------------------------
        /// <summary>
        /// Some state constants
        /// </summary>
        public enum StatusE
        {
            /// <summary>
            /// First member, so default(StatusE) and any unset status field read as Unknown.
            /// </summary>
            Unknown,

            OK,

            Error,

            Busy
        }

        // delegates ---------------------------------------------------------------------------
        /// <summary>
        /// Delegate for writing raw data text to memo field in another thread.
        /// </summary>
        private delegate void AddRawDataTextHandler(string text, Color color);

        // Data members ---------------------------------------------------------------------------
        // Statics
        private static SerialIO _serialIO = new SerialIO();

        /// <summary>
        /// Both IO objects are static, so every FormMain instance shares one serial and one TCP
        /// connection object, created when the type is first used.
        /// </summary>
        private static TcpIO _tcpIO = new TcpIO();

        // Internal data
        private class ScriptFile
        {
            /// <summary>
            /// Plain holder for one script entry; all three values start as null.
            /// </summary>
            public ScriptFile()
            {
            }

            public string Path { get; set; }

            public string Name { get; set; }

            public string Status { get; set; }
        }
    }
}
