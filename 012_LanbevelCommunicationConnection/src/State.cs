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
        Disposing
    }
}
