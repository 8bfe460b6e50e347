// Stand-in for the licence messages of the intercom server (LicenseMsgs.xml in 019 MessageDefinitions),
// as the licence administration (046) uses them: licence directory read, activation, deactivation,
// change of address, move to another server, new serial number. Every request carries a transaction id
// that the answer repeats; an answer holds one licence entry (index, address, product, type, generation
// and serial, checksum, timeout, optionally a 20 digit code), all computed from the licences below.
// Activation codes are never accepted: the stand-in has no way to check one, so it refuses every code
// (WrongHardwareID, 0xF2).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace IntercomServerStandIn
{
    public partial class IntercomServerDevice
    {
        public class Licence
        {
            public byte Index;
            public byte Address;
            public int Product;
            public int Type;
            public byte Generation;
            /// <summary>Nine digits.</summary>
            public string Serial;
            public int Checksum;
            public ushort Timeout;
            /// <summary>Twenty digits, or null.</summary>
            public string Code;
        }

        /// <summary>The licences of this server.</summary>
        public readonly List<Licence> Licences = new List<Licence>();

        /// <summary>Serial number of the server hardware (eight digits) and its two digit platform code.</summary>
        public int HardwareSerial { get; set; } = 10000001;
        public byte PlatformCode { get; set; } = 70;

        /// <summary>
        /// A licence from the command line: index:address:product:type[:serial[:checksum]] (address hex,
        /// the others decimal; serial nine digits); it runs (timeout 1).
        /// </summary>
        public void AddLicence(string spec)
        {
            string[] p = spec.Split(':');
            byte index = byte.Parse(p[0]);
            Licences.Add(new Licence
            {
                Index = index, Address = System.Convert.ToByte(p[1], 16), Product = int.Parse(p[2]), Type = int.Parse(p[3]), Generation = 1,
                Serial = p.Length > 4 ? p[4] : "12345678" + index % 10, Checksum = p.Length > 5 ? int.Parse(p[5]) : index, Timeout = 1
            });
        }

        private const string WrongLicenseIndex = "E3";
        private const string OutOfLicenceSpace = "F6";
        /// <summary>The last licence index of a server (LastISLicenseIndex).</summary>
        private const int MaxLicenceIndex = 121;
        private const string WrongHardwareID = "F2";

        private static string Entry(Licence l)
        {
            return l.Index.ToString("X2") + l.Address.ToString("X2") + l.Product.ToString("0000") + l.Type.ToString("0000")
                + l.Generation.ToString("X1") + l.Serial + l.Checksum.ToString("0000")
                + l.Timeout.ToString("X4") + l.Code;
        }

        private string LicenceAnswer(Match m, string data)
        {
            return Answer(m, m.Groups["type"].Value, m.Groups["trid"].Value + data);
        }

        private Licence LicenceOf(Match m)
        {
            return Licences.FirstOrDefault(l => l.Index.ToString("X2") == m.Groups["ii"].Value);
        }

        /// <summary>Directory (60): address (00 = all), product (empty = all); one answer per licence, then index FF.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)(?<type>60)(?<trid>.{4})(?<aa>..)(?<pid>.*)$")]
        private IEnumerable<string> LicenceDirectory(Match m)
        {
            if (!ForMe(m))
            {
                yield break;
            }
            string address = m.Groups["aa"].Value, product = m.Groups["pid"].Value;
            foreach (Licence l in Licences.Where(l => (address == "00" || l.Address.ToString("X2") == address)
                && (product.Length == 0 || l.Product.ToString("0000") == product)))
            {
                yield return LicenceAnswer(m, Entry(l));
            }
            yield return LicenceAnswer(m, "FF" + address);
        }

        /// <summary>Activation (61): address, product, code; refused.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)(?<type>61)(?<trid>.{4})(?<aa>..)")]
        private IEnumerable<string> LicenceActivate(Match m)
        {
            if (ForMe(m))
            {
                Console.WriteLine("licence: activation code for address {0} of server {1:X2} refused", m.Groups["aa"].Value, Number);
                Console.Out.Flush();
                yield return LicenceAnswer(m, WrongHardwareID + m.Groups["aa"].Value);
            }
        }

        /// <summary>Deactivation (62): index; the licence runs out (timeout 0) and the answer carries its deactivation code.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)(?<type>62)(?<trid>.{4})(?<ii>..)$")]
        private IEnumerable<string> LicenceDeactivate(Match m)
        {
            if (!ForMe(m))
            {
                yield break;
            }
            Licence l = LicenceOf(m);
            if (l == null)
            {
                yield return LicenceAnswer(m, WrongLicenseIndex + "00");
                yield break;
            }
            l.Timeout = 0;
            l.Code = l.Index.ToString("00") + l.Product.ToString("000") + l.Type.ToString("000") + l.Serial + l.Checksum.ToString("000");
            yield return LicenceAnswer(m, Entry(l));
        }

        /// <summary>Change of address (63): index, address.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)(?<type>63)(?<trid>.{4})(?<ii>..)(?<aa>..)$")]
        private IEnumerable<string> LicenceChangeAddress(Match m)
        {
            if (!ForMe(m))
            {
                yield break;
            }
            Licence l = LicenceOf(m);
            if (l == null)
            {
                yield return LicenceAnswer(m, WrongLicenseIndex + m.Groups["aa"].Value);
                yield break;
            }
            l.Address = System.Convert.ToByte(m.Groups["aa"].Value, 16);
            Console.WriteLine("licence: index {0} of server {1:X2} now at address {2:X2}", l.Index, Number, l.Address);
            Console.Out.Flush();
            yield return LicenceAnswer(m, Entry(l));
        }

        /// <summary>
        /// Move (64): index, server, address; the licence leaves this server, the answer shows it at its new
        /// address. A server of this network takes it at its first free index (0-121); one without a free
        /// index refuses (OutOfLicenceSpace, 0xF6) and the licence stays.
        /// </summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)(?<type>64)(?<trid>.{4})(?<ii>..)(?<to>..)(?<aa>..)$")]
        private IEnumerable<string> LicenceMove(Match m)
        {
            if (!ForMe(m))
            {
                yield break;
            }
            Licence l = LicenceOf(m);
            if (l == null)
            {
                yield return LicenceAnswer(m, WrongLicenseIndex + m.Groups["aa"].Value);
                yield break;
            }
            byte to = System.Convert.ToByte(m.Groups["to"].Value, 16);
            IntercomServerDevice target = to == Number ? this : NetworkServers.FirstOrDefault(s => s.Number == to);
            int freeIndex = target == null ? 0 : Enumerable.Range(0, MaxLicenceIndex + 1).Where(i => !target.Licences.Any(t => t.Index == i && t != l)).DefaultIfEmpty(-1).First();
            if (freeIndex < 0)
            {
                yield return LicenceAnswer(m, OutOfLicenceSpace + m.Groups["aa"].Value);
                yield break;
            }
            Licences.Remove(l);
            l.Address = System.Convert.ToByte(m.Groups["aa"].Value, 16);
            string answer = LicenceAnswer(m, Entry(l));
            if (target != null)
            {
                l.Index = (byte)freeIndex;
                target.Licences.Add(l);
                Console.WriteLine("licence: moved from server {0:X2} to index {1} of server {2:X2} at address {3:X2}", Number, l.Index, to, l.Address);
                Console.Out.Flush();
            }
            yield return answer;
        }

        /// <summary>New serial number (65): product, code; answer: status 00, the hardware serial and the platform code; the server has it from then on.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)(?<type>65)(?<trid>.{4})")]
        private IEnumerable<string> LicenceSerialNumber(Match m)
        {
            if (ForMe(m))
            {
                SerialNr = (uint)HardwareSerial;
                yield return LicenceAnswer(m, "00" + HardwareSerial.ToString("00000000") + PlatformCode.ToString("00"));
            }
        }
    }
}
