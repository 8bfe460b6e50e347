/*
 * Numbered codes for terminate, send data, checksum and wait events.
 */
namespace Lanbevel.Communication.ProtocolLayer
{
    enum EventTypeComAdapter
    {
        Terminate = 0,
        SendData = 1,
        Checksum = 2,
        Wait = 3,
    }
}
