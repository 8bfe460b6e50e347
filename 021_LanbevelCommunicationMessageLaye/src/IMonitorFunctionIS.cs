using System;
using System.Threading;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.InterfaceFilesInterface;
using log4net;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of MonitorFunctionIS that its callers use.
    /// </summary>
    public interface IMonitorFunctionIS
    {
        IISNr IsNr { get; }
        IMonitorFunctionData MonitorFunctionData { get; }
    }
}
