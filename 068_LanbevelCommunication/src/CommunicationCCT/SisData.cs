/*
 * Models the "sis" part of MetaData: a serial number, platform and version strings, and lists of
 * key subscribers, apps and interfaces. The lists start empty. Unlike the list properties of
 * HostData and MasterData, they carry no NullValueHandling.Ignore, so a list set to null is
 * written as a JSON null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Lanbevel.Communication.CommunicationCCT
{
    public class SisData
    {
        public SisData()
        {
            SerialNumber = 0;
            Platform = string.Empty;
            SisVersion = string.Empty;

            if (KeySubscribers == null)
            {
                KeySubscribers = new List<KeySubscriber>();
            }

            if (Apps == null)
            {
                Apps = new List<AppData>();
            }

            if (Interfaces == null)
            {
                Interfaces = new List<InterfaceData>();
            }
        }

        /// <summary>
        /// This is unsigned, so a negative serial number in a loaded file makes deserialization
        /// throw.
        /// </summary>
        [JsonProperty("serial-number")]
        public uint SerialNumber { get; set; }

        [JsonProperty("platform")]
        public string Platform { get; set; }

        [JsonProperty("sis-version")]
        public string SisVersion { get; set; }

        [JsonProperty("key-subscriber")]
        public IList<KeySubscriber> KeySubscribers { get; set; }

        [JsonProperty("apps")]
        public IList<AppData> Apps { get; set; }

        [JsonProperty("interfaces")]
        public IList<InterfaceData> Interfaces { get; set; }
    }
}
