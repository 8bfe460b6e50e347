/*
 * Subscriber details: ISubscriberDetails exposes the call number, IS number, address and station
 * type read-only, while SubscriberDetails adds a settable substation type, software versions and
 * online state bits that callers reach only through the class type.
 */
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    public interface ISubscriberDetails
    {
        ICallNr CallNr { get; }
        IISNr ISNr { get; }
        IAddress Address { get; }
        byte StationType { get; }
    }

    /// <summary>
    /// Details of a subscriber as SubscriberMsgs.GetDetails reads them from the device answer.
    /// </summary>
    public class SubscriberDetails : ISubscriberDetails
    {
        public ICallNr CallNr { get; set; }
        public IISNr ISNr { get; set; }
        public IAddress Address { get; set; }
        public byte StationType { get; set; }
        public byte SubStationType { get; set; }
        public byte StationSWVersion { get; set; }
        public byte StationSWVersionBuild { get; set; }
        public byte SubStationSWVersion { get; set; }
        public byte OnlineStateBits { get; set; }
    }
}
