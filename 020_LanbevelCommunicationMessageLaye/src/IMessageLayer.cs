/*
 * Entry point to the message layer. It has one property per fixed message group and a lookup of
 * any group by Type. It also holds the connected IISNr, the ICX challenge flag, and two tunnels: a
 * WAN one set through WANRegion and an IP one through TunneledServer.
 */
using System;
using Lanbevel.Common.Contracts;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// The message groups and tunnels of the message layer (members of MessageLayer its callers use).
    /// </summary>
    public interface IMessageLayer
    {
        IAccessMsgs AccessMessages { get; }
        IConnectMsgs ConnectMessages { get; }
        IDeviceMsgs DeviceMessages { get; }
        IISMsgs ISMessages { get; }
        ISubscriberMsgs SubscriberMessages { get; }
        IEE880Msgs EE880Messages { get; }
        IMonitorFunctionMsgs MonitorFunctionMsgs { get; }
        IComwinMsgs ComwinMsgs { get; }
        IDownloadMsgs DownloadMsgs { get; }
        ILicenseMsgs LicenseMsgs { get; }
        IWANMsgs WANMsgs { get; }
        ISisMsgs SisMsgs { get; }

        /// <summary>
        /// The only member that selects a group by Type, so a group without a property here can
        /// still be asked for.
        /// </summary>
        IMessageGroup GetMessageGroup(Type t);

        IISNr ConnectedISNumber { get; set; }

        bool ICXChallengeEnabled { get; set; }

        IWANRegion WANRegion { get; set; }
        /// <summary>
        /// Tunnel setup and discard, and WAN connect and disconnect, report their outcome as a
        /// bool.
        /// </summary>
        bool SetupWANTunnel();
        bool DiscardWANTunnel();
        /// <summary>
        /// Takes the region as an argument, besides the settable WANRegion property.
        /// </summary>
        bool ConnectToWAN(IWANRegion wanRegion);
        bool DisconnectWAN();

        IPServerDetail TunneledServer { get; set; }
        bool SetupIPTunnel();
        bool DiscardIPTunnel();
    }
}
