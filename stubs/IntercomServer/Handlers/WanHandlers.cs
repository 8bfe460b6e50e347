// Stand-in for the WAN messages of the intercom server (WANMsgs.xml in 019 MessageDefinitions): the
// server is the master of its WAN region and knows the other regions (their WAN intercom server, number,
// number of servers, password, name). It lists the WAN intercom servers (NV record 71), answers the
// region of a WAN server, opens one tunnel at a time to another region (with the region's password;
// another open tunnel is reported with F1), closes it, reports whether one is open, and closes a tunnel
// that was not renewed within its duration, telling so with the tunnel-closed event (75).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace IntercomServerStandIn
{
    public partial class IntercomServerDevice
    {
        public class WanRegion
        {
            /// <summary>The WAN intercom server of the region (the one tunnels go to).</summary>
            public byte WanISNr;
            public byte RegionNr;
            public byte NumberOfISs;
            /// <summary>The system password of the region's servers (as the CPU object holds it).</summary>
            public ushort Password;
            public string Name = string.Empty;
        }

        /// <summary>NV record type of the WAN server list (WANMsgs.GetWANIntercomServers).</summary>
        private const string WanServersRecord = "71";

        /// <summary>The regions this server knows, its own one included.</summary>
        public readonly List<WanRegion> WanRegions = new List<WanRegion>();

        /// <summary>Region of this server (byte 3 of its CPU object).</summary>
        public byte RegionNr { get; set; } = 1;

        /// <summary>WAN intercom server the open tunnel goes to, 0 when none is open.</summary>
        public byte Tunnel { get; private set; }

        /// <summary>Tunnels opened so far (renewals included).</summary>
        public int TunnelsCreated { get; private set; }

        private DateTime tunnelUntil;
        private Timer tunnelTimer;

        private WanRegion WanRegionOf(string isNr)
        {
            byte nr = Convert.ToByte(isNr, 16);
            return WanRegions.FirstOrDefault(r => r.WanISNr == nr);
        }

        /// <summary>The WAN server list: NV record 71 of address 00, one server number per byte.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)3B" + WanServersRecord + "00$", Order = -1)]
        private IEnumerable<string> WanServers(Match m)
        {
            if (IcxLicenseLocked)
            {
                return LicenseLock(m);
            }
            if (!ForMe(m))
            {
                return null;
            }
            return new[] { Answer(m, "3B", WanServersRecord + "00" + ToHex(WanRegions.Select(r => r.WanISNr))) };
        }

        /// <summary>Region of a WAN server (70); a server the master does not know gets password FFFF.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)70(?<wn>..)$")]
        private IEnumerable<string> GetWanRegion(Match m)
        {
            if (!ForMe(m))
            {
                yield break;
            }
            WanRegion region = WanRegionOf(m.Groups["wn"].Value);
            string data = region == null ? "0000FFFF"
                : region.RegionNr.ToString("X2") + region.NumberOfISs.ToString("X2") + region.Password.ToString("X4") + ToHex(Encoding.ASCII.GetBytes(region.Name ?? string.Empty));
            yield return Answer(m, "70", m.Groups["wn"].Value + data);
        }

        /// <summary>
        /// Open a tunnel (72): IS, password (low byte first), duration, WAN server. A1 when opened or renewed, F1 when a tunnel
        /// to another region is open, E1 for an unknown region or a wrong password.
        /// </summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)72(?<nr>..)(?<pswd>.{4})(?<du>..)(?<wn>..)$")]
        private IEnumerable<string> CreateTunnel(Match m)
        {
            if (!ForMe(m))
            {
                yield break;
            }
            WanRegion region = WanRegionOf(m.Groups["wn"].Value);
            string status;
            if (Tunnel != 0 && (region == null || Tunnel != region.WanISNr))
            {
                status = "F1";
            }
            else if (region == null || region.RegionNr == RegionNr || region.Password != LowByteFirst(m.Groups["pswd"].Value))
            {
                status = "E1";
            }
            else
            {
                status = "A1";
                if (Tunnel != region.WanISNr)
                {
                    Console.WriteLine("WAN: tunnel to region {0} (WAN IS {1:X2}) opened", region.RegionNr, region.WanISNr);
                }
                Tunnel = region.WanISNr;
                TunnelsCreated++;
                tunnelUntil = DateTime.Now.AddSeconds(Convert.ToByte(m.Groups["du"].Value, 16));
                if (tunnelTimer == null)
                {
                    tunnelTimer = new Timer(_ => TunnelTimeout(), null, 200, 200);
                }
            }
            yield return Answer(m, "72", status + m.Groups["nr"].Value + m.Groups["du"].Value + m.Groups["wn"].Value);
        }

        /// <summary>A word sent low byte first (as the message layer sends passwords).</summary>
        private static ushort LowByteFirst(string hex)
        {
            byte[] b = FromHex(hex);
            return (ushort)(b[0] | (b[1] << 8));
        }

        /// <summary>Close the tunnel (73); answer: the WAN server it went to (00: none was open).</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)73$")]
        private IEnumerable<string> CloseTunnel(Match m)
        {
            if (!ForMe(m))
            {
                yield break;
            }
            byte closed = Tunnel;
            Tunnel = 0;
            if (closed != 0)
            {
                Console.WriteLine("WAN: tunnel to WAN IS {0:X2} closed", closed);
            }
            yield return Answer(m, "73", closed.ToString("X2"));
        }

        /// <summary>Is a tunnel open (74): B1 and its WAN server, or 00 00.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)74$")]
        private IEnumerable<string> TunnelExists(Match m)
        {
            if (!ForMe(m))
            {
                yield break;
            }
            yield return Answer(m, "74", Tunnel != 0 ? "B1" + Tunnel.ToString("X2") : "0000");
        }

        /// <summary>A tunnel not renewed within its duration is closed and the closing told (75).</summary>
        private void TunnelTimeout()
        {
            lock (sync)
            {
                if (Tunnel == 0 || DateTime.Now < tunnelUntil)
                {
                    return;
                }
                byte closed = Tunnel;
                Tunnel = 0;
                Console.WriteLine("WAN: tunnel to WAN IS {0:X2} ran out", closed);
                SendEvent("75", closed.ToString("X2"));
            }
        }

        /// <summary>A region from the command line: WAN IS:region:number of servers:password (hex word):name (hex numbers).</summary>
        public void AddWanRegion(string spec)
        {
            string[] p = spec.Split(':');
            WanRegions.Add(new WanRegion
            {
                WanISNr = Convert.ToByte(p[0], 16),
                RegionNr = Convert.ToByte(p[1], 16),
                NumberOfISs = Convert.ToByte(p[2], 16),
                Password = Convert.ToUInt16(p[3], 16),
                Name = p.Length > 4 ? p[4] : string.Empty
            });
        }

        /// <summary>Forgets the regions and closes the tunnel without telling.</summary>
        public void ResetWan()
        {
            lock (sync)
            {
                WanRegions.Clear();
                Tunnel = 0;
                TunnelsCreated = 0;
            }
        }
    }
}
