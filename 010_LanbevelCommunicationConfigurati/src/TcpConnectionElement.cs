/*
 * Configures a TCP connection with nested Protocol and Tcp sections, both read through the base
 * indexer and never assigned here. Both constructors start with Retries 0 and Timeout 3000; only
 * the first sets NameValidator.
 */
using System.Configuration;
using Lanbevel.Utils.AppConfig;
using Lanbevel.Utils.AppConfig.Attributes;

namespace Lanbevel.Communication.Configuration
{
    public class TcpConnectionElement : ConnectionElement
    {
        private const string ProtocolPropertyName = "Protocol";

        /// <summary>
        ///     Represents the name of the property named Tcp
        /// </summary>
        private const string TcpPropertyName = "Tcp";

        public TcpConnectionElement(PropertyValidator<string> nameValidator)
        {
            NameValidator = nameValidator;
            Retries = 0;
            Timeout = 3000;
        }

        /// <summary>
        /// Leaves NameValidator as the base class has it; Retries and Timeout must be kept in step
        /// with the other constructor.
        /// </summary>
        public TcpConnectionElement()
        {
            Retries = 0;
            Timeout = 3000;
        }

        [ConfigurationProperty(ProtocolPropertyName, IsRequired = false, DefaultValue = null)]
        public TcpProtocolElement Protocol
        {
            get { return (TcpProtocolElement) this[ProtocolPropertyName]; }
        }

        /// <summary>
        ///     Gets the TCP specific settings of the connection.
        /// </summary>
        [ConfigurationProperty(TcpPropertyName, IsRequired = false, DefaultValue = null)]
        public TcpElement Tcp
        {
            get { return (TcpElement) this[TcpPropertyName]; }
        }
    }
}
