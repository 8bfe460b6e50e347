/*
 * Loads a device configuration JSON file into shared model objects and writes those objects back
 * out as one JSON file. A single lazily created instance owns the version, host, master and meta
 * objects plus a file-list object; callers read them through the Get methods, change them, then
 * call SerializeFromObjectsToJson. DeserializeFromJsonToObjects takes one of two paths: text
 * containing "subsystems" becomes a FileListData, and anything else is parsed as one object whose
 * "version", "host", "meta" and "master" keys replace the matching fields. Both load and save
 * catch exceptions, log them and return false instead of throwing.
 */
using System;
using System.IO;
using Lanbevel.Communication.Parsers.VirtuoSisJsonParser.VirtuoSisDataObjects;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Lanbevel.Communication.CommunicationCCT
{
    /// <summary>
    /// The Get methods return the live objects, so edits made through them appear in the next save.
    /// A reference taken before a later load keeps pointing at the old object, because the Fill
    /// methods replace host, meta and master rather than updating them in place.
    /// </summary>
    public class ManageJsonData
    {
        private static readonly ILog Logger = LogManager.GetLogger("VirtuoSisJsonParser");
        /// <summary>
        /// Backing field for Instance; it stays null until Instance is first read.
        /// </summary>
        private static ManageJsonData instance;

        /// <summary>
        /// Closes the single JSON object after the meta section. SerializeFromObjectsToJson strips
        /// the version text's own closing brace, so this brace ends the whole document.
        /// </summary>
        private const string JsonStringEnd = "\r\n}";
        /// <summary>
        /// IndexOf returns -1 when the text is absent, so any result greater than this means the
        /// text was found.
        /// </summary>
        private const int SubStringNotFound = -1;

        private VersionData versionData;
        private HostData hostData;
        private MasterData masterData;
        private MetaData metaData;
        /// <summary>
        /// The constructor never creates this field, so GetFileListData returns null until a file
        /// containing "subsystems" has been loaded.
        /// </summary>
        private FileListData fileListData;

        public VersionData GetVersionData()
        {
            return versionData;
        }

        public HostData GetHostData()
        {
            return hostData;
        }

        public MasterData GetMasterData()
        {
            return masterData;
        }

        public MetaData GetMetaData()
        {
            return metaData;
        }

        public FileListData GetFileListData()
        {
            return fileListData;
        }

        /// <summary>
        /// Holds the full JSON text from the last SerializeFromObjectsToJson call. Each call resets
        /// it to empty at the start, so it may hold incomplete text if that call fails partway.
        /// </summary>
        public string SerializedJsonData { get; private set; }

        /// <summary>
        /// Private, so Instance is the only way to get an object. It starts the four configuration
        /// objects at their defaults, so their Get methods return non-null values before any file
        /// is loaded.
        /// </summary>
        private ManageJsonData()
        {
            SerializedJsonData = string.Empty;

            if (versionData == null)
            {
                versionData = new VersionData();
            }

            if (hostData == null)
            {
                hostData = new HostData();
            }

            if (masterData == null)
            {
                masterData = new MasterData();
            }

            if (metaData == null)
            {
                metaData = new MetaData();
            }
        }

        /// <summary>
        /// Created on the first read and reused afterwards, so all callers share one set of
        /// configuration objects.
        /// </summary>
        public static ManageJsonData Instance => instance ?? (instance = new ManageJsonData());

        /// <summary>
        /// Returns true only when every step succeeds. A null or empty path, a missing file, an
        /// empty file, text that fails to parse or a failing Fill step each log an error and return
        /// false.
        /// </summary>
        public bool DeserializeFromJsonToObjects(string path)
        {
            try
            {
                if (string.IsNullOrEmpty(path) || !File.Exists(path))
                {
                    Logger.Error($"ManageJsonData.DeserializeFromJsonToObjects: Empty or invalid file: {path}");
                    return false;
                }

                using (var reader = File.OpenText(path))
                {
                    var entireFileString = reader.ReadToEnd();
                    if (string.IsNullOrEmpty(entireFileString))
                    {
                        Logger.ErrorFormat("ManageJsonData.DeserializeFromJsonToObjects: file {0} is empty", path);
                        return false;
                    }

                    // This is an ordinal substring test over the raw text, not a key lookup. The
                    // quoted word "subsystems" anywhere, even inside a value, sends the whole file
                    // down the file-list path, and the version, host, master and meta objects stay
                    // as they were.
                    if (entireFileString.IndexOf("\"subsystems\"", StringComparison.Ordinal) > SubStringNotFound)
                    {
                        if (!FillFileListObjectWithDataFromJsonString(entireFileString))
                        {
                            Logger.Error("ManageJsonData.DeserializeFromJsonToObjects: An error occurred while deserializing the file list data!");
                            return false;
                        }
                        return true;
                    }

                    // JObject.Parse throws on malformed JSON or on a top-level value that is not
                    // an object; the catch below logs this and returns false.
                    var jsonObject = JObject.Parse(entireFileString);
                    if (jsonObject == null)
                    {
                        Logger.Error("ManageJsonData.DeserializeFromJsonToObjects: JObject is null!");
                        return false;
                    }

                    // The four Fill calls run in order and stop at the first failure, so objects
                    // from earlier steps are already replaced. For example, a "host" value that
                    // cannot be converted keeps the newly read version while meta and master keep
                    // their old contents.
                    if (!FillVersionObjectWithDataFromJsonString(jsonObject))
                    {
                        Logger.Error("ManageJsonData.DeserializeFromJsonToObjects: An error occurred while deserializing the version data!");
                        return false;
                    }

                    if (!FillHostObjectWithDataFromJsonString(jsonObject))
                    {
                        Logger.Error("ManageJsonData.DeserializeFromJsonToObjects: An error occurred while deserializing the host data!");
                        return false;
                    }

                    if (!FillMetaObjectWithDataFromJsonString(jsonObject))
                    {
                        Logger.Error("ManageJsonData.DeserializeFromJsonToObjects: An error occurred while deserializing the meta data!");
                        return false;
                    }

                    if (!FillMasterObjectWithDataFromJsonString(jsonObject))
                    {
                        Logger.Error("ManageJsonData.DeserializeFromJsonToObjects: An error occurred while deserializing the master data!");
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Error($"Exception in ManageJsonData.DeserializeFromJsonToObjects: {ex.Message}");
            }

            return false;
        }

        /// <summary>
        /// Writes the four configuration objects as one JSON object with keys in the order version,
        /// host, master, meta, replacing any existing file at path. The file-list object is not
        /// written.
        /// </summary>
        public bool SerializeFromObjectsToJson(string path)
        {
            // Cleared first so a failed call does not leave the previous document's text in place.
            SerializedJsonData = string.Empty;

            try
            {
                // Each null check substitutes a default object and logs it, so a section that
                // ended up null, for instance after loading an explicit JSON null, is written with
                // defaults and the output still has all four sections.
                if (versionData == null)
                {
                    Logger.Warn($"ManageJsonData.SerializeFromObjectsToJson: VersionData = null!");
                    versionData = new VersionData();
                    Logger.Info($"ManageJsonData.SerializeFromObjectsToJson: New VersionData object created!");
                }

                if (hostData == null)
                {
                    Logger.Warn($"ManageJsonData.SerializeFromObjectsToJson: HostData = null!");
                    hostData = new HostData();
                    Logger.Info($"ManageJsonData.SerializeFromObjectsToJson: New HostData object created!");
                }

                if (masterData == null)
                {
                    Logger.Warn($"ManageJsonData.SerializeFromObjectsToJson: MasterData = null!");
                    masterData = new MasterData();
                    Logger.Info($"ManageJsonData.SerializeFromObjectsToJson: New MasterData object created!");
                }

                if (metaData == null)
                {
                    Logger.Warn("ManageJsonData.SerializeFromObjectsToJson: MetaData = null!");
                    metaData = new MetaData();
                    Logger.Info("ManageJsonData.SerializeFromObjectsToJson: New MetaData object created!");
                }

                // The document is built by splicing text rather than by serializing a wrapper
                // object. The version object is written alone first and then opened up so that the
                // other sections can follow as more keys of the same object.
                var jsonText = JsonConvert.SerializeObject(versionData, Formatting.Indented);

                SerializedJsonData = jsonText;
                // Inserts a comma three characters before the end. This assumes the serialized
                // text ends with a carriage return, a line feed and the closing brace; with a
                // version of 1, the tail becomes 1, comma, carriage return, line feed, brace.
                SerializedJsonData = SerializedJsonData.Insert(SerializedJsonData.Length - 3, ",");
                // Drops that closing brace so the object stays open and the host, master and meta
                // sections follow inside it.
                SerializedJsonData = SerializedJsonData.Substring(0, SerializedJsonData.Length - 1);
                // HostSection has no leading comma because the comma was already added after the
                // version value; MasterSection and MetaSection below each start with their own.
                SerializedJsonData += HostData.HostSection;

                jsonText = JsonConvert.SerializeObject(hostData, Formatting.Indented);

                SerializedJsonData += jsonText;
                SerializedJsonData += MasterData.MasterSection;

                jsonText = JsonConvert.SerializeObject(masterData, Formatting.Indented);

                SerializedJsonData += jsonText;
                SerializedJsonData += MetaData.MetaSection;

                jsonText = JsonConvert.SerializeObject(metaData, Formatting.Indented);

                SerializedJsonData += jsonText;
                // Supplies the brace removed from the version text, closing the single top-level
                // object.
                SerializedJsonData += JsonStringEnd;

                // Passing false overwrites an existing file instead of appending, and WriteLine
                // adds a line break after the final brace.
                using (var outputFile = new StreamWriter(path, false))
                {
                    outputFile.WriteLine(SerializedJsonData);
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Error($"Exception in ManageJsonData.SerializeFromObjectsToJson: {ex.Message}");
            }

            return false;
        }

        /// <summary>
        /// Requires a "version" key. Unlike the host, meta and master steps, a missing key here is
        /// a failure, not a fallback to defaults.
        /// </summary>
        private bool FillVersionObjectWithDataFromJsonString(JObject jsonObject)
        {
            try
            {
                if (jsonObject == null)
                {
                    Logger.Error("ManageJsonData.FillVersionObjectWithDataFromJsonString: JObject is null!");
                    return false;
                }

                var jsonData = jsonObject["version"];
                if (jsonData == null)
                {
                    Logger.Error("ManageJsonData.FillVersionObjectWithDataFromJsonString: JToken is null!");
                    return false;
                }

                if (versionData == null)
                {
                    versionData = new VersionData();
                }

                // ToObject<int> throws for a value that cannot become an integer, such as a
                // non-numeric string; the catch turns this into false.
                versionData.Version = jsonData.ToObject<int>();

                return true;
            }
            catch (Exception ex)
            {
                Logger.Error($"Exception in ManageJsonData.FillVersionObjectWithDataFromJsonString: {ex.Message}");
            }

            return false;
        }

        /// <summary>
        /// A missing "host" key is not an error; the field simply becomes a fresh default HostData.
        /// A present key replaces the field with a newly built object, so settings absent from the
        /// file come from the HostData constructor, not from the previous contents.
        /// </summary>
        private bool FillHostObjectWithDataFromJsonString(JObject jsonObject)
        {
            try
            {
                if (jsonObject == null)
                {
                    Logger.Error("ManageJsonData.FillHostObjectWithDataFromJsonString: JObject is null!");
                    return false;
                }

                var jsonData = jsonObject["host"];
                hostData = jsonData == null ? new HostData() : jsonData.ToObject<HostData>();

                return true;
            }
            catch (Exception ex)
            {
                Logger.Error($"Exception in ManageJsonData.FillHostObjectWithDataFromJsonString: {ex.Message}");
            }

            return false;
        }

        /// <summary>
        /// Follows the same rule as the host step for the "meta" key: an absent key gives a default
        /// MetaData, and a present key gives a new object built from the file.
        /// </summary>
        private bool FillMetaObjectWithDataFromJsonString(JObject jsonObject)
        {
            try
            {
                if (jsonObject == null)
                {
                    Logger.Error("ManageJsonData.FillMetaObjectWithDataFromJsonString: JObject is null!");
                    return false;
                }

                var jsonData = jsonObject["meta"];
                metaData = jsonData == null ? new MetaData() : jsonData.ToObject<MetaData>();

                return true;
            }
            catch (Exception ex)
            {
                Logger.Error($"Exception in ManageJsonData.FillMetaObjectWithDataFromJsonString: {ex.Message}");
            }

            return false;
        }

        /// <summary>
        /// Deserializes the whole text as a FileListData without a prior JObject parse. Keys that
        /// FileListData does not declare are ignored, while malformed JSON throws and is logged,
        /// giving false.
        /// </summary>
        private bool FillFileListObjectWithDataFromJsonString(string jsonString)
        {
            try
            {
                fileListData = JsonConvert.DeserializeObject<FileListData>(jsonString);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error($"Exception in ManageJsonData.FillFileListObjectWithDataFromJsonString: {ex.Message}");
            }

            return false;
        }

        /// <summary>
        /// Uses the same pattern for "master": a default MasterData when the key is missing,
        /// otherwise a new object whose missing keys keep the MasterData constructor values, for
        /// example an RTP port range of 10000 to 20000.
        /// </summary>
        private bool FillMasterObjectWithDataFromJsonString(JObject jsonObject)
        {
            try
            {
                if (jsonObject == null)
                {
                    Logger.Error("ManageJsonData.FillMasterObjectWithDataFromJsonString: JObject is null!");
                    return false;
                }

                var jsonData = jsonObject["master"];
                masterData = jsonData == null ? new MasterData() : jsonData.ToObject<MasterData>();

                return true;
            }
            catch (Exception ex)
            {
                Logger.Error($"Exception in ManageJsonData.FillMasterObjectWithDataFromJsonString: {ex.Message}");
            }

            return false;
        }
    }
}
