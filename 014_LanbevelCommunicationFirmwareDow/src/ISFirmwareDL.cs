/*
 * Runs the firmware download dialog: Execute opens a connection, shows the form, and disconnects
 * afterwards. The other members wrap the message layer, connection and settings, which callers
 * assign through the properties before use. Most wrappers log any exception as fatal and return
 * null, false or nothing, so callers see a failure as an empty result. ISRestartMsgs and the
 * property accessors let exceptions through.
 */
using System;
using System.Collections.Generic;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.MessageLayer;
using System.Windows.Forms;
using Lanbevel.Common.DataTypes;
using log4net;

namespace Lanbevel.Communication.FirmwareDownload
{
    public class ISFirmwareDL : IISFirmwareDLDetails, IISFirmwareDL
    {
        IISRestartInternal isRestartInternal;
        IMessageLayer msgLayer;
        IConnect connect;
        ISettingsCCT settingsCCT; 
        static readonly ILog Logger = LogManager.GetLogger("Communication");

        public ISFirmwareDL()
        {
        }

        /// <summary>
        /// Anyone can set it, but only this class and derived classes can read it. Every message
        /// call goes through it, so it must be set first.
        /// </summary>
        public IMessageLayer MessageLayer
        {
            protected get
            {
                return msgLayer;
            }
            set
            {
                msgLayer = value;
            }
        }

        public IISRestartDetails ISRestartDetails
        {
            get
            {
                return isRestartInternal;
            }
            set
            {
                // The setter casts, so a value that doesn't implement IISRestartInternal throws
                // InvalidCastException.
                isRestartInternal = (IISRestartInternal)value;
            }
        }
        public IConnect Connect
        {
            get
            {
                return connect;
            }
            set
            {
                connect = value;
            }
        }
        public ISettingsCCT SettingsCCT
        {
            get
            {
                return settingsCCT;
            }
            set
            {
                settingsCCT = value;
            }
        }


        /// <summary>
        /// The dialog opens when Connect succeeds or when it reports that a password should be
        /// sent, and that flag is passed on to the form. Disconnect sits in finally, so it runs
        /// after the dialog closes, when nothing was shown, and after a logged exception.
        /// </summary>
        public void Execute(string fileName)
        {
            try
            {
                bool sendPasswordToIS;
                if (connect.Connect(out sendPasswordToIS) || sendPasswordToIS)
                {
                    XtraFormISFirmwareDL isForm = new XtraFormISFirmwareDL(this, sendPasswordToIS);
                    isForm.FileName = fileName;
                    isForm.ShowDialog();
                }
                return;
            }
            catch (Exception err)
            {
                Logger.Fatal("Exception in ISFirmwareDL.Execute.", err);
            }
            finally
            {
                connect.Disconnect();
            }
            return;
        }

        public IOnlineIntercomServers GetOnlineIntercomServers()
        {
            try
            {
                return MessageLayer.ISMessages.GetOnlineIntercomServers();
            }
            catch (Exception err)
            {
                Logger.Fatal("Exception in ISFirmwareDL.GetOnlineIntercomServers.", err);
            }
            return null;
        }

        public ICPUObject GetCPUObject(IISNr isNr)
        {
            try
            {
                return MessageLayer.ISMessages.GetCPUObject(isNr);
            }
            catch (Exception err)
            {
                Logger.Fatal("Exception in ISFirmwareDL.GetCPUObject.", err);
            }
            return null;
        }

        internal IISFirmwareDLMsgs ISFirmwareDLMsgs
        {
            get
            {
                try
                {
                    // A null result means the lookup or cast failed and was logged.
                    // RemoteUpdateGui checks for null; the other callers use the result inside
                    // their own try.
                    return (IISFirmwareDLMsgs)MessageLayer.GetMessageGroup(typeof(IISFirmwareDLMsgs));
                }
                catch (Exception ex)
                {
                    Logger.Fatal("Exception in ISFirmwareDL.ISFirmwareDLMsgs.", ex);
                }
                return null; 
            }
        }

        internal IISRestartMsgs ISRestartMsgs
        {
            // There is no try here, so exceptions from the lookup or the cast reach the caller.
            get { return (IISRestartMsgs)MessageLayer.GetMessageGroup(typeof(IISRestartMsgs)); }
        }

        internal void GetDownloadData(List<IISPasswd> intercomServers, bool dataWithNames, bool ignoreDiffPasswords)
        {
            try
            {
                ISFirmwareDLMsgs.GetDownloadData(intercomServers, dataWithNames, ignoreDiffPasswords);
            }
            catch (Exception err)
            {
                Logger.Fatal("Exception in ISFirmwareDL.GetDownloadData.", err);
            }
        }

        internal IISNr GetConnectedIS()
        {
            try
            {
                // Any exception here is logged and gives null.
                return (IISNr)MessageLayer.ConnectedISNumber.Clone();
            }
            catch (Exception err)
            {
                Logger.Fatal("Exception in ISFirmwareDL.GetConnectedIS.", err);
            }
            return null;
        }

        internal void ExecuteDownload(IFirmwareFiles firmwareFiles)
        {
            try
            {
                ISFirmwareDLMsgs.ExecuteDownload(firmwareFiles);
            }
            catch (Exception err)
            {
                Logger.Fatal("Exception in ISFirmwareDL.ExecuteDownload.", err);
            }
        }


        /// <summary>
        /// Returns false both when the message group is unavailable and when the call throws.
        /// </summary>
        public bool RemoteUpdateGui(IISNr isNr)
        {
            try
            {
                IISFirmwareDLMsgs msgs = ISFirmwareDLMsgs;
                if (msgs != null)
                {
                    return msgs.RemoteUpdateGui(isNr);
                }
            }
            catch (Exception err)
            {
                Logger.Fatal("Exception in ISFirmwareDL.RemoteUpdateGui.", err);
            }
            return false;
        }
    }
}
