/*
 * Sends the download and flash requests to intercom servers and turns their answers into return
 * values, covering firmware flashing, online and offline data blocks, download chains, restarts,
 * ASC block transfers and pre-audio card blocks. Most public methods look up a send template, and
 * often a receive template, by their own method name. They fill named parameters and run the
 * request through the inherited ExecuteMessageNoAnswer, ExecuteMessageResult or
 * ExecuteMessageReceiveCond helpers, then read the first received byte array at fixed offsets.
 * Three methods instead reflect into a method of another message group resolved by the interface
 * definition. Failures show up as a sentinel return (false, 0, null or an empty array) and, on
 * most failure paths, in the inherited Error property.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using Lanbevel.Utils.Functions;
using Lanbevel.Common.DataTypes;

using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.InterfaceFilesInterface;

using log4net;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Sealed class that is only instantiated through Create. Because it is not partial,
    /// InterfaceDefinition, MsgLayer, Error and the Execute helpers used below all come from
    /// MessagesBase.
    /// </summary>
    sealed class DownloadMsgs : MessagesBase, IDownloadMsgs
    {
        /// <summary>
        /// Every instance writes to the logger named "Communication". It is used here for the
        /// construction failure in Create and for the address mismatch in OnlineDownload.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger("Communication");

        #region DownloadMsg lock objects

        /// <summary>
        /// Most request methods have their own static lock, so concurrent calls to the same method
        /// run one after another while different methods may run in parallel. PreAudioProgFlash
        /// reuses lockObjectProgFlash, so it and ProgFlash also exclude each other.
        /// </summary>
        private static object lockObjectGetOnlineISsExclS0 = new object();
        private static object lockObjectProgFlash = new object();
        private static object lockObjectProgFlashET706 = new object();
        private static object lockObjectGetGEHDownloadSize = new object();
        private static object lockObjectGetGEHChecksum = new object();
        private static object lockObjectGetInternalDownloadState = new object();
        private static object lockObjectDownloadChain = new object();
        private static object lockObjectOnlineDownload = new object();
        private static object lockObjectOnlineDownloadSkipBlock = new object();
        private static object lockObjectOfflineDownload = new object();
        private static object lockObjectPutISsToDownload = new object();
        private static object lockObjectRestartAllISs = new object();
        private static object lockObjectCheckNewBootProgram = new object();
        private static object lockObjectStartASCDownload = new object();
        private static object lockObjectASCDownload = new object();
        // PreAudio
        private static object lockObjectGetPreAudioCardBlockCount = new object();
        private static object lockObjectPreAudioOnlineDownload = new object();
        private static object lockObjectPreAudioOnlineErase = new object();
        private static object lockObjectPreAudioOnlineStatus = new object();
        private static object lockObjectGetPreAudioPackageChecksum = new object();
        private static object lockObjectPreAudioOnlineUpload = new object();
        private static object lockObjectPreAudioSendFinished = new object();
        private static object lockObjectPreAudioGetValidationCode = new object();
        private static object lockObjectPreAudioGetBlockChecksum = new object();

        #endregion

        #region Singleton

        /// <summary>
        /// Holds the object built by the first successful Create. If construction threw, it stays
        /// null and the next Create tries again.
        /// </summary>
        private static DownloadMsgs instance;

        /// <summary>
        /// Fetches this class's interface definition from the message layer, has the layer check
        /// the message interfaces this group depends on, and then stores a new ObjectConverter on
        /// that definition. The converter can only be set after InterfaceDefinition is assigned,
        /// because it is stored on that object. Any exception thrown here reaches Create, which
        /// logs it.
        /// </summary>
        private DownloadMsgs(IMessageLayerInternals msgLayer, ProtocolLayer.IProtocolLayer protocol)
            : base(msgLayer, protocol)
        {
            this.InterfaceDefinition = msgLayer.GetInterfaceDefinition(this.GetType());
            msgLayer.CheckDependentMessageInterfaces(this.GetDependentMessageInterfaces());
            this.InterfaceDefinition.ObjectConverter = new ObjectConverter();
        }

        /// <summary>
        /// Lazy factory for the single instance. After the first success, later calls return the
        /// same object and ignore their arguments. If the constructor throws, the exception is
        /// logged at Info level and null is returned, so callers must handle a null group.
        /// </summary>
        public static DownloadMsgs Create(IMessageLayerInternals msgLayer, ProtocolLayer.IProtocolLayer protocol)
        {
            if (instance == null)
            {
                try
                {
                    instance = new DownloadMsgs(msgLayer, protocol);
                }
                catch (Exception ex)
                {
                    Logger.Info("Can't initialize MessageGroup " + typeof(DownloadMsgs).Name, ex);
                }
            }
            return instance;
        }

        #endregion // singleton

        #region IDownloadMsgs member

        /// <summary>
        /// GetOnlineISsExclS0
        /// </summary>
        /// <returns></returns>
        public IOnlineIntercomServers GetOnlineISsExclS0()
        {
            lock (lockObjectGetOnlineISsExclS0)
            {
                IMessage sendMsg = null;
                IMessage receiveMsg = null;
                // The current method's name is the lookup key for its send and receive templates,
                // so renaming any of these methods changes which message definition is found. When
                // no definition matches, Error becomes System and the method returns its failure
                // value. The same rule applies to every GetSendMessage, GetSendAndReceiveMessage
                // and GetMethodAndParams call below.
                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodInfo.GetCurrentMethod().Name, out sendMsg, out receiveMsg))
                {
                    Error = CommunicationError.System;
                    return null;
                }

                IOnlineIntercomServers onlineIsList = null;
                // A null result returns null. An answer that holds zero messages returns an empty
                // list rather than null.
                IDataReceived dataReceived = ExecuteMessageReceiveCond(sendMsg, receiveMsg);
                if (dataReceived != null)
                {
                    onlineIsList = new OnlineIntercomServers();
                    foreach (ICMessage msg in dataReceived.Messages)
                    {
                        // Only the first byte of each answer becomes the IS number, and every
                        // listed server is flagged online. For example, answers starting 0x03 and
                        // 0x07 give servers 3 and 7, both online.
                        OnlineIntercomServer onlineIs = new OnlineIntercomServer(new ISNr(((byte[])msg)[0]), true);
                        onlineIsList.Add(onlineIs);
                    }
                }
                return onlineIsList;
            }
        }

        /// <summary>
        /// ProgFlash
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="address"></param>
        /// <param name="tag"></param>
        /// <param name="softwareVersion"></param>
        /// <param name="progFlashType"></param>
        /// <param name="firmwareClass"></param>
        /// <returns></returns>
        public bool ProgFlash(IISNr isNr, IAddress address, byte tag, IVersionInfo softwareVersion, ProgFlashTypes progFlashType, byte firmwareClass)
        {
            lock (lockObjectProgFlash)
            {
                IMessage sendMsg = null;
                sendMsg = InterfaceDefinition.GetSendMessage(MethodInfo.GetCurrentMethod().Name);
                if (sendMsg == null)
                {
                    Error = CommunicationError.System;
                    return false;
                }

                // The flash type is sent as its byte value, with 0 replaced by 145. A type whose
                // value is 0 goes out as PFC 145; any other value, for example 3, goes out
                // unchanged.
                byte ProgFlashControl = (byte)progFlashType;
                if (ProgFlashControl == 0)
                    ProgFlashControl = 145;

                sendMsg.SetParamValue(new MessageParamValueIS("IS", isNr));
                sendMsg.SetParamValue(new MessageParamValueAddress("AA", address));
                sendMsg.SetParamValue(new MessageParamValueByte("PFC", ProgFlashControl));
                sendMsg.SetParamValue(new MessageParamValueByte("TA", tag));
                // The version is sent as the single byte returned by its Encrypt method.
                sendMsg.SetParamValue(new MessageParamValueByte("SV", softwareVersion.Encrypt()));
                sendMsg.SetParamValue(new MessageParamValueByte("FC", firmwareClass));

                // No answer is awaited or parsed, so true only means ExecuteMessageNoAnswer
                // reported the send as successful.
                return ExecuteMessageNoAnswer(sendMsg);
            }
        }

        /// <summary>
        /// ProgFlashET706
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        public bool ProgFlashET706(IISNr isNr, IAddress address)
        {
            lock (lockObjectProgFlashET706)
            {
                IMessage sendMsg = null;
                sendMsg = InterfaceDefinition.GetSendMessage(MethodInfo.GetCurrentMethod().Name);
                if (sendMsg == null)
                {
                    Error = CommunicationError.System;
                    return false;
                }

                // Sends only the IS number and the card address; unlike ProgFlash, there is no
                // control byte, tag, version or firmware class.
                sendMsg.SetParamValue(new MessageParamValueIS("IS", isNr));
                sendMsg.SetParamValue(new MessageParamValueAddress("AA", address));

                return ExecuteMessageNoAnswer(sendMsg);
            }
        }


        public UInt32 GetGEHDownloadSize(IISNr isNr, byte[] stateCheckAddress)
        {
            lock (lockObjectGetGEHDownloadSize)
            {
                MethodInfo callMethodInfo = null;
                object[] parameters = null;
                IMessageGroupInternals invokeMessageGroupInternals = null;
                // The request is carried out by a method of another message group.
                // GetMethodAndParams returns that method's MethodInfo, the object to invoke it on
                // and a parameter array for it.
                if (!InterfaceDefinition.GetMethodAndParams(MsgLayer, MethodInfo.GetCurrentMethod().Name, this.GetType(), out callMethodInfo, out parameters, out invokeMessageGroupInternals))
                {
                    Error = CommunicationError.System;
                    return 0;
                }
                // Parameters are filled by position, so the target method must take the IS number
                // first and the state-check address second.
                parameters[0] = isNr;
                parameters[1] = stateCheckAddress;

                UInt32 downloadSize = 0;
                // Invoke is not wrapped in a try block, so an exception thrown by the target
                // method reaches the caller wrapped in a TargetInvocationException.
                IDataReceived dataReceived = (IDataReceived)callMethodInfo.Invoke(invokeMessageGroupInternals, parameters);
                if (dataReceived != null && dataReceived.MessageCount() > 0)
                {
                    byte[] data = (byte[])dataReceived.Messages[0];
                    // The first four bytes of the first answer are combined by Numbers.ToDWord. An
                    // answer shorter than four bytes leaves the result at 0 without setting Error,
                    // so a returned 0 can come from either case.
                    if (data.Length >= 4)
                    {
                        downloadSize = Numbers.ToDWord(data, 0, true);
                    }
                }
                else
                    Error = ((IMessageGroup)invokeMessageGroupInternals).Error;
                return downloadSize;
            }
        }

        public UInt16 GetGEHChecksum(IISNr isNr)
        {
            lock (lockObjectGetGEHChecksum)
            {
                MethodInfo callMethodInfo = null;
                object[] parameters = null;
                IMessageGroupInternals invokeMessageGroupInternals = null;
                // Uses the same reflected call as GetGEHDownloadSize, with the IS number as the
                // only argument. An answer of at least two bytes gives a 16-bit value from its
                // first two bytes; a shorter one returns 0 without setting Error.
                if (!InterfaceDefinition.GetMethodAndParams(MsgLayer, MethodInfo.GetCurrentMethod().Name, this.GetType(), out callMethodInfo, out parameters, out invokeMessageGroupInternals))
                {
                    Error = CommunicationError.System;
                    return 0;
                }
                parameters[0] = isNr;

                UInt16 checksum = 0;
                IDataReceived dataReceived = (IDataReceived)callMethodInfo.Invoke(invokeMessageGroupInternals, parameters);
                if (dataReceived != null && dataReceived.MessageCount() > 0)
                {
                    byte[] data = (byte[])dataReceived.Messages[0];
                    if(data.Length >= 2)
                    {
                        checksum = Numbers.ToWord(data, 0, true);
                    }
                }
                else
                    Error = ((IMessageGroup)invokeMessageGroupInternals).Error;
                return checksum;
            }
        }

        public IInternalDownloadState GetInternalDownloadState(IISNr isNr)
        {
            lock (lockObjectGetInternalDownloadState)
            {
                IMessage sendMsg = null;
                IMessage receiveMsg = null;
                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodInfo.GetCurrentMethod().Name, out sendMsg, out receiveMsg))
                {
                    Error = CommunicationError.System;
                    return null;
                }

                sendMsg.SetParamValue(new MessageParamValueIS("IS", isNr));
                // The expected answer is given the same IS number as the request before execution.
                receiveMsg.SetParamValue(new MessageParamValueIS("IS", isNr));
                IDataReceived dataReceived = ExecuteMessageResult(sendMsg, receiveMsg);

                // InternalDownloadState.IsObjectPossible must accept the received data before it
                // is parsed. If it doesn't, null is returned and this method sets no Error.
                if (dataReceived != null && InternalDownloadState.IsObjectPossible(dataReceived))
                {
                    return new InternalDownloadState(dataReceived);
                }
                else
                {
                    return null;
                }
            }
        }

        public UInt16 CheckNewBootProgram()
        {
            lock (lockObjectCheckNewBootProgram)
            {
                IMessage sendMsg = null;
                sendMsg = InterfaceDefinition.GetSendMessage(MethodInfo.GetCurrentMethod().Name);
                if (sendMsg == null)
                {
                    Error = CommunicationError.System;
                    return 0;
                }
                // The send result becomes a number: 8 after a successful send, and 0 after a
                // failed send or a missing template.
                if (ExecuteMessageNoAnswer(sendMsg))
                {
                    return 8;
                }
                else
                    return 0;
            }
        }

        public bool DownloadChain(IISNr isNr, IList<IISNr> chainISs)
        {
            lock (lockObjectDownloadChain)
            {
                IMessage sendMsg = null;
                sendMsg = InterfaceDefinition.GetSendMessage(MethodInfo.GetCurrentMethod().Name);
                if (sendMsg == null)
                {
                    Error = CommunicationError.System;
                    return false;
                }

                // Convert IISNR into ISNR String
                StringBuilder strChainIs = new StringBuilder();
        		// Each chained IS is rendered with ToString(true) and the texts are joined without
        		// separators into DATA. An empty list sends an empty string, and a null list
        		// throws in the foreach.
        		foreach (IISNr chainIs in chainISs)
                    strChainIs.Append(chainIs.ToString(true));

                sendMsg.SetParamValue(new MessageParamValueIS("IS", isNr));
                sendMsg.SetParamValue(new MessageParamValueString("DATA", strChainIs.ToString()));

                return ExecuteMessageNoAnswer(sendMsg);
            }
        }

        /// <summary>
        /// OfflineDownload
        /// </summary>
        /// <param name="messageType"></param>
        /// <param name="firstAddress"></param>
        /// <param name="restOfAddress"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool OfflineDownload(byte messageType, IAddress firstAddress, UInt16 restOfAddress, string data)
        {
            lock (lockObjectOfflineDownload)
            {
                IMessage sendMsg = null;
                sendMsg = InterfaceDefinition.GetSendMessage(MethodInfo.GetCurrentMethod().Name);
                if (sendMsg == null)
                {
                    Error = CommunicationError.System;
                    return false;
                }

                // No IS number is sent. Only firstAddress.Number goes into FA, and the rest of the
                // address goes into the 16-bit ROA word; no answer is awaited.
                sendMsg.SetParamValue(new MessageParamValueByte("MT", messageType));
                sendMsg.SetParamValue(new MessageParamValueByte("FA", firstAddress.Number));
                sendMsg.SetParamValue(new MessageParamValueWord("ROA", restOfAddress));
                sendMsg.SetParamValue(new MessageParamValueString("DATA", data));
                return ExecuteMessageNoAnswer(sendMsg);
            }
        }

        /// <summary>
        /// OnlineDownload
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="messageType"></param>
        /// <param name="firstAddress"></param>
        /// <param name="restOfAddress"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool OnlineDownload(IISNr isNr, byte messageType, IAddress firstAddress, UInt16 restOfAddress, string data)
        {
            lock (lockObjectOnlineDownload)
            {
                IMessage sendMsg = null;
                IMessage receiveMsg = null;
                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodInfo.GetCurrentMethod().Name, out sendMsg, out receiveMsg))
                {
                    Error = CommunicationError.System;
                    return false;
                }

                sendMsg.SetParamValue(new MessageParamValueIS("IS", isNr));
                sendMsg.SetParamValue(new MessageParamValueByte("MT", messageType));
                sendMsg.SetParamValue(new MessageParamValueByte("FA", firstAddress.Number));
                sendMsg.SetParamValue(new MessageParamValueWord("ROA", restOfAddress));
                sendMsg.SetParamValue(new MessageParamValueString("DATA", data));

                // The answer must report the next address: ROA plus half the DATA length, computed
                // in int and cut to 16 bits. For example, ROA 0x0100 with 64 characters gives
                // 0x0100 + 32 = 0x0120, and ROA 0xFFF0 with 64 characters gives 0x10010, which
                // wraps to 0x0010. An odd length rounds down, so 65 characters also add 32.
                UInt16 calcNextAddress = (UInt16)(restOfAddress + data.Length / 2);

                // The computed address is also set as AA on the receive template before execution.
                receiveMsg.SetParamValue(new MessageParamValueWord("AA", calcNextAddress));

                IDataReceived dataReceived = ExecuteMessageResult(sendMsg, receiveMsg);

                // Success needs a first answer whose word read by Numbers.ToWord at offset 0
                // equals the computed address. A missing answer and a mismatched address both log
                // the expected value and set Error to NoResponse.
                if (dataReceived != null && dataReceived.MessageCount() > 0 && Numbers.ToWord((byte[])dataReceived.Messages[0], 0) == calcNextAddress)
                {
                    return true;
                }
                else
                {
                    Logger.Debug("ERROR : CalcNextAddress = " + calcNextAddress);
                    Error = CommunicationError.NoResponse;
                    return false;
                }
            }
        }

        public bool OnlineDownloadSkipBlock(IISNr isNr, IAddress firstAddress, UInt16 restOfAddress, UInt32 skipBlockSize)
        {
            lock (lockObjectOnlineDownloadSkipBlock)
            {
                IMessage sendMsg = null;
                IMessage receiveMsg = null;
                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodInfo.GetCurrentMethod().Name, out sendMsg, out receiveMsg))
                {
                    Error = CommunicationError.System;
                    return false;
                }

                sendMsg.SetParamValue(new MessageParamValueIS("IS", isNr));
                sendMsg.SetParamValue(new MessageParamValueByte("FA", firstAddress.Number));
                sendMsg.SetParamValue(new MessageParamValueWord("ROA", restOfAddress));
                sendMsg.SetParamValue(new MessageParamValueDWord("SBS", skipBlockSize));

                // ROA plus the skip size is computed in 32-bit unsigned arithmetic and then cut to
                // its low 16 bits. For example, ROA 0x1000 with SBS 0x0200 expects 0x1200, but
                // with SBS 0x20000 the sum 0x21000 becomes 0x1000.
                UInt16 calcNextAddress = (UInt16)(restOfAddress + skipBlockSize);

                receiveMsg.SetParamValue(new MessageParamValueWord("AA", calcNextAddress));

                IDataReceived dataReceived = ExecuteMessageResult(sendMsg, receiveMsg);

                // The same address check as OnlineDownload, except that a mismatch sets NoResponse
                // without a log line.
                if (dataReceived != null && dataReceived.MessageCount() > 0 && Numbers.ToWord((byte[])dataReceived.Messages[0], 0) == calcNextAddress)
                {
                    return true;
                }
                else
                {
                    Error = CommunicationError.NoResponse;
                    return false;
                }
            }
        }

        /// <summary>
        /// PutISsToDownload
        /// </summary>
        /// <param name="revision"></param>
        /// <returns></returns>
        public UInt16 PutISsToDownload(UInt16 revision)
        {
            lock (lockObjectPutISsToDownload)
            {
                IMessage sendMsg = null;
                sendMsg = InterfaceDefinition.GetSendMessage(MethodInfo.GetCurrentMethod().Name);
                if (sendMsg == null)
                {
                    Error = CommunicationError.System;
                    return 0;
                }

                // REV carries the caller's revision word. The method returns 4 after a successful
                // send, and 0 after a failed send or a missing template.
                sendMsg.SetParamValue(new MessageParamValueWord("REV", revision));
                if (ExecuteMessageNoAnswer(sendMsg))
                {
                    return 4;
                }
                else
                    return 0;
            }
        }

        public UInt16 RestartAllISs(IOnlineIntercomServers onlineISs)
        {
            lock (lockObjectRestartAllISs)
            {
                IMessage sendMsg = null;
                sendMsg = InterfaceDefinition.GetSendMessage(MethodInfo.GetCurrentMethod().Name);
                if (sendMsg == null)
                {
                    Error = CommunicationError.System;
                    return 0;
                }
                UInt16 waitForReConnectInS = 0;		// 0: no (re-connect) waiting

                // The restart is sent first, and a reconnect wait is computed only if the send
                // succeeds. A failed send therefore returns 0.
                if (ExecuteMessageNoAnswer(sendMsg))
                {
                    UInt16 countOfOnlineIs = 0;
                    // Only servers flagged IsOnline are counted; a null collection counts as none
                    // and returns 0.
                    if (onlineISs != null)
                    {
                        foreach (IOnlineIntercomServer onlineIS in onlineISs)
                            if (onlineIS.IsOnline)
                                countOfOnlineIs++;
                    }
                    if (countOfOnlineIs > 0)
                    {
                        // The wait is two seconds per online server, capped at 100. Three online
                        // servers give 6, while 60 servers give 120, which is cut to 100.
                        waitForReConnectInS = (UInt16)(countOfOnlineIs * 2);
                        if (waitForReConnectInS > 100)
                            waitForReConnectInS = 100;    //MAX 100 Sek.
                    }
                    return waitForReConnectInS;
                }
                else
                    return waitForReConnectInS;
            }
        }

        public bool StartASCDownload(IISNr isNr, IAddress address, byte receiveExprCheck)
        {
            lock (lockObjectStartASCDownload)
            {
                IMessage sendMsg = null;
                IMessage receiveMsg = null;
                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodInfo.GetCurrentMethod().Name, out sendMsg, out receiveMsg))
                {
                    Error = CommunicationError.System;
                    return false;
                }

                sendMsg.SetParamValue(new MessageParamValueIS("IS", isNr));
                sendMsg.SetParamValue(new MessageParamValueAddress("AA", address));

                // The expected answer carries the IS number, the address and RC, which is the
                // check byte rendered as text by Conversions.ByteToHexString.
                receiveMsg.SetParamValue(new MessageParamValueIS("IS", isNr));
                receiveMsg.SetParamValue(new MessageParamValueAddress("AA", address));
                receiveMsg.SetParamValue(new MessageParamValueString("RC", Conversions.ByteToHexString(receiveExprCheck)));

                IDataReceived dataReceived = ExecuteMessageReceiveCond(sendMsg, receiveMsg);

                if (dataReceived != null && dataReceived.MessageCount() > 0)
                {
                    byte[] data = (byte[])dataReceived.Messages[0];
                    // The first answer is read at fixed positions, so it must have at least four
                    // bytes. The word read by Numbers.ToWord at offset 2 must not be 0x4001, and
                    // the byte at index 3 must equal receiveExprCheck. Either failure sets
                    // BadResponse, and no answer at all sets NoResponse.
                    if (Numbers.ToWord(data, 2) == 0x4001)
                    {
                        Error = CommunicationError.BadResponse;
                        return false;
                    }
                    if (data[3] != receiveExprCheck)
                    {
                        Error = CommunicationError.BadResponse;
                        return false;
                    }
                    return true;
                }
                else
                {
                    Error = CommunicationError.NoResponse;
                    return false;
                }
            }
        }

        public bool ASCDownload(IISNr isNr, IAddress address, bool lastMessage, byte receiveExprCheck, byte counter, string data)
        {
            lock (lockObjectASCDownload)
            {
                IMessage sendMsg = null;
                IMessage receiveMsg = null;
                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodInfo.GetCurrentMethod().Name, out sendMsg, out receiveMsg))
                {
                    Error = CommunicationError.System;
                    return false;
                }

                sendMsg.SetParamValue(new MessageParamValueIS("IS", isNr));
                sendMsg.SetParamValue(new MessageParamValueAddress("AA", address));
                sendMsg.SetParamValue(new MessageParamValueByte("CN", counter));
                sendMsg.SetParamValue(new MessageParamValueString("DATA", data));

                receiveMsg.SetParamValue(new MessageParamValueIS("IS", isNr));
                receiveMsg.SetParamValue(new MessageParamValueAddress("AA", address));
                // For the last block, RC on the receive template is the fixed text ".." instead of
                // the check byte's hex text, and the answer checks below change to match.
                if (!lastMessage)
                    receiveMsg.SetParamValue(new MessageParamValueString("RC", Conversions.ByteToHexString(receiveExprCheck)));
                else
                    receiveMsg.SetParamValue(new MessageParamValueString("RC", ".."));

                IDataReceived dataReceived = ExecuteMessageReceiveCond(sendMsg, receiveMsg);

                if (dataReceived != null && dataReceived.MessageCount() > 0)
                {
                    byte[] recvData = (byte[])dataReceived.Messages[0];
                    // Status is the word at offset 2 of the first answer. For a non-last block,
                    // status must not be 0x4001 and byte 3 must equal receiveExprCheck. For the
                    // last block, status must be exactly 0x4001 and byte 3 is not compared. Any
                    // failed check sets BadResponse.
                    UInt16 status = Numbers.ToWord(recvData, 2);                                                                          
                    if (!lastMessage && status == 0x4001)
                    {
                        Error = CommunicationError.BadResponse;
                        return false;
                    }
                    if (lastMessage && status != 0x4001)
                    {
                        Error = CommunicationError.BadResponse;
                        return false;
                    }
                    if (!lastMessage && recvData[3] != receiveExprCheck)
                    {
                        Error = CommunicationError.BadResponse;
                        return false;
                    }                        
                    return true;
                }
                else
                {
                    Error = CommunicationError.NoResponse;
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns the count of pre-audio card blocks (bm-boot-status)
        /// </summary>
        /// <param name="isNr"></param>
        /// <returns>count of pre-audio card blocks</returns>
        public IPreAudioCardBlocks GetPreAudioCardBlockCount(IISNr isNr)
        {
            lock (lockObjectGetPreAudioCardBlockCount)
            {
                MethodInfo callMethodInfo = null;
                object[] parameters = null;
                IMessageGroupInternals invokeMessageGroupInternals = null;
                // Uses the same reflected call as GetGEHDownloadSize, with the IS number as the
                // only argument. Any non-empty answer is handed whole to PreAudioCardBlocks
                // together with the IS number; otherwise the invoked group's Error is copied and
                // null is returned.
                if (!InterfaceDefinition.GetMethodAndParams(MsgLayer, MethodInfo.GetCurrentMethod().Name, this.GetType(), out callMethodInfo, out parameters, out invokeMessageGroupInternals))
                {
                    Error = CommunicationError.System;
                    return null;
                }
                parameters[0] = isNr;

                IPreAudioCardBlocks preAudioCardBlocks = null;
                IDataReceived dataReceived = (IDataReceived)callMethodInfo.Invoke(invokeMessageGroupInternals, parameters);
                if (dataReceived != null && dataReceived.MessageCount() > 0)
                {
                    preAudioCardBlocks = new PreAudioCardBlocks(isNr, dataReceived);
                }
                else
                {
                    Error = ((IMessageGroup)invokeMessageGroupInternals).Error;
                }
                return preAudioCardBlocks;
            }
        }

        /// <summary>
        /// Sends a pre-audio file to the specified is and address
        /// </summary>
        /// <param name="isNr">Target IS</param>
        /// <param name="address">Target pre-audio card address</param>
        /// <param name="subType">Block subtype</param>
        /// <param name="blockNumber">The block number</param>
        /// <param name="dataAddress">Data start address</param>
        /// <param name="data">The data to be sent</param>
        /// <returns>True if sending was successful</returns>
        public bool PreAudioOnlineSingleDownload(IISNr isNr, IAddress address, byte subType, byte blockNumber, byte[] dataAddress, string data)
        {
            lock (lockObjectPreAudioOnlineDownload)
            {
                IMessage sendMsg = null;
                // Sends IS, card address, subtype, block number, the raw memory address bytes MA
                // and the DATA string without waiting for an answer. This method has its own lock,
                // separate from the erase, status and upload requests.
                if ((sendMsg = InterfaceDefinition.GetSendMessage(MethodInfo.GetCurrentMethod().Name)) == null)
                {
                    Error = CommunicationError.System;
                    return false;
                }

                sendMsg.SetParamValue(new MessageParamValueIS("IS", isNr));
                sendMsg.SetParamValue(new MessageParamValueAddress("AA", address));
                sendMsg.SetParamValue(new MessageParamValueByte("SUBT", subType));
                sendMsg.SetParamValue(new MessageParamValueByte("BN", blockNumber));
                sendMsg.SetParamValue(new MessageParamValueByteArray("MA", dataAddress));
                sendMsg.SetParamValue(new MessageParamValueString("DATA", data));
                return ExecuteMessageNoAnswer(sendMsg);
            }
        }

        public bool PreAudioOnlineErase(IISNr isNr, IAddress address, byte subType, byte blockNumber)
        {
            lock (lockObjectPreAudioOnlineErase)
            {
                IMessage sendMsg = null;
                IMessage receiveMsg = null;
                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodInfo.GetCurrentMethod().Name, out sendMsg, out receiveMsg))
                {
                    Error = CommunicationError.System;
                    return false;
                }

                sendMsg.SetParamValue(new MessageParamValueIS("IS", isNr));
                sendMsg.SetParamValue(new MessageParamValueAddress("AA", address));
                sendMsg.SetParamValue(new MessageParamValueByte("SUBT", subType));
                sendMsg.SetParamValue(new MessageParamValueByte("BN", blockNumber));

                // Every request field is also set on the receive template, so the awaited answer
                // carries the same IS number, address, subtype and block number.
                receiveMsg.SetParamValue(new MessageParamValueIS("IS", isNr));
                receiveMsg.SetParamValue(new MessageParamValueAddress("AA", address));
                receiveMsg.SetParamValue(new MessageParamValueByte("SUBT", subType));
                receiveMsg.SetParamValue(new MessageParamValueByte("BN", blockNumber));

                IDataReceived dataReceived = ExecuteMessageReceiveCond(sendMsg, receiveMsg);
                // Any answer counts as success and its content is not checked. No answer sets
                // BadResponse rather than NoResponse.
                if (dataReceived != null && dataReceived.MessageCount() > 0)
                {
                    byte[] data = (byte[])dataReceived.Messages[0];
                    return true;
                }
                else
                {
                    Error = CommunicationError.BadResponse;
                    return false;
                }
            }
        }

        public byte[] PreAudioOnlineStatus(IISNr isNr, IAddress address)
        {
            lock (lockObjectPreAudioOnlineStatus)
            {
                IMessage sendMsg = null;
                IMessage receiveMsg = null;
                // The subtype is fixed at 0x11 for both the request and the expected answer;
                // callers cannot choose another one.
                byte subType = 0x11;
                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodInfo.GetCurrentMethod().Name, out sendMsg, out receiveMsg))
                {
                    Error = CommunicationError.System;
                    return new byte[0];
                }

                sendMsg.SetParamValue(new MessageParamValueIS("IS", isNr));
                sendMsg.SetParamValue(new MessageParamValueAddress("AA", address));
                sendMsg.SetParamValue(new MessageParamValueByte("SUBT", subType));
                
                receiveMsg.SetParamValue(new MessageParamValueIS("IS", isNr));
                receiveMsg.SetParamValue(new MessageParamValueAddress("AA", address));
                receiveMsg.SetParamValue(new MessageParamValueByte("SUBT", subType));

                IDataReceived dataReceived = ExecuteMessageResult(sendMsg, receiveMsg);
                // Returns the first answer's raw bytes. On any failure it returns an empty array,
                // never null, so callers should test Length.
                if (dataReceived != null && dataReceived.MessageCount() > 0)
                {
                    return (byte[])dataReceived.Messages[0];
                }
                else
                {
                    Error = CommunicationError.BadResponse;
                    return new byte[0];
                }
            }
        }

        public bool PreAudioSendFinished(IISNr isNr, IAddress address, byte subType)
        {
            lock (lockObjectPreAudioSendFinished)
            {
                IMessage sendMsg = null;
                byte btNormalReset = 0x01;  // the purpose of 01h (normal reset) or 02h (hard reset).
                if ((sendMsg = InterfaceDefinition.GetSendMessage(MethodInfo.GetCurrentMethod().Name)) == null)
                {
                    Error = CommunicationError.System;
                    return false;
                }

                sendMsg.SetParamValue(new MessageParamValueIS("IS", isNr));
                sendMsg.SetParamValue(new MessageParamValueAddress("AA", address));
                sendMsg.SetParamValue(new MessageParamValueByte("SUBT", subType));
                // BT is always sent as 0x01; no parameter selects another value.
                sendMsg.SetParamValue(new MessageParamValueByte("BT", btNormalReset));
                return ExecuteMessageNoAnswer(sendMsg);

            }
        }

        public byte[] PreAudioOnlineUpload(IISNr isNr, IAddress address, byte blockNumber, byte[] dataAddress, byte length)
        {
            lock (lockObjectPreAudioOnlineUpload)
            {
                IMessage sendMsg = null;
                IMessage receiveMsg = null;
                // The subtype is fixed at 0x20. LEN is a single byte, so the requested length
                // ranges from 0 to 255.
                byte subType = 0x20;
                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodInfo.GetCurrentMethod().Name, out sendMsg, out receiveMsg))
                {
                    Error = CommunicationError.System;
                    return new byte[0];
                }

                sendMsg.SetParamValue(new MessageParamValueIS("IS", isNr));
                sendMsg.SetParamValue(new MessageParamValueAddress("AA", address));
                sendMsg.SetParamValue(new MessageParamValueByte("SUBT", subType));
                sendMsg.SetParamValue(new MessageParamValueByte("BN", blockNumber));
                sendMsg.SetParamValue(new MessageParamValueByteArray("MA", dataAddress));
                sendMsg.SetParamValue(new MessageParamValueByte("LEN", length));

                // The receive template gets only the IS number, address and subtype, not the block
                // number, memory address or length.
                receiveMsg.SetParamValue(new MessageParamValueIS("IS", isNr));
                receiveMsg.SetParamValue(new MessageParamValueAddress("AA", address));
                receiveMsg.SetParamValue(new MessageParamValueByte("SUBT", subType));

                IDataReceived dataReceived = ExecuteMessageResult(sendMsg, receiveMsg);
                if (dataReceived != null && dataReceived.MessageCount() > 0)
                {
                    return (byte[])dataReceived.Messages[0];
                }
                else
                {
                    Error = CommunicationError.BadResponse;
                    return new byte[0];
                }
            }
        }

        public List<UInt32> GetPreAudioPackageChecksumsFromIS(IISNr isNr)
        {
            lock (lockObjectGetPreAudioPackageChecksum)
            {
                IMessage sendMsg = null;
                IMessage receiveMsg = null;
                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodInfo.GetCurrentMethod().Name, out sendMsg, out receiveMsg))
                {
                    Error = CommunicationError.System;
                    return null;
                }
                sendMsg.SetParamValue(new MessageParamValueIS("IS", isNr));
                receiveMsg.SetParamValue(new MessageParamValueIS("IS", isNr));

                IDataReceived dataReceived = ExecuteMessageReceiveCond(sendMsg, receiveMsg);
                if (dataReceived != null && dataReceived.MessageCount() > 0)
                {
                    byte[] recvData = (byte[])dataReceived.Messages[0];
                    // Only an answer of exactly 64 bytes is accepted. It is split into sixteen
                    // 32-bit values at offsets 0, 4, ..., 60 by Numbers.ToDWord with a length of
                    // 4. Any other length, or no answer, returns null without setting Error.
                    if (recvData.Length == 64)
                    {
                        List<UInt32> recvValues = new List<uint>();
                        for (int i = 0; i < recvData.Length; i += 4)
                        {
                            recvValues.Add(Numbers.ToDWord(recvData, i, false, 4));
                        }
                        return recvValues;
                    }
                }
            }
            // This return lies outside the lock and is reached on every path except a missing
            // template and a 64-byte answer.
            return null;
        }

        /// <summary>
        /// Sends a "ProgramFlash" command to the specified IS (address) to restart from block download.
        /// Via Tag the Basic or Ext software is defined.
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="cardAddress"></param>
        /// <param name="tag"></param>
        /// <param name="startAddress"></param>
        /// <returns></returns>
        public bool PreAudioProgFlash(IISNr isNr, IAddress cardAddress, byte tag, byte[] startAddress)
        {
            // Takes the ProgFlash lock, so this request and ProgFlash never run at the same time.
            lock (lockObjectProgFlash)
            {
                IMessage sendMsg = null;
                sendMsg = InterfaceDefinition.GetSendMessage(MethodInfo.GetCurrentMethod().Name);
                if (sendMsg == null)
                {
                    Error = CommunicationError.System;
                    return false;
                }

                byte progFlashType = 0x93;  // Restart Block Download.

                sendMsg.SetParamValue(new MessageParamValueIS("IS", isNr));
                sendMsg.SetParamValue(new MessageParamValueAddress("AA", cardAddress));
                // The fixed control byte goes into the MT field here, not into the PFC field that
                // ProgFlash fills.
                sendMsg.SetParamValue(new MessageParamValueByte("MT", progFlashType));
                sendMsg.SetParamValue(new MessageParamValueByte("TA", tag));
                sendMsg.SetParamValue(new MessageParamValueByteArray("MA", startAddress));

                return ExecuteMessageNoAnswer(sendMsg);
            }
        }

        /// <summary>
        /// Returns the validation code.
        /// The packet checksum information is not checked. 
        /// If no react on this query, a periodically query is necessary to wait until this checksum is available.
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="address"></param>
        /// <param name="blockNumber"></param>
        /// <returns>Validation code = no errors</returns>
        public UInt32 PreAudioGetValidationCode(IISNr isNr, IAddress address, byte blockNumber)
        {
            lock (lockObjectPreAudioGetValidationCode)
            {
                // 0xFFFFFFFF is returned when no four-byte answer arrives, without setting Error.
                // A missing template instead returns 0 with Error set to System, so the two
                // failures give different values.
                UInt32 invalidResult = 0xFFFFFFFF;
                IMessage sendMsg = null;
                IMessage receiveMsg = null;
                // A fixed reference address parsed from hex text is sent as MA and also set on the
                // receive template, together with the IS number, address and block number.
                byte[] ReferenceAddress = Conversions.HexStringToBytes("0000D8");
                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodInfo.GetCurrentMethod().Name, out sendMsg, out receiveMsg))
                {
                    Error = CommunicationError.System;
                    return 0;
                }

                sendMsg.SetParamValue(new MessageParamValueIS("IS", isNr));
                sendMsg.SetParamValue(new MessageParamValueAddress("AA", address));
                sendMsg.SetParamValue(new MessageParamValueByte("BN", blockNumber));
                sendMsg.SetParamValue(new MessageParamValueByteArray("MA", ReferenceAddress));

                receiveMsg.SetParamValue(new MessageParamValueIS("IS", isNr));
                receiveMsg.SetParamValue(new MessageParamValueAddress("AA", address));
                receiveMsg.SetParamValue(new MessageParamValueByte("BN", blockNumber));
                receiveMsg.SetParamValue(new MessageParamValueByteArray("MA", ReferenceAddress));

                IDataReceived dataReceived = ExecuteMessageReceiveCond(sendMsg, receiveMsg);
                if (dataReceived != null && dataReceived.MessageCount() > 0)
                {
                    byte[] data = (byte[])dataReceived.Messages[0];
                    // Only an answer of exactly four bytes is read as the code, through
                    // Numbers.ToDWord at offset 0. Shorter or longer answers fall through to
                    // 0xFFFFFFFF.
                    if (data.Length == 4)
                    {
                        return Numbers.ToDWord(data, 0);
                    }
                }
                return invalidResult;
            }
        }

        public bool PreAudioGetBlockChecksum(IISNr isNr, IAddress address, byte blockNumber, out UInt32 checksum)
        {
            lock (lockObjectPreAudioGetBlockChecksum)
            {
                // checksum is set to 0 first, so the out parameter is assigned on every path as C#
                // requires and reads 0 after any false return.
                checksum = 0;
                IMessage sendMsg = null;
                IMessage receiveMsg = null;
                // Uses the same pattern as PreAudioGetValidationCode: a fixed reference address is
                // set as MA on both the request and the receive template.
                byte[] ReferenceAddress = Conversions.HexStringToBytes("000000");
                if (!InterfaceDefinition.GetSendAndReceiveMessage(MethodInfo.GetCurrentMethod().Name, out sendMsg, out receiveMsg))
                {
                    Error = CommunicationError.System;
                    return false;
                }

                sendMsg.SetParamValue(new MessageParamValueIS("IS", isNr));
                sendMsg.SetParamValue(new MessageParamValueAddress("AA", address));
                sendMsg.SetParamValue(new MessageParamValueByte("BN", blockNumber));
                sendMsg.SetParamValue(new MessageParamValueByteArray("MA", ReferenceAddress));

                receiveMsg.SetParamValue(new MessageParamValueIS("IS", isNr));
                receiveMsg.SetParamValue(new MessageParamValueAddress("AA", address));
                receiveMsg.SetParamValue(new MessageParamValueByte("BN", blockNumber));
                receiveMsg.SetParamValue(new MessageParamValueByteArray("MA", ReferenceAddress));

                IDataReceived dataReceived = ExecuteMessageReceiveCond(sendMsg, receiveMsg);
                if (dataReceived != null && dataReceived.MessageCount() > 0)
                {
                    byte[] data = (byte[])dataReceived.Messages[0];
                    // Returns true only for an answer of exactly four bytes. No answer, or another
                    // length, returns false with checksum 0 and without setting Error.
                    if (data.Length == 4)
                    {
                        checksum = Numbers.ToDWord(data, 0);
                        return true;
                    }
                }
                return false;
            }
        }

        #endregion // IDownloadMsgs member
    }
}
