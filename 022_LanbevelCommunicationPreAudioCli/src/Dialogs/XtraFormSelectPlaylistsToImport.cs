/*
 * Lets the user pick a folder, then lists that folder and every folder beneath it that holds a
 * download.pkg file, each checked at first. CheckedNodes then gives the full paths of the checked
 * entries. The OK and Cancel buttons only close the form with their DialogResult, so the caller
 * tells them apart by the result of ShowDialog.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.PreAudioClient.Dialogs
{
    /// <summary>
    /// Picks exported playlists to import: the folders under a chosen folder (and the folder itself)
    /// that hold a playlist package (download.pkg) are listed, the checked ones are returned.
    /// </summary>
    public class XtraFormSelectPlaylistsToImport : XtraForm
    {
        readonly CheckedListBox listPlaylists = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };

        public XtraFormSelectPlaylistsToImport()
        {
            Text = MultiLang.Text("XtraFormSelectPlaylistsToImport.Text");
            var panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            var cmdCancel = new SimpleButton { Text = MultiLang.Text("XtraFormSelectPlaylistsToImport.cmdCancel.Text"), DialogResult = DialogResult.Cancel };
            var cmdOK = new SimpleButton { Text = MultiLang.Text("XtraFormSelectPlaylistsToImport.cmdOK.Text"), DialogResult = DialogResult.OK };
            var cmdBrowse = new SimpleButton { Text = MultiLang.Text("XtraFormSelectPlaylistsToImport.cmdBrowse.Text") };
            cmdBrowse.Click += (sender, e) =>
            {
                using (var dlg = new FolderBrowserDialog())
                {
                    // Cancelling the folder dialog keeps the current list.
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                        ShowPlaylists(dlg.SelectedPath);
                }
            };
            panel.Controls.AddRange(new Control[] { cmdCancel, cmdOK, cmdBrowse });
            Controls.Add(listPlaylists);
            Controls.Add(panel);
            AcceptButton = cmdOK;
            CancelButton = cmdCancel;
        }

        /// <summary>
        /// The items are the folder paths added by ShowPlaylists, so the cast to string holds.
        /// </summary>
        public List<string> CheckedNodes => listPlaylists.CheckedItems.Cast<string>().ToList();

        public void ShowPlaylists(string rootPath)
        {
            // Each call replaces the whole list.
            listPlaylists.Items.Clear();
            // The chosen folder comes first, then all folders under it at any depth.
            foreach (var dir in new[] { rootPath }.Concat(Directory.GetDirectories(rootPath, "*", SearchOption.AllDirectories)))
            {
                // Only folders with a download.pkg file directly inside them are listed, and each
                // is added as checked.
                if (File.Exists(Path.Combine(dir, "download.pkg")))
                    listPlaylists.Items.Add(dir, true);
            }
        }
    }
}
