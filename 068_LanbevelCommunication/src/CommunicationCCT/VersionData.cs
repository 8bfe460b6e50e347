/*
 * Wraps the top-level "version" number. The parameterless constructor sets it to 1 and the other
 * constructor takes any value; ManageJsonData overwrites it from the file's "version" key.
 */
using System.ComponentModel;
using Newtonsoft.Json;

namespace Lanbevel.Communication.CommunicationCCT
{
    public class VersionData
    {
        public VersionData()
        {
            Version = 1;
        }

        public VersionData(int version)
        {
            Version = version;
        }

        [JsonProperty("version")]
        [DefaultValue(1)]
        public int Version { get; set; }
    }
}
