/*
 * The top-level shape of a file-list JSON file: a version number and a "subsystems" object, which
 * is left null when that key is missing.
 */
using System;
using Newtonsoft.Json;

namespace Lanbevel.Communication.Parsers.VirtuoSisJsonParser.VirtuoSisDataObjects
{
    public class FileListData
    {
        [JsonProperty("version")]
        public int Version { get; set; }

        [JsonProperty("subsystems")]
        public FileListSubsystem FileListSubsystem { get; set; }

    }
}
