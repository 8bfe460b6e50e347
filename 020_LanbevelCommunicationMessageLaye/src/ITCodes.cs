using Lanbevel.Utils.Functions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of TCodes that its callers use.
    /// </summary>
    public interface ITCodes : IList<ITCode>
    {
        int GetLength();
        string ToString(bool switchBytes);
        int CompareTo(ITCodes other);
        object Clone();
    }
}
