/*
 * Shows one playlist row of DSPreAudio. LoadData keeps the row, puts its name in the text box and
 * calls RefreshData. RefreshData first saves pending edits, then binds the grid to the row's
 * LinkList and raises the playlist's status. Each finished cell edit posts another RefreshData, so
 * sizes and link statuses are recomputed after every change. The name reaches the row only in
 * Save. A link name edit reaches the library only through OnLinkNameChanged, because the
 * playlist's Save writes back just Enabled, ID, Client and DestQuality.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Lanbevel.Communication.PreAudioClient.Data;
using Lanbevel.Communication.PreAudioClient.Support;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.PreAudioClient.Controls
{
    /// <summary>
    /// The links of one playlist: its name above a grid of the linked library files, where each
    /// link's Enabled, ID, Client, DestQuality and link name are edited.
    /// </summary>
    public class LinklistGridCtrl : XtraUserControl
    {
        public delegate void LinkNameChangedHandler(object sender, Guid fileKey, string newLinkName);
        public event LinkNameChangedHandler OnLinkNameChanged;

        public delegate void PlaylistStatusChangedHandler(object sender, Guid playlistKey, PlaylistStatus status);
        public event PlaylistStatusChangedHandler OnPlaylistStatusChanged;

        public event EventHandler OnPlaylistNameChanged;

        internal IParentControl ParentControl { get; set; }

        DSPreAudio.PreAudioPlaylistRow _playlist;
        readonly TextEdit textName = new TextEdit();
        readonly GridControl gridLinks = new GridControl();
        readonly GridView gridViewLinks = new GridView();

        public LinklistGridCtrl()
        {
            gridLinks.MainView = gridViewLinks;
            gridLinks.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { gridViewLinks });
            gridViewLinks.GridControl = gridLinks;
            // The array order is the column order. DestSize and LinkStatus are computed by the
            // playlist's Details, so they stay read-only.
            var fields = new[] { "LinkName", "Enabled", "ID", "Client", "DestQuality", "DestSize", "LinkStatus" };
            for (int i = 0; i < fields.Length; i++)
            {
                var field = fields[i];
                // Caption keys have the form "LinklistGridCtrl.colEnabled.Caption".
                var column = new GridColumn { FieldName = field, Caption = MultiLang.Text("LinklistGridCtrl.col" + field + ".Caption"), Name = "col" + field };
                column.OptionsColumn.AllowEdit = field != "DestSize" && field != "LinkStatus";
                gridViewLinks.Columns.Add(column);
                column.VisibleIndex = i;
            }
            gridViewLinks.CellValueChanged += gridViewLinks_CellValueChanged;
            // Fires when the name box loses focus, but the text is written to the row only by
            // Save.
            textName.Leave += (sender, e) => OnPlaylistNameChanged?.Invoke(this, EventArgs.Empty);
            gridLinks.Dock = DockStyle.Fill;
            textName.Dock = DockStyle.Top;
            // The Fill grid is added before the Top text box, so the text box docks first and the
            // grid takes the space left.
            Controls.Add(gridLinks);
            Controls.Add(textName);
        }

        public void LoadData(DSPreAudio.PreAudioPlaylistRow playlist)
        {
            _playlist = playlist;
            // A null playlist clears the name box, and RefreshData then does nothing.
            textName.Text = playlist?.Name ?? string.Empty;
            RefreshData();
        }

        /// <summary>Saves the edits, then shows the playlist's links anew with their sizes and status.</summary>
        public void RefreshData()
        {
            if (_playlist == null)
                return;
            Save();
            // Reading Details fills DestSize and LinkStatus in the cached link list before the
            // grid is bound to that list.
            var status = _playlist.Details.Status;
            gridLinks.DataSource = _playlist.LinkList;
            OnPlaylistStatusChanged?.Invoke(this, _playlist.Key, status);
        }

        /// <summary>Writes the name and the edited links into the playlist.</summary>
        public void Save()
        {
            // A playlist removed from its table is Detached, and its edits are then not written.
            if (_playlist == null || _playlist.RowState == System.Data.DataRowState.Detached)
                return;
            // Commits the value still in an open cell editor into the link list, so that the
            // playlist's Save sees it.
            gridViewLinks.CloseEditor();
            _playlist.Name = textName.Text;
            _playlist.Save();
        }

        public DSPreAudio.PreAudioPlaylistRow GetPlaylist()
        {
            // Null when nothing is loaded or the loaded playlist has been removed from its table.
            return _playlist?.RowState == System.Data.DataRowState.Detached ? null : _playlist;
        }

        public void SaveLayout(string toFile)
        {
            gridViewLinks.SaveLayoutToXml(toFile);
        }

        public void RestoreLayoutFromFile(string fromFile)
        {
            // A missing layout file leaves the current layout as it is.
            if (File.Exists(fromFile))
                gridViewLinks.RestoreLayoutFromXml(fromFile);
        }

        private void gridViewLinks_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (e.Column.FieldName == "LinkName")
            {
                var row = gridViewLinks.GetDataRow(e.RowHandle);
                // Sends the library file's key, not the link's. The link name shown in every link
                // row is the file's LinkName, so it is shared by all links to that file.
                OnLinkNameChanged?.Invoke(this, (Guid)row["PreAudioLibraryKey"], e.Value?.ToString() ?? string.Empty);
            }
            // Posted through BeginInvoke so the refresh, which rebinds the grid, runs after this
            // edit event has returned.
            BeginInvoke(new Action(RefreshData));
        }
    }
}
