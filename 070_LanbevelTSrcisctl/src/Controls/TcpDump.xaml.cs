/*
 * Runs a packet capture on the remote host over SSH and lets the user download the pcap or open it
 * locally. ResetGui prefers tshark, falls back to tcpdump, stays hidden when neither exists, and
 * fills the interface list. On start, RunCaptureAsync checks whether the capture binary has
 * raw/admin capabilities and a group the user belongs to, and prefixes a sudo command if not. It
 * then launches the tool in a shell stream between start and end indicator echoes, writing to a
 * fixed file in a remote temp directory. The DataReceived handler accumulates output in result,
 * shows running packet counts and, once stop sends Ctrl+C and the end indicator arrives, builds
 * lastStatistics and resets the buttons. Download and open rely on lastInterface, lastTimestamp
 * and remoteTempDirectory, which are set during start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Renci.SshNet;

namespace Lanbevel.TS.rcis_ctl.Controls
{
    public partial class TcpDump : SshUserControl
    {
        /// <summary>
        /// Created anew on every start; stop writes Ctrl+C to it and the DataReceived handler
        /// closes it when the end indicator appears.
        /// </summary>
        ShellStream shellStream;
        const string remoteFileName = "trace.pcap";

        /// <summary>
        /// Made on the first start and reused by later captures; ResetGui clears it so the next
        /// start creates a fresh directory.
        /// </summary>
        TempDirectory remoteTempDirectory = null;

        /// <summary>
        /// Enabled only between a successful start and stop, to show the elapsed time as a tooltip.
        /// </summary>
        DispatcherTimer tcpdumpElapsedTimer = new DispatcherTimer() { Interval = TimeSpan.FromSeconds(1) };
        DateTime? tcpdumpStartTime;

        const string tcpdumpLocation = "/usr/sbin/tcpdump";
        const string tsharkLocation = "/usr/bin/tshark";
        const string dumpcapLocation = "/usr/bin/dumpcap";
        const string getcapLocation = "/sbin/getcap";

        /// <summary>
        /// Raw shell output gathered across DataReceived events;
        /// ParseCountFromTcpdumpOrTsharkAndTrim cuts it down to its tail.
        /// </summary>
        private string result = string.Empty;
        /// <summary>
        /// The final summary, which is shown after stop and restored after download progress text
        /// overwrites the status; when empty, the download panel stays disabled.
        /// </summary>
        private string lastStatistics;
        /// <summary>
        /// Keeps the last parsed count, so the tshark summary can still report a number when the
        /// final output carries none.
        /// </summary>
        private int lastPacketCount = 0;

        private string lastInterface;
        private string lastTimestamp;

        /// <summary>
        /// Holds "tshark", "tcpdump" or empty, and selects both the command syntax and the output
        /// parsing.
        /// </summary>
        private string traceTool = string.Empty;

        public TcpDump()
        {
            InitializeComponent();
            visibleOnPlatform = new List<Linux.LinuxPlatform>() { Linux.LinuxPlatform.GenericLinux, Linux.LinuxPlatform.VirtuoSis, Linux.LinuxPlatform.Debian, Linux.LinuxPlatform.VoipServ, Linux.LinuxPlatform.Symphony };
            tcpdumpElapsedTimer.Tick += TcpdumpElapsedTimer_Tick;
        }

        private void TcpdumpElapsedTimer_Tick(object sender, EventArgs e)
        {
            if (tcpdumpStartTime != null)
            {
                // Only the minutes and seconds components are shown; for example, 95 s shows
                // "01:35" and 1 h 1 min 5 s shows "01:05".
                status.ToolTip = DateTime.Now.Subtract(tcpdumpStartTime.Value).ToString(@"mm\:ss");
            }
            else if (buttonStartStop.ToolTip != null)
            {
                status.ToolTip = null;
            }
        }

        /// <summary>
        /// Resets every control, then stays hidden until a capture tool is found on the host.
        /// </summary>
        public async override void ResetGui()
        {
            status.Content = string.Empty;
            status.ToolTip = null;
            buttonStartStop.Content = "start";
            buttonStartStop.IsEnabled = true;
            panelDownload.IsEnabled = false;
            panelDownload.ToolTip = null;
            selectInterfacePanel.IsEnabled = true;
            status.Visibility = Visibility.Hidden;
            remoteTempDirectory = null;
            Visibility = Visibility.Hidden;
            if (await SshConnection.Instance.FileExistsAsync(tsharkLocation, true))
            {
                Visibility = Visibility.Visible;
                traceTool = "tshark";
                await UpdateInterfaces();
            }
            else if (await SshConnection.Instance.FileExistsAsync(tcpdumpLocation, true))
            {
                Visibility = Visibility.Visible;
                traceTool = "tcpdump";
                await UpdateInterfaces();
            }
        }

        private async Task UpdateInterfaces()
        {
            // Disabling the group while refreshing keeps start from running against an empty list;
            // the catch swallows errors, so the group is re-enabled either way.
            SetIsEnabled(groupBox, false);
            try
            {
                selectInterface.Items.Clear();
                await Linux.NetworkInterface.UpdateAsync();
                foreach (var networkInterface in Linux.NetworkInterface.Interfaces.Where(x => x.IsUp == true).OrderBy(x => x.IfIndex))
                {
                    selectInterface.Items.Add(networkInterface.Name);
                }

                if (selectInterface.Items.Count > 0)
                {
                    // Default choice: br0, then eth0, then the first interface in index order.
                    if (selectInterface.Items.Contains("br0"))
                    {
                        selectInterface.SelectedItem = "br0";
                    }
                    else if (selectInterface.Items.Contains("eth0"))
                    {
                        selectInterface.SelectedItem = "eth0";
                    }
                    else
                    {
                        selectInterface.SelectedIndex = 0;
                    }
                }
            }
            catch (Exception exception)
            {
                Support.Logging.Log.Exception(this, exception);
            }

            SetIsEnabled(groupBox, true);
        }

        private async void Button_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            // The button caption selects the action, so buttonStartStop switches between "start"
            // and "stop" and this handler serves the download and open buttons too.
            var command = btn.Content as string;
            status.Visibility = Visibility.Visible;

            if (command.Equals("start"))
            {
                buttonStartStop.IsEnabled = false;
                panelDownload.IsEnabled = false;
                panelDownload.ToolTip = null;
                selectInterfacePanel.IsEnabled = false;
                status.Content = "Starting...";

                // Timestamp and interface are fixed now, so saved file names match this capture
                // even if the selection changes later.
                lastTimestamp = LinuxHelper.CreateTimeStampIso8601();
                lastInterface = selectInterface.Text ;
                if (string.IsNullOrEmpty(lastInterface))
                {
                    status.Content = "please select interface";
                    buttonStartStop.IsEnabled = true;
                    selectInterfacePanel.IsEnabled = true;
                    return;
                }
                try
                {
                    // The button stays disabled if RunCaptureAsync returns false, and is re-enabled
                    // below if it throws. On the sudo path RunCaptureAsync re-enables it itself.
                    if(await RunCaptureAsync())
                    {
                        status.Content = $"Started";
                        tcpdumpStartTime = DateTime.Now;
                        tcpdumpElapsedTimer.IsEnabled = true;
                        buttonStartStop.Content = "stop";
                        buttonStartStop.IsEnabled = true;
                        panelDownload.ToolTip = $"Download will be available after {traceTool} is stopped";
                    }
                }
                catch (Exception ex)
                {
                    status.Content = ex.Message;
                    buttonStartStop.IsEnabled = true;
                    selectInterfacePanel.IsEnabled = true;
                    Support.Logging.Log.Exception(this, ex);                    
                }
            }
            else if (command.Equals("stop"))
            {
                // Stop only signals the tool; the buttons and statistics are reset when the
                // handler sees the end indicator.
                tcpdumpStartTime = null;
                tcpdumpElapsedTimer.IsEnabled = false;
                status.ToolTip = null;
                // Ctrl+C ends the capture tool, after which the shell runs the trailing echo of
                // the end indicator.
                shellStream?.Write(SshConnection.Instance.CtrlC);
            }
            else if (command.Equals("download"))
            {
                SetIsEnabled(groupBox, false);
                string localFile = AskForSaveFileName("pcap", $"Trace_{lastInterface}", lastTimestamp);
                if (!string.IsNullOrEmpty(localFile))
                {
                    try
                    {
                        // Progress callbacks arrive off the UI thread and are marshalled to the
                        // status label.
                        await SshConnection.Instance.DownloadFileAsync($"{remoteTempDirectory.FullName}/{remoteFileName}", localFile, false, uProgress => Dispatcher.Invoke(() => status.Content=uProgress));
                        if(await MetroDialogHelper.ShowDialogToAskUserYesNoAsync("Do you want to open the file now?", "Download complete"))
                        {
                            await StartWiresharkAsync(localFile);
                        }
                    }
                    catch (Exception ex)
                    {
                        Support.Logging.Log.Exception(this, ex);
                        await MetroDialogHelper.ShowDialogToShowMessageAsync(ex.Message, "Download failed");
                    }
                }
                // Puts the capture summary back after the progress text replaced it.
                if(!string.IsNullOrEmpty(lastStatistics))
                {
                    status.Content = lastStatistics;
                }
                SetIsEnabled(groupBox, true);
            }
            else if(command.Equals("open"))
            {
                SetIsEnabled(groupBox, false);

                // The file is downloaded to a local temp directory, opened, and the directory is
                // removed only after the opened process exits.
                TempDirectory localTemp = await TempDirectory.MakeLocalAsync();
                string localFile = System.IO.Path.Combine(localTemp.FullName, $"{lastTimestamp}_Trace_{lastInterface}_TEMP.pcap");

                try
                {
                    await SshConnection.Instance.DownloadFileAsync($"{remoteTempDirectory.FullName}/{remoteFileName}", localFile, false, uProgress => Dispatcher.Invoke(() => status.Content = uProgress));
                }
                catch (Exception ex)
                {
                    Support.Logging.Log.Exception(this, ex);
                    await MetroDialogHelper.ShowDialogToShowMessageAsync(ex.Message, "Download failed");
                }

                System.Diagnostics.Process process = await StartWiresharkAsync(localFile);

                if (!string.IsNullOrEmpty(lastStatistics))
                {
                    status.Content = lastStatistics;
                }
                SetIsEnabled(groupBox, true);
                if(process != null)
                {
                    // Waiting on a pool thread keeps the UI responsive while the viewer stays
                    // open.
                    await Task.Run(() => process.WaitForExit());
                }

                await localTemp.RemoveAsync();
            }
        }

        /// <summary>
        /// Returns the started process, or null after showing the error when starting the file or
        /// waiting for it to become idle throws.
        /// </summary>
        async Task<System.Diagnostics.Process> StartWiresharkAsync(string fileName)
        {
            try
            {
                System.Diagnostics.Process process = System.Diagnostics.Process.Start(fileName);
                await Task.Run(() => process.WaitForInputIdle());
                return process;
            }
            catch (Exception ex)
            {
                Support.Logging.Log.Exception(this, ex);
                await MetroDialogHelper.ShowDialogToShowMessageAsync(ex.Message, "Cannot open file");
            }
            return null;
        }


        /// <summary>
        /// Returns false only when sudo is needed but no sudo command is available, in which case
        /// it restores the controls itself. It returns true once the tool's start banner has been
        /// awaited; other exceptions reach the catch in Button_Click.
        /// </summary>
        async Task<bool> RunCaptureAsync()
        {
            string caps = string.Empty;
            string tcpdumpgroup = string.Empty;
            if (traceTool.Equals("tcpdump"))
            {
                caps = await  SshConnection.Instance.RunCommandAsync($"{getcapLocation} {tcpdumpLocation}");
                tcpdumpgroup= await SshConnection.Instance.RunCommandAsync($"stat -c '%G' {tcpdumpLocation}");
            }
            else if (traceTool.Equals("tshark"))
            {
                caps = await SshConnection.Instance.RunCommandAsync($"{getcapLocation} {dumpcapLocation}");
                tcpdumpgroup = await SshConnection.Instance.RunCommandAsync($"stat -c '%G' {dumpcapLocation}");
            }

            // For tshark the capabilities and group of dumpcap are checked, because tshark
            // captures through dumpcap. Without both capabilities and membership in the binary's
            // group, the sudo path is used.
            bool privileged = caps.Contains("cap_net_raw") && caps.Contains("cap_net_admin") && SshConnection.Instance.UserGroups.Contains(tcpdumpgroup);

            string command = traceTool;

            if(!privileged)
            {
                command = await LinuxHelper.SudoCommandAsync(traceTool);
                if(string.IsNullOrEmpty(command))
                {
                    Dispatcher.Invoke(new Func<bool>(() =>
                    {
                        status.Content = LinuxHelper.TextWhenSudoCommandIsEmpty;
                        buttonStartStop.IsEnabled = true;
                        selectInterfacePanel.IsEnabled = true;
                        return false;
                    }));
                    return false;
                }
            }

            // Clearing these before the new shell keeps output and counts from the previous
            // capture out of this one.
            result = string.Empty;
            lastPacketCount = 0;
            shellStream = await SshConnection.Instance.CreateShellStreamAsync(8096);
            if (remoteTempDirectory == null)
            {
                remoteTempDirectory = await TempDirectory.MakeRemoteAsync();
            }

            if (traceTool.Equals("tcpdump"))
            {
                // With -W 1 -C N, tcpdump keeps a single file capped at N MB, and -s 0 records
                // full packets. The filter excludes this SSH connection's port so the session's
                // own traffic is not captured.
                command = $" {command} -v -i {lastInterface} -W 1 -C {Settings.Data.TraceMaxFileSizeMB} -s 0 -w {remoteTempDirectory.FullName}/{remoteFileName} 'not port {SshConnection.Instance.RemotePort}'";
            }
            else if (traceTool.Equals("tshark"))
            {
                // The tshark filesize autostop is given in kB, so the MB setting is multiplied by
                // 1024; for example, 100 MB becomes 102400.
                command = $" {command} -a filesize:{Settings.Data.TraceMaxFileSizeMB * 1024} -i {lastInterface} -s 0 -w {remoteTempDirectory.FullName}/{remoteFileName} -f 'not port {SshConnection.Instance.RemotePort}'";
            }

            // The indicators surround the tool's output. The start marker is printed on its own
            // line, so the expect below, which requires CRLF on both sides, skips the echoed
            // command text that also contains it.
            shellStream.WriteLine($" echo -e \"\\n{SshConnection.Instance.ShellStreamStartIndicator}\"; {command} ; echo -e \"{SshConnection.Instance.ShellStreamEndIndicator}\"");

            await SshConnection.Instance.ExpectFromShellStreamAsync(shellStream, $"\r\n{SshConnection.Instance.ShellStreamStartIndicator}\r\n", TimeSpan.FromMilliseconds(3000));

            if (traceTool.Equals("tcpdump"))
            {
                // Waits for the tool's banner, so "Started" is shown only after the capture is
                // actually running.
                await SshConnection.Instance.ExpectFromShellStreamAsync(shellStream, $"tcpdump: listening", TimeSpan.FromMilliseconds(5000));
            }
            else if (traceTool.Equals("tshark"))
            {
                await SshConnection.Instance.ExpectFromShellStreamAsync(shellStream, $"Capturing", TimeSpan.FromMilliseconds(5000));
            }
     

            // The handler runs on a thread other than the UI thread, so every control update goes
            // through the Dispatcher. It is attached after the start banner, so earlier output is
            // not part of result.
            shellStream.DataReceived += (o, e) =>
            {
                result += shellStream.Read();

                if (string.IsNullOrEmpty(result) == false)
                {
                    int count = -1;
  
                    if (result.Contains(SshConnection.Instance.ShellStreamEndIndicator))
                    {
                        result = result.Substring(0, result.IndexOf(SshConnection.Instance.ShellStreamEndIndicator));
                        // Removes the "^C" that the terminal echoes for the interrupt.
                        result = result.Replace("^C", "");
                        lastStatistics = string.Empty;

                        List<string> lines = Regex.Split(result, "\r\n").ToList();
                        for (int i=0; i < lines.Count; i++)
                        {
                            // Progress lines overwrite themselves with carriage returns, so only
                            // the text after the last \r is kept; for example, "Got 3\rGot 7"
                            // becomes "Got 7".
                            while(lines[i].Contains("\r"))
                            {
                                lines[i] = lines[i].Substring(lines[i].IndexOf("\r")+1);
                            }
                        }

                        if (traceTool.Equals("tcpdump"))
                        {
                            // The tcpdump exit summary starts with the "packets captured" line. If
                            // that line is missing, FindIndex returns -1 and Skip(-1) keeps all
                            // lines.
                            Int32 index = lines.FindIndex(x => x.Contains("packets captured") || x.Contains("packet captured"));
                            lastStatistics = $"{string.Join("\r\n", lines.Skip(index)).Trim()}";
                        }
                        else if (traceTool.Equals("tshark"))
                        {
                            result = result.TrimEnd();
                            // tshark ends with its final counter; a value of -1 means none was
                            // found, and the previously parsed count is reused.
                            count = ParseCountFromTcpdumpOrTsharkAndTrim();
                            lastStatistics = string.Empty;
                            if(count >= 0)
                            {
                                lastPacketCount = count;
                            }
                            if(lastPacketCount==1)
                            {
                                lastStatistics = $"{lastPacketCount} packet captured";
                            }
                            else
                            {
                                lastStatistics = $"{lastPacketCount} packets captured";
                            }
                            Int32 index = lines.FindIndex(x => x.Contains("packets dropped") || x.Contains("packet dropped"));
                            if (index >= 0)
                            {
                                lastStatistics += $"\r\n{lines[index]}";
                            }
                        } 
         
                        Task.Run(() => SshConnection.Instance.CloseShellStream(ref shellStream));

                        Dispatcher.Invoke(new Action(() => 
                        {
                            status.Content = lastStatistics;
                            buttonStartStop.Content = "start";
                            panelDownload.IsEnabled = string.IsNullOrEmpty(lastStatistics) == false;
                            panelDownload.ToolTip = null;
                            selectInterfacePanel.IsEnabled = true;
                        }));
                    }
                    else
                    {
                        // While the capture runs, the latest counter is parsed and shown as "Got
                        // N".
                        count = ParseCountFromTcpdumpOrTsharkAndTrim();
                        if (count >= 0)
                        {
                            lastPacketCount = count;
                            status.Dispatcher.Invoke(() => status.Content = $"Got {count}");
                        }
                    }
                }
            };
            return true;
        }        

        /// <summary>
        /// Searches first for the last "Got " and parses the text after it, so for example "…Got
        /// 12\r" gives 12. Otherwise it parses the text from the last \r onward, where int.TryParse
        /// skips the leading \r, so "\r15" gives 15. On success result is cut to that tail so the
        /// buffer does not keep growing. It returns -1 when neither pattern parses.
        /// </summary>
        int ParseCountFromTcpdumpOrTsharkAndTrim()
        {
            int count = -1;
            int indexOfGot = result.LastIndexOf("Got ");
            if (indexOfGot >= 0)
            {
                result = result.Substring(indexOfGot + 4);
                if (int.TryParse(result.Trim(), out count))
                {
                    return count;
                }
            }

            int indexOfCr = result.LastIndexOf("\r");
            if (indexOfCr >= 0 && int.TryParse(result.Substring(indexOfCr), out count))
            {
                result = result.Substring(indexOfCr);
                return count;
            }

            return -1;
        }

        private async void ButtonUpdateInterfaces_Click(object sender, RoutedEventArgs e)
        {
            await UpdateInterfaces();
        }
    }
}
