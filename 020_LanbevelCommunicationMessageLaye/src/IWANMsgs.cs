/*
 * Declares the WAN operations: reading a server's region and the list of WAN servers, then
 * creating, testing and closing a tunnel; TunnelClosedEvent takes a received message, and
 * OnTunnelClosed reports the close with no arguments.
 */
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.InterfaceFilesInterface;
using Lanbevel.Communication.ProtocolLayer;
using log4net;
using System;
using System.Reflection;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of WANMsgs that its callers use.
    /// </summary>
    public interface IWANMsgs : IMessageGroup
    {
        IWANRegion ConnectedWANRegion { get; }
        IWANRegion GetWANRegion(IISNr isNr);
        IWANIntercomServers GetWANIntercomServers();
        bool CreateTunnel(IWANRegion wanRegion);
        bool CreateTunnel(IWANRegion wanRegion, byte duration);
        bool CloseTunnel();
        bool TunnelExists();
        event TunnelClosedEventHandler OnTunnelClosed;
        void TunnelClosedEvent(IMessage msg, IDataReceived data);
    }
}
