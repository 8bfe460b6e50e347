using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Common.DataTypes;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of PreAudioCardBlocks that its callers use.
    /// </summary>
    public interface IPreAudioCardBlocks
    {
        IISNr ISNr { get; }
        PreAudioBlockSize GetBlockSize(IAddress address);
    }
}
