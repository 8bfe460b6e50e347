#region Using Directives

#region .NET

using System;
using System.ComponentModel;
using System.Security;
using System.Diagnostics;

#endregion

#region Solution

#endregion

#region Other

using log4net;
using log4net.Util;

#endregion

#region Aliases

#endregion
#endregion

namespace Lanbevel.Utils.EventLog
{
	/// <summary>
	/// Event data for EventLogFull: the log, the source and the entry that could not be written, so
	/// a subscriber can store or resend it elsewhere.
	/// </summary>
	public class EventLogFullEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="EventLogFullEventArgs"/> class.
		/// </summary>
		/// <param name="logName">Name of the log.</param>
		/// <param name="applicationName">Name of the application.</param>
		/// <param name="message">The message.</param>
		/// <param name="entryType">Type of the entry.</param>
		public EventLogFullEventArgs(string logName, string applicationName, string message, EventLogEntryType entryType)
		{
			LogName = logName;
			ApplicationName = applicationName;
			Message = message;
			EntryType = entryType;
		}
		
		/// <summary>
		/// Gets the name of the log.
		/// </summary>
		/// <value>
		/// The name of the log.
		/// </value>
		public string LogName
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the name of the application.
		/// </summary>
		/// <value>
		/// The name of the application.
		/// </value>
		public string ApplicationName
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the message.
		/// </summary>
		/// <value>
		/// The message.
		/// </value>
		public string Message
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the type of the entry.
		/// </summary>
		/// <value>
		/// The type of the entry.
		/// </value>
		public EventLogEntryType EntryType
		{
			get;
			private set;
		}
	}

	/// <summary>
	/// Class to write messages to the Windows Event Log.
	/// </summary>
	public static class EventLogWriter
	{
		private static readonly ILog Logger = log4net.LogManager.GetLogger(typeof(EventLogWriter));

		#region · (Events) Event ·

		/// <summary>
		/// Raised instead of throwing when the event log reports it is full. Handlers run
		/// synchronously on the writing thread with a null sender.
		/// </summary>
		public static event EventHandler<EventLogFullEventArgs> EventLogFull;
		#endregion

		#region · (Static) Methods ·

		/// <summary>
		/// Writes to application log.
		/// </summary>
		/// <param name="appName">Name of the application.</param>
		/// <param name="message">The message.</param>
		public static void WriteToApplicationLog(string appName, string message, bool rethrowException = true)
		{
			WriteToLog(appName, message, EventLogEntryType.Information, rethrowException);
		}

		/// <summary>
		/// Writes to application log.
		/// </summary>
		/// <param name="appName">Name of the application.</param>
		/// <param name="message">The message.</param>
		public static void WriteToApplicationLogError(string appName, string message, bool rethrowException = true)
		{
			WriteToLog(appName, message, EventLogEntryType.Error, rethrowException);
		}

		/// <summary>
		/// Writes to application log.
		/// </summary>
		/// <param name="appName">Name of the application.</param>
		/// <param name="message">The message.</param>
		public static void WriteToApplicationLogWarning(string appName, string message, bool rethrowException = true)
		{
			WriteToLog(appName, message, EventLogEntryType.Warning, rethrowException);
		}
		#endregion

		#region · (Private) Methods ·

		/// <summary>
		/// Writes to log.
		/// </summary>
		/// <param name="appName">Name of the application.</param>
		/// <param name="message">The message.</param>
		/// <param name="entryType">Type of the entry.</param>
		private static void WriteToLog(string appName, string message, EventLogEntryType entryType, bool rethrowException = true)
		{
			// Only Win32Exception and SecurityException are handled here. Any other exception type
			// always reaches the caller, whatever rethrowException says.
			try
			{
				// appName is passed as the event source. The event args below always name the
				// Application log.
				System.Diagnostics.EventLog.WriteEntry(appName, message, entryType);
			}
			catch (Win32Exception wex)
			{
				Logger.WarnExt("W0401: Error while writing to event log", wex);

				// Error 1502 (marked FileFull) never rethrows, even when rethrowException is true.
				// The entry is dropped and subscribers are notified instead.
				if (wex.NativeErrorCode == 1502) //FileFull
				{
					OnEventLogFull(new EventLogFullEventArgs("Application", appName, message, entryType));
				}
				else if (rethrowException)
					throw;
			}
			catch (SecurityException se)
			{
				Logger.Error(string.Format("Error writing to <{0}> message: {1}", appName, message), se);

				if (rethrowException)
					throw;
			}
		}

		/// <summary>
		/// Raises the <see cref="E:EventLogFull"/> event.
		/// </summary>
		/// <param name="ea">The <see cref="Lanbevel.Utils.EventLog.EventLogFullEventArgs"/> instance containing the event data.</param>
		private static void OnEventLogFull(EventLogFullEventArgs ea)
		{
			// Copying the delegate first means an unsubscribe between the null check and the call
			// cannot leave a null handler to invoke.
			var handler = EventLogFull;
			if (handler != null)
				handler(null, ea);
		}
		#endregion
	}
}
