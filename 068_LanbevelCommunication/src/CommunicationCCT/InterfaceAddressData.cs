/*
 * An address string with an integer netmask prefix, mapped to the JSON keys "address" and
 * "netmask-prefix", starting as an empty string and 0.
 */
using Newtonsoft.Json;

namespace Lanbevel.Communication.CommunicationCCT
{
    public class InterfaceAddressData
    {
        public InterfaceAddressData()
        {
            Address = string.Empty;
            NetMaskPrefix = 0;
        }

        [JsonProperty("address")]
        public string Address { get; set; }

        [JsonProperty("netmask-prefix")]
        public int NetMaskPrefix { get; set; }
    }
}
