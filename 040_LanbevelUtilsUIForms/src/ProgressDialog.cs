/*
 * Shows a borderless marquee dialog while BackgroundAction runs on a BackgroundWorker thread, then
 * closes itself. Work starts only once the form is shown. When the worker completes, any exception
 * from the action is kept in Error and marks the dialog as aborted, so callers can check
 * DialogResult or Error after ShowDialog returns.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Skins;
using DevExpress.LookAndFeel;
using DevExpress.UserSkins;
using DevExpress.XtraEditors;

namespace Lanbevel.Utils.UI.Forms
{
    public partial class ProgressDialog : XtraForm
    {
        #region Properties

        /// <summary>
        /// Gets/sets the background action to perform during the progress dialog.
        /// </summary>
        public Action BackgroundAction { get; set; }

        /// <summary>
        /// Gets the exception thrown by the background action, or null if it completed normally.
        /// </summary>
        public Exception Error { get; private set; }

        #endregion

        #region Constructor

        public ProgressDialog()
        {
            // Skins are enabled and the assembly holding LanbevelBlack is registered before
            // InitializeComponent, which sets LookAndFeel.SkinName to a custom skin name.
            SkinManager.EnableFormSkins();
            SkinManager.Default.RegisterAssembly(typeof(LanbevelBlack).Assembly);

            InitializeComponent();
        }

        #endregion

        #region Events

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Starting the worker here rather than in the constructor keeps the action from
            // running before the dialog is on screen.
            backgroundActionWorker.RunWorkerAsync();
        }

        private void BackgroundActionWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // With no action set, the worker finishes at once with no error and the dialog closes
            // immediately.
            if (BackgroundAction != null)
                BackgroundAction();
        }

        private void BackgroundActionWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // BackgroundWorker catches an exception thrown in DoWork and delivers it here as
            // e.Error; on success Error becomes null and DialogResult is left unchanged.
            Error = e.Error;
            if (e.Error != null)
                this.DialogResult = DialogResult.Abort;
            this.Close();
        }

        #endregion
    }
}
