/*
 * Exposes the host and port of the client endpoint for the IComHubConfigV03 contract in a service
 * model configuration, and adds that endpoint when it is missing. The section group lives in a
 * static Source shared by all instances. The constructor and CheckDefaultConfiguration both
 * replace Source, and the endpoint lookup reads through it on every access. Setting the host or
 * port rewrites the endpoint address in place, so the change lands in the configuration object
 * that the caller later saves.
 */
using System;
using System.Configuration;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using Lanbevel.Communication.Contract;
using Lanbevel.Utils.ServiceModel;

namespace Lanbevel.Communication.Configuration.Editor
{
    public class ServiceModelProperties
    {
        private const string ComHubConfigEndpointName = "ComHubConfig";
        private const string InternalNameSuffix = ".Internal";

        private const string DefaultComHubConfigAddress = "net.tcp://localhost:18002/Lanbevel/ComHubConfig";
        private const string NamedPipeComHubConfigAddress = "net.pipe://localhost/Lanbevel/ComHubConfig";

        private const string DefaulNetTcpBindingName = "netTcpBinding";
        private const string NamedPipeBindingName = "netNamedPipeBinding";

        /// <summary>
        /// Replaces the shared static Source, so every instance and the static endpoint lookup use
        /// the configuration passed last.
        /// </summary>
        public ServiceModelProperties(System.Configuration.Configuration appConfig)
        {
            Source = ServiceModelSectionGroup.GetSectionGroup(appConfig);
        }

        public static ChannelEndpointElement ComAdapterConfigEndpoint
        {
            get
            {
                // Until the constructor or CheckDefaultConfiguration has run, there is no section
                // group to search.
                if (Source == null)
                {
                    return null;
                }

                // When a suffix is set, the endpoint is looked up as "ComHubConfig.Internal",
                // the name under which CheckDefaultConfiguration adds it.
                var endpointName = string.IsNullOrEmpty(InternalAddressSuffix)
                    ? ComHubConfigEndpointName
                    : ComHubConfigEndpointName + InternalNameSuffix;
                return SectionGroupUtils.FindClientEndpoint(typeof(IComHubConfigV03), endpointName, Source);
            }
        }

        /// <summary>
        /// Both accessors go through ComAdapterConfigEndpoint, so Source must be set and the
        /// endpoint must exist. The setter passes the current port, so only the host changes.
        /// </summary>
        public string ComAdapterHost
        {
            get { return ComAdapterConfigEndpoint.Address.Host; }
            set { UpdateClientEndpoint(ComAdapterConfigEndpoint, value, ComAdapterPort); }
        }

        /// <summary>
        /// Works like ComAdapterHost, but here the current host is kept and only the port changes.
        /// </summary>
        public int ComAdapterPort
        {
            get { return ComAdapterConfigEndpoint.Address.Port; }
            set { UpdateClientEndpoint(ComAdapterConfigEndpoint, ComAdapterHost, value); }
        }

        private static void UpdateClientEndpoint(ChannelEndpointElement clientEndoint, string host, int port)
        {
            clientEndoint.Address = new Uri(string.Format("{0}://{1}:{2}{3}",
                clientEndoint.Address.Scheme,
                host,
                port,
                clientEndoint.Address.AbsolutePath));
        }

        private static ServiceModelSectionGroup Source { get; set; }

        /// <summary>
        /// A null or empty value selects the endpoint named ComHubConfig; any other value selects
        /// ComHubConfig.Internal.
        /// </summary>
        public static string InternalAddressSuffix { get; set; }

        /// <summary>
        /// Adds the client endpoint under the name that InternalAddressSuffix selects when no such
        /// endpoint exists, and returns true only when it added one; an existing endpoint is left
        /// unchanged. It also resets Source to this configuration.
        /// </summary>
        internal static bool CheckDefaultConfiguration(System.Configuration.Configuration config)
        {
            Source = ServiceModelSectionGroup.GetSectionGroup(config);

            var adapterConfigAdded = false;
            var serviceModelSection = ServiceModelSectionGroup.GetSectionGroup(config);
            if (string.IsNullOrEmpty(InternalAddressSuffix))
            {
                if (SectionGroupUtils.FindClientEndpoint(typeof(IComHubConfigV03), ComHubConfigEndpointName,
                        serviceModelSection) == null)
                {
                    SectionGroupUtils.AddNetTcpClientEndpoint(serviceModelSection,
                        DefaultComHubConfigAddress, typeof(IComHubConfigV03).FullName,
                        ComHubConfigEndpointName, false, DefaulNetTcpBindingName, SecurityMode.Transport);
                    adapterConfigAdded = true;
                }
            }
            else
            {
                var adapterConfig = SectionGroupUtils.FindClientEndpoint(typeof(IComHubConfigV03),
                    ComHubConfigEndpointName + InternalNameSuffix, serviceModelSection);
                var address = string.IsNullOrEmpty(InternalAddressSuffix)
                    ? NamedPipeComHubConfigAddress
                    : string.Format("{0}_{1}", NamedPipeComHubConfigAddress, InternalAddressSuffix);
                if (adapterConfig == null)
                {
                    // Mono has no net.pipe: the internal endpoint reaches the in-process hub on its net.tcp default.
                    SectionGroupUtils.AddNetTcpClientEndpoint(serviceModelSection, DefaultComHubConfigAddress,
                        typeof(IComHubConfigV03).FullName, ComHubConfigEndpointName + InternalNameSuffix,
                        false, DefaulNetTcpBindingName, SecurityMode.Transport);
                    adapterConfigAdded = true;
                }
            }

            return adapterConfigAdded;
        }

    }
}
