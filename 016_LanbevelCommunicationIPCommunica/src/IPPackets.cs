// ReSharper disable CheckNamespace

using System;
using System.ComponentModel;

using Lanbevel.Communication.WinPcap.Core;
using Lanbevel.Communication.WinPcap.Packets;

// ReSharper restore CheckNamespace

namespace Lanbevel.Communication.IPCommunication
{
    public class IPPackets
    {
        /// <summary>
        /// Different types of cards, that the IP Station can work with.
        /// </summary>
        public enum CardType : byte
        {
            /// <summary>
            /// IP Station
            /// </summary>
            [Misc.EnumDescription("IP Station")]
            IpStation = 0x00,

            /// <summary>
            /// Free
            /// </summary>
            [Misc.EnumDescription("*free*")]
            Free = 0x01,

            /// <summary>
            /// ET 901-D
            /// </summary>
            [Misc.EnumDescription("ET 901D")]
            ET901D = 0x02,

            /// <summary>
            /// ET 901-A
            /// </summary>
            [Misc.EnumDescription("ET 901A")]
            ET901A = 0x03,

            /// <summary>
            /// WI-CO
            /// </summary>
            [Misc.EnumDescription("WI-CO")]
            WI_CO = 0x90,

            /// <summary>
            /// WI-BS
            /// </summary>
            [Misc.EnumDescription("WI-BS")]
            WI_BS = 0x4C,

            WI_0x4E_RESERVED = 0x4e,

            /// <summary>
            /// EE980
            /// </summary>
            [Misc.EnumDescription("EE980")]
            EE980 = 0x84,

            /// <summary>
            /// WS-IP
            /// </summary>
            [Misc.EnumDescription("WS IP")]
            WSIP = 0x92,

            /// <summary>
            /// ERDR-1
            /// </summary>
            [Misc.EnumDescription("ERDR-1")]
            ERDR1 = 0x94,

            /// <summary>
            /// EE 900A
            /// </summary>
            [Misc.EnumDescription("EE 900A")]
            EE900A = 0x97,
        }

        /// <summary>
        /// Download type used in the download packet.
        /// </summary>
        public enum DownloadType : byte
        {
            /// <summary>
            /// Start of download.
            /// </summary>
            Start = 0x50,

            /// <summary>
            /// Part of (or complete) download data
            /// </summary>
            Data = 0x90,
        }

        /// <summary>
        /// Subtype used to request, or update informations from the station, such as Multicast Address.
        /// </summary>
        /// <remarks>Info support was provided to store Data on the IP Station or computer controling the Station. 
        /// This was used to support systems with Password, Multicast address, Dial Prefix, ....</remarks>
        public enum InfoType : byte
        {
            Free = 0x00,

            /// <summary>
            /// Description of the station
            /// </summary>
            Description = 0x01,

            /// <summary>
            /// Callnr of the station
            /// </summary>
            CallNr = 0x02,

            /// <summary>
            /// Password of the system
            /// </summary>
            Password = 0x03,

            Color = 0x04,

            HostName = 0x05,

            Credentials = 0x06,

            /// <summary>
            /// Reader
            /// </summary>
            Reader = 0x0F,

            /// <summary>
            /// All informations (concatenated)
            /// </summary>
            All = 0xFF,

            /// <summary>
            /// Radio frequency part identifiers (RFPI), serves also as Multicast address
            /// </summary>
            RFPI = 0x07,

            // tunnel address and mask of the station (used by 032 ISQuery); value assumed
            TunnelIP = 0x08
        }

        /// <summary>
        /// Login info structure. It contains informations, that is recieved during the login procedure on the dect master.
        /// </summary>
        public struct LoginInfo
        {
            /// <summary>
            /// The login type
            /// </summary>
            public byte LoginType;

            /// <summary>
            /// The station type
            /// </summary>
            public byte StationType;

            /// <summary>
            /// The station version
            /// </summary>
            public byte StationVersion;

            /// <summary>
            /// The dect driver version (m_mode)
            /// </summary>
            public byte DriverMode;

            /// <summary>
            /// The sub station version
            /// </summary>
            public byte SubStationVersion;

            /// <summary>
            /// The station class
            /// </summary>
            public byte StationClass;

            /// <summary>
            /// The beta station version
            /// </summary>
            public byte StationVersionBeta;

            /// <summary>
            /// Type of wi ip expansion
            /// </summary>
            public byte ExpansionType;

            /// <summary>
            /// The expansion version beta
            /// </summary>
            public byte ExpansionVersionBeta;
        }

        /// <summary>
        /// Subtype used to request basic information like MAC, IP, Subnet, DHCP, Dynamic and CardType
        /// </summary>
        public enum MessageSubtype : byte
        {
            /// <summary>
            /// Standard
            /// </summary>
            Default = 0x00
        }

        /// <summary>
        /// Message types exchanged between IP Stations
        /// </summary>
        public enum MessageType
        {
            /// <summary>
            /// ignore as UDP packet
            /// </summary>
            Undefined = 0x0,

            /// <summary>
            /// Send start command to IP Station
            /// </summary>
            /// <remarks>Now the display should work</remarks>
            SystemStart = 0x10,

   
            SystemStartReply = 0x11,

            SystemStartModule = 0x15,

            SystemStartModuleReply = 0x15,

            /// <summary>
            /// Request basic informations. (MAC, IP, Subnet, Card type, Ports, ...)
            /// </summary>
            SystemRead = 0x20,

            /// <summary>
            /// Reply from a IP Station with basic information
            /// </summary>
            SystemReadReply = 0x21,


            /// <summary>
            /// Sets basic information (MAC, IP, Subnet, Card type, ....) on the station
            /// </summary>
            SystemWrite = 0x30,

            SystemWriteReply = 0x31,

            /// <summary>
            /// Request related configuration (mostly used for description)
            /// </summary>
            InfoRead = 0x40,

            /// <summary>
            /// A reply to <see cref="InfoRead"/>
            /// </summary>
            InfoReadReply = 0x41,

            /// <summary>
            /// Write configuration
            /// </summary>
            InfoWrite = 0x50,

            InfoWriteReply = 0x51,

            /// <summary>
            /// Request to read HW/sensor informations from the station
            /// FW version, runtime state etc
            /// </summary>
            RuntimeInfoRead = 0x60,

            /// <summary>
            /// A reply to <see cref="RuntimeInfoRead"/> request 
            /// </summary>
            RuntimeInfoReadReply = 0x61,

            SetFactoryDefault = 0x70,

            SetFactoryDefaultReply = 0x71,

            /// <summary>
            /// Packets used to transfer chunks of binary data in download mode
            /// </summary>
            Download = 0x80,

            /// <summary>
            /// A reply for the Download packet, notifies wether the packet was incorrectly formated, or we should send further data
            /// </summary>
            DownloadReply = 0x81,

            RebootWithDelay = 0x90,

            RebootWithDelayReply = 0x91,

            /// <summary>
            /// Response containing the information regarding the reader
            /// </summary>
            Reader = 0xA0,

            /// <summary>
            /// Asks the Station for the firmware version. 
            /// </summary>
            /// <remarks>For older WIca (not MultiBS-AC) the software version is kept in the packet subtype. This workaround is from the IP programming guide. It cannot be true. The version is also saved to the eprom.</remarks>
            LongSoftwareVersion = 0xB0,

            /// <summary>
            /// Contains the response to the software version
            /// </summary>
            LongSoftwareVersionReply = 0xB1,

            /// <summary>
            /// <para>Response containing the firmware type. Please see alp_ee980_ip_info::fw_type for a list of possible firmwares. They are generated with some preprocessor definitions. It is possible to download a Beta firmware (existing only for the tested SW)</para>
            /// </summary>
            FirmwareTypeName = 0xC0,

            /// <summary>
            /// A packet coming from the ip station telling us, if the firmware type.
            /// </summary>
            FirmwareTypeNameReply = 0xC1,

            /// <summary>
            /// Asks about the current state of WIca (i.e. master or slave)
            /// </summary>
            RedundancyState = 0xD0,

            /// <summary>
            /// Response to request for WIca state, either confirming the current state, or informing about a change in its state (event-based)
            /// </summary>
            RedundancyStateReply = 0xD1,


            /// <summary>
            /// Gets the EEPROM contents of a DECT module via IP
            /// </summary>
            DectEEPROMReply = 0xB2,

            /// <summary>
            /// Configures DECT debug with IP
            /// </summary>
            DectDebug = 0xF0,

            /// <summary>
            /// Response to DECT debug configuration
            /// </summary>
            DectDebugReply = 0xF1,

            /// <summary>
            /// Response to DECT debug configuration in error case
            /// </summary>
            DectDebugErrorReply = 0xF2,

            /// <summary>
            /// Message containing the debugging output (several packets for one debug message)
            /// </summary>
            DectDebugMsg = 0xF3,

            /// <summary>
            /// Message type for trace IDs of BF533 controller
            /// </summary>
            BfinTraceMsg = 0xF6,

            FooSend = 0xF8,

            /// <summary>
            /// Response to a general call when downloading a text message or a melody. Also sent, when an error occurs.
            /// </summary>
            DownloadAriEpeiReply = 0xE3,

            /// <summary>
            /// Retrieve IPDT lookup table file from station
            /// </summary>
            DectIpeiLookuptableRead = 0xB4,

            /// <summary>
            /// Response with content of IPDT lookup table file of station
            /// </summary>
            DectIpeiLookuptableReadReply = 0xB5,

            /// <summary>
            /// Change content of IPDT lookup table file of station
            /// </summary>
            DectIpeiLookuptableWrite = 0xB6,

            /// <summary>
            /// Response from station after changing content of IPDT lookup table file
            /// </summary>
            DectIpeiLookuptableWriteReply = 0xB7,

            /// <summary>
            /// Response when downloading to the IP station in percent (VHDL module download)
            /// </summary>
            WIDownloadProgress = 0x8A,

            /// <summary>
            /// Error code response when downloading to the IP station (VHDL module download)
            /// </summary>
            WIDownloadErrorCode = 0x8C,
            
        }

        /// <summary>
        /// HW information from a station
        /// </summary>
        public struct RuntimeInfo
        {
            /// <summary>
            /// Card type
            /// </summary>
            public CardType CardType;

            /// <summary>
            /// Software version 
            /// </summary>
            public byte FirmwareVersion;

            /// <summary>
            /// Software version beta
            /// </summary>
            public byte FirmwareVersionBeta;

            /// <summary>
            /// Station init status
            /// </summary>
            public StationInitStatus StationInitStatus;

            /// <summary>
            /// Station class
            /// </summary>
            public StationClass StationClass;

            /// <summary>
            /// Login info
            /// </summary>
            public LoginInfo LoginInfo;
        }

        /// <summary>
        /// Type of HW information requested from a station
        /// </summary>
        public enum RuntimeInfoType : byte
        {
            /// <summary>
            /// All informations as concatenated, consult Protocol Documentation for esact structure
            /// </summary>
            All = 0xFF
        }

        /// <summary>
        /// Station Classes
        /// </summary>
        public enum StationClass : byte
        {
            None = 0x00,

            EE501 = 0x01,

            EE400 = 0x02,

            EE411 = 0x03,

            EE700 = 0x07,

            EE800 = 0x08,

            EE908 = 0x90,

            EE908A = 0xA0
        }

        /// <summary>
        /// Station init status
        /// </summary>
        public enum StationInitStatus : byte
        {
            Idle = 0,

            Sync = 1,

            Login = 2,

            Wait = 3,

            Run = 4
        }

        public static byte[] BuildQuerySettingsUdpPacket(byte[] sourceMac, byte[] targetMac, byte[] sourceIP, byte[] targetIP, bool sendRawEther)
        {
            // The leading 0xFF 0xFF and the length byte 0x38 are carried over as the station
            // expects them; this variant differs from the second settings query only in the two
            // bytes after the prefix (0x04 0x20 here).
            var data = new byte[] { 0xFF, 0xFF, 0x04, 0x20, 0x00, 0x38, };
            return BuildDataPacket(sourceMac, targetMac, sourceIP, targetIP, MessageType.SystemRead, data, sendRawEther);
        }

        public static byte[] BuildQuerySettings2UdpPacket(byte[] sourceMac, byte[] targetMac, byte[] sourceIP, byte[] targetIP, bool sendRawEther)
        {
            // Same layout as the first settings query but with 0x08 0x00 after the prefix, which
            // the SNMP write frame also uses, so this reads the second settings block.
            var data = new byte[] { 0xFF, 0xFF, 0x08, 0x00, 0x00, 0x38, };
            return BuildDataPacket(sourceMac, targetMac, sourceIP, targetIP, MessageType.SystemRead, data, sendRawEther);
        }

        /// <summary>
        /// Info read payload is the single info type byte, so InfoType.All asks for every entry at
        /// once.
        /// </summary>
        public static byte[] BuildQueryInfoPacket(byte[] sourceMac, byte[] targetMac, byte[] sourceIP, byte[] targetIP, InfoType infoType, bool sendRawEther)
        {
            var data = new[] { (byte)infoType };

            return BuildDataPacket(sourceMac, targetMac, sourceIP, targetIP, MessageType.InfoRead, data, sendRawEther);
        }

        /// <summary>
        /// Payload is type byte, length byte, then the info bytes; the length travels in one byte,
        /// so info data longer than 255 bytes gets a truncated length field.
        /// </summary>
        public static byte[] BuildWriteInfoPacket(byte[] sourceMac, byte[] targetMac, byte[] sourceIP, byte[] targetIP, InfoType infoType, byte[] infoData, bool sendRawEther)
        {
            // info packet must always have a length of at least 1 (length field) and a maximum of 255 (maximum length for an udp packet in this protocol)
            var sendEmpty = false; // heading field, which indicates empty subtype field and length
            // An empty info array is replaced by one 0xFF byte so the payload keeps its fixed
            // shape, and the length byte is then forced to zero to mark the entry as empty.
            if (infoData.Length == 0)
            {
                infoData = new byte[] { 0xff }; // set non empty byte array
                sendEmpty = true;
            }

            var data = new byte[infoData.Length + 2];
            infoData.CopyTo(data, 2);
            data[0] = (byte)infoType;
            data[1] = (byte)infoData.Length;
            if (sendEmpty)
            {
                // Example: empty input gives payload { type, 0x00, 0xFF }, three bytes, not two.
                data[1] = 0x00; // set heading field (length)
            }

            return BuildDataPacket(sourceMac, targetMac, sourceIP, targetIP, MessageType.InfoWrite, data, sendRawEther);
        }

        /// <summary>
        /// System start and factory default carry no payload; every other message type is framed
        /// like an info write, so infoData must not be null for those.
        /// </summary>
        public static byte[] BuildWritePacket(byte[] sourceMac, byte[] targetMac, byte[] sourceIP, byte[] targetIP, MessageType messageType, InfoType infoType, byte[] infoData, bool sendRawEther)
        {
            byte[] data;
            switch (messageType)
            {
                case MessageType.SystemStart:
                case MessageType.SetFactoryDefault:
                    data = new byte[] { };
                    break;
                case MessageType.InfoWrite:
                default:

            // info packet must always have a length of at least 1 (length field) and a maximum of 255 (maximum length for an udp packet in this protocol)
            var sendEmpty = false; // heading field, which indicates empty subtype field and length
            // Same empty-data rule as the info write frame: a placeholder 0xFF with the length
            // byte set to zero.
            if (infoData.Length == 0)
            {
                infoData = new byte[] { 0xff }; // set non empty byte array
                sendEmpty = true;
            }

            data = new byte[infoData.Length + 2];
            infoData.CopyTo(data, 2);
            data[0] = (byte)infoType;
            data[1] = (byte)infoData.Length;
            if (sendEmpty)
            {
                data[1] = 0x00; // set heading field (length)
                }

                    break;
            }
            return BuildDataPacket(sourceMac, targetMac, sourceIP, targetIP, messageType, data, sendRawEther);
        }

        /// <summary>
        /// Overload that always produces the full Ethernet frame.
        /// </summary>
        public static byte[] BuildDataPacket(byte[] sourceMac, byte[] targetMac, byte[] sourceIP, byte[] targetIP, MessageType messageType, byte[] data)
        {
            return BuildDataPacket(sourceMac, targetMac, sourceIP, targetIP, messageType, data, true);
        }

        /// <summary>
        /// Validates addresses first, then builds the UDP datagram; with sendRawEther false the
        /// caller gets only the UDP header plus payload, for sending through a normal socket.
        /// </summary>
        public static byte[] BuildDataPacket(byte[] sourceMac, byte[] targetMac, byte[] sourceIP, byte[] targetIP, MessageType messageType, byte[] data, bool sendRawEther)
        {

            // MACs are checked even when only the UDP payload is returned, so callers must always
            // supply them.
            if (sourceMac == null)
            {
                throw new ArgumentNullException("sourceMac");
            }
            if (targetMac == null)
            {
                throw new ArgumentNullException("targetMac");
            }
            if (sourceIP == null)
            {
                throw new ArgumentNullException("sourceIP");
            }
            if (targetIP == null)
            {
                throw new ArgumentNullException("targetIP");
            }

            var dataBytes = BuildDataBytes(sourceIP, targetIP, messageType, data);

            if (!sendRawEther)
                return dataBytes;
        
            // The UDP datagram is built and checksummed first because the IP total length depends
            // on its final size.
            var packet = BuildUdpPacket(sourceMac, targetMac, sourceIP, targetIP, dataBytes);

            return packet;
        }

        /// <summary>
        /// Produces UDP header, a two byte big-endian message type, then the payload; the message
        /// type therefore counts as part of the UDP data for length and checksum.
        /// </summary>
        public static byte[] BuildDataBytes(byte[] sourceIP, byte[] targetIP, MessageType messageType, byte[] data)
        {
            // Source and target port are both 16399, so the high byte is 64 and the low byte 15.
            const uint srcPort = 16399; // 64 * 256 + 15
            const uint targetPort = 16399; // 64 * 256 + 15
            byte udpChecksumFirstByte = 0;
            byte udpChecksumSecondByte = 0;
            var udpHead = new byte[] { 
                (byte) (srcPort / 256), // 16 bit source port id
                (byte) (srcPort % 256), // 
                (byte) (targetPort / 256), // 16 bit target port id
                (byte) (targetPort % 256), // 
                0, // udp length first byte, see below
                0, // udp length second byte, see below
                udpChecksumFirstByte,                       // 16 bit UDP checksum field, see below
                udpChecksumSecondByte,                       // 16 bit UDP checksum field, see below
                (byte) (((int)messageType >> 8) & 255), // 16 bit message type field
                (byte) ((int)messageType & 255),        //
            };
            // A null payload is allowed and yields a ten byte datagram holding only header and
            // message type.
            var dataLength = data == null ? 0 : data.Length;
            var udpPacket = new byte[udpHead.Length + dataLength];
            udpHead.CopyTo(udpPacket, 0);
            if (data != null)
            {
                data.CopyTo(udpPacket, udpHead.Length);
            }
            // now add udp length field

            udpPacket[5] = (byte)(udpPacket.Length & 255);
            // UDP length is big-endian and covers the eight byte header plus message type and
            // payload; example, a six byte payload gives 8 + 2 + 6 = 16.
            udpPacket[4] = (byte)((udpPacket.Length >> 8) & 255);

            // post-processing: calculate udp checksum and insert it
            ushort chk = GenerateUdpChecksum(sourceIP, targetIP, udpPacket);
            // The checksum bytes are stored low byte first, the reverse of the length field,
            // matching the byte order GenerateIPChecksum sums in.
            udpPacket[6] = (byte)(chk & 255);
            udpPacket[7] = (byte)(chk >> 8);
            return udpPacket;

        }

        /// <summary>
        /// Wraps an already built UDP datagram in a 14 byte Ethernet header and a 20 byte IPv4
        /// header with no options; MAC and IP arrays must hold at least 6 and 4 bytes.
        /// </summary>
        public static byte[] BuildUdpPacket(byte[] sourceMac, byte[] targetMac, byte[] sourceIP, byte[] targetIP, byte[] data) 
        {
            if (sourceMac == null)
            {
                throw new ArgumentNullException("sourceMac");
            }
            if (targetMac == null)
            {
                throw new ArgumentNullException("targetMac");
            }
            if (sourceIP == null)
            {
                throw new ArgumentNullException("sourceIP");
            }
            if (targetIP == null)
            {
                throw new ArgumentNullException("targetIP");
            }

            var ether_head = new byte[]{
                    targetMac[0] /* 6 bytes of target MAC */,targetMac[1],targetMac[2],targetMac[3],targetMac[4],targetMac[5],
					sourceMac[0] /* 6 bytes of source MAC */,sourceMac[1],sourceMac[2],sourceMac[3],sourceMac[4],sourceMac[5],
                    0x08, 0x00 // rfc 894: Type/Length Field: 0x800 (IP V4)
            };
            // Identification is fixed at 1 and TTL at 32 for every frame; fragmentation flags stay
            // zero.
            var ip_head = new byte []{
                // IPv4 uncompressed header
                69,					// Version = 4, IHL (Internet Header Length) = 5
                0,	0, 0,    	// Type of service (TOS)= 0 , total length of IP datagram
                0,	1,     		// identification
                0,	0,			// flag bits and fragment offset
                32,				// TTL
                17,				// Transport Protocol (6 = TCP, 17 = UDP)
                0,	0,			// IP header checksum
                sourceIP[0],  sourceIP[1],  sourceIP[2],  sourceIP[3], // IP source address
                targetIP[0],  targetIP[1],  targetIP[2],  targetIP[3]  // IP destination address
            };
            // IP total length is 20 plus the datagram length, for example 20 + 16 = 36, written
            // big-endian into bytes 2 and 3.
            ip_head[3] = (byte)((ip_head.Length + data.Length) & 255);
            ip_head[2] = (byte)(((ip_head.Length + data.Length) >> 8) & 255);

            // The checksum is computed while bytes 10 and 11 are still zero, as required, and must
            // be taken after the total length is filled in.
            ushort ipChecksum = GenerateIPChecksum(ip_head);
            ip_head[10] = (byte)(ipChecksum & 255); // checksum
            ip_head[11] = (byte)(ipChecksum >> 8); // checksum
            var packet = new byte[ether_head.Length + ip_head.Length + data.Length];
            System.Array.Copy(ether_head, 0, packet, 0, ether_head.Length);
            System.Array.Copy(ip_head, 0, packet, ether_head.Length, ip_head.Length);
            System.Array.Copy(data, 0, packet, ether_head.Length + ip_head.Length, data.Length);
            return packet;
        }

        /// <summary>
        /// Payload order is IP, router, central, subnet mask, fallback IP, both fallback ports
        /// big-endian, then the third fallback IP; the parameter order differs, so keep the two in
        /// step.
        /// </summary>
        internal static byte[] BuildSetAddressesUdpPacket(byte[] sourceMac, byte[] targetMac, byte[] sourceIP, byte[] targetIP, byte[] newIP, byte[] newSubnetMask, byte[] newRouterIP, byte[] newCentralIP, byte[] newFallbackIP, uint newFallbackPort, byte[] newFallbackIP3, uint newFallbackPort3, bool sendRawEther)
        {

            if (newIP == null)
            {
                throw new ArgumentNullException("newIP");
            }
            if (newSubnetMask == null)
            {
                throw new ArgumentNullException("newSubnetMask");
            }
            if (newRouterIP == null)
            {
                throw new ArgumentNullException("newRouterIP");
            }
            if (newCentralIP == null)
            {
                throw new ArgumentNullException("newCentralIP");
            }
            if (newFallbackIP == null)
            {
                throw new ArgumentNullException("newFallbackIP");
            }

            // newFallbackIP3 is indexed here without a null check, so a null value throws
            // NullReferenceException rather than ArgumentNullException.
            var data = new byte[]{0xFF, 0xFF, 4, 32, 0, 28,
                                    newIP[0],newIP[1],newIP[2],newIP[3],
                                    newRouterIP[0],newRouterIP[1],newRouterIP[2],newRouterIP[3],
                                    newCentralIP[0],newCentralIP[1],newCentralIP[2],newCentralIP[3],
                                    newSubnetMask[0],newSubnetMask[1],newSubnetMask[2],newSubnetMask[3],
                                    newFallbackIP[0],newFallbackIP[1],newFallbackIP[2],newFallbackIP[3],
                                    (byte)((newFallbackPort >> 8) & 255),(byte)(newFallbackPort & 255),
                                    (byte)((newFallbackPort3 >> 8) & 255),(byte)(newFallbackPort3 & 255),
                                    newFallbackIP3[0],newFallbackIP3[1],newFallbackIP3[2],newFallbackIP3[3],
                                    }; 

            return BuildDataPacket(sourceMac, targetMac, sourceIP, targetIP, MessageType.SystemWrite, data, sendRawEther);
        }

        /// <summary>
        /// Fixed 15 byte payload: six byte prefix, then port big-endian, speed/duplex, DHCP flag,
        /// dynamic login flag, GARP byte, VLAN tag big-endian and boot mode; only the low 16 bits
        /// of port and VLAN tag are sent.
        /// </summary>
        internal static byte[] BuildSetPortUdpPacket(byte[] sourceMac, byte[] targetMac, byte[] sourceIP, byte[] targetIP, uint newPort, byte speedDuplex, bool enableDHCP, bool dynamicLogin, byte garpUpDownlinks, uint vlanTag, byte bootMode, bool sendRawEther)
        {
            var data = new byte[]{0xFF, 0xFF, 4, 64, 0, 9,
                                    0,0,
                                    0,
                                    0,
                                    0,
                                    0,
                                    0,0,
                                    0};
            data[6] = (byte)((newPort >> 8) & 255);
            data[7] = (byte)(newPort & 255);
            data[8] = speedDuplex;
            data[9] = (byte)(enableDHCP ? 1 : 0);
            data[10] = (byte)(dynamicLogin ? 1 : 0);
            data[11] = garpUpDownlinks;
            data[12] = (byte)((vlanTag >> 8) & 255);
            data[13] = (byte)(vlanTag & 255);
            data[14] = bootMode;

            return BuildDataPacket(sourceMac, targetMac, sourceIP, targetIP, MessageType.SystemWrite, data, sendRawEther);
        }

        /// <summary>
        /// No null checks here; every address array must hold four bytes and ports are cut to 16
        /// bits, with the on/off byte last.
        /// </summary>
        internal static byte[] BuildSetSNMPUdpPacket(byte[] sourceMac, byte[] targetMac, byte[] sourceIP, byte[] targetIP, byte onOff, byte[] ip, byte[] subnetMask, byte[] trapIP1, uint trapPort1, byte[] trapIP2, uint trapPort2, bool sendRawEther)
        {
            var data = new byte[]{0xFF, 0xFF, 0x08, 0x00, 0, 0x15,
                                    ip[0], ip[1], ip[2], ip[3],
                                   subnetMask[0], subnetMask[1],subnetMask[2],subnetMask[3],
                                   trapIP1[0],trapIP1[1],trapIP1[2],trapIP1[3],
                                   trapIP2[0],trapIP2[1],trapIP2[2],trapIP2[3],
                                   (byte)((trapPort1 >> 8) & 255),(byte)(trapPort1 & 255),
                                   (byte)((trapPort2 >> 8) & 255),(byte)(trapPort2 & 255),
                                    onOff,
                                    }; 


            return BuildDataPacket(sourceMac, targetMac, sourceIP, targetIP, MessageType.SystemWrite, data, sendRawEther);
        }

        internal static byte[] BuildSystemStartPacket(byte[] sourceMac, byte[] targetMac, byte[] sourceIP, byte[] targetIP, bool sendRawEther)
        {
            var data = new byte[]{};

            return BuildDataPacket(sourceMac, targetMac, sourceIP, targetIP, MessageType.SystemStart, data, sendRawEther);
        }

        /// <summary>
        /// Only the low 16 bits of delay are sent, big-endian; example, 300 becomes 0x01 0x2C.
        /// </summary>
        internal static byte[] BuildRebootWithDelayPacket(byte[] sourceMac, byte[] targetMac, byte[] sourceIP, byte[] targetIP, int delay, bool sendRawEther)
        {
            var data = new byte[] { (byte)((delay >> 8) & 255), (byte)(delay & 255) };

            return BuildDataPacket(sourceMac, targetMac, sourceIP, targetIP, MessageType.RebootWithDelay, data, sendRawEther);
        }

        /// <summary>
        /// sendData is passed on unchanged, so the caller must already have put the download type
        /// and chunk layout into it.
        /// </summary>
        internal static byte[] BuildDownloadPacket(byte[] sourceMac, byte[] targetMac, byte[] sourceIP, byte[] targetIP, byte[] sendData, bool sendRawEther)
        {
            return BuildDataPacket(sourceMac, targetMac, sourceIP, targetIP, MessageType.Download, sendData, sendRawEther);
        }

        internal static byte[] BuildGenericPacket(MessageType messageType, byte[] sourceMac, byte[] targetMac, byte[] sourceIP, byte[] targetIP, byte[] sendData, bool sendRawEther)
        {
            return BuildDataPacket(sourceMac, targetMac, sourceIP, targetIP, messageType, sendData, sendRawEther);
        }

        /// <summary>
        /// Builds a RuntimeInfoRead packet with the corresponding parameters
        /// </summary>
        internal static byte[] BuildQueryRuntimeInfoPacket(byte[] sourceMac, byte[] targetMac, byte[] sourceIP, byte[] targetIP, RuntimeInfoType infoType, bool sendRawEther)
        {
            var data = new byte[] { (byte)infoType };

            return BuildDataPacket(sourceMac, targetMac, sourceIP, targetIP, MessageType.RuntimeInfoRead, data, sendRawEther);
        }

        /// <summary>
        /// The payload is just the subtype byte, so any message type can be queried with the
        /// default subtype.
        /// </summary>
        internal static byte[] BuildQuery(byte[] sourceMac, byte[] targetMac, byte[] sourceIP, byte[] targetIP, MessageType msgType, MessageSubtype msgSubtype, bool sendRawEther)
        {
            var data = new[] { (byte)msgSubtype };
            return BuildDataPacket(sourceMac, targetMac, sourceIP, targetIP, msgType, data, sendRawEther);
        }

        /// <summary>
        /// The pseudo header holds both IPv4 addresses, a zero byte, protocol 17 and the UDP
        /// length, written big-endian in the last two bytes.
        /// </summary>
        private static ushort GenerateUdpChecksum(byte[] sourceIP, byte[] targetIP, byte[] data)
        {
            byte[] psHDR = new byte[12]{
                // IPv4 source and destination
                sourceIP[0],sourceIP[1],sourceIP[2],sourceIP[3],
                targetIP[0],targetIP[1],targetIP[2],targetIP[3],
                // fixed UDP part
                0, 17 ,(byte)((data.GetLength(0) >> 8) & 255), (byte)(data.GetLength(0) & 255)};
            var pseudoHeaderAndData = new byte[psHDR.Length + data.Length];
            System.Array.Copy(psHDR, 0, pseudoHeaderAndData, 0, psHDR.Length);
            System.Array.Copy(data, 0, pseudoHeaderAndData, psHDR.Length, data.Length);
            // Uses the same one's complement sum as the IP header over pseudo header plus
            // datagram.
            return GenerateIPChecksum(pseudoHeaderAndData);
        }

        /// <summary>
        /// One's complement checksum with each word read low byte first, so the result is stored
        /// low byte first to come out right on the wire; a null array yields zero.
        /// </summary>
        private static ushort GenerateIPChecksum(byte[] bytes)
        {
            if (bytes == null)
            {
                return 0;
            }
            ulong sum = 0;
            int length = bytes.Length;
            int j = 0;
            while (length > 1)
            {
                sum += (ulong)((bytes[j + 1] << 8) + bytes[j]);
                length--; length--; j++; j++;
            }
            // An odd trailing byte is added alone as the low byte of a final word.
            if (length > 0)
                sum += bytes[j];

            // Two folds are enough to bring the carries back into 16 bits before the result is
            // inverted.
            sum = (sum >> 16) + (sum & 0xFFFF);
            sum += (sum >> 16);

            return (ushort)~sum;
        }
    }
}
