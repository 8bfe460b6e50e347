using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using IntercomServerStandIn;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.Configuration;
using Lanbevel.Communication.Configuration.Editor;
using Lanbevel.Utils.Misc;
using Xunit;

namespace Lanbevel.Tests
{
    /// <summary>
    /// CommunicationCCT as the native configuration tool starts it (CctHost does the same), with the
    /// hub's default connection ICX_IP_1 pointed at the intercom-server stand-in on 127.0.0.1.
    /// </summary>
    public class CommunicationCCTFixture : IDisposable
    {
        public readonly IntercomServerDevice Device = new IntercomServerDevice { Number = 3 };
        public readonly CommunicationCCT Cct = new CommunicationCCT();

        public CommunicationCCTFixture()
        {
            var link = new TcpLink(Device, 0);
            link.Start();
            CCTApplicationHelper.Initialize("CCT", "5.12");
            AdapterSettings.Init(17000);
            AdapterSettings.Section.TcpConnections[0].Tcp.RemoteEndpoint.Host = "127.0.0.1";
            AdapterSettings.Section.TcpConnections[0].Tcp.RemoteEndpoint.Port = link.Port;
            AdapterSettings.Save();
            Cct.InitCommunication(@"CCT\5.12", "5.12");
        }

        public void Dispose() => Cct.Dispose();
    }

    [CollectionDefinition("communicationcct", DisableParallelization = true)]
    public class CommunicationCCTCollection : ICollectionFixture<CommunicationCCTFixture> { }

    [Collection("communicationcct")]
    public class CommunicationCCTTests
    {
        private readonly CommunicationCCT cct;

        public CommunicationCCTTests(CommunicationCCTFixture fixture) => cct = fixture.Cct;

        /// <summary>Connect succeeds only once the server has answered the query for the online servers.</summary>
        [Fact]
        public void ConnectsToTheDefaultConnectionAndDisconnects()
        {
            Assert.NotNull(cct.QuickConnect); // the worker named in the shipped WorkerObjects.config
            Assert.True(cct.SilentConnect());
            Assert.Equal("ICX_IP_1", cct.CurrentActiveConnection());
            Assert.True(cct.IsConnected);
            cct.Disconnect();
            Assert.False(cct.IsConnected);
        }

        /// <summary>Configure: the connection dialog reaches the in-process hub's configuration service and opens ICX_IP_1.</summary>
        [Fact]
        public void Configure_OpensTheDialogWithTheDefaultConnectionInTheEditor()
        {
            string edited = null;
            var end = DateTime.Now.AddSeconds(30);
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.OfType<ConfigDialog>().FirstOrDefault();
                if (dialog == null) return;
                var editor = (ConfigurationEditorControl)typeof(ConfigDialog).GetField("configurationEditorControl", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                edited = ComHub.EditedConnection(editor);
                if (edited == null && DateTime.Now < end) return;
                timer.Dispose();
                dialog.Close();
            };
            timer.Start();
            cct.Configure();
            Assert.Equal("ICX_IP_1", edited);
        }

        [Fact]
        public void LicenceChecksRefuseWithoutDongleAndLicenceServer()
        {
            Assert.False(cct.MHFDonglePresent);
            bool? reachable = null;
            ProxyConnectionCheckedHandler checkedHandler = (sender, succeeded) => reachable = reachable ?? succeeded;
            cct.ProxyConnectionChecked += checkedHandler;
            try
            {
                cct.ProxyCheckConnectivity();
                for (var end = DateTime.Now.AddSeconds(20); reachable == null && DateTime.Now < end;)
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }
            }
            finally
            {
                cct.ProxyConnectionChecked -= checkedHandler;
            }
            Assert.False(reachable);
        }
    }
}
