/*
 * Connects the license-administration dialogs to the intercom server message layer. The caller
 * sets MessageLayer and Connect first, then Execute or SelectKeySubscriber opens a form that is
 * handed this instance. The internal helpers fetch message groups from MessageLayer by interface
 * type and pass on requests for license, synchronisation, runtime-key and restart. Most helpers
 * catch exceptions, log them as fatal and return null, false, 255 or nothing, so failures come
 * back as empty results. ISRestartMsgs, SisMsgs and Restart do not catch and let exceptions reach
 * the caller.
 */
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.Communication.ProxyCCT;
using Lanbevel.Common.DataTypes;
using log4net;
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Windows.Forms;

namespace Lanbevel.Communication.CommunicationCCT
{
    public class ISLicenseAdmin : IISLicenseAdminDetails, IISLicenseAdmin
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ISLicenseAdmin));
        /// <summary>
        /// Set from outside through MessageLayer; every message-group lookup and the ICX-Challenge
        /// flag go through it, so it must be assigned before any helper is used.
        /// </summary>
        private IMessageLayer msgLayer;
        private IConnect connect;

        public ISLicenseAdmin()
        {
        }

        /// <summary>
        /// Only this class and subclasses can read the layer back, while any caller may assign it.
        /// </summary>
        public IMessageLayer MessageLayer
        {
            protected get
            {
                return msgLayer;
            }
            set
            {
                this.msgLayer = value;
            }
        }

        /// <summary>
        /// The finally blocks of Execute and SelectKeySubscriber call Disconnect on this, so it has
        /// to be set before either is called.
        /// </summary>
        public IConnect Connect
        {
            get
            {
                return this.connect;
            }
            set
            {
                this.connect = value;
            }
        }

        public ISettingsCCT SettingsCCT
        {
            get;
            set;
        }

        public IProxyCCT ProxyCCT
        {
            get;
            set;
        }

        public IISRestartDetails ISRestatDetails
        {
            get;
            set;
        }

        /// <summary>
        /// Written only by Execute after the dialog closes; it keeps its old value if the dialog or
        /// the conversion throws.
        /// </summary>
        public UInt32 SerialNumber
        {
            get;
            set;
        }

        #region IIxsLicenseAdmin

        public byte Execute(string fileName, byte isNr, string sessionID)
        {
            try
            {
                // The form gets this instance, so it can reach the internal helpers below while it
                // is shown modally.
                XtraFormLicenseAdmin formLicenseAdmin = new XtraFormLicenseAdmin(this);
                formLicenseAdmin.FileName = fileName;
                formLicenseAdmin.InitialISNr = new ISNr(isNr);
                formLicenseAdmin.SessionID = sessionID;
                formLicenseAdmin.ShowDialog();
                // A conversion failure ends up in the catch block, which leaves SerialNumber
                // unchanged and makes the method return 255.
                this.SerialNumber = Convert.ToUInt32(formLicenseAdmin.SerialNumber);
                return (byte)formLicenseAdmin.SisPlatform;
            }
            catch (Exception exp)
            {
                Logger.Fatal("Exception in ISLicenseAdmin.Execute.", exp);
            }
            finally
            {
                // Runs on every path, including after an exception, so the connection is closed
                // once the dialog is done.
                this.connect.Disconnect();
            }
            // Reached only when the try block threw; the normal path returns the form's platform
            // value instead.
            return 255;
        }

        /// <summary>
        /// Returns the dialog's list on OK and null on any other dialog result. It returns the
        /// input list unchanged if Connect() returns false, and also if an exception is thrown
        /// before the dialog result is used.
        /// </summary>
        public IKeySubscribers SelectKeySubscriber(string fileName, IKeySubscribers keySubscribers)
        {
            try
            {
                // ICX-Challenge must be enabled.
                this.MessageLayer.ICXChallengeEnabled = true;

                // The dialog is shown only when the connection succeeds, but the finally block
                // still disconnects either way.
                if (this.Connect.Connect())
                {
                    XtraFormSelectKeySubscribers formSelectKeySubscribers = new XtraFormSelectKeySubscribers(this);
                    formSelectKeySubscribers.FileName = fileName;
                    formSelectKeySubscribers.KeySubscribers = keySubscribers;

                    if (formSelectKeySubscribers.ShowDialog() == DialogResult.OK)
                    {
                        keySubscribers = formSelectKeySubscribers.KeySubscribers;
                    }
                    else
                    {
                        // Null tells the caller the selection was cancelled, which is different
                        // from the unchanged list returned when the connection fails.
                        keySubscribers = null;
                    }
                }
            }
            catch (Exception exp)
            {
                Logger.Fatal("Exception in ISLicenseAdmin.SelectKeySubscriber.", exp);
            }
            finally
            {
                // Reseting ICX-Challenge.
                this.MessageLayer.ICXChallengeEnabled = false;
                this.Connect.Disconnect();
            }

            return keySubscribers;
        }

        public IKeySubscribers CreateKeySubscribers()
        {
            return new CCTKeySubscribers();
        }

        public IKeySubscriber CreateKeySubscriber(int isSerialNr, ushort isNr, ushort isType, ushort address, 
                                                    uint callNr, string name, ushort stationType, ushort stationExType, IMacAddress macAddress, bool isKey)
        {
            // In the default unchecked context the byte casts keep only the low eight bits, so
            // isNr 300 becomes 44. isKey is passed for two separate constructor parameters.
            return new CCTKeySubscriber(isSerialNr, new ISNr((byte)isNr), (Lanbevel.Common.Defines.IntercomServerTypes)isType, new Lanbevel.Communication.Common.DataTypes.Address((byte)address), new Lanbevel.Common.DataTypes.CallNr(callNr), name,
                                        (Lanbevel.Common.Defines.StationTypes)stationType, stationExType, isKey, isKey, macAddress);
        }

        public IMacAddress CreateMacAddress(string address)
        {
            return new CCTMacAddress(address);
        }

        public IOnlineIntercomServers GetOnlineIntercomServers()
        {
            try
            {
                // Returns null both on an exception and whenever the message layer itself returns
                // null.
                return this.MessageLayer.ISMessages.GetOnlineIntercomServers();
            }
            catch (Exception exp)
            {
                Logger.Fatal("Exception in ISLicenseAdmin.GetOnlineIntercomServers.", exp);
            }
            return null;
        }

        public ICPUObject GetCPUObject(IISNr isNr)
        {
            try
            {
                return this.MessageLayer.ISMessages.GetCPUObject(isNr);
            }
            catch (Exception exp)
            {
                Logger.Fatal("Exception in ISLicenseAdmin.GetCPUObject.", exp);
            }
            return null;
        }

        public bool DoConnect()
        {
            try
            {
                // Uses SilentConnect, while SelectKeySubscriber uses Connect(). False means either
                // the connect attempt failed or it threw.
                return this.Connect.SilentConnect();
            }
            catch (Exception exp)
            {
                Logger.Fatal("Exception in ISLicenseAdmin.Connect.", exp);
            }
            return false;
        }

        #endregion

        #region IISLicenseAdminDetails

        /// <summary>
        /// This getter and SisMsgs have no try, so a missing message layer or group throws straight
        /// to the caller.
        /// </summary>
        internal IISRestartMsgs ISRestartMsgs
        {
            get
            {
                return (IISRestartMsgs)MessageLayer.GetMessageGroup(typeof(IISRestartMsgs));
            }
        }

        internal ILicenseAdminMsgs LicenseAdminMsgs
        {
            get 
            {
                try
                {
                    return (ILicenseAdminMsgs)MessageLayer.GetMessageGroup(typeof(ILicenseAdminMsgs));
                }
                catch (Exception exp)
                {
                    Logger.Fatal("Exception in ISLicenseAdmin.LicenseAdminMsgs.", exp);
                }
                // Callers that use this right away, such as UpdateProductDefinitions or
                // GetCCTData, then hit a null reference, which their own catch logs.
                return null;
            }
        }

        internal ISisMsgs SisMsgs
        {
            get
            {
                return (ISisMsgs)MessageLayer.GetMessageGroup(typeof(ISisMsgs));
            }
        }

        internal void UpdateProductDefinitions()
        {
            try
            {
                LicenseAdminMsgs.UpdateProductDefinitions();
            }
            catch (Exception exp)
            {
                Logger.Fatal("Exception in ISLicenseAdmin.UpdateProductDefinitions.", exp);
            }
        }

        internal void GetCCTData(CCTStorage storage)
        {
            try
            {
                LicenseAdminMsgs.GetCCTData(storage);
            }
            catch (Exception exp)
            {
                Logger.Fatal("Exception in ISLicenseAdmin.GetCCTData.", exp);
            }
        }

        internal void GetLicenseData(IList<IISPasswd> intercomServers, CCTStorage storage, bool ignoreDiffPasswords)
        {
            try
            {
                LicenseAdminMsgs.GetLicenseData(intercomServers, storage, ignoreDiffPasswords);
            }
            catch (Exception exp)
            {
                Logger.Fatal("Exception in ISLicenseAdmin.GetLicenseData.", exp);
            }
        }

        internal IISNr GetConnectedIS()
        {
            try
            {
                return (IISNr)MessageLayer.ConnectedISNumber.Clone();
            }
            catch (Exception exp)
            {
                Logger.Fatal("Exception in ISLicenseAdmin.GetConnectedIS.", exp);
            }
            return null;
        }

        internal void DoSynchronisation(ILicAdminSyncTasks tasks, SyncDirections syncDirection)
        {
            try
            {
                ILicenseAdminMsgs licenseAdminMsgs = LicenseAdminMsgs;
                // The message group is fetched before connecting. Whether the silent connect
                // succeeded is passed on as the resetAddress flag.
                bool resetAddress = DoConnect();
                licenseAdminMsgs.DoSynchronisation(tasks, syncDirection, resetAddress);
            }
            catch (Exception exp)
            {
                Logger.Fatal("Exception in ISLicenseAdmin.DoSynchronisation.", exp);
            }
        }

        internal ILicenseInfo GetLicenseForIndex(IISNr isNr, byte index)
        {
            try
            {
                // Get license data for the intercom server.
                IList<ILicenseInfo> licenseList = MessageLayer.LicenseMsgs.GetLicenseListForAddress(isNr, new Lanbevel.Communication.Common.DataTypes.Address(0));

                // The list is requested with address 0. The first entry whose live LicenseIndex
                // equals index wins, and null means no match or an error.
                foreach (ILicenseInfo licenseInfo in licenseList)
                {
                    if (licenseInfo.LiveData.LicenseIndex == index)
                    {
                        return licenseInfo;
                    }
                }
            }
            catch (Exception exp)
            {
                Logger.Fatal("Exception in ISLicenseAdmin.GetLicenseForIndex.", exp);
            }
            // License not found.
            return null;
        }

        internal ISisDeviceRuntimeKey GetRuntimeKey(IISNr isNr)
        {
            try
            {
                // Reads the runtime key through MessageLayer.SisMsgs, while UpdateKeySubscriber
                // uses the message group from the SisMsgs property.
                return this.MessageLayer.SisMsgs.GetSisRuntimeKey(isNr);
            }
            catch (Exception exp)
            {
                Logger.Fatal("Exception in ISLicenseAdmin.GetRuntimeKey.", exp);
            }
            return null;
        }

        internal ISisDeviceRuntimeKey UpdateKeySubscriber(IISNr isNr, short numberRemainingAdresses, PhysicalAddress macAddress)
        {
            ISisDeviceRuntimeKey deviceRuntimeKey = null;
            try
            {
                // Stays null if the copy-protection call throws, so callers cannot tell an
                // exception from a null reply.
                deviceRuntimeKey = this.SisMsgs.DeviceCopyProtection(isNr, numberRemainingAdresses, macAddress);
            }
            catch (Exception exp)
            {
                Logger.Fatal("Exception in ISLicenseAdmin.UpdateKeySubscriber.", exp);
            }
            return deviceRuntimeKey;
        }

        internal void Restart(IList<IISNr> restartISs)
        {
            // Not wrapped in try, so restart failures reach the caller. Both flags are passed as
            // false.
            this.ISRestartMsgs.Execute(restartISs, false, false);
        }

        #endregion
    }
}
