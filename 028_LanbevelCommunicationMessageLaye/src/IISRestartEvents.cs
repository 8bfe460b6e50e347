using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.CommunicationCCT;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Ereignis zu einer Wan-Region.
    /// </summary>
    /// <param name="wanRegion">wans</param>
    public delegate void WanRegionEventHandler(IWANRegion wanRegion);
}
