using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using IntercomServerStandIn;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.Communication.SendReceiveRestartPwd;
using Xunit;

namespace Lanbevel.Tests
{
    /// <summary>
    /// The send, password, WAN and SIS assignment workers of 026 as the configuration tool runs them
    /// (the worker from CommunicationCCT's getter, its dialog under Xvfb played as a user does),
    /// against the intercom-server stand-in. As for WorkerTests, each worker run is a class of its own.
    /// </summary>
    public abstract class DialogWorkerTestBase : WorkerTestBase
    {
        // the system password 0x1234 of the stand-in, as the user types it
        protected const string Password = "016377";

        protected DialogWorkerTestBase(CommunicationCCTFixture fixture) : base(fixture)
        {
            device.SystemPassword = 0x1234;
            device.ServerType = 5;
            device.SerialNr = 0;
            device.NVRecords.Clear();
            device.ExtendedRecords.Clear();
            device.ResetWan();
            device.ResetSis();
        }

        protected static ushort Crc(string password) => Lanbevel.Utils.Security.Cryptography.IntercomServerPassword.CalculatePassword(password, true);

        protected static void Click(Form form, string button) => Field<SimpleButton>(form, button).PerformClick();

        protected static void Type(Form form, string textBox, string text) => Field<Control>(form, textBox).Text = text;

        /// <summary>
        /// Runs execute (which shows a modal dialog) while a timer on the same thread plays the user:
        /// step gets the topmost open form (dialogs and message boxes included) and returns true once
        /// the job is done and it closed the dialog. After 90 s every open form is closed and the test fails.
        /// </summary>
        protected void Play(Action execute, Func<Form, bool> step)
        {
            bool done = false, busy = false;
            DateTime end = DateTime.Now.AddSeconds(90);
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                if (form == null || busy)
                {
                    return;
                }
                busy = true;
                try
                {
                    if (done || DateTime.Now > end)
                    {
                        form.Close();
                    }
                    else
                    {
                        done = step(form);
                    }
                }
                finally
                {
                    busy = false;
                }
            };
            // the worker connects by itself; wait for the hub's link to the stand-in first (WorkerTests)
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

        /// <summary>A CPU card line of a server of the given type with its serial number (8 digits, at 155) and SIS version (at 185).</summary>
        protected static string CpuLine(byte isNr, byte type, string serialNr)
        {
            return string.Format("DATA=0E00 0810 {0:X2}00 0000 0000 5203 0000 0000 0000 0000 0000 0000 0000 0000 0000 0000 1234 00{1:X2} 0000 0000 0000 0000 0100", isNr, type)
                + string.Concat(Enumerable.Repeat(" 0000", 7)) + " " + serialNr.Substring(0, 4) + " " + serialNr.Substring(4)
                + string.Concat(Enumerable.Repeat(" 0000", 4)) + " 0102 0304/";
        }

        protected string CctFile(params string[] lines)
        {
            string path = Path.Combine(dir, "project.cct");
            File.WriteAllLines(path, new[] { "VERS=6.30", "TEXT=Test project", "TEXT=BLOCK 01", "DATA=8000 0810 0000 1234/" }.Concat(lines));
            return path;
        }
    }

    [Collection("communicationcct")]
    public class SendWorkerTests : DialogWorkerTestBase
    {
        public SendWorkerTests(CommunicationCCTFixture fixture) : base(fixture) { }

        /// <summary>
        /// Send: the .cct file's records of the server are written, the records it lacks deleted; the
        /// extended line goes to the server's extended client (written with NVRecordWrite as the send
        /// writes every line), its record the file lacks is deleted with NVRamWriteEx. The server is
        /// then restarted once.
        /// </summary>
        [Fact]
        public void SendWorkerWritesTheFilesRecordsToTheServer()
        {
            device.NVRecords["2109"] = new byte[] { 0x08, 0x09, 0x03, 0 };
            device.ExtendedRecords["2131"] = new byte[] { 0x08, 0x31, 0x03, 0 };
            device.ExtendedRecords["2231"] = new byte[] { 0x08, 0x31, 0x03, 0 };
            string path = CctFile("DATA=0E00 0810 0300 0000 0000 5203 0000 0000 0000 0000 0000 0000 0000 0000 0000 0000 1234 0005 0000 0000 0000 0000 0100/",
                "DATA=4710 0810 0300 0000/", "VIRT=2131 0831 0300 5678/");
            int restarts = device.Restarts;
            bool sent = false;

            Play(() => cct.IsSend.Execute(path, "project.cct", dir), form =>
            {
                if (form is XtraFormPasswordRequest)
                {
                    Type(form, "txtPassword", Password);
                    Click(form, "bttnOk");
                }
                else if (form is XtraFormISSend && !Working(form))
                {
                    if (sent)
                    {
                        form.Close();
                        return true;
                    }
                    sent = true;
                    Click(form, "bttnSend");
                }
                return false;
            });

            Assert.Equal(new byte[] { 0x08, 0x10, 0x03, 0, 0, 0 }, device.NVRecords["4710"]);
            Assert.False(device.NVRecords.ContainsKey("2109"));
            Assert.Equal(new byte[] { 0x08, 0x31, 0x03, 0, 0x56, 0x78 }, device.ExtendedRecords["2131"]);
            Assert.False(device.ExtendedRecords.ContainsKey("2231") || device.NVRecords.ContainsKey("2131"));
            // a successful send is followed by one restart of the server, and the dialog comes to rest
            Assert.Equal(restarts + 1, device.Restarts);
        }

        /// <summary>
        /// A wait time that is no number starts no restart after the send and leaves the dialog idle,
        /// and it does not keep the dialog from closing: it is kept as no wait time.
        /// </summary>
        [Fact]
        public void SendDialogClosesWithAWaitTimeThatIsNoNumber()
        {
            string path = CctFile("DATA=0E00 0810 0300 0000 0000 5203 0000 0000 0000 0000 0000 0000 0000 0000 0000 0000 1234 0005 0000 0000 0000 0000 0100/");
            int restarts = device.Restarts;
            DateTime sent = DateTime.MaxValue;
            bool stuck = false;
            Exception closing = null;
            Play(() => cct.IsSend.Execute(path, "project.cct", dir), form =>
            {
                if (form is XtraFormPasswordRequest)
                {
                    Type(form, "txtPassword", Password);
                    Click(form, "bttnOk");
                }
                else if (form is XtraFormISSend && (!Working(form) || (stuck = DateTime.Now > sent.AddSeconds(20))))
                {
                    if (stuck)
                    {
                        // a dialog left busy would refuse to close
                        typeof(XtraFormISBase).GetField("working", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, false);
                    }
                    if (sent == DateTime.MaxValue)
                    {
                        sent = DateTime.Now;
                        Type(form, "txtWaitTime", "1x");
                        Click(form, "bttnSend");
                        return false;
                    }
                    closing = Record.Exception(() => form.Close());
                    if (closing != null)
                    {
                        Type(form, "txtWaitTime", "0"); // the form still open closes at the end of the run
                    }
                    return true;
                }
                return false;
            });
            Assert.False(stuck, "the dialog stayed busy after the send");
            Assert.Equal(restarts, device.Restarts);
            Assert.Null(closing);
            Assert.Equal(0, cct.IsSend.IsRestartOption.MaxWaitTime);
        }
    }

    [Collection("communicationcct")]
    public class PasswordWorkerTests : DialogWorkerTestBase
    {
        public PasswordWorkerTests(CommunicationCCTFixture fixture) : base(fixture) { }

        /// <summary>
        /// Password: the servers' password is read, changed with the old one, then changed again with
        /// the new one as the old one (the new one logs in); the servers come from the project file.
        /// A repetition that differs keeps the new-password dialog open.
        /// </summary>
        [Fact]
        public void PasswordWorkerChangesThePasswordAndTheNewOneLogsIn()
        {
            var steps = new Queue<string[]>(new[] { new[] { Password, "123456", "654321" }, new[] { Password, "123456" }, new[] { "123456", "654321" } });
            int stage = 0;

            Play(() => cct.ISPassword.Execute(CctFile(CpuLine(3, 5, "00000000"))), form =>
            {
                if (form is XtraFormPasswordNew)
                {
                    string[] passwords = steps.Dequeue();
                    Type(form, "txtPasswordOld", passwords[0]);
                    Type(form, "txtPasswordNew", passwords[1]);
                    Type(form, "txtPasswordRepeat", passwords.Last());
                    // after this step, as the "passwords differ" box stops the click until it is closed
                    form.BeginInvoke((Action)(() => Click(form, "bttnOk")));
                }
                else if (form.GetType().Name == "MessageBoxForm")
                {
                    form.Close();
                }
                else if (form is XtraFormISPassword && !Working(form))
                {
                    switch (stage++)
                    {
                        case 0:
                            Click(form, "bttnGetData");
                            break;
                        case 1:
                        case 2:
                            Click(form, "bttnSetPassword");
                            break;
                        default:
                            form.Close();
                            return true;
                    }
                }
                return false;
            });

            Assert.Empty(steps);
            Assert.Equal(Crc("654321"), device.SystemPassword);
        }
    }

    [Collection("communicationcct")]
    public class WanWorkerTests : DialogWorkerTestBase
    {
        public WanWorkerTests(CommunicationCCTFixture fixture) : base(fixture) { }

        /// <summary>
        /// WAN: the regions the master knows besides its own are listed; the chosen one is connected
        /// with its password (the tunnel opens on the server), then disconnected (it closes).
        /// </summary>
        [Fact]
        public void WanWorkerConnectsToTheChosenRegionAndDisconnects()
        {
            device.WanRegions.Add(new IntercomServerDevice.WanRegion { WanISNr = 3, RegionNr = 1, NumberOfISs = 2, Password = 0x1234, Name = "Home" });
            device.WanRegions.Add(new IntercomServerDevice.WanRegion { WanISNr = 0x10, RegionNr = 2, NumberOfISs = 4, Password = Crc("246810"), Name = "North" });
            device.WanRegions.Add(new IntercomServerDevice.WanRegion { WanISNr = 0x20, RegionNr = 3, NumberOfISs = 2, Password = Crc("135791"), Name = "South" });
            var listed = new List<string>();
            byte tunnelWhileConnected = 0;
            int stage = 0;
            IISWanRegion result = null;

            Play(() => result = cct.ISWan.ConnectWAN(), form =>
            {
                if (form is XtraFormPasswordRequest)
                {
                    Type(form, "txtPassword", "246810");
                    Click(form, "bttnOk");
                    return false;
                }
                if (!(form is XtraFormISWan) || Field<object>(form, "workingOn").ToString() != "None")
                {
                    return false;
                }
                var table = Field<DataSetISWan.ISWanDataTable>(form, "tableISWan");
                var view = Field<GridView>(form, "gridViewISs");
                switch (stage++)
                {
                    case 0:
                        listed.AddRange(table.Select(row => row["Name"] + " " + row["StateText"]));
                        view.FocusedRowHandle = table.Rows.IndexOf(table.First(row => row.WanISNr == 0x10));
                        Click(form, "btnConnect");
                        return false;
                    case 1:
                        tunnelWhileConnected = device.Tunnel;
                        listed.Add(table.First(row => row.WanISNr == 0x10)["StateText"].ToString());
                        Click(form, "btnDisconnect");
                        return false;
                    default:
                        form.Close();
                        return true;
                }
            });

            Assert.Equal(new[] { "North CCT.States.RegionAvailable", "South CCT.States.RegionAvailable", "CCT.States.Connected" }, listed);
            Assert.Equal(0x10, tunnelWhileConnected);
            Assert.Equal(0, device.Tunnel);
            Assert.Null(result);
        }
    }

    /// <summary>
    /// SIS assignment: the project's free SIS instance is put below the master (the dialog's licence
    /// check of the project is passed by: the test moves the rows as the dialog does after it) and
    /// Execute creates it on the master.
    /// </summary>
    public abstract class SisAssignmentTestBase : DialogWorkerTestBase
    {
        protected string path;

        protected SisAssignmentTestBase(CommunicationCCTFixture fixture) : base(fixture)
        {
            device.ServerType = IntercomServerDevice.SisServerType;
            device.SerialNr = 12345678;
            path = CctFile(CpuLine(3, 10, "12345678"), CpuLine(5, 10, "00000000"));
        }

        private static object Invoke(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, args.Select(a => a.GetType()).ToArray(), null).Invoke(target, args);

        /// <summary>The form as the assignment dialog; a message box over it is closed (null then).</summary>
        protected static XtraFormSisToMasterAssignment AssignmentDialog(Form form)
        {
            if (form.GetType().Name == "MessageBoxForm")
            {
                form.Close();
            }
            return form as XtraFormSisToMasterAssignment;
        }

        /// <summary>Opens the dialog, moves the free instances below the master, clicks Execute; then
        /// finished gets the dialog each tick until it returns true (it closes the dialog).</summary>
        protected void AssignAndExecute(Func<XtraFormSisToMasterAssignment, DataSetSisAssignment, bool> finished)
        {
            bool executed = false;
            Play(() => cct.SisAssignment.Execute(path), form =>
            {
                var dialog = AssignmentDialog(form);
                if (dialog == null)
                {
                    return false;
                }
                var ds = Field<DataSetSisAssignment>(dialog, "dataSetSisAssignment");
                if (!executed)
                {
                    DataSetSisAssignment.AssignedInstancesRow master = ds.AssignedInstances.Single(row => row.IsSisMaster);
                    object free = Invoke(ds.FreeInstances, "RemoveSelectedAssignments", ds.FreeInstances.ToList());
                    Invoke(ds.AssignedInstances, "AddAssignments", master, free);
                    executed = true;
                    // as the dialog does after a move
                    Field<SimpleButton>(dialog, "bttnExecute").Enabled = true;
                    Click(dialog, "bttnExecute");
                    return false;
                }
                if ((bool)Field<SimpleButton>(dialog, "bttnExecute").Tag)
                {
                    return false;
                }
                return finished(dialog, ds);
            });
        }
    }

    [Collection("communicationcct")]
    public class SisAssignmentWorkerTests : SisAssignmentTestBase
    {
        public SisAssignmentWorkerTests(CommunicationCCTFixture fixture) : base(fixture) { }

        /// <summary>The master creates the instance; the project file then has it on the master's serial number.</summary>
        [Fact]
        public void SisAssignmentCreatesTheInstanceOnTheMasterAndSavesIt()
        {
            IList<string> tree = null;
            AssignAndExecute((dialog, ds) =>
            {
                tree = ds.AssignedInstances.Select(row => row.ISNr + " " + row.SerialNr + " " + row.HasChanges).ToList();
                dialog.Close();
                return true;
            });

            Assert.Equal(new byte[] { 5 }, device.SisInstances);
            Assert.Equal(new[] { "3 12345678 False", "3 12345678 False", "5 12345678 False" }, tree);
            var file = new CCTFile(new ISVersionInfo(6, 30, 0));
            Assert.True(file.Load(path));
            Assert.Equal("12345678", file.Storage.IntercomServers.GetIntercomServer(new ISNr(5)).SerialNr);
        }

        /// <summary>Opened without a project file, the dialog opens and lists the online master.</summary>
        [Fact]
        public void SisAssignmentOpensWithoutAProjectFile()
        {
            int masters = -1;
            Play(() => cct.SisAssignment.Execute(string.Empty), form =>
            {
                var dialog = AssignmentDialog(form);
                if (dialog == null)
                {
                    return false;
                }
                masters = Field<DataSetSisAssignment>(dialog, "dataSetSisAssignment").AssignedInstances.Count(row => row.IsSisMaster);
                dialog.Close();
                return true;
            });

            Assert.Equal(1, masters);
        }
    }

    [Collection("communicationcct")]
    public class SisAssignmentRefusedWorkerTests : SisAssignmentTestBase
    {
        public SisAssignmentRefusedWorkerTests(CommunicationCCTFixture fixture) : base(fixture) { }

        /// <summary>A master that takes no further instance refuses it: the instance is shown as failed and stays free in the file.</summary>
        [Fact]
        public void SisAssignmentTheMasterRefusesIsShownAsFailed()
        {
            device.SisMaxInstances = 1;
            bool failed = false;
            AssignAndExecute((dialog, ds) =>
            {
                failed = ds.AssignedInstances.Single(row => row.ISNr == 5).Failed;
                dialog.Close();
                return true;
            });

            Assert.True(failed);
            Assert.Empty(device.SisInstances);
            var file = new CCTFile(new ISVersionInfo(6, 30, 0));
            Assert.True(file.Load(path));
            Assert.Equal("00000000", file.Storage.IntercomServers.GetIntercomServer(new ISNr(5)).SerialNr);
        }
    }

    /// <summary>
    /// The rules the password and WAN jobs rest on, through the message layer's groups against the
    /// stand-in of the message layer fixture: a wrong old password is refused, a tunnel while another
    /// one is open is reported as existing.
    /// </summary>
    [Collection("messagelayer")]
    public class PasswordAndWanRuleTests
    {
        private readonly MessageLayerFixture f;

        public PasswordAndWanRuleTests(MessageLayerFixture fixture)
        {
            f = fixture;
            f.Device.ResetWan();
            f.Device.SystemPassword = 0x1234;
        }

        [Fact]
        public void WrongOldPasswordIsRefused()
        {
            var passwords = (IISPasswordMsgs)f.Layer.GetMessageGroup(typeof(IISPasswordMsgs));
            var errors = new List<string>();
            var finished = new ManualResetEvent(false);
            RequestNewPasswdEventHandler onRequest = same => new PasswordOldNew(new Passwd("000000"), new Passwd("123456"));
            PasswordErrorEventHandler onError = (nr, e) => errors.Add(e.ToString());
            FinishedEventHandler onFinished = ok => finished.Set();
            passwords.OnRequestNewPassword += onRequest;
            passwords.OnPasswordError += onError;
            passwords.OnFinished += onFinished;
            try
            {
                passwords.ExecSetPassword(new List<IISPasswd> { new ISAndPassword(new ISNr(3), new Passwd(0x1234)) });
                Assert.True(finished.WaitOne(60000));
            }
            finally
            {
                passwords.OnRequestNewPassword -= onRequest;
                passwords.OnPasswordError -= onError;
                passwords.OnFinished -= onFinished;
            }
            Assert.Contains("WrongPassword", errors);
            Assert.Equal(0x1234, f.Device.SystemPassword);
        }

        [Fact]
        public void TunnelWhileAnotherIsOpenIsReportedAsExisting()
        {
            f.Device.WanRegions.Add(new IntercomServerDevice.WanRegion { WanISNr = 0x10, RegionNr = 2, NumberOfISs = 4, Password = 0x4321 });
            f.Device.WanRegions.Add(new IntercomServerDevice.WanRegion { WanISNr = 0x20, RegionNr = 3, NumberOfISs = 2, Password = 0x5678 });
            IWANMsgs wan = f.Layer.WANMsgs;
            IWANRegion north = wan.GetWANRegion(new ISNr(0x10));
            IWANRegion south = wan.GetWANRegion(new ISNr(0x20));
            try
            {
                Assert.True(wan.CreateTunnel(north));
                Assert.True(wan.TunnelExists());
                Assert.False(wan.CreateTunnel(south));
                Assert.Equal(CommunicationError.SystemExists, wan.Error);
                Assert.Equal(0x10, f.Device.Tunnel);
            }
            finally
            {
                wan.CloseTunnel();
            }
            Assert.False(wan.TunnelExists());
        }
    }
}
