/*
 * Runs one pre-audio transfer at a time with the connected intercom server from a form. Loading
 * asks the firmware download message group for the server's storage data. The download-data event
 * fills the list with the cards that have pre-audio blocks and notes the CPU card's version, and
 * the finished event then enables Start. Start either builds one audio-block firmware file per
 * playlist block for the firmware download, or hands one upload or erase request for the card to
 * ISAudioDataUpload. Progress, failure and finish events come back through handlers that marshal
 * onto the UI thread, and Finish enables the controls again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common.Cct.Download;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.MultiLanguage;
using Lanbevel.PreAudioClient.Support;
using log4net;

namespace Lanbevel.Communication.PreAudioClient
{
    /// <summary>
    /// Transfers pre-audio data with the connected intercom server: it reads the server's cards and
    /// lists those with pre-audio blocks; Start then downloads Playlist to the picked card (the
    /// firmware download add-in, audio blocks), uploads the card's playlist (UploadedPlaylists) or
    /// erases the card.
    /// </summary>
    public class XtraFormISPreAudioClient : XtraForm
    {
        static readonly ILog Logger = LogManager.GetLogger("Communication");

        readonly ISPreAudioClient _client;
        readonly AudioAction _action;
        /// <summary>
        /// Items are StorageCardData objects from the server's storage data; the Format handler
        /// below decides the text shown for each.
        /// </summary>
        readonly ListBox listCards = new ListBox { Dock = DockStyle.Fill, FormattingEnabled = true };
        readonly ProgressBar progress = new ProgressBar { Dock = DockStyle.Bottom };
        readonly LabelControl labState = new LabelControl { Dock = DockStyle.Bottom };
        readonly SimpleButton cmdStart = new SimpleButton { Enabled = false };
        IISFirmwareDLMsgs _firmwareDL;
        ISAudioDataUpload _audioUpload;
        IISNr _isNr;
        /// <summary>
        /// The CPU card's version, set while the cards are read and passed with every transfer
        /// request; null when no CPU card was reported.
        /// </summary>
        IVersionInfo _isVersion;
        /// <summary>
        /// False while the cards are being read and after Finish, true from Start until Finish;
        /// firmwareDL_OnFinished uses it to tell the two apart, and closing cancels only while it
        /// is set.
        /// </summary>
        bool _running;
        /// <summary>
        /// Cleared at each Start and read once, when the download's finished event arrives.
        /// </summary>
        bool _cardFailed;

        public XtraFormISPreAudioClient(ISPreAudioClient client, AudioAction action)
        {
            _client = client;
            _action = action;
            // The title key ends with the action's name, so each action has its own translated
            // title.
            Text = MultiLang.Text("XtraFormISPreAudioClient.Text." + action);
            cmdStart.Text = MultiLang.Text("XtraFormISPreAudioClient.cmdStart.Text");
            var cmdClose = new SimpleButton { Text = MultiLang.Text("XtraFormISPreAudioClient.cmdClose.Text"), DialogResult = DialogResult.Cancel };
            var panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            panel.Controls.AddRange(new Control[] { cmdClose, cmdStart });
            Controls.AddRange(new Control[] { listCards, labState, progress, panel });
            CancelButton = cmdClose;
            listCards.Format += (sender, e) =>
            {
                var card = (StorageCardData)e.ListItem;
                // Shows the card tag's Cards name, the address and the block count in parentheses;
                // a card with 12 blocks ends with "(12)".
                e.Value = string.Format("{0} {1} ({2})", (Cards)card.Tag, card.Address, card.PreAudioBlocks);
            };
            cmdStart.Click += cmdStart_Click;
        }

        /// <summary>The playlist to download.</summary>
        public DLPlaylist Playlist { get; set; }

        /// <summary>The playlists read from the card by an upload; null until one has finished.</summary>
        public List<DLPlaylist> UploadedPlaylists { get; private set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The connected server's number is read once here and used for reading the cards and
            // for every transfer the form starts.
            _isNr = (IISNr)_client.MessageLayer.ConnectedISNumber.Clone();
            _firmwareDL = (IISFirmwareDLMsgs)_client.MessageLayer.GetMessageGroup(typeof(IISFirmwareDLMsgs));
            _audioUpload = new ISAudioDataUpload { MessageLayer = (IMessageLayerEx)_client.MessageLayer };
            // Handlers are attached before the request at the end of OnLoad, so the reply events
            // find them in place.
            _firmwareDL.OnDownloadData += firmwareDL_OnDownloadData;
            _firmwareDL.OnFinished += firmwareDL_OnFinished;
            _firmwareDL.OnCardProgress += OnCardProgress;
            _firmwareDL.OnCardFailure += firmwareDL_OnCardFailure;
            _firmwareDL.OnCardFinished += firmwareDL_OnCardFinished;
            _audioUpload.OnCardProgress += OnCardProgress;
            _audioUpload.OnUploadFinished += audioUpload_OnUploadFinished;
            _audioUpload.OnEraseFinished += audioUpload_OnEraseFinished;
            _audioUpload.OnAudioDataUploadError += OnAudioDataError;
            _audioUpload.OnAudioDataEraseError += OnAudioDataError;
            SetState(MultiLang.Text("XtraFormISPreAudioClient.State.ReadCards"));
            // Starts reading the cards; the reply arrives through firmwareDL_OnDownloadData and
            // then firmwareDL_OnFinished.
            _firmwareDL.GetDownloadData(new List<IISPasswd> { new ISAndPassword(_isNr) }, false, false);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Both transfer kinds are cancelled, as the form does not keep which of them is
            // running.
            if (_running)
            {
                _firmwareDL.Cancel();
                _audioUpload.Cancel();
            }
            _firmwareDL.OnDownloadData -= firmwareDL_OnDownloadData;
            _firmwareDL.OnFinished -= firmwareDL_OnFinished;
            _firmwareDL.OnCardProgress -= OnCardProgress;
            _firmwareDL.OnCardFailure -= firmwareDL_OnCardFailure;
            _firmwareDL.OnCardFinished -= firmwareDL_OnCardFinished;
            base.OnFormClosed(e);
        }

        private void firmwareDL_OnDownloadData(IISNr isNr, StorageDownloadData storage)
        {
            // Invoke waits until the list is filled on the UI thread, so the items are there
            // before this handler returns.
            Invoke(new Action(() =>
            {
                // the download class of a card download is that of its server (its CPU card)
                _isVersion = storage.Cards.Where(c => c.Tag == (byte)Cards.CPUCard).Select(c => c.MajorSVOld).FirstOrDefault();
                // Cards without pre-audio blocks are left out; an empty list keeps Start disabled.
                foreach (var card in storage.Cards.Where(c => c.PreAudioBlocks > 0))
                    listCards.Items.Add(card);
                if (listCards.Items.Count > 0)
                    listCards.SelectedIndex = 0;
            }));
        }

        /// <summary>Ends reading the cards as well as a download.</summary>
        private void firmwareDL_OnFinished(bool successful)
        {
            if (_running)
                Finish(successful && !_cardFailed);
            else
                BeginInvoke(new Action(() =>
                {
                    // Start needs at least one card, and for a download also a Playlist already
                    // set; an upload or erase needs only a card.
                    cmdStart.Enabled = listCards.Items.Count > 0 && (_action != AudioAction.Download || Playlist != null);
                    SetState(MultiLang.Text(listCards.Items.Count > 0 ? "XtraFormISPreAudioClient.State.Ready" : "XtraFormISPreAudioClient.State.NoCard"));
                }));
        }

        private void cmdStart_Click(object sender, EventArgs e)
        {
            var card = (StorageCardData)listCards.SelectedItem;
            // With no card selected the click does nothing and the controls stay as they were.
            if (card == null)
                return;
            // The controls stay disabled until Finish, so a second transfer cannot start
            // meanwhile.
            cmdStart.Enabled = false;
            listCards.Enabled = false;
            _running = true;
            _cardFailed = false;
            progress.Value = 0;
            SetState(MultiLang.Text("XtraFormISPreAudioClient.State.Running"));
            try
            {
                var isPasswd = new ISAndPassword(_isNr);
                if (_action == AudioAction.Download)
                {
                    // A false result throws, and the catch below logs it and shows the failed
                    // state.
                    if (!Playlist.FillDownloadStreams())
                        throw new InvalidOperationException("The playlist's download blocks could not be made.");
                    var files = new FirmwareFiles { TypeOfDownload = DownloadType.Audioblock };
                    // One firmware file per block stream, each given its block index; a playlist
                    // with three streams gives blocks 0, 1 and 2.
                    for (ushort block = 0; block < Playlist.BlockStreams.Count; block++)
                    {
                        var geh = new GEHFile();
                        geh.Load(Playlist.BlockStreams[block]);
                        var file = new FirmwareFile(geh, Playlist.Name, true, false, block);
                        // Each file targets only the picked card, with the server's number and
                        // password and the CPU card's version.
                        file.Data.Add(new FirmwareDLData(isPasswd, (Cards)card.Tag, card.Address, _isVersion));
                        files.Add(file);
                    }
                    _firmwareDL.ExecuteDownload(files);
                }
                else
                {
                    // One request for the picked card carrying its block count; upload and erase
                    // differ only in the call made with it.
                    var data = new PreAudioULDatas { new PreAudioULData(isPasswd, (Cards)card.Tag, card.Address, _isVersion, card.PreAudioBlocks, false) };
                    if (_action == AudioAction.Upload)
                        _audioUpload.ExecuteUpload(data);
                    else
                        _audioUpload.ExecuteErase(data);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("XtraFormISPreAudioClient.cmdStart_Click()", ex);
                // Reached when any call above throws after the controls were disabled, so they are
                // enabled again.
                Finish(false);
            }
        }

        /// <summary>
        /// A card the download failed on (e.g. its block checksum does not match the playlist's after
        /// the download); the download tries it again, and the last outcome counts.
        /// </summary>
        private void firmwareDL_OnCardFailure(IISNr isNr, IAddress address, Cards cardType)
        {
            _cardFailed = true;
        }

        private void firmwareDL_OnCardFinished(IISNr isNr, IAddress address, Cards cardType, bool restartNeeded)
        {
            _cardFailed = false;
        }

        private void OnCardProgress(IISNr isNr, IAddress address, Cards cardType, byte value)
        {
            // The value is clamped to the bar's Maximum, as a ProgressBar throws on a value above
            // it; with the default Maximum of 100 a reported 150 shows as full.
            BeginInvoke(new Action(() => progress.Value = Math.Min((int)value, progress.Maximum)));
        }

        private void OnAudioDataError(IISNr isNr, IAddress cardAddress, ISAudioDataUploadError error)
        {
            // Only logs; the finished event of the transfer still decides the shown result.
            Logger.Error("XtraFormISPreAudioClient: " + error + " at card " + cardAddress);
        }

        /// <summary>Each card's blocks make one playlist, named after the server and the card.</summary>
        private void audioUpload_OnUploadFinished(IList<IAudioUploadResultData> uploadResultDatas, bool upload)
        {
            var playlists = new List<DLPlaylist>();
            // Results of other types are skipped and add no playlist.
            foreach (AudioDataDownloadData result in uploadResultDatas.OfType<AudioDataDownloadData>())
            {
                var playlist = new DLPlaylist(string.Format("IS{0}_{1}", result.IsNr, result.CardAddress), 0);
                // The card's data blocks go into its playlist in the order the result holds them.
                foreach (var block in result.DataBlocks)
                    playlist.AddBlockStream(block.BlockStream);
                playlists.Add(playlist);
            }
            // Set before Finish, so an upload that returned no blocks leaves an empty list rather
            // than null.
            UploadedPlaylists = playlists;
            // Success needs both the upload flag and at least one playlist.
            Finish(upload && playlists.Count > 0);
        }

        private void audioUpload_OnEraseFinished(IList<IAudioDownloadResultData> downloadResultDatas, bool erase)
        {
            Finish(erase);
        }

        private void Finish(bool successful)
        {
            // BeginInvoke lets Finish be called alike from the event handlers and from the click
            // handler.
            BeginInvoke(new Action(() =>
            {
                _running = false;
                listCards.Enabled = true;
                cmdStart.Enabled = true;
                // On failure the bar keeps the last reported progress.
                if (successful)
                    progress.Value = progress.Maximum;
                SetState(MultiLang.Text(successful ? "XtraFormISPreAudioClient.State.Finished" : "XtraFormISPreAudioClient.State.Failed"));
            }));
        }

        private void SetState(string text)
        {
            labState.Text = text;
        }
    }
}
