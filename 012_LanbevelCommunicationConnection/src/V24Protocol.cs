/*
 * Frames and checks messages for the serial protocol. Send wraps the payload as start byte,
 * payload, two checksum characters and end byte, then passes it to the base with the configured
 * timeout. ValidateInternal recomputes the checksum over a received frame, and ProcessData strips
 * the framing to return the payload. Initialize must supply serial settings before Send, because
 * Send reads them.
 */
namespace Lanbevel.Communication.Connection
{
    using System;
    using Lanbevel.Communication.Configuration;
    using log4net;

    internal class V24Protocol : ProtocolBase
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(V24Protocol));

        private SerialConnectionElement settings;

        internal V24Protocol(IAdapter adapter) : base(adapter)
        {
        }

///////////////////////////////////////////////////////////////////////
// Overrides from ProtocolBase                                       //
///////////////////////////////////////////////////////////////////////

        public override bool IsInitalized
        {
            // Requires both the serial settings from Initialize and the base class's own
            // readiness.
            get { return this.settings != null && base.IsInitalized; }
        }

        public override void Disconnect()
        {
            base.Disconnect();

            // The Disconnected state is raised only after the base has finished disconnecting.
            this.RaiseConnectionStateChanged(this, new StateEventArgs(State.Disconnected));
        }

        public override void Initialize(ConnectionElement settings)
        {
            var serialSettings = settings as SerialConnectionElement;
            if (serialSettings == null)
            {
                throw new ArgumentException("invalid connection settings");
            }

            this.settings = serialSettings;
        }

        public override bool Send(byte[] data)
        {
            byte firstByte;
            byte secondByte;
            // A checksum byte is split into two characters that sit before the end byte.
            ProtocolTransformer.Byte2TwoAscii(CalcChecksum(data), out firstByte, out secondByte);

            // Four extra bytes: start, two checksum, end. Example: a 4-byte payload gives an
            // 8-byte buffer with STX at 0, the payload at 1–4, the checksum at 5–6 and ETX at 7.
            byte[] buffer = new byte[data.Length + 2 + 2];
            buffer[0] = this.settings.Protocol.Stx;
            Buffer.BlockCopy(data, 0, buffer, 1, data.Length);
            buffer[buffer.Length - 3] = firstByte;
            buffer[buffer.Length - 2] = secondByte;
            buffer[buffer.Length - 1] = this.settings.Protocol.Etx;

            return base.Send(buffer, this.settings.Timeout);
        }

        protected override byte[] ProcessData(byte[] data)
        {
            if (data.Length < 2)
            {
                return null;
            }

            // in: STX + message + checksum first byte + checksum second byte + ETX
            byte[] message = new byte[(data.Length - 2) - 2];

            // Example: an 8-byte frame yields the 4 payload bytes starting at index 1.
            Buffer.BlockCopy(data, 1, message, 0, data.Length - 2 - 2);
            return message;
        }

        protected override bool ValidateInternal(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                Logger.Warn("No message received.");
                return true;
            }

            // Drops the start and end bytes, leaving the payload followed by its checksum pair.
            byte[] buffer = new byte[data.Length - 2];
            Buffer.BlockCopy(data, 1, buffer, 0, buffer.Length);
            try
            {
                // The check uses arithmetic modulo 256. If S is the sum of the payload pairs and C
                // is the value of the checksum pair, the result is 255 − S − C. This is zero
                // exactly when C equals 255 − S, which is what Send appended. An odd length throws
                // inside CalcChecksum and yields false.
                return CalcChecksum(buffer) == 0;
            }
            catch (Exception ex)
            {
                Logger.Warn("V24Protocol CalcChecksum exception.", ex);
                return false;
            }
        }

        /// <summary>
        /// Reads the input as pairs, each worth first × 16 + second of the values from
        /// GetByteValue, and subtracts every pair from 255 with byte wraparound. Example: pair
        /// values 16 and 32 give 255 − 16 − 32 = 207.
        /// </summary>
        private static byte CalcChecksum(byte[] data)
        {
            if (data.Length % 2 != 0)
            {
                string str = System.Text.Encoding.UTF8.GetString(data);
                throw new ArgumentException("invalid input length. " + str, "data");
            }

            byte result = 255;
            for (int i = 0; i < data.Length; i += 2)
            {
                result -= (byte)((ProtocolTransformer.GetByteValue(data[i]) * 16) + ProtocolTransformer.GetByteValue(data[i + 1]));
            }

            return result;
        }
    }
}
