/*
 * Describes one listed file: its name, its modification time as a double, a SHA-1 hash string and
 * its size, which is kept as a string. All start empty or zero, so absent keys leave those values.
 */
using Newtonsoft.Json;

namespace Lanbevel.Communication.Parsers.VirtuoSisJsonParser.VirtuoSisDataObjects
{
    public class FileListSubsystemData
    {
        public FileListSubsystemData()
        {
            FileName = string.Empty;
            FileMakeTime = 0;
            FileHashSum = string.Empty;
            FileSize = string.Empty;
        }

        [JsonProperty("filename")]
        public string FileName { get; set; }

        [JsonProperty("mtime")]
        public double FileMakeTime { get; set; }

        [JsonProperty("sha1")]
        public string FileHashSum { get; set; }

        [JsonProperty("size")]
        public string FileSize { get; set; }
    }
}
