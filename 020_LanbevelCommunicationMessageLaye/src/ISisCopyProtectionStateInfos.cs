using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of SisCopyProtectionStateInfos that its callers use.
    /// </summary>
    public interface ISisCopyProtectionStateInfos : IList<ISisCopyProtectionStateInfo>
    {
        ISisCopyProtectionSettings CopyProtectionSettings { get; }
        TimeSpan GetFullExpireTime();
    }
}
