/*
 * Defines a two-value SipType enum and SisTru, a trunk entry kept in MasterData.Trunks. SisTru
 * adds primary and secondary host names, registration settings and sender fields to the shared SIP
 * settings inherited from SisSipBase. The base constructor runs first, so base defaults such as
 * port 5060 apply to every new trunk.
 */
using System.ComponentModel;
using Newtonsoft.Json;

namespace Lanbevel.Communication.CommunicationCCT
{
    public enum SipType
    {
        SipTrunk,
        SipClient
    }

    public class SisTru : SisSipBase
    {
        public SisTru()
        {
            Id = 0;
            Host = string.Empty;
            HostSecondary = string.Empty;
            RegistrationUri = string.Empty;
            Username = string.Empty;
            FromUser = string.Empty;
            FromDomain = string.Empty;
            ForceRinging = false;
            RegistrationRequired = false;
        }

        /// <summary>
        /// This is a byte, so an identifier above 255 in a loaded file makes deserialization throw.
        /// </summary>
        [JsonProperty("id")]
        public byte Id { get; set; }

        [JsonProperty("host")]
        public string Host { get; set; }

        [JsonProperty("host-secondary")]
        public string HostSecondary { get; set; }

        [JsonProperty("registration-required")]
        [DefaultValue(false)]
        public bool RegistrationRequired { get; set; }

        [JsonProperty("registration-uri")]
        public string RegistrationUri { get; set; }

        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("fromuser")]
        public string FromUser { get; set; }

        [JsonProperty("fromdomain")]
        public string FromDomain { get; set; }

        [JsonProperty("force-ringing")]
        [DefaultValue(false)]
        public bool ForceRinging { get; set; }

    }
}
