/*
 * One application entry in SisData.Apps: a name and a version string, both starting empty, mapped
 * to the JSON keys "name" and "app-version".
 */
using Newtonsoft.Json;

namespace Lanbevel.Communication.CommunicationCCT
{
    public class AppData
    {
        public AppData()
        {
            Name = string.Empty;
            Version = string.Empty;
        }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("app-version")]
        public string Version { get; set; }
    }
}
