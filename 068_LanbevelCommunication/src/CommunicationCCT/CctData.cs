/*
 * Carries the "cct" part of MetaData: version, operating system and locale strings plus an
 * unsigned timestamp. All start empty or zero, so a loaded file that lacks one of these keys
 * leaves that default in place.
 */
using Newtonsoft.Json;

namespace Lanbevel.Communication.CommunicationCCT
{
    public class CctData
    {
        public CctData()
        {
            CctVersion = string.Empty;
            OperatingSystem = string.Empty;
            Locale = string.Empty;
            Timestamp = 0;
        }

        [JsonProperty("cct-version")]
        public string CctVersion { get; set; }

        [JsonProperty("os")]
        public string OperatingSystem { get; set; }

        [JsonProperty("timestamp")]
        public uint Timestamp { get; set; }

        [JsonProperty("locale")]
        public string Locale { get; set; }
    }
}
