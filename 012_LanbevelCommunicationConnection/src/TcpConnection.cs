/*
 * Specializes the base connection for TCP. It pairs a TcpAdapter with an IPProtocol and reads the
 * idle interval from the TCP protocol settings. It sends idle messages through the IP protocol and
 * manages the base class's idle timer around each attempt.
 */
namespace Lanbevel.Communication.Connection
{
    using Lanbevel.Communication.Configuration;

    public class TcpConnection : ConnectionBase
    {
///////////////////////////////////////////////////////////////////////
// Overrides from ConnectionBase                                     //
///////////////////////////////////////////////////////////////////////

        internal override IAdapter CreateAdapter()
        {
            return new TcpAdapter();
        }

        internal override IProtocol CreateProtocol(IAdapter adapter)
        {
            return new IPProtocol(adapter);
        }

        internal override int GetIdleInterval(ConnectionElement configuration)
        {
            // A configuration that is not TCP falls back to DefaultIdleInterval.
            var tcpSettings = configuration as TcpConnectionElement;
            if (tcpSettings != null)
            {
                return tcpSettings.Protocol.Idle.Interval;
            }

            return DefaultIdleInterval;
        }

        internal override bool SendIdle(IProtocol protocol)
        {
            var ipProtocol = protocol as IPProtocol;
            // Any other protocol type returns false without touching the idle timer.
            if (ipProtocol == null)
            {
                return false;
            }

            var retval = ipProtocol.SendIdle();
            // A successful idle restarts the idle countdown. A failed one stops the timer, so no
            // further idle sends are triggered from it until it is restarted.
            if (retval)
            {
                this.ResetIdleTimer();
                return retval;
            }

            this.StopIdleTimer();
            return retval;
        }
    }
}
