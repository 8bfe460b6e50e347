using System.Runtime.Serialization;

namespace Lanbevel.Common.Contracts
{
    /// <summary>
    /// A network adapter as sent between the IS query service and its clients: a copy of an
    /// <see cref="INetDevice"/> (e.g. a capture device of the IP library).
    /// </summary>
    [DataContract]
    public class NetDevice : INetDevice
    {
        public NetDevice()
        {
        }

        public NetDevice(INetDevice device)
        {
            Name = device.Name;
            FriendlyName = device.FriendlyName;
            NameGuid = device.NameGuid;
            Description = device.Description;
            Address = device.Address;
            Netmask = device.Netmask;
            MacAddress = device.MacAddress;
        }

        [DataMember] public string Name { get; set; }
        [DataMember] public string FriendlyName { get; set; }
        [DataMember] public string NameGuid { get; private set; }
        [DataMember] public string Description { get; set; }
        [DataMember] public string Address { get; set; }
        [DataMember] public string Netmask { get; set; }
        [DataMember] public byte[] MacAddress { get; set; }
    }
}
