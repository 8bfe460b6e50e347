/*
 * Models the "host" object of the device JSON: host name, domain, SSH port, DNS lists and IPv4,
 * IPv6 and NTP settings. ManageJsonData builds it from the "host" key with Newtonsoft.Json and
 * writes it back after the HostSection label. Newtonsoft.Json runs this constructor before setting
 * the keys that are present, so any key absent from the file keeps the default set here, such as
 * SSH port 22.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;

namespace Lanbevel.Communication.CommunicationCCT
{
    public class HostData
    {
        /// <summary>
        /// Label that ManageJsonData.SerializeFromObjectsToJson places just before this object's
        /// text; it has no leading comma because the spliced version text already ends with one.
        /// </summary>
        public static string HostSection = "\"host\": ";

        public HostData()
        {
            Version = 0;
            Hostname = string.Empty;
            Domain = string.Empty;
            Ipv4Type = string.Empty;
            Ipv4StaticIp = string.Empty;
            Ipv4StaticGateway = string.Empty;
            Ipv6Type = string.Empty;
            Ipv6StaticIp = string.Empty;
            Ipv6StaticGateway = string.Empty;
            SshPort = 22;
            Ipv4StaticPrefix = 0;
            Ipv6StaticPrefix = 0;

            // The lists start empty rather than null, so callers can add entries directly, and
            // NullValueHandling.Ignore omits a list from the output only if it is later set to
            // null.
            if (NameServers == null)
            {
                NameServers = new List<string>();
            }

            if (DnsSearch == null)
            {
                DnsSearch = new List<string>();
            }

            if (NtpServers == null)
            {
                NtpServers = new List<string>();
            }
        }

        [JsonProperty("version")]
        public int Version { get; set; }

        /// <summary>
        /// DefaultValueHandling.Ignore leaves this key out only when the value equals the type
        /// default, which is null for a string, so the empty string set in the constructor is still
        /// written.
        /// </summary>
        [JsonProperty("hostname", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Hostname { get; set; }

        [JsonProperty("ssh-port")]
        [DefaultValue(22)]
        public int SshPort { get; set; }

        [JsonProperty("nameservers", NullValueHandling = NullValueHandling.Ignore)]
        public IList<string> NameServers { get; set; }

        [JsonProperty("domain")]
        public string Domain { get; set; }

        [JsonProperty("dns-search", NullValueHandling = NullValueHandling.Ignore)]
        public IList<string> DnsSearch { get; set; }

        /// <summary>
        /// JsonIgnore takes precedence over JsonProperty, so neither this nor the other address and
        /// NTP properties below are written or read; after loading they keep their constructor
        /// values.
        /// </summary>
        [JsonProperty("ipv4-type")]
        [JsonIgnore]
        public string Ipv4Type { get; set; }

        [JsonProperty("ipv4-static-ip")]
        [JsonIgnore]
        public string Ipv4StaticIp { get; set; }

        [JsonProperty("ipv4-static-prefix")]
        [JsonIgnore]
        public int Ipv4StaticPrefix { get; set; }

        [JsonProperty("ipv4-static-gateway")]
        [JsonIgnore]
        public string Ipv4StaticGateway { get; set; }

        [JsonProperty("ipv6-type")]
        [JsonIgnore]
        public string Ipv6Type { get; set; }

        [JsonProperty("ipv6-static-ip")]
        [JsonIgnore]
        public string Ipv6StaticIp { get; set; }

        [JsonProperty("ipv6-static-prefix")]
        [JsonIgnore]
        public int Ipv6StaticPrefix { get; set; }

        [JsonProperty("ipv6-static-gateway")]
        [JsonIgnore]
        public string Ipv6StaticGateway { get; set; }

        [JsonProperty("ntp-server", NullValueHandling = NullValueHandling.Ignore)]
        [JsonIgnore]
        public IList<string> NtpServers { get; set; }
    }
}
