using System;
using System.Windows.Forms;
using Lanbevel.Common.Contracts;

namespace Lanbevel.Communication.Configuration.Editor
{
    /// <summary>
    /// Client side of the hub's configuration service for the CCT: the editable adapter
    /// configuration, the connection settings dialog, the IS query form and the IP tunnel.
    /// A null internal address suffix reaches an external hub, a suffix the in-process one.
    /// </summary>
    public class ComAdapterConfigClient : IDisposable
    {
        private const string IPNull = "0.0.0.0";

        private readonly string internalAddressSuffix;

        public ComAdapterConfigClient(string internalAddressSuffix)
        {
            this.internalAddressSuffix = internalAddressSuffix;
            ServiceModelProperties.InternalAddressSuffix = internalAddressSuffix;
            ComAdapterConfig = new MappedComAdapterConfiguration(internalAddressSuffix);
            ComAdapterConfig.Connect();
            ConfigDialogSettings = new ConfigDialogSettings();
        }

        public MappedComAdapterConfiguration ComAdapterConfig { get; private set; }

        /// <summary>In: the values the dialog opens with; out: the values chosen in it.</summary>
        public ConfigDialogSettings ConfigDialogSettings { get; private set; }

        /// <summary>Shows the connection settings dialog; true when it was closed with OK.</summary>
        public bool ShowConfigDialog()
        {
            var dialog = new ConfigDialog(internalAddressSuffix, ComAdapterConfig, ConfigDialogSettings.CurrentNetworkInterface)
            {
                Connection = ConfigDialogSettings.Connection,
                Exclusive = ConfigDialogSettings.Exclusive,
                CommandTimeout = ConfigDialogSettings.CommandTimeout,
                Retries = ConfigDialogSettings.Retries
            };
            if (dialog.ShowDialog() != DialogResult.OK)
                return false;

            ConfigDialogSettings.Connection = dialog.Connection;
            ConfigDialogSettings.Exclusive = dialog.Exclusive;
            ConfigDialogSettings.CommandTimeout = dialog.CommandTimeout;
            ConfigDialogSettings.Retries = dialog.Retries;
            ConfigDialogSettings.CurrentNetworkInterface = dialog.CurrentNetworkInterface;
            return true;
        }

        /// <summary>
        /// Shows the IS query form; an address (tunnel) chosen there becomes the remote endpoint of
        /// the given TCP connection, which is then saved.
        /// </summary>
        public void ShowISQueryForm(string connection)
        {
            using (var queryForm = new ISQueryForm(ComAdapterConfig, ConfigDialogSettings.CurrentNetworkInterface))
            {
                queryForm.ShowDialog();
                ConfigDialogSettings.CurrentNetworkInterface = queryForm.CurrentNetworkInterface;

                var element = ComAdapterConfig.GetTcpConnectionElement(connection);
                if (element == null || string.IsNullOrEmpty(queryForm.IPAddress))
                    return;

                element.Tcp.RemoteEndpoint.Host = queryForm.IPAddress;
                if (queryForm.Port != 0)
                    element.Tcp.RemoteEndpoint.Port = queryForm.Port;
                ComAdapterConfig.Save();
            }
        }

        public IPServerDetail GetTunneledServer()
        {
            return ComAdapterConfig.GetTunneledServer();
        }

        /// <summary>Opens the tunnel of the server (its tunnel address on its tunnel adapter).</summary>
        public bool SetupIPTunnel(IPServerDetail tunneledServer)
        {
            return tunneledServer != null && ComAdapterConfig.SetTunnelIPAddress(tunneledServer.TunnelNetDevice, tunneledServer, tunneledServer.TunnelIPAddress);
        }

        /// <summary>Closes the tunnel of the server (tunnel address 0.0.0.0).</summary>
        public bool DiscardIPTunnel(IPServerDetail tunneledServer)
        {
            return tunneledServer != null && ComAdapterConfig.SetTunnelIPAddress(tunneledServer.TunnelNetDevice, tunneledServer, IPNull);
        }

        public void Dispose()
        {
            ComAdapterConfig.Dispose();
        }
    }
}
