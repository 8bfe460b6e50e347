using Lanbevel.Utils.Functions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of TagID that its callers use.
    /// </summary>
    public interface ITagID
    {
        string Code { get; }
    }
}
