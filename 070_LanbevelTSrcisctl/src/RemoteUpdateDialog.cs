using System;
using System.Windows;
using MahApps.Metro.Controls.Dialogs;

namespace Lanbevel.TS.rcis_ctl
{
    /// <summary>
    /// Shows what an update or installation on the host writes while it runs; Cancel asks the
    /// owner to cancel it.
    /// </summary>
    public partial class RemoteUpdateDialog : CustomDialog
    {
        /// <summary>
        /// Raised when Cancel is pressed; the owner cancels the running operation and hides the
        /// dialog when the operation has ended.
        /// </summary>
        public event EventHandler CloseRequested;

        public RemoteUpdateDialog()
        {
            this.InitializeComponent();
        }

        public void SetTitle(string title)
        {
            this.Dispatcher.Invoke(() => this.Title = title);
        }

        /// <summary>
        /// Can be called from any thread.
        /// </summary>
        public void AppendText(string text)
        {
            this.Dispatcher.Invoke(() =>
            {
                this.PART_Log.AppendText(text);
                this.PART_Log.ScrollToEnd();
            });
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.CloseRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
