using Lanbevel.Utils.Functions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of TCode that its callers use.
    /// </summary>
    public interface ITCode
    {
        ushort Code { get; set; }
        int CompareTo(ITCode other);
        Object Clone();
    }
}
