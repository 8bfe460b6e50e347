/*
 * Keeps a user's audio library, a tree of playlists and the links between them in three
 * DataTables, and moves them to and from one XML file. Each link row ties a playlist key to a
 * library key, with its own Enabled, ID, Client and DestQuality. A playlist row joins its links
 * with their files into a cached LinkList that a grid can edit, and its Details reads that list to
 * compute sizes and statuses. PlaylistRow.Save copies the list's edits back to the link rows, and
 * DSPreAudio.Save runs it for every playlist before writing the XML. Removing a library file also
 * removes its links through the owning playlists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Text;
using Lanbevel.Communication.PreAudioClient.Support;
using Lanbevel.PreAudioClient.Support;

namespace Lanbevel.Communication.PreAudioClient.Data
{
    /// <summary>
    /// The user's library of audio files, the playlists (and organisation nodes) and the links of the
    /// playlists to library files, kept in one XML file (PreAudioClientXml).
    /// </summary>
    public class DSPreAudio : DataSet
    {
        public const string PreAudioClientXml = "PreAudioClient.xml";

        public DSPreAudio()
        {
            DataSetName = "DSPreAudio";
            Tables.Add(new PreAudioLibraryDataTable());
            Tables.Add(new PreAudioPlaylistDataTable());
            Tables.Add(new PreAudioLinkDataTable());
        }

        public PreAudioLibraryDataTable PreAudioLibrary => (PreAudioLibraryDataTable)Tables["PreAudioLibrary"];

        public PreAudioPlaylistDataTable PreAudioPlaylist => (PreAudioPlaylistDataTable)Tables["PreAudioPlaylist"];

        internal PreAudioLinkDataTable PreAudioLink => (PreAudioLinkDataTable)Tables["PreAudioLink"];

        public void Load(string path)
        {
            // The file name is fixed; path names only the folder.
            var file = Path.Combine(path, PreAudioClientXml);
            if (File.Exists(file))
            {
                // IgnoreSchema reads the data into the tables the constructor built and discards
                // anything that does not fit their columns.
                ReadXml(file, XmlReadMode.IgnoreSchema);
            }
            // Runs even without a file, so every row read ends Unchanged and the tables start with
            // no pending changes.
            AcceptChanges();
        }

        /// <summary>
        /// Link edits held in the playlists' link lists are written back before the file is written.
        /// </summary>
        public void Save(string path)
        {
            // Without this pass, edits still held in a cached LinkList would not reach the link
            // table and would be missing from the file.
            foreach (PreAudioPlaylistRow playlist in PreAudioPlaylist.Rows)
            {
                playlist.Save();
            }
            // Creates the folder if needed; an existing folder is left as it is.
            Directory.CreateDirectory(path);
            // Columns mapped as Hidden, namely the playlist totals and status, are not written.
            WriteXml(Path.Combine(path, PreAudioClientXml));
        }

        public bool CheckIfUserIsAdmin()
        {
            // Checks the Windows account the process runs under.
            return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>True when the library file in path can be opened for writing.</summary>
        public bool CheckAccessRight(string path)
        {
            try
            {
                // FileMode.Open fails on a missing file, so a library not yet saved also gives
                // false. A locked file or a missing write right gives false as well.
                using (File.Open(Path.Combine(path, PreAudioClientXml), FileMode.Open, FileAccess.ReadWrite))
                {
                    return true;
                }
            }
            catch (Exception)
            {
                // Any exception counts as no access.
                return false;
            }
        }

        public class PreAudioLibraryDataTable : DataTable
        {
            public PreAudioLibraryDataTable() : base("PreAudioLibrary")
            {
                // Key is the primary key that FindByKey looks up through Rows.Find.
                var key = Columns.Add("Key", typeof(Guid));
                Columns.Add("FileName", typeof(string));
                Columns.Add("LinkName", typeof(string));
                Columns.Add("FileType", typeof(int));
                Columns.Add("SampleRate", typeof(uint));
                Columns.Add("Bits", typeof(uint));
                Columns.Add("Size", typeof(int));
                Columns.Add("PCMSize", typeof(int));
                Columns.Add("Length", typeof(double));
                Columns.Add("CheckSum", typeof(uint));
                Columns.Add("Channels", typeof(uint));
                // New rows start with status OK.
                Columns.Add("FileStatus", typeof(byte)).DefaultValue = (byte)LibraryStatus.OK;
                PrimaryKey = new[] { key };
            }

            /// <summary>
            /// CreateInstance lets Clone and Copy make this table type, and NewRowFromBuilder makes
            /// every new row a PreAudioLibraryRow, so the casts in this table hold.
            /// </summary>
            protected override DataTable CreateInstance() => new PreAudioLibraryDataTable();
            protected override Type GetRowType() => typeof(PreAudioLibraryRow);
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new PreAudioLibraryRow(builder);

            public PreAudioLibraryRow FindByKey(Guid key) => (PreAudioLibraryRow)Rows.Find(key);

            public PreAudioLibraryRow AddFile(string fileName, string linkName, int fileType, uint sampleRate, uint bits, int size, int pcmSize, double length, uint checkSum, uint channels)
            {
                var row = (PreAudioLibraryRow)NewRow();
                // Each added file gets a fresh key, so adding the same file twice gives two rows.
                row.Key = Guid.NewGuid();
                row.FileName = fileName;
                row.LinkName = linkName;
                SetProperties(row, fileType, sampleRate, bits, size, pcmSize, length, checkSum, channels);
                Rows.Add(row);
                return row;
            }

            public PreAudioLibraryRow UpdateFile(Guid fileKey, int fileType, uint sampleRate, uint bits, int size, int pcmSize, double length, uint checkSum, uint channels)
            {
                // An unknown key changes nothing and returns null.
                var row = FindByKey(fileKey);
                if (row != null)
                {
                    SetProperties(row, fileType, sampleRate, bits, size, pcmSize, length, checkSum, channels);
                    // A refreshed file is marked OK again, whatever status it had before.
                    row.FileStatus = (byte)LibraryStatus.OK;
                }
                return row;
            }

            private static void SetProperties(PreAudioLibraryRow row, int fileType, uint sampleRate, uint bits, int size, int pcmSize, double length, uint checkSum, uint channels)
            {
                // Values go in boxed with the parameter types, which match the column types set in
                // the constructor.
                row["FileType"] = fileType;
                row["SampleRate"] = sampleRate;
                row["Bits"] = bits;
                row["Size"] = size;
                row["PCMSize"] = pcmSize;
                row["Length"] = length;
                row.CheckSum = checkSum;
                row["Channels"] = channels;
            }

            /// <summary>Removes the file and every playlist link to it.</summary>
            public bool RemoveFile(Guid fileKey)
            {
                var row = FindByKey(fileKey);
                if (row == null)
                    return false;
                var ds = (DSPreAudio)DataSet;
                // ToList takes the matching links first because RemoveLink deletes rows from the
                // link table, which could not happen while that table is being enumerated.
                // RemoveLink also saves that playlist's pending edits and drops its cached list.
                foreach (var link in ds.PreAudioLink.Rows.Cast<DataRow>().Where(l => (Guid)l["PreAudioLibraryKey"] == fileKey).ToList())
                {
                    // A link whose playlist key finds no playlist is passed over by the null
                    // check.
                    ds.PreAudioPlaylist.FindByKey((Guid)link["PreAudioPlaylistKey"])?.RemoveLink((int)link["AutoKey"]);
                }
                Rows.Remove(row);
                return true;
            }

            public string GetFileNameForCRC(uint crc)
            {
                // The first file with that checksum wins; no match gives an empty string.
                return Rows.Cast<PreAudioLibraryRow>().FirstOrDefault(r => r.CheckSum == crc)?.FileName ?? string.Empty;
            }

            public string GetFileName(Guid fileKey) => FindByKey(fileKey)?.FileName ?? string.Empty;

            public Guid GetFileKeyByName(string fileName)
            {
                // Names compare without case, so "A.wav" finds "a.WAV"; no match gives Guid.Empty.
                return Rows.Cast<PreAudioLibraryRow>().FirstOrDefault(r => string.Equals(r.FileName, fileName, StringComparison.OrdinalIgnoreCase))?.Key ?? Guid.Empty;
            }

            public void RenameLinkName(Guid fileKey, string newLinkName)
            {
                var row = FindByKey(fileKey);
                if (row != null)
                    row.LinkName = newLinkName;
            }

            public PreAudioFileType GetFileType(Guid fileKey)
            {
                var row = FindByKey(fileKey);
                // An unknown key gives Unknown; otherwise the stored int is cast to the enum.
                return row == null ? PreAudioFileType.Unknown : (PreAudioFileType)(int)row["FileType"];
            }

            public uint GetSampleRate(Guid fileKey)
            {
                var row = FindByKey(fileKey);
                // An unknown key gives 0.
                return row == null ? 0 : (uint)row["SampleRate"];
            }
        }

        public class PreAudioLibraryRow : DataRow
        {
            internal PreAudioLibraryRow(DataRowBuilder builder) : base(builder) { }

            public Guid Key { get => (Guid)this["Key"]; set => this["Key"] = value; }
            public string FileName { get => (string)this["FileName"]; set => this["FileName"] = value; }
            /// <summary>
            /// A null link name reads as an empty string.
            /// </summary>
            public string LinkName { get => this["LinkName"] as string ?? string.Empty; set => this["LinkName"] = value; }
            public uint CheckSum { get => (uint)this["CheckSum"]; set => this["CheckSum"] = value; }
            public byte FileStatus { get => (byte)this["FileStatus"]; set => this["FileStatus"] = value; }
        }

        public class PreAudioPlaylistDataTable : DataTable
        {
            public PreAudioPlaylistDataTable() : base("PreAudioPlaylist")
            {
                var key = Columns.Add("Key", typeof(Guid));
                Columns.Add("Name", typeof(string));
                Columns.Add("Description", typeof(string));
                Columns.Add("CardType", typeof(int));
                // IsOrgaNode and ParentKey build the tree of organisation nodes and playlists.
                Columns.Add("IsOrgaNode", typeof(bool));
                Columns.Add("ParentKey", typeof(Guid));
                Columns.Add("PackageChecksum", typeof(uint));
                // Shown in the playlist grid; LoadDetails fills them, they are not written to the file.
                foreach (var column in new[] { Columns.Add("FileCount", typeof(int)), Columns.Add("TotalLength", typeof(double)),
                                              Columns.Add("TotalDestinationSize", typeof(int)), Columns.Add("Status", typeof(int)) })
                {
                    // Hidden columns are held in memory, but WriteXml leaves them out.
                    column.ColumnMapping = MappingType.Hidden;
                }
                PrimaryKey = new[] { key };
            }

            /// <summary>
            /// These are the same row-type overrides as in the library table, so casts to
            /// PreAudioPlaylistRow hold.
            /// </summary>
            protected override DataTable CreateInstance() => new PreAudioPlaylistDataTable();
            protected override Type GetRowType() => typeof(PreAudioPlaylistRow);
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new PreAudioPlaylistRow(builder);

            public PreAudioPlaylistRow FindByKey(Guid key) => (PreAudioPlaylistRow)Rows.Find(key);

            public PreAudioPlaylistRow AddNewPlaylist(string name, string description, PreAudioCardType cardType, bool isOrgaNode, Guid parentKey)
            {
                var row = (PreAudioPlaylistRow)NewRow();
                row.Key = Guid.NewGuid();
                row.Name = name;
                row["Description"] = description;
                row.CardType = (int)cardType;
                row.IsOrgaNode = isOrgaNode;
                row.ParentKey = parentKey;
                Rows.Add(row);
                return row;
            }

            /// <summary>
            /// Rows.Remove detaches the row, which LinklistGridCtrl checks before saving.
            /// </summary>
            public void RemovePreAudioPlaylistRow(PreAudioPlaylistRow row) => Rows.Remove(row);

            public void UpdateParentForNode(Guid nodeKey, Guid parentKey)
            {
                var row = FindByKey(nodeKey);
                // An unknown node key is ignored.
                if (row != null)
                    row.ParentKey = parentKey;
            }

            /// <summary>Guid.Empty (the root) keeps every row the filter already lets through.</summary>
            public void SetParentKeyFilter(Guid parentKey)
            {
                if (parentKey != Guid.Empty)
                {
                    var filter = DefaultView.RowFilter;
                    // For example, with filter "IsOrgaNode = true" and key k, the result is
                    // "(IsOrgaNode = true) AND ParentKey = Convert('k', 'System.Guid')". Convert
                    // turns the text into a Guid for the comparison. Each call adds one more
                    // condition to the filter already set.
                    DefaultView.RowFilter = (filter.Length > 0 ? "(" + filter + ") AND " : "") + "ParentKey = Convert('" + parentKey + "', 'System.Guid')";
                }
            }

            public void LoadDetails()
            {
                foreach (PreAudioPlaylistRow row in Rows)
                {
                    // Each Details read also rebuilds sizes and link statuses in the row's
                    // LinkList, building that list first if it is not cached.
                    var details = row.Details;
                    // Writing these columns marks an Unchanged row as Modified.
                    row["FileCount"] = details.FileCount;
                    row["TotalLength"] = details.TotalLength;
                    row["TotalDestinationSize"] = details.TotalDestinationSize;
                    row["Status"] = (int)details.Status;
                }
            }

            public PreAudioPlaylistDataTable GetPlaylistKeysForFileKey(Guid fileKey)
            {
                // Clone copies the schema without rows. ImportRow then copies each matching row,
                // so the result stands apart from this DataSet and edits to it do not reach this
                // DataSet.
                var result = (PreAudioPlaylistDataTable)Clone();
                var links = ((DSPreAudio)DataSet).PreAudioLink.Rows.Cast<DataRow>();
                foreach (PreAudioPlaylistRow row in Rows)
                {
                    // A playlist is taken once, however many links it has to the file.
                    if (links.Any(l => (Guid)l["PreAudioPlaylistKey"] == row.Key && (Guid)l["PreAudioLibraryKey"] == fileKey))
                        result.ImportRow(row);
                }
                return result;
            }
        }

        public class PreAudioPlaylistRow : DataRow
        {
            /// <summary>
            /// Cached joined link list; null means it is built on the next LinkList read.
            /// </summary>
            private DataTable _linkList;

            internal PreAudioPlaylistRow(DataRowBuilder builder) : base(builder) { }

            public Guid Key { get => (Guid)this["Key"]; set => this["Key"] = value; }
            public string Name { get => this["Name"] as string ?? string.Empty; set => this["Name"] = value; }
            public int CardType { get => (int)this["CardType"]; set => this["CardType"] = value; }
            public bool IsOrgaNode { get => (bool)this["IsOrgaNode"]; set => this["IsOrgaNode"] = value; }
            public Guid ParentKey { get => (Guid)this["ParentKey"]; set => this["ParentKey"] = value; }
            /// <summary>
            /// A null checksum reads as 0.
            /// </summary>
            public uint PackageChecksum { get => IsNull("PackageChecksum") ? 0 : (uint)this["PackageChecksum"]; set => this["PackageChecksum"] = value; }
            public bool IsIsOrgaNodeNull() => IsNull("IsOrgaNode");
            public bool IsParentKeyNull() => IsNull("ParentKey");

            /// <summary>
            /// The row must sit in a table of a DSPreAudio for this cast to work.
            /// </summary>
            private DSPreAudio Set => (DSPreAudio)Table.DataSet;

            /// <summary>
            /// The playlist's links joined with their library files. The list is a copy that the link
            /// grid edits; Save writes Enabled, ID, Client and DestQuality back. Adding or removing a
            /// link makes the next access build a new copy.
            /// </summary>
            public DataTable LinkList
            {
                get
                {
                    if (_linkList == null)
                    {
                        var list = new DataTable("LinkList");
                        list.Columns.Add("AutoKey", typeof(int));
                        list.Columns.Add("PreAudioLibraryKey", typeof(Guid));
                        list.Columns.Add("Enabled", typeof(bool));
                        list.Columns.Add("ID", typeof(uint));
                        list.Columns.Add("Client", typeof(string));
                        list.Columns.Add("DestQuality", typeof(uint));
                        list.Columns.Add("DestSize", typeof(int));
                        list.Columns.Add("LinkName", typeof(string));
                        list.Columns.Add("FileType", typeof(int));
                        list.Columns.Add("SampleRate", typeof(uint));
                        list.Columns.Add("Length", typeof(double));
                        list.Columns.Add("CheckSum", typeof(uint));
                        list.Columns.Add("LinkStatus", typeof(int));
                        // Only links of this playlist whose library file still exists are taken;
                        // the others are left out of the list.
                        foreach (DataRow link in Set.PreAudioLink.Rows)
                        {
                            var file = Set.PreAudioLibrary.FindByKey((Guid)link["PreAudioLibraryKey"]);
                            if ((Guid)link["PreAudioPlaylistKey"] != Key || file == null)
                                continue;
                            // The values follow the column order above. DestSize and LinkStatus
                            // start at 0 until Details fills them.
                            list.Rows.Add(link["AutoKey"], file.Key, link["Enabled"], link["ID"], link["Client"], link["DestQuality"], 0,
                                          file.LinkName, file["FileType"], file["SampleRate"], file["Length"], file.CheckSum, 0);
                        }
                        // Rows start Unchanged, so a grid edit is the only change on them.
                        list.AcceptChanges();
                        _linkList = list;
                    }
                    return _linkList;
                }
            }

            /// <summary>
            /// G.722 gives 1000 bytes per second for each kHz of the destination quality (8: 8000 bytes/s).
            /// A link is checked only when enabled: ID 255 is the unset ID, an ID used twice, no client,
            /// a file bigger than one download block.
            /// </summary>
            public PlaylistDetails Details
            {
                get
                {
                    var details = new PlaylistDetails();
                    var header = new StringBuilder();
                    var ids = new HashSet<uint>();
                    bool error = false;
                    foreach (DataRow link in LinkList.Rows)
                    {
                        // For example, a 12.5 s file at DestQuality 8 gives 12.5 × 8 × 1000 =
                        // 100000 bytes; the cast drops any fraction.
                        var size = (int)((double)link["Length"] * (uint)link["DestQuality"] * 1000);
                        link["DestSize"] = size;
                        // Disabled links keep OK and add nothing to the totals, the header or the
                        // set of IDs.
                        var status = LinklistStatus.OK;
                        if ((bool)link["Enabled"])
                        {
                            var id = (uint)link["ID"];
                            // The checks run in this order and only the first failing one is kept.
                            // ID 255 never enters the set, so it is never reported as a duplicate.
                            if (id == 255)
                                status = LinklistStatus.InvalidID;
                            else if (!ids.Add(id))
                                status = LinklistStatus.DuplicateID;
                            else if (DLAudioFile.GetClientByte(link["Client"].ToString()) == 0)
                                status = LinklistStatus.InvalidClient;
                            else if (size > PreAudioClientSizeConstants.MaxBlockSize())
                                status = LinklistStatus.FileTooBig;
                            // A link with an error still counts towards the totals and the header.
                            error |= status != LinklistStatus.OK;
                            details.FileCount++;
                            details.TotalLength += (double)link["Length"];
                            details.TotalDestinationSize += size;
                            // Adds one entry per enabled link, in the form
                            // "ID;Client;DestQuality;LinkName;CheckSum;DestSize|".
                            header.AppendFormat("{0};{1};{2};{3};{4};{5}|", id, link["Client"], link["DestQuality"], link["LinkName"], link["CheckSum"], size);
                        }
                        link["LinkStatus"] = (int)status;
                    }
                    // Accepting here keeps the computed columns from marking rows changed. Save
                    // compares values, not row states, so pending edits are still written back.
                    LinkList.AcceptChanges();
                    details.HeaderData = header.ToString();
                    // Status precedence: no enabled link, then any link error, then a total size
                    // above the card's memory, else OK.
                    if (details.FileCount == 0)
                        details.Status = PlaylistStatus.NoLinkFiles;
                    else if (error)
                        details.Status = PlaylistStatus.ErrorInFiles;
                    else if (details.TotalDestinationSize > new CardItem((PreAudioCardType)CardType).MemorySize)
                        details.Status = PlaylistStatus.SizeToBig;
                    else
                        details.Status = PlaylistStatus.OK;
                    return details;
                }
            }

            public void AddLink(Guid libFileKey, bool enabled, uint id, string clientList, uint destQuality)
            {
                // The pending edits are saved first because dropping the cache below would
                // otherwise lose them.
                Save();
                // Null lets the auto-increment AutoKey pick the key. The other values follow the
                // link table's column order.
                Set.PreAudioLink.Rows.Add(null, Key, libFileKey, enabled, id, clientList, destQuality);
                _linkList = null;
            }

            public void RemoveLink(int autoKey)
            {
                Save();
                // An unknown key removes nothing, but the cache is still dropped.
                var link = Set.PreAudioLink.Rows.Find(autoKey);
                if (link != null)
                    Set.PreAudioLink.Rows.Remove(link);
                _linkList = null;
            }

            /// <summary>Writes the edits of the link list back to the links.</summary>
            public void Save()
            {
                // Without a cached list there are no edits to write.
                if (_linkList == null)
                    return;
                foreach (DataRow row in _linkList.Rows)
                {
                    // Links removed since the list was built are skipped.
                    var link = Set.PreAudioLink.Rows.Find(row["AutoKey"]);
                    if (link == null)
                        continue;
                    foreach (var column in new[] { "Enabled", "ID", "Client", "DestQuality" })
                    {
                        // Only differing values are assigned, so unchanged links stay Unchanged.
                        if (!Equals(link[column], row[column]))
                            link[column] = row[column];
                    }
                }
            }
        }

        internal class PreAudioLinkDataTable : DataTable
        {
            public PreAudioLinkDataTable() : base("PreAudioLink")
            {
                var autoKey = Columns.Add("AutoKey", typeof(int));
                // AutoKey is numbered by the table and is the key that RemoveLink and Save look
                // up.
                autoKey.AutoIncrement = true;
                Columns.Add("PreAudioPlaylistKey", typeof(Guid));
                Columns.Add("PreAudioLibraryKey", typeof(Guid));
                Columns.Add("Enabled", typeof(bool));
                Columns.Add("ID", typeof(uint));
                Columns.Add("Client", typeof(string));
                Columns.Add("DestQuality", typeof(uint));
                PrimaryKey = new[] { autoKey };
            }

            /// <summary>
            /// There is no row-type override here; link rows are plain DataRows read by column
            /// name.
            /// </summary>
            protected override DataTable CreateInstance() => new PreAudioLinkDataTable();
        }
    }
}
