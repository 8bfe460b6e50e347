using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using IntercomServerStandIn;
using Lanbevel.Communication.CommunicationCCT;
using Xunit;

namespace Lanbevel.Tests
{
    /// <summary>
    /// Worker jobs as the configuration tool runs them: the worker from CommunicationCCT's getter (made
    /// by reflection from WorkerObjects.config), its Execute with the dialog under Xvfb, against the
    /// intercom-server stand-in.
    /// </summary>
    [Collection("communicationcct")]
    public class WorkerAddInTests
    {
        private readonly CommunicationCCT cct;
        private readonly IntercomServerDevice device;

        public WorkerAddInTests(CommunicationCCTFixture fixture)
        {
            cct = fixture.Cct;
            device = fixture.Device;
        }

        /// <summary>
        /// Runs execute (which shows a modal dialog) while a timer on the same thread plays the user:
        /// act gets the dialog once it is open (null: the dialog closes itself); after 30 s the
        /// open form is closed and the test fails.
        /// </summary>
        private static void Drive<TForm>(Action execute, Action<TForm> act) where TForm : Form
        {
            bool acted = false;
            DateTime end = DateTime.Now.AddSeconds(30);
            var timer = new Timer { Interval = 200 };
            timer.Tick += (sender, e) =>
            {
                TForm form = Application.OpenForms.OfType<TForm>().LastOrDefault();
                if (form != null && form.Visible && !acted)
                {
                    acted = true;
                    act?.Invoke(form);
                }
                else if (DateTime.Now > end)
                {
                    Application.OpenForms.Cast<Form>().LastOrDefault()?.Close();
                }
            };
            timer.Start();
            try
            {
                execute();
            }
            finally
            {
                timer.Dispose();
            }
            Assert.True(acted && DateTime.Now <= end, "the dialog did not finish in time");
        }

        private static T Field<T>(object form, string name) =>
            (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

        /// <summary>The dialog closes itself once every online server has answered.</summary>
        [Fact]
        public void MonitorFunctionReadsChipAndPasswordOfTheOnlineServer()
        {
            device.WrittenMemory[0xF100] = 1;
            device.WrittenMemory[0xF101] = 0x41;
            device.WrittenMemory[0xF102] = 0x12;
            device.WrittenMemory[0xF103] = 0x34;

            ICCTMonitorFuncISs servers = null;
            Drive<XtraFormMonitorFunction>(() => servers = cct.MonitorFunction.Execute(), null);

            Assert.Equal(1, servers.Count);
            ICCTMonitorFuncIS server = servers.GetAt(0);
            Assert.Equal(3, server.ISNr);
            Assert.True(server.Data.Valid);
            Assert.True(server.Data.IsChip);
            Assert.Equal(0x41, server.Data.Chip);
            Assert.Equal(0x1234, server.Data.Password);
        }

        /// <summary>Install sends the handset of the chosen station to its server; Deinstall takes it back.</summary>
        [Fact]
        public void HandsetInitInstallsAndDeinstallsTheChosenStationsHandset()
        {
            IHandsetInit handsetInit = cct.HandsetInit;
            foreach (bool install in new[] { true, false })
            {
                IHandsetInitData station = handsetInit.DataList.NewDataObject();
                station.ISNr = 3;
                station.Address = 0x21;
                handsetInit.DataList.Add(station);
                Drive<XtraFormHandsetInit>(handsetInit.Execute, form =>
                {
                    Field<CheckEdit>(form, install ? "chkInstall" : "chkDeinstall").Checked = true;
                    Field<SimpleButton>(form, "bttnExecute").PerformClick();
                    form.Close();
                });
                Assert.Equal(install, device.InstalledHandsets.Contains(0x21));
            }
        }
    }
}
