/*
 * Runs a framed request/acknowledge protocol over a serial port. Callers queue commands with Send,
 * and a background thread takes them one at a time, appends a checksum, writes each as an STX…ETX
 * frame and blocks until an ACK, a NAK or an ACK timeout, retrying up to NakRetries times.
 * Incoming characters arrive through SerialPort.DataReceived, or through a polling thread on Mono,
 * and are appended to the shared serialInBuffer. ParseIncommingData sets the ACK/NAK flags the
 * send thread polls and cuts out STX…ETX frames, which are acknowledged and raised as NewMsgEvent
 * unless suspended data IO filters them out. A one-shot idle timer, restarted on sends and on
 * received data, can close the port, and WriteToSerial reopens it on the next write.
 */
using System;
using System.Collections;
using System.IO.Ports;
using System.Text;
using System.Threading;
using System.Timers;
using log4net;

namespace Lanbevel.ComLog.Connection
{
	/// <summary>
	/// Class for Serial Communication
	/// 
	/// </summary>
	public class SerialIO
	{
		/// <summary>
		/// Protocol control characters: ACK and NAK answer a sent frame, and STX and ETX delimit a
		/// frame's payload in both directions.
		/// </summary>
		public const char ACK = (char)0x06;
		public const char ETX = (char)0x03;
		public const char NAK = (char)0x15;
		public const char STX = (char)0x02;
		private static readonly ILog Logger = LogManager.GetLogger(typeof(SerialIO));

		/// <summary>
		/// General-Errors
		/// </summary>
		public class ErrorArgs : EventArgs
		{
			public string Info;
			public DateTime Timestamp;
		}

		/// <summary>
		/// Msg sent via serial Link
		/// </summary>
		public class MsgSentEventArgs : EventArgs
		{
			public string Msg { get; set; }
			public DateTime Timestamp { get; set; }
		}

		/// <summary>
		/// new msg from serial Link
		/// </summary>
		public class NewMsgEventArgs : EventArgs
		{
			public NewMsgEventArgs(string msg)
			{
				this.Timestamp = DateTime.Now;
				this.Msg = msg;
			}

			public string Msg { get; private set; }
			public DateTime Timestamp { get; private set; }
		}

		/// <summary>
		/// Raw data (in/out incl.protocol-stuff) read on serial
		/// </summary>
		public class RawDataEventArgs : EventArgs
		{
			public string DataRead { get; set; }
			public DateTime Timestamp { get; set; }
			public RawDataDirection Direction = RawDataDirection.Info;
		}

		public class StatusChangedEventArgs : EventArgs
		{
			public ComStatus NewStatus;
			public ComStatus OldStatus;
		}
		#region delegates
		public delegate void ErrorHandler(object source, ErrorArgs e);

		public delegate void MsgSentEventHandler(object source, MsgSentEventArgs e);

		public delegate void NewMsgEventHandler(object source, NewMsgEventArgs e);

		public delegate void RawDataEventHandler(object source, RawDataEventArgs e);

		public delegate void StatusChangedEventHandler(object source, StatusChangedEventArgs e);

		#endregion
		#region event handlers
		/// <summary>
		/// An error occured
		/// </summary>
		public event ErrorHandler Error;

		/// <summary>
		/// Msg sent via serial Link
		/// </summary>
		public event MsgSentEventHandler MsgSentEvent;

		/// <summary>
		/// new message received from serial Link
		/// </summary>
		public event NewMsgEventHandler NewMsgEvent;

		/// <summary>
		/// Raw data (in/out incl.protocol-stuff) read on serial
		/// </summary>
		public event RawDataEventHandler RawDataEvent;

		public event StatusChangedEventHandler StatusChangedEvent;
		#endregion

		#region enums
		/// <summary>
		/// Info marks markers generated here rather than wire data, such as "#NAK#" or
		/// "#ACK-TO#(600ms)".
		/// </summary>
		public enum RawDataDirection
		{
			In = 0x0000,
			Out = 0x0001,
			Info = 0x0002
		}

		/// <summary>
		/// Serial communication-status
		/// </summary>
		public enum ComStatus
		{
			Unknown,
			Closed,
			Open,
			Receiving,
			Sending,
			Disabled
		}
		#endregion

		#region private fields
		/// <summary>
		/// Synchronized because Send may enqueue from any thread while SendThread dequeues.
		/// </summary>
		private readonly System.Collections.Queue sendQueue = System.Collections.Queue.Synchronized(new System.Collections.Queue());
		/// <summary>
		/// One-shot timer per send attempt; its Elapsed handler sets timeoutAck, which ends the
		/// wait loop in SendInternal.
		/// </summary>
		private readonly System.Timers.Timer timeoutAckReceived;

		/// <summary>
		/// One-shot timer that, when PortIdleTimeoutEnabled is true, closes the port after
		/// PortIdleTimeout ms without a send, received data or port error.
		/// </summary>
		private readonly System.Threading.Timer timerPortIdle;
		/// <summary>
		/// Set only by the finalizer; it stops both the send loop and the Mono polling loop.
		/// </summary>
		private bool abortSendThread;
		private string address = String.Empty;
		/// <summary>
		/// Milliseconds to wait for ACK or NAK after each write of a frame.
		/// </summary>
		private int ackTimeout = 600;
		/// <summary>
		/// ackReceived, nakReceived and timeoutAck are written by the receive path and the ACK
		/// timer and polled by the waiting send thread.
		/// </summary>
		private bool ackReceived;
		private bool addChecksum = true;
		/// <summary>
		/// When true, any partial incoming data is discarded at the start of each queued send.
		/// </summary>
		private bool AutoClearInBufferOnSend = true;
		private int baudRate = 19200;
		private int dataBits = 7;
		private ComStatus comStatus;
		private bool nakReceived;
		/// <summary>
		/// Extra attempts after the first, so the default 2 gives three writes of a frame at most.
		/// </summary>
		private int nakRetries = 2;
		internal int _PortIdleTimeoutSave = 3000;
		private Parity parity = Parity.Even;
		private bool portIdleTimeoutEnabled;
		private int portIdleTimeout = 3000;
		private String portName = String.Empty;
		private System.IO.Ports.SerialPort serialPort;
		/// <summary>
		/// Shared receive buffer; every access that changes it locks on the instance itself, so
		/// code that replaces the reference must keep this in mind.
		/// </summary>
		private StringBuilder serialInBuffer = new StringBuilder();
		/// <summary>
		/// While true, received frames are acknowledged and reported only if they match the
		/// exceptions in SerialPortDataReceived, and received data no longer restarts the idle
		/// timer.
		/// </summary>
		private bool suspendDataIo;
		private bool timeoutAck;
        private StopBits stopBits = StopBits.One;

        #endregion
        #region constr/destr
        /// <summary>
        /// Create new serial Link
        /// </summary>
        public SerialIO()
		{
			this.serialPort = new System.IO.Ports.SerialPort();

			// The interval is set again before every attempt in SendInternal, so later changes to
			// AckTimeout take effect on the next send.
			this.timeoutAckReceived = new System.Timers.Timer(this.AckTimeout);
			this.timeoutAckReceived.AutoReset = false;
			this.timeoutAckReceived.Elapsed += this.TimeoutAckReceivedElapsed;

			// Created disarmed; it is armed by sends, received data, port errors and enabling
			// PortIdleTimeoutEnabled.
			this.timerPortIdle = new System.Threading.Timer(this.TimerPortIdleCallback, null, Timeout.Infinite, Timeout.Infinite);

			// The send thread is a background thread, so it does not keep the process alive.
			Thread sendThread = new Thread(SendThread);
			sendThread.IsBackground = true;
			sendThread.Start();

			// Mono never raises SerialPort.DataReceived: there a thread polls the port and hands the
			// received characters to the same handler.
			if (Type.GetType("Mono.Runtime") != null)
			{
				Thread receiveThread = new Thread(PollReceivedThread);
				receiveThread.IsBackground = true;
				receiveThread.Start();
			}
		}

		/// <summary>
		/// Polls every 5 ms and, while bytes are waiting, calls the DataReceived handler back to
		/// back without sleeping; exceptions are logged at debug level and polling continues.
		/// </summary>
		private void PollReceivedThread()
		{
			// SerialDataReceivedEventArgs has no public constructor, so the Chars variant is built
			// through reflection once and reused for every call.
			SerialDataReceivedEventArgs chars = (SerialDataReceivedEventArgs)Activator.CreateInstance(typeof(SerialDataReceivedEventArgs), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new object[] { SerialData.Chars }, null);
			while (!this.abortSendThread)
			{
				try
				{
					if (this.serialPort.IsOpen && this.serialPort.BytesToRead > 0)
					{
						this.SerialPortDataReceived(this.serialPort, chars);
						continue;
					}
				}
				catch (Exception e)
				{
					Logger.Debug("EX in PollReceivedThread: " + e.Message);
				}
				Thread.Sleep(5);
			}
		}

		/// <summary>
		/// Raising the flag ends the send and polling loops on their next check.
		/// </summary>
		~SerialIO()
		{
			this.abortSendThread = true;
		}
		#endregion
		#region public methods

		public int AckTimeout
		{
			get
			{
				return this.ackTimeout;
			}
			set
			{
				this.ackTimeout = value;
			}
		}

		public int NakRetries
		{
			get
			{
				return this.nakRetries;
			}
			set
			{
				this.nakRetries = value;
			}
		}

		public int PortIdleTimeout
		{
			get
			{
				return this.portIdleTimeout;
			}
			set
			{
				this.portIdleTimeout = value;
			}
		}

		/// <summary>
		/// Enabling arms the idle timer with PortIdleTimeout; disabling stops it and immediately
		/// reopens a closed port, logging rather than throwing if opening fails.
		/// </summary>
		public bool PortIdleTimeoutEnabled
		{
			get
			{
				return this.portIdleTimeoutEnabled;
			}
			set
			{
				this.portIdleTimeoutEnabled = value;

				if (this.portIdleTimeoutEnabled)
				{
					this.timerPortIdle.Change(this.PortIdleTimeout, Timeout.Infinite);
				}
				else
				{
					this.timerPortIdle.Change(Timeout.Infinite, Timeout.Infinite);

					if (this.serialPort.IsOpen == false)
					{
						try
						{
							this.OpenSerial(false);
						}
						catch (Exception ex)
						{
							Logger.Error("Exception in property setter \"PortIdleTimeoutEnabled\": " + ex);
						}
					}
				}
			}
		}

		/// <summary>
		/// Name of serial Port
		/// </summary>
		public String PortName
		{
			get
			{
				return this.serialPort.PortName;
			}
			// Stored in portName too, because OpenSerial copies portName onto the port each time
			// it opens.
			set
			{
				this.portName = value;
				this.serialPort.PortName = this.portName;
			}
		}

		/// <summary>
		/// Underlying serialPort
		/// </summary>
		public System.IO.Ports.SerialPort SerialPort
		{
			get
			{
				return this.serialPort;
			}
		}

		/// <summary>
		/// Current comStatus of serial port
		/// </summary>
		public ComStatus Status
		{
			get
			{
				return this.comStatus;
			}
			// StatusChangedEvent is raised only when the value actually changes; OpenSerial writes
			// the field directly and raises no event.
			set
			{
				if (this.comStatus != value)
				{
					ComStatus oldStatus = this.comStatus;
					this.comStatus = value;
					this.RaiseStatusChangedEvent(oldStatus, this.comStatus);
				}
			}
		}

		/// <summary>
		/// Sums the string as pairs of hex digits after dropping spaces and returns the one's
		/// complement of the low byte as two uppercase hex digits. Example: "01 02" gives 0x01 +
		/// 0x02 = 3, and (0xFF − 3) &amp; 0xFF = 0xFC, so "FC". An odd number of digits makes
		/// Substring throw.
		/// </summary>
		public string CalcChecksum(string s)
		{
			s = s.Replace(" ", String.Empty);

			Int32 sum = 0;
			for (int i = 0; i < s.Length; i += 2)
			{
				sum += System.Convert.ToInt16(s.Substring(i, 2), 16);
			}
			sum = (0xFF - sum) & 0xFF;
			return sum.ToString("X2");
		}

		/// <summary>
		/// Goes through the Status property, so StatusChangedEvent fires with Closed unless already
		/// closed.
		/// </summary>
		public void CloseSerial()
		{
			this.serialPort.Close();
			this.Status = SerialIO.ComStatus.Closed;
		}

		/// <summary>
		/// Returns e.g. "19200,7,E,1": parity is the first letter of the enum name (Even→E, None→N,
		/// Mark→M, Odd→O, Space→S) and any stop-bit setting other than 1, 1.5 or 2 yields an empty
		/// last field.
		/// </summary>
		public String GetSerialParams()
		{
			String stopBits = String.Empty;
			switch (this.serialPort.StopBits)
			{
				case StopBits.One:
					stopBits = "1";
					break;
				case StopBits.OnePointFive:
					stopBits = "1.5";
					break;
				case StopBits.Two:
					stopBits = "2";
					break;
			}
			return this.serialPort.BaudRate + "," + this.serialPort.DataBits + "," + this.serialPort.Parity.ToString()[0] + "," + stopBits;
		}

		/// <summary>
		/// Applies the stored port name and line settings before opening, so parameters changed
		/// through SetSerialParams survive a reopen; any failure is rethrown as a plain Exception
		/// carrying the inner message.
		/// </summary>
		public void OpenSerial(bool closeFirst)
		{
			if (closeFirst)
			{
				// werfe exceptions by myself...
				try
				{
					if (this.serialPort != null)
					{
						this.serialPort.Close();
						this.comStatus = ComStatus.Closed;
					}
				}
				catch (Exception e)
				{
					throw new Exception("Could not close serial port: " + e.Message);
				}
			}

			try
			{
				// werfe exceptions by myself...
				if (this.serialPort == null)
				{
					this.serialPort = new System.IO.Ports.SerialPort();
					this.comStatus = ComStatus.Closed;
				}
				this.serialPort.PortName = this.portName;
				this.serialPort.BaudRate = this.baudRate;
				this.serialPort.DataBits = this.dataBits;
                this.serialPort.StopBits = this.stopBits;
				this.serialPort.Parity = this.parity;
				// removed first: the port keeps its handlers when it is closed and opened again
				this.serialPort.DataReceived -= this.SerialPortDataReceived;
				this.serialPort.DataReceived += this.SerialPortDataReceived;
				this.serialPort.ErrorReceived -= this.SerialPortErrorReceived;
				this.serialPort.ErrorReceived += this.SerialPortErrorReceived;
				this.serialPort.Open();
				this.comStatus = ComStatus.Open;
				// Both buffers are discarded right after opening, so bytes left in them from
				// before the open are lost.
				this.serialPort.DiscardInBuffer();
				this.serialPort.DiscardOutBuffer();
			}
			catch (Exception e)
			{
				throw new Exception("Could not open serial port: " + e.Message);
			}
		}

		/// <summary>
		/// Requests challenge through serial Port and suspends data-IO
		/// </summary>
		public void RequestChallenge()
		{
			// Only queues a fixed command with logging hidden; suspension itself is switched by
			// SuspendDataIO.
			this.Send("00CC00A0", true);
		}

		/// <summary>
		/// Unsuspends data-IO
		/// </summary>
		public void ResumeDataIO()
		{
			this.suspendDataIo = false;
		}

		/// <summary>
		/// sends Cmd async
		/// </summary>
		public bool Send(string cmd, bool hideInLog)
		{
			this.sendQueue.Enqueue(new SendEntry(cmd, hideInLog));
			return true;
		}

		public void SendAck()
		{
			this.WriteToSerial(ACK.ToString());
		}

		/// <summary>
		/// Sets the Params of Serial-Link and reinitialises the port
		/// </summary>
		/// <param name="portName">Name of com port</param>
		/// <param name="serialParams">Parameters (String-format baudrate, databits, parity(out of E/M/N/O/S), stopbits(out of 1-One/2-Two) separated by comma. e.g: "19200,7,E,1"</param>
		public void SetSerialParams(string portName, string serialParams)
		{
			Int32 _baudRate = 19200;
			Int32 _dataBits = 7;
			Parity _parity = Parity.Even;
            StopBits _stopBits = StopBits.One;

            try
			{
				_baudRate = Int32.Parse(serialParams.Split(',')[0].Trim());
				_dataBits = Int32.Parse(serialParams.Split(',')[1].Trim());

				switch (serialParams.Split(',')[2].Trim())
				{
					case "E":
						_parity = Parity.Even;
						break;

					case "M":
						_parity = Parity.Mark;
						break;

					case "N":
						_parity = Parity.None;
						break;

					case "O":
						_parity = Parity.Odd;
						break;

					case "S":
						_parity = Parity.Space;
						break;

					default:
						throw new Exception("Invalid Parity");
				}

				switch (serialParams.Split(',')[3].Trim())
				{
					case "1":
					case "One":
                        _stopBits = StopBits.One;
						break;
					case "1.5":
					case "OnePointFive":
                        _stopBits = StopBits.OnePointFive;
						break;
					case "2":
					case "Two":
                        _stopBits = StopBits.Two;
						break;
					default:
						throw new Exception("Invalid StopBits");
				}

				bool isOpen = this.serialPort.IsOpen;
				this.serialPort.Close();
				this.serialPort.PortName = portName;
				this.serialPort.BaudRate = _baudRate;
				this.serialPort.DataBits = _dataBits;
				this.serialPort.Parity = _parity;
                this.serialPort.StopBits = _stopBits;

                this.portName = portName;
				this.baudRate = _baudRate;
				this.dataBits = _dataBits;
				this.parity = _parity;
				this.stopBits = _stopBits;

				if (isOpen)
				{
					this.serialPort.Open();
				}
			}
			catch
			{
				throw new ApplicationException("Invalid Serial-Parameters: " + serialParams);
			}
		}

		/// <summary>
		/// Suspends direct data-IO processing
		/// </summary>
		public void SuspendDataIO()
		{
			this.suspendDataIo = true;
		}
		#endregion

		#region private methods
		/// <summary>
		/// Closes on a separate thread and waits at most 1000 ms, so a hanging Close cannot block
		/// the send thread longer than that.
		/// </summary>
		private void CloseSerialPortAsync()
		{
			// close serial-port and wait...
			Thread closeThread = new Thread(CloseSerialPortAsyncThread);
			closeThread.Start();
			closeThread.Join(1000);
		}

		private void CloseSerialPortAsyncThread()
		{
			this.serialPort.Close();
		}

		/// <summary>
		/// Consumes at most one ACK, one NAK and one STX…ETX frame per call and returns the frame's
		/// payload, or null when no complete frame exists. Example: buffer ACK,STX,"ABCD",ETX sets
		/// ackReceived, finds STX at 0 and ETX at 5 once the ACK is dropped from the copy, returns
		/// "ABCD" and removes 5 + 1 + 1 = 7 characters, emptying the buffer.
		/// </summary>
		private string ParseIncommingData()
		{
			lock (this.serialInBuffer)
			{
				Console.WriteLine("parsing: " + this.serialInBuffer);
				String s = this.serialInBuffer.ToString();
				int posACK = s.IndexOf(ACK);    // is there an ACK?
				int posNAK = s.IndexOf(NAK);    // is there a NAK?
				int nakBytes = 0;
				int ackBytes = 0;
				if (posACK >= 0)
				{
					// Stopping the ACK timer here prevents it from firing after the reply and
					// clearing data that belongs to the next frame.
					this.timeoutAckReceived.Stop();
					this.ackReceived = true;
					if (s.Length > 0)
					{
						s = s.Remove(posACK, 1);   // remove ACK-char
						ackBytes++;
					}
				}
				if (posNAK >= 0)
				{
					this.timeoutAckReceived.Stop();
					this.nakReceived = true;
					if (s.Length > 0)
					{
						s = s.Remove(posNAK, 1);   // remove NAK-char
						nakBytes++;
					}
				}
					int posSTX = s.IndexOf(STX);    // is there a STX?

					if (posSTX == -1)
					{
						s = string.Empty; // no STX... throw away all buffered data
						return null;
					}
					int posETX = s.IndexOf(ETX, posSTX);    // is there an ETX?
					// An incomplete frame stays in the buffer so the next received chunk can
					// complete it.
					if ((posSTX >= 0) && (posETX == -1))
					{
						return null; // STX but no ETX, skip
					}
					if ((posSTX >= 0) && (posETX >= 0) && (posETX > posSTX))
					{
						// STX .. ETX found, extract it
						String singleMsg = s.Substring(posSTX + 1, posETX - posSTX - 1);
						this.serialInBuffer = this.serialInBuffer.Remove(posSTX, posETX - posSTX + 1 + ackBytes + nakBytes);
						Console.WriteLine("new msg: " + singleMsg);
						Console.WriteLine("new serialInBuffer: " + this.serialInBuffer);
						return singleMsg;
					}
					Console.WriteLine("new serialInBuffer: " + this.serialInBuffer);
					return null;
				

			}
		}

		private void RaiseError(String info)
		{
			ErrorArgs e = new ErrorArgs();
			e.Timestamp = DateTime.Now;
			e.Info = info;
			if (this.Error != null)
				this.Error(this, e);
		}

		private void RaiseMsgSentEvent(String msg)
		{
			MsgSentEventArgs e = new MsgSentEventArgs();
			e.Timestamp = DateTime.Now;
			e.Msg = msg;
			if (this.MsgSentEvent != null)
				this.MsgSentEvent(this, e);
		}

		private void RaiseNewMsgEvent(String msg)
		{
			NewMsgEventArgs e = new NewMsgEventArgs(msg);
			if (this.NewMsgEvent != null)
				this.NewMsgEvent(this, e);
		}

		/// <summary>
		/// Unlike the other events, RawDataEvent is raised with a null source.
		/// </summary>
		private void RaiseRawDataEvent(String dataRead, RawDataDirection direction)
		{
			RawDataEventArgs e = new RawDataEventArgs();
			e.Timestamp = DateTime.Now;
			e.DataRead = dataRead;
			e.Direction = direction;
			if (this.RawDataEvent != null)
				this.RawDataEvent(null, e);
		}

		private void RaiseStatusChangedEvent(ComStatus oldStatus, ComStatus newStatus)
		{
			StatusChangedEventArgs e = new StatusChangedEventArgs();
			e.OldStatus = oldStatus;
			e.NewStatus = newStatus;
			if (this.StatusChangedEvent != null)
				this.StatusChangedEvent(this, e);
		}

		/// <summary>
		/// Returns true on the first ACK. After all attempts, a NAK on the last attempt throws
		/// "Multiple NAKs"; otherwise the port is closed asynchronously and a "could not send"
		/// exception is thrown. Either way the finally block puts Status back to Open.
		/// </summary>
		private bool SendInternal(string cmd, bool hideInLog)
		{
			if (this.AutoClearInBufferOnSend)
				lock (this.serialInBuffer)
					this.serialInBuffer.Length = 0;

			cmd = cmd.Replace(" ", String.Empty);

			// Example: "01 02" becomes "0102FC" and is written as STX + "0102FC" + ETX.
			if (this.addChecksum)
				cmd = cmd + this.CalcChecksum(cmd);

			// Captured once, so every retry of this command uses the same timeout even if the
			// property changes meanwhile.
			int AckTimeout = this.AckTimeout;
			int sendRetryCount = 0;

			try
			{
				// send cmd re-tries due to timeout or NAK
				do
				{
					// Cleared per attempt so that ACK or NAK detection sees only the reply to this
					// attempt.
					lock (this.serialInBuffer)	// capture all response data until ACK
									this.serialInBuffer.Length = 0;
					this.ackReceived = false;
					this.nakReceived = false;
					this.timeoutAck = false;
					// safety! in case serial would not come back automatically...
					this.timerPortIdle.Change(this.PortIdleTimeout, Timeout.Infinite);

					// suspend reading answers immediately
					this.Status = ComStatus.Sending;

					if (this.serialPort.IsOpen == false)
					{
						this.serialPort.Open();
					}

					this.WriteToSerial(STX + cmd + ETX);

					if (hideInLog == false)
					{
						this.RaiseMsgSentEvent(cmd);
					}

					// wait ACK-timeout for event
					this.timeoutAckReceived.Interval = AckTimeout;
					this.timeoutAckReceived.Start();
					// Busy-waits in 10 ms steps; the flags are set by the DataReceived path or by
					// the ACK timer on other threads.
					do
					{
						Thread.Sleep(10);
					}
					while ((this.ackReceived == false) && (this.nakReceived == false) && (this.timeoutAck == false));

					this.timeoutAckReceived.Stop();

					if (this.ackReceived)    // ACK received?
					{
						return true;
					}
					else
					{
                        if (this.nakReceived)
                        {
                            this.RaiseRawDataEvent("#NAK#", RawDataDirection.Info);
                            Thread.Sleep(10);
                        }
					}

					if (this.timeoutAck)  // ACK timeout occured
					{
						this.RaiseRawDataEvent("#ACK-TO#(" + AckTimeout + "ms)", RawDataDirection.Info);
					}
					sendRetryCount++;
				}
				while (sendRetryCount <= this.NakRetries);

				// nak received more than once!
				if (this.nakReceived)
					throw new Exception("Error! Multiple NAKs received ");

				if (sendRetryCount > this.NakRetries)
				{
					// after 3 retries reinitialise port...
					this.CloseSerialPortAsync();
				}
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				this.Status = ComStatus.Open;
			}

			this.RaiseRawDataEvent("#Could not send data#", RawDataDirection.Info);
			throw new Exception("SendToIS(): Failed to send data...");
		}

		/// <summary>
		/// Sends strictly one command at a time, since SendInternal blocks until ACK or failure; an
		/// exception from one command is logged and raised as Error, and the next command is still
		/// processed.
		/// </summary>
		private void SendThread()
		{
			while (!this.abortSendThread)
			{
				while (sendQueue.Count > 0)
				{
					try
					{
						SendEntry entry = sendQueue.Dequeue() as SendEntry;

						SendInternal(entry.Cmd, entry.HideInLog);
					}
					catch (Exception e)
					{
						Logger.Error("EX in SendThread: " + e.Message);
						this.RaiseError(e.Message);
					}

					// keep a little bit of time to transceive...
					Thread.Sleep(40);
				}
				// no data to be sent, idle
				Thread.Sleep(10);
			}
		}

		/// <summary>
		/// Reads repeatedly until ReadExisting returns nothing, with a 1 ms pause between reads.
		/// Only one frame is extracted per chunk read, and Status is left at Receiving afterwards.
		/// </summary>
		private void SerialPortDataReceived(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
		{
			if (this.Status == ComStatus.Disabled)
				return;

			// signal receiving!
			this.Status = ComStatus.Receiving;

			// Only character data is handled; an Eof notification is ignored.
			if (e.EventType == System.IO.Ports.SerialData.Chars)
			{
				string readString = String.Empty;
				do
				{
					if (this.suspendDataIo == false)
					{
						// re-trigger shut down timerPortIdle
						this.timerPortIdle.Change(this.PortIdleTimeout, Timeout.Infinite);
					}
					if (this.serialPort.IsOpen)
					{
						readString = this.serialPort.ReadExisting();
					}

					if (readString.Length > 0)
					{
						Logger.Debug("SerialIN: " + readString + " >>> all: " + this.serialInBuffer + readString);
						this.RaiseRawDataEvent(readString, RawDataDirection.In);

						lock (this.serialInBuffer)
						{
							this.serialInBuffer.Append(readString);
						}

						if (this.serialInBuffer.Length > 0)
						{
							String msg = this.ParseIncommingData();
							if (msg != null)
							{
								// skip msg if...
								if ((this.suspendDataIo == false) ||
											// ...handle CUSTOM IS msgs below thier own...
										((msg.Length >= 8) && (((msg.Substring(2, 2) == "CC") && (msg.Substring(6, 2) == "CC")) ||
										  ((msg.Substring(2, 2) == "CC") && (msg.Substring(6, 2) == "40"))))
										)
								{
									// The ACK is written before subscribers see the message, so a
									// slow handler does not delay the acknowledgement.
									this.WriteToSerial(ACK.ToString());
									this.RaiseNewMsgEvent(msg);
								}
							}
						}
					}

					// keep a little bit of time to transceive...
					Thread.Sleep(1);
				}
				while (readString.Length > 0);
			}
		}

		/// <summary>
		/// A line error only restarts the idle timer; it is not reported through the Error event.
		/// </summary>
		private void SerialPortErrorReceived(object sender, System.IO.Ports.SerialErrorReceivedEventArgs e)
		{
			this.timerPortIdle.Change(this.PortIdleTimeout, Timeout.Infinite);
		}

		/// <summary>
		/// Clearing the buffer on timeout discards any partial reply, so a late frame remainder
		/// cannot combine with the next attempt's response.
		/// </summary>
		private void TimeoutAckReceivedElapsed(object sender, ElapsedEventArgs e)
		{
			this.timeoutAckReceived.Stop();
			lock (this.serialInBuffer)
				this.serialInBuffer.Length = 0;
			this.timeoutAck = true;
		}

		/// <summary>
		/// Closes through CloseSerial, so StatusChangedEvent reports Closed; the next write reopens
		/// the port through WriteToSerial.
		/// </summary>
		private void TimerPortIdleCallback(object sender)
		{
			if (this.portIdleTimeoutEnabled)
			{
				lock (this)
				{
					this.CloseSerial();
				}
			}
		}

		/// <summary>
		/// Opens the port on demand and throws only if it still is not open; write exceptions are
		/// logged and swallowed, and the Out raw-data event is raised even when the write failed.
		/// </summary>
		private void WriteToSerial(string s)
		{
			s = s.Replace(" ", String.Empty);

			if (this.serialPort == null || this.serialPort.IsOpen == false)
			{
				this.OpenSerial(false);
			}

			if (this.serialPort.IsOpen == false)
			{
				throw new Exception("SendToIS(): Serial Port not open...");
			}

			try
			{
				Logger.Debug("SerialOUT:" + s);
				this.serialPort.Write(s);
			}
			catch (Exception e)
			{
				Logger.Error("EX in WriteToSerial: " + e.Message);
			}

			this.RaiseRawDataEvent(s, RawDataDirection.Out);
		}
		#endregion

		/// <summary>
		/// Immutable queue item pairing a command with its log-visibility flag.
		/// </summary>
		private class SendEntry
		{
			public readonly string Cmd;
			public readonly bool HideInLog;

			public SendEntry(string cmd, bool hideInLog)
			{
				Cmd = cmd;
				HideInLog = hideInLog;
			}
		}
	}
}
