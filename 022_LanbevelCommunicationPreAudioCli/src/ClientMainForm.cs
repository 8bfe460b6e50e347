/*
 * Main window for managing pre-recorded audio. It reads the configuration from file and passes it
 * to the embedded PreAudioClientCtrl, which does the library and playlist work, and sends most
 * button clicks straight to that control. Download, upload and erase first connect through
 * _isPreAudioClient inside a progress dialog; only if that succeeds do they open
 * XtraFormISPreAudioClient in the matching AudioAction mode, and they disconnect once it closes.
 * The control's state is saved before the form closes and before the settings dialog opens. The
 * control's OnEnableDownload event switches the Download button on and off.
 */
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.PreAudioClient.Config;
using Lanbevel.Communication.PreAudioClient.Controls;
using Lanbevel.Communication.PreAudioClient.Dialogs;
using Lanbevel.MultiLanguage;
using Lanbevel.PreAudioClient.Support;
using Lanbevel.Utils.UI.Forms;
using DevExpress.Skins;
using DevExpress.UserSkins;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using log4net;
using System;
using System.Windows.Forms;

namespace Lanbevel.Communication.PreAudioClient
{
    // ReSharper disable once InconsistentNaming
    public partial class ClientMainForm : XtraForm
    {
        // ReSharper disable once InconsistentNaming
        private static readonly ILog Logger = LogManager.GetLogger("Communication");

        #region Members

        /// <summary>
        /// Set only by the ISPreAudioClient constructor. The download, upload and erase handlers
        /// use it to connect.
        /// </summary>
        ISPreAudioClient _isPreAudioClient;
        /// <summary>
        /// Set only by the IISFirmwareDL constructor.
        /// </summary>
        IISFirmwareDL _isFirmwareDL;

        /// <summary>
        /// Loaded in Init and replaced when the settings dialog returns OK. The control is then
        /// re-initialized with the new value.
        /// </summary>
        Lanbevel.Communication.PreAudioClient.Config.PreAudioConfig _preAudioConfig;

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves both device references null.
        /// </summary>
        public ClientMainForm()
        {
            Logger.Debug("PreAudioClient :: ClientMainForm()");

            InitializeComponent();
            Init();
        }

        public ClientMainForm(ISPreAudioClient isPreAudioClient)
        {
            Logger.Debug("PreAudioClient :: ClientMainForm( ISPreAudioClient )");

            InitializeComponent();
            // Init runs before the client is stored, so nothing in Init may rely on
            // _isPreAudioClient.
            Init();

            _isPreAudioClient = isPreAudioClient;
        }

        public ClientMainForm(IISFirmwareDL isFirmwareDL)
        {
            Logger.Debug("PreAudioClient :: ClientMainForm( ISPreAudioClient )");

            InitializeComponent();
            Init();

            _isFirmwareDL = isFirmwareDL;
        }

        /// <summary>
        /// Must run after InitializeComponent because it uses the designer-created controls. It
        /// translates the form, loads the configuration, initializes the control with a forced
        /// reload, hooks the download-enable event, then sets every caption from language keys.
        /// </summary>
        private void Init()
        {
            Logger.Debug("PreAudioClient :: MultiLang.Translate");
            MultiLang.Translate(this);

            // Configuration
            _preAudioConfig = PreAudioConfig.GetConfigFromFile();

            // Bridge to Controls
            preAudioClientCtrl.Init(_preAudioConfig, true);
            preAudioClientCtrl.OnEnableDownload += preAudioClientCtrl_OnEnableDownload;

            // Language
            this.Text = MultiLang.Text("ClientMainForm.Text");
            this.cmdClose.Text = MultiLang.Text("ClientMainForm.cmdClose.Text");
            this.cmdDownload.Text = MultiLang.Text("ClientMainForm.cmdDownload.Text");
            this.cmdErase.Text = MultiLang.Text("ClientMainForm.cmdErase.Text");
            this.cmdExport.Text = MultiLang.Text("ClientMainForm.cmdExport.Text");
            this.cmdImport.Text = MultiLang.Text("ClientMainForm.cmdImport.Text");
            this.cmdUpload.Text = MultiLang.Text("ClientMainForm.cmdUpload.Text");
            this.exportPlaylist.Text = MultiLang.Text("ClientMainForm.exportPlaylist.Text");
            this.groupControlFileSystem.Text = MultiLang.Text("ClientMainForm.groupControlFileSystem.Text");
            this.groupControlIS.Text = MultiLang.Text("ClientMainForm.groupControlIS.Text");
            this.groupControlPlaylist.Text = MultiLang.Text("ClientMainForm.groupControlPlaylist.Text");
            this.importPlaylist.Text = MultiLang.Text("ClientMainForm.importPlaylist.Text");
            // groupOptions and btnSettings reuse the language keys of the bar menu items.
            this.groupOptions.Text = MultiLang.Text("ClientMainForm.barMenuOptions.Caption");
            this.btnSettings.Text = MultiLang.Text("ClientMainForm.barMenuSettings.Caption");
            this.lblCaption.Text = MultiLang.Text("CCT.PreRecordedAudioLabelCaption");
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Delegates to the control. Called by the Close button, by FormClosing and before the
        /// settings dialog opens. The Close button path saves twice, because Close also raises
        /// FormClosing.
        /// </summary>
        private void Save()
        {
            preAudioClientCtrl.Save();
        }

        private void cmdClose_Click(object sender, EventArgs e)
        {
            Save();

            // Close this form
            this.Close();
        }

        /// <summary>
        /// Lets the user pick several .wav, .g722 or .g722e files and passes every chosen path to
        /// the control's ImportFiles.
        /// </summary>
        private void Import()
        {
            // Import WAV file in Library
            openFileDialog.Filter = "Wav and Lanbevel files (*.wav,*.g722, *.g722e )|*.wav;*.g722;*.g722e";
            openFileDialog.Multiselect = true;
            // Clearing FileName stops the designer's "openFileDialog1" text from showing as a
            // preset name.
            openFileDialog.FileName = string.Empty;

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                preAudioClientCtrl.ImportFiles(openFileDialog.FileNames, true, true, true);
            }
        }

        /// <summary>
        /// Uses the control's own Import rather than this form's Import method.
        /// </summary>
        private void cmdImport_Click(object sender, EventArgs e)
        {
            preAudioClientCtrl.Import();
        }

        private void cmdExport_Click(object sender, EventArgs e)
        {
            preAudioClientCtrl.Export();
        }

        private byte[] ConvertToG722(byte[] data)
        {
            return data;
        }


        #endregion

        #region Controls EventHandlers

        /// <summary>
        /// Enables skinning on forms and registers the assembly that holds LanbevelBlack with the
        /// skin manager, so skins from that assembly can be applied.
        /// </summary>
        private void ClientMainForm_Load(object sender, EventArgs e)
        {
            SkinManager.EnableFormSkins();
            SkinManager.Default.RegisterAssembly(typeof(LanbevelBlack).Assembly);
        }

        private void ClientMainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            Logger.Debug("PreAudioClient :: FormClosing()");
            Save();
        }

        /// <summary>
        /// The whole form is disabled until the handler ends. A null playlist from the control
        /// means there is nothing to download, and the user sees a translated error message.
        /// </summary>
        private void cmdDownload_Click(object sender, EventArgs e)
        {
            this.Enabled = false;
            try
            {
                var dlPlaylist = preAudioClientCtrl.GetDownloadPlaylist();

                if (dlPlaylist != null)
                {
                    bool isConnected = false;
                    using (ProgressDialog pd = new ProgressDialog())
                    {
                        // Connect(false) runs as the dialog's background action. isConnected is
                        // captured by the closure and read only after ShowDialog returns.
                        pd.BackgroundAction = new Action(() =>
                        {
                            isConnected = _isPreAudioClient.Connect.Connect(false);
                        });
                        pd.ShowDialog(this);
                    }

                    // If the connection fails, nothing more is shown and the device is not
                    // disconnected.
                    if (isConnected)
                    {

                        // IS specific. (Job of FormISConnect)
                        var frm = new XtraFormISPreAudioClient(_isPreAudioClient, AudioAction.Download);

                        // Filtered playlist
                        frm.Playlist = dlPlaylist;

                        // This dialog is modal, so Disconnect runs only after the user closes it.
                        frm.ShowDialog();

                        _isPreAudioClient.Connect.Disconnect();
                    }

                }
                else
                {
                    XtraMessageBox.Show(MultiLang.Text("ClientMainForm.Download.Error.Text"), "Download", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                // Any exception from getting the playlist, connecting or the transfer form is
                // logged and shown as a generic message.
                Logger.Error("PreAudioClient :: cmdDownload_Click()", ex);
                XtraMessageBox.Show("Download Error!", "Download", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Reached on success and after a caught exception alike, so the form is always
            // re-enabled.
            this.Enabled = true;
        }

        /// <summary>
        /// Same connect-then-modal pattern as download, but with no try/catch and no form
        /// disabling.
        /// </summary>
        private void cmdUpload_Click(object sender, EventArgs e)
        {
            bool isConnected = false;
            using (ProgressDialog pd = new ProgressDialog())
            {
                pd.BackgroundAction = new Action(() =>
                {
                    isConnected = _isPreAudioClient.Connect.Connect(false);
                });
                pd.ShowDialog(this);
            }

            if (isConnected)
            {
                XtraFormISPreAudioClient frm = new XtraFormISPreAudioClient(_isPreAudioClient, AudioAction.Upload);

                frm.ShowDialog();

                // Add uploaded playlist(s) to main PreaudioClient playlist.
                if (frm.UploadedPlaylists != null)
                {
                    // Each playlist read from the device is merged into the control's playlists. A
                    // null list means nothing is merged.
                    foreach (DLPlaylist d in frm.UploadedPlaylists)
                    {
                        preAudioClientCtrl.ImportPlaylist(d);
                    }
                }

                _isPreAudioClient.Connect.Disconnect();

            }
        }

        /// <summary>
        /// Connects, opens the transfer form in erase mode and disconnects after it closes. Nothing
        /// here changes the local playlists.
        /// </summary>
        private void cmdErase_Click(object sender, EventArgs e)
        {
            bool isConnected = false;
            using (ProgressDialog pd = new ProgressDialog())
            {
                pd.BackgroundAction = new Action(() =>
                {
                    isConnected = _isPreAudioClient.Connect.Connect(false);
                });
                pd.ShowDialog(this);
            }

            if (isConnected)
            {
                XtraFormISPreAudioClient frm = new XtraFormISPreAudioClient(_isPreAudioClient , AudioAction.Erase);

                frm.ShowDialog();

                _isPreAudioClient.Connect.Disconnect();
            }
        }

        /// <summary>
        /// Raised by the control, so the Download button follows the control's own check on whether
        /// a download is possible.
        /// </summary>
        private void preAudioClientCtrl_OnEnableDownload(object sender, bool canDownload)
        {
            this.cmdDownload.Enabled = canDownload;
        }

        /// <summary>
        /// Pending changes are saved with the old configuration before the dialog can replace it.
        /// The old library root is captured first so it can be compared afterward.
        /// </summary>
        private void barMenuSettings_ItemClick(object sender, ItemClickEventArgs e)
        {
            SettingsDlg dlg = new SettingsDlg(_preAudioConfig);
            string oldLibRootPath = _preAudioConfig.LibRootPath;

            Save();

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // Apply new PreAudioConfiguration.
                _preAudioConfig = dlg.PreAudioConfig;
                // Writes the new configuration to file before the control is re-initialized.
                _preAudioConfig.Save(); // Store new configuration to file.

                // Espacially important when LibRootPath changes.
                bool doForceReload = !oldLibRootPath.Equals(_preAudioConfig.LibRootPath);

                // doForceReload uses a case-sensitive ordinal comparison. For example, "C:\Lib"
                // changed to "D:\Lib" gives true and the library is reloaded. An unchanged path
                // gives false, so the control is re-initialized without a reload. "C:\lib" against
                // "C:\Lib" also counts as a change.
                preAudioClientCtrl.Init(_preAudioConfig, doForceReload);
            }
        }

        private void importPlaylist_Click(object sender, EventArgs e)
        {
            preAudioClientCtrl.ImportPlaylistFromFile();
        }

        private void exportPlaylist_Click(object sender, EventArgs e)
        {
            preAudioClientCtrl.ExportSelectedPlaylist();
        }

        /// <summary>
        /// Needed to do the redraw of the Grid controls correctly.
        /// Item being last in []s was not redrawn correctly and made the user 
        /// think that the item was completly downloaded.
        /// </summary>
        private void ClientMainForm_Shown(object sender, EventArgs e)
        {
            // Workaround for DevExpress Bug? 
            preAudioClientCtrl.Refresh();
        }

        private void btnSettings_Click(object sender, EventArgs e)
        {
            // The null ItemClickEventArgs is harmless because barMenuSettings_ItemClick never
            // reads it.
            barMenuSettings_ItemClick(sender, null);
        }
        #endregion
    }
}
