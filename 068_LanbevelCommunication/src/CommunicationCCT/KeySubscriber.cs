/*
 * One entry of SisData.KeySubscribers, holding a MAC string, an online flag and three byte-sized
 * numbers. Each byte accepts only 0 to 255, so a larger JSON value makes deserialization throw.
 */
using Newtonsoft.Json;

namespace Lanbevel.Communication.CommunicationCCT
{
    public class KeySubscriber
    {
        public KeySubscriber()
        {
            Mac = string.Empty;
            Online = false;
            Instance = 0;
            Slot = 0;
            Subscriber = 0;
        }

        [JsonProperty("mac")]
        public string Mac { get; set; }

        [JsonProperty("online")]
        public bool Online { get; set; }

        [JsonProperty("instance")]
        public byte Instance { get; set; }

        [JsonProperty("slot")]
        public byte Slot { get; set; }

        [JsonProperty("subscriber")]
        public byte Subscriber { get; set; }
    }
}
