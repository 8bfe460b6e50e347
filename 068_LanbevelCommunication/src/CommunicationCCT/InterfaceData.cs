/*
 * One network interface entry in SisData.Interfaces, holding a name, outbound and configurable
 * flags and a list of address strings. The list starts empty, so a file without "addresses" still
 * yields a usable list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Lanbevel.Communication.CommunicationCCT
{
    public class InterfaceData
    {
        public InterfaceData()
        {
            Name = string.Empty;
            Outbound = false;
            Configurable = false;

            if (Addresses == null)
            {
                Addresses = new List<string>();
            }
        }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("outbound")]
        public bool Outbound { get; set; }

        [JsonProperty("configurable")]
        public bool Configurable { get; set; }

        [JsonProperty("addresses")]
        public IList<string> Addresses { get; set; }
    }
}
