/*
 * Numbers the server properties a query can request. Data contract serialization sends each
 * EnumMember-marked value by its name, not its number.
 */
using System.Runtime.Serialization;


namespace Lanbevel.Communication.Contract
{
    [DataContract(Namespace = "http://www.vendor.example/Lanbevel/Communication/2010/03")]
    public enum QueryProperties
    {
        [EnumMember]
        ServerID = 0x00,
        [EnumMember]
        Name = 0x01,
        [EnumMember]
        IPAddress = 0x02,
        [EnumMember]
        SubnetMask = 0x03,
        [EnumMember]
        RouterIP = 0x04
    }
}
