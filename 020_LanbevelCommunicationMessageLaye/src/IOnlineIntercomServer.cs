using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of OnlineIntercomServer that its callers use.
    /// </summary>
    public interface IOnlineIntercomServer
    {
        bool IsOnline { get; }
        IISNr ISNr { get; }
    }
}
