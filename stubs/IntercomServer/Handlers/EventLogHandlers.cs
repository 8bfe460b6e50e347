// Stand-in for the intercom server's event logs (system events, class 00, and ICx events, class 01),
// its NV-RAM objects and the event-log requests of ComLog's EventLOG dialog (task A8/AA, answers
// B8/BA): memory status, log id of a time, reading from an id, clearing up to an id and changing the
// password (both checked with the MD5 digest of the password hash, as the dialog computes it).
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
        public class LogEntry
        {
            public uint Id;
            public DateTime Time;
            public byte MsgId;
            public byte[] Data;
        }

        public class EventLog
        {
            public readonly List<LogEntry> Entries = new List<LogEntry>();
            public uint NextId = 1;
            public int PasswordHash;
            public int Capacity = 1000;
            public uint IdOfLastColdstart;
        }

        private static readonly DateTime Epoch2000 = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public readonly EventLog SystemLog = new EventLog();
        public readonly EventLog IcxLog = new EventLog();

        public string Name { get; set; }

        /// <summary>Server type in the GEP object (see ComLog's IntercomServerTypes; 5 is IS300).</summary>
        public byte ServerType { get; set; }

        public void SetPassword(string password)
        {
            SystemLog.PasswordHash = IcxLog.PasswordHash = PasswordHash(password);
        }

        public void AddEvent(EventLog log, byte msgId, byte[] data)
        {
            lock (log)
            {
                log.Entries.Add(new LogEntry { Id = log.NextId++, Time = DateTime.UtcNow, MsgId = msgId, Data = data });
                if (log.Entries.Count > log.Capacity)
                {
                    log.Entries.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// An ICx message kept in the ICX log in the order a reader rebuilds it from (ComLog's
        /// FormatIcxMessageFromEventLog): a source byte, the message's second byte, then for a station
        /// message (second byte 40..5F) its last byte, first, third and the bytes between; for any
        /// other its fourth, first, third and the rest.
        /// </summary>
        public void AddIcxEvent(byte msgId, byte[] message)
        {
            int n = message.Length;
            if (n < 4)
            {
                AddEvent(IcxLog, msgId, message);
                return;
            }
            bool station = message[1] >= 0x40 && message[1] <= 0x5F;
            var item = new List<byte> { 0x00, message[1], station ? message[n - 1] : message[3], message[0], message[2] };
            item.AddRange(station ? message.Skip(3).Take(n - 4) : message.Skip(4));
            AddEvent(IcxLog, msgId, item.ToArray());
        }

        /// <summary>The hash of a password the dialog sends (MD5 bytes 0, 1, 14, 15 as a little-endian int).</summary>
        public static int PasswordHash(string password)
        {
            byte[] md5 = MD5.Create().ComputeHash(Encoding.ASCII.GetBytes(password));
            return BitConverter.ToInt32(new[] { md5[0], md5[1], md5[14], md5[15] }, 0);
        }

        private void InitEventLogs()
        {
            Name = "STAND-IN";
            ServerType = 5;
            SetPassword("0000");
            AddEvent(SystemLog, 0x02, new byte[0]);
            SystemLog.IdOfLastColdstart = SystemLog.Entries[0].Id;
            SystemLog.Entries[0].MsgId = 0xB2;
            SystemLog.Entries[0].Data = Encoding.ASCII.GetBytes("COLDSTART");
        }

        private EventLog LogOfClass(string hexClass)
        {
            return hexClass == "00" ? SystemLog : IcxLog;
        }

        private static byte[] Be(uint value)
        {
            return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        private static uint Seconds(DateTime utc)
        {
            return (uint)(utc - Epoch2000).TotalSeconds;
        }

        private static byte Msec(DateTime utc)
        {
            return (byte)(utc.Millisecond * 256 / 1000);
        }

        /// <summary>NV-RAM object (AA 28 type address): GEP 0x0E (number, format 6, type) or comment 0x4F (name).</summary>
        [IcxRequest("^(..)AA(..)28(?<type>..)(?<address>..)")]
        private IEnumerable<string> NvRamObject(Match m)
        {
            var answer = new byte[40];
            answer[0] = Number;
            answer[1] = 0xBA;
            answer[3] = 0x28;
            answer[4] = Convert.ToByte(m.Groups["type"].Value, 16);
            answer[5] = Convert.ToByte(m.Groups["address"].Value, 16);
            if (answer[4] == 0x0E)
            {
                answer[15] = 0x06;
                answer[39] = ServerType;
            }
            else if (answer[4] == 0x4F)
            {
                Encoding.ASCII.GetBytes(Name).CopyTo(answer, 12);
            }
            yield return ToHex(answer);
        }

        /// <summary>Memory status of a log (A8 24 tag class); answered as 28 class.</summary>
        [IcxRequest("^(..)A8(..)24(..)(?<class>..)")]
        private IEnumerable<string> MemoryStatus(Match m)
        {
            yield return Status(m.Groups["class"].Value);
        }

        private string Status(string hexClass)
        {
            EventLog log = LogOfClass(hexClass);
            var answer = new byte[39];
            answer[0] = Number;
            answer[1] = 0xB8;
            answer[3] = 0x28;
            answer[4] = Convert.ToByte(hexClass, 16);
            lock (log)
            {
                LogEntry first = log.Entries.FirstOrDefault();
                LogEntry last = log.Entries.LastOrDefault();
                DateTime now = DateTime.UtcNow;
                Be((uint)log.Entries.Count).CopyTo(answer, 5);
                Be((uint)(log.Capacity - log.Entries.Count)).CopyTo(answer, 9);
                Be(first != null ? first.Id : log.NextId).CopyTo(answer, 13);
                Be(Seconds(first != null ? first.Time : now)).CopyTo(answer, 17);
                answer[21] = Msec(first != null ? first.Time : now);
                answer[22] = 0x01;
                Be(Seconds(last != null ? last.Time : now)).CopyTo(answer, 23);
                answer[27] = Msec(last != null ? last.Time : now);
                answer[28] = 0x01;
                Be(Seconds(now)).CopyTo(answer, 29);
                answer[33] = Msec(now);
                answer[34] = 0x01;
                Be(log.IdOfLastColdstart).CopyTo(answer, 35);
            }
            return ToHex(answer);
        }

        /// <summary>
        /// Log id of a time (A8 29 class seconds mode): mode 00 gives the first entry at or after the time
        /// (FFFFFFFF when there is none), FF the last entry at or before it.
        /// </summary>
        [IcxRequest("^(..)A8(..)29(?<class>..)(?<time>.{8})(?<mode>..)")]
        private IEnumerable<string> FindId(Match m)
        {
            EventLog log = LogOfClass(m.Groups["class"].Value);
            DateTime time = Epoch2000.AddSeconds(Convert.ToUInt32(m.Groups["time"].Value, 16));
            LogEntry found;
            lock (log)
            {
                found = m.Groups["mode"].Value == "FF"
                    ? log.Entries.LastOrDefault(e => e.Time < time.AddSeconds(1))
                    : log.Entries.FirstOrDefault(e => e.Time >= time);
            }
            var answer = new List<byte> { Number, 0xB8, 0x00, 0x29, Convert.ToByte(m.Groups["class"].Value, 16) };
            answer.AddRange(Be(found != null ? found.Id : uint.MaxValue));
            answer.AddRange(Be(Seconds(found != null ? found.Time : time)));
            answer.Add(found != null ? Msec(found.Time) : (byte)0);
            answer.Add(0x01);
            yield return ToHex(answer);
        }

        /// <summary>
        /// Reads a log from an id (A8 2A class id): up to 8 entries, each after a time entry (id 01), and
        /// the end mark (FF) after the last one.
        /// </summary>
        [IcxRequest("^(..)A8(..)2A(?<class>..)(?<id>.{8})")]
        private IEnumerable<string> ReadLog(Match m)
        {
            EventLog log = LogOfClass(m.Groups["class"].Value);
            uint fromId = Convert.ToUInt32(m.Groups["id"].Value, 16);
            List<LogEntry> batch;
            bool end;
            lock (log)
            {
                List<LogEntry> rest = log.Entries.Where(e => e.Id >= fromId).ToList();
                batch = rest.Take(8).ToList();
                end = rest.Count <= 8;
            }
            DateTime start = batch.Count > 0 ? batch[0].Time : DateTime.UtcNow;
            var answer = new List<byte> { Number, 0xB8, 0x00, 0x2A, Convert.ToByte(m.Groups["class"].Value, 16) };
            answer.AddRange(Be(batch.Count > 0 ? batch[0].Id : fromId));
            answer.AddRange(Be(Seconds(start)));
            answer.Add(Msec(start));
            answer.Add(0x01);
            foreach (LogEntry entry in batch)
            {
                var time = new List<byte> { Msec(entry.Time) };
                time.AddRange(Enumerable.Reverse(Be(Seconds(entry.Time))));
                AddLogItem(answer, 0x01, time.ToArray());
                AddLogItem(answer, entry.MsgId, entry.Data);
            }
            if (end)
            {
                answer.AddRange(new byte[] { 0x00, 0x00, 0xFF, 0x00 });
            }
            yield return ToHex(answer);
        }

        /// <summary>One item: length word (little endian, length in the low 6 bits), id, data, padded to 4 bytes.</summary>
        private static void AddLogItem(List<byte> answer, byte msgId, byte[] data)
        {
            int length = Math.Min(data.Length, 0x3F);
            answer.Add((byte)length);
            answer.Add(0x00);
            answer.Add(msgId);
            answer.AddRange(data.Take(length));
            for (int i = 3 + length; i % 4 != 0; i++)
            {
                answer.Add(0x00);
            }
        }

        /// <summary>Clears a log up to an id (A8 2B class id random digest) when the digest fits the password; answered with the status.</summary>
        [IcxRequest("^(..)A8(..)2B(?<class>..)(?<id>.{8})(?<random>.{16})(?<digest>.{32})")]
        private IEnumerable<string> ClearLog(Match m)
        {
            EventLog log = LogOfClass(m.Groups["class"].Value);
            uint untilId = Convert.ToUInt32(m.Groups["id"].Value, 16);
            if (Digest(log.PasswordHash, untilId, m.Groups["random"].Value) == m.Groups["digest"].Value)
            {
                lock (log)
                {
                    log.Entries.RemoveAll(e => e.Id <= untilId);
                }
            }
            yield return Status(m.Groups["class"].Value);
        }

        /// <summary>Changes the password of a log (A8 2C class newhash random digest): status 00 done, 01 wrong password.</summary>
        [IcxRequest("^(..)A8(..)2C(?<class>..)(?<hash>.{8})(?<random>.{16})(?<digest>.{32})")]
        private IEnumerable<string> SetPassword(Match m)
        {
            EventLog log = LogOfClass(m.Groups["class"].Value);
            uint newHash = Convert.ToUInt32(m.Groups["hash"].Value, 16);
            byte status = 0x01;
            if (Digest(log.PasswordHash, newHash, m.Groups["random"].Value) == m.Groups["digest"].Value)
            {
                log.PasswordHash = (int)newHash;
                status = 0x00;
            }
            yield return ToHex(new byte[] { Number, 0xB8, 0x00, 0x2C, Convert.ToByte(m.Groups["class"].Value, 16), status });
        }

        private static string Digest(int passwordHash, uint value, string random)
        {
            var data = new List<byte>(Be((uint)passwordHash));
            data.AddRange(Be(value));
            data.AddRange(FromHex(random));
            data.AddRange(Be(0xE54AB18A));
            return ToHex(MD5.Create().ComputeHash(data.ToArray()));
        }
    }
}
