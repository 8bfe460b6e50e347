using System;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraEditors;

namespace Lanbevel.Utils.UI.Forms
{
    /// <summary>
    /// How the waiting dialog shows that work is going on.
    /// </summary>
    public enum WaitingMode
    {
        Default,
        Indeterminate,
        Marquee,
        LittleWheel
    }

    /// <summary>
    /// A small modeless dialog shown while a longer action runs; its Cancel button reports the user's
    /// wish to stop through OnCancelWaitingDialog, the action itself has to react to it.
    /// </summary>
    public class WaitingDialog : XtraForm
    {
        private readonly MarqueeProgressBarControl progressBar = new MarqueeProgressBarControl();
        private readonly SimpleButton cancelButton = new SimpleButton();

        public event EventHandler OnCancelWaitingDialog;

        public WaitingDialog(WaitingMode mode)
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
            ClientSize = mode == WaitingMode.LittleWheel ? new Size(160, 60) : new Size(260, 60);

            progressBar.SetBounds(10, 8, ClientSize.Width - 20, 18);
            cancelButton.Text = "Cancel";
            cancelButton.SetBounds((ClientSize.Width - 80) / 2, 32, 80, 22);
            cancelButton.Click += (sender, e) => OnCancelWaitingDialog?.Invoke(this, EventArgs.Empty);

            Controls.Add(progressBar);
            Controls.Add(cancelButton);
        }

        /// <summary>
        /// Closes the dialog; Dispose() as Mono ignores Close() of a form while a modal form other than
        /// its parent is the active one (the dialog is mostly shown from a modal dialog).
        /// </summary>
        public new void Close() => Dispose();
    }
}
