namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// The source of a SendRecCommand
    /// </summary>
    public enum CommandSource
    {
        IntercomServer,
        Block,
        IS = IntercomServer
    }

    /// <summary>
    /// The destination of a SendRecCommand
    /// </summary>
    public enum CommandDestination
    {
        File,
        Network,
        Storage = File
    }
}
