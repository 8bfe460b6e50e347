using System;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Utils.Log
{
	/// <summary>
	/// Enumeration contains type of Severity to be written to Log.
	/// </summary>
	/// <remarks>
	/// <newpara>Class LogMessage: </newpara>
	/// <newpara> -  contains method to ascertain PriorityType from current Log message</newpara>
	/// </remarks>
	#region EnumSeverityType
    /// <summary>
    /// Enumeration contains type of Severity to be written to Log.
    /// </summary>
    #endregion
	public enum SeverityType
	{
		/// <summary>
		/// Any fatal error that must be handled.
		/// </summary>
		Fatal = 0,
		/// <summary>
		/// Any error that possibly could endanger safety.
		/// </summary>
		Serious = 1,
		/// <summary>
		/// Any error that possibly could affect the result.
		/// </summary>
		Error = 2,
		/// <summary>
		/// Any message that warns the user.
		/// </summary>
		Warning = 3,
		/// <summary>
		/// Informs the user of progress-status of running program.
		/// </summary>
		Info = 4,
		/// <summary>
		/// Logs certain status of the application.
		/// </summary>
		Log = 5
	}


	/// <summary>
	/// Enumeration contains type of Priority to be written to Log.
	/// </summary>
	/// <remarks>
	/// <newpara>Class LogMessage: </newpara>
	/// <newpara> -  developer only chooses a priority. </newpara>
	/// </remarks>
	#region EnumPriorityType
	/// <summary>
    /// Enumeration contains type of Priority to be written to Log.
	/// </summary>
    #endregion
	public enum PriorityType
	{
		/// <summary>
		/// Mapping of the priority level Error.
		/// </summary>
		Error = 0,
		/// <summary>
		/// Mapping of the priority level Warning.
		/// </summary>
		Warning = 1,
		/// <summary>
		/// Mapping of the priority level Info.
		/// </summary>
		Info = 2,
		/// <summary>
		/// Logs certain status of the application.
		/// </summary>
		Log = 3,
		Debug = 4,
        /// <summary>
        /// Not allowed
        /// </summary>
        Unknown = -1
	}

	/// <summary>
	/// Every message which is written to MSMQ has the same topic, but class LogMessage
	/// contains a task and type (Indicates which RS message is received or canceled).
	/// </summary>
	/// <remarks>
	/// <newpara>Enumeration TaskType: </newpara> 
	/// <newpara> -  contains all used task which are extracted from RS messages. </newpara>
	/// </remarks>

	#region EnumTask
    /// <summary>
    /// Enumeration TaskType
    /// </summary>
    /// <remarks>
    /// <newpara>Enumeration TaskType: </newpara> 
    /// <newpara> -  contains all used task which are extracted from RS messages. </newpara>
    /// </remarks>
	#endregion
	public enum Task
	{
		/// <summary>
		/// Represents the CMD-system.
		/// </summary>
		Cmd = 0x05,
		/// <summary>
		/// Represents the Paging-system. 
		/// </summary>
		Lds = 0x06,
		/// <summary>
		/// Represents the export interface. 
		/// </summary>
		ExpInt = 0x07,
		/// <summary>
		/// Represents the background noise. 
		/// </summary>
		Bg = 0x08
	}

	/// <remarks>
	/// <newpara>Class LogMessage: </newpara>
	/// <newpara> -  every message contains a Task and Type. Every RS-Message has an 
	/// unique combination of Task and Type!</newpara>
	/// </remarks>
	#region EnumType
    /// <summary>
    /// LOGTYPE
    /// </summary>
    /// <remarks>
    /// <newpara>Class LogMessage: </newpara>
    /// <newpara> -  every message contains a Task and Type. Every RS-Message has an
    /// unique combination of Task and Type!</newpara>
    /// </remarks>
	#endregion
	public enum LogType
	{
		/// <summary>
		/// LOGTYPE: calling the mike.
		/// <newpara> -  TASK: control, TYPE: 45.</newpara>
		/// </summary>
		CallFunction = 0x45,
		/// <summary>
		/// LOGTYPE: cancels calling the mike.
		/// <newpara> TASK: control, TYPE: 46.</newpara>
		/// </summary>
		CancelFunction = 0x46,
		/// <summary>
		/// LOGTYPE: cancels calling the mike with higher prio.
		/// <newpara> TASK: control, TYPE: 47.</newpara>
		/// </summary>
		CancelFunctionAlarm = 0x47	
	}
}
#pragma warning restore 1591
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
	public class LogMessage : LogMessageBase
	{
		#region Public Constants & enumerations
		/// <summary>
		/// MsMQ will not accept null as message label, so we will send an empty 
		/// string in this case.
		/// </summary>
		public static string EmptyLabel = string.Empty;

		#endregion

		#region IxDefinitions
		/// <summary>
		/// Holds information about the task (which RS or component creates the message).
		/// </summary>
	    private int _task;
        /// <summary>
        /// Holds information about the type (loop back intercom or paging).
        /// </summary>
        private int _type;
		#endregion
		
		#region Constructors & Destructors
		/// <summary>
		/// Constructor of class LogMessage.
		/// </summary>
        public LogMessage(string source, string workstation, string user, PriorityType prio, string message, int task, int type) :
            this(DateTime.Now, source, workstation, user, prio, message, task, type) {}

        /// <summary>
        /// The Id is computed from the constructor arguments directly, because the Task and Type
        /// setters, which would also recalculate it, are never called here.
        /// </summary>
        public LogMessage(DateTime timeStamp, string source, string workstation, string user, PriorityType prio, string message, int task, int type) :
			base(timeStamp, source, workstation, user, prio, message)
		{
		    _task = task;
		    _type = type;
		    CalcId(task, type);
		}

        public LogMessage(string source, string workstation, string user, PriorityType prio, string message, int task, int type, bool received) :
            this(DateTime.Now, source, workstation, user, prio, message, task, type, received) {}

        public LogMessage(DateTime timeStamp, string source, string workstation, string user, PriorityType prio, string message, int task, int type, bool received) :
			base(timeStamp, source, workstation, user, prio, message, received)
		{
            _task = task;
            _type = type;
            CalcId(task, type);
        }
		#endregion

		#region Public Properties

        /// <summary>
        /// The task and type fields are assigned in the constructors, so Task and Type read back
        /// the constructor values that Id already reflects.
        /// Each setter call recomputes Id from the current task and type.
        /// </summary>
        public int Task
		{
			get
			{
                return _task;
			}
            set
            {
                _task = value;
                CalcId();
            }
		}

        public int Type
		{
			get
			{
				return _type;
			}
		    set
		    {
		        _type = value;
                CalcId();
		    }
		}
		#endregion

        private void CalcId()
        {
            CalcId(Task, Type);
        }

        private void CalcId(int task, int type)
        {
            // The task occupies bits 16 and up, and the type the low 16 bits. For example task
            // 0x05 and type 0x45 give 0x050045, which is 327749. A type of 0x10000 or more
            // overlaps into the task bits.
            Id = (task << 16) + type;
        }

        /// <summary>
        /// This uses the base band, from 1 to 2147483637, because LogMessage declares no band
        /// constants of its own.
        /// </summary>
        public override bool AllowedToAddToMSMQ(int threshold)
        {
            return AllowedToAddToMSMQ(threshold, MinMessageId, MaxMessageId);
        }
	}
}
