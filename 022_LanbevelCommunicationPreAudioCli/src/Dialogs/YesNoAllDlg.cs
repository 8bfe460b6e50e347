/*
 * Builds a fixed-size dialog with the message filling the form above a right-to-left row of No,
 * Yes and, when asked for, the apply-to-all check box. The caller reads the answer from
 * DialogResult, which the buttons set, and calls IsApplyAllChecked after the dialog closes.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.PreAudioClient.Dialogs
{
    /// <summary>
    /// Asks yes or no about one file; with showApply an "apply to all" box lets the answer stand for
    /// the following files too.
    /// </summary>
    public class YesNoAllDlg : XtraForm
    {
        readonly CheckEdit checkApplyAll = new CheckEdit();

        public YesNoAllDlg(string message, bool showApply)
        {
            var panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            var cmdNo = new SimpleButton { Text = MultiLang.Text("YesNoAllDlg.cmdNo.Text"), DialogResult = DialogResult.No };
            var cmdYes = new SimpleButton { Text = MultiLang.Text("YesNoAllDlg.cmdYes.Text"), DialogResult = DialogResult.Yes };
            checkApplyAll.Text = MultiLang.Text("YesNoAllDlg.checkApplyAll.Text");
            checkApplyAll.Visible = showApply;
            // With RightToLeft flow the first control added sits at the right edge, so No ends up
            // rightmost and the check box leftmost.
            panel.Controls.AddRange(new Control[] { cmdNo, cmdYes, checkApplyAll });
            Controls.Add(new LabelControl { Text = message, Dock = DockStyle.Fill });
            Controls.Add(panel);
            // Enter answers Yes and Escape answers No.
            AcceptButton = cmdYes;
            CancelButton = cmdNo;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
        }

        public bool IsApplyAllChecked()
        {
            return checkApplyAll.Checked;
        }
    }
}
