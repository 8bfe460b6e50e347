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
            // the search for an open tunnel that the client starts on connecting is over
            Assert.True(ComHub.Wait(() => (bool)Field(client.ComAdapterConfig, "queryTunneledServerFinished"), 60));
            form = new ISQueryForm(client.ComAdapterConfig, Conversions.MacAddressBytesToString(lan.MacAddress));
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
            client.Dispose();
            IPStations.Sh("stop.sh");
        }

        private static object Field(object o, string name) =>
            o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

        private static void Click(object form, string handler) =>
            form.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty });

        /// <summary>Query Network, as the button does it; the grid once both servers are listed.</summary>
        private GridView Query()
        {
            var view = (GridView)Field(form, "gridViewTerminals");
            var before = view.GetRow(0);
            Click(form, "btnQueryNetwork_Click");
            Assert.True(ComHub.Wait(() => view.RowCount == 2 && view.GetRow(0) != before, 30));
            return view;
        }

        /// <summary>
        /// IP Tunnel on IS 14 (in another subnet): the tunnel form finds a free address of the LAN and
        /// OK gives it to the server, whose address the form hands on; a new form finds the tunnel
        /// and Close Tunnel, confirmed, closes it.
        /// </summary>
        [Fact]
        public void TunnelForm_OpensATunnelOnAFreeAddress_WhichANewFormFindsAndCloses()
        {
            var view = Query();
            view.FocusedRowHandle = Enumerable.Range(0, view.RowCount).Single(h => view.GetRowCellDisplayText(h, "ISNr.Number") == "14");
            bool proposed = false, hooked = false;
            var end = DateTime.Now.AddSeconds(60);
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // The form gets the search result and hands it to the UI thread (Invoke); OK is
                // clicked once it has set the address.
                var tunnelForm = Application.OpenForms.OfType<ISQueryTunnelForm>().SingleOrDefault();
                if (tunnelForm != null && !hooked)
                {
                    hooked = true;
                    ((Control)Field(tunnelForm, "tbIPAddress")).TextChanged += (s2, e2) =>
                    {
                        // a click on OK, as the button hands it on
                        if (!proposed)
                            tunnelForm.BeginInvoke((Action)(() => typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Field(tunnelForm, "btnOk"), new object[] { EventArgs.Empty })));
                        proposed = true;
                    };
                }
                if (DateTime.Now < end) return;
                timer.Dispose();
                // time is up: the dialogs over the query form are closed (cancelled)
                Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList().ForEach(f => f.Close());
            };
            timer.Start();
            // a close that waits for good is interrupted once the time is up
            var thread = System.Threading.Thread.CurrentThread;
            using (new System.Threading.Timer(_ => thread.Interrupt(), null, 61000, System.Threading.Timeout.Infinite))
                Click(form, "btnOpenTunnel_Click");
            timer.Dispose();
            Assert.True(proposed && DateTime.Now < end, "the tunnel form proposed no free address or did not close within 60 s");
            Assert.Equal("192.168.1.254:5000 14", $"{form.IPAddress}:{form.Port} {form.TunneledServer?.ISNrString}");

            using (var next = new ISQueryForm(client.ComAdapterConfig, Conversions.MacAddressBytesToString(lan.MacAddress)))
            {
                next.Show();
                view = (GridView)Field(next, "gridViewTerminals");
                Click(next, "btnQueryNetwork_Click");
                Assert.True(ComHub.Wait(() => next.TunneledServer != null, 30));
                Assert.Equal("14 192.168.1.254", next.TunneledServer.ISNrString + " " + next.TunneledServer.TunnelIPAddress);
                ComHub.Answer(DialogResult.Yes);
                Click(next, "btnCloseTunnel_Click");
                Assert.Null(next.TunneledServer);
            }
            Assert.True(ISQuerySingleton.Instance.CheckFreeIPAddress(lan, "192.168.1.254"));
        }

        /// <summary>Write Changes: once the servers have taken the changes the form is idle again and shows them as written.</summary>
        [Fact]
        public void QueryForm_WritesAChangedDescriptionAndIsIdleAgain()
        {
            var view = Query();
            var server = (IPServerDetail)view.GetRow(0);
            server.Description = "renamed";
            Click(form, "btnWriteChanges_Click");
            Assert.True(ComHub.Wait(() => ((Control)Field(form, "btnQueryNetwork")).Enabled, 10), "the form stays in its writing state");
            Assert.Empty(server.ChangedProperties);
        }

        [Fact]
        public void QueryForm_ListsTheIntercomServersOfTheLan()
        {
            var view = Query();
            Assert.Equal(new[] { "12 192.168.1.30 IS 12 192.168.1.0", "14 10.1.2.40 IS 14 10.1.2.0" },
                Enumerable.Range(0, view.RowCount).Select(h => string.Join(" ", new[] { "ISNr.Number", "IPAddress", "Description", "NetAddress" }
                    .Select(field => view.GetRowCellDisplayText(h, field)))).OrderBy(row => row));
        }
    }
}
