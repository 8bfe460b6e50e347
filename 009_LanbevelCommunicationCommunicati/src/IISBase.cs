/*
 * Declares what the base form gets from its service: CCT settings, a version string per server
 * number and master id, the list of online Intercom Servers, and a reconnect.
 */
namespace Lanbevel.Communication.CommunicationCCT
{
    using Lanbevel.Communication.MessageLayer;
    using Lanbevel.Utils;
    using Lanbevel.Common.DataTypes;

    public interface IISBase
    {
        ISettingsCCT SettingsCCT { get; }
        string GetSisVersionObject(IISNr isNr, uint masterId);
        IOnlineIntercomServers GetOnlineIntercomServers();
        ReconnectResponse Reconnect(IISNr isNr);

    }
}
