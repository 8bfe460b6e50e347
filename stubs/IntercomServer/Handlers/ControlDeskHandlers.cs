// Stand-in for the EE880 control desks on the intercom server (019 EE880Msgs, definition file
// EE880Msgs.xml): the desk functions 5.x that go to a desk's call number with type 91 (config with its
// todo: 03 clears the configuration, 05 resets the flash directory; flash directory read and set; one
// line of the config (01) or key config (02) file read or written; the download counter). A desk keeps
// its lines, its flash directory and the number of lines written since the counter was read; a desk
// that clears its configuration resets itself. Whether an address holds a desk and its call number are
// the server's NV records (bus driver record byte 6 = 80, desk record 60), answered by NVRecordRead.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace IntercomServerStandIn
{
    /// <summary>An EE880 control desk.</summary>
    public sealed class ControlDesk
    {
        /// <summary>Lines of the key config file and the config file by index (hex data).</summary>
        public readonly SortedDictionary<ushort, string> KeyConfig = new SortedDictionary<ushort, string>();
        public readonly SortedDictionary<ushort, string> Config = new SortedDictionary<ushort, string>();

        /// <summary>Flash directory: line counts and checksum.</summary>
        public ushort KeyConfigCount { get; set; }
        public ushort ConfigCount { get; set; }
        public ushort Checksum { get; set; }

        /// <summary>Lines written since the download counter was read last.</summary>
        public ushort DownloadCounter { get; set; }

        /// <summary>How often the desk reset itself after its configuration was cleared.</summary>
        public int Resets { get; set; }
    }

    public partial class IntercomServerDevice
    {
        /// <summary>Control desks by call number (four hex digits as a number).</summary>
        public readonly Dictionary<ushort, ControlDesk> ControlDesks = new Dictionary<ushort, ControlDesk>();

        [IcxRequest("^(?<is>..)A8(?<src>..)91(?<cn>.{4})(?<fn>..)(?<rest>(..)*)$")]
        private IEnumerable<string> ControlDeskFunction(Match m)
        {
            ControlDesk desk;
            if (!ForMe(m) || !ControlDesks.TryGetValue(Convert.ToUInt16(m.Groups["cn"].Value, 16), out desk))
            {
                yield break;
            }
            string cn = m.Groups["cn"].Value, fn = m.Groups["fn"].Value, rest = m.Groups["rest"].Value;
            switch (fn)
            {
                case "01":
                    // config: todo, data
                    if (rest.StartsWith("03"))
                    {
                        desk.KeyConfig.Clear();
                        desk.Config.Clear();
                        desk.KeyConfigCount = desk.ConfigCount = desk.Checksum = 0;
                        desk.Resets++;
                        Console.WriteLine("control desk " + cn + ": configuration cleared, desk reset");
                    }
                    else if (rest.StartsWith("05"))
                    {
                        desk.KeyConfigCount = desk.ConfigCount = desk.Checksum = 0;
                        desk.DownloadCounter = 0;
                        Console.WriteLine("control desk " + cn + ": flash directory reset");
                    }
                    break;
                case "04":
                    yield return Answer(m, "91", cn + fn + desk.KeyConfigCount.ToString("X4") + desk.ConfigCount.ToString("X4") + desk.Checksum.ToString("X4"));
                    break;
                case "06":
                    desk.KeyConfigCount = Convert.ToUInt16(rest.Substring(0, 4), 16);
                    desk.ConfigCount = Convert.ToUInt16(rest.Substring(4, 4), 16);
                    desk.Checksum = Convert.ToUInt16(rest.Substring(8, 4), 16);
                    break;
                case "07":
                    // file (01 config, 02 key config), key; answer: data length, data
                    string line;
                    (rest.StartsWith("02") ? desk.KeyConfig : desk.Config).TryGetValue(Convert.ToUInt16(rest.Substring(2, 4), 16), out line);
                    line = line ?? string.Empty;
                    yield return Answer(m, "91", cn + fn + rest.Substring(0, 6) + (line.Length / 2).ToString("X4") + line);
                    break;
                case "08":
                case "09":
                    (fn == "09" ? desk.KeyConfig : desk.Config)[Convert.ToUInt16(rest.Substring(0, 4), 16)] = rest.Substring(4);
                    desk.DownloadCounter++;
                    break;
                case "0A":
                    yield return Answer(m, "91", cn + fn + desk.DownloadCounter.ToString("X4"));
                    desk.DownloadCounter = 0;
                    break;
            }
        }
    }
}
