using System;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Utils.Log
{
	/// <summary>
	/// Class LogMessageBase is a abstract class which implements
	/// the interface ILogMessage.
	/// </summary>
	/// <remarks>
	/// <newpara>Class LogMessageBase:</newpara>
	/// <newpara>-  defines the main message attributes which has to be presented 
	/// for every message to be logged </newpara>
	/// <newpara>Class LogMessage: </newpara>
	/// <newpara>-  defines the main message parts which are extracted from a RS message</newpara>
	/// <newpara> -   looks up a key(Type)/value(PriorityType)  pair. </newpara>
	/// </remarks>
	#region Class -> LogMessageBase
	#endregion
	public abstract class LogMessageBase : ILogMessage
	{
        /// <summary>
        /// The subclasses divide up this range: Regex from 1 to 2117483636, Opc from 2117483637 to
        /// 2127483636, and Text from 2127483637 to 2137483637. Ids above MaxMessageId, up to
        /// int.MaxValue, are rejected by the base check.
        /// </summary>
        public const int MinMessageId = 1;
        public const int MaxKnownMessageId = 2137483637;
        public const int MaxMessageId = 2147483637;

        #region Constructors & Destructors
        protected LogMessageBase()
		{
			// Zero lies below every MinMessageId, so an entry whose id is never set fails the band
			// check. LogMessageText is the exception, because it treats zero as unknown.
			Id = 0;
		}
        protected LogMessageBase(string source, string workstation, string user, PriorityType prio, string message) :
                this(DateTime.Now, source, workstation, user, prio, message) {}

        protected LogMessageBase(DateTime timeStamp, string source, string workstation, string user, PriorityType prio, string message) : this()
		{
		    // The time is stored in UTC. A value whose Kind is Unspecified is treated as local
		    // time during the conversion.
		    TimeStamp = TimeZoneInfo.ConvertTimeToUtc(timeStamp);
		    // Only whole hours are kept. An offset of +5:30 is stored as 5, so the minutes are
		    // lost.
		    TimeZoneOffsetToUTC = TimeZoneInfo.Local.GetUtcOffset(timeStamp).Hours;
			Source = source;
		    WorkStation = workstation;
		    User = user;
		    Priority = prio;
			Message = message;
		}

        protected LogMessageBase(string source, string workstation, string user, PriorityType prio, string message, bool received) :
                this(DateTime.Now, source, workstation, user, prio, message, received) {}

        /// <summary>
        /// Received is left null unless this overload is used, which lets "not stated" be told
        /// apart from true and false.
        /// </summary>
        protected LogMessageBase(DateTime timeStamp, string source, string workstation, string user, PriorityType prio, string message, bool received) : this(timeStamp, source, workstation, user, prio, message)
        {
            Received = received;
        }
        #endregion

        #region Public Properties
        public long Id
        {
            get;
            set;
        }

        public DateTime TimeStamp
        {
            get;
            set;
        }

        public int TimeZoneOffsetToUTC
        {
            get;
            set;
        }

        #region EnumSource

        /// <summary>
        /// Indicates source of LogMessage.
        /// </summary>
        /// <remarks>
        /// <newpara>Class LogMessageBase: </newpara>
        /// <newpara> - contains all required component.</newpara>
        /// </remarks>
        #endregion
        public string Source
        {
            get;
            set;
        }

        public string WorkStation
        {
            get;
            set;
        }

        public string User
        {
            get;
            set;
        }

		/// <summary>
		/// Priority levels, which map to Lanbevel level levels. These levels are
		/// defined as the prefix for log messages.
		/// </summary>
		/// <remarks>
		/// <newpara>Class LogMessageBase: </newpara>
		/// <newpara> -  developer only chooses a priority. </newpara>
		/// </remarks>
		#region IxPriority
        public PriorityType Priority
        {
            get;
            set;
        }

        public string Message
        {
            get;
            set;
        }

		/// <remarks>
		/// <newpara>Class LogMessageBase: </newpara>
		/// <newpara> -  defines the message part which is extracted from a RS message. </newpara>
		/// </remarks>
		#endregion

        public bool? Received
        {
            get;
            set;
        }
        #endregion

        #region Public Methods
		/// <summary>
		/// The method chooses a priority level according to the DDD severity type. 
		/// </summary>
		/// <remarks>
		/// <newpara>Class LogMessageBase: </newpara>
		/// <newpara> -  the <param ref="SeverityType"/> shows the severity level of DDD message </newpara>
		/// </remarks>
		#region MapPriTyp
        public static PriorityType GetPriority(SeverityType severity)
		{
			// Fatal, Serious and Error all map to Error, so the severity cannot be recovered from
			// the priority. Undefined enum values give Unknown.
			switch(severity)
			{
				case SeverityType.Fatal: 
                case SeverityType.Serious:
                case SeverityType.Error:
                    return PriorityType.Error;
                case SeverityType.Warning: 
                    return PriorityType.Warning;
                case SeverityType.Info: 
                    return PriorityType.Info;
                case SeverityType.Log: 
                    return PriorityType.Log;
				default:
                    return PriorityType.Unknown;
			}
		}
		#endregion

        public virtual bool AllowedToAddToMSMQ(int threshold)
        {
            return AllowedToAddToMSMQ(threshold, MinMessageId, MaxMessageId);
        }
		#endregion

        /// <summary>
        /// The threshold is not used in either overload; both only test whether Id lies within the
        /// given bounds.
        /// </summary>
        protected bool AllowedToAddToMSMQ(int threshold, int valueOfMinIdToCompare)
        {
            return Id >= valueOfMinIdToCompare;
        }
        protected bool AllowedToAddToMSMQ(int threshold, int valueOfMinIdToCompare, int valueOfMaxIdToCompare)
        {
            return Id <= valueOfMaxIdToCompare && AllowedToAddToMSMQ(threshold, valueOfMinIdToCompare);
        }
	}
}
