/*
 * Handles the access-control messages for card readers and intercom servers. It reads and writes
 * access codes and UIDs, reader mode, LEDs, configuration data, door openers and subscriber lists.
 * Each public operation takes its own static lock and looks up a handler by method name in the
 * interface definition. It fills fixed slots of the returned parameter array, invokes the handler
 * on an IMessageGroupInternals through reflection, then turns the reply bytes into domain objects
 * or copies that group's Error. Incoming messages reach msgLayer_OnReceiveMsg, which maps message
 * IDs to handlers such as TagReadEvent and SetAccessCodesStateMsg. SetAccessCodes shares
 * waitForStateMessage, stateMessage and setAccessCodesCallNr with the state-message handler to run
 * a block-by-block handshake, and GetUIDs shares activeMethod and accessCodeGetUIDs with a
 * receive-condition callback so partial replies raise UID events while the call is still pending.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using log4net;

using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.InterfaceFilesInterface;
using Lanbevel.Communication.ProtocolLayer;
using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;
using Lanbevel.Utils.Functions;


namespace Lanbevel.Communication.MessageLayer
{
	/// <summary>
	/// The constructor is private, so the object is obtained only through Create, which keeps one
	/// shared instance.
	/// </summary>
	sealed class AccessMsgs : MessagesBase, IAccessMsgs, IMessageGroup
	{
		/// <summary>
		/// ILog for Logging
		/// </summary>
		private static readonly ILog Logger = LogManager.GetLogger("Communication");

		/// <summary>
		/// The shared instance stays null if construction threw, so the next Create call tries
		/// again.
		/// </summary>
		static AccessMsgs instance;

		/// <summary>
		/// A 4-byte entry in a GetAccessSubscribers reply counts as a subscriber only when it
		/// starts with this byte.
		/// </summary>
		const byte ACCESSCONTROL = 0xA4;
		/// <summary>
		/// There is one lock per operation, so calls to the same operation are serialized while
		/// different operations may overlap. The private helpers AccessCodeData, SetConfigDataIS
		/// and SetConfigDataDevice take no lock and run under their caller's lock.
		/// </summary>
		static object lockObjectGetUIDs = new object();
		static object lockObjectGetReaderMode = new object();
		static object lockObjectGetACs = new object();
		static object lockObjectSetReaderMode = new object();
		static object lockObjectClearUIDs = new object();
		static object lockObjectSetACs = new object();
		static object lockObjectSetUID = new object();
		static object lockObjectSetLED = new object();
		static object lockObjectSetCfg = new object();
		static object lockObjectGetCfg = new object();
		static object lockObjectGetDoorOpener = new object();
		static object lockObjectGetISAccessCodes = new object();
		static object lockObjectSetOldISAccessCodesMultiOutputs = new object();
		static object lockObjectSetOldISAccessCodesOneOutput = new object();
		static object lockObjectSetNewISAccessCodes = new object();
		static object lockObjectRemoveOldISAccessCodesOneOutput = new object();
		static object lockObjectRemoveNewISAccessCodes = new object();
		static object lockObjectGetAccessSubscr = new object();
		static object lockObject = new object();


		#region Events

		/// <summary>
		/// Raised from TagReadEvent each time a complete tag ID has been assembled from an incoming
		/// message.
		/// </summary>
		public event TagReadEventHandler OnTagRead;
		/// <summary>
		/// Raised only by GetAccessCodes when raiseEvents is true, that is from the
		/// receive-condition callback during a pending GetUIDs call.
		/// </summary>
		public event UIDReceivedEventHandler OnUIDReceived;
		public event UIDsToReceiveEventHandler OnUIDsToReceive;
		/// <summary>
		/// SetAccessCodes raises this once per code it sends, passing the 1-based position of that
		/// code.
		/// </summary>
		public event UIDSentEventHandler OnUIDSent;
		/// <summary>
		/// SetAccessCodes subscribes to this only while its handshake runs; SetAccessCodesStateMsg
		/// raises it.
		/// </summary>
		internal event AccessCodesStateMessageEventHandler OnAccessCodesStateMessage;

		#endregion Events


		#region Constructor
		/// <summary>
		/// The handler registered here reads InterfaceDefinition, so the definition and its
		/// ObjectConverter are set up before the subscription is added.
		/// </summary>
		private AccessMsgs(IMessageLayerInternals msgLayer, IProtocolLayer protocol) : 
			base(msgLayer, protocol, true)
		{
			this.InterfaceDefinition = msgLayer.GetInterfaceDefinition(this.GetType());
			msgLayer.CheckDependentMessageInterfaces(this.GetDependentMessageInterfaces());

			this.InterfaceDefinition.ObjectConverter = new ObjectConverter();

			this.MsgLayer.OnReceiveMsg += new ReceiveMsgEventHandler(msgLayer_OnReceiveMsg);
		}
		#endregion Constructor

		/// <summary>
		/// There is no lock here. An exception from the constructor is logged at Info level, and
		/// null is returned while the instance is still null.
		/// </summary>
		public static AccessMsgs Create(IMessageLayerInternals msgLayer, IProtocolLayer protocol)
		{
			if (instance == null)
			{
				try
				{
					instance = new AccessMsgs(msgLayer, protocol);
				}
				catch (Exception e)
				{
					Logger.Info("Can't initialize MessageGroup " + typeof(AccessMsgs).Name, e);
				}
			}
			return instance;
		}


		/// <summary>
		/// The base class's DataReceiveEvent runs first when the state is NotChecked. If it marks
		/// the data CheckedNotMy, the state is reset and processing stops. Otherwise each contained
		/// message's ID is looked up as an event message; unknown IDs are skipped. A known ID's
		/// handler is invoked with (message definition, clone holding only that message), which is
		/// the signature of TagReadEvent and SetAccessCodesStateMsg.
		/// </summary>
		private void msgLayer_OnReceiveMsg(IDataReceived receive)
		{
			if (this.EventState == EventState.NotChecked)
			{
				DataReceiveEvent(receive);
			}

			if (this.EventState == EventState.CheckedNotMy)
			{
				this.EventState = EventState.NotChecked;
				return;
			}

			// The state is reset before dispatching so the next incoming data is evaluated again
			// by DataReceiveEvent.
			this.EventState = EventState.NotChecked;

			MethodInfo methodInfo = null;
			object[] parameters = null;
			foreach (ICMessage receivedMessage in receive.Messages)
			{
				string messageID = receive.MessageToString(receivedMessage);
				IMessage msg = this.InterfaceDefinition.GetEventMessage(messageID);

				if (msg == null)
				{
					continue;
				}

				methodInfo = null;
				parameters = null;
				if (this.InterfaceDefinition.GetMethodAndParams(this.MsgLayer, msg.Name, this.GetType(), out methodInfo, out parameters))
				{
					// The parameter array from GetMethodAndParams is replaced because event
					// handlers take exactly the message definition and the received data.
					parameters = new object[2];
					parameters[0] = msg;
					parameters[1] = receive.Clone(receivedMessage);

					methodInfo.Invoke(this, parameters);
				}
			}
		}


		/// <summary>
		/// This callback is attached to the cloned receive condition in GetUIDs. activeMethod is
		/// non-null only while that call is in flight, so data arriving at other times is ignored.
		/// Partial replies are parsed with events on and no collection, so UIDs are reported as
		/// they arrive.
		/// </summary>
		private void ReceiveCondition_OnDataReceived(IDataReceived data)
		{
			if (this.activeMethod == null)
			{
				return;
			}
			IDataReceived receivedData = data;
			// receivedData is the same object as data, so removing the header bytes also changes
			// the object the receive condition passed in.
			receivedData.RemoveHeaderBytesFromMessages(this.activeMethod.HeaderBytesToRemove);

			string nameActiveMethod = this.activeMethod.Name;

			// Both public GetUIDs overloads pass "GetUIDs" as the method name, so this matches any
			// GetUIDs call.
			if (nameActiveMethod == "GetUIDs")
			{
				GetAccessCodes(receivedData, null, true);
			}

		}

		/// <summary>
		/// The event is copied to a local because SetAccessCodes sets the field to null when it
		/// finishes. Empty data is ignored. With a state message configured, the wait is released
		/// only when callNr equals the reader being written and the first message equals
		/// AckMessage; data for another reader is only logged. Without a state message, any
		/// non-empty message releases the wait.
		/// </summary>
		private void AccessMsgs_OnAccessCodesStateMessage(CallNr callNr, IDataReceived dataRec)
		{
			ManualResetEvent wFSM = this.waitForStateMessage;
			if (wFSM == null)
				return;

			if ((dataRec == null) ||
				(dataRec.MessageCount() <= 0) )
				return;

			if (this.stateMessage != null)
			{
				if (callNr.CompareTo(this.setAccessCodesCallNr) == 0)
				{
					if (this.stateMessage.AckMessage == dataRec.MessageToString(dataRec.Messages[0]))
					{
						wFSM.Set();
					}
				}
				else
				{
					Logger.Debug("AccessCodesStateMessage is not for current reader.");
				}
			}
			else
			{
				wFSM.Set();
			}
		}
		#region IAccessMsgs Members

		/// <summary>
		/// The password defaults to 0 here.
		/// </summary>
		public ISubscriberInfos GetAccessSubscribers(IISNr isNr)
		{
			return this.GetAccessSubscribers(isNr, 0);
		}

		/// <summary>
		/// The receive condition index defaults to 0 here.
		/// </summary>
		public ISubscriberInfos GetAccessSubscribers(IISNr isNr, UInt16 passwd)
		{
			return this.GetAccessSubscribers(isNr, passwd, 0);
		}

		/// <summary>
		/// The IS number goes into slot 0 and the password into slot 3. When the send message
		/// defines receive conditions, the one at receiveConditionId is cloned and registered under
		/// the handler's name before the send.
		/// </summary>
		public ISubscriberInfos GetAccessSubscribers(IISNr isNr, UInt16 passwd, Int32 receiveConditionId)
		{
			lock (lockObjectGetAccessSubscr)
			{
				SubscriberInfos subscriberInfos = null;

				MethodInfo methodInfo = null;
				object[] parameters = null;
				IMessageGroupInternals mgi = null;
				string methodBaseName = System.Reflection.MethodBase.GetCurrentMethod().Name;
				if (this.InterfaceDefinition.GetMethodAndParams(this.MsgLayer, methodBaseName, this.GetType(), out methodInfo, out parameters, out mgi) == false)
				{
					this.Error = CommunicationError.Interface;
					return null;
				}

				parameters[0] = isNr;
				parameters[3] = passwd;

				IMessage sendMsg = InterfaceDefinition.GetSendMessage(methodBaseName);
				if (sendMsg.ConditionsReceive.Count > 0)
				{
					IReceiveConditions receiveConditions = new ReceiveConditions();
					receiveConditions.Add((IReceiveCondition)sendMsg.ConditionsReceive.GetCondition(receiveConditionId).Clone());
					mgi.ReceiveConditions.Add(methodInfo.Name, receiveConditions);
				}

				IDataReceived rec = (IDataReceived)(methodInfo.Invoke(mgi, parameters));
				if ((rec != null) && (rec.Messages != null))
				{
					Boolean noneFound = true;
					subscriberInfos = new SubscriberInfos();
					foreach (byte[] answerBytes in rec.Messages)
					{
						// Replies are scanned in 4-byte entries. The bound keeps i + 2 inside the
						// array. For example, an 8-byte reply checks entries at 0 and 4, while a
						// 6-byte reply checks only the entry at 0.
						for (int i = 0; i < answerBytes.Length - 2; i += 4)
						{
							// An entry {marker, 0x05, 0x01, ...} becomes one SubscriberInfo with
							// address 5 and third byte 1. A second byte of 0 is not counted.
							if ((answerBytes[i] == ACCESSCONTROL) && (answerBytes[i + 1] > 0))
							{
								SubscriberInfo sinfo = new SubscriberInfo(answerBytes[i],
																		  new Address(answerBytes[i + 1])
																		 ,answerBytes[i + 2]);
								subscriberInfos.Add(sinfo);
								noneFound = false;
							}
							else
								if( answerBytes[i] != 0) noneFound =false;
						}
					}
					// When no subscriber is found, the result is null. NothingFound is set only if
					// every scanned entry began with 0.
					if (subscriberInfos.Count <= 0)
					{
						subscriberInfos = null;
					}
					if (noneFound)
					{
						Error = CommunicationError.NothingFound;
					}
				}
				else
				{
					this.Error = mgi.Error;
				}
				return subscriberInfos;
			}
		}


		/// <summary>
		/// The IS number goes into slot 0 and the address into slot 1. Only a first reply of
		/// exactly 18 bytes is parsed, through ERX00Parameters.Create(data, 2). Any other length
		/// sets Error to Lenght and returns null.
		/// </summary>
		public IERX00Parameters GetConfigData(IISNr isNr, IAddress address)
		{
			lock (lockObjectGetCfg)
			{
				ERX00Parameters parameters = null;

				MethodInfo methodInfo = null;
				object[] inParameters = null;
				IMessageGroupInternals mgi = null;
				if (this.InterfaceDefinition.GetMethodAndParams(this.MsgLayer, System.Reflection.MethodBase.GetCurrentMethod().Name, this.GetType(), out methodInfo, out inParameters, out mgi) == false)
				{
					this.Error = CommunicationError.Interface;
					return null;
				}

				inParameters[0] = isNr;
				inParameters[1] = address;

				IDataReceived rec = (IDataReceived)(methodInfo.Invoke(mgi, inParameters));

				if (rec != null && rec.MessageCount() > 0)
				{
					byte[] data = (byte[])rec.Messages[0];
					if (data.Length == 18)
					{
						parameters = ERX00Parameters.Create(data, 2);
					}
					else
					{
						Error = CommunicationError.Lenght;
					}
				}
				else
				{
					this.Error = mgi.Error;
				}
				return parameters;
			}
		}


		/// <summary>
		/// The IS number goes into slot 0 and the address into slot 2. Any non-empty reply is
		/// passed whole to the DoorOpener constructor; otherwise null is returned with mgi's Error.
		/// </summary>
		public IDoorOpener GetDoorOpener(IISNr isNr, IAddress address)
		{
			lock (lockObjectGetDoorOpener)
			{
				MethodInfo methodInfo = null;
				object[] parameters = null;
				IMessageGroupInternals mgi = null;

				if (this.InterfaceDefinition.GetMethodAndParams(this.MsgLayer, System.Reflection.MethodBase.GetCurrentMethod().Name, this.GetType(), out methodInfo, out parameters, out mgi) == false)
				{
					this.Error = CommunicationError.Interface;
					return null;
				}

				parameters[0] = isNr;
				parameters[2] = address;

				IDataReceived rec = (IDataReceived)(methodInfo.Invoke(mgi, parameters));
				DoorOpener doorOpener = null;
				if ((rec != null) && rec.MessageCount() > 0)
				{
					doorOpener = new DoorOpener(rec);
				}
				else
				{
					this.Error = mgi.Error;
				}
				return doorOpener;
			}
		}


		/// <summary>
		/// Same slot layout and reply handling as GetDoorOpener, producing an ISAccessCodes from
		/// the whole reply.
		/// </summary>
		public IISAccessCodes GetISAccessCodes(IISNr isNr, IAddress address)
		{

			lock (lockObjectGetISAccessCodes)
			{
				MethodInfo miFunction = null;
				object[] inParameters = null;
				IMessageGroupInternals mgi = null;

				if (this.InterfaceDefinition.GetMethodAndParams(this.MsgLayer, System.Reflection.MethodBase.GetCurrentMethod().Name, this.GetType(), out miFunction, out inParameters, out mgi) == false)
				{
					this.Error = CommunicationError.Interface;
					return null;
				}

				inParameters[0] = isNr;
				inParameters[2] = address;

				IDataReceived rec = (IDataReceived)(miFunction.Invoke(mgi, inParameters));
				ISAccessCodes isac = null;
				if ((rec != null) && rec.MessageCount() > 0)
				{
					isac = new ISAccessCodes(rec);
				}
				else
				{
					this.Error = mgi.Error;
				}
				return isac;
			}
		}

		/// <summary>
		/// For IS3000, IS3500 and ESTOK26 the old commands are used. With zero or one output, the
		/// codes are sent one at a time addressed by call number; with several outputs, the whole
		/// list is written as one string addressed by IS number and address. All other server types
		/// use the new command. accessCodes is dereferenced here, so it must not be null.
		/// </summary>
		public Boolean SetISAccessCodes(IISNr isNr, IntercomServerTypes isType, ICallNr callNr, IAddress address, IISAccessCodes accessCodes)
		{
			if (isType == IntercomServerTypes.IS3000 ||
				isType == IntercomServerTypes.IS3500 ||
				isType == IntercomServerTypes.ESTOK26)
			{
				if (accessCodes.Outputs.Count <= 1)
				{
					// old command for 1 Output needed
					return SetOldISAccessCodesOneOutput(callNr, accessCodes);
				}
				else
				{
					return SetOldISAccessCodesMultiOutputs(isNr, address, accessCodes);
				}
			}
			else
			{
				return SetNewISAccessCodes(callNr, accessCodes);
			}
		}

		/// <summary>
		/// For the old server types with several outputs, removal works by clearing every output's
		/// code list in the caller's object and writing the emptied list. That overwrites what the
		/// server holds.
		/// </summary>
		public Boolean RemoveISAccessCodes(IISNr isNr, IntercomServerTypes isType, ICallNr callNr, IAddress address, IISAccessCodes accessCodes)
		{
			if (isType == IntercomServerTypes.IS3000 ||
				isType == IntercomServerTypes.IS3500 ||
				isType == IntercomServerTypes.ESTOK26)
			{
				if (accessCodes.Outputs.Count <= 1)
				{
					// old command for 1 Output needed
					return RemoveOldISAccessCodesOneOutput(callNr, accessCodes);
				}
				else
				{
					//Empty the AccessCodes list for this relay
					foreach (IISACOutput isacOutput in accessCodes.Outputs)
					{
						isacOutput.Codes.Clear();
					}
					return SetOldISAccessCodesMultiOutputs(isNr, address, accessCodes);
				}
			}
			else
			{
				return RemoveNewISAccessCodes(callNr, accessCodes);
			}
		}

		/// <summary>
		/// The IS number goes into slot 0, the address into slot 2 and the code list as a string
		/// into slot 3. A null list is sent as an empty string. Success means a non-null reply;
		/// Error changes only on failure.
		/// </summary>
		private Boolean SetOldISAccessCodesMultiOutputs(IISNr isNr, IAddress address, IISAccessCodes accessCodes)
		{
			lock (lockObjectSetOldISAccessCodesMultiOutputs)
			{
				MethodInfo miF = null;
				object[] paramsIn = null;
				IMessageGroupInternals mgi = null;

				if (this.InterfaceDefinition.GetMethodAndParams(this.MsgLayer, System.Reflection.MethodBase.GetCurrentMethod().Name, this.GetType(), out miF, out paramsIn, out mgi) == false)
				{
					this.Error = CommunicationError.Interface;
					return false;
				}

				paramsIn[0] = isNr;
				paramsIn[2] = address;
				if (accessCodes != null)
				{
					paramsIn[3] = accessCodes.ToString();
				}
				else
				{
					paramsIn[3] = string.Empty;
				}

				if ((IDataReceived)(miF.Invoke(mgi, paramsIn)) == null)
				{
					Error = mgi.Error;
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Only the first output's codes are used. The same send message is reused: CN is set once
		/// and TC is overwritten for each code, with one unanswered send per code. The loop stops
		/// at the first failure. No outputs returns false, while an empty first output returns true
		/// without sending.
		/// </summary>
		private Boolean SetOldISAccessCodesOneOutput(ICallNr callNr, IISAccessCodes accessCodes)
		{
			lock (lockObjectSetOldISAccessCodesOneOutput)
			{
				if (accessCodes.Outputs.Count >= 1)
				{
					IMessage sendMsg = null;
					sendMsg = this.InterfaceDefinition.GetSendMessage(System.Reflection.MethodBase.GetCurrentMethod().Name);
					if (sendMsg == null)
					{
						this.Error = CommunicationError.Interface;
						return false;
					}
					sendMsg.SetParamValue(new MessageParamValueCallNr("CN", callNr, true));
					Boolean result = true;
					foreach (ITCode tcode in accessCodes.Outputs[0].Codes)
					{
						sendMsg.SetParamValue(new MessageParamValueWord("TC", tcode.Code));
						result &= ExecuteMessageNoAnswer(sendMsg);
						if (result == false) { break; }
					}

					return result;
				}
			}
			return false;
		}

		private Boolean SetNewISAccessCodes(ICallNr callNr, IISAccessCodes accessCodes)
		{
			lock (lockObjectSetNewISAccessCodes)
			{
				IMessage sendMsg = null;
				sendMsg = this.InterfaceDefinition.GetSendMessage(System.Reflection.MethodBase.GetCurrentMethod().Name);
				if (sendMsg == null)
				{
					this.Error = CommunicationError.Interface;
					return false;
				}

				Boolean result = true;
				// Flag 0x60 goes with a four-digit call number and 0x80 with a ten-digit one when
				// the number has more than four digits.
				Byte flag = 0x60;
				CallNrDigits callNrDigits = CallNrDigits.FourDigits;
				if (callNr.MoreThan4Digits)
				{
					flag = 0x80;
					callNrDigits = CallNrDigits.TenDigits;
				}
				sendMsg.SetParamValue(new MessageParamValueByte("TT", flag));
				sendMsg.SetParamValue(new MessageParamValueCallNr("CN", callNr, true, callNrDigits));
				// One send per output that has codes, carrying the output's call number in OC and
				// its codes in DATA. Outputs without codes are skipped, so a list with no codes at
				// all returns true without sending. The first failed send ends the loop.
				foreach (IISACOutput iou in accessCodes.Outputs)
				{
					if ((iou.Codes != null) && (iou.Codes.Count > 0))
					{
						sendMsg.SetParamValue(new MessageParamValueCallNr("OC", iou.CallNr, true));
						sendMsg.SetParamValue(new MessageParamValueString("DATA", iou.Codes.ToString(false)));
						result &= ExecuteMessageNoAnswer(sendMsg);
						if (result == false) { break; }
					}
				}
				return result;
			}
		}

		/// <summary>
		/// The steps are the same as SetOldISAccessCodesOneOutput, but the send message is looked
		/// up under this method's name.
		/// </summary>
		private Boolean RemoveOldISAccessCodesOneOutput(ICallNr callNr, IISAccessCodes accessCodes)
		{
			lock (lockObjectRemoveOldISAccessCodesOneOutput)
			{
				if (accessCodes.Outputs.Count >= 1)
				{
					IMessage sendMsg = null;
					sendMsg = this.InterfaceDefinition.GetSendMessage(System.Reflection.MethodBase.GetCurrentMethod().Name);
					if (sendMsg == null)
					{
						this.Error = CommunicationError.Interface;
						return false;
					}
					sendMsg.SetParamValue(new MessageParamValueCallNr("CN", callNr, true));
					Boolean result = true;
					foreach (ITCode tcode in accessCodes.Outputs[0].Codes)
					{
						sendMsg.SetParamValue(new MessageParamValueWord("TC", tcode.Code));
						result &= ExecuteMessageNoAnswer(sendMsg);
						if (result == false) { break; }
					}

					return result;
				}
			}
			return false;
		}


		/// <summary>
		/// The steps are the same as SetNewISAccessCodes, including the 0x60/0x80 flag choice, with
		/// the send message looked up under this method's name.
		/// </summary>
		private Boolean RemoveNewISAccessCodes(ICallNr callNr, IISAccessCodes accessCodes)
		{
			lock (lockObjectRemoveNewISAccessCodes)
			{
				IMessage sendMsg = null;
				sendMsg = this.InterfaceDefinition.GetSendMessage(System.Reflection.MethodBase.GetCurrentMethod().Name);
				if (sendMsg == null)
				{
					this.Error = CommunicationError.Interface;
					return false;
				}
				Boolean result = true;
				Byte flag = 0x60;
				CallNrDigits callNrDigits = CallNrDigits.FourDigits;
				if (callNr.MoreThan4Digits)
				{
					flag = 0x80;
					callNrDigits = CallNrDigits.TenDigits;
				}
				sendMsg.SetParamValue(new MessageParamValueByte("TT", flag));
				sendMsg.SetParamValue(new MessageParamValueCallNr("CN", callNr, true, callNrDigits));
				foreach (IISACOutput iou in accessCodes.Outputs)
				{
					if ((iou.Codes != null) && (iou.Codes.Count > 0))
					{
						sendMsg.SetParamValue(new MessageParamValueCallNr("OC", iou.CallNr, true));
						sendMsg.SetParamValue(new MessageParamValueString("DATA", iou.Codes.ToString(false)));
						result &= ExecuteMessageNoAnswer(sendMsg);
						if (result == false) { break; }
					}
				}
				return result;
			}
		}

		/// <summary>
		/// GetCurrentMethod().Name yields "GetUIDs" in both overloads, and that name drives the
		/// handler lookup and the check in ReceiveCondition_OnDataReceived.
		/// </summary>
		public IAccessCodes GetUIDs(ICallNr callNr)
		{
			return GetUIDs(callNr, System.Reflection.MethodBase.GetCurrentMethod().Name, 0);
		}

		public IAccessCodes GetUIDs(ICallNr callNr, Int32 receiveConditionId)
		{
			return GetUIDs(callNr, System.Reflection.MethodBase.GetCurrentMethod().Name, receiveConditionId);
		}

		/// <summary>
		/// Four 16-hex-digit strings are built and written. The two device strings go to positions
		/// 0x00 and 0x08 through the call number, and the two IS strings go to 0x10 and 0x18
		/// through IS number and address. The IS and device strings use the same formats and
		/// values. Two-byte fields pass through Numbers.SwitchBytes and are printed as 4 hex
		/// digits. CallNrV24.Number is cast to UInt16, so only its low 16 bits are used.
		/// </summary>
		public Boolean SetConfigData(IISNr isNr, IAddress address, ICallNr callNr, IERX00Parameters parameters)
		{
			lock (lockObjectSetCfg)
			{
				// Creation of Data
				// AccessCode for ISAC
				String isacSimulatedAccessCode =
					String.Format
					("{0:X4}{1:X2}{2:X2}" + "{3:X4}" + "{4:X4}",
					 Numbers.SwitchBytes(parameters.CardB),
					 parameters.CardC,
					 parameters.CardD,
					 Numbers.SwitchBytes(parameters.SimulatedAccessCode),
					 Numbers.SwitchBytes((UInt16)parameters.CallNrV24.Number));
				// BrightnessLEDs fills the high nibble and Volume is added below it. For example,
				// brightness 3 and volume 5 give 0x35, printed as "35".
				String isacConfig =
					String.Format
					("{0:X4}" + "{1:X2}{2:X2}{3:X2}{4:X2}{5:X2}" + "00",
					 Numbers.SwitchBytes(parameters.ClientAddress),
					 parameters.PeriodError,
					 parameters.PeriodOpen,
					 (parameters.BrightnessLEDs << 4) + parameters.Volume,
					 parameters.Flags,
					 parameters.OfflineTimeout);

				// AccessCode for Device
				String deviceAccessCode =
					String.Format
					("{0:X4}" + "{1:X2}{2:X2}" + "{3:X4}" + "{4:X4}",
					 Numbers.SwitchBytes(parameters.CardB),
					 parameters.CardC,
					 parameters.CardD,
					 Numbers.SwitchBytes(parameters.SimulatedAccessCode),
					 Numbers.SwitchBytes((UInt16)parameters.CallNrV24.Number));
				String deviceConfig =
					String.Format
					("{0:X4}" + "{1:X2}{2:X2}{3:X2}{4:X2}{5:X2}" + "00",
					 Numbers.SwitchBytes(parameters.ClientAddress),
					 parameters.PeriodError,
					 parameters.PeriodOpen,
					 (parameters.BrightnessLEDs << 4) + parameters.Volume,
					 parameters.Flags,
					 parameters.OfflineTimeout);

				// Creation of Messages
				Boolean result =
				SetConfigDataDevice(callNr, 0x00, deviceAccessCode) &
				SetConfigDataDevice(callNr, 0x08, deviceConfig) &
				SetConfigDataIS(isNr, address, 0x10, isacSimulatedAccessCode) &
				SetConfigDataIS(isNr, address, 0x18, isacConfig);

				return result;
			}
		}


		#region Sent Messages

		/// <summary>
		/// The call number goes into slot 0 and the mode into slot 3 as two hex digits, so 5
		/// becomes "05". The handler's Boolean is returned, and Error is copied from mgi even on
		/// success.
		/// </summary>
		public Boolean SetLED(ICallNr callNr, Byte mode)
		{
			lock (lockObjectSetLED)
			{
				MethodInfo miF = null;
				object[] paramsIn = null;
				IMessageGroupInternals mgi = null;

				if (this.InterfaceDefinition.GetMethodAndParams(this.MsgLayer, System.Reflection.MethodBase.GetCurrentMethod().Name, this.GetType(), out miF, out paramsIn, out mgi) == false)
				{
					this.Error = CommunicationError.Interface;
					return false;
				}

				paramsIn[0] = callNr;
				paramsIn[3] = mode.ToString("X2");

				Boolean result = (Boolean)(miF.Invoke(mgi, paramsIn));
				Error = mgi.Error;

				return result;
			}
		}


		/// <summary>
		/// The call number goes into slot 0 and the code's string form into slot 3. SetAccessCodes
		/// calls this once per code, which takes this lock inside its own.
		/// </summary>
		public Boolean SetUID(ICallNr callNr, IAccessCode accessCode)
		{
			lock (lockObjectSetUID)
			{
				MethodInfo miF = null;
				object[] paramsIn = null;
				IMessageGroupInternals mgi = null;

				if (this.InterfaceDefinition.GetMethodAndParams(this.MsgLayer, System.Reflection.MethodBase.GetCurrentMethod().Name, this.GetType(), out miF, out paramsIn, out mgi) == false)
				{
					this.Error = CommunicationError.Interface;
					return false;
				}

				paramsIn[0] = callNr;
				paramsIn[3] = accessCode.ToString();

				Boolean result = (Boolean)(miF.Invoke(mgi, paramsIn));
				Error = mgi.Error;

				return result;
			}
		}

		/// <summary>
		/// Sets the access codes of a card reader with a handshake protocol.
		/// The first message carries the number of codes, the codes follow in blocks,
		/// each block is acknowledged by a state message. New access codes overwrite old ones.
		/// </summary>
		/// <param name="callNr">Card reader call nr.</param>
		/// <param name="accessCodes">Access codes.</param>
		/// <returns>`true` if ok. Otherwise `false`.</returns>
		public Boolean SetAccessCodes(ICallNr callNr, IAccessCodes accessCodes)
		{
			lock (lockObjectSetACs)
			{
				// Without a send condition in the definition, the defaults are 3 retries, the
				// configured command timeout and end message "FF". Otherwise the defined timeout
				// is scaled by CommandTimeout / DefaultCommandTimeout; for example, 2000 with 6000
				// / 3000 becomes 4000.
				ISendCondition sendCondition = this.InterfaceDefinition.GetSendMessage(System.Reflection.MethodBase.GetCurrentMethod().Name).ConditionSend;
				if (sendCondition == null)
				{
					sendCondition = new SendCondition();
					sendCondition.Retries = 3;
					sendCondition.Timeout = ((IMessageLayerEx)MsgLayer).Settings.CommandTimeout;
					sendCondition.EndMessage = "FF";
				}
				else
				{
					IMsgLayerSettings settings = ((IMessageLayerEx)MsgLayer).Settings;
					Double multiplier = (Double)settings.CommandTimeout / settings.DefaultCommandTimeout;
					sendCondition.Timeout = (Int32)(sendCondition.Timeout * multiplier);
				}

				// Without a state message, the defaults are acknowledgement "AA" every 10 codes.
				if (sendCondition.StateMsg == null)
				{
					sendCondition.StateMsg = new StateMessage();
					sendCondition.StateMsg.AckMessage = "AA";
					sendCondition.StateMsg.BlockSize = 10;
				}

				// The reader is stored so AccessMsgs_OnAccessCodesStateMessage can ignore
				// acknowledgements from other readers.
				this.setAccessCodesCallNr = (CallNr)callNr.Clone();
				Boolean success = true;

				// The first message carries the code count as 4 hex digits, so 25 codes send
				// "0019".
				success = AccessCodeData(callNr, accessCodes.Count.ToString("X4"));

				if (success) // No error in initial message
				{
					// The subscription and wait event are set up only after the count message
					// succeeded. The handler checks the wait event first, so it ignores messages
					// until that is set.
					OnAccessCodesStateMessage += AccessMsgs_OnAccessCodesStateMessage;
					this.waitForStateMessage = new ManualResetEvent(false);
					this.stateMessage = sendCondition.StateMsg;

					Int32 currentBlockSize = 0;
					int retries = sendCondition.Retries;

					// The loop runs to i == Count so the end-of-list branch runs after the last
					// code. With 25 codes and block size 10: codes 0-9 are sent, then at i=10 it
					// waits for an ack. Codes 10-19 follow with a wait at i=20, then codes 20-24.
					// At i=25, "FF" is sent and the ack ends the loop. With 20 codes, i=20 waits
					// for the block ack first; the end message is then sent and acknowledged
					// separately.
					for (Int32 i = 0; (i <= accessCodes.Count) && success && (retries >= 0); i++)
					{
						// Block of access codes created: Two possibilities:
						// (1) variable BlockSize is reached
						// (2) it's the end of the list
						if ((currentBlockSize >= sendCondition.StateMsg.BlockSize) || (i >= accessCodes.Count))
						{
							if ((i >= accessCodes.Count) && (currentBlockSize < sendCondition.StateMsg.BlockSize))
							{
								// case (2) it's the end of the list
								success &= AccessCodeData(callNr, sendCondition.EndMessage);
							}

							// On timeout, one retry is used and i goes back to the block's first
							// code. For example, a block of 10 timing out at i=20 restarts at 10
							// and sends "000A". Codes are then resent from there after the reset
							// below.
							if (waitForStateMessage.WaitOne(sendCondition.Timeout, false) == false)
							{
								retries--;

								i -= currentBlockSize;	// ==> Range: i >= 0...
								if (i < 0)
									i = 0;
								success &= AccessCodeData(callNr, i.ToString("X4"));
								// This happens only when nothing is left to resend, for example
								// with an empty list. The decrement cancels the loop's increment,
								// so the end branch runs again at the same index and SetUID is
								// never reached with an index past the list.
								if (i >= accessCodes.Count)
								{
									// No codes left to resend, so the end marker is sent again
									// at the same index.
									waitForStateMessage.Reset();
									i--;
									continue;
								}
							}
							else	// Status received
							{
								if (i >= accessCodes.Count)
								{
									// Last status received: ready
									if (currentBlockSize < sendCondition.StateMsg.BlockSize)
									{
										// END state message received
										break;
									}
									else
									{
										// Repeat last statemessage evaluation
										waitForStateMessage.Reset();

										success &= AccessCodeData(callNr, sendCondition.EndMessage);

										waitForStateMessage.WaitOne(sendCondition.Timeout, false);

										break;
									}
								}
							}
							// Prepare for next telegrams
							waitForStateMessage.Reset();
							currentBlockSize = 0;
						}

						// On a resend, OnUIDSent reports the same positions again.
						success &= SetUID(callNr, accessCodes[i]);
						if (OnUIDSent != null)
						{
							OnUIDSent(i + 1);
						}
						++currentBlockSize;
					}

					// The loop also stops once retries drop below 0, so running out of retries
					// always means failure.
					if (retries < 0)
					{
						success = false;
					}

					// The field is cleared before unsubscribing, so a late state message makes the
					// handler return early.
					this.waitForStateMessage = null;
					OnAccessCodesStateMessage -= AccessMsgs_OnAccessCodesStateMessage;
				}

				// The stored reader is cleared on every path, including when the count message
				// failed.
				this.setAccessCodesCallNr = null;
				return success;
			}
		}

		/// <summary>
		/// Only the call number in slot 0 is set. The handler's Boolean is returned and mgi's Error
		/// is copied.
		/// </summary>
		public Boolean ClearUIDs(ICallNr callNr)
		{
			lock (lockObjectClearUIDs)
			{
				MethodInfo miF = null;
				object[] paramsIn = null;
				IMessageGroupInternals mgi = null;

				if (this.InterfaceDefinition.GetMethodAndParams(this.MsgLayer, System.Reflection.MethodBase.GetCurrentMethod().Name, this.GetType(), out miF, out paramsIn, out mgi) == false)
				{
					this.Error = CommunicationError.Interface;
					return false;
				}

				paramsIn[0] = callNr;

				Boolean result = (Boolean)(miF.Invoke(mgi, paramsIn));
				Error = mgi.Error;

				return result;
			}
		}

		/// <summary>
		/// The call number goes into slot 0 and the mode's string form into slot 3.
		/// </summary>
		public Boolean SetReaderMode(ICallNr callNr, ReaderModeDetails mode)
		{
			lock (lockObjectSetReaderMode)
			{
				MethodInfo miF = null;
				object[] paramsIn = null;
				IMessageGroupInternals mgi = null;

				if (this.InterfaceDefinition.GetMethodAndParams(this.MsgLayer, System.Reflection.MethodBase.GetCurrentMethod().Name, this.GetType(), out miF, out paramsIn, out mgi) == false)
				{
					this.Error = CommunicationError.Interface;
					return false;
				}

				paramsIn[0] = callNr;
				paramsIn[3] = mode.ToString();

				Boolean result = (Boolean)(miF.Invoke(mgi, paramsIn));
				Error = mgi.Error;

				return result;
			}
		}

		/// <summary>
		/// A non-empty reply is parsed by the ReaderModeDetails constructor; otherwise null is
		/// returned with mgi's Error.
		/// </summary>
		public ReaderModeDetails GetReaderMode(ICallNr callNr)
		{
			lock (lockObjectGetReaderMode)
			{
				MethodInfo miF = null;
				object[] paramsIn = null;
				IMessageGroupInternals mgi = null;

				if (this.InterfaceDefinition.GetMethodAndParams(this.MsgLayer, System.Reflection.MethodBase.GetCurrentMethod().Name, this.GetType(), out miF, out paramsIn, out mgi) == false)
				{
					this.Error = CommunicationError.Interface;
					return null;
				}

				paramsIn[0] = callNr;

				IDataReceived rec = (IDataReceived)(miF.Invoke(mgi, paramsIn));
				if ((rec != null) && rec.MessageCount() > 0)
				{
					return new ReaderModeDetails(rec);
				}
				else
				{
					this.Error = mgi.Error;
				}
				return null;
			}
		}

		#endregion

		/// <summary>
		/// Sends one handshake message to the reader, with the call number in slot 0 and the text
		/// in slot 3. SetAccessCodes uses it for the count, for restart positions and for the end
		/// message.
		/// </summary>
		private Boolean AccessCodeData(ICallNr callNr, String data)
		{
			MethodInfo miF = null;
			object[] paramsIn = null;
			IMessageGroupInternals mgi = null;

			if (this.InterfaceDefinition.GetMethodAndParams(this.MsgLayer, System.Reflection.MethodBase.GetCurrentMethod().Name, this.GetType(), out miF, out paramsIn, out mgi) == false)
			{
				this.Error = CommunicationError.Interface;
				return false;
			}

			paramsIn[0] = callNr;
			paramsIn[3] = data;
			Boolean result = (Boolean)(miF.Invoke(mgi, paramsIn));
			Error = mgi.Error;
			return result;
		}

		/// <summary>
		/// The IS number goes into slot 0, the address into slot 1, the position byte into slot 3
		/// and the hex text into slot 4. Success means a non-null reply.
		/// </summary>
		private Boolean SetConfigDataIS(IISNr isNr, IAddress address, Byte position, String dataToWrite)
		{
			MethodInfo miF = null;
			object[] paramsIn = null;
			IMessageGroupInternals mgi = null;

			if (this.InterfaceDefinition.GetMethodAndParams(this.MsgLayer, System.Reflection.MethodBase.GetCurrentMethod().Name, this.GetType(), out miF, out paramsIn, out mgi) == false)
			{
				this.Error = CommunicationError.Interface;
				return false;
			}

			paramsIn[0] = isNr;
			paramsIn[1] = address;
			paramsIn[3] = position;
			paramsIn[4] = dataToWrite;
			if ((IDataReceived)(miF.Invoke(mgi, paramsIn)) != null)
			{
				return true;
			}
			else
			{
				Error = mgi.Error;
			}
			return false;
		}

		/// <summary>
		/// The call number goes into slot 0, the position into slot 2 and the hex text into slot 3.
		/// Error is updated only when the handler returns false.
		/// </summary>
		private Boolean SetConfigDataDevice(ICallNr callNr, Byte position, String dataToWrite)
		{
			MethodInfo miF = null;
			object[] paramsIn = null;
			IMessageGroupInternals mgi = null;

			if (this.InterfaceDefinition.GetMethodAndParams(this.MsgLayer, System.Reflection.MethodBase.GetCurrentMethod().Name, this.GetType(), out miF, out paramsIn, out mgi) == false)
			{
				this.Error = CommunicationError.Interface;
				return false;
			}

			paramsIn[0] = callNr;
			paramsIn[2] = position;
			paramsIn[3] = dataToWrite;
			Boolean result = (Boolean)(miF.Invoke(mgi, paramsIn));
			if (result == false)
			{
				Error = mgi.Error;
			}
			return result;
		}


		/// <summary>
		/// Messages are handled by their first byte, and those shorter than 2 bytes are skipped. A
		/// 0x02 header of at least 6 bytes starts a pending code: bytes 1-2 form TCode big-endian
		/// ({0x12, 0x34} gives 0x1234), byte 3 gives Flags, and bytes 4-5 become the ID prefix. A
		/// following 0x03 message supplies the ID and completes the code.
		/// </summary>
		private void GetAccessCodes(IDataReceived data, IAccessCodes accessCodes, Boolean raiseEvents)
		{
			lock (lockObjectGetACs)
			{
				Int32 uidsToReceive = 0xFF;
				Byte[] tCode = new Byte[2];
				if (data.MessageCount() == 0)
				{
					return;
				}
				foreach (byte[] answerBytes in data.Messages)
				{
					if (answerBytes.Length < 2)
					{
						continue;
					}

					switch (answerBytes[0])
					{
						case 0x02:  // Header
							if (answerBytes.Length >= 6)
							{
								// The pending code is kept in a field rather than a local, so it
								// stays set between calls until an ID message or an end marker
								// clears it.
								this.accessCodeGetUIDs = new AccessCode();
								this.accessCodeGetUIDs.TCode = (UInt16)((answerBytes[1] << 8) + answerBytes[2]);
								this.accessCodeGetUIDs.Flags = answerBytes[3];
								Array.Copy(answerBytes, 4, tCode, 0, 2);
							}
							break;

						case 0x03:  // UID or TagInfos
							if (this.accessCodeGetUIDs != null && answerBytes.Length > 2)
							{
								Byte[] id = null;
								// With the seven-byte UID flag, the ID is bytes 1-5 and needs at
								// least 6 bytes; otherwise it is bytes 1-2. Together with the
								// 2-byte prefix, that makes 7 or 4 bytes.
								if (this.accessCodeGetUIDs.SevenByteUIdSize)
								{
									if (answerBytes.Length < 6)
									{
										break;
									}
									id = new Byte[5];
									Array.Copy(answerBytes, 1, id, 0, 5);
								}
								else
								{
									id = new Byte[2];
									Array.Copy(answerBytes, 1, id, 0, 2);
								}

								this.accessCodeGetUIDs.UId = new TagID(Transform.Transformer.ByteArray2String(tCode) + Transform.Transformer.ByteArray2String(id));

								if (accessCodes != null)
								{
									accessCodes.Add(this.accessCodeGetUIDs);
								}
								if (raiseEvents && OnUIDReceived != null)
								{
									OnUIDReceived(this.accessCodeGetUIDs);
								}
								// Clearing the pending code pairs each header with exactly one ID
								// message; a second 0x03 without a new header is ignored.
								this.accessCodeGetUIDs = null;
							}
							else if (answerBytes.Length == 2 && answerBytes[1] == 0xFF)
							{
								// End of Read, received 0 Uids
								this.accessCodeGetUIDs = null;
							}
							break;

						case 0x04:  // Number of remaining Uids, only for controller based access module
							if (answerBytes.Length < 3)
							{
								break;
							}
							// Bytes 1 and 2 are combined through Numbers.SwitchBytes into the
							// remaining count and only reported through OnUIDsToReceive.
							uidsToReceive = Numbers.SwitchBytes(answerBytes[2], answerBytes[1]);
							if (raiseEvents && OnUIDsToReceive != null)
							{
								OnUIDsToReceive(uidsToReceive);
							}

							break;
					}
				}
			}
		}

		/// <summary>
		/// An interface lookup failure returns null with Error Interface. activeMethod is set
		/// before the send so the receive-condition callback handles partial replies with events,
		/// and it is cleared afterwards. The final reply is parsed into a new collection without
		/// events; a null reply returns null with mgi's Error.
		/// </summary>
		private IAccessCodes GetUIDs(ICallNr callNr, String methodName, Int32 receiveConditionId)
		{
			lock (lockObjectGetUIDs)
			{
				AccessCodes ac = null;
				IDataReceived rec = null;

				MethodInfo miF = null;
				object[] paramsIn = null;
				IMessageGroupInternals mgi = null;
				if (this.InterfaceDefinition.GetMethodAndParams(this.MsgLayer, methodName, this.GetType(), out miF, out paramsIn, out mgi) == false)
				{
					this.Error = CommunicationError.Interface;
					return ac;
				}

				// Any pending header from an earlier call is dropped so it cannot pair with this
				// call's first ID message.
				this.accessCodeGetUIDs = null;

				paramsIn[0] = callNr;
				IMessage sendMsg = InterfaceDefinition.GetSendMessage(methodName);
				this.activeMethod = sendMsg;
				IReceiveCondition RCgetUIDs = null;
				if (sendMsg.ConditionsReceive.Count > 0)
				{
					IReceiveConditions receiveConditions = new ReceiveConditions();
					RCgetUIDs = (IReceiveCondition)sendMsg.ConditionsReceive.GetCondition(receiveConditionId).Clone();
					RCgetUIDs.OnDataReceived += new DataReceivedEventHandler(ReceiveCondition_OnDataReceived);
					receiveConditions.Add(RCgetUIDs);
					mgi.ReceiveConditions.Add(miF.Name, receiveConditions);
				}

				rec = (IDataReceived)(miF.Invoke(mgi, paramsIn));

				if (RCgetUIDs != null)
				{
					// A new delegate for the same target and method compares equal, so this
					// removes the handler added above.
					RCgetUIDs.OnDataReceived -= new DataReceivedEventHandler(ReceiveCondition_OnDataReceived);
				}
				this.activeMethod = null;

				if (rec != null)
				{
					ac = new AccessCodes();
					GetAccessCodes(rec, ac, false);
				}
				else
				{
					this.Error = mgi.Error;
				}

				return ac;
			}
		}
		#endregion IAccessMsgs Members

		#region Received Messages

		/// <summary>
		/// TagRead from that Layer E10a seen.
		/// </summary>
		/// <param name="msg">Unused</param>
		/// <param name="data">Tag</param>
		public void TagReadEvent(IMessage msg, IDataReceived data)
		{
			if (OnTagRead != null)
			{
				// At least 6 bytes are needed because the call number is read from bytes 4 and 5
				// before the header is removed.
				if ((data.MessageCount() <= 0) || (data.Messages[0].Length < 6))
				{
					return;
				}
				Byte[] dataByte = data.Messages[0];
				CallNr callNr = new CallNr(dataByte[4], dataByte[5]);

				// After the header is removed, byte 0 is the flag that chooses how the ID is laid
				// out.
				data.RemoveHeaderBytesFromMessages(msg.HeaderBytesToRemove);
				if ((data.MessageCount() > 0) && (data.Messages[0].Length > 0))
				{
					dataByte = (Byte[])(data.Messages[0]);

					Byte flags = dataByte[0];
					switch (flags)
					{
						case 0x40:	// flags: single message containing TagInfo up to 7 bytes

							AccessCodeEventData ace1Part = new AccessCodeEventData();
							ace1Part.CallNr = callNr;
							ace1Part.Flags = 0;
							ace1Part.TCode = 0;

							Byte[] id1Part = null;
							Boolean startAtPos5 = false;
							// If any of bytes 1-4 is non-zero, the ID is everything after the
							// flag; otherwise those zeros are padding and the ID starts at byte 5.
							// For example, {0x40, 0, 0, 0, 0, 0xAB, 0xCD} yields ID {0xAB, 0xCD},
							// and {0x40, 0, 1, 2, 3, 4} yields {0, 1, 2, 3, 4}. An all-zero
							// message shorter than 5 bytes raises nothing.
							for (Int32 i = 1; (i <= 4) && (i < dataByte.Length); i++)
							{
								if (dataByte[i] != 0)
								{
									startAtPos5 = true;
									break;
								}
							}

							if (startAtPos5)
							{
								id1Part = new Byte[dataByte.Length - 1];
								Array.Copy(dataByte, 1, id1Part, 0, dataByte.Length - 1);
							}
							else if (dataByte.Length >= 5)
							{
								id1Part = new Byte[dataByte.Length - 1 - 4];
								Array.Copy(dataByte, 5, id1Part, 0, dataByte.Length - 1 - 4);
							}
							else
							{
								break;
							}

							ace1Part.UId = new TagID(Lanbevel.Communication.Transform.Transformer.ByteArray2String(id1Part));
							Logger.DebugFormat("AccessMsgs.TagReadEvent fire OnTagRead with tag {0}", ace1Part.UId.Code);
							OnTagRead(ace1Part);
							break;

						case 0x50:  // first message of two containing TagInfo
							if (dataByte.Length < 5)
							{
								break;
							}
							// The first four ID bytes are kept in a field until the 0x51 part
							// arrives as a separate dispatched message; nothing is raised yet.
							this.msgTagReadPart1 = new Byte[4];
							Array.Copy(dataByte, 1, this.msgTagReadPart1, 0, 4);
							break;

						case 0x51:  // second message of two containing TagInfo

							// With a stored first part, at least 4 bytes are required; without
							// one, at least 5. A message that is too short discards the stored
							// part.
							if (dataByte.Length < ((this.msgTagReadPart1 != null) ? 4 : 5))
							{
								this.msgTagReadPart1 = null;
								break;
							}

							// file the complete TagInfo of 7 bytes
							Byte[] id = null;
							Int32 length = 0;

							AccessCodeEventData ace = new AccessCodeEventData();
							ace.CallNr = callNr;
							ace.Flags = 0;
							ace.TCode = 0;

							// Stored part plus bytes 1-3 give a 7-byte ID. Without a stored part,
							// bytes 1-4 alone form a 4-byte ID. The stored part is used only once.
							if (this.msgTagReadPart1 != null)
							{
								length = 7;
								id = new Byte[length];
								Array.Copy(this.msgTagReadPart1, 0, id, 0, 4);
								Array.Copy(dataByte, 1, id, 4, 3);
								this.msgTagReadPart1 = null;
							}
							else
							{
								length = 4;
								id = new Byte[length];
								Array.Copy(dataByte, 1, id, 0, length);
							}

							ace.UId = new TagID(Lanbevel.Communication.Transform.Transformer.ByteArray2String(id));
							Logger.DebugFormat("AccessMsgs.TagReadEvent fire OnTagRead with tag {0}", ace.UId.Code);
							OnTagRead(ace);
							break;

						default:
							// nothing to do
							break;
					}
				}
			}
		}
		#endregion Received Messages

		#region WaitForStateMessage

		/// <summary>
		/// Non-null only during the SetAccessCodes handshake; the state-message handler signals it.
		/// </summary>
		private ManualResetEvent waitForStateMessage = null;
		private IStateMessage stateMessage = null;

		private CallNr setAccessCodesCallNr = null;

		/// <summary>
		/// Returns at once unless a SetAccessCodes handshake is subscribed. The reader's call
		/// number comes from bytes 4 and 5 and is read before the header bytes are removed;
		/// messages shorter than 6 bytes are dropped.
		/// </summary>
		public void SetAccessCodesStateMsg(IMessage msg, IDataReceived data)
		{
			AccessCodesStateMessageEventHandler aCSMessage = this.OnAccessCodesStateMessage;
			if (aCSMessage == null)
				return;

			Byte[] dataByte = data.Messages[0];
			if (dataByte.Length >= 6)
			{
				CallNr callNr = new CallNr(Numbers.SwitchBytes(dataByte[5], dataByte[4]));
				data.RemoveHeaderBytesFromMessages(msg.HeaderBytesToRemove);

				aCSMessage(callNr, data);
			}
		}

		/// <summary>
		/// Holds the first half of a two-part tag read between the 0x50 and 0x51 messages.
		/// </summary>
		private Byte[] msgTagReadPart1 = null;
		/// <summary>
		/// Set only while GetUIDs is waiting, and it gates ReceiveCondition_OnDataReceived.
		/// </summary>
		private IMessage activeMethod = null;
		private AccessCode accessCodeGetUIDs = null;

		#endregion WaitForStateMessage
	}
}
