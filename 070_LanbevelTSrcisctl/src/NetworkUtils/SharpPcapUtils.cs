using System.Collections.Generic;
using System.Linq;
using SharpPcap.LibPcap;

namespace Lanbevel.Support.NetworkUtils
{
    public static class SharpPcapUtils
    {
        /// <summary>
        /// The capture devices (packet capture library) of the network cards that have an IPv6
        /// link-local address: up, not loopback, with a MAC address.
        /// </summary>
        public static List<LibPcapLiveDevice> DiscoverDevicesIPv6()
        {
            return LibPcapLiveDeviceList.New()
                .Where(d => (d.Interface.Flags & 3) == 2 && d.MacAddress != null && IPv6Device.LinkLocalAddress(d) != null)
                .ToList();
        }
    }
}
