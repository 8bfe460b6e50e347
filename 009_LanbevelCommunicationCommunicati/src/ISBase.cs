/*
 * Wraps calls to an injected message layer and connection for one intercom server, logging any
 * exception and returning a fallback value instead of throwing. MessageLayer, Connect and
 * SettingsCCT are set through properties after the parameterless constructor, so they must be
 * assigned before any method runs. GetSisVersionObject requests the SIS version object, strips
 * framing characters from the first reply message and reads a string from a fixed offset. The
 * other two methods forward to the message layer or the connection.
 */
using System;

using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.Defines;
using Lanbevel.Communication.Common.Utils;
using Lanbevel.Communication.MessageLayer;

namespace Lanbevel.Communication.CommunicationCCT {
    public class ISBase : IISBase {
        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger("Communication");

        /// <summary>
        /// Prefix removed from the version text when present: a read value of "lanbevel-sis=X"
        /// makes the method return "X".
        /// </summary>
        private static string lanbevelSisPackage = "lanbevel-sis=";

        public ISBase() {
        }

        public IMessageLayer MessageLayer {
            get;
            set;
        }

        public IConnect Connect {
            get;
            set;
        }

        public ISettingsCCT SettingsCCT {
            get;
            set;
        }

        /// <summary>
        /// Returns an empty string when no reply arrives or an exception is logged. Otherwise it
        /// returns whatever LineReader.ReadString yields, with any "lanbevel-sis=" prefix removed.
        /// </summary>
        public String GetSisVersionObject(IISNr isNr, uint masterId) {
            string sisVersion = string.Empty;
            try {
                IDataReceived dataReceived = this.MessageLayer.SisMsgs.GetSpecificSisObject(isNr, masterId, DataLineTag.SISVersion, 0, 1);
                if (dataReceived != null) {
                    // Only the first received message is decoded, and any further messages in the
                    // reply are ignored.
                    byte[] msgBytes = (byte[])dataReceived.Messages[0];
                    string value = dataReceived.MessageToString(msgBytes);
                    if (value != null && value.Length >= 28) {
                        // Drops the first six and the last two characters before reading, so a
                        // 40-character reply leaves 32 characters, and LineReader then starts at
                        // position 26 of that trimmed text.
                        value = value.Substring(6);
                        value = value.Substring(0, value.Length - 2);
                        int tmpByteStreamPos = 26;
                        sisVersion = LineReader.ReadString(value, ref tmpByteStreamPos);
                        if( sisVersion != null && sisVersion.StartsWith(lanbevelSisPackage) ) {
                            sisVersion = sisVersion.Substring(lanbevelSisPackage.Length);
                        }
                    }
                }
                return sisVersion;
            }
            catch (Exception ex) {
                Logger.Error("Exception in method \"ISBase.GetSisVersionObject\"!", ex);
            }
            return sisVersion;
        }

        public IOnlineIntercomServers GetOnlineIntercomServers() {
            try {
                return this.MessageLayer.ISMessages.GetOnlineIntercomServers();
            }
            catch (Exception ex) {
                // On failure callers get null, so they must check the result before using it.
                Logger.Fatal("Exception in ISBase.GetOnlineIntercomServers.", ex);
            }
            return null;
        }

        /// <summary>
        /// Any exception is logged and reported as ReconnectResponse.NoConnection instead of being
        /// rethrown.
        /// </summary>
        public ReconnectResponse Reconnect(IISNr isNr) {
            try {
                return this.Connect.Reconnect(isNr);
            }
            catch (Exception ex) {
                Logger.Fatal("Exception in ISBase.Reconnect.", ex);
            }
            return ReconnectResponse.NoConnection;
        }
    }
}
