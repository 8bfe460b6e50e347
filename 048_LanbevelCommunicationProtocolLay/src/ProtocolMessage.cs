/*
 * Holds one command and the state of its reply. The constructors take the retry count and timeout
 * from settings, let DefaultTimeout and DefaultManualRetry conditions override them, and derive an
 * expression prefix. Each batch of incoming data goes through AddReceivedData, which matches every
 * message against the receive conditions, counts state blocks, may request an acknowledgement,
 * stores or trims the data and restarts the reply timeout. Retry clears the stored data for
 * another attempt. SetReceivedEvent fixes the final retry count and OK flag before signalling
 * ReceivedEvent. A static lock shared by all instances guards the received data.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;

using Lanbevel.Utils.Functions;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.Communication.InterfaceFilesInterface;
using Lanbevel.Utils.Messages;

namespace Lanbevel.Communication.ProtocolLayer
{
    public class ProtocolMessage : IProtocolMessageInternal, IProtocolMessage
    {
        /// <summary>
        /// Static, so AddReceivedData and Retry on any two messages also exclude each other.
        /// </summary>
        private static object lockRecData = new object();

        /// <summary>
        /// Data received by stack (bytes)
        /// </summary>
        private IProtocolDataReceived recData;

        private IMsgLayerSettings settings;

        private ManualResetEvent waitTillReceived;

        private String command = "";

        private String receiveExpression = "";

        private IReceiveConditions receiveConditions;

        /// <summary>
        /// Either a copy of the default condition or a new one, so this message's timeout and
        /// required count can change without touching the shared conditions.
        /// </summary>
        private IReceiveCondition internalReceiveCondition;

        /// <summary>
        /// The condition that matched during the latest AddReceivedData; it decides the insertion
        /// order and the target of FireDataReceivedEvent, and is null when nothing matched.
        /// </summary>
        private IReceiveCondition lastUsedReceiveCondition;

        /// <summary>
        /// Counts attempts including the first one, so it starts at 1.
        /// </summary>
        private int retryCount = 1;
        private int retries;
        private int remainingTime;
        private bool msgTimerStarted;
        private bool messageOK;
        private bool isFinished;
        private bool needToSendStateMessage;
        private string stateMessage;
        /// <summary>
        /// Number of state blocks seen so far; it carries over between AddReceivedData calls and is
        /// reset only by Retry.
        /// </summary>
        private int blockCount;
        private UInt32 headerBytesToRemove;
        private bool messageENQ;
        /// <summary>
        /// False until the first ReceiveTimeout assignment, which is scaled; every later assignment
        /// is stored unscaled.
        /// </summary>
        private bool receiveTimeoutSet;
        private String expressionPrefix = "";

        public ProtocolMessage(IMsgLayerSettings settings, String command)
        {
            this.settings = settings;
            
            retries = settings.Retries;
            // With no conditions passed, GetDefaultCondition creates an empty collection and
            // returns a new condition; the empty receive expression then makes CanReceiveData
            // false, so ExecuteMessage treats this as a command without a reply.
            internalReceiveCondition = GetDefaultCondition();
            internalReceiveCondition.NumberRequiredMessages = 0;
            ReceiveTimeout = internalReceiveCondition.ReceiveTimeout;
            Precreate(command, "");
        }

        public ProtocolMessage(IMsgLayerSettings settings, String command, String receiveExpression, IReceiveConditions recConditions, UInt32 headerBytesToRemove)
        {
            this.settings = settings;
            retries = settings.Retries;
            // Must be set before GetDefaultCondition, which would otherwise replace the missing
            // collection with an empty one and return a fresh condition.
            receiveConditions = recConditions;
            internalReceiveCondition = GetDefaultCondition();
            ReceiveTimeout = internalReceiveCondition.ReceiveTimeout;
            this.headerBytesToRemove = headerBytesToRemove;

            IReceiveCondition timeoutReceiveCondition = GetReceiveCondition(ReceiveConditionType.DefaultTimeout);
            if (timeoutReceiveCondition != null)
            {
                // This second assignment is not scaled. Example: with CommandTimeout 2000 and
                // DefaultCommandTimeout 1000, a default condition of 500 gives 1000 at the first
                // assignment, and a DefaultTimeout condition of 3000 then sets exactly 3000.
                ReceiveTimeout = timeoutReceiveCondition.ReceiveTimeout;
            }

            IReceiveCondition manualRetryReceiveCondition = GetReceiveCondition(ReceiveConditionType.DefaultManualRetry);
            if (manualRetryReceiveCondition != null)
            {
                // Takes the condition's retry count in place of the one from settings.
                retries = manualRetryReceiveCondition.Retries;
            }

            Precreate(command, receiveExpression);
        }

        private void Precreate(String command, String receiveExpression)
        {
            Command = command;
            ReceiveExpression = receiveExpression;

            // For EndOfRegEx conditions with an expression, a receive expression ending in ".*" is
            // put in front of the condition expression. Example: "AB.*" and "CD" give "ABCD". The
            // prefix is kept with this message, so shared conditions are not changed.
            for (int i = 0; i < receiveConditions.Count; i++)
            {
                // receiveConditions is not null here, because both constructors call
                // GetDefaultCondition first; the cast needs concrete ReceiveCondition objects. The
                // prefix depends only on the receive expression, so it is the same whichever
                // condition sets it.
                ReceiveCondition cond = (ReceiveCondition)receiveConditions.GetAt(i);
                if (cond.Expression.Length > 0 && cond.Type == ReceiveConditionType.EndOfRegEx && receiveExpression.Length >= 2 && receiveExpression.Substring(receiveExpression.Length - 2, 2) == ".*")
                {
                    expressionPrefix = receiveExpression.Substring(0, receiveExpression.Length - 2);
                }
            }

            // Manual-reset: once SetReceivedEvent signals it, it stays signalled for every waiter,
            // and nothing here resets it.
            waitTillReceived = new ManualResetEvent(false);
            IsFinished = false;
        }

        private IReceiveCondition GetDefaultCondition()
        {
            if (receiveConditions == null)
            {
                receiveConditions = new ReceiveConditions();
            }
            if (receiveConditions.Count == 0)
            {
                // An empty collection gets a new condition; otherwise the collection's default is
                // cloned, so edits stay with this message.
                return new ReceiveCondition();
            }
            return (IReceiveCondition)((ICloneable)receiveConditions.GetDefaultCondition()).Clone();
        }

        private String GetConditionExpression(IReceiveCondition cond)
        {
            // Other condition types return their expression unchanged, so the prefix never reaches
            // non-EndOfRegEx conditions.
            if (cond.Type == ReceiveConditionType.EndOfRegEx && cond.Expression.Length > 0)
            {
                return expressionPrefix + cond.Expression;
            }
            return cond.Expression;
        }

        private IReceiveCondition GetReceiveCondition(ReceiveConditionType type)
        {
            if (receiveConditions == null || receiveConditions.Count <= 0)
            {
                // Null both for a missing collection and for an empty one.
                return null;
            }
            return receiveConditions.GetCondition(type);
        }

        #region Properties
        /// <summary>
        /// The command which was sent to the ComAdapter.
        /// </summary>
        public String Command
        {
            get { return command; }
            private set { command = value; }
        }

        /// <summary>
        /// The regular expression for a required answer, i.e. a reply.
        /// </summary>
        public String ReceiveExpression
        {
            get { return receiveExpression; }
            private set { receiveExpression = value; }
        }

        public string StateMessage
        {
            get
            {
                // Reading clears NeedToSendStateMessage, so each pending acknowledgement is
                // reported once.
                NeedToSendStateMessage = false;
                return stateMessage;
            }
            private set { stateMessage = value; }
        }

        /// <summary>
        /// Timeout in ms for the reply.
        /// </summary>
        public int ReceiveTimeout
        {
            get { return internalReceiveCondition.ReceiveTimeout; }
            private set
            {
                if (value <= 0)
                {
                    // Zero or negative values fall back to settings.CommandTimeout, unscaled.
                    internalReceiveCondition.ReceiveTimeout = settings.CommandTimeout;
                }
                else if (!receiveTimeoutSet)
                {
                    // Scales by the ratio of configured to default command timeout. Example: value
                    // 500, CommandTimeout 3000 and DefaultCommandTimeout 1500 give a factor of 2.0
                    // and a timeout of 1000.
                    double factor = (double) settings.CommandTimeout/settings.DefaultCommandTimeout;
                    internalReceiveCondition.ReceiveTimeout = (int) (value*factor);
                }
                else
                {
                    internalReceiveCondition.ReceiveTimeout = value;
                }
                // Any timeout change also restarts the remaining time.
                remainingTime = internalReceiveCondition.ReceiveTimeout;
                receiveTimeoutSet = true;
            }
        }

        /// <summary>
        /// The data received by the stack.
        /// </summary>
        public IDataReceived DataReceived
        {
            get
            {
                return this.recData;
            }
        }

        public ManualResetEvent ReceivedEvent
        {
            get
            {
                return waitTillReceived;
            }
        }
        #endregion Properties

        public void SetReceivedEvent()
        {
            // Done before the event is set, so waiters see the finished flag and the stored retry
            // count; for example, retryCount 3 stores 2.
            IsFinished = true;
            if (recData != null)
            {
                recData.Retries = GetRequiredRetries();
            }
            // A timeout that ends the message by its receive condition counts as OK unless an
            // acknowledgement is pending; otherwise the callers' MessageOK stands.
            if (HasTimeoutEndsMessageReceiveCondition() && !needToSendStateMessage)
            {
                MessageOK = true;
            }
            waitTillReceived.Set();
        }

        public void FireDataReceivedEvent(IProtocolDataReceived data)
        {
            // Nothing happens when no condition matched the latest data.
            if (lastUsedReceiveCondition != null)
            {
                lastUsedReceiveCondition.FireDataReceivedEvent(data);
            }
        }

        public void AddReceivedData(IProtocolDataReceived data)
        {
            // Maps positions in data.Messages to copies with a leading zero byte. They are swapped
            // in only after the loop, so the list is not changed while it is being enumerated, and
            // only when the data is kept.
            Dictionary<int, ICMessage> toReplace = new Dictionary<int, ICMessage>();
            IStateMessage stateMsg = null;
            Regex stateRegEx = null;
            Regex stateMessagesRequired = null;
            IReceiveCondition extCondition = null;
            bool add = true;
            bool stateFound = false;
            // -1 means no block count has been read in this call; a state header sets it to 0 or
            // more.
            int blocks = -1;
            // Position of the current message, used as the key in toReplace.
            int msgCnt = 0;

            lock (lockRecData)
            {
                if (recData == null)
                {
                    recData = new ProtocolDataReceived();
                }

                // Reset on each call, so only a condition that matches this data counts.
                lastUsedReceiveCondition = null;

                if (this.receiveConditions.Count > 0)
                {
                    foreach (ICMessage msg in data.Messages)
                    {
                        extCondition = null;

                        for (int i = 0; i < receiveConditions.Count; i++)
                        {
                            IReceiveCondition cond = receiveConditions.GetAt(i);

                            // Selection filters only when there are several conditions. The byte
                            // at Item must equal Value when Match is set, or differ from it
                            // otherwise, and a message too short to have that byte skips the
                            // condition. Example: Item 2, Value 0x10 and Match check
                            // {0x01,0x02,0x10} but skip {0x01,0x02,0x11}.
                            if (cond.SelectionDef != null && receiveConditions.Count > 1)
                            {
                                ISelectionDefinition selectionDef = cond.SelectionDef;
                                if (selectionDef.Item >= msg.Length ||
                                    (selectionDef.Match && msg.Data[selectionDef.Item] != selectionDef.Value) ||
                                    (!selectionDef.Match && msg.Data[selectionDef.Item] == selectionDef.Value))
                                {
                                    continue;
                                }
                            }

                            if (cond.DoesExpressionCheck())
                            {
                                if (cond.Type == ReceiveConditionType.ExternalCondition)
                                {
                                    // External conditions are only remembered here and are checked
                                    // after all others for this message.
                                    extCondition = cond;
                                    continue;
                                }

                                stateMsg = cond.StateMsg;

                                if (stateMsg != null)
                                {
                                    // Both patterns are anchored with \A, so they must match at
                                    // the start of the message's string form.
                                    stateMessagesRequired = new Regex("\\A" + stateMsg.BlockSizeExpression);
                                    stateRegEx = new Regex("\\A" + stateMsg.RepeatExpression);
                                }
                                else
                                {
                                    stateMessagesRequired = null;
                                    stateRegEx = null;
                                }
                                // Block handling needs at least one stored message, so the first
                                // reply is never taken as a state block.
                                if (stateRegEx != null && recData.MessageCount() > 0)
                                {
                                    string data2 = data.MessageToString((byte[])msg);

                                    if (stateRegEx.IsMatch(data2))
                                    {
                                        Match m = stateRegEx.Match(data2);
                                        // Half the match length gives the header size in bytes, at
                                        // two characters per byte, so a 4-character match strips 2
                                        // bytes. The next 4 bytes, or 2, hold the block count in
                                        // the platform's byte order.
                                        ICMessage extMsg = data.RemoveHeaderBytesFromMessage(msg, (uint) m.Length/2);
                                        if (extMsg != null && extMsg.Data != null)
                                        {
                                            if (extMsg.Data.Length >= 4)
                                            {
                                                blocks = BitConverter.ToInt32(extMsg.Data, 0);
                                            }
                                            else if (extMsg.Length >= 2)
                                            {
                                                blocks = BitConverter.ToInt16(extMsg.Data, 0);
                                            }
                                        }
                                    }

                                    // A count of 0 stops adding; with -1 or a positive count,
                                    // state blocks are counted.
                                    if (blocks != 0)
                                    {
                                        if (stateMessagesRequired.IsMatch(data2))
                                        {
                                            stateFound = true;
                                            blockCount++;
                                            // Once the counted blocks reach a known count, this
                                            // data is not added and the stored messages are
                                            // trimmed below; for example, blocks 3 keeps the first
                                            // three.
                                            if (blockCount >= blocks && blocks >= 0)
                                            {
                                                add = false;
                                                break;
                                            }
                                        }
                                        // Without a known count, an acknowledgement is built when
                                        // the message is already finished or on every BlockSize-th
                                        // state block. Example: BlockSize 4 asks at blocks 4, 8
                                        // and 12.
                                        if (!NeedToSendStateMessage && blocks < 0 &&
                                            (IsFinished || (stateFound && blockCount > 0 && blockCount%stateMsg.BlockSize == 0)))
                                        {
                                            NeedToSendStateMessage = true;
                                            // Drops the last CmdMsgBytesToRemove bytes (two
                                            // characters each) from the command and appends
                                            // AckMessage: "0102030405" with 2 gives "010203"
                                            // followed by AckMessage.
                                            StateMessage = Command.Substring(0, Command.Length - stateMsg.CmdMsgBytesToRemove*2) + stateMsg.AckMessage;
                                        }
                                    }
                                    else
                                    {
                                      add = false;
                                    }
                                }

                                if (cond.Expression != null && cond.Expression.Length > 0)
                                {
                                    Regex reg = new Regex(GetConditionExpression(cond));

                                    String data2 = data.MessageToString((byte[])msg);

                                    if (reg.IsMatch(data2))
                                    {
                                        // The first condition whose expression matches wins,
                                        // because the break below leaves the condition loop.
                                        lastUsedReceiveCondition = cond;
                                        switch (cond.Type)
                                        {
                                            case ReceiveConditionType.EndOfCount:
                                                // EndOfCount ends the message only when stored plus
                                                // incoming messages reach the required number; for
                                                // example, 2 stored plus 1 new meets 3.
                                                if (cond.NumberRequiredMessages <=
                                                    (recData.MessageCount() + data.MessageCount()))
                                                {
                                                    IsFinished = cond.ExpressionEndsMessages;
                                                }
                                                break;
                                            case ReceiveConditionType.Default:
                                            case ReceiveConditionType.EndOfRegEx:
                                                // IsFinished is assigned, not combined, so a match
                                                // whose ExpressionEndsMessages is false sets it back
                                                // to false.
                                                IsFinished = cond.ExpressionEndsMessages;
                                                break;
                                        }
                                        if (cond.AddEmptyByteAtBegin)
                                        {
                                            ICMessage newMsg = new ICMessage();
                                            // The copy is one byte longer: {0xA1,0xB2} becomes
                                            // {0x00,0xA1,0xB2}.
                                            newMsg.Data = new byte[msg.Length + 1];
                                            newMsg.Data[0] = 0;
                                            Array.Copy((byte[])msg, 0, newMsg.Data, 1, msg.Length);
                                            toReplace.Add(msgCnt, newMsg);
                                        }
                                        break;
                                    }
                                }
                                else if (cond.Type == ReceiveConditionType.EndOfCount &&
                                    cond.NumberRequiredMessages <= (recData.MessageCount() + data.MessageCount()))
                                {
                                    // EndOfCount without an expression finishes by count alone,
                                    // with no matching needed.
                                    IsFinished = cond.ExpressionEndsMessages;
                                }
                            }
                        }

                        // The external check applies only when no expression condition matched.
                        // Its break ends the message loop, so later messages in data are not
                        // examined, though all of them are still added.
                        if (lastUsedReceiveCondition == null && extCondition != null && extCondition.ExternalConditionFinishedCheck())
                        {
                            lastUsedReceiveCondition = extCondition;
                            IsFinished = extCondition.IsFinishedUsingExternalCheck(data);
                            break;
                        }
                        
                        if (receiveConditions.ContainsOfNoneExpressionConditionsOnly())
                        {
                            // A collection with only non-expression conditions finishes on any
                            // received message.
                            IsFinished = true;
                        }

                        if (!add)
                        {
                            break;
                        }

                        msgCnt++;
                    }
                }
                else
                {
                    IsFinished = true;
                }
                if (add)
                {
                    // Applied before storing, so the zero-prefixed copies replace the originals in
                    // data itself.
                    foreach (KeyValuePair<int, ICMessage> pair in toReplace)
                    {
                        data.Messages[pair.Key] = pair.Value;
                    }
                    // Order-changing conditions insert the data at the front of the stored list,
                    // and with several messages a reordered copy is inserted. When the store is
                    // empty, AddDataReceivedAt falls back to appending.
                    if (lastUsedReceiveCondition != null && lastUsedReceiveCondition.ChangeMessageOrder)
                    {
                        IProtocolDataReceived dataToAdd;
                        if (data.MessageCount() > 1)
                        {
                            dataToAdd = data.Clone(true);
                        }
                        else
                        {
                            dataToAdd = data;
                        }
                        recData.AddDataReceivedAt(dataToAdd, 0);
                    }
                    else
                    {
                        recData.AddDataReceived(data);
                    }
                }
                else
                {
                    List<ICMessage> remove = new List<ICMessage>();
                    // blocks is 0 or more here; messages from that index on are removed, so blocks
                    // 0 clears all stored data.
                    for (int i = blocks; i < recData.MessageCount(); i++)
                    {
                        remove.Add(recData.Messages[i]);
                    }
                    foreach (ICMessage rem in remove)
                    {
                        recData.Messages.Remove(rem);
                    }
                }

                // Every reception restarts the full reply timeout; the monitor counts it from its
                // next wait, not from the start of the current one.
                RemainingTime = ReceiveTimeout;                
                // Cleared so that MessageTimerStarted reports false until RemainingTime is read
                // again.
                msgTimerStarted = false;
            } //end lock
        }

        public int RemainingTime
        {
            get
            {
                // Reading the remaining time marks the timer as started; the setter leaves the
                // flag alone.
                msgTimerStarted = true;
                return remainingTime;
            }
            set { remainingTime = value; }
        }

        public bool MessageTimerStarted
        {
            get { return msgTimerStarted; }
        }

        public bool MessageOK
        {
            get { return messageOK; }
            set { messageOK = value; }
        }

        public bool IsFinished
        {
            get { return isFinished; }
            private set { isFinished = value; }
        }

        public bool NeedToSendStateMessage
        {
            get { return needToSendStateMessage; }
            private set { needToSendStateMessage = value; }
        }

        public bool ENQMessage
        {
            get { return messageENQ; }
            set { messageENQ = value; }
        }

        public bool CanReceiveData()
        {
            // No receive expression means no reply is expected.
            if (ReceiveExpression == null || ReceiveExpression.Length == 0)
            {
                return false;
            }
            return true;
        }

        public bool AllowRetry()
        {
            // A TimeoutEndsMessages condition disables retries.
            if (HasTimeoutEndsMessageReceiveCondition())
            {
                return false;
            }
            // retryCount includes the first attempt: with retries 3, AllowRetry holds at counts 1
            // and 2, which allows three sends at most.
            if (retryCount < retries)
            {
                return true;
            }
            return false;
        }

        public void Retry()
        {
            lock (lockRecData)
            {
                if (recData != null)
                {                
                    // Stored messages are dropped so the next attempt starts empty, and the block
                    // count restarts along with them.
                    recData.Clear();
                }
                retryCount++;
                blockCount = 0;
                // The setter is used here, so MessageTimerStarted keeps its value.
                RemainingTime = ReceiveTimeout;
            }
        }

        private int GetRequiredRetries()
        {
            // Counts retries done, not attempts: after two retries retryCount is 3 and this
            // returns 2.
            return retryCount - 1;
        }

        private bool HasTimeoutEndsMessageReceiveCondition()
        {
            // True when the collection returns a TimeoutEndsMessages condition.
            return receiveConditions != null && receiveConditions.GetCondition(ReceiveConditionType.TimeoutEndsMessages) != null;
        }
    }
}
