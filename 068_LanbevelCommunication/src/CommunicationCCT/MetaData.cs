/*
 * Models the "meta" object: a version number plus the "cct" and "sis" sub-objects. Both
 * sub-objects are created here, so a file missing either key still yields non-null parts.
 * MetaSection is the label ManageJsonData places before this object's text.
 */
using Newtonsoft.Json;

namespace Lanbevel.Communication.CommunicationCCT
{
    public class MetaData
    {
        public static string MetaSection = ",\r\n\"meta\": ";

        public MetaData()
        {
            Version = 0;

            if (DataOfCct == null)
            {
                DataOfCct = new CctData();
            }

            if (DataOfSis == null)
            {
                DataOfSis = new SisData();
            }
        }

        [JsonProperty("version")]
        public int Version { get; set; }

        [JsonProperty("cct")]
        public CctData DataOfCct { get; set; }

        [JsonProperty("sis")]
        public SisData DataOfSis { get; set; }
    }
}
