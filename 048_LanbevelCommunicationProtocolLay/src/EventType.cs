/*
 * Event codes for ProtocolMessageThread's wait loop; WaitHandle.WaitAny results are cast to this
 * enum.
 */
using System.Threading;


using Lanbevel.Utils.Messages;
using Lanbevel.Communication.MessageLayer;


namespace Lanbevel.Communication.ProtocolLayer
{
    enum EventType
    {
        /// <summary>
        /// WaitAny returns WaitTimeout when no handle is signalled in time.
        /// </summary>
        Timeout = WaitHandle.WaitTimeout,
        /// <summary>
        /// The values for signalled handles are array indexes, so these numbers must match the
        /// positions of their handles in events.EventArray.
        /// </summary>
        Terminate = 0,
        SetNewWaitTime = 1
    }    
}
