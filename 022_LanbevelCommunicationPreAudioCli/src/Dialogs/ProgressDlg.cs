using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Lanbevel.Communication.PreAudioClient.Controls;

namespace Lanbevel.Communication.PreAudioClient.Dialogs
{
    public partial class ProgressDlg : XtraForm
    {
        private BackgroundWorker backgroundActionWorker;

        /// <summary>
        /// Raised only by the Cancel button; stopping the work is up to the subscribers.
        /// </summary>
        public event EventHandler OnProcessCancel;
        private bool _isRunning;
        private bool _isVisible;
        private readonly IParentControl _parent;

        /// <summary>
        /// Subscribes to the parent's progress event until the dialog closes.
        /// </summary>
        public ProgressDlg(int maximum, IParentControl parent)
        {
            InitializeComponent();

            backgroundActionWorker = new BackgroundWorker();
            backgroundActionWorker.DoWork += backgroundActionWorker_DoWork;
            backgroundActionWorker.RunWorkerCompleted += backgroundActionWorker_RunWorkerCompleted;

            labMessage.Text = string.Empty;
            InitProgressBar();
            SetProgessMaximum(maximum);

            _parent = parent;
            parent.OnSetProcessPosition += parent_OnSetProcessPosition;
        }

        /// <summary>
        /// A closed dialog no longer follows the parent's progress: the later progress of another
        /// dialog of the parent (the import's dialog runs on a thread of its own) would otherwise be
        /// marshalled to this one's destroyed window, which Mono refuses.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _parent.OnSetProcessPosition -= parent_OnSetProcessPosition;
            base.OnFormClosed(e);
        }

        /// <summary>
        /// When set, the action runs on a worker thread once the form is first shown, and the form
        /// closes when it returns.
        /// </summary>
        public System.Action BackgroundAction { get; set; }

        /// <summary>
        /// The exception the background action threw, or null when it returned normally.
        /// </summary>
        public Exception Error { get; private set; }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (BackgroundAction != null)
            {
                backgroundActionWorker.RunWorkerAsync();
            }
        }

        private void backgroundActionWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (BackgroundAction != null)
            {
                BackgroundAction();
            }
        }

        private void backgroundActionWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread, because RunWorkerAsync was called from it in OnShown.
            Error = e.Error;
            Close();
        }

        private delegate void SetVisibleDelegate(bool visible);

        public void Hide()
        {
            SetVisible(false);
        }

        /// <summary>
        /// The form shows only when visible is requested and a progress event has arrived, so a
        /// hidden dialog stays hidden as updates come in.
        /// </summary>
        private void SetVisible(bool visible)
        {
            //Invoke by another thread?
            if (this.InvokeRequired)
            {
                this.Invoke(new SetVisibleDelegate(SetVisible), new object[] {visible});
                return;
            }

            _isVisible = visible;
            this.Visible = _isVisible && _isRunning;
        }

        private delegate void OnSetProcessPositionDelegate(object sender, int position, bool finished, string message);

        private void parent_OnSetProcessPosition(object sender, int position, bool finished, string message)
        {
            //Invoke by another thread?
            if (this.InvokeRequired)
            {
                this.Invoke(new OnSetProcessPositionDelegate(parent_OnSetProcessPosition), new object[] {sender, position, finished, message});
                return;
            }

            //Progress is a dialog that perfoms also actions in the background? Then
            //it is this dialog that creates the first onseprocessposition event, so it
            //is not at the end of the methods that closes the form we have to check if the
            //form is finished, thus we are relying on the event the back ground tasks trigger in 
            //its finished method.
            if (BackgroundAction == null && finished)
            {
                // Without a background action, the parent's finished event is the only thing that
                // closes the dialog.
                this.Close();
                _isRunning = false;
                return;
            }
            // Set on every non-final update, so the first progress event makes SetVisible able to
            // show the form.
            _isRunning = true;
            labMessage.Text = message;
            SetProgessBarPosition(position);
        }

        private delegate void SetProgessBarPositionDelegate(int position);

        private void SetProgessBarPosition(int position)
        {
            //Invoke by another thread?
            if (this.InvokeRequired)
            {
                this.Invoke(new SetProgessBarPositionDelegate(SetProgessBarPosition), new object[] {position});
                return;
            }

            progressBarControl.Position = position;
        }

        private void InitProgressBar()
        {
            progressBarControl.Properties.ProgressViewStyle = DevExpress.XtraEditors.Controls.ProgressViewStyle.Solid;
            progressBarControl.Properties.PercentView = true;
            progressBarControl.Properties.ShowTitle = true;
        }

        /// <summary>
        /// Positions from the parent must lie in 0..maximum.
        /// </summary>
        private void SetProgessMaximum(int maximum)
        {
            progressBarControl.Properties.Minimum = 0;
            progressBarControl.Properties.Maximum = maximum;
        }

        private void cmdCancel_Click(object sender, EventArgs e)
        {
            FireOnProcessCancel();
            //Does not have a background worker, then the form will not close, then close this
            if (BackgroundAction == null)
                this.Close();
        }

        private void FireOnProcessCancel()
        {
            if (OnProcessCancel != null)
                OnProcessCancel(this, new EventArgs());
        }
    }
}
