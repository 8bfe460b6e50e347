/*
 * Holds TCP port settings: a server flag defaulting to false and nested local and remote endpoint
 * sections, each stored in the base property bag under its name constant. The endpoint properties
 * have no setters here, so callers change the returned elements rather than replace them.
 */
using System.Configuration;
using Lanbevel.Utils.AppConfig;
using Lanbevel.Utils.AppConfig.Attributes;

namespace Lanbevel.Communication.Configuration
{
    /// <summary>
    ///     Represents specific Tcp port configuration
    /// </summary>
    public class TcpElement : BaseCommunicationConfigurationElement
    {
        /// <summary>
        /// Used as the attribute default, so an IsServer left out of configuration reads as false.
        /// </summary>
        public const bool DefaultIsServer = false;

        /// <summary>
        ///     Represents the name of the property IsServer
        /// </summary>
        private const string IsServerPropertyName = "IsServer";

        /// <summary>
        /// These strings are the names looked up in configuration, spelled EndPoint, so they must
        /// match what existing configuration files use.
        /// </summary>
        private const string LocalEndpointPropertyName = "LocalEndPoint";

        private const string RemoteEndpointPropertyName = "RemoteEndPoint";

        [ConfigurationProperty(IsServerPropertyName, IsRequired = false, DefaultValue = DefaultIsServer)]
        public bool IsServer
        {
            get { return (bool) this[IsServerPropertyName]; }
            set { this[IsServerPropertyName] = value; }
        }

        [ConfigurationProperty(LocalEndpointPropertyName, IsRequired = false, DefaultValue = null)]
        public EndpointElement LocalEndpoint
        {
            get { return (EndpointElement) this[LocalEndpointPropertyName]; }
        }

        [ConfigurationProperty(RemoteEndpointPropertyName, IsRequired = false, DefaultValue = null)]
        public EndpointElement RemoteEndpoint
        {
            get { return (EndpointElement) this[RemoteEndpointPropertyName]; }
        }
    }
}
