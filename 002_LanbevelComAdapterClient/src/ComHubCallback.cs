namespace Lanbevel.ComAdapter.Client
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using Lanbevel.Communication.Contract;
    using Lanbevel.Utils.Misc;
    using log4net;
    using log4net.Util;

    /// <summary>
    /// Wrapper class for IComHubCallback service
    /// Main task for this class is to subscribe data from IComHubCallback
    /// and spread this data to ComAdapterClient class through events
    /// </summary>
    [CallbackBehavior(
        ConcurrencyMode = ConcurrencyMode.Single,
        UseSynchronizationContext = false)]
    internal class ComHubCallback : IComHubCallbackV03
    {
        private static readonly object DataLockObject = new object();

        private static readonly object StateLockObject = new object();

        private static readonly ILog Logger = LogManager.GetLogger(typeof(ComHubCallback));

        /// <summary>
        /// Fired when configuration was changed
        /// </summary>
        public event EventHandler<DataEventArgs<List<string>>> ConfigurationChanged;

        /// <summary>
        /// Fired when connection state changed
        /// </summary>
        public event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;

        /// <summary>
        /// Fired when data received
        /// </summary>
        public event EventHandler<DataReceivedEventArgs> DataReceived;

        /// <summary>
        /// The on challenge failed.
        /// </summary>
        public void OnChallengeFailed()
        {
            // The hub calling this makes the callback throw, and that error is returned to the
            // hub.
            throw new NotSupportedException();
        }

        /// <summary>
        /// The on changed callback.
        /// </summary>
        /// <param name="connectionNames">The connection names.</param>
        public void OnConfigurationChanged(List<string> connectionNames)
        {
            // Configuration and state callbacks share one lock, so they are forwarded one at a
            // time in arrival order. Data uses a separate lock.
            lock (StateLockObject)
            {
                if (Logger.IsDebugEnabled)
                {
                    // A null list throws here when debug logging is enabled.
                    Logger.DebugFormat("Configuration changed --> {0}", string.Join(", ", connectionNames.ToArray()));
                }

                this.OnConfigurationChanged(new DataEventArgs<List<string>>(connectionNames));
            }
        }

        /// <summary>
        /// The on state changed callback.
        /// </summary>
        /// <param name="connectionState">The connection state. </param>
        public void OnConnectionStateChanged(ConnectionState connectionState)
        {
            lock (StateLockObject)
            {
                Logger.DebugFormatExt("ConnectionState changed --> {0}", connectionState);

                this.OnConnectionStateChanged(new ConnectionStateChangedEventArgs(connectionState));
            }
        }

        /// <summary>
        /// The callback for data receive
        /// </summary>
        /// <param name="data">The data received. </param>
        public void OnDataReceived(DataReceived data)
        {
            lock (DataLockObject)
            {
                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("Data received --> |{0}|", data.Message);
                }

                this.OnDataReceived(new DataReceivedEventArgs(data));
            }
        }

        /// <summary>
        /// Fires the ConfigurationChanged event
        /// </summary>
        /// <param name="e">The event arguments</param>
        protected virtual void OnConfigurationChanged(DataEventArgs<List<string>> e)
        {
            var handler = ConfigurationChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Fires the ConnectionStateChanged event
        /// </summary>
        /// <param name="e">The event arguments</param>
        protected virtual void OnConnectionStateChanged(ConnectionStateChangedEventArgs e)
        {
            var handler = ConnectionStateChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Fires the DataReceived event
        /// </summary>
        /// <param name="e">The event arguments</param>
        protected virtual void OnDataReceived(DataReceivedEventArgs e)
        {
            var handler = DataReceived;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
