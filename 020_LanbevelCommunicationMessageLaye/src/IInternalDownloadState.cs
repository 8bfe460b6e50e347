using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Transform;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of InternalDownloadState that its callers use.
    /// </summary>
    public interface IInternalDownloadState
    {
        IISNr LastISInChain { get; }
        uint RestOfBytes { get; }
    }
}
