namespace Lanbevel.Utils.Log
{
    /// <summary>
    /// An entry for the reporter log.
    /// </summary>
    public interface ILogMessage
    {
        string Message { get; }

        bool AllowedToAddToMSMQ(int threshold);
    }
}
