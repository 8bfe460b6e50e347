/*
 * Runs an impedance and ground fault resistance measurement for one station on a background
 * thread, so a caller can start it and read the outcome later. The constructor and ResetThread
 * store the call number, clear both readings, set State to Finished and start a new worker thread.
 * The worker sends the transparent command through the message layer up to five times, half a
 * second apart, and reads the two values from bytes 3 and 4 of the first reply message. It stops
 * early on a nonzero impedance or a null reply, and leaves State at Finished or Failed.
 */
namespace Lanbevel.Communication.CommunicationCCT
{
    using Lanbevel.Common.DataTypes;
    using Lanbevel.Communication.MessageLayer;
    using log4net;
    using System;
    using System.Threading;

    /// <summary>
    /// State of impedance measure operation.
    /// </summary>
    public enum ImpedanceMeasureState
    {
        /// <summary>
        /// Callers cast these to int, so -1, 0 and 1 are the values they see.
        /// </summary>
        Failed = -1,
        Finished = 0,
        Processing = 1
    }

    /// <summary>
    /// Thread for impedance measurement.
    /// </summary>
    public class ImpedanceMeasureThread
    {
        private IMessageLayer msgLayer = null;
        private ICallNr callNr = null;
        private Thread measureThread = null;

        /// <summary>
        /// Sent with empty command data on every poll.
        /// </summary>
        private const byte command = 0x21;
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ImpedanceMeasureThread));

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="msgLayer">Message layer instance</param>
        /// <param name="callNr">Call nr for impedance measurement</param>
        public ImpedanceMeasureThread(IMessageLayer msgLayer, ICallNr callNr)
        {
            this.msgLayer = msgLayer;

            // The first measurement starts at once, with no separate start call.
            ResetThread(callNr);
        }

        /// <summary>
        /// Reset the thread with a new callnr.
        /// </summary>
        /// <param name="callNr">Call nr for impedance measurement</param>
        public void ResetThread(ICallNr callNr)
        {
            this.callNr = callNr;
            this.State = ImpedanceMeasureState.Finished;
            this.Impedance = 0;
            this.GroundFaultResistance = 0;
            // A new Thread is created on every reset because a started Thread object cannot be
            // started again.
            this.measureThread = new Thread(new ThreadStart(MeasureThreadWorker));
            this.measureThread.Start();
        }

        private void MeasureThreadWorker()
        {
            try
            {
                State = ImpedanceMeasureState.Processing;

                // Five polls with a 500 ms sleep after each one that does not break, so at most
                // 2.5 s of sleeping.
                for (int count = 0; count < 5; count++)
                {
                    IDataReceived rxdata = msgLayer.DeviceMessages.TransparentCmdMessage(this.callNr, command, "");
                    if (rxdata != null)
                    {
                        // Bytes 3 and 4 need a reply of at least five bytes. A shorter or empty
                        // reply counts as no reading for this round.
                        if (rxdata.Messages.Count > 0 && rxdata.Messages[0].Data.GetLength(0) >= 5)
                        {
                            this.Impedance = rxdata.Messages[0].Data[3];
                            this.GroundFaultResistance = rxdata.Messages[0].Data[4];
                        }
                        else
                        {
                            this.Impedance = 0;
                        }
                    }
                    else
                    {
                        // A null reply ends polling at once. Apart from an exception, this is the
                        // only way to reach Failed.
                        State = ImpedanceMeasureState.Failed;
                        break;
                    }

                    if (this.Impedance != 0)
                    {
                        State = ImpedanceMeasureState.Finished;
                        break;
                    }

                    Thread.Sleep(500);
                }

                // After five zero readings the state is still Finished, with Impedance left at 0,
                // which marks it invalid.
                if (State != ImpedanceMeasureState.Failed)
                {
                    State = ImpedanceMeasureState.Finished;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in method \"MeasureThreadWorker\": " + ex);
                State = ImpedanceMeasureState.Failed;
            }
        }

        /// <summary>
        /// State of impedance measurement.
        /// </summary>
        public ImpedanceMeasureState State { get; private set; }

        /// <summary>
        /// Impedance value 10 mOhm steps (0 means: invalid!).
        /// </summary>
        public byte Impedance { get; private set; }

        /// <summary>
        /// Ground fault resistance value 1 kOhm steps (0 means: invalid!).
        /// </summary>
        public byte GroundFaultResistance { get; private set; }
    }
}
