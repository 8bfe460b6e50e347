namespace Lanbevel.Utils.Messages
{
    /// <summary>
    /// Form of a message as MessageFactory recognised it, and the ComADAPT classes of a message.
    /// </summary>
    public enum MessageType
    {
        Empty,
        Text,
        Short,
        ShortIcx,
        Long,
        MalformedIcx,
        Acknowledged,
        Unacknowledged,
        ApplicationLevel,
        ComAdaptIn,
        ComAdaptInOut
    }
}
