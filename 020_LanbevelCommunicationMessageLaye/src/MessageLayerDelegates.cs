/*
 * Handlers either take decoded values directly, such as IS and call numbers, keys or counts, or
 * follow the sender and EventArgs pattern.
 */
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    // Delegates of the message groups' events, in the form the groups raise them.

    public delegate void ISStartEventHandler(IISNr isNr);

    public delegate void ISRestartingEventHandler(IISNr isNr);

    public delegate void ISNoIcxLicenseEventHandler(IISNr isNr, IDataReceived data);

    public delegate void ISIcxLicenseRepeatMsgEventHandler(IDataReceived data);

    public delegate void ISWatchdogEventHandler(IISNr isNr, ICallNr callNr, byte groupNr);

    /// <summary>
    /// Type of IUnknownMsgs.OnReceive.
    /// </summary>
    public delegate void ReceivedEventHandler(IDataReceived data);

    /// <summary>
    /// Type of IWANMsgs.OnTunnelClosed; it passes nothing, so a handler learns only that the tunnel
    /// closed.
    /// </summary>
    public delegate void TunnelClosedEventHandler();

    /// <summary>
    /// Type of ISubscriberMsgs.OnKeyPressed and OnKeyReleased.
    /// </summary>
    public delegate void KeyEventHandler(ICallNr callNr, SubscriberKey key);

    public delegate void InputMessageEventHandler(object sender, InputMessageEventArgs e);

    /// <summary>
    /// This and the next two sender and EventArgs handlers are the types of the ISisMsgs events
    /// OnIsPossibleKeySubscriber, OnSISMasterDirectoryReceived and OnSISMasterObjectReceived.
    /// </summary>
    public delegate void IsPossibleKeySubscriberEventHandler(object sender, IsPossibleKeySubscriberEventArgs e);

    public delegate void SisMasterDirectoryReceivedEventHandler(object sender, SisMasterDirectoryReceivedEventArgs e);

    public delegate void SisMasterObjectReceivedEventHandler(object sender, SisMasterObjectReceivedEventArgs e);

    public delegate void TagReadEventHandler(IAccessCodeEventData accessCodeEventData);

    public delegate void UIDReceivedEventHandler(IAccessCode accessCode);

    public delegate void UIDSentEventHandler(int count);

    public delegate void UIDsToReceiveEventHandler(int count);

    public delegate void OnlineISsHandler(int intercomServers);

    public delegate void MonitorFunctionISHandler(IMonitorFunctionIS monitorFunctionIS);
}
