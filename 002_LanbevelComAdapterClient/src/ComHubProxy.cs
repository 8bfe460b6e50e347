namespace Lanbevel.ComAdapter.Client
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using Lanbevel.Communication.Contract;
    using Lanbevel.Utils.Messages;
    using Lanbevel.Utils.Misc;
    using Lanbevel.Utils.ServiceModel;
    using log4net;
    using log4net.Util;

    /// <summary>
    /// Proxy class for IComHub service.
    /// Main task for this class is to send request and some commands to IComHub 
    /// and listen response from IComHub station through this proxy.
    /// </summary>
    internal class ComHubProxy : WcfCallbackClientBase<IComHubV03, IComHubCallbackV03>, IComHubV03
    {
        /// <summary>
        /// Every public call catches or routes its errors to the log and returns a fallback value
        /// instead of throwing. Callers cannot tell a failure from a real result.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ComHubProxy));

        private readonly string endpointName;

        /// <summary>
        /// The last value sent on CommunicationStateChanged. It starts false, so the first Closed
        /// state is not reported.
        /// </summary>
        private bool lastState = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="ComHubProxy"/> class.
        /// Initialize communication by interface type IComHub.
        /// </summary>
        /// <param name="callbackInstance">Callback instance.</param>
        /// <param name="endpointName">The endpoint name.</param>
        public ComHubProxy(IComHubCallbackV03 callbackInstance, string endpointName)
            : base(callbackInstance)
        {
            this.endpointName = endpointName;
            base.CommunicationStateChanged += this.OnCommunicationStateChanged;
        }

        /// <summary>
        /// CommunicationStateChanged event passes throw this proxy. 
        /// It allow a listener to know if communication existing and can be used for data sending.
        /// </summary>
        public event EventHandler<DataEventArgs<bool>> CommunicationStateChanged;

        /// <summary>
        /// Gets proxy from base class and cast it to IComHubV03 type
        /// </summary>
        private IComHubV03 Client
        {
            get
            {
                // Null if the channel is not of the contract type. Only Disconnect checks for that
                // case.
                return this.ContextChannel as IComHubV03;
            }
        }

        /// <summary>
        /// Add filter item to list of connection filters. 
        /// </summary>
        /// <param name="filters">Filters define what messages connection will send to listener.</param>
        /// <returns>Number of actual current filters for connection</returns>
        public int AddFilters(List<MessageFilterItem> filters)
        {
            try
            {
                return this.Client.AddFilters(filters);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                return -1;
            }
        }

        /// <summary>
        /// Delete all filter items for connection
        /// </summary>
        public void ClearFilters()
        {
            try
            {
                this.Client.ClearFilters();
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
            }
        }

        /// <summary>
        /// Disconnects proxy from listen all data from Client station.
        /// </summary>
        public void Disconnect()
        {
            if (this.CheckIsClientAvailable())
            {
                // The first argument is passed as null. Errors are only logged.
                this.Client.Disconnect(null, ex => Logger.Error(ex.Message));
            }
        }

        /// <summary>
        /// Gets all configured connection names.
        /// </summary>
        /// <returns>List of names</returns>
        public List<string> GetAvailableConnections()
        {
            List<string> connections = null;
            // The result is filled in through the success callback. It stays null if the call
            // fails.
            this.Client.GetAvailableConnections(cs => connections = cs, ex => Logger.Error(ex.Message));
            return connections;
        }

        /// <summary>
        /// Retrieves the current connection state.
        /// </summary>
        /// <returns>Current connection state.</returns>
        public ConnectionState GetConnectionState()
        {
            return this.GetConnectionState(true);
        }

        /// <summary>
        /// Gets the current connection corresponding to this client session.
        /// </summary>
        /// <returns>Name of the current connection</returns>
        public string GetCurrentConnection()
        {
            string connection = null;
            this.Client.GetCurrentConnection(c => connection = c, ex => Logger.Error(ex.Message));
            return connection;
        }

        /// <summary>
        /// Returns list of filters for current connection.
        /// </summary>
        /// <returns>List of filters for connection</returns>
        public List<MessageFilterItem> GetCurrentFilters()
        {
            try
            {
                return this.Client.GetCurrentFilters();
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                // On failure this returns an empty list, unlike the -1 returned by AddFilters and
                // RemoveFilters.
                return new List<MessageFilterItem>();
            }
        }

        /// <summary>
        /// Delete filter by key
        /// </summary>
        /// <param name="filters">Key for removing filter</param>
        /// <returns>Number of actual current filters for connection</returns>
        public int RemoveFilters(List<MessageFilterItem> filters)
        {
            try
            {
                return this.Client.RemoveFilters(filters);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                return -1;
            }
        }

        /// <summary>
        /// Send a message to current connection
        /// </summary>
        /// <param name="message">The message struct</param>
        public void SendMessage(Message message)
        {
            try
            {
                this.Client.SendMessage(message);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
            }
        }

        /// <summary>
        /// Send a message to current connection
        /// </summary>
        /// <param name="message">The message to be sent</param>
        public void SendString(string message)
        {
            try
            {
                this.Client.SendString(message);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
            }
        }

        /// <summary>
        /// Sets the filter order.
        /// </summary>
        /// <param name="order">The order.</param>
        public void SetFilterOrder(FilterPassingOrder order)
        {
            try
            {
                this.Client.SetFilterOrder(order);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
            }
        }

        /// <summary>
        /// Attempts to use the named connection.
        /// </summary>
        /// <param name="connectionName">Name of connection.</param>
        /// <returns>True if the requested named connection was already opened by the server or was successfully opened by the
        /// server in response to this request, otherwise returns false.</returns>
        public bool UseConnection(string connectionName)
        {
            bool result = false;
            // If the call fails, the default false is returned, which is indistinguishable from a
            // refusal.
            this.Client.UseConnection(connectionName, r => result = r, ex => Logger.Error(ex.Message));
            return result;
        }

        /// <summary>
        /// Attempts to use the named connection in exclusive.
        /// </summary>
        /// <param name="connectionName">The name of connection.</param>
        /// <returns>true if the requested connection was already opened by the server or was successfully opened by the
        /// server in response to this request; false otherwise</returns>
        public bool UseConnectionExclusive(string connectionName)
        {
            bool result = false;
            this.Client.UseConnectionExclusive(connectionName, r => result = r, ex => Logger.Error(ex.Message));
            return result;
        }

        protected override ChannelFactory<IComHubV03> CreateFactory()
        {
            // Uses the endpoint name chosen by the client, either the TCP endpoint or the internal
            // named-pipe endpoint.
            return new CustomDuplexClientChannelFactory<IComHubV03, ServiceModelSectionProvider>(new InstanceContext(Callback), endpointName);
        }

        private bool CheckIsClientAvailable()
        {
            var retValue = true;
            if (this.Client == null)
            {
                Logger.Warn("IComHubV03 client is null");
                retValue = false;
            }

            return retValue;
        }

        private ConnectionState GetConnectionState(bool connectionStateFromServer)
        {
            try
            {
                // Only an Opened channel asks the server. Every other channel state is mapped
                // locally.
                switch (State)
                {
                    case CommunicationState.Opened:
                        {
                            if (connectionStateFromServer)
                            {
                                var state = ConnectionState.Disconnected;
                                this.Client.GetConnectionState(s => state = s, ex => Logger.Error(ex.Message));
                                return state;
                            }
                            else
                            {
                                return ConnectionState.Connected;
                            }
                        }
                    case CommunicationState.Created:
                    case CommunicationState.Opening:
                        {
                            return ConnectionState.Connecting;
                        }
                    case CommunicationState.Closing:
                        {
                            return ConnectionState.Disconnecting;
                        }
                    default:
                        {
                            return ConnectionState.Disconnected;
                        }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                return ConnectionState.Disconnected;
            }
        }

        /// <summary>
        /// Reduces channel states to opened or not opened and raises the event only on a change.
        /// Opening then Opened reports once.
        /// </summary>
        private void OnCommunicationStateChanged(object sender, CommunicationStateChangedEventArgs e)
        {
            var handler = this.CommunicationStateChanged;

            var state = e.State == CommunicationState.Opened;

            Logger.DebugFormatExt("last:{0} new:{1}", this.lastState, state);

            // With no subscriber, lastState is not updated, so the first change after subscribing
            // is still reported.
            if (handler != null && this.lastState != state)
            {
                var args = new DataEventArgs<bool>(state);
                this.lastState = state;
                handler.Invoke(this, args);
            }
        }
    }
}
