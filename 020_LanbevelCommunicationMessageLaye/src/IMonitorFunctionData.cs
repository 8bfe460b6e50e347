using System.Diagnostics.Contracts;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of MonitorFunctionData that its callers use.
    /// </summary>
    public interface IMonitorFunctionData
    {
        byte Chip { get; }
        ushort Password { get; }
        bool IsChip();
        bool IsValid();
    }
}
