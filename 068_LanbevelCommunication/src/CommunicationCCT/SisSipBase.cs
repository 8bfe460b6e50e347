/*
 * Holds the SIP settings shared by client and trunk entries (SisCli and SisTru): transport, port,
 * NAT, SRTP, codecs, polling, DTMF, volume, dial plans and a password. The constructor fills the
 * defaults that a loaded entry keeps for any key it lacks, for example protocol "udp", port 5060,
 * polling on with a polling time of 60, and DTMF mode "rfc2833".
 */
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;

namespace Lanbevel.Communication.CommunicationCCT
{
    public class SisSipBase
    {
        public SisSipBase()
        {
            IntercomServerNr = 0;
            VolumeAdjustIncoming = 0;
            VolumeAdjustOutgoing = 0;
            Port = 5060;
            PollingTime = 60;
            EarlyMedia = false;
            InsecurePort = false;
            InsecureInvite = false;
            PollingActive = true;
            Srtp = false;
            Nat = "no";
            Name = string.Empty;
            DtmfMode = "rfc2833";
            DialplanIncoming = string.Empty;
            DialplanOutgoing = string.Empty;
            Password = string.Empty;
            NetworkProtocol = "udp";

            // The codec list starts empty so codecs can be added without a null check;
            // NullValueHandling.Ignore omits the key only if the list is set to null.
            if (AudioCodecs == null)
            {
                AudioCodecs = new List<string>();
            }
        }

        [JsonProperty("intercom-server")]
        public byte IntercomServerNr { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// The DefaultValue attributes repeat the constructor defaults; with no
        /// DefaultValueHandling set, they do not change what is written or read.
        /// </summary>
        [JsonProperty("protocol")]
        [DefaultValue("udp")]
        public string NetworkProtocol { get; set; }

        [JsonProperty("port")]
        [DefaultValue(5060)]
        public int Port { get; set; }

        [JsonProperty("nat")]
        [DefaultValue("no")]
        public string Nat { get; set; }

        [JsonProperty("srtp")]
        [DefaultValue(false)]
        public bool Srtp { get; set; }

        [JsonProperty("audio-codecs", NullValueHandling = NullValueHandling.Ignore)]
        public IList<string> AudioCodecs { get; set; }

        [JsonProperty("polling-active")]
        [DefaultValue(true)]
        public bool PollingActive { get; set; }

        /// <summary>
        /// This is a byte, so the polling time ranges from 0 to 255 and a larger JSON value makes
        /// deserialization throw.
        /// </summary>
        [JsonProperty("polling-time")]
        [DefaultValue(60)]
        public byte PollingTime { get; set; }

        [JsonProperty("dtmf-mode")]
        [DefaultValue("rfc2833")]
        public string DtmfMode { get; set; }

        /// <summary>
        /// Both volume adjustments are signed 16-bit values, so negative adjustments are allowed;
        /// both default to 0.
        /// </summary>
        [JsonProperty("volume-adjust-outgoing")]
        [DefaultValue(0)]
        public short VolumeAdjustOutgoing { get; set; }

        [JsonProperty("volume-adjust-incoming")]
        [DefaultValue(0)]
        public short VolumeAdjustIncoming { get; set; }

        [JsonProperty("early-media")]
        [DefaultValue(false)]
        public bool EarlyMedia { get; set; }

        /// <summary>
        /// The two insecure flags have no DefaultValue attribute but still default to false from
        /// the constructor.
        /// </summary>
        [JsonProperty("insecure-port")]
        public bool InsecurePort { get; set; }

        [JsonProperty("insecure-invite")]
        public bool InsecureInvite { get; set; }

        [JsonProperty("dialplan-outgoing")]
        public string DialplanOutgoing { get; set; }

        [JsonProperty("dialplan-incoming")]
        public string DialplanIncoming { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }
    }
}
