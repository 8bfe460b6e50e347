using Lanbevel.Communication.MessageLayer;

namespace Lanbevel.Communication.InterfaceFilesInterface
{
    /// <summary>
    ///     The event handler, when an event is thrown
    /// </summary>
    /// <param name="receive">The Receive object</param>
    public delegate void ReceiveMsgEventHandler(IDataReceived receive);
}
