/*
 * Failure reasons stored on received data; retries set Timeout, matches NoError.
 */
namespace Lanbevel.Communication.ProtocolLayer
{
    public enum ProtocolError
    {
        NoError,
        MessageToShort,
        WrongETXPosition,
        Checksum,
        NoSTXorACK,
        NoMessage,
        Timeout
    }
}
