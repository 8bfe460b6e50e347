using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Lanbevel.Common.Defines;
using Lanbevel.MultiLanguage;
using log4net;

namespace Lanbevel.Common.Cct
{
    /// <summary>
    /// This class contains the information of a single Device from Cct file
    /// </summary>
    /// <seealso cref="log4net.ILog" />
    public class Device
    {
        #region Positions

        /// <summary>
        /// Position of call number inside the CCT line
        /// </summary>
        public const int DefaultCallPosition = 8;

        /// <summary>
        /// position of bytes 1 of the 8-digit call number
        /// </summary>
        public const int DefaultCall8Position1 = 33;

        /// <summary>
        /// position of bytes 2 of the 8-digit call number
        /// </summary>
        public const int DefaultCall8Position2 = 35;

        /// <summary>
        /// Position of plan number inside a old CCT line
        /// </summary>
        public const int DefaultPlanPosition = 40;

        /// <summary>
        /// Position of template number inside a old CCT line
        /// </summary>
        public const int DefaultTemplatePosition = 42;

        /// <summary>
        /// Position of EE411 number inside CCT line
        /// </summary>
        public const int DefaultEE411Position = 12;

        /// <summary>
        /// Maximum length of EE411
        /// </summary>
        public const int DefaultEE411Length = 6;

        /// <summary>
        /// Position of EE811 number inside CCT line
        /// </summary>
        public const int DefaultEE81Position = 18;

        /// <summary>
        /// Maximum Length of EE811
        /// <remarks>It is possible for EE811 to span succeeding EE411</remarks>
        /// </summary>
        public const int DefaultEE811Length = 14;

        /// <summary>
        /// Position of dongle type number inside CCT line
        /// </summary>
        public const int DefaultDeviceTypePosition = 8;

        /// <summary>
        /// Position of GEP plan number inside CCT line
        /// </summary>
        public const int StationPlanPosition = 90;

        /// <summary>
        /// Position of GEP template number inside CCT line
        /// </summary>
        public const int StationTemplatePosition = 92;

        /// <summary>
        /// Position of IAX plan number inside CCT line
        /// </summary>
        public const int IaxStationPlanPosition = 94;

        /// <summary>
        /// Position of IAX template number inside CCT line
        /// </summary>
        public const int IaxStationTemplatePosition = 96;

        /// <summary>
        /// Central ID position inside CCT line
        /// </summary>
        public const byte OffsetCentralId = 4;

        /// <summary>
        /// Project ID position inside CCT line
        /// </summary>
        public const byte OffsetProjectId = 5;

        /// <summary>
        /// GEP address position inside CCT line
        /// </summary>
        public const byte OffsetAddress = 1;

        /// <summary>
        /// Position of the central type
        /// </summary>
        public const byte OffsetCentralType = 35;

        /// <summary>
        /// Position of the special software version
        /// </summary>
        public const byte OffSetSpecialSoftwareVersion = 10;

        /// <summary>
        /// Position of the software version
        /// </summary>
        public const byte OffsetSoftwareVersion = 11;

        /// <summary>
        /// Position of the upgrade chip
        /// </summary>
        public const byte OffsetUpgdareChip = 43;

        /// <summary>
        /// Can be combined with <see cref="Defines.Phones"/> (Only for ET61O-K)
        /// </summary>
        private const int CameraDevicePosition = 34;
        #endregion
        #region Fields

        /// <summary>
        /// The logger
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(Device));

        /// <summary>
        /// Holds the collection of all Cct lines
        /// </summary>
        private readonly List<Line> cctLines = new List<Line>();
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Device"/> class.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="wanRegion">The wan region.</param>
        /// <param name="fallbackComment">The fallback comment.</param>
        public Device(int address, string wanRegion, string fallbackComment = null)
        {
            this.Address = address;
            this.WanRegion = wanRegion;
            this.FallbackComment = fallbackComment;
        }
        #endregion

        public int Address { get; private set; }
        public GepInfo Gep { get; private set; }
        public DeviceInfo DeviceInformation { get; private set; }
        public SubscriberInfo Subscriber { get { return this.DeviceInformation as SubscriberInfo; } }
        public WanInterfaceInfo WanInterface { get { return this.DeviceInformation as WanInterfaceInfo; } }
        public CardInfo Card { get; private set; }
        public bool IsVirtual { get; private set; }
        public string FallbackComment { get; set; }
        internal string Comment { get; private set; }

        /// <summary>
        /// Gets the CCT lines.
        /// </summary>
        private List<Line> CctLines { get { return this.cctLines; } }

        /// <summary>
        /// Gets or sets the wan region.
        /// </summary>
        private string WanRegion { get; set; }

        /// <summary>
        /// Adds the CCT line.
        /// </summary>
        /// <param name="cctLine">The CCT line.</param>
        public void AddCctLine(Line cctLine)
        {
            this.CctLines.Add(cctLine);
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public void Initialize()
        {
            // Only evaluate GEP-Information if GEP
            if (((this.Address & 0xF0) >> 4) == 0)
            {
                // GEP data is read only when the address high nibble is 0. For example, address
                // 0x05 is read and 0x15 is not.
                this.InitializeGEPCard();
            }

            // InitializeDevice runs before InitializeDriver, so DeviceInformation is already a
            // SubscriberInfo or WanInterfaceInfo when the driver sets DeviceType. The
            // DeviceInfo-upgrade branch is taken only if the order is swapped.
            this.InitializeDevice();
            this.InitializeDriver();
            this.InitializeCard();
        }

        /// <summary>
        /// Validates the CCT line.
        /// </summary>
        /// <param name="line">The line.</param>
        /// <exception cref="System.Exception">
        /// Unsupported import line: length less equal 2
        /// or
        /// The actual number of data bytes does not match the declared size in byte 2 of the Cct line.
        /// </exception>
        private static void ValidateCctLine(Line line)
        {
            if (line == null)
            {
                throw new Exception("Import line must not be null");
            }

            if (line.Data.Length <= 2)
            {
                throw new Exception("Unsupported import line: length less equal 2");
            }

            // Byte 2 must equal the full line length including the tag, id and length bytes. For
            // example, a 100-byte line must have 100 in byte 2.
            if (Convert.ToInt32(line.Data[2]) != line.Data.Length)
            {
                throw new Exception("The actual number of data bytes does not match the declared size in byte 2 of the Cct line.");
            }
        }

        /// <summary>
        /// Gets the comment text.
        /// </summary>
        /// <param name="line">The line.</param>
        /// <returns>The comment text if found, otherwise an empty string.</returns>
        private static string GetCommentText(Line line)
        {
            string result = string.Empty;
            // Comment text starts at byte 8 and ends at the first zero byte or the end of the
            // line. Each byte is mapped straight to the same char code, so no encoding is applied.
            for (int i = 8; i < line.Data.Length; i++)
            {
                if (line.Data[i] == 0)
                {
                    break;
                }

                int codepoint = line.Data[i];
                result += ((char)codepoint).ToString();
            }

            result = result.Trim();
            return result;
        }

        /// <summary>
        /// Converts the text group identifier to string.
        /// </summary>
        /// <param name="groupId">The group identifier.</param>
        /// <returns>String representation of the textgroup identifier</returns>
        private static string GroupIdToString(byte[] groupId)
        {
            var result = new StringBuilder();

            // Each byte becomes one display symbol from its low 6 bits, optionally followed by "."
            // (bit 0x40) or ":" (bit 0x80). If both bits are set, ":" wins because it is checked
            // last.
            for (var i = 0; i < groupId.Length; i++)
            {
                var second = string.Empty;
                if ((groupId[i] & 0x40) > 0)
                {
                    second = ".";
                    // This masks the caller's array in place. It is only safe because GetBytes
                    // returns a fresh copy.
                    groupId[i] = (byte)(groupId[i] & 0xBF);
                }

                if ((groupId[i] & 0x80) > 0)
                {
                    second = ":";
                    groupId[i] = (byte)(groupId[i] & 0x7F);
                }

                var first = string.Empty;
                switch (groupId[i])
                {
                    case 0x0A:
                        first = "-";
                        break;

                    case 0x0B:
                        first = ">";
                        break;

                    case 0x0C:
                        first = "<";
                        break;

                    case 0x0D:
                        first = "->";
                        break;

                    case 0x0E:
                        first = "<-";
                        break;

                    case 0x0F:
                        first = " ";
                        break;

                    case 0x10:
                        first = "_";
                        break;

                    case 0x2B:
                        first = "*";
                        break;

                    case 0x2C:
                        first = "+";
                        break;

                    case 0x2D:
                        first = "=";
                        break;

                    case 0x2E:
                        first = "/";
                        break;

                    case 0x2F:
                        first = "]";
                        break;

                    case 0x30:
                        first = "a";
                        break;

                    case 0x31:
                        first = "b";
                        break;

                    case 0x32:
                        first = "c";
                        break;

                    case 0x33:
                        first = "d";
                        break;

                    case 0x34:
                        first = "h";
                        break;

                    case 0x35:
                        first = "i";
                        break;

                    case 0x36:
                        first = "k";
                        break;

                    case 0x37:
                        first = "m";
                        break;

                    case 0x38:
                        first = "n";
                        break;

                    case 0x39:
                        first = "o";
                        break;

                    case 0x3A:
                        first = "r";
                        break;

                    case 0x3B:
                        first = "t";
                        break;

                    case 0x3C:
                        first = "u";
                        break;

                    case 0x3D:
                        first = "v";
                        break;

                    case 0x3E:
                        first = "w";
                        break;

                    case 0x3F:
                        first = "z";
                        break;

                    default:
                        // Values that are not listed map to a digit offset from '0'. For example,
                        // 0x05 gives "5".
                        first = ((char)(groupId[i] + 0x30)).ToString();
                        break;
                }

                result.Append(first);
                result.Append(second);
            }

            return result.ToString();
        }

        /// <summary>
        /// Converts the long text to string.
        /// </summary>
        /// <param name="longText">The long text.</param>
        /// <returns>String representation of the long text</returns>
        private static string LongTextToString(byte[] longText)
        {
            var result = new StringBuilder();
            for (int i = 0; i < longText.Length; i++)
            {
                // Each byte is mapped directly to the char with the same code. Padding is left in
                // place and callers trim it.
                result.Append((char)longText[i]);
            }

            return result.ToString();
        }

        /// <summary>
        /// Initializes the card.
        /// </summary>
        private void InitializeCard()
        {
            this.CctLines.ForEach(line =>
                {
                    // Card lines are validated, and an invalid length throws out of Initialize. If
                    // several card lines exist, the last one overwrites the earlier values.
                    if (line.IsCard)
                    {
                        ValidateCctLine(line);
                        if (this.Card == null)
                        {
                            this.Card = new CardInfo();
                        }

                        this.Card.CardType = (Cards)line.Data[0];
                        this.Card.Id = line.Data[1];
                        this.Card.Generation = line.Data[14];
                        this.Card.Feature = (CardFeatures)line.Data[15];
                        this.Card.SoftwareVersion = line.Data[OffsetSoftwareVersion];
                        this.Card.SpecialSoftwareVersion = line.Data[OffSetSpecialSoftwareVersion];
                    }

                    // Any comment line overwrites Comment here, without the data[1]==0 filter used
                    // in the GEP pass. The final Comment is therefore the last comment line found.
                    if (line.Tag == TagType.Comment)
                    {
                        this.Comment = GetCommentText(line);
                    }
                });
        }

        /// <summary>
        /// Initializes the driver.
        /// </summary>
        private void InitializeDriver()
        {
            this.CctLines.ForEach(line =>
                {
                    if (line.IsDriver)
                    {
                        if (this.DeviceInformation == null)
                        {
                            this.DeviceInformation = new DeviceInfo();
                        }

                        // The driver line only sets DeviceType. If no device line created
                        // DeviceInformation, a plain DeviceInfo is created and the device is later
                        // ignored by Central, because its tag is 0.
                        this.DeviceInformation.DeviceType = (DeviceType)line.Data[DefaultDeviceTypePosition];
                    }
                });
        }
        /// <summary>
        /// Initializes the GEP card.
        /// </summary>
        private void InitializeGEPCard()
        {
            this.CctLines.ForEach(line =>
                {
                    // Central fields are read at fixed offsets of the CPU card line. The server
                    // type shares offset 35 with the second 8-digit call number position.
                    if (line.Tag == TagType.CpuCard)
                    {
                        if (this.Gep == null)
                        {
                            this.Gep = new GepInfo();
                        }

                        this.Gep.CentralNumber = line.Data[OffsetCentralId];
                        this.Gep.ServerType = (IntercomServerTypes)line.Data[OffsetCentralType];
                        this.Gep.SoftwareVersion = line.Data[OffsetSoftwareVersion];
                        this.Gep.UpgradeChip = line.Data[OffsetUpgdareChip];
                        this.Gep.SpecialSoftwareVersion = line.Data[OffSetSpecialSoftwareVersion];
                        this.Gep.ProjectId = line.Data[OffsetProjectId];
                        int callNumber;
                        // WanRegion must be decimal text. Anything else, including null or empty,
                        // gives -1.
                        this.Gep.WanCallNumber = int.TryParse(this.WanRegion, out callNumber) ? callNumber : -1;
                        // This picks up a comment only if a comment line came earlier. A later
                        // comment line updates Description through the branch below.
                        this.Gep.Description = this.Comment;
                    }

                    if (line.Tag == TagType.Comment && line.Data[1] == 0)
                    {
                        this.Comment = GetCommentText(line);
                        if (this.Gep != null)
                        {
                            this.Gep.Description = this.Comment;
                        }
                    }
                });
        }

        /// <summary>
        /// Initializes the device.
        /// </summary>
        private void InitializeDevice()
        {
            foreach (var line in this.CctLines)
            {
                if (line.IsDevice && !line.IsCard)
                {
                    ValidateCctLine(line);
                    // DeviceInformation is created once, from the first device line. Later device
                    // lines keep that type and overwrite its fields.
                    if (this.DeviceInformation == null)    // Central without driver
                    {
                        if (line.Tag == TagType.WanInterface)
                        {
                            this.DeviceInformation = new WanInterfaceInfo();
                        }
                        else
                        {
                            this.DeviceInformation = new SubscriberInfo();
                        }
                    }
                    else if (this.DeviceInformation.GetType() == typeof(DeviceInfo))
                    {
                        if (line.Tag == TagType.WanInterface)
                        {
                            this.DeviceInformation = new WanInterfaceInfo(this.DeviceInformation);
                        }
                        else
                        {
                            this.DeviceInformation = new SubscriberInfo(this.DeviceInformation);
                        }
                    }

                    // IsVirtual reflects only the last device line processed.
                    this.IsVirtual = line.LineType == LineType.Virt;

                    if (this.DeviceInformation != null)
                    {
                        if (this.Subscriber != null)
                        {
                            this.Subscriber.SubscriberTag = line.Tag;
                            this.Subscriber.Id = line.Data[1];
                            this.Subscriber.CentralNumber = line.Data[OffsetCentralId];
                            // The call number is little-endian at byte 8, while plan and template
                            // are big-endian at offsets that depend on the tag.
                            var callNumberPosition = DefaultCallPosition;
                            int planPosition, templatePosition;

                            switch (this.Subscriber.SubscriberTag)
                            {
                                case TagType.Station:
                                    planPosition = StationPlanPosition;
                                    templatePosition = StationTemplatePosition;
                                    break;

                                case TagType.IaxStation:
                                    planPosition = IaxStationPlanPosition;
                                    templatePosition = IaxStationTemplatePosition;
                                    break;

                                default:
                                    planPosition = DefaultPlanPosition;
                                    templatePosition = DefaultTemplatePosition;
                                    break;
                            }

                            this.Subscriber.CallNumber8 = this.GetCallNumber8(line);
                            this.Subscriber.CallNumber = line.Word(callNumberPosition, true);
                            this.Subscriber.Plan = line.Word(planPosition, false);
                            // Word returns -1 when the offset is past the line end. Such stations
                            // are then not Importable.
                            this.Subscriber.Template = line.Word(templatePosition, false);
                            this.Subscriber.TextEE411 =
                                GroupIdToString(line.GetBytes(DefaultEE411Position, DefaultEE411Length)).Trim();
                            this.Subscriber.TextEE811 =
                                LongTextToString(line.GetBytes(DefaultEE81Position, DefaultEE811Length)).Trim();

                            // The number is shown in hex, 4 digits, or 8 when an extended call
                            // number exists. Leading F digits are stripped, so 0xFF12 shows as
                            // "12".
                            var callNumberString = this.Subscriber.CallNumber8 == 0
                                                       ? this.Subscriber.CallNumber.ToString("X4")
                                                       : this.Subscriber.CallNumber8.ToString("X8");
                            var subscriberTag = Enum.IsDefined(typeof(TagType), this.Subscriber.SubscriberTag)
                                                    ? new MultiLangEnumeration<TagType>(this.Subscriber.SubscriberTag).ToString()
                                                    : this.Subscriber.SubscriberTag.ToString();

                            // This becomes the default import text. Central may replace it with
                            // the device comment.
                            this.Subscriber.Text = $"{subscriberTag} {callNumberString.TrimStart('F')}";
                            this.Subscriber.CameraNumber = this.GetCameraNumber(line);
                        }

                        if (this.WanInterface != null)
                        {
                            this.WanInterface.SubscriberTag = line.Tag; // WAN, which kind of wan is not relevant anymore
                            this.WanInterface.Id = line.Data[1];
                            this.WanInterface.CentralNumber = line.Data[OffsetCentralId];
                            this.WanInterface.WanRegionDescription = Device.LongTextToString(line.GetBytes(DefaultEE81Position, DefaultEE811Length)).Trim();
                            this.WanInterface.WanRegionNumber = line.Data[5];
                            // Offsets 66 and 67 are read directly and throw if the line is
                            // shorter.
                            this.WanInterface.FirstVirtualWanSytemNumber = line.Data[66];
                            this.WanInterface.NumberOfVirtualWanSytems = line.Data[67];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the camera number for a specific station
        /// </summary>
        /// <param name="line">The CCT Line of the echo phone</param>
        /// <returns>The camera number or 0 if no camera is assigned</returns>
        private int GetCameraNumber(Line line)
        {
            try
            {
                // A value of 0xFF means the camera number is stored in the extra-parameter line,
                // not at this offset.
                var cameraPosition = line.Data[CameraDevicePosition];
                if (cameraPosition == 0xFF)
                {
                    var extraLine = this.CctLines.FirstOrDefault(x => x.Tag == TagType.ExtraParameters);
                    if (extraLine == null)
                    {
                        return 0;
                    }

                    for (var i = 0; i + 3 < extraLine.Data.Length; i++)
                    {
                        // The 0x01 0x80 marker is followed by two bytes, low byte first. Their hex
                        // digits are read as a decimal number, so bytes 0x34 0x12 give 1234.
                        if (extraLine.Data[i] == 0x01 && extraLine.Data[i + 1] == 0x80)
                        {
                            return Convert.ToInt32($"{extraLine.Data[i + 3]:X2}{extraLine.Data[i + 2]:X2}");
                        }
                    }

                    return 0;
                }

                return Convert.ToInt32(cameraPosition);
            }
            catch (Exception ex)
            {
                // Non-hex-decimal digits cause a FormatException, which is logged and the camera
                // number falls back to 0.
                Logger.WarnFormat("Could not parse camera number. Msg: {0}", ex.Message);
            }

            return 0;
        }

        /// <summary>
        /// Gets the 8-digit call number
        /// </summary>
        /// <param name="line">The CCT line containing the data</param>
        /// <returns>8-digit call number or 0 if not applicable</returns>
        private int GetCallNumber8(Line line)
        {
            try
            {
                // The line needs at least 39 bytes (offsets 33 to 38) for an extended number.
                // Shorter lines return 0.
                if (line.Data.Length <= DefaultCall8Position2 + 3)
                {
                    // call number not extended to 8-digits
                    return 0;
                }

                var callNumberMsb = new byte[]
                                    {
                                        line.Data[DefaultCall8Position1],
                                        line.Data[DefaultCall8Position2],
                                        line.Data[DefaultCall8Position2 + 1],
                                        line.Data[DefaultCall8Position2 + 2]
                                    };

                // Big-endian over bytes 33, 35, 36 and 37. Byte 34 is skipped, being the camera
                // position. For example, 00 12 34 56 gives 0x00123456.
                var callNumber = callNumberMsb[3] + (callNumberMsb[2] << 8) + (callNumberMsb[1] << 16) + (callNumberMsb[0] << 24);
                Logger.DebugFormat("GetCallNumber8 callNumber={0:X8}", callNumber);
                return callNumber;
            }
            catch (Exception)
            {
                return 0;
            }
        }
        #region Classes

        /// <summary>
        /// Holds informations about a GEP card
        /// </summary>
        public class GepInfo
        {
            public int CentralNumber { get; set; }

            public IntercomServerTypes ServerType { get; set; }

            public string Description { get; set; }

            public int SoftwareVersion { get; set; }

            public int UpgradeChip { get; set; }

            public int SpecialSoftwareVersion { get; set; }

            public int WanCallNumber { get; set; }

            public string WanDescription { get; set; }

            public int ProjectId { get; set; }
        }

        /// <summary>
        /// Holds the commonly used ids
        /// </summary>
        public class IdObject
        {
            /// <summary>
            /// Gets or sets the id of the object.
            /// </summary>
            /// <value>
            ///   The id.
            /// </value>
            public int Id { get; set; }

            /// <summary>
            /// Gets the slot number of this device.
            /// </summary>
            public Defines.Slots Slot => (Defines.Slots)((this.Id & 0xF0) >> 4);
        }

        /// <summary>
        /// Describes a basic device that holds no card information.
        /// </summary>
        public class DeviceInfo : IdObject
        {
            public DeviceInfo()
            {
            }

            /// <summary>
            /// Copies the driver-phase fields when a plain DeviceInfo is promoted to a subscriber
            /// or WAN type.
            /// </summary>
            public DeviceInfo(DeviceInfo info)
            {
                this.SubscriberTag = info.SubscriberTag;
                this.Id = info.Id;
                this.CentralNumber = info.CentralNumber;
                this.DeviceType = info.DeviceType;
            }

            /// <summary>
            /// Gets or sets the type of the device.
            /// </summary>
            /// <value>
            /// The type of the device.
            /// </value>
            public TagType SubscriberTag { get; set; }

            /// <summary>
            /// Gets or sets the GEP central number for all virtual (CIS - CIS) cards, central linking (SIS - VIRT) cards
            /// and subscribers belonging to a E8xx / TM94x-9 client.
            /// </summary>
            /// <value>
            /// The central number.
            /// </value>
            public int CentralNumber { get; set; }  // only set for virt subscribers on CIS or linked wan cards and for dsp subscribers belonging to a en client

            /// <summary>
            /// Gets or sets the type of the device.
            /// </summary>
            /// <value>
            /// The type of the device.
            /// </value>
            public DeviceType DeviceType { get; set; }
        }

        /// <summary>
        /// Holds informations about a device
        /// </summary>
        public class WanInterfaceInfo : DeviceInfo
        {
            public WanInterfaceInfo()
            {
            }

            public WanInterfaceInfo(DeviceInfo info) : base(info)
            {
            }

            /// <summary>
            /// Gets or sets the wan region description.
            /// </summary>
            /// <value>
            /// The wan region description.
            /// </value>
            public string WanRegionDescription { get; internal set; }

            /// <summary>
            /// Set by Central, from the card comment or the region description.
            /// </summary>
            public string Name { get; internal set; }

            /// <summary>
            /// Gets or sets the wan region number.
            /// </summary>
            /// <value>
            /// The wan region number.
            /// </value>
            public int WanRegionNumber { get; internal set; }

            public int FirstVirtualWanSytemNumber { get; internal set; }

            public int NumberOfVirtualWanSytems { get; internal set; }
        }

        /// <summary>
        /// Holds informations about a device
        /// </summary>
        public class SubscriberInfo : DeviceInfo
        {
            public SubscriberInfo()
            {
            }

            public SubscriberInfo(DeviceInfo info) : base(info)
            {
            }

            public int CallNumber { get; set; }

            public int CallNumber8 { get; set; }

            public int Plan { get; set; }

            public int CameraNumber { get; set; }

            public int Template { get; set; }

            public string Text { get; set; }

            public string TextEE411 { get; set; }

            public string TextEE811 { get; set; }
        }

        /// <summary>
        /// Holds all information about a card in a Cct file.
        /// </summary>
        public class CardInfo : IdObject
        {
            /// <summary>
            /// Gets or sets the type of the card.
            /// </summary>
            /// <value>
            /// The type of the card.
            /// </value>
            public Cards CardType { get; set; }

            /// <summary>
            /// Gets or sets the generation.
            /// </summary>
            /// <value>
            /// The generation.
            /// </value>
            public int Generation { get; set; }

            /// <summary>
            /// Gets or sets the card features.
            /// </summary>
            /// <value>
            /// The card features.
            /// </value>
            public CardFeatures Feature { get; set; }

            /// <summary>
            /// Gets or sets the software version.
            /// </summary>
            /// <value>
            /// The software version.
            /// </value>
            public int SoftwareVersion { get; set; }

            /// <summary>
            /// Gets or sets the special software version.
            /// </summary>
            /// <value>
            /// The special software version.
            /// </value>
            public int SpecialSoftwareVersion { get; set; }
        }

        #endregion
    }
}
