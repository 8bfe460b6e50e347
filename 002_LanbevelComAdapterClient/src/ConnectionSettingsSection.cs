namespace Lanbevel.ComAdapter.Client
{
    using System.Configuration;
    using Lanbevel.Utils.AppConfig;

    /// <summary>
    /// The connection settings (ISConnection and Exclusive).
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ConnectionSettingsSection : BaseConfigurationSection
    {
        /// <summary>
        /// The name of SectionName
        /// </summary>
        public const string SectionName = "ComAdapterSettings";

        /// <summary>
        /// This is the default value of ISConnectionName, used to mean that no connection was ever
        /// selected.
        /// </summary>
        internal const string NoISConnectionName = "C2BA93D3-C57C-477e-85E6-AFCFD1C72A49";

        private const string ISConnectionNamePropertyName = "ISConnectionName";

        private const string ExclusivePropertyName = "Exclusive";

        /// <summary>
        /// The name of ISConnection.
        /// </summary>
        [ConfigurationProperty(ISConnectionNamePropertyName, IsRequired = false, DefaultValue = NoISConnectionName)]
        public string ISConnectionName
        {
            get
            {
                return (string)this[ISConnectionNamePropertyName];
            }

            set
            {
                this[ISConnectionNamePropertyName] = value;
            }
        }

        /// <summary>
        /// Connect or disconnect to the <see cref="ISConnectionName"/> connection.
        /// </summary>
        [ConfigurationProperty(ExclusivePropertyName, IsRequired = false, DefaultValue = false)]
        public bool Exclusive
        {
            get
            {
                return (bool)this[ExclusivePropertyName];
            }

            set
            {
                this[ExclusivePropertyName] = value;
            }
        }

        /// <inheritdoc/>
        protected override void PostDeserialize()
        {
            //// No post-initialization required
            base.PostDeserialize();
        }    
    }
}
