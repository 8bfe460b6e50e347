// Stand-in for the current servers' firmware download and the download data of the message layer
// (019 DownloadMsgs.xml types C0-C8, ISMsgs.xml: the download directory 1C and the card and station
// reads), sent by the firmware download add-in (059): the cards (per slot, slot 0 is the CPU card,
// the server itself) and the stations of the server with their firmware versions, the download
// directory in the fixed and the longer record layout, the online download into the download
// memory (passed on to the servers of the chain) with its size and checksum, programming the
// flash and the flashed versions taken over at the restart. Further servers of the network answer
// under their own numbers (NetworkServers).
// The download lines come scrambled by the library's GEHFile.Encrypt; the device reads them back
// with the library's own GEHFile.Decrypt (no decoder of its own).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Lanbevel.Communication.Common.Cct.Download;

namespace IntercomServerStandIn
{
    /// <summary>
    /// The firmware side of a station (StationHandlers.cs keeps the stations by call number): its
    /// address (slot and position; 0: none), type, firmware and how it is reached.
    /// </summary>
    public sealed partial class Station
    {
        public byte Address;
        public byte Type;
        public byte Version;
        public byte SubVersion;
        public byte SubStationType;
        public byte SubDeviceVersion;
        public byte DriverClass;
        public bool Online = true;
        public bool ExtendedClient;
        public byte ExtendedAddress;
        public byte? FlashedVersion;
    }

    public partial class IntercomServerDevice
    {
        public class Card
        {
            public byte Tag;
            public byte Version;
            public byte SubVersion;
            public byte SubDeviceVersion;
            public byte Generation;
            public byte Revision;
            public byte Features;
            public byte PreAudioBlocks;
            public bool Online = true;
            /// <summary>Version byte programmed by ProgFlash, taken over at the restart.</summary>
            public byte? FlashedVersion;
        }

        /// <summary>Cards by slot (1-15); slot 0 is the CPU card (the server: its type and version).</summary>
        public readonly SortedDictionary<byte, Card> Cards = new SortedDictionary<byte, Card>();

        /// <summary>A server starts with a GE16E and a GED4Tel card and three stations (one an extended client; the other two with cell sensing).</summary>
        private void AddDefaultDevices()
        {
            Cards[1] = new Card { Tag = 0x08, Version = 0x43, Generation = 0x02, Revision = 1, Features = 0x01 };
            Cards[2] = new Card { Tag = 0x72, Version = 0x25, SubVersion = 0x01, Generation = 0x02, Revision = 2, PreAudioBlocks = 4 };
            Stations[0x0101] = new Station { Address = 0x11, Type = 0x38, Version = 0x46, CellSensingState = 0x01, VersionEF = 0x22 };
            Stations[0x0102] = new Station { Address = 0x12, Type = 0x23, Version = 0x22, SubVersion = 0x02, DriverClass = 0x05, CellSensingMode = 0x01, CellSensingState = 0x02, VersionEF = 0x43 };
            Stations[0x0103] = new Station { Address = 0x13, Type = 0x72, Version = 0x41, ExtendedClient = true, ExtendedAddress = 0x21, DriverClass = 0x09 };
        }

        /// <summary>The stations with an address (with their call numbers).</summary>
        private IEnumerable<KeyValuePair<ushort, Station>> AddressedStations
        {
            get { return Stations.Where(s => s.Value.Address != 0).OrderBy(s => s.Value.Address); }
        }

        private Station StationAt(byte address, bool extendedAddress)
        {
            return AddressedStations.Select(s => s.Value).FirstOrDefault(s => extendedAddress ? s.ExtendedClient && s.ExtendedAddress == address : s.Address == address);
        }

        /// <summary>Servers reached through this one; they answer under their own numbers.</summary>
        public readonly List<IntercomServerDevice> NetworkServers = new List<IntercomServerDevice>();

        /// <summary>Set: the download directory read is answered without the download data (status 01), as by old servers.</summary>
        public bool WithoutDownloadDirectory { get; set; }

        /// <summary>The online download, read back (address: first address * 0x10000 + rest of address).</summary>
        public readonly SortedDictionary<int, byte> DownloadMemory = new SortedDictionary<int, byte>();

        /// <summary>Set: the download lines are kept with their first byte changed (transfer errors).</summary>
        public bool CorruptDownloadLines { get; set; }

        /// <summary>The servers the connected server passes the download lines on to.</summary>
        public readonly List<byte> DownloadChainServers = new List<byte>();

        private byte? flashedServerVersion;
        private uint internalRestOfBytes;

        public void AddNetworkServer(IntercomServerDevice server)
        {
            NetworkServers.Add(server);
            OtherOnlineServers.Add(server.Number);
            server.Unsolicited += (type, payload) => Unsolicited?.Invoke(type, payload);
        }

        /// <summary>A message to a server of the network is answered by that server.</summary>
        private IntercomServerDevice NetworkServerFor(string hex)
        {
            return NetworkServers.FirstOrDefault(server => hex.StartsWith(server.Number.ToString("X2")));
        }

        private Card CpuCard()
        {
            return new Card { Tag = 0x0E, Version = SoftwareVersion, SubVersion = SoftwareSubVersion, SubDeviceVersion = ServerType, Generation = 0x02, Revision = 1, Online = true };
        }

        private Card CardInSlot(int slot)
        {
            Card card;
            return slot == 0 ? CpuCard() : Cards.TryGetValue((byte)slot, out card) ? card : null;
        }

        #region download directory

        /// <summary>
        /// The download directory (NV directory read 1C; length 03: fixed records, 04: records with
        /// their length; steps: stations per answer): status 00, 1A/2A the cards of all 16 slots,
        /// 1B/2B the stations, the last answer 1C (remaining stations) or 2C (extended clients).
        /// </summary>
        private IEnumerable<string> DownloadDirectory(Match m, string rest)
        {
            string rn = m.Groups["rn"].Value;
            if (WithoutDownloadDirectory)
            {
                yield return Answer(m, "1C", rn + "01");
                yield break;
            }
            bool longRecords = rest.StartsWith("04");
            int perAnswer = rest.Length >= 4 ? Math.Max(1, Convert.ToInt32(rest.Substring(2, 2), 16)) : 16;
            var cards = new StringBuilder();
            for (int slot = 0; slot < 16; slot++)
            {
                cards.Append(ToHex(CardRecord(CardInSlot(slot), longRecords)));
            }
            yield return Answer(m, longRecords ? "2A" : "1A", rn + "00" + (longRecords ? "0F" : string.Empty) + cards);
            var stations = AddressedStations.Where(s => !s.Value.ExtendedClient).ToList();
            for (int i = 0; i < stations.Count || i == 0; i += perAnswer)
            {
                bool last = i + perAnswer >= stations.Count;
                string type = longRecords ? "2B" : last ? "1C" : "1B";
                yield return Answer(m, type, rn + "00" + (longRecords ? "10" : string.Empty) + string.Concat(stations.Skip(i).Take(perAnswer).Select(s => ToHex(StationRecord(s.Key, s.Value, longRecords)))));
            }
            if (longRecords)
            {
                yield return Answer(m, "2C", rn + "00" + "10" + string.Concat(AddressedStations.Where(s => s.Value.ExtendedClient).Select(s => ToHex(StationRecord(s.Key, s.Value, true)))));
            }
        }

        /// <summary>Tag, online and features, version, sub version, sub device version (CPU card: server type);
        /// long: then generation, 8 bytes, generation and revision.</summary>
        private static byte[] CardRecord(Card card, bool longRecord)
        {
            var record = new byte[longRecord ? 15 : 5];
            if (card == null)
            {
                record[0] = 0x0F;
                return record;
            }
            record[0] = card.Tag;
            record[1] = (byte)((card.Online ? 0x10 : 0x00) | (card.Features & 0x0F));
            record[2] = card.Version;
            record[3] = card.SubVersion;
            record[4] = card.SubDeviceVersion;
            if (longRecord)
            {
                record[5] = card.Generation;
                record[14] = (byte)((card.Generation << 4) | (card.Revision & 0x0F));
            }
            return record;
        }

        /// <summary>Address, call number, type, online, version, sub version, sub station type, sub device
        /// version; long: driver class, call number high byte, extended address, extended type, firmware class.</summary>
        private static byte[] StationRecord(ushort callNr, Station station, bool longRecord)
        {
            var record = new byte[longRecord ? 16 : 11];
            record[0] = station.Address;
            record[2] = (byte)(callNr >> 8);
            record[3] = (byte)callNr;
            record[4] = station.Type;
            record[5] = (byte)(station.Online ? 0x10 : 0x00);
            record[6] = station.Version;
            record[7] = station.SubVersion;
            record[8] = (byte)(station.SubStationType & 0x0F);
            record[9] = station.SubDeviceVersion;
            if (longRecord)
            {
                record[11] = station.DriverClass;
                record[13] = station.ExtendedAddress;
            }
            return record;
        }

        #endregion

        #region card and station objects

        /// <summary>
        /// The NV RAM object of a card or station at the address, for the tag range read: a card of
        /// the slot with its tag in the range (0 tag, 3 address, 12 sub version, 13 version, 14 sub
        /// device version, 15 generation and revision, 17 features, 37 server type); for a station
        /// its client object (tag 10: call number in 37-39), its driver object (tags 20-3F: 10 type, 11 version,
        /// 13 sub device version) or its version (12 sub version, 13 version, 14 sub device version;
        /// NV type 22: of the extended client at that extended address).
        /// A range read at an address without a device gives an empty object; null: not a device's.
        /// </summary>
        private byte[] DeviceObject(byte nvType, byte address, byte tagFrom, byte tagTo)
        {
            var data = new byte[0x40];
            // the NV type 22 reads an extended client by its extended address
            Station station = StationAt(address, nvType == 0x22);
            Card card = (address & 0x0F) == 0 ? CardInSlot(address >> 4) : null;
            if (card != null && card.Tag >= tagFrom && card.Tag <= tagTo)
            {
                data[0] = card.Tag;
                data[3] = address;
                data[12] = card.SubVersion;
                data[13] = card.Online ? card.Version : (byte)0;
                data[14] = card.SubDeviceVersion;
                data[15] = (byte)((card.Generation << 4) | (card.Revision & 0x0F));
                data[17] = card.Features;
                data[37] = ServerType;
            }
            else if (station != null && tagFrom <= 0x10 && tagTo >= 0x10)
            {
                ushort callNr = Stations.First(s => s.Value == station).Key;
                data[38] = (byte)(callNr >> 8);
                data[39] = (byte)callNr;
            }
            else if (station != null && nvType != 0x22 && tagFrom >= 0x20 && tagTo <= 0x3F && tagFrom != tagTo)
            {
                data[10] = station.Type;
                data[11] = station.Online ? station.Version : (byte)0;
                data[13] = station.SubDeviceVersion;
            }
            else if (station != null)
            {
                data[12] = station.SubVersion;
                data[13] = station.Version;
                data[14] = station.SubDeviceVersion;
            }
            else if (tagFrom == tagTo)
            {
                return null;
            }
            return data;
        }

        #endregion

        #region download memory

        /// <summary>The download size and checksum at the state check addresses, the pre-audio block counts.</summary>
        private void ReadDownloadState(int address, byte[] data)
        {
            if (address == 0xFFF0 || address == 0xFF2C)
            {
                BitConverter.GetBytes((uint)DownloadMemory.Count).Take(data.Length).ToArray().CopyTo(data, 0);
            }
            else if (address == 0xFFF4)
            {
                BitConverter.GetBytes(DownloadChecksum()).Take(data.Length).ToArray().CopyTo(data, 0);
            }
            else if (address == 0xFFE0)
            {
                for (int slot = 0; slot < data.Length; slot++)
                {
                    Card card = CardInSlot(slot);
                    data[slot] = card == null ? (byte)0 : card.PreAudioBlocks;
                }
            }
        }

        /// <summary>
        /// The checksum in the header of the downloaded image (the word at 00CE of the image, the
        /// header record 000C) less the sum of all words of the image (low byte first): the value
        /// the file asks for when the image arrived as it was sent.
        /// </summary>
        private ushort DownloadChecksum()
        {
            if (DownloadMemory.Count == 0)
            {
                return 0;
            }
            int start = DownloadMemory.Keys.First();
            byte low, high;
            ushort header = (ushort)(DownloadMemory.TryGetValue(start + 0xCE, out low) && DownloadMemory.TryGetValue(start + 0xCF, out high) ? low | (high << 8) : 0);
            ushort sum = 0;
            foreach (var word in DownloadMemory.Where(b => (b.Key - start) % 2 == 0))
            {
                byte next;
                DownloadMemory.TryGetValue(word.Key + 1, out next);
                sum += (ushort)(word.Value | (next << 8));
            }
            return (ushort)(header - sum);
        }

        private void WriteDownload(int address, byte[] data)
        {
            foreach (IntercomServerDevice server in new[] { this }.Concat(NetworkServers.Where(s => DownloadChainServers.Contains(s.Number))))
            {
                for (int i = 0; i < data.Length; i++)
                {
                    server.DownloadMemory[address + i] = data[i];
                }
            }
        }

        #endregion

        /// <summary>Download chain (C0): the download starts; lines go on to the chained servers too.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)C0(?<chain>(..)*)$")]
        private IEnumerable<string> DownloadChain(Match m)
        {
            if (!ForMe(m))
            {
                yield break;
            }
            DownloadChainServers.Clear();
            DownloadChainServers.AddRange(FromHex(m.Groups["chain"].Value));
            foreach (IntercomServerDevice server in new[] { this }.Concat(NetworkServers.Where(s => DownloadChainServers.Contains(s.Number))))
            {
                server.DownloadMemory.Clear();
            }
        }

        /// <summary>Online download (C1): message type, first address, rest of address, the line; answer: the next rest of address.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)C1(?<mt>..)(?<fa>..)(?<roa>.{4})(?<data>(..)*)$")]
        private IEnumerable<string> OnlineDownloadLine(Match m)
        {
            if (!ForMe(m))
            {
                yield break;
            }
            ushort roa = Convert.ToUInt16(m.Groups["roa"].Value, 16);
            byte[] data = FromHex(GEHFile.Decrypt(m.Groups["data"].Value, roa));
            if (CorruptDownloadLines && data.Length > 0)
            {
                data[0] ^= 0xFF;
            }
            WriteDownload((Convert.ToByte(m.Groups["fa"].Value, 16) << 16) + roa, data);
            yield return Answer(m, "C1", ((ushort)(roa + data.Length)).ToString("X4"));
        }

        /// <summary>Skipped block (C2): first address, rest of address, size of the FF block; answer: the next rest of address.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)C2(?<fa>..)(?<roa>.{4})(?<size>.{8})$")]
        private IEnumerable<string> OnlineDownloadSkipBlock(Match m)
        {
            if (!ForMe(m))
            {
                yield break;
            }
            ushort roa = Convert.ToUInt16(m.Groups["roa"].Value, 16);
            uint size = Convert.ToUInt32(m.Groups["size"].Value, 16);
            WriteDownload((Convert.ToByte(m.Groups["fa"].Value, 16) << 16) + roa, Enumerable.Repeat((byte)0xFF, (int)size).ToArray());
            yield return Answer(m, "C2", ((ushort)(roa + size)).ToString("X4"));
        }

        /// <summary>Internal download state (C3): the last server of the chain, 00, the bytes still to pass on to
        /// the flashed devices; each request passes on 1 KB.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)C3$")]
        private IEnumerable<string> InternalDownloadState(Match m)
        {
            if (!ForMe(m))
            {
                yield break;
            }
            internalRestOfBytes = internalRestOfBytes > 1024 ? internalRestOfBytes - 1024 : 0;
            byte last = DownloadChainServers.Count > 0 ? DownloadChainServers.Last() : Number;
            yield return Answer(m, "C3", last.ToString("X2") + "00" + internalRestOfBytes.ToString("X8"));
        }

        /// <summary>Program flash (C4): address, control, type, version byte, firmware class: the device at the
        /// address (00: the server) takes the downloaded version at the restart, which the configuration
        /// state now asks for.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)C4(?<aa>..)(?<pfc>..)(?<ta>..)(?<sv>..)(?<fc>..)$")]
        private IEnumerable<string> ProgFlash(Match m)
        {
            if (!ForMe(m) || DownloadMemory.Count == 0)
            {
                yield break;
            }
            byte address = Convert.ToByte(m.Groups["aa"].Value, 16);
            byte version = Convert.ToByte(m.Groups["sv"].Value, 16);
            bool toCard = m.Groups["pfc"].Value == "91" || m.Groups["pfc"].Value == "01";
            Station station = toCard ? null : StationAt(address, false);
            Card card = toCard ? CardInSlot(address >> 4) : null;
            if (address == 0)
            {
                flashedServerVersion = version;
            }
            else if (station != null)
            {
                station.FlashedVersion = version;
            }
            else if (card != null)
            {
                card.FlashedVersion = version;
            }
            internalRestOfBytes += (uint)DownloadMemory.Count;
            // the flashed firmware takes effect only with a restart
            ConfigState |= ConfigChangedNeedsRestart;
        }

        /// <summary>The extra programming messages of an ET706 (C5): nothing to keep.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)C5(?<aa>..)$")]
        private IEnumerable<string> ProgFlashET706(Match m)
        {
            yield break;
        }

        /// <summary>Online servers not reached over S0 (C6): one answer per server of the network.</summary>
        [IcxRequest("^00A8(?<src>..)C6$")]
        private IEnumerable<string> OnlineISsExclS0(Match m)
        {
            foreach (byte nr in new[] { Number }.Concat(OtherOnlineServers))
            {
                yield return nr.ToString("X2") + "B8" + m.Groups["src"].Value + "C6" + nr.ToString("X2");
            }
        }

        private byte ascNextLine;

        /// <summary>ASC download start (C7): address; answer: address, status 00, the first line expected (00).</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)C7(?<aa>..)$")]
        private IEnumerable<string> StartASCDownload(Match m)
        {
            if (!ForMe(m))
            {
                yield break;
            }
            ascNextLine = 0;
            yield return Answer(m, "C7", m.Groups["aa"].Value + "00" + ascNextLine.ToString("X2"));
        }

        /// <summary>ASC download line (C8): address, counter, line; answer: address, status 00 and the next line
        /// expected, or 40 01 after the end record (record type 01).</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)C8(?<aa>..)(?<cn>..)(?<data>.*)$")]
        private IEnumerable<string> ASCDownload(Match m)
        {
            if (!ForMe(m))
            {
                yield break;
            }
            string line = m.Groups["data"].Value;
            ascNextLine = (byte)(Convert.ToByte(m.Groups["cn"].Value, 16) + 1);
            bool end = line.Length >= 9 && line.Substring(7, 2) == "01";
            yield return Answer(m, "C8", m.Groups["aa"].Value + (end ? "4001" : "00" + ascNextLine.ToString("X2")));
        }

        /// <summary>At the restart the flashed versions are taken over; the download memory is gone.</summary>
        private void TakeOverFlashedFirmware()
        {
            if (flashedServerVersion.HasValue)
            {
                SoftwareVersion = flashedServerVersion.Value;
                SoftwareSubVersion = 0;
                flashedServerVersion = null;
            }
            foreach (Card card in Cards.Values.Where(c => c.FlashedVersion.HasValue))
            {
                card.Version = card.FlashedVersion.Value;
                card.SubVersion = 0;
                card.FlashedVersion = null;
            }
            foreach (Station station in Stations.Values.Where(s => s.FlashedVersion.HasValue))
            {
                station.Version = station.FlashedVersion.Value;
                station.SubVersion = 0;
                station.FlashedVersion = null;
            }
            DownloadMemory.Clear();
            internalRestOfBytes = 0;
        }
    }
}
