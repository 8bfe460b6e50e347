/*
 * Runs cell sensing reads and writes for a set of stations on a worker thread and reports each
 * result through events. QueryState and SendMode each start a new thread that resolves the
 * friend-or-foe address for the connected intercom server, walks the stations grouped by server,
 * calls the device messages for each station and updates the caller's station objects in place.
 * Station and error events are invoked directly on that worker thread. The message layer must have
 * been set through IMessageGroupInternals before either call.
 */
using System.Threading;
using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.InterfaceFilesInterface;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Provides all methods to communicate with CellSensing messages.
    /// </summary>
    public class CellSensingMsgs : AddInBaseISEvents, ICellSensingMsgs, IMessageGroupInternals
    {
        // ReSharper disable once UnusedMember.Local
        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger("Communication");

        /// <summary>
        /// Hold the most recently started worker threads; a new call replaces the reference without
        /// waiting for the previous thread.
        /// </summary>
        private Thread threadQueryState;
        private Thread threadSendMode;

        public IThreadSafeReceiveConditions ReceiveConditions
        {
            get { return null; }
        }

        /// <summary>
        /// Set by the owning message layer; DetermineICXAddress and both workers read MessageLayer,
        /// so this must happen before QueryState or SendMode.
        /// </summary>
        IMessageLayerEx IMessageGroupInternals.MessageLayer
        {
            set { MessageLayer = value; }
        }

        // The event definitions

        /// <summary>
        /// Fires if a cell sensing error occurred.
        /// </summary>
        public event CellSensingErrorEventHandler OnCellSensingError;

        /// <summary>
        /// Fires after a <see cref="QueryState" /> method has been executed.
        /// </summary>
        public event StationQueryEventHandler OnStationQuery;

        public CellSensingMsgs()
        {
        }

        /// <summary>
        /// Determines if a data block should be received or not.
        /// </summary>
        public bool DataReceiveEvent(IDataReceived dataReceived)
        {
            return false;
        }

        public IMessage GetInterfaceDefinitionMessage(string methodName)
        {
            return null;
        }

        /// <summary>
        /// Queries the state of cell sensing for all given station number.
        /// </summary>
        /// <param name="stations">The stations.</param>
        public void QueryState(ICellSensingDatas stations)
        {
            // CancelEvent is reset before the worker starts, and the method returns as soon as the
            // thread is running; results arrive only through the events.
            CancelEvent.Reset();

            CellSensingThreadData data = new CellSensingThreadData(stations);

            this.threadQueryState = new Thread(this.RunQueryState);
            this.threadQueryState.Name = "CellSensingAddIn QueryState thread";
            this.threadQueryState.Start(data);
        }

        /// <summary>
        /// Same pattern as QueryState, but the worker writes each station's CalibrationMode instead
        /// of reading it.
        /// </summary>
        public void SendMode(ICellSensingDatas stations)
        {
            CancelEvent.Reset();

            CellSensingThreadData data = new CellSensingThreadData(stations);

            this.threadSendMode = new Thread(this.RunSendMode);
            this.threadSendMode.Name = "CellSensingAddIn SendMode thread";
            this.threadSendMode.Start(data);
        }

        /// <summary>
        /// Dispose the IInterfaceFilesMessages interface.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Makes the base class's communication error notification callable publicly and forwards
        /// it unchanged.
        /// </summary>
        public CommunicationErrorResponse FireOnCommunicationError(IISNr isNr)
        {
            return base.FireOnCommunicationError(isNr);
        }

        /// <summary>
        /// Error notifications are dropped once the operation is canceled, while FireOnStationQuery
        /// has no such check.
        /// </summary>
        private void FireOnCellSensingError(ICellSensingData stationData, CellSensingError cellSensingError)
        {
            if ((this.OnCellSensingError != null) && (this.Canceled == false))
            {
                this.OnCellSensingError(stationData, cellSensingError);
            }
        }

        private void FireOnStationQuery(ICellSensingData station)
        {
            if (this.OnStationQuery != null)
            {
                this.OnStationQuery(station);
            }
        }

        /// <summary>
        /// Starts from the fixed FriendOrFoeIC address, which is kept for CIS, CI168E, CIS1U and
        /// CI168EFem8Ext servers. For any other server type it asks the intercom server messages
        /// for the address of an empty call number and uses a clone of that address, falling back
        /// to the fixed one when the lookup fails or yields null.
        /// </summary>
        private IAddress DetermineICXAddress(IISNr isNr)
        {
            IntercomServerTypes isType = (IntercomServerTypes)MessageLayer.ISMessages.GetCPUObject(isNr).ISType;
            IAddress friendOrFoeAdr = new Address((byte)Addresses.FriendOrFoeIC); // NonLocking for CIS, CI168, CI168E, CI168EFem8Ext
            switch (isType)
            {
                case IntercomServerTypes.CIS:
                case IntercomServerTypes.CI168E:
                case IntercomServerTypes.CIS1U:
                case IntercomServerTypes.CI168EFem8Ext:
                    break;

                default:
                    IISNr isNrTmp;
                    IAddress iCXCellAdr;
                    if (MessageLayer.ISMessages.GetAddressForCallNr(new CallNr(), out isNrTmp, out iCXCellAdr))
                    {
                        if (iCXCellAdr != null)
                        {
                            friendOrFoeAdr = (IAddress)iCXCellAdr.Clone();
                        }
                    }
                    break;
            }
            return friendOrFoeAdr;
        }


        private void RunQueryState(object dataObj)
        {
            ICellSensingDatas stations = ((CellSensingThreadData)dataObj).Stations;

            // The connected server is cloned once and passed as master to every request, together
            // with the friend-or-foe address computed for it.
            IISNr masterIs = (IISNr)MessageLayer.ConnectedISNumber.Clone();
            IAddress friendOrFoeAdr = DetermineICXAddress(masterIs);

            int count = stations.Count;
            int progress = 0;

            // Stations are processed grouped by intercom server, in the order the servers first
            // appear, not in plain list order.
            foreach (IISNr isNr in stations.IntercomServers)
            {
                foreach (var station in stations.GetStationsForIS(isNr))
                {
                    // Cancellation is checked before each request; this break leaves only the
                    // inner loop, so the check after it stops the outer loop as well.
                    if (this.Canceled)
                    {
                        break;
                    }

                    IDataReceived dataReceived = this.MessageLayer.DeviceMessages.ReadCellSensing(
                            isNr,
                            station.CallNr,
                            station.Address,
                            masterIs,
                            friendOrFoeAdr);
                    // A null reply counts as a failed read and raises ErrorState; a reply copies
                    // mode, state and a clone of the version into the caller's station object.
                    if (dataReceived != null)
                    {
                        ICellSensingData stationData = new CellSensingData(dataReceived);
                        station.CalibrationMode = stationData.CalibrationMode;
                        station.CalibrationState = stationData.CalibrationState;
                        station.VersionEF = stationData.VersionEF != null ? (IVersionInfo)stationData.VersionEF.Clone() : null;
                        FireOnStationQuery(station);
                    }
                    else
                    {
                        FireOnCellSensingError(station, CellSensingError.ErrorState);
                    }

                    progress++;
                    // Integer percentage of all stations, e.g. 3 stations give 33, 66 and 100;
                    // count is nonzero whenever this runs, so an empty list only fires finished.
                    byte percentProgress = (byte)(progress * 100 / count);
                    FireOnProgress(percentProgress);
                }
                if (this.Canceled)
                {
                    break;
                }
            }
            // Reports true only when the loops ran to the end without cancellation.
            FireOnFinished(!this.Canceled);
        }

        private void RunSendMode(object dataObj)
        {
            ICellSensingDatas stations = ((CellSensingThreadData)dataObj).Stations;

            IISNr masterIs = (IISNr)MessageLayer.ConnectedISNumber.Clone();
            IAddress friendOrFoeAdr = DetermineICXAddress(masterIs);

            int count = stations.Count;
            int progress = 0;

            foreach (IISNr isNr in stations.IntercomServers)
            {
                foreach (var station in stations.GetStationsForIS(isNr))
                {
                    if (this.Canceled)
                    {
                        break;
                    }

                    // Stations marked NoCellSensing get no write and do not advance progress, so
                    // the final percentage can stay below 100, e.g. 4 stations with one skipped
                    // give 25, 50 and 75.
                    if (station.CalibrationState != CalibrationStates.NoCellSensing)
                    {
                        IDataReceived dataReceived = this.MessageLayer.DeviceMessages.WriteCellSensing(
                            isNr,
                            station.CallNr,
                            station.Address,
                            masterIs,
                            friendOrFoeAdr,
                            station.CalibrationMode);
                        if (dataReceived != null)
                        {
                            ICellSensingData confirmedStationData = new CellSensingData(dataReceived);
                            // A reply whose mode differs from the requested one raises
                            // ErrorNotCalibrationMode, but the station is still updated with the
                            // reply values and OnStationQuery still fires.
                            if (confirmedStationData.CalibrationMode != station.CalibrationMode)
                            {
                                // Something went wrong
                                FireOnCellSensingError(station, CellSensingError.ErrorNotCalibrationMode);
                            }
                            station.CalibrationMode = confirmedStationData.CalibrationMode;
                            station.CalibrationState = confirmedStationData.CalibrationState;
                            station.VersionEF = confirmedStationData.VersionEF;
                            FireOnStationQuery(station);
                        }
                        else
                        {
                            FireOnCellSensingError(station, CellSensingError.ErrorState);
                        }

                        progress++;
                        byte percentProgress = (byte)(progress * 100 / count);
                        FireOnProgress(percentProgress);
                    }
                }
                if (this.Canceled)
                {
                    break;
                }
            }
            FireOnFinished(!this.Canceled);
        }
    }
}
