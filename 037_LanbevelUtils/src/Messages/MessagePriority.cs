namespace Lanbevel.Utils.Messages
{
    /// <summary>
    /// Send priority of a message, lowest first.
    /// </summary>
    public enum MessagePriority
    {
        Low,
        Normal,
        AboveNormal
    }
}
