

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of SisDeviceRuntimeKey that its callers use.
    /// </summary>
    public interface ISisDeviceRuntimeKey : ISisErrorCode
    {
        uint Key { get; }
    }
}
