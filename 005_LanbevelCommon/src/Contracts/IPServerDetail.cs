using System.Collections.Generic;
using System.Runtime.Serialization;
using Lanbevel.Communication.Contract;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Common.Contracts
{
    /// <summary>
    /// An intercom server found by the IS query, as sent to the clients: a copy of the station's
    /// <see cref="IIPTerminalDetail"/> values plus the IP tunnel set up to it from a client adapter.
    /// Setting IP address, subnet mask, router or description records the new value in
    /// <see cref="ChangedProperties"/> (the edits to write back) until the list is committed.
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

        private string ipAddress, subnetMask, routerIP, description;
        private IDictionary<QueryProperties, string> changedProperties;

        [DataMember] public string MacAddress { get; set; }
        [DataMember] public string IPAddress { get => ipAddress; set => Track(QueryProperties.IPAddress, ref ipAddress, value); }
        [DataMember] public string SubnetMask { get => subnetMask; set => Track(QueryProperties.SubnetMask, ref subnetMask, value); }
        [DataMember] public string RouterIP { get => routerIP; set => Track(QueryProperties.RouterIP, ref routerIP, value); }
        [DataMember] public int FirstPort { get; set; }
        [DataMember] public string Password { get; set; }
        [DataMember] public string Description { get => description; set => Track(QueryProperties.Name, ref description, value); }
        [DataMember] public string HostName { get; set; }
        [DataMember] public int MarkColor { get; set; }
        [DataMember] public string CallNr { get; set; }
        [DataMember] public Lanbevel.Common.DataTypes.ISNr ISNr { get; set; }
        [DataMember] public Lanbevel.Common.Defines.IntercomServerTypes Type { get; set; }

        [DataMember] public string TunnelIPAddress { get; set; }
        [DataMember] public string TunnelSubnetMask { get; set; }
        [DataMember] public string TunnelOwnerMac { get; set; }
        [DataMember] public NetDevice TunnelNetDevice { get; set; }

        public TranslateIntercomServerTypeCallback TypeTranslationCallback { get; set; }

        public string ISNrString => ISNr?.ToString();
        public string TypeText => TypeTranslationCallback != null ? TypeTranslationCallback(Type) : Type.ToString();

        public IDictionary<QueryProperties, string> ChangedProperties => changedProperties ?? (changedProperties = new Dictionary<QueryProperties, string>());

        public byte[] IPAddressBytes => Conversions.IPAddressStringToBytes(IPAddress);

        /// <summary>The network address of the server (IP address and subnet mask).</summary>
        public string NetAddress => Conversions.IPAddressBytesToString(Conversions.ToNetworkAddress(IPAddressBytes, Conversions.IPAddressStringToBytes(SubnetMask)));

        public bool HasTunnel()
        {
            return !string.IsNullOrEmpty(TunnelIPAddress) && TunnelIPAddress != "0.0.0.0";
        }

        public void ResetTunnelInfo()
        {
            TunnelIPAddress = TunnelSubnetMask = TunnelOwnerMac = null;
            TunnelNetDevice = null;
        }

        private void Track(QueryProperties property, ref string field, string value)
        {
            if (field != value)
                ChangedProperties[property] = value;
            field = value;
        }
    }

    [CollectionDataContract]
    public class IPServerDetails : List<IPServerDetail>
    {
        /// <summary>Takes the current values as the unchanged state (forgets recorded edits).</summary>
        public void Commit()
        {
            ForEach(server => server.ChangedProperties.Clear());
        }
    }
}
