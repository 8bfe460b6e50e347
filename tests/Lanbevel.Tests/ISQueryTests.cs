using System;
using System.Linq;
using System.Threading;
using Lanbevel.Common.Contracts;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Contract;
using Lanbevel.ISQuery;
using Lanbevel.Utils.Functions;
using Xunit;

namespace Lanbevel.Tests
{
    /// <summary>
    /// The IS query and the IP tunnel through ISQuerySingleton, as the hub's configuration service
    /// calls it for the IS query forms, on the host side of the stand-in LAN of stubs/IPStation:
    /// five stations and two intercom servers, IS 12 in the host's subnet and IS 14 in 10.1.2.0/24.
    /// </summary>
    public class ISQueryTests : IDisposable
    {
        private readonly ISQuerySingleton query = ISQuerySingleton.Instance;
        private readonly NetDevice lan;

        public ISQueryTests()
        {
            IPStations.Sh("start.sh");
            lan = query.GetNetworkDevices().First(d => d.Name == "vipst0");
        }

        public void Dispose()
        {
            IPStations.Sh("stop.sh");
        }

        /// <summary>Starts a query job and returns the value of its first state of the given kind.</summary>
        private object Await(QueryStates state, Action<NetDevice> start)
        {
            object value = null;
            var done = new ManualResetEvent(false);
            EventHandler<QueryStateEventArgs> handler = (s, e) =>
            {
                if (e.State == state)
                {
                    value = e.Value;
                    done.Set();
                }
            };
            query.QueryState += handler;
            try
            {
                start(lan);
                Assert.True(done.WaitOne(30000));
                return value;
            }
            finally
            {
                query.QueryState -= handler;
            }
        }

        private IPServerDetails QueryServers() =>
            (IPServerDetails)Await(QueryStates.IPsReceived, query.QueryIntercomServers);

        [Fact]
        public void Query_ListsTheIntercomServersOfTheLan()
        {
            var servers = QueryServers().OrderBy(s => s.ISNr.Number).ToList();
            Assert.Equal(new[] { "12 00:0C:AB:20:00:12 192.168.1.30 255.255.255.0 5000 IS 12 192.168.1.0 False", "14 00:0C:AB:20:00:14 10.1.2.40 255.255.255.0 5000 IS 14 10.1.2.0 False" },
                servers.Select(s => string.Join(" ", s.ISNrString, s.MacAddress, s.IPAddress, s.SubnetMask, s.FirstPort, s.Description, s.NetAddress, s.HasTunnel())));
            Assert.Equal(new[] { IntercomServerTypes.GE800, IntercomServerTypes.SIS }, servers.Select(s => s.Type).ToArray());
        }

        /// <summary>
        /// As the tunnel form does it: a free address of the adapter's subnet is found and given to
        /// IS 14 (in the other subnet) as its tunnel, which then answers on it; the query shows the
        /// tunnel with this adapter as owner (how a later session finds it), and address 0.0.0.0
        /// closes it.
        /// </summary>
        [Fact]
        public void Tunnel_ToAServerInAnotherSubnet_IsOpenedOnAFreeAddress_SeenByTheQuery_AndClosed()
        {
            var free = Conversions.IPAddressBytesToString((byte[])Await(QueryStates.FreeIPAddress, query.FindFreeIPAddress));
            Assert.Equal("192.168.1.254", free);
            Assert.True(query.CheckFreeIPAddress(lan, free));

            Assert.True(query.SetTunnelIPAddress(lan, QueryServers().Single(s => s.ISNrString == "14"), free));
            Assert.False(query.CheckFreeIPAddress(lan, free));
            var server = QueryServers().Single(s => s.ISNrString == "14");
            Assert.Equal(new object[] { true, free, "255.255.255.0", Conversions.MacAddressBytesToString(lan.MacAddress) },
                new object[] { server.HasTunnel(), server.TunnelIPAddress, server.TunnelSubnetMask, server.TunnelOwnerMac });

            Assert.True(query.SetTunnelIPAddress(lan, server, "0.0.0.0"));
            Assert.True(query.CheckFreeIPAddress(lan, free));
        }

        /// <summary>CheckFreeIPAddress: only an address of the adapter's subnet that no one answers is free.</summary>
        [Fact]
        public void CheckFreeIPAddress_OnlyAnUnansweredHostAddressOfTheSubnetIsFree()
        {
            Assert.Equal(new[] { false, false, false, false, false, true },
                new[] { "10.1.2.77", "192.168.1.10", "192.168.1.0", "192.168.1.255", "192.168.1.30", "192.168.1.77" }
                    .Select(address => query.CheckFreeIPAddress(lan, address)));
        }
    }
}
