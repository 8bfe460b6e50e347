using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Lanbevel.Common.Contracts;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Configuration;
using Lanbevel.Communication.Configuration.Editor;
using Lanbevel.Utils.Functions;
using Xunit;

namespace Lanbevel.Tests
{
    /// <summary>
    /// The IS query form and the IP tunnel form on the in-process ComHub (ComHub.Start), whose
    /// configuration service runs the IS query (ISQuerySingleton over IPLibrary) on the host side of
    /// the stand-in LAN of stubs/IPStation: five stations and two intercom servers, IS 12 in the
    /// host's subnet and IS 14 in 10.1.2.0/24.
    /// </summary>
    public class ISQueryTests : IDisposable
    {
        private readonly ComAdapterConfigClient client;
        private readonly NetDevice lan;

        public ISQueryTests()
        {
            IPStations.Sh("start.sh");
            ComHub.Start();
            client = Session();
            lan = client.ComAdapterConfig.GetNetworkDevices().First(d => d.Name == "vipst0");
        }

        /// <summary>
        /// A client of the configuration service, connected as the configuration dialog connects it.
        /// Once connected it looks for a tunnel left open on any adapter (one IS query each).
        /// </summary>
        private static ComAdapterConfigClient Session()
        {
            var session = new ComAdapterConfigClient(null);
            session.ComAdapterConfig.Connect();
            Assert.True(ComHub.Wait(() => (bool)Field(session.ComAdapterConfig, "queryTunneledServerStarted")
                && ((bool)Field(session.ComAdapterConfig, "queryTunneledServerFinished") || session.GetTunneledServer() != null), 60));
            return session;
        }

        public void Dispose()
        {
            client.Dispose();
            IPStations.Sh("stop.sh");
        }

        private static object Field(object o, string name) =>
            o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

        private static void Click(Form form, string button) => ((Button)Field(form, button)).PerformClick();

        [Fact]
        public void Query_ListsTheIntercomServersOfTheLan()
        {
            using (var form = new ISQueryForm(client.ComAdapterConfig, Conversions.MacAddressBytesToString(lan.MacAddress)))
            {
                form.Show();
                Click(form, "btnQueryNetwork");
                Assert.True(ComHub.Wait(() => Field(form, "_servers") != null, 20));
                var servers = ((IPServerDetails)Field(form, "_servers")).OrderBy(s => s.ISNr.Number).ToList();
                Assert.Equal(new[] { "12 00:0C:AB:20:00:12 192.168.1.30 255.255.255.0 5000 IS 12 192.168.1.0", "14 00:0C:AB:20:00:14 10.1.2.40 255.255.255.0 5000 IS 14 10.1.2.0" },
                    servers.Select(s => string.Join(" ", s.ISNrString, s.MacAddress, s.IPAddress, s.SubnetMask, s.FirstPort, s.Description, s.NetAddress)));
                Assert.Equal(new[] { IntercomServerTypes.GE800, IntercomServerTypes.SIS }, servers.Select(s => s.Type));
            }
        }

        /// <summary>
        /// As the CCT's "IS query" does it (ShowISQueryForm): query, open a tunnel to IS 14 in the
        /// other subnet through the tunnel form (free address found, OK), and the connection gets
        /// the tunnel address. A later session finds the tunnel by its query and closes it
        /// (GetIPTunnel, CloseIPTunnel).
        /// </summary>
        [Fact]
        public void Tunnel_ToAServerInAnotherSubnet_BecomesTheConnectionAddress_AndALaterSessionClosesIt()
        {
            var timer = new Timer { Interval = 200 };
            timer.Tick += (sender, e) =>
            {
                var query = Application.OpenForms.OfType<ISQueryForm>().FirstOrDefault();
                var tunnel = Application.OpenForms.OfType<ISQueryTunnelForm>().FirstOrDefault();
                if (tunnel != null)
                {
                    if (((Control)Field(tunnel, "tbIPAddress")).Text.Length > 0 && ((Control)Field(tunnel, "btnOk")).Enabled)
                        Click(tunnel, "btnOk");
                }
                else if (query != null && ((Control)Field(query, "btnQueryNetwork")).Enabled)
                {
                    var servers = (IPServerDetails)Field(query, "_servers");
                    if (servers == null)
                    {
                        Click(query, "btnQueryNetwork");
                        return;
                    }
                    var view = (DevExpress.XtraGrid.Views.Grid.GridView)Field(query, "gridViewTerminals");
                    view.FocusedRowHandle = view.GetRowHandle(servers.FindIndex(s => s.ISNrString == "14"));
                    Click(query, "btnOpenTunnel");
                }
            };
            client.ConfigDialogSettings.CurrentNetworkInterface = Conversions.MacAddressBytesToString(lan.MacAddress);
            timer.Start();
            client.ShowISQueryForm("ICX_IP_1");
            timer.Stop();

            var endpoint = client.ComAdapterConfig.GetTcpConnectionElement("ICX_IP_1").Tcp.RemoteEndpoint;
            Assert.Equal("192.168.1.254:5000", endpoint.Host + ":" + endpoint.Port);
            Assert.False(client.ComAdapterConfig.CheckFreeIPAddress(lan, "192.168.1.254"));

            using (var later = Session())
            {
                var server = later.GetTunneledServer();
                Assert.Equal(new[] { "14", "192.168.1.254", Conversions.MacAddressBytesToString(lan.MacAddress) },
                    new[] { server.ISNrString, server.TunnelIPAddress, server.TunnelOwnerMac });
                Assert.True(later.DiscardIPTunnel(server));
            }
            Assert.True(client.ComAdapterConfig.CheckFreeIPAddress(lan, "192.168.1.254"));
        }

        /// <summary>CheckFreeIPAddress: only an address of the adapter's subnet that no one answers is free.</summary>
        [Fact]
        public void CheckFreeIPAddress_OnlyAnUnansweredHostAddressOfTheSubnetIsFree()
        {
            Assert.Equal(new[] { false, false, false, false, false, true },
                new[] { "10.1.2.77", "192.168.1.10", "192.168.1.0", "192.168.1.255", "192.168.1.30", "192.168.1.77" }
                    .Select(address => client.ComAdapterConfig.CheckFreeIPAddress(lan, address)));
        }
    }
}
