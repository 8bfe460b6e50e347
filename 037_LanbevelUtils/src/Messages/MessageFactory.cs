/*
 * Turns text into a Message subclass, testing patterns in a fixed order: empty, short hex, short
 * alphanumeric, long hex, then plain text. The internal overload builds a message from separate
 * fields and a MessageType, and AdapterMessage uses it to rebuild messages. Each subclass
 * constructor then splits the text or fields into their parts.
 */
using System;
using System.Text.RegularExpressions;

namespace Lanbevel.Utils.Messages
{
    public class MessageFactory
    {
        /// <summary>
        /// Both short patterns need exactly 16 characters: two, a third that is 0 to 5 or 9, one
        /// more, then twelve. The long pattern needs at least eight characters, each a hex digit or
        /// '*'.
        /// </summary>
        private static readonly Regex ShortRegex = new Regex("^[0-9a-zA-Z]{2}[0-59][0-9a-zA-Z][0-9a-zA-Z]{12}$", RegexOptions.Compiled | RegexOptions.Singleline);
        private static readonly Regex IcxShortRegex = new Regex("^[0-9a-fA-F]{2}[0-59][0-9a-fA-F][0-9a-fA-F]{12}$", RegexOptions.Compiled | RegexOptions.Singleline);
        private static readonly Regex IcxLongRegex = new Regex("^[a-fA-F*\\d]{8,}$", RegexOptions.Compiled | RegexOptions.Singleline);

        public static Message CreateMessage(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return new EmptyMessage(message);
            }
            // The hex test must come first because every hex string also matches ShortRegex, so a
            // 16-character hex string becomes ShortIcxMessage.
            if (IcxShortRegex.IsMatch(message))
            {
                return new ShortIcxMessage(message);
            }
            if (ShortRegex.IsMatch(message))
            {
                return new ShortMessage(message);
            }
            if (IcxLongRegex.IsMatch(message))
            {
                // Even length gives a LongMessage. For "0A1B0C2D", receiver is "0A", task "1B",
                // initiator "0C", type "2D" and data is empty. Odd length, e.g. nine characters,
                // gives MalformedIcxMessage.
                return message.Length % 2 == 0 ? (Message)new LongMessage(message) : (Message)new MalformedIcxMessage(message);
            }
            return new TextMessage(message);
        }

        internal static Message CreateMessage(MessageType messageType, string initiator, string receiver, string task, string type, string data)
        {
            switch (messageType)
            {
                case MessageType.Empty:
                    return new EmptyMessage(string.Empty);
                case MessageType.Long:
                    return new LongMessage(receiver, initiator, task, type, data);
                case MessageType.ShortIcx:
                    // Fields are joined in the order receiver, task, initiator, data, type and
                    // parsed again by the short constructor, so their lengths must add up to the
                    // 16-character layout.
                    return new ShortIcxMessage(String.Format("{0}{1}{2}{3}{4}", receiver, task, initiator, data, type));
                case MessageType.Short:
                    return new ShortMessage(String.Format("{0}{1}{2}{3}{4}", receiver, task, initiator, data, type));
                case MessageType.Text:
                    return new TextMessage(data);
                case MessageType.MalformedIcx:
                    return new MalformedIcxMessage(data);
                default:
                    // Any MessageType value without a case here throws rather than returning a
                    // default.
                    throw new ArgumentException(string.Format("Could not create message for type {0}", messageType), "messageType");
            }
        }
    }
}
