using System;
using System.Collections.Generic;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of OnlineIntercomServers that its callers use.
    /// </summary>
    public interface IOnlineIntercomServers : IList<IOnlineIntercomServer>
    {
        IOnlineIntercomServer GetAt(IISNr isNr);
    }
}
