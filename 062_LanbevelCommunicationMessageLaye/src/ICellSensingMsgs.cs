/*
 * QueryState and SendMode take a station list and return nothing; OnStationQuery reports a single
 * ICellSensingData and OnCellSensingError a station with a CellSensingError value.
 */
using System.Threading;
using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.InterfaceFilesInterface;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of CellSensingMsgs that its callers use.
    /// </summary>
    public interface ICellSensingMsgs : IAddInBaseISEvents, IMessageGroup
    {
        event CellSensingErrorEventHandler OnCellSensingError;
        event StationQueryEventHandler OnStationQuery;
        void QueryState(ICellSensingDatas stations);
        void SendMode(ICellSensingDatas stations);
    }
}
