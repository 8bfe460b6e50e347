namespace Lanbevel.Communication
{
    using System;
    using System.Configuration;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.ServiceModel.Configuration;

    using Lanbevel.Utils.ServiceModel;

    using log4net;

#if MANAGEMENT_SERVICE // management service of a separate service product: left out of the build (README)
    /// <summary>
    /// The PropertyChangedEventArgs.
    /// </summary>
    public class PropertyChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyChangedEventArgs"/> class.
        /// </summary>
        /// <param name="assemblyQualifiedTypeName">Name of the assembly qualified type.</param>
        /// <param name="oid">The oid.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="newValue">The new value.</param>
        public PropertyChangedEventArgs(string assemblyQualifiedTypeName, int oid, string propertyName, object newValue)
        {
            // Only plain values are copied into the contract object, so it can be sent to WCF
            // clients without sending the persistent object itself.
            this.PropertyChangedInfo = new Lanbevel.ComAdapter.Management.Contract.PropertyInfo()
            {
                AssemblyQualifiedTypeName = assemblyQualifiedTypeName,
                Oid = oid,
                Value = newValue,
                PropertyName = propertyName
            };
        }

        /// <summary>
        /// Gets the property changed info.
        /// </summary>
        /// <value>
        /// The property changed info.
        /// </value>
        public Lanbevel.ComAdapter.Management.Contract.PropertyInfo PropertyChangedInfo { get; private set; }
    }
#endif

    /// <summary>
    /// The service model section provider.
    /// </summary>
    public class ServiceModelSectionProvider : IServiceModelSectionProvider, IEndpointNameProvider
    {
        /// <summary>
        /// Gets the name of the endpoint configuration.
        /// </summary>
        /// <value>
        /// The name of the endpoint configuration.
        /// </value>
        public string EndpointConfigurationName
        {
            get
            {
                // This must match the endpoint name in the adapter settings file, or the host
                // finds no endpoint configuration.
                return "ComHub";
            }
        }

        /// <summary>
        /// Gets the service model section.
        /// </summary>
        /// <value>
        /// The service model section.
        /// </value>
        public ServiceModelSectionGroup ServiceModelSection
        {
            get
            {
                // When the settings file is missing this returns null instead of throwing, and the
                // host then falls back to whatever configuration it uses by default.
                if (!File.Exists(Configuration.AdapterSettings.ComAdapterSettingsPath))
                {
                    return null;
                }

                var configMap = new ExeConfigurationFileMap()
                {
                    ExeConfigFilename = Configuration.AdapterSettings.ComAdapterSettingsPath
                };
                var config = ConfigurationManager.OpenMappedExeConfiguration(configMap, ConfigurationUserLevel.None);

                return ServiceModelSectionGroup.GetSectionGroup(config);
            }
        }
    }
}
