/*
 * Keeps the static Interfaces collection in step with the remote host's network interfaces.
 * UpdateAsync lists /sys/class/net, adds names not yet known and drops names that have
 * disappeared. Then, for each remaining interface, it parses ip addr show output into the up
 * state, MAC address and IPv4/IPv6 addresses, and reads the ifindex. Every property setter goes
 * through Set on the observable base.
 */
using Lanbevel.Support.Logging;
using MyToolkit.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Lanbevel.TS.rcis_ctl.Linux
{
    public class NetworkInterface : ObservableObject
    {
        /// <summary>
        /// Shared by all callers and changed only by UpdateAsync.
        /// </summary>
        public static ObservableCollection<NetworkInterface> Interfaces = new ObservableCollection<NetworkInterface>();

        private string name;
        public string Name
        {
            get { return name; }
            set { Set(ref name, value); }
        }

        private string macAddress;
        public string MacAddress
        {
            get { return macAddress; }
            set { Set(ref macAddress, value); }
        }

        private bool isUp;
        public bool IsUp
        {
            get { return isUp; }
            set { Set(ref isUp, value); }
        }

        private int ifIndex;
        public int IfIndex
        {
            get { return ifIndex; }
            set { Set(ref ifIndex, value); }
        }

        private List<string> ipv4Addresses;
        public List<string> Ipv4Addresses
        {
            get { return ipv4Addresses; }
            set { Set(ref ipv4Addresses, value); }
        }

        private List<string> ipv6Addresses;
        public List<string> Ipv6Addresses
        {
            get { return ipv6Addresses; }
            set { Set(ref ipv6Addresses, value); }
        }

        public NetworkInterface(string name)
        {
            Name = name;
            Ipv4Addresses = new List<string>();
            Ipv6Addresses = new List<string>();
        }

        public static async Task UpdateAsync()
        {
            // get new list of interfaces
            var ipCommand = "ip";
            // Symphony hosts get the full /sbin path to ip.
            if (SshConnection.Instance.Platform == LinuxPlatform.Symphony)
            {
                ipCommand = "/sbin/ip";
            }
            // Takes one interface name per line from /sys/class/net; each entry is trimmed, and
            // empty names such as the one left by a trailing newline are skipped.
            var currentInterfaces = Regex.Split(await SshConnection.Instance.RunCommandAsync("ls -1 /sys/class/net/", 1000), "\n").Select(s => s.Trim()).Where(s => s.Length > 0);

            // add new interfaces
            foreach (var name in currentInterfaces)
            {
                if (!Interfaces.Any(x => x.Name.Equals(name)))
                {
                    Interfaces.Add(new NetworkInterface(name));
                }
            }

            // remove non-existent interfaces
            foreach (var intf in Interfaces.Reverse())
            {
                // Reverse() iterates a buffered copy, so removing from Interfaces inside the loop
                // is allowed.
                if (currentInterfaces.FirstOrDefault(x => x.Equals(intf.Name)) == null)
                {
                    Interfaces.Remove(Interfaces.FirstOrDefault(x => x.Name.Equals(intf.Name)));
                }
            }

            // update parameters of interfaces
            foreach (var intf in Interfaces.Reverse())
            {
                try
                {
                    var ip_command_output = await SshConnection.Instance.RunCommandAsync($"{ipCommand} addr show {intf.Name}", 1000);
                    // True when UP appears between the angle brackets of the flag list, e.g.
                    // <BROADCAST,MULTICAST,UP,LOWER_UP>.
                    intf.IsUp = Regex.IsMatch(ip_command_output, @"(<)(.*)(UP)(.*)(>)");
                    // Takes the 17 characters after "ether ", e.g. aa:bb:cc:dd:ee:ff; with no
                    // match the group is empty, so the MAC becomes an empty string.
                    intf.MacAddress = Regex.Match(ip_command_output, @"(ether )(.{17})").Groups[2].ToString();
                    intf.Ipv4Addresses.Clear();
                    intf.Ipv6Addresses.Clear();
                    // The prefix is read as all the digits that follow the slash.
                    foreach (Match m in Regex.Matches(ip_command_output, @"(inet )(.*)/(\d+)"))
                    {
                        var address = $"{m.Groups[2]}/{m.Groups[3]}";
                        if (!intf.Ipv4Addresses.Contains(address)) intf.Ipv4Addresses.Add(address);
                    }
                    foreach (Match m in Regex.Matches(ip_command_output, @"(inet6 )(.*)/(\d+)"))
                    {
                        var address = $"{m.Groups[2]}/{m.Groups[3]}";
                        if (!intf.Ipv6Addresses.Contains(address)) intf.Ipv6Addresses.Add(address);
                    }

                    // A non-numeric ifindex throws here; the catch logs it, and the interface
                    // keeps the values already set and is not moved.
                    intf.IfIndex = int.Parse(await SshConnection.Instance.GetContentOfFileAsync($"/sys/class/net/{intf.Name}/ifindex"));
                    // Removing and re-adding moves the interface to the end of the collection and
                    // raises Remove and Add notifications.
                    Interfaces.Remove(intf);
                    Interfaces.Add(intf);
                }
                catch (Exception e)
                {
                    Log.Exception(intf, e);
                }
            }
        }
    }
}
