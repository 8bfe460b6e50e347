/*
 * Keeps one TCP connection to a server and exchanges framed messages with it, each frame being a
 * type byte, a subtype byte, a payload and a closing 0xFF byte. Connect opens the socket with a
 * 3-second limit and starts a background receive thread; that thread adds incoming bytes to a
 * shared buffer and cuts whole frames out of it, raising events for idle, data and challenge
 * frames. A challenge is answered on its own with an MD5 hash of the challenge plus a value
 * derived from Password. Outgoing text goes through the Send overloads, and an optional timer
 * sends idle frames. Disconnect closes the socket and stops the receive thread, and treats a drop
 * within 500 ms of Connect as a wrong password.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Timers;
using log4net;
using Timer = System.Timers.Timer;

namespace Lanbevel.ComLog.Connection
{
    /// <summary>
    /// Outcomes are reported through events rather than return values; Connect and Send catch their
    /// own exceptions and report them through ClientError or the log.
    /// </summary>
    public class TcpIO
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof (TcpIO));
        public bool _Connected;
        /// <summary>
        /// Holds received bytes across reads until a frame is complete; only ReceiveThread and
        /// ParseIpDataInBuffer touch it.
        /// </summary>
        private readonly List<byte> ipDataInBuffer = new List<byte>();
        /// <summary>
        /// Starts disabled because a new System.Timers.Timer is not enabled; only a positive
        /// SendIdleInterval turns on the idle frames.
        /// </summary>
        private readonly Timer sendIdleTimer = new Timer(10000);

        /// <summary>
        /// Makes a call to Connect that arrives while another is still running return without doing
        /// anything.
        /// </summary>
        private bool isConnecting;
        /// <summary>
        /// DateTime.MinValue means no connection attempt is pending; Disconnect compares against it
        /// to detect a wrong password.
        /// </summary>
        private DateTime connectedTimestamp = DateTime.MinValue;
        private Thread receiveThread;
        /// <summary>
        /// Holds the last Data packet from when it is built until Client.Send returns, then it is
        /// cleared again.
        /// </summary>
        private byte[] resendDataMessage;
        private string server = String.Empty;

        /// <summary>
        /// While true, incoming Data frames are filtered by the payload check in
        /// ParseIpDataInBuffer; outgoing data is not affected.
        /// </summary>
        private bool suspendDataIo;
        private TcpClient tcpClient;
        /// <summary>
        /// Set by Disconnect, reset by each Connect; ReceiveThread reads it so it does not raise a
        /// second, generic "Disconnected!" error.
        /// </summary>
        private bool wasWrongPassword;

        public TcpIO()
        {
            Port = 0;
        }

        /// <summary>
        /// ConnectedChanged is raised only when the value actually changes, so ReceiveThread can
        /// set true after every read without raising repeated events.
        /// </summary>
        public bool Connected
        {
            get { return _Connected; }
            set
            {
                if (_Connected != value)
                {
                    _Connected = value;
                    RaiseConnectedChanged(new ConnectedChangedEventArgs(_Connected));
                }
            }
        }

        public string Password { get; set; }

        public int Port { get; set; }

        /// <summary>
        /// Interval is kept at least 1 because the timer does not accept 0 or negative values;
        /// setting 0 stops the timer, and the getter then returns 1.
        /// </summary>
        public int SendIdleInterval
        {
            get { return (int) sendIdleTimer.Interval; }
            set
            {
                sendIdleTimer.Interval = Math.Max(1, value);
                sendIdleTimer.Enabled = value > 0;
            }
        }

        public string Server
        {
            get { return server; }
            set { server = value; }
        }

        public bool WrongPassword
        {
            get { return wasWrongPassword; }
        }

        public event EventHandler<ClientErrorEventArgs> ClientError;
        public event EventHandler<ConnectedChangedEventArgs> ConnectedChanged;
        public event EventHandler<NewDataEventArgs> NewChallengeReceived;
        public event EventHandler<NewDataEventArgs> NewDataReceived;
        public event EventHandler<NewDataEventArgs> NewDataSent;
        public event EventHandler<NewIdleEventArgs> NewIdleReceived;

        /// <summary>
        /// The server and port are stored in Server and Port only after the socket connects, so
        /// failed attempts leave the previous values in place.
        /// </summary>
        public void Connect(string server, int port)
        {
            if (!isConnecting)
            {
                try
                {
                    isConnecting = true;
                    // Closes any earlier socket and receive thread first, so one instance never
                    // runs two receive threads at once.
                    Disconnect();
                    // Marks the start before the attempt, so a quick failure in the catch below
                    // also reaches Disconnect's 500 ms check and is reported as "Wrong Password!".
                    connectedTimestamp = DateTime.Now;
                    wasWrongPassword = false;
                    tcpClient = new TcpClient();
                    try
                    {
                        IAsyncResult result = tcpClient.BeginConnect(server, port, null, null);
                        WaitHandle handle = result.AsyncWaitHandle;
                        try
                        {
                            // Waits at most 3000 ms for BeginConnect; on timeout the socket is
                            // closed and the TimeoutException is handled by the catch below.
                            if (!result.AsyncWaitHandle.WaitOne(3000, false))
                            {
                                if (tcpClient.Connected)
                                {
                                    tcpClient.GetStream().Close();
                                }
                                tcpClient.Close();
                                throw new TimeoutException();
                            }
                            tcpClient.EndConnect(result);
                        }
                        finally
                        {
                            handle.Close();
                        }
                        
                        // ReceiveThread depends on this 1-second receive timeout: an idle line
                        // returns SocketError.TimedOut each second instead of blocking forever.
                        tcpClient.Client.ReceiveTimeout = 1000;
                        tcpClient.Client.SendTimeout = 1000;

                        Server = server;
                        Port = port;
                        receiveThread = new Thread(ReceiveThread);
                        receiveThread.Name = "receiveThread";
                        receiveThread.IsBackground = true;
                        receiveThread.Priority = ThreadPriority.AboveNormal;
                        receiveThread.Start();
                        // Removing the handler before adding it keeps exactly one subscription
                        // even when Connect runs many times on the same timer.
                        sendIdleTimer.Elapsed -= _sendIdleTimer_Elapsed;
                        sendIdleTimer.Elapsed += _sendIdleTimer_Elapsed;
                        Connected = true;
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Exception 2 in method \"Connect\": " + ex);
                        Disconnect();
                    }
                }
                finally
                {
                    isConnecting = false;
                }
            }
        }

        /// <summary>
        /// Can be called from any thread, including the receive thread itself; each step has its
        /// own catch, so the method never throws, and tcpClient always ends up null.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                // Wrong Password?
                DateTime disconnectedTimestamp = DateTime.Now;
                if (connectedTimestamp != DateTime.MinValue)
                {
                    // Example: connecting at 10:00:00.000 and dropping at 10:00:00.300 gives 300
                    // ms, under 500, so ClientError "Wrong Password!" is raised and WrongPassword
                    // turns true.
                    if (((disconnectedTimestamp - connectedTimestamp).Ticks/TimeSpan.TicksPerMillisecond)
                        < 500)
                    {
                        RaiseClientError(new ClientErrorEventArgs("Wrong Password!", false));
                        wasWrongPassword = true;
                    }
                }
                connectedTimestamp = DateTime.MinValue;

                if (tcpClient != null)
                {
                    try
                    {
                        if (tcpClient.Connected)
                        {
                            tcpClient.GetStream().Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Exception 1 in method \"Disconnect\": " + ex);
                    }
                    tcpClient.Close();

                    // Connected is only cleared here when a receive thread was started, which
                    // means a socket that never finished connecting does not raise
                    // ConnectedChanged.
                    if (receiveThread != null)
                    {
                        Connected = false;
                        Console.WriteLine("--- disconnected ---");
                        // When the receive thread calls Disconnect itself it is not aborted; it
                        // leaves its loop with break after the call returns.
                        if (receiveThread != Thread.CurrentThread)
                        {
                            receiveThread.Abort();
                            Thread.Sleep(100);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception 2 in method \"Disconnect\": " + ex);
            }
            try
            {
                tcpClient = null;
            }
            catch (Exception ex)
            {
                Logger.Error("Exception 3 in method \"Disconnect\": " + ex);
            }
        }

        /// <summary>
        /// Sent as an ordinary Data frame with hideInLog set, so no NewDataSent event is raised;
        /// the server's reply comes in as a Challenge frame and is answered in HandleIoIPChallenge.
        /// </summary>
        public void RequestChallenge()
        {
            Send("00CC00A0", IpDataType.Data, true);
        }

        public void ResumeDataIO()
        {
            suspendDataIo = false;
        }

        public void Send(string data)
        {
            Send(data, false);
        }

        public void Send(string data, bool hideInLog)
        {
            Send(data, IpDataType.Data, hideInLog);
        }


        /// <summary>
        /// Each character becomes one ASCII byte before framing.
        /// </summary>
        public void Send(string data, IpDataType ipDataType, bool hideInLog)
        {
            ASCIIEncoding encoding = new ASCIIEncoding();
            byte[] dataBytes = encoding.GetBytes(data);
            Send(dataBytes, ipDataType, hideInLog);
        }

        /// <summary>
        /// Builds the frame [type][subtype 0][payload][0xFF]; for example, Send("AB") produces F2
        /// 00 41 42 FF, and an idle frame with an empty payload is F1 00 FF.
        /// </summary>
        public void Send(byte[] dataBytes, IpDataType ipDataType, bool hideInLog)
        {
            try
            {
                byte subType = 0;
                byte[] packet;

                // S E N D   T O   V O I C E   I N T E R C O M   S E R V E R
                if (ipDataType == IpDataType.Data)
                {
                    // Send dataMessage as is, remember message to resend
                    try
                    {
                        packet = new byte[dataBytes.Length + 3];
                        Array.Copy(dataBytes, 0, packet, 2, dataBytes.Length);
                        packet[0] = (byte) ipDataType;
                        packet[1] = subType;
                        packet[packet.Length - 1] = (byte) IpDataType.End;
                        Logger.Debug("IPPort Snd: " + ipDataType + "; " + Encoding.ASCII.GetString(dataBytes));

                        // The Data packet is kept here until the send below succeeds.
                        resendDataMessage = packet;
                    }
                    catch
                    {
                        packet = null;
                    }
                }
                else if (ipDataType == IpDataType.ChallengeResponse)
                {
                    // Send dataMessage as is
                    try
                    {
                        packet = new byte[dataBytes.Length + 3];
                        Array.Copy(dataBytes, 0, packet, 2, dataBytes.Length);
                        packet[0] = (byte) ipDataType;
                        packet[1] = subType;
                        packet[packet.Length - 1] = (byte) IpDataType.End;
                        Logger.Debug("IPPort Snd: " + ipDataType + "; " + dataBytes);

                        // A challenge response is not kept for resending, so any Data packet still
                        // held is dropped.
                        resendDataMessage = null;
                    }
                    catch
                    {
                        packet = null;
                    }
                }

                // S E N D   T O   M o b i l e   M o d e m   T C P 
                else
                {
                    try
                    {
                        packet = new byte[dataBytes.Length + 3];
                        packet[0] = (byte) ipDataType;
                        packet[1] = 0;

                        for (int i = 0; i < dataBytes.Length; i++)
                        {
                            packet[i + 2] = dataBytes[i];
                        }
                        packet[packet.Length - 1] = (byte) IpDataType.End;
                        Logger.Debug("IPPort Snd: " + ipDataType);
                    }
                    catch
                    {
                        packet = null;
                    }
                }

                try
                {
                    // With no socket object, or a frame that failed to build, nothing is sent and
                    // no error is raised.
                    if (packet != null && tcpClient != null)
                    {
                        if (tcpClient.Client != null)
                        {
                            tcpClient.Client.Send(packet);
                            // hideInLog only controls the NewDataSent event; the Logger.Debug
                            // lines above are written either way.
                            if (!hideInLog)
                            {
                                RaiseNewDataSent(new NewDataEventArgs(subType, packet));
                            }
                            if (resendDataMessage != null)
                            {
                                resendDataMessage = null;
                            }
                        }
                        else
                        {
                            // A TcpClient whose underlying Socket is gone is treated as a lost
                            // connection.
                            Disconnect();
                            RaiseClientError(new ClientErrorEventArgs("Tcp-Client disconnected", false));
                        }
                    }
                }
                catch
                {
                    packet = null;
                    throw;
                }
            }
            catch (Exception ex)
            {
                // Reached when Client.Send throws; the socket is closed here without going through
                // Disconnect, so the Connected flag is not changed by this path.
                if (tcpClient.Connected)
                {
                    tcpClient.GetStream().Close();
                }
                tcpClient.Close();
                RaiseClientError(new ClientErrorEventArgs(ex.Message, false));
            }
        }

        /// <summary>
        /// Only affects the filtering of incoming Data frames in ParseIpDataInBuffer until
        /// ResumeDataIO clears the flag.
        /// </summary>
        public void SuspendDataIO()
        {
            suspendDataIo = true;
        }

        /// <summary>
        /// The handler is copied into a local before the null check, so an unsubscribe on another
        /// thread between check and call cannot lead to a call on a null delegate.
        /// </summary>
        protected virtual void RaiseClientError(ClientErrorEventArgs e)
        {
            EventHandler<ClientErrorEventArgs> handler = ClientError;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void RaiseConnectedChanged(ConnectedChangedEventArgs e)
        {
            EventHandler<ConnectedChangedEventArgs> handler = ConnectedChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void RaiseNewChallengeReceived(NewDataEventArgs e)
        {
            EventHandler<NewDataEventArgs> handler = NewChallengeReceived;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void RaiseNewDataReceived(NewDataEventArgs e)
        {
            EventHandler<NewDataEventArgs> handler = NewDataReceived;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void RaiseNewDataSent(NewDataEventArgs e)
        {
            EventHandler<NewDataEventArgs> handler = NewDataSent;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void RaiseNewIdleReceived(NewIdleEventArgs e)
        {
            EventHandler<NewIdleEventArgs> handler = NewIdleReceived;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Runs on a timer thread pool thread, not the receive thread, and sends an idle frame F1
        /// 00 FF each interval while a socket exists.
        /// </summary>
        private void _sendIdleTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if ((tcpClient != null) && (tcpClient.Client != null))
            {
                Send(String.Empty, IpDataType.Idle, false);
            }
        }

        /// <summary>
        /// Turns each byte into two uppercase ASCII hex digits, high nibble first; example: 0x3C
        /// gives 0x33 ('3') and 0x43 ('C'), since 0x0C + 0x07 + 0x30 = 0x43.
        /// </summary>
        private byte[] BytesToDoubleBytes(byte[] bytes)
        {
            byte[] dbytes = new byte[bytes.Length*2];
            for (int i = 0; i < bytes.Length; i++)
            {
                dbytes[(i*2) + 0] = (byte) ((bytes[i] >> 4) & 0x0F);
                dbytes[(i*2) + 1] = (byte) ((bytes[i]) & 0x0F);
                if (dbytes[(i*2) + 0] > 0x09)
                {
                    dbytes[(i*2) + 0] += 0x07;
                }
                if (dbytes[(i*2) + 1] > 0x09)
                {
                    dbytes[(i*2) + 1] += 0x07;
                }
                dbytes[(i*2) + 0] += 0x30;
                dbytes[(i*2) + 1] += 0x30;
            }
            return dbytes;
        }

        /// <summary>
        /// Decodes the hex challenge to bytes, adds the 16-bit password value in big-endian order,
        /// and returns the 16-byte MD5 of the result; for example, an 8-character challenge gives 4
        /// bytes, so the hashed buffer holds 6 bytes.
        /// </summary>
        private byte[] CalcChallengeResponse(byte[] data, string password)
        {
            // With an odd number of hex characters the last one is ignored, because data.Length/2
            // rounds down.
            byte[] buffer = new byte[(data.Length/2) + 2];
            ushort pass = IntercomServerPassword.CalculatePassword(password, true);
            Array.Copy(DoubleBytesToBytes(data), buffer, data.Length/2);
            buffer[buffer.Length - 2] = (byte) ((pass >> 8) & 0xFF);
            buffer[buffer.Length - 1] = (byte) ((pass) & 0xFF);

            MD5 md5Hash = MD5.Create();
            return md5Hash.ComputeHash(buffer);
        }

        /// <summary>
        /// Reverses BytesToDoubleBytes for digits 0-9 and A-F; example: "3C" gives 0x33-0x30 = 3
        /// and 0x43-0x30 = 0x13, which becomes 0x0C after taking 7 away, so the result is 0x3C.
        /// </summary>
        private byte[] DoubleBytesToBytes(byte[] dbytes)
        {
            byte[] bytes = new byte[dbytes.Length/2];
            for (int i = 0; i < bytes.Length; i++)
            {
                byte ub = (byte) (dbytes[(i*2) + 0] - 0x30);
                byte lb = (byte) (dbytes[(i*2) + 1] - 0x30);
                if (ub > 9)
                {
                    ub -= 0x07;
                }
                if (lb > 9)
                {
                    lb -= 0x07;
                }
                bytes[i] = (byte) ((ub << 4) + lb);
            }
            return bytes;
        }

        private bool FindPredicateEndTag(byte b)
        {
            IpDataType bTyp = (IpDataType) b;
            if (bTyp == IpDataType.End)
            {
                return true;
            }
            return false;
        }

        private bool FindPredicateIdleTag(byte b)
        {
            IpDataType bTyp = (IpDataType) b;
            if (bTyp == IpDataType.Idle)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only Idle, Data, Password and Challenge open a frame; ChallengeResponse and End are not
        /// start bytes, so an incoming frame of either kind is thrown away along with the bytes
        /// before the next End.
        /// </summary>
        private bool FindPredicateStartTag(byte b)
        {
            switch ((IpDataType) b)
            {
                case IpDataType.Idle:
                case IpDataType.Data:
                case IpDataType.Password:
                case IpDataType.Challenge:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The 16-byte hash is sent as 32 hex characters in a ChallengeResponse frame, with
        /// hideInLog set so NewDataSent is not raised.
        /// </summary>
        private void HandleIoIPChallenge(byte[] data, string password)
        {
            try
            {
                // calculate binary Hash from challenge + password
                byte[] binHash = CalcChallengeResponse(data, password);
                // split binHash into double bytes for transmission
                byte[] dblHash = BytesToDoubleBytes(binHash);
                // Send back response with IpDataType
                Send(dblHash, IpDataType.ChallengeResponse, true);
            }
            catch (Exception ex)
            {
                Logger.Error("EX in NewChallengeReceived: " + ex.Message);
            }
        }


        /// <summary>
        /// Each pass removes at least the bytes through one End byte, so the loop stops once no
        /// 0xFF is left and any partial frame waits for the next read.
        /// </summary>
        private void ParseIpDataInBuffer()
        {
            while (ipDataInBuffer.FindIndex(0, FindPredicateEndTag) >= 0)
            {
                try
                {
                    ShowBuffer(ipDataInBuffer.ToArray(), "IPBuff Pre: ");

                    // first cut idle requests
                    const int subTypePosition = 1;
                    int iStartTag, iEndTag;
                    // If there is no idle byte, idleStartTag is -1 and the end search starts at 0,
                    // but the check below skips removal; an idle frame is taken out first even if
                    // it lies behind other frames.
                    int idleStartTag = ipDataInBuffer.FindIndex(0, FindPredicateIdleTag);
                    int idleEndTag = ipDataInBuffer.FindIndex(idleStartTag + 1, FindPredicateEndTag);
                    if ((idleStartTag >= 0) && (idleEndTag >= 0))
                    {
                        byte subType = ipDataInBuffer[idleStartTag + subTypePosition];
                        ipDataInBuffer.RemoveRange(idleStartTag, idleEndTag - idleStartTag + 1);
                        RaiseNewIdleReceived(new NewIdleEventArgs(subType));
                        Logger.Debug("IPPort Rvd: cuting idle...");
                    }

                    // second parse the start, end and subtype
                    IpDataType curIoIPS = IpDataType.None;
                    // The first start byte decides the frame; any bytes before it stay until a
                    // removal below cuts through them.
                    iStartTag = ipDataInBuffer.FindIndex(0, FindPredicateStartTag);
                    if (iStartTag >= 0)
                    {
                        curIoIPS = (IpDataType) ipDataInBuffer[iStartTag];
                        iEndTag = ipDataInBuffer.FindIndex(iStartTag + 1, FindPredicateEndTag);
                        if (iEndTag >= 0)
                        {
                            int nStart = ipDataInBuffer.FindIndex(iStartTag + 1, FindPredicateStartTag);
                            // A frame is accepted only if the next start byte after it is absent
                            // or comes right after an End byte; example: F2 00 41 F2 00 42 FF has
                            // its second F2 after 0x41, so the first three bytes are dropped and
                            // parsing starts again.
                            if ((nStart >= 0) && (ipDataInBuffer[nStart - 1] != (byte) IpDataType.End))
                            {
                                // data cut by data-rate for big data
                                Logger.Debug("IPPort Inf: Invalid StartTag!!!");
                                ipDataInBuffer.RemoveRange(0, nStart);
                                continue;
                            }
                            else
                            {
                                byte subType = ipDataInBuffer[iStartTag + subTypePosition];
                                // Payload length leaves out the type and subtype bytes; example:
                                // start at 0 and End at 5 gives 5 - 0 - 2 = 3 payload bytes
                                // (indexes 2 to 4).
                                byte[] data = new byte[iEndTag - iStartTag - 2];
                                Array.Copy(ipDataInBuffer.ToArray(), iStartTag + 2, data, 0, data.Length);
                                Logger.Debug("IPPort Inf: " +
                                             string.Format("Found: {0}-{1} (len={2})", iStartTag, iEndTag, data.Length));

                                // third -> sort out IP data type
                                switch (curIoIPS)
                                {
                                    // When suspended, the payload must have at least 8 bytes for
                                    // this check; a shorter one throws, and the catch below
                                    // removes bytes through the first End.
                                    case IpDataType.Data:
                                        // if transfer is suspended, then only mute-messages and mute-restore-messages may pass...
                                        if (!suspendDataIo ||
                                            // case for: 02CC -> 02CC
                                            (((data[2] == 0x43) && (data[3] == 0x43))
                                             && ((data[6] == 0x43) && (data[7] == 0x43)))
                                            ||
                                            // case for: 02CC -> 0400
                                            (((data[2] == 0x43) && (data[3] == 0x43))
                                             && ((data[6] == 0x34) && (data[7] == 0x30))))
                                        {
                                            RaiseNewDataReceived(new NewDataEventArgs(subType, data));
                                        }
                                        break;
                                    case IpDataType.Challenge:
                                        HandleIoIPChallenge(data, Password);
                                        break;
                                    default:
                                        Logger.Info("Method \"ParseIpDataInBuffer\" -> Unexpected DataType received: " +
                                                    curIoIPS);
                                        break;
                                }
                                // Removes only the handled frame, so bytes before iStartTag stay
                                // in the buffer.
                                ipDataInBuffer.RemoveRange(iStartTag, iEndTag - iStartTag + 1);
                            }
                        }
                        else
                        {
                            // A start byte with no End after it means the first End in the buffer
                            // belongs to bytes with no start byte, so everything through that End
                            // is dropped.
                            ipDataInBuffer.RemoveRange(0, ipDataInBuffer.FindIndex(0, FindPredicateEndTag) + 1);
                        }
                    }
                    else
                    {
                        ipDataInBuffer.RemoveRange(0, ipDataInBuffer.FindIndex(0, FindPredicateEndTag) + 1);
                    }

                    ShowBuffer(ipDataInBuffer.ToArray(), "IPBuff Pst: ");
                }
                catch (Exception ex)
                {
                    Logger.Error("Exception in method \"ParseIpDataInBuffer\": " + ex);
                    // After any exception the bytes through the first End are dropped so the while
                    // loop can move on.
                    ipDataInBuffer.RemoveRange(0, ipDataInBuffer.FindIndex(0, FindPredicateEndTag) + 1);
                }
            }
        }

        /// <summary>
        /// Runs until the socket fails or closes; all decoding and event raising for incoming data
        /// happens on this thread, so event handlers run here too.
        /// </summary>
        private void ReceiveThread()
        {
            byte[] buffer = new byte[4096];

            while (true)
            {
                try
                {
                    try
                    {
                        SocketError socketError;
                        int recSize = tcpClient.Client.Receive(buffer, 0, buffer.Length, SocketFlags.None,
                                                               out socketError);
                        // Only a successful read with bytes counts as data; a read of 0 bytes with
                        // no error means the peer closed the connection and goes to the generic
                        // disconnect branch below.
                        if ((socketError == 0) && (recSize > 0))
                        {
                            byte[] data = new byte[recSize];
                            Array.Copy(buffer, data, recSize);
                            ShowBuffer(data, "IPPort Rvd: ");
                            ipDataInBuffer.AddRange(data);
                            ParseIpDataInBuffer();
                            Connected = true;
                        }
                        else
                        {
                            // TimedOut comes from the 1000 ms ReceiveTimeout set in Connect and
                            // simply means no data arrived, so the loop reads again.
                            if (socketError == SocketError.TimedOut)
                            {
                                Thread.Sleep(1);
                            }
                            else if (socketError == SocketError.WouldBlock)
                            {
                                Thread.Sleep(10);
                            }
                            else
                            {
                                if (socketError == SocketError.Shutdown)
                                {
                                    Disconnect();
                                    RaiseClientError(new ClientErrorEventArgs("Tcp-Shutdown from IntercomServer", false));
                                    break;
                                }
                                if (socketError == SocketError.ConnectionReset)
                                {
                                    Disconnect();
                                    RaiseClientError(new ClientErrorEventArgs(
                                        "The connection was reset by the remote peer", false));
                                    break;
                                }
                                // Reached by any other socket error and by a 0-byte read; the
                                // "Disconnected!" error is skipped when Disconnect has just
                                // reported a wrong password.
                                Disconnect(); // try to disconnect first
                                Connected = false;
                                if (!wasWrongPassword)
                                {
                                    RaiseClientError(new ClientErrorEventArgs("Disconnected!", false));
                                }
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Exception in method \"ReceiveThread\": " + ex);
                        Disconnect();
                        if (!wasWrongPassword)
                        {
                            RaiseClientError(new ClientErrorEventArgs("disconnected!", false));
                        }
                        break;
                    }
                }
                catch (Exception ex)
                {
                    RaiseClientError(new ClientErrorEventArgs("EX in ReceiveThread: " + ex.Message, false));
                }
                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Writes one debug line with the bytes as characters, control characters shown as '.',
        /// followed by their hex values in brackets.
        /// </summary>
        private void ShowBuffer(byte[] data, string info)
        {
            StringBuilder hex = new StringBuilder();
            StringBuilder chr = new StringBuilder();
            for (int l = 0; l < data.Length; l++)
            {
                hex.Append(data[l].ToString("X2") + " ");
                if (!char.IsControl((char) data[l]))
                {
                    chr.Append((char) data[l]);
                }
                else
                {
                    chr.Append(".");
                }
            }
            Logger.Debug(info + chr + "[" + hex + "]");
        }


        #region Nested type: ClientErrorEventArgs

        /// <summary>
        /// Every ClientError raised in TcpIO passes false for IsConnected.
        /// </summary>
        public class ClientErrorEventArgs : EventArgs
        {
            public string Error;
            public bool IsConnected;

            public ClientErrorEventArgs(string error, bool isConnected)
            {
                Error = error;
                IsConnected = isConnected;
            }
        }

        #endregion

        #region Nested type: ConnectedChangedEventArgs

        public class ConnectedChangedEventArgs : EventArgs
        {
            public bool Connected;

            public ConnectedChangedEventArgs(bool connected)
            {
                Connected = connected;
            }
        }

        #endregion

        #region Nested type: IpDataType

        /// <summary>
        /// Frames in both directions start with one of these values and end with End; 0xFF never
        /// appears inside the hex-encoded payloads built here, so it reliably closes a frame.
        /// </summary>
        public enum IpDataType : byte
        {
            None = 0x00,

            Idle = 0xF1, // IP-sub-type!
            Data = 0xF2, // IP-sub-type!
            Password = 0xF3, // IP-sub-type!
            Challenge = 0xF4, // IP-sub-type!
            ChallengeResponse = 0xF5, // IP-sub-type!
            End = 0xFF
        }

        #endregion

        #region Nested type: NewDataEventArgs

        /// <summary>
        /// Data is the payload without the type, subtype and End bytes when raised for received
        /// frames, but the whole framed packet when raised by NewDataSent.
        /// </summary>
        public class NewDataEventArgs : EventArgs
        {
            public byte[] Data;
            public byte SubType;

            public NewDataEventArgs(byte subType, byte[] data)
            {
                SubType = subType;
                Data = data;
            }
        }

        #endregion

        #region Nested type: NewIdleEventArgs

        /// <summary>
        /// Carries only the subtype byte of an idle frame taken out by ParseIpDataInBuffer.
        /// </summary>
        public class NewIdleEventArgs : EventArgs
        {
            public byte SubType;

            public NewIdleEventArgs(byte subType)
            {
                SubType = subType;
            }
        }

        #endregion
    }
}
