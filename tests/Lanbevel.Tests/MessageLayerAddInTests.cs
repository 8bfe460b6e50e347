/*
 * Runs the send, receive, restart and password message groups of the shared message layer against
 * the fixture's device over its TCP connection. Each test gets its group from GetMessageGroup,
 * hooks the group's error events, and starts the operation through Run, which blocks until
 * OnFinished fires or the timeout passes. It then checks the result on the device: its NV records,
 * its system password or its restart count. xUnit builds one instance per test, so each test gets
 * its own temp folder for the CCT project, created in the constructor and removed in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.MessageLayer;
using Xunit;

namespace Lanbevel.Tests
{
    /// <summary>
    /// The send/receive, restart and password add-ins (027) as the message layer loads them
    /// (Lanbevel.Communication.ProtocolAddIns.config), against the intercom-server stand-in of the
    /// message layer fixture: a CCT file sent and received, a restart with the version read after
    /// it, a password change; then the password check and the managed restart rule.
    /// </summary>
    [Collection("messagelayer")]
    public class MessageLayerAddInTests : IDisposable
    {
        // the system password 0x1234 of the stand-in, as the user types it
        private const string Password = "016377";
        // CPU card line of IS 03: version 5203 (30), password (85), type 05 (92), block 01 (115)
        private const string CpuLine = "DATA=0E00 0810 0300 0000 0000 5203 0000 0000 0000 0000 0000 0000 0000 0000 0000 0000 1234 0005 0000 0000 0000 0000 0100/";
        /// <summary>
        /// The extra data line given to the send tests; after a successful send the device holds it
        /// as NV record "4710" with the bytes 08 10 03 00 00 00.
        /// </summary>
        private const string ServerLine = "DATA=4710 0810 0300 0000/";

        private readonly MessageLayerFixture f;
        /// <summary>
        /// Server 3, the number the fixture gives its device and the server the CPU line belongs
        /// to.
        /// </summary>
        private readonly IISNr isNr = new ISNr(3);
        /// <summary>
        /// A new Guid in "N" format (32 hex digits, no hyphens) gives every test instance a folder
        /// of its own, so runs never share or overwrite a project.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "addin-" + Guid.NewGuid().ToString("N"));

        public MessageLayerAddInTests(MessageLayerFixture fixture)
        {
            f = fixture;
            Directory.CreateDirectory(dir);
        }

        /// <summary>
        /// Recursive delete, so project.cct and anything else written into the folder goes with it.
        /// </summary>
        public void Dispose() => Directory.Delete(dir, true);

        /// <summary>
        /// Always writes the same project.cct, so a second call in one test replaces the first
        /// file; the header and CPU card lines come first, then the given data lines.
        /// </summary>
        private string CctFile(params string[] dataLines)
        {
            string path = Path.Combine(dir, "project.cct");
            File.WriteAllLines(path, new[] { "VERS=6.30", "TEXT=Test project", "TEXT=BLOCK 01", "DATA=8000 0810 0000 1234/", CpuLine }.Concat(dataLines));
            return path;
        }

        private static CCTStorage Load(string path)
        {
            // Version 6.30 matches the VERS line CctFile writes and the version the tests pass to
            // Execute.
            var file = new CCTFile(new ISVersionInfo(6, 30, 0));
            // Load returns false for a project it cannot read; asserting here makes a bad file
            // fail the test before any add-in runs.
            Assert.True(file.Load(path));
            return file.Storage;
        }

        /// <summary>
        /// A single entry for server 3; the password text decides whether the device accepts the
        /// steps, as the wrong-password test shows with "0000".
        /// </summary>
        private static List<IISPasswd> Servers(string password) =>
            new List<IISPasswd> { new ISAndPassword(new ISNr(3), new Passwd(password)) };

        /// <summary>Waits for OnFinished; the errors reported on the way are returned with it.</summary>
        private static bool Run(IAddInBaseISEvents addIn, Action execute, List<string> errors, int timeout = 60000)
        {
            var finished = new ManualResetEvent(false);
            bool ok = false;
            // The status is stored before Set, so once WaitOne returns, ok holds the value
            // OnFinished reported.
            FinishedEventHandler onFinished = s => { ok = s; finished.Set(); };
            // A failed server is recorded as "fail " plus its number, e.g. "fail 3" for server 3.
            ISEventHandler onFail = nr => errors.Add("fail " + nr.Number);
            addIn.OnFinished += onFinished;
            addIn.OnISFail += onFail;
            try
            {
                // Started only after both handlers are attached, so an operation that finishes at
                // once still signals the wait.
                execute();
                // Waits up to the timeout (60000 ms by default); an operation that never raises
                // OnFinished fails the test here.
                Assert.True(finished.WaitOne(timeout));
            }
            finally
            {
                // Detached even when the wait fails, so these handlers do not fire during a later
                // run on the same group object.
                addIn.OnFinished -= onFinished;
                addIn.OnISFail -= onFail;
            }
            return ok;
        }

        [Fact]
        public void SendCctFile()
        {
            f.Device.NVRecords.Clear();
            // Seeded record that is not in the project; the last assertion expects it gone, so the
            // send replaces the device's record set instead of adding to it.
            f.Device.NVRecords["2109"] = new byte[] { 0x08, 0x09, 0x03, 0 };
            var send = (IISSendMsgs)f.Layer.GetMessageGroup(typeof(IISSendMsgs));
            var errors = new List<string>();
            SendRecErrorEventHandler onError = (nr, e) => errors.Add(e.ToString());
            send.OnSendRecError += onError;
            string path = CctFile(ServerLine);
            // Load runs inside the action, so the storage comes from the project file just
            // written.
            bool ok = Run(send, () => send.Execute(Servers(Password), Load(path), true, new ISVersionInfo(6, 30, 0), path, "", ""), errors);
            send.OnSendRecError -= onError;
            // Joining the errors gives one readable failure message; an empty string means no
            // error event was raised.
            Assert.Equal("", string.Join(",", errors));
            Assert.True(ok);
            Assert.Equal(new byte[] { 0x08, 0x10, 0x03, 0, 0, 0 }, f.Device.NVRecords["4710"]);
            Assert.False(f.Device.NVRecords.ContainsKey("2109"));
        }

        [Fact]
        public void ReceiveConfiguration()
        {
            f.Device.NVRecords.Clear();
            // After the receive, the stored server data holds this record as its name followed by
            // its bytes in hex: "4711" + "081103001234".
            f.Device.NVRecords["4711"] = new byte[] { 0x08, 0x11, 0x03, 0, 0x12, 0x34 };
            var receive = (IISReceiveMsgs)f.Layer.GetMessageGroup(typeof(IISReceiveMsgs));
            var errors = new List<string>();
            CCTStorage received = null;
            StorageReceivedEventHandler onStorage = s => received = s;
            receive.OnStorageReceived += onStorage;
            // No extra lines: the project holds only the header and the CPU card line.
            string path = CctFile();
            bool ok = Run(receive, () => receive.Execute(Servers(Password), Load(path), true, new ISVersionInfo(6, 30, 0), path), errors);
            receive.OnStorageReceived -= onStorage;
            Assert.Equal("", string.Join(",", errors));
            Assert.True(ok);
            Assert.NotNull(received);
            StorageIntercomServer server = received.IntercomServers.GetIntercomServer(isNr);
            Assert.NotNull(server);
            Assert.Contains("4711081103001234", server.Data.Values.Select(d => d.Data));
        }

        [Fact]
        public void RestartAndGetVersion()
        {
            var restart = (IISRestartMsgs)f.Layer.GetMessageGroup(typeof(IISRestartMsgs));
            var errors = new List<string>();
            IVersionInfos versions = null;
            RestartISSWVersionEventHandler onVersion = (nr, v) => versions = v;
            restart.OnISSWVersion += onVersion;
            // The count is read first, so the assertion checks exactly one more restart whatever
            // earlier tests did.
            int restarts = f.Device.Restarts;
            var getVersions = new RestartGetVersions { new RestartGetVersion(isNr, new Address(0), DeviceTypes.IS, 0x20, false, false) };
            bool ok = Run(restart, () => restart.Execute(new List<IISNr> { isNr }, false, getVersions), errors);
            restart.OnISSWVersion -= onVersion;
            Assert.Equal("", string.Join(",", errors));
            Assert.True(ok);
            Assert.Equal(restarts + 1, f.Device.Restarts);
            // The version reported after the restart must equal the one built from 0x52 and 0x03,
            // the 5203 of the CPU line; the two are compared as strings.
            Assert.Equal(Lanbevel.Communication.Common.DataTypes.Version.GetSoftwareVersion(0x52, 0x03).ToString(), versions.VersionMainDevice.ToString());
        }

        /// <summary>
        /// Minimal holder for the old and new password the request event returns.
        /// </summary>
        private class OldNew : IPasswdOldNew
        {
            public IPasswd PasswordOld { get; set; }
            public IPasswd PasswordNew { get; set; }
        }

        [Fact]
        public void ChangePassword()
        {
            var passwords = (IISPasswordMsgs)f.Layer.GetMessageGroup(typeof(IISPasswordMsgs));
            var errors = new List<string>();
            // Ignores its argument and always answers with the current password as the old one and
            // "123456" as the new one.
            RequestNewPasswdEventHandler onRequest = same => new OldNew { PasswordOld = new Passwd(Password), PasswordNew = new Passwd("123456") };
            PasswordErrorEventHandler onError = (nr, e) => errors.Add(e.ToString());
            passwords.OnRequestNewPassword += onRequest;
            passwords.OnPasswordError += onError;
            try
            {
                Assert.True(Run(passwords, () => passwords.ExecSetPassword(Servers(Password)), errors));
                Assert.Equal("", string.Join(",", errors));
                // The device keeps the number CalculatePassword derives from the new text, not the
                // text itself.
                Assert.Equal(Lanbevel.Utils.Security.Cryptography.IntercomServerPassword.CalculatePassword("123456", true), f.Device.SystemPassword);
            }
            finally
            {
                passwords.OnRequestNewPassword -= onRequest;
                passwords.OnPasswordError -= onError;
                // Set back to 0x1234 even on failure, so later tests that use Password still log
                // on.
                f.Device.SystemPassword = 0x1234;
            }
        }

        /// <summary>A password given only as the number the server holds (no text) is taken.</summary>
        [Fact]
        public void SendWithNumericPassword()
        {
            f.Device.NVRecords.Clear();
            var send = (IISSendMsgs)f.Layer.GetMessageGroup(typeof(IISSendMsgs));
            var errors = new List<string>();
            SendRecErrorEventHandler onError = (nr, e) => errors.Add(e.ToString());
            send.OnSendRecError += onError;
            string path = CctFile(ServerLine);
            // The password is given as the number 0x1234 the device holds, with no text to
            // convert.
            var servers = new List<IISPasswd> { new ISAndPassword(isNr, new Passwd((ushort)0x1234)) };
            bool ok = Run(send, () => send.Execute(servers, Load(path), true, new ISVersionInfo(6, 30, 0), path, "", ""), errors);
            send.OnSendRecError -= onError;
            Assert.Equal("", string.Join(",", errors));
            Assert.True(ok);
            Assert.Equal(new byte[] { 0x08, 0x10, 0x03, 0, 0, 0 }, f.Device.NVRecords["4710"]);
        }

        /// <summary>A wrong password stops the steps of that server before anything is written.</summary>
        [Fact]
        public void SendWithWrongPasswordWritesNothing()
        {
            // The AA AA tail marks the old record; a send that went through would leave 00 00
            // there, as the other send tests show.
            f.Device.NVRecords["4710"] = new byte[] { 0x08, 0x10, 0x03, 0, 0xAA, 0xAA };
            var send = (IISSendMsgs)f.Layer.GetMessageGroup(typeof(IISSendMsgs));
            var errors = new List<string>();
            SendRecErrorEventHandler onError = (nr, e) => errors.Add(e.ToString());
            send.OnSendRecError += onError;
            string path = CctFile(ServerLine);
            // The run's status is not checked; only the errors and the untouched record matter.
            Run(send, () => send.Execute(Servers("0000"), Load(path), true, new ISVersionInfo(6, 30, 0), path, "", ""), errors);
            send.OnSendRecError -= onError;
            // The password check reports its own error, and Run's OnISFail handler adds the server
            // failure as "fail 3".
            Assert.Contains("CheckPasswordFailed", errors);
            Assert.Contains("fail 3", errors);
            Assert.Equal(new byte[] { 0x08, 0x10, 0x03, 0, 0xAA, 0xAA }, f.Device.NVRecords["4710"]);
        }

        /// <summary>The restart dialog's (managed, graceful) restart restarts a server only when its
        /// configuration processing state tells of a change that needs it.</summary>
        [Fact]
        public void ManagedRestartOnlyAfterConfigurationChange()
        {
            var restart = (IISRestartMsgs)f.Layer.GetMessageGroup(typeof(IISRestartMsgs));
            var errors = new List<string>();
            int restarts = f.Device.Restarts;
            // State 0 reports no change that needs a restart, so the first managed restart must
            // leave the count as it was.
            f.Device.ConfigState = 0;
            Run(restart, () => restart.Execute(new List<IISNr> { isNr }, false, true, 0, RestartHost.RestartForm, true, null), errors);
            Assert.Equal(restarts, f.Device.Restarts);
            // With the needs-restart state set, the same call must restart the server exactly
            // once.
            f.Device.ConfigState = IntercomServerStandIn.IntercomServerDevice.ConfigChangedNeedsRestart;
            Assert.True(Run(restart, () => restart.Execute(new List<IISNr> { isNr }, false, true, 0, RestartHost.RestartForm, true, null), errors));
            // errors collects both runs, so this check also covers the first, skipped restart.
            Assert.Equal("", string.Join(",", errors));
            Assert.Equal(restarts + 1, f.Device.Restarts);
        }
    }
}
