using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using IntercomServerStandIn;
using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Defines;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.MessageLayer;
using State = Lanbevel.Communication.CommunicationCCT.State;
using Xunit;

namespace Lanbevel.Tests
{
    /// <summary>
    /// The licence administration (018): the worker as CommunicationCCT makes it, its dialog against
    /// the licence tables of the intercom-server stand-in (server 3 and server 7 of the same system),
    /// and the rules by which the dialog places licences.
    /// </summary>
    [Collection("communicationcct")]
    public class LicenseAdminWorkerTests : WorkerTestBase
    {
        // Licence products (LicenseProductID): C_LIS3_LAN_2 (230) fits IS300 servers and no card in
        // particular, C_LIS3_2B (227) IS300 servers and IP cards only, C_L8_IP_4C (118) LYNX_7 servers only.
        private const short Lan2 = 230, IP2B = 227, Lynx = 118;
        private const short RunLicence = 100;

        public LicenseAdminWorkerTests(CommunicationCCTFixture fixture) : base(fixture)
        {
            device.SystemPassword = 0;
            device.ServerType = 5;
            device.Licences.Clear();
            device.SerialNr = 10000001;
            device.NetworkServers.Clear();
            device.OtherOnlineServers.Clear();
        }

        private static T Field<T>(XtraFormLicenseAdmin form, string name) =>
            (T)typeof(XtraFormLicenseAdmin).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

        private static object Call(XtraFormLicenseAdmin form, string method, params object[] args) =>
            typeof(XtraFormLicenseAdmin).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
                .First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(form, args);

        /// <summary>
        /// Answers the message boxes shown while it lives (buttons in turn, the first button when none is
        /// left) and keeps their texts; a box is answered within a second.
        /// </summary>
        private sealed class MessageBoxes : IDisposable
        {
            public readonly List<string> Texts = new List<string>();
            private readonly Queue<string> answers;
            private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
            private Form last;

            public MessageBoxes(params string[] answers)
            {
                this.answers = new Queue<string>(answers);
                timer.Tick += (s, e) =>
                {
                    Form box = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible);
                    if (box == null || box == last)
                    {
                        return;
                    }
                    last = box;
                    Texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box));
                    string answer = this.answers.Count > 0 ? this.answers.Dequeue() : null;
                    Button button = box.Controls.OfType<Button>().FirstOrDefault(b => b.Text == answer) ?? box.Controls.OfType<Button>().First();
                    button.PerformClick();
                };
                timer.Start();
            }

            public void Dispose() => timer.Dispose();
        }

        [DllImport("libX11")] private static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11")] private static extern IntPtr XDefaultRootWindow(IntPtr display);
        [DllImport("libX11")] private static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);
        [DllImport("libX11")] private static extern int XChangeProperty(IntPtr display, IntPtr window, IntPtr property, IntPtr type, int format, int mode, ref IntPtr data, int elements);
        [DllImport("libX11")] private static extern int XCloseDisplay(IntPtr display);

        /// <summary>
        /// Makes a form the active window as a window manager does (Mono's Form.ActiveForm reads the
        /// root window's _NET_ACTIVE_WINDOW; Xvfb alone has none); IntPtr.Zero for none.
        /// </summary>
        private static void SetActiveWindow(IntPtr window)
        {
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            XChangeProperty(display, XDefaultRootWindow(display), XInternAtom(display, "_NET_ACTIVE_WINDOW", false), (IntPtr)33 /* XA_WINDOW */, 32, 0 /* replace */, ref window, 1);
            XCloseDisplay(display);
        }

        private static IntercomServerDevice.Licence Licence(byte index, byte address, short product) =>
            new IntercomServerDevice.Licence { Index = index, Address = address, Product = product, Type = RunLicence, Generation = 1, Serial = "12345678" + index % 10, Checksum = 10 + index, Timeout = 1 };

        /// <summary>
        /// The job: the licence server is tested (its waiting window closes), the dialog reads the servers'
        /// licences (and their cards, the detail rows show them), one licence is dragged to another slot
        /// of its server and one to the other server of the system, both synchronised; the stand-in's
        /// licence tables, read back by the dialog, hold them there.
        /// </summary>
        [Fact]
        public void LicencesReadMovedToAnotherSlotAndServerSynchronisedAndReadBack()
        {
            device.Licences.Add(Licence(1, 0x10, Lan2));
            device.Licences.Add(Licence(2, 0x11, IP2B));
            device.Cards.Clear();
            device.Cards[1] = new IntercomServerDevice.Card { Tag = 0x78, Version = 0x10 };    // IP (DSP IP4)
            device.Cards[2] = new IntercomServerDevice.Card { Tag = 0x72, Version = 0x10 };    // 4 telephone lines
            var other = new IntercomServerDevice { Number = 7, ServerType = 5, SerialNr = 10000001, SystemPassword = 0 };
            other.Cards.Clear();
            other.Cards[1] = new IntercomServerDevice.Card { Tag = 0x78, Version = 0x10 };
            device.AddNetworkServer(other);
            // the project knows server 3 only (its CPU card: an IS300); its other cards come from the server
            string path = Path.Combine(dir, "project.cct");
            File.WriteAllLines(path, new[] { "VERS=6.30", "TEXT=Licences", "TEXT=BLOCK 03", "DATA=8000 0810 0300 1234/",
                "DATA=0E00 0810 0300 0000 0000 5203 0000 0000 0000 0000 0000 0000 0000 0000 0000 0000 1234 0005 0000 0000 0000 0000 0300/" });

            XtraFormLicenseAdmin form = null;
            var messages = new MessageBoxes("Yes", "Yes");
            int step = 0;
            Func<DataSetLicenseAdmin> ds = () => Field<DataSetLicenseAdmin>(form, "dsLicenses");
            Func<bool> idle = () => Field<object>(form, "dialogState").ToString() == "Normal";
            Func<byte, DataSetLicenseAdmin.ISLicDetailsRow> row = index => ds().ISLicDetails.FirstOrDefault(r => r.ISNr == 3 && r.LicenseIndex == index && r.Live);
            string[] readBack = null;
            bool done = false, tested = false, waitingOpen = true;
            int detailRows = 0;
            string diag = "";
            DateTime clicked = DateTime.Now;
            DateTime end = DateTime.MaxValue;
            var timer = new System.Windows.Forms.Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                form = form ?? Application.OpenForms.OfType<XtraFormLicenseAdmin>().FirstOrDefault();
                if (form == null || done || Application.OpenForms.Cast<Form>().Any(f => f.GetType().Name == "MessageBoxForm"))
                {
                    return;
                }
                if (DateTime.Now > end)
                {
                    diag = ("state " + Field<object>(form, "dialogState") + " servers " + ds().IntercomServers.Count + " rows " + ds().ISLicDetails.Count() + " boxes " + string.Join("|", messages.Texts));
                    done = true;
                    form.Close();
                    return;
                }
                timer.Stop();
                try
                {
                    switch (step)
                    {
                        case 0: // the project's server has come in: test the licence server, then read the licences
                            if (idle() && ds().IntercomServers.Count >= 1 && Field<Button>(form, "btnTestLicenseServerConnectivity").Enabled)
                            {
                                if (!tested)
                                {
                                    tested = true;
                                    Field<Button>(form, "btnTestLicenseServerConnectivity").PerformClick();
                                    SetActiveWindow(form.Handle); // as under a window manager, the dialog stays the active window
                                    break;
                                }
                                SetActiveWindow(IntPtr.Zero);
                                Field<Button>(form, "btnGetData").PerformClick();
                                clicked = DateTime.Now;
                                step++;
                            }
                            break;
                        case 1: // move licence 1 from slot 1 to slot 2 (its card row)
                            if (idle() && row(1) == null && DateTime.Now > clicked.AddSeconds(3))
                            {
                                // the link to the server comes back a little after the dialog's disconnect: try again
                                Field<Button>(form, "btnGetData").PerformClick();
                                clicked = DateTime.Now;
                            }
                            else if (idle() && row(1) != null && row(2) != null && ds().ISCards.GetCard(7, 1) != null)
                            {
                                // before the question boxes: the waiting window is gone, the detail shown under the grid has rows
                                waitingOpen = Application.OpenForms.OfType<Lanbevel.Utils.UI.Forms.WaitingDialog>().Any(f => f.Visible);
                                var grid = Field<DevExpress.XtraGrid.GridControl>(form, "gridISDetail");
                                detailRows = grid.GetViewAt(new System.Drawing.Point(10, grid.Height - 10))?.RowCount ?? 0;
                                Call(form, "HandleLicDragDrop", new ISNr(3), (byte)2, ds().IntercomServers.GetISRow(new ISNr(3)).SerialNr, row(1));
                                Call(form, "HandleLicDragDrop", new ISNr(7), (byte)1, ds().IntercomServers.GetISRow(new ISNr(7)).SerialNr, row(2));
                                Field<Button>(form, "btnSyncBoth").PerformClick();
                                step++;
                            }
                            break;
                        case 2: // read back what the server now holds
                            if (idle() && Field<ILicAdminSyncTasks>(form, "syncTasks").Count == 0)
                            {
                                Field<Button>(form, "btnGetData").PerformClick();
                                step++;
                            }
                            break;
                        case 3:
                            if (idle() && row(1) != null && ds().ISLicDetails.Any(r => r.ISNr == 7 && r.Live))
                            {
                                readBack = ds().ISLicDetails.Where(r => r.Live).OrderBy(r => r.ISNr).ThenBy(r => r.LicenseIndex)
                                    .Select(r => r.ISNr + "/" + r.LicenseIndex + " " + r.AddressText + " " + r.ProductID + " " + (ActiveStates)r.ActiveState).ToArray();
                                done = true;
                                form.Close();
                            }
                            break;
                    }
                }
                finally
                {
                    timer.Start();
                }
            };
            // the worker connects by itself; the hub's link to the stand-in comes back a little after
            // another test's disconnect, so wait for it first (a busy machine may take long for both)
            for (DateTime until = DateTime.Now.AddSeconds(60); !cct.SilentConnect() && DateTime.Now < until;)
            {
                System.Threading.Thread.Sleep(500);
            }
            end = DateTime.Now.AddSeconds(120);
            try
            {
                timer.Start();
                cct.ISLicenseAdmin.Execute(path, 3, "");
            }
            finally
            {
                timer.Dispose();
                messages.Dispose();
            }

            Assert.True(done && DateTime.Now <= end, "the dialog did not finish in time (step " + step + ", " + diag + ")");
            Assert.False(waitingOpen, "the licence-server test's waiting window was still open");
            Assert.True(detailRows > 0, "no detail rows shown after Get Data");
            Assert.Equal(new[] { "LICADM.AskMoveInIS", "LICADM.AskMoveInIS" }, messages.Texts.Select(t => t.Split('\n')[0]));
            Assert.Equal(new[] { "1 20 230" }, device.Licences.Select(l => l.Index + " " + l.Address.ToString("X2") + " " + l.Product));
            Assert.Equal(new[] { "0 00 227" }, other.Licences.Select(l => l.Index + " " + l.Address.ToString("X2") + " " + l.Product));
            Assert.Equal(new[] { "3/1 02 / 01 230 Valid", "7/0 00 / 01 227 Valid" }, readBack);
            Assert.Contains("DATA=FE20", File.ReadAllText(path));
        }

        private static void AddServer(XtraFormLicenseAdmin form, DataSetLicenseAdmin ds, byte isNr, IntercomServerTypes type, string serialNr, params byte[] cardTags)
        {
            var cards = new DownloadDataCards();
            for (int slot = 1; slot <= cardTags.Length; slot++)
            {
                cards.Add(new DownloadDataCard(new byte[] { cardTags[slot - 1], 0x10, 0, 0, 0 }, new ISNr(isNr), (byte)(slot << 4), type));
            }
            ds.IntercomServers.Add(new ISNr(isNr), State.connected, "", 0, null);
            ds.IntercomServers.SetInfo(new ISNr(isNr), "IS " + isNr, serialNr, 0, type, 0, null);
            ds.ISCards.Update(form, cards);
        }

        private static ILicenseInfo LicenceInfo(byte isNr, byte index, byte address, short product)
        {
            var info = new LicenseInfo(new ISNr(isNr), new Address(address));
            info.LicenseData.Add(new LicLiveData { LicenseIndex = index, Address = address, ProductID = product, LicenseType = RunLicence, Generation = 1, SerialNumber = "12345678" + index % 10, LicChecksum = (short)(10 + index), Timeout = 1 });
            return info;
        }

        /// <summary>
        /// The rules by which the dialog places licences: a pool licence only on a card of its
        /// category and a server type it is made for (and an SIS server only with its base licence), a
        /// move only to a server with a free licence index, an address typed as "SS / II" taken and a
        /// bad one put back.
        /// </summary>
        [Fact]
        public void LicencesArePlacedOnlyWhereTheyFit()
        {
            var form = new XtraFormLicenseAdmin((ISLicenseAdmin)cct.ISLicenseAdmin);
            try
            {
                var storage = new CCTStorage();
                typeof(XtraFormLicenseAdmin).GetField("_storage", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, storage);
                var ds = Field<DataSetLicenseAdmin>(form, "dsLicenses");
                var infos = Field<IDictionary<Guid, ILicenseInfo>>(form, "rowLicenseInfos");
                var tasks = Field<ILicAdminSyncTasks>(form, "syncTasks");
                // server 3 (IS300) with an IP card in slot 1 and a SIP trunk card in slot 2; server 7 of
                // the same system with all licence indexes taken; server 5 an SIS without base licence
                AddServer(form, ds, 3, IntercomServerTypes.FUNCUBE_3_0, "10000001", 0x78, 0x58);
                AddServer(form, ds, 7, IntercomServerTypes.FUNCUBE_3_0, "10000001", 0x78);
                AddServer(form, ds, 5, IntercomServerTypes.SIS, "10000002", 0x78);
                ds.ISLicDetails.Update(form, LicenceInfo(3, 1, 0x10, Lan2), infos, tasks);
                for (byte index = 0; index <= (byte)LicenseConstants.LastISLicenseIndex; index++)
                {
                    ds.ISLicDetails.Update(form, LicenceInfo(7, index, 0x10, Lan2), infos, tasks);
                }
                ds.LicensePool.Add(form, IP2B, RunLicence, "T227-100-555555555-123", 0);
                ds.LicensePool.Add(form, Lynx, RunLicence, "T118-100-555555556-124", 0);
                Func<short, DataSetLicenseAdmin.LicensePoolRow> pool = product => ds.LicensePool.First(r => r.ProductID == product);
                Func<short, List<DataSetLicenseAdmin.LicensePoolRow>> one = product => new List<DataSetLicenseAdmin.LicensePoolRow> { pool(product) };

                using (var messages = new MessageBoxes("OK", "OK", "OK", "Yes", "OK"))
                {
                    Call(form, "AttachSelectedLicenses", new ISNr(3), IntercomServerTypes.FUNCUBE_3_0, (byte)2, one(IP2B));
                    Call(form, "AttachSelectedLicenses", new ISNr(3), IntercomServerTypes.FUNCUBE_3_0, (byte)1, one(Lynx));
                    Call(form, "AttachSelectedLicenses", new ISNr(5), IntercomServerTypes.sisServer, (byte)1, one(Lynx));
                    Assert.Empty(ds.ISLicDetails.Where(r => r.ProductID != Lan2));

                    // the IP licence fits the IP card: first free index, the central address, to be activated
                    Call(form, "AttachSelectedLicenses", new ISNr(3), IntercomServerTypes.FUNCUBE_3_0, (byte)1, one(IP2B));
                    DataSetLicenseAdmin.ISLicDetailsRow attached = ds.ISLicDetails.Single(r => r.ProductID == IP2B);
                    Assert.Equal("3 1 0 00 / 01 NotActivated", string.Join(" ", attached.ISNr, attached.Slot, attached.LicenseIndex, attached.AddressText, (ActiveStates)attached.ActiveState));
                    Assert.Equal(SyncCommandTypes.Activate, tasks.Single().SyncCommand);
                    Assert.DoesNotContain(ds.LicensePool, r => r.ProductID == IP2B);

                    // server 7 has no free index: the move is asked for and then refused
                    DataSetLicenseAdmin.ISLicDetailsRow moved = ds.ISLicDetails.Single(r => r.ISNr == 3 && r.ProductID == Lan2);
                    Assert.Equal(true, Call(form, "HandleLicDragDrop", new ISNr(7), (byte)1, "10000001", moved));
                    Assert.Equal(122, ds.ISLicDetails.Count(r => r.ISNr == 7));
                    Assert.Equal(3, moved.ISNr);
                    Assert.Single(tasks);

                    Assert.Equal(new[] { "LicenseNotForSlot", "WrongISTypeForLicense", "WrongHardwareID",
                        "LICADM.AskMoveInIS", "LICADM.NoFreeIndex" }, messages.Texts.Select(t => t.Split('\n')[0]));
                }

                // an address typed as "SS / II" is taken, into the licence the sync task sends too; a bad one is put back
                DataSetLicenseAdmin.ISLicDetailsRow row = ds.ISLicDetails.Single(r => r.ISNr == 3 && r.ProductID == Lan2);
                row.AddressText = "02 / 03";
                Assert.True(ds.ISLicDetails.UpdateAddressFromText(form, row, infos));
                Assert.Equal("34 2 34", string.Join(" ", row.Address, row.Slot, infos[row.Guid].Address.Number));
                row.AddressText = "17 / 09";
                Assert.False(ds.ISLicDetails.UpdateAddressFromText(form, row, infos));
                Assert.Equal("02 / 03 34", row.AddressText + " " + row.Address);

                // the pending activation goes into the project file only for a server it holds as new-generation (its
                // CPU card's type), as the file's licences are read back: else it counts as not stored (the dialog asks)
                var project = new Lanbevel.Communication.Common.StorageIntercomServer(new ISNr(3));
                storage.IntercomServers.Add(project);
                Assert.Equal(0, ds.ISLicDetails.UpdateStorage(storage, infos, tasks, default(SisPlatforms)));
                project.Type = IntercomServerTypes.FUNCUBE_3_0;
                Assert.Equal(1, ds.ISLicDetails.UpdateStorage(storage, infos, tasks, default(SisPlatforms)));
            }
            finally
            {
                form.Dispose();
            }
        }

        /// <summary>
        /// Key subscribers of an SIS: the dialog lists the subscribers the master says can be key
        /// subscribers, under the master (its serial number) and its server; activating three sends
        /// their MAC addresses to the master, which makes no runtime key: the activation fails and the
        /// devices wait.
        /// </summary>
        [Fact]
        public void KeySubscribersListedAndTheirActivationRefused()
        {
            device.ServerType = IntercomServerDevice.SisServerType;
            device.ResetSis();
            IISLicenseAdmin worker = cct.ISLicenseAdmin;
            IKeySubscribers subscribers = worker.CreateKeySubscribers();
            for (ushort i = 1; i <= 4; i++)
            {
                if (i < 4)
                {
                    device.SisPossibleKeySubscribers.Add("FFFF010" + i);
                }
                subscribers.Add(worker.CreateKeySubscriber(10000001, 3, IntercomServerDevice.SisServerType, (ushort)(0x10 + i), (uint)(0x100 + i), "Door " + i,
                    (ushort)StationTypes.CM7500, 0, worker.CreateMacAddress("00:11:22:33:44:0" + i), false));
            }
            string path = Path.Combine(dir, "sis.cct");
            File.WriteAllLines(path, new[] { "VERS=6.30", "TEXT=SIS", "TEXT=BLOCK 03", "DATA=8000 0810 0300 1234/",
                "DATA=0E00 0810 0300 0000 0000 5203 0000 0000 0000 0000 0000 0000 0000 0000 0000 0000 0000 000A 0000 0000 0000 0000 0300/" });

            XtraFormSelectKeySubscribers form = null;
            var messages = new MessageBoxes("OK", "OK");
            string[] listed = null;
            string masterState = null;
            bool done = false, clicked = false;
            string diag = "";
            DateTime end = DateTime.MaxValue;
            var timer = new System.Windows.Forms.Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                form = form ?? Application.OpenForms.OfType<XtraFormSelectKeySubscribers>().FirstOrDefault();
                if (form == null || done || Application.OpenForms.Cast<Form>().Any(f => f.GetType().Name == "MessageBoxForm"))
                {
                    return;
                }
                var ds = (DataSetKeySubscribers)typeof(XtraFormSelectKeySubscribers).GetField("dataSetKeySubscribers", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                var ok = (Control)typeof(XtraFormSelectKeySubscribers).GetField("bttnOk", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                DataSetKeySubscribers.IntercomServersRow master = ds.IntercomServers.GetSisMaster(10000001);
                if (DateTime.Now > end)
                {
                    diag = "servers " + string.Join(",", ds.IntercomServers.Select(r => r.ISNr + ":" + r.ParentId + ":" + (IntercomServerState)r.State)) + " subscribers " + ds.Subscribers.Count() + " boxes " + string.Join("|", messages.Texts);
                    done = true;
                    form.Close();
                }
                else if (!clicked && master != null && ds.Subscribers.Count() == 3 && master.GetFirstOnlineIS() != null)
                {
                    listed = ds.IntercomServers.Select(r => r.Name + "<" + (r.IsSisMaster ? "" : r.GetSisMasterRow().Name))
                        .Concat(ds.Subscribers.Select(r => r.Name + " " + r.MacAddress)).ToArray();
                    foreach (DataSetKeySubscribers.SubscribersRow subscriber in ds.Subscribers)
                    {
                        subscriber.KeySubscriber = true;
                    }
                    clicked = true;
                    // the state the activation gives the master (the dialog's poll sets it anew every 5 s)
                    ds.IntercomServers.ColumnChanged += (o, a) => masterState = a.Row == master && a.Column.ColumnName == "AdditionalStateText" && a.ProposedValue is string text ? (IntercomServerState)master.State + " " + text : masterState;
                    timer.Stop();
                    ((Button)ok).PerformClick();
                    timer.Start();
                }
                else if (clicked && messages.Texts.Count == 2)
                {
                    done = true;
                    form.Close();
                }
            };
            for (DateTime until = DateTime.Now.AddSeconds(60); !cct.SilentConnect() && DateTime.Now < until;)
            {
                System.Threading.Thread.Sleep(500);
            }
            end = DateTime.Now.AddSeconds(120);
            IKeySubscribers result;
            try
            {
                timer.Start();
                result = worker.SelectKeySubscriber(path, subscribers);
            }
            finally
            {
                timer.Dispose();
                messages.Dispose();
            }

            Assert.True(done && DateTime.Now <= end, "the dialog did not finish in time " + diag);
            Assert.Equal(new[] { "10000001<", "003<10000001", "Door 1 00:11:22:33:44:01", "Door 2 00:11:22:33:44:02", "Door 3 00:11:22:33:44:03" }, listed);
            Assert.Equal(new[] { "XtraFormSelectKeySubscribers.ActivationProceedMessage", "KeySubscribers.UpdateFailed" }, messages.Texts);
            Assert.Equal("Error XtraFormSelectKeySubscribers.Error.InvalidRuntimeKey", masterState);
            Assert.Equal(new[] { "001122334401", "001122334402", "001122334403" }, device.SisPendingActivations.Select(IntercomServerDevice.ToHex));
            Assert.Null(result);
        }

        /// <summary>
        /// The licence grid's address editor takes an address typed as slot and index (its mask is a shipped text);
        /// typed into a card's licence row and committed with Tab, an address on another card moves the licence there, to be synchronised.
        /// </summary>
        [Fact]
        public void TheAddressEditorTakesATypedAddress()
        {
            using (var form = new XtraFormLicenseAdmin((ISLicenseAdmin)cct.ISLicenseAdmin))
            using (new MessageBoxes())
            {
                var ds = Field<DataSetLicenseAdmin>(form, "dsLicenses");
                typeof(XtraFormLicenseAdmin).GetField("_storage", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, new CCTStorage());
                AddServer(form, ds, 3, IntercomServerTypes.FUNCUBE_3_0, "10000001", 0x78, 0x58);
                foreach (byte index in new byte[] { 1, 2 })
                {
                    ds.ISLicDetails.Update(form, LicenceInfo(3, index, (byte)(0x0F + index), Lan2), Field<IDictionary<Guid, ILicenseInfo>>(form, "rowLicenseInfos"), Field<ILicAdminSyncTasks>(form, "syncTasks"));
                }
                var servers = Field<DevExpress.XtraGrid.Views.Grid.GridView>(form, "gridViewISList");
                servers.ExpandMasterRow(0);
                var cards = (DevExpress.XtraGrid.Views.Grid.GridView)servers.GetDetailView(0, 0);
                cards.ExpandMasterRow(0);
                var licences = (DevExpress.XtraGrid.Views.Grid.GridView)cards.GetDetailView(0, 0);
                licences.FocusedRowHandle = 1;
                licences.FocusedColumn = licences.Columns["AddressText"];
                licences.ShowEditor();
                var edit = (DevExpress.XtraEditors.TextEdit)licences.ActiveEditor;
                edit.MaskBox.Text = "0203";
                Assert.Equal("02 / 03", edit.MaskBox.Text);
                form.ActiveControl = edit.MaskBox;
                // Tab pressed in the editor of licence 2 of card 1 (the key goes up from the box as the form hands it): the focus moves on in the remaining row
                Assert.True((bool)typeof(Control).GetMethod("ProcessDialogKey", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(edit.MaskBox, new object[] { Keys.Tab }));
                Assert.Equal("0 ProductIDText", licences.FocusedRowHandle + " " + licences.FocusedColumn.FieldName);
                Assert.Equal("2 34", string.Join(" ", ds.ISLicDetails.Where(r => r.Slot == 2).Select(r => r.LicenseIndex + " " + r.Address)));
                Assert.Equal(SyncCommandTypes.MoveNetAdr, Field<ILicAdminSyncTasks>(form, "syncTasks").Single().SyncCommand);
            }
        }
    }
}
