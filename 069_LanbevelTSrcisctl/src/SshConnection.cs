using Lanbevel.Support.Logging;
using Lanbevel.Support.NetworkUtils;
using Lanbevel.TS.rcis_ctl.Linux;
using Renci.SshNet;
using Renci.SshNet.Common;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace Lanbevel.TS.rcis_ctl
{
    /// <summary>
    /// The one SSH session (SSH.NET) that every class of the tool runs its commands through. File
    /// transfers open their own SFTP session with the same connection data.
    /// </summary>
    public class SshConnection
    {
        private static readonly SshConnection instance = new SshConnection();

        private ConnectionInfo connectionInfo;
        private SshClient client;

        public static SshConnection Instance
        {
            get { return instance; }
        }

        public string VirtuoSisDefaultUsername { get; } = "lanbevel";
        public string VirtuoSisDefaultPassword { get; } = "lanbevel";

        public LinuxPlatform Platform { get; private set; }

        /// <summary>
        /// The data of the last successful login (HOST without its port), kept for a reconnect and
        /// for the tools started with it.
        /// </summary>
        public string Host { get; private set; }
        public string Username { get; private set; }
        public string Password { get; private set; }
        public int Port { get; private set; } = 22;

        /// <summary>
        /// The port of the SSH server as the host itself sees it ($SSH_CONNECTION), which differs
        /// from Port when the connection goes through a forwarded port.
        /// </summary>
        public int RemotePort { get; private set; } = 22;

        /// <summary>
        /// True when the host took the connection on an IPv4 address.
        /// </summary>
        public bool IsIPv4 { get; private set; }

        /// <summary>
        /// The groups of the logged-in user (id -Gn).
        /// </summary>
        public List<string> UserGroups { get; private set; } = new List<string>();

        public bool AsteriskPresent { get; private set; }

        /// <summary>
        /// Written to a shell stream, it ends the command running there.
        /// </summary>
        public string CtrlC { get; } = "\u0003";

        /// <summary>
        /// Echoed before and after a command written to a shell stream, so the reader knows where
        /// the command's own output begins and ends.
        /// </summary>
        public string ShellStreamStartIndicator { get; } = "ShElLsTrEaMsTaRt";
        public string ShellStreamEndIndicator { get; } = "ShElLsTrEaMeNd";

        /// <summary>
        /// True when logged in as uid 0, so commands need no sudo prefix.
        /// </summary>
        public bool Root { get; private set; }

        public bool isConnected
        {
            get { return client != null && client.IsConnected; }
        }

        /// <summary>
        /// Returns "Connected", "Wrong password" when the server refuses the login, or the error
        /// text. HOST may carry a port ("10.10.0.1:17000"); the timeout is given in seconds.
        /// </summary>
        public string Connect(string host, string username, string password, string timeout)
        {
            Disconnect();
            try
            {
                var (hostName, port) = NetworkUtils.SplitHostPort(host, 22);
                connectionInfo = new ConnectionInfo(hostName, port, username, new PasswordAuthenticationMethod(username, password))
                { Timeout = TimeSpan.FromSeconds(double.Parse(timeout, CultureInfo.InvariantCulture)) };
                client = new SshClient(connectionInfo);
                // The whole login waits at most the timeout: under Mono SSH.NET applies it to the
                // TCP connect only, not to a server that accepts and stays silent.
                Task connect = Task.Run(() => client.Connect());
                if (Task.WhenAny(connect, Task.Delay(connectionInfo.Timeout)).Result != connect)
                    throw new SshOperationTimeoutException($"No answer from {host} within {timeout} s");
                connect.GetAwaiter().GetResult();
                Log.Info(this, $"Connected to {username}@{host}");
                Host = hostName;
                Port = port;
                Username = username;
                Password = password;
                Root = RunCommand("id -u").Equals("0");
                UserGroups = RunCommand("id -Gn").Split(' ').ToList();
                // client address, client port, server address, server port
                string[] sshConnection = RunCommand("echo $SSH_CONNECTION").Split(' ');
                RemotePort = sshConnection.Length > 3 && int.TryParse(sshConnection[3], out int remotePort) ? remotePort : port;
                IsIPv4 = IPAddress.TryParse(sshConnection.Length > 3 ? sshConnection[2] : hostName, out IPAddress address) &&
                         address.AddressFamily == AddressFamily.InterNetwork;
                AsteriskPresent = FileExists("/usr/sbin/asterisk", true);
                Platform = Linux.Platform.Detect();
                return "Connected";
            }
            catch (SshAuthenticationException ex)
            {
                Log.Exception(this, ex);
                Disconnect();
                return "Wrong password";
            }
            catch (Exception ex)
            {
                Log.Exception(this, ex);
                Disconnect();
                return ex.Message;
            }
        }

        public void Disconnect()
        {
            client?.Dispose();
            client = null;
        }

        /// <summary>
        /// Returns the standard output without leading and trailing white space. The timeout is
        /// given in milliseconds; -1 waits without limit.
        /// </summary>
        public string RunCommand(string command, int timeout = 60000)
        {
            Log.Debug(this, $"Run: {command}");
            using (SshCommand sshCommand = client.CreateCommand(command))
            {
                sshCommand.CommandTimeout = TimeSpan.FromMilliseconds(timeout);
                return sshCommand.Execute().Trim();
            }
        }

        public Task<string> RunCommandAsync(string command, int timeout = 60000)
        {
            return Task.Run(() => RunCommand(command, timeout));
        }

        /// <summary>
        /// Runs the command in a login shell and hands each output line to progress until the
        /// command ends or the token is cancelled.
        /// </summary>
        public Task RunCommandViaShellStreamAsync(string command, CancellationToken token, Action<string> progress)
        {
            return Task.Run(() =>
            {
                using (ShellStream shellStream = client.CreateShellStream("dumb", 200, 24, 800, 600, 4096))
                {
                    // The quotes split the end marker, so only the echo output matches it, not
                    // the echoed command line.
                    shellStream.WriteLine($"{command} ; echo ShElL\"\"EnD");
                    while (!token.IsCancellationRequested && isConnected)
                    {
                        string line = shellStream.ReadLine(TimeSpan.FromSeconds(1));
                        if (line == null) continue;
                        line = LinuxHelper.RemoveTerminalCharacters(line).TrimEnd('\r');
                        if (line.Equals("ShElLEnD")) break;
                        if (line.Contains("ShElL\"\"EnD")) continue;
                        progress(line);
                    }
                }
            });
        }

        /// <summary>
        /// An interactive shell on the "dumb" terminal; the name only tells the log who opened it.
        /// </summary>
        public Task<ShellStream> CreateShellStreamAsync(int bufferSize, string name = "")
        {
            return Task.Run(() =>
            {
                Log.Debug(this, $"Create shell stream {name}");
                return client.CreateShellStream("dumb", 200, 24, 800, 600, bufferSize);
            });
        }

        /// <summary>
        /// Returns what the stream gave up to and including the text, or an empty string when the
        /// text did not come within the timeout.
        /// </summary>
        public Task<string> ExpectFromShellStreamAsync(ShellStream shellStream, string text, TimeSpan timeout)
        {
            return Task.Run(() => shellStream.Expect(text, timeout) ?? string.Empty);
        }

        /// <summary>
        /// Closes the stream, if any, and clears the caller's field.
        /// </summary>
        public void CloseShellStream(ref ShellStream shellStream)
        {
            shellStream?.Dispose();
            shellStream = null;
        }

        /// <param name="executable">test -x instead of test -e</param>
        public bool FileExists(string path, bool executable = false)
        {
            return RunCommand($"test {(executable ? "-x" : "-e")} {Debian.Packaging.ShellQuote(path)} && echo true").Equals("true");
        }

        public Task<bool> FileExistsAsync(string path, bool executable = false)
        {
            return Task.Run(() => FileExists(path, executable));
        }

        public Task<string> GetContentOfFileAsync(string path)
        {
            return RunCommandAsync($"cat {Debian.Packaging.ShellQuote(path)}");
        }

        public Shell CreateShell(Stream input, Stream output, Stream extendedOutput)
        {
            return client.CreateShell(input, output, extendedOutput);
        }

        /// <summary>
        /// Returns false, after telling progress why, when the download fails.
        /// </summary>
        public Task<bool> DownloadFileAsync(string remoteFile, string localFile, bool showProgress, Action<string> progress)
        {
            return Task.Run(() =>
            {
                try
                {
                    using (SftpClient sftp = new SftpClient(connectionInfo))
                    {
                        sftp.Connect();
                        long size = Math.Max(1, sftp.GetAttributes(remoteFile).Size);
                        using (FileStream stream = File.Create(localFile))
                        {
                            sftp.DownloadFile(remoteFile, stream, bytes =>
                            {
                                if (showProgress) progress($"Downloading {Path.GetFileName(remoteFile)}: {(long)bytes * 100 / size}%");
                            });
                        }
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    Log.Exception(this, ex);
                    progress($"Download of {remoteFile} failed: {ex.Message}");
                    return false;
                }
            });
        }

        public Task<bool> UploadFileAsync(FileInfo file, string remoteDirectory, Action<string> progress)
        {
            return UploadFilesAsync(new List<FileInfo>() { file }, remoteDirectory, progress);
        }

        /// <summary>
        /// Uploads each file under its own name into the remote directory. Returns false, after
        /// telling progress why, at the first file that fails.
        /// </summary>
        public Task<bool> UploadFilesAsync(List<FileInfo> files, string remoteDirectory, Action<string> progress)
        {
            return Task.Run(() =>
            {
                try
                {
                    using (SftpClient sftp = new SftpClient(connectionInfo))
                    {
                        sftp.Connect();
                        foreach (FileInfo file in files)
                        {
                            using (FileStream stream = file.OpenRead())
                            {
                                long size = Math.Max(1, file.Length);
                                sftp.UploadFile(stream, $"{remoteDirectory}/{file.Name}",
                                    bytes => progress($"Uploading {file.Name}: {(long)bytes * 100 / size}%"));
                            }
                        }
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    Log.Exception(this, ex);
                    progress($"Upload failed: {ex.Message}");
                    return false;
                }
            });
        }

        /// <summary>
        /// Forwards the port on the remote loopback to the same port on the local loopback.
        /// </summary>
        public Task<ForwardedPortRemote> AddForwardedPortRemoteAsync(uint port)
        {
            return Task.Run(() =>
            {
                var forwardedPort = new ForwardedPortRemote("127.0.0.1", port, "127.0.0.1", port);
                client.AddForwardedPort(forwardedPort);
                forwardedPort.Start();
                return forwardedPort;
            });
        }

        public Task StopPortForwardingAsync(ForwardedPortRemote forwardedPort)
        {
            return Task.Run(() =>
            {
                if (forwardedPort == null) return;
                forwardedPort.Stop();
                client?.RemoveForwardedPort(forwardedPort);
            });
        }
    }
}
