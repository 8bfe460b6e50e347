using System;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Common.Defines;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.CommunicationCCT
{
    /// <summary>
    /// Implemenation of IKeySubscriber interface
    /// </summary>
    public class CCTKeySubscriber : IKeySubscriber
    {
        /// <summary>
        /// Constructor
        /// </summary>
        internal CCTKeySubscriber() { }

        /// <summary>
        /// Constructor, used by CTI
        /// </summary>
        /// <param name="isSerialNr"></param>
        /// <param name="isNr"></param>
        /// <param name="isType"></param>
        /// <param name="address"></param>
        /// <param name="callNr"></param>
        /// <param name="name"></param>
        /// <param name="stationType"></param>
        /// <param name="stationExType"></param>
        /// <param name="wasKey"></param>
        /// <param name="isKey"></param>
        /// <param name="macAddress"></param>
        internal CCTKeySubscriber(int isSerialNr, IISNr isNr, IntercomServerTypes isType, IAddress address,
            ICallNr callNr, string name, StationTypes stationType, UInt16 stationExType, bool wasKey,
            bool isKey, IMacAddress macAddress)
        {
            // Each wrapper argument is dereferenced for its Number, so a null isNr, address or
            // callNr throws NullReferenceException before the remaining properties are set. Only
            // the number is kept, not the wrapper object.
            ISSerialNr = isSerialNr;
            ISNr = isNr.Number;
            // The enum is stored as its underlying UInt16 value, so any caller comparing ISType
            // must cast back to IntercomServerTypes. An enum value outside the UInt16 range would
            // be truncated here.
            ISType = (UInt16)isType;
            Address = address.Number;
            CallNr = callNr.Number;
            WasKey = wasKey;
            IsKey = isKey;
            Name = name;
            // StationType is kept as a raw UInt16 like ISType, while StationExType arrives already
            // numeric and is stored unchanged.
            StationType = (UInt16)stationType;
            StationExType = stationExType;
            // The MAC address is the one field kept as the passed reference rather than a number,
            // so it may be null.
            MacAddress = macAddress;
        }

        /// <summary>
        /// Id of KIS that stored the subscriber
        /// </summary>
        public int ISSerialNr { get; internal set; }
        /// <summary>
        /// ISNr of KIS that stored the subscriber
        /// </summary>
        public UInt16 ISNr { get; internal set; }
        /// <summary>
        /// KIS type
        /// </summary>
        public UInt16 ISType { get; internal set; }
        /// <summary>
        /// Address of subscriber
        /// </summary>
        public UInt16 Address { get; internal set; }
        /// <summary>
        /// Call number of subscriber
        /// </summary>
        public UInt32 CallNr { get; internal set; }
        /// <summary>
        /// Indication if subscriber was key
        /// </summary>
        public bool WasKey { get; internal set; }
        /// <summary>
        /// Indication if subscriber is key
        /// </summary>
        public bool IsKey { get; internal set; }
        /// <summary>
        /// The name of the subscriber
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// Station type, see Options::StationTypes for possible values
        /// </summary>
        public UInt16 StationType { get; private set; }
        /// <summary>
        /// Station Extended type, see Options::StationTypes for possible values
        /// </summary>
        public UInt16 StationExType { get; private set; }
        /// <summary>
        /// MAC-address
        /// </summary>
        public IMacAddress MacAddress { get; internal set; }
    }
}
