using System;
using System.Collections.Generic;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Interface that represents the return value of intercom messages, that return data.
    /// </summary>
    public interface IDataReceived : ICloneable
    {
        /// <summary>
        /// Full responses of the intercom messages (without any ack flags)
        /// </summary>
        List<ICMessage> Messages { get; }

        /// <summary>
        /// Amount of retries used to succeed.
        /// </summary>
        int Retries { get; }

        /// <summary>
        /// Returns number of messages.
        /// </summary>
        int MessageCount();

        /// <summary>
        /// Returns message as readable string.
        /// </summary>
        /// <param name="msg">Message that should be returned as string.</param>
        /// <returns>Message as string</returns>
        string MessageToString(byte[] msg);

        /// <summary>
        /// This removes the given number of leading header bytes from each stored message.
        /// </summary>
        void RemoveHeaderBytesFromMessages(uint bytes);

        /// <summary>
        /// This clones the result around a single message, so one response can be passed on by
        /// itself.
        /// </summary>
        IDataReceived Clone(ICMessage message);
    }
}
