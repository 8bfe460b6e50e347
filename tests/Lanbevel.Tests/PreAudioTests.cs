using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IntercomServerStandIn;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.Communication.PreAudioClient;
using Lanbevel.Communication.PreAudioClient.Config;
using Lanbevel.Communication.PreAudioClient.Controls;
using Lanbevel.Communication.PreAudioClient.Data;
using Lanbevel.Communication.PreAudioClient.Support;
using Lanbevel.MultiLanguage;
using Lanbevel.PreAudioClient.Support;
using Xunit;

namespace Lanbevel.Tests
{
    /// <summary>
    /// The pre-audio client (022) as CommunicationCCT's AudioClient runs it, against the pre-audio card
    /// of the intercom-server stand-in (slot 2, two blocks; the server at 5.5 downloads audio blocks
    /// itself): its library (DSPreAudio), the conversion of a WAV file, the download of a block, the
    /// upload back into the library and the erase.
    /// </summary>
    [Collection("communicationcct")]
    public class PreAudioTests : WorkerTestBase, IDisposable
    {
        private const byte Slot = 2;

        public PreAudioTests(CommunicationCCTFixture fixture) : base(fixture)
        {
            device.SoftwareVersion = 0x55;
            device.Cards[Slot].PreAudioBlocks = 2;
            device.PreAudioCards.Clear();
            // the library (common application data) and the client's own files (local application data)
            foreach (var folder in new[] { Environment.SpecialFolder.CommonApplicationData, Environment.SpecialFolder.LocalApplicationData })
            {
                string lib = Path.Combine(Environment.GetFolderPath(folder), "Lanbevel", "PreAudioLib");
                if (Directory.Exists(lib))
                {
                    Directory.Delete(lib, true);
                }
            }
        }

        public new void Dispose()
        {
            device.SoftwareVersion = 0x52;
            base.Dispose();
        }

        [Fact]
        public void PlaylistStatusFollowsItsLinksAndTheLinksSurviveSaveAndLoad()
        {
            var library = new DSPreAudio();
            var file = library.PreAudioLibrary.AddFile("a.wav", "a", (int)PreAudioFileType.Wav, 16000, 16, 64044, 64000, 2.0, 0x1234, 1);
            var playlist = library.PreAudioPlaylist.AddNewPlaylist("P", "", PreAudioCardType.MB_2, false, Guid.Empty);
            Assert.Equal(PlaylistStatus.NoLinkFiles, playlist.Details.Status);

            playlist.AddLink(file.Key, true, 1, "1", 8);
            playlist.AddLink(file.Key, true, 1, "1,2", 8);
            Assert.Equal(PlaylistStatus.ErrorInFiles, playlist.Details.Status); // the same ID twice

            playlist.LinkList.Rows[1]["ID"] = 2u; // as the link grid edits it
            var details = playlist.Details;
            Assert.Equal(PlaylistStatus.OK, details.Status);
            Assert.Equal(2 * 2 * 8000, details.TotalDestinationSize); // G.722 at quality 8: 8000 bytes a second

            string libraryDir = Path.Combine(dir, "library");
            library.Save(libraryDir);
            var loaded = new DSPreAudio();
            loaded.Load(libraryDir);
            var loadedPlaylist = loaded.PreAudioPlaylist.FindByKey(playlist.Key);
            Assert.Equal(new uint[] { 1, 2 }, loadedPlaylist.LinkList.Rows.Cast<DataRow>().Select(r => (uint)r["ID"]));
            Assert.Equal("1,2", loadedPlaylist.LinkList.Rows[1]["Client"]);

            Assert.True(loaded.PreAudioLibrary.RemoveFile(file.Key)); // removing the file removes its links
            Assert.Equal(PlaylistStatus.NoLinkFiles, loadedPlaylist.Details.Status);
        }

        /// <summary>
        /// A 1 kHz tone (44.1 kHz stereo WAV) is imported, converted to G.722 and downloaded into block
        /// 0 of the card; uploaded back it comes into the library as a playlist whose file, exported as
        /// WAV (16 kHz), holds the same tone; the erase empties the block.
        /// </summary>
        [Fact]
        public void WavFileDownloadedToTheCardUploadedBackAndErased()
        {
            string wav = WriteTone(Path.Combine(dir, "tone.wav"), 1000);
            int uploadedPlaylists = 0;
            string exported = null;
            RunClient(
                main => Download(main, wav),
                form => StartTransfer(form),
                form => TransferEnded(form, "Finished"),
                main => Click(main, "cmdUpload"),
                form => StartTransfer(form),
                form =>
                {
                    if (!TransferEnded(form, "Finished"))
                    {
                        return false;
                    }
                    uploadedPlaylists = ((XtraFormISPreAudioClient)form).UploadedPlaylists.Count;
                    return true;
                },
                main =>
                {
                    exported = ExportUploadedPlaylist(main);
                    return Click(main, "cmdErase");
                },
                form => StartTransfer(form),
                form => TransferEnded(form, "Finished"));

            Assert.Equal(1, uploadedPlaylists);
            Assert.InRange(ToneFrequency(exported), 970, 1030);
            Assert.All(device.PreAudioCards[Slot].Read(0, 0, 0x2000), b => Assert.Equal(0xFF, b));
        }

        /// <summary>
        /// A block whose checksum (the playlist's CRC at its start) reads back otherwise after the
        /// download is reported: the download of the card ends as failed.
        /// </summary>
        [Fact]
        public void BlockChecksumMismatchAfterTheDownloadIsReported()
        {
            string wav = WriteTone(Path.Combine(dir, "tone.wav"), 1000);
            IISFirmwareDLMsgs download = null;
            // the card's first bytes do not keep what the download writes there
            CardProgressEventHandler corrupt = (isNr, address, type, value) =>
            {
                if (device.PreAudioCards.TryGetValue(Slot, out PreAudioCard card) && card.NextAddress > 0)
                {
                    new byte[] { 0x5A, 0x5A, 0x5A, 0x5A }.CopyTo(card.Block(0), 0);
                }
            };
            try
            {
                RunClient(
                    main => Download(main, wav),
                    form =>
                    {
                        if (download == null)
                        {
                            download = Field<IISFirmwareDLMsgs>(form, "_firmwareDL");
                            download.OnCardProgress += corrupt;
                        }
                        return StartTransfer(form);
                    },
                    form => TransferEnded(form, "Failed"));
            }
            finally
            {
                if (download != null)
                {
                    download.OnCardProgress -= corrupt;
                }
            }
        }

        /// <summary>The upload takes a block only with a validation code: FFFFFFFF (the card never confirmed the block) counts as invalid.</summary>
        [Fact]
        public void UploadSkipsABlockWithoutValidationCode()
        {
            var playlist = new DLPlaylist("P", 1572864) { CheckSum = 0x1234 };
            string g722 = Path.Combine(dir, "a.g722");
            File.WriteAllBytes(g722, Enumerable.Range(0, 4096).Select(i => (byte)i).ToArray());
            playlist.Files.Add(new DLAudioFile(g722, 1, "1", 8, "a", 4096));
            Assert.True(playlist.FillDownloadStreams());
            var card = device.PreAudioCards[Slot] = new PreAudioCard(2);
            WriteHexFile(card, 0, playlist.BlockStreams[0]);

            var uploaded = new List<int>();
            Func<Form, bool> upload = main => Click(main, "cmdUpload");
            Func<Form, bool> result = form =>
            {
                if (!TransferEnded(form, null))
                {
                    return false;
                }
                uploaded.Add(((XtraFormISPreAudioClient)form).UploadedPlaylists.Sum(p => p.Files.Count));
                return true;
            };
            RunClient(upload, StartTransfer, result, main => card.Finish(0) && upload(main), StartTransfer, result);

            Assert.Equal(new[] { 0, 1 }, uploaded);
        }

        /// <summary>A playlist of many short files takes 120 of them a block and goes on in the next block.</summary>
        [Fact]
        public void ManyShortFilesFillBlocksOf120()
        {
            var playlist = new DLPlaylist("P", 3 * 1572864) { CheckSum = 0x1234 };
            string g722 = Path.Combine(dir, "a.g722");
            File.WriteAllBytes(g722, new byte[256]);
            for (uint id = 1; id <= 242; id++)
            {
                playlist.Files.Add(new DLAudioFile(g722, id, "1", 8, "a", 256));
            }
            Assert.True(playlist.FillDownloadStreams());
            Assert.Equal(3, playlist.BlockStreams.Count);
        }

        /// <summary>A WAV file whose extension is upper case (the file dialog offers it) is imported like any other.</summary>
        [Fact]
        public void WavFileWithUpperCaseExtensionIsImported()
        {
            string wav = WriteTone(Path.Combine(dir, "TONE.WAV"), 1000);
            FileImportError? error = null;
            RunClient(main =>
            {
                if (!(main is ClientMainForm))
                {
                    return false;
                }
                error = Field<PreAudioClientCtrl>(main, "preAudioClientCtrl").ImportFiles(new[] { wav }, false, false, false).Single().Error;
                return true;
            });
            Assert.Equal(FileImportError.NoError, error);
        }

        /// <summary>A playlist whose name holds no character a folder name keeps is exported into a folder of its own: the other files of the chosen folder stay.</summary>
        [Fact]
        public void PlaylistNamedWithPunctuationOnlyLeavesTheFilesOfTheExportFolder()
        {
            string wav = WriteTone(Path.Combine(dir, "tone.wav"), 1000);
            string folder = Directory.CreateDirectory(Path.Combine(dir, "export")).FullName;
            string other = Path.Combine(folder, "notes.txt");
            File.WriteAllText(other, "kept");
            bool exported = false;
            RunClient(main =>
            {
                if (!(main is ClientMainForm))
                {
                    return false;
                }
                var control = Field<PreAudioClientCtrl>(main, "preAudioClientCtrl");
                var playlist = NewPlaylistWith(control, wav);
                playlist.Name = "!!!";
                Field<PreAudioConfig>(control, "_config").LastExportPath = folder;
                exported = (bool)typeof(PreAudioClientCtrl).GetMethod("ExportPlaylistInternal", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(control, new object[] { new List<Guid> { playlist.Key }, false, false });
                return true;
            });
            Assert.True(exported);
            Assert.True(File.Exists(other), "the export emptied the chosen folder");
        }

        /// <summary>A playlist whose second file (G.722) has gone from the library is not offered for download with the first file alone.</summary>
        [Fact]
        public void PlaylistWithAFileGoneFromTheLibraryIsNotDownloaded()
        {
            string first = WriteTone(Path.Combine(dir, "first.wav"), 1000), second = Path.Combine(dir, "second.g722");
            File.WriteAllBytes(second, new byte[16000]);
            DLPlaylist download = null;
            RunClient(main =>
            {
                if (!(main is ClientMainForm))
                {
                    return false;
                }
                var control = Field<PreAudioClientCtrl>(main, "preAudioClientCtrl");
                var playlist = NewPlaylistWith(control, first);
                Guid secondKey = control.ImportFiles(new[] { second }, false, false, false).Single().FileKey;
                control.CopyLibFilesToPlaylist(new List<Guid> { secondKey }, playlist.Key);
                uint id = 1;
                foreach (DataRow link in playlist.LinkList.Rows)
                {
                    link["Enabled"] = true;
                    link["ID"] = id++;
                    link["Client"] = "1";
                }
                var config = Field<PreAudioConfig>(control, "_config");
                File.Delete(Path.Combine(config.LibRootPath, config.FilesDirName, Field<DSPreAudio>(control, "_dsPreAudio").PreAudioLibrary.GetFileName(secondKey)));
                typeof(PreAudioClientCtrl).GetMethod("FocusPlaylistNode", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { playlist.Key });
                download = control.GetDownloadPlaylist();
                return true;
            });
            Assert.Null(download);
        }

        #region the client and its transfer dialog

        /// <summary>
        /// Runs the client (AudioClient.Execute, a modal dialog) while a timer plays the user: each step
        /// gets the top dialog (the main form or the transfer dialog; message boxes, such as the warning
        /// about running as administrator, are confirmed, progress dialogs left to themselves) and
        /// returns true when done; after the last one the client is closed.
        /// </summary>
        private void RunClient(params Func<Form, bool>[] steps)
        {
            int step = 0;
            Exception failure = null;
            var messages = new List<string>();
            DateTime end = DateTime.Now.AddSeconds(240);
            var timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                if (DateTime.Now > end)
                {
                    foreach (Form open in Application.OpenForms.Cast<Form>().Reverse().ToList())
                    {
                        open.Close();
                    }
                }
                else if (form != null && form.GetType().Name == "MessageBoxForm")
                {
                    messages.Add(string.Join(" ", form.Controls.Cast<Control>().Select(c => c.Text)) + " " + form.Text);
                    form.Close();
                }
                else if (step == steps.Length && form is ClientMainForm)
                {
                    timer.Stop();
                    form.Close();
                }
                else if (step < steps.Length && (form is ClientMainForm && form.Enabled || form is XtraFormISPreAudioClient))
                {
                    try
                    {
                        step += steps[step](form) ? 1 : 0;
                    }
                    catch (Exception ex)
                    {
                        // a failed check ends the run: every dialog is closed
                        failure = ex;
                        end = DateTime.MinValue;
                    }
                }
            };
            for (DateTime until = DateTime.Now.AddSeconds(20); !cct.SilentConnect() && DateTime.Now < until;)
            {
                System.Threading.Thread.Sleep(500);
            }
            cct.Disconnect(); // the client connects for each transfer itself
            // Mono's WinForms context posts to the thread that made its first control (the fixture's): the
            // client's background workers report back through a control of this thread, as in the tool
            var context = System.Threading.SynchronizationContext.Current;
            bool autoInstall = WindowsFormsSynchronizationContext.AutoInstall;
            var marshal = new Control();
            marshal.CreateControl();
            WindowsFormsSynchronizationContext.AutoInstall = false;
            System.Threading.SynchronizationContext.SetSynchronizationContext(new ControlContext(marshal));
            timer.Start();
            try
            {
                cct.AudioClient.Execute();
            }
            finally
            {
                timer.Dispose();
                marshal.Dispose();
                WindowsFormsSynchronizationContext.AutoInstall = autoInstall;
                System.Threading.SynchronizationContext.SetSynchronizationContext(context);
            }
            if (failure != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
            }
            Assert.True(step == steps.Length && DateTime.Now <= end, "the client stopped at step " + step + "; messages: " + string.Join(" | ", messages));
        }

        /// <summary>Imports the file and puts it into a new playlist, which is returned.</summary>
        private static DSPreAudio.PreAudioPlaylistRow NewPlaylistWith(PreAudioClientCtrl control, string wav)
        {
            Guid fileKey = control.ImportFiles(new[] { wav }, false, false, false).Single().FileKey;
            Field<DevExpress.XtraBars.BarButtonItem>(control, "barCmdNewPlaylist").PerformClick();
            var playlist = Field<DSPreAudio>(control, "_dsPreAudio").PreAudioPlaylist.Rows.Cast<DSPreAudio.PreAudioPlaylistRow>().Single();
            control.CopyLibFilesToPlaylist(new List<Guid> { fileKey }, playlist.Key);
            return playlist;
        }

        /// <summary>Imports the file, puts it into a new playlist (enabled, ID 1, client 1), selects it and clicks Download.</summary>
        private bool Download(Form main, string wav)
        {
            if (!(main is ClientMainForm))
            {
                return false;
            }
            var control = Field<PreAudioClientCtrl>(main, "preAudioClientCtrl");
            var playlist = NewPlaylistWith(control, wav);
            DataRow link = playlist.LinkList.Rows[0]; // as the link grid edits it
            link["Enabled"] = true;
            link["ID"] = 1u;
            link["Client"] = "1";
            typeof(PreAudioClientCtrl).GetMethod("FocusPlaylistNode", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { playlist.Key });
            return Click(main, "cmdDownload");
        }

        /// <summary>Clicks a button of the main form once the message loop runs again (the click opens modal dialogs).</summary>
        private static bool Click(Form main, string button)
        {
            if (!(main is ClientMainForm))
            {
                return false;
            }
            main.BeginInvoke(new Action(Field<Button>(main, button).PerformClick));
            return true;
        }

        /// <summary>Starts the transfer with the card the dialog lists (the stand-in's pre-audio card) once it is ready.</summary>
        private static bool StartTransfer(Form form)
        {
            var start = Field<Control>(form, "cmdStart");
            var cards = Field<ListBox>(form, "listCards");
            if (!(form is XtraFormISPreAudioClient) || !start.Enabled || cards.Items.Count != 1)
            {
                return false;
            }
            Assert.Equal(Slot, ((Lanbevel.Communication.Common.Cct.Download.StorageCardData)cards.SelectedItem).Address.Slot);
            ((Button)start).PerformClick();
            return true;
        }

        /// <summary>Once the transfer has ended, checks its outcome (the state the dialog shows) and closes the dialog.</summary>
        private static bool TransferEnded(Form form, string state)
        {
            if (!(form is XtraFormISPreAudioClient) || Field<bool>(form, "_running") || !Field<Control>(form, "cmdStart").Enabled)
            {
                return false;
            }
            if (state != null)
            {
                Assert.Equal(MultiLang.Text("XtraFormISPreAudioClient.State." + state), Field<Control>(form, "labState").Text);
            }
            form.Close();
            return true;
        }

        /// <summary>Exports the playlist the upload made (named after server and card) with its files as WAV; returns the WAV file.</summary>
        private string ExportUploadedPlaylist(Form main)
        {
            var control = Field<PreAudioClientCtrl>(main, "preAudioClientCtrl");
            var playlist = Field<DSPreAudio>(control, "_dsPreAudio").PreAudioPlaylist.Rows.Cast<DSPreAudio.PreAudioPlaylistRow>().Single(p => p.Name.StartsWith("IS3_"));
            var config = Field<PreAudioConfig>(control, "_config");
            config.DoExportAdditionalWaveFiles = true;
            config.LastExportPath = dir;
            Assert.True((bool)typeof(PreAudioClientCtrl).GetMethod("ExportPlaylistInternal", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { new List<Guid> { playlist.Key }, false, false }));
            return Directory.GetFiles(dir, "*.wav", SearchOption.AllDirectories).Single(f => !f.EndsWith("tone.wav"));
        }

        private sealed class ControlContext : System.Threading.SynchronizationContext
        {
            private readonly Control control;

            public ControlContext(Control control) => this.control = control;

            public override void Post(System.Threading.SendOrPostCallback d, object state) => control.BeginInvoke(d, state);

            public override void Send(System.Threading.SendOrPostCallback d, object state) => control.Invoke(d, state);

            public override System.Threading.SynchronizationContext CreateCopy() => this;
        }

        #endregion

        #region audio and card data

        /// <summary>Two seconds of a tone, 44.1 kHz, 16 bits, stereo.</summary>
        private static string WriteTone(string path, double frequency)
        {
            const int rate = 44100, seconds = 2;
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                int dataSize = rate * seconds * 4;
                writer.Write("RIFF".ToCharArray());
                writer.Write(36 + dataSize);
                writer.Write("WAVEfmt ".ToCharArray());
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)2);
                writer.Write(rate);
                writer.Write(rate * 4);
                writer.Write((short)4);
                writer.Write((short)16);
                writer.Write("data".ToCharArray());
                writer.Write(dataSize);
                for (int i = 0; i < rate * seconds; i++)
                {
                    short sample = (short)(12000 * Math.Sin(2 * Math.PI * frequency * i / rate));
                    writer.Write(sample);
                    writer.Write(sample);
                }
            }
            return path;
        }

        /// <summary>The frequency of a mono 16-bit WAV file's tone: rising zero crossings over the part where it sounds.</summary>
        private static double ToneFrequency(string path)
        {
            byte[] file = File.ReadAllBytes(path);
            int rate = BitConverter.ToInt32(file, 24);
            int data = 44;
            short[] samples = Enumerable.Range(0, (file.Length - data) / 2).Select(i => BitConverter.ToInt16(file, data + 2 * i)).ToArray();
            int first = Array.FindIndex(samples, s => Math.Abs((int)s) > 4000);
            int last = Array.FindLastIndex(samples, s => Math.Abs((int)s) > 4000);
            Assert.True(first >= 0 && last - first > rate, "no tone of a second or more in " + path);
            int crossings = Enumerable.Range(first + 1, last - first).Count(i => samples[i - 1] < 0 && samples[i] >= 0);
            return crossings * (double)rate / (last - first);
        }

        /// <summary>Writes the data records of a block's download file (Intel HEX) into the card, as the download does.</summary>
        private static void WriteHexFile(PreAudioCard card, int block, StreamReader file)
        {
            int segment = 0;
            for (string line; (line = file.ReadLine()) != null;)
            {
                byte[] record = IntercomServerDevice.FromHex(line.Trim().Split(' ')[0].Substring(1));
                if (record.Length > 4 && record[3] == 0x04)
                {
                    segment = record[5];
                }
                else if (record.Length > 4 && record[3] == 0x00)
                {
                    card.Write(block, (segment << 16) + (record[1] << 8) + record[2], record.Skip(4).Take(record[0]).ToArray());
                }
            }
        }

        #endregion
    }
}
