using System;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of StationInputDetails that its callers use.
    /// </summary>
    public interface IStationInputDetails
    {
        bool IsStationInput { get; }
        IAddress ClientAddress { get; }
        byte Port { get; }
        bool IsSubdevicePort { get; }
    }
}
