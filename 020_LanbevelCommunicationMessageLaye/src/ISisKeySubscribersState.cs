using System.Collections.Generic;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of SisKeySubscribersState that its callers use.
    /// </summary>
    public interface ISisKeySubscribersState : IList<ISisKeySubscriberState>
    {
        IISNr ISNr { get; }
    }
}
