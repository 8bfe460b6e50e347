// Stand-in for what the intercom server exchanges with the ComHub service (006) of CommunicationCCT:
// the identification on link-up (the hub asks 00A8..20 00FF40.., the server answers task B8 type 20
// with 00FF40 and its own number) and the ICx watchdog (task 42 type A4, sent by the server; the hub
// answers task 40 with the same parameters when it is set to respond). Answers come from the state below.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace IntercomServerStandIn
{
    public partial class IntercomServerDevice
    {
        /// <summary>Parameters of the watchdog answers (task 40, type A4) received, in order.</summary>
        public readonly List<string> WatchdogAnswers = new List<string>();

        /// <summary>The hub asks for the intercom server address: answer with this server's number.</summary>
        [IcxRequest("^00A8(?<source>..)2000FF40..$", Order = -10)]
        private IEnumerable<string> IntercomServerAddress(Match m)
        {
            yield return Number.ToString("X2") + "B8" + m.Groups["source"].Value + "20" + "00FF40" + Number.ToString("X2");
        }

        /// <summary>Sends the ICx watchdog (short message: task 42, parameters, type A4) over TCP.</summary>
        public void SendWatchdog(ushort param1, ushort param2)
        {
            Unsolicited?.Invoke(0xF2, "0042" + Number.ToString("X2") + param1.ToString("X4") + param2.ToString("X4") + "A4");
        }

        /// <summary>The hub's watchdog answer is taken note of, not confirmed.</summary>
        [IcxRequest("^..40..(?<params>[0-9A-F]{8})A4$", Order = -10)]
        private IEnumerable<string> WatchdogAnswer(Match m)
        {
            WatchdogAnswers.Add(m.Groups["params"].Value);
            return null;
        }
    }
}
