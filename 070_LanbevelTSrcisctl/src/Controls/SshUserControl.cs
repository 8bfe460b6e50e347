/*
 * Base for WPF controls that poll a remote Linux host over the shared SSH connection. A
 * DispatcherTimer, started in OnInitialized, calls queryTimer_Tick. That forwards to the
 * overridable Tick only while connected, on a listed platform and, unless tickWhenNotVisible is
 * set, while the control is on screen. A main-window connection change sets Visibility, calls
 * ResetGui and runs one immediate poll. Static helpers trim text, show file dialogs and test
 * on-screen visibility.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Lanbevel.TS.rcis_ctl.Linux;
using Lanbevel.Support.Logging;

namespace Lanbevel.TS.rcis_ctl.Controls
{
    public abstract class SshUserControl : UserControl, IDisposable
    {
        /// <summary>
        /// Reads and writes the timer's own interval directly; it is 500 ms unless a subclass
        /// changes it.
        /// </summary>
        public TimeSpan tickInterval { set { queryTimer.Interval = value; } get { return queryTimer.Interval; } }
        public bool tickWhenNotVisible;
        /// <summary>
        /// Null, or a list without the current platform, keeps the control collapsed and stops
        /// every poll.
        /// </summary>
        public List<LinuxPlatform> visibleOnPlatform;

        private DispatcherTimer queryTimer = new DispatcherTimer {
            Interval = TimeSpan.FromMilliseconds(500),
        };

        public SshUserControl() { }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            queryTimer.Tick += queryTimer_Tick;
            queryTimer.IsEnabled = true;

            // Designer mode is skipped because it has no MainWindow or SSH connection; any failure
            // is logged rather than thrown out of initialization.
            try {
                if (!DesignerProperties.GetIsInDesignMode(this)) {
                    (Application.Current.MainWindow as MainWindow).ConnectionChanged += Window_ConnectionChanged;
                    // Polls once right away instead of waiting a full interval.
                    queryTimer_Tick(this, null);
                }
            } catch (Exception ex) {
                Log.Exception(this, ex);
            }
        }

        private void Window_ConnectionChanged()
        {
            if (visibleOnPlatform == null || !visibleOnPlatform.Contains(SshConnection.Instance.Platform)) {
                Visibility = Visibility.Collapsed;
            } else {
                Visibility = Visibility.Visible;
            }
            ResetGui();
            queryTimer_Tick(this, null);
        }

        public virtual void ResetGui() { }

        void queryTimer_Tick(object sender, EventArgs e)
        {
            try {
                // IsEnabled turns false after Dispose, so a tick that is already queued does
                // nothing.
                if (SshConnection.Instance.isConnected &&
                    queryTimer.IsEnabled &&
                    (visibleOnPlatform != null && visibleOnPlatform.Contains(SshConnection.Instance.Platform))) {

                    // IsUserVisible throws when the control has no FrameworkElement parent; the
                    // catch below logs it.
                    if (IsUserVisible(this) || tickWhenNotVisible) {
                        Tick();
                    }
                }
            } catch (Exception ex) {
                Log.Exception(this, ex);
            }
        }

        public virtual void Tick()
        {
        }

        public void SetIsEnabled(Control control, bool isEnabled)
        {
            // Dispatcher.Invoke lets callers on worker threads change a control's enabled state.
            Dispatcher.Invoke(() => control.IsEnabled = isEnabled);
        }

        /// <summary>
        /// Keeps at most the last length characters, then drops the partial first line. Example
        /// with CRLF newlines: "ab\r\ncd\r\nef" (10 chars) and length 6 give start 4, the next
        /// newline at 6, and the result "ef". With no newline after start, the raw tail is
        /// returned.
        /// </summary>
        public static string TrimTextBoxText(string text, int length)
        {
            if (text.Length < length)
                return text;

            int start = text.Length - length;
            int newLineIndex = text.IndexOf(Environment.NewLine, start);
            if (newLineIndex < 0)
                return text.Substring(start);

            return text.Substring(newLineIndex + Environment.NewLine.Length);
        }

        public static string AskForSaveFileName(string fileNameExtension, string fileNameProposal, string timestamp = "")
        {
            if (string.IsNullOrEmpty(timestamp))
                timestamp = LinuxHelper.CreateTimeStampIso8601();

            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            saveFileDialog.Filter = string.Format("{0} file (*.{0})|*.{0}", fileNameExtension);
            // Proposal "report", extension "log" and timestamp "T" give "T_report.log". A proposal
            // that already has a dot, such as "a.txt", gives "T_a.txt" without the extension.
            string fileNameformatstring = "{0}_{1}.{2}";
            if(fileNameProposal.Contains("."))
            {
                   fileNameformatstring = "{0}_{1}";
            }
            saveFileDialog.FileName = string.Format(fileNameformatstring, timestamp, fileNameProposal, fileNameExtension);
            
            if (saveFileDialog.ShowDialog() == true) {
                return saveFileDialog.FileName;
            }
            // An empty string means the user cancelled.
            return string.Empty;

        }

        public static string AskForOpenFileName(string filterExtension)
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Filter = string.Format("{0} file (*.{0})|*.{0}", filterExtension);
            if (openFileDialog.ShowDialog() == true) {
                return openFileDialog.FileName;
            }

            return string.Empty;
        }

        // http://stackoverflow.com/a/937558

        public static bool IsUserVisible(UIElement element)
        {
            if (!element.IsVisible)
                return false;
            
            var container = VisualTreeHelper.GetParent(element) as FrameworkElement;
            if (container == null) throw new ArgumentNullException("container");

            // Maps the element's own rectangle into the parent's coordinates; any overlap with the
            // parent's area, even partial, counts as visible.
            Rect bounds = element.TransformToAncestor(container).TransformBounds(new Rect(0.0, 0.0, element.RenderSize.Width, element.RenderSize.Height));
            Rect rect = new Rect(0.0, 0.0, container.ActualWidth, container.ActualHeight);
            return rect.IntersectsWith(bounds);
        }

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Only stops the timer; later calls do nothing because disposedValue is already set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue) {
                if (disposing) {
                    queryTimer.IsEnabled = false;
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
