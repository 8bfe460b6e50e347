

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of AudioData that its callers use.
    /// </summary>
    public interface IAudioData
    {
        IAudioInfo AudioInfo { get; set; }
        IClientInfo ClientInfo { get; set; }
        IDeskData DeskData { get; }
        IIdentityInfo IdentityInfo { get; set; }
    }
}
