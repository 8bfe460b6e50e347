using System;

namespace Lanbevel.Communication
{
    /// <summary>
    /// Event data that tells configuration clients whether the named connection is in use. Both
    /// values are set once in the constructor and are read-only afterwards.
    /// </summary>
    public class ConnectionUsingChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionUsingChangedEventArgs"/> class.
        /// </summary>
        /// <param name="connectionName">Name of the connection.</param>
        /// <param name="inUse">if set to <c>true</c> the connection is in use.</param>
        public ConnectionUsingChangedEventArgs(string connectionName, bool inUse)
        {
            ConnectionName = connectionName;
            InUse = inUse;
        }

        /// <summary>
        /// Gets the name of the connection.
        /// </summary>
        /// <value>The name of the connection.</value>
        public string ConnectionName { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the connection is in use.
        /// </summary>
        /// <value><c>true</c> if the connection is in use; otherwise, <c>false</c>.</value>
        public bool InUse { get; private set; }
    }
}
