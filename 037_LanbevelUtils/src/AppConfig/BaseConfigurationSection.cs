using System.Configuration;

namespace Lanbevel.Utils.AppConfig
{
    /// <summary>
    /// Common base of the application's configuration sections.
    /// </summary>
    public abstract class BaseConfigurationSection : ConfigurationSection
    {
    }
}
