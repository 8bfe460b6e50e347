using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using IntercomServerStandIn;
using Lanbevel.ComLog;
using Lanbevel.ComLog.Connection;
using Lanbevel.ComLog.Scripting;
using Lanbevel.Utils.Misc;
using Xunit;

namespace Lanbevel.Tests
{
    /// <summary>ComLog's main form on a UI thread of its own, pointed at the intercom server stand-in on 127.0.0.1.</summary>
    public sealed class ComLogFixture : IDisposable
    {
        /// <summary>
        /// Tests read this device's state directly (its ICX log entries and password hash) as well
        /// as what it sends back to the form.
        /// </summary>
        public readonly IntercomServerDevice Device = new IntercomServerDevice();
        public readonly TcpLink Tcp;
        public FormMain Form;
        /// <summary>The title of the last dialog Answer answered.</summary>
        public string Answered;

        public ComLogFixture()
        {
            // Start has to run before Tcp.Port is copied into the settings below, so the form
            // connects to the port the link actually serves.
            Tcp = new TcpLink(Device, 0);
            Tcp.Start();
            // The folder must exist before Settings.Save writes settings.xml into it.
            Directory.CreateDirectory(ApplicationEnvironment.ApplicationAppDataPath);
            Settings.Current.Interfaces.ActiveInterface = Interfaces.Interface.Tcp;
            Settings.Current.Interfaces.Tcp.ServerAddress = "127.0.0.1";
            Settings.Current.Interfaces.Tcp.ServerPort = Tcp.Port;
            // Without auto-reconnect and with data I/O suspended, the form starts paused and opens
            // no connection on its own; each test's constructor resumes it.
            Settings.Current.Interfaces.Tcp.AutoReconnect = false;
            Settings.Current.General.SuspendDataIO = true;
            // Saved before the form is built on the UI thread, so it starts with these values.
            Settings.Save();
            // Set from the form's Shown handler, which also closes the splash screen, so the
            // constructor returns only once the form is on screen.
            var shown = new ManualResetEvent(false);
            var ui = new Thread(() =>
            {
                Form = new FormMain(new string[0]);
                Form.Shown += (s, e) => { SplashScreen.CloseForm(); shown.Set(); };
                Application.Run(Form);
            });
            // WinForms needs a single-threaded apartment. Making the thread a background thread
            // keeps a form that never closes from holding the test process open.
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            // Fails the fixture if the form is not shown within 60 s.
            Assert.True(shown.WaitOne(60000));
        }

        /// <summary>
        /// Form.Invoke runs f on the UI thread and blocks the caller until it returns, so any
        /// exception it throws reaches the test.
        /// </summary>
        public T Ui<T>(Func<T> f) => (T)Form.Invoke(f);

        public void Ui(Action a) => Form.Invoke(a);

        /// <summary>
        /// Picks the first FormMain method with this name and this number of arguments, public or
        /// not, instance or static, and invokes it on the UI thread. Overloads with the same
        /// parameter count are not told apart. It returns the method's result, or null for a void
        /// method. If the method shows a modal dialog, Call blocks until that dialog closes, which
        /// is why Answer must be set up first.
        /// </summary>
        public object Call(string name, params object[] args) => Ui(() => typeof(FormMain).GetMethods(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
            .First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(Form, args));

        /// <summary>
        /// Reads the field on the calling thread, not the UI thread; callers that touch the object
        /// it returns wrap that in Ui. Static fields are found too.
        /// </summary>
        public T Field<T>(string name) => (T)typeof(FormMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).GetValue(Form);

        /// <summary>
        /// The list behind the grid of the active log. Readers go through Ui, since the form
        /// changes it on its own thread.
        /// </summary>
        public BindingList<LogMessage> Rows => Field<BindingList<LogMessage>>("_activeDataLog");

        /// <summary>
        /// Unlike Field, this finds instance fields only.
        /// </summary>
        public void SetField(string name, object value) => typeof(FormMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Form, value);

        /// <summary>
        /// Walks the control tree depth first, each control before its children, so First and Last
        /// follow the on-screen nesting order.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<Control> Descendants(Control control) => control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));

        /// <summary>
        /// Answers the next modal dialogs in turn, each step "button" or "button|file name" (Mono's file
        /// dialog); a dialog still open after 30 s is closed (the test then fails on what it checks).
        /// </summary>
        public void Answer(params string[] steps)
        {
            // Steps are consumed in order, one per newly seen dialog.
            var left = new System.Collections.Generic.Queue<string>(steps);
            // The dialog answered last. It is skipped until another dialog is on top, so a dialog
            // that is still closing is not clicked twice.
            Form last = null;
            DateTime end = DateTime.Now.AddSeconds(30);
            // The timer is started on the UI thread, so its ticks run there. They keep running
            // inside the nested message loop of a modal dialog that a blocked Call has opened.
            var timer = new System.Windows.Forms.Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                // The last visible modal form in OpenForms is taken as the dialog on top.
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(o => o.Modal && o.Visible);
                // Stops when no dialog is open and no step is left, or when the 30 s are up; in
                // that second case the open dialog is closed so the blocked call can return.
                if ((dialog == null && left.Count == 0) || DateTime.Now > end)
                {
                    timer.Dispose();
                    dialog?.Close();
                    return;
                }
                // Keeps waiting while there is no new dialog. When steps run out with a dialog
                // still open, it waits for the deadline.
                if (dialog == null || dialog == last || left.Count == 0)
                {
                    return;
                }
                last = dialog;
                Answered = dialog.Text;
                // For "Save|/tmp/comlogtest_x", the split gives "Save" and "/tmp/comlogtest_x".
                // The name is typed into the first editable drop-down combo box, then the button
                // captioned "Save" is clicked.
                string[] step = left.Dequeue().Split('|');
                if (step.Length > 1)
                {
                    Descendants(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = step[1];
                }
                Descendants(dialog).OfType<Button>().First(c => c.Text == step[0]).PerformClick();
            };
            // Answer returns at once; the caller then makes the call that opens the dialogs.
            Ui(() => timer.Start());
        }

        /// <summary>
        /// Polls every 50 ms until ms elapse, then checks once more, so a condition that turns true
        /// right at the deadline still passes.
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int ms = 5000)
        {
            for (var end = DateTime.Now.AddMilliseconds(ms); DateTime.Now < end; Thread.Sleep(50))
            {
                if (condition())
                {
                    return true;
                }
            }
            return condition();
        }

        /// <summary>
        /// Compares each row's bytes as hex, for example "015000100300040080". Rows without data,
        /// such as info rows like "Paused", are skipped. The list is read on the UI thread on every
        /// poll.
        /// </summary>
        public bool HasRow(string hex) => WaitFor(() => Ui(() => Rows.Any(r => r.Data != null && IntercomServerDevice.ToHex(r.Data) == hex)));

        public void Dispose()
        {
            // Read event-log tabs count as unsaved; answer "don't save" for them.
            Ui(() => { foreach (var tab in Form.MdiChildren.OfType<XtraMdiChild>()) tab.IsModified = false; Form.CloseMainForm = true; Form.Close(); });
            // The link is stopped only after the form has been closed on its own thread.
            Tcp.Stop();
        }
    }

    /// <summary>
    /// xUnit builds one ComLogFixture for all the tests here and a new instance of this class for
    /// each test. Tests of one class run one at a time, but each sees whatever the earlier ones
    /// left in the shared form, settings and device.
    /// </summary>
    public class ComLogTests : IClassFixture<ComLogFixture>
    {
        private readonly ComLogFixture f;

        public ComLogTests(ComLogFixture fixture)
        {
            f = fixture;
            // The fixture starts paused, and some tests pause again in their cleanup, so capture
            // is resumed before every test. The test then waits up to 5 s for the TCP link to
            // report a connection.
            f.Call("ResumeDataIO");
            Assert.True(ComLogFixture.WaitFor(() => f.Field<TcpIO>("_tcpIO").Connected));
        }

        /// <summary>
        /// The tab the form currently treats as the active data tab.
        /// </summary>
        private XtraMdiChild Tab => f.Field<XtraMdiChild>("_ActiveDataForm");

        private int TabCount => f.Ui(() => f.Field<DevExpress.XtraTabbedMdi.XtraTabbedMdiManager>("xtraTabbedMdiManager").Pages.Count);

        /// <summary>
        /// Temp("save.comlog") gives "comlogtest_save.comlog" in the system temp folder. Tests
        /// expect a tab opened from such a file to be titled by its name without the extension, as
        /// in "comlogtest_save".
        /// </summary>
        private static string Temp(string name) => Path.Combine(Path.GetTempPath(), "comlogtest_" + name);

        /// <summary>A socat pty pair in a fresh folder: <c>dir/comlog</c> for ComLog, <c>dir/device</c> for the device side.</summary>
        private static System.Diagnostics.Process PtyPair(string name, out string dir)
        {
            dir = Temp(name);
            if (Directory.Exists(dir))
            {
                // Clearing the folder first keeps links left by an earlier run from satisfying the
                // caller's wait for the new ones.
                Directory.Delete(dir, true);
            }
            Directory.CreateDirectory(dir);
            // socat creates the two linked pseudo-terminals after it starts, so callers wait for
            // both links to exist. The process is returned so the test can kill it in its cleanup.
            return System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("socat", $"pty,raw,echo=0,link={dir}/device pty,raw,echo=0,link={dir}/comlog") { UseShellExecute = false });
        }

        /// <summary>The rows shown on a tab (an event-log tab keeps its rows when the log switches back).</summary>
        private bool TabHasRow(XtraMdiChild tab, string hex) => ComLogFixture.WaitFor(() => f.Ui(() => ((BindingList<LogMessage>)tab.DataSource).Any(r => r.Data != null && IntercomServerDevice.ToHex(r.Data) == hex)));

        [Fact]
        public void Settings_DialogAppliesSavesAndUsesTheInterface()
        {
            // Call has returned with the properties dialog still open, so the test drives it
            // through its fields instead of through Answer.
            f.Call("ShowProperties", -1);
            var dialog = f.Field<FormProperties>("formProperties");
            // The dialog edits Settings.Changed. Apply makes those values current and, as the next
            // asserts check, writes them to settings.xml. The port given here does not exist; the
            // test only checks that the values are stored.
            f.Ui(() => { dialog.editInterfaceControl.SelectedInterface = "serial"; Settings.Changed.Interfaces.Serial.SerialPort = "/tmp/comlog-none"; dialog.Apply(); });
            Assert.Equal(Interfaces.Interface.Serial, Settings.Current.Interfaces.ActiveInterface);
            Assert.Contains("/tmp/comlog-none", File.ReadAllText(Path.Combine(ApplicationEnvironment.ApplicationAppDataPath, "settings.xml")));
            // Switching back to TCP before sending lets the same fixture connection carry the
            // message.
            f.Ui(() => { dialog.editInterfaceControl.SelectedInterface = "tcp"; dialog.Apply(); dialog.Close(); });
            Assert.Equal(Interfaces.Interface.Tcp, Settings.Current.Interfaces.ActiveInterface);
            // The command may contain spaces; the logged row holds the bytes without them.
            f.Call("SendCommand", "01400010 0300 0400 80");
            Assert.True(f.HasRow("015000100300040080"));
        }

        [Fact]
        public void PauseAndResume_Tcp()
        {
            f.Call("SuspendDataIO");
            // Pausing adds an info row with the text "Paused".
            Assert.True(ComLogFixture.WaitFor(() => f.Ui(() => f.Rows.Any(r => r.Info == "Paused"))));
            f.Call("SendCommand", "01400010 1500 1600 80");
            // Gives a message sent while paused time to arrive, if it were sent, before the test
            // checks that no answer row exists.
            Thread.Sleep(500);
            Assert.False(f.Ui(() => f.Rows.Any(r => r.Data != null && IntercomServerDevice.ToHex(r.Data) == "015000101500160080")));
            // ResumeDataIO returns true when capture resumed.
            Assert.True((bool)f.Call("ResumeDataIO"));
            f.Call("SendCommand", "01400010 1500 1600 80");
            Assert.True(f.HasRow("015000101500160080"));
        }

        [Fact]
        public void PauseAndResume_FailedResumeStaysPausedAndTheNextClickResumes()
        {
            var pause = f.Field<DevExpress.XtraBars.BarCheckItem>("barCheckItemSuspendDataIO");
            // Waits up to 20 s until the pause indicator's flash timer has stopped, before the
            // pause button is toggled.
            Assert.True(ComLogFixture.WaitFor(() => !f.Ui(() => f.Field<System.Windows.Forms.Timer>("timerFlashPause").Enabled), 20000));
            f.Ui(() => pause.Checked = true);
            try
            {
                Settings.Current.Interfaces.ActiveInterface = Interfaces.Interface.Serial;
                // A port under the temp folder that is never created, so opening it fails.
                f.Field<SerialIO>("_serialIO").SetSerialParams(Temp("none"), "19200,7,E,1");
                f.Answered = null;
                // Set up before unchecking, because the error dialog blocks the UI call that
                // unchecks the button.
                f.Answer("OK");
                f.Ui(() => pause.Checked = false);
                // The answered dialog's title shows the failed resume raised the capture error.
                Assert.Equal("Capture error", f.Answered);
                // A failed resume leaves the button checked, so capture stays paused.
                Assert.True(f.Ui(() => pause.Checked));
                Settings.Current.Interfaces.ActiveInterface = Interfaces.Interface.Tcp;
                // Once back on TCP, the next uncheck resumes.
                f.Ui(() => pause.Checked = false);
                Assert.False(f.Ui(() => pause.Checked));
            }
            finally
            {
                // Restores TCP and leaves capture paused even if an assert failed; the next test's
                // constructor resumes it.
                Settings.Current.Interfaces.ActiveInterface = Interfaces.Interface.Tcp;
                f.Ui(() => pause.Checked = true);
            }
        }

        [Fact]
        public void EditorSend_ThenHistoryResends()
        {
            var editor = f.Field<Lanbevel.IcxEditor.UI.Editor>("icxEditor");
            // Sends the editor's text with the Send button. The history is then expected to hold
            // the message as its last item.
            f.Ui(() => editor.Text = "014000100500060080");
            f.Call("buttonSend_Click", null, null);
            Assert.True(f.HasRow("015000100500060080"));
            int before = f.Ui(() => f.Rows.Count);
            var history = f.Field<DevExpress.XtraEditors.ListBoxControl>("listBoxHistory");
            f.Ui(() => history.SelectedIndex = history.Items.Count - 1);
            f.Call("listBoxHistory_DoubleClick", null, null);
            // Resending from the history must add at least two rows: the message and the device's
            // answer.
            Assert.True(ComLogFixture.WaitFor(() => f.Ui(() => f.Rows.Count) >= before + 2));
        }

        [Fact]
        public void IcxEditorItem_DisposedCopyLeavesTheSharedEditor()
        {
            Assert.False(f.Ui(() =>
            {
                var shared = new Lanbevel.IcxEditor.UI.Editor();
                // The editor handed to the column is the shared one that the static MainIcxEditor
                // is checked against.
                var column = new Lanbevel.IcxEditor.UI.RepositoryItemIcxEditor(shared);
                var copy = new Lanbevel.IcxEditor.UI.RepositoryItemIcxEditor();
                copy.Assign(column);
                copy.Dispose();
                // Disposing a copy made by Assign must neither dispose the shared editor nor
                // change MainIcxEditor, so this should be false.
                return shared.IsDisposed || Lanbevel.IcxEditor.UI.RepositoryItemIcxEditor.MainIcxEditor != shared;
            }));
        }

        [Fact]
        public void Tabs_NewRenameCloseOthersCloseAll()
        {
            // Two new tabs, then the active one is closed; it must be disposed and gone from the
            // tab manager's pages.
            f.Call("barButtonItem13_ItemClick", null, null);
            f.Call("barButtonItem13_ItemClick", null, null);
            var closing = Tab;
            f.Call("closeToolStripMenuItem_Click", null, null);
            Assert.True(closing.IsDisposed);
            Assert.DoesNotContain(f.Ui(() => f.Field<DevExpress.XtraTabbedMdi.XtraTabbedMdiManager>("xtraTabbedMdiManager").Pages.Select(p => p.MdiChild).ToList()), c => c == closing);
            f.Call("renameToolStripMenuItem_Click", null, null);
            // The rename box is taken as the last TextEdit directly on the form, and its Leave
            // handler is called with that box as sender to commit the name.
            var edit = f.Ui(() => f.Form.Controls.OfType<DevExpress.XtraEditors.TextEdit>().Last());
            f.Ui(() => edit.Text = "Renamed");
            f.Call("textEdit1_Leave", edit, EventArgs.Empty);
            Assert.Equal("Renamed", f.Ui(() => f.Field<DevExpress.XtraTabbedMdi.XtraTabbedMdiManager>("xtraTabbedMdiManager").SelectedPage.Text));
            // Tabs left modified would raise save prompts when the others are closed, and no
            // Answer is set up for those.
            f.Ui(() => { foreach (var tab in f.Form.MdiChildren.OfType<XtraMdiChild>()) tab.IsModified = false; });
            f.Call("closeAllButThisToolStripMenuItem_Click", null, null);
            Assert.Equal(1, TabCount);
            // Closing all tabs still leaves one, a fresh tab titled "New 1".
            f.Call("closeAllToolStripMenuItem_Click", null, null);
            Assert.Equal(1, TabCount);
            Assert.Equal("New 1", f.Ui(() => Tab.Text));
        }

        [Fact]
        public void Tabs_SaveAllSavesTheModifiedTab()
        {
            f.Call("SendCommand", "01400010 2500 2600 80");
            Assert.True(f.HasRow("015000102500260080"));
            string file = Temp("saveall.comlog");
            File.Delete(file);
            // Only the active tab is marked modified, so Save All asks for exactly one file name.
            // The " *" appended to its title is expected to be gone once it is saved.
            f.Ui(() => { foreach (var tab in f.Form.MdiChildren.OfType<XtraMdiChild>()) tab.IsModified = tab == Tab; });
            f.Ui(() => f.Field<DevExpress.XtraTabbedMdi.XtraTabbedMdiManager>("xtraTabbedMdiManager").SelectedPage.Text += " *");
            // The file was deleted above, so a file left by an earlier run cannot pass the check.
            f.Answer("Save|" + file);
            f.Call("OnSaveAllToolBarItemClick", null, null);
            // The saved file stores each message's bytes as Base64.
            Assert.Contains(Convert.ToBase64String(IntercomServerDevice.FromHex("015000102500260080")), File.ReadAllText(file));
            Assert.False(f.Ui(() => Tab.IsModified));
            // After saving, the tab takes the file's name, as "comlogtest_saveall".
            Assert.Equal("comlogtest_saveall", f.Ui(() => Tab.Text));
        }

        [Fact]
        public void ComlogFile_OpenedFromTheMenuAndByDrop()
        {
            f.Call("barButtonItem13_ItemClick", null, null);
            f.Call("SendCommand", "01400010 2700 2800 80");
            Assert.True(f.HasRow("015000102700280080"));
            string file = Temp("open.comlog");
            f.Ui(() => Tab.SaveData(file));
            // Clearing the log and sending a second message means the file's row can only come
            // back by loading it.
            f.Call("ClearDataLog");
            f.Call("SendCommand", "01400010 2900 2A00 80");
            Assert.True(f.HasRow("015000102900 2A0080".Replace(" ", "")));
            // Two dialogs in turn: first the choice to append to the open tab, then the file
            // dialog.
            f.Answer("Append new data", "Open|" + file);
            f.Call("barBILoadData_ItemClick", null, null);
            Assert.True(f.HasRow("015000102700280080"));
            // Both the appended row from the file and the row already present must show.
            Assert.True(f.HasRow("0150001029002A0080"));
            var before = Tab;
            f.Answer("Load data in new tab");
            // Handler called directly with a drop of the saved file.
            f.Call("FormMain_DragDrop", null, new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { file }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
            // The choice "Load data in new tab" must make a new tab active, titled after the file.
            Assert.NotSame(before, Tab);
            Assert.Equal("comlogtest_open", f.Ui(() => Tab.Text));
            Assert.True(f.HasRow("015000102700280080"));
        }

        [Fact]
        public void ComlogFile_SavedAndOpenedInANewTab()
        {
            f.Call("SendCommand", "01400010 0700 0800 80");
            Assert.True(f.HasRow("015000100700080080"));
            string file = Temp("save.comlog");
            f.Ui(() => Tab.SaveData(file));
            // The second argument selects the load mode by name; "NewTab" opens the file in a new
            // tab.
            f.Call("OpenFile", file, "NewTab");
            Assert.True(f.HasRow("015000100700080080"));
            Assert.Contains("comlogtest_save", f.Ui(() => Tab.Text));
        }

        [Fact]
        public void Export_HtmlHasTheRows()
        {
            f.Call("SendCommand", "01400010 0900 0A00 80");
            // The spaced literal with spaces removed is "0150001009000A0080".
            Assert.True(f.HasRow("015000100900 0A0080".Replace(" ", "")));
            string file = Temp("export.html");
            // Written as HTML with each row's data in its own div.
            f.Ui(() => Tab.PrintCustomHtml(file, false));
            Assert.Contains("<div>0150001009000A0080</div>", File.ReadAllText(file));
        }

        [Fact]
        public void Export_TxtXlsPdfHaveTheRows()
        {
            f.Call("SendCommand", "01400010 2300 2400 80");
            Assert.True(f.HasRow("015000102300240080"));
            // Each entry is "handler|file name", split on '|'; every handler opens a save dialog
            // that Answer fills in.
            foreach (var export in new[] { "popupMenuText_ItemClick|export.txt", "popupMenuExportExcel_ItemClick|export.xls", "popupMenuPdf_ItemClick|export.pdf" })
            {
                string file = Temp(export.Split('|')[1]);
                // Deleted first, so an old file cannot satisfy the check.
                File.Delete(file);
                f.Answer("Save|" + file);
                f.Call(export.Split('|')[0], null, null);
                Assert.Contains("015000102300240080", File.ReadAllText(file));
            }
            // landscape A4, the text set 40/100 inch (28.8 pt) in from the left and top edges
            Assert.Contains("/MediaBox [0 0 842 595]", File.ReadAllText(Temp("export.pdf")));
            // PDF coordinates rise from the bottom edge, so 28.8 pt down from a 595 pt tall page
            // is 595 − 28.8 = 566.2.
            Assert.Contains(" 28.8 566.2 Td", File.ReadAllText(Temp("export.pdf")));
        }

        [Fact]
        public void Highlighting_NavigatorAppendsAndRemovesARule()
        {
            f.Call("barButtonItem10_ItemClick", null, null);
            var dialog = f.Field<FormHighlighting>("_formHighlighting");
            // The rules list itself, so its Count follows the navigator's Append and Remove.
            var rules = Settings.Current.ColorRules.Entries;
            int before = rules.Count;
            var navigator = f.Ui(() => ComLogFixture.Descendants(dialog).OfType<Button>().ToList());
            f.Ui(() => navigator.Single(b => b.Name == "Append").PerformClick());
            // Append adds one rule, and the grid's focused row must be that new last entry.
            Assert.Equal(before + 1, rules.Count);
            var view = f.Ui(() => ComLogFixture.Descendants(dialog).OfType<DevExpress.XtraGrid.GridControl>().Single().MainView as DevExpress.XtraGrid.Views.Grid.GridView);
            Assert.Same(rules.Last(), f.Ui(() => view.GetRow(view.FocusedRowHandle)));
            // "0150.*" matches the device's answer row sent below.
            f.Ui(() => view.SetFocusedRowCellValue("RegexString", "0150.*"));
            // the matched text of a rule without a fore colour is drawn (black)
            f.Call("ClearDataLog");
            f.Call("SendCommand", "01400010 3100 3200 80");
            Assert.True(f.HasRow("015000103100320080"));
            var grid = f.Ui(() => ComLogFixture.Descendants(Tab.GridControl).OfType<DataGridView>().First());
            int dark = f.Ui(() =>
            {
                // The Cmd_Msg cell of the last row; the grid's columns carry their GridColumn in
                // Tag, which gives the field name.
                var cell = grid.GetCellDisplayRectangle(grid.Columns.Cast<DataGridViewColumn>().Single(c => (c.Tag as DevExpress.XtraGrid.Columns.GridColumn)?.FieldName == "Cmd_Msg").Index, grid.RowCount - 1, false);
                var shot = new System.Drawing.Bitmap(grid.Width, grid.Height);
                grid.DrawToBitmap(shot, new System.Drawing.Rectangle(0, 0, grid.Width, grid.Height));
                // Counts pixels in that cell whose R+G+B is under 150, as a measure of drawn dark
                // text.
                return Enumerable.Range(cell.Left, cell.Width).SelectMany(x => Enumerable.Range(cell.Top, cell.Height).Select(y => shot.GetPixel(x, y))).Count(p => p.R + p.G + p.B < 150);
            });
            // More than 20 dark pixels means the matched text was drawn; the count is shown on
            // failure.
            Assert.True(dark > 20, dark.ToString());
            // Removing the rule must bring the list back to its earlier size, so later tests see
            // the old rules.
            f.Ui(() => { navigator.Single(b => b.Name == "Remove").PerformClick(); dialog.Close(); });
            Assert.Equal(before, rules.Count);
        }

        /// <summary>The EventLOG password prompt is one dialog shown again (FormEventLog); Enter in its box
        /// answers the first prompt, the second one takes keys in that box and closes with Cancel.</summary>
        [Fact]
        public void EventLogPassword_PromptShownAgainTakesKeysAndCancel()
        {
            // One prompt instance, created on the UI thread, is shown twice.
            var prompt = f.Ui(() => new Lanbevel.ComLog.EventLog.FormPassword());
            var box = f.Ui(() => ComLogFixture.Descendants(prompt).OfType<DevExpress.XtraEditors.TextEdit>().Single().MaskBox);
            var cancel = f.Ui(() => ComLogFixture.Descendants(prompt).OfType<Button>().Single(b => b.DialogResult == DialogResult.Cancel));
            // Shows the prompt modally from a BeginInvoke so the test thread stays free. A timer
            // on the UI thread waits for the prompt to become visible, then runs whileShown inside
            // the modal loop. If the prompt has not closed after 10 s, it is disposed and the test
            // fails instead of hanging.
            DialogResult Show(Action whileShown)
            {
                var result = DialogResult.None;
                var closed = new ManualResetEvent(false);
                var timer = new System.Windows.Forms.Timer { Interval = 300 };
                timer.Tick += (s, e) => { if (prompt.Visible) { timer.Stop(); whileShown(); } };
                f.Form.BeginInvoke((Action)(() => { timer.Start(); result = prompt.ShowDialog(); closed.Set(); }));
                if (!closed.WaitOne(10000))
                {
                    f.Ui(() => prompt.Dispose());
                    Assert.Fail("the password prompt did not close");
                }
                return result;
            }
            Assert.Equal(DialogResult.OK, Show(() =>
            {
                box.Text = "9999";
                // 0x100 is the Win32 WM_KEYDOWN message; passing Enter through PreProcessMessage
                // has to close the prompt with OK.
                var enter = Message.Create(box.Handle, 0x100, (IntPtr)Keys.Enter, IntPtr.Zero);
                box.PreProcessMessage(ref enter);
            }));
            bool focused = false;
            // Focus is recorded before Cancel is clicked, to check that the box has the keyboard
            // when the prompt is shown the second time.
            Assert.Equal(DialogResult.Cancel, Show(() => { focused = box.Focused; cancel.PerformClick(); }));
            Assert.True(focused);
            f.Ui(() => prompt.Dispose());
        }

        [Fact]
        public void RefreshLog_NewGridShowsTheLog()
        {
            var old = f.Ui(() => Tab.GridControl);
            // The handler must put a new grid control on the tab and remove the old one from its
            // controls.
            f.Call("barButtonItemHelpFixBCOD_ItemClick", null, null);
            Assert.NotSame(old, f.Ui(() => Tab.GridControl));
            Assert.False(f.Ui(() => Tab.Controls.Contains(old)));
            f.Call("SendCommand", "01400010 2B00 2C00 80");
            Assert.True(f.HasRow("015000102B002C0080"));
            var grid = f.Ui(() => ComLogFixture.Descendants(Tab.GridControl).OfType<DataGridView>().First());
            // The new grid must show as many rows as the log holds, so it is bound to the current
            // log.
            Assert.True(ComLogFixture.WaitFor(() => f.Ui(() => grid.RowCount == f.Rows.Count)));
        }

        [Fact]
        public void LogToFile_RollsAfterMaxEntries()
        {
            // These settings change Settings.Current directly and stay in place for later tests.
            Settings.Current.General.LogFileMode = FormProperties.LogFileMode.MaxEntries;
            // With two entries per file, a send and its answer fill the first file, and the next
            // entry opens a second one.
            Settings.Current.General.MaxLogEntriesPerFile = 2;
            Settings.Current.General.MaxLogFiles = 0;
            f.Ui(() => f.Field<DevExpress.XtraBars.BarCheckItem>("barCILogToFile").Checked = true);
            f.Call("barCILogToFile_CheckedChanged", null, null);
            string first = f.Field<string>("_CurrentLogFileName");
            f.Call("SendCommand", "01400010 0B00 0C00 80");
            f.Call("SendCommand", "01400010 0D00 0E00 80");
            Assert.True(f.HasRow("015000100D000E0080"));
            f.Ui(() => f.Field<DevExpress.XtraBars.BarCheckItem>("barCILogToFile").Checked = false);
            f.Call("barCILogToFile_CheckedChanged", null, null);
            Assert.True(File.Exists(first));
            // The second file's name is the first's with "_0001" before ".log", as "x.log" becomes
            // "x_0001.log".
            Assert.True(File.Exists(first.Replace(".log", "_0001.log")));
        }

        [Fact]
        public void LogToFile_RollsWhenAListedHourBegins()
        {
            Settings.Current.General.LogFileMode = FormProperties.LogFileMode.PerHour;
            // Only the current hour is listed.
            Settings.Current.General.NewLogFileAtHours = DateTime.Now.Hour.ToString();
            Settings.Current.General.MaxLogFiles = 0;
            // Setting the last hour seen to the hour before, for example 23 when it is now 0,
            // makes the current hour count as newly begun, so the next entry rolls to a new file.
            f.SetField("_previousLogFileHour", (DateTime.Now.Hour + 23) % 24);
            f.Ui(() => f.Field<DevExpress.XtraBars.BarCheckItem>("barCILogToFile").Checked = true);
            f.Call("barCILogToFile_CheckedChanged", null, null);
            string first = f.Field<string>("_CurrentLogFileName");
            f.Call("SendCommand", "01400010 1F00 2F00 80");
            Assert.True(f.HasRow("015000101F002F0080"));
            f.Ui(() => f.Field<DevExpress.XtraBars.BarCheckItem>("barCILogToFile").Checked = false);
            f.Call("barCILogToFile_CheckedChanged", null, null);
            // The rolled file holds the sent message as "ToIS;" followed by its bytes in spaced
            // hex.
            Assert.Contains("ToIS;01 40 00 10 1F 00 2F 00 80", File.ReadAllText(first.Replace(".log", "_0001.log")));
        }

        [Fact]
        public void Script_GridPlayPauseResumeStop()
        {
            // The script starts N at 30 and sends one message every 200 ms, up to 50 times, so it
            // is still running while the test pauses and resumes it.
            File.WriteAllText(Path.Combine(Lanbevel.ComLog.Program.ScriptsPath, "pause.clscript"), "VARIABLE(N=30)\nLOOP(50)\nSEND(01400010[N]000000)\nVARIABLEADD(N,1)\nSLEEP(200)\nENDLOOP\n");
            var grid = f.Field<DevExpress.XtraGrid.Views.Grid.GridView>("gridViewScripts");
            // Waits for the script grid to list the new file, then focuses its row.
            Assert.True(ComLogFixture.WaitFor(() => f.Ui(() => Enumerable.Range(0, grid.RowCount).Any(i => grid.GetRowCellValue(i, "Name") as string == "pause.clscript"))));
            f.Ui(() => grid.FocusedRowHandle = Enumerable.Range(0, grid.RowCount).First(i => grid.GetRowCellValue(i, "Name") as string == "pause.clscript"));
            // The same button starts, pauses and resumes the focused script, depending on its
            // state.
            f.Call("repositoryItemButtonEdit1_ButtonClick", null, null);
            // The first send carries N = 30; this is its answer row.
            Assert.True(f.HasRow("0150001030000000"));
            var script = f.Field<Script>("_CurrentScript");
            f.Call("repositoryItemButtonEdit1_ButtonClick", null, null);
            Assert.Equal(Script.Status.Paused, script.CurrentStatus);
            // The 400 ms let rows already under way arrive before the count is taken. The next 700
            // ms span more than three 200 ms sleeps, so a running script would have added rows.
            Thread.Sleep(400);
            int paused = f.Ui(() => f.Rows.Count);
            Thread.Sleep(700);
            Assert.Equal(paused, f.Ui(() => f.Rows.Count));
            f.Call("repositoryItemButtonEdit1_ButtonClick", null, null);
            // After resuming, more than one new row must arrive.
            Assert.True(ComLogFixture.WaitFor(() => f.Ui(() => f.Rows.Count) > paused + 1));
            // The second button stops the script. The same two waits then check that no more rows
            // come.
            f.Call("repositoryItemButtonEdit2_ButtonClick", null, null);
            Assert.Equal(Script.Status.Stopped, script.CurrentStatus);
            Thread.Sleep(400);
            int stopped = f.Ui(() => f.Rows.Count);
            Thread.Sleep(700);
            Assert.Equal(stopped, f.Ui(() => f.Rows.Count));
        }

        [Fact]
        public void Script_SendsLoopsAndUsesVariables()
        {
            string script = Path.Combine(Lanbevel.ComLog.Program.ScriptsPath, "test.clscript");
            // NR starts at 0F and is raised by one each pass: the first pass sends ...0F..., the
            // second ...10....
            File.WriteAllText(script, "VARIABLE(NR=0F)\nLOOP(2)\nSEND(01400010[NR]000000)\nVARIABLEADD(NR,1)\nSLEEP(100)\nENDLOOP\nLOG(done)\n");
            var run = new Script();
            // Each send of the script goes through the form, so its answers show in the log.
            run.SendCallback += (s, e) => f.Call("SendCommand", e.Msg);
            run.LoadScript(script);
            run.StartScript();
            Assert.True(f.HasRow("01500010" + "0F" + "000000"));
            Assert.True(f.HasRow("01500010" + "10" + "000000"));
        }

        [Fact]
        public void EventLog_StatusReadAllRangeClearAndPassword()
        {
            // The message gives the device's ICX log an entry to read back.
            f.Call("SendCommand", "01400010 1100 1200 80");
            Assert.True(f.HasRow("015000101100120080"));
            f.Call("ToolbarButtonTestNewEventLogClick", null, null);
            var handler = f.Field<EventLogHandler>("eventLogHandler");
            // Waits up to 10 s for the handler to receive a response starting with the expected
            // prefix and to report a system that is not legacy.
            Assert.True(ComLogFixture.WaitFor(() => (handler.Response ?? "").StartsWith("01B8002801") && !handler.IsLegacySystem, 10000));
            // The handler reads from the server number the form is connected to.
            handler.IntercomServer = Lanbevel.ComLog.EventLog.EventLogUtils.ConnectedServerNo;
            var dialog = f.Field<Lanbevel.ComLog.EventLog.FormEventLog>("frmEventLog");
            // The "read all events" check box is private on FormEventLog, so it is read by
            // reflection.
            var readAll = (DevExpress.XtraEditors.CheckEdit)typeof(Lanbevel.ComLog.EventLog.FormEventLog).GetField("checkReadAllEvents", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
            f.Ui(() => readAll.Checked = true);
            handler.LogEventClass = Lanbevel.ComLog.EventLog.LogEventClasses.IcxClass;
            f.Call("OnEventLogReadEventLogData", Lanbevel.ComLog.EventLog.LogEventClasses.IcxClass);
            // Reading all ICX events opens a tab titled "ICX events" that holds the logged row.
            Assert.StartsWith("ICX events", f.Ui(() => Tab.Text));
            Assert.True(TabHasRow(Tab, "015000101100120080"));

            f.Ui(() => readAll.Checked = false);
            // A window of five minutes either side of now covers the message sent at the start of
            // the test.
            handler.From = DateTime.Now.AddMinutes(-5);
            handler.Until = DateTime.Now.AddMinutes(5);
            f.Call("OnEventLogReadEventLogData", Lanbevel.ComLog.EventLog.LogEventClasses.IcxClass);
            Assert.True(TabHasRow(Tab, "014000101100120080"));

            handler.Password = "0000";
            // Clearing with password "0000" must empty the device's ICX log.
            f.Call("ClearEventLogWorkerThread");
            Assert.Empty(f.Device.IcxLog.Entries);

            handler.OldPassword = "0000";
            handler.NewPassword = "4711";
            f.Call("OnEventLogSetNewPassword", null, null);
            // The first change, from "0000" to "4711", reports status 0 and stores the new
            // password's hash on the device.
            Assert.Equal(0, handler.ReceivedSetNewPasswordStatus);
            Assert.Equal(IntercomServerDevice.PasswordHash("4711"), f.Device.IcxLog.PasswordHash);
            // Repeating it with old password "0000", which no longer matches, reports status 1.
            f.Call("OnEventLogSetNewPassword", null, null);
            Assert.Equal(1, handler.ReceivedSetNewPasswordStatus);
            f.Ui(() => dialog.Close());
        }

        [Fact]
        public void EventLog_ReadFromWithoutUntilReadsToTheEnd()
        {
            f.Call("SendCommand", "01400010 3300 3400 80");
            Assert.True(f.HasRow("015000103300340080"));
            f.Call("ToolbarButtonTestNewEventLogClick", null, null);
            var handler = f.Field<EventLogHandler>("eventLogHandler");
            Assert.True(ComLogFixture.WaitFor(() => (handler.Response ?? "").StartsWith("01B8002801") && !handler.IsLegacySystem, 10000));
            handler.IntercomServer = Lanbevel.ComLog.EventLog.EventLogUtils.ConnectedServerNo;
            var dialog = f.Field<Lanbevel.ComLog.EventLog.FormEventLog>("frmEventLog");
            var readAll = (DevExpress.XtraEditors.CheckEdit)typeof(Lanbevel.ComLog.EventLog.FormEventLog).GetField("checkReadAllEvents", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
            f.Ui(() => readAll.Checked = false);
            handler.LogEventClass = Lanbevel.ComLog.EventLog.LogEventClasses.IcxClass;
            handler.From = DateTime.Now.AddMinutes(-5);
            // A null Until must read from From to the end of the log, so the message sent just now
            // is found.
            handler.Until = null;
            f.Call("OnEventLogReadEventLogData", Lanbevel.ComLog.EventLog.LogEventClasses.IcxClass);
            Assert.True(TabHasRow(Tab, "014000103300340080"));
            f.Ui(() => dialog.Close());
        }

        [Fact]
        public void ViewTogglesAboutAndDetails()
        {
            var showDate = f.Field<DevExpress.XtraBars.BarCheckItem>("barCheckShowDate");
            f.Ui(() => showDate.Checked = true);
            f.Call("barCheckShowDate_CheckedChanged", null, null);
            Assert.True(Settings.Current.General.ShowDateActive);
            // The About box opened below is modal and would block Call. This timer, started on the
            // UI thread, closes the last open form after 500 ms, which is that box.
            var timer = new System.Windows.Forms.Timer { Interval = 500 };
            f.Ui(() => { timer.Tick += (s, e) => { timer.Stop(); Application.OpenForms.Cast<Form>().Last().Close(); }; timer.Start(); });
            f.Call("barButtonItemHelpAbout_ItemClick", null, null);
            f.Call("barButtonItemShowDetails_ItemClick", null, null);
            // Show Details must leave the details dock panel visible.
            Assert.Equal(DevExpress.XtraBars.Docking.DockVisibility.Visible, f.Ui(() => f.Field<DevExpress.XtraBars.Docking.DockPanel>("dockPanelDetails").Visibility));
        }

        [Fact]
        public void ChecksumAndTcpFraming()
        {
            Assert.Equal("3E", new SerialIO().CalcChecksum("01 40 00 80"));
            // SerialIO's checksum must match the one SerialLink computes on the device side.
            Assert.Equal(SerialLink.Checksum("014000100100020080"), new SerialIO().CalcChecksum("014000100100020080"));
            var tcp = new TcpIO();
            string received = null;
            tcp.NewDataReceived += (s, e) => received = System.Text.Encoding.ASCII.GetString(e.Data);
            // The private parser and its input buffer are reached by reflection to feed it bytes
            // directly.
            var parse = typeof(TcpIO).GetMethod("ParseIpDataInBuffer", BindingFlags.NonPublic | BindingFlags.Instance);
            var buffer = (System.Collections.Generic.List<byte>)typeof(TcpIO).GetField("ipDataInBuffer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tcp);
            // Bytes that are not a full frame come first; only the frame's payload may be
            // reported.
            buffer.AddRange(new byte[] { 0xF1, 0x00, 0xFF });
            buffer.AddRange(TcpLink.Frame(0xF2, "0140001001"));
            parse.Invoke(tcp, null);
            Assert.Equal("0140001001", received);
            // The buffer must be fully consumed, leading bytes included.
            Assert.Empty(buffer);
        }

        [Fact]
        public void TcpFraming_StrayEndMarkerIsDropped()
        {
            var tcp = new TcpIO();
            string received = null;
            tcp.NewDataReceived += (s, e) => received = System.Text.Encoding.ASCII.GetString(e.Data);
            var parse = typeof(TcpIO).GetMethod("ParseIpDataInBuffer", BindingFlags.NonPublic | BindingFlags.Instance);
            var buffer = (System.Collections.Generic.List<byte>)typeof(TcpIO).GetField("ipDataInBuffer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tcp);
            buffer.AddRange(TcpLink.Frame(0xF2, "0140001002"));
            buffer.AddRange(new byte[] { 0x30, 0xFF });
            // Run on a task with a 5 s limit, so a parser that never returns on the trailing bytes
            // fails the test instead of hanging it.
            Assert.True(System.Threading.Tasks.Task.Run(() => parse.Invoke(tcp, null)).Wait(5000));
            Assert.Equal("0140001002", received);
            Assert.Empty(buffer);
        }

        [Fact]
        public void ScriptRules_LoopZeroSkipsGotoJumpsVariableKeepsWidth()
        {
            // V=0FF is three digits wide. LOOP(0) skips its body and GOTO(END) skips SEND(jumped).
            // Then 0FF + 1 = 100 and 100 − FF = 001: the value keeps its three digits with leading
            // zeros.
            Assert.Equal(new[] { "100", "001" }, RunScript("rules.clscript", "VARIABLE(V=0FF)\nLOOP(0)\nSEND(skipped)\nENDLOOP\nGOTO(END)\nSEND(jumped)\n:LABEL END\nVARIABLEADD(V,1)\nSEND([V])\nVARIABLEADD(V,-FF)\nSEND([V])\n"));
        }

        [Fact]
        public void ScriptRules_CommentRightAfterACommandKeepsIt()
        {
            // A "//" comment written straight after a command, with or without a space, must not
            // drop the command.
            Assert.Equal(new[] { "0140", "0150" }, RunScript("comment.clscript", "SEND(0140)// first\nSEND(0150)//second\n"));
        }

        [Fact]
        public void Script_StartResumesAPausedScriptOnce()
        {
            var sent = new System.Collections.Concurrent.ConcurrentQueue<string>();
            // The sleep between the two sends leaves time to pause after the first one.
            var run = LoadScript("resume.clscript", "SEND(01)\nSLEEP(500)\nSEND(02)\n", sent);
            run.StartScript();
            Assert.True(ComLogFixture.WaitFor(() => sent.Count == 1));
            run.PauseScript();
            // StartScript on a paused script resumes it and must not run it again from the top.
            run.StartScript();
            Assert.True(ComLogFixture.WaitFor(() => run.CurrentStatus == Script.Status.Ended));
            // 700 ms is longer than the script's 500 ms sleep, so a second run would have sent
            // more; exactly "01" then "02" must be queued.
            Thread.Sleep(700);
            Assert.Equal(new[] { "01", "02" }, sent.ToArray());
        }

        /// <summary>The sends of a script of the text, run to its end.</summary>
        private string[] RunScript(string name, string text)
        {
            var sent = new System.Collections.Concurrent.ConcurrentQueue<string>();
            var run = LoadScript(name, text, sent);
            run.StartScript();
            // Waits up to 5 s for the script to end before the queued sends are returned.
            Assert.True(ComLogFixture.WaitFor(() => run.CurrentStatus == Script.Status.Ended));
            return sent.ToArray();
        }

        /// <summary>A script loaded from a file of the text, whose sends are queued in sent.</summary>
        private Script LoadScript(string name, string text, System.Collections.Concurrent.ConcurrentQueue<string> sent)
        {
            string file = Temp(name);
            File.WriteAllText(file, text);
            var run = new Script();
            // Sends go only into the queue, not to the form, so these runs log no rows.
            run.SendCallback += (s, e) => sent.Enqueue(e.Msg);
            run.LoadScript(file);
            return run;
        }

        [Fact]
        public void LogFileRule_HoursListParsesAndBadEntriesBecomeMinusOne()
        {
            var general = new General { NewLogFileAtHours = "0, 6,x" };
            // Entries are separated by commas and may carry spaces; "x" is not a number and
            // becomes −1.
            Assert.Equal(new[] { 0, 6, -1 }, general.NewLogFileAtHoursList);
            general.NewLogFileAtHoursList = new[] { 0, 12 };
            // Setting the list writes it back joined with ", ".
            Assert.Equal("0, 12", general.NewLogFileAtHours);
        }

        /// <summary>Needs socat, and LD_PRELOAD=stubs/IntercomServer/modemlines.so (a pty has no modem lines for Mono's SerialPort).</summary>
        [Fact]
        public void Serial_ResumeSendAnswerAndRawData()
        {
            var pause = f.Field<DevExpress.XtraBars.BarCheckItem>("barCheckItemSuspendDataIO");
            // The device side of the pair is served by a SerialLink on dir/device; ComLog gets
            // dir/comlog.
            var socat = PtyPair("pty", out string dir);
            try
            {
                Assert.True(ComLogFixture.WaitFor(() => File.Exists(dir + "/comlog") && File.Exists(dir + "/device")));
                new SerialLink(f.Device, dir + "/device").Start();
                // the port as View/Settings sets it, while ComLog runs
                f.Call("ShowProperties", -1);
                var dialog = f.Field<FormProperties>("formProperties");
                // Switches to serial through the properties dialog while ComLog is running.
                f.Ui(() => { dialog.editInterfaceControl.SelectedInterface = "serial"; Settings.Changed.Interfaces.Serial.SerialPort = dir + "/comlog"; Settings.Changed.Interfaces.Serial.SerialParams = "19200,7,E,1"; dialog.Apply(); dialog.Close(); });
                // The raw-data panel is made visible so its text box records the serial traffic.
                f.Ui(() => f.Field<DevExpress.XtraBars.Docking.DockPanel>("dockPanelRawData").Visibility = DevExpress.XtraBars.Docking.DockVisibility.Visible);
                Assert.True((bool)f.Call("ResumeDataIO"));
                f.Call("SendCommand", "01400010 1300 1400 80");
                // Over serial, the sent message and its answer both appear as rows.
                Assert.True(f.HasRow("014000101300140080"));
                Assert.True(f.HasRow("015000101300140080"));
                string raw = f.Ui(() => f.Field<RichTextBox>("richTextBoxRawData").Text);
                // The raw view writes control characters by name, as [STX], [ETX] and [ACK].
                Assert.Contains("[STX]01400010130014008007[ETX]", raw);
                Assert.Contains("[ACK]", raw);
                // capturing, a port that cannot be opened is applied: the capture error, the port shown closed; Cancel keeps ComLog
                f.Ui(() => pause.Checked = false);
                f.Call("ShowProperties", -1);
                dialog = f.Field<FormProperties>("formProperties");
                f.Answer("OK");
                f.Ui(() => { Settings.Changed.Interfaces.Serial.SerialPort = dir + "/none"; dialog.Apply(); });
                // Applying a port that cannot be opened raises the capture error dialog, which
                // Answer closes with OK.
                Assert.Equal("Capture error", f.Answered);
                // The status bar shows the port with "[CLOSED]".
                Assert.True(ComLogFixture.WaitFor(() => f.Ui(() => f.Field<DevExpress.XtraBars.BarStaticItem>("barStaticItemConnectionInfo").Caption).EndsWith("/none - [CLOSED]")));
                // Cancel must close and dispose the dialog while ComLog keeps running.
                f.Ui(() => ComLogFixture.Descendants(dialog).OfType<Button>().Single(b => b.Text == "Cancel").PerformClick());
                Assert.True(dialog.IsDisposed);
            }
            finally
            {
                // Pauses, returns to TCP and closes the port before socat is killed, so later
                // tests start on TCP.
                f.Ui(() => pause.Checked = true);
                Settings.Current.Interfaces.ActiveInterface = Interfaces.Interface.Tcp;
                f.Field<SerialIO>("_serialIO").CloseSerial();
                socat.Kill();
            }
        }

        /// <summary>Needs socat and modemlines.so, as above.</summary>
        [Fact]
        public void Serial_PortClosedWhenIdleAndOpenedAgainHasOneDataHandler()
        {
            var socat = PtyPair("pty-idle", out string dir);
            try
            {
                Assert.True(ComLogFixture.WaitFor(() => File.Exists(dir + "/comlog") && File.Exists(dir + "/device")));
                var io = new SerialIO();
                io.SetSerialParams(dir + "/comlog", "19200,7,E,1");
                io.OpenSerial(false);
                // "Close when idle" on: the idle timer closes the port; off: the port is opened again
                io.PortIdleTimeout = 100;
                io.PortIdleTimeoutEnabled = true;
                Assert.True(ComLogFixture.WaitFor(() => !io.SerialPort.IsOpen));
                io.PortIdleTimeoutEnabled = false;
                // Turning the timeout off reopens the port before the setter returns.
                Assert.True(io.SerialPort.IsOpen);
                // Component keeps event handlers in a protected Events list, read here by
                // reflection.
                var handlers = (EventHandlerList)typeof(Component).GetProperty("Events", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(io.SerialPort);
                // The key under which the port's DataReceived handlers are stored is read from its
                // private data_received field. Reopening must leave exactly one handler.
                Assert.Single(handlers[typeof(System.IO.Ports.SerialPort).GetField("data_received", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(io.SerialPort)].GetInvocationList());
                io.CloseSerial();
            }
            finally
            {
                socat.Kill();
            }
        }

        [Fact]
        public void Send_MessageAndDeviceAnswerAppearInGrid()
        {
            f.Call("SendCommand", "01400010 0100 0200 80");
            bool ok = f.HasRow("014000100100020080");
            // On failure, the message lists every row as Status:hex:Info, with "-" for rows
            // without data.
            Assert.True(ok, string.Join("|", f.Ui(() => f.Rows.Select(r => r.Status + ":" + (r.Data == null ? "-" : IntercomServerDevice.ToHex(r.Data)) + ":" + r.Info).ToArray())));
            Assert.True(f.HasRow("015000100100020080"));
        }

        [Fact]
        public void Decode_PlaceholderNameThatIsAPrefixOfAnother()
        {
            // "call" is a prefix of the placeholder name "callnr", so replacing one must not
            // corrupt the other.
            var icx = new Lanbevel.IcxMessageStorage.MessageDefinition { Regex = @"^(?'target'..)(?'task'40)(?'source'..)(?'call'....)(?'callnr'....)(?'type'80)", DecodeString = "from {call} to {callnr}" };
            string formatted;
            // The regex splits "0140000100020080" into target 01, task 40, source 00, call 0100,
            // callnr 0200 and type 80, so the text reads "from 0100 to 0200".
            Assert.Equal("from 0100 to 0200", Lanbevel.IcxMessageStorage.MessageDefinition.DecodeData("0140000100020080", out formatted, icx, false));
        }

        [Fact]
        public void MessageStorage_MissingFolderEndsTheLoad()
        {
            var loaded = new ManualResetEvent(false);
            // The folder does not exist; the load must still finish and call its callback.
            var storage = new Lanbevel.IcxMessageStorage.MessagesAndHelpStorage(Temp("nomessages"), "*.xml", Temp("nomessages"), "*.xhtm*", (s, e) => loaded.Set());
            Assert.True(loaded.WaitOne(5000));
            // The callback must come within 5 s, with the load no longer in progress.
            Assert.False(storage.LoadMessagesAndHelpInProgress);
        }

        [Fact]
        public void DecodeCustomText_BeforeAnyStorageIsLoadedGivesTheTextBack()
        {
            // a domain of its own: the form of this class has loaded the process's storage
            var domain = AppDomain.CreateDomain("nostorage", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // The call runs inside the new domain, and its result comes back through the
                // domain's data slot.
                domain.DoCallBack(() => AppDomain.CurrentDomain.SetData("text", Lanbevel.IcxMessageStorage.ManageMessagesAndHelpStorages.DecodeCustomText("0140000100020080")));
                // With no storage loaded, the text must come back unchanged.
                Assert.Equal("0140000100020080", domain.GetData("text"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }
    }
}
