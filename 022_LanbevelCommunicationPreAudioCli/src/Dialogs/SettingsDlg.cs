/*
 * Shows the library folder, the overwrite-on-import setting and the WAV-export setting of a
 * PreAudioConfig, and lets the user change them. The values are copied into the controls once in
 * the constructor. They are written back only in the OK button's click handler, so Cancel, Escape
 * or closing the window writes nothing. The caller reads the result through PreAudioConfig.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Lanbevel.Communication.PreAudioClient.Config;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.PreAudioClient.Dialogs
{
    /// <summary>
    /// Edits the client's settings: the library folder, overwriting files on import and exporting
    /// WAV copies with a playlist. OK writes them into the given configuration.
    /// </summary>
    public class SettingsDlg : XtraForm
    {
        readonly TextEdit textLibRootPath = new TextEdit { Dock = DockStyle.Top };
        readonly CheckEdit checkFileOverride = new CheckEdit { Dock = DockStyle.Top };
        readonly CheckEdit checkExportWaveFiles = new CheckEdit { Dock = DockStyle.Top };

        public SettingsDlg(PreAudioConfig config)
        {
            PreAudioConfig = config;
            Text = MultiLang.Text("SettingsDlg.Text");
            textLibRootPath.Text = config.LibRootPath;
            checkFileOverride.Text = MultiLang.Text("SettingsDlg.checkFileOverride.Text");
            checkFileOverride.Checked = config.DoFileOverride;
            checkExportWaveFiles.Text = MultiLang.Text("SettingsDlg.checkExportWaveFiles.Text");
            checkExportWaveFiles.Checked = config.DoExportAdditionalWaveFiles;
            var panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            var cmdCancel = new SimpleButton { Text = MultiLang.Text("SettingsDlg.cmdCancel.Text"), DialogResult = DialogResult.Cancel };
            var cmdOK = new SimpleButton { Text = MultiLang.Text("SettingsDlg.cmdOK.Text"), DialogResult = DialogResult.OK };
            var cmdBrowse = new SimpleButton { Text = MultiLang.Text("SettingsDlg.cmdBrowse.Text") };
            cmdBrowse.Click += (sender, e) =>
            {
                // The folder dialog starts at the path in the text box; cancelling it keeps the
                // text.
                using (var dlg = new FolderBrowserDialog { SelectedPath = textLibRootPath.Text })
                {
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                        textLibRootPath.Text = dlg.SelectedPath;
                }
            };
            cmdOK.Click += (sender, e) =>
            {
                // This handler runs on the click, so the values are written before ShowDialog
                // returns OK.
                PreAudioConfig.LibRootPath = textLibRootPath.Text;
                PreAudioConfig.DoFileOverride = checkFileOverride.Checked;
                PreAudioConfig.DoExportAdditionalWaveFiles = checkExportWaveFiles.Checked;
            };
            // In right-to-left flow, Cancel sits at the right edge, then OK, then Browse.
            panel.Controls.AddRange(new Control[] { cmdCancel, cmdOK, cmdBrowse });
            // Docking runs from the last added control back. So the panel takes the bottom, and
            // the label, path box and two check boxes follow from the top down.
            Controls.AddRange(new Control[] { checkExportWaveFiles, checkFileOverride, textLibRootPath, new LabelControl { Text = MultiLang.Text("SettingsDlg.labLibRootPath.Text"), Dock = DockStyle.Top }, panel });
            // Enter clicks OK, and Escape clicks Cancel.
            AcceptButton = cmdOK;
            CancelButton = cmdCancel;
        }

        public PreAudioConfig PreAudioConfig { get; }
    }
}
