namespace Lanbevel.Communication.MessageLayer
{
    using System;
    using Lanbevel.Utils;
    using Functions = Lanbevel.Utils.Functions;

    /// <summary>
    /// The different message types
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// Long Message send
        /// </summary>
        Long40WithExtendedClients = 0x42,

        /// <summary>
        /// Long Message receive
        /// </summary>
        Long41WithExtendedClients = 0x43,

        /// <summary>
        /// Long Message send
        /// </summary>
        Long40 = 0x40,

        /// <summary>
        /// Long Message receive
        /// </summary>
        Long41 = 0x41,

        // Members below come from the second copy in MessageLayerTypes.cs (left out there) and
        // from the calls in ISMsgs (NV directory and online data reads).
        Short = 0x18,

        ShortWithExtendedClients = 0x10,

        NVDirectoryShortReadPositive = 0x19,

        // The answers of the long NV directories are long messages (IsLongMessage), those of the
        // extended clients' records long messages with extended clients (NVDirectory.ISData): the
        // directory sent as 40 is answered with 41/43, the one sent as 41 with 40/42.
        NVDirectoryLongReadPositive = 0x41,

        NVDirectoryExtendedReadPositive = 0x43,

        NVDirectoryLongReadPositive40 = 0x40,

        NVDirectoryExtendedReadPositive40 = 0x42,

        ReadOnlineData = 0x60,

        ReadOnlineDataExtended = 0x80,

        // Online download data (059 DLWorkerOnline): data lines and the first line of a server's
        // boot part (the offline download sends types 30/32).
        DAT = 0x31,

        DATBOOT = 0x33,
    }

    /// <summary>
    /// Message Type extensions
    /// </summary>
    public static class MessageTypeExtensions
    {
        /// <summary>
        /// Get the message Type
        /// </summary>
        /// <param name="messageType">the message type</param>
        /// <returns></returns>
        public static byte GetMessageType(this MessageType messageType)
        {
            return (byte) messageType;
        }

        /// <summary>
        /// Gets the message type receive for both protocol length
        /// </summary>
        /// <param name="messageType">the message type</param>
        /// <returns></returns>
        public static string GetMessageTypeReceive(this MessageType messageType)
        {
            return Functions.Conversions.ByteToHexString(GetMessageType(messageType));
        }

        /// <summary>
        /// Gets the message type receive for both protocol length
        /// </summary>
        /// <param name="messageType"></param>
        /// <param name="messageTypeWithExtendedClients"></param>
        /// <returns></returns>
        public static string GetMessageTypeReceive(this MessageType messageType, MessageType messageTypeWithExtendedClients)
        {
            // Builds a regex-style alternation so that either receive type matches, for example
            // Long41 and Long41WithExtendedClients -> "(41|43)" if ByteToHexString gives two-digit
            // hex.
            return String.Format("({0}|{1})", messageType.GetMessageTypeReceive(), messageTypeWithExtendedClients.GetMessageTypeReceive());
        }

        /// <summary>
        /// Determines whether the specified message Type is long.
        /// </summary>
        /// <param name="messageType">the message type</param>
        /// <returns>
        ///     <c>true</c> if the specified message type is longer than other message types [NOT extended clients]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsLongMessage(this MessageType messageType)
        {
            // Every member of this enum is long, so this returns false only for a value cast from
            // a number outside the enum.
            switch (messageType)
            {
                case MessageType.Long40WithExtendedClients:
                case MessageType.Long41WithExtendedClients:
                case MessageType.Long40:
                case MessageType.Long41:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Determines whether the specified message type is long for extended clients which support 4096 messages!
        /// </summary>
        /// <param name="messageType">the message type</param>
        /// <returns>
        ///     <c>true</c> if the specified message type is long; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsLongMessageWithExtendedClients(this MessageType messageType)
        {
            // Only the 0x42/0x43 pair counts as extended; plain 0x40/0x41 give false.
            if (messageType == MessageType.Long40WithExtendedClients || messageType == MessageType.Long41WithExtendedClients)
            {
                return true;
            }

            return false;
        }
    }
}
