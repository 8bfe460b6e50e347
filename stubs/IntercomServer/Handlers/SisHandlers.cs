// Stand-in for the SIS messages of a SIS master (SisMsgs.xml in 019 MessageDefinitions, type 4F:
// transaction id, subtype, then error byte and data in the answer), answered while the server is a SIS
// (ServerType 10): the instances (intercom server numbers) running on it, created and removed on request
// with the master's result codes (1 general error, 2 the master takes no further instance, 3 the
// instance holds licences), the master's setup state and countdown, the copy protection settings and
// states, the key subscribers and the devices waiting for activation. The stand-in makes no key: copy
// protection and runtime-key requests are answered with key 0 and the device stays pending.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace IntercomServerStandIn
{
    public partial class IntercomServerDevice
    {
        public const byte SisServerType = 10;

        public const byte SisGeneralError = 1;
        public const byte SisPresuppositionsFail = 2;
        public const byte SisHaveLicences = 3;

        public class SisKeySubscriber
        {
            public byte[] Mac = new byte[6];
            public byte State;
        }

        public class SisCopyProtectionState
        {
            public byte State;
            public uint RetentionSeconds;
        }

        /// <summary>Instances running on this master besides its own number.</summary>
        public readonly SortedSet<byte> SisInstances = new SortedSet<byte>();

        /// <summary>Instances (own number included) the master takes at most; null: no limit.</summary>
        public int? SisMaxInstances { get; set; }

        /// <summary>Instances holding licences (they cannot be removed).</summary>
        public readonly HashSet<byte> SisLicensedInstances = new HashSet<byte>();

        public byte SisSetupState { get; set; }
        public uint SisCountdownSeconds { get; set; }

        public byte SisCopyProtectionChangePercent { get; set; }
        public readonly List<SisCopyProtectionState> SisCopyProtectionStates = new List<SisCopyProtectionState>();

        public readonly List<SisKeySubscriber> SisKeySubscribers = new List<SisKeySubscriber>();

        /// <summary>Call numbers (8 digits, F padded) a key subscriber connection is possible from.</summary>
        public readonly HashSet<string> SisPossibleKeySubscribers = new HashSet<string>();

        /// <summary>MAC addresses of the devices waiting for activation.</summary>
        public readonly List<byte[]> SisPendingActivations = new List<byte[]>();

        /// <summary>Serial number of the SIS hardware (eight digits, in the CPU object); 0 for none.</summary>
        public uint SerialNr { get; set; }

        private string SisAnswer(Match m, string data)
        {
            return Answer(m, "4F", m.Groups["trid"].Value + m.Groups["st"].Value + data);
        }

        private static string Word(int value)
        {
            return value.ToString("X4");
        }

        /// <summary>Requests of subtypes 01-07, 09 and 0E to this master.</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)4F(?<trid>.{4})(?<st>0[1-79E])(?<data>(..)*)$")]
        private IEnumerable<string> SisMaster(Match m)
        {
            if (!ForMe(m) || ServerType != SisServerType)
            {
                return null;
            }
            byte[] data = FromHex(m.Groups["data"].Value);
            switch (m.Groups["st"].Value)
            {
                case "01":
                    return new[] { SisAnswer(m, CreateInstance(data[0]).ToString("X2")) };
                case "02":
                    return new[] { SisAnswer(m, RemoveInstance(data[0]).ToString("X2")) };
                case "03":
                    // the device (remaining addresses, MAC) waits for activation; no runtime key is made
                    byte[] mac = data.Skip(2).Take(6).ToArray();
                    if (!SisPendingActivations.Any(p => p.SequenceEqual(mac)))
                    {
                        SisPendingActivations.Add(mac);
                    }
                    return new[] { SisAnswer(m, "00000000") };
                case "04":
                    return new[] { SisAnswer(m, "00" + SisSetupState.ToString("X2") + SisCountdownSeconds.ToString("X8")) };
                case "05":
                    return KeySubscriberStates(m);
                case "06":
                    return new[] { SisAnswer(m, SisCopyProtectionChangePercent.ToString("X2") + SisCopyProtectionStates.Count.ToString("X2")) };
                case "07":
                    SisCopyProtectionState state = SisCopyProtectionStates.FirstOrDefault(s => s.State == data[0]);
                    return new[] { SisAnswer(m, data[0].ToString("X2") + (state == null ? 0 : state.RetentionSeconds).ToString("X8")) };
                case "09":
                    // no runtime key is made: error 01
                    return new[] { SisAnswer(m, "01") };
                default:
                    return PendingActivations(m);
            }
        }

        /// <summary>Create instance (01): a number in use gives the general error, a full master result 2.</summary>
        private byte CreateInstance(byte isNr)
        {
            if (isNr == 0 || isNr == Number || SisInstances.Contains(isNr) || OtherOnlineServers.Contains(isNr))
            {
                return SisGeneralError;
            }
            if (SisMaxInstances.HasValue && SisInstances.Count + 1 >= SisMaxInstances.Value)
            {
                return SisPresuppositionsFail;
            }
            SisInstances.Add(isNr);
            Console.WriteLine("SIS: instance {0:X2} created on master {1:X2}", isNr, Number);
            return 0;
        }

        /// <summary>Remove instance (02): only an instance of this master other than its own number, without licences.</summary>
        private byte RemoveInstance(byte isNr)
        {
            if (!SisInstances.Contains(isNr))
            {
                return SisGeneralError;
            }
            if (SisLicensedInstances.Contains(isNr))
            {
                return SisHaveLicences;
            }
            SisInstances.Remove(isNr);
            Console.WriteLine("SIS: instance {0:X2} removed from master {1:X2}", isNr, Number);
            return 0;
        }

        /// <summary>Key subscriber states (05): one answer per key subscriber with the number still to come; none: error 01.</summary>
        private IEnumerable<string> KeySubscriberStates(Match m)
        {
            if (SisKeySubscribers.Count == 0)
            {
                yield return SisAnswer(m, "01" + Word(0) + "000000000000" + "00");
                yield break;
            }
            for (int i = 0; i < SisKeySubscribers.Count; i++)
            {
                SisKeySubscriber k = SisKeySubscribers[i];
                yield return SisAnswer(m, "00" + Word(SisKeySubscribers.Count - 1 - i) + ToHex(k.Mac) + k.State.ToString("X2"));
            }
        }

        /// <summary>Pending activation data (0E): one answer per waiting device, the last (0000 to come) with the runtime key 0.</summary>
        private IEnumerable<string> PendingActivations(Match m)
        {
            for (int i = 0; i < SisPendingActivations.Count; i++)
            {
                yield return SisAnswer(m, "00" + Word(SisPendingActivations.Count - i) + ToHex(SisPendingActivations[i]));
            }
            yield return SisAnswer(m, "00" + Word(0) + "00000000");
        }

        /// <summary>Is a key subscriber connection possible (11): told with the event 11 (state 03: possible, 00: not).</summary>
        [IcxRequest("^(?<is>..)A8(?<src>..)4F0000(?<st>11)(?<rr>.{8})$")]
        private IEnumerable<string> PossibleKeySubscriber(Match m)
        {
            if (ForMe(m) && ServerType == SisServerType)
            {
                string callNr = m.Groups["rr"].Value;
                string state = SisPossibleKeySubscribers.Contains(callNr) ? "03" : "00";
                SendEvent("4F", "0000" + "11" + "00" + callNr.Replace('F', '0') + state);
            }
            return null;
        }

        /// <summary>A SIS master from the command line: serial number (8 digits)[:instance,...[:most instances]] (hex numbers).</summary>
        public void SetSisMaster(string spec)
        {
            string[] p = spec.Split(':');
            ServerType = SisServerType;
            SerialNr = uint.Parse(p[0]);
            if (p.Length > 1)
            {
                foreach (string isNr in p[1].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    SisInstances.Add(Convert.ToByte(isNr, 16));
                }
            }
            if (p.Length > 2)
            {
                SisMaxInstances = int.Parse(p[2]);
            }
        }

        /// <summary>Forgets the SIS state (instances, limits, states, key subscribers, pending devices).</summary>
        public void ResetSis()
        {
            lock (sync)
            {
                SisInstances.Clear();
                SisMaxInstances = null;
                SisLicensedInstances.Clear();
                SisSetupState = 0;
                SisCountdownSeconds = 0;
                SisCopyProtectionChangePercent = 0;
                SisCopyProtectionStates.Clear();
                SisKeySubscribers.Clear();
                SisPossibleKeySubscribers.Clear();
                SisPendingActivations.Clear();
            }
        }
    }
}
