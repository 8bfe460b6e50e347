// Stand-in for the firmware download requests of the message layer (019 DownloadMsgs, definition
// file DownloadMsgs.xml), sent by the firmware download add-in (059): download mode (D0), the lines
// of the download file (D1: message type, first address, rest of address, data), kept in the
// device's firmware memory, and the restart (D3) that starts the downloaded firmware. The version
// of that firmware is the first byte of its header data (rest of address 00C0, the header record
// 000C of the download file); the CPU object and the version reads then report it.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace IntercomServerStandIn
{
    public partial class IntercomServerDevice
    {
        /// <summary>Downloaded firmware bytes by address (first address * 0x10000 + rest of address).</summary>
        public readonly SortedDictionary<int, byte> Firmware = new SortedDictionary<int, byte>();

        /// <summary>Set by the download mode request until the restart; lines are kept only then.</summary>
        public bool InDownloadMode { get; private set; }

        [IcxRequest("^00A8(?<src>..)D0(?<rev>.{4})$")]
        private IEnumerable<string> PutToDownload(Match m)
        {
            InDownloadMode = true;
            Firmware.Clear();
            return null;
        }

        [IcxRequest("^00A8(?<src>..)D1(?<mt>..)(?<fa>..)(?<roa>.{4})(?<data>(..)*)$")]
        private IEnumerable<string> OfflineDownloadLine(Match m)
        {
            if (InDownloadMode)
            {
                int address = System.Convert.ToInt32(m.Groups["fa"].Value + m.Groups["roa"].Value, 16);
                byte[] data = FromHex(m.Groups["data"].Value);
                for (int i = 0; i < data.Length; i++)
                {
                    Firmware[address + i] = data[i];
                }
            }
            return null;
        }

        [IcxRequest("^00A8(?<src>..)D3$")]
        private IEnumerable<string> RestartWithDownload(Match m)
        {
            if (InDownloadMode)
            {
                InDownloadMode = false;
                foreach (var version in Firmware.Where(b => (b.Key & 0xFFFF) == 0x00C0).Take(1))
                {
                    SoftwareVersion = version.Value;
                }
            }
            return null;
        }
    }
}
