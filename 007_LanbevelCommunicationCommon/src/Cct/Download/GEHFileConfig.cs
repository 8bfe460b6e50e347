using System;
using System.Collections.Generic;
using Lanbevel.Utils;

namespace Lanbevel.Communication.Common.Cct.Download
{
    /// <summary>Configuration for a GEH file.</summary>
    public class GEHFileConfig : ICloneable, IComparable<GEHFileConfig>
    {
        /// <summary>First characters of file, should be the type of hardware it belongs to</summary>
        private string fileStart;
        /// <summary>Minimum length of header line </summary>
        private uint minHeaderLineLength;
        /// <summary>Dictionary with type of headers and whether or not allowed to download</summary>
        private IDictionary<HeaderType, bool> headerTypes;
        /// <summary>Length in characters of line of ECS card data</summary>
        private byte cardLineLength;
        /// <summary>Length in characters of line of device data</summary>
        private byte deviceLineLength;
        /// <summary>First characters of a GTEL file</summary>
        private string fileStartGTEL;

        /// <summary>Create GEH file configuration object.</summary>
        public GEHFileConfig()
        {
            SetToDefault(); 
        }

        /// <summary>Get FileStart for GEH file config</summary>
        public string FileStart
        {
            get { return this.fileStart; }
            set { this.fileStart = value; }
        }

        /// <summary>Get HeaderLineLength for GEH file config</summary>
        public uint MinHeaderLineLength
        {
            get { return this.minHeaderLineLength; }
            set { this.minHeaderLineLength = value; }
        }

        /// <summary>Get headertypes for GEH file config</summary>
        public IDictionary<HeaderType, bool> HeaderTypes
        {
            get { return this.headerTypes; }
        }

        /// <summary>Get card line length for GEH file config</summary>
        public byte CardLineLength
        {
            get { return this.cardLineLength; }
        }

        /// <summary>Get device line length for GEH file config</summary>
        public byte DeviceLineLength
        {
            get { return this.deviceLineLength; }
        }

        /// <summary>Get first characters of a GTEL file</summary>
        public string FileStartGTEL
        {
            get { return this.fileStartGTEL; }
            set { this.fileStartGTEL = value; }
        }
        /// <summary>Set configuration to default values.</summary>
        public void SetToDefault()
        {
            // The card and device line lengths decide which data lines count toward
            // GEHFile.Length. Changing them changes that estimate, not which lines are kept.
            fileStart = ":06";
            minHeaderLineLength = 25;
            cardLineLength = 43;
            deviceLineLength = 41;
            // Types listed here but mapped to false are still accepted as valid headers. They are
            // loaded but reported as not downloadable. Types not listed at all are rejected.
            headerTypes = new Dictionary<HeaderType, bool>();
            headerTypes.Add(HeaderType.Card, true);
            headerTypes.Add(HeaderType.CardARM, true);
            headerTypes.Add(HeaderType.Device, true);
            headerTypes.Add(HeaderType.DeviceARM, true);
            headerTypes.Add(HeaderType.PRO800, true);
            headerTypes.Add(HeaderType.Unknown72, false);
            headerTypes.Add(HeaderType.Unknown7D, false);
            headerTypes.Add(HeaderType.Unknown7F, false);
            fileStartGTEL = "!";
        }

        #region ICloneable Members

        /// <summary>Creates a deep clone of this object.</summary>
        /// <returns>The cloned object.</returns>
        public object Clone()
        {
            // The constructor already fills in defaults. Every field is then overwritten, and the
            // dictionary is rebuilt so the clone never shares it with the original.
            GEHFileConfig cloned = new GEHFileConfig();
            cloned.cardLineLength = cardLineLength;
            cloned.deviceLineLength = deviceLineLength;
            cloned.fileStart = fileStart;
            cloned.fileStartGTEL = fileStartGTEL;
            cloned.minHeaderLineLength = minHeaderLineLength;
            cloned.headerTypes = new Dictionary<HeaderType, bool>();
            foreach (KeyValuePair<HeaderType, bool> pair in headerTypes)
            {
                cloned.headerTypes.Add(pair.Key, pair.Value);
            }
            return cloned;
        }


        #endregion

        #region IComparable<GEHFileConfig> Members

        /// <summary>Compare to another configuration.</summary>
        /// <param name="other">GEHFileConfig object.</param>
        /// <returns>Sign of difference.</returns>
        public int CompareTo(GEHFileConfig other)
        {
            if (cardLineLength != other.cardLineLength)
            {
                return 1;
            }
            if (deviceLineLength != other.deviceLineLength)
            {
                return 1;
            }
            if (minHeaderLineLength != other.minHeaderLineLength)
            {
                return 1;
            }
            int result = fileStart.CompareTo(other.fileStart);
            if (result != 0)
            {
                return result;
            }
            result = fileStartGTEL.CompareTo(other.fileStartGTEL);
            if (result != 0)
            {
                return result;
            }
            // Equal counts plus every key present with the same value in the other means the two
            // dictionaries are the same, without checking in the reverse direction.
            if (headerTypes.Count != other.headerTypes.Count)
            {
                return 1;
            }
            foreach (KeyValuePair<HeaderType, bool> pair in headerTypes)
            {
                bool otherValue = false;
                if (!other.headerTypes.TryGetValue(pair.Key, out otherValue))
                {
                    return 1;
                }
                if (pair.Value != otherValue)
                {
                    return 1;
                }
            }
            return 0;
        }
        #endregion
    }
}
