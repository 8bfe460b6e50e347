using System;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Utils.Log
{
	/// <summary>
	/// Class LogMessage implements the ILogMessage interface.
	/// It defines and creates objects of type LogMessages.
	/// </summary>
	/// <remarks>
	/// <newpara> -  creates a readable TaskTypeMessage which contains task and type. </newpara>
	/// <newpara> -  component sets up a task id. According to its task and type id a message is sent to LDS.. </newpara>
	/// <newpara> -  writes a message to Loggings DB. </newpara>
	/// </remarks>

    public class LogMessageRegex : LogMessageBase
    {
        #region Public Constants & enumerations
        /// <summary>
        /// This band reaches up to just below the Opc band. Ids built as (task &lt;&lt; 8) + type
        /// never exceed 0xFFFF, so they stay well within it.
        /// </summary>
        public const int MinMessageId = 0x00000001;
        public const int MaxMessageId = 2117483636;
        #endregion

        #region IxDefinitions
        /// <summary>
        /// Holds information about the task (which RS or component creates the message).
        /// </summary>
        private byte task;
        /// <summary>
        /// Holds information about the type (loop back intercom or paging).
        /// </summary>
        private byte type;
        #endregion

        #region Constructors & Destructors
        /// <summary>
        /// Constructor of class LogMessage.
        /// </summary>
        public LogMessageRegex(string source, string workstation, string user, PriorityType prio, string message, string task, string type) :
            this(DateTime.Now, source, workstation, user, prio, message, task, type) {}

        public LogMessageRegex(DateTime timeStamp, string source, string workstation, string user, PriorityType prio, string message, string task, string type) :
            base(timeStamp, source, workstation, user, prio, message.ToUpper())
        {
            SetTaskAndType(task, type);
        }

        public LogMessageRegex(string source, string workstation, string user, PriorityType prio, string message, string task, string type, bool received) :
            this(DateTime.Now, source, workstation, user, prio, message, task, type, received) {}

        public LogMessageRegex(DateTime timeStamp, string source, string workstation, string user, PriorityType prio, string message, string task, string type, bool received) :
            base(timeStamp, source, workstation, user, prio, message.ToUpper(), received)
        {
            SetTaskAndType(task, type);
        }

        private LogMessageRegex()
        {
        }
        #endregion

        #region Public Properties

        public byte Task
        {
            get
            {
                return task;
            }
            set
            {
                task = value;
                CalcId();
            }
        }

        public byte Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
                CalcId();
            }
        }
        #endregion

        #region Public Methods
        private void CalcId()
        {
            // The task forms the high byte and the type the low byte. For example task 0x05 and
            // type 0x45 give 0x0545, which is 1349.
            Id = (Task << 8) + Type;
        }
        public override bool AllowedToAddToMSMQ(int threshold)
        {
            return AllowedToAddToMSMQ(threshold, MinMessageId, MaxMessageId);
        }
        #endregion
        /// <summary>
        /// If a hex string fails to parse, the matching property is not set and keeps its previous
        /// value, zero on construction. Only a successful parse recalculates Id.
        /// </summary>
        private void SetTaskAndType(string task, string type)
        {
            byte byteTask = 0;
            if (Conversions.HexStringToByte(task, out byteTask))
            {
                Task = byteTask;
            }
            if (Conversions.HexStringToByte(type, out byteTask))
            {
                Type = byteTask;
            }
        }
    }
}
