/*
 * Declares a message group for raw traffic: Send takes bytes or a string, OnReceive passes on
 * received data, and a list of UserMessage entries, kept by the add, remove and clear methods,
 * goes with OnUserMessageReceived.
 */
using Lanbevel.Communication.Common;
using Lanbevel.Communication.InterfaceFilesInterface;
using Lanbevel.Communication.ProtocolLayer;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of UnknownMsgs that its callers use.
    /// </summary>
    public interface IUnknownMsgs : IMessageGroup
    {
        event ReceivedEventHandler OnReceive;
        event UserMessageReceivedEventHandler OnUserMessageReceived;
        bool Send(byte[] msg);
        bool Send(string msg);
        void AddUserMessage(UserMessage message);
        void RemoveUserMessage(UserMessage message);
        void ClearUserMessages();
    }
}
