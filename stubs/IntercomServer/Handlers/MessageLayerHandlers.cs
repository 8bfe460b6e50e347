// Stand-in for the requests of CommunicationCCT's message layer (interface definition files in
// 019 MessageDefinitions): memory reads (online server list at F000, CPU object at 0100), NV records
// (comment = record 10), NV RAM, and the events the device sends on its own (start, watchdog, the ICx
// licence challenge with its repeat). Requests come with task A8, answers go with task B8, events
// with task C8; every answer is computed from the state below.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace IntercomServerStandIn
{
    public partial class IntercomServerDevice
    {
        /// <summary>Intercom servers reported online (besides this one).</summary>
        public readonly List<byte> OtherOnlineServers = new List<byte>();

        /// <summary>NV records by (type, address), as written.</summary>
        public readonly Dictionary<string, byte[]> NVRecords = new Dictionary<string, byte[]>();

        /// <summary>NV RAM by (address, tag).</summary>
        public readonly Dictionary<string, byte[]> NVRam = new Dictionary<string, byte[]>();

        public ushort SystemPassword { get; set; }

        /// <summary>Software version byte (major in the high nibble) and sub version.</summary>
        public byte SoftwareVersion { get; set; } = 0x52;
        public byte SoftwareSubVersion { get; set; } = 0x03;

        /// <summary>While set, requests are not answered: the device sends the ICx challenge instead.</summary>
        public bool IcxLicenseLocked { get; set; }

        /// <summary>Set when the right challenge answer came in.</summary>
        public bool IcxChallengeAnswered { get; private set; }

        private byte[] icxChallenge;
        private string pendingRequest;

        private void SendEvent(string type, string data)
        {
            Unsolicited?.Invoke(0xF2, Number.ToString("X2") + "C800" + type + data);
        }

        public void SendStartEvent()
        {
            SendEvent("E0", Number.ToString("X2"));
        }

        public void SendWatchdogEvent(ushort callNr, byte group)
        {
            SendEvent("A4", Number.ToString("X2") + callNr.ToString("X4") + "00" + group.ToString("X2"));
        }

        /// <summary>The 75 byte CPU object: card part (30 bytes) and the server part.</summary>
        public byte[] CpuObject()
        {
            var b = new byte[75];
            b[3] = RegionNr;
            b[8] = SoftwareSubVersion;
            b[9] = SoftwareVersion;
            b[30] = (byte)(SystemPassword >> 8);
            b[31] = (byte)SystemPassword;
            b[32] = 0x20;                           // NV RAM size
            b[33] = ServerType;
            b[34] = Number;                         // system address
            for (int i = 0; i < 4; i++)
            {
                // serial number: four BCD bytes from 58 (WanHandlers.cs, SisHandlers.cs)
                uint pair = SerialNr / (uint)Math.Pow(100, 3 - i) % 100;
                b[58 + i] = (byte)((pair / 10 << 4) | pair % 10);
            }
            return b;
        }

        private byte[] ReadMemory(int address, int count)
        {
            var data = new byte[count];
            if (address == 0xF000)
            {
                // one bit per server, most significant bit first, bit 7 of byte 0 is server 0
                foreach (byte nr in OtherOnlineServers.Concat(new[] { Number }))
                {
                    if (nr / 8 < count)
                    {
                        data[nr / 8] |= (byte)(0x80 >> (nr % 8));
                    }
                }
            }
            else if (address == 0x0100)
            {
                Array.Copy(CpuObject(), data, Math.Min(count, 75));
            }
            ReadDownloadState(address, data);
            ApplyWrittenMemory(address, data);
            return data;
        }

        /// <summary>The NV records the server holds: those written or given by --cct and, where these lack them, those
        /// every server holds: the record of its CPU card (type 0E, address 00: the CPU object, server 00 in byte 2)
        /// and one of its block (type 80, address 00; empty).</summary>
        private Dictionary<string, byte[]> HeldRecords()
        {
            var records = new Dictionary<string, byte[]>(NVRecords);
            if (!records.ContainsKey("0E00"))
            {
                records["0E00"] = CpuObject();
            }
            if (!records.ContainsKey("8000"))
            {
                records["8000"] = new byte[6];
            }
            return records;
        }

        private byte[] CommentRecord()
        {
            // length, header (10, server, 0, 0, 0), text, 00
            var text = Encoding.ASCII.GetBytes(Name ?? string.Empty).Concat(new byte[] { 0 }).ToArray();
            var record = new byte[] { (byte)(text.Length + 6 + 3), 0x10, Number, 0, 0, 0 };
            return record.Concat(text).ToArray();
        }

        private string Answer(Match m, string type, string data)
        {
            return Number.ToString("X2") + "B8" + m.Groups["src"].Value + type + data;
        }

        private bool ForMe(Match m)
        {
            byte target = Convert.ToByte(m.Groups["is"].Value, 16);
            return target == Number || target == 0;
        }

        /// <summary>With the licence locked a request is kept and answered with the challenge (F4: server, 00, 16 bytes).</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)(?!F5|20)", Order = -1)]
        private IEnumerable<string> LicenseLock(Match m)
        {
            if (!IcxLicenseLocked || !ForMe(m))
            {
                return FallThrough(m);
            }
            pendingRequest = m.Value + m.Result("$'");
            icxChallenge = new byte[16];
            new Random().NextBytes(icxChallenge);
            SendEvent("F4", Number.ToString("X2") + "00" + ToHex(icxChallenge));
            return null;
        }

        /// <summary>The answer is MD5 of the 16 challenge bytes and four zero bytes; then the kept request is handed back (F5) to be sent again.</summary>
        [IcxRequest("^00A800F5(?<rs>.{32})$", Order = -1)]
        private IEnumerable<string> ChallengeResponse(Match m)
        {
            if (icxChallenge != null)
            {
                byte[] expected = MD5.Create().ComputeHash(icxChallenge.Concat(new byte[4]).ToArray());
                if (ToHex(expected) == m.Groups["rs"].Value)
                {
                    IcxChallengeAnswered = true;
                    IcxLicenseLocked = false;
                    icxChallenge = null;
                    SendEvent("F5", pendingRequest);
                }
            }
            return null;
        }

        /// <summary>Answers a request the lock let through with the handler that matches after the lock.</summary>
        private IEnumerable<string> FallThrough(Match m)
        {
            string hex = m.Value + m.Result("$'");
            foreach (var handler in handlers.Where(h => h.Value.Name != nameof(LicenseLock) && h.Value.Name != nameof(ChallengeResponse)))
            {
                Match match = handler.Key.Match(hex);
                if (match.Success)
                {
                    return (IEnumerable<string>)handler.Value.Invoke(this, new object[] { match });
                }
            }
            return null;
        }

        /// <summary>Memory read (30): address (3 bytes), count; answer: address, data.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)30(?<addr>.{6})(?<n>..)$")]
        private IEnumerable<string> MemoryRead(Match m)
        {
            if (!ForMe(m))
            {
                yield break;
            }
            int address = Convert.ToInt32(m.Groups["addr"].Value, 16);
            int count = Convert.ToInt32(m.Groups["n"].Value, 16);
            yield return Answer(m, "30", m.Groups["addr"].Value + ToHex(ReadMemory(address, count)));
        }

        /// <summary>NV record read (3B): type, address; answer: type, address, record.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)3B(?<tt>..)(?<aa>..)$")]
        private IEnumerable<string> NVRecordRead(Match m)
        {
            if (!ForMe(m))
            {
                yield break;
            }
            string key = m.Groups["tt"].Value + m.Groups["aa"].Value;
            byte[] record;
            if (!HeldRecords().TryGetValue(key, out record))
            {
                record = key == "1000" ? CommentRecord() : new byte[0];
            }
            yield return Answer(m, "3B", key + ToHex(record));
        }

        /// <summary>NV record write in one message (38): random number, type, address, data; answer: random number, type, address.
        /// The send writes the records of extended clients this way too (027 IsSendMsgs.ExecuteCmdSend).</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)38(?<rnd>..)(?<tt>..)(?<aa>..)(?<data>(..)*)$")]
        private IEnumerable<string> NVRecordWrite(Match m)
        {
            if (!ForMe(m))
            {
                yield break;
            }
            // a record of an extended client is one of its records (ExtendedClientHandlers.cs)
            bool extended = IsExtendedClient(m.Groups["aa"].Value);
            (extended ? ExtendedRecords : NVRecords)[m.Groups["tt"].Value + m.Groups["aa"].Value] = FromHex(m.Groups["data"].Value);
            Console.WriteLine("NV record " + m.Groups["tt"].Value + m.Groups["aa"].Value + (extended ? " of an extended client" : string.Empty) + " written: " + m.Groups["data"].Value);
            ConfigState |= ConfigChangedNeedsRestart;
            yield return Answer(m, "38", m.Groups["rnd"].Value + m.Groups["tt"].Value + m.Groups["aa"].Value);
        }

        /// <summary>NV RAM read (32): NV type, address, tag from, tag to, position, count; answer: NV type, address, data.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)32(?<nv>..)(?<aa>..)(?<tf>..)(?<tt>..)(?<po>..)(?<n>..)$")]
        private IEnumerable<string> NVRamRead(Match m)
        {
            if (!ForMe(m))
            {
                yield break;
            }
            byte[] stored;
            if (!NVRam.TryGetValue(m.Groups["aa"].Value + m.Groups["tt"].Value, out stored) &&
                (stored = DeviceObject(Convert.ToByte(m.Groups["nv"].Value, 16), Convert.ToByte(m.Groups["aa"].Value, 16), Convert.ToByte(m.Groups["tf"].Value, 16), Convert.ToByte(m.Groups["tt"].Value, 16))) == null)
            {
                // an object not written yet: the device's software version in bytes 12 (sub) and 13
                stored = new byte[0x40];
                stored[12] = SoftwareSubVersion;
                stored[13] = SoftwareVersion;
            }
            int position = Convert.ToInt32(m.Groups["po"].Value, 16);
            var data = new byte[Convert.ToInt32(m.Groups["n"].Value, 16)];
            for (int i = 0; i < data.Length && stored != null && position + i < stored.Length; i++)
            {
                data[i] = stored[position + i];
            }
            yield return Answer(m, "32", m.Groups["nv"].Value + m.Groups["aa"].Value + ToHex(data));
        }

        /// <summary>NV RAM write (33): address, tag, position, data; answer: address, tag, position.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)33(?<aa>..)(?<tt>..)(?<po>..)(?<data>(..)*)$")]
        private IEnumerable<string> NVRamWrite(Match m)
        {
            if (!ForMe(m))
            {
                yield break;
            }
            string key = m.Groups["aa"].Value + m.Groups["tt"].Value;
            int position = Convert.ToInt32(m.Groups["po"].Value, 16);
            if (position == DeletePosition)
            {
                DeleteObject(m.Groups["aa"].Value, m.Groups["tt"].Value);
                yield return Answer(m, "33", m.Groups["aa"].Value + m.Groups["tt"].Value + m.Groups["po"].Value);
                yield break;
            }
            byte[] data = FromHex(m.Groups["data"].Value);
            byte[] stored;
            NVRam.TryGetValue(key, out stored);
            var merged = new byte[Math.Max(stored == null ? 0 : stored.Length, position + data.Length)];
            if (stored != null)
            {
                Array.Copy(stored, merged, stored.Length);
            }
            Array.Copy(data, 0, merged, position, data.Length);
            NVRam[key] = merged;
            CpuDataWritten(key, position, data);
            yield return Answer(m, "33", m.Groups["aa"].Value + m.Groups["tt"].Value + m.Groups["po"].Value);
        }

        /// <summary>NV directory read (1B): directory type, random number, password, length, steps; answered with
        /// the answer type of the directory type (18 gives 19, others themselves); the directories 40 and 41 list
        /// the NV records, those of the extended clients first (43 to 40, 42 to 41), then the others (41 to 40,
        /// 40 to 41), which end the answer.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)1B(?<tt>..)(?<rn>..)(?<pswd>.{4})")]
        private IEnumerable<string> NVDirectoryRead(Match m)
        {
            if (!ForMe(m))
            {
                yield break;
            }
            byte type = Convert.ToByte(m.Groups["tt"].Value, 16);
            if (type == 0x1C)
            {
                // the download directory (DownloadChainHandlers.cs)
                foreach (string answer in DownloadDirectory(m, m.Result("$'")))
                {
                    yield return answer;
                }
                yield break;
            }
            if (type == 0x40 || type == 0x41)
            {
                // the records' directory (SendReceiveHandlers.cs)
                byte answerType = (byte)(type ^ 1);
                int sequence = 1;
                if (ExtendedRecords.Count > 0)
                {
                    yield return Answer(m, (answerType + 2).ToString("X2"), m.Groups["rn"].Value + (sequence++).ToString("X2") + NVRecordDirectory(ExtendedRecords));
                }
                yield return Answer(m, answerType.ToString("X2"), m.Groups["rn"].Value + sequence.ToString("X2") + NVRecordDirectory(HeldRecords()));
                yield break;
            }
            var entries = new StringBuilder();
            foreach (string key in NVRam.Keys.OrderBy(k => k))
            {
                entries.Append(key);
            }
            yield return Answer(m, (type == 0x18 ? 0x19 : type).ToString("X2"), m.Groups["rn"].Value + "01" + entries);
        }
    }
}
