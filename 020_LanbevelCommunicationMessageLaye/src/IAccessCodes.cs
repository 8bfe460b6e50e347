using Lanbevel.Utils.Functions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of AccessCodes that its callers use.
    /// </summary>
    public interface IAccessCodes : IList<IAccessCode>
    {
    }
}
