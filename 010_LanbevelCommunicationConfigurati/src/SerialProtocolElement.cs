using System.Configuration;

namespace Lanbevel.Communication.Configuration
{
    /// <summary>
    /// Protocol settings for serial links, adding an optional idle section to the shared protocol
    /// settings.
    /// </summary>
    public class SerialProtocolElement : ProtocolElement
    {
        /// <summary>
        ///     Represents the name of the property named Idle
        /// </summary>
        private const string IdlePropertyName = "Idle";

        /// <summary>
        ///     Gets the idle parameter
        /// </summary>
        [ConfigurationProperty(IdlePropertyName, IsRequired = false, DefaultValue = null)]
        public IdleElement Idle
        {
            // Read-only, so the idle section can be changed only through its own properties.
            get { return (IdleElement) this[IdlePropertyName]; }
        }
    }
}
