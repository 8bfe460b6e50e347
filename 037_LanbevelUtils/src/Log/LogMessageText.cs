/*
 * Holds a log message whose text is either a plain Message or a language-tagged format string
 * filled from a list of placeholder parameters. AddParam is the checked way to add a parameter: it
 * rejects blank or repeated placeholders before appending. AllowedToAddToMSMQ first checks Id
 * against this class's range unless Id is 0. It then accepts the message only if it has a
 * non-empty Message or, failing that, a language, a language text and at least one parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanbevel.Utils.Log
{
    #region Class -> LogMessage
    /// <summary>
    /// Class LogMessage implements the ILogMessage interface.
    /// It defines and creates objects of type LogMessages.
    /// </summary>
    /// <remarks>
    /// <newpara> -  creates a readable TaskTypeMessage which contains task and type. </newpara>
    /// <newpara> -  component sets up a task id. According to its task and type id a message is sent to LDS.. </newpara>
    /// <newpara> -  writes a message to Loggings DB. </newpara>
    /// </remarks>
    #endregion
    public class LogMessageText : LogMessageBase
    {
        #region Public Constants & enumerations

        /// <summary>
        /// An empty string marks a message without a language, and HasLanguage treats it like null.
        /// </summary>
        public static readonly string UnknownLanguage = string.Empty;
        public const int MinMessageId = 2127483637;
        public const int MaxMessageId = 2137483637;
        public const int UnknownMessageId = 0;

        #endregion

        List<LogMessageTextParam> parameters = new List<LogMessageTextParam>();

        #region Constructors & Destructors

        public LogMessageText(long id, string source, string workstation, string user, PriorityType prio, string message) :
                this(id, DateTime.Now, source, workstation, user, prio, message, UnknownLanguage) {}

        public LogMessageText(long id, string source, string workstation, string user, PriorityType prio, string message, string language) :
            this(id, DateTime.Now, source, workstation, user, prio, message, language) {}

        public LogMessageText(long id, DateTime timeStamp, string source, string workstation, string user, PriorityType prio, string message) :
                this(id, timeStamp, source, workstation, user, prio, message, UnknownLanguage) {}

        public LogMessageText(long id, DateTime timeStamp, string source, string workstation, string user, PriorityType prio, string message, string language) :
            this(id, timeStamp, source, workstation, user, prio, message, language, string.Empty) {}

        /// <summary>
        /// Only this constructor sets LanguageText; the received overloads leave it null, so
        /// HasLanguageText is false for them until it is assigned.
        /// </summary>
        public LogMessageText(long id, DateTime timeStamp, string source, string workstation, string user, PriorityType prio, string message, string language, string languageText) :
            base(timeStamp, source, workstation, user, prio, message)
        {
            Id = id;
            Language = language;
            LanguageText = languageText;
        }

        public LogMessageText(long id, string source, string workstation, string user, PriorityType prio, string message, string language, bool received) :
                this(id, DateTime.Now, source, workstation, user, prio, message, language, received) {}

        public LogMessageText(long id, DateTime timeStamp, string source, string workstation, string user, PriorityType prio, string message, string language, bool received) : base(timeStamp, source, workstation, user, prio, message, received)
        {
            Id = id;
            Language = language;
        }

        protected internal LogMessageText()
        {
            Language = UnknownLanguage;
        }
        #endregion

        #region Public Properties

        public long ControlDesk { get; set; }

        public long DataPoint { get; set; }

        public string DataPointType { get; set; }

        /// <summary>
        /// Because UnknownLanguage is empty, the CompareTo test adds nothing beyond the
        /// IsNullOrEmpty check as long as that constant stays empty.
        /// </summary>
        public bool HasLanguage
        {
            get
            {
                return !string.IsNullOrEmpty(Language) && Language.CompareTo(UnknownLanguage) != 0;
            }
        }

        public bool HasLanguageText
        {
            get
            {
                return !string.IsNullOrEmpty(LanguageText);
            }
        }

        public bool IncludesParams
        {
            get
            {
                if (Params != null && Params.Count > 0)
                {
                    return true;
                }
                return false;
            }
        }

        public string Language { get; set; }

        public string LanguageText { get; set; }

        /// <summary>
        /// Assigning null is allowed; the next read replaces it with a new empty list, so this
        /// getter never returns null.
        /// </summary>
        public List<LogMessageTextParam> Params
        {
            get
            {
                return parameters ?? (parameters = new List<LogMessageTextParam>());
            }
            set
            {
                parameters = value;
            }
        }

        /// <summary>
        /// True when any parameter has Order above 0; InvalidOrder (-1) and ActivityMessage's
        /// order-0 time stamp do not count, so a message holding only those reports false.
        /// </summary>
        public bool UseParamOrder
		{
			get
			{
                if(IncludesParams)
		        {
                    return Params.Count(p => p.Order > 0) > 0;
		        }
                return false;
			}
		}
		#endregion

        #region Public Methods
        /// <summary>
        /// Adding straight to Params skips this check.
        /// </summary>
        public void AddParam(LogMessageTextParam param)
        {
            CheckMessageParamValues(param);
            Params.Add(param);
        }
        #endregion

        public override bool AllowedToAddToMSMQ(int threshold)
        {
            // Id 0 bypasses the range test; any other Id must lie in 2127483637..2137483637, so Id
            // 5 returns false here whatever the text.
            if (Id != UnknownMessageId && !AllowedToAddToMSMQ(threshold, MinMessageId, MaxMessageId))
            {
                return false;
            }

            // Example: an empty Message with Language "de", a LanguageText and one param returns
            // true; the same message without any param returns false.
            if (!string.IsNullOrEmpty(Message) || (HasLanguage && HasLanguageText && IncludesParams))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both failures throw ArgumentNullException with parameter name PlaceHolder; duplicates
        /// are found with culture-sensitive CompareTo against every existing placeholder.
        /// </summary>
        private void CheckMessageParamValues(LogMessageTextParam param)
        {
            if (string.IsNullOrEmpty(param.PlaceHolder) || param.PlaceHolder.Trim().Length <= 0)
            {
                throw new ArgumentNullException("PlaceHolder", "PlaceHolder mus be set to a unique not empty value.");
            }
            if (Params.Count(p => p.PlaceHolder.CompareTo(param.PlaceHolder) == 0) > 0)
            {
                throw new ArgumentNullException("PlaceHolder", "PlaceHolder mus be set to a unique value.");
            }
        }
    }
}
