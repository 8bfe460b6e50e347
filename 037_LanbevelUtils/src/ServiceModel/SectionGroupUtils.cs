using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.ServiceModel.Web;

namespace Lanbevel.Utils.ServiceModel
{
    public static class SectionGroupUtils
    {
        #region Constants

        /// <summary>
        /// Predefined binding name for netTcpBinding.
        /// </summary>
        public const string DefaultNetTcpBinding = "netTcpBinding";

        /// <summary>
        /// Predefined binding name for netNamedPipeBinding.
        /// </summary>
        public const string DefaultNetNamedPipeBinding = "netNamedPipeBinding";

        #endregion

        #region NetNamedPipeBinding

        /// <summary>
        /// Adds a client endpoint for the given contract and address.
        /// </summary>
        /// <param name="serviceModelSection">The ServiceModel section.</param>
        /// <param name="address">The address.</param>
        /// <param name="contract">The contract.</param>
        /// <returns>The endpoint that was added.</returns>
        /// <remarks>
        /// If an endpoint for the contract already exists the endpoint name is set
        /// to the next available Endpoint_{counter} value. A binding with name netNamedPipeBinding
        /// using NetNamedPipeSecurityMode.Transport only is added if no suitable binding exists.
        /// </remarks>
        public static ChannelEndpointElement AddNamedPipeClientEndpoint(ServiceModelSectionGroup serviceModelSection, string address, string contract)
        {
            // The default name is taken from the Endpoint_ counter before the call, and
            // useAsPrefix is false, so it is used as is.
            return AddNetNamedPipeClientEndpoint(serviceModelSection, address, contract, GetNextEndpointName(serviceModelSection, null), false);
        }

        /// <summary>
        /// Adds a client endpoint for the given contract, address and name.
        /// </summary>
        /// <param name="serviceModelSection">The ServiceModel section.</param>
        /// <param name="address">The address.</param>
        /// <param name="contract">The contract.</param>
        /// <param name="name">The name for the endpoint.</param>
        /// <param name="useAsPrefix">True to use the name as a prefix.</param>
        /// <returns>The endpoint that was added.</returns>
        /// <remarks>
        /// If the value for useAsPrefix is true the actual endpoint name will not be exactly as given
        /// but chosen to be unique. A binding with name netNamedPipeBinding using NetNamedPipeSecurityMode.Transport only
        /// is added if no suitable binding exists.
        /// </remarks>
        public static ChannelEndpointElement AddNetNamedPipeClientEndpoint(ServiceModelSectionGroup serviceModelSection, string address, string contract, string name, bool useAsPrefix)
        {
            return AddNetNamedPipeClientEndpoint(serviceModelSection, address, contract, name, useAsPrefix, DefaultNetNamedPipeBinding, NetNamedPipeSecurityMode.Transport);
        }

        public static ChannelEndpointElement AddNetNamedPipeClientEndpoint(ServiceModelSectionGroup serviceModelSection, string address, string contract, string name, bool useAsNamePrefix, string binding, NetNamedPipeSecurityMode securityMode)
        {
            if (serviceModelSection == null) { throw new ArgumentNullException("serviceModelSection"); }
            if (string.IsNullOrEmpty(address)) { throw new ArgumentNullException("address"); }
            if (string.IsNullOrEmpty(name)) { throw new ArgumentNullException("name"); }
            if (string.IsNullOrEmpty(binding)) { throw new ArgumentNullException("binding"); }

            // Duplicate names are rejected only when the name is used as given; with a prefix a
            // unique name is chosen instead.
            if (!useAsNamePrefix && serviceModelSection.Client.Endpoints.Cast<ChannelEndpointElement>().Any(x => string.Equals(x.Name, name))) { throw new ArgumentException("Name already exists"); }
            // The address must be an absolute URI and start with "net.pipe"; the prefix check is
            // case-sensitive.
            if (!Uri.IsWellFormedUriString(address, UriKind.Absolute) || !(address.StartsWith("net.pipe"))) { throw new ArgumentException("Uri not in correct format."); }

            var element = new ChannelEndpointElement
            {
                Address = new Uri(address),
                Binding = serviceModelSection.Bindings.NetNamedPipeBinding.BindingName,
                BindingConfiguration = GetDefaultNetNamedPipeBindingConfiguration(serviceModelSection, binding, securityMode),
                Contract = contract,
                Name = useAsNamePrefix ? GetNextEndpointName(serviceModelSection, name) : name
            };

            serviceModelSection.Client.Endpoints.Add(element);

            return element;
        }

        /// <summary>
        /// Adds a service for the given contract, address and name.
        /// </summary>
        /// <param name="serviceModelSection">The ServiceModel section.</param>
        /// <param name="address">The address.</param>
        /// <param name="contract">The contract.</param>
        /// <param name="name">The name of the service.</param>
        /// <returns>The service element created.</returns>
        /// <remarks>
        /// If a service with the given name already exists the contract is added to that service.
        /// Otherwise a new service is created and a binding with name netNamedPipeBinding
        /// using NetNamedPipeSecurityMode.Transport only is added if no suitable binding exists.
        /// </remarks>
        public static ServiceElement AddNetNamedPipeService(ServiceModelSectionGroup serviceModelSection, string address, string contract, string name)
        {
            // The binding configuration is resolved before the overload is called and its name is
            // passed on as the binding; the lookup runs again there and finds the same entry.
            return AddNetNamedPipeService(serviceModelSection, address, contract, name, GetDefaultNetNamedPipeBindingConfiguration(serviceModelSection, DefaultNetNamedPipeBinding, NetNamedPipeSecurityMode.Transport), NetNamedPipeSecurityMode.Transport);
        }

        /// <summary>
        /// Adds a service for the given contract, address, name and binding.
        /// </summary>
        /// <param name="serviceModelSection">The ServiceModel section.</param>
        /// <param name="address">The address.</param>
        /// <param name="contract">The contract.</param>
        /// <param name="name">The name of the service.</param>
        /// <param name="securityMode">The security mode.</param>
        /// <returns>The service element created.</returns>
        /// <remarks>
        /// If a service with the given name already exists the contract is added to that service.
        /// Otherwise a new service is created.
        /// </remarks>
        public static ServiceElement AddNetNamedPipeService(ServiceModelSectionGroup serviceModelSection, string address, string contract, string name, string binding, NetNamedPipeSecurityMode securityMode)
        {
            if (serviceModelSection == null) { throw new ArgumentNullException("serviceModelSection"); }
            if (string.IsNullOrEmpty(address)) { throw new ArgumentNullException("address"); }
            if (string.IsNullOrEmpty(name)) { throw new ArgumentNullException("name"); }
            if (string.IsNullOrEmpty(binding)) { throw new ArgumentNullException("binding"); }

            // Service names are compared case-sensitively; an existing service is given this
            // address and binding instead of a new one, and the address format is not checked on
            // that path.
            if (serviceModelSection.Services.Services.Cast<ServiceElement>().Any(x => string.Equals(x.Name, name)))
            {
                // service exists => add host
                return AddNetNamedPipeServiceHost(serviceModelSection, address, contract, name, binding, securityMode);
            }

            // The format check applies only when a new service is created.
            if (!Uri.IsWellFormedUriString(address, UriKind.Absolute) || !(address.StartsWith("net.pipe"))) { throw new ArgumentException("Uri not in correct format."); }

            // service doesn't exist => create a new service
            var endpointElement = new ServiceEndpointElement
            {
                Binding = serviceModelSection.Bindings.NetNamedPipeBinding.BindingName,
                BindingConfiguration = GetDefaultNetNamedPipeBindingConfiguration(serviceModelSection, binding, securityMode),
                Contract = contract
            };

            var element = new ServiceElement { Name = name };
            // The address is stored as the base address, so the endpoint itself has no address and
            // listens on the base address.
            element.Host.BaseAddresses.Add(new BaseAddressElement { BaseAddress = address });
            element.Endpoints.Add(endpointElement);
            serviceModelSection.Services.Services.Add(element);

            return element;
        }

        #endregion

        #region NetTcpBinding

        /// <summary>
        /// Adds a client endpoint for the given contract and address.
        /// </summary>
        /// <param name="serviceModelSection">The ServiceModel section.</param>
        /// <param name="address">The address.</param>
        /// <param name="contract">The contract.</param>
        /// <returns>The endpoint that was added.</returns>
        /// <remarks>
        /// If an endpoint for the contract already exists the endpoint name is set
        /// to the next available Endpoint_{counter} value. A binding with name netTcpBinding
        /// using SecurityMode.Transport only is added if no suitable binding exists.
        /// </remarks>
        public static ChannelEndpointElement AddNetTcpClientEndpoint(ServiceModelSectionGroup serviceModelSection, string address, string contract)
        {
            // The default name is taken from the Endpoint_ counter before the call, and
            // useAsPrefix is false, so it is used as is.
            return AddNetTcpClientEndpoint(serviceModelSection, address, contract, GetNextEndpointName(serviceModelSection, null), false);
        }

        /// <summary>
        /// Adds a client endpoint for the given contract, address and name.
        /// </summary>
        /// <param name="serviceModelSection">The ServiceModel section.</param>
        /// <param name="address">The address.</param>
        /// <param name="contract">The contract.</param>
        /// <param name="name">The name for the endpoint.</param>
        /// <param name="useAsPrefix">True to use the name as a prefix.</param>
        /// <returns>The endpoint that was added.</returns>
        /// <remarks>
        /// If the value for useAsPrefix is true the actual endpoint name will not be exactly as given
        /// but chosen to be unique. A binding with name netTcpBinding using SecurityMode.Transport only
        /// is added if no suitable binding exists.
        /// </remarks>
        public static ChannelEndpointElement AddNetTcpClientEndpoint(ServiceModelSectionGroup serviceModelSection, string address, string contract, string name, bool useAsPrefix)
        {
            return AddNetTcpClientEndpoint(serviceModelSection, address, contract, name, useAsPrefix, DefaultNetTcpBinding, SecurityMode.Transport);
        }

        public static ChannelEndpointElement AddNetTcpClientEndpoint(ServiceModelSectionGroup serviceModelSection, string address, string contract, string name, bool useAsNamePrefix, string binding, SecurityMode securityMode)
        {
            if (serviceModelSection == null) { throw new ArgumentNullException("serviceModelSection"); }
            if (string.IsNullOrEmpty(address)) { throw new ArgumentNullException("address"); }
            if (string.IsNullOrEmpty(name)) { throw new ArgumentNullException("name"); }
            if (string.IsNullOrEmpty(binding)) { throw new ArgumentNullException("binding"); }

            // Duplicate names are rejected only when the name is used as given; with a prefix a
            // unique name is chosen instead.
            if (!useAsNamePrefix && serviceModelSection.Client.Endpoints.Cast<ChannelEndpointElement>().Any(x => string.Equals(x.Name, name))) { throw new ArgumentException("Name already exists"); }
            // The address must be an absolute URI and start with "net.tcp"; the prefix check is
            // case-sensitive.
            if (!Uri.IsWellFormedUriString(address, UriKind.Absolute) || !(address.StartsWith("net.tcp"))) { throw new ArgumentException("Uri not in correct format."); }

            var element = new ChannelEndpointElement
                              {
                                  Address = new Uri(address),
                                  Binding = serviceModelSection.Bindings.NetTcpBinding.BindingName,
                                  BindingConfiguration = GetDefaultNetTcpBindingConfiguration(serviceModelSection, binding, securityMode),
                                  Contract = contract,
                                  Name = useAsNamePrefix ? GetNextEndpointName(serviceModelSection, name) : name
                              };

            serviceModelSection.Client.Endpoints.Add(element);

            return element;
        }

        /// <summary>
        /// Adds a service for the given contract, address and name.
        /// </summary>
        /// <param name="serviceModelSection">The ServiceModel section.</param>
        /// <param name="address">The address.</param>
        /// <param name="contract">The contract.</param>
        /// <param name="name">The name of the service.</param>
        /// <returns>The service element created.</returns>
        /// <remarks>
        /// If a service with the given name already exists the contract is added to that service.
        /// Otherwise a new service is created and a binding with name netTcpBinding
        /// using SecurityMode.Transport only is added if no suitable binding exists.
        /// </remarks>
        public static ServiceElement AddNetTcpService(ServiceModelSectionGroup serviceModelSection, string address, string contract, string name)
        {
            // The binding configuration is resolved before the overload is called and its name is
            // passed on as the binding; the lookup runs again there and finds the same entry.
            return AddNetTcpService(serviceModelSection, address, contract, name, GetDefaultNetTcpBindingConfiguration(serviceModelSection, DefaultNetTcpBinding, SecurityMode.Transport), SecurityMode.Transport);
        }

        /// <summary>
        /// Adds a service for the given contract, address, name and binding.
        /// </summary>
        /// <param name="serviceModelSection">The ServiceModel section.</param>
        /// <param name="address">The address.</param>
        /// <param name="contract">The contract.</param>
        /// <param name="name">The name of the service.</param>
        /// <param name="securityMode">The security mode.</param>
        /// <returns>The service element created.</returns>
        /// <remarks>
        /// If a service with the given name already exists the contract is added to that service.
        /// Otherwise a new service is created.
        /// </remarks>
        public static ServiceElement AddNetTcpService(ServiceModelSectionGroup serviceModelSection, string address, string contract, string name, string binding, SecurityMode securityMode)
        {
            if (serviceModelSection == null) { throw new ArgumentNullException("serviceModelSection"); }
            if (string.IsNullOrEmpty(address)) { throw new ArgumentNullException("address"); }
            if (string.IsNullOrEmpty(name)) { throw new ArgumentNullException("name"); }
            if (string.IsNullOrEmpty(binding)) { throw new ArgumentNullException("binding"); }

            // Service names are compared case-sensitively; an existing service is given this
            // address and binding instead of a new one, and the address format is not checked on
            // that path.
            if (serviceModelSection.Services.Services.Cast<ServiceElement>().Any(x => string.Equals(x.Name, name)))
            {
                // service exists => add host
                return AddNetTcpServiceHost(serviceModelSection, address, contract, name, binding, securityMode);
            }

            // The format check applies only when a new service is created.
            if (!Uri.IsWellFormedUriString(address, UriKind.Absolute) || !(address.StartsWith("net.tcp"))) { throw new ArgumentException("Uri not in correct format."); }

            // service doesn't exist => create a new service
            var endpointElement = new ServiceEndpointElement
            {
                Binding = serviceModelSection.Bindings.NetTcpBinding.BindingName,
                BindingConfiguration = GetDefaultNetTcpBindingConfiguration(serviceModelSection, binding, securityMode),
                Contract = contract
            };

            var element = new ServiceElement { Name = name };
            // The address becomes the host base address; the endpoint has no address of its own.
            element.Host.BaseAddresses.Add(new BaseAddressElement { BaseAddress = address });
            element.Endpoints.Add(endpointElement);
            serviceModelSection.Services.Services.Add(element);

            return element;
        }

        /// <summary>
        /// Removes an netTcp client endpoint of a contract.
        /// </summary>
        /// <param name="serviceModelSection">The ServiceModel section.</param>
        /// <param name="contract">The contract.</param>
        /// <param name="name">Name of the endpoint</param>
        public static void RemoveNetTcpClientEndpoint(ServiceModelSectionGroup  serviceModelSection, string contract, string name)
        {
            // Both name and contract must match exactly; if nothing matches, the section is left
            // unchanged.
            var endpoint = serviceModelSection.Client.Endpoints.OfType<ChannelEndpointElement>().FirstOrDefault(e => e.Name == name && e.Contract == contract);
            if (endpoint == null) return;

            serviceModelSection.Client.Endpoints.Remove(endpoint);
        }

        #endregion 

        #region WebhttpBinding

        /// <summary>
        /// Adds a service for the given contract, address, name and binding.
        /// </summary>
        /// <param name="serviceModelSection">The ServiceModel section.</param>
        /// <param name="address">The address.</param>
        /// <param name="contract">The contract.</param>
        /// <param name="name">The name of the service.</param>
        /// <param name="binding">The binding.</param>
        /// <returns>The service element created.</returns>
        /// <remarks>
        /// If a service with the given name already exists the contract is added to that service.
        /// Otherwise a new service is created.
        /// </remarks>
        public static ServiceElement AddWebHttpService(ServiceModelSectionGroup serviceModelSection, string address, string contract, string name, string binding)
        {
            if (serviceModelSection == null) { throw new ArgumentNullException("serviceModelSection"); }
            if (string.IsNullOrEmpty(address)) { throw new ArgumentNullException("address"); }
            if (string.IsNullOrEmpty(name)) { throw new ArgumentNullException("name"); }
            if (string.IsNullOrEmpty(binding)) { throw new ArgumentNullException("binding"); }

            // An existing service with this name is switched to webHttpBinding with the new
            // address; its endpoint behavior is not changed on that path.
            if (serviceModelSection.Services.Services.Cast<ServiceElement>().Any(x => string.Equals(x.Name, name)))
            {
                // service exists => add host
                return AddWebHttpServiceHost(serviceModelSection, address, contract, name, binding);
            }

            // Only a case-sensitive "http" prefix is checked, which also lets "https" addresses
            // through.
            if (!Uri.IsWellFormedUriString(address, UriKind.Absolute) || !(address.StartsWith("http"))) 
            { 
                throw new ArgumentException("Uri not in correct format."); 
            }

            // service doesn't exist => create a new service
            var endpointElement = new ServiceEndpointElement() 
            { 
                Binding = "webHttpBinding",
                BehaviorConfiguration = "webHttpBindingBehavior",
                BindingConfiguration = GetDefaultWebHttpBindingConfiguration(serviceModelSection, binding), 
                Contract = contract };
             
            //create endpoint behavior
            var endpointBehaviour = new EndpointBehaviorElement("webHttpBindingBehavior");
            // Faults are returned to the caller, JSON is the default response format and body
            // style is Wrapped; automatic format selection lets the request choose the format.
            var webHttp = new WebHttpElement()
            {
                FaultExceptionEnabled = true,
                DefaultOutgoingResponseFormat = WebMessageFormat.Json,
                DefaultBodyStyle = WebMessageBodyStyle.Wrapped,
                AutomaticFormatSelectionEnabled = true
            };
            endpointBehaviour.Add(webHttp);

            // The behavior is added only when no behavior with the same name exists yet.
            if (!serviceModelSection.Behaviors.EndpointBehaviors.Cast<EndpointBehaviorElement>().Any(x => string.Equals(x.Name, endpointBehaviour.Name)))
            {
                serviceModelSection.Behaviors.EndpointBehaviors.Add(endpointBehaviour);
            }
             
            //create service
            var element = new ServiceElement {Name = name};
            element.Host.BaseAddresses.Add(new BaseAddressElement { BaseAddress = address });
            element.Endpoints.Add(endpointElement); 
            serviceModelSection.Services.Services.Add(element);

            return element;
        }

        /// <summary>
        /// Creates a new WebHttpBindingElement.
        /// </summary>
        /// <param name="sectionGroup">The applications configuration section.</param>
        /// <param name="bindingName">Name of the binding.</param>
        public static WebHttpBindingElement CreateNewBasicHttpBinding(ServiceModelSectionGroup sectionGroup, string bindingName)
        {
            // ReceiveTimeout set to TimeSpan.MaxValue keeps idle connections from timing out on
            // the receive side.
            var webHttpBindingElement = new WebHttpBindingElement(bindingName)
            {
                ReceiveTimeout = TimeSpan.MaxValue,
                AllowCookies = true, 
                CrossDomainScriptAccessEnabled = true
            };  
           // Reuses the first webHttp collection if one exists and only adds a collection when
           // none is present, so repeated calls do not add more collections.
           var binding = sectionGroup.Bindings.BindingCollections.OfType<WebHttpBindingCollectionElement>().FirstOrDefault();
            if (binding == null)
            {
                binding = new WebHttpBindingCollectionElement();
                sectionGroup.Bindings.BindingCollections.Add(binding); 
            }

            binding.Bindings.Add(webHttpBindingElement);

            return webHttpBindingElement;
        }

        #endregion

        #region CustomBinding

        /// <summary>
        /// Adds a service for the given contract, address, name and binding.
        /// </summary>
        /// <param name="serviceModelSection">The ServiceModel section.</param>
        /// <param name="behavior">The behavior to be used with the custom binding.</param>
        /// <param name="address">The address.</param>
        /// <param name="contract">The contract.</param>
        /// <param name="name">The name of the service.</param>
        /// <param name="binding">The custom binding configuration to be used.</param>
        /// <returns>The service element created.</returns>
        /// <remarks>
        /// If a service with the given name already exists the contract is added to that service.
        /// Otherwise a new service is created.
        /// </remarks>
        public static ServiceElement AddCustomBindingService(ServiceModelSectionGroup serviceModelSection, string behavior, string address, string contract, string name, string binding)
        {
            var endpointElement = new ServiceEndpointElement
            {
                Binding = serviceModelSection.Bindings.CustomBinding.BindingName,
                BindingConfiguration = binding,
                Contract = contract
            };

            var existing = serviceModelSection.Services.Services.Cast<ServiceElement>().FirstOrDefault(x => string.Equals(x.Name, name));
            if (existing != null)
            {
                // service exists => add the contract to it
                existing.Endpoints.Add(endpointElement);
                return existing;
            }

            // service doesn't exist => create a new service
            var element = new ServiceElement { Name = name };
            element.Host.BaseAddresses.Add(new BaseAddressElement { BaseAddress = address });
            element.Endpoints.Add(endpointElement);

            element.BehaviorConfiguration = behavior;
            serviceModelSection.Services.Services.Add(element);

            return element;
        }

        /// <summary>
        /// Adds a client endpoint for the given contract and address to use a custom binding.
        /// </summary>
        /// <param name="serviceModelSection">The ServiceModel section.</param>
        /// <param name="address">The address.</param>
        /// <param name="contract">The contract.</param>
        /// <param name="name">The name for the endpoint</param>
        /// <param name="useAsNamePrefix">Use the name as a prefix.</param>
        /// <param name="binding">Name of binding to be used.</param>
        /// <returns>The endpoint that was added.</returns>
        /// <remarks>
        /// If an endpoint for the contract already exists the endpoint name is set
        /// to the next available Endpoint_{counter} value. A custom binding with the given name
        /// must already have been created.
        /// </remarks>
        public static ChannelEndpointElement AddCustomClientEndpoint(ServiceModelSectionGroup serviceModelSection, string address, string contract, string name, bool useAsNamePrefix, string binding)
        {
            return AddCustomClientEndpoint(serviceModelSection, address, contract, name, useAsNamePrefix, binding, string.Empty);
        }

        /// <summary>
        /// Adds a client endpoint for the given contract and address to use a custom binding.
        /// </summary>
        /// <param name="serviceModelSection">The ServiceModel section.</param>
        /// <param name="address">The address.</param>
        /// <param name="contract">The contract.</param>
        /// <param name="name">The name for the endpoint.</param>
        /// <param name="useAsNamePrefix">Use the name as a prefix.</param>
        /// <param name="binding">Name of binding to be used.</param>
        /// <param name="behavior">Name of the behavior to be used.</param>
        /// <returns>The endpoint that was added.</returns>
        /// <remarks>
        /// If an endpoint for the contract already exists the endpoint name is set
        /// to the next available Endpoint_{counter} value. A custom binding with the given name
        /// must already have been created.
        /// </remarks>
        public static ChannelEndpointElement AddCustomClientEndpoint(ServiceModelSectionGroup serviceModelSection, string address, string contract, string name, bool useAsNamePrefix, string binding, string behavior)
        {
            if (serviceModelSection == null) { throw new ArgumentNullException("serviceModelSection"); }
            if (string.IsNullOrEmpty(address)) { throw new ArgumentNullException("address"); }
            if (string.IsNullOrEmpty(name)) { throw new ArgumentNullException("name"); }
            if (string.IsNullOrEmpty(binding)) { throw new ArgumentNullException("binding"); }

            if (!useAsNamePrefix && serviceModelSection.Client.Endpoints.Cast<ChannelEndpointElement>().Any(x => string.Equals(x.Name, name))) { throw new ArgumentException("Name already exists"); }
            // Custom client endpoints accept only addresses starting with "net.tcp".
            if (!Uri.IsWellFormedUriString(address, UriKind.Absolute) || !(address.StartsWith("net.tcp"))) { throw new ArgumentException("Uri not in correct format."); }

            ChannelEndpointElement element = null; 
            // A null or empty behavior leaves BehaviorConfiguration unset, so the endpoint uses no
            // named behavior.
            if (string.IsNullOrEmpty(behavior))
            {
                element = new ChannelEndpointElement
                    {
                        Address = new Uri(address),
                        Binding = serviceModelSection.Bindings.CustomBinding.BindingName,
                        BindingConfiguration = binding,
                        Contract = contract,
                        Name = useAsNamePrefix ? GetNextEndpointName(serviceModelSection, name) : name
                    };
            } 
            else
            {
                element = new ChannelEndpointElement
                    {
                        Address = new Uri(address),
                        Binding = serviceModelSection.Bindings.CustomBinding.BindingName,
                        BindingConfiguration = binding,
                        BehaviorConfiguration = behavior,
                        Contract = contract,
                        Name = useAsNamePrefix ? GetNextEndpointName(serviceModelSection, name) : name
                    };
            }
            
            serviceModelSection.Client.Endpoints.Add(element);

            return element;
        }

        #endregion

        #region General

        /// <summary>
        /// Finds a client endpoint by a given contract type and a given endpoint name.
        /// </summary>
        /// <param name="contractType">Type of the contract.</param>
        /// <param name="endpointName">Name of the endpoint.</param>
        /// <param name="source">The app.config file with binding configurations.</param>
        /// <returns>The client endpoint that was found.</returns>
        public static ChannelEndpointElement FindClientEndpoint(Type contractType, string endpointName, ServiceModelSectionGroup source)
        {
            // Matching is exact on the type's full name, so endpoints saved under an older
            // versioned name are not found here.
            return source.Client.Endpoints.Cast<ChannelEndpointElement>().FirstOrDefault(x => x.Contract == contractType.FullName && endpointName == x.Name);
        }

        /// <summary>
        /// Finds a client endpoint by a given contract type, a given endpoint name and a given address.
        /// </summary>
        /// <param name="contractType">Type of the contract.</param>
        /// <param name="endpointName">Name of the endpoint.</param>
        /// <param name="address">The address.</param>
        /// <param name="source">The app.config file with binding configurations.</param>
        /// <returns>The client endpoint that was found.</returns>
        public static ChannelEndpointElement FindClientEndpoint(Type contractType, string endpointName, string address, ServiceModelSectionGroup source)
        {
            // The address must equal the stored AbsoluteUri exactly; a form that normalises
            // differently, such as one without a trailing slash, does not match.
            return source.Client.Endpoints.Cast<ChannelEndpointElement>().FirstOrDefault(x => x.Contract == contractType.FullName && endpointName == x.Name && x.Address.AbsoluteUri.CompareTo(address) == 0);
        }

        /// <summary>
        /// Finds a client endpoint by a given contract name and a given endpoint name.
        /// </summary>
        /// <param name="contract">The contract.</param>
        /// <param name="endpointName">Name of the endpoint.</param>
        /// <param name="source">The app.config file with binding configurations.</param>
        /// <returns>The client endpoint that was found.</returns>
        public static ChannelEndpointElement FindClientEndpoint(string contract, string endpointName, ServiceModelSectionGroup source)
        {
            return source.Client.Endpoints.Cast<ChannelEndpointElement>().FirstOrDefault(x => x.Contract == contract && endpointName == x.Name);
        }

        /// <summary>
        /// Finds all client endpoints by a given contract type.
        /// </summary>
        /// <param name="contractType">Type of the contract.</param>
        /// <param name="source">The app.config file with binding configurations.</param>
        /// <returns>All client endpoint entries for the given contract type</returns>
        public static IEnumerable<ChannelEndpointElement> FindClientEndpoints(Type contractType, ServiceModelSectionGroup source)
        {
            return source.Client.Endpoints.OfType<ChannelEndpointElement>().Where(endpoint => endpoint.Contract == contractType.FullName);
        }

        /// <summary>
        /// Finds the service element by the given contract and scheme.
        /// </summary>
        /// <param name="contract">The contract.</param>
        /// <param name="scheme">The scheme.</param>
        /// <param name="serviceModelSection">The app.config file with binding configurations.</param>
        /// <returns>The service element that was found.</returns>
        public static ServiceElement FindServiceElement(string contract, string scheme, ServiceModelSectionGroup serviceModelSection)
        {
            // Each base address is parsed with new Uri, so a base address that is not a valid
            // absolute URI makes the lookup throw instead of skipping it.
            return serviceModelSection.Services.Services.Cast<ServiceElement>().FirstOrDefault(x =>
                   x.Endpoints.Cast<ServiceEndpointElement>().Any(y => string.Equals(y.Contract, contract))
                && x.Host.BaseAddresses.Cast<BaseAddressElement>().Any(y => new Uri(y.BaseAddress).Scheme.Equals(scheme, StringComparison.OrdinalIgnoreCase)));
        }
        
        /// <summary>
        /// Finds the service element by the given contract and scheme.
        /// </summary>
        /// <param name="contract">The contract.</param>
        /// <param name="scheme">The scheme.</param>
        /// <param name="baseAddress">Base address of the service element you are trying to find.</param>
        /// <param name="serviceModelSection">The app.config file with binding configurations.</param>
        /// <returns>The service element that was found.</returns>
        public static ServiceElement FindServiceElement(string contract, string scheme, string baseAddress, ServiceModelSectionGroup serviceModelSection)
        {
            // The base address is compared ordinally against the text as stored, before the scheme
            // is checked.
            return serviceModelSection.Services.Services.Cast<ServiceElement>().FirstOrDefault(x =>
                   x.Endpoints.Cast<ServiceEndpointElement>().Any(y => string.Equals(y.Contract, contract))
                && x.Host.BaseAddresses.Cast<BaseAddressElement>().Any(y => y.BaseAddress.CompareTo(baseAddress) == 0 && new Uri(y.BaseAddress).Scheme.Equals(scheme, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>
        /// Finds the first service element for a given contract.
        /// </summary>
        /// <param name="contract">The contract.</param>
        /// <param name="serviceModelSection">The ServiceModel section.</param>
        /// <returns>The service element that was found.</returns>
        public static ServiceElement FindFirstServiceElement(string contract, ServiceModelSectionGroup serviceModelSection)
        {
            // Returns the first service in section order with any endpoint for the contract,
            // regardless of scheme or address.
            return serviceModelSection.Services.Services.OfType<ServiceElement>().FirstOrDefault(x => 
                x.Endpoints.OfType<ServiceEndpointElement>().Any(y => string.Equals(y.Contract, contract)));
        }

        /// <summary>
        /// Creates a new NetTcpBindingElement.
        /// </summary>
        /// <param name="sectionGroup">The applications configuration section.</param>
        /// <param name="bindingName">Name of the binding.</param>
        /// <param name="securityMode">The security mode of the binding.</param>
        public static NetTcpBindingElement CreateNewNetTcpBinding(ServiceModelSectionGroup sectionGroup, string bindingName, SecurityMode securityMode)
        {
            // Reliable sessions with a ten second inactivity timeout make a dropped peer detected
            // quickly, while ReceiveTimeout at TimeSpan.MaxValue keeps the session open while the
            // peer is present.
            var element = new NetTcpBindingElement(bindingName);
            element.ReliableSession.Enabled = true;
            element.ReliableSession.InactivityTimeout = TimeSpan.FromSeconds(10);
            element.ReceiveTimeout = TimeSpan.MaxValue;
            element.Security.Mode = securityMode;

            sectionGroup.Bindings.NetTcpBinding.Bindings.Add(element);

            return element;
        }

        /// <summary>
        /// Creates a new CustomBindingElement.
        /// </summary>
        /// <param name="sectionGroup">The applications configuration section.</param>
        /// <param name="bindingName">Name of the binding.</param>
        public static CustomBindingElement CreateNewCustomBinding(ServiceModelSectionGroup sectionGroup, string bindingName)
        {
            var element = new CustomBindingElement(bindingName);
            sectionGroup.Bindings.CustomBinding.Bindings.Add(element);

            return element;
        }

        /// <summary>
        /// Creates a new NetTcpBindingElement.
        /// </summary>
        /// <param name="sectionGroup">The applications configuration section.</param>
        /// <param name="bindingName">Name of the binding.</param>
        /// <param name="securityMode">The security mode of the binding.</param>
        /// <param name="maxBufferPoolSize">Size of the max buffer pool. 512KB or maximum buffer size which ever is smaller.</param>
        /// <param name="maxBufferSize">Size of the max buffer. 64KB</param>
        /// <param name="maxConnections">The maximum connections. 10</param>
        /// <param name="maxReceivedMessageSize">Maxim size of the message. 64KB</param>
        public static NetTcpBindingElement CreateNewNetTcpBinding(ServiceModelSectionGroup sectionGroup, string bindingName, SecurityMode securityMode, int maxBufferPoolSize, int maxBufferSize, int maxConnections, int maxReceivedMessageSize)
        {
            // Same defaults as the shorter overload, plus the given size and connection limits;
            // the values are stored as given without range checks here.
            var element = new NetTcpBindingElement(bindingName);
            element.ReliableSession.Enabled = true;
            element.ReliableSession.InactivityTimeout = TimeSpan.FromSeconds(10);
            element.ReceiveTimeout = TimeSpan.MaxValue;
            element.Security.Mode = securityMode;
            element.MaxBufferPoolSize = maxBufferPoolSize;
            element.MaxBufferSize = maxBufferSize;
            element.MaxConnections = maxConnections;
            element.MaxReceivedMessageSize = maxReceivedMessageSize;

            sectionGroup.Bindings.NetTcpBinding.Bindings.Add(element);

            return element;
        }

        /// <summary>
        /// Sets the bindings readerquotas.
        /// </summary>
        /// <param name="binding">The binding.</param>
        /// <param name="maxDepth">The max depth.</param>
        /// <param name="maxStringContentLength">The max string content length.</param>
        /// <param name="maxArrayLength">The max size of the array.</param>
        /// <param name="maxBytesPerRead">Max size of one read operation.</param>
        /// <param name="maxNameTableCharCount">The max number of characters allowed in the name table.</param>
        public static void SetBindingReaderQuotas(NetTcpBindingElement binding, int maxDepth, int maxStringContentLength, int maxArrayLength, int maxBytesPerRead, int maxNameTableCharCount)
        {
            binding.ReaderQuotas.MaxDepth = maxDepth;
            binding.ReaderQuotas.MaxStringContentLength = maxStringContentLength;
            binding.ReaderQuotas.MaxArrayLength = maxArrayLength;
            binding.ReaderQuotas.MaxBytesPerRead = maxBytesPerRead;
            binding.ReaderQuotas.MaxNameTableCharCount = maxNameTableCharCount;
        }

        /// <summary>
        /// Finds the NetTcpBindingElement by its name.
        /// </summary>
        /// <param name="sectionGroup">The applications configuration section group.</param>
        /// <param name="bindingName">Name of the binding.</param>
        /// <returns>The binding that was found.</returns>
        public static IBindingConfigurationElement FindNetTcpBinding(ServiceModelSectionGroup sectionGroup, string bindingName)
        {            
            // The name match here is case-sensitive, unlike the lookup used when adding endpoints.
            return sectionGroup.Bindings.NetTcpBinding.Bindings.OfType<NetTcpBindingElement>().Where(binding => binding.Name == bindingName).FirstOrDefault();
        }

        /// <summary>
        /// Finds the CustomBindingElement by its name.
        /// </summary>
        /// <param name="sectionGroup">The applications configuration section group.</param>
        /// <param name="bindingName">Name of the binding.</param>
        public static IBindingConfigurationElement FindCustomBinding(ServiceModelSectionGroup sectionGroup, string bindingName)
        {
            return sectionGroup.Bindings.CustomBinding.Bindings.OfType<CustomBindingElement>().Where(binding => binding.Name == bindingName).FirstOrDefault();
        }

        /// <summary>
        /// Adds or upgrades a service configuration.
        /// </summary>
        /// <param name="serviceModelSection">The ServiceModel section.</param>
        /// <param name="contractName">Name of the contract.</param>
        /// <param name="address">The host address.</param>
        /// <param name="hostName">Name of the host.</param>
        /// <returns>True of the configuration was modified.</returns>
        public static bool AddOrUpgradeServiceEndpointConfiguration(ServiceModelSectionGroup serviceModelSection, string contractName, string address, string hostName)
        {
            bool modified = false;

            // First looks for a service under this contract or any older versioned name for the
            // same scheme, so a service registered under an earlier contract version is renamed in
            // place.
            ServiceElement element = FindServiceEndpoint(contractName, new Uri(address).Scheme, serviceModelSection);

            // Only the first endpoint of the found service is checked and renamed; further
            // endpoints keep their contract names.
            if (element != null && element.Endpoints.Count > 0 && !element.Endpoints[0].Contract.Equals(contractName))
            {
                element.Endpoints[0].Contract = contractName;
                modified = true;
            }

            // A second lookup needs the exact contract and the exact base address; if the address
            // differs, a new service is added even after the rename above.
            element = FindServiceElement(contractName, new Uri(address).Scheme, address, serviceModelSection);
            if (element == null)
            {
                // Add
                if (address.StartsWith("net.pipe"))
                {
                    // If a service with hostName already exists, this call replaces that service's
                    // base addresses instead of adding a second service.
                    AddNetNamedPipeService(serviceModelSection, address, contractName, hostName);
                }
                else
                {
                    AddNetTcpService(serviceModelSection, address, contractName, hostName);
                }
                modified = true;
            }

            return modified;
        }
        /// <summary>
        /// Adds or upgrades a client endpoint configuration.
        /// </summary>
        /// <param name="serviceModelSection">The ServiceModel section.</param>
        /// <param name="contractName">Name of the contract.</param>
        /// <param name="address">The host address.</param>
        /// <param name="endpointName">Name of the endpoint.</param>
        /// <returns>True if the configuration was modified.</returns>
        public static bool AddOrUpgradeClientEndpointConfiguration(ServiceModelSectionGroup serviceModelSection, string contractName, string address, string endpointName)
        {
            bool modified = false;
            // Looks up the endpoint under the given contract name first and then under older
            // versioned names, always with the same endpoint name.
            ChannelEndpointElement element = FindChannelEndpoint(contractName, endpointName, serviceModelSection);

            if (element == null)
            {
                // As for services, any address not starting with "net.pipe" goes to the net.tcp
                // path and must start with "net.tcp" there.
                if (address.StartsWith("net.pipe"))
                {
                    // useAsPrefix is false, so the endpoint gets exactly endpointName; this cannot
                    // clash, since no endpoint with this name and any versioned contract was
                    // found, but one with another contract could make it throw.
                    AddNetNamedPipeClientEndpoint(serviceModelSection, address, contractName, endpointName, false);
                }
                else
                {
                    AddNetTcpClientEndpoint(serviceModelSection, address, contractName, endpointName, false);
                }
                modified = true;
            }
            else
            {
                // An endpoint found under an older contract name is updated to the current one.
                if (!element.Contract.Equals(contractName))
                {
                    element.Contract = contractName;
                    modified = true;
                }

                // The comparison is ordinal and against AbsoluteUri, so a given address that
                // differs only in normalisation, such as a missing trailing slash, still counts as
                // changed and is rewritten.
                if (element.Address.AbsoluteUri.CompareTo(address) != 0)
                {
                    element.Address = new Uri(address);
                    modified = true;
                }
            }

            return modified;
        }
        /// <summary>
        /// Finds the service endpoint configuration for the specified contract and scheme version.
        /// </summary>
        /// <param name="contract">The contract.</param>
        /// <param name="scheme">The scheme.</param>
        /// <param name="serviceModelSection">The ServiceModel section.</param>
        /// <returns>The <see cref="ServiceElement" />.</returns>
        static ServiceElement FindServiceEndpoint(string contract, string scheme, ServiceModelSectionGroup serviceModelSection)
        {
            // Returns the first match in the order built by GetVersionedContractNames, so the
            // newest contract name wins over older ones.
            foreach (var name in GetVersionedContractNames(contract))
            {
                ServiceElement serviceElement = FindServiceElement(name, scheme, serviceModelSection);
                if (serviceElement != null)
                {
                    return serviceElement;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the channel endpoint configuration for the specified contract and scheme version.
        /// </summary>
        /// <param name="contract">The contract.</param>
        /// <param name="endpoint">The endpoint.</param>
        /// <param name="serviceModelSection">The ServiceModel section.</param>
        /// <returns>The <see cref="ChannelEndpointElement" />.</returns>
        static ChannelEndpointElement FindChannelEndpoint(string contract, string endpoint, ServiceModelSectionGroup serviceModelSection)
        {
            // Same newest-first order as for services; the endpoint name must match exactly for
            // every candidate contract name.
            foreach (var name in GetVersionedContractNames(contract))
            {
                ChannelEndpointElement clientEndpointElement = FindClientEndpoint(name, endpoint, serviceModelSection);
                if (clientEndpointElement != null)
                {
                    return clientEndpointElement;
                }
            }
            return null;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Adds the web http host.
        /// </summary>
        /// <param name="serviceModelSection">The service model section.</param>
        /// <param name="address">The address.</param>
        /// <param name="contract">The contract.</param>
        /// <param name="name">The name.</param>
        /// <param name="binding">The binding.</param>
        /// <returns>The <see cref="ServiceElement" /> representing the modified service.</returns>
        /// <exception cref="System.InvalidOperationException">Thrown when the host can't be added.</exception>
        static ServiceElement AddWebHttpServiceHost(ServiceModelSectionGroup serviceModelSection, string address, string contract, string name, string binding)
        {
            // The service must already exist; its name is compared case-sensitively.
            var element = serviceModelSection.Services.Services.Cast<ServiceElement>().FirstOrDefault(x => string.Equals(x.Name, name));
            if (element == null)
            {
                throw new InvalidOperationException("Can't add host. Service not found.");
            }
            // An address already listed is rejected; a different one replaces every base address
            // below.
            if (element.Host.BaseAddresses.Cast<BaseAddressElement>().Any(x => string.Equals(x.BaseAddress, address)))
            {
                throw new InvalidOperationException("Can't add host. A host with the same address already exists");
            }

            // The service must already have an endpoint for the contract; only that endpoint's
            // binding is changed, and no new endpoint is added.
            var endpoint = element.Endpoints.Cast<ServiceEndpointElement>().FirstOrDefault(x => string.Equals(x.Contract, contract));
            if (endpoint == null)
            {
                throw new InvalidOperationException("Can't add host. No endpoint for the given contract found");
            }
            
            endpoint.Binding = "webHttpBinding";
            endpoint.BindingConfiguration = GetDefaultWebHttpBindingConfiguration(serviceModelSection, binding);
                     
            // Clearing first leaves the service with exactly one base address, the new one.
            element.Host.BaseAddresses.Clear();
            element.Host.BaseAddresses.Add(new BaseAddressElement { BaseAddress = address });

            return element;
        }

        /// <summary>
        /// Gets the default webHttpBindingConfiguration.
        /// </summary>
        /// <param name="sectionGroup">The service model section.</param>
        /// <param name="binding">The binding.</param>
        static string GetDefaultWebHttpBindingConfiguration(ServiceModelSectionGroup sectionGroup, string binding)
        {
            // Looks through every webHttp binding collection, matching the name ignoring case;
            // unlike the tcp and pipe lookups there is no security mode to compare.
            var candidates = sectionGroup.Bindings.BindingCollections.OfType<WebHttpBindingCollectionElement>().SelectMany(x => x.ConfiguredBindings).Where(x => x.Name.Equals(binding, StringComparison.OrdinalIgnoreCase)).Cast<WebHttpBindingElement>();

            WebHttpBindingElement element = candidates.FirstOrDefault();

            if (element != null)
            {
                return element.Name;
            }

            // A missing binding is created on demand, so an existing service can be pointed at a
            // new name without preparing the binding first.
            return CreateNewBasicHttpBinding(sectionGroup, binding).Name;            
        }
                
        /// <summary>
        /// Creates the new net named pipe binding.
        /// </summary>
        /// <param name="sectionGroup">The section group.</param>
        /// <param name="bindingName">Name of the binding.</param>
        /// <param name="securityMode">The security mode.</param>
        private static IBindingConfigurationElement CreateNewNetNamedPipeBinding(ServiceModelSectionGroup sectionGroup, string bindingName, NetNamedPipeSecurityMode securityMode)
        {
            // Named-pipe bindings get only the unlimited receive timeout and the security mode; no
            // reliable session settings are applied.
            var element = new NetNamedPipeBindingElement(bindingName);
            element.ReceiveTimeout = TimeSpan.MaxValue;
            element.Security.Mode = securityMode;

            sectionGroup.Bindings.NetNamedPipeBinding.Bindings.Add(element);

            return element;
        }

        /// <summary>
        /// Gets the default netNamedPipeBindingConfiguration.
        /// </summary>
        /// <param name="sectionGroup">The service model section.</param>
        /// <param name="binding">The binding.</param>
        /// <param name="securityMode">The security mode.</param>
        private static string GetDefaultNetNamedPipeBindingConfiguration(ServiceModelSectionGroup sectionGroup, string binding, NetNamedPipeSecurityMode securityMode)
        {
            // Same lookup rules as for net.tcp: name ignoring case, then security mode must match.
            var candidates = sectionGroup.Bindings.NetNamedPipeBinding.ConfiguredBindings.Where(x => x.Name.Equals(binding, StringComparison.OrdinalIgnoreCase));
            var element = candidates.Cast<NetNamedPipeBindingElement>().FirstOrDefault(x => x.Security.Mode == securityMode);

            if (element != null)
            {
                return element.Name;
            }

            // Count() re-runs the filter over the configured bindings; this is reached only when
            // no candidate had the wanted mode.
            if (candidates.Count() > 0)
            {
                // An existing named-pipe binding with this name but another mode is left
                // untouched, and the call fails.
                throw new InvalidOperationException(string.Format("A binding with the name {0} and SecurityMode other than {1} already exists", binding, securityMode));
            }

            return CreateNewNetNamedPipeBinding(sectionGroup, binding, securityMode).Name;
        }
        
        /// <summary>
        /// Adds the net named pipe host.
        /// </summary>
        /// <param name="serviceModelSection">The service model section.</param>
        /// <param name="address">The address.</param>
        /// <param name="contract">The contract.</param>
        /// <param name="name">The name.</param>
        /// <returns>The <see cref="ServiceElement"/> representing the modified service.</returns>
        private static ServiceElement AddNetNamedPipeServiceHost(ServiceModelSectionGroup serviceModelSection, string address, string contract, string name, string binding, NetNamedPipeSecurityMode securityMode)
        {
            // Same steps as for web services: the service and an endpoint for the contract must
            // exist, and the new address must not already be listed.
            var element = serviceModelSection.Services.Services.Cast<ServiceElement>().FirstOrDefault(x => string.Equals(x.Name, name));
            if (element == null)
            {
                throw new InvalidOperationException("Can't add host. Service not found.");
            }
            if (element.Host.BaseAddresses.Cast<BaseAddressElement>().Any(x => string.Equals(x.BaseAddress, address)))
            {
                throw new InvalidOperationException("Can't add host. A host with the same address already exists");
            }

            var endpoint = element.Endpoints.Cast<ServiceEndpointElement>().FirstOrDefault(x => string.Equals(x.Contract, contract));
            if (endpoint == null)
            {
                throw new InvalidOperationException("Can't add host. No endpoint for the given contract found");
            }

            endpoint.Binding = serviceModelSection.Bindings.NetNamedPipeBinding.BindingName;
            // May create the pipe binding, or throw if this name exists with another security
            // mode.
            endpoint.BindingConfiguration = GetDefaultNetNamedPipeBindingConfiguration(serviceModelSection, binding, securityMode);
            // Replaces all base addresses with the new one, so the service ends up with a single
            // address.
            element.Host.BaseAddresses.Clear();
            element.Host.BaseAddresses.Add(new BaseAddressElement { BaseAddress = address });
            return element;
        }

        /// <summary>
        /// Adds the net tcp host.
        /// </summary>
        /// <param name="serviceModelSection">The service model section.</param>
        /// <param name="address">The address.</param>
        /// <param name="contract">The contract.</param>
        /// <param name="name">The name.</param>
        /// <param name="binding">The binding.</param>
        /// <param name="securityMode">The security mode.</param>
        /// <returns>The <see cref="ServiceElement"/> representing the modified service.</returns>
        /// <exception cref="System.InvalidOperationException">Thrown when the host can't be added.</exception>
        private static ServiceElement AddNetTcpServiceHost(ServiceModelSectionGroup serviceModelSection, string address, string contract, string name, string binding, SecurityMode securityMode)
        {
            // Same steps as for web services: the service and an endpoint for the contract must
            // exist, and the new address must not already be listed.
            var element = serviceModelSection.Services.Services.Cast<ServiceElement>().FirstOrDefault(x => string.Equals(x.Name, name));
            if (element == null)
            {
                throw new InvalidOperationException("Can't add host. Service not found.");
            }
            if (element.Host.BaseAddresses.Cast<BaseAddressElement>().Any(x => string.Equals(x.BaseAddress, address)))
            {
                throw new InvalidOperationException("Can't add host. A host with the same address already exists");
            }

            var endpoint = element.Endpoints.Cast<ServiceEndpointElement>().FirstOrDefault(x => string.Equals(x.Contract, contract));
            if (endpoint == null)
            {
                throw new InvalidOperationException("Can't add host. No endpoint for the given contract found");
            }

            endpoint.Binding = serviceModelSection.Bindings.NetTcpBinding.BindingName;
            // May create the tcp binding, or throw if this name exists with another security mode.
            endpoint.BindingConfiguration = GetDefaultNetTcpBindingConfiguration(serviceModelSection, binding, securityMode);
            // Replaces all base addresses with the new one, so the service ends up with a single
            // address.
            element.Host.BaseAddresses.Clear();
            element.Host.BaseAddresses.Add(new BaseAddressElement { BaseAddress = address });

            return element;
        }

        /// <summary>
        /// Gets the default netTcpBindingConfiguration.
        /// </summary>
        /// <param name="sectionGroup">The service model section.</param>
        /// <param name="binding">The binding.</param>
        /// <param name="securityMode">The security mode.</param>
        private static string GetDefaultNetTcpBindingConfiguration(ServiceModelSectionGroup sectionGroup, string binding, SecurityMode securityMode)
        {
            // Binding names are matched ignoring case, so "NetTcpBinding" and "netTcpBinding"
            // count as the same configuration.
            var candidates = sectionGroup.Bindings.NetTcpBinding.ConfiguredBindings.Where(x => x.Name.Equals(binding, StringComparison.OrdinalIgnoreCase));
            // A name match is reused only when its security mode also matches.
            var element = candidates.Cast<NetTcpBindingElement>().FirstOrDefault(x => x.Security.Mode == securityMode);

            if (element != null)
            {
                return element.Name;
            }

            // A binding with the same name but a different security mode is never changed or
            // duplicated; the caller gets an exception instead.
            if (candidates.Count() > 0)
            {
                throw new InvalidOperationException(string.Format("A binding with the name {0} and SecurityMode other than {1} already exists", binding, securityMode));
            }

            // Only reached when no binding with this name exists, so the new one cannot clash by
            // name.
            return CreateNewNetTcpBinding(sectionGroup, binding, securityMode).Name;
        }

        /// <summary>
        /// Gets the next available endpoint name.
        /// </summary>
        /// <param name="serviceModelSection">The ServiceModel section.</param>
        /// <param name="prefix">The prefix.</param>
        /// <returns>Returns the next endpoint name.</returns>
        /// <remarks>
        /// If no prefix is given the default Endpoint_{counter} is used.
        /// </remarks>
        private static string GetNextEndpointName(ServiceModelSectionGroup serviceModelSection, string prefix)
        {
            // Counting starts at the current endpoint count, so with three endpoints and no prefix
            // the first candidate is "Endpoint_3".
            int counter = serviceModelSection.Client.Endpoints.Count;
            prefix = prefix ?? "Endpoint_";
            var name = string.Format("{0}{1}", prefix, counter);

            var items = serviceModelSection.Client.Endpoints.Cast<ChannelEndpointElement>();
            // The uniqueness check ignores case, while the existence checks in the Add methods are
            // case-sensitive; names differing only in case are treated as taken here.
            while (items.Any(x => string.Equals(name, x.Name, StringComparison.OrdinalIgnoreCase)))
            {
                // The counter only increases, so the loop ends after at most one step per existing
                // endpoint.
                name = String.Format("{0}{1}", prefix, ++counter);
            }

            return name;
        }

        /// <summary>
        /// Builds the contract names to try, newest first: the name as given, then lower two-digit
        /// versions down to 02, then the name with the version suffix removed. Example: "IFooV04"
        /// gives "IFooV04", "IFooV03", "IFooV02", "IFoo". The version is read from after the last
        /// capital "V" in the whole name, not just a suffix.
        /// </summary>
        static List<string> GetVersionedContractNames(string contract)
        {
            var names = new List<string>();

            // LastIndexOf with a string argument is culture-sensitive; the search looks for an
            // uppercase "V" anywhere in the name, so a contract with no version suffix but a "V"
            // elsewhere still gets an entry cut at that "V".
            int lastVPos = contract.LastIndexOf("V");
            names.Add(contract);
            if (lastVPos >= 0)
            {
                int version;
                // If the text after the "V" is not a number, TryParse leaves version at 0 and the
                // loop adds nothing; only the trimmed name is added after the original.
                int.TryParse(contract.Substring(lastVPos + 1), out version);
                // The loop stops above 1, so a "01" name is never produced; for version 1 or 2
                // only the trimmed name follows the original.
                for (int i = version - 1; i > 1; i--)
                {
                    // The "00" format pads to two digits, so "V10" yields "V09" down to "V02", and
                    // any version above 99 yields three-digit names unchanged.
                    var name = string.Format("{0}{1:00}", contract.Substring(0, lastVPos + 1), i);
                    names.Add(name);
                }

                // The trimmed name drops the "V" too, so the unversioned contract is tried last.
                names.Add(contract.Substring(0, lastVPos));
            }

            return names;
        }

        #endregion private methods
    }
}
