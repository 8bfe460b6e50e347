// Stands in for the WinPcap .NET wrapper (Lanbevel.Communication.WinPcap: dotnetWinpCap, Device,
// PacketHeader), which is not available. It hands every call on to SharpPcap over libpcap, with the
// members that the project's files call.
using System;
using System.Collections;
using System.Linq;
using System.Net.Sockets;
using Lanbevel.Common.Contracts;
using SharpPcap;
using SharpPcap.LibPcap;

namespace Lanbevel.Communication.WinPcap
{
  /// <summary>Header of a received frame (the project's handlers read only the frame bytes).</summary>
  public class PacketHeader
  {
  }

  /// <summary>A capture adapter as listed by FindAllDevs.</summary>
  public class Device : INetDevice
  {
    public string Name { get; set; }
    public string FriendlyName { get; set; }
    /// <summary>The adapter id: the {GUID} of a Windows device name, else the interface name.</summary>
    public string NameGuid { get { return Name.Contains ("{") ? Name.Substring (Name.IndexOf ('{')) : Name; } }
    public string Description { get; set; }
    public string Address { get; set; }
    public string Netmask { get; set; }
    public byte[] MacAddress { get; set; }

    public override string ToString ()
    {
      return string.IsNullOrEmpty (FriendlyName) ? Description : FriendlyName + " (" + Description + ")";
    }

    public static string GetAdapterInfo (Device device)
    {
      return string.Format ("Adapter: {0}\r\nIP-Address: {1}\r\nMAC-Address: {2}", device,
        device.Address, device.MacAddress == null ? "" : BitConverter.ToString (device.MacAddress).Replace ('-', ':'));
    }
  }

  /// <summary>Opens one adapter, sends raw frames on it and hands received frames to OnReceivePacket.</summary>
  public class dotnetWinpCap
  {
    public delegate void ReceivePacket (object sender, PacketHeader p, byte[] s);
    public event ReceivePacket OnReceivePacket;

    LibPcapLiveDevice device;

    public bool IsOpen { get { return device != null && device.Opened; } }

    public static ArrayList FindAllDevs ()
    {
      ArrayList list = new ArrayList ();
      foreach (LibPcapLiveDevice d in LibPcapLiveDeviceList.New ())
      {
        // the network cards, as WinPcap lists them: up, no loopback, with a MAC address (not
        // libpcap's pseudo devices "any", nflog, dbus, ...)
        if ((d.Interface.Flags & 3) != 2 || d.MacAddress == null)
          continue;
        PcapAddress ip = d.Addresses.FirstOrDefault (a => a.Addr != null && a.Addr.ipAddress != null &&
                                                        a.Addr.ipAddress.AddressFamily == AddressFamily.InterNetwork);
        list.Add (new Device
        {
          Name = d.Name,
          Description = d.Description ?? d.Name,
          Address = ip == null ? null : ip.Addr.ipAddress.ToString (),
          Netmask = ip == null || ip.Netmask == null ? null : ip.Netmask.ipAddress.ToString (),
          MacAddress = d.MacAddress == null ? null : d.MacAddress.GetAddressBytes ()
        });
      }
      return list;
    }

    /// <summary>flags bit 0 is promiscuous mode; frames are handed on at once (no buffering).</summary>
    public bool Open (string source, int snaplen, int flags, int readTimeout)
    {
      device = LibPcapLiveDeviceList.New ().FirstOrDefault (d => d.Name == source);
      if (device == null)
        return false;
      try
      {
        device.Open (new DeviceConfiguration
        {
          Snaplen = snaplen,
          Mode = ((flags & 1) != 0 ? DeviceModes.Promiscuous : DeviceModes.None) | DeviceModes.MaxResponsiveness,
          ReadTimeout = readTimeout
        });
      }
      catch (PcapException)
      {
        // an adapter that cannot be opened is reported by the result, as WinPcap does
        device = null;
        return false;
      }
      device.OnPacketArrival += Device_OnPacketArrival;
      // the capture thread waits for packets without end: it is stopped so that the process can exit
      AppDomain.CurrentDomain.ProcessExit += (sender, e) => { if (device != null && device.Started) device.StopCapture (); };
      return device.Opened;
    }

    void Device_OnPacketArrival (object sender, PacketCapture e)
    {
      ReceivePacket handler = OnReceivePacket;
      if (handler != null)
        handler (this, new PacketHeader (), e.GetPacket ().Data);
    }

    /// <summary>WinPcap's minimum copy size of the kernel buffer; libpcap has none (frames come at once).</summary>
    public void SetMinToCopy (int size)
    {
    }

    public void StartListen ()
    {
      device.StartCapture ();
    }

    public void StopListen ()
    {
      if (device.Started)
        device.StopCapture ();
    }

    public void Close ()
    {
      device.Close ();
      device = null;
    }

    public bool SendPacket (byte[] packet)
    {
      try
      {
        device.SendPacket (packet);
        return true;
      }
      catch (PcapException)
      {
        return false;
      }
    }

    public bool SendPacket (byte[] packet, string info)
    {
      return SendPacket (packet);
    }
  }
}

namespace Lanbevel.Communication.WinPcap.Core
{
}

namespace Lanbevel.Communication.WinPcap.Packets
{
}
