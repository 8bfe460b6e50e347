using System;
using System.Reflection;
using Lanbevel.Common.DataTypes;
using Lanbevel.Utils;
using log4net;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of MonitorFunctionMsgs that its callers use.
    /// </summary>
    public interface IMonitorFunctionMsgs : IMessageGroup
    {
        IMonitorFunctionData GetMonitorFunctionData(IISNr isNr);
    }
}
