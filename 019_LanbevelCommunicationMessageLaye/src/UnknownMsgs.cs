/*
 * Passes messages from the message layer to subscribers of OnReceive and to handlers of
 * user-defined messages, and sends raw messages through the protocol layer. Unknown messages reach
 * OnReceive whenever the FireUnknownMsgReceiveEvent setting is not FireNone. Known messages reach
 * it only under FireAll or FireKnowMessages. Each handler runs asynchronously with its own copy of
 * the data, and a handler that throws is unsubscribed. Every received packet is also checked
 * against the registered user messages, whose Message text serves as a regular expression.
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
    ///  handle unknown messages
    internal sealed class UnknownMsgs : MessagesBase, IUnknownMsgs, IMessageGroup
    {
        #region Events

        public event ReceivedEventHandler OnReceive;

        public event UserMessageReceivedEventHandler OnUserMessageReceived;

        #endregion Events

        #region Members

        private static object lockUserMessages = new object();
        /// <summary>
        /// Keyed by message Id and guarded by lockUserMessages.
        /// </summary>
        private Dictionary<Guid, UserMessage> userMessages = new Dictionary<Guid, UserMessage>();

        #endregion Members

        #region Constructors

        internal UnknownMsgs(IMessageLayerInternals msgLayer, IProtocolLayer protocol)
            : base(msgLayer, protocol)
        {
            MsgLayer.OnReceiveUnknownMsg += new ReceiveMsgEventHandler(msgLayer_OnReceiveUnknownMsg);
            MsgLayer.OnReceiveMsg += new ReceiveMsgEventHandler(msgLayer_OnReceiveMsg);
        }

        #endregion Constructors

        #region EventHandler

        private void msgLayer_OnReceiveUnknownMsg(IDataReceived receive)
        {
            CheckUserMessages(receive);

            // fire event "unknown message received" of this class only if user wants it and there is at least one unknown message received event handler implemented
            if (OnReceive != null && ((IMessageLayerEx)MsgLayer).Settings.FireUnknownMsgReceiveEvent != UnknownMsgEvent.FireNone)
            {
                foreach (ReceivedEventHandler h in OnReceive.GetInvocationList())
                {
                    // Each handler gets its own clone of the whole packet, so a change made by one
                    // handler does not reach another.
                    h.BeginInvoke((IDataReceived)receive.Clone(), EndAsyncReceive, null);
                }
            }
        }

        private void msgLayer_OnReceiveMsg(IDataReceived receive)
        {
            CheckUserMessages(receive);

            if (OnReceive != null)
            {
                if ((((IMessageLayerEx)MsgLayer).Settings.FireUnknownMsgReceiveEvent == UnknownMsgEvent.FireAll) ||
                    (((IMessageLayerEx)MsgLayer).Settings.FireUnknownMsgReceiveEvent == UnknownMsgEvent.FireKnowMessages))
                {
                    // A known packet is split: each contained message gets its own clone per
                    // handler. A packet with two messages and three handlers starts six calls.
                    foreach (var m in receive.Messages)
                    {
                        foreach (ReceivedEventHandler h in OnReceive.GetInvocationList())
                        {
                            h.BeginInvoke(receive.Clone(m), EndAsyncReceive, null);
                        }
                    }
                }
            }
        }

        private void EndAsyncReceive(IAsyncResult ar)
        {
            ReceivedEventHandler eventDelegate = null;

            try
            {
                // EndInvoke rethrows any exception the handler threw. That handler is then removed
                // from OnReceive and is not called again.
                eventDelegate = (ReceivedEventHandler)((System.Runtime.Remoting.Messaging.AsyncResult)ar).AsyncDelegate;
                eventDelegate.EndInvoke(ar);
            }
            catch
            {
                OnReceive -= eventDelegate;
            }
        }

        #endregion EventHandler

        #region Messages

        public bool Send(byte[] msg)
        {
            // The bytes are converted by Conversions.BytesToHexString and then sent the same way
            // as in the string overload.
            return ProtocolLayer.Send(Conversions.BytesToHexString(msg));
        }

        public bool Send(string msg)
        {
            return ProtocolLayer.Send(msg);
        }

        #endregion Messages

        #region UserMessages

        public void AddUserMessage(UserMessage message)
        {
            lock (lockUserMessages)
            {
                // A message whose Id is already registered is ignored, so the first registration
                // stays.
                if (!userMessages.ContainsKey(message.Id))
                {
                    userMessages.Add(message.Id, message);
                }
            }
        }

        public void RemoveUserMessage(UserMessage message)
        {
            lock (lockUserMessages)
            {
                // Removing an Id that is not registered does nothing.
                if (userMessages.ContainsKey(message.Id))
                {
                    userMessages.Remove(message.Id);
                }
            }
        }

        public void ClearUserMessages()
        {
            lock (lockUserMessages)
            {
                userMessages.Clear();
            }
        }

        private void CheckUserMessages(IDataReceived receive)
        {
            if (OnUserMessageReceived != null)
            {
                lock (lockUserMessages)
                {
                    if (userMessages.Count > 0)
                    {
                        // Each message becomes its ID string and is tested against the patterns.
                        // The first match in dictionary order raises OnUserMessageReceived, and
                        // the break skips the remaining patterns, so each message fires at most
                        // once.
                        foreach (ICMessage m in receive.Messages)
                        {
                            string messageID = receive.MessageToString((byte[])m);

                            foreach (var u in userMessages)
                            {
                                Regex r = new Regex(u.Value.Message);

                                if (r.IsMatch(messageID))
                                {
                                    // Runs on the receiving thread while lockUserMessages is held,
                                    // so registration calls from other threads wait until the
                                    // handler returns.
                                    OnUserMessageReceived(u.Value, receive.Clone(m));
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion UserMessages
    }
}
