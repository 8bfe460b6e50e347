/*
 * Describes one station for cell sensing: the intercom server and address that reach it, its call
 * number, calibration mode and state, and EF version, with a Clone that returns object.
 */
using System;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of CellSensingData that its callers use.
    /// </summary>
    public interface ICellSensingData
    {
        IISNr IntercomServer { get; set; }
        IAddress Address { get; set; }
        ICallNr CallNr { get; set; }
        byte CalibrationMode { get; set; }
        CalibrationStates CalibrationState { get; set; }
        IVersionInfo VersionEF { get; set; }
        object Clone();
    }
}
