namespace Lanbevel.Communication.Connection
{
    /// <summary>
    /// Connection lifecycle states passed in StateEventArgs.
    /// </summary>
    public enum State
    {
        Connecting,
        WaitingForConnection,
        Connected,
        Reconnecting,
        Disconnecting,
        Disconnected,
        Faulted,
        Disposing,
        // names used by the hub connection (006 ComHubConnection) for the states above
        Opening = Connecting,
        Open = Connected,
        Closing = Disconnecting,
        Closed = Disconnected,
        Disposed = Disposing
    }
}
