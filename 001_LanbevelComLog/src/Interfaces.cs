namespace Lanbevel.ComLog
{
    using System.Xml.Serialization;

    /// <summary>
    /// Connection settings root. XmlSerializer writes the public fields ComAdapter, Serial and Tcp
    /// as well as the properties.
    /// </summary>
    public class Interfaces
    {
        public Interfaces()
        {
        }

        /// <summary>
        /// Interfaces to be used for serial data communication
        /// </summary>
        public enum Interface
        {
            /// <summary>
            /// XmlSerializer stores enum values by name, so renaming a member breaks existing
            /// settings files.
            /// </summary>
            None,

            // Com port
            Serial,

            // IP port
            Tcp,

            // Com port to the MainUnit RC-Port
            ComAdapter
        }

        /// <summary>
        /// Defaults to Serial when nothing is stored.
        /// </summary>
        public Interface ActiveInterface
        {
            get
            {
                return this.activeInterface;
            }

            set
            {
                this.activeInterface = value;
            }
        }

        /// <summary>
        /// Gets or sets the com adapter interface.
        /// </summary>
        /// <value>The com adapter.</value>
        public ComAdapterInterface ComAdapter = new ComAdapterInterface();

        /// <summary>
        /// Gets or sets a value indicating whether this request is disable challenge.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this request is disable challenge; otherwise, <c>false</c>.
        /// </value>
        public bool DisableChallengeResponse
        {
            get
            {
                return this.disableChallengeResponse;
            }

            set
            {
                this.disableChallengeResponse = value;
            }
        }

        /// <summary>
        /// Gets or sets the com port settings.
        /// </summary>
        /// <value>The com port settings.</value>
        public SerialInterface Serial = new SerialInterface();

        /// <summary>
        /// Gets or sets the ip port settings.
        /// </summary>
        /// <value>The ip port settings.</value>
        public TcpInterface Tcp = new TcpInterface();

        // Internal data
        private Interface activeInterface = Interface.Serial;

        // Internal data
        private bool disableChallengeResponse;

        public class ComAdapterInterface
        {
            public ComAdapterInterface()
            {
            }
        }

        public class SerialInterface
        {
            /// <summary>
            /// Gets or sets the ack timeout.
            /// </summary>
            /// <value>The ack timeout.</value>
            public int AckTimeout
            {
                get
                {
                    return this.ackTimeout;
                }

                set
                {
                    this.ackTimeout = value;
                }
            }

            public bool CloseWhenIdle
            {
                get
                {
                    return this.closeWhenIdle;
                }

                set
                {
                    this.closeWhenIdle = value;
                }
            }

            public int CloseWhenIdleTimeout
            {
                get
                {
                    return this.closeWhenIdleTimeout;
                }

                set
                {
                    this.closeWhenIdleTimeout = value;
                }
            }

            /// <summary>
            /// Gets or sets the nak retries.
            /// </summary>
            /// <value>The nak retries.</value>
            public int NakRetries
            {
                get
                {
                    return this.nakRetries;
                }

                set
                {
                    this.nakRetries = value;
                }
            }

            /// <summary>
            /// Structure: &lt;Baudrate&gt;,&lt;Bits&gt;,&lt;Parity&gt;,&lt;Stopbits&gt;
            /// </summary>
            public string SerialParams
            {
                get
                {
                    return this.serialParams;
                }

                set
                {
                    this.serialParams = value;
                }
            }

            /// <summary>
            /// Gets or sets the com port.
            /// </summary>
            /// <value>The com port.</value>
            public string SerialPort
            {
                get
                {
                    return this.serialPort;
                }

                set
                {
                    this.serialPort = value;
                }
            }

            // Internal data
            private int ackTimeout = 600;

            private bool closeWhenIdle = true;

            private int closeWhenIdleTimeout = 3000;

            private int nakRetries = 2;

            /// <summary>
            /// Example: 19200 baud, 7 data bits, even parity, 1 stop bit.
            /// </summary>
            private string serialParams = "19200,7,E,1";

            private string serialPort = "COM1";

            public SerialInterface()
            {
            }
        }

        public class TcpInterface
        {
            public TcpInterface()
            {
            }

            /// <summary>
            /// Gets or sets a value indicating whether [automatic reconnect].
            /// </summary>
            /// <value><c>true</c> if [automatic reconnect]; otherwise, <c>false</c>.</value>
            public bool AutoReconnect
            {
                get
                {
                    return this.autoReconnect;
                }

                set
                {
                    this.autoReconnect = value;
                }
            }

            /// <summary>
            /// Gets or sets the password.
            /// </summary>
            /// <value>The password.</value>
            [XmlIgnore]
            public string Password
            {
                get
                {
                    return this.password;
                }

                set
                {
                    this.password = value;
                }
            }

            /// <summary>
            /// Gets or sets the server address.
            /// </summary>
            /// <value>The server address.</value>
            public string ServerAddress
            {
                get
                {
                    return this.serverAddress;
                }

                set
                {
                    this.serverAddress = value;
                }
            }

            /// <summary>
            /// Gets or sets the server port.
            /// </summary>
            /// <value>The server port.</value>
            public int ServerPort
            {
                get
                {
                    return this.serverPort;
                }

                set
                {
                    this.serverPort = value;
                }
            }

            // Internal data
            private bool autoReconnect = true;

            /// <summary>
            /// Password carries XmlIgnore, so it is never written. After settings load it is empty
            /// until set at runtime.
            /// </summary>
            private string password = string.Empty;

            private string serverAddress = "10.10.1.1";

            /// <summary>
            /// Default TCP port, used until a stored value replaces it.
            /// </summary>
            private int serverPort = 18000;
        }
    }
}
