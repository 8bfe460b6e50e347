/*
 * Defines what a child control can ask of its parent control: importing files (optionally with an
 * explicit file list and flags for which error and warning dialogs to show), removing library
 * files, link files and playlists, exporting playlists, renaming a link file and copying library
 * files into a playlist. It also exposes shared configuration, a CRC32 helper, a temp directory
 * and a progress event.
 */
using Lanbevel.Communication.PreAudioClient.Config;
using Lanbevel.Communication.PreAudioClient.Support;
using Lanbevel.Communication.PreAudioClient.Tools;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Lanbevel.Communication.PreAudioClient.Controls
{
  public interface IParentControl
  {
    FileImportResults Import();
    FileImportResults ImportFiles(string[] files, bool doShowErrorList, bool doShowSingleError, bool doShowWarning);
    void RemoveLinkFiles(List<int> libFileKeys, Guid playlistKey);
    void RemoveFiles(List<Guid> libFileKeys);
    void RemovePlaylist(Guid playlistKey);
    void ExportPlaylist(List<Guid> playlistKeys);

    bool RenameLinkFile(Guid libFileKey, string newName);

    DialogResult ShowYesNoErrorDialog(string caption, string message, bool showApply);

    PreAudioConfig Config { get; }
    CRC32 Crc32Creator { get; }
    string TempDirectory { get; }

    void CopyLibFilesToPlaylist(List<Guid> keys, Guid playlistKey);

    event PreAudioClientCtrl.SetProcessStatus OnSetProcessPosition;
  }
}
