using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;

namespace Lanbevel.Utils.ServiceModel
{
    /// <summary>
    /// Service host that takes its service configuration (base addresses, endpoints, bindings) from
    /// the service model section of <typeparamref name="TProvider"/> instead of the application
    /// configuration file. The service element is looked up by the service type's full name plus
    /// <see cref="ServiceHostSuffix"/>.
    /// </summary>
    public class CustomServiceHost<TProvider> : ServiceHost where TProvider : IServiceModelSectionProvider, new()
    {
        public CustomServiceHost(Type serviceType)
            : base(serviceType)
        {
        }

        /// <summary>Read when a host is constructed.</summary>
        public static string ServiceHostSuffix { get; set; }

        protected override void ApplyConfiguration()
        {
            base.ApplyConfiguration();

            var section = new TProvider().ServiceModelSection;
            var name = Description.ServiceType.FullName + ServiceHostSuffix;
            var service = section?.Services.Services.Cast<ServiceElement>().FirstOrDefault(x => x.Name == name);
            if (service == null)
                return;

            foreach (BaseAddressElement baseAddress in service.Host.BaseAddresses)
                AddBaseAddress(new Uri(baseAddress.BaseAddress));

            foreach (ServiceEndpointElement endpoint in service.Endpoints)
                AddServiceEndpoint(endpoint.Contract, ServiceModelBindings.Create(section, endpoint.Binding, endpoint.BindingConfiguration), endpoint.Address?.OriginalString ?? string.Empty);
        }
    }

    /// <summary>
    /// Duplex channel factory that takes the client endpoint of the given name (address, binding)
    /// from the service model section of <typeparamref name="TProvider"/>.
    /// </summary>
    public class CustomDuplexClientChannelFactory<TChannel, TProvider> : DuplexChannelFactory<TChannel> where TProvider : IServiceModelSectionProvider, new()
    {
        public CustomDuplexClientChannelFactory(InstanceContext callbackInstance, string endpointName)
            : this(callbackInstance, FindEndpoint(new TProvider().ServiceModelSection, endpointName))
        {
        }

        private CustomDuplexClientChannelFactory(InstanceContext callbackInstance, Tuple<Binding, EndpointAddress> endpoint)
            : base(callbackInstance, endpoint.Item1, endpoint.Item2)
        {
        }

        private static Tuple<Binding, EndpointAddress> FindEndpoint(ServiceModelSectionGroup section, string endpointName)
        {
            var endpoint = SectionGroupUtils.FindClientEndpoint(typeof(TChannel), endpointName, section);
            if (endpoint == null)
                throw new InvalidOperationException(string.Format("No client endpoint <{0}> for {1} configured.", endpointName, typeof(TChannel).FullName));
            return Tuple.Create(ServiceModelBindings.Create(section, endpoint.Binding, endpoint.BindingConfiguration), new EndpointAddress(endpoint.Address));
        }
    }

    internal static class ServiceModelBindings
    {
        /// <summary>
        /// Creates the binding of the given kind (e.g. netTcpBinding) with the named binding
        /// configuration of the section applied.
        /// </summary>
        internal static Binding Create(ServiceModelSectionGroup section, string bindingName, string configurationName)
        {
            var collection = section.Bindings[bindingName];
            var binding = (Binding)Activator.CreateInstance(collection.BindingType);
            var configured = collection.ConfiguredBindings.FirstOrDefault(x => x.Name == configurationName);
            configured?.ApplyConfiguration(binding);
            return binding;
        }
    }
}
