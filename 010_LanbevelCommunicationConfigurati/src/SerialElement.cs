/*
 * Describes one serial port's settings as a configuration element: byte size, encoding, handshake,
 * parity, port name, speed and stop bits, each read and written through the base indexer under its
 * name constant, with defaults and validators declared on the attributes. Init fills Port
 * according to the static UseIntelligentPortInitialization switch, either by probing ports through
 * GetFreeComPort and PortInUse or by leaving it null. IsPortValid reruns the port validator on
 * demand, and the Possible lists give the choices the byte size and speed validators accept.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.IO.Ports;
using System.Linq;
using System.Text;
using Lanbevel.Utils.AppConfig;
using Lanbevel.Utils.AppConfig.Attributes;

namespace Lanbevel.Communication.Configuration
{
    public class SerialElement : BaseCommunicationConfigurationElement
    {
        /// <summary>
        /// Must stay within MinByteSize and MaxByteSize to satisfy the IntegerValidator on
        /// ByteSize.
        /// </summary>
        public const int DefaultByteSize = 7;
        public const int DefaultEncoding = 20127;
        public const Handshake DefaultHandshake = Handshake.None;
        public const Parity DefaultParity = Parity.Even;

        public const string DefaultPort = null;
        public const int DefaultSpeed = 19200;
        public const StopBits DefaultStopBits = StopBits.One;
        private const string ByteSizePropertyName = "ByteSize";
        private const string EncodingPropertyName = "Encoding";

        private const string HandShakePropertyName = "HandShake";

        /// <summary>
        /// Inclusive bounds of the IntegerValidator on ByteSize, so with 7 and 8 only these two
        /// sizes pass.
        /// </summary>
        private const int MaxByteSize = 8;

        private const int MinByteSize = 7;
        private const string ParityPropertyName = "Parity";

        private const string PortPropertyName = "Port";

        /// <summary>
        /// The Speed constants feed both PossibleSpeedValues and the IntegerListValidator on Speed,
        /// so adding a speed means updating both lists.
        /// </summary>
        private const int Speed1200 = 1200;

        private const int Speed150 = 150;

        private const int Speed19200 = 19200;

        private const int Speed300 = 300;

        private const int Speed3600 = 3600;

        private const int Speed4800 = 4800;

        private const int Speed600 = 600;

        private const int Speed9600 = 9600;

        /// <summary>
        ///     the speed of the port
        /// </summary>
        private const string SpeedPropertyName = "Speed";

        private const string StopBitsPropertyName = "StopBits";

        /// <summary>
        ///     Gets the values of byte size that are possible to select
        /// </summary>
        public static ReadOnlyCollection<int> PossibleByteSizeValues
        {
            // Written as literals rather than from MinByteSize and MaxByteSize, so a change to
            // those bounds must be copied here; each call returns a fresh read-only wrapper.
            get { return new List<int> {7, 8}.AsReadOnly(); }
        }

        /// <summary>
        ///     Gets the values of speed that are possible to select
        /// </summary>
        public static ReadOnlyCollection<int> PossibleSpeedValues
        {
            get
            {
                return
                    new List<int>
                    {
                        Speed150, Speed300, Speed600, Speed1200, Speed3600, Speed4800, Speed9600, Speed19200
                    }
                    .AsReadOnly();
            }
        }

        /// <summary>
        /// Static, so one setting governs Init for every SerialElement in the process and must be
        /// set before elements are initialized.
        /// </summary>
        public static bool UseIntelligentPortInitialization { get; set; }

        [ConfigurationProperty(ByteSizePropertyName, IsRequired = false, DefaultValue = DefaultByteSize)]
        [IntegerValidator(MinValue = MinByteSize, MaxValue = MaxByteSize)]
        public int ByteSize
        {
            get { return (int) this[ByteSizePropertyName]; }
            set { this[ByteSizePropertyName] = value; }
        }

        [ConfigurationProperty(EncodingPropertyName, IsRequired = false, DefaultValue = DefaultEncoding)]
        [EncodingValidator(LogOnly = false)]
        public int Encoding
        {
            get { return (int) this[EncodingPropertyName]; }
            set { this[EncodingPropertyName] = value; }
        }

        [ConfigurationProperty(HandShakePropertyName, IsRequired = false, DefaultValue = DefaultHandshake)]
        [EnumerationValidator(typeof (Handshake))]
        public Handshake Handshake
        {
            get { return (Handshake) this[HandShakePropertyName]; }
            set { this[HandShakePropertyName] = value; }
        }

        public bool IsPortValid
        {
            get
            {
                try
                {
                    // Built with LogOnly false, unlike the attribute on Port; any exception
                    // Validate throws lands in the catch and yields false.
                    new ComPortValidatorAttribute {LogOnly = false}.ValidatorInstance.Validate(Port);
                }
                catch
                {
                    return false;
                }
                return true;
            }
        }

        [ConfigurationProperty(ParityPropertyName, IsRequired = false, DefaultValue = DefaultParity)]
        [EnumerationValidator(typeof (Parity))]
        public Parity Parity
        {
            get { return (Parity) this[ParityPropertyName]; }
            set { this[ParityPropertyName] = value; }
        }

        /// <summary>
        ///     Gets or sets the serial port name
        /// </summary>
        [ConfigurationProperty(PortPropertyName, IsRequired = false, DefaultValue = DefaultPort)]
        [ComPortValidator(LogOnly = true)]
        public string Port
        {
            get { return (string) this[PortPropertyName]; }
            set { this[PortPropertyName] = value; }
        }

        [ConfigurationProperty(SpeedPropertyName, IsRequired = false, DefaultValue = DefaultSpeed)]
        [IntegerListValidator(Speed150, Speed300, Speed600, Speed1200, Speed3600, Speed4800, Speed9600, Speed19200)]
        public int Speed
        {
            get { return (int) this[SpeedPropertyName]; }
            set { this[SpeedPropertyName] = value; }
        }

        [ConfigurationProperty(StopBitsPropertyName, IsRequired = false, DefaultValue = DefaultStopBits)]
        [EnumerationValidator(typeof (StopBits))]
        public StopBits StopBits
        {
            get { return (StopBits) this[StopBitsPropertyName]; }
            set { this[StopBitsPropertyName] = value; }
        }

        /// <summary>
        /// Probes the names from SerialPort.GetPortNames in their returned order and returns the
        /// first one PortInUse can open, or null when there are no names or every open fails.
        /// Example: with COM1 held by another program and COM2 idle, COM1 fails to open and the
        /// result is COM2.
        /// </summary>
        public static string GetFreeComPort()
        {
            var freePort = SerialPort.GetPortNames().FirstOrDefault(p => !PortInUse(p));
            return freePort ?? null;
        }

        protected override void Init()
        {
            base.Init();
            // Overwrites whatever base.Init left in Port; with the switch off the port stays
            // unnamed until configuration or a caller sets it, and with it on each candidate port
            // is briefly opened during initialization.
            Port = UseIntelligentPortInitialization ? GetFreeComPort() : null;
        }

        /// <summary>
        /// Any exception from the constructor or Open counts as in use, so a bad name or denied
        /// access also gives true; a successful open is closed again when the using block disposes
        /// the port.
        /// </summary>
        private static bool PortInUse(string portName)
        {
            try
            {
                using (var p = new SerialPort(portName))
                {
                    p.Open();
                    return false;
                }
            }
            catch
            {
                return true;
            }
        }
    }
}
