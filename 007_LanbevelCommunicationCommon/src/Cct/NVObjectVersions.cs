/*
 * Loads per-tag limits for NV object data from an XML file and applies them to hex-encoded data
 * blobs. Load fills one static dictionary keyed by the hex tag attribute of each object node, plus
 * a global item built from the global node. GetConstraints looks up a tag and falls back to the
 * global item for unknown tags. Each item then picks the version entry whose minimum version best
 * matches the IS version. FilterData uses the resulting minimum version and maximum length either
 * to flag the data or to shorten it and rewrite its length field.
 */
using System;
using System.Collections.Generic;
using Lanbevel.Communication.Common.DataTypes;
using System.Xml;
using log4net;

namespace Lanbevel.Communication.Common.Cct
{
    public class NVObjectVersionConstraints
    {
        public NVObjectVersionConstraints(byte tag, IVersionInfo minVer, int maxLen)
        {
            Tag = tag;
            MinVer = minVer;
            MaxLen = maxLen;
        }

        public byte Tag { get; set; }
        public IVersionInfo MinVer { get; set; }
        public int MaxLen { get; set; }

        public bool FilterData(string nvdata, IVersionInfo isVers, out string filteredData)
        {
            bool toBeFiltered = false;

            filteredData = string.Empty;

            IVersionInfo isVersion = new ISVersionInfo(isVers, true);
            IVersionInfo minVer = new ISVersionInfo(MinVer, true);
            // Below the minimum version the method returns true with filteredData left empty,
            // before the blob is decoded.
            if (isVersion.CompareTo(minVer) < 0)
            {
                return true;
            }

            byte[] blob = Lanbevel.Utils.Functions.Conversions.HexStringToBytes(nvdata);

            // The stored data length is 12 bits: the low byte sits at blob index 2 and the high
            // four bits in the low nibble of index 6. For example 0x34 at index 2 and 0x52 at
            // index 6 give (2 << 8) + 0x34 = 0x234 = 564. The blob must hold at least seven bytes.
            int target_length = blob[2];
            int target_length_high = blob[6] & 0x0F;
            int nv_data_length = (target_length_high << 8) + target_length;

            if (nv_data_length > MaxLen)
            {
                // MaxLen is written back in the same layout while the upper nibble of index 6 is
                // kept: with MaxLen 256, index 2 becomes 0x00 and 0x52 becomes 0x51.
                target_length = MaxLen & 0xFF;
                target_length_high = (MaxLen >> 8) & 0x0F;
                blob[2] = (byte)target_length;
                blob[6] &= 0xF0;
                blob[6] |= (byte)target_length_high;

                // Only this branch fills filteredData; a blob already within MaxLen returns false
                // with an empty string.
                filteredData = Lanbevel.Utils.Functions.Conversions.BytesToHexString(blob, 0, MaxLen);

                toBeFiltered = true;
            }

            return toBeFiltered;
        }
    }

    public class NVObjectVersionItem
    {
        /// <summary>
        /// Set only for items built from object nodes; the global item and version entries get
        /// null, so the fallback in GetConstraints goes just one level deep.
        /// </summary>
        private NVObjectVersionItem globalItem = null;
        /// <summary>
        /// The raw attributes are kept and parsed on each property read, so a missing attribute
        /// stays null rather than failing construction.
        /// </summary>
        private XmlAttribute nvtag = null;
        private XmlAttribute nvminVer = null;
        private XmlAttribute nvmaxLen = null;
        private IList<NVObjectVersionItem> versions = new List<NVObjectVersionItem>();

        internal NVObjectVersionItem() { }

        internal NVObjectVersionItem(XmlNode object_node, NVObjectVersionItem globalItem)
        {
            this.globalItem = globalItem;

            nvtag = object_node.Attributes["tag"];
            nvminVer = object_node.Attributes["minver"];
            nvmaxLen = object_node.Attributes["maxlen"];

            // Each version child becomes an item of its own with its own minver and maxlen, and
            // without a global item.
            foreach (XmlNode version_node in object_node.SelectNodes("version"))
            {
                versions.Add(new NVObjectVersionItem(version_node, null));
            }
        }

        public byte Tag
        {
            get
            {
                byte tag = 0;
                // Parsed as hex; a missing or unparsable tag gives 0.
                byte.TryParse(AttributeValueIfNotNull(nvtag), System.Globalization.NumberStyles.AllowHexSpecifier, null, out tag);
                return tag;
            }
        }

        public int MaxLen
        {
            get
            {
                // -1 marks an absent maxlen attribute; a value that is present but unparsable
                // leaves the 0 that TryParse writes on failure.
                int length = -1;

                if (nvmaxLen != null)
                {
                    int.TryParse(nvmaxLen.Value, System.Globalization.NumberStyles.AllowHexSpecifier, null, out length);
                }

                return length;
            }
        }

        public IVersionInfo MinVer
        {
            get
            {
                return ISVersion.GetISSoftwareVersionFromText(AttributeValueIfNotNull(nvminVer));
            }
        }

        public IList<NVObjectVersionItem> Versions
        {
            get
            {
                return versions;
            }
        }

        public NVObjectVersionConstraints GetConstraints(IVersionInfo isVers)
        {
            // The global item's constraint is computed up front and used only when neither this
            // item nor a matching version supplies a maximum length.
            NVObjectVersionConstraints constraint = (globalItem != null) ? globalItem.GetConstraints(isVers) : null;
            byte newTag = Tag;
            IVersionInfo newMinVer = null;
            int newMaxLen = MaxLen;

            IVersionInfo isVersion = new ISVersionInfo(isVers, true);
            foreach (NVObjectVersionItem item in this.Versions)
            {
                IVersionInfo minVer = new ISVersionInfo(item.MinVer, true);
                // Among the versions whose minimum version is at or below the IS version, the
                // highest wins, and a later entry wins a tie. For example with entries 1.0/10 and
                // 2.0/20, IS version 1.5 gives 10 and 2.5 gives 20; at 0.5 none applies and the
                // item's own MaxLen stays.
                if (minVer.CompareTo(isVersion) <= 0)
                {
                    if (newMinVer == null || minVer.CompareTo(newMinVer) >= 0)
                    {
                        newMinVer = minVer;
                        newMaxLen = item.MaxLen;
                    }
                }
            }

            if (newMaxLen < 0 && constraint != null)
            {
                newMaxLen = constraint.MaxLen;
            }

            // The result carries this item's own MinVer, not the minimum version of the chosen
            // version entry.
            return new NVObjectVersionConstraints(newTag, MinVer, newMaxLen);
        }

        private string AttributeValueIfNotNull(XmlAttribute a)
        {
            if (a != null)
            {
                return a.Value;
            }
            return String.Empty;
        }
    }

    public class NVObjectVersions : Dictionary<byte, NVObjectVersionItem>
    {
        private static readonly log4net.ILog logger = LogManager.GetLogger(typeof(NVObjectVersions));

        /// <summary>
        /// Null until the first Load; later Loads reuse and clear the same dictionary.
        /// </summary>
        private static NVObjectVersions instance = null;

        private NVObjectVersions()
        {
        }

        public static IDictionary<byte, NVObjectVersionItem> Items
        {
            get
            {
                // Before Load this returns null rather than an empty dictionary, so callers must
                // check for it.
                if (instance != null)
                {
                    return instance;
                }
                return null;
            }
        }

        private NVObjectVersionItem GlobalItem { get; set; }

        public static void Load(string path)
        {
            try
            {
                if (NVObjectVersions.instance == null)
                {
                    NVObjectVersions.instance = new NVObjectVersions();
                }
                // Clearing first means a failed reload does not keep the previous entries.
                NVObjectVersions.instance.Clear();

                XmlTextReader reader = new XmlTextReader(path);

                XmlDocument dom = new XmlDocument();
                dom.Load(reader);

                // LoadNVObjects reads the global node's attributes, so a file without that node
                // fails there and the error is logged by the catch below.
                XmlNode nvglobal = dom.SelectSingleNode("/nvobjects/global");
                XmlNodeList nvobjects = dom.SelectNodes("/nvobjects/object");

                NVObjectVersions.instance.LoadNVObjects(nvglobal, nvobjects);


                reader.Close();
            }
            catch (Exception ex)
            {
                NVObjectVersions.logger.Fatal("Exception while loading ExStationTypes.", ex);
            }
        }

        public static NVObjectVersionConstraints GetConstraints(byte tag, IVersionInfo isVersion)
        {
            if (NVObjectVersions.instance == null)
            {
                return null;
            }

            NVObjectVersionConstraints constraint = null;

            NVObjectVersionItem item = null;
            // Unknown tags use the global item's constraints, or null when there is no global
            // item.
            if (NVObjectVersions.instance.TryGetValue(tag, out item))
            {
                constraint = item.GetConstraints(isVersion);
            }
            else
            {
                constraint = (NVObjectVersions.instance.GlobalItem != null) ? NVObjectVersions.instance.GlobalItem.GetConstraints(isVersion) : null;
            }

            return constraint;
        }

        private void LoadNVObjects(XmlNode nvglobal, XmlNodeList nvobjects)
        {
            this.GlobalItem = new NVObjectVersionItem(nvglobal, null);

            foreach (XmlNode nvobject in nvobjects)
            {
                try
                {
                    // Tags are hex, so tag="1A" gives 26. A missing tag attribute or a repeated
                    // tag, for which Dictionary.Add throws, is logged and skipped while the
                    // remaining objects still load; for a repeat the first entry stays.
                    byte tag = Byte.Parse(nvobject.Attributes["tag"].Value, System.Globalization.NumberStyles.AllowHexSpecifier);
                    NVObjectVersionItem nvobj = new NVObjectVersionItem(nvobject, GlobalItem);

                    this.Add(tag, nvobj);
                }
                catch (Exception ex)
                {
                    logger.Fatal("Exception during NVObjectVersions.LoadNVObjects, ", ex);
                }
            }
        }
    }
}
