/*
 * Four manual-reset events, all created unsignaled, are kept in one array that serves both
 * multi-handle waits and single lookups by an EventTypeComAdapter value used as the index.
 */
using System.Threading;

namespace Lanbevel.Communication.ProtocolLayer
{
    internal class ComAdapterEvents
    {

        private ManualResetEvent[] waitHandles;

        public ComAdapterEvents()
        {
            waitHandles = new ManualResetEvent[4]
            {  
                new ManualResetEvent(false),
                new ManualResetEvent(false),
                new ManualResetEvent(false),
                new ManualResetEvent(false)
            };
        }

        public WaitHandle[] EventArray
        {
            get { return waitHandles; }
        }

        public ManualResetEvent GetEvent(EventTypeComAdapter eventType)
        {
            // Only enum values 0 to 3 fall inside the array.
            return waitHandles[(int)eventType];
        }
    }
}
