/*
 * A client entry in MasterData.Clients: the SisSipBase settings plus a subscriber number string
 * and a byte-sized address from 0 to 255.
 */
using Newtonsoft.Json;

namespace Lanbevel.Communication.CommunicationCCT
{
    public class SisCli : SisSipBase
    {
        public SisCli()
        {
            SubscriberNumber = string.Empty;
            Address = 0;
        }

        [JsonProperty("subscriber-number")]
        public string SubscriberNumber { get; set; }

        [JsonProperty("address")]
        public byte Address { get; set; }

    }

}
