/*
 * Manages a local library of audio files and playlists that link to them, behind a tree of nodes
 * with a grid beside it. Init(config, true) prepares the directories, loads the dataset and builds
 * the tree. After that, focusing a tree node picks which of the three grids is shown and fills it.
 * Files get into the library by dialog, paste or drop through AddFileInternal, which copies each
 * file, checks its CRC and writes a library row. Playlists are exported to folders, imported from
 * them, or built into a converted download package. Progress goes out through
 * OnSetProcessPosition, and a cancel from a progress dialog sets _doExitDownload, which both the
 * import loop and the download loop poll. Save writes the grids, the current playlist, the
 * dataset, the layout and the config, in that order.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Lanbevel.Communication.PreAudioClient.Config;
using Lanbevel.Communication.PreAudioClient.Data;
using Lanbevel.Communication.PreAudioClient.Dialogs;
using Lanbevel.Communication.PreAudioClient.Support;
using Lanbevel.Communication.PreAudioClient.Tools;
using Lanbevel.Communication.PreAudioClient.Tools.Audio;
using Lanbevel.PreAudioClient.Support;
using Lanbevel.Utils.Misc;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using log4net;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.PreAudioClient.Controls
{
    /// <summary>
    /// PreAudioClient UserControl
    /// </summary>
    public partial class PreAudioClientCtrl : XtraUserControl, IParentControl
    {
        /// <summary>
        /// Signatures of the two public events. Subscribers receive this control as sender. For
        /// progress, position is a file count (or 100 on download success), finished marks the last
        /// report, and message carries the current file name or an empty string.
        /// </summary>
        public delegate void EnableDownloadHandler(object sender, bool canDownload);
        public delegate void SetProcessStatus(object sender, int position, bool finished, string message);

        /// <summary>
        /// Event which fires when the download button should be enabled
        /// </summary>
        public event EnableDownloadHandler OnEnableDownload;
        /// <summary>
        /// Event which fires, when the processing status changed
        /// </summary>
        public event SetProcessStatus OnSetProcessPosition;

        /// <summary>
        /// File names for the saved column layouts of the three grids. SaveLayout and RestoreLayout
        /// join them to the application's local data path.
        /// </summary>
        private const string LinklistGridLayoutFileName = "GUICfgPreAudioLinklistLayout.xml";
        private const string PlaylistGridLayoutFileName = "GUICfgPreAudioPlaylistLayout.xml";
        private const string LibraryGridLayoutFileName = "GUICfgPreAudioLibraryLayout.xml";

        /// <summary>
        /// One dataset holds both the library table and the playlist table. Every lookup, add and
        /// remove in this class goes through it. It is created in the parameterless Init and filled
        /// by LoadDataInternal.
        /// </summary>
        private DSPreAudio _dsPreAudio;
        private PreAudioConfig _config;
        private static readonly ILog Logger = LogManager.GetLogger("Communication");
        private string _preAudioLibPath;
        private TreeListNode _libraryRootNode;
        private TreeListNode _playlistRootNode;

        /// <summary>
        /// Link qualities in kHz. DownloadPlaylistInternal turns 7 into 8 before computing the
        /// target sample rate as quality × 2000. A 7 therefore converts exactly like an 8, to 16000
        /// Hz with the .g722 extension.
        /// </summary>
        private const int destQuality_7kHz = 7;
        private const int destQuality_8kHz = 8;

        /// <summary>
        /// Set when the user ticks apply-to-all in YesNoAllDlg. From then on AddFileInternal uses
        /// _overwriteFiles instead of asking again. Each batch import and each playlist import
        /// clears it at the start.
        /// </summary>
        private bool _isApplyAllChecked;
        /// <summary>
        /// Holds the last answer from ShowYesNoErrorDialog (true for Yes). It is also passed as the
        /// overwrite flag when an imported file is copied into the library folder.
        /// </summary>
        private bool _overwriteFiles;
        /// <summary>
        /// The tree node last focused, or the library root after CreateRootNodes.
        /// GetDownloadPlaylist and ExportInternal read it to decide what to act on.
        /// </summary>
        private TreeListNode _currentSelectedNode;
        /// <summary>
        /// Counts the playlist rows the tree holds, organisation nodes included. It rises in
        /// LoadDataInternal and AddPlaylist and falls in RemovePlaylistNode. At zero,
        /// SaveCurrentPlaylist does nothing and the library grid is shown again.
        /// </summary>
        private int _playlistCount;
        private string _filesDirPath;
        private string _tmpPath;
        private CRC32 _crc32Creator;
        /// <summary>
        /// When false, ShowYesNoErrorDialog answers No without showing anything and
        /// ShowYesNoWarningDialog answers Yes. Batch imports set it from their arguments.
        /// </summary>
        private bool _doShowSingleError;
        private bool _doShowWarning;
        /// <summary>
        /// Stays false until LoadDataInternal finishes. Until then HandleNodeSwitch ignores focus
        /// changes, so tree events fired while the tree is being built load no grid.
        /// </summary>
        private bool _dataIsLoaded;
        private List<string> _validExtensions;
        /// <summary>
        /// Cancel flag shared by the import loop and the download loop. processDlg_OnProcessCancel
        /// sets it. StartProcessDialog and DownloadPlaylistInternal clear it before a run starts.
        /// </summary>
        private bool _doExitDownload;
        /// <summary>
        /// Progress dialog used by file imports. It is created and shown on a BackgroundWorker
        /// thread, so SetProcessDialogVisible reaches it through Invoke.
        /// </summary>
        private ProgressDlg _processDlg;

        private Object _processDlgLocker;

        #region Init

        /// <summary>
        /// The designer builds the controls first, then the parameterless Init wires them up and
        /// creates the two root nodes. Loading data needs a config and waits for Init(config,
        /// true).
        /// </summary>
        public PreAudioClientCtrl()
        {
            InitializeComponent();
            Init();
        }

        /// <summary>
        /// Initialize the user control
        /// </summary>
        /// <param name="config">PreAudio client configuration</param>
        /// <param name="doReload">true, if the library data should be reloaded'</param>
        public void Init(PreAudioConfig config, bool doReload)
        {
            _config = config;

            // Without reload only the config reference and the translated captions change.
            // Directories, data, focus, extensions and layouts stay as they were.
            if (doReload)
            {
                CheckEnvironment();
                LoadDataInternal();

                // Clearing the focus first makes the next SetFocusedNode a real change even when
                // the library root is already focused. FocusedNodeChanged then fires and
                // HandleNodeSwitch fills the library grid. LoadDataInternal must run before this,
                // because it sets _dataIsLoaded.
                mainTreeList.SetFocusedNode(null);
                mainTreeList.SetFocusedNode(_libraryRootNode);

                // HasValidExtension reads this list. It is null until this branch runs once, so
                // file imports need a prior Init with doReload true.
                _validExtensions = new List<string>();
                _doExitDownload = false;
                _validExtensions.Add(".wav");
                _validExtensions.Add(".g722");
                _validExtensions.Add(".g722e");
                _isApplyAllChecked = false;
                RestoreLayout();
                Logger.Debug("PreAudioClientCtrl :: Init() : Completed");
            }
            // Captions are looked up by the key "<type name>.<control>.<property>" on every call,
            // so a language change takes effect with a plain Init(config, false).
            bar1.Text = MultiLang.Text($"{this.GetType().Name}.bar1.Text");
            bar2.Text = MultiLang.Text($"{this.GetType().Name}.bar2.Text");
            bar3.Text = MultiLang.Text($"{this.GetType().Name}.bar3.Text");
            barCmdAddNewNode.Caption = MultiLang.Text($"{this.GetType().Name}.barCmdAddNewNode.Caption");
            barCmdExportPlaylist.Caption = MultiLang.Text($"{this.GetType().Name}.barCmdExportPlaylist.Caption");
            barCmdImportPlaylist.Caption = MultiLang.Text($"{this.GetType().Name}.barCmdImportPlaylist.Caption");
            barCmdNewPlaylist.Caption = MultiLang.Text($"{this.GetType().Name}.barCmdNewPlaylist.Caption");
            barCmdRemoveLink.Caption = MultiLang.Text($"{this.GetType().Name}.barCmdRemoveLink.Caption");
            barCmdRemovePlaylist.Caption = MultiLang.Text($"{this.GetType().Name}.barCmdRemovePlaylist.Caption");
            splitContainerControl.Panel1.Text = MultiLang.Text($"{this.GetType().Name}.splitContainerControl.Panel1.Text");
            splitContainerControl.Panel2.Text = MultiLang.Text($"{this.GetType().Name}.splitContainerControl.Panel2.Text");
            splitContainerControl.Text = MultiLang.Text($"{this.GetType().Name}.splitContainerControl.Text");
            treeListBaseCol.Caption = MultiLang.Text($"{this.GetType().Name}.treeListBaseCol.Caption");
        }

        /// <summary>
        /// Returns the PreAudio client configuration if it is valid
        /// </summary>
        public PreAudioConfig Config
        {
            get { return _config; }
        }

        public CRC32 Crc32Creator
        {
            get { return _crc32Creator; }
        }

        /// <summary>
        /// Returns the temp directory path
        /// </summary>
        public string TempDirectory
        {
            get { return _tmpPath; }
        }

        #endregion

        #region Import/Export

        /// <summary>
        /// Imports user selected sound files to the library
        /// </summary>
        /// <returns>result list of import</returns>
        public FileImportResults Import()
        {
            return ImportInternal();
        }

        /// <summary>
        /// Imports given sound file to the library
        /// </summary>
        /// <param name="files">selected sound files for import</param>
        /// <param name="doShowErrorList">true, if errors should be shown at the end</param>
        /// <param name="doShowSingleError">true, if every single error should be shown immediatly when occured</param>
        /// <param name="doShowWarning">true, if a warning should be shown by crc check when an file with the same crc exists.</param>
        /// <returns>result list of import</returns>
        public FileImportResults ImportFiles(string[] files, bool doShowErrorList, bool doShowSingleError, bool doShowWarning)
        {
            // The error list dialog is modal. It is shown only after every file has been processed
            // or the run was cancelled.
            var importResultList = AddFilesInternal(files, doShowSingleError, doShowWarning);
            if (doShowErrorList)
            {
                var dlg = new FileImportListDlg(importResultList);
                dlg.ShowDialog();
            }
            return importResultList;
        }

        /// <summary>
        /// Exports the library and playlists
        /// </summary>
        public void Export()
        {
            ExportInternal();
        }

        #endregion

        #region Download

        /// <summary>
        /// Prepares the selected playlist for download and returns it 
        /// </summary>
        /// <returns>selected playlist for download</returns>
        public DLPlaylist GetDownloadPlaylist()
        {
            // Only a Playlist node, or the playlist root with at least one playlist selected in
            // its grid, yields a key. For the root, the first selected grid key is used. Library
            // and organisation nodes return null.
            DLPlaylist dlPlaylist = null;

            var playlistKey = Guid.Empty;

            if (_currentSelectedNode != null)
            {
                var nodeObj = (PreAudioNodeObject)_currentSelectedNode.GetValue(0);
                if (nodeObj != null)
                {
                    if (nodeObj.NodeType == PreAudioType.PlaylistRoot)
                    {
                        // Few playlists in play list view selected?
                        var selectedPlaylists = playlistGridCtrl.GetSelectedKeys();
                        if (selectedPlaylists.Count > 0)
                        {
                            playlistKey = selectedPlaylists[0];
                        }
                    }
                    else if (nodeObj.NodeType == PreAudioType.Playlist)
                    {
                        playlistKey = nodeObj.Key;
                    }
                    if (playlistKey != Guid.Empty)
                    {
                        // The package is built or reused, its checksum is stored on the playlist
                        // row, and the playlist is handed out only if FillDownloadStreams
                        // succeeds. A false result from FillDownloadStreams also returns null.
                        dlPlaylist = DownloadPlaylistInternal(playlistKey);
                        if (dlPlaylist != null)
                        {
                            SetPlaylistChecksum(playlistKey, dlPlaylist.CheckSum);
                            if (dlPlaylist.FillDownloadStreams())
                            {
                                return dlPlaylist;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Imports the playlist with package to the library
        /// </summary>
        /// <param name="playlist">playlist including the files as package</param>
        public void ImportPlaylist(DLPlaylist playlist)
        {
            ImportPlaylistInternal(playlist);
        }

        /// <summary>
        /// Removes the given files from the playlist
        /// </summary>
        /// <param name="libFileKeys">library file keys</param>
        /// <param name="playlistKey">playlist key</param>
        public void RemoveLinkFiles(List<int> libFileKeys, Guid playlistKey)
        {
            // One confirmation covers all keys. When single errors are off, ShowYesNoWarningDialog
            // returns Yes and the links are removed without asking.
            var caption = MultiLang.Text($"{this.GetType().Name}.RemoveLinkFiles.Remove.Text");
            var msg = MultiLang.Text($"{this.GetType().Name}.RemovePlaylistNode.Remove.Text");
            if (ShowYesNoWarningDialog(msg, caption) == DialogResult.Yes)
            {
                foreach (var key in libFileKeys)
                {
                    RemoveLinkFromPlaylist(key, playlistKey);
                }
            }
        }

        /// <summary>
        /// The progress dialog is made transparent while this modal question is open and opaque
        /// again afterwards. The answer and the apply-all tick are stored in _overwriteFiles and
        /// _isApplyAllChecked for the next file. With single errors off, the result is No and both
        /// fields keep their values.
        /// </summary>
        public DialogResult ShowYesNoErrorDialog(string caption, string message, bool showApply = true)
        {
            DialogResult result = DialogResult.No;

            if (_doShowSingleError)
            {
                // Hide the process dialog
                SetProcessDialogVisible(false);
                var dlg = new YesNoAllDlg(message, showApply);
                dlg.StartPosition = FormStartPosition.CenterParent;
                dlg.Text = caption;
                result = dlg.ShowDialog();
                _isApplyAllChecked = dlg.IsApplyAllChecked();
                _overwriteFiles = result == DialogResult.Yes;
                // Show the process dialog again
                SetProcessDialogVisible(true);
            }
            return result;
        }

        #endregion 

        #region Public functions

        public void RemoveFiles(List<Guid> libFileKeys)
        {
            // The question text warns when any of the files is linked from a playlist. Each key is
            // removed from the library table first and then deleted from the files folder.
            var msg = string.Empty;
            if (PlaylistsAffected(libFileKeys))
            {
                msg = MultiLang.Text($"{this.GetType().Name}.PlaylistAffected.Text");
            }
            else
            {
                msg = MultiLang.Text($"{this.GetType().Name}.RemoveFile.Delete.Question.Text");
            }
            if (ShowYesNoWarningDialog(MultiLang.Text($"{this.GetType().Name}.RemoveFile.Delete.Caption.Text"), msg) == DialogResult.Yes)
            {
                foreach (var fileKey in libFileKeys)
                {
                    RemoveFileInternal(fileKey, false);
                }
            }
        }

        /// <summary>
        /// Removes a playlist
        /// </summary>
        /// <param name="playlistKey">playlist key</param>
        public void RemovePlaylist(Guid playlistKey)
        {
            // Only nodes under the playlist root are found. An unknown key does nothing, and
            // RemovePlaylistNode still asks for confirmation.
            var node = FindNodeByKey(playlistKey);
            if (node != null)
            {
                RemovePlaylistNode(node);
            }
        }

        public void ExportPlaylist(List<Guid> playlistKeys)
        {
            ExportPlaylistInternal(playlistKeys, true, true);
        }

        public bool RenameLinkFile(Guid libFileKey, string newName)
        {
            // Returns true only after the user confirms, or when warnings are suppressed. The link
            // name is changed in the library table, so every playlist showing that file sees the
            // new name.
            var msg = string.Empty;
            if (PlaylistsAffected(new List<Guid> { libFileKey }))
            {
                msg = MultiLang.Text($"{this.GetType().Name}.PlaylistAffected.Text");
            }
            else
            {
                msg = MultiLang.Text("LibraryGridCtrl.RenameFile.Question.Text");
            }

            if (ShowYesNoWarningDialog(MultiLang.Text("LibraryGridCtrl.TextRenameFile"), msg) == DialogResult.Yes)
            {
                RenameLinkName(libFileKey, newName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies the client-path XML to the library root, overwriting the old copy, and strips
        /// every Channels element from the copy. On the next load, MigratePreAudioXMLIfNeccessary
        /// copies this file back and adds Channels again, because the PCMSize and Channels counts
        /// then differ. Failures are only logged.
        /// </summary>
        private void MigratePreAudioClientXMLtoLibRootPath()
        {
            try
            {
                var clientXmlPath = Path.Combine(_config.AudioClientPath, DSPreAudio.PreAudioClientXml);
                var libRootXmlPath = Path.Combine(_config.LibRootPath, DSPreAudio.PreAudioClientXml);

                if (!Directory.Exists(_config.AudioClientPath))
                    Directory.CreateDirectory(_config.AudioClientPath);
                File.Copy(clientXmlPath, libRootXmlPath, true);

                XmlDocument doc = new XmlDocument();
                doc.Load(libRootXmlPath);

                XmlNodeList migrationChannels = doc.GetElementsByTagName("Channels");

                // GetElementsByTagName returns a live list that shrinks as nodes are removed. The
                // nodes are therefore gathered into a separate list first, so that removing them
                // does not skip entries.
                List<XmlNode> deleteList = new List<XmlNode>();
                foreach (XmlNode node in migrationChannels)
                {
                    deleteList.Add(node);
                }

                foreach (XmlNode node in deleteList)
                {
                    node.ParentNode.RemoveChild(node);                    
                }

                doc.Save(libRootXmlPath);
            }
            catch (Exception e)
            {
                Logger.Debug("PreAudioClient :: MigratePreAudioClientXMLtoLibRootPath(): Error = " + e.Message);
            }
        }

        /// <summary>
        /// Saves the user library (files & playlists)
        /// </summary>
        public void Save()
        {
            // Order matters: the dataset must be written to AudioClientPath before
            // MigratePreAudioClientXMLtoLibRootPath copies that file to the library root.
            // Otherwise the root would receive the state from before the save.
            Logger.Debug("PreAudioClient :: PreAudioClientCtrl : Save()");
            libraryGridCtrl.Save();
            playlistGridCtrl.Save();
            SaveCurrentPlaylist();
            _dsPreAudio.Save(_config.AudioClientPath);
            MigratePreAudioClientXMLtoLibRootPath();
            SaveLayout();
            _config.Save();
        }

        public void CopyLibFilesToPlaylist(List<Guid> keys, Guid playlistKey)
        {
            CopyLibFilesToPlaylistInternal(keys, playlistKey);
        }

        #endregion

        #region Nodes

        private TreeListNode FindNodeByKey(Guid key)
        {
            return FindNodeByKeyRec(_playlistRootNode, key);
        }

        /// <summary>
        /// Depth-first search in which a node is tested before its children, and the first match
        /// wins. FindNodeByKey starts below the playlist root, so the library root is never
        /// searched. Nodes with no value are skipped but still descended into.
        /// </summary>
        private TreeListNode FindNodeByKeyRec(TreeListNode startNode, Guid key)
        {
            foreach (TreeListNode node in startNode.Nodes)
            {
                var preAudioNode = (PreAudioNodeObject)node.GetValue(0);
                if (preAudioNode != null && preAudioNode.Key == key)
                {
                    return node;
                }
                var returnNode = FindNodeByKeyRec(node, key);
                if (returnNode != null)
                {
                    return returnNode;
                }
            }
            return null;
        }

        private void FocusPlaylistNode(Guid playlistKey)
        {
            // Setting FocusedNode raises FocusedNodeChanged, which switches the grid to the link
            // list. An unknown key sets both to null.
            _currentSelectedNode = FindNodeByKey(playlistKey);
            mainTreeList.FocusedNode = _currentSelectedNode;
        }

        #endregion

        #region Show methods

        public void ShowOKErrorDialog(string caption, string message)
        {
            XtraMessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private FileImportResults ImportInternal()
        {
            return ImportLibraryFiles();
        }

        private FileImportResults ImportLibraryFiles()
        {
            var importResultList = new FileImportResults();

            // The user may pick several .wav, .g722 or .g722e files. Cancelling the dialog returns
            // an empty result list and shows no summary.
            openFileDialog.Filter = "Wav and Lanbevel files (*.wav,*.g722, *.g722e )|*.wav;*.g722;*.g722e";
            openFileDialog.Multiselect = true;
            openFileDialog.FileName = string.Empty;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                importResultList = AddFilesInternal(openFileDialog.FileNames, true, true);
                var dlg = new FileImportListDlg(importResultList);
                dlg.ShowDialog();
            }
            return importResultList;
        }

        public bool ImportPlaylistFromFile()
        {
            // success is set true only when the first directory imports. Any later failure clears
            // it and no later success sets it back. Directories that do not load as a playlist are
            // listed in one warning instead of affecting success. The playlist grid is refreshed
            // once after the loop.
            var success = false;
            var count = 0;
            var selectDlg = new XtraFormSelectPlaylistsToImport();

            if (selectDlg.ShowDialog() == DialogResult.OK)
            {
                List<string> dirPaths = selectDlg.CheckedNodes;
                List<string> invalidPlayLists = new List<string>();
                foreach (var dirPath in dirPaths)
                {
                    var playlist = DLPlaylist.LoadFromPath(dirPath);
                    if (playlist != null)
                    {
                        playlist.UpdateFilePath(dirPath);
                        if (ImportPlaylistInternal(playlist))
                        {
                            if (count == 0)
                                success = true;
                        }
                        else
                        {
                            success = false;
                            Logger.Debug("PreAudioClientCtrl :: ImportPlaylistFromFile() : Error Serialization");
                        }
                    }
                    else
                    {
                        invalidPlayLists.Add(dirPath);
                        Logger.Debug("PreAudioClientCtrl :: ImportPlaylistFromFile() : Error Serialization");
                    }
                    count++;
                }
                playlistGridCtrl.LoadData(_dsPreAudio.PreAudioPlaylist);

                if (invalidPlayLists.Count > 0)
                {
                    string message = MultiLang.Text("ClientMainForm.PlaylistImportError1.Text") + "\n";
                    message = invalidPlayLists.Aggregate(
                        message,
                        (current, playList) => current + (playList + "\n"));
                    MessageBox.Show(
                        message,
                        MultiLang.Text("ClientMainForm.Text"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }
                else
                {
                    XtraMessageBox.Show(MultiLang.Text($"{this.GetType().Name}.ImportPlaylist.OK.Text"), MultiLang.Text("ClientMainForm.Text"), MessageBoxButtons.OK);
                }
            }
            return success;
        }
        
        /// <summary>
        /// Prompts are enabled and apply-all is reset for each playlist. A playlist counts as
        /// invalid only when both its name is empty and it has no files. Any exception is logged
        /// and reported as false.
        /// </summary>
        private bool ImportPlaylistInternal(DLPlaylist playlist)
        {
            bool success = true;
            _doShowWarning = true;
            _isApplyAllChecked = false;
            bool createNewPackage = false;

            if (playlist != null)
            {
                try
                {
                    if (playlist.Name == String.Empty && playlist.Files.Count == 0)
                    {
                        Logger.Debug("PreAudioClientCtrl :: ImportPlaylistInternal() : Invalid Playlist");
                        return false;
                    }

                    var newPlaylistKey = Guid.Empty;
                    // AddPlaylist returns the key of an existing playlist node with the same name.
                    // Importing a playlist named like an existing one therefore adds its files to
                    // that playlist instead of creating a second one.
                    if ((newPlaylistKey = AddPlaylist(playlist.Name, String.Empty, CardItem.GetCardType(playlist.CardMemory),
                                                      false, Guid.Empty)) != Guid.Empty)
                    {
                        // Create new package dir for the new playlist key
                        var playlistPackage = Path.Combine(_config.LibRootPath, _config.PackageDirName);
                        playlistPackage = Path.Combine(playlistPackage, newPlaylistKey.ToString());
                        playlistPackage = Path.Combine(playlistPackage, "Package");

                        // createNewPackage is true only when this playlist key had no package
                        // folder yet. When the folder already existed, files already in the
                        // library get no new link (see below).
                        if (!Directory.Exists(playlistPackage))
                        {
                            Directory.CreateDirectory(playlistPackage);
                            createNewPackage = true;
                        }

                        foreach (var audioFile in playlist.Files)
                        {
                            // Import data stream
                            var filePath = string.Empty;
                            // Embedded data is written into the package folder. Otherwise an entry
                            // that has only a path is imported from that path. An entry with
                            // neither is skipped.
                            if (audioFile.FileData != null && audioFile.FileData.Length > 0) // only when no direct link stays in the playlist
                            {
                                filePath = CreateFileFromStream(audioFile, playlistPackage);
                            }
                            else if (audioFile.Path != string.Empty)
                            {
                                filePath = audioFile.Path;
                            }
                            if (filePath != string.Empty)
                            {
                                // Add the stream to the library and add links to the new playlist
                                var result = AddFileInternal(filePath);
                                // A file whose CRC is already in the library adds no link to an
                                // existing package's playlist. A new package links it again under
                                // the new playlist key, with the imported enabled flag, id,
                                // clients and quality.
                                if (result.FileAlreadyExists && !createNewPackage)
                                {
                                    Logger.Info("PreAudioClientCtrt.ImportPlaylistInternal(): File already exists: " + filePath);
                                }
                                else if (result.FileKey != Guid.Empty)
                                {
                                    var clients = DLAudioFile.GetClientStringList(audioFile.Client);
                                    AddLinkData(result.FileKey, newPlaylistKey, audioFile.Enabled,
                                                audioFile.Id, clients, audioFile.Quality);
                                }
                                else
                                {
                                    success = false;
                                    Logger.Debug("PreAudioClientCtrt.ImportPlaylistInternal(): Could not add File " + filePath);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Error adding new playlist
                        success = false;
                        Logger.Debug("PreAudioClientCtrl.ImportPlaylistInternal(): Could not create Playlist!");
                    }
                }
                catch (Exception ex)
                {
                    success = false;
                    Logger.Fatal("PreAudioClientCtrl.ImportPlaylistInternal(): Exception!", ex);
                }
            }
            else
            {
                success = false;
            }

            return success;
        }

        /// <summary>
        /// The file extension comes from Quality: 8 gives .g722 and 16 gives .g722e. Any other
        /// value writes nothing and returns an empty string, which the caller treats as "skip this
        /// entry".
        /// </summary>
        private string CreateFileFromStream(DLAudioFile audioFile, string directory)
        {
            try
            {
                if (audioFile.FileData != null)
                {
                    var fileName = audioFile.FileName;
                    if (audioFile.Quality == 8) // 8 KHz
                    {
                        fileName += ".g722";
                    }
                    else if (audioFile.Quality == 16) // 16 KHz
                    {
                        fileName += ".g722e";
                    }
                    else
                    {
                        Logger.Debug("PreAudioClientCtrl :: CreateFileFromStream() : Unknown audioFile.Quality = " + audioFile.Quality);
                        return String.Empty;
                    }

                    var filePath = Path.Combine(directory, fileName);
                    // Rejects a FileName that would resolve outside the package folder, for
                    // example one containing "..\".
                    if (!IsPathInsideDirectory(filePath, directory))
                    {
                        Logger.Debug("PreAudioClientCtrl :: CreateFileFromStream() : Invalid file name = " + audioFile.FileName);
                        return String.Empty;
                    }

                    BinaryWriter writer = new BinaryWriter(File.Open(filePath, FileMode.Create));
                    writer.Write(audioFile.FileData);
                    writer.Close();
                    return filePath;
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal("PreAudioClientCtrl :: CreateFileFromStream() : Exception!", ex);
            }
            return String.Empty;
        }

        /// <summary>
        /// The trailing separator keeps sibling folders from matching. With directory "C:\pkg",
        /// baseDir becomes "C:\pkg\". Then "C:\pkg\a.g722" passes, while "C:\pkg2\a.g722" and
        /// "C:\pkg\..\a.g722" (which resolves to "C:\a.g722") fail. The comparison ignores case.
        /// </summary>
        private static bool IsPathInsideDirectory(string path, string directory)
        {
            var baseDir = Path.GetFullPath(directory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// What is exported depends on the focused node. Library exports the files selected in the
        /// library grid. Playlist exports that single playlist through the public ExportPlaylist,
        /// which shows the folder dialog and the finish message. The playlist root and organisation
        /// nodes do nothing.
        /// </summary>
        private void ExportInternal()
        {
            List<string> files = new List<string>();

            List<Guid> playlists = null;

            if (_currentSelectedNode != null)
            {
                var nodeObj = (PreAudioNodeObject)_currentSelectedNode.GetValue(0);

                if (nodeObj != null)
                {
                    switch (nodeObj.NodeType)
                    {
                        case PreAudioType.PlaylistRoot:
                            break;
                        case PreAudioType.Library:
                            var libKeys = libraryGridCtrl.GetSelectedKeys();
                            foreach (var libKey in libKeys)
                            {
                                files.Add(GetFilePathByKey(libKey));
                            }
                            ExportFiles(files);
                            break;
                        case PreAudioType.Playlist:
                            playlists = new List<Guid>() { nodeObj.Key };
                            ExportPlaylist(playlists);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// One file opens a save dialog prefilled with its full library path and overwrites the
        /// chosen target. Several files go into a chosen folder under their own names, and
        /// CopyFileInternal asks before overwriting each one that already exists there.
        /// </summary>
        private void ExportFiles(List<string> files)
        {
            if (files.Count == 0)
            {
                ShowOKErrorDialog("Export", "No files selected.");
                return;
            }
            if (files.Count == 1)
            {
                saveFileDialog.Filter = "All files (*.*)|*.*";
                // single file export shows file name and location
                saveFileDialog.FileName = files[0];
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    CopyFileInternal(files[0], saveFileDialog.FileName, true, false);
                }
            }
            else if (files.Count > 1)
            {
                // multi file export shows only the location, the actuall file names are used
                if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                {
                    foreach (var file in files)
                    {
                        var fileName = Path.GetFileName(file);
                        CopyFileInternal(file, Path.Combine(folderBrowserDialog.SelectedPath, fileName), false, false);
                    }
                }
            }
        }

        /// <summary>
        /// Each key whose row exists gets a folder named after the playlist under the chosen
        /// directory. The folder receives a copy of each linked file, optional .wav conversions,
        /// and the serialized playlist. Returns false when the folder dialog is cancelled or an
        /// exception is thrown. The exception is logged and any playlists after it are not
        /// exported.
        /// </summary>
        private bool ExportPlaylistInternal(List<Guid> playlists, bool showBrowserDlg = true, bool showFinishMsgBox = true)
        {
            try
            {
                foreach (var playlistKey in playlists)
                {
                    var playlistData = GetPlaylistByKey(playlistKey);
                    if (playlistData.Key != Guid.Empty)
                    {
                        var libraryFileKey = Guid.Empty;
                        uint id = 0;
                        var clientStr = string.Empty;
                        uint destQuality = 0;
                        var linkName = string.Empty;
                        bool enabled = false;

                        // Get the card size for the export playlist
                        var card = new CardItem((PreAudioCardType)playlistData.CardType);
                        var dlPlaylist = new DLPlaylist(playlistData.Name, card.MemorySize);

                        // When the browser is not shown, SelectedPath keeps the last export path.
                        // ExportSelectedPlaylist relies on this to put later playlists beside the
                        // first.
                        folderBrowserDialog.SelectedPath = _config.LastExportPath;
                        if (showBrowserDlg && folderBrowserDialog.ShowDialog() != DialogResult.OK)
                        {
                            return false;
                        }

                        _config.LastExportPath = folderBrowserDialog.SelectedPath;

                        // Clear the path from invalid chars for using the playlist name as directory
                        string validName = Regex.Replace(playlistData.Name, @"[^\w\.@-]", "");
                        // The regex drops every character except letters, digits, underscore, dot,
                        // "@" and "-". "My List/1" becomes "MyList1". A name left empty or only
                        // dots, such as "...", falls back to the playlist key.
                        if (validName.Trim('.') == string.Empty)
                        {
                            validName = playlistData.Key.ToString();
                        }
                        var exportPath = Path.Combine(folderBrowserDialog.SelectedPath, validName);

                        // Create playlist directory and delete all alreay existing files
                        if (!Directory.Exists(exportPath))
                        {
                            Directory.CreateDirectory(exportPath);
                        }
                        else
                        {
                            // Only files directly in an existing export folder are deleted.
                            // Subfolders are left in place.
                            var delFiles = Directory.GetFiles(exportPath);
                            foreach (var file in delFiles)
                            {
                                File.Delete(file);
                            }
                        }

                        foreach (DataRow row in playlistData.LinkList.Rows)
                        {
                            // ID, DestQuality and Enabled use TryParse and fall back to 0 or
                            // false. DestSize uses Parse, so a bad value throws and aborts the
                            // whole export through the catch below.
                            libraryFileKey = new Guid(row["PreAudioLibraryKey"].ToString());
                            uint.TryParse(row["ID"].ToString(), out id);
                            clientStr = row["Client"].ToString();
                            uint.TryParse(row["DestQuality"].ToString(), out destQuality);
                            linkName = row["LinkName"].ToString();
                            var sourcePath = GetFilePathByKey(libraryFileKey);
                            var sourceFile = Path.GetFileName(sourcePath);
                            bool.TryParse(row["Enabled"].ToString(), out enabled);
                            uint destSize = uint.Parse(row["DestSize"].ToString());

                            var dlAudioFile = new DLAudioFile(sourceFile, id, clientStr, destQuality, linkName, enabled, destSize);
                            dlPlaylist.Files.Add(dlAudioFile);

                            // Copy original file of playlist to export location and add it to playlist
                            var sourceFilePath = sourcePath;
                            var fileName = Path.GetFileName(sourceFilePath);
                            fileName = Path.Combine(exportPath, fileName);
                            var targetFilePath = fileName;
                            int count = 1;
                            // Name clashes inside the folder get a counter before the extension.
                            // If "a.wav" exists, the copy becomes "a_1.wav", then "a_2.wav",
                            // always built from the original base name.
                            while (File.Exists(targetFilePath))
                            {
                                var name = Path.GetFileNameWithoutExtension(fileName);
                                var extension = Path.GetExtension(fileName);
                                targetFilePath = name + "_" + Convert.ToString(count) + extension;
                                targetFilePath = Path.Combine(exportPath, targetFilePath);
                                count++;
                            }
                            fileName = targetFilePath;
                            File.Copy(sourceFilePath, fileName);

                            // Export wave files too
                            if (_config.DoExportAdditionalWaveFiles)
                            {
                                // Only G.722-type library files get a companion .wav, named after
                                // the final copied file's name.
                                if (dlAudioFile.FileType == PreAudioFileType.Lanbevel)
                                {
                                    FileStream inputFileStream = new FileStream(sourceFilePath, FileMode.Open);
                                    var waveFileName = Path.GetFileNameWithoutExtension(fileName);
                                    waveFileName = Path.Combine(Path.GetDirectoryName(fileName), waveFileName + ".wav");
                                    // The rate passed to the decoder is 16000 for .g722 and 32000
                                    // for .g722e, chosen by the source file's extension in any
                                    // letter case.
                                    uint g722Rate = 16000;
                                    if (Path.GetExtension(sourceFilePath).ToLower().Equals(".g722e"))
                                        g722Rate = 32000;
                                    WaveFile wFile = AudioConverter.GetWaveFileFromG722(inputFileStream, g722Rate);
                                    Stream outputWaveFileStream = new FileStream(waveFileName, FileMode.OpenOrCreate);

                                    wFile.Write(outputWaveFileStream);

                                    outputWaveFileStream.Close();
                                    inputFileStream.Close();
                                }
                            }
                        }
                        if (dlPlaylist.SaveToPath(exportPath))
                        {
                            if (showFinishMsgBox)
                            {
                                XtraMessageBox.Show(MultiLang.Text($"{this.GetType().Name}.ExportPlaylist.OK.Text"), "Export Playlist", MessageBoxButtons.OK);
                            }
                        }
                        else
                        {
                            Logger.Debug("PreAudioClientCtrl :: ExportPlaylistInternal() : Error Serialization");
                            XtraMessageBox.Show(MultiLang.Text($"{this.GetType().Name}.ExportPlaylist.Error.Text"), "Export Playlist", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.Fatal("PreAudioClientCtrl :: ExportPlaylistInternal() Exception =", ex);
            }
            return false;
        }

        #endregion

        #region private functions

        /// <summary>
        /// Checks if the working environment is valid, otherwise creates the needed directories
        /// </summary>
        private void CheckEnvironment()
        {
            // Creates the library root, the files, layout and tmp folders when they are missing,
            // and empties the top level of tmp on every run. _filesDirPath and _tmpPath are set
            // here, and AddFileInternal depends on them. Errors are only logged, so the paths may
            // still be unset afterwards.
            Logger.Debug("PreAudioClient :: Start CheckEnvironment()");
            try
            {
                if (!Directory.Exists(_config.LibRootPath))
                {
                    Directory.CreateDirectory(_config.LibRootPath);
                }
                _filesDirPath = Path.Combine(_config.LibRootPath, _config.FilesDirName);

                if (!Directory.Exists(_filesDirPath))
                {
                    Directory.CreateDirectory(_filesDirPath);
                }

                var layoutDir = Path.Combine(_config.LibRootPath, _config.LayoutDirName);
                if (!Directory.Exists(layoutDir))
                {
                    Directory.CreateDirectory(layoutDir);
                }

                _tmpPath = Path.Combine(_config.LibRootPath, "tmp");
                if (!Directory.Exists(_tmpPath))
                {
                    Directory.CreateDirectory(_tmpPath);
                }
                var delFiles = Directory.GetFiles(_tmpPath);
                foreach (var file in delFiles)
                {
                    File.Delete(file);
                }
            }
            catch (Exception e)
            {
                Logger.Debug("PreAudioClient :: CheckEnvironment() : Error =" + e.Message);
            }
        }

        /// <summary>
        /// Copies the library-root XML over the client-path one, then makes sure every library
        /// entry has a Channels element. Nothing is added when the PCMSize and Channels counts
        /// already match. Errors, including a missing source file, are only logged and leave the
        /// client file as it was.
        /// </summary>
        private void MigratePreAudioXMLIfNeccessary()
        {
            try
            {
                var clientXmlPath = Path.Combine(_config.AudioClientPath, DSPreAudio.PreAudioClientXml);
                var libRootXmlPath = Path.Combine(_config.LibRootPath, DSPreAudio.PreAudioClientXml);

                if (!Directory.Exists(_config.AudioClientPath))
                    Directory.CreateDirectory(_config.AudioClientPath);
                File.Copy(libRootXmlPath, clientXmlPath, true);

                if (File.Exists(clientXmlPath))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(clientXmlPath);

                    XmlNodeList sizeElements = doc.GetElementsByTagName("PCMSize");
                    XmlNodeList migrationChannels = doc.GetElementsByTagName("Channels");

                    if (sizeElements.Count != migrationChannels.Count)
                    {
                        XmlNodeList playlists = doc.GetElementsByTagName("PreAudioLibrary");

                        foreach (XmlNode node in playlists)
                        {
                            using (XmlNodeReader reader = new XmlNodeReader(node))
                            {
                                if (!reader.ReadToDescendant("Channels"))
                                {
                                    // Channels rules: a name with 4 or more characters that does
                                    // not end in ".wav" gets 1. A .wav file gets the count read
                                    // from its file, with 0 replaced by 2. A name shorter than 4
                                    // characters gets 2.
                                    XmlNode channelsElement = doc.CreateNode(XmlNodeType.Element, "Channels", doc.DocumentElement.NamespaceURI);
                                    string filename = node["FileName"].InnerText;

                                    // check if regular wav file or g.722/g.722.e in which case the audio data stream has to be read
                                    if (filename.Length >= 4 && filename.Substring(filename.Length - 4).CompareTo(".wav") != 0)
                                    {
                                        channelsElement.InnerText = "1";
                                    }
                                    else if (filename.Length >= 4)
                                    {
                                        var fileProperties = AudioFile.GetFileProperties(Path.Combine(Path.Combine(_config.LibRootPath, _config.FilesDirName), filename));

                                        channelsElement.InnerText = fileProperties.Channels.ToString();
                                        if (channelsElement.InnerText.CompareTo("0") == 0)
                                        {
                                            channelsElement.InnerText = "2";
                                        }
                                    }
                                    else
                                    {
                                        channelsElement.InnerText = "2";
                                    }

                                    node.AppendChild(channelsElement);
                                }
                            }


                            doc.Save(clientXmlPath);
                        }
                    }
                    doc.Save(clientXmlPath);
                }

            }
            catch (Exception e)
            {
                Logger.Debug("PreAudioClient :: CheckIfMigrationNeccessary(): Error = " + e.Message);
            }
        }


        /// <summary>
        /// Loads the library and playlists and refreshs the grids
        /// </summary>
        private void LoadDataInternal()
        {
            // Warns when the user is an administrator, migrates the XML, clears and reloads the
            // dataset from AudioClientPath, then rebuilds the playlist branch of the tree. A
            // missing write right on the library-root XML is reported but does not stop loading.
            Logger.Debug("PreAudioClient :: Start LoadDataInternal()");

            if (_dsPreAudio.CheckIfUserIsAdmin())
            {
                var caption = MultiLang.Text($"{this.GetType().Name}.AdminAccess");
                var message = MultiLang.Text($"{this.GetType().Name}.WarnAdminAccess");

                ShowOKErrorDialog(caption, message);
            }

            MigratePreAudioXMLIfNeccessary();

            _dsPreAudio.Clear();

            if (File.Exists(Path.Combine(_config.LibRootPath, DSPreAudio.PreAudioClientXml)) && !_dsPreAudio.CheckAccessRight(_config.LibRootPath))
            {
                var caption = MultiLang.Text($"{this.GetType().Name}.UnauthorizedAccess");
                var message = string.Format(MultiLang.Text($"{this.GetType().Name}.UnauthorizedFileWriteAccess"), Path.Combine(_config.LibRootPath, DSPreAudio.PreAudioClientXml));

                ShowOKErrorDialog(caption, message);
            }

            _dsPreAudio.Load(_config.AudioClientPath);

            Logger.Debug("PreAudioClient :: Load Playlists");
            // Only the playlist branch is rebuilt. The library root node is kept and has no
            // children.
            _playlistRootNode.Nodes.Clear();
            foreach (DSPreAudio.PreAudioPlaylistRow playlist in _dsPreAudio.PreAudioPlaylist.Rows)
            {
                if (playlist.IsIsOrgaNodeNull())
                {
                    playlist.IsOrgaNode = false;
                }
                if (playlist.IsParentKeyNull())
                {
                    playlist.ParentKey = Guid.Empty;
                }
                // Null organisation flags and parent keys are normalised first. A parent is found
                // only if its row came earlier. Otherwise FindNodeByKey returns null, and
                // AppendNode places the node at top level, as the root nodes in CreateRootNodes
                // are placed.
                AddPlaylistNode(playlist.Name, playlist.Key, playlist.IsOrgaNode, playlist.ParentKey);
                _playlistCount++;
            }
            mainTreeList.ExpandAll();

            // From here on, focus changes load grids.
            _dataIsLoaded = true;

            Logger.Debug("PreAudioClient :: End LoadDataInternal()");
        }

        /// <summary>
        /// Each node stores a PreAudioNodeObject in column 0, and every handler in this class reads
        /// it back with GetValue(0). The library root starts as the current node.
        /// </summary>
        private void CreateRootNodes()
        {
            var rootNodeObject = new PreAudioNodeObject(MultiLang.Text($"{this.GetType().Name}.TextLibrary"), PreAudioType.Library);
            _libraryRootNode = mainTreeList.AppendNode(new object[] { rootNodeObject }, null);
            _currentSelectedNode = _libraryRootNode;
            var plRootNodeObject = new PreAudioNodeObject(MultiLang.Text($"{this.GetType().Name}.TextPlaylists"), PreAudioType.PlaylistRoot);
            _playlistRootNode = mainTreeList.AppendNode(new object[] { plRootNodeObject }, null);

            mainTreeList.KeyFieldName = "Key";
        }

        /// <summary>
        /// An organisation node and a playlist differ only in the node type stored. A parent key of
        /// Guid.Empty, or one that is not found, puts the node at top level.
        /// </summary>
        private void AddPlaylistNode(string name, Guid key, bool isOrgaNode, Guid parentKey)
        {
            var nodeType = PreAudioType.Playlist;
            if (isOrgaNode)
            {
                nodeType = PreAudioType.OrgaNode;
            }
            var plRootNodeObject = new PreAudioNodeObject(name, key, nodeType);

            TreeListNode parentNode = _playlistRootNode;
            if (parentKey != Guid.Empty)
            {
                parentNode = FindNodeByKey(parentKey);
            }
            mainTreeList.AppendNode(new object[] { plRootNodeObject }, parentNode);
            mainTreeList.ExpandAll();
        }

        /// <summary>
        /// The question mentions the link count when the playlist has links. It is asked through
        /// ShowYesNoErrorDialog without the apply option, so it is answered No when single errors
        /// are off. On Yes, the dataset row, the tree node, the counter and the package folder are
        /// removed. When no playlists are left, the library grid is shown.
        /// </summary>
        private bool RemovePlaylistNode(TreeListNode node)
        {
            bool success = false;
            if (node != null && node.GetValue(0) is PreAudioNodeObject)
            {
                var nodeObj = (PreAudioNodeObject)node.GetValue(0);
                var key = nodeObj.Key;
                var sb = new StringBuilder("");
                var contSize = GetLinklistDetails(key);
                if (contSize > 0)
                {
                    sb.Append(string.Format("{0} {1}", nodeObj.Name, MultiLang.Text($"{this.GetType().Name}.RemovePlaylistNode.Contains.Text")));
                }
                sb.Append(MultiLang.Text($"{this.GetType().Name}.RemovePlaylistNode.Remove.Text"));
                var caption = MultiLang.Text($"{this.GetType().Name}.RemovePlaylistNode.Remove.Text");

                if (ShowYesNoErrorDialog(caption, sb.ToString(), false) == DialogResult.Yes)
                {
                    RemovePlaylistData(key);
                    node.TreeList.Nodes.Remove(node);
                    _playlistCount--;
                    RemovePlaylistDir(key);
                    if (_playlistCount == 0)
                    {
                        ShowDetailControl(PreAudioType.Library);
                    }
                    success = true;
                }
            }
            return success;
        }

        /// <summary>
        /// Removes an organisation subtree bottom-up, children before their parent. A playlist
        /// whose removal is declined makes the call return true, and each ancestor that sees true
        /// keeps itself and its data. Organisation nodes are removed without asking.
        /// </summary>
        private bool RemoveNodeRec(TreeListNode startNode)
        {
            if (startNode != null)
            {
                var success = false;
                // The children are copied to an array because removing nodes changes
                // startNode.Nodes while it is being looped over.
                var childNodes = new TreeListNode[startNode.Nodes.Count];
                startNode.Nodes.CopyTo(childNodes, 0);
                foreach (var node in childNodes)
                {
                    success = success || RemoveNodeRec(node);
                }
                if (success)
                {
                    return true;
                }

                if (startNode.GetValue(0) is PreAudioNodeObject)
                {
                    var nodeObj = (PreAudioNodeObject)startNode.GetValue(0);
                    var key = nodeObj.Key;
                    if (nodeObj.NodeType == PreAudioType.Playlist)
                    {
                        if (!RemovePlaylistNode(startNode))
                        {
                            return true;
                        }
                    }
                    else if (nodeObj.NodeType == PreAudioType.OrgaNode)
                    {
                        RemovePlaylistData(key);
                        startNode.TreeList.Nodes.Remove(startNode);
                    }
                }
            }
            return false;
        }
        #endregion

        #region private GUI functions

        /// <summary>
        /// Check on node switch which subgrid should be shown
        /// </summary>
        /// <param name="nodeObj">selected node</param>
        private void HandleNodeSwitch(PreAudioNodeObject nodeObj)
        {
            // Each node type reloads its grid from the dataset and shows it. Library, playlist
            // root, single playlist and organisation node (filtered by its key) each have their
            // own load. Only the library case turns download off. The playlist grids report their
            // own status through the status events.
            if (_dataIsLoaded)
            {
                switch (nodeObj.NodeType)
                {
                    case PreAudioType.Library:
                        libraryGridCtrl.LoadData(_dsPreAudio.PreAudioLibrary);
                        ShowDetailControl(nodeObj.NodeType);
                        FireOnEnableDownload(false);
                        break;
                    case PreAudioType.PlaylistRoot:
                        playlistGridCtrl.LoadData(_dsPreAudio.PreAudioPlaylist);
                        ShowDetailControl(nodeObj.NodeType);
                        break;
                    case PreAudioType.Playlist:
                        LoadLinklistViewData(GetPlaylistByKey(nodeObj.Key));
                        ShowDetailControl(nodeObj.NodeType);
                        break;
                    case PreAudioType.OrgaNode:
                        playlistGridCtrl.LoadData(_dsPreAudio.PreAudioPlaylist, nodeObj.Key);
                        ShowDetailControl(nodeObj.NodeType);
                        break;
                }
            }
        }

        private void LoadLinklistViewData(DSPreAudio.PreAudioPlaylistRow playlist)
        {
            linklistGridCtrl.LoadData(playlist);
        }

        /// <summary>
        /// All three grids are hidden first, so exactly one is visible for a known type and none
        /// for any other value.
        /// </summary>
        private void ShowDetailControl(PreAudioType nodeType)
        {
            libraryGridCtrl.Visible = false;
            linklistGridCtrl.Visible = false;
            playlistGridCtrl.Visible = false;
            switch (nodeType)
            {
                case PreAudioType.Library:
                    libraryGridCtrl.Visible = true;
                    break;
                case PreAudioType.PlaylistRoot:
                    playlistGridCtrl.Visible = true;
                    break;
                case PreAudioType.Playlist:
                    linklistGridCtrl.Visible = true;
                    break;
                case PreAudioType.OrgaNode:
                    playlistGridCtrl.Visible = true;
                    break;
            }

        }

        /// <summary>
        /// True when any node in the tree selection is a Playlist. The playlist root's menu uses
        /// this to decide whether to offer Export.
        /// </summary>
        private bool IsPlayListItemSelected()
        {
            var nodes = mainTreeList?.Selection;
            if (nodes != null && nodes.Count >= 1)
            {
                for (int i = 0; i < nodes.Count; i++)
                {
                    if (nodes[i]?.GetValue(0) is PreAudioNodeObject)
                    {
                        var nodeObj = (PreAudioNodeObject)nodes[i].GetValue(0);
                        if (nodeObj != null && nodeObj.NodeType == PreAudioType.Playlist)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Menu items depend on the node type. The playlist root gets New and Import, plus Export
        /// when a playlist is selected. A playlist gets Remove and Export. An organisation node
        /// gets New playlist, New node and Remove. The library root gets no menu.
        /// </summary>
        private void ShowTreePopupMenu(Point mousePosition, PreAudioNodeObject nodeObj)
        {
            var popupMenu = new PopupMenu();
            popupMenu.Manager = barManager;
            if (nodeObj != null)
            {
                switch (nodeObj.NodeType)
                {
                    case PreAudioType.PlaylistRoot:
                        popupMenu.AddItem(barCmdNewPlaylist);
                        popupMenu.AddItem(barCmdImportPlaylist);
                        if (IsPlayListItemSelected())
                        {
                            popupMenu.AddItem(barCmdExportPlaylist);
                        }
                        popupMenu.ShowPopup(mousePosition);
                        break;
                    case PreAudioType.Playlist:
                        popupMenu.AddItem(barCmdRemovePlaylist);
                        popupMenu.AddItem(barCmdExportPlaylist);
                        popupMenu.ShowPopup(mousePosition);
                        break;
                    case PreAudioType.OrgaNode:
                        popupMenu.AddItem(barCmdNewPlaylist);
                        popupMenu.AddItem(barCmdAddNewNode);
                        popupMenu.AddItem(barCmdRemovePlaylist);
                        popupMenu.ShowPopup(mousePosition);
                        break;
                }
            }
        }

        /// <summary>
        /// Only the link-list grid has a menu, offering Remove link. The other grid types build a
        /// menu that is never shown.
        /// </summary>
        private void ShowGridPopupMenu(Point mousePosition, PreAudioType gridType)
        {
            var popupMenu = new PopupMenu();
            popupMenu.Manager = barManager;
            switch (gridType)
            {
                case PreAudioType.Library:
                    break;
                case PreAudioType.PlaylistRoot:
                    break;
                case PreAudioType.Playlist:
                    popupMenu.AddItem(barCmdRemoveLink);
                    popupMenu.ShowPopup(mousePosition);
                    break;
            }
        }


        /// <summary>
        /// With single errors off, every confirmation counts as Yes. ShowYesNoErrorDialog instead
        /// answers No in that case.
        /// </summary>
        private DialogResult ShowYesNoWarningDialog(string caption, string message)
        {
            if (_doShowSingleError)
            {
                return XtraMessageBox.Show(message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            }
            return DialogResult.Yes;
        }

        #endregion

        #region private library internal functions

        /// <summary>
        /// Prompts and warnings are set for the whole batch, apply-all is reset, and the progress
        /// dialog is started on its own thread. Progress counts from 1. The last file reports
        /// finished=true. A cancel reports position 0 as finished and stops before the remaining
        /// files.
        /// </summary>
        private FileImportResults AddFilesInternal(string[] files, bool doShowSingleError, bool doShowWarning)
        {
            var importResultList = new FileImportResults();

            _doShowSingleError = doShowSingleError;
            _doShowWarning = doShowWarning;
            _isApplyAllChecked = false;

            ShowProcessDialog(files.Length);

            var fileCount = 0;
            foreach (var file in files)
            {
                importResultList.Add(AddFileInternal(file));
                FireOnSetProcessPosition(++fileCount, (files.Length == fileCount), "");

                // look if user whishes to cancel import
                if (_doExitDownload)
                {
                    FireOnSetProcessPosition(0, true, "");
                    break;
                }
            }

            return importResultList;
        }

        /// <summary>
        /// The extension is compared in lower case, so "A.WAV" is accepted like "a.wav".
        /// The list is filled only by Init with doReload true.
        /// </summary>
        private bool HasValidExtension(string file)
        {
            return _validExtensions.Contains(Path.GetExtension(file).ToLowerInvariant());
        }

        /// <summary>
        /// Tries "name(count).ext" for count up to 19. Starting at 1, "x.wav" becomes "x(1).wav",
        /// or "x(2).wav" if that exists, and so on. When all are taken, the number is replaced by
        /// the current day, month, year, hour, minute and second run together.
        /// </summary>
        private string RenameFile(string file, int count)
        {
            string fileNameOnly = Path.GetFileNameWithoutExtension(file);
            string extension = Path.GetExtension(file);
            string path = Path.GetDirectoryName(file);
            string newFullPath = string.Format("{0}({1}){2}", fileNameOnly, count, extension);
            newFullPath = Path.Combine(path, newFullPath);
            for (; count < 20; count++)
            {
                newFullPath = string.Format("{0}({1}){2}", fileNameOnly, count, extension);
                newFullPath = Path.Combine(path, newFullPath);

                if (!File.Exists(newFullPath))
                    break;
            }
            if (File.Exists(newFullPath))
            {
                string buildStr = string.Format("{0}{1}{2}{3}{4}{5}", DateTime.Now.Day, DateTime.Now.Month, DateTime.Now.Year, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                newFullPath = string.Format("{0}({1}){2}", fileNameOnly, buildStr, extension);
                newFullPath = Path.Combine(path, newFullPath);
            }

            return newFullPath;
        }

        /// <summary>
        /// Checks existence and extension, then the CRC and the target name, asks as needed, copies
        /// into the files folder, reads the audio properties and adds or updates the library row.
        /// Each outcome is recorded in the result's Error, FileKey and FileAlreadyExists. Any
        /// exception becomes GeneralError.
        /// </summary>
        private FileImportResult AddFileInternal(string file)
        {
            var doImport = true;
            var result = new FileImportResult(file, FileImportError.NoError, string.Empty, false);
            try
            {
                if (File.Exists(file))
                {
                    var fileName = Path.GetFileName(file);
                    if (HasValidExtension(file))
                    {
                        // Get CRC checksum of file
                        var crc = _crc32Creator.GetCRC32(file);
                        // Check if file already exists
                        var otherFile = GetFileNameForCRC(crc);
                        // set status file already imported
                        var filePath = Path.Combine(_filesDirPath, fileName);
                        // A CRC already present in the library marks the result, even when the
                        // import then goes ahead.
                        if (otherFile != string.Empty)
                        {
                            result.FileAlreadyExists = true;
                        }
                        // Handle Apply
                        if (_isApplyAllChecked)
                        {
                            // Once apply-all is ticked, the stored answer decides every later file
                            // of the batch, whether or not its CRC matched.
                            doImport = _overwriteFiles;
                        }
                        else if (otherFile != string.Empty && _doShowWarning)
                        {
                            // file with different name has same checksum!
                            Logger.Debug("PreAudioClientCtrl :: AddFileInternal: CRC matches! existing file:" + otherFile + " new file:" + file);
                            var warningMsg = otherFile + "\n";
                            warningMsg += MultiLang.Text($"{this.GetType().Name}.AddFile.CRCExists.Text");
                            // On Yes the file is stored under the existing file's name. That
                            // existing library row is then updated instead of a new row being
                            // added.
                            doImport = ShowYesNoErrorDialog("File Import:" + fileName, warningMsg, true) == DialogResult.Yes;
                            fileName = otherFile;
                            filePath = Path.Combine(_filesDirPath, fileName);
                            Logger.Debug("PreAudioClientCtrl :: AddFileInternal: DoImport = " + doImport);
                        }
                        else if (otherFile == string.Empty && File.Exists(filePath))
                        {
                            // filename is same as another file
                            Logger.Debug("PreAudioClientCtrl :: AddFileInternal: Filename already exists! file:" + filePath);
                            // A different file with the same name gets a numbered name through
                            // RenameFile instead of replacing the existing one.
                            var newFileWithPath = RenameFile(filePath, 1);
                            fileName = Path.GetFileName(newFileWithPath);
                            filePath = newFileWithPath;
                            Logger.Debug("PreAudioClientCtrl :: AddFileInternal: New filename: " + filePath);
                        }
                        // Copy the file
                        if (doImport)
                        {
                            // The overwrite flag is the last dialog answer. When it is false and
                            // the target exists, CopyFileInternal asks before replacing it.
                            if (CopyFileInternal(file, filePath, _overwriteFiles, true))
                            {
                                try
                                {
                                    var prop = AudioFile.GetFileProperties(filePath);
                                    if ((int)prop.FileType != (int)PreAudioFileType.Unknown)
                                    {
                                        // The library row is looked up by the final file name, so
                                        // a file renamed above always gets a new row.
                                        var fileKey = GetFileKeyByName(fileName);
                                        bool success = false;
                                        if (fileKey == Guid.Empty)
                                        {
                                            fileKey = AddFileToLibrary(fileName, prop.FileType, prop.Samples, prop.Bits, (int)prop.Size, (int)prop.PcmSize, (double)prop.Duration, crc, prop.Channels);
                                            success = (fileKey != Guid.Empty);
                                        }
                                        else
                                        {
                                            success = UpdateFile(fileKey, prop.FileType, prop.Samples, prop.Bits, (int)prop.Size, (int)prop.PcmSize, (double)prop.Duration, crc, prop.Channels);
                                        }
                                        if (success)
                                        {
                                            result.FileKey = fileKey;
                                        }
                                        else
                                        {
                                            DeleteFileInternal(file);
                                        }
                                    }
                                    else
                                    {
                                        result.Error = FileImportError.WrongFileType;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Logger.Fatal("PreAudioClientCtrl.AddFileInternal file = " + file, ex);
                                    result.Error = FileImportError.GeneralError;
                                }

                            }
                            else
                            {
                                Logger.Debug("PreAudioClientCtrl.AddFileInternal : Copy error with file = " + file);
                            }
                            // Any error after a successful copy removes the copied file from the
                            // files folder, so no file remains without a row.
                            if (result.Error != FileImportError.NoError)
                            {
                                Logger.Debug("PreAudioClientCtrl.AddFileInternal : Errors occured! Start deleting file = " + filePath);
                                if (File.Exists(filePath))
                                {
                                    File.Delete(filePath);
                                }
                            }
                        }
                        else
                        {
                            // Reached when the user declines the duplicate question, or when
                            // apply-all carries a No.
                            result.Error = FileImportError.CRCAlreadyExists;
                        }
                    }
                    else
                    {
                        result.Error = FileImportError.WrongFileType;
                    }
                }
                else
                {
                    result.Error = FileImportError.FileNotFound;
                }
                // The library grid summary is refreshed after every file, whatever the outcome.
                libraryGridCtrl.UpdateSummary();
            }
            catch (Exception ex)
            {
                Logger.Error("PreAudioClient :: PreAudioClientCtrl : AddFileInternal()", ex);
                result.Error = FileImportError.GeneralError;
            }
            return result;
        }

        private delegate void UpdateLibraryGridCtrlDelegate();

        /// <summary>
        /// Marshals the summary refresh onto the control's UI thread when called from another
        /// thread.
        /// </summary>
        private void UpdateLibraryGridCtrl()
        {
            if (InvokeRequired)
            {
                var delegateMethod = new UpdateLibraryGridCtrlDelegate(UpdateLibraryGridCtrl);
                Invoke(delegateMethod);
                return;
            }

            libraryGridCtrl.UpdateSummary();
        }

        /// <summary>
        /// Dropped or pasted folders are expanded to every file in every subfolder. Files with
        /// other extensions are later rejected as WrongFileType. The import shows single errors,
        /// CRC warnings and the final list.
        /// </summary>
        private void HandleCopyPasteDragFiles(string[] files)
        {
            var allFiles = new List<string>();
            foreach (var file in files)
            {
                if (Directory.Exists(file))
                {
                    // add all directory content
                    foreach (string subFile in Directory.GetFiles(file, "*", SearchOption.AllDirectories))
                    {
                        allFiles.Add(subFile);
                    }
                }
                else
                {
                    allFiles.Add(file);
                }
            }

            var allFilesArray = new string[allFiles.Count];
            allFiles.CopyTo(allFilesArray);
            ImportFiles(allFilesArray, true, true, true);
        }

        private bool DataContainsFormat(IDataObject data, string formatStr)
        {
            if (data != null)
            {
                foreach (var format in data.GetFormats())
                {
                    // A format matches when it ends with formatStr. For example, "FileDrop"
                    // matches itself, and "DragObject" matches a type-qualified format name ending
                    // in it.
                    if (format != string.Empty && format.LastIndexOf(formatStr) + formatStr.Length == format.Length)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Writes the link-list grid back to its playlist row and refreshes that playlist's tree
        /// caption. An empty name is stored as "Playlist". Nothing happens while no playlists
        /// exist.
        /// </summary>
        private void SaveCurrentPlaylist()
        {
            Logger.Debug("PreAudioClient :: PreAudioClientCtrl : SaveCurrentPlaylist()");
            if (_playlistCount > 0)
            {
                linklistGridCtrl.Save();
                var currentPlaylist = linklistGridCtrl.GetPlaylist();
                if (currentPlaylist != null)
                {
                    var node = FindNodeByKey(currentPlaylist.Key);
                    if (node != null)
                    {
                        if (currentPlaylist.Name == string.Empty)
                        {
                            currentPlaylist.Name = "Playlist";
                        }
                        node.SetValue(0, new PreAudioNodeObject(currentPlaylist.Name, currentPlaylist.Key, PreAudioType.Playlist));
                    }
                    SavePlaylist(currentPlaylist);
                }
            }
        }

        /// <summary>
        /// The row is removed before the file is deleted. If the row removal fails, the file stays
        /// on disk. The showWarning argument is not used in this body.
        /// </summary>
        private bool RemoveFileInternal(Guid libFileKey, bool showWarning)
        {
            var fileName = GetFileName(libFileKey);

            if (RemoveFileFromLibrary(libFileKey))
            {
                var filePath = Path.Combine(_config.LibRootPath, _config.FilesDirName);
                filePath = Path.Combine(filePath, fileName);
                try
                {
                    if (File.Exists(filePath))
                    {
                        File.Delete(filePath);
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    Logger.Error("PreAudioClient :: PreAudioClientCtrl : RemoveFileInternal()", ex);
                }
                return false;
            }
            Logger.Debug("PreAudioClient :: PreAudioClientCtrl : RemoveFileFromLibrary failed!");
            return false;
        }

        /// <summary>
        /// Removes the link in the playlist and reloads the playlist
        /// </summary>
        /// <param name="libFileKey">library file key</param>
        /// <param name="playlistKey">playlist key</param>
        private void RemoveLinkFromPlaylist(int libFileKey, Guid playlistKey)
        {
            // The int key is the same kind of value RemovePlaylistData passes from a link row's
            // AutoKey column.
            var playlist = _dsPreAudio.PreAudioPlaylist.FindByKey(playlistKey);
            if (playlist != null)
            {
                playlist.RemoveLink(libFileKey);
            }

            LoadLinklistViewData(GetPlaylistByKey(playlistKey));
        }

        /// <summary>
        /// Runs on the BackgroundWorker thread. The dialog is therefore created and shown modally
        /// there, with its own message loop, while the UI thread keeps importing.
        /// </summary>
        private void StartProcessDialog(object sender, DoWorkEventArgs e)
        {
            // do not use asynchron, but sync!
            var maximum = (int)e.Argument;

            _doExitDownload = false;
            _processDlg = new ProgressDlg(maximum, this);
            _processDlg.OnProcessCancel += processDlg_OnProcessCancel;
            _processDlg.ShowDialog();
        }

        private delegate void SetProcessDialogVisibleDelegate(bool visible);

        private void SetProcessDialogVisible(bool visible)
        {
            if (_processDlg != null)
            {
                var dlg = _processDlg;
                // Opacity is used instead of Hide, so the modal loop on the worker thread keeps
                // running while the question is open.
                MethodInvoker setVisible = () => dlg.Opacity = visible ? 1 : 0;
                if (dlg.InvokeRequired)
                {
                    dlg.Invoke(setVisible);
                }
                else
                {
                    setVisible();
                }
                if (!visible)
                {
                    BringToFront();
                }
            }
        }

        /// <summary>
        /// RunWorkerAsync returns at once. The 200 ms sleep gives StartProcessDialog time to assign
        /// _processDlg before SetProcessDialogVisible is first called.
        /// </summary>
        private void ShowProcessDialog(int maximum)
        {
            var worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(StartProcessDialog);
            worker.RunWorkerAsync(maximum);
            Thread.Sleep(200);    // give event time to fire and assign _processDlg
        }

        /// <summary>
        /// Copies readStream to a new or truncated file in 256-byte blocks until Read returns 0.
        /// The read stream is left open.
        /// </summary>
        private void DumpStream(string saveTo, Stream readStream)
        {
            FileStream writeStream = new FileStream(saveTo, FileMode.Create, FileAccess.Write);

            int BufferLen = 256;
            byte[] ByteBuffer = new byte[BufferLen];
            int BytesRead = readStream.Read(ByteBuffer, 0, BufferLen);

            while (BytesRead > 0)
            {
                writeStream.Write(ByteBuffer, 0, BytesRead);
                BytesRead = readStream.Read(ByteBuffer, 0, BufferLen);
            }
            writeStream.Close();
        }

        /// <summary>
        /// Reuses the saved package in the playlist's package folder when its checksum equals the
        /// CRC of the playlist header and every listed file still exists. Otherwise it rebuilds the
        /// package inside a modal ProgressDlg. Returns null on error or cancel, after clearing the
        /// top-level .wav files from the package folder. The control is enabled again in every
        /// case.
        /// </summary>
        private DLPlaylist DownloadPlaylistInternal(Guid playlistKey)
        {
            var resultPackage = string.Empty;

            DLPlaylist dlPlaylist = null;

            var crc32Creator = new CRC32();

            bool createPackage = true;

            var playlist = _dsPreAudio.PreAudioPlaylist.FindByKey(playlistKey);

            try
            {
                if (playlist != null)
                {
                    _doExitDownload = false;
                    uint currentCRC = crc32Creator.GetCRC32FromString(playlist.Details.HeaderData);
                    var card = new CardItem((PreAudioCardType)playlist.CardType);
                    var rootFilePath = Path.Combine(_config.LibRootPath, _config.FilesDirName);
                    resultPackage = CheckPlaylistDir(playlist.Key.ToString());

                    // With no saved package, dlPlaylist stays null, createPackage stays true, and
                    // the loop over saved files is skipped.
                    dlPlaylist = DLPlaylist.LoadFromPath(resultPackage);
                    if (dlPlaylist != null)
                    {
                        createPackage = currentCRC != dlPlaylist.CheckSum;
                    }

                    if (createPackage == false)
                    {
                        foreach (var file in dlPlaylist.Files)
                        {
                            if (File.Exists(file.Path) == false)
                            {
                                createPackage = true;
                                break;
                            }
                        }
                    }


                    if (createPackage)
                    {
                        using (ProgressDlg dlg = new ProgressDlg(playlist.Details.FileCount, this))
                        {
                            // The rebuild deletes every file in the package folder and its
                            // subfolders, then converts each enabled link in row order. Progress
                            // counts only enabled links, against the playlist's FileCount.
                            dlg.BackgroundAction = () =>
                            {
                                // remove all existing files
                                foreach (string deleteFile in Directory.GetFiles(resultPackage, "*.*",
                                                                                 SearchOption.AllDirectories))
                                {
                                    File.Delete(deleteFile);
                                }

                                dlPlaylist = new DLPlaylist(playlist.Name, card.MemorySize);
                                var converter = new AudioToWav();

                                converter.Init();

                                var converter_sr = new SRConverter();
                                Wrapper.Init();

                                var fileCount = 0;
                                foreach (DataRow row in playlist.LinkList.Rows)
                                {
                                    var enabled = bool.Parse(row["Enabled"].ToString());
                                    if (enabled == true) // only if translation enabled
                                    {
                                        var size = int.Parse(row["DestSize"].ToString());
                                        var libraryFileKey = new Guid(row["PreAudioLibraryKey"].ToString());
                                        var destQuality = uint.Parse(row["DestQuality"].ToString());
                                        if (destQuality == destQuality_7kHz)
                                        {
                                            destQuality = destQuality_8kHz;
                                        }
                                        // With quality 8 the target is 16000 Hz. With 16 it is
                                        // 32000 Hz.
                                        var destSampleRate = destQuality * 2 * 1000;
                                        var fileSource = GetFileName(libraryFileKey);
                                        var fileType = (PreAudioFileType)int.Parse(row["FileType"].ToString());
                                        var linkName = row["LinkName"].ToString();
                                        var id = uint.Parse(row["ID"].ToString());
                                        var client = row["Client"].ToString();
                                        var sourceSampleRate = UInt32.Parse(row["SampleRate"].ToString());
                                        string convertedFile = Path.Combine(rootFilePath, fileSource);
                                        Stream inputStream = null;
                                        var filePath = string.Empty;
                                        if (fileType == PreAudioFileType.Wav) // wav file
                                        {
                                            int channels = 1;
                                            inputStream = AudioConverter.GetRAWDataFromWaveFile(Path.Combine(resultPackage, convertedFile), out channels);
                                            // WAV data is resampled and mixed together in one step
                                            // when either the rate differs or the source is not
                                            // mono.
                                            if (sourceSampleRate != destSampleRate || channels != 1)
                                            {
                                                inputStream = converter_sr.ConvertRAW(inputStream, (int)sourceSampleRate, (int)destSampleRate, channels);
                                            }
                                        }
                                        else if (fileType == PreAudioFileType.Lanbevel) // already G.722
                                        {
                                            // G.722 files are copied unchanged. A name already
                                            // taken in Package gets "CopyOf" in front.
                                            var packageDir = Path.Combine(resultPackage, "Package");
                                            filePath = Path.Combine(packageDir, Path.GetFileName(convertedFile));
                                            // check if file already exists than change file name
                                            if (File.Exists(filePath))
                                            {
                                                filePath = Path.Combine(packageDir, "CopyOf" + fileSource);
                                            }
                                            File.Copy(convertedFile, filePath);
                                        }
                                        if (inputStream != null)
                                        {
                                            // write a temporary file to get a file path
                                            filePath = Path.Combine(resultPackage, "Package");
                                            var extension = "g722";
                                            // Quality 8 (including a former 7) gives .g722. Every
                                            // other quality gives .g722e.
                                            if (destQuality == destQuality_8kHz)
                                            {
                                                extension = "g722";
                                            }
                                            else
                                            {
                                                extension = "g722e";
                                            }
                                            filePath = Path.Combine(filePath, AudioConverter.GetNewFileName(convertedFile, extension));
                                            Stream outFile = new FileStream(filePath, FileMode.Create);
                                            AudioConverter.PCMToG722(inputStream, outFile, destQuality);
                                            outFile.Flush();
                                            outFile.Close();
                                        }
                                        var audioFile = new DLAudioFile(filePath, id, client, destQuality, linkName,
                                                                        (uint)size);
                                        dlPlaylist.Files.Add(audioFile);

                                        var fileMsg = string.Format("{0}", audioFile.FileName);
                                        FireOnSetProcessPosition(++fileCount, (playlist.Details.FileCount == fileCount), fileMsg);
                                    }

                                    // look if user whishes to cancel download
                                    if (_doExitDownload)
                                    {
                                        FireOnSetProcessPosition(0, true, "");
                                        break;
                                    }
                                }


                                // The checksum and the serialized playlist are saved only for a
                                // run that was not cancelled. A cancelled package therefore fails
                                // the checksum test next time and is rebuilt.
                                if (_doExitDownload == false)
                                {
                                    dlPlaylist.CheckSum = currentCRC;
                                    dlPlaylist.SaveToPath(resultPackage);
                                }
                            };

                            dlg.OnProcessCancel += processDlg_OnProcessCancel;
                            // ShowDialog blocks until the background action ends. Rethrowing
                            // through ExceptionDispatchInfo keeps the original stack trace for the
                            // catch below.
                            dlg.ShowDialog(this);
                            // A failure of the background action is handled as one of this method.
                            if (dlg.Error != null)
                                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(dlg.Error).Throw();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("PreAudioClientCtrl :: DownloadPlaylistInternal : Exception!", ex);
                dlPlaylist = null;
            }

            // Success reports position 100 as finished. Failure or cancel reports 0.
            if (_doExitDownload == false && dlPlaylist != null)
            {
                FireOnSetProcessPosition(100, true, "");
            }
            else
            {
                dlPlaylist = null;

                // delete the temporary files of the resulting package
                CheckPlaylistDir(playlistKey.ToString());

                FireOnSetProcessPosition(0, true, "");
            }

            Enabled = true;

            return dlPlaylist;
        }

        /// <summary>
        /// Same 256-byte copy loop as DumpStream, but both streams are closed afterwards.
        /// </summary>
        private void ReadWriteStream(Stream readStream, Stream writeStream)
        {
            int bufferLength = 256;
            byte[] byteBuffer = new byte[bufferLength];
            int bytesRead = readStream.Read(byteBuffer, 0, bufferLength);

            while (bytesRead > 0)
            {
                writeStream.Write(byteBuffer, 0, bytesRead);
                bytesRead = readStream.Read(byteBuffer, 0, bufferLength);
            }

            readStream.Close();
            writeStream.Close();
        }

        private void FireOnSetProcessPosition(int position, bool finished, string message)
        {
            if (OnSetProcessPosition != null)
                OnSetProcessPosition(this, position, finished, message);
        }

        /// <summary>
        /// Replaces the text after the last dot with the new extension. "a.b.wav" with "g722" gives
        /// "a.b.g722". The name must contain a dot.
        /// </summary>
        private string GetNewFileName(string file, string extension)
        {
            string fileName = Path.GetFileName(file);
            int pos = fileName.LastIndexOf(".");

            return fileName.Substring(0, pos) + "." + extension;
        }

        /// <summary>
        /// Returns the package folder for a playlist key. An existing folder loses its top-level
        /// .wav files. A new one is created together with its Package subfolder.
        /// </summary>
        private string CheckPlaylistDir(string playlistKey)
        {
            // remove all existing wav files
            var playlistPackage = Path.Combine(_config.LibRootPath, _config.PackageDirName);
            playlistPackage = Path.Combine(playlistPackage, playlistKey);

            if (Directory.Exists(playlistPackage))
            {
                foreach (string deleteFile in Directory.GetFiles(playlistPackage, "*.wav", SearchOption.TopDirectoryOnly))
                {
                    File.Delete(deleteFile);
                }
            }
            else
            {
                Directory.CreateDirectory(playlistPackage);
                Directory.CreateDirectory(Path.Combine(playlistPackage, "Package"));
            }

            return playlistPackage;
        }

        /// <summary>
        /// Files are deleted first and then the folder tree is removed recursively.
        /// </summary>
        private void RemovePlaylistDir(Guid playlistKey)
        {
            var playlistPackage = Path.Combine(_config.LibRootPath, _config.PackageDirName);
            playlistPackage = Path.Combine(playlistPackage, playlistKey.ToString());

            if (Directory.Exists(playlistPackage))
            {
                // remove all existing files
                foreach (string deleteFile in Directory.GetFiles(playlistPackage, "*.*", SearchOption.AllDirectories))
                {
                    File.Delete(deleteFile);
                }
                Directory.Delete(playlistPackage, true);
            }
        }

        private void FireOnEnableDownload(bool canDownload)
        {
            if (OnEnableDownload != null)
                OnEnableDownload(this, canDownload);
        }

        /// <summary>
        /// When overwriting is off and the target exists, the user is asked with an Import or
        /// Export caption. A No, or a suppressed prompt, skips the copy. The target is deleted
        /// before copying with overwrite on. Returns true only when the copy succeeded.
        /// </summary>
        private bool CopyFileInternal(string source, string destination, bool doOverride, bool isImport)
        {
            var doCopyFile = true;
            var result = false;
            try
            {
                if (doOverride == false && File.Exists(destination))
                {
                    var fileName = Path.GetFileName(destination);
                    var askString = MultiLang.Text($"{this.GetType().Name}.CopyFile.File.Text");
                    var warnText = string.Empty;
                    var headCap = string.Empty;
                    if (isImport)
                    {
                        headCap = "Import";
                        warnText = MultiLang.Text($"{this.GetType().Name}.CopyFile.Import.DoUpdate.Text");
                    }
                    else
                    {
                        headCap = "Export";
                        warnText = MultiLang.Text($"{this.GetType().Name}.CopyFile.Export.DoUpdate.Text");
                    }
                    var warningMsg = askString + " " + fileName + " " + warnText;
                    doCopyFile = ShowYesNoErrorDialog(headCap, warningMsg, true) == DialogResult.Yes;
                    Logger.Debug("PreAudioClientCtrl :: CopyFileInternal: File exists. User said doCopy = " + doCopyFile);
                }
                if (doCopyFile)
                {
                    try
                    {
                        File.Delete(destination); // delete destination file (filename contained in path)
                        File.Copy(source, destination, true); // copy onto destination path - override
                        result = true;
                    }
                    catch (Exception ee)
                    {
                        Logger.Error("PreAudioClient.PreAudioClientCtrl.CopyFileInternal() 1", ee);
                        result = false;
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error("PreAudioClient.PreAudioClientCtrl.CopyFileInternal() 2", ex);
            }
            return result;
        }

        private bool DeleteFileInternal(string file)
        {
            try
            {
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error("PreAudioClient :: PreAudioClientCtrl : DeleteFileInternal()", ex);
            }
            return false;
        }
        #endregion

        #region private library functions

        /// <summary>
        /// True as soon as one key is linked from any playlist, which switches the delete and
        /// rename questions to the warning text.
        /// </summary>
        private bool PlaylistsAffected(List<Guid> libFileKeys)
        {
            foreach (var fileKey in libFileKeys)
            {
                var playlists = GetPlaylistsForFileKey(fileKey);
                if (playlists != null && playlists.Rows.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds a link with default settings for each key, then redraws the link grid once.
        /// </summary>
        private void CopyLibFilesToPlaylistInternal(List<Guid> keys, Guid playlistKey)
        {
            foreach (var key in keys)
            {
                AddLinkData(key, playlistKey);
            }
            linklistGridCtrl.RefreshData();
        }

        #endregion

        #region private DSPreAudio functions

        /// <summary>
        /// Before adding, every tree node is scanned for a Playlist node with exactly this name,
        /// and the first match's key is returned without creating anything. Organisation nodes are
        /// never matched by name. Returns Guid.Empty when the dataset refuses the new row.
        /// </summary>
        private Guid AddPlaylist(string name, string description, PreAudioCardType cardType, bool isOrgaNode, Guid parentKey)
        {
            var foundPlaylist = false;
            PreAudioNodeObject currentNodeObj = null;
            var nodes = mainTreeList.GetNodeList();
            if (nodes != null)
            {
                for (int i = 0; i < nodes.Count; i++)
                {
                    if (nodes[i]?.GetValue(0) is PreAudioNodeObject)
                    {
                        currentNodeObj = (PreAudioNodeObject)nodes[i].GetValue(0);
                        if (currentNodeObj != null
                            && currentNodeObj.NodeType == PreAudioType.Playlist
                            && currentNodeObj.Name == name)
                        {
                            foundPlaylist = true;
                            break;
                        }
                    }
                }
            }
            if (foundPlaylist && currentNodeObj != null)
            {
                return currentNodeObj.Key;
            }


            var playlist = _dsPreAudio.PreAudioPlaylist.AddNewPlaylist(name, description, cardType, isOrgaNode, parentKey);

            if (playlist != null)
            {
                AddPlaylistNode(playlist.Name, playlist.Key, isOrgaNode, parentKey);
                _playlistCount++;
                return playlist.Key;
            }

            return Guid.Empty;
        }

        private void UpdateParentForNode(Guid nodeKey, Guid parentKey)
        {
            _dsPreAudio.PreAudioPlaylist.UpdateParentForNode(nodeKey, parentKey);
        }

        /// <summary>
        /// The file name is passed twice, filling both the stored name and the initial link name.
        /// </summary>
        private Guid AddFileToLibrary(string fileName, PreAudioFileType fileType, uint sampleRate, uint bits, int size, int pcmSize, double length, uint checkSum, uint channels)
        {
            var fileRow = _dsPreAudio.PreAudioLibrary.AddFile(fileName, fileName, (int)fileType, sampleRate, bits, size, pcmSize, length, checkSum, channels);

            if (fileRow != null)
            {
                return fileRow.Key;
            }

            return Guid.Empty;
        }

        private bool UpdateFile(Guid fileKey, PreAudioFileType fileType, uint sampleRate, uint bits, int size, int pcmSize, double length, uint checkSum, uint channels)
        {
            var fileRow = _dsPreAudio.PreAudioLibrary.UpdateFile(fileKey, (int)fileType, sampleRate, bits, size, pcmSize, length, checkSum, channels);

            return fileRow != null;
        }

        private bool RemoveFileFromLibrary(Guid fileKey)
        {
            return _dsPreAudio.PreAudioLibrary.RemoveFile(fileKey);
        }

        private string GetFileNameForCRC(UInt32 crc)
        {
            return _dsPreAudio.PreAudioLibrary.GetFileNameForCRC(crc);
        }

        #endregion

        #region private DSPreAudio.PreAudioPlaylist functions

        /// <summary>
        /// Returns the number of link rows in the playlist, or 0 for an unknown key.
        /// </summary>
        private int GetLinklistDetails(Guid playlistKey)
        {
            var playlist = _dsPreAudio.PreAudioPlaylist.FindByKey(playlistKey);
            if (playlist != null)
            {
                return playlist.LinkList.Rows.Count;
            }
            return 0;
        }
        private DSPreAudio.PreAudioPlaylistRow GetPlaylistByKey(Guid playlistKey)
        {
            return _dsPreAudio.PreAudioPlaylist.FindByKey(playlistKey);
        }

        private DSPreAudio.PreAudioPlaylistDataTable GetPlaylistsForFileKey(Guid fileKey)
        {
            return _dsPreAudio.PreAudioPlaylist.GetPlaylistKeysForFileKey(fileKey);
        }

        /// <summary>
        /// New links start disabled, with id 255 and no clients. Quality defaults to 8, or for
        /// G.722 files is derived from the sample rate: 16000 Hz gives 8 and 32000 Hz gives 16.
        /// </summary>
        private void AddLinkData(Guid libFileKey, Guid playlistKey)
        {
            uint destQuality = 8;
            if (GetFileType(libFileKey) == PreAudioFileType.Lanbevel)
            {
                destQuality = GetDestQuality(libFileKey) / 2 / 1000;
            }
            AddLinkData(libFileKey, playlistKey, false, 255, "", destQuality);
        }

        /// <summary>
        /// An unknown playlist key adds nothing.
        /// </summary>
        private void AddLinkData(Guid libFileKey, Guid playlistKey, bool enabled, uint id, string clientList, uint destQuality)
        {
            var playlist = _dsPreAudio.PreAudioPlaylist.FindByKey(playlistKey);
            if (playlist != null)
            {
                playlist.AddLink(libFileKey, enabled, id, clientList, destQuality);
            }
        }

        /// <summary>
        /// Removes the playlist's links by their AutoKey and then the playlist row itself. Only the
        /// dataset changes, not the tree.
        /// </summary>
        private void RemovePlaylistData(Guid playlistKey)
        {
            var playlist = _dsPreAudio.PreAudioPlaylist.FindByKey(playlistKey);
            if (playlist != null)
            {
                foreach (DataRow row in playlist.LinkList.Rows)
                {
                    playlist.RemoveLink((Int32)row["AutoKey"]);
                }
                _dsPreAudio.PreAudioPlaylist.RemovePreAudioPlaylistRow(playlist);
            }
        }

        private void SavePlaylist(DSPreAudio.PreAudioPlaylistRow playlist)
        {
            playlist.Save();
        }

        #endregion

        #region private DSPreAudio.PreAudioLibrary functions

        private void RenameLinkName(Guid fileKey, string newLinkName)
        {
            _dsPreAudio.PreAudioLibrary.RenameLinkName(fileKey, newLinkName);
        }

        private string GetFileName(Guid fileKey)
        {
            return _dsPreAudio.PreAudioLibrary.GetFileName(fileKey);
        }

        private Guid GetFileKeyByName(string fileName)
        {
            return _dsPreAudio.PreAudioLibrary.GetFileKeyByName(fileName);
        }

        /// <summary>
        /// Builds the full path in the files folder from the stored file name.
        /// </summary>
        private string GetFilePathByKey(Guid key)
        {
            return Path.Combine(Path.Combine(_config.LibRootPath, _config.FilesDirName), GetFileName(key));
        }

        private void SetPlaylistChecksum(Guid key, UInt32 checkSum)
        {
            var playlist = _dsPreAudio.PreAudioPlaylist.FindByKey(key);
            if (playlist != null)
            {
                playlist.PackageChecksum = checkSum;
            }
        }

        private PreAudioFileType GetFileType(Guid key)
        {
            return _dsPreAudio.PreAudioLibrary.GetFileType(key);
        }

        /// <summary>
        /// Returns the library sample rate, which AddLinkData divides by 2000 to get a quality.
        /// </summary>
        private UInt32 GetDestQuality(Guid key)
        {
            return _dsPreAudio.PreAudioLibrary.GetSampleRate(key);
        }

        #endregion

        /// <summary>
        /// Creates the dataset and the CRC helper, docks the three grids and hides them, hooks
        /// their events, sets the default flags and creates the root nodes and menu handlers.
        /// _filesDirPath is only a relative placeholder here until CheckEnvironment sets the real
        /// path.
        /// </summary>
        private void Init()
        {
            MultiLang.Translate(this);
            _dsPreAudio = new DSPreAudio();
            _crc32Creator = new CRC32();
            _preAudioLibPath = string.Empty;
            _filesDirPath = Path.Combine(_preAudioLibPath, "files");

            libraryGridCtrl.Visible = false;
            libraryGridCtrl.Dock = DockStyle.Fill;
            libraryGridCtrl.ParentControl = this;
            linklistGridCtrl.Visible = false;
            linklistGridCtrl.Dock = DockStyle.Fill;
            linklistGridCtrl.ParentControl = this;
            linklistGridCtrl.OnLinkNameChanged += linklistGridCtrl_OnLinkNameChanged;
            linklistGridCtrl.OnPlaylistStatusChanged += linklistGridCtrl_OnPlaylistStatusChanged;
            linklistGridCtrl.OnPlaylistNameChanged += linklistGridCtrl_OnPlaylistNameChanged;

            playlistGridCtrl.Visible = false;
            playlistGridCtrl.Dock = DockStyle.Fill;
            playlistGridCtrl.ParentControl = this;
            playlistGridCtrl.OnPlaylistSelected += playlistGridCtrl_OnPlaylistSelected;
            playlistGridCtrl.OnPlaylistStatusChanged += playlistGridCtrl_OnPlaylistStatusChanged;

            mainTreeList.OptionsDragAndDrop.DragNodesMode = DragNodesMode.Single;
            _playlistCount = 0;
            // Prompts are on by default. CRC warnings stay off until an import turns them on.
            _doShowSingleError = true;
            _doShowWarning = false;
            _dataIsLoaded = false;

            _processDlgLocker = new object();

            CreateRootNodes();
            InitMenuItems();
        }

        /// <summary>
        /// Writes all three grid layouts to the local data folder. Any failure is ignored, so Save
        /// still goes on to write the config.
        /// </summary>
        private void SaveLayout()
        {
            try
            {
                string path = ApplicationEnvironment.GetApplicationLocalAppDataPath();


                var layoutFile = Path.Combine(path, LibraryGridLayoutFileName);
                libraryGridCtrl.SaveLayout(layoutFile);

                layoutFile = Path.Combine(path, PlaylistGridLayoutFileName);
                playlistGridCtrl.SaveLayout(layoutFile);

                layoutFile = Path.Combine(path, LinklistGridLayoutFileName);
                linklistGridCtrl.SaveLayout(layoutFile);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Each layout is restored only when its file exists. Otherwise the designer layout
        /// remains.
        /// </summary>
        private void RestoreLayout()
        {
            string path = ApplicationEnvironment.GetApplicationLocalAppDataPath();

            var layoutFile = Path.Combine(path, LibraryGridLayoutFileName);
            if (File.Exists(layoutFile))
            {
                libraryGridCtrl.RestoreLayoutFromFile(layoutFile);
            }

            layoutFile = Path.Combine(path, PlaylistGridLayoutFileName);
            if (File.Exists(layoutFile))
            {
                playlistGridCtrl.RestoreLayoutFromFile(layoutFile);
            }

            layoutFile = Path.Combine(path, LinklistGridLayoutFileName);
            if (File.Exists(layoutFile))
            {
                linklistGridCtrl.RestoreLayoutFromFile(layoutFile);
            }
        }

        #region menubar

        private void InitMenuItems()
        {
            barCmdNewPlaylist.ItemClick += barCmdNewPlaylist_ItemClick;
            barCmdRemovePlaylist.ItemClick += barCmdRemovePlaylist_ItemClick;
            barCmdImportPlaylist.ItemClick += barCmdImportPlaylist_ItemClick;
            barCmdExportPlaylist.ItemClick += barCmdExportPlaylist_ItemClick;
            barCmdAddNewNode.ItemClick += barCmdAddNewNode_ItemClick;
        }

        #endregion

        #region Event handling

        private void playlistGridCtrl_OnPlaylistSelected(object sender, Guid playlistKey)
        {
            FocusPlaylistNode(playlistKey);
        }

        /// <summary>
        /// Download is enabled for OK and for OK_ButBlockFiveUsed, and disabled for every other
        /// status.
        /// </summary>
        private void playlistGridCtrl_OnPlaylistStatusChanged(object sender, PlaylistStatus status)
        {
            FireOnEnableDownload(status == PlaylistStatus.OK || status == PlaylistStatus.OK_ButBlockFiveUsed);
        }

        private void linklistGridCtrl_OnLinkNameChanged(object sender, Guid fileKey, string newLinkName)
        {
            RenameLinkName(fileKey, newLinkName);
        }

        private void linklistGridCtrl_OnPlaylistStatusChanged(object sender, Guid playlistKey, PlaylistStatus status)
        {
            FireOnEnableDownload(status == PlaylistStatus.OK || status == PlaylistStatus.OK_ButBlockFiveUsed);
        }

        /// <summary>
        /// A rename in the link grid is saved at once, so the tree caption follows it.
        /// </summary>
        void linklistGridCtrl_OnPlaylistNameChanged(object sender, EventArgs e)
        {
            SaveCurrentPlaylist();
        }

        private void linklistGridCtrl_Leave(object sender, EventArgs e)
        {
            SaveCurrentPlaylist();
        }

        /// <summary>
        /// Shared by the import and download dialogs. The running loop notices the flag at its next
        /// check.
        /// </summary>
        private void processDlg_OnProcessCancel(object sender, EventArgs e)
        {
            _doExitDownload = true;
        }

        #region MainTreeList Events
        /// <summary>
        /// Nodes without a stored object are ignored and leave the current node unchanged.
        /// </summary>
        private void mainTreeList_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            if (e.Node != null)
            {
                var nodeObj = (PreAudioNodeObject)e.Node.GetValue(0);
                if (nodeObj != null)
                {
                    _currentSelectedNode = e.Node;
                    HandleNodeSwitch(nodeObj);
                }
            }
        }

        private void mainTreeList_MouseUp(object sender, MouseEventArgs e)
        {
            var mousePosition = Control.MousePosition;

            if (e.Button == MouseButtons.Right)
            {
                // The menu appears only in the regular state and only over a cell. The clicked
                // node is focused first, so the grid switches before the menu opens.
                if (mainTreeList.State == TreeListState.Regular)
                {
                    var hi = mainTreeList.CalcHitInfo(new Point(e.X, e.Y));
                    if (hi.HitInfoType == HitInfoType.Cell)
                    {
                        if (hi.Node != null)
                        {
                            mainTreeList.SetFocusedNode(hi.Node);
                            ShowTreePopupMenu(mousePosition, (PreAudioNodeObject)hi.Node.GetValue(0));
                        }
                    }
                }
            }
        }
        #endregion

        #region PogupMenu bar items

        /// <summary>
        /// The new organisation node goes under the single selected node, whatever its type. With
        /// no selection or several selected nodes it goes at top level.
        /// </summary>
        private void barCmdAddNewNode_ItemClick(object sender, ItemClickEventArgs e)
        {
            var node = GetSelectedNode();
            var parentKey = Guid.Empty;
            if (node != null && node.GetValue(0) is PreAudioNodeObject)
            {
                parentKey = ((PreAudioNodeObject)node.GetValue(0)).Key;
            }
            // The number comes from a counter for this control that starts at 1 and grows with
            // every click, so names keep counting up after deletions.
            var nodeName = new StringBuilder("New Node " + ++debugCount);

            AddPlaylist(nodeName.ToString(), "", PreAudioCardType.None, true, parentKey);
        }
        private int debugCount = 0;

        private void barCmdNewPlaylist_ItemClick(object sender, ItemClickEventArgs e)
        {
            StringBuilder newName = new StringBuilder(MultiLang.Text($"XtraFormISPreAudioClient.NewPlaylist"));
            // Two existing playlists give the name "<text> (3)". Because AddPlaylist returns an
            // existing playlist with the same name, clicking when that name is already taken
            // creates nothing new.
            if (_playlistCount > 0)
            {
                newName.Append(" (");
                newName.Append((_playlistCount+1).ToString());
                newName.Append(")");
            }
            var node = GetSelectedNode();
            var parentKey = Guid.Empty;
            if (node != null && node.GetValue(0) is PreAudioNodeObject)
            {
                parentKey = ((PreAudioNodeObject)node.GetValue(0)).Key;
            }
            AddPlaylist(newName.ToString(), "", PreAudioCardType.MB_8, false, parentKey); // set default card type to 8MB not None!
        }

        /// <summary>
        /// A playlist is removed with a confirmation. An organisation node is removed with its
        /// whole subtree through RemoveNodeRec.
        /// </summary>
        private void barCmdRemovePlaylist_ItemClick(object sender, ItemClickEventArgs e)
        {
            var node = GetFocusedNode();
            if (node != null && node.GetValue(0) is PreAudioNodeObject)
            {
                var nodeObj = (PreAudioNodeObject)node.GetValue(0);
                if (nodeObj != null && nodeObj.NodeType == PreAudioType.Playlist)
                {
                    RemovePlaylistNode(node);
                }
                else if (nodeObj != null && nodeObj.NodeType == PreAudioType.OrgaNode)
                {
                    RemoveNodeRec(node);
                }
            }
        }

        private TreeListNode GetFocusedNode()
        {
            return mainTreeList?.FocusedNode;
        }

        /// <summary>
        /// Returns a node only when exactly one is selected.
        /// </summary>
        private TreeListNode GetSelectedNode()
        {
            if (mainTreeList.Selection != null && mainTreeList.Selection.Count == 1)
            {
                return mainTreeList.Selection[0];
            }

            return null;
        }

        private void barCmdImportPlaylist_ItemClick(object sender, ItemClickEventArgs e)
        {
            ImportPlaylistFromFile();
        }

        /// <summary>
        /// Exports every selected playlist in selection order. Only the first one shows the folder
        /// dialog, and the finish message appears only when the last selected node is reached. With
        /// three playlists, the first opens the dialog and the third shows the message. A failure
        /// or a cancelled dialog stops the rest.
        /// </summary>
        public void ExportSelectedPlaylist()
        {
            var selectedNodes = mainTreeList?.Selection;
            if (selectedNodes != null)
            {
                int usedCount = 0;
                foreach (TreeListNode node in selectedNodes)
                {
                    if (node?.GetValue(0) is PreAudioNodeObject)
                    {
                        var nodeObj = (PreAudioNodeObject)node.GetValue(0);
                        if (nodeObj?.NodeType == PreAudioType.Playlist)
                        {
                            var playlists = new List<Guid>() { nodeObj.Key };
                            bool success = ExportPlaylistInternal(playlists,
                                                                  usedCount == 0,
                                                                  usedCount + 1 == selectedNodes.Count);
                            if (!success)
                            {
                                return;
                            }
                            usedCount++;
                        }
                    }
                }
            }
        }

        private void barCmdExportPlaylist_ItemClick(object sender, ItemClickEventArgs e)
        {
            ExportSelectedPlaylist();
        }

        #endregion

        #region GridView handling

        /// <summary>
        /// Returns an empty array when the clipboard holds no file list.
        /// </summary>
        private string[] GetFilesFromClipboard()
        {
            string[] files = new string[0];
            StringCollection data = System.Windows.Forms.Clipboard.GetFileDropList();
            if (data.Count > 0)
            {
                files = new string[data.Count];
                data.CopyTo(files, 0);
            }
            return files;
        }

        private void gridViewLibrary_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && (e.KeyCode == Keys.V))
            {
                HandleCopyPasteDragFiles(GetFilesFromClipboard());
            }
        }

        #endregion

        #region MainTreeList Drag&Drop, Copy&Paste, KeyDown
        /// <summary>
        /// Ctrl+V acts on the first selected node. On a playlist it links the library keys found
        /// under the "FileKeys" clipboard format. On the library root it imports the file list from
        /// the clipboard.
        /// </summary>
        private void mainTreeList_KeyDown(object sender, KeyEventArgs e)
        {
            // Copy&Paste
            if (e.Control && (e.KeyCode == Keys.V) && (mainTreeList.Selection.Count > 0))
            {
                var node = mainTreeList.Selection[0];
                if (node.GetValue(0) is PreAudioNodeObject)
                {
                    var nodeObj = (PreAudioNodeObject)node.GetValue(0);
                    var iData = Clipboard.GetDataObject();
                    if (nodeObj != null && iData != null)
                    {
                        if (nodeObj.NodeType == PreAudioType.Playlist && iData.GetDataPresent("FileKeys"))
                        {
                            var keys = (List<Guid>)iData.GetData("FileKeys", true);
                            CopyLibFilesToPlaylistInternal(keys, nodeObj.Key);
                        }
                        else if (nodeObj.NodeType == PreAudioType.Library)
                        {
                            HandleCopyPasteDragFiles(this.GetFilesFromClipboard());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drops are allowed only for drag objects onto a playlist, file drops onto the library
        /// root, and anything onto an organisation node. Every other target gets None.
        /// </summary>
        private void mainTreeList_DragOver(object sender, DragEventArgs e)
        {
            var hi = (sender as TreeList).CalcHitInfo((sender as TreeList).PointToClient(new Point(e.X, e.Y)));
            if (hi.Node != null)
            {
                if (hi.Node.GetValue(0) is PreAudioNodeObject)
                {
                    var nodeType = ((PreAudioNodeObject)hi.Node.GetValue(0)).NodeType;
                    e.Effect = DragDropEffects.None;
                    if (nodeType == PreAudioType.Playlist)
                    {
                        if (DataContainsFormat(e.Data, "DragObject"))
                        {
                            e.Effect = DragDropEffects.Move;
                        }
                        return;
                    }
                    if (nodeType == PreAudioType.Library)
                    {
                        if (DataContainsFormat(e.Data, "FileDrop"))
                        {
                            e.Effect = DragDropEffects.Move;
                        }
                        return;
                    }
                    if (nodeType == PreAudioType.OrgaNode)
                    {
                        e.Effect = DragDropEffects.Move;
                        return;
                    }
                }
            }
            e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// A drag object over a playlist adds one default link per key. Files dropped on the
        /// library root are imported with errors logged. A tree node dropped on an organisation
        /// node has its parent key changed in the dataset.
        /// </summary>
        private void mainTreeList_DragDrop(object sender, DragEventArgs e)
        {
            var treeList = sender as TreeList;
            var dragObject = e.Data.GetData(typeof(DragObject)) as DragObject;
            var hi = treeList.CalcHitInfo(treeList.PointToClient(new Point(e.X, e.Y)));
            if(hi.Node != null)
            {
                var nodeObj = (PreAudioNodeObject)hi.Node.GetValue(0);
                // insert allowed?
                if (dragObject != null)
                {
                    // Drag Gridview items direct into playlist
                    if (nodeObj.NodeType == PreAudioType.Playlist)
                    {
                        foreach (Guid fileKey in dragObject)
                        {
                            AddLinkData(fileKey, nodeObj.Key);
                        }
                    }
                }
                else if (nodeObj != null && nodeObj.NodeType == PreAudioType.Library)
                {
                    try
                    {
                        var files = (string[])e.Data.GetData(DataFormats.FileDrop, false);
                        HandleCopyPasteDragFiles(files);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("PreAudioClient :: PreAudioClientCtrl : DragDrop()", ex);
                    }
                }
                else if (nodeObj != null && nodeObj.NodeType == PreAudioType.OrgaNode)
                {
                    e.Effect = DragDropEffects.Move;
                    var childNode = e.Data.GetData(typeof(TreeListNode)) as TreeListNode;
                    if (childNode != null)
                    {
                        var childNodeObj = (PreAudioNodeObject)childNode.GetValue(0);
                        UpdateParentForNode(childNodeObj.Key, nodeObj.Key);
                    }
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            }
        }

        #endregion
        #endregion

        /// <summary>
        /// With more than one node selected, any non-playlist in the selection clears it.
        /// Multi-selection thus holds only playlists.
        /// </summary>
        private void mainTreeList_SelectionChanged(object sender, EventArgs e)
        {
            TreeListMultiSelection selectedNodes = mainTreeList.Selection;
            if (selectedNodes != null && selectedNodes.Count > 1)
            {
                for(int i=0;i<selectedNodes.Count;i++)
                {
                    if(selectedNodes[i]?.GetValue(0) is PreAudioNodeObject)
                    {
                        var dataObj = (PreAudioNodeObject)selectedNodes[i].GetValue(0);
                        if(dataObj!=null && dataObj.NodeType != PreAudioType.Playlist)
                        {
                            selectedNodes.Clear();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clicking a playlist node that is already selected clears the whole selection.
        /// </summary>
        private void mainTreeList_MouseDown(object sender, MouseEventArgs e)
        {
            if (mainTreeList == null) return;

            TreeListNode node = mainTreeList.CalcHitInfo(e.Location)?.Node;

            if(node?.GetValue(0) is PreAudioNodeObject)
            {
                var preAudioNode = (PreAudioNodeObject)node.GetValue(0);
                if (preAudioNode != null && preAudioNode.NodeType == PreAudioType.Playlist && node.Selected)
                {
                    mainTreeList.Selection.Clear();
                }
            }
        }
    }
}
