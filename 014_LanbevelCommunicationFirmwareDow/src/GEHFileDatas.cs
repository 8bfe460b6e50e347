/*
 * Keeps the list of GEH firmware files that have been opened and stores it as XML in the
 * application's local data folder. GEHFileData describes one file: its name, full path, last-used
 * time and a GEHFile loaded on demand. Only the two names and the time, as ticks, are written to
 * XML. GEHFileDatas treats entries with the same file name as the same file, lets ReplaceExisting
 * swap in a newer entry, and on Save writes only the eight most recently used. LongComparer
 * supplies the tick ordering for that cut.
 */
using System;
using System.Collections.Generic;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.Common.Cct.Download;
using Lanbevel.Utils.Misc;
using System.IO;
using System.Xml.Serialization;

namespace Lanbevel.Communication.FirmwareDownload
{
    /// <summary>
    /// With ascending true the larger value sorts first; with false the smaller one does. For 5 and
    /// 3 with ascending true, Compare returns -1, so 5 sorts ahead.
    /// </summary>
    public class LongComparer : IComparer<long>
    {
        private bool ascending;
        public LongComparer(bool ascending)
        {
            this.ascending = ascending;
        }

        public int Compare(long x, long y)
        {
            if (x == y)
            {
                return 0;
            }
            if (ascending)
            {
                if (x > y)
                {
                    return -1;
                }
                return 1;
            }
            if (x > y)
            {
                return 1;
            }
            return -1;
        }
    }

    public class GEHFileDatas : List<GEHFileData>
    {
        const string FILENAME = "UsedGEHFiles.xml";

        /// <summary>
        /// Matches by file name only, through GEHFileData.CompareTo, so two paths ending in the
        /// same name count as one entry.
        /// </summary>
        public bool Exists(GEHFileData gehFile)
        {
            foreach (GEHFileData exist in this)
            {
                if (exist.CompareTo(gehFile) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Keeps the existing entry only when it has the same full path and is already loaded.
        /// Otherwise the existing entry is removed and gehFile is appended. An entry read from XML
        /// stays unloaded until Load is called, so it gets replaced.
        /// </summary>
        public void ReplaceExisting(GEHFileData gehFile)
        {
            foreach (GEHFileData exist in this)
            {
                if (exist.CompareTo(gehFile) == 0)
                {
                    if ((exist.FileNameFull.CompareTo(gehFile.FileNameFull) == 0) && (exist.Loaded == true))
                    {
                        return;
                    }
                    // Returning right after the removal keeps the enumeration from continuing over
                    // the changed list.
                    Remove(exist);
                    Add(gehFile);
                    return;
                }
            }
            Add(gehFile);
        }

        /// <summary>
        /// Returns the list itself when it already fits. Otherwise it returns a new list of the
        /// numberToUse entries with the largest LastUsedTicks, newest first. With ten entries and
        /// numberToUse 8, the two oldest are left out.
        /// </summary>
        public GEHFileDatas GetLastUsed(int numberToUse)
        {
            if (Count <= numberToUse)
            {
                return this;
            }

            List<KeyValuePair<long, GEHFileData>> resList
                = new List<KeyValuePair<long, GEHFileData>>();
            foreach (GEHFileData exist in this)
            {
                // Entries with identical LastUsedTicks are all kept.
                resList.Add(new KeyValuePair<long, GEHFileData>(exist.LastUsedTicks, exist));
            }
            LongComparer comparer = new LongComparer(true);
            resList.Sort((a, b) => comparer.Compare(a.Key, b.Key));

            GEHFileDatas ret = new GEHFileDatas();

            // Counts entries taken; the loop stops once numberToUse are in.
            int sleep = 0;
            foreach (KeyValuePair<long, GEHFileData> entry in resList)
            {
                ret.Add(entry.Value);
                sleep++;
                if (sleep >= numberToUse)
                {
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// A missing file gives an empty list. Loaded and GEHFile aren't stored, so each entry
        /// comes back unloaded.
        /// </summary>
        static internal GEHFileDatas Load(ISettingsCCT settingsCCT)
        {
            string filename = GetFileName(settingsCCT);
            if (!File.Exists(filename))
            {
                return new GEHFileDatas();
            }

            XmlSerializer x = new XmlSerializer(typeof(GEHFileDatas));
            StreamReader reader = new StreamReader(filename);
            GEHFileDatas allDatas = (GEHFileDatas)x.Deserialize(reader);
            reader.Close();
            return allDatas;
        }

        static internal bool Save(ISettingsCCT settingsCCT, GEHFileDatas data)
        {
            string filename = GetFileName(settingsCCT);
            string dir = Path.GetDirectoryName(filename);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            // The old file is deleted and rewritten with at most eight entries. The method returns
            // true whenever no exception escapes.
            if (File.Exists(filename))
            {
                File.Delete(filename);
            }

            GEHFileDatas allData = data.GetLastUsed(8);
            XmlSerializer x = new XmlSerializer(typeof(GEHFileDatas));
            StreamWriter writer = new StreamWriter(filename);

            x.Serialize(writer, allData);

            writer.Flush();
            writer.Close();
            return true;
        }

        private static string GetFileName(ISettingsCCT settingsCCT)
        {
            // The file is UsedGEHFiles.xml in the application's local app-data folder.
            return Path.Combine(ApplicationEnvironment.ApplicationLocalAppDataPath, FILENAME);
        }
    }

    public class GEHFileData : IComparable<GEHFileData>
    {
        GEHFile gehFile;
        string fileName;
        string fileNameFull;
        bool loaded;
        DateTime lastUsed;

        /// <summary>
        /// Parameterless constructor used by XmlSerializer. The names and the time arrive through
        /// the setters afterwards.
        /// </summary>
        public GEHFileData()
        {
            loaded = false;
            this.gehFile = new GEHFile();
        }

        public GEHFileData(string fileNameFull)
        {
            this.fileName = Path.GetFileName(fileNameFull);
            this.fileNameFull = fileNameFull;
            loaded = false;
            lastUsed = DateTime.Now;
            this.gehFile = new GEHFile();
        }

        /// <summary>
        /// A successful load is cached and not repeated; a failed one is tried again on the next
        /// call.
        /// </summary>
        public bool Load()
        {
            if (loaded)
            {
                return loaded;
            }

            loaded = gehFile.Load(fileNameFull);
            return loaded;
        }

        [XmlIgnore]
        public GEHFile GEHFile
        {
            get
            {
                return gehFile;
            }
        }

        [XmlAttribute]
        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                fileName = value;
            }
        }

        [XmlAttribute]
        public string FileNameFull
        {
            get
            {
                return fileNameFull;
            }
            set
            {
                fileNameFull = value;
            }
        }

        [XmlIgnore]
        public bool Loaded
        {
            get
            {
                return loaded;
            }
        }

        [XmlIgnore]
        public DateTime LastUsed
        {
            get
            {
                return lastUsed;
            }
            set
            {
                lastUsed = value;
            }
        }

        /// <summary>
        /// Serialized form of LastUsed; setting it rebuilds the DateTime from the ticks.
        /// </summary>
        [XmlAttribute]
        public long LastUsedTicks
        {
            get
            {
                return lastUsed.Ticks;
            }
            set
            {
                lastUsed = new DateTime(value);
            }
        }

        public override string ToString()
        {
            return fileName;
        }

        /// <summary>
        /// Ordering and equality use the file name alone, with string.CompareTo's culture-sensitive
        /// comparison.
        /// </summary>
        public int CompareTo(GEHFileData other)
        {
            return fileName.CompareTo(other.fileName);
        }
    }
}
