namespace Lanbevel.ComAdapter.Client
{
    using System;
    using System.Configuration;
    using System.ServiceModel.Configuration;
    using Lanbevel.Communication.Contract;
    using Lanbevel.Utils.ServiceModel;
    using log4net;

    /// <summary>
    /// Class to handle ServiceModel configuration properties
    /// </summary>
    public class ServiceModelProperties
    {
        /// <summary>The name of the client ComAdapter endpoint configuration</summary>
        private const string ComAdapterClientEndpointName = "ComHub";

        /// <summary>The name of the client ComAdapterConfig endpoint configuration</summary>
        private const string ComAdapterConfigClientEndpointName = "ComHubConfig";

        /// <summary>The default address of the ComAdapter service</summary>
        private const string DefaultComAdapterAddress = "net.tcp://localhost:18000/Lanbevel/ComHub";

        /// <summary>The default address of the ComAdapter configuration service</summary>
        private const string DefaultComAdapterConfigAddress = "net.tcp://localhost:18002/Lanbevel/ComHubConfig";

        /// <summary>The name suffix for the Internal endpoints</summary>
        private const string InternalNameSuffix = ".Internal";

        /// <summary>The named namedpipe address of the ComAdapter service</summary>
        private const string NamedPipeComAdapterAddress = "net.pipe://localhost/Lanbevel/ComHub";

        /// <summary>The named namedpipe address of the ComAdapter configuration service</summary>
        private const string NamedPipeComAdapterConfigAddress = "net.pipe://localhost/Lanbevel/ComHubConfig";

        /// <summary>The Logger</summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ServiceModelProperties));

        /// <summary>Initializes a new instance of the ServiceModelProperties class.</summary>
        /// <param name="appConfig">The configuration to read the service model settings from and to write the service model settings to.</param>
        public ServiceModelProperties(Configuration appConfig)
        {
            // Binds to the service model group of the given configuration. Changes made through
            // the endpoint setters go into that configuration and are not saved by this class.
            this.Source = ServiceModelSectionGroup.GetSectionGroup(appConfig);
        }

        /// <summary>Gets or sets the internal address suffix.</summary>
        public static string InternalAddressSuffix { get; set; }

        /// <summary>Gets or sets the host the ComAdapter service is running</summary>
        public string ComAdapterHost
        {
            get
            {
                return this.ComAdapterEndpoint.Address.Host;
            }

            set
            {
                UpdateClientEndpoint(this.ComAdapterEndpoint, value, this.ComAdapterPort);
            }
        }

        /// <summary>Gets or sets the port the ComAdapter service is running</summary>
        public int ComAdapterPort
        {
            get
            {
                return this.ComAdapterEndpoint.Address.Port;
            }

            set
            {
                UpdateClientEndpoint(this.ComAdapterEndpoint, this.ComAdapterHost, value);
            }
        }

        /// <summary>Gets the ComAdapter client channel endpoint configuration</summary>
        private ChannelEndpointElement ComAdapterEndpoint
        {
            get
            {
                return SectionGroupUtils.FindClientEndpoint(typeof(IComHubV03), ComAdapterClientEndpointName, this.Source);
            }
        }

        /// <summary>Gets or sets the section group</summary>
        private ServiceModelSectionGroup Source { get; set; }

        /// <summary>Check the current address against the expected default address, change if necessary</summary>
        /// <param name="config">The configuration instance to use for the service model section group.</param>
        /// <returns>True if the current address was different from the default and changes have been made, false otherwise</returns>
        internal static bool CheckDefaultConfiguration(Configuration config)
        {
            var addressChanged = false;
            var sectionGroup = ServiceModelSectionGroup.GetSectionGroup(config);

            try
            {
                // The flags are ORed so that a change to either endpoint reports true. A failure
                // on the first endpoint skips the second one, because both are in the same try
                // block.
                addressChanged |= SectionGroupUtils.AddOrUpgradeClientEndpointConfiguration(
                    sectionGroup,
                    typeof(IComHubV03).FullName,
                    DefaultComAdapterAddress,
                    ComAdapterClientEndpointName);

                // Mono has no net.pipe: the internal endpoint reaches the in-process hub on its net.tcp default.
                var namedPipeComAdapterAddress = DefaultComAdapterAddress;
                addressChanged |= SectionGroupUtils.AddOrUpgradeClientEndpointConfiguration(
                    sectionGroup,
                    typeof(IComHubV03).FullName,
                    namedPipeComAdapterAddress,
                    ComAdapterClientEndpointName + InternalNameSuffix);
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, so startup continues and reports any
                // change made before the failure.
                Logger.Error("E2102: CheckDefaultConfiguration failed during init tcp.comm.", ex);
            }

            return addressChanged;
        }

        /// <summary>Update client endpoint</summary>
        /// <param name="clientEndoint">The client endpoint to update</param>
        /// <param name="host">The host address to update</param>
        /// <param name="port">The port to update</param>
        private static void UpdateClientEndpoint(ChannelEndpointElement clientEndoint, string host, int port)
        {
            // Rebuilds the URI from its parts. The query and fragment are dropped.
            clientEndoint.Address = new Uri(string.Format("{0}://{1}:{2}{3}", clientEndoint.Address.Scheme, host, port, clientEndoint.Address.AbsolutePath));
        }
    }
}
