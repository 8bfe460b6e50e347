/*
 * Forwards every configuration contract call to the hub through a WCF duplex channel. Each call
 * goes through Call, which invokes it on the current channel and, on any exception, logs the
 * message and returns a fallback; void operations return a dummy value only so that they can use
 * it. The configuration text is zipped before it is sent and unzipped after it is received. The
 * base channel's state changes are reduced to an opened or not-opened flag that is raised only
 * when it changes. ComHubConfigCallback receives the hub's notifications and raises them as
 * events.
 */
namespace Lanbevel.Communication.Proxy.ComHubConfig
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using Lanbevel.Common.Contracts;
    using Lanbevel.Communication.Configuration.Editor;
    using Lanbevel.Communication.Contract;
    using Lanbevel.ISQuery;
    using Lanbevel.Utils.ExtensionMethods;
    using Lanbevel.Utils.Log;
    using Lanbevel.Utils.Misc;
    using Lanbevel.Utils.ServiceModel;
    using log4net;

    /// <summary>
    /// Proxy of the hub's configuration service (IComHubConfigV03), built like ComHubProxy: calls
    /// log their errors and return a fallback value. The configuration text is zipped on the wire.
    /// </summary>
    public class ComHubConfigProxy : WcfCallbackClientBase<IComHubConfigV03, IComHubConfigCallbackV03>, IComHubConfigV03
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ComHubConfigProxy));

        private readonly string endpointName;

        /// <summary>
        /// Starts false, so the first event is only raised once the channel opens.
        /// </summary>
        private bool lastState;

        public ComHubConfigProxy(IComHubConfigCallbackV03 callbackInstance, string endpointName)
            : base(callbackInstance)
        {
            this.endpointName = endpointName;
            // The base class's event is handled here and passed on as a bool through the new event
            // of the same name.
            base.CommunicationStateChanged += this.OnCommunicationStateChanged;
        }

        /// <summary>Raised when the channel becomes opened (true) or stops being opened (false).</summary>
        public new event EventHandler<DataEventArgs<bool>> CommunicationStateChanged;

        /// <summary>
        /// When the context channel is not of the contract type this is null, and the resulting
        /// NullReferenceException ends in Call's fallback.
        /// </summary>
        private IComHubConfigV03 Client => this.ContextChannel as IComHubConfigV03;

        /// <summary>
        /// Each failure returns a new empty list, so callers can enumerate the result without a
        /// null check.
        /// </summary>
        public List<string> GetAvailableComPorts() => this.Call(c => c.GetAvailableComPorts(), new List<string>());

        public List<string> GetAvailableIPAddresses() => this.Call(c => c.GetAvailableIPAddresses(), new List<string>());

        public bool IsUsed(string connectionName) => this.Call(c => c.IsUsed(connectionName), false);

        /// <summary>
        /// An error while unzipping is caught as well and gives null.
        /// </summary>
        public string GetConfiguration() => this.Call(c => c.GetConfiguration().UnZip(), null);

        /// <summary>
        /// An unreachable hub is reported as a disconnected connection.
        /// </summary>
        public ConnectionState GetConnectionState(string connectionName) => this.Call(c => c.GetConnectionState(connectionName), ConnectionState.ConnectionDisconnected);

        /// <summary>
        /// Errors are only logged, so the caller of a void operation is not told that it failed.
        /// </summary>
        public void SetConfiguration(string configuration) => this.Call(c => { c.SetConfiguration(configuration.Zip()); return true; }, false);

        public bool TestConnection(string serializedConnection, ConnectionType type) => this.Call(c => c.TestConnection(serializedConnection, type), false);

        public void LogToReporter(ILogMessage message) => this.Call(c => { c.LogToReporter(message); return true; }, false);

        public string GetFreeComPort() => this.Call(c => c.GetFreeComPort(), null);

        public bool CheckFreeIPAddress(NetDevice curNetDevice, string address) => this.Call(c => c.CheckFreeIPAddress(curNetDevice, address), false);

        public void FindFreeIPAddress(NetDevice curNetDevice) => this.Call(c => { c.FindFreeIPAddress(curNetDevice); return true; }, false);

        public IList<NetDevice> GetNetworkDevices() => this.Call(c => c.GetNetworkDevices(), new List<NetDevice>());

        public void QueryIntercomServers(NetDevice curNetDevice) => this.Call(c => { c.QueryIntercomServers(curNetDevice); return true; }, false);

        public bool SetTunnelIPAddress(NetDevice curNetDevice, IPServerDetail server, string address) => this.Call(c => c.SetTunnelIPAddress(curNetDevice, server, address), false);

        public void WriteChangedProperties(NetDevice curNetDevice, IDictionary<IPServerDetail, IDictionary<QueryProperties, string>> propertyList) => this.Call(c => { c.WriteChangedProperties(curNetDevice, propertyList); return true; }, false);

        protected override ChannelFactory<IComHubConfigV03> CreateFactory()
        {
            // The InstanceContext wraps Callback, so notifications from the hub reach the callback
            // object. The known types are applied to the contract before the factory is used.
            var factory = new CustomDuplexClientChannelFactory<IComHubConfigV03, ServiceModelSectionProvider>(new InstanceContext(Callback), endpointName);
            OperationKnownTypesBehavior.ApplyTo(factory.Endpoint.Contract);
            return factory;
        }

        private T Call<T>(Func<IComHubConfigV03, T> call, T fallback)
        {
            try
            {
                return call(this.Client);
            }
            catch (Exception ex)
            {
                // Only the message is logged, not the stack trace.
                Logger.Error(ex.Message);
                return fallback;
            }
        }

        private void OnCommunicationStateChanged(object sender, CommunicationStateChangedEventArgs e)
        {
            // Every state other than Opened, such as Opening, Closed or Faulted, counts as false.
            var state = e.State == CommunicationState.Opened;
            var handler = this.CommunicationStateChanged;
            // lastState only changes while there is a subscriber. A change that happens with no
            // handler attached is not recorded, so it is raised on the next matching state change
            // instead.
            if (handler != null && this.lastState != state)
            {
                this.lastState = state;
                handler(this, new DataEventArgs<bool>(state));
            }
        }
    }

    /// <summary>
    /// Callback of the configuration service: passes the hub's notifications on as events.
    /// </summary>
    [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    public class ComHubConfigCallback : IComHubConfigCallbackV03
    {
        /// <summary>
        /// These events are raised on the WCF thread that delivers the callback, possibly
        /// concurrently and without the UI synchronization context, so a UI subscriber must marshal
        /// to its own thread.
        /// </summary>
        public event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;

        public event EventHandler<ConnectionUsingChangedEventArgs> ConnectionUsingChanged;

        public event EventHandler<QueryStateEventArgs> QueryState;

        public void OnConnectionStateChanged(string connectionName, ConnectionState connectionState)
        {
            // With no subscriber the notification is dropped.
            this.ConnectionStateChanged?.Invoke(this, new ConnectionStateChangedEventArgs { ConnectionName = connectionName, State = connectionState });
        }

        public void OnConnectionUsingChanged(string connectionName, bool inUse)
        {
            this.ConnectionUsingChanged?.Invoke(this, new ConnectionUsingChangedEventArgs(connectionName, inUse));
        }

        public void OnQueryState(QueryStates queryState, object value)
        {
            this.QueryState?.Invoke(this, new QueryStateEventArgs(queryState, value));
        }
    }
}
