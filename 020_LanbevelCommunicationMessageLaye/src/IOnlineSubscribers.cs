using System;
using System.Collections.Generic;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of OnlineSubscribers that its callers use.
    /// </summary>
    public interface IOnlineSubscribers : IList<IOnlineSubscriber>
    {
    }
}
