/*
 * Tracks which firmware rows a user has selected for each opened GEH file, and keeps a persisted
 * list of recently used GEH files. FirmwareData ties one file to its tab page, grid and master
 * data, and holds one of two selection lists, chosen by the deviceData flag.
 * CompareAndUpdateSelectedRows brings that selection in line with a new grid selection: it calls
 * DataSetISFirmwareDL.UpdateVersion for rows it adds and CancelRow for rows it drops. GEHFileDatas
 * matches GEHFileData entries by short file name and writes the newest eight to an XML file in
 * local app data; LongComparer supplies their newest-first order.
 */
using System.Collections.Generic;
using System.Data;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.Common.Cct.Download;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTab;
using System.IO;
using System;
using System.Xml.Serialization;
using Lanbevel.Utils.Misc;

namespace Lanbevel.Communication.PreAudioClient
{
    /// <summary>
    /// Per-file selection state; the deviceData flag passed at construction fixes which of the two
    /// selection lists exists for the object's whole life.
    /// </summary>
    internal class FirmwareData
    {
        public FirmwareData(XtraTabPage tabPage, GridView gridView, GEHFileData gehFile, ITextTranslation translator, bool genericFile, System.Data.DataTable dataTable, IList<IMDDeviceRow> masterDataDevices, bool deviceData)
        {
            this.tabPage = tabPage;
            this.gridView = gridView;
            this.fileData = gehFile;
            this.translator = translator;
            this.genericFile = genericFile;
            this.dataTable = dataTable;
            this.masterDataDevices = masterDataDevices;
            this.deviceData = deviceData;
            // Only the list for the chosen mode is created and the other stays null, so the
            // members below test deviceData before touching either list.
            if (deviceData)
            {
                selectedDeviceDataRows = new List<IDeviceDataRow>();
            }
            else
            {
                selectedDataRows = new List<IDataRow>();
            }
            // Both flags start false and are only changed by callers through their setters;
            // nothing in this class reads them.
            this.workOnSelectionChangedEvent = false;
            this.subProcessor = false;
        }

        public GEHFileData GEHFileData
        {
            get { return fileData; }
        }

        public XtraTabPage TabPage
        {
            get { return tabPage; }
        }

        public GridView GridView
        {
            get { return gridView; }
        }

        public ITextTranslation Translator
        {
            get { return translator; }
        }

        public bool GenericFile
        {
            get { return genericFile; }
        }

        public IList<IMDDeviceRow> MasterDataDevices
        {
            get { return masterDataDevices; }
        }

        public bool AreDeviceData
        {
            get { return deviceData; }
        }

        /// <summary>
        /// In device-data mode this getter returns null unless a caller has set a list.
        /// </summary>
        public IList<IDataRow> SelectedDataRows
        {
            get { return selectedDataRows; }
            set { selectedDataRows = value; }
        }

        /// <summary>
        /// In plain-row mode this getter returns null unless a caller has set a list.
        /// </summary>
        public IList<IDeviceDataRow> SelectedDeviceDataRows
        {
            get { return selectedDeviceDataRows; }
            set { selectedDeviceDataRows = value; }
        }

        public System.Data.DataTable DataTable
        {
            get { return dataTable; }
        }

        public bool WorkOnSelectionChangedEvent
        {
            get { return workOnSelectionChangedEvent; }
            set { workOnSelectionChangedEvent = value; }
        }

        public bool SubProcessor
        {
            get { return subProcessor; }
            set { subProcessor = value; }
        }

        /// <summary>
        /// Adds only in device-data mode and only when List.Contains, which uses Equals, finds no
        /// equal entry. The true result means the row was newly added, which lets callers run
        /// UpdateVersion once per row.
        /// </summary>
        public bool AddSelectedRow(IDeviceDataRow deviceDataRow)
        {
            if (deviceData == true && !selectedDeviceDataRows.Contains(deviceDataRow))
            {
                selectedDeviceDataRows.Add(deviceDataRow);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Mirror of the overload above for plain-row mode; it refuses rows when the object is in
        /// device-data mode.
        /// </summary>
        public bool AddSelectedRow(IDataRow dataRow)
        {
            if (deviceData == false && !selectedDataRows.Contains(dataRow))
            {
                selectedDataRows.Add(dataRow);
                return true;
            }

            return false;
        }

        /// <summary>
        /// In device-data mode this returns a fresh copy, so editing it leaves the selection
        /// unchanged. In plain-row mode it returns the live selection list itself.
        /// </summary>
        public IList<IDataRow> GetSelectedRows()
        {
            if (deviceData == true)
            {
                IList<IDataRow> retval = new List<IDataRow>();

                foreach (IDeviceDataRow deviceDataRow in selectedDeviceDataRows)
                {
                    retval.Add(deviceDataRow);
                }

                return retval;
            }
            else
            {
                return selectedDataRows;
            }
        }

        /// <summary>
        /// A non-empty VersionNewTemp marks a pending version choice; an empty one leaves the row
        /// unchanged, and a null one throws. Example: Version "2.1" and temp "2.1" clear VersionNew
        /// and set the state to InstalledAppVers; temp "2.3" copies "2.3" into VersionNew and
        /// leaves State as it is.
        /// </summary>
        public void CancelRow(IDataRow dataRow)
        {
            if (dataRow.VersionNewTemp.CompareTo("") != 0)
            {
                if (dataRow.Version.CompareTo(dataRow.VersionNewTemp) == 0)
                {
                    dataRow.VersionNew = "";
                    dataRow.State = (byte)LanbevelCCT.InstalledAppVers;
                }
                else
                {
                    dataRow.VersionNew = dataRow.VersionNewTemp;
                }

                dataRow.VersionNewTemp = "";
                // StateText is recomputed from State so the displayed text matches whichever
                // branch ran.
                dataRow.StateText = translator.StateText((State)(dataRow.State));
            }
        }

        public void CancelRows()
        {
            if (deviceData == true)
            {
                // CancelRow never changes the selection list, so iterating the live list here is
                // allowed.
                foreach (IDeviceDataRow deviceDataRow in this.SelectedDeviceDataRows)
                {
                    CancelRow(deviceDataRow);
                }
            }
            else
            {
                foreach (IDataRow dataRow in this.SelectedDataRows)
                {
                    CancelRow(dataRow);
                }
            }
        }

        /// <summary>
        /// First adds newly selected rows, then cancels and removes rows missing from seletecRows.
        /// Returns true in device-data mode when a row matches no master data device and is not
        /// JustRPLNotInInstalled, and in plain-row mode when a row is not JustRPLNotInInstalled; in
        /// either mode it also returns true when any row was dropped.
        /// </summary>
        public bool CompareAndUpdateSelectedRows(IList<IDataRow> seletecRows)
        {
            bool foundSWVersionNewRows = false;

            if (deviceData == true)
            {
                // The foreach casts each entry to IDeviceDataRow, so an entry of another row type
                // throws InvalidCastException.
                foreach (IDeviceDataRow deviceDataRow in seletecRows)
                {
                    // Rows in this state are selected without a master data check and never set
                    // the result flag.
                    if (deviceDataRow.State == (byte)LanbevelCCT.JustRPLNotInInstalled)
                    {
                        if (this.AddSelectedRow(deviceDataRow))
                        {
                            DataSetISFirmwareDL.UpdateVersion(deviceDataRow, this, false, DownloadVersionSelect.Higher, false);
                        }
                        continue;
                    }
                    bool foundMasterData = false;
                    // The first master data device whose CheckType accepts the row wins; the loop
                    // stops there.
                    foreach (IMDDeviceRow masterDataDevice in this.masterDataDevices)
                    {
                        if (masterDataDevice.CheckType(deviceDataRow, this.GEHFileData.GEHFile, this.GenericFile))
                        {
                            // AddSelectedRow returns false for rows already selected, so
                            // UpdateVersion runs only for new rows and existing rows keep their
                            // pending version.
                            if (this.AddSelectedRow(deviceDataRow)) 
                            {
                                DataSetISFirmwareDL.UpdateVersion(deviceDataRow, this, false, DownloadVersionSelect.Higher, false);
                            }
                            foundMasterData = true;
                            break;
                        }
                    }
                    if (!foundMasterData)
                    {
                        foundSWVersionNewRows = true;
                    }
                }

                // Dropped rows are found by CompareTo equal to zero, not by reference. They are
                // gathered first because removing from SelectedDeviceDataRows while enumerating it
                // would throw InvalidOperationException.
                IList<IDeviceDataRow> updateItems = new List<IDeviceDataRow>();

                foreach (IDeviceDataRow deviceDataRow in this.SelectedDeviceDataRows)
                {
                    bool found = false;
                    foreach (IDataRow newSelectedDeviceDataRow in seletecRows)
                    {
                        if (deviceDataRow.CompareTo(newSelectedDeviceDataRow) == 0)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        updateItems.Add(deviceDataRow);
                    }
                }

                if (updateItems.Count > 0)
                {
                    foundSWVersionNewRows = true;
                    // Each dropped row has its pending version undone before it leaves the
                    // selection.
                    foreach (IDeviceDataRow deviceDataRow in updateItems)
                    {
                        this.CancelRow(deviceDataRow);
                        this.SelectedDeviceDataRows.Remove(deviceDataRow);
                    }
                }
            }
            else
            {
                // Plain-row mode selects every incoming row without consulting master data.
                foreach (IDataRow dataRow in seletecRows)
                {
                    if (this.AddSelectedRow(dataRow))
                    {
                        DataSetISFirmwareDL.UpdateVersion(dataRow, this, false, DownloadVersionSelect.Higher, false);
                    }
                    if (dataRow.State != (byte)LanbevelCCT.JustRPLNotInInstalled)
                    {
                        foundSWVersionNewRows = true;
                    }
                }

                // Same two-step removal as the device branch, matching rows by CompareTo.
                IList<IDataRow> updateItems = new List<IDataRow>();

                foreach (IDataRow dataRow in this.SelectedDataRows)
                {
                    bool found = false;
                    foreach (IDataRow newSelectedDataRow in seletecRows)
                    {
                        if (dataRow.CompareTo(newSelectedDataRow) == 0)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        updateItems.Add(dataRow);
                    }
                }

                if (updateItems.Count > 0)
                {
                    foundSWVersionNewRows = true;
                    foreach (IDataRow deviceDataRow in updateItems)
                    {
                        this.CancelRow(deviceDataRow);
                        this.SelectedDataRows.Remove(deviceDataRow);
                    }
                }
            }

            return foundSWVersionNewRows;
        }

        XtraTabPage tabPage;
        GridView gridView;
        GEHFileData fileData;
        ITextTranslation translator;
        bool genericFile;
        bool subProcessor;
        bool workOnSelectionChangedEvent;
        IList<IMDDeviceRow> masterDataDevices;
        bool deviceData;
        IList<IDataRow> selectedDataRows;
        IList<IDeviceDataRow> selectedDeviceDataRows;
        System.Data.DataTable dataTable;
    }

    /// <summary>
    /// With ascending set to true, larger values sort first: Compare(5, 3) returns -1, so 5 comes
    /// before 3. With false, smaller values come first. Equal values return 0.
    /// </summary>
    public class LongComparer : IComparer<long>
    {
        bool ascending;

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
            else
            {
                if (this.ascending)
                {
                    if (x > y)
                    {
                        return -1;
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    if (x > y)
                    {
                        return 1;
                    }
                    else
                    {
                        return -1;
                    }
                }
            }
        }
    }

    public class GEHFileDatas : List<GEHFileData>
    {
        /// <summary>
        /// Name of the XML file that Load and Save use inside the local app data folder.
        /// </summary>
        const string FILENAME = "UsedGEHFiles.xml";

        /// <summary>
        /// Matching goes through GEHFileData.CompareTo, so two files with the same short name in
        /// different folders count as the same entry.
        /// </summary>
        public bool Exists(GEHFileData gehFile)
        {
            foreach (GEHFileData knownGehFile in this)
            {
                if (knownGehFile.CompareTo(gehFile) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// When an entry with the same short name exists, it is kept only if its full path is
        /// identical and it is already loaded. Otherwise it is replaced by the new object, which
        /// goes to the end of the list. With no match the new file is appended.
        /// </summary>
        public void ReplaceExisting(GEHFileData gehFile)
        {
            foreach (GEHFileData knownGehFile in this)
            {
                if (knownGehFile.CompareTo(gehFile) == 0)
                {
                    if (knownGehFile.FileNameFull.CompareTo(gehFile.FileNameFull) == 0 && knownGehFile.Loaded)
                    {
                        // Same one, no special handling required
                        return;
                    }
                    // The method returns right after changing the list, so the enumeration in
                    // progress never continues over the modified list.
                    Remove(knownGehFile);
                    Add(gehFile);
                    return;
                }
            }
            Add(gehFile);
        }

        /// <summary>
        /// When Count is at most numberToUse, the same instance is returned, not a copy.
        /// </summary>
        public GEHFileDatas GetLastUsed(int numberToUse)
        {
            if (this.Count <= numberToUse)
            {
                return this;
            }

            // The comparer puts larger tick values first, so the newest files come first.
            // Files with the same LastUsedTicks value are all kept.
            List<KeyValuePair<long, GEHFileData>> sortedGEHFiles = new List<KeyValuePair<long, GEHFileData>>();

            foreach (GEHFileData gehFile in this)
            {
                sortedGEHFiles.Add(new KeyValuePair<long, GEHFileData>(gehFile.LastUsedTicks, gehFile));
            }
            LongComparer comparer = new LongComparer(true);
            sortedGEHFiles.Sort((a, b) => comparer.Compare(a.Key, b.Key));

            // Takes the first numberToUse entries of the sorted list: with 10 files and
            // numberToUse 8, the 8 with the largest tick values remain. List.Sort is not stable,
            // so ties at the cut-off are taken in no fixed order.
            GEHFileDatas retList = new GEHFileDatas();
            int num = 0;

            foreach (KeyValuePair<long, GEHFileData> kvp in sortedGEHFiles)
            {
                retList.Add(kvp.Value);
                num++;
                if (num >= numberToUse)
                {
                    break;
                }
            }

            return retList;
        }

        /// <summary>
        /// A missing file yields an empty list. Deserialized entries come through the parameterless
        /// constructor, so each has Loaded false and an empty GEHFile until its Load method is
        /// called.
        /// </summary>
        internal static GEHFileDatas Load(ISettingsCCT settingsCCT)
        {
            string fileName = GetFileName(settingsCCT);

            if (!File.Exists(fileName))
            {
                return new GEHFileDatas();
            }

            XmlSerializer serializer = new XmlSerializer(typeof(GEHFileDatas));
            StreamReader streamIn = new StreamReader(fileName);
            GEHFileDatas data = (GEHFileDatas)serializer.Deserialize(streamIn);
            streamIn.Close();

            return data;
        }

        /// <summary>
        /// Creates the folder if needed, deletes any old file, then writes at most the 8 newest
        /// entries. It returns true on normal completion; IO and serialization exceptions propagate
        /// to the caller.
        /// </summary>
        internal static bool Save(ISettingsCCT settingsCCT, GEHFileDatas data)
        {
            string fileName = GetFileName(settingsCCT);
            string path = Path.GetDirectoryName(fileName);

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }

            GEHFileDatas lastUsedGEHFiles = data.GetLastUsed(8);

            XmlSerializer serializer = new XmlSerializer(typeof(GEHFileDatas));
            StreamWriter streamOut = new StreamWriter(fileName);
            serializer.Serialize(streamOut, lastUsedGEHFiles);
            streamOut.Flush();
            streamOut.Close();
            return true;
        }

        /// <summary>
        /// The result is the local app data path combined with FILENAME.
        /// </summary>
        private static string GetFileName(ISettingsCCT settingsCCT)
        {
            return Path.Combine(ApplicationEnvironment.ApplicationLocalAppDataPath, FILENAME);
        }
    }

    /// <summary>
    /// Wraps a GEHFile together with its short and full file names and its last-used time. Only the
    /// names and the tick value are written to XML.
    /// </summary>
    public class GEHFileData : System.IComparable<GEHFileData>
    {
        GEHFile gehFile;
        string fileName;
        string fileNameFull;
        bool loaded;
        System.DateTime lastUsed;

        /// <summary>
        /// Used by XmlSerializer, which then fills the names and LastUsedTicks through the property
        /// setters.
        /// </summary>
        public GEHFileData()
        {
            loaded = false;
            gehFile = new GEHFile();
        }

        /// <summary>
        /// Stamps the current time and loads the file at once; Loaded records whether GEHFile.Load
        /// succeeded.
        /// </summary>
        public GEHFileData(string fileNameFull)
        {
            fileName = Path.GetFileName(fileNameFull);
            this.fileNameFull = fileNameFull;
            lastUsed = System.DateTime.Now;

            gehFile = new GEHFile();
            loaded = gehFile.Load(fileNameFull);
        }

        public GEHFileData(StreamReader stream)
        {
            fileName = Path.GetFileName(fileNameFull);
            lastUsed = System.DateTime.Now;

            gehFile = new GEHFile();
            loaded = gehFile.Load(stream);
        }

        /// <summary>
        /// Loads at most once: after a successful load, later calls return true without reading the
        /// file again. The path used is FileNameFull, which after deserialization comes from the
        /// XML attribute.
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
            get { return gehFile; }
        }

        [XmlAttribute]
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        [XmlAttribute]
        public string FileNameFull
        {
            get { return fileNameFull; }
            set { fileNameFull = value; }
        }
        [XmlIgnore]
        public bool Loaded
        {
            get { return loaded; }
        }

        [XmlIgnore]
        public System.DateTime LastUsed
        {
            get { return lastUsed; }
            set { lastUsed = value; }
        }

        /// <summary>
        /// Lets the DateTime round-trip through an XML attribute as a long. new DateTime(long)
        /// yields an Unspecified Kind, so the Kind of the original value is lost.
        /// </summary>
        [XmlAttribute]
        public long LastUsedTicks
        {
            get { return lastUsed.Ticks; }
            set { lastUsed = new System.DateTime(value); }
        }

        public override string ToString()
        {
            return fileName;
        }

        /// <summary>
        /// Compares only the short file names with string.CompareTo, which is culture-sensitive, so
        /// names that differ only in case do not compare as equal. A null other throws.
        /// </summary>
        public int CompareTo(GEHFileData other)
        {
            return fileName.CompareTo(other.fileName);
        }
    }
}
