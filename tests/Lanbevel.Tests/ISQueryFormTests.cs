using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid;
using Lanbevel.Common.Contracts;
using Lanbevel.Communication.Configuration.Editor;
using Lanbevel.ISQuery;
using Lanbevel.Utils.Functions;
using Xunit;

namespace Lanbevel.Tests
{
    /// <summary>
    /// The IS query forms as CommunicationCCT shows them (through its ComAdapterConfigClient) over
    /// the in-process hub's configuration service, on the stand-in LAN of stubs/IPStation.
    /// </summary>
    public class ISQueryFormTests : IDisposable
    {
        private readonly NetDevice lan;
        private readonly ComAdapterConfigClient client = new ComAdapterConfigClient(null);
        private readonly ISQueryForm form;

        public ISQueryFormTests()
        {
            ComHub.Start();
            IPStations.Sh("start.sh");
            lan = ISQuerySingleton.Instance.GetNetworkDevices().First(d => d.Name == "vipst0");
            Assert.True(ComHub.Wait(() => client.ComAdapterConfig.ComAdapterConfigState == System.ServiceModel.CommunicationState.Opened, 15));
            form = new ISQueryForm(client.ComAdapterConfig, Conversions.MacAddressBytesToString(lan.MacAddress));
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
            client.Dispose();
            IPStations.Sh("stop.sh");
        }

        private static void Click(object form, string handler) =>
            form.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty });

        /// <summary>Query Network, as the button does it; the grid once both servers are listed.</summary>
        private GridView Query()
        {
            var view = (GridView)form.GetType().GetField("gridViewTerminals", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
            var before = view.GetRow(0);
            Click(form, "btnQueryNetwork_Click");
            Assert.True(ComHub.Wait(() => view.RowCount == 2 && view.GetRow(0) != before, 30));
            return view;
        }

        [Fact]
        public void QueryForm_ListsTheIntercomServersOfTheLan()
        {
            var view = Query();
            Assert.Equal(new[] { "12 192.168.1.30 IS 12 192.168.1.0", "14 10.1.2.40 IS 14 10.1.2.0" },
                Enumerable.Range(0, view.RowCount).Select(h => string.Join(" ", new[] { "ISNr.Number", "IPAddress", "Description", "NetAddress" }
                    .Select(field => view.GetRowCellDisplayText(h, field)))).OrderBy(row => row));
        }

        /// <summary>
        /// The tunnel form on IS 14 (other subnet) finds a free address and OK opens the tunnel on
        /// it; a later session's configuration client finds the tunnel (CommunicationCCT.GetIPTunnel)
        /// and closes it (CloseIPTunnel), after which the query shows none.
        /// </summary>
        [Fact]
        public void TunnelForm_OpensTheTunnel_WhichALaterSessionFindsAndCloses()
        {
            var view = Query();
            var server = Enumerable.Range(0, view.RowCount).Select(h => (IPServerDetail)view.GetRow(h)).Single(s => s.ISNrString == "14");
            using (var tunnelForm = new ISQueryTunnelForm(client.ComAdapterConfig, lan, server))
            {
                tunnelForm.Show();
                var address = (Control)tunnelForm.GetType().GetField("tbIPAddress", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tunnelForm);
                Assert.True(ComHub.Wait(() => address.Text == "192.168.1.254", 30));
                Click(tunnelForm, "btnOk_Click");
                Assert.Equal(new object[] { DialogResult.OK, "192.168.1.254" }, new object[] { tunnelForm.DialogResult, tunnelForm.TunnelIPAddress });
            }

            using (var later = new ComAdapterConfigClient(null))
            {
                Assert.True(ComHub.Wait(() => later.GetTunneledServer() != null, 60));
                Assert.Equal(new object[] { "14", "192.168.1.254", "vipst0" }, new object[] { later.GetTunneledServer().ISNrString, later.GetTunneledServer().TunnelIPAddress, later.GetTunneledServer().TunnelNetDevice.Name });
                Assert.True(later.DiscardIPTunnel(later.GetTunneledServer()));
                Assert.Null(later.GetTunneledServer());
            }
            view = Query();
            Assert.All(Enumerable.Range(0, view.RowCount), h => Assert.False(((IPServerDetail)view.GetRow(h)).HasTunnel()));
        }
    }
}
