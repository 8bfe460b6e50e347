using System.ComponentModel;
using System.Configuration;
using Lanbevel.Utils.AppConfig;
using Lanbevel.Utils.AppConfig.Attributes;

namespace Lanbevel.Communication.Configuration
{
    /// <summary>
    ///     Represents specific port protocol elements
    /// </summary>
    public class TcpProtocolElement : ProtocolElement
    {
        /// <summary>
        /// Stx and Etx are ints in the base class, while the other start markers are bytes. All of
        /// them must fit in one byte, from 0 to 255.
        /// </summary>
        public const int DefaultEtx = 0xFF;
        public const int DefaultStx = 0xF2;
        public const byte DefaultStxChallenge = 0xF4;
        public const byte DefaultStxIdle = 0xF1;
        public const byte DefaultStxResponse = 0xF5;

        /// <summary>
        ///     Represents the name of the property Idle
        /// </summary>
        private const string IdlePropertyName = "Idle";

        private const string PasswordPropertyName = "Password";

        /// <summary>
        ///     Represents the name of the property ReservedBytesAfterStx
        /// </summary>
        private const string ReservedBytesAfterStxPropertyName = "ReservedWordsAfterStx";

        /// <summary>
        ///     Represents the name of the property StxChallenge
        /// </summary>
        private const string StxChallengePropertyName = "StxChallenge";

        private const string StxIdlePropertyName = "StxIdle";
        private const string StxResponsePropertyName = "StxResponse";
        private const int DefaultTcpIdleInterval = 60 /*seconds*/ * 1000 /*multiply with 1000 to get in miliseconds*/;

        /// <summary>
        ///     Gets the idle parameter
        /// </summary>
        [ConfigurationProperty(IdlePropertyName, IsRequired = false, DefaultValue = null)]
        public IdleElement Idle
        {
            get { return (IdleElement) this[IdlePropertyName]; }
        }

        /// <summary>
        /// Required and stored encrypted. The converter turns the stored text into plain text when
        /// it is read and encrypts it again when saved.
        /// </summary>
        [ConfigurationProperty(PasswordPropertyName, IsRequired = true, DefaultValue = "")]
        [TypeConverter(typeof (TripleDESEncryptionConverter))]
        public string Password
        {
            get { return (string) this[PasswordPropertyName]; }
            set { this[PasswordPropertyName] = value; }
        }

        /// <summary>
        ///     Gets the list of reserved bytes after the stx
        /// </summary>
        [ConfigurationProperty(ReservedBytesAfterStxPropertyName, IsRequired = false, DefaultValue = null)]
        public ReservedBytesAfterStxElement ReservedBytesAfterStx
        {
            get { return (ReservedBytesAfterStxElement) this[ReservedBytesAfterStxPropertyName]; }
        }

        /// <summary>
        ///     Gets or sets the stx for challenge messages
        /// </summary>
        [ConfigurationProperty(StxChallengePropertyName, IsRequired = false, DefaultValue = DefaultStxChallenge)]
        public byte StxChallenge
        {
            get { return (byte) this[StxChallengePropertyName]; }
            set { this[StxChallengePropertyName] = value; }
        }

        [ConfigurationProperty(StxIdlePropertyName, IsRequired = false, DefaultValue = DefaultStxIdle)]
        public byte StxIdle
        {
            get { return (byte) this[StxIdlePropertyName]; }
            set { this[StxIdlePropertyName] = value; }
        }

        [ConfigurationProperty(StxResponsePropertyName, IsRequired = false, DefaultValue = DefaultStxResponse)]
        public byte StxResponse
        {
            get { return (byte) this[StxResponsePropertyName]; }
            set { this[StxResponsePropertyName] = value; }
        }

        /// <summary>
        /// Sets the TCP framing defaults after the base defaults, overwriting any Stx and Etx that
        /// the base set.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            Stx = DefaultStx;
            Etx = DefaultEtx;
            // Idle is taken to be non-null here, so this runs on the nested section the
            // configuration system creates. The interval is 60 × 1000 = 60000 ms.
            Idle.Interval = DefaultTcpIdleInterval;
        }
    }
}
