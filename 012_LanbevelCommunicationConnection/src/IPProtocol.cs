using System;
using System.Security.Cryptography;
using System.Threading;
using Lanbevel.Communication.Configuration;
using Lanbevel.Utils.Functions;
using Lanbevel.Utils.Security.Cryptography;
using log4net;

namespace Lanbevel.Communication.Connection
{
    /// <summary>
    /// Implementation of IP protocol.
    /// </summary>
    internal class IPProtocol : ProtocolBase
    {
        #region Members
        private static readonly ILog Logger = LogManager.GetLogger(typeof(IPProtocol));

        /// <summary>
        /// Maximum time to wait for send operation while protocol is blocking data send.
        /// </summary>
        const int BlockDataSendTimeout = 1000;

        private readonly object lockChallenge = new object();

        private TcpConnectionElement settings;

        /// <summary>
        /// Unsignaled until an empty or idle packet arrives. Send waits on it, and any state other
        /// than Connected resets it.
        /// </summary>
        private ManualResetEvent blockDataSend = new ManualResetEvent(false);
        #endregion

        #region Constructor, Initialize

        internal IPProtocol(IAdapter adapter)
            : base(adapter)
        {
            // The adapter must be a TcpAdapter. Otherwise the 'as' cast gives null and the
            // subscription throws NullReferenceException.
            TcpAdapter tcpAdapter = adapter as TcpAdapter;
            tcpAdapter.ConnectionStateChanged += OnConnectionStateChanged;
        }


        #endregion

        #region Protected Properties

        public override bool IsInitalized
        {
            get
            {
                return this.settings != null && base.IsInitalized;
            }
        }
        #endregion

        private TcpProtocolElement TcpProtocol
        {
            get
            {
                return settings.Protocol;
            }
        }


        #region Public Methods

        public override void Initialize(ConnectionElement settings)
        {
            TcpConnectionElement tcpSettings = settings as TcpConnectionElement;
            if (tcpSettings == null)
            {
                throw new ArgumentException(@"invalid connection settings");
            }

            this.settings = tcpSettings;
        }

        public override bool Send(byte[] data)
        {
            // Waits at most BlockDataSendTimeout ms. The result is ignored, so sending goes ahead
            // after the timeout as well.
            blockDataSend.WaitOne(BlockDataSendTimeout, false);
            return Send(this.settings.Protocol.Stx, data, this.settings.Timeout);
        }

        #endregion

        #region InternalMethods

        internal bool SendIdle()
        {
            // Built directly rather than through the framing Send, so the frame is exactly
            // StxIdle, 0, Etx with no reserved bytes. It uses the idle response timeout.
            return base.Send(new[] { TcpProtocol.StxIdle, (byte)0, this.settings.Protocol.Etx }, this.settings.Protocol.Idle.ResponseTimeout);
        }

        #endregion

        #region Protected Methods

        protected override void Dispose(bool disposing)
        {
            // The base is disposed first. blockDataSend is then nulled, which
            // OnConnectionStateChanged checks for.
            base.Dispose(disposing);
            blockDataSend.Dispose();
            blockDataSend = null;
        }

        protected override void OnDataReceived(object sender, InternalDataEventArgs e)
        {
            //  payload ends up in e.Data array
            //
            //  [0x21][..][..][2-byte hex len incl. stx+len]<........>[0x03]
            //        |<-e.data.length --------------->|
            //
            //  len = e.data.length + 4
            //
            byte[] data = ProcessData(e.Data);
            if (data != null)
            {
                this.RaiseDataReceived(sender, new InternalDataEventArgs(data));
            }
        }

        /// <summary>
        /// Performs an action on the resulting data.
        /// For multi-packet communication, collect the packets before raising
        /// the data received event.
        /// </summary>
        /// <param name="data">The data.</param>
        protected override byte[] ProcessData(byte[] data)
        {
            try
            {
                // Empty data or idle packet received => process internally
                if (data.Length == 0 || data[0] == TcpProtocol.StxIdle)
                {
                    // An empty packet or one starting with StxIdle releases senders waiting in
                    // Send and is not raised.
                    blockDataSend.Set();
                    return null;
                }

                // Validate data
                if (data.Length < 1 + TcpProtocol.ReservedBytesAfterStx.Count + 1) // stx + reserved bytes + etx
                {
                    Logger.Warn(@"invalid data length; data will not be processed");
                    return null;
                }

                // Payload is the frame minus STX, reserved bytes and ETX. With two reserved bytes,
                // a 10-byte frame yields 6 bytes copied from offset 3, and a 4-byte frame yields
                // an empty payload.
                byte[] extractedData = new byte[data.Length - 1 - TcpProtocol.ReservedBytesAfterStx.Count - 1]; // skip stx and reserved bytes at the beginning, skip etx at the end
                Buffer.BlockCopy(data, 1 + TcpProtocol.ReservedBytesAfterStx.Count, extractedData, 0, data.Length - 1 - TcpProtocol.ReservedBytesAfterStx.Count - 1);

                // DATA  STX 00 00 00 = 3 bytes.
                //  The 00's are reserved bytes, they seem to always be 00.
                if (data[0] == this.settings.Protocol.Stx)
                {
                    // Data message, call event
                    return extractedData;
                }

                // PASSWORD STX 02 00 = 3 bytes.
                // Challenge from server for password challenge response
                if (data[0] == TcpProtocol.StxChallenge)
                {
                    // challenge
                    SendChallengeResponse(extractedData);
                }
            }
            catch (Exception ex)
            {
                // Logged and rethrown, so the caller still sees the failure, including a
                // NullReferenceException for null data.
                Logger.Error(ex);
                throw;
            }

            // Challenge frames and frames with any other STX are consumed here and never raised.
            return null;
        }



        protected override bool ValidateInternal(byte[] data)
        {
            // Every frame passes validation.
            return true;
        }
        #endregion

        #region Private Methods

        private void OnConnectionStateChanged(object sender, StateEventArgs e)
        {
            // After leaving Connected, Send waits again until the device sends an idle or empty
            // packet, or until the timeout. The null check covers calls made after Dispose.
            if (e.ConnectionState != State.Connected && this.blockDataSend != null)
            {
                this.blockDataSend.Reset();
            }
            this.RaiseConnectionStateChanged(sender, e);
        }

        /// <summary>
        /// Sends the specified data.
        /// </summary>
        /// <param name="stx">The STX.</param>
        /// <param name="data">The data.</param>
        /// <returns><c>true</c> if the message is send, otherwise <c>false</c>.</returns>
        private bool Send(byte stx, byte[] data, int timeout)
        {
            //  [0x21][..][..][2-byte hex len incl. stx+len]<........>[0x03]
            //        |<-e.data.length --------------->|
            //
            //  len = e.data.length + 4
            var buffer = new byte[data.Length + 2 + TcpProtocol.ReservedBytesAfterStx.Count];

            // Frame = STX + reserved bytes + data + ETX; with two reserved bytes, 4 data bytes
            // give an 8-byte frame. Only the count of ReservedBytesAfterStx is used, and those
            // bytes are always written as 0x00.
            buffer[0] = stx; // STX
            for (int i = 0; i < TcpProtocol.ReservedBytesAfterStx.Count; i++)
            {
                buffer[i + 1] = 0x00; // reserved bytes
            }

            Buffer.BlockCopy(data, 0, buffer, TcpProtocol.ReservedBytesAfterStx.Count + 1, data.Length);

            buffer[buffer.Length - 1] = this.settings.Protocol.Etx;

            return base.Send(buffer, timeout);
        }

        /// <summary>
        /// Sends the response for a challenge issued by the server.
        /// </summary>
        private bool SendChallengeResponse(byte[] challenge)
        {
            // Serializes challenge handling, so concurrent challenges are answered one at a time.
            lock (this.lockChallenge)
            {
                // Challenge received in the format {1} {2} {3} {4}
                // representing characters '1', '2' '3', '4'
                byte[] challengeOriginal = null;
                try
                {
                    challengeOriginal = ProtocolTransformer.TwoAsciiArray2ByteArray(challenge);
                }
                catch (ArgumentException ex)
                {
                    Logger.WarnFormat("Invalid challenge received: {0}", ex.Message);
                    // A malformed challenge is dropped without a reply.
                    return false;
                }

                // Derived from the configured password. Only the first two bytes of
                // Numbers.ToBytes(password) go into the hash input.
                ushort password = IntercomServerPassword.CalculatePassword(this.TcpProtocol.Password, true);

                // Create an input array
                byte[] inputarray = new byte[challengeOriginal.Length + 2];

                // Copy challenge to input array
                Buffer.BlockCopy(challengeOriginal, 0, inputarray, 0, challengeOriginal.Length);

                // Copy Password to input array, convert the ushort to a 2 element byte array in ascii format 
                // (need 4 bytes for this, as we pass through all byte values, so the conversion will not
                // create a 2 byte big-endian array.
                Buffer.BlockCopy(Numbers.ToBytes(password), 0, inputarray, challengeOriginal.Length, 2);

                // Calculate MD-5 hash from combination
                byte[] md5hash = MD5.Create().ComputeHash(inputarray);

                // The MD5 of the decoded challenge followed by two password bytes is sent back in
                // the same two-ASCII form as the challenge. For example, a 4-byte decoded
                // challenge gives a 6-byte hash input.
                byte[] response = ProtocolTransformer.ByteArray2TwoAsciiArray(md5hash);

                // Send STX 02 back to register request
                return this.Send(this.TcpProtocol.StxResponse, response, this.settings.Timeout);
            }
        }

        #endregion
    }
}
