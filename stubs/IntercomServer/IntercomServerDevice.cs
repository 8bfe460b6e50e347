// Stand-in for the intercom server device: its state (number, name, event logs, event-log passwords)
// and the answers to the ICx messages it receives, each computed from that state. The links (TcpLink,
// SerialLink) hand every received ICx message (upper-case hex) to Handle and send back what it returns.
// Requests are dispatched by a table of handlers: methods of this (partial) class marked [IcxRequest]
// with a regex on the hex message. Add handlers in new files under Handlers/.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace IntercomServerStandIn
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class IcxRequestAttribute : Attribute
    {
        public IcxRequestAttribute(string pattern)
        {
            Pattern = pattern;
        }

        public string Pattern { get; private set; }

        /// <summary>Lower runs first; the catch-all answer has int.MaxValue.</summary>
        public int Order { get; set; }
    }

    public partial class IntercomServerDevice
    {
        private readonly List<KeyValuePair<Regex, MethodInfo>> handlers;
        private readonly object sync = new object();

        public IntercomServerDevice()
        {
            Number = 1;
            handlers = (from m in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        from a in m.GetCustomAttributes(typeof(IcxRequestAttribute), false).Cast<IcxRequestAttribute>()
                        orderby a.Order
                        select new KeyValuePair<Regex, MethodInfo>(new Regex(a.Pattern), m)).ToList();
            InitEventLogs();
            AddDefaultDevices();
        }

        /// <summary>Number of this server (first byte of its answers).</summary>
        public byte Number { get; set; }

        /// <summary>Sends the ICx challenge (F4) when asked for one (00CC00A0); off by default.</summary>
        public bool Challenge { get; set; }

        /// <summary>Raised for messages the device sends on its own (e.g. a challenge on TCP); arguments: frame type, payload.</summary>
        public event Action<byte, string> Unsolicited;

        /// <summary>
        /// Answers one received ICx message (hex); returns the answers (hex), possibly none.
        /// </summary>
        public IList<string> Handle(string hex)
        {
            hex = hex.Replace(" ", string.Empty).ToUpperInvariant();
            IntercomServerDevice server = NetworkServerFor(hex);
            if (server != null)
            {
                return server.Handle(hex);
            }
            lock (sync)
            {
                foreach (var handler in handlers)
                {
                    Match match = handler.Key.Match(hex);
                    if (match.Success)
                    {
                        var answers = (IEnumerable<string>)handler.Value.Invoke(this, new object[] { match });
                        return answers == null ? new List<string>() : answers.ToList();
                    }
                }
            }
            return new List<string>();
        }

        public static string ToHex(IEnumerable<byte> bytes)
        {
            var sb = new StringBuilder();
            foreach (byte b in bytes)
            {
                sb.Append(b.ToString("X2"));
            }
            return sb.ToString();
        }

        public static byte[] FromHex(string hex)
        {
            var bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            return bytes;
        }

        /// <summary>Resume asks for the challenge; it is sent only when Challenge is on.</summary>
        [IcxRequest("^00CC00A0$")]
        private IEnumerable<string> ChallengeRequest(Match m)
        {
            if (Challenge && Unsolicited != null)
            {
                var random = new byte[8];
                new Random().NextBytes(random);
                Unsolicited(0xF4, ToHex(random));
            }
            return null;
        }

        /// <summary>
        /// Any other message to this server (or to 00) is confirmed: target and source swapped, task + 0x10,
        /// the rest as received. It is kept in the ICx event log as received and sent (AddIcxEvent).
        /// </summary>
        [IcxRequest("^(?<target>..)(?<task>..)(?<source>..)(?<rest>(..)*)$", Order = int.MaxValue)]
        private IEnumerable<string> Confirm(Match m)
        {
            byte target = Convert.ToByte(m.Groups["target"].Value, 16);
            if (target != Number && target != 0)
            {
                yield break;
            }
            byte task = (byte)(Convert.ToByte(m.Groups["task"].Value, 16) + 0x10);
            string answer = Number.ToString("X2") + task.ToString("X2") + m.Groups["source"].Value + m.Groups["rest"].Value;
            AddIcxEvent(0xA1, FromHex(m.Value));
            AddIcxEvent(0xA0, FromHex(answer));
            yield return answer;
        }
    }
}
