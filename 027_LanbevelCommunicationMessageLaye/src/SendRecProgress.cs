/*
 * Spreads count steps evenly over the byte range from start to stop. SendRecCommands.Execute sets
 * Current to Start plus Step times the number of finished commands.
 */
namespace Lanbevel.Communication.MessageLayer
{
    internal class SendRecProgress
    {
        internal SendRecProgress(byte start, byte stop, uint count)
        {
            this.start = start;
            this.stop = stop;
            if (count <= 0)
            {
                // With no steps, current starts at stop so the range shows as done. For example,
                // start 10, stop 50 and count 4 give a step of 10.
                count = 1;
                current = stop;
            }
            else
            {
                current = start;
            }
            step = (double)((double)(stop - start) / count);
        }

        public byte Start
        {
            get { return start; }
        }

        public byte Stop
        {
            get { return stop; }
        }

        public byte Current
        {
            get { return current; }
            set { current = value; }
        }

        public double Step
        {
            get { return step; }
        }

        private byte start;
        private byte stop;
        private double step;
        private byte current;
    }
}
