/*
 * Enumerations naming the kind of adapter event and whether data travels inbound or outbound.
 */
namespace Lanbevel.Communication.Connection
{
    using Lanbevel.Utils.Misc;
    using log4net;

    public enum AdapterEventType
    {
        Terminate,
        Data,
        Validation
    }

    public enum Direction
    {
        Receive,
        Send
    }
}
