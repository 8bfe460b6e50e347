using System;
using Lanbevel.Communication.Contract;

namespace Lanbevel.Communication
{
    /// <summary>
    /// Event data passed on by ConfigurationService to configuration clients as a connection name
    /// and its state.
    /// </summary>
    public class ConnectionStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the name of the connection.
        /// </summary>
        /// <value>The name of the connection.</value>
        public string ConnectionName { get; set; }

        /// <summary>
        /// Gets or sets the connection state.
        /// </summary>
        /// <value>The connection state.</value>
        public ConnectionState State { get; set; }
    }
}
