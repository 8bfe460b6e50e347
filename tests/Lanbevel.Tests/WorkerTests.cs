using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid;
using IntercomServerStandIn;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Utils.Misc;
using Xunit;

namespace Lanbevel.Tests
{
    /// <summary>
    /// The workers of 009/026/044/049 as the configuration tool runs them: the worker from
    /// CommunicationCCT's getter (made by reflection from WorkerObjects.config), its Execute with the
    /// dialog under Xvfb driven as a user does, against the intercom-server stand-in.
    /// The hub's link to the stand-in does not come back after a worker's disconnect within one
    /// fixture, so each worker test is a class of its own (tests/run.sh runs each in its own process).
    /// </summary>
    public abstract class WorkerTestBase : IDisposable
    {
        protected readonly CommunicationCCT cct;
        protected readonly IntercomServerDevice device;
        protected readonly string dir = Path.Combine(Path.GetTempPath(), "workers-" + Guid.NewGuid().ToString("N"));

        protected WorkerTestBase(CommunicationCCTFixture fixture)
        {
            cct = fixture.Cct;
            device = fixture.Device;
            Directory.CreateDirectory(dir);
        }

        public void Dispose() => Directory.Delete(dir, true);

        protected static T Field<T>(object form, string name) =>
            (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

        protected static bool Working(Form form) =>
            (bool)typeof(XtraFormISBase).GetField("working", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

        /// <summary>
        /// Runs execute (which shows a modal dialog) while a timer on the same thread plays the user:
        /// step gets the open dialog (of type dialog; without it the IS dialogs and the password
        /// request) and returns true once it is done; the dialog is then closed.
        /// </summary>
        protected void Drive(Action execute, Func<Form, bool> step, Type dialog = null)
        {
            bool done = false;
            DateTime end = DateTime.Now.AddSeconds(60);
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // other dialogs (the connect progress) are left alone until the time is up
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault();
                bool own = dialog != null ? dialog.IsInstanceOfType(form) : form is XtraFormISBase || form is XtraFormPasswordRequest;
                if (form != null && form.Visible && (done || DateTime.Now > end || (own && step(form))))
                {
                    done = true;
                    form.Close();
                }
            };
            // the worker connects by itself; the hub's link to the stand-in comes back a little
            // after the previous test's disconnect, so wait for it first (Execute then keeps it)
            for (DateTime until = DateTime.Now.AddSeconds(20); !cct.SilentConnect() && DateTime.Now < until;)
            {
                Thread.Sleep(500);
            }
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

    }

    [Collection("communicationcct")]
    public class WorkerTests : WorkerTestBase
    {
        public WorkerTests(CommunicationCCTFixture fixture) : base(fixture) { }

        /// <summary>
        /// Receive: the records the server holds (from the server's own project file, its block's data too) end up in the .cct
        /// file the dialog saves on closing, that of its extended client (listed in the NV directory's
        /// answer of the extended clients, read with NVRecordReadEx) as an extended line; the dialog's
        /// server list shows its columns.
        /// </summary>
        [Fact]
        public void ReceiveWorkerWritesTheServersRecordsIntoTheCctFile()
        {
            device.NVRecords.Clear();
            device.ExtendedRecords.Clear();
            string serverFile = Path.Combine(dir, "server.cct");
            File.WriteAllLines(serverFile, new[] { "VERS=6.30", "TEXT=BLOCK 01", "DATA=8000 0810 0000 5678/", "DATA=4711 0811 0300 1234/", "VIRT=2131 0831 0300 5678/" });
            device.LoadCct(serverFile);
            // the project file the user picks: a block with the server's CPU card line
            string path = Path.Combine(dir, "project.cct");
            File.WriteAllLines(path, new[] { "VERS=6.30", "TEXT=Test project", "TEXT=BLOCK 01", "DATA=8000 0810 0000 1234/",
                "DATA=0E00 0810 0300 0000 0000 5203 0000 0000 0000 0000 0000 0000 0000 0000 0000 0000 1234 0005 0000 0000 0000 0000 0100/" });
            bool clicked = false;
            string[] columns = null;
            // the layout the dialog saved on closing last time would decide the columns
            File.Delete(Path.Combine(ApplicationEnvironment.ApplicationLocalAppDataPath, "GUICfgSendReceiveISReceive.xml"));

            Drive(() => cct.ISReceive.Execute(path), form =>
            {
                if (columns == null && form is XtraFormISBase)
                {
                    columns = typeof(XtraFormISBase).GetField("gridViewISs", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form)
                        is GridView view ? view.VisibleColumns.Select(c => c.FieldName).ToArray() : null;
                }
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

            Assert.Contains("ISNr", columns);
            Assert.True(cct.ISReceive.ApplicationLoadFile);
            Assert.Contains("DATA=8000 0810 0000 5678/", File.ReadAllText(path));
            Assert.Contains("DATA=4711 0811 0300 1234/", File.ReadAllText(path));
            Assert.Contains("VIRT=2131 0831 0300 5678/", File.ReadAllText(path));
        }
    }

    [Collection("communicationcct")]
    public class ReceiveNewFileWorkerTests : WorkerTestBase
    {
        public ReceiveNewFileWorkerTests(CommunicationCCTFixture fixture) : base(fixture) { }

        /// <summary>Receive into a new file from the server as started without --cct saves the server (3): the
        /// record of its CPU card, which every server holds.</summary>
        [Fact]
        public void ReceiveIntoANewFileSavesTheServer()
        {
            string path = Path.Combine(dir, "new.cct");
            bool clicked = false;
            Drive(() => cct.ISReceive.Execute(path), form =>
            {
                if (!clicked)
                {
                    clicked = true;
                    Field<Button>(form, "bttnReceive").PerformClick();
                    return false;
                }
                return !Working(form) && ((XtraFormISBase)form).SaveStorage;
            });

            Assert.True(cct.ISReceive.ApplicationLoadFile);
            Assert.Contains("DATA=0E00 0000 03", File.ReadAllText(path));
        }
    }
}
