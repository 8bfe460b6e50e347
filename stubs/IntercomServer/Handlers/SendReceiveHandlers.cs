// Stand-in for the requests of the send/receive and restart add-ins (027, interface definitions in
// 019 MessageDefinitions\ISMsgs.xml): memory writes (kept until the next restart), the configuration
// processing state (set by NV record writes, cleared by mask or restart), restart and managed
// restart (the server restarts at once and sends its start event), the deletion of NV objects, the
// NV record directory (with the CRC and length sum of each record, 037 Checksum) and the system
// password in the CPU data. Every answer is computed from the state below.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Lanbevel.Utils.Functions;

namespace IntercomServerStandIn
{
    public partial class IntercomServerDevice
    {
        /// <summary>Bit of the configuration processing state: a change that needs a restart.</summary>
        public const ushort ConfigChangedNeedsRestart = 0x01;

        /// <summary>Position of an NV RAM write that deletes the object.</summary>
        private const int DeletePosition = 0xFF;

        /// <summary>Memory written since the last restart, by address.</summary>
        public readonly Dictionary<int, byte> WrittenMemory = new Dictionary<int, byte>();

        public ushort ConfigState { get; set; }

        public int Restarts { get; private set; }

        private void ApplyWrittenMemory(int address, byte[] data)
        {
            for (int i = 0; i < data.Length; i++)
            {
                byte value;
                if (WrittenMemory.TryGetValue(address + i, out value))
                {
                    data[i] = value;
                }
            }
        }

        /// <summary>The CPU data (NV RAM object 20 of address 00) hold the system password at position 20.</summary>
        private void CpuDataWritten(string key, int position, byte[] data)
        {
            if (key == "0020" && position == 0x20 && data.Length >= 2)
            {
                SystemPassword = (ushort)((data[0] << 8) | data[1]);
            }
        }

        private void DeleteObject(string address, string tag)
        {
            NVRam.Remove(address + tag);
            NVRecords.Remove(tag + address);
        }

        /// <summary>One entry per NV record: tag, address, 00, the CRC and the length sum of its line (tag, address,
        /// record) as the library computes them for the lines of a file.</summary>
        private static string NVRecordDirectory(Dictionary<string, byte[]> records)
        {
            return string.Concat(records.OrderBy(r => r.Key).Select(r => r.Key + ToHex(r.Value)).Select(line => line.Substring(0, 4) + "00" + Checksum.CalcCRC(line) + Checksum.CalcLenSum(line)));
        }

        private void RestartNow()
        {
            Restarts++;
            TakeOverFlashedFirmware();
            WrittenMemory.Clear();
            ConfigState = 0;
            SendStartEvent();
        }

        /// <summary>Memory write (31): address (3 bytes), data; answer: address.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)31(?<addr>.{6})(?<data>(..)*)$")]
        private IEnumerable<string> MemoryWrite(Match m)
        {
            if (!ForMe(m))
            {
                yield break;
            }
            int address = Convert.ToInt32(m.Groups["addr"].Value, 16);
            byte[] data = FromHex(m.Groups["data"].Value);
            for (int i = 0; i < data.Length; i++)
            {
                WrittenMemory[address + i] = data[i];
            }
            yield return Answer(m, "31", m.Groups["addr"].Value);
        }

        /// <summary>Configuration processing state (5A): clear mask; answer: state before clearing, mask, 00 00.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)5A(?<mask>.{4})$")]
        private IEnumerable<string> ConfigProcessingState(Match m)
        {
            if (!ForMe(m))
            {
                yield break;
            }
            ushort state = ConfigState;
            ConfigState &= (ushort)~Convert.ToUInt16(m.Groups["mask"].Value, 16);
            yield return Answer(m, "5A", state.ToString("X4") + m.Groups["mask"].Value + "0000");
        }

        /// <summary>Restart (E1): no answer; the server restarts.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)E1$")]
        private IEnumerable<string> Restart(Match m)
        {
            if (ForMe(m))
            {
                RestartNow();
            }
            return null;
        }

        /// <summary>Managed restart (5B): mode 00 asks the state, any other mode restarts at once; answer: mode,
        /// verification mode 00 (no waiting), 00, restart mode 00, time to restart 0000.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)5B(?<mode>..)")]
        private IEnumerable<string> ManagedRestart(Match m)
        {
            if (!ForMe(m))
            {
                yield break;
            }
            if (m.Groups["mode"].Value != "00")
            {
                RestartNow();
            }
            yield return Answer(m, "5B", m.Groups["mode"].Value + "0000000000");
        }
    }
}
