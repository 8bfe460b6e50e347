/*
 * Two manual-reset events, created unsignaled, share one array, so the index a multi-handle wait
 * returns matches the EventType value that GetEvent takes.
 */
using System.Threading;

namespace Lanbevel.Communication.ProtocolLayer
{
    internal class ProtocolEvents
    {

        private ManualResetEvent[] waitHandles;

        public ProtocolEvents()
        {
            waitHandles = new ManualResetEvent[2]
            {   
                new ManualResetEvent(false),
                new ManualResetEvent(false)
            };
        }

        public WaitHandle[] EventArray
        {
            get { return waitHandles; }
        }

        public ManualResetEvent GetEvent(EventType eventType) 
        {
          // Only EventType values 0 and 1 are in range.
          return waitHandles[(int)eventType];
        }
    }
}
