using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using DevExpress.XtraEditors;
using IntercomServerStandIn;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.FirmwareDownload;
using Lanbevel.Utils.Misc;
using Xunit;

namespace Lanbevel.Tests
{
    /// <summary>
    /// The firmware download worker (014) as the configuration tool runs it: CommunicationCCT's
    /// ISFirmwareDL opens the dialog, which is driven as a user does against the intercom-server
    /// stand-in (server 3, an IS300 of the second generation with 18.2, a GE16E card in slot 1). The firmware
    /// files are made by the tests and offered by the dialog's list of used files (UsedGEHFiles.xml).
    /// </summary>
    [Collection("communicationcct")]
    public class ISFirmwareDLTests : WorkerTestBase
    {
        public ISFirmwareDLTests(CommunicationCCTFixture fixture) : base(fixture)
        {
            device.SoftwareVersion = 0x52;
            device.SoftwareSubVersion = 0x03;
            device.Cards.Clear();
            device.Cards[1] = new IntercomServerDevice.Card { Tag = 0x08, Version = 0x43, Generation = 0x02, Revision = 1 };
            device.NetworkServers.Clear();
            device.OtherOnlineServers.Clear();
        }

        /// <summary>The files the dialog offers, as it keeps them.</summary>
        private void OfferFiles(params string[] paths)
        {
            var files = new GEHFileDatas();
            files.AddRange(paths.Select(path => new GEHFileData(path)));
            using (var writer = new StreamWriter(Path.Combine(ApplicationEnvironment.ApplicationLocalAppDataPath, "UsedGEHFiles.xml")))
            {
                new XmlSerializer(typeof(GEHFileDatas)).Serialize(writer, files);
            }
        }

        /// <summary>
        /// Runs the worker while a timer on the dialog's thread plays the user: each step gets the
        /// dialog and returns true once done; a message box is answered No. After 120 s the open
        /// forms are closed and the test fails.
        /// </summary>
        private void Run(params Func<Form, bool>[] steps)
        {
            var left = new Queue<Func<Form, bool>>(steps);
            DateTime end = DateTime.Now.AddSeconds(120);
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault();
                if (form == null || !form.Visible)
                {
                    return;
                }
                if (!(form is XtraFormISFirmwareDL))
                {
                    form.DialogResult = DialogResult.No;
                }
                else if (DateTime.Now > end || left.Count == 0)
                {
                    form.Close();
                }
                else if (left.Peek()(form))
                {
                    left.Dequeue();
                }
            };
            for (DateTime until = DateTime.Now.AddSeconds(20); !cct.SilentConnect() && DateTime.Now < until;)
            {
                Thread.Sleep(500);
            }
            timer.Start();
            try
            {
                cct.ISFirmwareDL.Execute(null);
            }
            finally
            {
                timer.Dispose();
            }
            Assert.True(left.Count == 0 && DateTime.Now <= end, "the dialog did not finish in time");
        }

        private static DataSetISFirmwareDL Data(Form form) => Field<DataSetISFirmwareDL>(form, "dsFirmware");

        private static bool Idle(Form form) => Field<object>(form, "dialogState").ToString() == "Normal";

        private static bool Click(Form form, string button)
        {
            Field<SimpleButton>(form, button).PerformClick();
            return true;
        }

        /// <summary>Picks the file in the file list as shown (sorted), which applies it to the devices by the version selection.</summary>
        private static bool Choose(Form form, string fileName)
        {
            ComboBoxEdit edit = Field<ComboBoxEdit>(form, "cboDownloadFile");
            ComboBox files = edit.Controls.OfType<ComboBox>().Single();
            files.SelectedIndex = files.Items.Cast<GEHFileData>().ToList().FindIndex(file => file.FileName == fileName);
            return ((GEHFileData)edit.SelectedItem).FileName == fileName;
        }

        /// <summary>
        /// Get data lists the server, its card and its stations with their versions; the server and
        /// card files are applied and downloaded; after the restart the new versions are read back.
        /// </summary>
        [Fact]
        public void DownloadsServerAndCardFirmwareAndReadsTheNewVersionsBack()
        {
            string serverFile = GehFiles.Write(Path.Combine(dir, "server.geh"), 0x0E, 18, 3, true, true);
            string cardFile = GehFiles.Write(Path.Combine(dir, "card.geh"), 0x08, 3, 3, false, false);
            OfferFiles(serverFile, cardFile);
            string[] listed = null;
            string[] afterDownload = null;

            Run(form => Data(form).IntercomServers.Count > 0 && Click(form, "btnGetData"),
                form =>
                {
                    if (!Idle(form) || Data(form).Cards.Count == 0)
                    {
                        return false;
                    }
                    listed = Data(form).IntercomServers.Concat<DataRow>(Data(form).Cards).Concat(Data(form).Stations)
                        .Select(row => row["ISNr"] + " " + row["Version"]).ToArray();
                    return true;
                },
                form => Choose(form, "card.geh"),
                form => Click(form, "btnDownloadApply"),
                form => Choose(form, "server.geh"),
                form => Click(form, "btnDownloadApply"),
                form => Click(form, "btnDownload"),
                form =>
                {
                    if (!Idle(form) || Data(form).IntercomServers[0].Version != "18.3" || Data(form).Cards[0].Version != "3.3")
                    {
                        return false;
                    }
                    afterDownload = new[] { Data(form).IntercomServers[0].Version, Data(form).Cards[0].Version };
                    return true;
                });

            Assert.Equal(new[] { "3 18.2", "3 3.2", "3 6.2", "3 2.1", "3 1.2" }, listed);
            Assert.Equal(new[] { "18.3", "3.3" }, afterDownload);
            Assert.Equal(0x72, device.SoftwareVersion);
            Assert.Equal(0x63, device.Cards[1].Version);
        }

        /// <summary>The dialog opens with every online server selected: Get data reads the second one too.</summary>
        [Fact]
        public void GetDataReadsEveryOnlineServer()
        {
            device.AddNetworkServer(new IntercomServerDevice { Number = 4, ServerType = device.ServerType });
            string[] read = null;

            Run(form => Data(form).IntercomServers.Count == 2 && Click(form, "btnGetData"),
                form =>
                {
                    read = Data(form).IntercomServers.Select(row => row.ISNr + " " + row.Version).ToArray();
                    return Idle(form) && Data(form).Cards.Count > 0;
                });

            Assert.Equal(new[] { "3 18.2", "4 18.2" }, read);
        }

        /// <summary>Escape in the open file list closes the list only, not the dialog (its CancelButton).</summary>
        [Fact]
        public void EscapeInTheOpenFileListClosesOnlyTheList()
        {
            OfferFiles(GehFiles.Write(Path.Combine(dir, "card.geh"), 0x08, 3, 3, false, false));
            string after = null;

            Run(form => Data(form).IntercomServers.Count > 0 && Click(form, "btnGetData"),
                form => Idle(form) && Data(form).Cards.Count > 0,
                form =>
                {
                    ComboBox files = Field<ComboBoxEdit>(form, "cboDownloadFile").Controls.OfType<ComboBox>().Single();
                    files.Focus();
                    files.DroppedDown = true;
                    var escape = Message.Create(files.Handle, 0x100, (IntPtr)Keys.Escape, IntPtr.Zero);
                    files.PreProcessMessage(ref escape);
                    after = files.DroppedDown + " " + form.DialogResult;
                    return true;
                });

            Assert.Equal("False None", after);
        }

        /// <summary>
        /// A card file of 3.3 is applied to the GE16E cards of 3.2, 3.3 and 3.4 by the version
        /// selection: higher versions only, same or higher (a plain click on the button selects again
        /// by it), all; going back deselects the others.
        /// </summary>
        [Fact]
        public void VersionSelectionPicksTheCardsByTheirVersion()
        {
            device.Cards[2] = new IntercomServerDevice.Card { Tag = 0x08, Version = 0x63 };
            device.Cards[3] = new IntercomServerDevice.Card { Tag = 0x08, Version = 0x83 };
            OfferFiles(GehFiles.Write(Path.Combine(dir, "card.geh"), 0x08, 3, 3, false, false));
            var picked = new List<string>();
            Func<string, Func<Form, bool>> select = button => form =>
            {
                if (button != null)
                {
                    // the menu of the drop-down button, by its arrow
                    var arrow = Field<DropDownButton>(form, "dropDownBtnDownloadSelect");
                    ConfigForm.ClickOn(arrow, arrow.Width - 6);
                    Field<ContextMenuStrip>(Field<DevExpress.XtraBars.PopupMenu>(form, "popupMenuDownloadSelect"), "menu").Items.Cast<ToolStripItem>()
                        .Single(item => item.Text == Field<DevExpress.XtraBars.BarButtonItem>(form, button).Caption).PerformClick();
                }
                picked.Add(string.Join(" ", Data(form).Cards.Where(row => row.VersionNew.Length > 0).Select(row => row.Version)));
                return true;
            };

            Run(form => Data(form).IntercomServers.Count > 0 && Click(form, "btnGetData"),
                form => Idle(form) && Data(form).Cards.Count == 3,
                form => Choose(form, "card.geh"),
                select(null),
                select("barButtonItemSelectSameOrHigher"),
                form => Click(form, "dropDownBtnDownloadSelect") && select(null)(form),
                select("barButtonItemSelectAll"),
                select("barButtonItemSelectHigher"));

            Assert.Equal(new[] { "3.2", "3.2 3.3", "3.2 3.3", "3.2 3.3 3.4", "3.2" }, picked);
        }

        /// <summary>Exclude on the SIS masters tab excludes the focused SIS master (a SIS server's), selected for download.</summary>
        [Fact]
        public void ExcludeOnTheSisMastersTabExcludesTheFocusedMaster()
        {
            byte serverType = device.ServerType;
            device.ServerType = IntercomServerDevice.SisServerType;
            State state = State.Selected;
            try
            {
                Run(form => Data(form).IntercomServers.Count > 0 && Click(form, "btnGetData"),
                    form => Idle(form) && Data(form).SisMasters.Count > 0,
                    form =>
                    {
                        Field<DevExpress.XtraTab.XtraTabControl>(form, "xtraTabLists").SelectedTabPage = Field<DevExpress.XtraTab.XtraTabPage>(form, "xtraTabSisMasters");
                        Field<DevExpress.XtraGrid.Views.Grid.GridView>(form, "gridViewSisMasters").FocusedRowHandle = 0;
                        Data(form).SisMasters[0].State = State.Selected;
                        Click(form, "btnDownloadExclude");
                        state = Data(form).SisMasters[0].State;
                        return true;
                    });
            }
            finally
            {
                device.ServerType = serverType;
            }

            Assert.Equal(State.Excluded, state);
        }

        /// <summary>A restart asked for while the wait time is no number starts none and leaves the dialog as it was.</summary>
        [Fact]
        public void RestartWithAWaitTimeThatIsNoNumberLeavesTheDialogIdle()
        {
            bool idle = false;
            Run(form => Data(form).IntercomServers.Count > 0,
                form =>
                {
                    State old = Data(form).IntercomServers[0].State;
                    Data(form).IntercomServers[0].State = State.Downloaded;
                    Field<TextEdit>(form, "txtWaitTime").Text = "x";
                    form.GetType().GetMethod("Restart", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, null);
                    idle = Idle(form);
                    // back as it was either way, so that the dialog closes without asking
                    Data(form).IntercomServers[0].State = old;
                    PropertyInfo state = form.GetType().GetProperty("DialogState", BindingFlags.Instance | BindingFlags.NonPublic);
                    state.SetValue(form, Enum.Parse(state.PropertyType, "Normal"));
                    return true;
                });

            Assert.True(idle);
        }

        /// <summary>
        /// A server file applied to three servers of the first generation, the second of them
        /// below 1.6 (not downloadable): the third is downloaded all the same.
        /// </summary>
        [Fact]
        public void ServerAfterOneBelowOneSixIsDownloaded()
        {
            byte serverType = device.ServerType;
            device.ServerType = 0;
            device.AddNetworkServer(new IntercomServerDevice { Number = 4, ServerType = 0, SoftwareVersion = 0xA5 });
            var third = new IntercomServerDevice { Number = 5, ServerType = 0 };
            device.AddNetworkServer(third);
            OfferFiles(GehFiles.Write(Path.Combine(dir, "server.geh"), 0x0E, 18, 3, true, false));
            try
            {
                Run(form => Data(form).IntercomServers.Count == 3 && Click(form, "btnGetData"),
                    form => Idle(form) && Data(form).Cards.Count > 0,
                    form => Choose(form, "server.geh"),
                    form => Click(form, "btnDownloadApply"),
                    form => Click(form, "btnDownload"),
                    form => Idle(form) && Data(form).IntercomServers.FindByISNr(5).Version == "18.3");
            }
            finally
            {
                device.ServerType = serverType;
            }

            Assert.Equal(0x72, third.SoftwareVersion);
        }

        /// <summary>A row version with one letter after major.minor (module "L") is read with that letter as its sub version.</summary>
        [Fact]
        public void VersionWithOneLetterAfterItIsRead()
        {
            var version = Lanbevel.Communication.Common.DataTypes.Version.GetSoftwareVersionFromText("5.3 L", false);
            Assert.NotNull(version);
            Assert.Equal(12, version.SubVersion);
        }

        /// <summary>The list of used files keeps the newest eight, also when two were used at the same time.</summary>
        [Fact]
        public void UsedFilesKeepsTheNewestEightWithTwoOfTheSameTime()
        {
            var files = new GEHFileDatas();
            for (int i = 1; i <= 9; i++)
            {
                files.Add(new GEHFileData(Path.Combine(dir, "file" + i + ".geh")) { LastUsedTicks = i == 9 ? 5 : i });
            }
            GEHFileDatas kept = files.GetLastUsed(8);
            Assert.Equal(8, kept.Count);
            Assert.DoesNotContain(kept, file => file.LastUsedTicks == 1);
        }
    }
}
