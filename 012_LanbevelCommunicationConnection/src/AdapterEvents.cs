/*
 * Keeps three manual-reset events, all unsignaled at first, chosen by an AdapterEventType cast to
 * int (only 0 to 2 are valid); GetEventArray returns the same array, not a copy.
 */
using System.Threading;

namespace Lanbevel.Communication.Connection
{
    public class AdapterEvents
    {
        private ManualResetEvent[] waitHandles;

        public AdapterEvents()
        {
            this.waitHandles = new ManualResetEvent[] {
						new ManualResetEvent(false),
						new ManualResetEvent(false),
						new ManualResetEvent(false)
					};
        }

        public ManualResetEvent GetEvent(AdapterEventType eventType)
        {
            return waitHandles[(int)eventType];
        }

        public WaitHandle[] GetEventArray()
        {
            return waitHandles;
        }
    }
}
