// Stand-in for the configuration an intercom server holds: it starts with the NV records of a CCT
// project file (the format 007 CCTFile reads and the receive writes): every DATA line of this server
// (its number in byte 2 of the record) is the record of its tag and address ("DATA=TTAA record/"), and so
// is every block line (server 00: the server holds its block's data, which the receive reads back as
// block data), every VIRT line a record of an extended client; licence lines (tag FE) are not records
// of the server. A desk record (tag 60: call number in bytes 6 and 7, low byte first) makes a
// control desk, and the control desk lines (DATA=FF00 FF10 FF00 0000 key config / 0001 config, call
// number, index, data) give it its lines.
using System;
using System.IO;
using System.Linq;

namespace IntercomServerStandIn
{
    public partial class IntercomServerDevice
    {
        private const string ControlDeskLine = "FF00FF10FF00000";

        /// <summary>Takes the NV records and control desks of this server from a CCT project file.</summary>
        public void LoadCct(string path)
        {
            foreach (string line in File.ReadAllLines(path).Where(l => l.StartsWith("DATA=") || l.StartsWith("VIRT=")))
            {
                string hex = line.Substring(5).Replace(" ", string.Empty).TrimEnd('/');
                if (hex.StartsWith(ControlDeskLine) && hex.Length >= 24)
                {
                    ControlDesk desk = GetControlDesk(Convert.ToUInt16(hex.Substring(16, 4), 16));
                    (hex[15] == '0' ? desk.KeyConfig : desk.Config)[Convert.ToUInt16(hex.Substring(20, 4), 16)] = hex.Substring(24);
                    continue;
                }
                byte[] bytes = FromHex(hex);
                if (bytes.Length < 5 || (bytes[4] != Number && bytes[4] != 0) || bytes[0] == 0xFE)
                {
                    continue;
                }
                byte[] record = bytes.Skip(2).ToArray();
                (line.StartsWith("VIRT=") ? ExtendedRecords : NVRecords)[hex.Substring(0, 4)] = record;
                if (bytes[0] == 0x60 && record.Length >= 8)
                {
                    GetControlDesk((ushort)(record[6] | (record[7] << 8)));
                }
            }
            foreach (ControlDesk desk in ControlDesks.Values)
            {
                desk.KeyConfigCount = (ushort)desk.KeyConfig.Count;
                desk.ConfigCount = (ushort)desk.Config.Count;
            }
            Console.WriteLine(NVRecords.Count + " NV records, " + ExtendedRecords.Count + " records of extended clients, " + ControlDesks.Count + " control desks of server " + Number + " from " + path);
        }

        private ControlDesk GetControlDesk(ushort callNr)
        {
            ControlDesk desk;
            if (!ControlDesks.TryGetValue(callNr, out desk))
            {
                desk = ControlDesks[callNr] = new ControlDesk();
            }
            return desk;
        }
    }
}
