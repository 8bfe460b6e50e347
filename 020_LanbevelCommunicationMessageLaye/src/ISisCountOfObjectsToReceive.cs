using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of SisCountOfObjectsToReceive that its callers use.
    /// </summary>
    public interface ISisCountOfObjectsToReceive : ISisErrorCode
    {
        ushort CountOfObjectsToReceive { get; }
        uint SisSerialNumber { get; }
        IISNr IsNo { get; }
    }
}
