// Stand-in for the stations on the intercom server that CommunicationCCT's simple messages reach by
// call number (044, definition files in 019 MessageDefinitions): transparent station commands (type
// 90, DeviceMsgs.TransparentCmdMessage) with the impedance measurement (command 21), the loudness of the
// server (92) and the initialize request that gives the server another number (93). A station keeps
// the data last sent with each command and answers a command with them; the measurement it starts with
// one request is finished at the next, which answers its impedance and ground fault resistance.
// Cell sensing (057/062, DeviceMsgs types 56-59): a station keeps its calibration mode, calibration
// state (FF: no cell sensing) and EF version, answers a read with them and takes the mode of a write.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace IntercomServerStandIn
{
    /// <summary>A station reached by its call number.</summary>
    public sealed partial class Station
    {
        /// <summary>Impedance in 10 mOhm steps and ground fault resistance in 1 kOhm steps, as measured.</summary>
        public byte Impedance { get; set; }
        public byte GroundFaultResistance { get; set; }

        /// <summary>Set while a measurement runs (from one impedance request to the next).</summary>
        public bool Measuring { get; set; }

        /// <summary>Data last sent with each command.</summary>
        public readonly Dictionary<byte, string> CommandData = new Dictionary<byte, string>();

        /// <summary>Cell sensing: calibration mode (00 off, 01 on), calibration state (FF: no cell sensing), EF version.</summary>
        public byte CellSensingMode { get; set; }
        public byte CellSensingState { get; set; } = 0xFF;
        public byte VersionEF { get; set; }

        /// <summary>False for a station whose cell sensing answer ends after mode and state (no EF version).</summary>
        public bool AnswersVersionEF { get; set; } = true;
    }

    public partial class IntercomServerDevice
    {
        /// <summary>Command of the impedance measurement (044 ImpedanceThread).</summary>
        public const byte ImpedanceCommand = 0x21;

        /// <summary>Stations by call number (four hex digits as a number, e.g. 0x1234 for 1234).</summary>
        public readonly Dictionary<ushort, Station> Stations = new Dictionary<ushort, Station>();

        /// <summary>Loudness of the server, as last set.</summary>
        public bool Loudness { get; set; }

        /// <summary>False once an initialize request cleared the IP address of the server.</summary>
        public bool KeepsIPAddress { get; set; } = true;

        /// <summary>Adds a station from "CALLNR[:IMPEDANCE:GROUNDFAULT]" (call number hex, values decimal).</summary>
        public void AddStation(string text)
        {
            string[] parts = text.Split(':');
            var station = new Station();
            if (parts.Length == 3)
            {
                station.Impedance = byte.Parse(parts[1]);
                station.GroundFaultResistance = byte.Parse(parts[2]);
            }
            Stations[Convert.ToUInt16(parts[0], 16)] = station;
        }

        /// <summary>Transparent command (90): call number, command, data; answer: call number, command, the station's data.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)90(?<cn>.{4})(?<cm>..)(?<data>(..)*)$")]
        private IEnumerable<string> TransparentCommand(Match m)
        {
            Station station;
            if (!ForMe(m) || !Stations.TryGetValue(Convert.ToUInt16(m.Groups["cn"].Value, 16), out station))
            {
                yield break;
            }
            byte command = Convert.ToByte(m.Groups["cm"].Value, 16);
            string data;
            if (command == ImpedanceCommand)
            {
                // the values are valid (not 0) only once the measurement started before has finished
                data = station.Measuring ? station.Impedance.ToString("X2") + station.GroundFaultResistance.ToString("X2") : "0000";
                station.Measuring = !station.Measuring;
            }
            else if (m.Groups["data"].Value.Length > 0)
            {
                data = station.CommandData[command] = m.Groups["data"].Value;
            }
            else if (!station.CommandData.TryGetValue(command, out data))
            {
                data = string.Empty;
            }
            Console.WriteLine("station " + m.Groups["cn"].Value + " command " + m.Groups["cm"].Value + ": " + data);
            yield return Answer(m, "90", m.Groups["cn"].Value + m.Groups["cm"].Value + data);
        }

        /// <summary>
        /// Cell sensing read (56, 58 with eight digits) and write (57, 59): call number, address, connected
        /// server, ICX address, random number, the mode to write; answer: random number, the station's mode,
        /// state and EF version. No station with that call number at that address: no answer.
        /// </summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)(?<tt>5[68])(?<cn>.{4}|.{8})(?<aa>..)(?<cs>..)(?<av>..)(?<rn>..)$")]
        [IcxRequest("^(?<is>..)A8(?<src>..)(?<tt>5[79])(?<cn>.{4}|.{8})(?<aa>..)(?<cs>..)(?<av>..)(?<rn>..)(?<ca>..)$")]
        private IEnumerable<string> CellSensing(Match m)
        {
            Station station = Stations.Where(s => s.Key == Convert.ToUInt32(m.Groups["cn"].Value, 16) && s.Value.Address == Convert.ToByte(m.Groups["aa"].Value, 16))
                .Select(s => s.Value).FirstOrDefault();
            if (!ForMe(m) || station == null)
            {
                yield break;
            }
            if (m.Groups["ca"].Success)
            {
                station.CellSensingMode = Convert.ToByte(m.Groups["ca"].Value, 16);
            }
            Console.WriteLine("station " + m.Groups["cn"].Value + " cell sensing (ICX address " + m.Groups["av"].Value + ") " + (m.Groups["ca"].Success ? "mode set to " : "read: mode ")
                + station.CellSensingMode.ToString("X2") + ", state " + station.CellSensingState.ToString("X2") + ", EF version " + station.VersionEF.ToString("X2"));
            yield return Answer(m, m.Groups["tt"].Value, m.Groups["rn"].Value + ToHex(new[] { station.CellSensingMode, station.CellSensingState, station.VersionEF }.Take(station.AnswersVersionEF ? 3 : 2)));
        }

        /// <summary>Loudness (92): 01 on, 00 off; no answer.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)92(?<ln>..)$")]
        private IEnumerable<string> SetLoudness(Match m)
        {
            if (ForMe(m))
            {
                Loudness = m.Groups["ln"].Value == "01";
                Console.WriteLine("loudness " + (Loudness ? "on" : "off"));
            }
            return null;
        }

        /// <summary>Initialize (93): new number, FFFFFFFF to keep the IP address; no answer, the server restarts with the new number.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)93(?<in>..)(?<data>(..)*)$")]
        private IEnumerable<string> Initialize(Match m)
        {
            if (Convert.ToByte(m.Groups["is"].Value, 16) == Number)
            {
                Number = Convert.ToByte(m.Groups["in"].Value, 16);
                KeepsIPAddress = m.Groups["data"].Value == "FFFFFFFF";
                Console.WriteLine("initialized to number " + Number + (KeepsIPAddress ? ", IP address kept" : ", IP address cleared"));
                RestartNow();
            }
            return null;
        }
    }
}
