/*
 * Bundles a network device, an IP server detail and an address string into one object, so all
 * three can be passed as a single argument.
 */
using Lanbevel.Common.Contracts;

namespace Lanbevel.ISQuery
{
    internal class SetTunnelThreadParams
    {
        internal SetTunnelThreadParams(NetDevice curNetDevice, IPServerDetail server, string address)
        {
            CurNetDevice = curNetDevice;
            Server = server;
            IPAddress = address;
        }

        internal NetDevice CurNetDevice { get; set; }
        internal IPServerDetail Server { get; set; }
        internal string IPAddress { get; set; }
    }
}
