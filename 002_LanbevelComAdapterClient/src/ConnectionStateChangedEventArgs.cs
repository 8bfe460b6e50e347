namespace Lanbevel.ComAdapter.Client
{
    using System;
    using Lanbevel.Communication.Contract;

    /// <summary>
    /// Connection state changed event args class.
    /// </summary>
    public class ConnectionStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionStateChangedEventArgs"/> class.
        /// </summary>
        /// <param name="state">Current connection state.</param>
        public ConnectionStateChangedEventArgs(ConnectionState state)
        {
            // Validate incoming data
            if (!Enum.IsDefined(typeof(ConnectionState), state))
            {
                // Rejects integer values cast to the enum that have no named member.
                throw new ArgumentException(string.Format("{0} is not a valid ConnectionState value", state), "state");
            }

            this.State = state;
        }

        /// <summary>
        /// Gets a current connection state.
        /// </summary>
        public ConnectionState State { get; private set; }
    }
}
