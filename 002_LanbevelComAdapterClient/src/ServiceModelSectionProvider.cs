using Lanbevel.Utils.ServiceModel;
using System.ServiceModel.Configuration;

namespace Lanbevel.ComAdapter.Client
{
    /// <summary>
    /// An implementation of <see cref="IServiceModelSectionProvider"/> for internal use of the Client API.
    /// </summary>
    public class ServiceModelSectionProvider : IServiceModelSectionProvider
    {
        /// <summary>
        /// Returns the section held by ComAdapterClientSettings, so client connections use the
        /// client's own settings rather than the application's default configuration file.
        /// </summary>
        public ServiceModelSectionGroup ServiceModelSection { get { return ComAdapterClientSettings.ServiceModelSection; } }
    }
}
