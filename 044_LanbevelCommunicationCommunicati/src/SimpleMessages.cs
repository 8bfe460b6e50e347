namespace Lanbevel.Communication.CommunicationCCT
{
    using Lanbevel.Common.DataTypes;
    using Lanbevel.Communication.MessageLayer;
    using log4net;
    using System.Collections.Generic;
    using Utils.Functions;

    /// <summary>
    /// Simple message class for station debug.
    /// </summary>
    public class SimpleMessages : ISimpleMessagesDetails, ISimpleMessages
    {
        private IMessageLayer msgLayer = null;
        private IConnect connect = null;
        private System.Timers.Timer timerDisconnect = null;
        /// <summary>
        /// One measurement object per call nr, reused on later starts so the getters keep returning
        /// the last values.
        /// </summary>
        private IDictionary<uint, ImpedanceMeasureThread> impMeasures = new Dictionary<uint, ImpedanceMeasureThread>();
        private object lockStartImpMeas = new object();

        /// <summary>
        /// Constructor.
        /// </summary>
        public SimpleMessages()
        {
            // Polls every 250 ms for running measurements, and disconnects once none is
            // Processing.
            timerDisconnect = new System.Timers.Timer(250.0);
            timerDisconnect.Elapsed += timerDisconnect_Elapsed;
            timerDisconnect.Enabled = false;
        }

        /// <summary>
        /// Message layer (write only).
        /// </summary>
        public IMessageLayer MessageLayer
        {
            set { this.msgLayer = value; }
        }

        /// <summary>
        /// Connection.
        /// </summary>
        public IConnect Connect
        {
            get { return connect; }
            set { connect = value; }
        }

        /// <summary>
        /// Setting the loudness in IS.
        /// </summary>
        /// <param name="activate">Activate loudness</param>
        /// <returns>Acknowledged?</returns>
        public bool SetISLoudness(bool activate)
        {
            bool result = false;

            try
            {
                // Disconnect runs in finally even when Connect fails or SetLoudness throws, so a
                // connection is never left open.
                if (connect.Connect())
                {
                    if (activate == true)
                    {
                        result = msgLayer.ISMessages.SetLoudness(ISLoudness.On);
                        // Returning here still runs the finally block, so the connection is closed
                        // on this path as well.
                        return result;
                    }

                    result = msgLayer.ISMessages.SetLoudness(ISLoudness.Off);
                }
            }
            finally
            {
                connect.Disconnect();
            }

            return result;
        }

        /// <summary>
        /// Transparent command to send a custom command to a station.
        /// </summary>
        /// <param name="callNr">Call nr of/for device</param>
        /// <param name="cmd">Device command</param>
        /// <param name="cmdData">Command data (only data to send, without the command!)</param>
        /// <returns>Received data</returns>
        public string SendTransparentStationMsg(uint callNr, ushort cmd, string cmdData)
        {
            string ret = "";

            try
            {
                if (connect.Connect())
                {
                    // The command is cut to one byte; values above 255 lose their high bits.
                    IDataReceived rxdata = msgLayer.DeviceMessages.TransparentCmdMessage(new CallNr(callNr), (byte)cmd, cmdData);
                    if (rxdata != null && rxdata.Messages.Count > 0)
                    {
                        // Only the first message's data is returned; with no reply or no messages
                        // the result is an empty string.
                        ret = Conversions.BytesToHexString(rxdata.Messages[0].Data);
                    }
                }
            }
            finally
            {
                connect.Disconnect();
            }

            return ret;
        }

        /// <summary>
        /// Start the measurement of impedance and ground fault resistance.
        /// <para>This command automatically connects to the station. The progress is represented by MeasureState.
        /// Failed: measurement failed (retry)
        /// Processing: measuring in work
        /// Finished: returned values are valid
        /// </para>
        /// </summary>
        /// <param name="callNr">Call nr to read from/send to.</param>
        public void StartImpedanceMeasure(uint callNr)
        {
            lock (lockStartImpMeas)
            {
                // While the timer is running the connection from an earlier start is still open,
                // so it is reused instead of connecting again.
                if (!this.timerDisconnect.Enabled)
                {
                    // Without a connection no measurement is started or reset, and the caller gets
                    // no failure signal.
                    if (!connect.Connect()) return;
                }

                ImpedanceMeasureThread measureThread = null;

                if (!this.impMeasures.TryGetValue(callNr, out measureThread))
                {
                    measureThread = new ImpedanceMeasureThread(msgLayer, new CallNr(callNr));
                    this.impMeasures.Add(callNr, measureThread);
                }
                else
                {
                    measureThread.ResetThread(new CallNr(callNr));
                }

                // The timer, not this method, closes the connection once every measurement has
                // left Processing.
                timerDisconnect.Start();
            }
        }

        private void timerDisconnect_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            bool disconnect = true;

            // Runs on a timer thread and reads the dictionary without taking lockStartImpMeas.
            foreach (ImpedanceMeasureThread thread in this.impMeasures.Values)
            {
                // A measurement still Finished right after its reset does not keep the connection
                // open here.
                if (thread.State == ImpedanceMeasureState.Processing)
                {
                    disconnect = false;
                    break;
                }
            }

            if (disconnect)
            {
                this.timerDisconnect.Stop();
                this.Connect.Disconnect();
            }
        }

        /// <summary>
        /// Get Measure state of device.
        /// </summary>
        /// <param name="callNr">Call nr of device.</param>
        /// <returns>MeasureState</returns>
        public long GetMeasureState(uint callNr)
        {
            ImpedanceMeasureThread measureThread = null;

            if (this.impMeasures.TryGetValue(callNr, out measureThread))
            {
                return (int)measureThread.State;
            }

            // An unknown call nr reports Finished, and its value getters then return 0, the
            // invalid value.
            return (int)(ImpedanceMeasureState.Finished);
        }

        /// <summary>
        /// Get Impedance of device.
        /// </summary>
        /// <param name="callNr">Call nr of device.</param>
        /// <returns>Impedance</returns>
        public ushort GetMeasureImpedance(uint callNr)
        {
            ImpedanceMeasureThread measureThread = null;

            if (this.impMeasures.TryGetValue(callNr, out measureThread))
            {
                return measureThread.Impedance;
            }

            return 0;
        }

        /// <summary>
        /// Get GroundFaultResistance of device.
        /// </summary>
        /// <param name="callNr">Call nr of device.</param>
        /// <returns>GroundFaultResistance</returns>
        public ushort GetMeasureGroundFaultResistance(uint callNr)
        {
            ImpedanceMeasureThread measureThread = null;

            if (this.impMeasures.TryGetValue(callNr, out measureThread))
            {
                return measureThread.GroundFaultResistance;
            }

            return 0;
        }
    }
}
