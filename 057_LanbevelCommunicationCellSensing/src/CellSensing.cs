/*
 * Manages a cell sensing session on top of a message layer and a connection object. MessageLayer
 * and Connect must be set before use, because every method reaches one of them. Execute connects,
 * shows the cell sensing form with this instance as its owner, and then disconnects. The form is
 * presumably the caller of the internal methods, which forward station data and firmware download
 * requests to message groups looked up from the message layer. Every failure is logged as fatal
 * and swallowed, so callers see only null or no effect.
 */
using System;
using System.Collections.Generic;
using log4net;
using Lanbevel.Common;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.MessageLayer;

namespace Lanbevel.Communication.CellSensing
{
    public class CellSensing : ICellSensingDetails, ICellSensing
    {
        /// <summary>
        /// Set only through MessageLayer. While it is null, every member that uses it throws inside
        /// its try block, logs the error and returns null or nothing.
        /// </summary>
        private IMessageLayer msgLayer;

        public CellSensing()
        {
        }

        #region Properties

        /// <summary>
        /// Hält das verwendete IMessageLayer-Objekt.
        /// </summary>
        public IMessageLayer MessageLayer
        {
            get { return msgLayer; }
            set { msgLayer = value; }
        }

        /// <summary>
        /// Hält das verwendete IConnect-Objekt.
        /// </summary>
        private IConnect connect;
        public IConnect Connect
        {
            get { return connect; }
            set { connect = value; }
        }

        private ISettingsCCT settingsCCT;
        public ISettingsCCT SettingsCCT
        {
            get { return settingsCCT; }
            set { settingsCCT = value; }
        }
        #endregion

        #region Internal properties

        /// <summary>
        /// Holt die Schnittstelle zur IS Firmware-Download-Kommunikation.
        /// </summary>
        internal IISFirmwareDLMsgs ISFirmwareDLMsgs
        {
            // The message group is looked up again on every read and is not cached. A failed
            // lookup or a failed cast is logged, and the getter returns null.
            get
            {
                try
                {
                    return (IISFirmwareDLMsgs)MessageLayer.GetMessageGroup(typeof(IISFirmwareDLMsgs));
                }
                catch (Exception exc)
                {
                    Logger.Fatal("Exception in CellSensing.ISFirmwareDLMsgs.", exc);
                }
                return null;
            }
        }

        /// <summary>
        /// Holt die Schnittstelle zur Cell-Sensing-Kommunikation.
        /// </summary>
        internal ICellSensingMsgs ISCellSensingMsgs
        {
            // Same lookup and null-on-failure handling as ISFirmwareDLMsgs, but for the cell
            // sensing message group.
            get
            {
                try
                {
                    return (ICellSensingMsgs)MessageLayer.GetMessageGroup(typeof(ICellSensingMsgs));
                }
                catch (Exception exc)
                {
                    Logger.Fatal("Exception in CellSensing.CellSensingMsgs.", exc);
                }
                return null;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Startet das Cell-Sensing-Modul.
        /// </summary>
        public void Execute()
        {
            try
            {
                // The form opens only when Connect returns true. ShowDialog blocks until the user
                // closes it, so the session stays open for the whole dialog.
                if (connect.Connect())
                {
                    XtraFormCellSensing frmCellSensing = new XtraFormCellSensing(this);
                    frmCellSensing.ShowDialog();
                }
            }
            catch (Exception exc)
            {
                Logger.Fatal("Exception in CellSensing.Execute.", exc);
            }
            finally
            {
                // Runs after a normal close, after Connect returns false, and after a caught
                // exception, so Disconnect is called even when no connection was made.
                connect.Disconnect();
            }
        }

        public IOnlineIntercomServers GetOnlineIntercomServers()
        {
            try
            {
                // Goes through MessageLayer.ISMessages rather than a message group lookup. Callers
                // must check for null, which is returned on any failure.
                return MessageLayer.ISMessages.GetOnlineIntercomServers();
            }
            catch (Exception exc)
            {
                Logger.Fatal("Exception in CellSensing.GetOnlineIntercomServers.", exc);
            }
            return null;
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Fragt den Firmware-Image von den IS ab.
        /// </summary>
        internal void GetDownloadData(List<IISPasswd> intercomServers, bool dataWithNames, bool ignoreDiffPasswords)
        {
            try
            {
				// When the getter has returned null, this call throws a NullReferenceException.
				// The catch below logs it, and the caller gets no sign of failure.
				ISFirmwareDLMsgs.GetDownloadData(intercomServers, dataWithNames, ignoreDiffPasswords);
            }
            catch (Exception exc)
            {
                Logger.Fatal("Exception in CellSensing.GetDownloadData.", exc);
            }
        }

        /// <summary>
        /// Gibt die aktuell verbundene IS-Nummer zurück.
        /// </summary>
        internal IISNr GetConnectedIS()
        {
            try
            {
                // The connected number is cast to ICloneable, and the result of Clone is cast back
                // to IISNr. A null value or a failed cast is logged, and null is returned.
                return (IISNr)((ICloneable)MessageLayer.ConnectedISNumber).Clone();
            }
            catch (Exception exc)
            {
                Logger.Fatal("Exception in CellSensing.GetConnectedIS.", exc);
            }
            return null;
        }

        /// <summary>
        /// Hands the station collection to the cell sensing message group. Errors are logged only,
        /// as in SendMode.
        /// </summary>
        internal void QueryState(ICellSensingDatas stations)
        {
            try
            {
                ISCellSensingMsgs.QueryState(stations);
            }
            catch (Exception exc)
            {
                Logger.Fatal("Exception in CellSensing.QueryState.", exc);
            }
        }

        internal void SendMode(ICellSensingDatas stations)
        {
            try
            {
                ISCellSensingMsgs.SendMode(stations);
            }
            catch (Exception exc)
            {
                Logger.Fatal("Exception in CellSensing.SendMode.", exc);
            }
        }
        #endregion

        #region Private fields
        /// <summary>
        /// A single static logger named "Communication" is shared by all instances and is used by
        /// every catch block.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger("Communication");
        #endregion
    }
}
