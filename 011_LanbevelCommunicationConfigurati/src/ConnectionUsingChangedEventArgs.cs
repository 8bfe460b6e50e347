/*
 * Event data telling whether the named connection is in use; the constructor sets both values,
 * which stay publicly settable.
 */
using System;

namespace Lanbevel.Communication.Configuration.Editor
{
    public class ConnectionUsingChangedEventArgs : EventArgs
    {
        public ConnectionUsingChangedEventArgs(string connectionName, bool inUse)
        {
            ConnectionName = connectionName;
            InUse = inUse;
        }

        public string ConnectionName { get; set; }
        public bool InUse { get; set; }
    }
}
