/*
 * Lists the remote host's network interfaces from one shared collection, refreshing it over SSH
 * every ten minutes even while the control is hidden. The list view is filtered so that only
 * interfaces with addresses appear, and loopback and cis-prefixed interfaces are left out.
 */
using Lanbevel.TS.rcis_ctl.Linux;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

namespace Lanbevel.TS.rcis_ctl.Controls
{
    /// <summary>
    /// Lógica de interacción para NetworkStatus.xaml
    /// </summary>
    public partial class NetworkStatus : SshUserControl
    {
        /// <summary>
        /// Returns the static NetworkInterface.Interfaces collection, so every instance binds to
        /// the same list that UpdateAsync refreshes.
        /// </summary>
        public ObservableCollection<NetworkInterface> NetworkInterfaceCollection { get { return NetworkInterface.Interfaces; } }

        public NetworkStatus()
        {
            InitializeComponent();

            tickWhenNotVisible = true;
            tickInterval = TimeSpan.FromMinutes(10);

            visibleOnPlatform = new List<LinuxPlatform> { LinuxPlatform.GenericLinux, LinuxPlatform.VirtuoSis, LinuxPlatform.Debian, LinuxPlatform.VoipServ, LinuxPlatform.Symphony };
        }

        public override async void Tick()
        {
            await NetworkInterface.UpdateAsync();
        }

        private void FilteredItems_Filter(object sender, FilterEventArgs e)
        {
            var iface = e.Item as NetworkInterface;
            if (iface != null)
            {
                // An interface is shown only if its name neither starts with cis nor equals lo,
                // and it has at least one IPv4 or IPv6 address; for example, eth0 with no
                // addresses is hidden. Items that are not NetworkInterface keep the default
                // Accepted value.
                e.Accepted = !iface.Name.StartsWith("cis") && !iface.Name.Equals("lo") && (iface.Ipv4Addresses.Count > 0 || iface.Ipv6Addresses.Count > 0);
            }
        }
    }
}
