using System;
using System.Threading;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.InterfaceFilesInterface;
using log4net;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of MonitorFuncMsgs that its callers use.
    /// </summary>
    public interface IMonitorFuncMsgs : IAddInBase, IMessageGroup
    {
        event MonitorFunctionISHandler OnMonitorFunctionIS;
        event OnlineISsHandler OnOnlineISs;
        void Execute();
    }
}
