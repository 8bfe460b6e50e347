namespace Lanbevel.Communication.Connection
{
    using System;

    /// <summary>
    /// Event data of the <see cref="ConnectionBase.ConnectionStateChanged"/> event.
    /// </summary>
    public class StateEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StateEventArgs"/> class.
        /// </summary>
        /// <param name="connectionState">The state of the connection.</param>
        public StateEventArgs(State connectionState)
        {
            // The state is set only here, because the private setter keeps it fixed after
            // construction.
            ConnectionState = connectionState;
        }

        /// <summary>
        /// Gets the connection state.
        /// </summary>
        public State ConnectionState { get; private set; }
    }
}
