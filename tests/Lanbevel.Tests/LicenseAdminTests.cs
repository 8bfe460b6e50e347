using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IntercomServerStandIn;
using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Defines;
using Lanbevel.Communication.MessageLayer;
using LicenseServerStandIn;
using Xunit;

namespace Lanbevel.Tests
{
    /// <summary>
    /// The licence administration add-in (046) as the message layer loads it from its add-in list, against
    /// the licence table of the intercom-server stand-in and the licence-server stand-in (which refuses).
    /// </summary>
    [Collection("messagelayer")]
    public class LicenseAdminTests
    {
        private readonly MessageLayerFixture f;
        private readonly ILicenseAdminMsgs admin;
        private readonly IISNr isNr = new ISNr(3);
        /// <summary>
        /// Event texts in arrival order, such as "finished 3/1" or "restart 3 True"; tests compare
        /// the whole list, so any extra event fails them.
        /// </summary>
        private readonly List<string> events = new List<string>();

        public LicenseAdminTests(MessageLayerFixture fixture)
        {
            f = fixture;
            admin = (ILicenseAdminMsgs)f.Layer.GetMessageGroup(typeof(ILicenseAdminMsgs));
            // The licence requests use a default ISAndPassword, so a zero password keeps the
            // servers matching; DifferentPasswordStopsAtThatServer changes it to force a mismatch.
            f.Device.SystemPassword = 0;
            // Clearing first means each test sees exactly these two licences at indexes 1 and 2,
            // whatever earlier tests added, moved or deactivated.
            f.Device.Licences.Clear();
            f.Device.Licences.Add(new IntercomServerDevice.Licence { Index = 1, Address = 0x20, Product = 249, Type = 112, Generation = 1, Serial = "123456789", Checksum = 17, Timeout = 1 });
            f.Device.Licences.Add(new IntercomServerDevice.Licence { Index = 2, Address = 0x21, Product = 7, Type = 201, Generation = 2, Serial = "000000042", Checksum = 43, Timeout = 1 });
            admin.OnLicenseSyncTaskFinished += (nr, index, action) => events.Add("finished " + nr.Number + "/" + index);
            admin.OnLicenseSyncTaskError += (nr, index, command, text) => events.Add("error " + nr.Number + "/" + index + " " + text);
            admin.OnLicenseISMarkForRestart += (nr, deactivations) => events.Add("restart " + nr.Number + " " + deactivations);
            admin.OnLicenseAdminError += (nr, error) => events.Add("admin error " + nr.Number + " " + error);
            admin.OnLicenseAdminSpecError += (error, text) => events.Add("spec error " + error + " " + text);
        }

        /// <summary>
        /// Runs start and waits up to 30 seconds for OnFinished, failing the test on timeout.
        /// Returns the flag OnFinished passed, not whether the operation had no task errors.
        /// </summary>
        private bool Run(Action start)
        {
            bool successful = false;
            var done = new ManualResetEvent(false);
            // The handler is attached before start runs, so a finish raised during start is not
            // missed.
            admin.OnFinished += ok => { successful = ok; done.Set(); };
            start();
            Assert.True(done.WaitOne(30000));
            return successful;
        }

        private bool Synchronise(LicAdminSyncTasks tasks, SyncDirections direction)
        {
            return Run(() => admin.DoSynchronisation(tasks, direction, true));
        }

        private ILicenseInfo Licence(byte index, byte address)
        {
            IntercomServerDevice.Licence l = f.Device.Licences.First(d => d.Index == index);
            var info = new LicenseInfo(isNr, new Address(address));
            info.LicenseData.Add(new LicLiveData { LicenseIndex = index, Address = l.Address, ProductID = (short)l.Product, LicenseType = (short)l.Type, SerialNumber = l.Serial, LicChecksum = (short)l.Checksum });
            return info;
        }

        [Fact]
        public void GetLicenseDataReadsTheLicencesOfTheServer()
        {
            var storage = new CCTStorage();
            var server = new StorageIntercomServer(isNr);
            server.AddLine("DATA=0E00 0000 0500 0000/"); // the CPU card, so the cards come from the project
            storage.IntercomServers.Add(server);
            string name = null;
            ILicenseInfos read = null;
            admin.OnLicenseISInfo += (nr, n, serial, flags, type, cards, version) => name = n;
            admin.OnLicenseData += (nr, data) => read = data;

            // A null storage is not used here: the project's CPU-card line is needed for the
            // cards.
            Assert.True(Run(() => admin.GetLicenseData(new List<IISPasswd> { new ISAndPassword(isNr) }, storage, false)));

            Assert.Equal("Lobby", name);
            // Each string is index, address in hex, product, type, generation, serial, checksum
            // and timeout, so 0x20 appears as "20".
            Assert.Equal(new[] { "1 20 249 112 1 123456789 17 1", "2 21 7 201 2 000000042 43 1" },
                read.Select(i => i.LiveData).Select(d => string.Join(" ", d.LicenseIndex, d.Address.ToString("X2"), d.ProductID, d.LicenseType, d.Generation, d.SerialNumber, d.LicChecksum, d.Timeout)));
        }

        [Fact]
        public void GetCCTDataReportsTheServersOfTheProject()
        {
            var storage = new CCTStorage();
            var server = new StorageIntercomServer(isNr) { Type = IntercomServerTypes.IS300, SerialNr = "10000001" };
            server.AddLine("DATA=0E00 0000 0500 0000/");
            server.ImportLicenseInfos(new LicenseInfos { Licence(1, 0x20) });
            storage.IntercomServers.Add(server);
            string serial = null;
            int cards = 0;
            ILicenseInfos data = null;
            admin.OnLicenseISInfo += (nr, n, s, flags, type, c, version) => { serial = s; cards = c.Count; };
            admin.OnLicenseData += (nr, d) => data = d;

            Assert.True(Run(() => admin.GetCCTData(storage)));

            Assert.Equal("10000001", serial);
            Assert.Equal(1, cards);
            Assert.Equal(249, data.Single().LiveData.ProductID);
        }

        [Fact]
        public void DeactivationLeavesTheCodeForTheLicenceServer()
        {
            var tasks = new LicAdminSyncTasks();
            ILicAdminSyncTask task = tasks.CreateNewTask(isNr, 1, SyncCommandTypes.LicenseDeactivate, Licence(1, 0x20), 0, 0);

            Assert.True(Synchronise(tasks, SyncDirections.IntercomServer));

            // A deactivation sets the licence's timeout on the server to 0 and moves the task to
            // FinishDeactivate, holding the server's deactivation code for the licence server's
            // later step.
            Assert.Equal(0, f.Device.Licences[0].Timeout);
            Assert.Equal(SyncCommandTypes.FinishDeactivate, task.SyncCommand);
            Assert.Equal(f.Device.Licences[0].Code, task.LicenseInfo.DeactCode.Code);
            Assert.Equal(new[] { "finished 3/1", "restart 3 True" }, events);
        }

        [Fact]
        public void AddressChangeAndCentralFlagsReachTheServer()
        {
            var tasks = new LicAdminSyncTasks();
            tasks.CreateNewTask(isNr, 1, SyncCommandTypes.ChangeAddress, Licence(1, 0x30), 0, 0);
            // This overload takes a flags byte instead of a licence; the next assertions expect
            // 0x81 at offset 0x25 of NVRAM block "000E".
            tasks.CreateNewTask(isNr, 0x81);

            Assert.True(Synchronise(tasks, SyncDirections.IntercomServer));

            Assert.Equal(0x30, f.Device.Licences[0].Address);
            Assert.Equal(0x81, f.Device.NVRam["000E"][0x25]);
            // Both tasks succeeded, so both are removed from the list.
            Assert.Empty(tasks);
            Assert.Equal(new[] { "finished 3/1", "restart 3 False" }, events);
            // Servers 3 and 7 are expected online.
            Assert.Equal(new byte[] { 3, 7 }, admin.GetOnlineISs().Where(s => s.IsOnline).Select(s => s.ISNr.Number));
        }

        [Fact]
        public void MoveTakesTheLicenceToTheOtherServer()
        {
            ILicenseInfo move = Licence(2, 0x40);
            move.MoveLicenseToISNr = new ISNr(7);
            var tasks = new LicAdminSyncTasks();
            tasks.CreateNewTask(isNr, 2, SyncCommandTypes.LicenseMove, move, 0, 0);

            Assert.True(Synchronise(tasks, SyncDirections.IntercomServer));

            // Only index 1 stays on server 3 once licence 2 has left it.
            Assert.Equal(1, f.Device.Licences.Single().Index);
            Assert.Equal(0x40, move.LiveData.Address);
            Assert.Empty(tasks);
            // One finish and two restart notices, both for server 3, are expected.
            Assert.Equal(new[] { "finished 3/2", "restart 3 False", "restart 3 False" }, events);
        }

        [Fact]
        public void NewSerialNumberGoesToTheServersOtherTasks()
        {
            var tasks = new LicAdminSyncTasks();
            tasks.CreateNewTask(isNr, 1, SyncCommandTypes.RenewSerialNumber, Licence(1, 0x20), 123456789, 17);
            ILicAdminSyncTask activation = tasks.CreateNewTask(isNr, 2, SyncCommandTypes.FinishActivate, Licence(2, 0x21), 123456789, 17);
            string serial = null;
            Platforms platform = Platforms.NO_PLATFORM;
            admin.OnSerialNumberChanged += (nr, s) => serial = s;
            admin.OnPlatformInfoReceived += (nr, p) => platform = p;

            Assert.True(Synchronise(tasks, SyncDirections.IntercomServer));

            Assert.Equal("10000001", serial);
            Assert.Equal(Platforms.PLATFORM_SERIES7000, platform);
            // The renewal reads the server's serial 10000001 and passes it to the server's other
            // task; its checksum is 10000001 % 997 + 1 = 91 + 1 = 92.
            Assert.Equal(10000001, activation.ISSerialNr);
            Assert.Equal(10000001 % 997 + 1, activation.ISChecksum);
            // on a 7000 series server the licence is first activated at the licence server
            Assert.Equal(SyncCommandTypes.LicenseActivate, activation.SyncCommand);
            // The renewal task is removed once done; the activation stays, now waiting for the
            // licence server.
            Assert.Same(activation, tasks.Single());
        }

        [Fact]
        public void ActivationCodeIsRefusedByTheServer()
        {
            ILicenseInfo info = Licence(2, 0x21);
            info.ActCode = new LicActivationCode(true) { Code = "12345678901234567890" };
            var tasks = new LicAdminSyncTasks();
            tasks.CreateNewTask(isNr, 2, SyncCommandTypes.FinishActivate, info, 0, 0);

            // Synchronise still returns true: the refusal arrives as a task error, not as a failed
            // run.
            Assert.True(Synchronise(tasks, SyncDirections.IntercomServer));

            Assert.Contains("error 3/2 LicenseHandlingErrorTypes.WrongHardwareID", events);
            Assert.DoesNotContain(events, e => e.StartsWith("finished"));
            // The refused task stays in the list, so it can be sent again.
            Assert.Single(tasks);
        }

        [Fact]
        public void LicenceServerRefuses()
        {
            using (var server = new LicenseServer(17080))
            {
                // the settings of the web service addresses (what a host's configuration file sets)
                object settings = admin.GetType().Assembly.GetType("Lanbevel.Communication.MessageLayer.Properties.Settings").GetProperty("Default").GetValue(null);
                foreach (string service in new[] { "Transaction", "TransactionSecure" })
                {
                    settings.GetType().GetProperty("Item", new[] { typeof(string) }).SetValue(settings, server.Url + service + ".asmx",
                        new object[] { "Lanbevel_Communication_LicenseAdminAddIn_LicenseServer_" + service + "_" + service });
                }
                var tasks = new LicAdminSyncTasks();
                tasks.CreateNewTask(isNr, 1, SyncCommandTypes.LicenseActivate, Licence(1, 0x20), 10000001, 92);

                // Both runs are expected to end with OnFinished(false).
                Assert.False(Synchronise(tasks, SyncDirections.Server));
                Assert.False(Run(admin.UpdateProductDefinitions));

                // the product list is not asked for: the service credentials are hidden (zeroed key)
                Assert.Equal(new[] { "IsAccessible" }, server.Calls);
                // The second spec error's text is empty.
                Assert.Equal(new[] { "spec error LICENSE_SRV_UNREACHABLE LICADM.LicSrvUnreachable", "spec error SYNCHRONIZATION_FAILED " }, events);
            }
        }

        [Fact]
        public void DifferentPasswordStopsAtThatServer()
        {
            f.Device.SystemPassword = 0x1234;
            bool dataRead = false;
            admin.OnLicenseData += (nr, data) => dataRead = true;

            // Run still returns true; the mismatch shows only as an admin error for server 3.
            Assert.True(Run(() => admin.GetLicenseData(new List<IISPasswd> { new ISAndPassword(isNr) }, null, false)));

            // The licences of a server with another password are not read.
            Assert.False(dataRead);
            Assert.Equal(new[] { "admin error 3 NO_EQUAL_PASSWORD" }, events);
        }
    }
}
