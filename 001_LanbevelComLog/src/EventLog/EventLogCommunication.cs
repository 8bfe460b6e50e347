/*
 * Relays event-log and server-name traffic between callers and the main form through one shared
 * instance. Initialize subscribes to the form's response events. The Request methods record what
 * is being asked in currentCommunicationStatus and raise a request event for a listener to send.
 * Replies come back through the form, are decoded here and republished as OnServerName,
 * OnSystemEventsStatus, OnIcxEventsStatus or OnCommunicationError. The server name takes two
 * steps: a Gep reply stores a default name and triggers a Comment request, and that reply, or its
 * absence, decides the published name.
 */
namespace Lanbevel.ComLog.EventLog
{
    using System;

    internal class EventLogCommunication
    {
        private FormMain parentForm;
        private static EventLogCommunication instance;
        /// <summary>
        /// Records which request is in flight; on a NoResponse reply the NvRam handler reads it to
        /// choose between falling back to the default name and reporting an error.
        /// </summary>
        private CurrentCommunicationStatus currentCommunicationStatus;

        #region Event delegates

        public delegate void ServerNameEventHandler(string serverName);

        public event ServerNameEventHandler OnServerName;

        public delegate void EventsMessageEventHandler(byte[] data);

        public event EventsMessageEventHandler OnSystemEventsStatus;

        public event EventsMessageEventHandler OnIcxEventsStatus;

        public delegate void EventLogCommunicationError(LogEventCommunicationErrors error);

        public event EventLogCommunicationError OnCommunicationError;

        public delegate void RequestNvRamObjectEventHandler(NvRamObjectTypes nvRamObject, byte address);

        public event RequestNvRamObjectEventHandler OnRequestNvRamObject;

        public delegate void LogEventClassesEventHandler(LogEventClasses logEventClasse);

        public event LogEventClassesEventHandler OnRequestEventLogStatus;

        #endregion

        private EventLogCommunication()
        {
        }

        internal static EventLogCommunication Instance
        {
            // Created on first access; every later access returns the same object, so
            // subscriptions and state are shared by all users.
            get { return instance ?? (instance = new EventLogCommunication()); }
        }

        #region Public methodes

        /// <summary>
        /// Must run before any reply can arrive, because the handlers are attached to formMain
        /// here; with a null form nothing is subscribed.
        /// </summary>
        internal void Initialize(FormMain formMain)
        {
            parentForm = formMain;
            IsLegacySystem = false;

            RegisterEvents();
        }

        internal bool IsLegacySystem { get; set; }

        /// <summary>
        /// Send a messages to the Icx processor, to request some server type information, NO Ansage Gerät, ServerType and SystemName Ansage Gerät
        /// </summary>
        internal bool RequestServerTypeNameNo()
        {
            try
            {
                currentCommunicationStatus = CurrentCommunicationStatus.RequestServerType;
                // True only means the request event was raised, even if no one subscribed, not
                // that the server answered; the reply continues in OnResponseNvRamObjectHandler.
                FireOnRequestNvRamObject(NvRamObjectTypes.Gep, 0);
            	return true;
            }
            catch (Exception exception)
            {
                Logger.Error("Exception in method \"RequestServerTypeNameNo\": " + exception.ToString());
            }
            return false;
        }

		/// <summary>
		/// Request the current system events from IcxProzessor
		/// </summary>
		internal bool RequestSystemEventsStatus()
		{
			try
			{
				currentCommunicationStatus = CurrentCommunicationStatus.RequestSystemMessageStatus;
                // An exception thrown by a subscriber lands in the catch below and becomes a false
                // return.
                FireOnRequestEventLogStatus(LogEventClasses.SystemClass);
				return true;
			}
			catch (Exception exception)
			{
				Logger.Error("Exception in method \"RequestSystemEventsStatus\": " + exception.ToString());
			}
		    return false;
		}

		/// <summary>
		/// Request the current Tapi events from IcxProzessor
		/// </summary>
		internal bool RequestIcxEventsStatus()
		{
			try
			{
				currentCommunicationStatus = CurrentCommunicationStatus.RequestIcxMessageStatus;
                FireOnRequestEventLogStatus(LogEventClasses.IcxClass);
				return true;
			}
			catch (Exception exception)
			{
				Logger.Error("Exception in method \"RequestIcxEventsStatus\": " + exception.ToString());
			}
			return false;
		}

		#endregion

		/// <summary>
		/// Disopose the EventLogCommunication
		/// </summary>
		internal void Disopose()
		{
			UnRegisterEvents();
		}

		#region Private Methodes

		private void RegisterEvents()
		{
			try
			{
				if (parentForm != null)
				{
					parentForm.OnResponseNvRamObject += OnResponseNvRamObjectHandler;
					parentForm.OnResponseEventLogStatus += OnResponseEventLogStatusHandler;
				}
			}
			catch (Exception exception)
			{
				Logger.Error("Exception in method \"RegisterEvents\": " + exception.ToString());
			}
		}

		private void UnRegisterEvents()
		{
			try
			{
                if (parentForm != null)
                {
                    parentForm.OnResponseNvRamObject -= OnResponseNvRamObjectHandler;
                    parentForm.OnResponseEventLogStatus -= OnResponseEventLogStatusHandler;
                }
            }
			catch (Exception exception)
			{
				Logger.Error("Exception in method \"UnRegisterEvents\": " + exception.ToString());
			}
		}

		private void OnResponseEventLogStatusHandler(string response, LogEventClasses logEventClasses)
		{
			try
			{
				// The response text is turned into bytes before dispatch, so both subscribers
				// receive raw data; an unlisted class is only logged.
				var data = EventLogUtils.StringToByteArray(response);
				switch (logEventClasses)
				{
					case LogEventClasses.SystemClass:
						FireOnSystemEventsStatus(data);
						break;

					case LogEventClasses.IcxClass:
						FireOnIcxEventsStatus(data);
						break;

					default:
						Logger.Error("Methode \"OnResponseEventLogStatusHandler\": Response from unknown log event class!");
						break;
				}
			}
			catch (Exception exception)
			{
				Logger.Error("Exception in method \"OnResponseEventLogStatusHandler\": " + exception.ToString());
			}
		}

		private void OnResponseNvRamObjectHandler(string response, NvRamObjectTypes nvRamObjectType)
		{
			try
			{
				switch (nvRamObjectType)
				{
					case NvRamObjectTypes.Gep:
						// First step of the name chain: the default is kept so that a later
						// Comment or NoResponse reply can fall back to it.
						DefaultServerName = EventLogUtils.GetDefaultServerName(response);
						currentCommunicationStatus = CurrentCommunicationStatus.RequestServerName;
                        FireOnRequestNvRamObject(NvRamObjectTypes.Comment, 0);
						break;

					case NvRamObjectTypes.Comment:
						// DefaultServerName stays null until a Gep reply has been handled.
						string serverName = DefaultServerName;
						if (response.Length > 24)
						{
							// The name is read as hex text that starts at character 24 and ends
							// before the first "00" at or after that position; the search goes by
							// characters, not by byte pairs.
							int commentEnd = response.IndexOf("00", 24, StringComparison.Ordinal);
							// Needs at least two hex characters. Example: "414243" at index 24
							// followed by "00" gives commentEnd 30 and a six-character substring,
							// while "00" directly at 24 keeps the default.
							if (commentEnd > 25)
							{
								string serverNameHex = response.Substring(24, commentEnd - 24);
								if (serverNameHex.Length >= 2)
								{
									// An odd length, such as 5 when commentEnd is 29, is padded
									// with a trailing '0' to 6 so the text forms whole byte pairs.
									if ((serverNameHex.Length % 2) > 0)
									{
										serverNameHex += "0";
									}
									serverName = EventLogUtils.HexStringToAscii(serverNameHex);
								}
							}
						}
						FireOnServerName(serverName);
						break;

					case NvRamObjectTypes.NoResponse:
						// A missing Comment reply still yields the default name; a missing reply
						// in any other state, including an unanswered Gep request, is reported as
						// NoAnswerFromServer.
						if (currentCommunicationStatus == CurrentCommunicationStatus.RequestServerName)
						{
							FireOnServerName(DefaultServerName);
						}
						else
						{
							FireOnCommunicationError(LogEventCommunicationErrors.NoAnswerFromServer);
						}
						break;
				}
			}
			catch (Exception exception)
			{
				Logger.Error("Exception in method \"OnResponseNvRamObjectHandler\": " + exception.ToString());
			}
		}

		private void FireOnRequestNvRamObject(NvRamObjectTypes nvRamObject, byte address)
		{
            // Neither request raiser catches, so a subscriber's exception propagates to the
            // calling Request method or response handler, and that caller's catch logs it.
            if (OnRequestNvRamObject != null)
            {
                OnRequestNvRamObject(nvRamObject, address);
            }
		}

        private void FireOnRequestEventLogStatus(LogEventClasses logEventClasse)
        {
            if (OnRequestEventLogStatus != null)
            {
                OnRequestEventLogStatus(logEventClasse);
            }
        }

		internal void FireOnServerName(string serverName)
		{
			// Subscriber exceptions are logged here instead of propagating back into the response
			// handlers.
			try
			{
				if (OnServerName != null)
				{
					OnServerName(serverName);
				}
			}
			catch (Exception exception)
			{
				Logger.Error("Exception in method \"FireOnServerName\": " + exception.ToString());
			}
		}

		internal void FireOnSystemEventsStatus(byte[] data)
		{
			try
			{
				if (OnSystemEventsStatus != null)
				{
					OnSystemEventsStatus(data);
				}
			}
			catch (Exception exception)
			{
				Logger.Error("Exception in method \"FireOnSystemEventsStatus\": " + exception.ToString());
			}
		}

		internal void FireOnIcxEventsStatus(byte[] data)
		{
			try
			{
				// Resets the in-flight state to Unknown before notifying; the system-events path
				// leaves its state in place.
				currentCommunicationStatus = CurrentCommunicationStatus.Unknown;
				if (OnIcxEventsStatus != null)
				{
					OnIcxEventsStatus(data);
				}
			}
			catch (Exception exception)
			{
				Logger.Error("Exception in method \"FireOnIcxEventsStatus\": " + exception.ToString());
			}
		}

		internal void FireOnCommunicationError(LogEventCommunicationErrors error)
		{
			try
			{
				if (OnCommunicationError != null)
				{
					OnCommunicationError(error);
				}
			}
			catch (Exception exception)
			{
				Logger.Error("Exception in method \"FireOnCommunicationError\": " + exception.ToString());
			}
		}

		private string DefaultServerName { get; set; }

		#endregion

		#region Member

		private static readonly log4net.ILog Logger =
			log4net.LogManager.GetLogger("ComLOG.EventLog60");

		#endregion
	}
}
