using Lanbevel.Common.DataTypes;
using System;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Interface that represents door opener data of an intercom server
    /// </summary>
    public interface IDoorOpener : IFunction
    {
        /// <summary>
        /// This is a raw flag byte and has no named bits here.
        /// </summary>
        byte Flags { get; set; }

        /// <summary>
        /// Waiting time until unit starts connecting to door opener (100=10s)
        /// </summary>
        byte DoorOpenSelfDelay { get; set; }

        /// <summary>
        /// CallNumber of an unit that is attached to the door
        /// </summary>
        ICallNr NumberControlStation { get; set; }

        /// <summary>
        /// These are timing and retry limits for the door opener; MaxConnectTime is 16 bits wide,
        /// while the other times are single bytes.
        /// </summary>
        byte DoorOpenTime { get; set; }

        byte MaxRetries { get; set; }

        ushort MaxConnectTime { get; set; }

        byte ClearTime { get; set; }

        byte WaitingChannel { get; set; }

        byte RingSystemGroup { get; set; }

        byte OpenGroupNr { get; set; }
    }
}
