namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Calibration state of a station with cell sensing (byte 1 of the state answer).
    /// </summary>
    public enum CalibrationStates : byte
    {
        Invalid = 0,
        NoCellSensing = 0xFF
    }

    public enum CellSensingError
    {
        ErrorState,
        ErrorNotCalibrationMode
    }

    public delegate void CellSensingErrorEventHandler(ICellSensingData stationData, CellSensingError cellSensingError);

    public delegate void StationQueryEventHandler(ICellSensingData station);
}

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Fixed subscriber addresses of an intercom server that cell sensing talks to.
    /// </summary>
    public enum Addresses : byte
    {
        FriendOrFoeIC = 0xF0
    }
}
