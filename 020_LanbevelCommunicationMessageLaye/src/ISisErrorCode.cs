

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of SisErrorCode that its callers use.
    /// </summary>
    public interface ISisErrorCode
    {
        byte ErrorCode { get; }
        bool IsError { get; }
    }
}
