using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of OnlineSubscriber that its callers use.
    /// </summary>
    public interface IOnlineSubscriber
    {
        IAddress Address { get; }
        bool Online { get; }
    }
}
