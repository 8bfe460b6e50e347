using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IntercomServerStandIn;
using Lanbevel.Communication.CommunicationCCT;
using Xunit;

namespace Lanbevel.Tests
{
    /// <summary>
    /// The workers of 009/026/044/049 as the configuration tool runs them: the worker from
    /// CommunicationCCT's getter (made by reflection from WorkerObjects.config), its Execute with the
    /// dialog under Xvfb driven as a user does, against the intercom-server stand-in.
    /// </summary>
    [Collection("communicationcct")]
    public class WorkerTests : IDisposable
    {
        private readonly CommunicationCCT cct;
        private readonly IntercomServerDevice device;
        private readonly string dir = Path.Combine(Path.GetTempPath(), "workers-" + Guid.NewGuid().ToString("N"));

        public WorkerTests(CommunicationCCTFixture fixture)
        {
            cct = fixture.Cct;
            device = fixture.Device;
            Directory.CreateDirectory(dir);
        }

        public void Dispose() => Directory.Delete(dir, true);

        private static T Field<T>(object form, string name) =>
            (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

        private static bool Working(Form form) =>
            (bool)typeof(XtraFormISBase).GetField("working", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

        /// <summary>
        /// Runs execute (which shows a modal dialog) while a timer on the same thread plays the user:
        /// step gets the open dialog and returns true once it closed it.
        /// </summary>
        private static void Drive(Action execute, Func<Form, bool> step)
        {
            bool done = false;
            DateTime end = DateTime.Now.AddSeconds(60);
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault();
                if (form != null && form.Visible && (done || DateTime.Now > end || step(form)))
                {
                    done = true;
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
            Assert.True(done && DateTime.Now <= end, "the dialog did not finish in time");
        }

        /// <summary>Receive: the record the server holds ends up in the .cct file the dialog saves on closing.</summary>
        [Fact]
        public void ReceiveWorkerWritesTheServersRecordsIntoTheCctFile()
        {
            device.NVRecords.Clear();
            device.NVRecords["4711"] = new byte[] { 0x08, 0x11, 0x03, 0, 0x12, 0x34 };
            string path = Path.Combine(dir, "received.cct");
            bool clicked = false;

            Drive(() => cct.ISReceive.Execute(path), form =>
            {
                if (form is XtraFormPasswordRequest)
                {
                    Field<Control>(form, "txtPassword").Text = "016377";
                    Field<Button>(form, "bttnOk").PerformClick();
                    return false;
                }
                if (!clicked)
                {
                    clicked = true;
                    Field<Button>(form, "bttnReceive").PerformClick();
                    return false;
                }
                return !Working(form) && ((XtraFormISBase)form).SaveStorage;
            });

            Assert.True(cct.ISReceive.ApplicationLoadFile);
            Assert.Contains("4711 0811 0300 1234", File.ReadAllText(path));
        }
        /// <summary>Restart: the servers selected in the dialog (all online ones when none is picked) are restarted.</summary>
        [Fact]
        public void RestartWorkerRestartsTheOnlineServer()
        {
            int restarts = device.Restarts;
            bool clicked = false;

            Drive(() => cct.ISRestart.Execute(), form =>
            {
                if (!clicked)
                {
                    clicked = true;
                    Field<Button>(form, "bttnRestart").PerformClick();
                    return false;
                }
                return !Working(form);
            });

            Assert.Equal(restarts + 1, device.Restarts);
        }
    }
}
