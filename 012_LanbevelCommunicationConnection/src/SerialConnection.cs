namespace Lanbevel.Communication.Connection
{
    using System;
    using Lanbevel.Communication.Configuration;

    /// <summary>
    /// Represents a connection using serial communication
    /// </summary>
    public class SerialConnection : ConnectionBase
    {
        /// <summary>
        /// Message used to test serial port availability
        /// </summary>
        private const string PortTestMessage = "00000080C0E0F0F8";

        /// <summary>
        /// Initializes a new instance of the <see cref="SerialConnection"/> class.
        /// </summary>
        public SerialConnection()
        {
        }

        /// <summary>
        /// Connect to the endpoint (if not already open) and start connection establishment.
        /// </summary>
        public override void Open()
        {
            base.Open();

            // The test message is sent right after opening, and whether the device accepts it
            // decides the reported state.
            if (!Write(PortTestMessage))
            {
                OnConnectionStateChanged(this, new StateEventArgs(State.Disconnected));
            }
            else
            {
                // Connected is reported only after the test message is written successfully.
                OnConnectionStateChanged(this, new StateEventArgs(State.Connected));
            }
        }

        /// <summary>
        /// Closes the adapters.
        /// </summary>
        public override void Close()
        {
            // The adapter is read once into a local, so the null check and the unsubscribe use the
            // same instance.
            IAdapter adapter = this.Adapter;
            if (adapter != null)
            {
                ((SerialAdapter)adapter).ConnectionStateChanged -= OnConnectionStateChanged;
            }

            base.Close();
        }
        
        /// <summary>
        /// Create new serial adapter
        /// </summary>
        /// <returns>serial adapter</returns>
        internal override IAdapter CreateAdapter()
        {
            SerialAdapter adapter = new SerialAdapter();
            // Adapter errors are forwarded as this connection's state changes. Close removes this
            // subscription.
            adapter.ConnectionStateChanged += new EventHandler<StateEventArgs>(this.OnConnectionStateChanged);
            return adapter;
        }

        /// <summary>
        /// Create new v.24 protocol using the serial adapter
        /// </summary>
        /// <param name="adapter">serial protocol</param>
        /// <returns>v.24 serial protocol</returns>
        internal override IProtocol CreateProtocol(IAdapter adapter)
        {
            return new V24Protocol(adapter);
        }

        /// <summary>
        /// Gets the idle message interval
        /// </summary>
        /// <param name="configuration">connection configuration</param>
        /// <returns>connection idle interval</returns>
        internal override int GetIdleInterval(ConnectionElement configuration)
        {
            SerialConnectionElement settings = configuration as SerialConnectionElement;
            if (settings != null)
            {
                // Serial settings supply their own idle interval. Any other configuration type
                // uses the default.
                return settings.Protocol.Idle.Interval;
            }

            return DefaultIdleInterval;
        }

        /// <summary>
        /// Send idle message using serial connection
        /// </summary>
        /// <param name="protocol">serial protocol to use</param>
        /// <returns>true for success</returns>
        internal override bool SendIdle(IProtocol protocol)
        {
            // The idle message is the same test message used when opening, so each idle send also
            // checks that the port is reachable.
            return Write(PortTestMessage);
        }
    }
}
