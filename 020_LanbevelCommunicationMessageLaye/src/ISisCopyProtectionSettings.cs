using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of SisCopyProtectionSettings that its callers use.
    /// </summary>
    public interface ISisCopyProtectionSettings
    {
        IISNr ISNr { get; }
        byte ChangePercent { get; }
        byte NumberOfStates { get; }
    }
}
