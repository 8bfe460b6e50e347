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
        /// act gets the open dialog, which is closed after it.
        /// </summary>
        private static void Drive(Action execute, Action<Form> act)
        {
            bool done = false;
            var timer = new Timer { Interval = 200 };
            timer.Tick += (sender, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault();
                if (form != null && form.Visible && !done)
                {
                    done = true;
                    act(form);
                    form.Close();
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
            Assert.True(done);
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

            ICCTMonitorFuncISs servers = cct.MonitorFunction.Execute();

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
                Drive(handsetInit.Execute, form =>
                {
                    Field<CheckEdit>(form, install ? "chkInstall" : "chkDeinstall").Checked = true;
                    Field<SimpleButton>(form, "bttnExecute").PerformClick();
                });
                Assert.Equal(install, device.InstalledHandsets.Contains(0x21));
            }
        }
    }
}
