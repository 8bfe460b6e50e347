/*
 * Drives the IPStationConfig main form through its own handlers as a user would, with xUnit. The
 * ConfigForm fixture fills the static shared-memory field of Start and opens the form on a
 * dedicated STA thread with its own message loop. It waits for the form to be shown and then picks
 * a network adapter. A 300 ms timer on that thread answers every other visible dialog from the
 * Answers queue. Tests reach private fields and handlers through reflection and marshal each
 * action onto the UI thread with Invoke. All tests share this one form, so each test's constructor
 * first waits until earlier rounds have finished and then drops leftover answers.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using IPStationConfig.IPStation;
using Lanbevel.Communication.IPCommunication;
using Xunit;

namespace Lanbevel.Tests
{
    /// <summary>
    /// IPStationConfigForm created directly (the start ends at the product-key check), run on its own
    /// UI thread (needs a display: xvfb-run), joined to the stand-in stations' adapter as a user picks
    /// it. Dialogs are answered from a queue: a file name, a button caption or a password.
    /// </summary>
    public sealed class ConfigForm : IDisposable
    {
        /// <summary>
        /// Covers private and public instance members, so Get and Call can reach the form's
        /// designer fields and event handlers.
        /// </summary>
        const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
        /// <summary>
        /// Assigned on the UI thread inside the thread's lambda; the constructor reads it only
        /// after the Shown signal, so it is set by then.
        /// </summary>
        public IPStationConfigForm Form;
        /// <summary>
        /// Answer reads this queue from the front: a dialog takes the first entry, and the entry is
        /// removed only when the dialog has a matching button. Tests enqueue an answer before the
        /// click that opens the dialog.
        /// </summary>
        public readonly ConcurrentQueue<string> Answers = new ConcurrentQueue<string>();
        /// <summary>The dialogs seen: title and number of pictures (pages of a print preview).</summary>
        public readonly List<string> Seen = new List<string>();
        private readonly Thread ui;

        public ConfigForm()
        {
            var shown = new ManualResetEvent(false);
            // Everything the form needs, including its creation and Application.Run, happens on
            // this thread, so the form's handle and message loop belong to it.
            ui = new Thread(() =>
            {
                // what Start.Main sets up before the licence check
                typeof(Start).GetField("sharedMemory", BindingFlags.NonPublic | BindingFlags.Static)
                    .SetValue(null, IPStationConfig.IPStation.MemoryMappedFile.CreateMMF("Local\\sharedMemoryIPStationConfig", IPStationConfig.IPStation.MemoryMappedFile.FileAccess.ReadWrite, 8));
                Form = new IPStationConfigForm();
                // A Windows Forms timer ticks through the thread's message loop, including the
                // nested loop of a modal dialog, so Answer still runs while a handler blocks in
                // ShowDialog.
                var timer = new System.Windows.Forms.Timer { Interval = 300 };
                timer.Tick += (s, e) => Answer();
                timer.Start();
                Form.Shown += (s, e) => shown.Set();
                // Application.Run blocks this thread until the main form closes; Dispose relies on
                // that to end the thread with Join.
                Application.Run(Form);
            });
            // Windows Forms controls and the clipboard used by the copy and paste tests need a
            // single-threaded apartment.
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            // The wait ends only after the message loop has shown the form; after 30 s the assert
            // throws, and the fixture fails to construct.
            Assert.True(shown.WaitOne(30000));
            Ui(() =>
            {
                var adapters = Get<BarListItem>("barListItemAdapters");
                // Calls the list's click handler with the index of the first adapter whose text
                // contains "vipst0"; if none matches, FindIndex yields -1 and that index is passed
                // on unchanged.
                Call("barListItem_ListItemClick", adapters, new ListItemClickEventArgs(adapters, adapters.Strings.FindIndex(a => a.Contains("vipst0"))));
            });
        }

        public void Dispose()
        {
            // Invoke needs a window handle, so a form whose handle was never created is not closed
            // through it.
            if (Form.IsHandleCreated) Ui(() => Form.Close());
            // A bounded join, so a message loop that does not end cannot hang the test run.
            ui.Join(5000);
        }

        /// <summary>
        /// Runs on every timer tick. For each visible dialog it chooses a button from the next
        /// answer. For example, "/tmp/ipsc-test-list.xml" on a file dialog titled "Save As" is
        /// typed into the name box and followed by "Save". "Yes" on a message box clicks "Yes". On
        /// a SetPasswordForm, the answer is typed into each text edit and "OK" is clicked.
        /// </summary>
        private void Answer()
        {
            // The list is copied first, because clicking or closing a dialog changes
            // Application.OpenForms during the loop.
            foreach (Form d in Application.OpenForms.Cast<Form>().Where(d => d != Form && d.Visible).ToList())
            {
                // Only peeks, so an answer stays queued for a later dialog when this one has no
                // button that fits it.
                Answers.TryPeek(out string a);
                List<Control> all = Flatten(d).ToList();
                // The picture boxes are counted to give the page count of a print preview.
                Seen.Add(d.Text + (d.InvokeRequired ? " (not on the UI thread)" : "") + ": " + all.OfType<PictureBox>().Count());
                // Only a plain ComboBox qualifies, not a derived type, and one whose text contains
                // "(*." is the file-type filter. The name box is the first box left after that.
                ComboBox name = all.OfType<ComboBox>().FirstOrDefault(c => c.GetType() == typeof(ComboBox) && !c.Text.Contains("(*."));
                // A file dialog is recognised by its name box together with an answer that starts
                // with "/". It then gets "Open" when its title is "Open", and "Save" otherwise.
                // Any other dialog uses the answer itself as the caption.
                string button = d is SetPasswordForm ? "OK" : name != null && a != null && a.StartsWith("/") ? (d.Text == "Open" ? "Open" : "Save") : a;
                // Mnemonic ampersands are removed, so "&Yes" matches "Yes"; with an empty queue no
                // button is chosen and the dialog is closed.
                Button b = a == null ? null : all.OfType<Button>().FirstOrDefault(x => x.Text.Replace("&", "") == button);
                if (b == null)
                {
                    d.Close(); // an unexpected dialog: the test then fails on what it checks
                    continue;
                }
                // The answer is consumed only now, after a button was found.
                Answers.TryDequeue(out a);
                if (d is SetPasswordForm)
                    foreach (TextEdit t in all.OfType<TextEdit>()) t.EditValue = a;
                // When the button differs from the answer, the answer was a file path and goes
                // into the name box before the click.
                if (name != null && button != a) name.Text = a;
                b.PerformClick();
            }
        }

        /// <summary>
        /// Depth first: each child comes before its own descendants, and c itself is not included.
        /// </summary>
        private static IEnumerable<Control> Flatten(Control c) => c.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(Flatten(k)));

        /// <summary>
        /// Control.Invoke blocks until the delegate has run on the UI thread and passes on an
        /// exception thrown there, so asserts see failures from the form.
        /// </summary>
        public void Ui(Action a) => Form.Invoke(a);
        public T Ui<T>(Func<T> f) => (T)Form.Invoke(f);
        public T Get<T>(string field) => (T)typeof(IPStationConfigForm).GetField(field, Any).GetValue(Form);
        /// <summary>
        /// Picks the first method with that name and that parameter count, so overloads that differ
        /// only in parameter types cannot be chosen.
        /// </summary>
        public object Call(string method, params object[] args) =>
            typeof(IPStationConfigForm).GetMethods(Any).First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(Form, args);
        /// <summary>
        /// Passes null for both sender and event arguments, so it only suits handlers that read
        /// neither.
        /// </summary>
        public void Click(string handler) => Ui(() => Call(handler, null, null));
        public void Press(string button) => Ui(() => Call(button + "_Click", null, EventArgs.Empty));
        /// <summary>
        /// Sets EditValue, as the user's edit would, rather than Text.
        /// </summary>
        public void Type(string field, string text) => Ui(() => Get<TextEdit>(field).EditValue = text);
        public IPLibrary Lib => Get<IPLibrary>("_ipLib");
        public DevExpress.XtraGrid.Views.BandedGrid.BandedGridView View => Get<DevExpress.XtraGrid.Views.BandedGrid.BandedGridView>("gvStations");
        /// <summary>
        /// Builds a new list on each call, holding the grid's own Station objects, so changing a
        /// returned station changes the grid's data. A data source that is no Station sequence
        /// gives an empty list.
        /// </summary>
        public List<Station> Rows => ((Get<DevExpress.XtraGrid.GridControl>("gcStations").DataSource as IEnumerable<Station>) ?? new Station[0]).ToList();
        /// <summary>
        /// Returns -1 when no row has that MAC.
        /// </summary>
        public int Row(string mac) => Rows.FindIndex(s => s.MacAddress == mac);

        /// <summary>Clear the list, query stations: broadcast, then read the settings of every station found.</summary>
        public void Scan()
        {
            // the library's signal that its query round has ended (all read, or its time is up)
            var read = new ManualResetEvent(false);
            // Kept in a variable so the same delegate instance can be removed afterwards.
            IPLibrary.AllStationsReadDelegate done = (s, e) => read.Set();
            Lib.AllStationsReadEvent += done;
            // The list is cleared first, so the row count checked below counts only stations found
            // in this round.
            Click("btnClearSettings_ItemClick");
            Click("bbiQueryStations_ItemClick");
            // The result is ignored: if the round times out, the WaitFor below still checks the
            // rows.
            read.WaitOne(20000);
            Lib.AllStationsReadEvent -= done;
            // Four is the number of stations S1 to S4; the round counts as finished only when none
            // is querying and the library has no settings query running.
            IPStations.WaitFor(() => Rows.Count >= 4 && Rows.All(s => s.Status != Station.StatusE.Querying) && !Lib.AtLeastOneQuerySettingsRunning, 20);
            Thread.Sleep(1000);
        }

        /// <summary>The grid control of the stations' view (the stand-in's DataGridView).</summary>
        public DataGridView Grid => Ui(() => Flatten(Get<DevExpress.XtraGrid.GridControl>("gcStations")).OfType<DataGridView>().First());
        public DevExpress.XtraGrid.Columns.GridColumn Column(string name) => Get<DevExpress.XtraGrid.Columns.GridColumn>(name);

        // input as the window system hands it to a control: a left click, a key message, a key event
        static readonly MethodInfo WndProc = typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
        /// <summary>
        /// Sends a press and then a release message. The y coordinate 5 is packed into the high
        /// word and x into the low word, so the default click lands at (5, 5) in client
        /// coordinates.
        /// </summary>
        public static void ClickOn(Control c, int x = 5)
        {
            foreach (int msg in new[] { 0x201, 0x202 }) WndProc.Invoke(c, new object[] { Message.Create(c.Handle, msg, (IntPtr)(msg == 0x201 ? 1 : 0), (IntPtr)((5 << 16) | x)) });
        }
        public static void Press(Control c, Keys key)
        {
            var m = Message.Create(c.Handle, 0x100, (IntPtr)key, IntPtr.Zero);
            // Runs PreProcessMessage first, as the message loop does, so Enter and Escape reach
            // dialog-key handling such as a form's CancelButton. WndProc runs only if the key was
            // not handled there.
            if (!c.PreProcessMessage(ref m)) WndProc.Invoke(c, new object[] { m });
        }
        public static void TypeInto(Control c, string text)
        {
            // Sends one character message per char of text.
            foreach (char ch in text) WndProc.Invoke(c, new object[] { Message.Create(c.Handle, 0x102, (IntPtr)ch, IntPtr.Zero) });
        }
        public static void KeyDown(Control c, Keys keys) =>
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { new KeyEventArgs(keys) });
        public void GridKey(Keys keys) =>
            typeof(DataGridView).GetMethod("ProcessDataGridViewKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Grid, new object[] { new KeyEventArgs(keys) });

        public void Select(params string[] macs) => Ui(() =>
        {
            // The first MAC gets the focused row; then the selection is replaced by all the given
            // rows. A MAC that is not listed gives row -1.
            View.FocusedRowHandle = Row(macs[0]);
            View.ClearSelection();
            foreach (string mac in macs) View.SelectRow(Row(mac));
        });
    }

    /// <summary>
    /// Tests in one xUnit collection do not run in parallel, so only one test at a time uses the
    /// stations and the shared form.
    /// </summary>
    [Collection("ipstations")]
    public class IPStationConfigTests : IClassFixture<ConfigForm>
    {
        /// <summary>
        /// The four MACs that each scan is expected to list.
        /// </summary>
        const string S1 = "00:0C:AB:10:00:01", S2 = "00:0C:AB:10:00:02", S3 = "00:0C:AB:10:00:03", S4 = "00:0C:AB:10:00:04";

        // one form for all tests: a second form's window does not outlive the first one's message loop under Mono
        private readonly ConfigForm c;

        /// <summary>
        /// xUnit builds a new instance for each test, so this wait runs before every test.
        /// </summary>
        public IPStationConfigTests(IPStations net, ConfigForm form)
        {
            c = form;
            // let the reboot, reset and query rounds of an earlier test end
            var busy = new[] { Station.StatusE.Querying, Station.StatusE.Rebooting, Station.StatusE.DownloadFirmware, Station.StatusE.WaitAll, Station.StatusE.WaitQuerySettings, Station.StatusE.WaitSetFactoryDefault };
            IPStations.WaitFor(() => !c.Lib.AtLeastOneWriteSettingsRunning && !c.Lib.AtLeastOneDownloadRunning && !c.Lib.AtLeastOneQuerySettingsRunning
                && !c.Rows.Any(s => busy.Contains(s.Status)), 40);
            // Drops answers that an earlier test queued but no dialog used.
            while (c.Answers.TryDequeue(out _)) { }
        }

        private static string Temp(string name) => Path.Combine(Path.GetTempPath(), "ipsc-test-" + name);

        [Fact]
        public void ChooseAdapterAndScan_ListsTheVendorStationsWithTheirSettings()
        {
            // The fixture's adapter choice must already have left the network status at Ok.
            Assert.Equal(NetStatusE.Ok, c.Get<NetStatusE>("_NetStatus"));
            c.Scan();
            Assert.Equal(new[] { S1, S2, S3, S4 }, c.Rows.Select(s => s.MacAddress).OrderBy(m => m));
            // Stations whose password does not match are left out of the subnet check.
            Assert.All(c.Rows.Where(s => s.PasswordMatches), s => Assert.Equal("255.255.255.0", s.SubnetMask));
        }

        [Fact]
        public void Scan_WithAPlaceholderStartThatIsNoNumber_StillListsTheStations()
        {
            // Saved and restored in finally, so a failing scan does not leave "one" in the field
            // for later tests on the shared form.
            string start = c.Ui(() => c.Get<TextEdit>("tbPlaceholderStart").Text);
            c.Type("tbPlaceholderStart", "one");
            try
            {
                c.Scan();
            }
            finally
            {
                c.Type("tbPlaceholderStart", start);
            }
            Assert.Equal(new[] { S1, S2, S3, S4 }, c.Rows.Select(s => s.MacAddress).OrderBy(m => m));
        }

        [Fact]
        public void DefaultValueButtons_FillTheSelectedRows_AndCtrlZRestoresACell()
        {
            c.Scan();
            // the first row focused, then Shift+Down in the grid: the second row joins the selection
            c.Ui(() => { c.View.FocusedRowHandle = 0; c.GridKey(Keys.Shift | Keys.Down); });
            Station a = c.Rows[0], b = c.Rows[1];
            string oldIp = b.IPAddress, oldCallNr = b.CallNr, oldDesc = b.Description;
            Assert.Equal(new[] { 0, 1 }, c.Ui(() => c.View.GetSelectedRows()));
            c.Type("tbDefaultIP", "10.0.0.50");
            c.Type("tbDefaultSubnet", "255.255.0.0");
            c.Type("tbDefaultRouterIP", "10.0.0.1");
            c.Type("tbDefaultCallNr", "1{ip4}");
            c.Type("tbDefaultDesc", "Box {n:000}");
            foreach (string button in new[] { "btSetDefaultIP", "btSetDefaultSubnet", "btSetDefaultRouterIP", "btSetDefaultCallNr", "btSetDefaultDesc" })
            {
                // one at a time, as a user clicks them: the grid is refreshed in between
                c.Press(button);
                // Each press waits until the form has cleared _refreshNeeded before the next
                // button is pressed.
                IPStations.WaitFor(() => !c.Get<bool>("_refreshNeeded"), 5);
            }
            Assert.Equal(new[] { "10.0.0.50", "10.0.0.51" }, new[] { a.IPAddress, b.IPAddress });
            Assert.Equal(new[] { "255.255.0.0", "10.0.0.1" }, new[] { b.SubnetMask, b.RouterIP });
            Assert.Equal(new[] { "1050", "1051", "Box 100", "Box 101" }, new[] { a.CallNr, b.CallNr, a.Description, b.Description });
            Assert.True((bool)c.Call("IsStationParamModified", c.Rows.IndexOf(b)));

            // Ctrl+Z typed in the open editor of a cell: an IP cell (its own editor) and a CallNr cell (the grid's)
            foreach (string column in new[] { "colIpAddress", "colCallNr" })
                c.Ui(() =>
                {
                    c.View.FocusedRowHandle = c.Rows.IndexOf(b);
                    c.View.FocusedColumn = c.Column(column);
                    c.View.ShowEditor();
                    // An IP cell opens a TextEdit whose MaskBox takes the keys; a CallNr cell has
                    // no such editor, so the grid's EditingControl is used.
                    ConfigForm.KeyDown((c.View.ActiveEditor as TextEdit)?.MaskBox ?? c.Grid.EditingControl, Keys.Control | Keys.Z);
                });
            Assert.Equal(new[] { oldIp, oldCallNr }, new[] { b.IPAddress, b.CallNr });
            // Ctrl+Shift+Z typed in the grid (no editor open) restores the whole row
            c.Ui(() => ConfigForm.KeyDown(c.Grid, Keys.Control | Keys.Shift | Keys.Z));
            Assert.Equal(oldDesc, b.Description);
            Assert.False((bool)c.Call("IsStationParamModified", c.Rows.IndexOf(b)));
        }

        [Fact]
        public void DefaultCallNrAndDescription_WithAnEmptyPlaceholderStart_StillFillTheSelectedRow()
        {
            c.Scan();
            c.Select(S1);
            string start = c.Ui(() => c.Get<TextEdit>("tbPlaceholderStart").Text);
            // An empty placeholder start must not stop the presets from being applied.
            c.Type("tbPlaceholderStart", "");
            c.Type("tbDefaultCallNr", "77");
            c.Type("tbDefaultDesc", "Door");
            try
            {
                c.Press("btSetDefaultCallNr");
                c.Press("btSetDefaultDesc");
            }
            finally
            {
                c.Type("tbPlaceholderStart", start);
            }
            Station s = c.Rows[c.Row(S1)];
            Assert.Equal(new[] { "77", "Door" }, new[] { s.CallNr, s.Description });
        }

        [Fact]
        public void GridEditors_RefuseATypedPortOutOfRange_AndTheFocusGoesWhereTheUserPutsIt()
        {
            c.Scan();
            DataGridView grid = c.Grid;
            Station s1 = c.Rows[c.Row(S1)];
            // Kept, so the assert can check that a refused port leaves it unchanged.
            int port = s1.FirstPort;
            // a Port typed into the grid's own cell editor, then Enter: out of range it stays in the editor and the
            // station keeps its port; a valid one is taken
            c.Ui(() =>
            {
                c.View.FocusedRowHandle = c.Row(S1); c.View.FocusedColumn = c.Column("colPort"); c.View.ShowEditor(); grid.EditingControl.Focus();
                // 70000 is above 65535, the highest port, so Enter must not commit it.
                ConfigForm.TypeInto(grid.EditingControl, "70000"); ConfigForm.Press(grid.EditingControl, Keys.Enter);
            });
            Assert.Equal(new object[] { true, "70000", port }, c.Ui(() => new object[] { grid.IsCurrentCellInEditMode, grid.EditingControl?.Text, s1.FirstPort }));
            // SelectAll makes the typed 6000 replace the refused text instead of adding to it.
            c.Ui(() => { ((TextBox)grid.EditingControl).SelectAll(); ConfigForm.TypeInto(grid.EditingControl, "6000"); ConfigForm.Press(grid.EditingControl, Keys.Enter); });
            Assert.Equal(new object[] { false, 6000 }, c.Ui(() => new object[] { grid.IsCurrentCellInEditMode, s1.FirstPort }));

            // The MaskBox is the inner text box that takes the focus when the field is clicked.
            Control callNr = c.Get<TextEdit>("tbDefaultCallNr").MaskBox;
            // a Color cell editor open, then a click into a preset field: the field has the focus
            c.Ui(() => { c.View.FocusedRowHandle = c.Row(S1); c.View.FocusedColumn = c.Column("colColor"); c.View.ShowEditor(); });
            Assert.NotNull(c.Ui(() => c.View.ActiveEditor));
            c.Ui(() => ConfigForm.ClickOn(callNr));
            IPStations.WaitFor(() => c.Ui(() => callNr.Focused), 3);
            Assert.True(c.Ui(() => callNr.Focused && c.View.ActiveEditor == null));

            // the grid's own cell editor closed with Escape, an IP cell's editor with Enter: the grid has the focus
            c.Ui(() => { c.View.FocusedColumn = c.Column("colCallNr"); c.View.ShowEditor(); grid.EditingControl.Focus(); ConfigForm.Press(grid.EditingControl, Keys.Escape); });
            Assert.True(c.Ui(() => grid.Focused));
            c.Ui(() => { c.View.FocusedColumn = c.Column("colIpAddress"); c.View.ShowEditor(); ConfigForm.Press(((TextEdit)c.View.ActiveEditor).MaskBox, Keys.Enter); });
            Assert.True(c.Ui(() => grid.Focused && c.View.ActiveEditor == null));
            // Escape closes an IP cell's editor also on a form with a CancelButton (the open editor takes it first)
            var set = c.Get<SimpleButton>("btSetDefaultCallNr");
            // The CancelButton is set and cleared within one Invoke, so no other test sees it.
            c.Ui(() => { c.Form.CancelButton = set; c.View.ShowEditor(); ConfigForm.Press(((TextEdit)c.View.ActiveEditor).MaskBox, Keys.Escape); c.Form.CancelButton = null; });
            Assert.True(c.Ui(() => grid.Focused && c.View.ActiveEditor == null));

            // the grid's own cell editor or an IP cell's editor open, a click on a "set" button: the button has the focus
            // (Mono drops it with the editor closed on leaving the grid)
            foreach (string column in new[] { "colCallNr", "colIpAddress" })
            {
                // Which editor is open depends on the column, so the focus goes to whichever
                // exists before the click on the button.
                c.Ui(() => { grid.Focus(); c.View.FocusedColumn = c.Column(column); c.View.ShowEditor(); (grid.EditingControl ?? c.View.ActiveEditor).Focus(); ConfigForm.ClickOn(set); });
                IPStations.WaitFor(() => c.Ui(() => set.Focused), 3);
                Assert.True(c.Ui(() => set.Focused && !grid.IsCurrentCellInEditMode && c.View.ActiveEditor == null), column);
            }
        }

        [Fact]
        public void DuplicateIPs_WarningShowsOnTheUIThreadAndIsClosed()
        {
            c.Scan();
            // Two rows now share one IP, so the end of a query round must raise the duplicate
            // warning.
            c.Rows[c.Row(S2)].IPAddress = c.Rows[c.Row(S1)].IPAddress;
            c.Seen.Clear();
            // Answers the warning with OK.
            c.Answers.Enqueue("OK");
            // the library ends its query round on its query thread
            var query = new Thread(() => c.Lib.RaiseAllStationsRead(c.Lib, new AllStationsReadEventArgs()));
            query.Start();
            Assert.True(query.Join(10000));
            IPStations.WaitFor(() => c.Answers.IsEmpty, 10);
            // Split at ':' drops the picture count. A dialog created off the UI thread carries the
            // extra mark in its title part and fails this comparison.
            Assert.Equal(new[] { "IPStationConfig Warning" }, c.Seen.Select(d => d.Split(':')[0]));
        }

        [Fact]
        public void CopyAndPaste_TakeTheFocusedCellAndWholeRowsFromTheClipboard()
        {
            c.Scan();
            string copied = null;
            c.Ui(() =>
            {
                var view = c.View;
                // Set through the view, so the grid shows the value that is then copied.
                view.SetRowCellValue(c.Row(S1), "Description", "Pasted");
                view.FocusedRowHandle = c.Row(S1);
                view.FocusedColumn = c.Get<DevExpress.XtraGrid.Columns.GridColumn>("colDesc");
                c.Call("gvStations_KeyDown", view, new KeyEventArgs(Keys.Control | Keys.C));
                copied = Clipboard.GetText();
                // a row as a spreadsheet copies it: one field per visible column and a line end
                Clipboard.SetText(string.Join("\t", view.VisibleColumns.Select(col => view.GetRowCellValue(c.Row(S1), col)).Append("")) + "\r\n");
                view.FocusedRowHandle = c.Row(S4);
                c.Call("gvStations_KeyDown", view, new KeyEventArgs(Keys.Control | Keys.V));
            });
            Assert.Equal("Pasted", copied);
            Assert.Equal("Pasted", c.Rows[c.Row(S4)].Description);
        }

        [Fact]
        public void CopyOfACellWithoutValue_EmptiesTheClipboard()
        {
            c.Scan();
            // Two empty values: a null host name and an empty call number.
            c.Rows[c.Row(S1)].HostName = null; // a station that reported no host name
            c.Rows[c.Row(S1)].CallNr = "";
            string[] copied = c.Ui(() => new[] { "colHostName", "colCallNr" }.Select(column =>
            {
                // Filled before each copy, so an unchanged clipboard shows up as "before" rather
                // than as empty.
                Clipboard.SetText("before");
                c.View.FocusedRowHandle = c.Row(S1);
                c.View.FocusedColumn = c.Column(column);
                c.Call("gvStations_KeyDown", c.View, new KeyEventArgs(Keys.Control | Keys.C));
                return Clipboard.GetText();
            }).ToArray());
            Assert.Equal(new[] { "", "" }, copied);
        }

        [Fact]
        public void PortPreset_IsClampedToAPort_AndTextIsRefused()
        {
            // One args object serves both validations; the second must set Cancel to true.
            var e = new CancelEventArgs();
            c.Type("tbDefaultFirstPort", "70000");
            c.Ui(() => c.Call("tbDefaultFirstPort_Validating", null, e));
            // 70000 is clamped to 65535, and the value is accepted.
            Assert.Equal(new object[] { "65535", false }, new object[] { c.Get<TextEdit>("tbDefaultFirstPort").Text, e.Cancel });
            c.Type("tbDefaultFirstPort", "port");
            c.Ui(() => c.Call("tbDefaultFirstPort_Validating", null, e));
            Assert.True(e.Cancel);
        }

        [Theory]
        [InlineData("popMwsModified", null)]
        [InlineData("popMwsSelected", S1)]
        public void WriteSettings_WritesOnlyTheChosenStations_AndTheyAreReadBack(string writeType, string selected)
        {
            c.Scan();
            // One more than the station's current port, so the write is a real change that a
            // rescan can show.
            int port = c.Rows[c.Row(S1)].FirstPort + 1;
            c.Select(S1);
            c.Type("tbDefaultFirstPort", port.ToString());
            c.Press("btSetDefaultFirstPort");
            if (selected != null) c.Select(selected);
            c.Click(writeType + "_ItemClick");
            // Queued before the write. If no duplicate dialog appears, the next test's constructor
            // drops it.
            c.Answers.Enqueue("Yes"); // continue if a factory reset left two stations on one address
            c.Click("bbiWriteSettings_ItemClick");
            IPStations.WaitFor(() => c.Rows[c.Row(S1)].Status == Station.StatusE.Success, 60);
            Assert.Equal(Station.StatusE.Success, c.Rows[c.Row(S1)].Status);
            Assert.NotEqual(Station.StatusE.Success, c.Rows[c.Row(S2)].Status);

            IPStations.WaitFor(() => !c.Lib.AtLeastOneWriteSettingsRunning, 20);
            // A fixed pause after the writes end, before the stations are scanned again.
            Thread.Sleep(5000);
            c.Scan();
            Assert.Equal(port, c.Rows[c.Row(S1)].FirstPort);
        }

        [Fact]
        public void Ping_ShowsTheRoundTripOfFourEchoes()
        {
            c.Type("tbPingTargetIP", "192.168.1.10");
            c.Press("btPing");
            IPStations.WaitFor(() => c.Get<MemoEdit>("mePingError").Text.Split('\n').Length > 4, 15);
            // Only lines that start with "time = " count, one for each of the four echoes.
            Assert.Equal(4, c.Get<MemoEdit>("mePingError").Text.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).Count(l => l.StartsWith("time = ")));
        }

        [Fact]
        public void Ping_OfATextThatIsNoAddress_SaysSo()
        {
            c.Type("tbPingTargetIP", "ipstation-3");
            c.Press("btPing");
            IPStations.WaitFor(() => c.Ui(() => c.Get<MemoEdit>("mePingError").Text).Contains("invalid"), 10);
            Assert.Equal("invalid IP address", c.Ui(() => c.Get<MemoEdit>("mePingError").Text));
        }

        [Fact]
        public void WriteAll_RefusesStationsWhoseSettingsWereNotRead()
        {
            c.Scan();
            // Marks S1 as unread, so writing all stations must be refused.
            c.Rows[c.Row(S1)].SettingsRead = false;
            // "Yes" is queued only when a duplicate dialog will appear, so the final empty-queue
            // check proves that every expected dialog appeared and was answered.
            if (c.Lib.ExistsDuplicateIp()) c.Answers.Enqueue("Yes"); // a factory reset left two stations on one address
            c.Answers.Enqueue("OK");
            c.Click("popMwsAll_ItemClick");
            c.Click("bbiWriteSettings_ItemClick");
            Thread.Sleep(2000);
            Assert.DoesNotContain(c.Rows, s => s.Status == Station.StatusE.Success);
            Assert.True(c.Answers.IsEmpty);
        }

        [Fact]
        public void SetPassword_LocksTheStation_AndFactoryResetRestoresIt()
        {
            c.Scan();
            c.Select(S3);
            // Answer types this into each text edit of the password dialog.
            c.Answers.Enqueue("geheim");
            c.Click("bbiSetPassword_ItemClick");
            c.Scan();
            Assert.False(c.Rows[c.Row(S3)].PasswordMatches);

            Station s3 = c.Rows[c.Row(S3)];
            s3.Password = "geheim";
            // The password is checked again on each poll until the station accepts it.
            IPStations.WaitFor(() => { c.Lib.VerifyPassword(s3); return s3.PasswordMatches; }, 10);
            Assert.True(s3.PasswordMatches);
            c.Select(S3);
            // Confirms the factory reset.
            c.Answers.Enqueue("Yes");
            c.Click("bbiSetFactoryDefault_ItemClick");
            // the form waits for the reboot, then queries the station at its default address
            IPStations.WaitFor(() => s3.Status == Station.StatusE.Ready && s3.IPAddress == "192.168.1.21", 40);
            Assert.Equal(new object[] { true, "192.168.1.21" }, new object[] { s3.PasswordMatches, s3.IPAddress });
        }

        [Fact]
        public void StationListFiles_SaveEncryptsPasswords_LoadMergeAndRecentFiles()
        {
            string file = Temp("list.xml");
            // Deleted first, so the asserts read only what this save wrote.
            File.Delete(file);
            c.Scan();
            c.Rows[c.Row(S1)].Password = "pw-in-file";
            c.Answers.Enqueue(file);
            c.Click("bbiSave_ItemClick");
            Assert.Contains("EncryptedData", File.ReadAllText(file));
            Assert.DoesNotContain("pw-in-file", File.ReadAllText(file));

            c.Click("btnClearSettings_ItemClick");
            Assert.Empty(c.Rows);
            c.Answers.Enqueue(file);
            c.Click("bbiLoad_ItemClick");
            Assert.Equal(4, c.Rows.Count);
            Assert.Equal("pw-in-file", c.Rows[c.Row(S1)].Password);
            // The file just loaded must be the first entry of the recent-files list.
            Assert.Equal(file, Global.Settings.MruRecentSettings.Entries[0].FileName);

            c.Answers.Enqueue(file);
            // A second load while stations are listed asks a question, answered Yes; the count
            // stays at 4.
            c.Answers.Enqueue("Yes");
            c.Click("bbiLoad_ItemClick");
            Assert.Equal(4, c.Rows.Count);
        }

        [Fact]
        public void Export_WritesTheGridAsTextHtmlAndExcel()
        {
            c.Scan();
            foreach (string kind in new[] { "TXT", "HTML", "EXCEL" })
            {
                string file = Temp("export." + kind);
                // Deleted first, so finding S1 proves that this export wrote the file.
                File.Delete(file);
                c.Answers.Enqueue(file);
                c.Click("btnto" + kind + "_ItemClick");
                Assert.Contains(S1, File.ReadAllText(file));
            }
        }

        [Fact]
        public void ExcelExport_CancelledAtTheFirstTry_KeepsTheColumnEditors()
        {
            var columns = c.View.Columns.Cast<DevExpress.XtraGrid.Columns.GridColumn>().ToList();
            // With the Tag cleared, the column editors are as they were before any export.
            columns.ForEach(col => col.Tag = null); // as before the first export
            var editors = columns.Select(col => col.ColumnEdit).ToList();
            // "Cancel" does not start with "/", so Answer clicks the file dialog's Cancel button.
            c.Answers.Enqueue("Cancel");
            c.Click("btntoEXCEL_ItemClick");
            Assert.Equal(editors, columns.Select(col => col.ColumnEdit));
        }

        [Fact]
        public void PrintPreview_ShowsTheGridOnAPageWithoutAPrinter()
        {
            c.Scan();
            c.Select(S2);
            c.Seen.Clear();
            c.Click("bbiPrint_ItemClick");
            // Exactly one dialog was seen: the preview, showing a single page.
            Assert.Equal(new[] { "Print preview: 1" }, c.Seen);
        }

        [Fact]
        public void ResetGridLayout_DeletesTheSavedLayout()
        {
            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Lanbevel", "IPStationConfig", "gridLayout.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // A minimal layout file, so the reset has something to delete.
            File.WriteAllText(file, "<XtraSerializer />");
            c.Answers.Enqueue("OK"); // "please restart the application"
            c.Click("bbiResetGridLayout_ItemClick");
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void SendCustomMessage_ReachesTheFocusedStation()
        {
            c.Scan();
            c.Select(S2);
            c.Ui(() =>
            {
                c.Call("bbiShowSendCustomCommand_ItemClick", null, null);
                // The handler returns with the form already open, so it is found within the same
                // Invoke.
                Form f = Application.OpenForms.OfType<SendCustomMessageForm>().Single();
                // InfoWrite (type 0x0050) of the description (info type 1, 4 bytes): "Hi" in UTF-16
                f.Controls["teMessage"].Text = "00 50 01 04 48 00 69 00";
                ((Button)f.Controls["sbSend"]).PerformClick();
                // Closed in the same Invoke, so no dialog is left for the timer to handle.
                f.Close();
            });
            c.Scan();
            Assert.Equal("Hi", c.Rows[c.Row(S2)].Description);
        }

        /// <summary>A GEH file of 16 lines of 16 bytes (line 0xC0 all zero); its second line is skipped by the reader.</summary>
        private static string FirmwareFile()
        {
            var lines = new List<string>();
            // Sixteen lines, a = 0x00 to 0xF0; line[2] holds a, and bytes 4 to 19 hold a + i. For
            // a = 0x20 these are 0x20 to 0x2F.
            for (int a = 0; a < 0x100; a += 0x10)
            {
                byte[] line = new byte[21];
                line[2] = (byte)a;
                for (int i = 0; i < 16; i++) line[4 + i] = (byte)(a == 0xC0 ? 0 : a + i);
                // The last byte makes the 21 bytes sum to zero modulo 256. For a = 0x10 the sum is
                // 16 + 376 = 392, which is 136 modulo 256, so the byte is 120.
                line[20] = (byte)-line.Take(20).Sum(b => b);
                // BitConverter writes hex pairs with dashes; removing the dashes leaves 42 hex
                // digits after the colon.
                lines.Add(":" + BitConverter.ToString(line).Replace("-", ""));
                if (a == 0) lines.Add(":00");
            }
            lines.Add(":00000001FF");
            File.WriteAllLines(Temp("fw.geh"), lines);
            return Temp("fw.geh");
        }

        [Fact]
        public void Abort_SkipsTheStationsStillWaitingForTheirFirmware()
        {
            c.Scan();
            c.Select(S1, S4);
            Station last = null;
            // The last selected row is the last one the download reaches.
            c.Ui(() => last = c.Rows[c.View.GetSelectedRows().Last()]); // the order the download takes
            // Only log lines written after this offset are checked.
            long logStart = new FileInfo("/tmp/ipstation.log").Length;
            int clicked = 0;
            // the user clicks Abort while the stations wait for their turn
            EventHandler<StatusChangedEventArgs> abort = (o, e) =>
            {
                // Interlocked.Exchange ensures Abort is clicked once, even if status changes
                // arrive on several threads.
                if (e.Station == last && e.Station.Status == Station.StatusE.DownloadFirmware && Interlocked.Exchange(ref clicked, 1) == 0)
                    c.Click("bbiAbort_ItemClick");
            };
            Station.StatusChanged += abort;
            c.Ui(() => c.Call("DownloadFirmware", FirmwareFile()));
            IPStations.WaitFor(() => clicked == 1, 10);
            Station.StatusChanged -= abort;
            Thread.Sleep(2000);
            Assert.Equal(Station.StatusE.Aborted, last.Status);
            // The log writes MACs in lower case, hence the ToLower.
            Assert.DoesNotContain(last.MacAddress.ToLower() + " restart", File.ReadAllText("/tmp/ipstation.log").Substring((int)logStart));
        }

        [Fact]
        public void DownloadFirmware_SendsTheFileToTheSelectedStation()
        {
            string file = FirmwareFile();
            c.Scan();
            c.Select(S4);
            Station s4 = c.Rows[c.Row(S4)];
            c.Ui(() => c.Call("DownloadFirmware", file));
            IPStations.WaitFor(() => File.ReadAllText("/tmp/ipstation.log").Contains("00:0c:ab:10:00:04 restart"), 20);
            // 16 lines of 16 bytes give the 256 bytes reported.
            Assert.Contains("00:0c:ab:10:00:04 restart (firmware 256 bytes)", File.ReadAllText("/tmp/ipstation.log"));
            // the library queries the rebooted station again; its download round ends 37 s after the upload
            IPStations.WaitFor(() => s4.Status == Station.StatusE.Ready, 30);
            Assert.Equal(Station.StatusE.Ready, s4.Status);
            // A fixed 30 s pause, so that the download round ends before the next test runs.
            Thread.Sleep(30000);
        }
    }
}
