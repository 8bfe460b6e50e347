using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Lanbevel.Communication.Connection;
using Lanbevel.Communication.Contract;
using Lanbevel.Utils.AppConfig;
using log4net;
using log4net.Util;
using Lanbevel.Utils.Messages;

namespace Lanbevel.Communication
{
    /// <summary>
    /// One instance serves each client session, and WCF runs that session's service calls one at a
    /// time. The internal Raise* and Close methods are not dispatched by WCF, so this does not
    /// cover them; the filter list is guarded by filterLock instead.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, ConcurrencyMode = ConcurrencyMode.Single, UseSynchronizationContext = false, IncludeExceptionDetailInFaults = true)]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Mirosoft.Usage", "CA1001", Justification = "Connection handling is done by the ComHubSingleton.")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2213:Disposable fields should be disposed", Justification = "Connection handling is done by the ComHubSingleton.")]
    public sealed class CommunicationService : IComHubV03
    {
		#region Vartiables
		private static readonly ILog Logger = LogManager.GetLogger(typeof(CommunicationService));
		private IComHubCallbackV03 callbackChannel;
		private ComHubConnection comHubConnection;
		/// <summary>
		/// Set once by Close and reset only by Disconnect. While it is true, Close does nothing and
		/// no callbacks reach the client.
		/// </summary>
		private bool closing;
		private FilterPassingOrder filterPassingOrder;
		private readonly object filterLock = new object();
		private string logId = string.Empty;
		#endregion
 
		#region Constructors
        /// <summary>
        /// Must be constructed inside a WCF operation, because OperationContext.Current is used
        /// without a null check.
        /// </summary>
        public CommunicationService()
        {
            SessionId = OperationContext.Current.SessionId;
            // The remote endpoint property is not always present. The log prefix then holds only
            // the session id, e.g. "[s1]" instead of "[s1|address:port]".
            if (OperationContext.Current.IncomingMessageProperties.ContainsKey(RemoteEndpointMessageProperty.Name))
            {
                RemoteEndpointMessageProperty remProp = OperationContext.Current.IncomingMessageProperties[RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty;
                this.logId = string.Format("[{0}|{1}:{2}]", this.SessionId, remProp?.Address, remProp?.Port);
            }
            else
            {
                this.logId = string.Format("[{0}]", this.SessionId);
            }
            Logger.DebugFormatExt("{0} creating new comhub session.", logId);
            // Captured once here; the Raise* catch blocks may replace it later.
            this.callbackChannel = OperationContext.Current.GetCallbackChannel<IComHubCallbackV03>();
            this.Filter = new List<MessageFilterItem>();

            // Closed and Faulted can both fire for one channel. The closing flag in Close keeps
            // the second call from unregistering again, and passing false leaves the callback
            // channel untouched.
            OperationContext.Current.Channel.Closed += (sender, e) =>
            {
                Logger.DebugFormatExt("{0} channel closed", logId);
                Close(false);
            };

            OperationContext.Current.Channel.Faulted += (sender, e) =>
            {
                Logger.DebugFormatExt("{0} channel faulted", logId);
                Close(false);
            };
        }
		#endregion

		#region Functions
        /// <summary>
        /// Gets the session identifier.
        /// </summary>
        /// <value>The session identifier.</value>
        internal string SessionId { get; private set; }

        /// <summary>
        /// Gets or sets the message filters of this session.
        /// </summary>
        /// <value>The message filters.</value>
        private List<MessageFilterItem> Filter { get; set; }

        /// <summary>
        /// Adds a list of filters the client is interested in.
        /// </summary>
        /// <param name="items">The filterItems.</param>
        /// <returns>The number of filter that were added.</returns>
        public int AddFilters(List<MessageFilterItem> items)
        {
            // Items already present (by MessageFilterItem equality) are skipped and not counted,
            // so the result can be lower than items.Count.
            lock (this.filterLock)
            {
                int count = 0;
                foreach(var item in items)
                {
                    count += this.AddFilter(item);
                }
                return count;
            }
        }

        /// <summary>
        /// Removes all filters.
        /// </summary>
        public void ClearFilters()
        {
            lock (this.filterLock)
            {
                // The passing order set by SetFilterOrder is kept.
                this.Filter.Clear();
            }
        }

        /// <summary>
        /// Disconnects the client and cleanup.
        /// </summary>
        public void Disconnect()
        {
            Logger.DebugFormatExt("{0} disconnect called!", logId);
            // Close unregisters this session from the hub but leaves the callback channel open.
            Close(false);
            // Mono does not end the session on this IsTerminating call, so the client keeps this session: reset it for the next UseConnection.
            this.comHubConnection = null; this.closing = false;
        }

		/// <summary>
		/// Gets the available connection names.
		/// </summary>
		/// <returns>A list of all available connections.</returns>
		public List<string> GetAvailableConnections()
        {
            // Lists the connections known to the hub, independent of this session.
            return ComHubSingleton.ListConnections();
        }

        /// <summary>
        /// Gets the state of the current connection.
        /// </summary>
        /// <returns>The state of the current connection. If there is no current connection, disconnected is returned.</returns>
        public ConnectionState GetConnectionState()
        {
            Logger.DebugFormatExt("{0} enter get connection state", logId);
            // Set only by a successful UseConnection or UseConnectionExclusive. Cleared by
            // ReleaseCurrentConnection and Disconnect.
            if (this.comHubConnection != null)
            {
                Logger.DebugFormatExt("{0} return connection state {1}", logId, this.comHubConnection.ConnectionState);
                return this.comHubConnection.ConnectionState;
            }
            Logger.DebugFormatExt("{0} return connection state disconnected", logId);
            return ConnectionState.ConnectionDisconnected;
        }

        /// <summary>
        /// Gets the current configured connection.
        /// </summary>
        /// <returns>The name of the current connection. If there is no current connection an empty string is returned.</returns>
        public string GetCurrentConnection()
        {
            if (this.comHubConnection == null)
            {
                return string.Empty;
            }
            return this.comHubConnection.ConnectionName;
        }

        /// <summary>
        /// Gets the current message filters.
        /// </summary>
        /// <returns>A list of the defined message filters.</returns>
        public List<MessageFilterItem> GetCurrentFilters()
        {
            return this.Filter;
        }

        /// <summary>
        /// Removes a list of filters the client is interested in.
        /// </summary>
        /// <param name="items">The filterItems.</param>
        /// <returns>The number of filter that were removed.</returns>
        public int RemoveFilters(List<MessageFilterItem> items)
        {
            lock (this.filterLock)
            {
                int count = 0;
                foreach (var item in items)
                {
                    count += this.RemoveFilter(item);
                }

                return count;
            }
        }

        /// <summary>
        /// Sends the message to the connection tunnel.
        /// </summary>
        /// <param name="message">The message.</param>
        public void SendMessage(Lanbevel.Utils.Messages.Message message)
        {
            // Without a selected connection the message is dropped and nothing is reported.
            comHubConnection?.Send(message);
        }

        /// <summary>
        /// Sends the message to the serial connection queue.
        /// </summary>
        /// <param name="message">The message to be queued.</param>
        public void SendString(string message)
        {
            comHubConnection?.Send(message);
        }

        /// <summary>
        /// Sets the filter passing order.
        /// </summary>
        /// <param name="order">The order.</param>
        public void SetFilterOrder(FilterPassingOrder order)
        {
            lock (this.filterLock)
            {
                // Takes effect for the next RaiseDataReceived; the lock keeps it from changing
                // during a filter evaluation.
                this.filterPassingOrder = order;
            }
        }

        /// <summary>
        /// Selects the currently used connection.
        /// </summary>
        /// <param name="connectionName">The name of the connection.</param>
        public bool UseConnection(string connectionName)
        {
            var securityContext = ServiceSecurityContext.Current;
            if (securityContext != null)
            {
                var authorization = securityContext.AuthorizationContext;
            }
            // A session holds at most one connection. Asking again for the same name returns true
            // without registering again. A different name returns false and keeps the current one;
            // the comparison is case-sensitive.
            if(this.comHubConnection != null)
            {
                return this.comHubConnection.ConnectionName.Equals(connectionName);
            }
            
            try
            {
                // An ArgumentOutOfRangeException from registration is logged and reported as
                // false. Other exceptions reach the client as faults, with details because
                // IncludeExceptionDetailInFaults is set.
                this.comHubConnection = ComHubSingleton.Instance.RegisterSession(this, connectionName);

            } catch(ArgumentOutOfRangeException ex)
            {
                Logger.WarnFormat("{0} registration exception: {1}", logId, ex.Message);
            }
            Logger.DebugFormatExt("{0} returning connection result: {1}", logId, this.comHubConnection != null);
            return this.comHubConnection != null;
        }

		/// <summary>
		/// Uses the connection exclusive.
		/// </summary>
		/// <param name="connectionName">Name of the connection.</param>
		public bool UseConnectionExclusive(string connectionName)
		{
			if (this.comHubConnection != null)
			{
				return this.comHubConnection.ConnectionName.Equals(connectionName);
			}

			try
			{
				// Same rules as UseConnection, but registers with the exclusive flag set.
				this.comHubConnection = ComHubSingleton.Instance.RegisterSession(this, connectionName, true);
			}
			catch (ArgumentOutOfRangeException ex)
			{
				Logger.WarnFormat("{0} registration exception: {1}", logId, ex.Message);
			}
			Logger.DebugFormatExt("{0} returning exclusive connection result: {1}", logId, this.comHubConnection != null);

			return this.comHubConnection != null;
		}

        /// <summary>
        /// Close the session and do some cleanup. At the end the session is disposed.
        /// </summary>
        /// <param name="closeCallback">if set to <c>true</c> the callback channel should be closed.</param>
        internal void Close(bool closeCallback)
        {
            Logger.InfoFormatExt("I0001: {0} Dispose called", logId);
            // Close can run from Disconnect, Closed and Faulted for the same session; only the
            // first call does any work.
            if (this.closing)
            {
                Logger.InfoFormatExt("I0003: {0} Dispose canceled", logId);
                return;
            }

            this.closing = true;
            // Unregisters only when the hub connection still has an underlying Connection.
            if (this.comHubConnection != null && this.comHubConnection.Connection != null)
            {
                ComHubSingleton.Instance.UnregisterSession(this, this.comHubConnection.ConnectionName);
            }
            
            // Closes the callback channel only when asked and only while it is Opened, since
            // closing a faulted WCF channel throws.
            if (closeCallback && this.callbackChannel != null && ((IContextChannel) this.callbackChannel).State == CommunicationState.Opened)
            {
                ((IContextChannel)this.callbackChannel).Close();
            }

            Logger.DebugFormatExt("I0002: {0} disposing session", logId);
        }

        /// <summary>
        /// Raises the connection state changed event.
        /// </summary>
        /// <param name="connectionState">The connection state.</param>
        [System.Diagnostics.DebuggerStepThrough]
        internal void RaiseConnectionStateChanged(ConnectionState connectionState)
        {
            try
            {
                // No callbacks are made once the session is closing.
                if (this.closing)
                {
                    return;
                }

                if (this.callbackChannel != null && ((IContextChannel)this.callbackChannel).State == CommunicationState.Opened)
                {
                    this.callbackChannel.OnConnectionStateChanged(connectionState);
                }
            }
            catch
            {
                // Callback failures are swallowed. OperationContext.Current is non-null only on a
                // WCF call thread; from any other thread the old channel is kept.
                if (OperationContext.Current != null)
                {
                    this.callbackChannel = OperationContext.Current.GetCallbackChannel<IComHubCallbackV03>();
                }

                Logger.DebugFormatExt("new callback cannel3: {0}", this.callbackChannel != null);
            }
        }

        /// <summary>
        /// Raises the data received event.
        /// </summary>
        /// <param name="dataReceived">The message.</param>
        internal void RaiseDataReceived(DataReceived dataReceived)
        {
            // ProcessWhitelistFirst delivers a message if any Allow filter matches it, otherwise
            // unless a Deny filter matches; with no filters everything passes.
            // ProcessBlacklistFirst drops it on any Deny match and ignores Allow filters. Example:
            // with Allow A and Deny A both matching, whitelist-first delivers and blacklist-first
            // drops. Any other order value delivers nothing. The callback runs while filterLock is
            // held.
            lock (this.filterLock)
            {
                switch (this.filterPassingOrder)
                {
                    case FilterPassingOrder.ProcessWhitelistFirst:
                        var whitelistFilters = this.Filter.FindAll(x => x.IsMatch(dataReceived.Message) && x.FilterPassingType == MessageFilterItem.Passing.Allow);
                        if (whitelistFilters.Count > 0)
                        {
                            RaiseDataReceivedInternal(dataReceived);
                            return;
                        }
                        
                        var blackListFilters = this.Filter.FindAll(x => x.IsMatch(dataReceived.Message) && x.FilterPassingType == MessageFilterItem.Passing.Deny);
                        if (blackListFilters.Count == 0)
                        {
                            RaiseDataReceivedInternal(dataReceived);
                        }

                        break;
                    case FilterPassingOrder.ProcessBlacklistFirst:
                        var blackListFilters2 = this.Filter.FindAll(x => x.IsMatch(dataReceived.Message) && x.FilterPassingType == MessageFilterItem.Passing.Deny);
                        if (blackListFilters2.Count > 0)
                        {
                            return;
                        }
                        else
                        {
                            RaiseDataReceivedInternal(dataReceived);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Releases the current connection.
        /// </summary>
        internal void ReleaseCurrentConnection()
        {
            // Only drops the reference; nothing is unregistered from the hub here.
            this.comHubConnection = null;
        }

        #region Helper Methods

        private int AddFilter(MessageFilterItem item)
        {
            // Contains relies on MessageFilterItem equality, so equal items are stored at most
            // once.
            if (!this.Filter.Contains(item))
            {
                Logger.InfoFormatExt("Filter added: {0}", item.ToString());
                this.Filter.Add(item);
                return 1;
            }

            Logger.InfoFormatExt("Filter [{0}] already set.", item.ToString());
            return 0;
        }

        private void RaiseDataReceivedInternal(DataReceived dataReceived)
        {
            try
            {
                if (this.closing)
                {
                    return;
                }

                if (this.callbackChannel != null && ((IContextChannel)this.callbackChannel).State == CommunicationState.Opened)
                {
                    // The debug lines around the call show whether the client callback returned.
                    if (Logger.IsDebugEnabled)
                    {
                        Logger.DebugFormat("raise data rec 1");
                        this.callbackChannel.OnDataReceived(dataReceived);
                        Logger.DebugFormat("raise data rec 2");
                    }
                    else
                    { 
                        this.callbackChannel.OnDataReceived(dataReceived);
                    }
                }
            }
            catch
            {
                if (OperationContext.Current != null)
                {
                    this.callbackChannel = OperationContext.Current.GetCallbackChannel<IComHubCallbackV03>();
                }
                Logger.DebugFormatExt("new callback cannel4: {0}", this.callbackChannel != null);
            }

        }

        private int RemoveFilter(MessageFilterItem item)
        {
            // AddFilter never stores duplicates, so removing the first equal item removes the
            // filter completely.
            if (this.Filter.Contains(item))
            {
                Logger.InfoFormatExt("removing Filter: {0}", item.ToString());
                this.Filter.Remove(item);
                return 1;
            }

            Logger.InfoFormatExt("Filter [{0}] not found.", item.ToString());
            return 0;
        }
        #endregion

        #endregion
    }
}
