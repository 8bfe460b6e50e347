/*
 * Models the "master" object: SIP and RTP network settings, certificate entries, and the lists of
 * client and trunk entries. ManageJsonData builds it from the "master" key and writes it after the
 * MasterSection label. Keys missing from a loaded file keep the values this constructor sets,
 * because Newtonsoft.Json runs the constructor before applying the keys that are present.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;

namespace Lanbevel.Communication.CommunicationCCT
{
    public class MasterData
    {
        public MasterData()
        {
            Version = 0;
            // The RTP ports default to the range 10000 to 20000, matching the DefaultValue
            // attributes below.
            RtpMaxPort = 20000;
            RtpMinPort = 10000;
            // The registration expiry defaults are ordered min 60, default 120, max 3600; this
            // class does not enforce that order on loaded values.
            SipRegistrationExpiryDefault = 120;
            SipRegistrationExpiryMax = 3600;
            SipRegistrationExpiryMin = 60;
            SipBindport = 5060;
            NetArpLeaking = true;
            SipEnableSrvLookup = false;
            TextEncoding = string.Empty;
            SipLocalNet = string.Empty;
            SipExternalIp = string.Empty;
            HostCertificate = string.Empty;

            // The certificate, client and trunk lists start empty; NullValueHandling.Ignore on
            // each omits the key from the output only if the list is set to null.
            if (ConfiguredCaCertificates == null)
            {
                ConfiguredCaCertificates = new List<string>();
            }

            if (Clients == null)
            {
                Clients = new List<SisCli>();
            }

            if (Trunks == null)
            {
                Trunks = new List<SisTru>();
            }
        }

        [JsonProperty("version")]
        public int Version { get; set; }

        [JsonProperty("text-encoding")]
        public string TextEncoding { get; set; }

        /// <summary>
        /// These DefaultValue attributes take effect only under a DefaultValueHandling setting, and
        /// none is set on these properties or in ManageJsonData's calls. Every value is therefore
        /// written, and missing keys rely on the constructor for their defaults.
        /// </summary>
        [JsonProperty("rtp-min-port")]
        [DefaultValue(10000)]
        public int RtpMinPort { get; set; }

        [JsonProperty("rtp-max-port")]
        [DefaultValue(20000)]
        public int RtpMaxPort { get; set; }

        [JsonProperty("sip-registration-expiry-default")]
        [DefaultValue(120)]
        public int SipRegistrationExpiryDefault { get; set; }

        [JsonProperty("sip-registration-expiry-min")]
        [DefaultValue(60)]
        public int SipRegistrationExpiryMin { get; set; }

        [JsonProperty("sip-registration-expiry-max")]
        [DefaultValue(3600)]
        public int SipRegistrationExpiryMax { get; set; }

        [JsonProperty("net-arp-leaking")]
        [DefaultValue(true)]
        public bool NetArpLeaking { get; set; }

        [JsonProperty("sip-bindport")]
        [DefaultValue(5060)]
        public int SipBindport { get; set; }

        [JsonProperty("sip-enable-srv-lookup")]
        [DefaultValue(false)]
        public bool SipEnableSrvLookup { get; set; }

        [JsonProperty("sip-localnet")]
        public string SipLocalNet { get; set; }

        [JsonProperty("sip-external-ip")]
        public string SipExternalIp { get; set; }

        [JsonProperty("sip-certfile")]
        public string HostCertificate { get; set; }

        [JsonProperty("sip-cas", NullValueHandling = NullValueHandling.Ignore)]
        public IList<string> ConfiguredCaCertificates { get; set; }

        [JsonProperty("clients", NullValueHandling = NullValueHandling.Ignore)]
        public IList<SisCli> Clients { get; set; }

        [JsonProperty("trunks", NullValueHandling = NullValueHandling.Ignore)]
        public IList<SisTru> Trunks { get; set; }

        /// <summary>
        /// Label that ManageJsonData places between the host text and the master text; its leading
        /// comma ends the host entry, so the host text must not carry one.
        /// </summary>
        public static string MasterSection = ",\r\n\"master\": ";
    }
}
