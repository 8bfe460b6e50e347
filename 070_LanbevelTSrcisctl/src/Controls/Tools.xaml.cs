/*
 * Launches external tools against the current SSH host. ResetGui locates PuTTY, FileZilla and
 * WinSCP, stores their paths in Settings and grows a uniform grid once per extra visible button.
 * When connected, it probes the remote host for a web server, first on port 80 and then on 3000.
 * The click handlers build command lines or URIs from the SshConnection singleton's host, port and
 * credentials. Any launch error is swallowed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Web;
using System.Windows;
using Lanbevel.TS.rcis_ctl.Debian;
using Lanbevel.TS.rcis_ctl.Linux;

namespace Lanbevel.TS.rcis_ctl.Controls
{
    public partial class Tools
    {
        /// <summary>
        /// Set by ResetGui when a web port is found and read by getHttpUri; it stays 0 if no probe
        /// ever succeeded.
        /// </summary>
        int port;

        public Tools()
        {
            InitializeComponent();
            visibleOnPlatform = new List<LinuxPlatform> { LinuxPlatform.VirtuoSis, LinuxPlatform.Debian, LinuxPlatform.GenericLinux, LinuxPlatform.VoipServ, LinuxPlatform.Symphony };
        }

        public async override void ResetGui()
        {
            // Each FindTool call gets the stored path plus names to search for, and its result is
            // written back to Settings.
            Settings.Data.PuttyExe = ThirdParty.FindTool("putty.exe", Settings.Data.PuttyExe, "PuTTY", "PuTTY_is1");
            Settings.Data.FileZillaExe = ThirdParty.FindTool("filezilla.exe", Settings.Data.FileZillaExe, "FileZilla FTP Client", "FileZilla Client");
            Settings.Data.WinScpExe = ThirdParty.FindTool("WinSCP.exe", Settings.Data.WinScpExe, "WinSCP", "winscp3_is1");

            // The grid starts at 1×1, and IncreaseGrid adds a cell for each extra button shown.
            grid.Columns = 1;
            grid.Rows = 1;

            filezilla.Visibility = Visibility.Collapsed;
            if (!String.IsNullOrEmpty(Settings.Data.FileZillaExe))
            {
                IncreaseGrid();
                filezilla.Visibility = Visibility.Visible;
            }
            winscp.Visibility = Visibility.Collapsed;
            if (!String.IsNullOrEmpty(Settings.Data.WinScpExe))
            {
                IncreaseGrid();
                winscp.Visibility = Visibility.Visible;
            }

            browser.Visibility = Visibility.Collapsed;
            // The main window's start calls this before any connection, for the tool paths only.
            if (!SshConnection.Instance.isConnected)
                return;
            // Port 80 wins if active; 3000 is probed only over IPv4 and only when 80 is not
            // active.
            if (await Debian.Process.IsPortActiveAsync(80))
            {
                IncreaseGrid();
                browser.Visibility = Visibility.Visible;
                port = 80;
            }
            else if (SshConnection.Instance.IsIPv4 && await Debian.Process.IsPortActiveAsync(3000))
            {
                IncreaseGrid();
                browser.Visibility = Visibility.Visible;
                port = 3000;
            }
        }

        /// <summary>
        /// The first call widens the grid to two columns and later calls set two rows, so it caps
        /// at 2×2; e.g. FileZilla, WinSCP and a browser give 1×1, then 2×1, then 2×2.
        /// </summary>
        private void IncreaseGrid()
        {
            if (grid.Columns < 2)
            {
                grid.Columns = 2;
            }
            else
            {
                grid.Rows = 2;
            }
        }

        private void ButtonPutty_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                using (var process = new System.Diagnostics.Process())
                {
                    if (String.IsNullOrEmpty(Settings.Data.PuttyExe))
                    {
                        // With no PuTTY path found, the KiTTY executable from PuttyWindow is used
                        // instead.
                        process.StartInfo.FileName = PuttyWindow.KittyExe;
                    }
                    else
                    {
                        process.StartInfo.FileName = Settings.Data.PuttyExe;
                    }
                    // This yields e.g. -ssh -pw "secret" -P 22 "root"@"host".
                    process.StartInfo.Arguments = string.Format("-ssh -pw {0} -P {1} {2}@{3}"
                        , QuoteArgument(SshConnection.Instance.Password)
                        , SshConnection.Instance.Port.ToString()
                        , QuoteArgument(SshConnection.Instance.Username)
                        , QuoteArgument(SshConnection.Instance.Host));
                    process.Start();
                }
            }
            catch { }
        }

        /// <summary>
        /// Quotes a value so the Windows command-line parser gives back the exact string:
        /// backslashes stay literal unless a quote follows them. Before an embedded quote, n
        /// backslashes become 2n+1, and trailing backslashes are doubled before the closing quote.
        /// E.g. a\"b becomes "a\\\"b" and x\ becomes "x\\".
        /// </summary>
        private static string QuoteArgument(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                // An empty value still produces a "" argument, so the following arguments keep
                // their positions.
                return "\"\"";
            }
            var builder = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in value)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                builder.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
                builder.Append(c);
                backslashes = 0;
            }
            builder.Append('\\', backslashes * 2);
            builder.Append('"');
            return builder.ToString();
        }

        private void ButtonFileZilla_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                using (var process = new System.Diagnostics.Process())
                {
                    process.StartInfo.FileName = Settings.Data.FileZillaExe;
                    process.StartInfo.Arguments = getSftpUri().ToString();
                    process.Start();
                }
            }
            catch { }
        }

        private void ButtonWinScp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                using (var process = new System.Diagnostics.Process())
                {
                    process.StartInfo.FileName = Settings.Data.WinScpExe;
                    process.StartInfo.Arguments = getSftpUri().ToString();
                    process.Start();
                }
            }
            catch { }
        }

        private Uri getSftpUri()
        {
            var uriBuilder = new UriBuilder("sftp", SshConnection.Instance.Host, SshConnection.Instance.Port);
            // The user name and password are URL-encoded so characters such as '@' or ':' do not
            // split the URI.
            uriBuilder.UserName = HttpUtility.UrlEncode(SshConnection.Instance.Username);
            uriBuilder.Password = HttpUtility.UrlEncode(SshConnection.Instance.Password);
            return uriBuilder.Uri;
        }
        private Uri getHttpUri()
        {
            // Uses the port chosen in ResetGui, with the SSH host.
            var uriBuilder = new UriBuilder("http", SshConnection.Instance.Host, port);
            return uriBuilder.Uri;
        }

        private void ButtonBrowser_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The http URI is passed to Process.Start as a plain string rather than as an
                // executable path.
                System.Diagnostics.Process.Start(getHttpUri().ToString());
            }
            catch { }
        }
    }
}
