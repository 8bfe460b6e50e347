/*
 * The "subsystems" object, holding an array of certificate file entries that stays null if
 * "certificates" is absent.
 */
using Newtonsoft.Json;

namespace Lanbevel.Communication.Parsers.VirtuoSisJsonParser.VirtuoSisDataObjects
{
    public class FileListSubsystem
    {
        [JsonProperty("certificates")]
        public FileListSubsystemData[] FileListSubsystemCertificates { get; set; }

    }
}
