/*
 * Shows live CPU load, memory, swap, disk usage, OS details and VMware tools details of the host
 * reached over the shared SSH connection. ResetGui starts one background loop, QuerySystemStatus,
 * which keeps a long-lived shell stream delivering CPU samples and refreshes OS details every half
 * second while connected. The CPU samples come from top or, when top yields nothing, from a bash
 * script over /proc/stat. Tick runs every 30 seconds, even while the control is hidden, and polls
 * /proc/meminfo and df to fill the RAM and disk labels through FormatMbGb. CPU text reaches the
 * view through the bound SystemStatusInfo, while the other values are written straight into
 * labels.
 */
using Lanbevel.Support.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.Linq;
using Lanbevel.TS.rcis_ctl.Debian;
using Lanbevel.TS.rcis_ctl.Linux;

namespace Lanbevel.TS.rcis_ctl.Controls
{
    using MyToolkit.Model;

    public partial class SystemStatus : SshUserControl
    {
        /// <summary>
        /// Usage of one /dev filesystem taken from a df line; sizes are in MB, and UsePercent keeps
        /// df's text with the percent sign included.
        /// </summary>
        private class Disk
        {
            public double SizeTotalInMb { get; set; }

            public double SizeUsedInMb { get; set; }

            public double SizeAvailableInMb { get; set; }

            public string MountPath { get; set; }

            public string UsePercent { get; set; }
        }

        /// <summary>
        /// Observable CPU values bound to the group box; Set stores the value and raises change
        /// notification, so the view updates when the stream handlers write here.
        /// </summary>
        private class SystemStatusInfo: ObservableObject
        {
            private string cpu;
            /// <summary>
            /// Clears both CPU strings so no stale load is shown after a reset.
            /// </summary>
            public void Init()
            {
                Cpu = string.Empty;
                CpuExtraInfo = string.Empty;
            }

            public string Cpu
            {
                get { return cpu; }
                set { Set(ref cpu, value); }
            }

            public string CpuExtraInfo
            {
                get { return cpuExtraInfo; }
                set { Set(ref cpuExtraInfo, value); }
            }
            private string cpuExtraInfo;
        }

        /// <summary>
        /// Shared by the stream handlers, the query loop and the view, which gets it as DataContext
        /// in the constructor.
        /// </summary>
        private SystemStatusInfo info = new SystemStatusInfo();
        /// <summary>
        /// per default a top->grep->awk should do it, but the output was not accurate
        /// /proc/stat offers the base to do it ourself.
        /// </summary>
        private static string CpuScript = string.Join("\n", new[] {
            "#!/bin/bash",
            "PREV_TOTAL=0",
            "PREV_IDLE=0",
            "while true; do",
            "CPU=(`sed -n 's/^cpu\\s//p' /proc/stat`)",
            "IDLE=${CPU[3]}",
            "TOTAL=0",
            "for VALUE in \"${CPU[@]}\"; do",
            "let \"TOTAL=$TOTAL+$VALUE\"",
            "done",
            "let \"DIFF_IDLE=$IDLE-$PREV_IDLE\"",
            "let \"DIFF_TOTAL=$TOTAL-$PREV_TOTAL\"",
            "let \"DIFF_USAGE=(1000*($DIFF_TOTAL-$DIFF_IDLE)/$DIFF_TOTAL+5)/10\"",
            "echo \"CPU: $DIFF_USAGE% \"",
            "PREV_TOTAL=\"$TOTAL\"",
            "PREV_IDLE=\"$IDLE\"",
            "sleep 3",
            "done",
            ""
        });
        /// <summary>
        /// Long-running shell that delivers CPU samples; the query loop opens one only while this
        /// is null, and the data handlers, the error path and ResetGui close it.
        /// </summary>
        public Renci.SshNet.ShellStream shellStreamCpu;
        /// <summary>
        /// Running query loop, kept so ResetGui does not start a second loop while one is still
        /// active.
        /// </summary>
        private Task queryTask;
        public SystemStatus()
        {
            this.InitializeComponent();
            // Memory and disk are polled every 30 seconds by Tick, also while the control is not
            // visible.
            this.tickWhenNotVisible = true;
            this.tickInterval = TimeSpan.FromMilliseconds(30000);
            this.visibleOnPlatform = new List<LinuxPlatform>() {
                LinuxPlatform.GenericLinux,
                LinuxPlatform.VirtuoSis,
                LinuxPlatform.Debian,
                LinuxPlatform.VoipServ,
                LinuxPlatform.Symphony,
            };
            this.groupBox.DataContext = this.info;
        }

        public override void ResetGui()
        {
            // Closing the CPU stream ends its output; a loop that is still running opens a new
            // stream once the field is null.
            SshConnection.Instance.CloseShellStream(ref this.shellStreamCpu);
            this.info.Init();

            // A loop that is still running is reused; a new one starts only after the previous one
            // has ended, for example after a disconnect.
            if (this.queryTask == null || this.queryTask.IsCompleted)
                this.queryTask = this.QuerySystemStatus();
            this.labelRam.Text = string.Empty;
            this.labelRam.ToolTip = null;
            this.labelDisk.Text = string.Empty;
            this.labelOs.Text = string.Empty;
            this.labelOsVersion.Text = string.Empty;
            this.labelVmWareTools.Text = string.Empty;
        }

        private async Task QuerySystemStatus()
        {
            // Runs until the connection drops; each pass opens the CPU stream if needed, refreshes
            // OS details, then waits 500 ms.
            while (SshConnection.Instance.isConnected)
            {
                if (this.shellStreamCpu == null)
                {
                    try
                    {
                        // top is used only if the binary exists and a one-shot batch run prints a
                        // CPU summary line; the case-insensitive pattern with an optional %
                        // accepts both "Cpu(s):" and "%Cpu(s):" headers. Otherwise the /proc/stat
                        // script is used.
                        bool topAvailable = await SshConnection.Instance.FileExistsAsync("/usr/bin/top", false);
                        if (topAvailable)
                        {
                            string topRes = await SshConnection.Instance.RunCommandAsync("top -bn 1 | grep -iE ^[%]?cpu", -1);
                            topAvailable = !string.IsNullOrEmpty(topRes);
                        }
                        if (topAvailable)
                        {
                            this.shellStreamCpu = await SshConnection.Instance.CreateShellStreamAsync(8096, "QuerySystemStatus");
                            // For a top summary line such as "%Cpu(s):  1.2 us,  0.5 sy, ..." the
                            // second and fourth fields are the user and system shares, so awk
                            // prints 1.2 + 0.5 = 1.7 for each refresh.
                            this.shellStreamCpu.WriteLine(string.Format(" echo -e \"\\n{0}\"; top -b | awk '/^[%]?[Cc][Pp][Uu]/ {{print $2 + $4}}' ; echo -e \"{1}\"",
                                SshConnection.Instance.ShellStreamStartIndicator,
                                SshConnection.Instance.ShellStreamEndIndicator
                            ));
                            // The command echoes a newline before the start marker, so the
                            // CRLF-framed marker matches only the real output and not the echoed
                            // command text, where the newline is still a literal \n; everything
                            // before it is skipped.
                            await SshConnection.Instance.ExpectFromShellStreamAsync(
                                this.shellStreamCpu,
                                string.Format("\r\n{0}\r\n", SshConnection.Instance.ShellStreamStartIndicator),
                                TimeSpan.FromMilliseconds(3000));
                            this.shellStreamCpu.DataReceived += new EventHandler<Renci.SshNet.Common.ShellDataEventArgs>((o, e) =>
                            {
                                // Read returns everything buffered since the last read, which can
                                // span several samples.
                                string datenczug = this.shellStreamCpu.Read();
                                datenczug = LinuxHelper.ConvertLinuxLineEnding(datenczug);
                                if (!string.IsNullOrEmpty(datenczug))
                                {
                                    // The end marker appears only after the streamed command has
                                    // exited; the stream is then closed and the CPU text cleared,
                                    // so a later pass can open a new stream.
                                    if (datenczug.Contains(SshConnection.Instance.ShellStreamEndIndicator))
                                    {
                                        SshConnection.Instance.CloseShellStream(ref this.shellStreamCpu);
                                        this.info.Cpu = string.Empty;
                                        return;
                                    }
                                    /// even if we are talking about .NET and *unix, \r\n
                                    /// should be fine for a cross platform implementation
                                    var lines = Regex.Split(datenczug.TrimEnd("\r\n".ToCharArray()), "\r\n");
                                    // The last line is the newest sample; for example "1.7" is
                                    // shown as "1.7%".
                                    Log.Debug(this, string.Format("Received CPU info (top): {0}", lines.Last()));
                                    if (!string.IsNullOrEmpty(lines.Last()))
                                    {
                                        this.info.Cpu = string.Format("{0}%", lines.Last());
                                    }
                                }
                            });
                        }
                        else
                        {
                            this.shellStreamCpu = await SshConnection.Instance.CreateShellStreamAsync(8096, "QuerySystemStatus");
                            // The script sums all fields of the cpu line in /proc/stat and takes
                            // the fourth as idle. Every 3 seconds it prints the rounded busy share
                            // of the change since the previous sample: total +400 and idle +300
                            // give (1000*100/400+5)/10 = 25, printed as "CPU: 25% ". Its first
                            // sample starts from zero and so covers the time since boot.
                            this.shellStreamCpu.WriteLine(
                                string.Format(" echo -e \"\\n{0}\"; {1} ; echo -e \"{2}\"",
                                    SshConnection.Instance.ShellStreamStartIndicator, SystemStatus.CpuScript, SshConnection.Instance.ShellStreamEndIndicator
                                )
                            );
                            await SshConnection.Instance.ExpectFromShellStreamAsync(
                                    this.shellStreamCpu,
                                    string.Format("\r\n{0}\r\n", SshConnection.Instance.ShellStreamStartIndicator),
                                    TimeSpan.FromMilliseconds(3000));
                            // Waits until the script has printed its first sample before the
                            // handler is attached.
                            await SshConnection.Instance.ExpectFromShellStreamAsync(
                                    this.shellStreamCpu,
                                    "CPU:",
                                    TimeSpan.FromMilliseconds(3000));
                            this.shellStreamCpu.DataReceived += new EventHandler<Renci.SshNet.Common.ShellDataEventArgs>((o, e) =>
                            {
                                string datenczug = this.shellStreamCpu.Read();
                                datenczug = LinuxHelper.ConvertLinuxLineEnding(datenczug);
                                if (!string.IsNullOrEmpty(datenczug))
                                {
                                    if (datenczug.Contains(SshConnection.Instance.ShellStreamEndIndicator))
                                    {
                                        SshConnection.Instance.CloseShellStream(ref this.shellStreamCpu);
                                        this.info.Cpu = string.Empty;
                                        return;
                                    }

                                    var lines = Regex.Split(datenczug.TrimEnd("\r\n".ToCharArray()), "\r\n");
                                    foreach (string line in lines)
                                    {
                                        if (line.StartsWith("CPU"))
                                        {
                                            Log.Debug(this, string.Format("Received CPU info (/proc/stat): {0}", line));
                                            // Substring(5) drops the "CPU: " prefix, so "CPU: 25%
                                            // " shows as "25% "; when one read holds several
                                            // samples, the last one stays displayed.
                                            this.info.Cpu = line.Substring(5);
                                        }
                                    }
                                }
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any setup failure is logged, the stream is closed and the CPU text
                        // cleared; the next pass retries while the field is null.
                        Log.Exception(this, ex);
                        SshConnection.Instance.CloseShellStream(ref this.shellStreamCpu);
                        this.info.Cpu = string.Empty;
                    }
                }

                // OS details are fetched on every pass; an empty distribution name hides the OS
                // panel.
                var distro = await Lanbevel.TS.rcis_ctl.Debian.Distribution.GetDistributionAsync(false);
                if (string.IsNullOrEmpty(distro.Name))
                {
                    this.panelOs.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    this.labelOs.Text = distro.Name;
                    this.labelOsVersion.Text = distro.Version;
                    var osToolTip = string.Format("Kernel: {0}\r\nArchitecture: {1}",
                        distro.KernelVersion, distro.MachineHardwareName);
                    this.panelOs.ToolTip = osToolTip;
                    this.panelOs.Visibility = System.Windows.Visibility.Visible;
                }
                if (distro.IsVmwareToolsInstalled)
                {
                    this.labelVmWareTools.Text = distro.VmwareToolsVersion;
                }
                // The VMware panel is shown only when tools are reported as installed and a
                // version string is known.
                if (string.IsNullOrEmpty(distro.VmwareToolsVersion) || !distro.IsVmwareToolsInstalled)
                {
                    this.panelVmWare.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    this.panelVmWare.Visibility = System.Windows.Visibility.Visible;
                }
                this.info.CpuExtraInfo = distro.CpuInfo;
                await Task.Delay(500);
            }
        }

        public override async void Tick()
        {
            /// we a want to get some idea about memory and cache
            string result = await SshConnection.Instance.RunCommandAsync("grep '^Mem\\|^Buffers\\|^Cached\\|^Swap' /proc/meminfo", 500);
            // The grep keeps the meminfo lines that start with Mem, Buffers, Cached or Swap, with
            // values in kB; on empty output the RAM labels keep their previous text.
            if (!string.IsNullOrEmpty(result))
            {
                double memTotal = 0;
                double bufCache = 0;
                double memFree = 0;
                double swapTotal = 0;
                double swapCached = 0;
                double swapFree = 0;
                /// cutting needed because also whitespace displayed
                var rLines = Regex.Split(result, "\n");
                foreach (string line in rLines)
                {
                    var sPos = line.IndexOf(":");
                    if (sPos > 0)
                    {
                        var sKey = line.Substring(0, sPos);
                        // Trim removes spaces and the characters k and B from both ends, so "
                        // 2097152 kB" yields "2097152"; keys the switch does not handle, such as
                        // MemAvailable, are ignored.
                        var sVal = line.Substring(sPos + 1).Trim(" kB".ToCharArray());
                        switch (sKey)
                        {
                            case "MemTotal":
                                // Dividing by 1024 converts kB to MB.
                                memTotal = double.Parse(sVal) / 1024;
                                break;
                            case "MemFree":
                                memFree = double.Parse(sVal) / 1024;
                                break;
                            // Buffers and Cached are summed so the tooltip can show usage without
                            // them.
                            case "Buffers":
                                bufCache += double.Parse(sVal) / 1024;
                                break;
                            case "Cached":
                                bufCache += double.Parse(sVal) / 1024;
                                break;
                            case "SwapTotal":
                                swapTotal = double.Parse(sVal) / 1024;
                                break;
                            case "SwapCached":
                                swapCached = double.Parse(sVal) / 1024;
                                break;
                            case "SwapFree":
                                swapFree = double.Parse(sVal) / 1024;
                                break;
                        }
                    }
                }
                // Used memory is total minus free, with buffers and cache included; MemTotal 2048
                // MB and MemFree 512 MB give 1536 MB used, shown as "1.5/2.0 GB (75%)" with the
                // percent truncated to an int.
                var memUsed = memTotal - memFree;
                var diffMemUsedBufferCache = memUsed - bufCache;
                this.labelRam.Text = string.Format("{0} ({1}%)",
                    this.FormatMbGb(memTotal, memUsed),
                    (int)(memUsed * 100 / memTotal * 100 / 100));
                this.labelRam.ToolTip = string.Format("-/+ buffers/cache: {0:f1} MB",
                    diffMemUsedBufferCache);
                // Swap is added to the tooltip only when present, which also avoids dividing by a
                // zero total.
                if (swapTotal > 0)
                {
                    this.labelRam.ToolTip += string.Format(
                        "\r\nSwap: {0} ({1}%)",
                        this.FormatMbGb(swapTotal, swapTotal - swapFree),
                        (int)((swapTotal - swapFree) * 100 / swapTotal * 100 / 100));
                }
            }

            /// disk status are partitially blocking and not easy portable - so we use df
            string diskstatus = await SshConnection.Instance.RunCommandAsync("df | grep ^/dev", 500);
            // df reports in 1K blocks by default, and only lines for /dev devices were kept by the
            // grep.
            List<Disk> disks = new List<Disk>();
            foreach (string line in Regex.Split(diskstatus, "\n"))
            {
                // df pads its columns with runs of spaces, so empty entries are dropped; a line
                // needs at least six columns (device, size, used, available, use%, mount).
                List<string> columns = Regex.Split(line, " ").Where(x => !string.IsNullOrEmpty(x)).ToList();
                try
                {
                    if (columns.Count > 5)
                    {
                        Disk disk = new Disk();
                        // Integer division by 1024 truncates before the value is stored as a
                        // double, so 1536 blocks give 1 MB.
                        disk.SizeTotalInMb = long.Parse(columns[1]) / 1024;
                        disk.SizeUsedInMb = long.Parse(columns[2]) / 1024;
                        disk.SizeAvailableInMb = long.Parse(columns[3]) / 1024;
                        disk.UsePercent = columns[4];
                        disk.MountPath = columns[5];
                        disks.Add(disk);
                    }
                }
                catch (Exception ex)
                {
                    // A line that fails to parse is logged and skipped without stopping the
                    // remaining lines.
                    Log.Exception(this, ex);
                }
            }
            string sDiskDisplay = string.Empty;
            foreach (Disk disk in disks)
            {
                string sDisk = FormatMbGb(disk.SizeTotalInMb, disk.SizeUsedInMb);
                sDisk += string.Format(" ({0})", disk.UsePercent);
                // The root mount is shown without its path; other mounts get the path appended.
                if (!disk.MountPath.Equals("/"))
                {
                    sDisk += string.Format(" ({0})", disk.MountPath);
                }
                // Each entry is indented by ten spaces and ends in CRLF; the final trim removes
                // the last line break and the first indent, so only the continuation lines stay
                // indented.
                sDiskDisplay += string.Format("          {0}\r\n", sDisk);
            }
            this.labelDisk.Text = sDiskDisplay.TrimEnd("\r\n".ToCharArray()).TrimStart(new [] { ' ' });
        }

        /// <summary>
        /// Formats used/total with one decimal and switches to GB once the total exceeds 1024 MB:
        /// (2048, 1536) gives "1.5/2.0 GB", while (1024, 512) gives "512.0/1024.0 MB".
        /// </summary>
        private string FormatMbGb(double TotalInMb, double UsedInMb)
        {
            string valTotal = string.Format("{0:f1}/{1:f1} MB", UsedInMb, TotalInMb);
            if (TotalInMb > 1024)
                valTotal = string.Format(
                    "{0:f1}/{1:f1} GB", UsedInMb / 1024, TotalInMb / 1024);
            // Replacing commas keeps a dot as the decimal separator under cultures that format
            // numbers with a comma.
            return valTotal.Replace(",", ".");
        }
    }
}
