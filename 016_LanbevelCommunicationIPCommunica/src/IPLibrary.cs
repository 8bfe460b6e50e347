using System;
using log4net;
using System.Windows.Forms;
using System.Net;
using System.Collections;
using System.Resources;
using System.ComponentModel;
using System.Reflection;
using System.Data;
using System.Drawing;
using System.Threading;
using Lanbevel.Utils.Functions;
// using Lanbevel.Common.Util; (namespace of another version, none of its types is used)
// using Lanbevel.Common.Variables; (namespace of another version, none of its types is used)
using Lanbevel.Common;
// using Lanbevel.Common.Converter; (namespace of another version, none of its types is used)
// using Lanbevel.Common.Models; (namespace of another version, none of its types is used)
using Lanbevel.Communication.WinPcap;

using Microsoft.Win32;
using System.Net.Sockets;
using System.Management;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Text;
using System.Linq;

namespace Lanbevel.Communication.IPCommunication
{
  /// <summary>
  /// Der IPLibrary Zentrale Datenlogger
  /// </summary>
  [Serializable]
public class IPLibrary
  {
    /// <summary>
    /// Event Delegate
    /// </summary>
    public delegate void NewDataPacketDelegate (Object sender, NewDataPacketEventArgs e);
    public delegate void NewStationEventHandler (NewStationEventArgs e);
    public delegate void AllStationsReadDelegate (Object sender, AllStationsReadEventArgs e);
    public delegate void RemoteStationWritingFinishedDelegate (Object sender, EventArgs e);
    public delegate void RefreshDataGridDelegate (Object sender, RefreshDataGridEventArgs e);
    /// <summary>
    /// Receives the module id, the little-endian address and the payload of a DECT EEPROM reply;
    /// DectReadEEPROM stores one such callback and HandleDectEEPROMReplyMessage invokes it.
    /// </summary>
    public delegate void CallbackEEPROM_ReadData (int module_id, int addr, byte[] data);
    /// <summary>
    /// Receives the address byte and the fixed 64-byte payload of a lookup-table read reply;
    /// ReadLookupTable stores it and DownloadAriEpeiReplyMessage invokes it.
    /// </summary>
    public delegate void CallbackARIEPEI_ReadData (int adr, byte[] data);
    /// <summary>
    /// Used by FoundMacEvent, which RaiseFoundMac fires when an ARP frame arrives from the address
    /// asked for by QueryMacFromIP.
    /// </summary>
    public delegate void FoundMacEventHandler (NewDataPacketEventArgs e);

    /// <summary>
    /// Log4NetLogger
    /// </summary>
    static readonly ILog log = LogManager.GetLogger (System.Reflection.MethodBase.GetCurrentMethod ().DeclaringType);
    /// <summary>
    /// This value of 100 serves several roles: the array size in FillAdapterFriendlyNames, the
    /// multicast time-to-live of the UDP socket, and the millisecond pause between repeated
    /// broadcasts and between polls in QuerySettingsMethode.
    /// </summary>
    private const int MAXCONNECTIONS = 100;
    /// <summary>
    /// IPv4 address of the pending QueryMacFromIP request. The receive callback compares it with
    /// the ARP sender protocol address and resets it to a fresh zero array after a match; a failed
    /// send resets it too.
    /// </summary>
    private byte[] queriedIP = EmptyIP;
    /// <summary>
    /// In remote mode WriteSettings waits up to this many milliseconds per attempt for a station to
    /// leave programming, for at most DEVICE_PROGRAMMING_RETRIES attempts, so 45 seconds in all.
    /// </summary>
    private const int DEVICE_PROGRAMMING_WAIT_TIME = 15000;
    private const int DEVICE_PROGRAMMING_RETRIES = 3;
    /// <summary>
    /// Polling interval and count for waiting on a WriteSettingsThread to finish, 10 × 500 ms = 5
    /// s. Both values are also reused elsewhere as plain numbers, e.g. 500 ms reply timeouts and
    /// the 10 subtracted in GetReaderMessageData.
    /// </summary>
    private const int THREAD_END_WAIT_TIME = 500;
    private const int THREAD_END_RETRIES = 10;

    /// <summary>
    /// Static, so one setting governs every IPLibrary instance. The broadcast methods force it to
    /// true. When it is false, SendPacket goes over the UDP socket and GetStation no longer uses
    /// the packet's addresses.
    /// </summary>
    private static bool sendRawEther = true;
    /// <summary>
    /// Static, and read only in the ARP branch of Pcap_OnReceivePacket, where it decides whether
    /// frames from unlisted source prefixes are dropped.
    /// </summary>
    private static bool onlyLanbevelMac = false;
    /// <summary>
    /// Static gate for the batch of info, version, firmware-type and redundancy queries in
    /// QuerySettingsDo; the runtime-info, SNMP and IP-settings queries are sent regardless of it.
    /// </summary>
    private static bool queryadditionaldataenabled = true;

    /// <summary>
    /// Set by SetUdpClient with the zero-stripped server text and the port.
    /// </summary>
    static UdpClient udpClient;
    /// <summary>
    /// Single static UDP socket shared by all instances. Each SetUdpSocket or SetUdpSocketInternal
    /// call replaces it, and SendPacket writes to it whenever SendRawEther is false, so it must be
    /// connected before such a send.
    /// </summary>
    private static Socket socket;

    /// <summary>
    /// Maps adapter subkey names (GUIDs) read from the registry to their connection names;
    /// FindAllDevs looks devices up by NameGuid here. The dictionary is static and only ever added
    /// to.
    /// </summary>
    private static Dictionary<string, string> adapterfriendlynames = new Dictionary<string, string> ();
    /// <summary>
    /// One row of the IPEI lookup table, as read by WIReadLookupTable and written by
    /// WIWriteLookupTable; the constructor starts every entry enabled with a six-byte IpeiNr.
    /// </summary>
    public class IpeiEntry
    {
      public IpeiEntry ()
      {
        Enabled = true;
        IpeiNr = new byte[6];
      }
      public bool Enabled { get; set; }
      public byte Mode { get; set; }
      public Byte[] IpeiNr { get; set; }
      /// <summary>
      /// Formats the six bytes as upper-case hex pairs joined by colons, e.g. {0x01, 0xAB, 0, 0, 0,
      /// 0x0F} gives "01:AB:00:00:00:0F". A null or short IpeiNr throws inside and yields the
      /// all-zero text instead.
      /// </summary>
      public string IpeiNrString
      {
        get
        {
          try
          {
            string result = "";
            for (int i = 0; i < 6; i++)
              result += IpeiNr[i].ToString ("X2") + ":";
            return result.TrimEnd (new char[] { ':' });
          }
          catch { return "00:00:00:00:00:00"; }
        }
        // Accepts text containing six colon-separated hex pairs and parses the first six split
        // fields; any field TryParse rejects becomes 0. Text without such a pattern leaves IpeiNr
        // as it was, and an exception resets it to six zeros.
        set
        {
          try
          {
            if (System.Text.RegularExpressions.Regex.IsMatch (value,
              "[0-9a-fA-F][0-9a-fA-F]:[0-9a-fA-F][0-9a-fA-F]:[0-9a-fA-F][0-9a-fA-F]:[0-9a-fA-F][0-9a-fA-F]:[0-9a-fA-F][0-9a-fA-F]:[0-9a-fA-F][0-9a-fA-F]"))
            {
              byte[] macAddress = new byte[6];
              String[] arrayString = value.Split (new char[] { ':' });
              for (int i = 0; i < 6; i++)
                byte.TryParse (arrayString[i], System.Globalization.NumberStyles.HexNumber, null, out macAddress[i]);
              IpeiNr = macAddress;
            }
          }
          catch { IpeiNr = new byte[6]; }
        }
      }
    }

    /// <summary>
    /// Bundles the inputs for RequestPacketThread into the single object a ParameterizedThreadStart
    /// accepts. PacketIn holds the request that is sent; PacketOut receives the matched reply, or
    /// stays null on timeout.
    /// </summary>
    public class RequestPacketParams
    {
      public Station Station { get; set; }
      public IPPackets.MessageType MessageType { get; set; }
      public IPPackets.InfoType InfoType { get; set; }
      public byte[] PacketIn { get; set; }
      public byte[] PacketOut { get; set; }
      public int Timeout { get; set; }
    }
    /// <summary>
    /// Field initializers leave useMacAndIpForIdentification true, so station keys become "MAC,IP".
    /// QueryRuntimeInfoEnabled is static, so constructing any instance turns runtime-info queries
    /// back on for all instances.
    /// </summary>
    public IPLibrary ()
    {
      Init ();
      QueryRuntimeInfoEnabled = true;
      MyIP = EmptyIP;
    }

    /// <summary>
    /// Passing false makes GetStationKey produce bare MAC keys. Unlike the parameterless
    /// constructor, this one leaves MyIP null until the caller assigns it.
    /// </summary>
    public IPLibrary (bool useMacAndIPForIdentification)
    {
      this.useMacAndIpForIdentification = useMacAndIPForIdentification;
      QueryRuntimeInfoEnabled = true;
      Init ();
    }

    #region Events

    public event NewStationEventHandler NewStationEvent;
    public event NewDataPacketDelegate NewDataPacketEvent;
    public event AllStationsReadDelegate AllStationsReadEvent;
    public event RemoteStationWritingFinishedDelegate RemoteStationWritingFinishedEvent;
    public event RefreshDataGridDelegate RefreshDataGridEvent;
    public event EventHandler<ReaderMessageEventArgs> ReaderMessage;
    /// <summary>
    /// These events are static, so every instance's replies reach every subscriber. OnDownloadReply
    /// and OnAnyReply raise them with a null sender, so handlers identify the source through the
    /// Station in the event arguments.
    /// </summary>
    public static event EventHandler<DownloadReplyEventArgs> DownloadReply;
    public static event EventHandler<AnyReplyEventArgs> AnyReply;
    public event FoundMacEventHandler FoundMacEvent;

    #endregion Events

    #region Properties
    /// <summary>
    /// Returns a new zero array on every call, which lets GetIPAddress and GetSubnetMask fill the
    /// result in place without altering a shared value.
    /// </summary>
    public static byte[] EmptyIP { get { return new byte[4]; } }
    public static bool SendRawEther
    {
      get { return IPLibrary.sendRawEther; }
      set { IPLibrary.sendRawEther = value; }
    }

    public static bool OnlyLanbevelMac
    {
      get { return IPLibrary.onlyLanbevelMac; }
      set { IPLibrary.onlyLanbevelMac = value; }
    }
    /// <summary>
    /// Static, and read by QuerySettingsDo to decide whether the runtime-info request is sent; both
    /// constructors set it to true.
    /// </summary>
    public static bool QueryRuntimeInfoEnabled { get; set; }
    public dotnetWinpCap Pcap { get; set; }
    public byte[] MyMac { get; set; }
    public byte[] MyIP { get; set; }
    public CallbackBfinTraceDelegate CallbackBfinTrace { get; set; }
    /// <summary>
    /// Keyed by GetStationKey text, either "MAC" or "MAC,IP", or by the placeholder key while a
    /// single plugged-in station is still being identified.
    /// </summary>
    public Dictionary<string, Station> StationList { get; set; }
    /// <summary>
    /// Handed to every station created from an ARP frame, and rekeyed together with StationList
    /// when the placeholder station gets its real MAC.
    /// </summary>
    public Dictionary<string, Station> StationListOld { get; set; }
    /// <summary>
    /// Station_StatusChanged recomputes these three flags from all station statuses;
    /// HandleSystemReadReply also recomputes AtLeastOneWriteSettingsRunning.
    /// </summary>
    public bool AtLeastOneWriteSettingsRunning { get; set; }
    public bool AtLeastOneDownloadRunning { get; set; }
    public bool AtLeastOneQuerySettingsRunning { get; set; }
    /// <summary>
    /// QueryStationsMethode sets this after the broadcast attempt, whether or not the frame was
    /// sent; QuerySettingsMethode clears it.
    /// </summary>
    public bool BroadcastSent { get; set; }
    /// <summary>
    /// Set by QuerySettings from its quietMode argument. While it is true, the receive callback
    /// adds no new stations from ARP frames.
    /// </summary>
    public bool IsQueryingRemoteStations { get; set; }
    #endregion Properties

    #region Device Information (Friendlyname, MAC, IP)
    /// <summary>
    /// Returns the capture library's device list, enriched with friendly names, addresses and MACs
    /// taken from WMI or, without WMI, from System.Net.NetworkInformation. Entries that are not
    /// Device objects are dropped.
    /// </summary>
    public static List<Device> FindAllDevs ()
    {
      // fill dictionary "adapterfriendlynames" first
      try
      {
        FillAdapterFriendlyNames ();
      }
      catch { }

      // Errors from the friendly-name fill are swallowed above, but exceptions from this call or
      // from the address lookups below reach the caller.
      ArrayList deviceListPcap = dotnetWinpCap.FindAllDevs ();
      List<Device> deviceListOut = new List<Device> ();

      for (int i = 0; i < deviceListPcap.Count; i++)
      {
        Device device = deviceListPcap[i] as Device;
        if (device != null)
        {
          // Trim has to be used, because some adapter descriptions have a length over 126 characters
          // and end with a control character
          device.Description = device.Description.Trim ();
          // The lookup uses the device's GUID, which matches the adapter subkey names
          // FillAdapterFriendlyNames stored; devices without an entry keep their current
          // FriendlyName.
          if (adapterfriendlynames.ContainsKey (device.NameGuid))
            device.FriendlyName = adapterfriendlynames[device.NameGuid];

          // if ip-address not available (no packet was received) then query the ip-address
          if (string.IsNullOrEmpty (device.Address) || device.Address == "0.0.0.0")
            device.Address = GetIPAddressString (device.NameGuid);

          // if mac-address not available then query the mac-address
          if (device.MacAddress == null ||
              (device.MacAddress[0] == 0 && device.MacAddress[1] == 0 && device.MacAddress[2] == 0 &&
               device.MacAddress[3] == 0 && device.MacAddress[4] == 0 && device.MacAddress[5] == 0))
            device.MacAddress = GetMacAddress (device.NameGuid);

          // Each device is added even when the lookups found nothing: Address may then be null,
          // and GetMacAddress supplies six zero bytes.
          deviceListOut.Add (device);
        }
      }

      return deviceListOut;
    }

    /// <summary>
    /// Parses the colon-separated text from GetMacAddressString, two hex digits per octet, so "0A"
    /// becomes 10. No text gives six zero bytes, while malformed text makes byte.Parse throw.
    /// </summary>
    public static byte[] GetMacAddress (string deviceName)
    {
      string macText = GetMacAddressString (deviceName);
      if (!string.IsNullOrEmpty (macText))
      {
        string[] octets = macText.Split (':');
        byte[] mac = new byte[6];
        for (int i = 0; i < 6; i++)
          mac[i] = byte.Parse (octets[i], System.Globalization.NumberStyles.HexNumber);
        return mac;
      }
      else
        return new byte[6];
    }

    /// <summary>
    /// Takes the first WMI network adapter configuration whose SettingID equals deviceName and that
    /// reports a MAC; returns null when none does.
    /// </summary>
    public static string GetMacAddressString (string deviceName)
    {
      try
      {
        ManagementClass oMClass = new ManagementClass ("Win32_NetworkAdapterConfiguration");
        foreach (ManagementObject oMObject in oMClass.GetInstances ())
          if (oMObject["SettingID"] != null &&
              oMObject["SettingID"].ToString () == deviceName &&
              oMObject["MacAddress"] != null)
            return oMObject["MacAddress"].ToString ();
        return null;
      }
      catch (Exception e)
      {
        // no WMI (Mono): the same value through System.Net.NetworkInformation
        if (e is NotImplementedException)
        {
          // Without WMI, the same upper-case colon-separated form is rebuilt from the interface
          // whose Id equals deviceName, so GetMacAddress can parse either source.
          byte[] mac = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces ().Where (n => n.Id == deviceName)
            .Select (n => n.GetPhysicalAddress ().GetAddressBytes ()).FirstOrDefault ();
          return mac == null ? null : string.Join (":", mac.Select (b => b.ToString ("X2")));
        }
        // Any other failure surfaces as System.Data.EvaluateException carrying the original
        // message.
        throw new EvaluateException ("#EX# cannot determine Mac-Address (" + e.Message + ")");
      }
    }

    /// <summary>
    /// Splits the dotted text from GetIPAddressString into four bytes, parsing each group as
    /// decimal, so "010" becomes 10. No text yields four zero bytes.
    /// </summary>
    public static byte[] GetIPAddress (string deviceName)
    {
      string ipText = GetIPAddressString (deviceName);
      if (!string.IsNullOrEmpty (ipText))
      {
        string[] octets = ipText.Split ('.');
        byte[] ip = EmptyIP;
        for (int i = 0; i < 4; i++)
          ip[i] = byte.Parse (octets[i]);
        return ip;
      }
      else
        return EmptyIP;
    }

    public static string GetIPAddressString (string deviceName)
    {
      try
      {
        ManagementClass oMClass = new ManagementClass ("Win32_NetworkAdapterConfiguration");
        foreach (ManagementObject oMObject in oMClass.GetInstances ())
          if (oMObject["SettingID"] != null &&
              oMObject["SettingID"].ToString () == deviceName &&
              oMObject["IpAddress"] != null)
            return ((string[])oMObject["IpAddress"])[0].ToString ();
        return null;
      }
      catch (Exception e)
      {
        if (e is NotImplementedException)
          return GetIPv4Address (deviceName)?.Address.ToString ();
        throw new EvaluateException ("#EX# cannot determine IP-Address (" + e.Message + ")");
      }
    }

    /// <summary>
    /// Same parsing as GetIPAddress, applied to the first subnet entry that GetSubnetMaskString
    /// returns.
    /// </summary>
    public static byte[] GetSubnetMask (string deviceName)
    {
      String ipAddressAndSubnetMask = GetSubnetMaskString (deviceName);
      if (!string.IsNullOrEmpty (ipAddressAndSubnetMask))
      {
        string[] octets = ipAddressAndSubnetMask.Split ('.');
        byte[] mask = EmptyIP;
        for (int i = 0; i < 4; i++)
          mask[i] = byte.Parse (octets[i]);
        return mask;
      }
      else
        return EmptyIP;
    }

    /// <summary>
    /// Mirrors GetIPAddressString but reads the IPSubnet array. Where WMI is unavailable, it falls
    /// back to the IPv4 mask of the first IPv4 unicast address.
    /// </summary>
    public static string GetSubnetMaskString (string deviceName)
    {
      try
      {
        ManagementClass oMClass = new ManagementClass ("Win32_NetworkAdapterConfiguration");
        foreach (ManagementObject oMObject in oMClass.GetInstances ())
          if (oMObject["SettingID"] != null &&
              oMObject["SettingID"].ToString () == deviceName &&
              oMObject["IPSubnet"] != null)
            return ((string[])oMObject["IPSubnet"])[0].ToString ();
        return null;
      }
      catch (Exception e)
      {
        if (e is NotImplementedException)
          return GetIPv4Address (deviceName)?.IPv4Mask.ToString ();
        throw new EvaluateException ("#EX# cannot determine SubnetMask (" + e.Message + ")");
      }
    }

    /// <summary>
    /// Where WMI is missing (Mono): the first IPv4 address of the network interface whose id is
    /// deviceName (the capture device name there), or null.
    /// </summary>
    static System.Net.NetworkInformation.UnicastIPAddressInformation GetIPv4Address (string deviceName)
    {
      // SelectMany flattens the unicast addresses of every matching interface, and the first
      // InterNetwork entry wins, so IPv6 addresses are skipped.
      return System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces ().Where (n => n.Id == deviceName)
        .SelectMany (n => n.GetIPProperties ().UnicastAddresses)
        .FirstOrDefault (a => a.Address.AddressFamily == AddressFamily.InterNetwork);
    }
    #endregion Device Information (Friendlyname, MAC, IP)

    #region querying
    /// <summary>
    /// Fires a burst of unacknowledged requests at one station and returns without waiting. Replies
    /// arrive later through Pcap_OnReceivePacket, where the IP-settings reply sets SettingsRead.
    /// Errors are logged, never thrown. QuerySettingsMethode and WIWriteLookupTable poll the
    /// station afterwards for the results.
    /// </summary>
    public static void QuerySettingsDo (dotnetWinpCap pcap, Station station, byte[] myMac, byte[] myIP)
    {
      if (station == null)
      {
        log.Error ("Method.QuerySettingsDo: station == null!");
        return;
      }

      try
      {
        // A station in Programming, Success, Failed or Aborted keeps its status, so a query issued
        // during or after writing does not disturb the outcome that HandleSystemReadReply and
        // WriteSettings depend on.
        if (station.Status != Station.StatusE.Programming &&
            station.Status != Station.StatusE.Success &&
            station.Status != Station.StatusE.Failed &&
            station.Status != Station.StatusE.Aborted)
          station.Status = Station.StatusE.Querying;

        // (2013-03-12): Validates, if UDP-Socket is connected to the correct address
        if (string.IsNullOrEmpty (station.InternalCommunicationIpAddress) == false &&
            string.Compare (station.InternalCommunicationIpAddress, station.IPAddressReal) != 0)
        {
          // The stored internal address is cleared before the shared socket is rebound to
          // IPAddressReal, so the next call sees no mismatch and does not rebind again.
          station.InternalCommunicationIpAddress = null;
          SetUdpSocketInternal (station.IPAddressReal, station.InternalCommunicationPort);
        }

        // runtime info (read runtime info)
        if (QueryRuntimeInfoEnabled)
        {
          // Every request below carries this host's MAC and IP as source and the station's MAC and
          // current IPAddressReal as destination; SendRawEther decides which packet form IPPackets
          // builds.
          byte[] runtimeInfoPacket = IPPackets.BuildQueryRuntimeInfoPacket (myMac,
                                                                            Station.StringToMac (station.MacAddress),
                                                                            myIP,
                                                                            Station.StringToIP (station.IPAddressReal),
                                                                            IPPackets.RuntimeInfoType.All,
                                                                            SendRawEther);
          // Send results are not checked here, so a lost request only shows up as a reply that
          // never arrives.
          SendPacket (pcap, runtimeInfoPacket, "runtime info");
        }
        // Each request in this block is answered separately: info replies go to
        // HandleInfoReadReply by info type, and the version, firmware-type and redundancy replies
        // go to their own handlers.
        if (queryadditionaldataenabled)
        {
          // description (read parameter 32)
          byte[] descrPacket = IPPackets.BuildQueryInfoPacket (myMac, Station.StringToMac (station.MacAddress),
            myIP, Station.StringToIP (station.IPAddressReal), IPPackets.InfoType.Description, SendRawEther);
          SendPacket (pcap, descrPacket, "description");

          // call number (read parameter 11)
          byte[] callPacket = IPPackets.BuildQueryInfoPacket (myMac, Station.StringToMac (station.MacAddress),
            myIP, Station.StringToIP (station.IPAddressReal), IPPackets.InfoType.CallNr, SendRawEther);
          SendPacket (pcap, callPacket, "callnr");

          // password (read parameter 33)
          byte[] pwdPacket = IPPackets.BuildQueryInfoPacket (myMac, Station.StringToMac (station.MacAddress),
            myIP, Station.StringToIP (station.IPAddressReal), IPPackets.InfoType.Password, SendRawEther);
          SendPacket (pcap, pwdPacket, "password");

          // color (read parameter 65)
          byte[] clrPacket = IPPackets.BuildQueryInfoPacket (myMac, Station.StringToMac (station.MacAddress),
            myIP, Station.StringToIP (station.IPAddressReal), IPPackets.InfoType.Color, SendRawEther);
          SendPacket (pcap, clrPacket, "color");

          // ET901-only block
          // hostname (read parameter 70)
          byte[] hostnamePacket = IPPackets.BuildQueryInfoPacket (myMac, Station.StringToMac (station.MacAddress),
            myIP, Station.StringToIP (station.IPAddressReal), IPPackets.InfoType.HostName, SendRawEther);
          SendPacket (pcap, hostnamePacket, "hostname");

          // credentials (read parameter 64)
          byte[] credPacket = IPPackets.BuildQueryInfoPacket (myMac, Station.StringToMac (station.MacAddress),
            myIP, Station.StringToIP (station.IPAddressReal), IPPackets.InfoType.Credentials, SendRawEther);
          SendPacket (pcap, credPacket, "credentials");

          // RFPI (read parameter 64 - only ET901!)
          byte[] rfpiPacket = IPPackets.BuildQueryInfoPacket (myMac, Station.StringToMac (station.MacAddress),
            myIP, Station.StringToIP (station.IPAddressReal), IPPackets.InfoType.RFPI, SendRawEther);
          SendPacket (pcap, rfpiPacket, "RFPI");

          // IP tunnel (intercom servers)
          byte[] tunnelPacket = IPPackets.BuildQueryInfoPacket (myMac, Station.StringToMac (station.MacAddress),
            myIP, Station.StringToIP (station.IPAddressReal), IPPackets.InfoType.TunnelIP, SendRawEther);
          SendPacket (pcap, tunnelPacket, "tunnel IP");

          // query software version (Verison string)
          byte[] svPacket = IPPackets.BuildQuery (myMac, Station.StringToMac (station.MacAddress),
                               myIP, Station.StringToIP (station.IPAddressReal),
                               IPPackets.MessageType.LongSoftwareVersion,
                               IPPackets.MessageSubtype.Default,
                               SendRawEther);
          SendPacket (pcap, svPacket, "query software version");

          byte[] ftsPacket = IPPackets.BuildQuery (myMac, Station.StringToMac (station.MacAddress),
                               myIP, Station.StringToIP (station.IPAddressReal),
                               IPPackets.MessageType.FirmwareTypeName,
                               IPPackets.MessageSubtype.Default,
                               SendRawEther);
          SendPacket (pcap, ftsPacket, "query firmware type");

          // query Redundanstate
          byte[] queryRedundancyStatePacket = IPPackets.BuildQuery (myMac, Station.StringToMac (station.MacAddress),
                               myIP, Station.StringToIP (station.IPAddressReal),
                               IPPackets.MessageType.RedundancyState,
                               IPPackets.MessageSubtype.Default,
                               SendRawEther);
          SendPacket (pcap, queryRedundancyStatePacket, "query redundancy state");
        }

        // some wait to get the causal order correct
        System.Threading.Thread.Sleep (THREAD_END_RETRIES);

        // snmp settings (read snmp)
        log.Debug (string.Format ("---querying SNMP {0}---", station.IPAddressReal));
        // The SNMP block query goes out before the IP-settings query. HandleSystemReadReply
        // applies SNMP values only while the station is Querying, and the IP-settings reply sets
        // Ready, so this order gives the SNMP reply a chance to land first.
        byte[] query2Packet = IPPackets.BuildQuerySettings2UdpPacket (myMac, Station.StringToMac (station.MacAddress),
                                                                      myIP, Station.StringToIP (station.IPAddressReal), SendRawEther);
        SendPacket (pcap, query2Packet, "query snmp");

        // A 30 ms gap before the IP-settings query, whose reply completes the station's query by
        // setting SettingsRead.
        System.Threading.Thread.Sleep (30);

        // ip settings (read port-settings)
        log.Debug (string.Format ("---querying IP {0}---", station.IPAddressReal));
        byte[] queryPacket = IPPackets.BuildQuerySettingsUdpPacket (myMac, Station.StringToMac (station.MacAddress),
                                                                    myIP, Station.StringToIP (station.IPAddressReal), SendRawEther);
        SendPacket (pcap, queryPacket, "query ip");
      }
      catch (Exception e)
      {
        log.Error (string.Format ("#EX# in QuerySettingsDo: {0}", e.ToString ()));
      }
    }
    #endregion querying

    #region Public Methodes
    /// <summary>
    /// Returns false only when the raw send fails. The UDP path reports true once Send returns and
    /// needs the shared socket to have been connected by SetUdpSocket first.
    /// </summary>
    public static bool SendPacket (dotnetWinpCap pcap, byte[] packet, string info)
    {
      if (SendRawEther)
      {
        if (pcap.SendPacket (packet, info) == false)
        {
          log.Error ("#ER# Send unsuccessful");
          return false;
        }
      }
      else
      {
        // The first eight bytes of the built packet are dropped and the rest goes out as one UDP
        // datagram, e.g. a 60-byte packet becomes a 52-byte payload; a packet shorter than eight
        // bytes makes the array size negative and throws.
        byte[] sendArray = new byte[packet.Length - 8];
        Array.Copy (packet, 8, sendArray, 0, packet.Length - 8);
        socket.Send (sendArray);
      }
      return true;
    }

    public void SetUdpClient (string server, int port)
    {
      System.Net.NetworkInformation.NetworkInterface[] interfaces = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces ();
      Console.WriteLine ("Count Network adapter: {0}", interfaces.Length);
      // The regex removes leading zeros from each dotted group while keeping a lone zero, so the
      // groups "010", "001" and "000" become "10", "1" and "0"; TrimStart then removes any leading
      // dots. The interface count is only written to the console.
      udpClient = new UdpClient (Regex.Replace (server, @"\b0+\B", string.Empty).TrimStart (new char[] { '.' }), port);
    }

    /// <summary>
    /// Same setup as SetUdpSocket, but failures are logged instead of thrown. The static socket is
    /// replaced before Connect, so after a failure it may be left unconnected.
    /// </summary>
    private static void SetUdpSocketInternal (string server, int port)
    {
      try
      {
        // Normalised the same way as in SetUdpClient, so zero-padded groups still parse as decimal
        // octets.
        IPAddress serverAddr = IPAddress.Parse (Regex.Replace (server, @"\b0+\B", string.Empty).TrimStart (new char[] { '.' }));
        int multicastTimeToLive = MAXCONNECTIONS;
        socket = new Socket (SocketType.Dgram, ProtocolType.Udp);
        // Sets the multicast time-to-live to MAXCONNECTIONS, i.e. 100 hops; the option affects
        // only multicast sends.
        socket.SetSocketOption (SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, multicastTimeToLive);
        // IPAddress.Address is the IPv4-only numeric form, so an IPv6 server string throws at this
        // point.
        IPEndPoint ipep = new IPEndPoint (serverAddr.Address, port);
        socket.Connect (ipep);
      }
      catch (System.Exception ex)
      {
        log.Error ("Exception in IPLibrary.SetUdpSocketInternal: ", ex);
      }
    }


    /// <summary>
    /// Replaces the shared static socket and connects it, so later SendPacket calls in UDP mode go
    /// to this server and port. Parse and connect errors propagate; when the method returns, it
    /// returns true.
    /// </summary>
    public bool SetUdpSocket (string server, int port)
    {
      IPAddress serverAddr = IPAddress.Parse (Regex.Replace (server, @"\b0+\B", string.Empty).TrimStart (new char[] { '.' }));
      int multicastTimeToLive = MAXCONNECTIONS;
      socket = new Socket (SocketType.Dgram, ProtocolType.Udp);
      socket.SetSocketOption (SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, multicastTimeToLive);
      IPEndPoint ipep = new IPEndPoint (serverAddr.Address, port);
      socket.Connect (ipep);
      return true;
    }

    /// <summary>
    /// Creates fresh station dictionaries and clears the running flags; both constructors call it.
    /// Station.StatusChanged is static, so this instance's handler runs on a status change of any
    /// station and recounts its own StationList.
    /// </summary>
    public void Init ()
    {
      StationListOld = new Dictionary<string, Station> ();
      StationList = new Dictionary<string, Station> ();
      Station.StatusChanged += new EventHandler<StatusChangedEventArgs> (Station_StatusChanged);

      AtLeastOneWriteSettingsRunning = false;
      AtLeastOneDownloadRunning = false;
      AtLeastOneQuerySettingsRunning = false;
      BroadcastSent = false;
    }

    /// <summary>
    /// Closes any previous adapter, then opens source with a new capture wrapper. The result is
    /// false if Open fails or throws. Listening and the receive callback are started separately by
    /// ChangeAdapter.
    /// </summary>
    public bool Open (string source)
    {
      Close ();
      Pcap = new dotnetWinpCap ();
      bool ret = false;
      try
      {
        ret = Pcap.Open (source, 65535, 1, 0);
      }
      catch (Exception ex)
      {
        log.Error ("Exception calling pcap.Open.", ex);
      }
      return ret;
    }

    public void Close ()
    {
      if (Pcap != null)
      {
        // StopListen runs before Close, so the capture loop ends before its handle goes away.
        if (Pcap.IsOpen)
        {
          // (2013-02-12): Fixed bug which closes the pcap.Stoplisten() causes an error.
          Pcap.StopListen ();
          Pcap.Close ();
        }
        Pcap = null;
      }
      // With MyMac null, Pcap_OnReceivePacket ignores every frame and the broadcast builders would
      // throw until the caller sets it again.
      MyMac = null;
      MyIP = EmptyIP;
    }

    /// <summary>
    /// Walks StationList in dictionary order and returns true on the first IPAddressReal already
    /// seen. WI_CO stations are checked but not remembered: a WI_CO station clashes with an earlier
    /// non-WI_CO one, while two WI_CO stations sharing an address do not count.
    /// </summary>
    public bool ExistsDuplicateIp ()
    {
      ArrayList ips = new ArrayList ();
      foreach (KeyValuePair<string, Station> pair in StationList)
      {
        Station station = pair.Value;
        Console.WriteLine (string.Format ("MAC: {0} / IP: {1}", station.MacAddress, station.IPAddress));
        if (ips.Contains (station.IPAddressReal))
          return true;
        if (station.CardType != IPPackets.CardType.WI_CO)
          ips.Add (station.IPAddressReal);
      }
      return false;
    }

    /// <summary>
    /// Returns at once. A successful ARP send sets queriedIP, and the answering MAC is reported
    /// later through FoundMacEvent from the receive callback.
    /// </summary>
    public void QueryMacFromIP (byte[] queryIP)
    {
      Thread thread = new Thread (new ParameterizedThreadStart (QueryMacFromIPMethode));
      thread.Name = "QueryMacFromIPThread";
      thread.IsBackground = true;
      thread.Start (queryIP);
    }

    public void QueryStations (Int32 startValue, Int32 incrementValue)
    {
      QueryStations (startValue, incrementValue, null);
    }

    /// <summary>
    /// StationList is emptied before the broadcast thread starts, so stations found afterwards come
    /// only from ARP frames received from then on; a null altDestinationIP means the broadcast
    /// target 255.255.255.255.
    /// </summary>
    public void QueryStations (Int32 startValue, Int32 incrementValue, byte[] altDestinationIP)
    {
      if (StationList != null)
        StationList.Clear ();

      Misc.SetPlaceholderValues (startValue, incrementValue, 0);

      Thread thread = new Thread (new ParameterizedThreadStart (QueryStationsMethode));
      thread.Name = "QueryStationsThread";
      thread.IsBackground = true;
      thread.Start (altDestinationIP);
    }

    public void QuerySettings ()
    {
      QuerySettings (false);
    }

    /// <summary>
    /// quietMode is stored in IsQueryingRemoteStations before the thread starts, so station
    /// discovery from ARP frames stops at once. In quiet mode the thread also shortens its start
    /// delay and suppresses the timeout message box.
    /// </summary>
    public void QuerySettings (bool quietMode)
    {
      IsQueryingRemoteStations = quietMode;
      Thread thread = new Thread (new ParameterizedThreadStart (QuerySettingsMethode));
      thread.Name = "QuerySettingsThread";
      thread.IsBackground = true;
      thread.Start (quietMode);
    }

    /// <summary>
    /// Blocks the caller while it asks the station, addressed at IPAddressOld, for its stored
    /// password; afterwards it sets PasswordOk or WrongPassword from station.PasswordMatches.
    /// </summary>
    public void VerifyPassword (Station station)
    {
      if (station == null)
        return;
      station.Status = Station.StatusE.VerifyPassword;
      byte[] packetOut = IPPackets.BuildQueryInfoPacket (MyMac,
                                                         Station.StringToMac (station.MacAddress),
                                                         MyIP,
                                                         Station.StringToIP (station.IPAddressOld),
                                                         IPPackets.InfoType.Password, SendRawEther);

      byte[] packetIn = null;
      // Up to three attempts with a 1 s timeout each, so this waits at most about 3 s before the
      // fallback below.
      for (int i = 0; packetIn == null && i < 3; i++)
        packetIn = RequestPacket (station, IPPackets.MessageType.InfoReadReply, IPPackets.InfoType.Password, packetOut, 1000);
      if (packetIn == null)
      {
        log.Error ("#ER# no reply within timeout...");

        // Some ET930 returns a wrong reply package with the InfoType CREDENTIALS and no password.
        // Because of this issue the settings cannot be written to this station. On this takes the station 
        // the setting "station.PasswordMatches" to "TRUE". So in this case the password is set to a value 
        // which this station cannot accept into "station.StoredPassword".
        packetIn = RequestPacket(station, IPPackets.MessageType.RuntimeInfoRead, IPPackets.InfoType.Free, packetOut, 1000);
        // The fallback request is keyed by RuntimeInfoRead and InfoType.Free; a reply to it copies
        // Password into StoredPassword.
        if (packetIn == null)
        {
          station.StoredPassword = "$%&#";
        }
        else
        {
          station.StoredPassword = station.Password;
        }
      }
      else
      {
        // Byte 45 holds the length and byte 46 onward the UTF-16 text. The length is clipped to
        // what the frame holds: a 60-byte frame announcing 20 bytes yields 14, and a frame of 46
        // bytes or fewer gives an empty password.
        int passwordLength = packetIn.Length > 46 ? Math.Min ((int)packetIn[45], packetIn.Length - 46) : 0;
        byte[] passwordBytes = new byte[passwordLength];
        Array.Copy (packetIn, 46, passwordBytes, 0, passwordLength);
        station.StoredPassword = Encoding.Unicode.GetString (passwordBytes);
      }

      if (station.PasswordMatches)
        station.Status = Station.StatusE.PasswordOk;
      else
        station.Status = Station.StatusE.WrongPassword;
    }

    /// <summary>
    /// Builds a data packet addressed to station.IPAddress. With waitForResponse it blocks up to 1
    /// s for a reply whose message and info type equal the given ones; otherwise it sends and
    /// returns null.
    /// </summary>
    public byte[] WritePacket (Station station, IPPackets.MessageType messageType, IPPackets.InfoType infoType,
                               byte[] data, bool waitForResponse)
    {
      byte[] packet = IPPackets.BuildDataPacket (MyMac, Station.StringToMac (station.MacAddress),
                                                 MyIP, Station.StringToIP (station.IPAddress),
                                                 messageType, data, SendRawEther);
      if (waitForResponse)
        return RequestPacket (station, messageType, infoType, packet, 1000);

      SendPacket (Pcap, packet, "write packet");

      return null;
    }

    /// <summary>
    /// Runs the send-and-wait on a new background thread but joins it at once, so the caller blocks
    /// for up to timeout milliseconds; the thread hands the reply back through param.PacketOut.
    /// </summary>
    public byte[] RequestPacket (Station station, IPPackets.MessageType messageType,
                                 IPPackets.InfoType infoType, byte[] packetIn, int timeout)
    {
      Thread thread = new Thread (new ParameterizedThreadStart (RequestPacketThread));
      thread.Name = "threadRequestPacket";
      thread.IsBackground = true;
      byte[] packetOut = null;
      RequestPacketParams param = new RequestPacketParams ();
      param.Station = station;
      param.MessageType = messageType;
      param.InfoType = infoType;
      param.PacketIn = packetIn;
      param.PacketOut = packetOut;
      param.Timeout = timeout;
      thread.Start (param);
      thread.Join ();
      if (param.PacketOut == null)
        log.Debug ("RequestPacket #TO#");
      else
        log.Debug ("RequestPacket, data=" + Misc.ByteArrayToHexString (param.PacketOut));

      return param.PacketOut;
    }

    /// <summary>
    /// Registers a wait handle under the key "MAC|MessageType|InfoType", sends the request, and
    /// waits until IPLibrary_NewDataPacketEvent stores a matching reply and sets the handle, or
    /// until the timeout expires. The event handler is attached for each request and removed
    /// afterwards.
    /// </summary>
    public void RequestPacketThread (Object param)
    {
      try
      {
        if (param == null)
          return;

        RequestPacketParams rp = param as RequestPacketParams;
        if (rp != null)
        {
          NewDataPacketEvent += new NewDataPacketDelegate (IPLibrary_NewDataPacketEvent);

          EventWaitHandle waitHandle = new EventWaitHandle (false, EventResetMode.ManualReset);
          // Both sides must build identical text: the receive side formats the MAC with
          // Station.MacToString and the types by their enum names, so a request matches only if
          // station.MacAddress uses that same format.
          string key = rp.Station.MacAddress + "|" + rp.MessageType + "|" + rp.InfoType;
          log.Debug ("RequestPacketThread key:  " + key);

          lock (this)
          {
            if (!waitobjects.ContainsKey (key))
            {
              log.Debug ("RequestPacketThread -> WaitObjects.Add:  " + key);
              waitobjects.Add (key, waitHandle);
              waitobjectsreplydata.Add (key, null);
            }
          }
          SendPacket (Pcap, rp.PacketIn, "request packet");
          // Returns when the handle is set or after rp.Timeout ms; the reply, if any, is then read
          // under the same lock the handler writes under.
          waitHandle.WaitOne (rp.Timeout, false);

          lock (this)
          {
            // After a timeout the stored value is still null, so PacketOut stays null. Removing
            // the entries means a late reply finds no key.
            rp.PacketOut = waitobjectsreplydata[key] as byte[];
            waitobjects.Remove (key);
            waitobjectsreplydata.Remove (key);
            // A new delegate instance removes the earlier subscription, because delegates compare
            // equal by target and method.
            NewDataPacketEvent -= new NewDataPacketDelegate (IPLibrary_NewDataPacketEvent);
          }
        }
      }
      catch (System.Exception exc)
      {
        log.Error ("Exception in RequestPacketThread:  " + exc);
      }
    }

    /// <summary>
    /// Pending RequestPacket waits, keyed as in RequestPacketThread: the first table holds each
    /// wait handle and the second the reply bytes; both are guarded by lock (this).
    /// </summary>
    Hashtable waitobjects = new Hashtable ();
    Hashtable waitobjectsreplydata = new Hashtable ();
    /// <summary>
    /// Chooses between "MAC,IP" and bare "MAC" station keys in GetStationKey; only the second
    /// constructor can set it to false.
    /// </summary>
    Boolean useMacAndIpForIdentification = true;

    /// <summary>
    /// Delivers a received packet to a pending RequestPacket: the key is rebuilt from the packet,
    /// the reply stored and the handle set. The receive callback gives InfoType.Free to every
    /// message type except InfoReadReply and Reader, so requests for other types must use
    /// InfoType.Free to match.
    /// </summary>
    private void IPLibrary_NewDataPacketEvent (System.Object sender, NewDataPacketEventArgs e)
    {
      try
      {
        lock (this)
        {
          String key = e.Mac + "|" + e.MessageType + "|" + e.InfoType;
          if (waitobjects.ContainsKey (key))
          {
            EventWaitHandle waitHandle = waitobjects[key] as EventWaitHandle;
            if (waitHandle != null)
            {
              if (waitobjectsreplydata.ContainsKey (key))
                waitobjectsreplydata[key] = e.Data;

              waitHandle.Set ();
            }
            // Marking the packet handled stops the receive callback from also routing it to the
            // Handle methods and the AnyReply event.
            e.Handled = true;
          }
        }
      }
      catch (Exception exc)
      {
        log.Error ("Exception in method \"IPLibrary.IPLibrary_NewDataPacketEvent\": " + exc);
      }
    }

    /// <summary>
    /// Starts a WriteSettingsThread for each station. Normally all threads run at once and the
    /// method returns. In remote mode the shared UDP socket is bound to each station in turn, and
    /// the method blocks until that station leaves VerifyPassword and Programming or the attempts
    /// run out, then raises RemoteStationWritingFinishedEvent.
    /// </summary>
    public void WriteSettings (Station[] ipStations, bool queringRemoteStations = false)
    {
      if (ipStations.Length > 0)
      {
        foreach (Station s in ipStations)
        {
          if (s == null)
            log.Error ("Error in IPLibrary.WriteSettings: Station object == null!");
          else
          {
            if (queringRemoteStations == true)
            {
              // The internal communication address is used when set; otherwise the station's real
              // IP is used.
              string commIP = string.IsNullOrEmpty (s.InternalCommunicationIpAddress) ? s.IPAddressReal : s.InternalCommunicationIpAddress;
              if (SetUdpSocket (commIP, s.InternalCommunicationPort) == false)
              {
                log.Error ("Error in IPLibrary.WriteSettings: SetUdpSocket for IP-Address: " + s.InternalCommunicationIpAddress + " and Port: " + s.InternalCommunicationPort + " fails!");
                return;
              }
            }

            // The thread receives the station's pending values (the Real properties) as byte
            // arrays and numbers; HandleSystemReadReply later compares the device's readback
            // against them.
            WriteSettingsThread th = new WriteSettingsThread (Pcap, this, MyMac, MyIP, s,
              Station.StringToIP (s.IPAddressReal),
              Station.StringToIP (s.SubnetMaskReal),
              Station.StringToIP (s.RouterIPReal),
              Station.StringToIP (s.CentralIPReal),
              (uint)s.FirstPortReal,
              Station.StringToIP (s.FallbackIPReal),
              (uint)s.FallbackPortReal,
              Station.StringToIP (s.FallbackIP3Real),
              (uint)s.FallbackPort3Real,
              s.SpeedDuplexReal,
              s.EnableDHCPReal,
              s.DynamicLoginReal,
              s.GarpUpDownlinks,
              s.VlanTagReal,
              s.BootMode,
              (byte)(s.SnmpOnOffReal ? 1 : 0),
              Station.StringToIP (s.SnmpIPReal),
              Station.StringToIP (s.SnmpSubnetMaskReal),
              Station.StringToIP (s.SnmpTrapIP1Real),
              s.SnmpTrapPort1Real,
              Station.StringToIP (s.SnmpTrapIP2Real),
              s.SnmpTrapPort2Real,
              new WriteSettingsThread.Callback (WriteSettingsThread_Callback));

            Thread thread = new Thread (new ThreadStart (th.WriteSettingsMethod));
            thread.IsBackground = true;
            thread.Start ();

            if (queringRemoteStations == true)
            {
              // Up to three waits of 15 s each. ProgramNextDevice, called when
              // HandleSystemReadReply confirms success, ends a wait early.
              for (int attempts = 0; attempts < DEVICE_PROGRAMMING_RETRIES; attempts++)
              {
                // Resetting before each wait keeps a Set left over from an earlier station from
                // ending this wait at once.
                programDevice.Reset ();
                programDevice.WaitOne (DEVICE_PROGRAMMING_WAIT_TIME);

                if (s.Status != Station.StatusE.VerifyPassword && s.Status != Station.StatusE.Programming)
                {
                  // wait for thread-end
                  for (int i = 0; i < THREAD_END_RETRIES; i++)
                  {
                    // Once the status has settled, the thread itself gets up to ten 500 ms checks
                    // to finish before the next station is started.
                    System.Threading.Thread.Sleep (THREAD_END_WAIT_TIME);
                    if (th.IsFinished == true)
                      break;
                  }

                  break;
                }
              }
            }
          }
        }
      }
      // Raised in remote mode even when the array was empty or some entries were null.
      if (queringRemoteStations == true)
        this.RaiseRemoteStationWritingFinished (this, new EventArgs ());
    }

    /// <summary>
    /// Releases a WriteSettings wait in remote mode.
    /// </summary>
    public void ProgramNextDevice ()
    {
      if (programDevice != null)
        programDevice.Set ();
    }

    /// <summary>
    /// Manual-reset event: WriteSettings resets it before each wait and ProgramNextDevice sets it.
    /// </summary>
    ManualResetEvent programDevice = new ManualResetEvent (false);

    /// <summary>
    /// Passed to every WriteSettingsThread; it ignores its arguments.
    /// </summary>
    public void WriteSettingsThread_Callback (CallbackEventArgs e)
    {
    }

    /// <summary>
    /// Linear search comparing each station's MacAddress with the MacToString form of mac; returns
    /// the first match or null.
    /// </summary>
    public Station FindIPStationByMac (byte[] mac)
    {
      string macText = Station.MacToString (mac);
      foreach (KeyValuePair<string, Station> pair in StationList)
        if (pair.Value.MacAddress.CompareTo (macText) == 0)
          return pair.Value;
      return null;
    }

    /// <summary>
    /// Invoked on the receive thread. The subscribers include pending RequestPacket waits, which
    /// may set Handled.
    /// </summary>
    public void RaiseNewDataPacket (object sender, NewDataPacketEventArgs ea)
    {
      if (NewDataPacketEvent != null)
        NewDataPacketEvent.Invoke (sender, ea);
    }

    public void RaiseAllStationsRead (object sender, AllStationsReadEventArgs ea)
    {
      if (AllStationsReadEvent != null)
        AllStationsReadEvent.Invoke (sender, ea);
    }

    public void RaiseRemoteStationWritingFinished (object sender, EventArgs ea)
    {
      if (RemoteStationWritingFinishedEvent != null)
        RemoteStationWritingFinishedEvent.Invoke (sender, ea);
    }

    public void RaiseRefreshDataGrid (object sender, RefreshDataGridEventArgs ea)
    {
      if (RefreshDataGridEvent != null)
        RefreshDataGridEvent.Invoke (sender, ea);
    }

    /// <summary>
    /// Packs a found MAC into NewDataPacketEventArgs: Mac holds the text, Data the six raw bytes,
    /// and the types are fixed to InfoReadReply and Free. Nothing is built when no one subscribes.
    /// </summary>
    public void RaiseFoundMac (byte[] mac)
    {
      if (FoundMacEvent != null)
      {
        NewDataPacketEventArgs ea = new NewDataPacketEventArgs ();
        string macString = Lanbevel.Utils.Functions.Conversions.MacAddressBytesToString (mac);
        ea.Mac = macString;
        ea.InfoType = IPPackets.InfoType.Free;
        ea.MessageType = IPPackets.MessageType.InfoReadReply;
        ea.Data = mac;
        FoundMacEvent.Invoke (ea);
      }
    }
    #endregion Public Methodes

    #region Protected Methodes
    /// <summary>
    /// Copying the static event to a local first means an unsubscribe on another thread between the
    /// check and the call cannot leave it null. The sender is null because the event is static.
    /// </summary>
    protected virtual void OnDownloadReply (DownloadReplyEventArgs e)
    {
      EventHandler<DownloadReplyEventArgs> handler = DownloadReply;
      if (handler != null)
        handler (null, e);
    }

    protected virtual void OnAnyReply (AnyReplyEventArgs e)
    {
      EventHandler<AnyReplyEventArgs> handler = AnyReply;
      if (handler != null)
        handler (null, e);
    }

    protected virtual void OnReaderMessage (ReaderMessageEventArgs e)
    {
      EventHandler<ReaderMessageEventArgs> handler = ReaderMessage;
      if (handler != null)
      {
        handler (null, e);
      }
    }
    #endregion Protected Methodes

    #region Private Methodes
    /// <summary>
    /// Reads the IP-enabled adapter configurations from WMI, then walks the registry under the
    /// Network control key. For every class subkey and every adapter subkey beneath it, the
    /// connection\Name value is stored under the adapter subkey name.
    /// </summary>
    static private void FillAdapterFriendlyNames ()
    {
      // 1. read setting ids of the ip-enabled network interfaces
      string[] ipAddressStr = new string[MAXCONNECTIONS];
      int ipAddressCount = 0;
      ManagementClass oMClass = new ManagementClass ("Win32_NetworkAdapterConfiguration");
      foreach (ManagementObject oMObject in oMClass.GetInstances ())
      {
        if (Convert.ToBoolean (oMObject["ipEnabled"]))
        {
          try
          {
            // Only the first MAXCONNECTIONS (100) IDs fit; a further index throws and is
            // swallowed, so counting stops there.
            ipAddressStr[ipAddressCount] = (string)oMObject["SettingID"];
            ipAddressCount++;
          }
          catch
          {
          }
        }
      }
      // The collected IDs serve only this count. When there are none, a message box is shown and
      // no names are read.
      if (ipAddressCount == 0)
      {
        MessageBox.Show ("No Network Interface were found on this local machine", "Error",
                         MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }
      RegistryKey adaptersList, networkKey = Registry.LocalMachine.OpenSubKey ("SYSTEM\\CurrentControlSet\\control\\Network");
      int subkeyCount = networkKey.SubKeyCount;
      string[] networkSubKeyNames = networkKey.GetSubKeyNames ();
      for (int i = 0; i < subkeyCount; i++)
      {
        adaptersList = networkKey.OpenSubKey (networkSubKeyNames[i]);
        if (adaptersList != null)
        {
          string[] adapterGuids = adaptersList.GetSubKeyNames ();
          if (adapterGuids.Length > 0)
          {
            for (int j = 0; j < adapterGuids.Length; j++)
            {
              RegistryKey key = adaptersList.OpenSubKey (adapterGuids[j]);
              if (key != null)
              {
                RegistryKey connectionKey = key.OpenSubKey ("connection");
                if (connectionKey != null)
                {
                  object friendlyName = connectionKey.GetValue ("Name");
                  // Add throws on a subkey name already present, which ends the fill, and the
                  // exception reaches FindAllDevs. On a later FindAllDevs call the first repeated
                  // key does this, and the names from the first fill stay in place.
                  adapterfriendlynames.Add (adapterGuids[j], friendlyName.ToString ());
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Recounts all statuses on every change of any station. Programming and SetFactoryDefault
    /// count as writing; Querying, DownloadFirmware, Pending, SetFactoryDefault, Rebooting,
    /// VerifyPassword and PasswordOk count as processing; DownloadFirmware and Rebooting count as
    /// downloading. SetFactoryDefault therefore sets two flags at once.
    /// </summary>
    void Station_StatusChanged (object sender, StatusChangedEventArgs e)
    {
      int programmingCount = 0;
      int settingsProcessingCount = 0;
      int downloadProcessingCount = 0;

      foreach (KeyValuePair<string, Station> pair in StationList)
      {
        Station station = pair.Value;
        if (station.Status == Station.StatusE.Programming ||
            station.Status == Station.StatusE.SetFactoryDefault)
          programmingCount++;
        if (station.Status == Station.StatusE.Querying ||
            station.Status == Station.StatusE.DownloadFirmware ||
            station.Status == Station.StatusE.Pending ||
            station.Status == Station.StatusE.SetFactoryDefault ||
            station.Status == Station.StatusE.Rebooting ||
            station.Status == Station.StatusE.VerifyPassword ||
            station.Status == Station.StatusE.PasswordOk)
          settingsProcessingCount++;

        if (station.Status == Station.StatusE.DownloadFirmware ||
            station.Status == Station.StatusE.Rebooting)
          downloadProcessingCount++;
      }

      AtLeastOneWriteSettingsRunning = programmingCount > 0;
      AtLeastOneQuerySettingsRunning = settingsProcessingCount > 0;
      AtLeastOneDownloadRunning = downloadProcessingCount > 0;
    }

    void QueryMacFromIPMethode (Object queryIPParam)
    {
      byte[] queryIP = null;
      // Only an actual byte[] is accepted; anything else, null included, ends the thread without
      // sending.
      if (queryIPParam != null && queryIPParam.GetType () == typeof (byte[]))
        queryIP = (byte[])queryIPParam;
      else
        return;

      // Forces raw sending for all instances, because an ARP request is a link-layer frame and
      // cannot go over the UDP socket.
      SendRawEther = true;
      // A standard ARP request from this host to the Ethernet broadcast address, with a zero
      // target hardware address and queryIP as the target protocol address. MyMac needs six bytes,
      // and MyIP and queryIP four each.
      byte[] broadcastPacket = new byte[]
      {
        0xff, 0xff, 0xff, 0xff, 0xff, 0xff,
        MyMac[0], MyMac[1], MyMac[2], MyMac[3], MyMac[4], MyMac[5],
        0x08, 0x06, // message type 0806 for ARP
        0x00, 0x01, // hardware type ethernet
        0x08, 0x00, // protocol type IP
        0x06, // hardware length
        0x04, // protocol length
        0x00, 0x01, // operation REQUEST 
        MyMac[0], MyMac[1], MyMac[2], MyMac[3], MyMac[4], MyMac[5], // sender hardware address
        MyIP[0], MyIP[1], MyIP[2], MyIP[3], // sender protocol
        0x00, 0x00, 0x00, 0x00, 0x00, 0x00, queryIP[0], queryIP[1], queryIP[2], queryIP[3]
      };
      log.Debug ("---searching for IP-Address (Broadcast)---");
      if (Pcap.SendPacket (broadcastPacket) == false)
      {
        // On a failed send the pending target is cleared, so no later ARP frame is reported as a
        // find.
        queriedIP = EmptyIP;
        log.Error ("#ER# Send unsuccessful");
      }
      else
        queriedIP = queryIP;
    }

    /// <summary>
    /// Sends the same ARP request up to three times, 100 ms apart. Stations are not added here:
    /// Pcap_OnReceivePacket adds them later from the ARP frames they send back.
    /// </summary>
    void QueryStationsMethode (Object altDestinationIPParam)
    {
      byte[] altDestinationIP = null;

      // (2013-04-23): Query for IP added
      //               ETS >= 3.4.2 => 255.255.255.255
      //               ETS <  3.4.2 => new alternative ping with non broadcast IP
      if (altDestinationIPParam != null && altDestinationIPParam.GetType () == typeof (byte[]))
        altDestinationIP = (byte[])altDestinationIPParam;
      else
        altDestinationIP = new byte[] { 255, 255, 255, 255 };

      // Forces raw sending for all instances, as in QueryMacFromIPMethode.
      SendRawEther = true;
      byte[] broadcastPacket = new byte[]
      {
      0xff, 0xff, 0xff, 0xff, 0xff, 0xff,
      MyMac[0], MyMac[1], MyMac[2], MyMac[3], MyMac[4], MyMac[5],
      0x08, 0x06, // message type 0806 for ARP
      0x00, 0x01, // hardware type ethernet
      0x08, 0x00, // protocol type IP
      0x06, // hardware length
      0x04, // protocol length
      0x00, 0x01, // operation REQUEST 
      MyMac[0], MyMac[1], MyMac[2], MyMac[3], MyMac[4], MyMac[5], // sender hardware address
      MyIP[0], MyIP[1], MyIP[2], MyIP[3], // sender protocol
      0x00, 0x00, 0x00, 0x00, 0x00, 0x00, altDestinationIP[0], altDestinationIP[1], altDestinationIP[2], altDestinationIP[3]
      };

      log.Debug ("---searching for IP-Stations (Broadcast)---");

      // The two repeats happen only when the first send succeeds, and their results are not
      // checked.
      if (Pcap.SendPacket (broadcastPacket))
      {
        log.Debug ("Sent: " + Misc.ByteArrayToHexString (broadcastPacket));

        System.Threading.Thread.Sleep (MAXCONNECTIONS);
        Pcap.SendPacket (broadcastPacket);
        System.Threading.Thread.Sleep (MAXCONNECTIONS);
        Pcap.SendPacket (broadcastPacket);
      }
      else
        log.Error ("#ER# Send unsuccessful");
      // Set in both cases, so it marks that the attempt is over, not that a frame went out.
      BroadcastSent = true;
    }

    /// <summary>
    /// Waits for ARP replies to fill StationList, queries every station not yet read, then polls
    /// until all have SettingsRead or a timeout passes. It always ends by raising
    /// AllStationsReadEvent: with arguments on success or an empty list, and with null when
    /// stations timed out or an exception occurred.
    /// </summary>
    void QuerySettingsMethode (Object quietModeParam)
    {
      log.Debug ("in QuerySettings...");
      bool quietMode = (bool)quietModeParam;
      // The start delay, 500 ms in quiet mode and 2.5 s otherwise, is the time ARP replies have to
      // add stations before the list is read.
      System.Threading.Thread.Sleep (quietMode ? THREAD_END_WAIT_TIME : 2500);

      BroadcastSent = false;

      if (this.StationList == null || this.StationList.Count <= 0)
      {
        RaiseAllStationsRead (this, new AllStationsReadEventArgs ());
        return;
      }

      try
      {
        int count = 0;
        try
        {
          // Working on a snapshot list means the loops below do not enumerate the dictionary
          // itself while they change statuses and send queries.
          List<Station> stations = new List<Station> ();
          foreach (KeyValuePair<string, Station> pair in this.StationList)
            stations.Add (pair.Value);

          // Every station is set to Querying before any query goes out, because
          // HandleSystemReadReply applies readback values only to stations in that state. This
          // also overrides Programming and finished states, which QuerySettingsDo would otherwise
          // keep.
          foreach (Station station in stations)
            station.Status = Station.StatusE.Querying;

          foreach (Station station in stations)
          {
            // Stations already read are skipped and not counted, so they do not lengthen the
            // timeout.
            if (station.SettingsRead == false)
            {
              QuerySettingsDo (this.Pcap, station, MyMac, MyIP);
              count++;
            }
          }
        }
        catch (Exception exc)
        {
          log.Debug ("#EX# in QuerySettingsMethode(): " + exc.Message);
        }

        // 150 ms per queried station plus 3 s, e.g. 10 stations give 4500 ms.
        int importantWaitTimeOut = count * 150 + 3000;
        bool allStationProgrammed = false;
        // catch the "real" start-time, the time before all the "query" requests are sent
        long startTicks = DateTime.Now.Ticks;
        // Checks against the wall clock every 100 ms, and ends as soon as every station in the
        // live StationList has SettingsRead.
        while (allStationProgrammed == false &&
               (DateTime.Now.Ticks - startTicks) / TimeSpan.TicksPerMillisecond < importantWaitTimeOut)
        {
          allStationProgrammed = true;
          foreach (KeyValuePair<string, Station> pair in this.StationList)
            if (pair.Value.SettingsRead == false)
            {
              allStationProgrammed = false;
              break;
            }
          System.Threading.Thread.Sleep (MAXCONNECTIONS);
        }

        if (allStationProgrammed == true)
        {
          log.Debug ("all station settings read!");
          RaiseAllStationsRead (this, new AllStationsReadEventArgs ());
        }
        else
        {
          if (quietMode == false)
          {
            // The seconds shown come from an integer division, so 4500 ms appears as 4.
            MessageBox.Show (string.Format ("Not all Stations replied properly within {0} seconds!\r\n" +
                                            "You may continue waiting or investigate the problem manually...",
                                            importantWaitTimeOut / 1000),
                             "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
          }
          // Stations that did not reach Ready or Success are marked Aborted, which also stops
          // later QuerySettingsDo calls from changing their status.
          foreach (KeyValuePair<string, Station> pair in this.StationList)
          {
            Station station = pair.Value;

            if (station.Status != Station.StatusE.Ready && station.Status != Station.StatusE.Success)
              station.Status = Station.StatusE.Aborted;
          }
          // A null argument tells AllStationsReadEvent handlers that not every station answered.
          RaiseAllStationsRead (this, null);
        }
      }
      catch (Exception exc)
      {
        log.Debug ("#EX2# in QuerySettingsMethode(): " + exc.Message);
        RaiseAllStationsRead (this, null);
      }
      finally
      {
        log.Debug ("*finally* in QuerySettingsMethode()");
      }
    }

    /// <summary>
    /// Invoked on the receive thread, right after the station has been added to StationList.
    /// </summary>
    void FireNewStation (Station station)
    {
      if (NewStationEvent != null)
      {
        NewStationEventArgs ea = new NewStationEventArgs ();
        ea.Station = station;
        NewStationEvent (ea);
      }
    }

    /// <summary>
    /// Capture callback for every received frame: bytes 0-5 are the destination, 6-11 the source
    /// and 12-13 the EtherType. ARP frames may add stations or answer QueryMacFromIP, while IPv4
    /// frames carry the station protocol and are decoded and dispatched. Any exception is caught
    /// and logged here.
    /// </summary>
    void Pcap_OnReceivePacket (Object sender, PacketHeader p, byte[] data)
    {
      try
      {
        if (data == null)
        {
          log.Error ("Received packet from WinPcap is null! Returned execution.");
          return;
        }

        // The destination check below needs MyMac, so frames arriving before it is set are
        // ignored.
        if (MyMac == null)
        {
          log.Error ("MyMac not initialized yet! Returned execution.");
          return;
        }

        // the packets sent are received, too -> so filter these packets
        bool isSentByMe = true;
        // The loop compares the destination bytes 0-5 with MyMac, so only frames addressed to this
        // adapter's MAC go on; broadcasts and frames for other hosts end here.
        for (int i = 0; i <= 5; i++)
          if (data[i] != MyMac[i])
          {
            isSentByMe = false;
            break;
          }
        if (isSentByMe == true)
        {
          // Bytes up to index 17 are read next to recognise an 802.1Q tag: EtherType 0x8100 at
          // bytes 12-13, with the inner type at 16-17.
          if (data.Length <= 17)
          {
            log.Error ("Could not process package, because received packet is too short! Returned execution.");
            return;
          }

          // RX ARP REQUEST or REPLY received
          // tag can be vlan 802.1q: 0x8100
          if ((data[12] == 0x08 && data[13] == 0x06) || (data[12] == 0x81 && data[13] == 0x00 && data[16] == 0x08 && data[17] == 0x06))
          {
            // (2013-05-22): If the ip is not known at the "sender protocol" of the arp request message
            //               then the mac address is read from the "sender hardware address" of the
            //               arp request message.
            //               Absolut EMPTY_IP has to be sent with the "query ip for reply".
            if (data.Length > 31 && data[28] == queriedIP[0] && data[29] == queriedIP[1] && data[30] == queriedIP[2] && data[31] == queriedIP[3])
            {
              // In an untagged ARP frame, bytes 22-27 are the sender hardware address, and bytes
              // 28-31 the sender protocol address compared above.
              byte[] foundMac = new byte[6];
              Array.Copy (data, 22, foundMac, 0, 6);
              this.RaiseFoundMac (foundMac);
              queriedIP = EmptyIP;
            }

            // Frames whose source bytes 6-8 match one of these prefixes pass on; for all others
            // the static flag decides.
            if (((data[6] == 0x00 || data[6] == 0x0E) && data[7] == 0x0C && data[8] == 0xAB) ||
                (data[6] == 0x2C && data[7] == 0x2D && data[8] == 0x48) ||
                (data[6] == 0xBC && data[7] == 0x6A && data[8] == 0x44))
            { }
            else
            {
              // Frames whose source MAC prefix is not in the list above are dropped when
              // OnlyLanbevelMac is set.
              if (OnlyLanbevelMac == true)
                return;
              else if (data[12] <= 0 && data[16] <= 0)
                return;
            }

            // (2013-05-03): This check was added to include vlan 802.1q: 0x8100
            //               The first 12 bytes + 802.1q tag + rest of other data
            if (data[12] == 0x81 && data[13] == 0x00 && data[16] == 0x08 && data[17] == 0x06)
            {
              // Rebuilds the frame without the four tag bytes 12-15, so the fixed offsets used
              // below apply; e.g. a 64-byte tagged frame becomes 60 bytes, with the ARP EtherType
              // back at 12-13.
              byte[] newData = new byte[data.Length - 4];
              Array.Copy (data, 0, newData, 0, 12);
              Array.Copy (data, 16, newData, 12, data.Length - 16);
              data = newData;
            }

            // (2013-04-22): Only after a scan for MAC-Addresses stations will be detected to the StationList.
            if (StationList.Count > 0 && StationList.Keys.First ().Length > 17 || IsQueryingRemoteStations == true)
              return;

            // Execution reaches this point only when IsQueryingRemoteStations is false and either
            // the list is empty or its first key is at most 17 characters long. That is the length
            // of a bare MAC text; a "MAC,IP" key is longer. && binds tighter than || in the check
            // above.
            String key = GetStationKey (data, true);
            // A new station is created only for an unknown key, and not while the list holds just
            // the placeholder entry that HandleSystemReadReply later rekeys.
            if (!StationList.ContainsKey (key) &&
                !(StationList.Count == 1 && StationList.ContainsKey ("00:0C:AB:00:00:00")))
            {
              Station station = new Station ();
              // (2013-04-08): Added for the RedundantRing test
              station.StationListOld = StationListOld;
              // (2013-04-05): New walk-around for passive scan - if the station sends an ARP-request then the mac and the ip will be added to the list
              station.MacAddress = this.GetSourceMacString (data);
              station.IPAddress = this.GetSourceIPAddress (data, true);
              // IPAddressOld keeps the discovery address; VerifyPassword, SendDataAndWaitForReply
              // and the lookup-table reboot request keep addressing it even after IPAddress is
              // edited.
              station.IPAddressOld = station.IPAddress;

              // The key is rebuilt from the same frame, so it equals the one checked above.
              StationList.Add (this.GetStationKey (data, true), station);
              Console.WriteLine ("new station #" + StationList.Count);
              this.FireNewStation (station);
              log.Info (string.Format ("new station: {0} (ip={1})", station.MacAddress, station.IPAddressReal));
            }
          }

          // RX IP packet received
          else if ((data[12] == 0x08 && (data[13] == 0x00 || data[13] == 0x06)) || (data[12] == 0x81 && data[13] == 0x00 && data[16] == 0x08 && data[17] == 0x00))
          {
            // Strips an 802.1Q tag as in the ARP branch, so the payload offsets below assume an
            // untagged frame.
            if (data[12] == 0x81 && data[13] == 0x00 && data[16] == 0x08 && data[17] == 0x00)
            {
              byte[] newData = new byte[data.Length - 4];
              Array.Copy (data, 0, newData, 0, 12);
              Array.Copy (data, 16, newData, 12, data.Length - 16);
              data = newData;
            }

            // With a 14-byte Ethernet header, a 20-byte IPv4 header without options and an 8-byte
            // UDP header, the station payload starts at byte 42, and the message type fills bytes
            // 42-43.
            if (data.Length <= 43)
            {
              log.Error ("Could not read message type, because received packet is too short! Returned execution.");
              return;
            }

            // A big-endian 16-bit value, e.g. bytes 0x00 and 0x21 give 0x0021.
            IPPackets.MessageType messageType = (IPPackets.MessageType)((data[42] << 8) + data[43]);

            // Only these two message types carry an info type in byte 44; every other reply is
            // keyed with InfoType.Free, which RequestPacket waits must match.
            IPPackets.InfoType infoType = IPPackets.InfoType.Free;
            if (messageType == IPPackets.MessageType.InfoReadReply || messageType == IPPackets.MessageType.Reader)
              infoType = (IPPackets.InfoType)data[44];
            NewDataPacketEventArgs ea = new NewDataPacketEventArgs ();
            ea.Mac = Station.MacToString (new byte[] { data[6], data[7], data[8], data[9], data[10], data[11] });
            ea.MessageType = messageType;
            ea.InfoType = infoType;
            ea.Data = data;
            RaiseNewDataPacket (this, ea);
            // When a RequestPacket wait has claimed the packet, neither the type handlers nor the
            // AnyReply event see it.
            if (!ea.Handled)
            {
              try
              {
               
                // Each handler looks up its station with GetStation and returns quietly when none
                // matches; types without a case reach only HandleAnyReply.
                switch (messageType)
                {
                  case IPPackets.MessageType.SystemReadReply:
                    HandleSystemReadReply (data);
                    break;
                  case IPPackets.MessageType.InfoReadReply:
                    HandleInfoReadReply (data);
                    break;
                  case IPPackets.MessageType.RuntimeInfoReadReply:
                    HandleRuntimeInfoReadReply (data);
                    break;
                  case IPPackets.MessageType.SetFactoryDefaultReply:
                    HandleSetFactoryDefaultReply (data);
                    break;
                  case IPPackets.MessageType.DownloadReply:
                    HandleDownloadReply (data);
                    break;
                  case IPPackets.MessageType.Reader:
                    HandleReaderMessage (data);
                    break;
                  case IPPackets.MessageType.LongSoftwareVersionReply:
                    HandleSoftwareVersionLongReply (data);
                    break;
                  case IPPackets.MessageType.FirmwareTypeNameReply:
                    HandleFirmwareTypeName (data);
                    break;

                  case IPPackets.MessageType.DectEEPROMReply:
                    HandleDectEEPROMReplyMessage (data);
                    break;
                  case IPPackets.MessageType.WIDownloadProgress:
                    HandleWIDownloadProgress (data);
                    break;
                  case IPPackets.MessageType.WIDownloadErrorCode:
                    HandleWIDownloadErrorCode (data);
                    break;

                  case IPPackets.MessageType.RedundancyStateReply:
                    HandleRedundancyState (data);
                    break;
                  case IPPackets.MessageType.DectDebugReply:
                  case IPPackets.MessageType.DectDebugErrorReply:
                  case IPPackets.MessageType.DectDebugMsg:
                    HandleDectDebugMessage (data);
                    break;

                  case IPPackets.MessageType.BfinTraceMsg:
                    HandleBfinTrace (data);
                    break;

                  case IPPackets.MessageType.DownloadAriEpeiReply:
                    DownloadAriEpeiReplyMessage (data);
                    break;

                  case (IPPackets.MessageType)0xF4:
                  case (IPPackets.MessageType)0xF5:
                    break;
                }
                // Runs after the specific handler for every unclaimed packet, feeding the static
                // AnyReply event that SendDataAndWaitForReply waits on.
                HandleAnyReply (data);
              }
              catch (Exception exc)
              {
                // Handlers read fixed offsets without always checking the length, so short or
                // foreign packets end up here; HandleAnyReply is then skipped for that packet.
                log.Error ("Handle Execption, because received packet is no Lanbevel Paket.", exc);
                log.Debug ("mac:" + ea.Mac);
              }

            }
          }
        }
      }
      catch (Exception e)
      {
        log.Error ("Exception in IPLibrary.Pcap_OnReceivePacket: ", e);
      }
    }

    /// <summary>
    /// Upper-case hex pairs joined by colons, 17 characters long for any frame.
    /// </summary>
    private string GetSourceMacString (byte[] data)
    {
      return (string.Format ("{0:X2}:{1:X2}:{2:X2}:{3:X2}:{4:X2}:{5:X2}", data[6], data[7], data[8], data[9], data[10], data[11]));
    }

    /// <summary>
    /// ARP frames hold the sender protocol address at bytes 28-31, and IPv4 frames hold the source
    /// address at 26-29; frames of 31 bytes or fewer give an empty string.
    /// </summary>
    private string GetSourceIPAddress (byte[] data, Boolean isARPRequest)
    {
      if (data.Length > 31)
      {
        byte[] arr;
        if (isARPRequest)
          arr = new byte[] { data[28], data[29], data[30], data[31] };
        else
          arr = new byte[] { data[26], data[27], data[28], data[29] };
        return (Station.IPToString (arr));
      }
      else
        return (string.Empty);
    }

    /// <summary>
    /// Produces "MAC,IP" when useMacAndIpForIdentification is set, otherwise just the MAC;
    /// StationList is keyed with this text.
    /// </summary>
    private string GetStationKey (byte[] data, Boolean isARPRequest)
    {
      StringBuilder sb = new StringBuilder (GetSourceMacString (data));
      if (useMacAndIpForIdentification)
      {
        sb.Append (",");
        sb.Append (GetSourceIPAddress (data, isARPRequest));
      }

      return sb.ToString ();
    }

    /// <summary>
    /// Like GetStationKey but without the comma, so the result is the MAC text immediately followed
    /// by the dotted IP.
    /// </summary>
    private string GetStationKeyLong (byte[] data, Boolean isARPRequest)
    {
      StringBuilder sb = new StringBuilder (GetSourceMacString (data));
      sb.Append (GetSourceIPAddress (data, isARPRequest));
      return sb.ToString ();
    }

    /// <summary>
    /// Finds the station a received frame belongs to. When the caller passes true
    /// (HandleSystemReadReply and HandleInfoReadReply), keys longer than 17 characters are first
    /// tried by prefix against the comma-less long key. In raw mode the key is then rebuilt from
    /// the source MAC and IPv4 source address. In UDP mode the first station in the list is
    /// returned, whatever the frame says.
    /// </summary>
    private Station GetStation (byte[] data, Boolean calledFromHandleSystemReadReply = false)
    {
      if (StationList == null || StationList.Count == 0)
        return null;

      Station station = null;
      if (SendRawEther)
      {
        // (2013-03-12): The duplicate code is now refered - only the method call uses this parameter
        if (calledFromHandleSystemReadReply)
        {
          // the first for loop is for the case where the ip-address pair was not queried by the arp-query (76_AIS4xxL),
          // in that case a new key is created to identify the correct station
          for (int encountered = 0; encountered < StationList.Count; encountered++)
          {
            // if Keys are queried by the arpquery then the size will be larger than 17
            var stationKey = StationList.Keys.ElementAt (encountered);
            // Keys of 17 characters are bare MAC texts; only longer keys carry an IP part and can
            // match the long key.
            if (stationKey.Length > 17)
            {
              String key = this.GetStationKeyLong (data, false);
              if (stationKey.StartsWith (key, StringComparison.Ordinal))
              {
                station = StationList[stationKey];
                return station;
              }
            }
          }
        }

        // normal stations are found in this if-else statement
        if (StationList.ContainsKey (GetStationKey (data, false)))
          station = StationList[GetStationKey (data, false)];
        // With "MAC,IP" keys, the frame's source address must still equal the one seen at
        // discovery; otherwise the lookup fails and null is returned.
        return station;
      }
      else
      {
        // (2013-03-12): The duplicate code is now refered - only the method call uses this parameter
        if (calledFromHandleSystemReadReply)
        {
          for (int encountered = 0; encountered < StationList.Count; encountered++)
          {
            var stationKey = StationList.Keys.ElementAt (encountered);
            if (stationKey.Length > 17)
            {
              String key = this.GetStationKeyLong (data, false);
              if (stationKey.StartsWith (key, StringComparison.Ordinal))
              {
                station = StationList[stationKey];
                return station;
              }
            }
          }
        }

        // Returns the first entry in dictionary enumeration order; the packet contents are not
        // consulted.
        foreach (KeyValuePair<string, Station> pair in StationList)
        {
          station = pair.Value;
          return station;
        }
      }
      
      return station;
    }

    /// <summary>
    /// Decodes the runtime-info block: byte 45 gives its length, at least 14 bytes from 46, and the
    /// first 14 fill the RuntimeInfo fields. The station's card type, interface, online flag,
    /// versions, class and type are then set, with the type refined step by step by later, optional
    /// bytes.
    /// </summary>
    void HandleRuntimeInfoReadReply (byte[] data)
    {
      IPPackets.RuntimeInfo runtimeInfo = default (IPPackets.RuntimeInfo);

      if (data == null)
      {
        log.Error ("Received runtime info is null! Returned execution.");
        return;
      }

      log.InfoFormat ("received runtime info with {0} bytes: {1}", data.Length, BitConverter.ToString (data));

      Station station = GetStation (data, false);
      if (station == null)
        return;

      if (data.Length < 46)
      {
        log.ErrorFormat ("data length mismatch! actual length: {0}", data.Length);
        return;
      }

      // The length must fit the frame and cover the 14 mandatory fields; e.g. a 60-byte frame
      // allows at most 14 bytes, a 70-byte frame at most 24.
      int bytesCount = data[45];
      if (bytesCount > data.Length - 46 || bytesCount < 14)
      {
        log.ErrorFormat ("data length mismatch! expected length: {0} - actual length: {1}", bytesCount + 46, data.Length);
        return;
      }

      byte[] info = new byte[bytesCount];
      Array.Copy (data, 46, info, 0, bytesCount);

      runtimeInfo.CardType = (IPPackets.CardType)info[0];
      runtimeInfo.FirmwareVersion = info[1];
      runtimeInfo.FirmwareVersionBeta = info[2];
      runtimeInfo.StationInitStatus = (IPPackets.StationInitStatus)info[3];
      runtimeInfo.StationClass = (IPPackets.StationClass)info[4];
      runtimeInfo.LoginInfo.LoginType = info[5];
      runtimeInfo.LoginInfo.StationType = info[6];   // EE901, EE902
      runtimeInfo.LoginInfo.StationVersion = info[7];
      runtimeInfo.LoginInfo.DriverMode = info[8];   // FTU / ET-Bus / IEEE
      runtimeInfo.LoginInfo.SubStationVersion = info[9];
      runtimeInfo.LoginInfo.StationClass = info[10];
      runtimeInfo.LoginInfo.StationVersionBeta = info[11];
      runtimeInfo.LoginInfo.ExpansionType = info[12];
      runtimeInfo.LoginInfo.ExpansionVersionBeta = info[13];

      station.CardType = runtimeInfo.CardType;
      // Only the high nibble of DriverMode selects the interface, e.g. 0x23 gives 0x20.
      station.EBInterface = (Station.EBInterfaceE)(runtimeInfo.LoginInfo.DriverMode & 0xf0);
      // The station counts as online only when the init status equals Run.
      station.OnlineStatus = runtimeInfo.StationInitStatus == IPPackets.StationInitStatus.Run;
      station.Version = runtimeInfo.FirmwareVersion;
      station.SubVersion = runtimeInfo.FirmwareVersionBeta;

      station.StationClass = (Station.StationClassE)runtimeInfo.StationClass;
      station.StationType = (Station.StationTypeE)runtimeInfo.LoginInfo.StationType;

      System.Console.WriteLine ("class=0x{0}, type=0x{1}", station.StationClass, station.StationType);

      // These rules run in order, and when several match, the later one overrides the earlier.
      if (runtimeInfo.LoginInfo.StationType == 0x00 && (byte)runtimeInfo.StationClass == 0x00)
        station.StationType = Station.StationTypeE.None;

      if (runtimeInfo.LoginInfo.StationType == 0x00 && (byte)runtimeInfo.StationClass != 0x00)
        station.StationType = Station.StationTypeE.EE401;

      if (runtimeInfo.LoginInfo.StationType == 0x00 && runtimeInfo.StationClass == IPPackets.StationClass.EE908)
        station.StationType = Station.StationTypeE.ET908;

      if (runtimeInfo.LoginInfo.StationType == 0x00 && runtimeInfo.StationClass ==  IPPackets.StationClass.EE700) 
          station.StationType = Station.StationTypeE.EE711; 

      if (runtimeInfo.LoginInfo.StationType == 0x04 && (byte)runtimeInfo.StationClass != 0x00)
        station.StationType = Station.StationTypeE.EE400;

        if (runtimeInfo.LoginInfo.StationType == 0x21 && (byte)runtimeInfo.StationClass != 0x00)
           station.StationType = Station.StationTypeE.EE411;

            
      if (station.StationType == Station.StationTypeE.NA &&
          (runtimeInfo.CardType == IPPackets.CardType.ET901D ||
           runtimeInfo.CardType == IPPackets.CardType.ET901A))
        station.IsStationET901 = true;
      else
        station.IsStationET901 = false;

      // A 15th byte, when present, replaces the type chosen by the rules above.
      if (bytesCount >= 15)
        station.StationType = (Station.StationTypeE)info[14];

      if (station.StationTypeReal == Station.StationTypeE.None && (byte)runtimeInfo.StationClass == 0x00)
        station.StationType = Station.StationTypeE.None;

      // read mac of child
      string macAddressChildModule = string.Empty;
      // Bytes 15-20, when present, hold the MAC of a child module.
      if (bytesCount >= 21)
      {
        macAddressChildModule = Station.MacToString (new byte[] { info[15], info[16], info[17], info[18], info[19], info[20] });
        station.MacAddressChildModule = macAddressChildModule;
      }
      log.Debug ("mac:" + station.MacAddress + " sent " + bytesCount + " bytes of runtime-info; child-mac: " + macAddressChildModule);

      if (station.StationTypeReal == Station.StationTypeE.ET908
        && runtimeInfo.StationClass == IPPackets.StationClass.EE908A)
        station.StationType = Station.StationTypeE.ET908A;

      // A 22nd byte extends the type to a 16-bit value: StationTypeReal shifted left by 8 plus the
      // sub byte, e.g. 0x12 and 0x03 give 0x1203. A value with no enum name becomes _SubNDef.
      if (bytesCount >= 22)
      {
        try
        {
          station.StationType = (Station.StationTypeE)
            (((Int32)(station.StationTypeReal) << 8) + info[21]);
          if (String.IsNullOrEmpty
              (Enum.GetName (typeof (Station.StationTypeE), station.StationTypeReal)))
            station.StationType = Station.StationTypeE._SubNDef;
        }
        catch
        {
          station.StationType = Station.StationTypeE._SubNDef;
        }
      }

      // (2018-05-15): avoid overwriting of InterfaceType by NA if the device is not answering InfoRequests
      if (station.OnlineStatus == false && station.CheckSettings)
      {
        // An offline station with CheckSettings set ends with interface and type NA, overriding
        // everything decoded above.
        station.EBInterface = Station.EBInterfaceE.NA;
        station.StationType = Station.StationTypeE.NA;
      }
        
    }

    /// <summary>
    /// Decodes an info reply: byte 44 is the info type, byte 45 the payload length and byte 46
    /// onward the payload. A reply whose announced length exceeds the frame is dropped. Text values
    /// are UTF-16, except the host name, which is ASCII.
    /// </summary>
    void HandleInfoReadReply (byte[] data)
    {
      Station station = GetStation (data, true);
      if (station == null)
        return;

      if (data.Length < 46)
        return;

      IPPackets.InfoType type = (IPPackets.InfoType)data[44];
      int length = data[45];
      if (length > data.Length - 46)
        return;
      byte[] info = new byte[length];

      Array.Copy (data, 46, info, 0, length);
      switch (type)
      {
        case IPPackets.InfoType.CallNr:
          station.CallNr = Encoding.Unicode.GetString (info);
          break;
        case IPPackets.InfoType.Color:
          // Three or more bytes set the colour from red, green and blue with full alpha; one or
          // two bytes leave it unchanged, and an empty payload sets white.
          if (length >= 3)
            station.MarkColor = Color.FromArgb (info[0], info[1], info[2]).ToArgb ();
          else if (length > 0)
            break;
          else
            station.MarkColor = Color.FromArgb (0xFF, 0xFF, 0xFF).ToArgb ();
          break;
        case IPPackets.InfoType.Description:
          station.Description = Encoding.Unicode.GetString (info);
          break;
        case IPPackets.InfoType.Password:
          station.StoredPassword = Encoding.Unicode.GetString (info);
          break;
        case IPPackets.InfoType.HostName:
          station.HostName = Encoding.ASCII.GetString (info);
          break;

        case IPPackets.InfoType.Credentials:
          // wenn ET901, dann steht in "data" ein Hashwert des Benutzernamen und des Passwort am Anfang
          // der Passwort-Hash ist nur der ET901-Passwort-wert, den z.B. die Applikation intern speichern kann
          // am Gerät wird von der ET901-Passwort-Eingabe ein weiterer Hash aus dem eingegebenen Passwort, dem Benutzernamen,
          // und der MAC-Adresse des Gerätes gebildet anhand des die Bestätigung (Zulassung) erfolgt)
          // Das Programm speichert den ET901-Passwort-Hash beim Öffnen der Config-Page (nach dem Einloggen).
          // Anhand des Passwort-Hashes validiert sich das Programm auch im Hintergrund (ohne Nutzereingabe)
          if (info.Length >= 38)
          {
            // An all-zero payload leaves the stored credentials untouched.
            bool isEmpty = true;
            for (int i = 0; i < info.Length; i++)
              if ((byte) (info[i]) != 0)
              {
                isEmpty = false;
                  break;
              }

            if (!isEmpty)
            {
              // hash code etc
              byte[] hashCodeStored = new byte[6];
              // Bytes 0-5 are the stored hash, and bytes 6-37 the user name padded with NUL
              // characters, which are trimmed.
              Array.Copy (info, 0, hashCodeStored, 0, 6);
              station.LogonHashCodeStored = hashCodeStored;

              // user name
              byte[] userNameStored = new byte[32];
              Array.Copy (info, 6, userNameStored, 0, 32);
              station.LogonUserName = Encoding.ASCII.GetString (userNameStored).TrimEnd ('\0');

              // When the stored hash equals the station's LogonHashCode, the password is set to
              // empty; otherwise a fixed non-empty string is stored.
              if (station.LogonHashCode.SequenceEqual (station.LogonHashCodeStored))
              {
                station.LogonPassword = string.Empty;
              }
              else
              {
                station.LogonPassword = "%bc$t";
              }
            }
          }
          break;

        case IPPackets.InfoType.RFPI:
          // schauen ob die Payload-Länge stimmt, sonst wird die Länge in der darunterliegenden if-Bedinung nicht beachtet
          if (info.Length >= 10)
          {
            // Two five-byte values, taken from bytes 0-4 and 5-9.
            byte[] _rfpi0 = new byte[5];
            byte[] _rfpi1 = new byte[5];

            Array.Copy (info, 0, _rfpi0, 0, 5);
            Array.Copy (info, 5, _rfpi1, 0, 5);

            station.RFPI0 = _rfpi0;
            station.RFPI1 = _rfpi1;
          }
          break;

        case IPPackets.InfoType.TunnelIP:
          // address, mask, owner MAC; address 0.0.0.0 = no tunnel
          if (info.Length >= 14)
          {
            // Bytes 0-3 are the address, 4-7 the mask and 8-13 the owner MAC.
            station.TunnelIPAddress = Station.IPToString (new byte[] { info[0], info[1], info[2], info[3] });
            station.TunnelSubnetMask = Station.IPToString (new byte[] { info[4], info[5], info[6], info[7] });
            station.TunnelOwnerMac = Station.MacToString (new byte[] { info[8], info[9], info[10], info[11], info[12], info[13] });
          }
          break;
      }
    }


    /// <summary>
    /// Handles the two system blocks requested by QuerySettingsDo, each required to be exactly 104
    /// bytes: 0x04 0x20 in bytes 46-47 carries the IP settings, 0x08 0x00 the SNMP settings. Bytes
    /// 46 and 47 are read before any length check, so a shorter frame throws and is logged by the
    /// receive callback.
    /// </summary>
    void HandleSystemReadReply (byte[] data)
    {
      Station station = GetStation (data, true);
      if (station == null)
        return;

      if (data[46] == 0x04 && data[47] == 0x20 && data.Length == 104 && station != null)
      {
        byte[] ipAddress = new byte[] { data[48], data[49], data[50], data[51] };
        byte[] routerIP = new byte[] { data[52], data[53], data[54], data[55] };
        byte[] centralIP = new byte[] { data[56], data[57], data[58], data[59] };
        byte[] subnetMask = new byte[] { data[60], data[61], data[62], data[63] };
        byte[] fallbackIP = new byte[] { data[64], data[65], data[66], data[67] };
        // Ports are big-endian, e.g. bytes 0x1F and 0x90 give 8080.
        int fallbackPort = (data[68] << 8) + data[69];
        int fallbackPort3 = (data[70] << 8) + data[71];
        byte[] fallbackIP3 = new byte[] { data[72], data[73], data[74], data[75] };
        int firstPort = (data[80] << 8) + data[81];
        byte speedDuplex = data[82];
        bool enableDHCP = data[83] > 0;
        bool dynamicLogin = data[84] > 0;
        byte garpOf = data[85];
        // Byte 85 is kept whole in GarpUpDownlinks and also split into bits: bit 0 is GarpActive,
        // bit 2 DisableDownlink and bit 3 OfflineLed.
        bool garpActive = (data[85] & 0x01) > 0;
        bool disableDownlink = (data[85] & 0x04) > 0;
        bool offlineLed = (data[85] & 0x08) > 0;
        uint vlanTag = (uint)((data[86]) << 8) + data[87];
        byte bootMode = data[88];

        // While the station is Programming, the readback confirms or rejects the write; while it
        // is Querying, the readback is copied into the station. In any other state only the write
        // flag below is updated.
        if (station.Status == Station.StatusE.Programming)
        {
          // With DHCP requested, any readback counts as success. Otherwise every static address,
          // port, flag, VLAN tag and boot mode, plus the first fallback address and port, must
          // equal the pending values.
          if (station.EnableDHCPReal ||

              // check for all static settings
              (!station.EnableDHCPReal &&
               station.IPAddressReal == Station.IPToString (ipAddress) &&
               station.RouterIPReal == Station.IPToString (routerIP) &&
               station.CentralIPReal == Station.IPToString (centralIP) &&
               station.SubnetMaskReal == Station.IPToString (subnetMask) &&
               station.FirstPortReal == firstPort &&
               station.SpeedDuplex == speedDuplex &&
               station.EnableDHCP == enableDHCP &&
               station.DynamicLogin == dynamicLogin &&
               station.GarpActive == garpActive &&
               station.DisableDownlink == disableDownlink &&
               station.OfflineLed == offlineLed &&
               station.VlanTag == vlanTag &&
               station.BootMode == bootMode &&
               station.FallbackIPReal == Station.IPToString (fallbackIP) &&
               station.FallbackPortReal == fallbackPort))
          {
            station.IPAddress = Station.IPToString (ipAddress);
            station.Status = Station.StatusE.Success;
            log.Debug (String.Format ("Mac {0}: programmed succesfully", station.MacAddress));
            // Ends the remote-mode wait in WriteSettings, so the next station can be programmed.
            this.ProgramNextDevice ();
          }
          else
          {
            // ProgramRetryCount is only read here. Below 5 the station stays in Programming and
            // waits for another readback; from 5 on it is marked Failed.
            if (station.ProgramRetryCount < 5)
              log.Debug (String.Format ("Mac {0}: programming failed - RETRY-ATTEMPT #{1}", station.MacAddress, station.ProgramRetryCount));
            else
            {
              station.Status = Station.StatusE.Failed;
              log.Debug (String.Format ("Mac {0}: programming failed", station.MacAddress));
            }
          }
          // Marks the station as answered either way, which ends the SettingsRead poll in
          // QuerySettingsMethode.
          station.SettingsRead = true;
        }
        else if (station.Status == Station.StatusE.Querying)
        {
          station.IPAddress = Station.IPToString (ipAddress);
          station.RouterIP = Station.IPToString (routerIP);
          station.CentralIP = Station.IPToString (centralIP);
          station.SubnetMask = Station.IPToString (subnetMask);
          station.FirstPort = firstPort;
          station.FallbackIP = Station.IPToString (fallbackIP);
          station.FallbackPort = fallbackPort;
          station.FallbackIP3 = Station.IPToString (fallbackIP3);
          station.FallbackPort3 = fallbackPort3;
          station.SpeedDuplex = speedDuplex;
          station.EnableDHCP = enableDHCP;
          station.DynamicLogin = dynamicLogin;
          station.GarpUpDownlinks = garpOf;
          station.GarpActive = garpActive;
          station.DisableDownlink = disableDownlink;
          station.OfflineLed = offlineLed;
          station.VlanTag = vlanTag;
          station.BootMode = bootMode;
          station.SettingsRead = true;
          // Ready ends the query, and SNMP values handled after this point are no longer applied.
          station.Status = Station.StatusE.Ready;

          // (2013-06-20): Only the plugged in Station can change the Mac-Address last byte
          if (StationList.Count == 1 && StationList.ContainsKey ("00:0C:AB:00:00:00"))
          {
            // When the only station is the placeholder entry, it is moved to the key built from
            // the reply's real source MAC, both in StationList and, if that also holds only the
            // placeholder, in StationListOld; the Station object itself is kept.
            const string placeholderKey = "00:0C:AB:00:00:00";
            var newMacKey = Lanbevel.Utils.Functions.Conversions.MacAddressBytesToString (new byte[] { data[6], data[7], data[8], data[9], data[10], data[11] });

            // square station
            // 1.1 renew the new key to station-list
            StationList.Add (newMacKey, StationList[placeholderKey]);
            // 1.2 copy the new mac-address into the station
            StationList[newMacKey].MacAddress = newMacKey;
            // 1.3 delete the old entry from the station - square station stays in store!
            StationList.Remove (placeholderKey);

            // square station
            if (StationListOld.Count == 1 && StationListOld.ContainsKey (placeholderKey))
            {
              StationListOld.Add (newMacKey, StationListOld[placeholderKey]);
              StationListOld[newMacKey].MacAddress = newMacKey;
              StationListOld.Remove (placeholderKey);
            }
          }
        }

        log.Debug (string.Format ("new settings for {0} ({1}): ownIP={7}, subnet={2}, router={3}, central={4}, firstPort={5}, speedDuplex={6}, enableDHCP={7}, dynamicLogin={8}, vlanTag={9}, fallbackIP={10}, fallbackPort={11}, disableDownlink={12}, offlineLed={13}",
                                  station.MacAddress, station.IPAddressReal,
                                  station.SubnetMaskReal, station.RouterIPReal, station.CentralIPReal,
                                  station.FirstPortReal, station.SpeedDuplexReal, station.EnableDHCPReal, station.DynamicLoginReal, station.GarpActiveReal, station.VlanTagReal, station.FallbackIPReal,
                                  station.FallbackPortReal, station.DisableDownlinkReal, station.OfflineLedReal));
        // The same count of Programming and SetFactoryDefault stations as in
        // Station_StatusChanged, refreshing the write flag after this reply.
        int programmingCount = 0;
        foreach (KeyValuePair<string, Station> pair in StationList)
        {
          Station stationElement = pair.Value;
          if (stationElement.Status == Station.StatusE.Programming ||
              stationElement.Status == Station.StatusE.SetFactoryDefault)
            programmingCount++;
        }
        AtLeastOneWriteSettingsRunning = programmingCount > 0;

        return;
      }
      if (data[46] == 0x08 && data[47] == 0x00 && data.Length == 104 && station != null)
      {
        byte[] snmpIP = new byte[] { data[48], data[49], data[50], data[51] };
        byte[] snmpSubnetMask = new byte[] { data[52], data[53], data[54], data[55] };
        byte[] snmpTrapIP1 = new byte[] { data[56], data[57], data[58], data[59] };
        byte[] snmpTrapIP2 = new byte[] { data[60], data[61], data[62], data[63] };
        // Trap ports are big-endian, like the ports in the IP-settings block.
        uint snmpTrapPort1 = (uint)((data[64]) << 8) + data[65];
        uint snmpTrapPort2 = (uint)((data[66]) << 8) + data[67];
        byte snmpOnOff = data[68];

        if (station.Status == Station.StatusE.Querying)
        {
          station.SnmpOnOff = snmpOnOff > 0;
          station.SnmpIP = Station.IPToString (snmpIP);
          station.SnmpSubnetMask = Station.IPToString (snmpSubnetMask);
          // The SNMP mask is also written into SubnetMask; when the IP-settings reply follows, it
          // sets SubnetMask again from its own block.
          station.SubnetMask = Station.IPToString (snmpSubnetMask);
          station.SnmpTrapIP1 = Station.IPToString (snmpTrapIP1);
          station.SnmpTrapPort1 = snmpTrapPort1;
          station.SnmpTrapIP2 = Station.IPToString (snmpTrapIP2);
          station.SnmpTrapPort2 = snmpTrapPort2;
        }
        log.Debug (string.Format ("new snmp settings for {0} ({1}): SnmpOnOff={2}, SnmpIP={3}, SnmpSubnetMask={4}, SnmpTrapIP1={5}, SnmpTrapPort1={6}, SnmpTrapIP2={7}, SnmpTrapPort2={8}",
                                  station.MacAddress, station.IPAddress,
                                  station.SnmpOnOffReal, station.SnmpIPReal, station.SnmpSubnetMaskReal, station.SnmpTrapIP1Real, station.SnmpTrapPort1Real, station.SnmpTrapIP2Real,
                                  station.SnmpTrapPort2Real));
      }
    }

    /// <summary>
    /// A non-zero byte 45 means success, and the station moves to Success or Failed accordingly. No
    /// length check precedes the reads, so a short frame throws into the receive callback's
    /// handler.
    /// </summary>
    void HandleSetFactoryDefaultReply (byte[] data)
    {
      Station station = GetStation (data);
      if (station == null)
        return;

      IPPackets.InfoType type = (IPPackets.InfoType)data[44];
      bool success = data[45] != 0;
      log.Debug (string.Format ("new SetFactoryDefaultReply for {0} ({1}):{2}:sucess={3}", station.MacAddress, station.IPAddress, type, success));
      if (success)
        station.Status = Station.StatusE.Success;
      else
        station.Status = Station.StatusE.Failed;
    }

    void HandleSoftwareVersionLongReply (byte[] data)
    {
      Station station = GetStation (data);
      if (station == null)
        return;

      if (data.Length < 46)
        return;

      // Here the type comes from byte 43 alone, not from the 16-bit value in bytes 42-43 used for
      // dispatch.
      IPPackets.MessageType messageType = (IPPackets.MessageType)data[43];

      int length = data[45];
      if (length > data.Length - 46)
        return;

      if (messageType == IPPackets.MessageType.LongSoftwareVersionReply && length >= 4)
      {
        byte majorVersion = data[46];
        byte minorVersion = data[47];
        // Byte 46 is the major version, 47 the minor, and 48-49 a big-endian build number, e.g.
        // 0x01 0x2C gives 300.
        int buildNumber = (data[48] << 8) + data[49];

        station.MajorVersion = majorVersion;
        station.MinorVersion = minorVersion;
        station.BuildNumberVersion = buildNumber;
        station.HasExtendedVersion = true;
      }

      if (length > 4)
      {
        // Whatever follows the four version bytes is read as UTF-16 text, e.g. a length of 24
        // leaves 20 bytes, i.e. ten characters. This runs whenever the length exceeds 4.
        int textLength = length - /*major*/1 - /*minor*/1 - /*buildnumber*/2;
        station.StationTypeString = Encoding.Unicode.GetString (data, 50, textLength);
      }
    }

    void HandleFirmwareTypeName (byte[] data)
    {
      Station station = GetStation (data);
      if (station == null)
        return;

      if (data.Length < 46)
        return;

      IPPackets.MessageType messageType = (IPPackets.MessageType)data[43];

      int length = data[45];
      if (length < 1 || length > data.Length - 46)
        return;

      if (messageType == IPPackets.MessageType.FirmwareTypeNameReply)
      {
        byte firmwareType = data[46];

        station.FirmwareType = firmwareType;

        // Byte 46 is the type number and the remaining length-1 bytes from 47 are ASCII text; a
        // length of 1 gives an empty string.
        int textLength = length - /*firmware type*/1;
        station.FirmwareTypeString = Encoding.ASCII.GetString (data, 47, textLength);
      }
    }

    void HandleRedundancyState (byte[] data)
    {
      Station station = GetStation (data);
      if (station == null)
        return;

      IPPackets.MessageType messageType = (IPPackets.MessageType)data[43];
      if (data.Length < 51)
        return;

      IPPackets.MessageSubtype messageSubType = (IPPackets.MessageSubtype)data[44];
      int length = data[45];

      if (messageType == IPPackets.MessageType.RedundancyStateReply &&
          messageSubType == IPPackets.MessageSubtype.Default)
      {
        // Bytes 48-50 hold the three connection states; byte 44 must carry the default subtype.
        station.Connection1 = data[48];
        station.Connection2 = data[49];
        station.Connection3 = data[50];
      }
    }

    /// <summary>
    /// Forwards the raw frame, with its station, to the static DownloadReply event.
    /// </summary>
    void HandleDownloadReply (byte[] data)
    {
      Station station = GetStation (data);
      if (station == null)
        return;

      DownloadReplyEventArgs downloadReplyEventArgs = new DownloadReplyEventArgs ();
      downloadReplyEventArgs.Station = station;
      downloadReplyEventArgs.Data = data;
      this.OnDownloadReply (downloadReplyEventArgs);
    }

    /// <summary>
    /// Raises the static AnyReply event for every unclaimed packet whose station is known;
    /// IPLibrary_AnyReply filters these for SendDataAndWaitForReply.
    /// </summary>
    void HandleAnyReply (byte[] data)
    {
      Station station = GetStation (data);
      if (station == null)
        return;

      AnyReplyEventArgs anyReplyEventArgs = new AnyReplyEventArgs ();
      anyReplyEventArgs.Station = station;
      anyReplyEventArgs.Data = data;
      this.OnAnyReply (anyReplyEventArgs);
    }

    /// <summary>
    /// Receives the station and the entire frame, headers included.
    /// </summary>
    public delegate void CallbackBfinTraceDelegate (Station station, byte[] message);
    void HandleBfinTrace (byte[] data)
    {
      Station station = GetStation (data);
      if (station == null)
        return;

      if (CallbackBfinTrace != null) CallbackBfinTrace (station, data);
    }

    /// <summary>
    /// Byte 44 must be 0x90. Byte 45 minus 5 gives the text length, byte 46 the DECT module, and
    /// the text is read as single-byte characters from byte 47. A byte 45 below 6 yields no text,
    /// and nothing happens.
    /// </summary>
    void HandleDectDebugMessage (byte[] data)
    {
      Station station = GetStation (data);
      if (station == null)
        return;

      if (data.Length < 47)
        return;

      if (0x90 == data[44])
      {
        int length = data[45] - 5;
        int dectModule = data[46];
        if (length > data.Length - 47)
          return;
        string msg = string.Empty;
        for (int i = 0; i < length; i++)
          msg += ((char)data[47 + i]).ToString ();

        if (msg.Length > 0)
        {
          // Byte 43 selects the action: 0xF1 goes to the callback DectDebug registered for that
          // module, while 0xF2 and 0xF3 open an error or information box on the receive thread,
          // which blocks that thread until the box is closed.
          if (0xf1 == data[43] && dectModule < callbackDectDebugDelegate.Length &&
              null != callbackDectDebugDelegate[dectModule])
            callbackDectDebugDelegate[dectModule] (station, dectModule, msg);

          if (0xf2 == data[43])
            MessageBox.Show (msg, "Dect Module Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

          if (0xf3 == data[43])
            MessageBox.Show (msg, "Dect Module Message", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
      }
    }

    public delegate void CallbackDectDebug (Station station, int moduleId, string message);
    /// <summary>
    /// Two slots, indexed by module number 0 or 1; DectDebug fills them.
    /// </summary>
    CallbackDectDebug[] callbackDectDebugDelegate = new CallbackDectDebug[2] { null, null };

    void DownloadAriEpeiReplyMessage (byte[] data)
    {
      // Needs the 46-byte header plus a full 64-byte payload; no station lookup is done.
      if (data.Length < 46 + 64)
        return;

      // With 0x90 in byte 44, byte 45 is the address passed on and bytes 46-109 the payload.
      if (0x90 == data[44])
      {
        int adr = data[45];
        if (callbackARIEPEIReadDataDelegate != null)
        {
          byte[] payload = new byte[64];
          Array.Copy (data, 46, payload, 0, 64);
          callbackARIEPEIReadDataDelegate (adr, payload);
        }
      }
    }

    void HandleReaderMessage (byte[] data)
    {
      Station station = GetStation (data);
      if (station == null)
        return;

      ReaderMessageEventArgs readerMessageEventArgs = new ReaderMessageEventArgs ();
      readerMessageEventArgs.Station = station;
      readerMessageEventArgs.Data = GetReaderMessageData (data);
      this.OnReaderMessage (readerMessageEventArgs);
    }

    /// <summary>
    /// Extracts the payload of a Reader frame. Bytes 38-39 are the UDP length, which covers the
    /// 8-byte UDP header and the 2-byte message type, so subtracting 10 leaves the payload starting
    /// at byte 44; e.g. a UDP length of 30 gives 20 bytes. Any other frame, or a failure, returns
    /// the input unchanged.
    /// </summary>
    public byte[] GetReaderMessageData (byte[] allData)
    {
      try
      {
        if (allData.Length < 44)
          return allData;
        Int32 subtype = (allData[42] << 8) + allData[43];
        if (subtype != (Int32)IPPackets.MessageType.Reader)
          return allData;

        Int32 readerMessageLength = (allData[38] << 8) + allData[39] - THREAD_END_RETRIES;
        byte[] data = new byte[readerMessageLength];
        Array.Copy (allData, 44, data, 0, readerMessageLength);
        return data;
      }
      catch (Exception) { }
      return allData;
    }

    void HandleWIDownloadProgress (byte[] data)
    {
      Station station = GetStation (data);
      IPPackets.MessageType messageType = (IPPackets.MessageType)data[43];
      int length = data[44];

      if (messageType == IPPackets.MessageType.WIDownloadProgress)
      {
        if (length == 4)
        {
          // Four little-endian bytes from 45, e.g. 0x10 0x27 0x00 0x00 gives 10000; byte 44 must
          // announce exactly 4.
          UInt64 progress = (UInt64)data[45] + (UInt64)(data[46] << 8) + (UInt64)(data[47] << 16) + (UInt64)(data[48] << 24);

          System.Console.WriteLine ("InternalDownload: {0:X8}", progress);
          if (station != null) station.DownloadProgressWIInternal = (Int64)progress;
        }
      }
    }

    /// <summary>
    /// Byte 44 must announce 2; byte 45 is the module and byte 46 the error code. Code 0 just sets
    /// the internal progress to -1. Any other code also marks the station DownloadFailed and shows
    /// a message box on the receive thread.
    /// </summary>
    void HandleWIDownloadErrorCode (byte[] data)
    {
      Station station = GetStation (data);
      IPPackets.MessageType messageType = (IPPackets.MessageType)data[43];
      int length = data[44];

      if (messageType == IPPackets.MessageType.WIDownloadErrorCode)
      {
        if (length == 2)
        {
          byte dectModule = data[45];
          byte errorCode = data[46];

          System.Console.WriteLine ("InternalDownload: Module#{0}, Error={1}", dectModule, errorCode);
          if (station == null)
            return;
          if (errorCode == 0) // no error
            station.DownloadProgressWIInternal = -1;
          else
          {
            station.Status = Station.StatusE.DownloadFailed;
            station.DownloadProgressWIInternal = -1;
            MessageBox.Show (String.Format ("Module:{0}, Error:{1}", dectModule, errorCode), "WI Download Error");
          }
        }
      }
    }

    void HandleDectEEPROMReplyMessage (byte[] data)
    {
      System.Console.WriteLine ("--> DECT Reply Message");

      Station station = GetStation (data);
      if (station == null)
        return;

      if (data.Length < 50)
        return;

      if (0x90 == data[44])
      {
        int length = data[45];
        int module_id = data[46];
        int payloadLength = data[47];
        // The address is little-endian, e.g. 0x34 and 0x12 give 0x1234. The payload length in byte
        // 47 must fit behind the 50-byte header.
        int addr = data[48] + data[49] * 256;
        if (payloadLength > data.Length - 50)
          return;

        if (callbackEEPROMReadDataDelegate != null)
        {
          byte[] payload = new byte[payloadLength];
          Array.Copy (data, 50, payload, 0, payloadLength);
          callbackEEPROMReadDataDelegate (module_id, addr, payload);
        }
      }
    }
    #endregion Private Methodes

    #region Programming Hardware
    /// <summary>
    /// Must follow a successful Open. Removing the handler before adding it keeps repeated calls
    /// from subscribing the callback twice; removing a handler that is not attached does nothing.
    /// </summary>
    public void ChangeAdapter ()
    {
      // Adapter hat sich im Netzwerk geändert
      this.Pcap.SetMinToCopy (32);
      this.Pcap.OnReceivePacket -= new dotnetWinpCap.ReceivePacket (Pcap_OnReceivePacket);
      this.Pcap.OnReceivePacket += new dotnetWinpCap.ReceivePacket (Pcap_OnReceivePacket);
      this.Pcap.StartListen ();
    }


    /// <summary>
    /// Runs IPDownloadThread.DownloadMethod on a background thread and returns at once; the DECT,
    /// lookup-table and MAC helpers below all use this path with a configured Download.
    /// </summary>
    public void FirmwareUpload (Station[] ipStations, Download download, IPDownloadThread.Callback callbackHandler)
    {
      IPDownloadThread downloadThread = new IPDownloadThread (this.Pcap, this, MyMac, MyIP, ipStations, callbackHandler, download);

      Thread thread = new Thread (new ThreadStart (downloadThread.DownloadMethod));
      thread.IsBackground = true;
      thread.Start ();
    }

    /// <summary>
    /// Synchronous transfer to one DECT module: a start command, then blocks of up to 128 bytes,
    /// then a finish command. Each step needs a DownloadReply with 0x90 in byte 44 within 500 ms;
    /// any failure shows a message box and stops the transfer.
    /// </summary>
    public void DectUpload (Station station, int moduleId, string fileName, Download.ProgressCallback progressCallback)
    {
      Download download = new Download (DownloadStationType.DOWNLOAD_STATION_DECT);
      download.ReadFile (fileName);

      byte[] cmd = new byte[] { 0xa0, (byte)moduleId, 0x00, 0x00, 0x00 };
      byte[] returnValues = SendDataAndWaitForReply (IPPackets.MessageType.Download, station, cmd,
                                   THREAD_END_WAIT_TIME, IPPackets.MessageType.DownloadReply);
      if (returnValues == null || returnValues[44] != 0x90)
      {
        MessageBox.Show ("Error downloading firmware: code=0x" + (returnValues == null ? "--" : returnValues[44].ToString ("X2")));
        return;
      }

      for (uint addr = 0; addr < download.MaxAddress; )
      {
        byte[] bin = download.GetDataBin (addr, 128);  // 64byte or better double-word?, MAX = 128
        // Block layout: command 0xA1, the data length, a 32-bit big-endian address, then the data
        // from offset 6.
        cmd = new byte[bin.Length + 6];
        Array.Copy (bin, 0, cmd, 6, bin.Length);
        cmd[0] = 0xa1;
        cmd[1] = (byte)bin.Length;
        cmd[2] = (byte)((addr >> 24) & 0xff);
        cmd[3] = (byte)((addr >> 16) & 0xff);
        cmd[4] = (byte)((addr >> 8) & 0xff);
        cmd[5] = (byte)((addr >> 0) & 0xff);

        returnValues = SendDataAndWaitForReply (IPPackets.MessageType.Download, station, cmd,
                              THREAD_END_WAIT_TIME, IPPackets.MessageType.DownloadReply);
        // The next address comes from the reply, bytes 46-49 big-endian, so the device decides how
        // far the transfer advances; e.g. 0x00 0x00 0x00 0x80 after the first 128-byte block
        // continues at 128. The loop ends once the address reaches MaxAddress.
        if (returnValues != null && returnValues[44] == 0x90)
          addr = (uint)((returnValues[46] << 24) + (returnValues[47] << 16) + (returnValues[48] << 8) + returnValues[49]);
        else
        {
          MessageBox.Show ("Error downloading firmware: code=0x" + (returnValues == null ? "--" : returnValues[44].ToString (
                           "X2")));
          return;
        }

        // Reports progress as the confirmed address on a scale from 0 to MaxAddress.
        if (progressCallback != null)
          progressCallback (this, new Download.ProgressCallbackEventArgs (0,
                                                                     download.MaxAddress, addr));

        Thread.Sleep (1); // sonst wirft Outlook einen Fehler - Netzwerkauslastung
      }

      cmd = new byte[] { 0xa2, 0x00, 0x00, 0x00, 0x00 };  // upload fertig

      returnValues = SendDataAndWaitForReply (IPPackets.MessageType.Download, station, cmd,
                              THREAD_END_WAIT_TIME, IPPackets.MessageType.DownloadReply);
      if (returnValues == null || returnValues[44] != 0x90)
      {
        MessageBox.Show ("Error downloading firmware: code=0x" + (returnValues == null ? "--" : returnValues[44].ToString (
                             "X2")));
        return;
      }
      DectRestart (station, moduleId, DownloadStationType.DOWNLOAD_STATION_DECT);
    }

    public void BlackfinSetMac (Station station, Byte[] mac_adress)
    {
      Download download = new Download (DownloadStationType.DOWNLOAD_STATION_BLACKFIN_SET_MAC);
      download.SetDectEEPROMData (mac_adress);
      Station[] ipStations = new Station[1];
      ipStations[0] = station;
      FirmwareUpload (ipStations, download, null);
    }

    public void DectDebug (Station station, int dect_module, Boolean activate, CallbackDectDebug callback)
    {
      Download download = new Download (DownloadStationType.DOWNLOAD_STATION_DECT_DEBUG);
      download.SetDectModule (dect_module);
      download.SetDectDebug (activate);
      // Registered before the upload starts, so debug replies for this module reach the callback;
      // dect_module must be 0 or 1.
      callbackDectDebugDelegate[dect_module] = callback;

      Station[] ipStations = new Station[1];
      ipStations[0] = station;
      FirmwareUpload (ipStations, download, null);
    }

    public void DectWriteEEPROM (Station station, int dect_module, Byte[] data)
    {
      Download download = new Download (DownloadStationType.DOWNLOAD_STATION_DECT_EPROM_WRITE);
      download.SetDectModule (dect_module);
      download.SetDectEEPROMData (data);
      Station[] ipStations = new Station[1];
      ipStations[0] = station;
      FirmwareUpload (ipStations, download, null);
    }

    CallbackEEPROM_ReadData callbackEEPROMReadDataDelegate;
    public void DectReadEEPROM (Station station, int dect_module, Byte[] data, CallbackEEPROM_ReadData callback)
    {
      Download download = new Download (DownloadStationType.DOWNLOAD_STATION_DECT_EPROM_READ);
      download.SetDectModule (dect_module);
      download.SetDectEEPROMData (data);

      // A single field, so a later read request replaces the callback of an earlier one.
      this.callbackEEPROMReadDataDelegate = callback;

      Station[] ipStations = new Station[1];
      ipStations[0] = station;
      FirmwareUpload (ipStations, download, null);
    }

    public void WriteConfigLookupTable (Station station, Byte[] data)
    {
      Download download = new Download (DownloadStationType.DOWNLOAD_STATION_DECT_ARI_EPEI_WRITE);
      download.SetDectEEPROMData (data);
      // The data length becomes the download's end address.
      download.SetMaxAdress ((uint)data.Length);
      Station[] ipStations = new Station[1];
      ipStations[0] = station;
      FirmwareUpload (ipStations, download, null);
    }

    CallbackARIEPEI_ReadData callbackARIEPEIReadDataDelegate;
    public void ReadLookupTable (Station station, Byte[] data, UInt32 block, CallbackARIEPEI_ReadData callback)
    {
      Download download = new Download (DownloadStationType.DOWNLOAD_STATION_DECT_ARI_EPEI_READ);
      download.SetDectEEPROMData (data);
      // The block number is carried in the download's maximum address.
      download.SetMaxAdress (block);
      this.callbackARIEPEIReadDataDelegate = callback;
      Station[] ipStations = new Station[1];
      ipStations[0] = station;
      FirmwareUpload (ipStations, download, null);
    }

    /// <summary>
    /// Sends a fire-and-forget start command carrying the module number. Only the two restart types
    /// produce a packet; any other type sends nothing.
    /// </summary>
    public void DectRestart (Station station, int dect_module, DownloadStationType which_one)
    {
      byte[] initPacket = new byte[1];
      initPacket[0] = (byte)dect_module;

      if (which_one == DownloadStationType.DOWNLOAD_STATION_DECT_RESTART_MODULE)
        WritePacket (station, IPPackets.MessageType.SystemStartModule, IPPackets.InfoType.All,
          initPacket, false);
      if (which_one == DownloadStationType.DOWNLOAD_STATION_DECT_RESTART_BFIN)
        WritePacket (station, IPPackets.MessageType.SystemStart, IPPackets.InfoType.All,
          initPacket, false);
    }

    /// <summary>
    /// Command 0xF5 with the level truncated to one byte; waits up to 4 s for a reply of any type
    /// from the station.
    /// </summary>
    public byte[] WIBlackfinSetTrace (Station station, Int32 diagLevel)
    {
      byte[] cmd = new byte[] { 0xf5, 0x00, 0x00, 0x00, 0x00 };
      cmd[1] = (byte)diagLevel;
      return SendDataAndWaitForReply (IPPackets.MessageType.Download, station, cmd, 4000);
    }

    /// <summary>
    /// Copies the first four bytes of byte4 into the command; an array shorter than four throws.
    /// </summary>
    public byte[] WISendFooMsg (Station station, Byte[] byte4)
    {
      byte[] cmd = new byte[] { 0xf6, 0x00, 0x00, 0x00, 0x00 };
      cmd[1] = byte4[0];
      cmd[2] = byte4[1];
      cmd[3] = byte4[2];
      cmd[4] = byte4[3];
      return SendDataAndWaitForReply (IPPackets.MessageType.Download, station, cmd, 4000);
    }

    /// <summary>
    /// Builds a request for eight bytes at addr, wraps it in a 0xB1 download command for the
    /// module, and waits up to 300 ms for a DectEEPROMReply; HandleDectEEPROMReplyMessage also
    /// passes that reply to any registered callback.
    /// </summary>
    public byte[] WIReadEEPROM (Station station, Byte module, Int32 addr)
    {
      byte low_byte = (byte)(addr & 0xFF);
      byte high_byte = (byte)((addr >> 8) & 0xFF);

      /*
       * Dies ist die Message "GcpReadGemac" mit den Parametern:
       * type = data		payload = 8
       * phyAddr = 0			PhyRegAddr = 0
       * startAddr = addr
       * size = 8
       */
      byte[] gemacRead = new byte[] {
         0xff, 0xff, 0x4d, 0x02, 0x06, 0x3c, 0x08, 0x00, 0x08,
         low_byte, high_byte,
         0x00 /*checksum*/
      };

      // Checksum ermitteln alle Nutzdaten (Feldänge bis vor Prüfsumme) aufsummieren
      int chk = 0;
      // The checksum adds bytes 5 through 10 and keeps the low byte, e.g. addr 0x0102 gives
      // 0x3C+0x08+0x00+0x08+0x02+0x01 = 0x4F.
      for (int i = 5; i <= 10; i++)
        chk += gemacRead[i];
      gemacRead[gemacRead.Length - 1] = (byte)(chk & 0xFF);

      // Wrapper layout: command, inner length, two zero bytes, module, a zero byte, then the inner
      // message from offset 6.
      byte[] downloadWrite = new byte[gemacRead.Length + 6];
      Array.Copy (gemacRead, 0, downloadWrite, 6, gemacRead.Length);
      downloadWrite[0] = 0xb1;
      downloadWrite[1] = (byte)gemacRead.Length;
      downloadWrite[2] = 0x00;
      downloadWrite[3] = 0x00;
      downloadWrite[4] = module;
      downloadWrite[5] = 0x00;

      return SendDataAndWaitForReply (IPPackets.MessageType.Download, station,
                                                              downloadWrite, 300, IPPackets.MessageType.DectEEPROMReply);
    }

    /// <summary>
    /// Like WIReadEEPROM, but the values are appended after byte 10. Byte 4 carries 6 plus the
    /// value count and byte 8 the value count, and the command is 0xB0.
    /// </summary>
    public byte[] WIWriteEEPROM (Station station, Byte module, Int32 addr, Byte[] val)
    {
      byte low_byte = (byte)(addr & 0xFF);
      byte high_byte = (byte)((addr >> 8) & 0xFF);

      /* entspricht Message "GcpWriteGemac", payload = 6 + size
       */
      byte[] gemacWrite = new byte[] {
         0xff, 0xff, 0x4d, 0x02, (byte)(6 + val.Length), 0x3b, 0x08, 0x00, (byte)(val.Length),
         low_byte, high_byte };

      byte[] newArray = new byte[gemacWrite.Length + val.Length + 1];
      Array.Copy (gemacWrite, 0, newArray, 0, gemacWrite.Length);
      Array.Copy (val, 0, newArray, 11, val.Length);
      // Checksum ermitteln alle Nutzdaten (Feldänge bis vor Prüfsumme) aufsummieren
      int chk = 0;
      // Sums bytes 5 through 10 plus the values, e.g. two values cover bytes 5-12 of a 14-byte
      // array; the total modulo 256 goes into the last byte.
      for (int i = 0 + 5; i <= 10 + val.Length; i++)
        chk += newArray[i];
      newArray[newArray.Length - 1] = (byte)(chk % 256);

      byte[] downloadWrite = new byte[newArray.Length + 6];
      Array.Copy (newArray, 0, downloadWrite, 6, newArray.Length);
      downloadWrite[0] = 0xb0;
      downloadWrite[1] = (byte)newArray.Length;
      downloadWrite[2] = 0x00;
      downloadWrite[3] = 0x00;
      downloadWrite[4] = module;
      downloadWrite[5] = 0x00;

      return SendDataAndWaitForReply (IPPackets.MessageType.Download, station,
                                                              downloadWrite, 300, IPPackets.MessageType.DectEEPROMReply);
    }

    /// <summary>
    /// Asks for entry 0 first, whose reply gives the entry count in byte 46, then fetches entries 1
    /// to count one by one with 500 ms timeouts. Returns null when the first reply fails. Entries
    /// whose reply fails are skipped, so the list can be shorter than announced.
    /// </summary>
    public BindingList<IpeiEntry> WIReadLookupTable (Station station)
    {
      BindingList<IpeiEntry> ipeiLookupTable = null;

      byte[] data = new byte[] { 0 };
      byte[] returnValues = SendDataAndWaitForReply (IPPackets.MessageType.DectIpeiLookuptableRead, station, data,
                                    THREAD_END_WAIT_TIME, IPPackets.MessageType.DectIpeiLookuptableReadReply);
      if (returnValues != null && returnValues[44] == 0x90)
      {
        // returnValues:   46 = NumberOfIpeiEntries, 47 = BlockSize(64), [48..111] = ipeisBlock(64)
        ipeiLookupTable = new BindingList<IpeiEntry> ();
        byte numberOfIpeiEntries = returnValues[46];
        for (byte i = 0; i < numberOfIpeiEntries; i++)
        {
          data = new byte[] { (byte)(i + 1) };
          returnValues = SendDataAndWaitForReply (IPPackets.MessageType.DectIpeiLookuptableRead, station, data,
                                  THREAD_END_WAIT_TIME, IPPackets.MessageType.DectIpeiLookuptableReadReply);
          // Byte 46 equal to 0xFF means enabled, byte 47 is the mode, and bytes 48-53 are the six
          // IPEI bytes.
          if (returnValues != null && returnValues[44] == 0x90)
          {
            // returnValues:   46 = Enable(0xff/0x00), 47 = Mode, 48..53 = ObjectID(6)
            IpeiEntry lookupEntry = new IpeiEntry ();
            lookupEntry.Enabled = (returnValues[46] == 0xff) ? true : false;
            lookupEntry.Mode = returnValues[47];
            lookupEntry.IpeiNr[0] = returnValues[48];
            lookupEntry.IpeiNr[1] = returnValues[49];
            lookupEntry.IpeiNr[2] = returnValues[50];
            lookupEntry.IpeiNr[3] = returnValues[51];
            lookupEntry.IpeiNr[4] = returnValues[52];
            lookupEntry.IpeiNr[5] = returnValues[53];
            ipeiLookupTable.Add (lookupEntry);
          }
        }
      }
      return ipeiLookupTable;
    }

    /// <summary>
    /// Sends a header with the entry count, then one 10-byte record per entry with its index first;
    /// replies to the records are not checked. The station is then rebooted and polled until it
    /// answers or the rounds run out. Returns false only when the header gets no reply.
    /// </summary>
    public Boolean WIWriteLookupTable (Station station, BindingList<IpeiEntry> lookupTable)
    {
      // lookupTable: 46 = CheckSum, 47 = NumberOfIpeiEntries, 48..111 = ipeisBlock(64)
      byte[] data = new byte[3] { 0x00, 0x00, (byte)lookupTable.Count };
      // returnValues:   46 = Enable(0xff/0x00), 47 = Mode, 48..53 = ObjectID(6)
      byte[] returnValues = SendDataAndWaitForReply (IPPackets.MessageType.DectIpeiLookuptableWrite, station, data,
                                    THREAD_END_WAIT_TIME, IPPackets.MessageType.DectIpeiLookuptableWriteReply);
      if (returnValues != null)
      {
        // The count is cast to byte, so the header and loop use Count modulo 256.
        for (byte i = 0; i < (byte)lookupTable.Count; i++)
        {
          data = new byte[10] {(byte)(i+1), 0x00,
            lookupTable[i].Enabled ? (byte)0xff : (byte)0, lookupTable[i].Mode,
            lookupTable[i].IpeiNr[0], lookupTable[i].IpeiNr[1], lookupTable[i].IpeiNr[2],
            lookupTable[i].IpeiNr[3], lookupTable[i].IpeiNr[4], lookupTable[i].IpeiNr[5],};
          returnValues = SendDataAndWaitForReply (IPPackets.MessageType.DectIpeiLookuptableWrite, station, data,
                                    THREAD_END_WAIT_TIME, IPPackets.MessageType.DectIpeiLookuptableWriteReply);
        }
      }
      else
        return false;

      // Reboot-Device after write ipei-list
      System.Threading.Thread.Sleep (THREAD_END_WAIT_TIME);
      // The station is set to Rebooting before the delayed reboot request, which goes to
      // IPAddressOld with THREAD_END_WAIT_TIME (500) passed to the builder.
      station.Status = Station.StatusE.Rebooting;
      byte[] rebootPacket = IPPackets.BuildRebootWithDelayPacket (MyMac,
                                                                  Station.StringToMac (station.MacAddress),
                                                                  MyIP,
                                                                  Station.StringToIP (station.IPAddressOld),
                                                                  THREAD_END_WAIT_TIME,
                                                                  SendRawEther);
      SendPacket (this.Pcap, rebootPacket, "reboot");

      // reboot samt query for new settings (similar to DownlodThread::DownloadMethod())
      System.Threading.Thread.Sleep (7000);
      // After a 7 s pause come up to 15 rounds: each round re-queries a station that is still
      // Rebooting or Undefined and then waits 2 s; a round does nothing for a station in any other
      // state.
      for (int i = 0; i < 15; i++)
      {
        if (station != null)
        {
          if (station.Status == Station.StatusE.Rebooting || station.Status == Station.StatusE.Undefined)
          {
            QuerySettingsDo (this.Pcap, station, MyMac, MyIP);
            System.Threading.Thread.Sleep (2000);
          }
        }
      }
      // A station still Rebooting or Undefined after the rounds is marked QueryingFailed; the
      // method returns true either way.
      if (station != null)
        if (station.Status == Station.StatusE.Rebooting || station.Status == Station.StatusE.Undefined)
          station.Status = Station.StatusE.QueryingFailed;

      return true;
    }

    /// <summary>
    /// Undefined as the expected type accepts the first reply of any type from the station.
    /// </summary>
    public byte[] SendDataAndWaitForReply (IPPackets.MessageType messageType, Station station,
                                           byte[] data, int timeout)
    {
      return SendDataAndWaitForReply (messageType, station, data, timeout, IPPackets.MessageType.Undefined);
    }

    /// <summary>
    /// Sends a generic packet to IPAddressOld and blocks up to timeout ms for a reply from the same
    /// station MAC, optionally of one message type; returns the whole reply frame, or null on
    /// timeout. The lock on the shared mailbox object serializes callers on this instance, and
    /// Monitor.Wait releases it so IPLibrary_AnyReply can store the reply and Pulse.
    /// </summary>
    public byte[] SendDataAndWaitForReply (IPPackets.MessageType messageType, Station station,
                                           byte[] data, int timeout, IPPackets.MessageType expectedReplyType)
    {
      byte[] packet = IPPackets.BuildGenericPacket (messageType, MyMac, Station.StringToMac (station.MacAddress), MyIP,
                                                    Station.StringToIP (station.IPAddressOld), data, SendRawEther);

      lock (waitForAnyReplyLockObject)
      {
        waitForAnyReplyLockObject.Station = station;
        waitForAnyReplyLockObject.Data = null;
        // (2013-03-12): This call should correctly handle the responses based in the observer pattern
        waitForAnyReplyLockObject.ExpectedReplyType = expectedReplyType;

        // Subscribing before the send means a quick reply is not missed; the handler's own lock
        // then waits until Monitor.Wait releases this one.
        AnyReply += new EventHandler<AnyReplyEventArgs> (IPLibrary_AnyReply);

        SendPacket (this.Pcap, packet, messageType.ToString () + " request");

        Monitor.Wait (waitForAnyReplyLockObject, timeout);

        AnyReply -= new EventHandler<AnyReplyEventArgs> (IPLibrary_AnyReply);

        // Data was cleared before sending, so null here means no matching reply arrived within the
        // timeout.
        if (waitForAnyReplyLockObject.Data == null)
        {
          Console.WriteLine ("GET1: waitForDownloadReplyLockObject.Data=<null>");
          return null;
        }
        Console.WriteLine ("GET1: waitForDownloadReplyLockObject.Data=" + waitForAnyReplyLockObject.Data[0]);
        return waitForAnyReplyLockObject.Data;
      }
    }

    /// <summary>
    /// Runs on the receive thread for each AnyReply. It accepts a frame only when the station's MAC
    /// text matches the waiting request and, if a type is expected, that type equals the 16-bit
    /// value in bytes 42-43.
    /// </summary>
    public void IPLibrary_AnyReply (System.Object sender, AnyReplyEventArgs e)
    {
      if (waitForAnyReplyLockObject.Station != null &&
          waitForAnyReplyLockObject.Station.MacAddress == e.Station.MacAddress)
      {
        IPPackets.MessageType messageType;
        try
        {
          // A frame too short for bytes 42-43 counts as Undefined, which only an Undefined
          // expectation accepts.
          messageType = (IPPackets.MessageType)((e.Data[42] << 8) + e.Data[43]);
        }
        catch
        {
          messageType = IPPackets.MessageType.Undefined;
        }
        if (waitForAnyReplyLockObject.ExpectedReplyType == IPPackets.MessageType.Undefined ||
          waitForAnyReplyLockObject.ExpectedReplyType == messageType)
        {
          // Storing the data and pulsing under the lock wakes the waiter in
          // SendDataAndWaitForReply.
          lock (waitForAnyReplyLockObject)
          {
            waitForAnyReplyLockObject.Data = e.Data;
            Monitor.Pulse (waitForAnyReplyLockObject);
          }
        }
      }
    }

    /**
     * It seem, that wait/notify-lock-mechnism sometimes gets lost the previously set e.Data (lock (waitForDownloadReplyLockObject))
     * With this approach the data set will be used instead of the previous mechanism. 
     * one small lock for handling the WaitForAnyReplyLockObject
     */
    internal class WaitForAnyReplyLockObject
    {
      /// <summary>
      /// Starts with no data and an Undefined expected type.
      /// </summary>
      public WaitForAnyReplyLockObject ()
      {
        this.Data = null;
        this.ExpectedReplyType = IPPackets.MessageType.Undefined;
      }
      public Station Station { get; set; }
      public Byte[] Data { get; set; }
      public IPPackets.MessageType ExpectedReplyType { get; set; }
    }
    /// <summary>
    /// One mailbox per instance, used both as the monitor and as the place the reply is left.
    /// </summary>
    WaitForAnyReplyLockObject waitForAnyReplyLockObject = new WaitForAnyReplyLockObject ();

    #endregion Programming Hardware
  }
}
