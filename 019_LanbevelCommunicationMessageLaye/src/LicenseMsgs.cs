/*
 * Exposes the license operations of an IS (reading license directories, activating, deactivating,
 * moving and re-addressing licenses, and requesting a serial number) as request/reply message
 * pairs. Every public method fetches its send and expected-receive messages by name from
 * InterfaceDefinition, stamps both with the IS number and a fresh random TRID, adds its own
 * request parameters and runs the exchange through MessagesBase. All methods except
 * CreateSerialNumber decode the reply with ExtractLiveData into LicenseInfo objects. The single
 * instance comes from Create, and static lock objects serialize calls per operation. A missing
 * message definition sets Error to ErrInconsistency and the method returns null.
 */
namespace Lanbevel.Communication.MessageLayer
{
    using System;
    using Lanbevel.Common.DataTypes;
    using Lanbevel.Communication.Common;
    using Lanbevel.Communication.Common.DataTypes;
    using Lanbevel.Utils;
    using Functions = Lanbevel.Utils.Functions;
    using log4net;


    /// <summary>
    /// Class to contain interface messages
    /// </summary>
    internal sealed class LicenseMsgs : MessagesBase, ILicenseMsgs
    {
        #region Private Members

        /// <summary>
        /// Shared "Communication" log4net logger; here it only reports a failed construction in
        /// Create.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger("Communication");

        /// <summary>
        /// Singleton
        /// </summary>
        private static LicenseMsgs instance;

        /// <summary>
        /// Each operation has its own static lock, so two calls of the same operation never overlap
        /// while different operations may run at the same time; both GetLicenseListForAddress
        /// overloads share this one.
        /// </summary>
        private static object lockObjectGetLicenseListForAddress = new object();

        /// <summary>
        /// Shared by both GetLicenseListForCallNr overloads.
        /// </summary>
        private static object lockObjectGetLicenseListForCallNr = new object();

        private static object lockObjectGetLicenseInfoForIndex = new object();

        /// <summary>
        /// CreateSerialNumber also takes this lock, so serial number requests and activations for
        /// an address wait for each other.
        /// </summary>
        private static object lockObjectActivateLicenseForAddress = new object();

        private static object lockObjectActivateLicenseForCallNr = new object();

        private static object lockObjectDeactivateLicense = new object();

        private static object lockObjectMoveLicense = new object();

        private static object lockObjectChangeLicenseAddress = new object();

        #endregion Private Members

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="msgLayer"></param>
        /// <param name="protocol"></param>
        private LicenseMsgs(
                InterfaceFilesInterface.IMessageLayerInternals msgLayer,
                ProtocolLayer.IProtocolLayer protocol)
            : base(msgLayer, protocol)
        {
            // Loads the message definitions for this type; every operation later looks up its
            // messages by name in this definition.
            InterfaceDefinition = msgLayer.GetInterfaceDefinition(this.GetType());
            // If this or the line above throws, Create catches the exception, logs it and returns
            // null.
            msgLayer.CheckDependentMessageInterfaces(GetDependentMessageInterfaces());
            InterfaceDefinition.ObjectConverter = new ObjectConverter();
        }

        /// <summary>
        /// Create the instance
        /// </summary>
        /// <param name="msgLayer"></param>
        /// <param name="protocol"></param>
        /// <returns></returns>
        public static LicenseMsgs Create(
                InterfaceFilesInterface.IMessageLayerInternals msgLayer,
                ProtocolLayer.IProtocolLayer protocol)
        {
            // Only the first successful construction is kept; later calls return it whatever
            // arguments they pass.
            if (instance == null)
            {
                try
                {
                    instance = new LicenseMsgs(msgLayer, protocol);
                }
                catch (Exception e)
                {
                    // A failed construction is logged at Info and leaves instance null, so this
                    // call returns null and the next Create call tries again.
                    Logger.Info("Can't initialize MessageGroup " + typeof(LicenseMsgs).Name, e);
                }
            }

            return instance;
        }

        #endregion Constructor

        /// <summary>
        /// Activate a license for a given address
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="address"></param>
        /// <param name="prodID"></param>
        /// <param name="activationCode"></param>
        /// <returns></returns>
        public ILicenseInfo ActivateLicenseForAddress(
                IISNr isNr,
                IAddress address,
                Int16 prodID,
                string activationCode)
        {
            // Serializes activations for an address; CreateSerialNumber takes the same lock.
            lock (lockObjectActivateLicenseForAddress)
            {
                InterfaceFilesInterface.IMessage msgSend;
                InterfaceFilesInterface.IMessage msgReceive;

                // Both message templates come from the interface definition by name; if either is
                // missing, the request cannot be built and the method ends here.
                if (!this.InterfaceDefinition.GetSendAndReceiveMessage(
                        "LicActivateAddress",
                        out msgSend,
                        out msgReceive))
                {
                    Error = CommunicationError.ErrInconsistency;
                    return null;
                }

                // A new random transaction id for each request; the same value is also placed on
                // msgReceive below, so the expected reply carries this request's id.
                UInt16 trid = GetNextRandomNumber();
                msgSend.SetParamValue(new MessageParamValueIS("IS", isNr));
                msgSend.SetParamValue(new MessageParamValueWord("TRID", trid));
                msgSend.SetParamValue(new MessageParamValueAddress("AA", address));
                // The product id is sent as four characters: 'A' plus at least three digits, cut
                // to four. For example, 7 gives "A007", and 1234 gives "A1234", which is cut to
                // "A123".
                string pid = "A" + prodID.ToString("000");
                msgSend.SetParamValue(new MessageParamValueString("PID", pid.Substring(0, 4)));
                // Only the first 20 characters of the activation code are sent; a shorter code
                // makes Substring throw ArgumentOutOfRangeException, and a null code throws
                // NullReferenceException.
                msgSend.SetParamValue(new MessageParamValueString("CODE", activationCode.Substring(0, 20)));

                // The expected reply is described with the same IS number and TRID as the request.
                msgReceive.SetParamValue(new MessageParamValueIS("IS", isNr));
                msgReceive.SetParamValue(new MessageParamValueWord("TRID", trid));

                // Activations, deactivation, moves and serial number requests use
                // ExecuteMessageResult, while directory reads and ChangeLicenseAddress use
                // ExecuteMessageReceiveCond.
                IDataReceived data = ExecuteMessageResult(msgSend, msgReceive);

                // A null reply gives null here; otherwise the list can still be empty if every
                // reply message was shorter than two bytes or had index 0xFF.
                ILicenseInfos returnValue = ExtractLiveData(isNr, data);

                // Only the first decoded license is returned; any further reply messages are
                // dropped.
                if (returnValue != null && returnValue.Count > 0)
                {
                    return returnValue[0];
                }
            }

            // Reached when the reply held no usable license; Error is left as the exchange or
            // ExtractLiveData set it.
            return null;
        }

        /// <summary>
        /// Activate a license for a given call number
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="callNr"></param>
        /// <param name="prodID"></param>
        /// <param name="activationCode"></param>
        /// <returns></returns>
        public ILicenseInfo ActivateLicenseForCallNr(
                IISNr isNr,
                ICallNr callNr,
                Int16 prodID,
                string activationCode)
        {
            // Same steps as ActivateLicenseForAddress, but the target is given by call number in
            // the CN parameter instead of an address in AA.
            lock (lockObjectActivateLicenseForCallNr)
            {
                InterfaceFilesInterface.IMessage msgSend;
                InterfaceFilesInterface.IMessage msgReceive;

                if (!this.InterfaceDefinition.GetSendAndReceiveMessage(
                        "LicActivateAddress",
                        out msgSend,
                        out msgReceive))
                {
                    Error = CommunicationError.ErrInconsistency;
                    return null;
                }

                UInt16 trid = GetNextRandomNumber();
                msgSend.SetParamValue(new MessageParamValueIS("IS", isNr));
                msgSend.SetParamValue(new MessageParamValueWord("TRID", trid));
                msgSend.SetParamValue(new MessageParamValueCallNr("CN", callNr));
                string pid = "A" + prodID.ToString("000");
                msgSend.SetParamValue(new MessageParamValueString("PID", pid.Substring(0, 4)));
                msgSend.SetParamValue(new MessageParamValueString("CODE", activationCode.Substring(0, 20)));

                msgReceive.SetParamValue(new MessageParamValueIS("IS", isNr));
                msgReceive.SetParamValue(new MessageParamValueWord("TRID", trid));

                IDataReceived data = ExecuteMessageResult(msgSend, msgReceive);

                ILicenseInfos returnValue = ExtractLiveData(isNr, data);

                if (returnValue != null && returnValue.Count > 0)
                {
                    return returnValue[0];
                }
            }

            return null;
        }

        /// <summary>
        /// Deactivate a license with a given index
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public ILicenseInfo DeactivateLicense(IISNr isNr, byte index)
        {
            // Deactivation identifies the license only by its directory index in II; the reply is
            // decoded like a directory entry, and its first license is returned.
            lock (lockObjectDeactivateLicense)
            {
                InterfaceFilesInterface.IMessage msgSend;
                InterfaceFilesInterface.IMessage msgReceive;

                if (!this.InterfaceDefinition.GetSendAndReceiveMessage(
                        "LicDeactivate",
                        out msgSend,
                        out msgReceive))
                {
                    Error = CommunicationError.ErrInconsistency;
                    return null;
                }

                UInt16 trid = GetNextRandomNumber();
                msgSend.SetParamValue(new MessageParamValueIS("IS", isNr));
                msgSend.SetParamValue(new MessageParamValueWord("TRID", trid));
                msgSend.SetParamValue(new MessageParamValueByte("II", index));

                msgReceive.SetParamValue(new MessageParamValueIS("IS", isNr));
                msgReceive.SetParamValue(new MessageParamValueWord("TRID", trid));

                IDataReceived data = ExecuteMessageResult(msgSend, msgReceive);

                ILicenseInfos returnValue = ExtractLiveData(isNr, data);

                if (returnValue != null && returnValue.Count > 0)
                {
                    return returnValue[0];
                }
            }

            return null;
        }

        /// <summary>
        /// Read a license list for a given address
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        public ILicenseInfos GetLicenseListForAddress(IISNr isNr, IAddress address)
        {
            // Reads the license list for an address with an empty PID, unlike the overload below,
            // which sends a four-digit product id.
            lock (lockObjectGetLicenseListForAddress)
            {
                InterfaceFilesInterface.IMessage msgSend;
                InterfaceFilesInterface.IMessage msgReceive;

                if (!this.InterfaceDefinition.GetSendAndReceiveMessage(
                        "LicDirectoryReadAddress",
                        out msgSend,
                        out msgReceive))
                {
                    Error = CommunicationError.ErrInconsistency;
                    return null;
                }

                UInt16 trid = GetNextRandomNumber();
                msgSend.SetParamValue(new MessageParamValueIS("IS", isNr));
                msgSend.SetParamValue(new MessageParamValueWord("TRID", trid));
                msgSend.SetParamValue(new MessageParamValueAddress("AA", address));

                // Dummy production id!
                msgSend.SetParamValue(new MessageParamValueString("PID", string.Empty));

                msgReceive.SetParamValue(new MessageParamValueIS("IS", isNr));
                msgReceive.SetParamValue(new MessageParamValueWord("TRID", trid));

                // The whole decoded list is returned. It may be empty, or null when
                // ExecuteMessageReceiveCond gives no data.
                IDataReceived data = ExecuteMessageReceiveCond(msgSend, msgReceive);

                return ExtractLiveData(isNr, data);
            }
        }

        /// <summary>
        /// Read a license list for a given address and product id
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        public ILicenseInfos GetLicenseListForAddress(IISNr isNr, IAddress address, Int16 prodID)
        {
            // Shares its lock with the overload above, so the two list reads for an address never
            // overlap.
            lock (lockObjectGetLicenseListForAddress)
            {
                InterfaceFilesInterface.IMessage msgSend;
                InterfaceFilesInterface.IMessage msgReceive;

                if (!this.InterfaceDefinition.GetSendAndReceiveMessage(
                        "LicDirectoryReadAddress",
                        out msgSend,
                        out msgReceive))
                {
                    Error = CommunicationError.ErrInconsistency;
                    return null;
                }

                UInt16 trid = GetNextRandomNumber();
                msgSend.SetParamValue(new MessageParamValueIS("IS", isNr));
                msgSend.SetParamValue(new MessageParamValueWord("TRID", trid));
                msgSend.SetParamValue(new MessageParamValueAddress("AA", address));
                // Unlike activation, this PID has no 'A' prefix: at least four digits, cut to
                // four. For example, 42 gives "0042", and 12345 gives "12345", which is cut to
                // "1234".
                string pid = prodID.ToString("0000");
                msgSend.SetParamValue(new MessageParamValueString("PID", pid.Substring(0, 4)));

                msgReceive.SetParamValue(new MessageParamValueIS("IS", isNr));
                msgReceive.SetParamValue(new MessageParamValueWord("TRID", trid));

                IDataReceived data = ExecuteMessageReceiveCond(msgSend, msgReceive);

                return ExtractLiveData(isNr, data);
            }
        }

        /// <summary>
        /// Read a license for a given call number
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="callNr"></param>
        /// <returns></returns>
        public ILicenseInfos GetLicenseListForCallNr(IISNr isNr, ICallNr callNr)
        {
            // Same as the address list read, but the licenses are selected by call number in CN.
            lock (lockObjectGetLicenseListForCallNr)
            {
                InterfaceFilesInterface.IMessage msgSend;
                InterfaceFilesInterface.IMessage msgReceive;

                if (!this.InterfaceDefinition.GetSendAndReceiveMessage(
                        "LicDirectoryReadCallNr",
                        out msgSend,
                        out msgReceive))
                {
                    Error = CommunicationError.ErrInconsistency;
                    return null;
                }

                UInt16 trid = GetNextRandomNumber();
                msgSend.SetParamValue(new MessageParamValueIS("IS", isNr));
                msgSend.SetParamValue(new MessageParamValueWord("TRID", trid));
                msgSend.SetParamValue(new MessageParamValueCallNr("CN", callNr));

                // Dummy production id!
                msgSend.SetParamValue(new MessageParamValueString("PID", string.Empty));

                msgReceive.SetParamValue(new MessageParamValueIS("IS", isNr));
                msgReceive.SetParamValue(new MessageParamValueWord("TRID", trid));

                IDataReceived data = ExecuteMessageReceiveCond(msgSend, msgReceive);

                return ExtractLiveData(isNr, data);
            }
        }

        /// <summary>
        /// Read a license for a given call number and product id
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="callNr"></param>
        /// <returns></returns>
        public ILicenseInfos GetLicenseListForCallNr(IISNr isNr, ICallNr callNr, Int16 prodID)
        {
            lock (lockObjectGetLicenseListForCallNr)
            {
                InterfaceFilesInterface.IMessage msgSend;
                InterfaceFilesInterface.IMessage msgReceive;

                if (!this.InterfaceDefinition.GetSendAndReceiveMessage(
                        "LicDirectoryReadCallNr",
                        out msgSend,
                        out msgReceive))
                {
                    Error = CommunicationError.ErrInconsistency;
                    return null;
                }

                UInt16 trid = GetNextRandomNumber();

                msgSend.SetParamValue(new MessageParamValueIS("IS", isNr));
                msgSend.SetParamValue(new MessageParamValueWord("TRID", trid));
                msgSend.SetParamValue(new MessageParamValueCallNr("CN", callNr));

                // Same four-digit product id format as the address overload; for example, 5 gives
                // "0005".
                string pid = prodID.ToString("0000");
                msgSend.SetParamValue(new MessageParamValueString("PID", pid.Substring(0, 4)));

                msgReceive.SetParamValue(new MessageParamValueIS("IS", isNr));
                msgReceive.SetParamValue(new MessageParamValueWord("TRID", trid));

                IDataReceived data = ExecuteMessageReceiveCond(msgSend, msgReceive);

                return ExtractLiveData(isNr, data);
            }
        }

        /// <summary>
        /// Get the license for a given index
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public ILicenseInfo GetLicenseInfoForIndex(IISNr isNr, byte index)
        {
            // Reads one directory entry by index; a reply message whose first byte is 0xFF decodes
            // to nothing, and the method then returns null.
            lock (lockObjectGetLicenseInfoForIndex)
            {
                InterfaceFilesInterface.IMessage msgSend;
                InterfaceFilesInterface.IMessage msgReceive;

                if (!this.InterfaceDefinition.GetSendAndReceiveMessage(
                        "LicDirectoryReadIndex",
                        out msgSend,
                        out msgReceive))
                {
                    Error = CommunicationError.ErrInconsistency;
                    return null;
                }

                UInt16 trid = GetNextRandomNumber();
                msgSend.SetParamValue(new MessageParamValueIS("IS", isNr));
                msgSend.SetParamValue(new MessageParamValueWord("TRID", trid));
                msgSend.SetParamValue(new MessageParamValueByte("II", index));

                msgReceive.SetParamValue(new MessageParamValueIS("IS", isNr));
                msgReceive.SetParamValue(new MessageParamValueWord("TRID", trid));

                IDataReceived data = ExecuteMessageReceiveCond(msgSend, msgReceive);

                ILicenseInfos returnValue = ExtractLiveData(isNr, data);

                if (returnValue != null && returnValue.Count > 0)
                {
                    return returnValue[0];
                }
            }

            return null;
        }

        /// <summary>
        /// Move a license to a new position
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="index"></param>
        /// <param name="isNrToMoveLicense"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        public ILicenseInfo MoveLicense(IISNr isNr, byte index, IISNr isNrToMoveLicense, IAddress address)
        {
            // Sends index II, the target IS number ISTM and address AA in one request; the decoded
            // LicenseInfo is tagged with the source isNr, not isNrToMoveLicense.
            lock (lockObjectMoveLicense)
            {
                InterfaceFilesInterface.IMessage msgSend;
                InterfaceFilesInterface.IMessage msgReceive;

                if (!this.InterfaceDefinition.GetSendAndReceiveMessage(
                        "LicMove",
                        out msgSend,
                        out msgReceive))
                {
                    Error = CommunicationError.ErrInconsistency;
                    return null;
                }

                UInt16 trid = GetNextRandomNumber();
                msgSend.SetParamValue(new MessageParamValueIS("IS", isNr));
                msgSend.SetParamValue(new MessageParamValueWord("TRID", trid));
                msgSend.SetParamValue(new MessageParamValueByte("II", index));
                msgSend.SetParamValue(new MessageParamValueIS("ISTM", isNrToMoveLicense));
                msgSend.SetParamValue(new MessageParamValueAddress("AA", address));

                msgReceive.SetParamValue(new MessageParamValueIS("IS", isNr));
                msgReceive.SetParamValue(new MessageParamValueWord("TRID", trid));

                IDataReceived data = ExecuteMessageResult(msgSend, msgReceive);

                ILicenseInfos returnValue = ExtractLiveData(isNr, data);

                if (returnValue != null && returnValue.Count > 0)
                {
                    return returnValue[0];
                }
            }

            return null;
        }

        /// <summary>
        /// Change the address of an existing license
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="index"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        public ILicenseInfo ChangeLicenseAddress(IISNr isNr, byte index, IAddress address)
        {
            // Sends index II and the new address AA; like the directory reads, it runs through
            // ExecuteMessageReceiveCond and returns the first decoded license.
            lock (lockObjectChangeLicenseAddress)
            {
                InterfaceFilesInterface.IMessage msgSend;
                InterfaceFilesInterface.IMessage msgReceive;

                if (!this.InterfaceDefinition.GetSendAndReceiveMessage(
                        "LicDirectoryChangeAddress",
                        out msgSend,
                        out msgReceive))
                {
                    Error = CommunicationError.ErrInconsistency;
                    return null;
                }

                UInt16 trid = GetNextRandomNumber();
                msgSend.SetParamValue(new MessageParamValueIS("IS", isNr));
                msgSend.SetParamValue(new MessageParamValueWord("TRID", trid));
                msgSend.SetParamValue(new MessageParamValueByte("II", index));
                msgSend.SetParamValue(new MessageParamValueAddress("AA", address));

                msgReceive.SetParamValue(new MessageParamValueIS("IS", isNr));
                msgReceive.SetParamValue(new MessageParamValueWord("TRID", trid));

                IDataReceived data = ExecuteMessageReceiveCond(msgSend, msgReceive);

                ILicenseInfos returnValue = ExtractLiveData(isNr, data);

                if (returnValue != null && returnValue.Count > 0)
                {
                    return returnValue[0];
                }
            }

            return null;
        }

        /// <summary>
        /// Create the serial number
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="licenseData"></param>
        public string CreateSerialNumber(IISNr isNr, ILicLiveData licenseData)
        {
            // Takes the activation-for-address lock rather than a lock of its own, so it waits for
            // any running ActivateLicenseForAddress call.
            lock (lockObjectActivateLicenseForAddress)
            {
                InterfaceFilesInterface.IMessage msgSend;
                InterfaceFilesInterface.IMessage msgReceive;

                if (!this.InterfaceDefinition.GetSendAndReceiveMessage(
                        "CreateSerialNumber",
                        out msgSend,
                        out msgReceive))
                {
                    Error = CommunicationError.ErrInconsistency;
                    return null;
                }

                UInt16 trid = GetNextRandomNumber();
                msgSend.SetParamValue(new MessageParamValueIS("IS", isNr));
                msgSend.SetParamValue(new MessageParamValueWord("TRID", trid));
                // Same 'A' plus three-digit product id as activation, cut to four characters.
                string pid = "A" + licenseData.ProductID.ToString("000");
                msgSend.SetParamValue(new MessageParamValueString("PID", pid.Substring(0, 4)));

                // The code is 'E', the license type with at least three digits, '0', the serial
                // number as stored, 'E' and the checksum with at least three digits. For example,
                // type 12, serial "234567890" and checksum 45 give "E0120234567890E045". Unlike
                // activation, the code is not cut to 20 characters.
                string code = "E" + licenseData.LicenseType.ToString("000") +
                              "0" + licenseData.SerialNumber +
                              "E" + licenseData.LicChecksum.ToString("000");
                msgSend.SetParamValue(new MessageParamValueString("CODE", code));

                msgReceive.SetParamValue(new MessageParamValueIS("IS", isNr));
                msgReceive.SetParamValue(new MessageParamValueWord("TRID", trid));

                // The reply is not decoded as a license; only the raw bytes of its first message
                // are used.
                IDataReceived data = ExecuteMessageResult(msgSend, msgReceive);

                if ((data != null) && data.Messages.Count > 0)
                {
                    // Skip the first byte
                    byte[] bytes = data.Messages[0].Data;
                    // An empty first message falls through to string.Empty.
                    if (bytes.Length > 0)
                    {
                        // Converts every byte after the first to hex text, so a reply of n bytes
                        // yields n - 1 converted bytes.
                        return Functions.Conversions.BytesToHexString(bytes, 1, bytes.Length - 1);
                    }
                }
            }
            // Returned when no data or no reply message arrived; a missing message definition
            // returns null instead.
            return string.Empty;
        }

        #region Utility Functions

        /// <summary>
        /// Extract the license data
        /// </summary>
        /// <param name="isNr"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private ILicenseInfos ExtractLiveData(IISNr isNr, IDataReceived data)
        {
            // Stays null when data is null, so callers can tell "no reply" (null) from "reply
            // without licenses" (an empty list).
            ILicenseInfos ret = null;

            if (data != null)
            {
                ret = new LicenseInfos();

                foreach (Lanbevel.Communication.MessageLayer.ICMessage message in data.Messages)
                {
                    // Each reply message is read as raw bytes: index in byte 0, address in byte 1,
                    // license data in bytes 2 to 14 and the activation code in bytes 15 to 24.
                    var bytes = (byte[])message;

                    // Messages shorter than two bytes are skipped without setting any error.
                    if (bytes.Length >= 2)
                    {
                        // The LicenseInfo address comes from byte 1, the same byte later stored in
                        // licDat.Address.
                        IAddress address = new Address(bytes[1]);
                        var licInfo = new LicenseInfo(isNr, address);

                        if (bytes.Length >= 2)
                        {
                            var licDat = new LicLiveData();

                            licDat.LicenseIndex = (byte)bytes[0];
                            // Index 0xFF drops the whole message: no LicenseInfo is added for it,
                            // even if activation code bytes follow.
                            if (licDat.LicenseIndex == 0xFF)
                            {
                                // NA
                                continue;
                            }

                            // Not equipped
                            if (licDat.LicenseIndex >= 0xE0)
                            { // Not equipped
                                // Indices 0xE0 to 0xFE set Error to ErrNoLicense, but the entry is
                                // still decoded and returned; later messages in the loop do not
                                // clear Error.
                                Error = CommunicationError.ErrNoLicense;
                            }

                            licDat.Address = bytes[1];
                            // Messages of 2 to 14 bytes produce a LicLiveData with only the index
                            // and address filled.
                            if (bytes.Length >= 15)
                            {
                                // Product id = HexToDecimal(low nibble of byte 2) * 100 +
                                // HexToDecimal(byte 3); if these give 1 and 23, the product id is
                                // 123. The high nibble of byte 2 is ignored.
                                licDat.ProductID = (short)((Functions.Numbers.HexToDecimal((byte)(0x0F & bytes[2])) * 100)
                                                            + Functions.Numbers.HexToDecimal(bytes[3]));

                                // The license type uses the same scheme on bytes 4 and 5.
                                licDat.LicenseType = (short)((Functions.Numbers.HexToDecimal((byte)(0x0F & bytes[4])) * 100)
                                                            + Functions.Numbers.HexToDecimal(bytes[5]));

                                // Generation is the high nibble of byte 6 (for example, 0x35 gives
                                // 3); byte 6 is also the first serial number part below.
                                licDat.Generation = (byte)(bytes[6] >> 4);

                                licDat.SerialNumber = string.Empty;
                                // Builds the serial number from bytes 6 to 10; each byte is run
                                // through HexToDecimal and written with at least two digits.
                                for (byte i = 0; i < 5; ++i)
                                {
                                    byte seriePart = bytes[6 + i];
                                    seriePart = Functions.Numbers.HexToDecimal(seriePart);
                                    licDat.SerialNumber += seriePart.ToString("00");
                                    // If the first part gave three digits (a value of 100 or
                                    // more), only its last two are kept, so the first part is
                                    // always two characters.
                                    if ((i == 0) && (licDat.SerialNumber.Length > 2))
                                    {
                                        licDat.SerialNumber = licDat.SerialNumber.Substring(1, 2);
                                    }
                                }

                                // Drops the first character and keeps the next nine. With parts
                                // 12, 34, 56, 78 and 90, "1234567890" becomes "234567890". If a
                                // later part gives three digits, the characters past the tenth are
                                // lost.
                                licDat.SerialNumber = licDat.SerialNumber.Substring(1, 9);

                                // The checksum uses the product id scheme on bytes 11 and 12.
                                licDat.LicChecksum = (short)((Functions.Numbers.HexToDecimal((byte)(0x0F & bytes[11])) * 100)
                                                             + Functions.Numbers.HexToDecimal(bytes[12]));
                                // The timeout is read with Functions.Numbers.ToWord starting at
                                // byte 13; the 15-byte check above keeps bytes 13 and 14 in range.
                                licDat.Timeout = Functions.Numbers.ToWord(bytes, 13, false);
                            }

                            // The live data and the optional activation code go into the same
                            // LicenseData collection, with the live data first.
                            licInfo.LicenseData.Add(licDat);
                        }

                        // Only messages of at least 25 bytes carry an activation code, in bytes 15
                        // to 24.
                        if (bytes.Length >= 25)
                        {
                            var licCode = new LicActivationCode(false);

                            licCode.Code = string.Empty; // format a 20-digit license key.
                            // Ten bytes, each written with at least two digits; a converted value
                            // of 100 or more adds a third digit and lengthens the code.
                            for (byte i = 0; i < 10; ++i)
                            {
                                byte codePart = bytes[15 + i];
                                codePart = Functions.Numbers.HexToDecimal(codePart);
                                licCode.Code += codePart.ToString("00");
                            }

                            licInfo.LicenseData.Add(licCode);
                        }

                        // Every message that passed the length and 0xFF checks adds one
                        // LicenseInfo, in reply order; the single-result methods rely on this
                        // order when they take element 0.
                        ret.Add(licInfo);
                    }
                }
            }

            return ret;
        }

        #endregion
    }
}
