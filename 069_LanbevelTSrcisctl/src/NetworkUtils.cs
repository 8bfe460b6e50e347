using Lanbevel.Support.Logging;
using Lanbevel.TS.rcis_ctl;
using Renci.SshNet;
using System;
using System.Threading.Tasks;

namespace Lanbevel.Support.NetworkUtils
{
    public static class NetworkUtils
    {
        /// <summary>
        /// Splits "host:port". A host without a port, or with more than one colon (an IPv6
        /// address), keeps the default port.
        /// </summary>
        public static (string, int) SplitHostPort(string host, int defaultPort)
        {
            int i = host.IndexOf(':');
            if (i > 0 && i == host.LastIndexOf(':'))
                return (host.Substring(0, i), int.Parse(host.Substring(i + 1)));
            return (host, defaultPort);
        }

        /// <summary>
        /// A VirtuoSis still in its first-boot state has the default account with its default
        /// password, whose login runs the first-boot script (the network configuration) from
        /// .bashrc. False when that account cannot log in or the script is no longer set up there.
        /// </summary>
        public static Task<bool> IsVirtuoSisUninitializedAsync(string host)
        {
            return Task.Run(() =>
            {
                try
                {
                    var (hostName, port) = SplitHostPort(host, 22);
                    string username = SshConnection.Instance.VirtuoSisDefaultUsername;
                    var connectionInfo = new ConnectionInfo(hostName, port, username,
                        new PasswordAuthenticationMethod(username, SshConnection.Instance.VirtuoSisDefaultPassword))
                    { Timeout = TimeSpan.FromSeconds(5) };
                    using (var client = new SshClient(connectionInfo))
                    {
                        client.Connect();
                        return client.RunCommand("grep -q first-boot ~/.bashrc && echo true").Result.Trim().Equals("true");
                    }
                }
                catch (Exception ex)
                {
                    Log.Debug(null, $"{host} is not in its first-boot state: {ex.Message}");
                    return false;
                }
            });
        }
    }
}
