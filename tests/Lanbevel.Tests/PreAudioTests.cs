using System;
using System.Data;
using System.IO;
using System.Linq;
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
}
