using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Lanbevel.Support.Logging;
using SharpPcap;
using SharpPcap.LibPcap;

namespace Lanbevel.Support.NetworkUtils
{
    /// <summary>
    /// A host found on the local link by an ICMPv6 echo request to the all-nodes multicast address
    /// (ff02::1), which every IPv6 host answers from its link-local address.
    /// </summary>
    public class IPv6Device
    {
        /// <summary>
        /// The port of the VirtuoSIS web monitor, which the IPv6 scan looks for.
        /// </summary>
        public const int WebMonitorPort = 80;

        /// <summary>
        /// The vendor's MAC address prefixes (as the IP station library knows them).
        /// </summary>
        private static readonly string[] vendorMacPrefixes = { "00:0C:AB", "0E:0C:AB", "2C:2D:48", "BC:6A:44" };

        public string Mac { get; set; }

        public string Vendor { get; set; }

        /// <summary>
        /// The link-local address with the scope of the interface it was found on, ready to connect to.
        /// </summary>
        public string IPv6LinkLocal { get; set; }

        /// <summary>
        /// The web monitor's port when it answers there, else 0.
        /// </summary>
        public int VirtuoSisPort { get; set; }

        public override string ToString()
        {
            return $"{Mac} {Vendor} {IPv6LinkLocal} {VirtuoSisPort}";
        }

        internal static IPAddress LinkLocalAddress(LibPcapLiveDevice device)
        {
            return device.Interface.Addresses.Select(a => a.Addr?.ipAddress).FirstOrDefault(a => a != null && a.IsIPv6LinkLocal);
        }

        /// <summary>
        /// Sends the echo request on the device and collects the answers (one per MAC) until the
        /// timeout (milliseconds) or the token ends. With sendGetAdditionalInformation each host
        /// found is asked on the web monitor's port, which gives VirtuoSisPort.
        /// </summary>
        public static Task<List<IPv6Device>> ScanViaMulticastAsync(LibPcapLiveDevice device, CancellationToken token, int timeout,
            bool logResults = true, bool logInputDevice = true, bool sendGetAdditionalInformation = false)
        {
            return Task.Run(async () =>
            {
                IPAddress local = LinkLocalAddress(device);
                if (logInputDevice)
                    Log.Debug(null, $"IPv6 scan on {device.Interface.FriendlyName} from {local}");
                var found = new Dictionary<string, IPv6Device>();
                device.Open(DeviceModes.None, 100);
                try
                {
                    device.Filter = "icmp6";
                    device.OnPacketArrival += (sender, e) =>
                    {
                        IPv6Device answer = ParseEchoReply(e.GetPacket().Data, local.ScopeId);
                        if (answer != null)
                            lock (found) found[answer.Mac] = answer;
                    };
                    device.StartCapture();
                    device.SendPacket(EchoRequest(device.MacAddress.GetAddressBytes(), local.GetAddressBytes()));
                    try { await Task.Delay(timeout, token); }
                    catch (TaskCanceledException) { }
                    device.StopCapture();
                }
                finally
                {
                    device.Close();
                }

                List<IPv6Device> devices;
                lock (found) devices = found.Values.ToList();
                if (sendGetAdditionalInformation)
                {
                    foreach (var answer in devices)
                        answer.VirtuoSisPort = await IsPortOpenAsync(answer.IPv6LinkLocal, WebMonitorPort, timeout) ? WebMonitorPort : 0;
                }
                if (logResults)
                {
                    foreach (var answer in devices)
                        Log.Debug(null, $"IPv6 scan found {answer}");
                }
                return devices;
            });
        }

        /// <summary>
        /// Ethernet frame with an IPv6 ICMPv6 echo request from this card's link-local address to
        /// ff02::1 (MAC 33:33:00:00:00:01).
        /// </summary>
        private static byte[] EchoRequest(byte[] sourceMac, byte[] sourceAddress)
        {
            byte[] destinationAddress = IPAddress.Parse("ff02::1").GetAddressBytes();
            byte[] icmp = { 128, 0, 0, 0, 0x52, 0x43, 0, 1 };   // echo request, checksum, identifier, sequence
            ushort checksum = Checksum(sourceAddress, destinationAddress, icmp);
            icmp[2] = (byte)(checksum >> 8);
            icmp[3] = (byte)checksum;

            var frame = new List<byte>();
            frame.AddRange(new byte[] { 0x33, 0x33, 0, 0, 0, 1 });
            frame.AddRange(sourceMac);
            frame.AddRange(new byte[] { 0x86, 0xDD });
            frame.AddRange(new byte[] { 0x60, 0, 0, 0, 0, (byte)icmp.Length, 58, 255 });   // version 6, payload length, ICMPv6, hop limit
            frame.AddRange(sourceAddress);
            frame.AddRange(destinationAddress);
            frame.AddRange(icmp);
            return frame.ToArray();
        }

        /// <summary>
        /// The ICMPv6 checksum over the pseudo header (addresses, length, next header 58) and the message.
        /// </summary>
        private static ushort Checksum(byte[] source, byte[] destination, byte[] icmp)
        {
            var data = new List<byte>();
            data.AddRange(source);
            data.AddRange(destination);
            data.AddRange(new byte[] { 0, 0, 0, (byte)icmp.Length, 0, 0, 0, 58 });
            data.AddRange(icmp);
            if (data.Count % 2 != 0) data.Add(0);
            uint sum = 0;
            for (int i = 0; i < data.Count; i += 2)
                sum += (uint)(data[i] << 8 | data[i + 1]);
            while (sum > 0xFFFF)
                sum = (sum & 0xFFFF) + (sum >> 16);
            return (ushort)~sum;
        }

        /// <summary>
        /// The sender of an ICMPv6 echo reply (type 129) from a link-local address, else null.
        /// </summary>
        private static IPv6Device ParseEchoReply(byte[] frame, long scopeId)
        {
            if (frame.Length < 62 || frame[12] != 0x86 || frame[13] != 0xDD || frame[20] != 58 || frame[54] != 129)
                return null;
            var address = new IPAddress(frame.Skip(22).Take(16).ToArray(), scopeId);
            if (!address.IsIPv6LinkLocal)
                return null;
            string mac = string.Join(":", frame.Skip(6).Take(6).Select(b => b.ToString("X2")));
            return new IPv6Device
            {
                Mac = mac,
                Vendor = vendorMacPrefixes.Any(p => mac.StartsWith(p)) ? "Lanbevel" : string.Empty,
                IPv6LinkLocal = address.ToString(),
            };
        }

        private static async Task<bool> IsPortOpenAsync(string address, int port, int timeout)
        {
            using (var client = new TcpClient(AddressFamily.InterNetworkV6))
            {
                try
                {
                    Task connect = client.ConnectAsync(IPAddress.Parse(address), port);
                    return await Task.WhenAny(connect, Task.Delay(timeout)) == connect && client.Connected;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
    }
}
