/*
 * Logs a read or write of a server data point. When received is true, the constructor formats the
 * message as server/dataPoint=R=value; otherwise it uses =W=. It sets Id to the read or write base
 * id. Both ids lie inside this class's own MinMessageId..MaxMessageId range, and its
 * AllowedToAddToMSMQ override checks that range instead of the base one.
 */
using System;

#pragma warning disable 1591
namespace Lanbevel.Utils.Log
{
    public class LogMessageOpc : LogMessageBase
    {
        /// <summary>
        /// These constants hide the LogMessageBase ones of the same name; 2117483637..2127483636
        /// starts right after LogMessageRegex's maximum and ends right before LogMessageText's
        /// minimum.
        /// </summary>
        public const int MinMessageId = 2117483637;
        public const int MaxMessageId = 2127483636;
        /// <summary>
        /// After string.Format fills {0}, the named group value captures everything after the =R=
        /// or =W= indicator.
        /// </summary>
        public const string RegexReadMessageFormat = "{0}=R=(?'value'.*)";
        public const string RegexWriteMessageFormat = "{0}=W=(?'value'.*)";
        public const string ReadIndicator = "=R=";
        public const string WriteIndicator = "=W=";
        public const int ReadBaseMessageId = 2117483638;
        public const int WriteBaseMessageId = 2117483639;
        public const string ReadMessageFormat = "{0}/{1}=R={2}";
        public const string WriteMessageFormat = "{0}/{1}=W={2}";

        private string server;
        private string dataPoint;
        private string value;
        #region Constructors & Destructors
 		public LogMessageOpc(string source, string workstation, string user,  PriorityType prio,
            string server, string dataPoint, string value, bool received) :
                this(DateTime.Now, source, workstation, user, prio, server, dataPoint, value, received) {}

		/// <summary>
		/// Example: server "S1", dataPoint "P", value "5" and received true give Message "S1/P=R=5"
		/// and Id 2117483638.
		/// </summary>
		public LogMessageOpc(DateTime timeStamp, string source, string workstation, string user,  PriorityType prio,
            string server, string dataPoint, string value, bool received) :
            base(timeStamp, source, workstation, user, prio, 
                    string.Format((received) ? ReadMessageFormat : WriteMessageFormat,  server, dataPoint, value), received)
		{
            Server = server;
            DataPoint = dataPoint;
            Value = value;
		    Id = received ? ReadBaseMessageId : WriteBaseMessageId;
		}

		private LogMessageOpc()
		{
		}
		#endregion
		
		#region Public Properties
		public string Server
		{
			get
			{
				return this.server;
			}
			set
			{
                this.server = value;
			}
		}

        public  string DataPoint
        {
            get
            {
                return this.dataPoint;
            }
            set
            {
                this.dataPoint = value;
            }
        }

        public string Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
            }
        }
        #endregion

        public override bool AllowedToAddToMSMQ(int threshold)
        {
            return AllowedToAddToMSMQ(threshold, MinMessageId, MaxMessageId);
    }
    }
}
#pragma warning restore 1591
