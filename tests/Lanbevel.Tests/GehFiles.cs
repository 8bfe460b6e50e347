using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Lanbevel.Tests
{
    /// <summary>
    /// Firmware files (GEH) as the tests make them: a header line (download type, header type Card,
    /// version, revision), an address record, 256 plain data bytes in lines of 16 with the header
    /// data records 000C-000F (firmware version byte, checksum, firmware type, maximum size) and the
    /// end record. The checksum makes the words of the data (low byte first) add up to zero.
    /// </summary>
    internal static class GehFiles
    {
        /// <param name="serverFirmware">firmware type 0E (the CPU card: an intercom server's firmware)</param>
        /// <param name="generation2">a maximum size of a second generation CPU card</param>
        public static string Write(string path, byte downloadType, byte major, byte minor, bool serverFirmware, bool generation2, int checksumError = 0)
        {
            var data = new byte[256];
            for (int i = 0; i < 0xC0; i++)
            {
                data[i] = (byte)(i * 7 + 1);
            }
            data[0xC0] = (byte)((minor << 5) | major);
            data[0xE2] = serverFirmware ? (byte)0x0E : downloadType;
            uint sizeMax = generation2 ? 0x200000u : 0x10000u;
            for (int i = 0; i < 4; i++)
            {
                data[0xFC + i] = (byte)(sizeMax >> (8 * i));
            }
            ushort sum = 0;
            for (int i = 0; i < data.Length; i += 2)
            {
                sum += (ushort)(data[i] | (data[i + 1] << 8));
            }
            ushort checksum = (ushort)(-sum + checksumError);
            data[0xCE] = (byte)checksum;
            data[0xCF] = (byte)(checksum >> 8);

            var lines = new List<string> { $":0600{downloadType:X2}7E{major:X2}{minor:X2}000001020005{(generation2 ? 2 : 1)}103", ":020000040000FA" };
            for (int address = 0; address < data.Length; address += 16)
            {
                var record = new List<byte> { 0x10, (byte)(address >> 8), (byte)address, 0x00 };
                record.AddRange(data.Skip(address).Take(16));
                record.Add((byte)-record.Sum(b => b));
                lines.Add(":" + string.Concat(record.Select(b => b.ToString("X2"))));
            }
            lines.Add(":00000001FF");
            File.WriteAllLines(path, lines);
            return path;
        }
    }
}
