// Stand-in for the subscriber requests of the audio configuration (053/054), the station test (058) and
// the DSP equalizer's station lookup (065) (interface definitions in 019 MessageDefinitions\
// SubscriberMsgs.xml and ISMsgs.xml): the online data of a call number (types 60/80: client info, audio
// info; for cell sensing (062) the address of the empty call number, the ICX interface), the desk,
// driver and DSP records (NV records, read and written through the NV record handlers), the DSP values
// the device uses, the station identity, system messages, conversations, the test tone,
// the volumes and the equalizer settings (ComwinMsgs.xml: card equalizer 94/95 by call number, station
// equalizer 96 by address). The device keeps a table of its subscribers (call number -> server and
// address); every answer is computed from that table and the records.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace IntercomServerStandIn
{
    /// <summary>A station of the subscriber table.</summary>
    public class Subscriber
    {
        public uint CallNr { get; set; }
        public byte Server { get; set; }
        public byte Address { get; set; }
        public byte ClientTag { get; set; }
        public byte DriverTag { get; set; }
        public byte StationType { get; set; }
        public byte CardType { get; set; }
        public byte CardFeature { get; set; }

        /// <summary>Highest level the station takes.</summary>
        public byte MaxVolume { get; set; }

        /// <summary>The identity memory of the station (offset 0: internal microphone gain).</summary>
        public byte[] Identity { get; } = new byte[16];

        /// <summary>Call number of the conversation partner, 0 without conversation.</summary>
        public uint Partner { get; set; }

        public bool TestTone { get; set; }

        public bool SystemMessages { get; set; }

        /// <summary>The DSP values the device uses now (AVC volume, levels, mic gains internal, external, gooseneck); null until sent.</summary>
        public byte[] DspDevice { get; set; }

        /// <summary>The equalizer settings as written, each part at its offset.</summary>
        public byte[] Equalizer { get; set; } = new byte[0];
    }

    public partial class IntercomServerDevice
    {
        /// <summary>Type of the NV record holding a station's DSP parameters.</summary>
        public const byte DspRecordType = 0x64;

        /// <summary>Number of volume bytes in a desk record (index 0 master volume, then one per volume class).</summary>
        public const int VolumeCount = 13;

        /// <summary>Volume classes the conversation and the test tone are heard in.</summary>
        public const int DuplexClass = 0x05;
        public const int SimplexClass = 0x06;

        private const int VolumesOffset = 7;

        /// <summary>Address of the ICX interface the requests come through (online data mode 03 of the empty call number).</summary>
        public byte IcxAddress { get; set; } = 0xF1;

        /// <summary>The subscriber table by call number.</summary>
        public readonly Dictionary<uint, Subscriber> Subscribers = new Dictionary<uint, Subscriber>();

        /// <summary>
        /// Adds a station at an address of this server with its desk record (client tag 60, all volumes
        /// at level 5), its driver record (driver tag 61, station type) and, with dsp, its DSP record.
        /// </summary>
        public Subscriber AddSubscriber(uint callNr, byte address, byte stationType, byte cardType, bool dsp)
        {
            var station = new Subscriber
            {
                CallNr = callNr, Server = Number, Address = address, ClientTag = 0x60, DriverTag = 0x61,
                StationType = stationType, CardType = cardType, MaxVolume = 15
            };
            Subscribers[callNr] = station;
            var desk = new List<byte> { 0, station.ClientTag, Number, address, (byte)(callNr >> 8), (byte)callNr, station.DriverTag };
            desk.AddRange(Enumerable.Repeat((byte)5, 2 * VolumeCount));
            desk.AddRange(Encoding.ASCII.GetBytes("Station " + callNr.ToString("X")));
            desk.Add(0);
            desk[0] = (byte)desk.Count;
            NVRecords[RecordKey(station.ClientTag, address)] = desk.ToArray();
            NVRecords[RecordKey(station.DriverTag, address)] = new byte[] { 7, station.DriverTag, Number, address, 0, 0, stationType };
            if (dsp)
            {
                NVRecords[RecordKey(DspRecordType, address)] = new byte[] { 0x02, 0x03, 0x08, 0x08, 0x00, 0x08, 0x08, 0x08, 0x00 };
            }
            return station;
        }

        /// <summary>The volume bytes of a station's desk record (null without one).</summary>
        public byte[] DeskVolumes(uint callNr)
        {
            byte[] desk;
            Subscriber station;
            if (!Subscribers.TryGetValue(callNr, out station) || !NVRecords.TryGetValue(RecordKey(station.ClientTag, station.Address), out desk)
                || desk.Length < VolumesOffset + VolumeCount)
            {
                return null;
            }
            return desk.Skip(VolumesOffset).Take(VolumeCount).ToArray();
        }

        private static string RecordKey(byte type, byte address)
        {
            return type.ToString("X2") + address.ToString("X2");
        }

        private Subscriber Station(string callNrHex)
        {
            Subscriber station;
            Subscribers.TryGetValue(Convert.ToUInt32(callNrHex, 16), out station);
            return station;
        }

        private Subscriber StationAt(byte address)
        {
            return Subscribers.Values.FirstOrDefault(s => s.Server == Number && s.Address == address);
        }

        /// <summary>The level of a volume index in the station's desk record; a level given (0..15) is written first.</summary>
        private byte Volume(Subscriber station, int index, int level = -1)
        {
            byte[] desk;
            if (!NVRecords.TryGetValue(RecordKey(station.ClientTag, station.Address), out desk) || desk.Length < VolumesOffset + 2 * VolumeCount)
            {
                return 0;
            }
            if (level >= 0)
            {
                desk[VolumesOffset + index] = (byte)level;
                desk[VolumesOffset + VolumeCount + index] = (byte)level;
            }
            return (byte)(desk[VolumesOffset + index] & 0x0F);
        }

        /// <summary>
        /// Online data of a call number (60, or 80 with a 4 byte call number): mode 01 client info, 02 audio
        /// info; an unknown number gets its call number back without data. Mode 03 of the empty call number
        /// (FFFFFF) is answered with 00, this server and the ICX interface's address. It is sent to 00 and runs before
        /// the licence handlers, whose directory read (sent to a server) shares type 60; with the licence
        /// locked it leaves the request to the lock.
        /// </summary>
        [IcxRequest("^(?<is>00)A8(?<src>..)(?<tt>60|80)(?<mm>0[123])(?<cn>.{6}|.{8})$", Order = -1)]
        private IEnumerable<string> ReadOnlineData(Match m)
        {
            if (IcxLicenseLocked)
            {
                return LicenseLock(m);
            }
            if (!ForMe(m))
            {
                return null;
            }
            if (m.Groups["mm"].Value == "03")
            {
                return m.Groups["cn"].Value == "FFFFFF" ? new[] { Answer(m, m.Groups["tt"].Value, "0300" + Number.ToString("X2") + IcxAddress.ToString("X2")) } : null;
            }
            Subscriber station = Station(m.Groups["cn"].Value);
            string callNr = m.Groups["tt"].Value == "80" ? m.Groups["cn"].Value.PadLeft(8, '0') : m.Groups["cn"].Value;
            var data = new List<byte>();
            if (station != null && m.Groups["mm"].Value == "01")
            {
                data.AddRange(new[] { station.Server, station.Address, station.ClientTag, station.DriverTag, station.CardType, station.CardFeature });
            }
            else if (station != null)
            {
                int volumeClass = station.TestTone ? SimplexClass : DuplexClass;
                data.AddRange(new[] { station.Server, station.Address, (byte)(station.Partner != 0 ? 1 : 0), Volume(station, volumeClass) });
                data.AddRange(new[] { (byte)(station.Partner >> 16), (byte)(station.Partner >> 8), (byte)station.Partner });
                data.Add((byte)(station.TestTone ? 1 : 0));
                data.Add(Volume(station, 0));
            }
            return new[] { Answer(m, m.Groups["tt"].Value, m.Groups["mm"].Value + callNr + ToHex(data)) };
        }

        /// <summary>DSP values the device uses (81): call number, AVC volume, levels, mic gains internal, external, gooseneck.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)81(?<cn>.{4}|.{8})(?<values>.{10})$")]
        private IEnumerable<string> DspDevice(Match m)
        {
            Subscriber station = ForMe(m) ? Station(m.Groups["cn"].Value) : null;
            if (station != null)
            {
                station.DspDevice = FromHex(m.Groups["values"].Value);
                Console.WriteLine("station " + station.CallNr.ToString("X") + " DSP values " + m.Groups["values"].Value);
            }
            return null;
        }

        /// <summary>Identity read (82): address, offset, length; answer: address, offset, the bytes.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)82(?<aa>..)(?<of>..)(?<le>..)$")]
        private IEnumerable<string> IdentityRead(Match m)
        {
            Subscriber station = ForMe(m) ? StationAt(Convert.ToByte(m.Groups["aa"].Value, 16)) : null;
            if (station == null)
            {
                return null;
            }
            int offset = Convert.ToInt32(m.Groups["of"].Value, 16);
            int length = Convert.ToInt32(m.Groups["le"].Value, 16);
            byte[] data = station.Identity.Skip(offset).Take(length).ToArray();
            return new[] { Answer(m, "82", m.Groups["aa"].Value + m.Groups["of"].Value + ToHex(data)) };
        }

        /// <summary>Identity write (83): address, offset, data.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)83(?<aa>..)(?<of>..)(?<data>(..)*)$")]
        private IEnumerable<string> IdentityWrite(Match m)
        {
            Subscriber station = ForMe(m) ? StationAt(Convert.ToByte(m.Groups["aa"].Value, 16)) : null;
            if (station != null)
            {
                byte[] data = FromHex(m.Groups["data"].Value);
                Array.Copy(data, 0, station.Identity, Convert.ToInt32(m.Groups["of"].Value, 16), data.Length);
                Console.WriteLine("station " + station.CallNr.ToString("X") + " identity " + ToHex(station.Identity));
            }
            return null;
        }

        /// <summary>System messages of the station at an address on (84: address, first and last type); off for all (85).</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)8(?<on>[45])(?<aa>..)?(?<fr>..)?(?<ti>..)?$")]
        private IEnumerable<string> SystemMessages(Match m)
        {
            if (ForMe(m))
            {
                foreach (Subscriber station in Subscribers.Values)
                {
                    station.SystemMessages = m.Groups["on"].Value == "4"
                        ? station.SystemMessages || station.Address == Convert.ToByte(m.Groups["aa"].Value, 16)
                        : false;
                }
            }
            return null;
        }

        /// <summary>Conversation (86): the first station calls the second; FFFF (FFFFFFFF) as second ends the first station's conversation.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)86(?:(?<cn1>.{4})(?<cn2>.{4})|(?<cn1>.{8})(?<cn2>.{8}))$")]
        private IEnumerable<string> Conversation(Match m)
        {
            Subscriber caller = ForMe(m) ? Station(m.Groups["cn1"].Value) : null;
            if (caller == null)
            {
                return null;
            }
            Subscriber partner;
            if (Subscribers.TryGetValue(caller.Partner, out partner))
            {
                partner.Partner = 0;
                partner.TestTone = false;
            }
            caller.Partner = 0;
            caller.TestTone = false;
            Subscriber called = m.Groups["cn2"].Value.Trim('F').Length == 0 ? null : Station(m.Groups["cn2"].Value);
            if (called != null && called != caller)
            {
                caller.Partner = called.CallNr;
                called.Partner = caller.CallNr;
            }
            Console.WriteLine("station " + caller.CallNr.ToString("X") + (called != null ? " in conversation with " + called.CallNr.ToString("X") : " ends its conversation"));
            return null;
        }

        /// <summary>Test tone (87) to the station at an address: 01 on, 00 off; only a station in a conversation plays it.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)87(?<aa>..)(?<cc>..)$")]
        private IEnumerable<string> TestTone(Match m)
        {
            Subscriber station = ForMe(m) ? StationAt(Convert.ToByte(m.Groups["aa"].Value, 16)) : null;
            if (station != null)
            {
                station.TestTone = station.Partner != 0 && m.Groups["cc"].Value == "01";
                Console.WriteLine("station " + station.CallNr.ToString("X") + " test tone " + (station.TestTone ? "on" : "off"));
            }
            return null;
        }

        /// <summary>Volume info (88): call number, 00 actual level / 01 highest level, volume class; answer: the same and the level.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)88(?<cn>.{4}|.{6}|.{8})(?<mm>0[01])(?<vc>..)$")]
        private IEnumerable<string> VolumeInfo(Match m)
        {
            Subscriber station = ForMe(m) ? Station(m.Groups["cn"].Value) : null;
            if (station == null)
            {
                return null;
            }
            byte level = m.Groups["mm"].Value == "01" ? station.MaxVolume : Volume(station, Convert.ToInt32(m.Groups["vc"].Value, 16) % VolumeCount);
            return new[] { Answer(m, "88", m.Groups["cn"].Value + m.Groups["mm"].Value + m.Groups["vc"].Value + level.ToString("X2")) };
        }

        /// <summary>Actual volume (89): call number, volume class, level (0L); the station keeps at most its highest level.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)89(?<cn>.{4}|.{6}|.{8})(?<vc>..)0(?<vl>.)$")]
        private IEnumerable<string> ActVolume(Match m)
        {
            Subscriber station = ForMe(m) ? Station(m.Groups["cn"].Value) : null;
            if (station != null)
            {
                int level = Math.Min(Convert.ToInt32(m.Groups["vl"].Value, 16), station.MaxVolume);
                Volume(station, Convert.ToInt32(m.Groups["vc"].Value, 16) % VolumeCount, level);
                Console.WriteLine("station " + station.CallNr.ToString("X") + " volume class " + m.Groups["vc"].Value + " level " + level);
            }
            return null;
        }
    
        /// <summary>Card equalizer (94 all settings, 95 a part at its offset): 60 and a 4 digit or 80 and an 8 digit call number.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)9(?<tt>[45])(?:60(?<cn>.{4})|80(?<cn>.{8}))(?<of>..)?(?<eq>(..)*)$")]
        private IEnumerable<string> CardEqualizer(Match m)
        {
            Subscriber station = ForMe(m) ? Station(m.Groups["cn"].Value) : null;
            if (station != null)
            {
                string settings = m.Groups["tt"].Value == "4" ? m.Groups["of"].Value + m.Groups["eq"].Value : m.Groups["eq"].Value;
                WriteEqualizer(station, m.Groups["tt"].Value == "4" ? "00" : m.Groups["of"].Value, settings);
            }
            return null;
        }

        /// <summary>Station equalizer (96): address, offset, a part of the settings.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)96(?<aa>..)(?<of>..)(?<eq>(..)*)$")]
        private IEnumerable<string> StationEqualizer(Match m)
        {
            Subscriber station = ForMe(m) ? StationAt(Convert.ToByte(m.Groups["aa"].Value, 16)) : null;
            if (station != null)
            {
                WriteEqualizer(station, m.Groups["of"].Value, m.Groups["eq"].Value);
            }
            return null;
        }

        private static void WriteEqualizer(Subscriber station, string offsetHex, string settingsHex)
        {
            int offset = Convert.ToInt32(offsetHex, 16);
            byte[] settings = FromHex(settingsHex);
            byte[] equalizer = station.Equalizer;
            if (equalizer.Length < offset + settings.Length)
            {
                Array.Resize(ref equalizer, offset + settings.Length);
            }
            Array.Copy(settings, 0, equalizer, offset, settings.Length);
            station.Equalizer = equalizer;
            Console.WriteLine("station " + station.CallNr.ToString("X") + " equalizer " + ToHex(equalizer));
        }
    }
}
