/*
 * Base for message groups. It holds the layer and protocol references, the group's interface
 * definition, pending receive conditions and a read-and-clear error. Derived groups send through
 * ExecuteMessageNoAnswer, ExecuteMessage, ExecuteMessageResult or ExecuteMessageReceiveCond; each
 * checks the layer's WAN error, builds a protocol message through MsgLayer.ProtocolMessage and
 * hands it to the protocol layer. ExecuteMessageReceiveCond stores cloned receive conditions under
 * the message name so that the following ExecuteMessage consumes them, and ExecMsgResult turns a
 * finished protocol message into received data. DataReceiveEvent lets the message layer ask
 * whether an incoming block is one of this group's events.
 */
using System;
using System.Collections.Generic;
using Lanbevel.Utils;
using Lanbevel.Communication.InterfaceFilesInterface;
using Lanbevel.Communication.ProtocolLayer;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    abstract class MessagesBase : IMessageGroupInternals
    {
        #region static members
        /// <summary>
        /// The locks are static, so across all groups only one call of each Execute kind runs at a
        /// time.
        /// </summary>
        private static object lockObjectExecMsgNoAnswer = new Object();
        private static object lockObjectExecMsg = new Object();
        private static object lockObjectExecRes = new Object();
        private static object lockObjectExecMsgResult = new Object();
        private static object lockObjectExecMsgRecCond = new Object();
        #endregion
        #region members
        private IMessageLayerInternals msgLayer;
        private IProtocolLayer protocol;
        private IInterfaceDefinition interfaceDefinition;
        private CommunicationError communicationError;
        /// <summary>
        /// One-shot request set by derived groups. ExecMsgResult clears it once a reply carries an
        /// IS number above 0.
        /// </summary>
        private bool updateConnectedISNumber;
        /// <summary>
        /// When false, DataReceiveEvent claims nothing, so this group never ends the routing loop
        /// in the message layer.
        /// </summary>
        private bool checkForEvents;
        private EventState eventState;
        readonly Random rand = new Random();
        #endregion

        protected MessagesBase(IMessageLayerInternals msgLayer, IProtocolLayer protocol)
        {
            PreCreate(msgLayer, protocol, false);
        }

        protected MessagesBase(IMessageLayerInternals msgLayer, IProtocolLayer protocol, bool checkForEvents)
        {
            PreCreate(msgLayer, protocol, checkForEvents);
        }

        private void PreCreate(IMessageLayerInternals msgLayer, IProtocolLayer protocol, bool checkForEvents)
        {
            this.msgLayer = msgLayer;
            this.protocol = protocol;
            this.checkForEvents = checkForEvents;

            // Per-group store of receive conditions keyed by message name.
            ReceiveConditions = new ThreadSafeReceiveConditions();
        }

        #region IMessageGroupInternals Members
        public IMessageLayerEx MessageLayer
        {
            set
            { }
        }

        public IThreadSafeReceiveConditions ReceiveConditions { get; private set; }

        public List<string> GetDependentMessageInterfaces()
        {
            if (InterfaceDefinition != null)
            {
                return InterfaceDefinition.GetRequiredMessageInterfaces();
            }
            return null;
        }

        public IMessage GetInterfaceDefinitionMessage(string methodName)
        {
            // Requires the derived group to have set InterfaceDefinition.
            return interfaceDefinition.GetSendMessage(methodName);
        }

        protected EventState EventState
        {
            get { return eventState; }
            set { eventState = value; }
        }

        public virtual bool DataReceiveEvent(IDataReceived dataReceived)
        {
            // Each message is converted to its string form and looked up among the definition's
            // event messages; the first hit marks EventState as CheckedAndMy and returns true.
            // EventState is reset to CheckedNotMy on every checked call. InterfaceDefinition must
            // be set when checkForEvents is true.
            if (!checkForEvents)
            {
                return false;
            }

            bool known = false;
            eventState = EventState.CheckedNotMy;
            foreach (ICMessage icMessage in dataReceived.Messages)
            {
                byte[] bytes = (byte[])icMessage;
                string msg = dataReceived.MessageToString(bytes);
                if (InterfaceDefinition.GetEventMessage(msg) != null)
                {
                    eventState = EventState.CheckedAndMy;
                    known = true;
                    break;
                }
            }
            return known;
        }

        public CommunicationError Error
        {
            // Reading returns the last error and resets it to NoError.
            get
            {
                CommunicationError err = communicationError;
                communicationError = CommunicationError.NoError;
                return err;
            }
            protected set
            {
                communicationError = value;
            }
        }
        #endregion
        #region IDisposable Members
        public virtual void Dispose()
        { }
        #endregion
        #region misc Member
        protected IMessageLayerInternals MsgLayer
        {
            get { return msgLayer; }
        }

        protected IProtocolLayer ProtocolLayer
        {
            get { return protocol; }
        }

        protected IInterfaceDefinition InterfaceDefinition
        {
            get { return interfaceDefinition; }
            set { interfaceDefinition = value; }
        }

        protected bool UpdateConnectedISNumber
        {
            set { updateConnectedISNumber = value; }
        }

        private bool HasWANError()
        {
            // Reading MsgLayer.WANError clears it in the layer, so a pending WAN error fails only
            // the first execution that checks it. Whatever WAN error was set is recorded here as
            // WANNoTunnel.
            if (MsgLayer.WANError != CommunicationError.NoError)
            {
                communicationError = CommunicationError.WANNoTunnel;
                return true;
            }
            return false;
        }

        protected bool ExecuteMessageNoAnswer(IMessage msg)
        {
            // Blocks until the protocol signals ReceivedEvent. A failure is recorded as Access
            // when the protocol flagged an ENQ message and as NoResponse otherwise.
            lock (lockObjectExecMsgNoAnswer)
            {
                if (HasWANError())
                {
                    return false;
                }

                IProtocolMessage pM = MsgLayer.ProtocolMessage(msg, null, null);
                ProtocolLayer.ExecuteMessage(pM);
                pM.ReceivedEvent.WaitOne();
                if (!pM.MessageOK)
                {
                    if (pM.ENQMessage)
                    {
                        Error = CommunicationError.Access;
                    }
                    else
                    {
                        Error = CommunicationError.NoResponse;
                    }
                }
                return pM.MessageOK;
            }
        }

        protected IProtocolMessage ExecuteMessage(IMessage msg, IMessage msgReceive)
        {
            // Starts the message without waiting for it. Conditions stored for this message name
            // are taken and removed, so they apply to this one execution only.
            lock (lockObjectExecMsg)
            {
                if (HasWANError())
                {
                    return null;
                }

                IReceiveConditions conditions = null;
                if (ReceiveConditions.Contains(msg.Name))
                {
                    conditions = ReceiveConditions.GetAndRemove(msg.Name);
                }

                IProtocolMessage pM = MsgLayer.ProtocolMessage(msg, msgReceive, conditions);
                ProtocolLayer.ExecuteMessage(pM);
                return pM;
            }
        }

        protected IDataReceived ExecuteMessageResult(IMessage msg, IMessage msgReceived)
        {
            // Sends the message, waits for ReceivedEvent and converts the result through
            // ExecMsgResult.
            lock (lockObjectExecMsgResult)
            {
                if (HasWANError())
                {
                    return null;
                }

                // Returns null when a WAN error is set; the result is checked for null before
                // WaitOne is called on it.
                IProtocolMessage pM = ExecuteMessage(msg, msgReceived);
                if (pM == null)
                {
                    return null;
                }
                pM.ReceivedEvent.WaitOne();
                return ExecMsgResult(pM, msgReceived);
            }
        }

        protected IDataReceived ExecuteMessageReceiveCond(IMessage msg, IMessage msgReceive)
        {
            // -1 selects all receive conditions of the message.
            return ExecuteMessageReceiveCond(msg, msgReceive, -1);
        }

        protected IDataReceived ExecuteMessageReceiveCond(IMessage msg, IMessage msgReceive, int receiveConditionId)
        {
            // Messages without receive conditions go straight to ExecuteMessageResult. Otherwise a
            // clone is stored under the message name: only condition receiveConditionId when it is
            // 0 or above (for example, 2 stores just condition 2), or all conditions for a
            // negative id. Cloning leaves the message definition's own conditions untouched.
            lock (lockObjectExecMsgRecCond)
            {
                if (msg.ConditionsReceive.Count > 0)
                {
                    if (receiveConditionId >= 0)
                    {
                        ReceiveConditions conds = new ReceiveConditions();
                        conds.Add((IReceiveCondition)((ICloneable)msg.ConditionsReceive.GetCondition(receiveConditionId)).Clone());
                        ReceiveConditions.Add(msg.Name, conds);
                    }
                    else
                    {
                        ReceiveConditions.Add(msg.Name, ((IReceiveConditions)((ICloneable)msg.ConditionsReceive).Clone()));
                    }
                }
            }

            return ExecuteMessageResult(msg, msgReceive);
        }

        protected IDataReceived ExecMsgResult(IProtocolMessage protMessage, IMessage msgReceive)
        {
            // Returns the received data with the reply's header bytes removed. If the message
            // failed, NoResponse is recorded and null is returned.
            lock (lockObjectExecRes)
            {
                IDataReceived data = null;
                if (protMessage.MessageOK)
                {
                    data = protMessage.DataReceived;
                    if (data != null)
                    {
                        if (updateConnectedISNumber && (data.MessageCount() > 0))
                        {
                            // For example, a first reply byte of 0x05 sets ConnectedISNumber to 5
                            // and clears the request, while 0 keeps the request pending for the
                            // next reply.
                            byte isNr = ((byte[])data.Messages[0])[0];
                            if (isNr > 0)
                            {
                                // ISNr is above 0 so the last response is from an IS and not from a BROADCAST.
                                // Otherwise it is possible to do the next IS command to '0'.
                                MsgLayer.ConnectedISNumber = new ISNr(isNr);
                                updateConnectedISNumber = false;
                            }
                        }
                        data.RemoveHeaderBytesFromMessages(msgReceive.HeaderBytesToRemove);
                    }
                }
                else
                {
                    communicationError = CommunicationError.NoResponse;
                }
                return data;
            }
        }

        protected ushort GetNextRandomNumber()
        {
            // Random.Next excludes its upper bound, so the result ranges from 0 to 65534 and
            // 0xffff itself never occurs.
            return (ushort)rand.Next(0xffff);
        }
        #endregion
    }
}
