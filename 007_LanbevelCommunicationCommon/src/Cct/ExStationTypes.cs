/*
 * Loads a catalogue of extended station types from XML into one process-wide list and answers
 * lookups on it. Load reads every "station" element under the root, records each station's hex
 * "type" once in BaseStationTypes, and turns each "extended" child into an ExStationType, which
 * keeps references to its XML nodes and attributes. Property values are parsed from those nodes on
 * every read, falling back to 0, false, an empty string, an empty list or null when a value is
 * missing or unreadable. Name texts go through ExStationTypeHelper, which can replace numeric
 * words with multi-language text. The static accessors return null until Load has run once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using log4net;
using Lanbevel.Common.Defines;
using Lanbevel.Utils.ExtensionMethods;
using Lanbevel.Communication.Common.Defines;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.Common.Cct
{
    /// <summary>
    /// Holds references to the XML of one "extended" element together with its parent station type.
    /// Every property re-reads and re-parses its node on each access, so nothing is cached, and a
    /// missing value never throws but yields a default.
    /// </summary>
    public class ExStationType
    {
        private XmlNode basename;
        private XmlNode detailname;
        private XmlNode name;
        private XmlNode minver;
        private XmlNode totranslate;
        private XmlNode stationTypeForConfiguration;
        private XmlNode inputs;
        private XmlNode outputs;
        private XmlNode maxvol;
        private StationTypes stationType;
        private XmlAttribute exstationType;
        private XmlAttribute exattribs;
        private XmlAttribute exdriver;
        private XmlAttribute exdlclass;
        private XmlAttribute exallowGenericDL;

        internal ExStationType() { }

        /// <summary>
        /// stationType is the already parsed hex "type" of the parent station element.
        /// SelectSingleNode is given relative paths, so only direct children of the extended
        /// element are found. Any absent attribute or child stays null, and the getters turn that
        /// into an empty or zero value.
        /// </summary>
        internal ExStationType(int stationType, XmlNode exstation_node)
        {
            // extract the required information and set the internal variables
            this.stationType = (StationTypes)stationType;
            this.exstationType = exstation_node.Attributes["type"];
            this.exattribs = exstation_node.Attributes["attribs"];
            this.exdriver = exstation_node.Attributes["driver"];
            this.exdlclass = exstation_node.Attributes["dlclass"];
            this.exallowGenericDL = exstation_node.Attributes["allowgeneric"];

            this.basename = exstation_node.SelectSingleNode("basename");
            this.detailname = exstation_node.SelectSingleNode("detailname");
            this.name = exstation_node.SelectSingleNode("name");
            this.minver = exstation_node.SelectSingleNode("minver");
            this.totranslate = exstation_node.SelectSingleNode("totranslate");
            this.stationTypeForConfiguration = exstation_node.SelectSingleNode("StationTypeForConfiguration");

            this.inputs = exstation_node.SelectSingleNode("inputs");
            this.outputs = exstation_node.SelectSingleNode("outputs");
            this.maxvol = exstation_node.SelectSingleNode("maxvol");
            // Video is null when the element has no "Video" child, so callers must check it before
            // use.
            this.Video = ExStationTypeVideo.SelectVideoNode(exstation_node);
        }

        public Lanbevel.Common.Defines.StationTypes StationType
        {
            get { return this.stationType; }
        }

        public byte ExType
        {
            get
            {
                byte returnValue = 0;
                // The attribute is read as plain hexadecimal with no prefix. "1A" gives 26, while
                // "0x1A", a value above FF, or a missing attribute all give 0. As a result, 0
                // cannot tell an unset type from a real type 0.
                if (byte.TryParse(ExStationTypeHelper.AttributeValueIfNotNull(this.exstationType), NumberStyles.AllowHexSpecifier, null, out returnValue))
                {
                    return returnValue;
                }

                return 0x00;
            }
        }

        public string ExAttribs
        {
            get
            {
                return ExStationTypeHelper.AttributeValueIfNotNull(this.exattribs);
            }
        }

        public IList<Drivers> Drivers
        {
            get
            {
                try
                {
                    List<Drivers> drivers = new List<Drivers>();
                    // Spaces are removed before splitting on commas, and each entry is parsed as
                    // hex; entries that do not parse are dropped. For "1, A, zz" the list holds
                    // Drivers 1 and 10. A missing attribute yields an empty string, which splits
                    // into one empty entry that fails to parse, so the result is an empty list
                    // rather than null.
                    foreach (string stringDriverNummber in ExStationTypeHelper.AttributeValueIfNotNull(this.exdriver).Replace(" ", string.Empty).Split(new char[] { ',' }))
                    {
                        int driverNumber = 0;
                        if (int.TryParse(stringDriverNummber, NumberStyles.AllowHexSpecifier, null, out driverNumber))
                        {
                            drivers.Add((Drivers)driverNumber);
                        }
                    }

                    return drivers;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public byte DLClass
        {
            get
            {
                byte returnValue = 0;
                // Parsed the same way as ExType: hex digits without a prefix, and 0 for missing,
                // malformed or out-of-range text. GetExStationsForDLClass matches on this value.
                if (byte.TryParse(ExStationTypeHelper.AttributeValueIfNotNull(this.exdlclass), NumberStyles.AllowHexSpecifier, null, out returnValue))
                {
                    return returnValue;
                }

                return 0x00;
            }
        }

        public bool AllowGenericDL
        {
            get
            {
                bool allow = false;
                // bool.TryParse accepts "true" or "false" in any letter case, with surrounding
                // white space allowed. Any other text, such as "1" or "yes", and a missing
                // attribute read as false.
                if (bool.TryParse(ExStationTypeHelper.AttributeValueIfNotNull(this.exallowGenericDL), out allow))
                {
                    return allow;
                }

                return false;
            }
        }

        public string BaseName
        {
            get
            {
                // BaseName, DetailName and Name are passed through the multi-language lookup only
                // when ToTranslate is greater than 0. Otherwise the raw element text, or an empty
                // string, is returned.
                return ExStationTypeHelper.TranslateNodeValueIfNotNull(this.basename, this.ToTranslate);
            }
        }

        public string DetailName
        {
            get
            {
                return ExStationTypeHelper.TranslateNodeValueIfNotNull(this.detailname, this.ToTranslate);
            }
        }

        public string Name
        {
            get
            {
                return ExStationTypeHelper.TranslateNodeValueIfNotNull(this.name, this.ToTranslate);
            }
        }

        public VersionInfo MinVer
        {
            get
            {
                try
                {
                    // A missing element gives null, and so does any exception raised while parsing
                    // the text. Null therefore covers both absent and unreadable versions.
                    if (this.minver != null)
                    {
                        return DataTypes.Version.GetSoftwareVersionFromText(this.minver.InnerText, false);
                    }

                    return null;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public int ToTranslate
        {
            get
            {
                int result = 0;
                // Parsed as a decimal number from the element text. Missing or non-numeric text
                // gives 0, which turns translation of the name texts off.
                if (int.TryParse(ExStationTypeHelper.NodeValueIfNotNull(this.totranslate), out result))
                {
                    return result;
                }

                return 0;
            }
        }

        public IList<StationTypes> StationTypeForConfiguration
        {
            get
            {
                try
                {
                    List<StationTypes> stationTypes = new List<StationTypes>();
                    // Same scheme as Drivers, but taken from the element text: spaces are
                    // stripped, entries are comma separated, and each entry is hex. "10,1F" gives
                    // station types 16 and 31, and an absent element gives an empty list.
                    foreach (string stringStationType in ExStationTypeHelper.NodeValueIfNotNull(this.stationTypeForConfiguration).Replace(" ", string.Empty).Split(new char[] { ',' }))
                    {
                        int intStationType = 0;
                        if (int.TryParse(stringStationType, NumberStyles.AllowHexSpecifier, null, out intStationType))
                        {
                            stationTypes.Add((StationTypes)intStationType);
                        }
                    }

                    return stationTypes;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public int Inputs
        {
            get
            {
                int input = 0;
                // Inputs, Outputs and MaxVol are decimal counts read from element text; missing or
                // malformed text reads as 0.
                if (int.TryParse(ExStationTypeHelper.NodeValueIfNotNull(this.inputs), out input))
                {
                    return input;
                }

                return 0;
            }
        }

        public int Outputs
        {
            get
            {
                int output = 0;
                if (int.TryParse(ExStationTypeHelper.NodeValueIfNotNull(this.outputs), out output))
                {
                    return output;
                }

                return 0;
            }
        }

        public int MaxVol
        {
            get
            {
                int vol = 0;
                if (int.TryParse(ExStationTypeHelper.NodeValueIfNotNull(this.maxvol), out vol))
                {
                    return vol;
                }

                return 0;
            }
        }

        /// <summary>
        /// Set once by the constructor from the "Video" child; null when that child is absent.
        /// </summary>
        public ExStationTypeVideo Video { get; private set; }
    }

    /// <summary>
    /// Null-tolerant readers shared by ExStationType and ExStationTypeVideo; a null node or
    /// attribute becomes an empty string.
    /// </summary>
    internal static class ExStationTypeHelper
    {
        /// <summary>
        /// The value is split on single spaces. Each word that parses as a positive decimal integer
        /// is replaced by MultiLang.Text of that word when the lookup is non-empty; every other
        /// word is kept. With "12 Door" and a text for 12, only the number is swapped. Words are
        /// rejoined with one space and trimmed, so runs of inner spaces survive but not those at
        /// the ends. Words such as "0" or "-3" are never looked up.
        /// </summary>
        public static string TranslateNodeValueIfNotNull(XmlNode n, int toTranslate)
        {
            string value = NodeValueIfNotNull(n);
            if (!string.IsNullOrEmpty(value) && toTranslate > 0)
            {
                StringBuilder sb = new StringBuilder();
                value.Split(new string[] { " " }, StringSplitOptions.None)
                     .ForEach((part) =>
                     {
                         int result = 0;
                         if (int.TryParse(part, out result) && result > 0)
                         {
                             string multilang = MultiLang.Text(part);
                             if (!string.IsNullOrEmpty(multilang))
                             {
                                 // replace maybe text in multilanguage
                                 sb.Append(multilang);
                             }
                             else
                             {
                                 // can't replace take old text
                                 sb.Append(part);
                             }
                         }
                         else
                         {
                             sb.Append(part);
                         }
                         sb.Append(" ");
                     });

                 return sb.ToString().Trim();
             }

             return value;
         }

         public static string NodeValueIfNotNull(XmlNode n)
         {
             if (n != null)
             {
                 // For an attribute, InnerText is its value, which lets ExStationTypeVideo pass an
                 // XmlAttribute here.
                 return n.InnerText;
             }

             return string.Empty;
         }

         public static string AttributeValueIfNotNull(XmlAttribute a)
         {
             if (a != null)
             {
                 return a.Value;
             }

             return string.Empty;
         }
     }

     /// <summary>
     /// A process-wide singleton list. The private constructor means only Load creates it, and
     /// every static accessor returns null until Load has run.
     /// </summary>
     public class ExStationTypes : List<ExStationType>
     {
         private static ILog logger = LogManager.GetLogger(typeof(ExStationTypes));

         private static ExStationTypes instance = null;
         private IList<int> baseStationTypes;

         private ExStationTypes()
         {
             this.baseStationTypes = new List<int>();
         }

         /// <summary>
         /// Returns the singleton itself, not a copy, so a later Load clears and refills the very
         /// list a caller already holds.
         /// </summary>
         public static IList<ExStationType> Items
         {
             get
             {
                 if (instance != null)
                 {
                     return instance;
                 }

                 return null;
             }
         }

         public static IList<int> BaseStationTypes
         {
             get
             {
                 if (instance != null)
                 {
                     return instance.baseStationTypes;
                 }

                 return null;
             }
         }

         /// <summary>
         /// The existing instance is reused, so references obtained from Items stay valid. Any
         /// exception, such as a missing file or a station without a valid hex "type", is logged as
         /// fatal and not rethrown. Entries parsed before the failure remain in the list.
         /// </summary>
         public static void Load(string path)
         {
             try
             {
                 if (instance == null)
                 {
                     instance = new ExStationTypes();
                 }

                 // Only the entries are cleared. BaseStationTypes keeps the types from earlier
                 // loads, and a new type is added only if it is not already present.
                 instance.Clear();

                 XmlTextReader reader = new XmlTextReader(path);
                 XmlDocument doc = new XmlDocument();

                 doc.Load(reader);

                 doc.SelectSingleNode("/lanbevel");
                 // Only "station" elements directly under the root "lanbevel" element are read.
                 XmlNodeList stations = doc.SelectNodes("/lanbevel/station");

                 instance.LoadExStations(stations);

                 reader.Close();
             }
             catch (Exception ex)
             {
                 logger.Fatal("Exception while loading ExStationTypes.", ex);
             }
         }

         /// <summary>
         /// Returns the first entry in file order whose parent station type and ExType both match.
         /// ExType is a byte, so an extype below 0 or above 255 never matches and gives null.
         /// </summary>
         public static ExStationType GetExStationType(StationTypes stationType, int extype)
         {
             if (instance == null)
             {
                 return null;
             }

             ExStationType result = null;
             foreach (ExStationType exType in instance)
             {
                 if (exType.StationType == stationType && exType.ExType == extype)
                 {
                     result = exType;
                     break;
                 }
             }

             return result;
         }

         /// <summary>
         /// Collects every entry with this DLClass in file order. The result is an empty list when
         /// none match, and null only before Load.
         /// </summary>
         public static IList<ExStationType> GetExStationsForDLClass(byte dlclass)
         {
             if (instance == null)
             {
                 return null;
             }

             IList<ExStationType> result = new List<ExStationType>();
             foreach (ExStationType exType in instance)
             {
                 if (exType.DLClass == dlclass)
                 {
                     result.Add(exType);
                 }
             }

             return result;
         }

         private void LoadExStations(XmlNodeList stations)
         {
             // int.Parse throws on a missing "type" attribute or non-hex text. That aborts the
             // rest of the load at this station.
             foreach (XmlNode stationNode in stations)
             {
                 // extract the station type attribute and convert into an integer value.
                 int stationType = int.Parse(stationNode.Attributes["type"].Value, NumberStyles.AllowHexSpecifier);

                 // Each station type is recorded once, even when several station elements share it
                 // or a station has no extended children.
                 if (this.baseStationTypes.IndexOf(stationType) < 0)
                 {
                     this.baseStationTypes.Add(stationType);
                 }

                 // extract the ex stations
                 foreach (XmlNode exStationNode in stationNode.SelectNodes("extended"))
                 {
                     // Each direct "extended" child is given its parent's station type.
                     ExStationType exType = new ExStationType(stationType, exStationNode);
                     this.Add(exType);
                 }
             }
         }
     }

     /// <summary>
     /// Wraps the "Video" element of an extended station; instances come only from SelectVideoNode.
     /// </summary>
     public class ExStationTypeVideo
     {
         private XmlAttribute type;
         private XmlAttribute typeValue;
         private XmlAttribute videoLink;

         private ExStationTypeVideo()
         {
         }

         private ExStationTypeVideo(XmlNode videoNode)
         {
             this.type = videoNode.Attributes["Type"];
             this.typeValue = videoNode.Attributes["TypeValue"];
             this.videoLink = videoNode.Attributes["VideoLink"];
         }

         public string Type
         {
             get
             {
                 // The "Type" attribute is always passed with translation on, so numeric words in
                 // it are replaced by multi-language text.
                 return ExStationTypeHelper.TranslateNodeValueIfNotNull(this.type, 1);
             }
         }

         public int TypeValue
         {
             get
             {
                 int parsedValue = 0;
                 // Read as hex without a prefix; missing or malformed text gives 0.
                 if (int.TryParse(ExStationTypeHelper.AttributeValueIfNotNull(this.typeValue), NumberStyles.AllowHexSpecifier, null, out parsedValue))
                 {
                     return parsedValue;
                 }

                 return 0;
             }
         }

         public string VideoLink
         {
             get
             {
                 return ExStationTypeHelper.AttributeValueIfNotNull(this.videoLink);
             }
         }

         internal static ExStationTypeVideo SelectVideoNode(XmlNode exstation_node)
         {
             XmlNode node = exstation_node.SelectSingleNode("Video");
             if (node != null)
             {
                 return new ExStationTypeVideo(node);
             }

             return null;
         }
     }
}
