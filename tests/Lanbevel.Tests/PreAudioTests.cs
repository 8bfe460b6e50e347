using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.PreAudioClient;
using Lanbevel.Communication.PreAudioClient.Config;
using Lanbevel.Communication.PreAudioClient.Controls;
using Lanbevel.Communication.PreAudioClient.Data;
using Lanbevel.Communication.PreAudioClient.Support;
using Xunit;

namespace Lanbevel.Tests
{
    /// <summary>
    /// The pre-audio client's library (DSPreAudio): a playlist's links decide whether it can be
    /// downloaded, and the library file keeps the links.
    /// </summary>
    public class PreAudioTests
    {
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

            string dir = Path.Combine(Path.GetTempPath(), "preaudio-" + Guid.NewGuid().ToString("N"));
            try
            {
                library.Save(dir);
                var loaded = new DSPreAudio();
                loaded.Load(dir);
                var loadedPlaylist = loaded.PreAudioPlaylist.FindByKey(playlist.Key);
                Assert.Equal(new uint[] { 1, 2 }, loadedPlaylist.LinkList.Rows.Cast<DataRow>().Select(r => (uint)r["ID"]));
                Assert.Equal("1,2", loadedPlaylist.LinkList.Rows[1]["Client"]);

                Assert.True(loaded.PreAudioLibrary.RemoveFile(file.Key)); // removing the file removes its links
                Assert.Equal(PlaylistStatus.NoLinkFiles, loadedPlaylist.Details.Status);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }

    /// <summary>
    /// The pre-audio client as the configuration tool runs it: the worker from CommunicationCCT's
    /// getter, its Execute with the client's main form under Xvfb.
    /// </summary>
    [Collection("communicationcct")]
    public class PreAudioClientTests
    {
        private readonly CommunicationCCT cct;

        public PreAudioClientTests(CommunicationCCTFixture fixture)
        {
            cct = fixture.Cct;
        }

        private static T Field<T>(object form, string name) =>
            (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

        /// <summary>A WAV file imported in the client is in its library folder and, after closing, in the library file.</summary>
        [Fact]
        public void ClientImportsAWavFileIntoTheLibrary()
        {
            Assert.IsType<ISPreAudioClient>(cct.AudioClient);
            string wav = Path.Combine(Path.GetTempPath(), "preaudio-" + Guid.NewGuid().ToString("N") + ".wav");
            var samples = new byte[3200];
            new Random().NextBytes(samples); // 0.1 s of 16 kHz 16-bit mono, new content for each run
            using (var writer = new BinaryWriter(File.Create(wav)))
            {
                writer.Write("RIFF".ToCharArray()); writer.Write(36 + samples.Length); writer.Write("WAVEfmt ".ToCharArray());
                writer.Write(16); writer.Write((short)1); writer.Write((short)1); writer.Write(16000); writer.Write(32000);
                writer.Write((short)2); writer.Write((short)16); writer.Write("data".ToCharArray()); writer.Write(samples.Length); writer.Write(samples);
            }
            PreAudioConfig config = null;
            bool busy = false;
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList())
                {
                    if (form.GetType().Name.Contains("MessageBox"))
                        form.Close(); // the administrator warning when the test runs as root
                    else if (form is ClientMainForm main && !busy)
                    {
                        busy = true;
                        Field<PreAudioClientCtrl>(main, "preAudioClientCtrl").ImportFiles(new[] { wav }, false, false, false);
                        config = Field<PreAudioConfig>(main, "_preAudioConfig");
                        main.Close();
                    }
                }
            };
            timer.Start();
            try
            {
                cct.AudioClient.Execute();
            }
            finally
            {
                timer.Dispose();
                File.Delete(wav);
            }

            Assert.NotNull(config);
            Assert.True(File.Exists(Path.Combine(config.LibRootPath, config.FilesDirName, Path.GetFileName(wav))));
            var library = new DSPreAudio();
            library.Load(config.AudioClientPath);
            Assert.NotEqual(Guid.Empty, library.PreAudioLibrary.GetFileKeyByName(Path.GetFileName(wav)));
        }
    }
}
