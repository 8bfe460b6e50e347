using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Lanbevel.Common.Contracts
{
    /// <summary>
    /// An intercom server found by the IS query, as sent to the clients: a copy of the station's
    /// <see cref="IIPTerminalDetail"/> values plus the IP tunnel set up to it from a client adapter.
    /// </summary>
    [DataContract]
    public class IPServerDetail : IIPTerminalDetail
    {
        public IPServerDetail()
        {
        }

        public IPServerDetail(IIPTerminalDetail station)
        {
            MacAddress = station.MacAddress;
            IPAddress = station.IPAddress;
            SubnetMask = station.SubnetMask;
            RouterIP = station.RouterIP;
            FirstPort = station.FirstPort;
            Password = station.Password;
            Description = station.Description;
            HostName = station.HostName;
            MarkColor = station.MarkColor;
            CallNr = station.CallNr;
        }

        [DataMember] public string MacAddress { get; set; }
        [DataMember] public string IPAddress { get; set; }
        [DataMember] public string SubnetMask { get; set; }
        [DataMember] public string RouterIP { get; set; }
        [DataMember] public int FirstPort { get; set; }
        [DataMember] public string Password { get; set; }
        [DataMember] public string Description { get; set; }
        [DataMember] public string HostName { get; set; }
        [DataMember] public int MarkColor { get; set; }
        [DataMember] public string CallNr { get; set; }

        [DataMember] public string TunnelIPAddress { get; set; }
        [DataMember] public string TunnelSubnetMask { get; set; }
        [DataMember] public string TunnelOwnerMac { get; set; }
        [DataMember] public NetDevice TunnelNetDevice { get; set; }

        public bool HasTunnel()
        {
            return !string.IsNullOrEmpty(TunnelIPAddress) && TunnelIPAddress != "0.0.0.0";
        }
    }

    [CollectionDataContract]
    public class IPServerDetails : List<IPServerDetail>
    {
    }
}
