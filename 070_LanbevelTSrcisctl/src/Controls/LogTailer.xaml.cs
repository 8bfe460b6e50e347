/*
 * Shows the live output of a log on the remote device over SSH, copying it from a shell stream
 * into the text box a piece at a time on each Tick. Setting LogFile stores the target in logFile
 * and closes the current stream. The next Tick then opens a new stream and runs tail, journalctl
 * or watch on that target. ResetGui restores the target from originalLogFileParameter, and may
 * turn a path under /var/log/lanbevel-sis into a journal unit name first. Because Tick rebuilds a
 * closed stream on demand, closing the stream is how every restart of the view happens.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Lanbevel.Support.Logging;
using Lanbevel.TS.rcis_ctl.Debian;
using Lanbevel.TS.rcis_ctl.Linux;
using Renci.SshNet;

namespace Lanbevel.TS.rcis_ctl.Controls
{
    /// <summary>
    /// Interaction logic for LogTailer.xaml
    /// </summary>
    public partial class LogTailer : SshUserControl
    {
        /// <summary>
        /// A change of IsExpanded only re-runs AutoScroll; this class reads the value nowhere else.
        /// </summary>
        public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register("IsExpanded", typeof (bool), typeof(LogTailer), new PropertyMetadata(true, (o, e) => ((LogTailer)o).AutoScroll()));
        /// <summary>
        /// Changing LogFile through the property system calls UpdateVariableLogFile here, and the
        /// setter below calls it again; the second call with the same value leaves
        /// originalLogFileParameter as the first call set it.
        /// </summary>
        public static readonly DependencyProperty LogFileProperty = DependencyProperty.Register("LogFile", typeof(string), typeof(LogTailer), new PropertyMetadata(string.Empty, (o, e) => ((LogTailer)o).UpdateVariableLogFile((string)e.NewValue)));

        /// <summary>
        /// Null means no viewer command is running; Tick creates the stream, and CloseShellStream
        /// resets it so the next Tick reconnects.
        /// </summary>
        public ShellStream shellStream;
        /// <summary>
        /// Once textBox.Text is longer than this, TrimTextBoxText cuts it back to this length.
        /// </summary>
        public int maxLength = 160000;
        /// <summary>
        /// Passed as -n to tail or journalctl, so this many existing lines are shown before new
        /// output follows.
        /// </summary>
        public int numberOfLines = 20;
        private string logFile;
        /// <summary>
        /// Reset target for ResetGui and for the separate window, kept even after ResetGui rewrites
        /// LogFile to a unit name.
        /// </summary>
        private string originalLogFileParameter;
        /// <summary>
        /// Set while the file check or connection is awaited, so Ticks that arrive meanwhile return
        /// at once instead of opening a second stream.
        /// </summary>
        private bool blockTickDuringConnecting = false;
        /// <summary>
        /// When true, the viewer is "watch -t cat" and every other choice of view method is
        /// overridden.
        /// </summary>
        public bool CatInsteadTail = false;

        public LogTailer()
        {
            InitializeComponent();

            tickWhenNotVisible = true;
            visibleOnPlatform = new System.Collections.Generic.List<LinuxPlatform>
            {
                LinuxPlatform.VirtuoSis
            };

            // MetroTabControl does change the Visibility therefore we must trigger the autoscroll manualy
            textBox.Loaded += (sender, e) => { AutoScroll(); };
            textBox.IsVisibleChanged += (sender, e) => { AutoScroll(); };

            // The platform is checked at construction and again in ResetGui.
            CheckForVoipServ();
        }

        /// <summary>
        /// true: expand all logs / false: print as tail. Expanding logs is performance intense!
        /// </summary>
        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        public string LogFile
        {
            get { return (string)GetValue(LogFileProperty); }
            set
            {                
                SetValue(LogFileProperty, value);
                UpdateVariableLogFile(value);
            }
        }

        private void UpdateVariableLogFile(string newValue)
        {
            // The original only changes while it is empty or when the new value is empty; e.g.
            // after "/var/log/lanbevel-sis/x.log", a later "lanbevel-sis" from ResetGui leaves the
            // original as the path, while "" clears it so the next value becomes the original.
            if (string.IsNullOrEmpty(originalLogFileParameter) || string.IsNullOrEmpty(newValue))
            {
                // Save original parameter to mimic its behavior in reset
                originalLogFileParameter = newValue;
            }
            logFile = newValue;
            // Closing the stream makes the next Tick start the viewer on the new target.
            SshConnection.Instance.CloseShellStream(ref shellStream);
        }

        public void EnableDownloadButton()
        {
            ButtonDownload.Visibility = Visibility.Visible;
        }

        private void CheckForVoipServ()
        {
            // The refresh button is shown only on VoipServ, the platform whose view uses plain
            // tail -f.
            ButtonRefresh.Visibility = Visibility.Collapsed;

            //needed, because teramini dont get logs of voipserv in journal
            if (SshConnection.Instance.Platform == LinuxPlatform.VoipServ)
            {
                ButtonRefresh.Visibility = Visibility.Visible;
            }
        }

        public override async void ResetGui()
        {
            CheckForVoipServ();

            if (!string.IsNullOrEmpty(originalLogFileParameter))
            {
                // Example: for "/var/log/lanbevel-sis/x.log", the text from "lanbevel-sis" up to
                // the next "/" gives "lanbevel-sis", which is used as a journal unit name.
                int lanbevelSisDateIndex = originalLogFileParameter.IndexOf("lanbevel-sis");
                int lanbevelSisTimestampNumberIndex = -1;
                if (lanbevelSisDateIndex >= 0)
                {
                    // The first "/" after the match marks the end of the unit name.
                    lanbevelSisTimestampNumberIndex = originalLogFileParameter.IndexOf(@"/", lanbevelSisDateIndex);
                }
                // "/var/log/lanbevel-sis" alone has no "/" after the name, so it stays a plain
                // file path.
                bool logFileIsSyslogWithDate =
                    originalLogFileParameter.StartsWith("/var/log/lanbevel-sis") &&
                    lanbevelSisDateIndex >= 0 &&
                    lanbevelSisTimestampNumberIndex >= 0;

                // On a distribution for which the Wheezy check is false, a unit name without a
                // leading "/" is set, so Tick uses journalctl.
                if (logFileIsSyslogWithDate && !(await Distribution.GetDistributionAsync()).IsDebian(Distribution.DebianVersion.Wheezy))
                {
                    // Length is slash index minus start index, so only the directory name is kept.
                    LogFile = originalLogFileParameter.Substring(lanbevelSisDateIndex, lanbevelSisTimestampNumberIndex - lanbevelSisDateIndex);
                }
                else if (logFile.Equals(originalLogFileParameter) == false)
                {
                    // Undoes an earlier rewrite; setting LogFile also closes the stream.
                    LogFile = originalLogFileParameter;
                }
                else
                {
                    // Otherwise update the View
                    /* test Scenario, if lanbevel-sis won't update:
                       * open Debug/View Logs
                       * restart mp
                       * close Debug/View Logs
                       * start view Logs
                    */
                    SshConnection.Instance.CloseShellStream(ref shellStream);
                }
            }
            else
            {
                // Otherwise update the logs
                SshConnection.Instance.CloseShellStream(ref shellStream);
            }
        }

        public override async void Tick()
        {
            if (blockTickDuringConnecting) { return; }
            if (string.IsNullOrEmpty(logFile)) { return; }

            if (shellStream == null)
            {
                blockTickDuringConnecting = true;

                // Try if tail can be executed on the device,
                // if the log file is a regular file
                if (logFile.StartsWith("/") && 
                    !(await SshConnection.Instance.FileExistsAsync(logFile)))
                {
                    // The existence check runs only for paths starting with "/"; unit names skip
                    // it. The message stays while later Ticks are blocked for 30 seconds, then the
                    // check runs again.
                    textBox.Text = string.Format("{0} does not exist", logFile);

                    await Task.Delay(30000);
                    blockTickDuringConnecting = false;
                    return;
                }
                else
                {
                    textBox.Clear();
                }

                try
                {
                    shellStream = await SshConnection.Instance.CreateShellStreamAsync(8096);

                    // -F keeps following the file by name, so a rotated or recreated log keeps
                    // streaming.
                    string viewMethod = string.Format("tail -F -n {0}", numberOfLines);
                    if (!logFile.StartsWith("/")) // Hence, it is not a file but a dbus name
                    {
                        // A target without a leading "/" is passed to -u as a journal unit.
                        viewMethod = string.Format("journalctl -f -n {0} -u", numberOfLines);
                    }
                    //needed, because teramini dont get logs of voipserv in journal
                    if (SshConnection.Instance.Platform == LinuxPlatform.VoipServ)
                    {
                        viewMethod = string.Format("tail -f -n {0}", numberOfLines);
                    }
                    if (CatInsteadTail)
                    {
                        viewMethod = "watch -t cat";
                    }

                    // Prints the start marker on its own line, runs the viewer with the quoted
                    // target, then prints the end marker once the viewer exits. The expectation
                    // below needs line breaks on both sides of the marker.
                    shellStream.WriteLine(string.Format(" echo -e \"\\n{0}\"; {1} {2} ; echo -e \"{3}\""
                        , SshConnection.Instance.ShellStreamStartIndicator
                        , viewMethod
                        , QuoteShellArgument(logFile)
                        , SshConnection.Instance.ShellStreamEndIndicator));


                    // Wait for the start indicator
                    await SshConnection.Instance.ExpectFromShellStreamAsync(shellStream, string.Format("\r\n{0}\r\n", SshConnection.Instance.ShellStreamStartIndicator), TimeSpan.FromMilliseconds(3000));                    
                }
                catch (Exception e)
                {
                    // A failure leaves shellStream null, so a later Tick tries again.
                    Log.Exception(this, e);
                    SshConnection.Instance.CloseShellStream(ref shellStream);
                }
                blockTickDuringConnecting = false;
            }
            // Reads only what is already buffered; if nothing is waiting, this Tick leaves the
            // text unchanged.
            if (shellStream != null && shellStream.DataAvailable)
            {
                string data = shellStream.Read();
                data = LinuxHelper.ConvertLinuxLineEnding(data);

                if (!string.IsNullOrEmpty(data))
                {
                    // The end marker only arrives after the viewer exits; closing the stream makes
                    // the next Tick start it again.
                    if (data.Contains(SshConnection.Instance.ShellStreamEndIndicator)) // Execution of command is finished
                    {
                        SshConnection.Instance.CloseShellStream(ref shellStream);
                    }
                    else
                    {
                        textBox.AppendText(data);

                        // If the marker appears, the box is replaced by the text from it onward.
                        // Trim removes from both ends any of the marker's characters, not the
                        // marker as a whole.
                        if(data.Contains("[H\u001b[J"))
                            textBox.Text = data.Substring(data.IndexOf("[H\u001b[J")).Trim("[H\u001b[J".ToCharArray());

                        if (textBox.Text.Length > maxLength)
                        {
                            textBox.Text = TrimTextBoxText(textBox.Text, maxLength);
                        }

                        AutoScroll();
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the value in single quotes and writes each inner quote as '\''; e.g. it's becomes
        /// 'it'\''s'.
        /// </summary>
        private static string QuoteShellArgument(string value)
        {
            return "'" + value.Replace("'", "'\\''") + "'";
        }

        public void AutoScroll()
        {
            // IsChecked is a nullable bool, so an unset checkbox counts as off.
            if (textBox.IsVisible == true && autoScroll.IsChecked == true)
            {
                textBox.CaretIndex = textBox.Text.Length;
                textBox.ScrollToEnd();
            }
        }

        private void ButtonClear_Click(object sender, RoutedEventArgs e)
        {
            textBox.Clear();
        }



        private async void ButtonDownload_Click(object sender, RoutedEventArgs e)
        {
            // The button stays disabled through the dialog and download, and is enabled again
            // after success, a caught failure or an empty name.
            SetIsEnabled(sender as Control, false);
            // Ask for file name
            string localPath = AskForSaveFileName("log", logFile.Substring(logFile.LastIndexOf("/") + 1));

            // An empty path skips the download.
            if (!string.IsNullOrEmpty(localPath))
            {
                try
                {
                    // Download log-file.
                    // Set backConnect to false, because when used in the finder, we are in far away network
                    await SshConnection.Instance.DownloadFileAsync(logFile, localPath, false, uProgress => { });
                }
                catch (Exception ex)
                {
                    Log.Exception(this, ex);
                    await MetroDialogHelper.ShowDialogToShowMessageAsync(ex.Message, "Download failed");
                }
            }

            SetIsEnabled(sender as Control, true);
        }

        private void ButtonRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Forces the next Tick to restart the viewer, for the VoipServ case where this button
            // is shown.
            SshConnection.Instance.CloseShellStream(ref shellStream);
        }

        private void ButtonOpenWindow_Click(object sender, RoutedEventArgs e)
        {
            Window DebugLogWindow = new Window();
            DockPanel panel = new DockPanel();
            // The new LogTailer is visible on the current platform and gets the original
            // parameter. ResetGui then applies the same rewriting as here.
            LogTailer logTailer = new LogTailer();
            logTailer.visibleOnPlatform = new System.Collections.Generic.List<LinuxPlatform>()
            {
                SshConnection.Instance.Platform
            };
            logTailer.LogFile = originalLogFileParameter;
            panel.Children.Add(logTailer);
            DebugLogWindow.Content = panel;
            DebugLogWindow.Show();
            logTailer.ResetGui();
        }
    }
}
