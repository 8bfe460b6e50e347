/*
 * Holds the settings, identity and runtime state of one networked terminal, as read from or
 * written to the device, for display, XML or binary storage, and change detection. Most public
 * getters are gated by PasswordMatches and return neutral placeholders while the passwords differ
 * or the settings have not been read. The parallel ...Real properties return the raw fields
 * instead. IsModified walks every property tagged CheckModifiedAttribute and, through
 * FieldChanged, compares this instance's ...Real value with the one on a matching entry in
 * StationListOld. Packed device bytes are split by bit masks into strings and flags, and static
 * helpers convert byte arrays to and from dotted IP text and colon-separated MAC text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Linq;
using System.Reflection;
using Lanbevel.Common.DataTypes;
using static Lanbevel.Communication.IPCommunication.IPPackets;
using static Lanbevel.Communication.IPCommunication.Misc;
using System.Drawing;
using Lanbevel.Common.Contracts;

namespace Lanbevel.Communication.IPCommunication
{
  /// <summary>
  /// The diagnostic timer field is marked NonSerialized, so binary serialization skips it. A
  /// deserialized station starts with no timer, and the WIDiagnosticEnabled setter creates one on
  /// first use.
  /// </summary>
  [Serializable()]
  public class Station : IIPTerminalDetail, IIPTerminal
  {
    /// <summary>
    /// Fills both lookup tables once, before the type is first used. Keys must stay contiguous from
    /// 0, because the string setters index the tables with 0..Count-1 and would throw
    /// KeyNotFoundException on a gap.
    /// </summary>
    static Station()
    {
      // Keys are the 4-bit codes held in each nibble of speedDuplex. Nibble values 5 to 15 have no
      // entry, so the uplink and downlink string getters show "-" for them.
      SpeedDuplexDict = new Dictionary<byte, string>();
      SpeedDuplexDict.Add(0, "Auto negotiation");
      SpeedDuplexDict.Add(1, "10 MBit / Half Duplex");
      SpeedDuplexDict.Add(2, "10 MBit / Full Duplex");
      SpeedDuplexDict.Add(3, "100 MBit / Half Duplex");
      SpeedDuplexDict.Add(4, "100 MBit / Full Duplex");

      // Keys are the raw bootMode byte. Values 4 to 255 have no entry, so BootModeString shows "-"
      // for them.
      BootModeDict = new Dictionary<byte, string>();
      BootModeDict.Add(0, "IoIP only");
      BootModeDict.Add(1, "Boot as IoIP");
      BootModeDict.Add(2, "Boot as SIP");
      BootModeDict.Add(3, "SIP only");
    }

    /// <summary>
    /// Starts the trace level at 9. The timer callback passes this level to WIBlackfinSetTrace
    /// until WIDiagnosticLevel is changed.
    /// </summary>
    public Station()
    {
      this.WIDiagnosticLevelCount = 9;
    }
    /// <summary>
    /// These defaults (NA, Free, -1 and so on) mark values not yet read from the device. Gated
    /// getters return the same values while locked, so a caller cannot tell an unread field from a
    /// locked one.
    /// </summary>
    private Station.EBInterfaceE ebinterface = Station.EBInterfaceE.NA;
    private Station.StationTypeE stationType = Station.StationTypeE.NA;
    private CardType cardType = CardType.Free;
    private bool isStationET901 = false;
    private Station.StationClassE stationClass = Station.StationClassE.NA;
    /// <summary>
    /// MAC fields hold colon-separated hex text, in the format that MacToString produces and
    /// StringToMac parses.
    /// </summary>
    private string macAddress = "00:00:00:00:00:00";
    private string macAddressChildModule = "00:00:00:00:00:00";
    private string macAddressParent = "00:00:00:00:00:00";
    private string stationTypeString = string.Empty;
    private byte firmwareType = 0;
    private string firmwareTypeString = string.Empty;
    /// <summary>
    /// "..." is the dotted text of an unset address, and the address setters store it when given
    /// null. StringToIP turns it into four zero bytes, because each of its four empty parts fails
    /// byte.Parse.
    /// </summary>
    private string ipAddress = "...";
    private string ipAddressOld = "...";
    private string subnetMask = "...";
    private string centralIP = "...";
    private string fallbackIP = "...";
    private string fallbackIP3 = "...";
    /// <summary>
    /// Port fields stay 0 until a value is assigned, and the gated port getters also return 0 while
    /// locked.
    /// </summary>
    private int fallbackPort = 0;
    private int fallbackPort3 = 0;
    private string routerIP = "...";
    private int firstPort = 0;
    private byte speedDuplex = 0;
    private byte bootMode = 0;
    /// <summary>
    /// Stays false until a caller sets SettingsRead. While it is false PasswordMatches is false, so
    /// every gated getter returns its placeholder.
    /// </summary>
    private bool settingsRead = false;
    private bool checkSettings = true;
    /// <summary>
    /// Holds -1 until a caller stores a ping value. Nothing in this class changes it.
    /// </summary>
    private int ping = -1;
    private string callNr = string.Empty;
    private string description = string.Empty;
    /// <summary>
    /// PasswordMatches compares these two strings, and both being empty counts as unlocked. The
    /// Password getter shows "[missing]" when only storedPassword is set.
    /// </summary>
    private string password = string.Empty;
    private string storedPassword = string.Empty;
    /// <summary>
    /// The field is set directly here, so the initial Ready state raises no StatusChanged event;
    /// only assignments through Status do.
    /// </summary>
    private Station.StatusE status = Station.StatusE.Ready;
    /// <summary>
    /// The Status setter clears this back to 0.0 for every state except DownloadFirmware and
    /// Rebooting.
    /// </summary>
    private double downloadProgress = 0.0;
    private long downloadProgressWIInternal = 0;
    private int programRetryCount = 0;
    /// <summary>
    /// ARGB packed into an int, with alpha in the top byte: alpha 0 and RGB 255,255,255 give
    /// 0x00FFFFFF, which is 16777215, a fully transparent white.
    /// </summary>
    private int markColor = Color.FromArgb(0, 255, 255, 255).ToArgb();
    private bool enableDHCP = false;
    private bool dynamicLogin = false;
    /// <summary>
    /// Bit field read and written through GarpActive (0x01), DisableDownlink (0x04) and OfflineLed
    /// (0x08). No property here touches the other bits.
    /// </summary>
    private byte garpUpDownlinks = 0;
    /// <summary>
    /// Laid out like an IEEE 802.1Q tag control field: bits 13 to 15 are the priority, bit 12 is
    /// CFI and bits 0 to 11 are the VID, each with its own property below.
    /// </summary>
    private uint vlanTag = 0;
    private byte bootSIP = 0;
    private string logonUserName = string.Empty;
    private string logonPassword = string.Empty;
    /// <summary>
    /// Starts as null, not empty. HostName is not gated, and FieldChanged treats a null on either
    /// side as unchanged.
    /// </summary>
    private string hostName = null;
    /// <summary>
    /// Stays null until LogonHashCodeStored is assigned. That setter replaces null with a new
    /// six-byte array.
    /// </summary>
    private byte[] logonHashCodeStored = null;
    private string snmpIP = "...";
    private string snmpSubnetMask = "...";
    private bool snmpOnOff = false;
    private string snmpTrapIP1 = "...";
    private uint snmpTrapPort1 = 0;
    private string snmpTrapIP2 = "...";
    private uint snmpTrapPort2 = 0;
    /// <summary>
    /// All five bytes at 0xFF mark an unset identity. IPEI leaves out RFPI1 when its formatted text
    /// is all FF.
    /// </summary>
    private byte[] rfpi0 = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
    private byte[] rfpi1 = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };

    /// <summary>
    /// Returned by the Connection getters both before a value is set and while the station is
    /// locked.
    /// </summary>
    private const int Unknown = -1;
    private int connection1 = Unknown;
    private int connection2 = Unknown;
    private int connection3 = Unknown;

    /// <summary>
    /// version packs major and tenth into one byte (see GetVersionDouble). majorVersion,
    /// minorVersion and buildNumberVersion are used for display only when hasExtendedVersion is
    /// true.
    /// </summary>
    private byte version = 0;
    private byte subVersion = 0;
    private byte majorVersion;
    private byte minorVersion;
    private int buildNumberVersion = 0;
    private bool hasExtendedVersion = false;
    /// <summary>
    /// null means the state is not known. The OnlineStatus getter also returns null while locked.
    /// </summary>
    private bool? onlineStatus = null;
    private bool widiagnosticEnabled = false;
    /// <summary>
    /// The timer is kept out of both binary and XML serialization and is created lazily by the
    /// WIDiagnosticEnabled setter.
    /// </summary>
    [NonSerialized]
    [System.Xml.Serialization.XmlIgnore]
    private System.Timers.Timer widiagnosticEnabledTimer = null;

    /// <summary>
    /// Has one member for every byte value from 0x00 to 0xFF, plus NA (-1) for an unread value, so
    /// any byte from the device casts to a named member. Only 0x10, 0x20 and 0x30 carry model
    /// names; the rest are named by their code.
    /// </summary>
    public enum EBInterfaceE
    {
      None = 0x00,
      NA = -1,
      EB_0x01 = 0x01,
      EB_0x02 = 0x02,
      EB_0x03 = 0x03,
      EB_0x04 = 0x04,
      EB_0x05 = 0x05,
      EB_0x06 = 0x06,
      EB_0x07 = 0x07,
      EB_0x08 = 0x08,
      EB_0x09 = 0x09,
      EB_0x0A = 0x0A,
      EB_0x0B = 0x0B,
      EB_0x0C = 0x0C,
      EB_0x0D = 0x0D,
      EB_0x0E = 0x0E,
      EB_0x0F = 0x0F,
      ET806 = 0x10,
      EB_0x11 = 0x11,
      EB_0x12 = 0x12,
      EB_0x13 = 0x13,
      EB_0x14 = 0x14,
      EB_0x15 = 0x15,
      EB_0x16 = 0x16,
      EB_0x17 = 0x17,
      EB_0x18 = 0x18,
      EB_0x19 = 0x19,
      EB_0x1A = 0x1A,
      EB_0x1B = 0x1B,
      EB_0x1C = 0x1C,
      EB_0x1D = 0x1D,
      EB_0x1E = 0x1E,
      EB_0x1F = 0x1F,
      EB2E2A = 0x20,
      EB_0x21 = 0x21,
      EB_0x22 = 0x22,
      EB_0x23 = 0x23,
      EB_0x24 = 0x24,
      EB_0x25 = 0x25,
      EB_0x26 = 0x26,
      EB_0x27 = 0x27,
      EB_0x28 = 0x28,
      EB_0x29 = 0x29,
      EB_0x2A = 0x2A,
      EB_0x2B = 0x2B,
      EB_0x2C = 0x2C,
      EB_0x2D = 0x2D,
      EB_0x2E = 0x2E,
      EB_0x2F = 0x2F,
      ER800 = 0x30,
      EB_0x31 = 0x31,
      EB_0x32 = 0x32,
      EB_0x33 = 0x33,
      EB_0x34 = 0x34,
      EB_0x35 = 0x35,
      EB_0x36 = 0x36,
      EB_0x37 = 0x37,
      EB_0x38 = 0x38,
      EB_0x39 = 0x39,
      EB_0x3A = 0x3A,
      EB_0x3B = 0x3B,
      EB_0x3C = 0x3C,
      EB_0x3D = 0x3D,
      EB_0x3E = 0x3E,
      EB_0x3F = 0x3F,
      EB_0x40 = 0x40,
      EB_0x41 = 0x41,
      EB_0x42 = 0x42,
      EB_0x43 = 0x43,
      EB_0x44 = 0x44,
      EB_0x45 = 0x45,
      EB_0x46 = 0x46,
      EB_0x47 = 0x47,
      EB_0x48 = 0x48,
      EB_0x49 = 0x49,
      EB_0x4A = 0x4A,
      EB_0x4B = 0x4B,
      EB_0x4C = 0x4C,
      EB_0x4D = 0x4D,
      EB_0x4E = 0x4E,
      EB_0x4F = 0x4F,
      EB_0x50 = 0x50,
      EB_0x51 = 0x51,
      EB_0x52 = 0x52,
      EB_0x53 = 0x53,
      EB_0x54 = 0x54,
      EB_0x55 = 0x55,
      EB_0x56 = 0x56,
      EB_0x57 = 0x57,
      EB_0x58 = 0x58,
      EB_0x59 = 0x59,
      EB_0x5A = 0x5A,
      EB_0x5B = 0x5B,
      EB_0x5C = 0x5C,
      EB_0x5D = 0x5D,
      EB_0x5E = 0x5E,
      EB_0x5F = 0x5F,
      EB_0x60 = 0x60,
      EB_0x61 = 0x61,
      EB_0x62 = 0x62,
      EB_0x63 = 0x63,
      EB_0x64 = 0x64,
      EB_0x65 = 0x65,
      EB_0x66 = 0x66,
      EB_0x67 = 0x67,
      EB_0x68 = 0x68,
      EB_0x69 = 0x69,
      EB_0x6A = 0x6A,
      EB_0x6B = 0x6B,
      EB_0x6C = 0x6C,
      EB_0x6D = 0x6D,
      EB_0x6E = 0x6E,
      EB_0x6F = 0x6F,
      EB_0x70 = 0x70,
      EB_0x71 = 0x71,
      EB_0x72 = 0x72,
      EB_0x73 = 0x73,
      EB_0x74 = 0x74,
      EB_0x75 = 0x75,
      EB_0x76 = 0x76,
      EB_0x77 = 0x77,
      EB_0x78 = 0x78,
      EB_0x79 = 0x79,
      EB_0x7A = 0x7A,
      EB_0x7B = 0x7B,
      EB_0x7C = 0x7C,
      EB_0x7D = 0x7D,
      EB_0x7E = 0x7E,
      EB_0x7F = 0x7F,
      EB_0x80 = 0x80,
      EB_0x81 = 0x81,
      EB_0x82 = 0x82,
      EB_0x83 = 0x83,
      EB_0x84 = 0x84,
      EB_0x85 = 0x85,
      EB_0x86 = 0x86,
      EB_0x87 = 0x87,
      EB_0x88 = 0x88,
      EB_0x89 = 0x89,
      EB_0x8A = 0x8A,
      EB_0x8B = 0x8B,
      EB_0x8C = 0x8C,
      EB_0x8D = 0x8D,
      EB_0x8E = 0x8E,
      EB_0x8F = 0x8F,
      EB_0x90 = 0x90,
      EB_0x91 = 0x91,
      EB_0x92 = 0x92,
      EB_0x93 = 0x93,
      EB_0x94 = 0x94,
      EB_0x95 = 0x95,
      EB_0x96 = 0x96,
      EB_0x97 = 0x97,
      EB_0x98 = 0x98,
      EB_0x99 = 0x99,
      EB_0x9A = 0x9A,
      EB_0x9B = 0x9B,
      EB_0x9C = 0x9C,
      EB_0x9D = 0x9D,
      EB_0x9E = 0x9E,
      EB_0x9F = 0x9F,
      EB_0xA0 = 0xA0,
      EB_0xA1 = 0xA1,
      EB_0xA2 = 0xA2,
      EB_0xA3 = 0xA3,
      EB_0xA4 = 0xA4,
      EB_0xA5 = 0xA5,
      EB_0xA6 = 0xA6,
      EB_0xA7 = 0xA7,
      EB_0xA8 = 0xA8,
      EB_0xA9 = 0xA9,
      EB_0xAA = 0xAA,
      EB_0xAB = 0xAB,
      EB_0xAC = 0xAC,
      EB_0xAD = 0xAD,
      EB_0xAE = 0xAE,
      EB_0xAF = 0xAF,
      EB_0xB0 = 0xB0,
      EB_0xB1 = 0xB1,
      EB_0xB2 = 0xB2,
      EB_0xB3 = 0xB3,
      EB_0xB4 = 0xB4,
      EB_0xB5 = 0xB5,
      EB_0xB6 = 0xB6,
      EB_0xB7 = 0xB7,
      EB_0xB8 = 0xB8,
      EB_0xB9 = 0xB9,
      EB_0xBA = 0xBA,
      EB_0xBB = 0xBB,
      EB_0xBC = 0xBC,
      EB_0xBD = 0xBD,
      EB_0xBE = 0xBE,
      EB_0xBF = 0xBF,
      EB_0xC0 = 0xC0,
      EB_0xC1 = 0xC1,
      EB_0xC2 = 0xC2,
      EB_0xC3 = 0xC3,
      EB_0xC4 = 0xC4,
      EB_0xC5 = 0xC5,
      EB_0xC6 = 0xC6,
      EB_0xC7 = 0xC7,
      EB_0xC8 = 0xC8,
      EB_0xC9 = 0xC9,
      EB_0xCA = 0xCA,
      EB_0xCB = 0xCB,
      EB_0xCC = 0xCC,
      EB_0xCD = 0xCD,
      EB_0xCE = 0xCE,
      EB_0xCF = 0xCF,
      EB_0xD0 = 0xD0,
      EB_0xD1 = 0xD1,
      EB_0xD2 = 0xD2,
      EB_0xD3 = 0xD3,
      EB_0xD4 = 0xD4,
      EB_0xD5 = 0xD5,
      EB_0xD6 = 0xD6,
      EB_0xD7 = 0xD7,
      EB_0xD8 = 0xD8,
      EB_0xD9 = 0xD9,
      EB_0xDA = 0xDA,
      EB_0xDB = 0xDB,
      EB_0xDC = 0xDC,
      EB_0xDD = 0xDD,
      EB_0xDE = 0xDE,
      EB_0xDF = 0xDF,
      EB_0xE0 = 0xE0,
      EB_0xE1 = 0xE1,
      EB_0xE2 = 0xE2,
      EB_0xE3 = 0xE3,
      EB_0xE4 = 0xE4,
      EB_0xE5 = 0xE5,
      EB_0xE6 = 0xE6,
      EB_0xE7 = 0xE7,
      EB_0xE8 = 0xE8,
      EB_0xE9 = 0xE9,
      EB_0xEA = 0xEA,
      EB_0xEB = 0xEB,
      EB_0xEC = 0xEC,
      EB_0xED = 0xED,
      EB_0xEE = 0xEE,
      EB_0xEF = 0xEF,
      EB_0xF0 = 0xF0,
      EB_0xF1 = 0xF1,
      EB_0xF2 = 0xF2,
      EB_0xF3 = 0xF3,
      EB_0xF4 = 0xF4,
      EB_0xF5 = 0xF5,
      EB_0xF6 = 0xF6,
      EB_0xF7 = 0xF7,
      EB_0xF8 = 0xF8,
      EB_0xF9 = 0xF9,
      EB_0xFA = 0xFA,
      EB_0xFB = 0xFB,
      EB_0xFC = 0xFC,
      EB_0xFD = 0xFD,
      EB_0xFE = 0xFE,
      EB_0xFF = 0xFF,
    }

    /// <summary>
    /// None (-1) and NA (-2) lie outside the byte range, and NA is both the initial value and what
    /// StationClass returns while locked. Every byte from 0x00 to 0xFF has a member, so casting a
    /// device byte never yields an unnamed value.
    /// </summary>
    public enum StationClassE
    {
      None = unchecked((int)-1),
      NA = unchecked((int)-2),
      Null = unchecked((int)0x00),
      EE501 = unchecked((int)0x01),
      EE400 = unchecked((int)0x02),
      EE411 = unchecked((int)0x03),
      SC_0x04 = unchecked((int)0x04),
      SC_0x05 = unchecked((int)0x05),
      ET8E8A = unchecked((int)0x06),
      EE700 = unchecked((int)0x07),
      EE800 = unchecked((int)0x08),
      EE900 = unchecked((int)0x09),
      SC_0x0A = unchecked((int)0x0A),
      SC_0x0B = unchecked((int)0x0B),
      SC_0x0C = unchecked((int)0x0C),
      SC_0x0D = unchecked((int)0x0D),
      SC_0x0E = unchecked((int)0x0E),
      SC_0x0F = unchecked((int)0x0F),
      SC_0x10 = unchecked((int)0x10),
      SC_0x11 = unchecked((int)0x11),
      SC_0x12 = unchecked((int)0x12),
      SC_0x13 = unchecked((int)0x13),
      SC_0x14 = unchecked((int)0x14),
      SC_0x15 = unchecked((int)0x15),
      SC_0x16 = unchecked((int)0x16),
      SC_0x17 = unchecked((int)0x17),
      SC_0x18 = unchecked((int)0x18),
      SC_0x19 = unchecked((int)0x19),
      SC_0x1A = unchecked((int)0x1A),
      SC_0x1B = unchecked((int)0x1B),
      SC_0x1C = unchecked((int)0x1C),
      SC_0x1D = unchecked((int)0x1D),
      SC_0x1E = unchecked((int)0x1E),
      SC_0x1F = unchecked((int)0x1F),
      SC_0x20 = unchecked((int)0x20),
      SC_0x21 = unchecked((int)0x21),
      SC_0x22 = unchecked((int)0x22),
      SC_0x23 = unchecked((int)0x23),
      SC_0x24 = unchecked((int)0x24),
      SC_0x25 = unchecked((int)0x25),
      SC_0x26 = unchecked((int)0x26),
      SC_0x27 = unchecked((int)0x27),
      SC_0x28 = unchecked((int)0x28),
      SC_0x29 = unchecked((int)0x29),
      SC_0x2A = unchecked((int)0x2A),
      SC_0x2B = unchecked((int)0x2B),
      SC_0x2C = unchecked((int)0x2C),
      SC_0x2D = unchecked((int)0x2D),
      SC_0x2E = unchecked((int)0x2E),
      SC_0x2F = unchecked((int)0x2F),
      DSP800 = unchecked((int)0x30),
      SC_0x31 = unchecked((int)0x31),
      SC_0x32 = unchecked((int)0x32),
      SC_0x33 = unchecked((int)0x33),
      SC_0x34 = unchecked((int)0x34),
      SC_0x35 = unchecked((int)0x35),
      SC_0x36 = unchecked((int)0x36),
      SC_0x37 = unchecked((int)0x37),
      SC_0x38 = unchecked((int)0x38),
      SC_0x39 = unchecked((int)0x39),
      SC_0x3A = unchecked((int)0x3A),
      SC_0x3B = unchecked((int)0x3B),
      SC_0x3C = unchecked((int)0x3C),
      SC_0x3D = unchecked((int)0x3D),
      SC_0x3E = unchecked((int)0x3E),
      SC_0x3F = unchecked((int)0x3F),
      SC_0x40 = unchecked((int)0x40),
      SC_0x41 = unchecked((int)0x41),
      SC_0x42 = unchecked((int)0x42),
      SC_0x43 = unchecked((int)0x43),
      SC_0x44 = unchecked((int)0x44),
      SC_0x45 = unchecked((int)0x45),
      SC_0x46 = unchecked((int)0x46),
      SC_0x47 = unchecked((int)0x47),
      SC_0x48 = unchecked((int)0x48),
      SC_0x49 = unchecked((int)0x49),
      SC_0x4A = unchecked((int)0x4A),
      SC_0x4B = unchecked((int)0x4B),
      SC_0x4C = unchecked((int)0x4C),
      SC_0x4D = unchecked((int)0x4D),
      SC_0x4E = unchecked((int)0x4E),
      SC_0x4F = unchecked((int)0x4F),
      SC_0x50 = unchecked((int)0x50),
      SC_0x51 = unchecked((int)0x51),
      SC_0x52 = unchecked((int)0x52),
      SC_0x53 = unchecked((int)0x53),
      SC_0x54 = unchecked((int)0x54),
      SC_0x55 = unchecked((int)0x55),
      SC_0x56 = unchecked((int)0x56),
      SC_0x57 = unchecked((int)0x57),
      SC_0x58 = unchecked((int)0x58),
      SC_0x59 = unchecked((int)0x59),
      SC_0x5A = unchecked((int)0x5A),
      SC_0x5B = unchecked((int)0x5B),
      SC_0x5C = unchecked((int)0x5C),
      SC_0x5D = unchecked((int)0x5D),
      SC_0x5E = unchecked((int)0x5E),
      SC_0x5F = unchecked((int)0x5F),
      SC_0x60 = unchecked((int)0x60),
      SC_0x61 = unchecked((int)0x61),
      SC_0x62 = unchecked((int)0x62),
      SC_0x63 = unchecked((int)0x63),
      SC_0x64 = unchecked((int)0x64),
      SC_0x65 = unchecked((int)0x65),
      SC_0x66 = unchecked((int)0x66),
      SC_0x67 = unchecked((int)0x67),
      SC_0x68 = unchecked((int)0x68),
      SC_0x69 = unchecked((int)0x69),
      SC_0x6A = unchecked((int)0x6A),
      SC_0x6B = unchecked((int)0x6B),
      SC_0x6C = unchecked((int)0x6C),
      SC_0x6D = unchecked((int)0x6D),
      SC_0x6E = unchecked((int)0x6E),
      SC_0x6F = unchecked((int)0x6F),
      SC_0x70 = unchecked((int)0x70),
      SC_0x71 = unchecked((int)0x71),
      SC_0x72 = unchecked((int)0x72),
      SC_0x73 = unchecked((int)0x73),
      SC_0x74 = unchecked((int)0x74),
      SC_0x75 = unchecked((int)0x75),
      SC_0x76 = unchecked((int)0x76),
      SC_0x77 = unchecked((int)0x77),
      SC_0x78 = unchecked((int)0x78),
      SC_0x79 = unchecked((int)0x79),
      SC_0x7A = unchecked((int)0x7A),
      SC_0x7B = unchecked((int)0x7B),
      SC_0x7C = unchecked((int)0x7C),
      SC_0x7D = unchecked((int)0x7D),
      SC_0x7E = unchecked((int)0x7E),
      SC_0x7F = unchecked((int)0x7F),
      SC_0x80 = unchecked((int)0x80),
      TagReader = unchecked((int)0x81),
      SC_0x82 = unchecked((int)0x82),
      SC_0x83 = unchecked((int)0x83),
      SC_0x84 = unchecked((int)0x84),
      SC_0x85 = unchecked((int)0x85),
      SC_0x86 = unchecked((int)0x86),
      SC_0x87 = unchecked((int)0x87),
      SC_0x88 = unchecked((int)0x88),
      SC_0x89 = unchecked((int)0x89),
      SC_0x8A = unchecked((int)0x8A),
      SC_0x8B = unchecked((int)0x8B),
      SC_0x8C = unchecked((int)0x8C),
      SC_0x8D = unchecked((int)0x8D),
      SC_0x8E = unchecked((int)0x8E),
      SC_0x8F = unchecked((int)0x8F),
      EE908 = unchecked((int)0x90),
      SC_0x91 = unchecked((int)0x91),
      SC_0x92 = unchecked((int)0x92),
      SC_0x93 = unchecked((int)0x93),
      SC_0x94 = unchecked((int)0x94),
      SC_0x95 = unchecked((int)0x95),
      SC_0x96 = unchecked((int)0x96),
      SC_0x97 = unchecked((int)0x97),
      SC_0x98 = unchecked((int)0x98),
      SC_0x99 = unchecked((int)0x99),
      SC_0x9A = unchecked((int)0x9A),
      SC_0x9B = unchecked((int)0x9B),
      SC_0x9C = unchecked((int)0x9C),
      SC_0x9D = unchecked((int)0x9D),
      SC_0x9E = unchecked((int)0x9E),
      SC_0x9F = unchecked((int)0x9F),
      DSP800A = unchecked((int)0xA0),
      SC_0xA1 = unchecked((int)0xA1),
      SC_0xA2 = unchecked((int)0xA2),
      SC_0xA3 = unchecked((int)0xA3),
      SC_0xA4 = unchecked((int)0xA4),
      SC_0xA5 = unchecked((int)0xA5),
      SC_0xA6 = unchecked((int)0xA6),
      SC_0xA7 = unchecked((int)0xA7),
      SC_0xA8 = unchecked((int)0xA8),
      SC_0xA9 = unchecked((int)0xA9),
      SC_0xAA = unchecked((int)0xAA),
      SC_0xAB = unchecked((int)0xAB),
      SC_0xAC = unchecked((int)0xAC),
      SC_0xAD = unchecked((int)0xAD),
      SC_0xAE = unchecked((int)0xAE),
      SC_0xAF = unchecked((int)0xAF),
      SC_0xB0 = unchecked((int)0xB0),
      SC_0xB1 = unchecked((int)0xB1),
      SC_0xB2 = unchecked((int)0xB2),
      SC_0xB3 = unchecked((int)0xB3),
      SC_0xB4 = unchecked((int)0xB4),
      SC_0xB5 = unchecked((int)0xB5),
      SC_0xB6 = unchecked((int)0xB6),
      SC_0xB7 = unchecked((int)0xB7),
      SC_0xB8 = unchecked((int)0xB8),
      SC_0xB9 = unchecked((int)0xB9),
      SC_0xBA = unchecked((int)0xBA),
      SC_0xBB = unchecked((int)0xBB),
      SC_0xBC = unchecked((int)0xBC),
      SC_0xBD = unchecked((int)0xBD),
      SC_0xBE = unchecked((int)0xBE),
      SC_0xBF = unchecked((int)0xBF),
      SC_0xC0 = unchecked((int)0xC0),
      SC_0xC1 = unchecked((int)0xC1),
      SC_0xC2 = unchecked((int)0xC2),
      SC_0xC3 = unchecked((int)0xC3),
      SC_0xC4 = unchecked((int)0xC4),
      SC_0xC5 = unchecked((int)0xC5),
      SC_0xC6 = unchecked((int)0xC6),
      SC_0xC7 = unchecked((int)0xC7),
      SC_0xC8 = unchecked((int)0xC8),
      SC_0xC9 = unchecked((int)0xC9),
      SC_0xCA = unchecked((int)0xCA),
      SC_0xCB = unchecked((int)0xCB),
      SC_0xCC = unchecked((int)0xCC),
      SC_0xCD = unchecked((int)0xCD),
      SC_0xCE = unchecked((int)0xCE),
      SC_0xCF = unchecked((int)0xCF),
      SC_0xD0 = unchecked((int)0xD0),
      SC_0xD1 = unchecked((int)0xD1),
      SC_0xD2 = unchecked((int)0xD2),
      SC_0xD3 = unchecked((int)0xD3),
      SC_0xD4 = unchecked((int)0xD4),
      SC_0xD5 = unchecked((int)0xD5),
      SC_0xD6 = unchecked((int)0xD6),
      SC_0xD7 = unchecked((int)0xD7),
      SC_0xD8 = unchecked((int)0xD8),
      SC_0xD9 = unchecked((int)0xD9),
      SC_0xDA = unchecked((int)0xDA),
      SC_0xDB = unchecked((int)0xDB),
      SC_0xDC = unchecked((int)0xDC),
      SC_0xDD = unchecked((int)0xDD),
      SC_0xDE = unchecked((int)0xDE),
      SC_0xDF = unchecked((int)0xDF),
      SC_0xE0 = unchecked((int)0xE0),
      SC_0xE1 = unchecked((int)0xE1),
      SC_0xE2 = unchecked((int)0xE2),
      SC_0xE3 = unchecked((int)0xE3),
      SC_0xE4 = unchecked((int)0xE4),
      SC_0xE5 = unchecked((int)0xE5),
      SC_0xE6 = unchecked((int)0xE6),
      SC_0xE7 = unchecked((int)0xE7),
      SC_0xE8 = unchecked((int)0xE8),
      SC_0xE9 = unchecked((int)0xE9),
      SC_0xEA = unchecked((int)0xEA),
      SC_0xEB = unchecked((int)0xEB),
      SC_0xEC = unchecked((int)0xEC),
      SC_0xED = unchecked((int)0xED),
      SC_0xEE = unchecked((int)0xEE),
      SC_0xEF = unchecked((int)0xEF),
      SC_0xF0 = unchecked((int)0xF0),
      SC_0xF1 = unchecked((int)0xF1),
      SC_0xF2 = unchecked((int)0xF2),
      SC_0xF3 = unchecked((int)0xF3),
      SC_0xF4 = unchecked((int)0xF4),
      SC_0xF5 = unchecked((int)0xF5),
      SC_0xF6 = unchecked((int)0xF6),
      SC_0xF7 = unchecked((int)0xF7),
      SC_0xF8 = unchecked((int)0xF8),
      SC_0xF9 = unchecked((int)0xF9),
      SC_0xFA = unchecked((int)0xFA),
      SC_0xFB = unchecked((int)0xFB),
      SC_0xFC = unchecked((int)0xFC),
      SC_0xFD = unchecked((int)0xFD),
      SC_0xFE = unchecked((int)0xFE),
      SC_0xFF = unchecked((int)0xFF),
    }

    /// <summary>
    /// Members from -2 to 0xFF cover every single-byte type code. The entries after ST_0xFF, and a
    /// few earlier ones such as ET908H, use values above 0xFF, which no single byte can hold.
    /// EnumDescription holds the display text for named codes; unnamed ST_ codes have none.
    /// </summary>
    public enum StationTypeE
    {
      [EnumDescription("None")]
      None = unchecked((int)-1),
      [EnumDescription("n/a")]
      NA = unchecked((int)-2),
      [EnumDescription("Analog")]
      AnalogStandard = unchecked((int)0x00),
      [EnumDescription("Stento Slave")]
      Stento_Slave = unchecked((int)0x01),
      ST_0x02 = unchecked((int)0x02),
      ST_0x03 = unchecked((int)0x03),
      [EnumDescription("EE 400")]
      EE400 = unchecked((int)0x04),
      ST_0x05 = unchecked((int)0x05),
      ST_0x06 = unchecked((int)0x06),
      ST_0x07 = unchecked((int)0x07),
      ST_0x08 = unchecked((int)0x08),
      ST_0x09 = unchecked((int)0x09),
      ST_0x0A = unchecked((int)0x0A),
      ST_0x0B = unchecked((int)0x0B),
      ST_0x0C = unchecked((int)0x0C),
      ST_0x0D = unchecked((int)0x0D),
      ST_0x0E = unchecked((int)0x0E),
      ST_0x0F = unchecked((int)0x0F),
      [EnumDescription("EE 401")]
      EE401 = unchecked((int)0x10),
      ST_0x11 = unchecked((int)0x11),
      [EnumDescription("EE 411")]
      EE411 = unchecked((int)0x12),
      ST_0x13 = unchecked((int)0x13),
      ST_0x14 = unchecked((int)0x14),
      ST_0x15 = unchecked((int)0x15),
      ST_0x16 = unchecked((int)0x16),
      ST_0x17 = unchecked((int)0x17),
      ST_0x18 = unchecked((int)0x18),
      ST_0x19 = unchecked((int)0x19),
      ST_0x1A = unchecked((int)0x1A),
      ST_0x1B = unchecked((int)0x1B),
      ST_0x1C = unchecked((int)0x1C),
      ST_0x1D = unchecked((int)0x1D),
      ST_0x1E = unchecked((int)0x1E),
      ST_0x1F = unchecked((int)0x1F),
      ST_0x20 = unchecked((int)0x20),
      ST_0x21 = unchecked((int)0x21),
      [EnumDescription("EE 211")]
      EE211 = unchecked((int)0x22),
      [EnumDescription("EE 311")]
      EE311 = unchecked((int)0x23),
      [EnumDescription("ET 311/312")]
      ET311_312 = unchecked((int)0x24),
      [EnumDescription("EE 342")]
      EE342 = unchecked((int)0x25),
      ST_0x26 = unchecked((int)0x26),
      ST_0x27 = unchecked((int)0x27),
      ST_0x28 = unchecked((int)0x28),
      ST_0x29 = unchecked((int)0x29),
      ST_0x2A = unchecked((int)0x2A),
      ST_0x2B = unchecked((int)0x2B),
      ST_0x2C = unchecked((int)0x2C),
      ST_0x2D = unchecked((int)0x2D),
      ST_0x2E = unchecked((int)0x2E),
      [EnumDescription("EE 311xx")]
      EE311xx = unchecked((int)0x2F),
      ST_0x30 = unchecked((int)0x30),
      ST_0x31 = unchecked((int)0x31),
      [EnumDescription("ET 708")]
      ET708 = unchecked((int)0x32),
      ST_0x33 = unchecked((int)0x33),
      ST_0x34 = unchecked((int)0x34),
      ST_0x35 = unchecked((int)0x35),
      ST_0x36 = unchecked((int)0x36),
      ST_0x37 = unchecked((int)0x37),
      [EnumDescription("ET 808")]
      ET808 = unchecked((int)0x38),
      [EnumDescription("ET 861")]
      ET861 = unchecked((int)0x39),
      [EnumDescription("ET 862")]
      ET862 = unchecked((int)0x3A),
      ST_0x3B = unchecked((int)0x3B),
      ST_0x3C = unchecked((int)0x3C),
      ST_0x3D = unchecked((int)0x3D),
      ST_0x3E = unchecked((int)0x3E),
      [EnumDescription("ET 808xx")]
      ET808xx = unchecked((int)0x3F),
      [EnumDescription("Simplex Make")]
      SimplexMake = unchecked((int)0x40),
      [EnumDescription("Simplex Brake")]
      SimplexBreak = unchecked((int)0x41),
      [EnumDescription("WS CM")]
      WSCM = unchecked((int)0x42),
      ST_0x43 = unchecked((int)0x43),
      ST_0x44 = unchecked((int)0x44),
      ST_0x45 = unchecked((int)0x45),
      ST_0x46 = unchecked((int)0x46),
      [EnumDescription("WS TM")]
      WSTM = unchecked((int)0x47),
      ST_0x48 = unchecked((int)0x48),
      ST_0x49 = unchecked((int)0x49),
      ST_0x4A = unchecked((int)0x4A),
      ST_0x4B = unchecked((int)0x4B),
      [EnumDescription("WI-BS")]
      WI_BS = unchecked((int)0x4C),
      ST_0x4D = unchecked((int)0x4D),
      WI_0x4E_RESERVED = unchecked((int)0x4E),
      ST_0x4F = unchecked((int)0x4F),
      [EnumDescription("ET 706")]
      ET706 = unchecked((int)0x50),
      ST_0x51 = unchecked((int)0x51),
      ST_0x52 = unchecked((int)0x52),
      ST_0x53 = unchecked((int)0x53),
      ST_0x54 = unchecked((int)0x54),
      ST_0x55 = unchecked((int)0x55),
      ST_0x56 = unchecked((int)0x56),
      ST_0x57 = unchecked((int)0x57),
      ST_0x58 = unchecked((int)0x58),
      ST_0x59 = unchecked((int)0x59),
      ST_0x5A = unchecked((int)0x5A),
      ST_0x5B = unchecked((int)0x5B),
      ST_0x5C = unchecked((int)0x5C),
      ST_0x5D = unchecked((int)0x5D),
      ST_0x5E = unchecked((int)0x5E),
      ST_0x5F = unchecked((int)0x5F),
      [EnumDescription("WS 200P I")]
      WS200PI = unchecked((int)0x60),
      [EnumDescription("WS 200V I")]
      WS200VI = unchecked((int)0x61),
      [EnumDescription("WS 200P I CM")]
      WS200PICM = unchecked((int)0x62),
      [EnumDescription("WS 200V I CM")]
      WS200VICM = unchecked((int)0x63),
      ST_0x64 = unchecked((int)0x64),
      [EnumDescription("WS 210V I")]
      WS210VI = unchecked((int)0x65),
      ST_0x66 = unchecked((int)0x66),
      [EnumDescription("WS 210V I CM")]
      WS210VICM = unchecked((int)0x67),
      [EnumDescription("WS 800P I")]
      WS800PI = unchecked((int)0x68),
      [EnumDescription("WS 800F I")]
      WS800FI = unchecked((int)0x69),
      [EnumDescription("WS 810P I")]
      WS810PI = unchecked((int)0x6A),
      [EnumDescription("WS 810F I")]
      WS810FI = unchecked((int)0x6B),
      [EnumDescription("WS 800V I")]
      WS800VI = unchecked((int)0x6C),
      [EnumDescription("PS1-WS 800V I")]
      x_PS1_WS800VI = unchecked((int)0x6D),
      ST_0x6E = unchecked((int)0x6E),
      ST_0x6F = unchecked((int)0x6F),
      [EnumDescription("Digital Standard")]
      DigitalStandard = unchecked((int)0x70),
      ST_0x71 = unchecked((int)0x71),
      [EnumDescription("EE 711")]
      EE711 = unchecked((int)0x72),
      [EnumDescription("EE 811")]
      EE811 = unchecked((int)0x73),
      ST_0x74 = unchecked((int)0x74),
      ST_0x75 = unchecked((int)0x75),
      ST_0x76 = unchecked((int)0x76),
      ST_0x77 = unchecked((int)0x77),
      ST_0x78 = unchecked((int)0x78),
      ST_0x79 = unchecked((int)0x79),
      ST_0x7A = unchecked((int)0x7A),
      ST_0x7B = unchecked((int)0x7B),
      ST_0x7C = unchecked((int)0x7C),
      ST_0x7D = unchecked((int)0x7D),
      ST_0x7E = unchecked((int)0x7E),
      [EnumDescription("EE 811xx")]
      EE811xx = unchecked((int)0x7F),
      [EnumDescription("EE 880")]
      EE880 = unchecked((int)0x80),
      [EnumDescription("ET 808CP")]
      ET808CP = unchecked((int)0x81),
      [EnumDescription("SIS-DONGLE")]
      SIS_DONGLE = unchecked((int)0x82),
      ST_0x83 = unchecked((int)0x83),
      [EnumDescription("bctone")]
      BCT_ONE = unchecked((int)0x84),
      ST_0x85 = unchecked((int)0x85),
      ST_0x86 = unchecked((int)0x86),
      ST_0x87 = unchecked((int)0x87),
      [EnumDescription("EE 380")]
      EE380 = unchecked((int)0x88),
      [EnumDescription("EE 8000")]
      EE8000 = unchecked((int)0x89),
      ST_0x8A = unchecked((int)0x8A),
      ST_0x8B = unchecked((int)0x8B),
      ST_0x8C = unchecked((int)0x8C),
      ST_0x8D = unchecked((int)0x8D),
      ST_0x8E = unchecked((int)0x8E),
      ST_0x8F = unchecked((int)0x8F),
      [EnumDescription("WI-CO")]
      WI_CO = unchecked((int)0x90),
      [EnumDescription("ET 901")]
      ET901 = unchecked((int)0x91),
      [EnumDescription("ET 908")]
      ET908 = unchecked((int)0x92),
      [EnumDescription("EF 963")]
      EF963 = unchecked((int)0x93),
      [EnumDescription("ERDR-1")]
      ERDR1 = unchecked((int)0x94),
      [EnumDescription("ET 908A")]
      ET908A = unchecked((int)0x95),
      /// <summary>
      /// 0x9501 is wider than a byte. Its high byte 0x95 is the ET908A code, a pattern shared by
      /// the other values above 0xFF (for example AF20I 0x9503, ET_962A_2 0x9600 with ET_962A
      /// 0x96).
      /// </summary>
      [EnumDescription("ET 908H")]
      ET908H = unchecked((int)0x9501),
      [EnumDescription("EE 900A")]
      EE900A = unchecked((int)0x97),
      [EnumDescription("EF 030 CELL")]
      EF030_CELL = unchecked((int)0x98),
      [EnumDescription("EF 963A")]
      EF963A = unchecked((int)0x99),
      ST_0x9A = unchecked((int)0x9A),
      [EnumDescription("PS1-EE 990A")]
      x_PS1_EE990A = unchecked((int)0x9B),
      [EnumDescription("EE 990A")]
      x_EE990A = unchecked((int)0x9C),
      ST_0x9D = unchecked((int)0x9D),
      ST_0x9E = unchecked((int)0x9E),
      ST_0x9F = unchecked((int)0x9F),
      ST_0xA0 = unchecked((int)0xA0),
      ST_0xA1 = unchecked((int)0xA1),
      [EnumDescription("ET 8E8A")]
      ET8E8A = unchecked((int)0xA2),
      ST_0xA3 = unchecked((int)0xA3),
      ST_0xA4 = unchecked((int)0xA4),
      ST_0xA5 = unchecked((int)0xA5),
      ST_0xA6 = unchecked((int)0xA6),
      ST_0xA7 = unchecked((int)0xA7),
      [EnumDescription("EE 7000D")]
      EE_7000D = unchecked((int)0xA8),
      ST_0xA9 = unchecked((int)0xA9),
      ST_0xAA = unchecked((int)0xAA),
      ST_0xAB = unchecked((int)0xAB),
      ST_0xAC = unchecked((int)0xAC),
      ST_0xAD = unchecked((int)0xAD),
      [EnumDescription("EX Series")]
      EX_Series = unchecked((int)0xAE),
      ST_0xAF = unchecked((int)0xAF),
      ST_0xB0 = unchecked((int)0xB0),
      ST_0xB1 = unchecked((int)0xB1),
      ST_0xB2 = unchecked((int)0xB2),
      ST_0xB3 = unchecked((int)0xB3),
      ST_0xB4 = unchecked((int)0xB4),
      ST_0xB5 = unchecked((int)0xB5),
      ST_0xB6 = unchecked((int)0xB6),
      ST_0xB7 = unchecked((int)0xB7),
      ST_0xB8 = unchecked((int)0xB8),
      ST_0xB9 = unchecked((int)0xB9),
      ST_0xBA = unchecked((int)0xBA),
      ST_0xBB = unchecked((int)0xBB),
      ST_0xBC = unchecked((int)0xBC),
      ST_0xBD = unchecked((int)0xBD),
      ST_0xBE = unchecked((int)0xBE),
      ST_0xBF = unchecked((int)0xBF),
      ST_0xC0 = unchecked((int)0xC0),
      ST_0xC1 = unchecked((int)0xC1),
      ST_0xC2 = unchecked((int)0xC2),
      ST_0xC3 = unchecked((int)0xC3),
      ST_0xC4 = unchecked((int)0xC4),
      ST_0xC5 = unchecked((int)0xC5),
      ST_0xC6 = unchecked((int)0xC6),
      ST_0xC7 = unchecked((int)0xC7),
      ST_0xC8 = unchecked((int)0xC8),
      ST_0xC9 = unchecked((int)0xC9),
      ST_0xCA = unchecked((int)0xCA),
      ST_0xCB = unchecked((int)0xCB),
      ST_0xCC = unchecked((int)0xCC),
      ST_0xCD = unchecked((int)0xCD),
      ST_0xCE = unchecked((int)0xCE),
      ST_0xCF = unchecked((int)0xCF),
      [EnumDescription("WS 200P D")]
      WS200PD = unchecked((int)0xD0),
      [EnumDescription("WS 200V D")]
      WS200VD = unchecked((int)0xD1),
      [EnumDescription("WS 200P D CM")]
      WS200PDCM = unchecked((int)0xD2),
      [EnumDescription("WS 200V D CM")]
      WS200VDCM = unchecked((int)0xD3),
      ST_0xD4 = unchecked((int)0xD4),
      [EnumDescription("WS 200V D")]
      WS210VD = unchecked((int)0xD5),
      ST_0xD6 = unchecked((int)0xD6),
      [EnumDescription("WS 210V D CM")]
      WS210VDCM = unchecked((int)0xD7),
      [EnumDescription("WS 800P D")]
      WS800PD = unchecked((int)0xD8),
      [EnumDescription("WS 800F D")]
      WS800FD = unchecked((int)0xD9),
      [EnumDescription("WS 810P D")]
      WS810PD = unchecked((int)0xDA),
      [EnumDescription("WS 810F D")]
      WS810FD = unchecked((int)0xDB),
      ST_0xDC = unchecked((int)0xDC),
      [EnumDescription("WS 800F D MD")]
      WS800FDMD = unchecked((int)0xDD),
      ST_0xDE = unchecked((int)0xDE),
      ST_0xDF = unchecked((int)0xDF),
      [EnumDescription("Tieline")]
      Tieline = unchecked((int)0xE0),
      [EnumDescription("S0 Station")]
      S0Station = unchecked((int)0xE1),
      [EnumDescription("Tel")]
      Tel = unchecked((int)0xE2),
      [EnumDescription("DSP-Tel")]
      DSP_Tel = unchecked((int)0xE3),
      [EnumDescription("DSP-Audio")]
      DSP_Audio = unchecked((int)0xE4),
      ST_0xE5 = unchecked((int)0xE5),
      ST_0xE6 = unchecked((int)0xE6),
      ST_0xE7 = unchecked((int)0xE7),
      ST_0xE8 = unchecked((int)0xE8),
      ST_0xE9 = unchecked((int)0xE9),
      ST_0xEA = unchecked((int)0xEA),
      ST_0xEB = unchecked((int)0xEB),
      ST_0xEC = unchecked((int)0xEC),
      ST_0xED = unchecked((int)0xED),
      ST_0xEE = unchecked((int)0xEE),
      ST_0xEF = unchecked((int)0xEF),
      ST_0xF0 = unchecked((int)0xF0),
      ST_0xF1 = unchecked((int)0xF1),
      [EnumDescription("EE711(Old)")]
      EE711Alt = unchecked((int)0xF2),
      ST_0xF3 = unchecked((int)0xF3),
      ST_0xF4 = unchecked((int)0xF4),
      ST_0xF5 = unchecked((int)0xF5),
      ST_0xF6 = unchecked((int)0xF6),
      ST_0xF7 = unchecked((int)0xF7),
      ST_0xF8 = unchecked((int)0xF8),
      ST_0xF9 = unchecked((int)0xF9),
      ST_0xFA = unchecked((int)0xFA),
      ST_0xFB = unchecked((int)0xFB),
      ST_0xFC = unchecked((int)0xFC),
      ST_0xFD = unchecked((int)0xFD),
      ST_0xFE = unchecked((int)0xFE),
      ST_0xFF = unchecked((int)0xFF),
      [EnumDescription("AF 20I")]
      AF20I = unchecked((int)0x9503),		// special mapped values
      [EnumDescription("AF 50I")]
      AF50I = unchecked((int)0x9504),
      [EnumDescription("AF 125I")]
      AF125I = unchecked((int)0x9507),
      [EnumDescription("AF 250I")]
      AF250I = unchecked((int)0x9508),
      [EnumDescription("PS1-WS800VI")]
      PS1_WS800VI = unchecked((int)0x6C01),
      [EnumDescription("PS1-WS800FI")]
      PS1_WS800FI = unchecked((int)0x6901),
      [EnumDescription("EE 990A")]
      EE990A = unchecked((int)0x9701),
      [EnumDescription("PS1-EE990A")]
      PS1_EE990A = unchecked((int)0x9702),
      [EnumDescription("CD 800I")]
      CD_800I = unchecked((int)0x6801),
      [EnumDescription("CD 810I")]
      CD_801I = unchecked((int)0x6A01),
      [EnumDescription("WS 200V I CA")]
      WS_200VICA = unchecked((int)0x6101),
      [EnumDescription("WS 200P I CA")]
      WS_200PICA = unchecked((int)0x6001),
      [EnumDescription("WS 210V I CA")]
      WS_210VICA = unchecked((int)0x6501),
      [EnumDescription("WS 210V I DA")]
      WS_210VIDA = unchecked((int)0x6502),
      [EnumDescription("WS 210V I M")]
      WS_210VIM = unchecked((int)0x6503),
      [EnumDescription("bctone")]
      BCT_ONE_1 = unchecked((int)0x8400),
      [EnumDescription("EE980")]
      EE980 = unchecked((int)0x8401),
      [EnumDescription("bctone CM")]
      BCT_ONE_CM = unchecked((int)0x8402),
      [EnumDescription("EE980 CM")]
      EE980_CM = unchecked((int)0x8403),
      [EnumDescription("SIP-EE980")]
      SIP_EE980 = unchecked((int)0x8404),
      [EnumDescription("SIP-EE980 CM")]
      SIP_EE980_CM = unchecked((int)0x8405),
      [EnumDescription("bctone/Schüco")]
      BCT_ONE_TORREDEX = unchecked((int)0x8406),
      [EnumDescription("EE980/Schüco")]
      EE980_TORREDEX = unchecked((int)0x8407),
      [EnumDescription("ET 962A")]
      ET_962A = unchecked((int)0x96),
      [EnumDescription("ET 962A_2")]
      ET_962A_2 = unchecked((int)0x9600),
      [EnumDescription("ET 970A")]
      ET_970A = unchecked((int)0x9601),
      [EnumDescription("EF 962A")]
      EF_962A = unchecked((int)0x9602),
      [EnumDescription("ET 962H")]
      ET_962H = unchecked((int)0x9604),
      [EnumDescription("ET 970H")]
      ET_970H = unchecked((int)0x9605),
      [EnumDescription("EF 962H")]
      EF_962H = unchecked((int)0x9606),
      [EnumDescription("ES 962H")]
      ES_962H = unchecked((int)0x9607),
      [EnumDescription("AFLS10HH")]
      AFLS10HH = unchecked((int)0x9608),
      [EnumDescription("AFLS10HC")]
      AFLS10HC = unchecked((int)0x9609),
      [EnumDescription("AFLS10HP")]
      AFLS10HP = unchecked((int)0x960a),
      [EnumDescription("EE 7000I")]
      EE_7000I = unchecked((int)0x9d00),
      [EnumDescription("EE 7000AF")]
      EE_7000AF = unchecked((int)0x9d01),
      [EnumDescription("WS 500V I CM")]
      WS500VICM = unchecked((int)0x6301),
      [EnumDescription("EX 7008D 1")]
      EX_7008D_1 = unchecked((int)0xa801),
      [EnumDescription("EX 7008D 1 H")]
      EX_7008D_1_H = unchecked((int)0xa802),
      [EnumDescription("EX 7008D 2")]
      EX_7008D_2 = unchecked((int)0xa803),
      [EnumDescription("EX 7008D 2 H")]
      EX_7008D_2_H = unchecked((int)0xa804),
      [EnumDescription("EX 7504D 1")]
      EX_7504D_1 = unchecked((int)0xa805),
      [EnumDescription("EX 7504D 1 H")]
      EX_7504D_1_H = unchecked((int)0xa806),
      [EnumDescription("EX 7504D 2")]
      EX_7504D_2 = unchecked((int)0xa807),
      [EnumDescription("EX 7504D 2 H")]
      EX_7504D_2_H = unchecked((int)0xa808),
      [EnumDescription("EX 7P04D 1")]
      EX_7P04D_1 = unchecked((int)0xa809),
      [EnumDescription("EX 7P04D 1 H")]
      EX_7P04D_1_H = unchecked((int)0xa80a),
      [EnumDescription("EX 7P04D 2")]
      EX_7P04D_2 = unchecked((int)0xa80b),
      [EnumDescription("EX 7P04D 2 H")]
      EX_7P04D_2_H = unchecked((int)0xa80c),
      /// <summary>
      /// 0xFFFF is above every other member. The enum is int-backed, so it does not collide with
      /// ST_0xFF (0xFF).
      /// </summary>
      [EnumDescription("sub.n.def.")]

      _SubNDef = 0xffff, 
    }

    /// <summary>
    /// Members have implicit values from 0 in declaration order, so Querying is 0 and Ready is 1.
    /// Adding a member in the middle shifts the numeric value of every later member. Querying and
    /// Aborted make PasswordMatches false.
    /// </summary>
    public enum StatusE
    {
      Querying,            // abfragend
      Ready,               // Bereit
      Pending,
      Programming,
      Success,             // erfolgreich (Box)
      Failed,              // fehlgeschlagen (Box)
      Timeout,
      VerifyPassword,      // verifiziere Passwort
      WrongPassword,       // falsches Passwort
      PasswordOk,          // Passwort ok
      SetFactoryDefault,   // Werksvoreinstellung
      DownloadFirmware,    // load Firmware...
      DownloadFailed,      // Download failed
      DownloadNotPossible, // Download not possible
      DownloadFailedWrongSubtype,
      DownloadFailedBoxOnline,
      Rebooting,
      QueryingIP,          // Suche IP-Adresse...
      QueryingFailed,      // IP-Addresse nicht gefunden
      Aborted,
      InvalidIP,           // invalid IP
      DownloadWIInternal,  // Firmware Diagnostics
      Undefined,
      // states of the IP-station communication (017 IPStation.State)
      HostNameLengthOverflow, ProgrammingFailed, SubnetMaskInvalid, HostNameExists, UnknownSIP,
      RouterAddressInvalid, UpdateFailed, DHCPFailed, SettingIPAddress, ProgrammingInProgress,
      Resetting, SettingCentralIP, Updating, WaitingForReset, SettingHostName,
      // states of the configuration tool (IPStationConfigForm)
      OtherError, Canceled, UnitInUse, SettingsWriteError, FirmwareDownloadError,
      StartQuerySettings, QuerySettingsIsRunning, StartWriteSettings, WriteSettingsIsRunning,
      StartDownloadFirmware, DownloadFirmwareIsRunning, NoResponse, NewStation,
      WaitAll, WaitQuerySettings, WaitSetFactoryDefault, WaitSetPassword, WaitSetPasswordDo,
    }

    /// <summary>
    /// Static, so all stations share it, and XmlIgnore keeps it out of XML. The property is
    /// publicly settable, and any replacement must keep keys 0..Count-1 for the string setters.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public static Dictionary<byte, string> SpeedDuplexDict { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    public static Dictionary<byte, string> BootModeDict { get; set; }

    /// <summary>
    /// Shows the high nibble of speedDuplex as uplink text. It returns "?" while locked and "-" for
    /// a nibble with no table entry.
    /// </summary>
    public string SpeedDuplexUplinkString
    {
      get
      {
        if (this.PasswordMatches)
        {
          try
          {
            // Example: speedDuplex 0x42 shifts to 0x04 and maps to "100 MBit / Full Duplex". The
            // low nibble 2 belongs to the downlink.
            return SpeedDuplexDict[(byte)((this.speedDuplex >> 4) & 0x0F)];
          }
          catch
          {
            // Nibbles 5 to 15 throw KeyNotFoundException in the table lookup, and this catch turns
            // that into "-".
            return "-";
          }
        }
        else
          return "?";
      }
      set
      {
        // Scans the table for an exact text match and writes its index into the high nibble. Text
        // not in the table leaves speedDuplex unchanged. Example: with 0x42, "100 MBit / Half
        // Duplex" (index 3) masks to 0x02 and then ORs in 0x30, giving 0x32. The read goes through
        // the gated SpeedDuplex getter, so while locked the kept nibble is taken as 0.
        for (byte i = 0; i < SpeedDuplexDict.Count; i++)
        {
          if (SpeedDuplexDict[i] == value)
          {
            this.SpeedDuplex = (byte)(this.SpeedDuplex & 0x0F);
            this.SpeedDuplex = (byte)(this.SpeedDuplex | (i << 4));
            break;
          }
        }
      }
    }

    /// <summary>
    /// Shows the low nibble of speedDuplex as downlink text, with the same "?" and "-" rules as the
    /// uplink string.
    /// </summary>
    public string SpeedDuplexDownlinkString
    {
      get
      {
        if (this.PasswordMatches)
        {
          try
          {
            return SpeedDuplexDict[(byte)(this.speedDuplex & 0x0F)];
          }
          catch
          {
            return "-";
          }
        }
        else
          return "?";
      }

      set
      {
        for (byte i = 0; i < SpeedDuplexDict.Count; i++)
        {
          if (SpeedDuplexDict[i] == value)
          {
            // Keeps the high nibble and replaces the low one. Example: 0x42 set to "Auto
            // negotiation" (index 0) becomes 0x40 and stays 0x40 after the OR.
            this.SpeedDuplex = (byte)(this.SpeedDuplex & 0xF0);
            this.SpeedDuplex = (byte)(this.SpeedDuplex | i);
            break;
          }
        }
      }
    }

    /// <summary>
    /// Maps the whole bootMode byte through BootModeDict. It returns "?" while locked and "-" for
    /// bytes 4 to 255.
    /// </summary>
    public string BootModeString
    {
      get
      {
        if (this.PasswordMatches)
        {
          try
          {
            return BootModeDict[this.bootMode];
          }
          catch
          {
            return "-";
          }
        }
        else
          return "?";
      }

      // Stores the table index of an exactly matching text, for example "Boot as SIP" gives 2.
      // Unmatched text changes nothing.
      set
      {
        for (byte i = 0; i < BootModeDict.Count; i++)
        {
          if (BootModeDict[i] == value)
          {
            this.BootMode = i;
            break;
          }
        }
      }
    }

    /// <summary>
    /// Not gated; IsModified compares it through MarkColorReal.
    /// </summary>
    [CheckModifiedAttribute]
    public int MarkColor
    {
      get { return this.markColor; }
      set { this.markColor = value; }
    }

    public string MacAddress
    {
      get
      {
        // always show MacAddress, also for a locked box
        return this.macAddress;
      }
      set { this.macAddress = value; }
    }


    public string MacAddressChildModule
    {
      get
      {
        return this.macAddressChildModule;
      }
      set { this.macAddressChildModule = value; }
    }

    public string MacAddressParent
    {
      get
      {
        return this.macAddressParent;
      }
      set { this.macAddressParent = value; }
    }

    /// <summary>
    /// Empty while locked. Otherwise it formats major, minor and build when HasExtendedVersion is
    /// set, or else the packed version and sub-version bytes.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public string VersionString
    {
      get
      {
        if (this.PasswordMatches)
        {
          if ( this.HasExtendedVersion)
            return global::Lanbevel.Common.DataTypes.VersionString.Convert(this.MajorVersion, this.MinorVersion, this.BuildNumberVersion, SubVersionType.BuildNumber);

          return global::Lanbevel.Common.DataTypes.VersionString.Convert(this.Version, this.SubVersion);
        }
        return string.Empty;
      }
    }

    /// <summary>
    /// Reads the raw version field, not the gated Version getter, so it works while locked.
    /// PasswordMatches calls VersionDouble, and reading through the gated getter would make the two
    /// call each other without end.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public double VersionDouble
    {
      get { return GetVersionDouble( this.version);}
    }

    /// <summary>
    /// Returns 0 while locked, and GetVersionDouble turns 0 into 0.0.
    /// </summary>
    public byte Version
    {
      get
      {
        if (this.PasswordMatches)
          return this.version;

        return 0;
      }
      set { this.version = value; }
    }

    public byte SubVersion
    {
      get
      {
        if (this.PasswordMatches)
          return this.subVersion;

        return 0;
      }
      set { this.subVersion = value; }
    }

    /// <summary>
    /// Not gated, so it picks the version format even while the numbers it selects read as 0.
    /// </summary>
    public bool HasExtendedVersion
    {
      get
      {
        return this.hasExtendedVersion;
      }
      set { this.hasExtendedVersion = value; }
    }

    public byte MajorVersion
    {
      get
      {
        if (this.PasswordMatches)
          return this.majorVersion;

        return 0;
      }
      set { this.majorVersion = value; }
    }

    public byte MinorVersion
    {
      get
      {
        if (this.PasswordMatches)
          return this.minorVersion;

        return 0;
      }
      set { this.minorVersion = value; }
    }

    public int BuildNumberVersion
    {
      get
      {
        if (this.PasswordMatches)
          return this.buildNumberVersion;

        return 0;
      }
      set { this.buildNumberVersion = value; }
    }

    /// <summary>
    /// Returns null while locked, the same value as an unknown online state.
    /// </summary>
    public bool? OnlineStatus
    {
      get
      {
        if (this.PasswordMatches)
          return this.onlineStatus;

        return null;
      }
      set { this.onlineStatus = value; }
    }

    public Station.EBInterfaceE EBInterface
    {
      get
      {
        if (this.PasswordMatches)
          return this.ebinterface;

        return Station.EBInterfaceE.NA;
      }
      set { this.ebinterface = value; }
    }

    /// <summary>
    /// Returns NA while locked. Code that must see the real type regardless of the lock uses
    /// stationType or StationTypeReal.
    /// </summary>
    public Station.StationTypeE StationType
    {
      get
      {
        if (this.PasswordMatches)
          return this.stationType;

        return Station.StationTypeE.NA;
      }
      set { this.stationType = value; }
    }

    /// <summary>
    /// Decides whether the downlink port may be disabled from the station type, the firmware type
    /// text and the packed version. The version checks are strict, so a value equal to a threshold
    /// does not qualify.
    /// </summary>
    public bool AllowDisableDownLinkPort()
    {
      // Reads the raw stationType and the ungated IsStationET901 flag, so this shortcut applies
      // even while the station is locked.
      if (this.stationType == StationTypeE.ET908 || this.IsStationET901)
      {
        return true;
      }

      // FirmwareTypeString is gated and is empty while locked, so these three firmware branches
      // only pass when unlocked. Example: "IoIP-Device" at 7.2 with ET908H returns true; the same
      // device at 7.1 falls through.
      if ( this.FirmwareTypeString.Equals("IoIP-Device") && this.VersionDouble > 7.1)
      {
        if (this.stationType == StationTypeE.ET908A || this.stationType == StationTypeE.ET908H || this.stationType == StationTypeE.EE900A)
        {
          return true;
        }
      }
      // Only ET908A and EE900A qualify here; ET908H is not accepted on this firmware type.
      if (this.FirmwareTypeString.Equals("DSP900A") && this.VersionDouble > 6.4)
      {
        if (this.stationType == StationTypeE.ET908A || this.stationType == StationTypeE.EE900A)
        {
          return true;
        }
      }
      // Any station type qualifies on this firmware type once the version exceeds 6.2, for example
      // 6.3.
      if (this.FirmwareTypeString.Equals("AF-I") && this.VersionDouble > 6.2)
      {
        return true;
      }
      
      return false;
    }
    
    /// <summary>
    /// The ...Real properties return stored values without the password gate. FieldChanged finds
    /// them by appending "Real" to a CheckModified property name, so renaming either side breaks
    /// that pairing.
    /// </summary>
    public Station.StationTypeE StationTypeReal
    {
      get { return this.stationType; }
    }

    /// <summary>
    /// Returns Free while locked, the same value as the field's initial state.
    /// </summary>
    public CardType CardType
    {
      get
      {
        if (this.PasswordMatches)
          return this.cardType;

        return CardType.Free;
      }
      set { this.cardType = value; }
    }

    public CardType CardTypeReal
    {
      get { return this.cardType; }
    }

    /// <summary>
    /// Not gated, and AllowDisableDownLinkPort treats it like an ET908 station type.
    /// </summary>
    public bool IsStationET901
    {
      get { return this.isStationET901; }
      set { this.isStationET901 = value; }
    }

    public Station.StationClassE StationClass
    {
      get
      {
        if (this.PasswordMatches)
          return this.stationClass;

        return Station.StationClassE.NA;
      }
      set { this.stationClass = value; }
    }

    /// <summary>
    /// Returns empty text while locked; StationTypeStringReal returns the stored text.
    /// </summary>
    public string StationTypeString
    {
      get
      {
        if (this.PasswordMatches)
          return this.stationTypeString;

        return string.Empty;
      }
      set { this.stationTypeString = value; }
    }

    public string StationTypeStringReal
    {
      get { return this.stationTypeString; }
    }

    public byte FirmwareType
    {
      get
      {
        if (this.PasswordMatches)
          return this.firmwareType;

        return 0;
      }
      set { this.firmwareType = value; }
    }

    public byte FirmwareTypeReal
    {
      get { return this.firmwareType; }
    }

    /// <summary>
    /// AllowDisableDownLinkPort compares this gated text against fixed firmware names, so while
    /// locked none of those names match.
    /// </summary>
    public string FirmwareTypeString
    {
      get
      {
        if (this.PasswordMatches)
          return this.firmwareTypeString;

        return string.Empty;
      }
      set { this.firmwareTypeString = value; }
    }

    public string FirmwareTypeStringReal
    {
      get { return this.firmwareTypeString; }
    }

    /// <summary>
    /// Empty while locked. The setter maps null to "..." so the field is never null. IsModified
    /// builds its long lookup key from this gated value.
    /// </summary>
    [CheckModifiedAttribute]
    public string IPAddress
    {
      get
      {
        if (this.PasswordMatches)
          return this.ipAddress;

        return string.Empty;
      }
      set
      {
        if (value == null)
          this.ipAddress = "...";
        else
          this.ipAddress = value;
      }
    }

    [System.Xml.Serialization.XmlIgnore]
    public string IPAddressReal
    {
      get { return this.ipAddress; }
    }

    /// <summary>
    /// Neither gated nor tagged for change detection. null is stored as "..." like the other
    /// addresses.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public string IPAddressOld
    {
      get { return this.ipAddressOld; }
      set
      {
        if (value == null)
          this.ipAddressOld = "...";
        else
          this.ipAddressOld = value;
      }
    }


    /// <summary>
    /// Same pattern as IPAddress: gated empty text on read, "..." for null on write, and compared
    /// through SubnetMaskReal.
    /// </summary>
    [CheckModifiedAttribute]
    public string SubnetMask
    {
      get
      {
        if (this.PasswordMatches)
          return this.subnetMask;

        return string.Empty;
      }
      set
      {
        if (value == null)
          this.subnetMask = "...";
        else
          this.subnetMask = value;
      }
    }

    [CheckModifiedAttribute]
    public string CentralIP
    {
      get
      {
        if (this.PasswordMatches)
          return this.centralIP;

        return string.Empty;
      }
      set
      {
        if (value == null)
          this.centralIP = "...";
        else
          this.centralIP = value;
      }
    }

    /// <summary>
    /// Same gating and null handling as IPAddress. Its port is held separately in FallbackPort.
    /// </summary>
    [CheckModifiedAttribute]
    public string FallbackIP
    {
      get
      {
        if (this.PasswordMatches)
          return this.fallbackIP;

        return string.Empty;
      }
      set
      {
        if (value == null)
          this.fallbackIP = "...";
        else
          this.fallbackIP = value;
      }
    }

    [CheckModifiedAttribute]
    public string FallbackIP3
    {
      get
      {
        if (this.PasswordMatches)
          return this.fallbackIP3;

        return string.Empty;
      }
      set
      {
        if (value == null)
          this.fallbackIP3 = "...";
        else
          this.fallbackIP3 = value;
      }
    }

    /// <summary>
    /// Returns 0 while locked, the same value as an unset port.
    /// </summary>
    [CheckModifiedAttribute]
    public int FallbackPort
    {
      get
      {
        if (this.PasswordMatches)
          return this.fallbackPort;

        return 0;
      }
      set { this.fallbackPort = value; }
    }

    [CheckModifiedAttribute]
    public int FallbackPort3
    {
      get
      {
        if (this.PasswordMatches)
          return this.fallbackPort3;

        return 0;
      }
      set { this.fallbackPort3 = value; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public string CentralIPReal
    {
      get { return this.centralIP; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public string FallbackIPReal
    {
      get { return this.fallbackIP; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public int FallbackPortReal
    {
      get { return this.fallbackPort; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public string FallbackIP3Real
    {
      get { return this.fallbackIP3; }
    }

    /// <summary>
    /// Like the other Real properties, it returns the field regardless of the lock.
    /// </summary>
    public int FallbackPort3Real
    {
      get { return this.fallbackPort3; }
    }

    [CheckModifiedAttribute]
    public string RouterIP
    {
      get
      {
        if (this.PasswordMatches)
          return this.routerIP;

        return string.Empty;
      }
      set
      {
        if (value == null)
          this.routerIP = "...";
        else
          this.routerIP = value;
      }
    }

    [System.Xml.Serialization.XmlIgnore]
    public string DescriptionReal
    {
      get { return this.description; }
    }

    /// <summary>
    /// Goes through the gated IPEI getter, so unlike most Real properties it returns empty text
    /// while locked.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public string IPEIReal
    {
      get { return this.IPEI; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public string CallNrReal
    {
      get { return this.callNr; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public string HostNameReal
    {
      get { return this.hostName; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public int FirstPortReal
    {
      get { return this.firstPort; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public byte SpeedDuplexReal
    {
      get { return this.speedDuplex; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public bool EnableDHCPReal
    {
      get { return this.enableDHCP; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public bool DynamicLoginReal
    {
      get { return this.dynamicLogin; }
    }

    /// <summary>
    /// Goes through the gated GarpUpDownlinks byte, so it reads false while locked. GarpActiveReal
    /// and DisableDownlinkReal behave the same way.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public bool OfflineLedReal
    {
      get { return this.OfflineLed; }
    }

    /// <summary>
    /// Reads the raw vlanTag through ungated accessors, so the value is returned while locked.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public UInt32 VlanTagCFIReal
    {
      get { return this.VlanTagCFI; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public UInt32 VlanTagPriorityReal
    {
      get { return this.VlanTagPriority; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public UInt32 VlanTagVIDReal
    {
      get { return this.VlanTagVID; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public UInt32 VlanTagReal
    {
      get { return this.vlanTag; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public byte BootSIPReal
    {
      get { return this.bootSIP; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public bool GarpActiveReal
    {
      get { return this.GarpActive; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public bool DisableDownlinkReal
    {
      get { return this.DisableDownlink; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public string RouterIPReal
    {
      get { return this.routerIP; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public string SubnetMaskReal
    {
      get { return this.subnetMask; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public int MarkColorReal
    {
      get { return this.markColor; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public string PasswordReal
    {
      get { return this.password; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public byte VersionReal
    {
      get { return this.version; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public byte SubVersionReal
    {
      get { return this.subVersion; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public bool? OnlineStatusReal
    {
      get { return this.onlineStatus; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public Station.EBInterfaceE EBInterfaceReal
    {
      get { return this.ebinterface; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public Station.StationClassE StationClassReal
    {
      get { return this.stationClass; }
    }

    /// <summary>
    /// Goes through the gated string getter, so it returns "?" while locked, unlike
    /// SpeedDuplexReal, which returns the raw byte.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public string SpeedDuplexDownlinkStringReal
    {
      get { return this.SpeedDuplexDownlinkString; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public string SpeedDuplexUplinkStringReal
    {
      get { return this.SpeedDuplexUplinkString; }
    }

    /// <summary>
    /// Goes through the gated BootMode getter and returns 0 while locked.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public byte BootModeReal
    {
      get { return this.BootMode; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public string BootModeStringReal
    {
      get { return this.BootModeString; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public string LogonUserNameReal
    {
      get { return this.logonUserName; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public string LogonPasswordReal
    {
      get { return this.logonPassword; }
    }

    public int InternalCommunicationPort { get; set; }

    public string InternalCommunicationIpAddress { get; set; }

    /// <summary>
    /// IP tunnel of an intercom server (info entry TunnelIP): its extra address and mask, and the
    /// MAC of the PC that set it (read by 032 ISQuery).
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public string TunnelIPAddress { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    public string TunnelSubnetMask { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    public string TunnelOwnerMac { get; set; }

    [CheckModifiedAttribute]
    public int FirstPort
    {
      get
      {
        if (this.PasswordMatches)
          return this.firstPort;

        return 0;
      }
      set { this.firstPort = value; }
    }

    /// <summary>
    /// The packed byte behind both speed and duplex strings: uplink in the high nibble, downlink in
    /// the low one. It reads 0 while locked.
    /// </summary>
    [CheckModifiedAttribute]
    public byte SpeedDuplex
    {
      get
      {
        if (this.PasswordMatches)
          return this.speedDuplex;

        return 0;
      }
      set { this.speedDuplex = value; }
    }

    [CheckModifiedAttribute]
    public byte BootMode
    {
      get
      {
        if (this.PasswordMatches)
          return this.bootMode;

        return 0;
      }
      set { this.bootMode = value; }
    }

    /// <summary>
    /// Must be set true after a settings read before any gated getter shows real values, and before
    /// FieldChanged reports differences.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public bool SettingsRead
    {
      get { return this.settingsRead; }
      set { this.settingsRead = value; }
    }

    /// <summary>
    /// Earlier snapshots, looked up by IsModified under either the MAC text alone or MAC, IP and
    /// port joined with no separator.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public Dictionary<string, Station> StationListOld { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    public bool CheckSettings
    {
      get { return this.checkSettings; }
      set { this.checkSettings = value; }
    }

    /// <summary>
    /// Reports whether any CheckModified property differs from the matching snapshot in
    /// StationListOld. It returns false when there is no list or no key matches.
    /// </summary>
    public bool IsModified
    {
      get
      {
        // check all properties marked with CheckModifiedAttribute
        System.Reflection.PropertyInfo[] properties = this.GetType().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.SetProperty);
        // Reflection lists the public instance properties. Only those with CheckModifiedAttribute
        // take part, so adding the attribute, and a matching ...Real property, is enough to
        // include a new setting.
        foreach (System.Reflection.PropertyInfo theProperty in properties)
        {
          object[] attributes = theProperty.GetCustomAttributes(false);
          foreach (object attribute in attributes)
          {
            if (attribute.GetType() == typeof(CheckModifiedAttribute))
            {
              // The keys use the gated getters. While locked, longKey becomes MAC + "" + "0".
              string macKey = this.MacAddress;
              string longKey = this.MacAddress + this.IPAddress + this.FirstPort;
              // With exactly one snapshot, the keys come from that snapshot itself. That entry is
              // then compared even if this station's MAC or IP differs from it.
              if (this.StationListOld != null && this.StationListOld.Count == 1)
              {
                macKey = this.StationListOld.Values.ElementAt(0).MacAddress;
                longKey = this.StationListOld.Values.ElementAt(0).MacAddress + this.StationListOld.Values.ElementAt(0).IPAddress + this.StationListOld.Values.ElementAt(0).FirstPort;
              }


              // Both keys can match, and each match is checked, so a change found under either key
              // returns true at once.
              if (this.StationListOld != null && (this.StationListOld.ContainsKey(macKey) || this.StationListOld.ContainsKey(longKey)))
              {
                if (this.StationListOld.ContainsKey(macKey))
                {
                  if (this.FieldChanged(theProperty.Name, this.StationListOld[macKey]))
                    return true;
                }
                if (this.StationListOld.ContainsKey(longKey))
                {
                  if (this.FieldChanged(theProperty.Name, this.StationListOld[longKey]))
                    return true;
                }
              }
            }
          }
        }
        // Reached when no tagged property differs, or when no snapshot is found under either key.
        return false;
      }
    }

    /// <summary>
    /// Not gated and not tagged, so ping values never count as a modification.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public int Ping
    {
      get { return this.ping; }
      set { this.ping = value; }
    }

    /// <summary>
    /// Empty while locked, and compared through CallNrReal.
    /// </summary>
    [CheckModifiedAttribute]
    public string CallNr
    {
      get
      {
        if (this.PasswordMatches)
          return this.callNr;

        return string.Empty;
      }
      set { this.callNr = value; }
    }

    [CheckModifiedAttribute]
    public string Description
    {
      get
      {
        if (this.PasswordMatches)
          return this.description;

        return string.Empty;
      }
      set { this.description = value; }
    }

    /// <summary>
    /// Builds one or two identity strings from the RFPI arrays. It returns empty text while locked.
    /// </summary>
    public string IPEI
    {
      get
      {
        if (this.PasswordMatches)
        {
          // Each of the five bytes becomes two uppercase hex digits, and ":00" is appended as a
          // sixth group. Example: {0x01,0x02,0x03,0x04,0x05} gives "01:02:03:04:05:00".
          string IPEI0 = string.Format("{0:X02}:{1:X02}:{2:X02}:{3:X02}:{4:X02}:00", this.RFPI0[0], this.RFPI0[1], this.RFPI0[2], this.RFPI0[3], this.RFPI0[4]);
          string IPEI1 = string.Format("{0:X02}:{1:X02}:{2:X02}:{3:X02}:{4:X02}:00", this.RFPI1[0], this.RFPI1[1], this.RFPI1[2], this.RFPI1[3], this.RFPI1[4]);

          string result = IPEI0;
          // An RFPI1 of five 0xFF bytes, the initial value, is left out, so a single identity
          // shows without a trailing comma.
          if (IPEI1 != "FF:FF:FF:FF:FF:00")
            result += ", " + IPEI1;

          return result;
        }

        return string.Empty;
      }
    }

    /// <summary>
    /// Not gated. It returns empty when both passwords are empty, "[missing]" when only the stored
    /// one exists, and otherwise the entered text.
    /// </summary>
    [CheckModifiedAttribute]
    public string Password
    {
      get
      {
        if (this.storedPassword.Length == 0 && this.password.Length == 0)
          return string.Empty;

        if (this.storedPassword.Length > 0 && this.password.Length == 0)
          return "[missing]";

        return this.password;
      }
      set { this.password = value; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public string StoredPassword
    {
      get { return this.storedPassword; }
      set { this.storedPassword = value; }
    }

    /// <summary>
    /// The gate behind most getters. It is true only when the passwords pass and the station is
    /// neither Querying nor Aborted and has had its settings read.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public bool PasswordMatches
    {
      get
      {
        bool isPasswordValid = false;
        // Both passwords empty means no protection. ET901 stations with a raw version below 2.1
        // also pass, and that includes an unset version, which reads 0.0. The station type is read
        // raw to avoid calling this property again.
        if ((this.storedPassword.Length == 0 && this.password.Length == 0) ||
            (this.stationType == StationTypeE.ET901 && this.VersionDouble >= 0 && this.VersionDouble < 2.1))
        {
          isPasswordValid = true;
        }
        else
        {
          // An exact, case-sensitive string comparison of entered and stored password.
          isPasswordValid = (this.password == this.storedPassword);
        }

        return (isPasswordValid && this.Status != StatusE.Querying && !this.Status.Equals(StatusE.Aborted) && this.SettingsRead);
      }
    }

    [System.Xml.Serialization.XmlIgnore]
    public double DownloadProgress
    {
      get { return this.downloadProgress; }
      set { this.downloadProgress = value; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public long DownloadProgressWIInternal
    {
      get { return this.downloadProgressWIInternal; }
      set { this.downloadProgressWIInternal = value; }
    }


    /// <summary>
    /// Reads the gated StationType, so while locked the type is NA and the result is true.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public bool CanSetSpeedDuplex
    {
      get
      {
        // Example: ET901 at 2.4 returns false, at 3.0 true and at 2.3 true, since the check needs
        // a version above 2.3 that is not exactly 3.
        if (this.StationType == StationTypeE.ET901 && this.VersionDouble > 2.3 && this.VersionDouble != 3)
          return false;
        return true;
      }
    }

    [System.Xml.Serialization.XmlIgnore]
    public bool CanSetDHCP
    {
      get
      {
        if (this.StationType == StationTypeE.ET901 && this.VersionDouble > 2.3 && this.VersionDouble != 3)
          return false;
        return true;
      }
    }

    /// <summary>
    /// Static, so one subscription receives changes from every station. The sender is null, and the
    /// station arrives in the event arguments.
    /// </summary>
    public static event EventHandler<StatusChangedEventArgs> StatusChanged;

    [System.Xml.Serialization.XmlIgnore]
    public Station.StatusE Status
    {
      get
      {
        return this.status;
      }
      // Every assignment raises StatusChanged, even when the value does not change.
      set
      {
        this.status = value;
        // Clearing the progress before the event is raised means handlers already see 0.0 for any
        // state other than downloading or rebooting.
        if ((this.status != StatusE.DownloadFirmware) && (this.status != StatusE.Rebooting))
        {
          this.DownloadProgress = 0.0;  // needed when stopping download firmware
        }
        this.OnStatusChanged(new StatusChangedEventArgs(this));
      }
    }

    [System.Xml.Serialization.XmlIgnore]
    public int ProgramRetryCount
    {
      get { return this.programRetryCount; }
      set { this.programRetryCount = value; }
    }

    [CheckModifiedAttribute]
    public bool EnableDHCP
    {
      get { return this.enableDHCP; }
      set { this.enableDHCP = value; }
    }

    [CheckModifiedAttribute]
    public bool DynamicLogin
    {
      get { return this.dynamicLogin; }
      set { this.dynamicLogin = value; }
    }

    /// <summary>
    /// Bit 0 of GarpUpDownlinks. Example: 0x05 reads true; setting false masks it to 0x04.
    /// </summary>
    [CheckModifiedAttribute]
    public bool GarpActive
    {
      get { return (this.GarpUpDownlinks & 0x01) > 0; }
      set
      {
        // Compares against the current gated value first, so assigning the same value writes
        // nothing.
        if (value != this.GarpActive)
        {
          this.GarpUpDownlinks &= 0xFE; // clear flag
          if (value)
            this.GarpUpDownlinks |= 0x01; // set flag
        }
      }
    }

    /// <summary>
    /// Bit 2 (0x04). Example: 0x05 set to false masks to 0x01; set to true it stays 0x05.
    /// </summary>
    [CheckModifiedAttribute]
    public bool DisableDownlink
    {
      get { return (this.GarpUpDownlinks & 0x04) > 0; }
      set
      {
        if (value != this.DisableDownlink)
        {
          this.GarpUpDownlinks &= 0xFB; // clear flag
          if (value)
            this.GarpUpDownlinks |= 0x04; // set flag
        }
      }
    }

    /// <summary>
    /// Bit 3 (0x08). Example: 0x01 set to true becomes 0x09.
    /// </summary>
    [CheckModifiedAttribute]
    public bool OfflineLed
    {
      get { return (this.GarpUpDownlinks & 0x08) > 0; }
      set
      {
        if (value != this.OfflineLed)
        {
          this.GarpUpDownlinks &= 0xF7; // clear flag
          if (value)
            this.GarpUpDownlinks |= 0x08; // set flag
        }
      }
    }

    /// <summary>
    /// Returns 0 while locked. The flag setters read through it, so a write made while locked
    /// rebuilds the byte from 0 and keeps only the flag being set.
    /// </summary>
    public byte GarpUpDownlinks
    {
      get
      {
        if (this.PasswordMatches)
          return this.garpUpDownlinks;

        return 0;
      }
      set { this.garpUpDownlinks = value; }
    }

    /// <summary>
    /// Not gated; the three properties below split it into fields.
    /// </summary>
    [CheckModifiedAttribute]
    public UInt32 VlanTag
    {
      get { return this.vlanTag; }
      set { this.vlanTag = value; }
    }

    /// <summary>
    /// Bits 13 to 15. Example: 0xA064 shifts right by 13 to 5.
    /// </summary>
    public UInt32 VlanTagPriority
    {
      get { return (this.vlanTag >> 13) & 0x07; }
      // Masking with 0x1FFF keeps CFI and VID and clears everything above bit 12 before the new
      // priority is inserted. Only the low three bits of the new value are used.
      set { this.vlanTag = (this.vlanTag & 0x1FFF) | ((value & 0x07) << 13); }
    }

    public UInt32 VlanTagCFI
    {
      get { return (this.vlanTag >> 12) & 0x01; }
      // 0xEFFF clears bit 12 and every bit above 15, keeping priority and VID. Example: 0xA064
      // with CFI 1 becomes 0xB064.
      set { this.vlanTag = (this.vlanTag & 0xEFFF) | ((value & 0x01) << 12); }
    }

    public UInt32 VlanTagVID
    {
      get { return (this.vlanTag & 0xFFF); }
      // Keeps bits 12 to 15 and replaces the 12-bit VID. Example: 0xA064 with VID 200 (0xC8)
      // becomes 0xA0C8.
      set { this.vlanTag = ((this.vlanTag & 0xF000) | (value & 0xFFF)); }
    }

    /// <summary>
    /// Not gated, unlike BootMode.
    /// </summary>
    [CheckModifiedAttribute]
    public byte BootSIP
    {
      get { return this.bootSIP; }
      set { this.bootSIP = value; }
    }

    /// <summary>
    /// Not gated, and it may be null. Null on either side makes FieldChanged report no change.
    /// </summary>
    [CheckModifiedAttribute]
    public string HostName
    {
      get { return this.hostName; }
      set { this.hostName = value; }
    }

    /// <summary>
    /// Empty while locked. The setter turns null into empty text, so GetLogonHashMac always hashes
    /// non-null text.
    /// </summary>
    [CheckModifiedAttribute]
    public string LogonUserName
    {
      get
      {
        if (this.PasswordMatches)
          return this.logonUserName;

        return string.Empty;
      }
      set
      {
        if (value == null)
          this.logonUserName = string.Empty;
        else
          this.logonUserName = value;
      }
    }

    /// <summary>
    /// Not tagged itself; the credentials take part in change tracking through the tagged
    /// LogonHashCode.
    /// </summary>
    public string LogonPassword
    {
      get
      {
        if (this.PasswordMatches)
          return this.logonPassword;

        return string.Empty;
      }
      set
      {
        if (value == null)
          this.logonPassword = string.Empty;
        else
          this.logonPassword = value;
      }
    }

    /// <summary>
    /// Six bytes derived from user name and password, or the stored bytes when the password equals
    /// the fixed marker string compared here. It can be null if nothing was ever stored and the
    /// marker matches.
    /// </summary>
    [CheckModifiedAttribute]
    public byte[] LogonHashCode
    {
      get
      {
        // Compares the raw field, not the gated getter, so the lock does not affect which branch
        // runs.
        if (this.logonPassword == "%bc$t")
          return this.logonHashCodeStored;
        else
          return this.GetLogonHashMac();
      }
    }

    // needed for storing of station settings
    [System.Xml.Serialization.XmlIgnore]
    public byte[] LogonHashCodeStored
    {
      get { return this.logonHashCodeStored; }
      // Null becomes a new six-byte array, so once this setter has run, the stored value is never
      // null.
      set
      {
        if (value == null)
          this.logonHashCodeStored = new byte[6];
        else
          this.logonHashCodeStored = value;
      }
    }

    /// <summary>
    /// Returns false while locked, which looks the same as SNMP being off.
    /// </summary>
    [CheckModifiedAttribute]
    public bool SnmpOnOff
    {
      get
      {
        if (this.PasswordMatches)
          return this.snmpOnOff;

        return false;
      }
      set { this.snmpOnOff = value; }
    }

    /// <summary>
    /// Same gating and "..." handling as the other address properties. SnmpIPReal returns the
    /// stored text.
    /// </summary>
    [CheckModifiedAttribute]
    public string SnmpIP
    {
      get
      {
        if (this.PasswordMatches)
          return this.snmpIP;

        return string.Empty;
      }
      set
      {
        if (value == null)
          this.snmpIP = "...";
        else
          this.snmpIP = value;
      }
    }

    [CheckModifiedAttribute]
    public string SnmpSubnetMask
    {
      get
      {
        if (this.PasswordMatches)
          return this.snmpSubnetMask;

        return string.Empty;
      }
      set
      {
        if (value == null)
          this.snmpSubnetMask = "...";
        else
          this.snmpSubnetMask = value;
      }
    }

    [CheckModifiedAttribute]
    public string SnmpTrapIP1
    {
      get
      {
        if (this.PasswordMatches)
          return this.snmpTrapIP1;

        return string.Empty;
      }
      set
      {
        if (value == null)
          this.snmpTrapIP1 = "...";
        else
          this.snmpTrapIP1 = value;
      }
    }

    /// <summary>
    /// The trap port reads 0 while locked, the same as an unset port.
    /// </summary>
    [CheckModifiedAttribute]
    public uint SnmpTrapPort1
    {
      get
      {
        if (this.PasswordMatches)
          return this.snmpTrapPort1;

        return 0;
      }
      set { this.snmpTrapPort1 = value; }
    }

    [CheckModifiedAttribute]
    public string SnmpTrapIP2
    {
      get
      {
        if (this.PasswordMatches)
          return this.snmpTrapIP2;

        return string.Empty;
      }
      set
      {
        if (value == null)
          this.snmpTrapIP2 = "...";
        else
          this.snmpTrapIP2 = value;
      }
    }

    [CheckModifiedAttribute]
    public uint SnmpTrapPort2
    {
      get
      {
        if (this.PasswordMatches)
          return this.snmpTrapPort2;

        return 0;
      }
      set { this.snmpTrapPort2 = value; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public string SnmpIPReal
    {
      get { return this.snmpIP; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public string SnmpSubnetMaskReal
    {
      get { return this.snmpSubnetMask; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public bool SnmpOnOffReal
    {
      get { return this.snmpOnOff; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public string SnmpTrapIP1Real
    {
      get { return this.snmpTrapIP1; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public UInt32 SnmpTrapPort1Real
    {
      get { return this.snmpTrapPort1; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public string SnmpTrapIP2Real
    {
      get { return this.snmpTrapIP2; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public UInt32 SnmpTrapPort2Real
    {
      get { return this.snmpTrapPort2; }
    }

    /// <summary>
    /// While locked it returns a new all-0xFF array on each call, so changing that result never
    /// touches the field. When unlocked it returns the field array itself.
    /// </summary>
    public byte[] RFPI0
    {
      get
      {
        if (this.PasswordMatches)
          return this.rfpi0;

        return new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
      }
      // Null is stored as a fresh all-0xFF array, keeping IPEI's index access and the "FF"
      // comparison working.
      set
      {
        if (value == null)
          this.rfpi0 = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
        else
          this.rfpi0 = value;
      }
    }

    public byte[] RFPI1
    {
      get
      {
        if (this.PasswordMatches)
          return this.rfpi1;

        return new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
      }
      set
      {
        if (value == null)
          this.rfpi1 = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
        else
          this.rfpi1 = value;
      }
    }

    /// <summary>
    /// Each assignment turns the 10-second trace timer on or off. The timer is created and its
    /// handler attached only once, so repeated assignments never add a second handler.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public bool WIDiagnosticEnabled
    {
      get
      {
        return this.widiagnosticEnabled;
      }
      set
      {
        this.widiagnosticEnabled = value;
        if (this.widiagnosticEnabledTimer == null)
        {
          // The 10000 ms interval means one WIBlackfinSetTrace call every 10 seconds while
          // enabled. Elapsed runs on a thread-pool thread, not the caller's thread.
          widiagnosticEnabledTimer = new System.Timers.Timer(10000);
          this.widiagnosticEnabledTimer.Elapsed += new System.Timers.ElapsedEventHandler(this._WIDiagnosticEnabledTimer_Elapsed);
        }
        this.widiagnosticEnabledTimer.Enabled = this.widiagnosticEnabled;
      }
    }

    /// <summary>
    /// A wrapper over WIDiagnosticLevelCount, which holds the value. The constructor starts it at
    /// 9.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public int WIDiagnosticLevel
    {
      set 
      {
        this.WIDiagnosticLevelCount = value;
      }
      get
      {
        return this.WIDiagnosticLevelCount;
      }
    }

    public int WIDiagnosticLevelCount { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    public bool WILogToFile { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    public string WIStatus { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    public string WIQuality { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    public string WIRSSI { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    public string WIRadioChannel { get; set; }

    /// <summary>
    /// The timer callback sends traces only when this is set; otherwise each tick does nothing.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public IPLibrary WIDiagnosticEnabledIpLibrary { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    public int WIStatusColor { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    public int WIQualityColor { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    public int WIRSSIColor { get; set; }

    [System.Xml.Serialization.XmlIgnore]
    public int WIRadioChannelColor { get; set; }

    /// <summary>
    /// Returns Unknown (-1) while locked, and also before any value is set.
    /// </summary>
    public int Connection1
    {
      get
      {
        if (this.PasswordMatches)
          return this.connection1;

        return Unknown;
      }
      set { this.connection1 = value; }
    }

    public int Connection2
    {
      get
      {
        if (this.PasswordMatches)
          return this.connection2;

        return Unknown;
      }
      set { this.connection2 = value; }
    }

    public int Connection3
    {
      get
      {
        if (this.PasswordMatches)
          return this.connection3;

        return Unknown;
      }
      set { this.connection3 = value; }
    }

    /// <summary>
    /// Unpacks a version byte: the low 5 bits are the whole part and the top 3 bits the tenths. The
    /// range is 0.0 to 31.7.
    /// </summary>
    public static double GetVersionDouble(byte version)
    {
      if (version == 0)
      {
        return 0.0;
      }

      // Example: 0x47 gives a whole part of 0x07 = 7 and tenths of 0x40 >> 5 = 2, so 7.2.
      int front = (version & 0x1F);
      int end = ((version & 0xE0) >> 5);
      return front + (end / 10.0);
    }

    /// <summary>
    /// Compares the ...Real counterpart of one property between this station and oldStation by
    /// their ToString text.
    /// </summary>
    public bool FieldChanged(string fieldName, Station oldStation)
    {
      System.Reflection.PropertyInfo newStationProperty;
      System.Reflection.PropertyInfo oldStationProperty;

      object newValue = null;
      object oldValue = null;
      try
      {
        // Only properties named fieldName + "Real" are compared. A tagged property without such a
        // counterpart yields null and counts as unchanged.
        fieldName += "Real";
        newStationProperty = this.GetType().GetProperty(fieldName);
        oldStationProperty = oldStation.GetType().GetProperty(fieldName);

        if (newStationProperty != null)
          newValue = newStationProperty.GetValue(this, null);
        if (oldStationProperty != null)
          oldValue = oldStationProperty.GetValue(oldStation, null);

        // A difference counts only when both values exist, their text differs, this station is not
        // Querying and its settings have been read. Example: FirstPortReal 5000 against 5001 gives
        // "5000" != "5001", so the result is true.
        if (newStationProperty != null && oldStationProperty != null && newValue != null && oldValue != null && newValue.ToString() != oldValue.ToString() && this.status != StatusE.Querying && this.SettingsRead)
          return true;

        return false;
      }
      catch (Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// The inverse of GetVersionDouble: the integer part goes into the low 5 bits, and the tenths
    /// digit, rounded to absorb floating-point error, goes into the top 3 bits.
    /// </summary>
    public byte VersionDoubleToVersionByte(double version)
    {
      if (version == 0.0)
      {
        return 0;
      }

      int front = (int)version;
      // Example: 7.2 gives 2 << 5 = 64, OR 7 = 71 (0x47). Only tenths 0 to 7 and whole parts up to
      // 31 fit: 7.9 gives 295, which the byte cast turns into 39, and GetVersionDouble reads 39 as
      // 7.1.
      return (byte)(((int)Math.Round((version - (int)version) * 10) << 5) | front);
    }

    protected virtual void OnStatusChanged(StatusChangedEventArgs e)
    {
      // Copying the static event to a local first keeps a handler removed on another thread from
      // becoming null between the check and the call.
      EventHandler<StatusChangedEventArgs> handler = StatusChanged;
      if (handler != null)
      {
        handler(null, e);
      }
    }

    /// <summary>
    /// Formats the first four bytes as dotted decimal, ignoring any extra bytes. It throws for null
    /// or fewer than four bytes.
    /// </summary>
    public static string IPToString(byte[] ip)
    {
      if (ip == null || ip.Length < 4)
      {
        throw new ArgumentNullException("ip", "parameter ip either null of less than four bytes");
      }
      return String.Format("{0}.{1}.{2}.{3}", ip[0], ip[1], ip[2], ip[3]);
    }

    /// <summary>
    /// Returns null for null and four zero bytes for empty text. Otherwise each dotted part becomes
    /// one byte.
    /// </summary>
    public static byte[] StringToIP(string ipString)
    {
      if (ipString == null)
      {
        return null;
      }
      if (ipString == string.Empty)
      {
        return new byte[4];
      }
      byte[] ip = new byte[4];
      // Fewer than four parts leave the rest at 0: "10.1" gives {10,1,0,0}.
      String[] numbers = ipString.Split(new char[] { '.' });
      for (int i = 0; i < numbers.Length; i++)
      {
        try
        {
          // byte.Parse reads decimal, so "256" overflows and "x" fails. Either way the catch
          // stores 0 for that position.
          ip[i] = byte.Parse(numbers[i]);
        }
        catch
        {
          ip[i] = 0;
        }
      }
      return ip;
    }

    /// <summary>
    /// Missing or short input gives the dashed placeholder instead of throwing. Otherwise the bytes
    /// are formatted as six two-digit uppercase hex groups.
    /// </summary>
    public static string MacToString(byte[] mac)
    {
      if (mac == null || mac.Length < 6)
      {
        return "--:--:--:--:--:--";
      }
      return String.Format("{0:X2}:{1:X2}:{2:X2}:{3:X2}:{4:X2}:{5:X2}", mac[0], mac[1], mac[2], mac[3], mac[4], mac[5]);
    }

    /// <summary>
    /// Null stays null. Otherwise each colon part is parsed as hex, and fewer than six parts leave
    /// trailing zeros.
    /// </summary>
    public static byte[] StringToMac(string macString)
    {
      if (macString == null)
      {
        return null;
      }
      byte[] mac = new byte[6];
      String[] numbers = macString.Split(new Char[] { ':' });
      for (int i = 0; i < numbers.Length; i++)
      {
        try
        {
          // Parts are hex: "0A" gives 10, and a part that does not parse stores 0.
          mac[i] = byte.Parse(numbers[i], System.Globalization.NumberStyles.HexNumber);
        }
        catch
        {
          mac[i] = 0;
        }
      }
      return mac;
    }

    /// <summary>
    /// Hashes user name and password and keeps the last six bytes of the 16-byte MD5 digest, which
    /// are bytes 10 to 15.
    /// </summary>
    private byte[] GetLogonHashMac()
    {
      byte[] logonHashCode = new byte[6];
      // Encoding.ASCII replaces characters outside ASCII with '?', so names or passwords that
      // differ only in such characters hash the same.
      byte[] hash = System.Security.Cryptography.MD5.Create().ComputeHash(System.Text.Encoding.ASCII.GetBytes(this.logonUserName + this.logonPassword));
      logonHashCode[0] = hash[hash.Length - 6];
      logonHashCode[1] = hash[hash.Length - 5];
      logonHashCode[2] = hash[hash.Length - 4];
      logonHashCode[3] = hash[hash.Length - 3];
      logonHashCode[4] = hash[hash.Length - 2];
      logonHashCode[5] = hash[hash.Length - 1];
      return logonHashCode;
    }

    /// <summary>
    /// Runs on each timer tick and sends the current trace level for this station through the
    /// attached library, if one is set.
    /// </summary>
    private void _WIDiagnosticEnabledTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
    {
      if (this.WIDiagnosticEnabledIpLibrary != null)
      {
        this.WIDiagnosticEnabledIpLibrary.WIBlackfinSetTrace(this, this.WIDiagnosticLevel);
      }
    }
  }
}
