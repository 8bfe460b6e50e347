/*
 * Reads one framed message from a stream on each Read call: zero bytes before the message are
 * skipped, a lone Ack byte counts as a complete one-byte message, and any other message is
 * collected until the Etx byte. The bytes go into a fixed 1024-byte buffer; Read returns the
 * message length and GetData returns a copy of the message.
 */
using System;
using System.IO;
using Lanbevel.Communication.Configuration;

namespace Lanbevel.Communication.Connection
{
    public class IoIPReader : BinaryReader
    {
        private readonly TcpConnectionElement settings;
        private byte[] buffer;
        private byte[] data;
        private int position;

        public IoIPReader(Stream stream, TcpConnectionElement settings)
            : base(stream)
        {
            this.settings = settings;

            // Leaves data null, so GetData is usable only after a Read has completed.
            this.Clear();
        }

        public bool HasData
        {
            get { return this.position > 0; }
        }

        public byte[] GetData()
        {
            return (byte[])this.data.Clone();
        }

        public override int Read()
        {
            try
            {
                byte b = 0;
                var endOfMessage = false;

                // Every Read starts a new message and discards the previous one.
                this.Clear();

                while (!endOfMessage)
                {
                    // BinaryReader.ReadByte throws EndOfStreamException at the end of the stream,
                    // and the exception leaves Read unchanged.
                    b = this.ReadByte();

                    if (this.position == 0)
                    {
                        // start of message

                        if (b == settings.Protocol.Ack)
                        {
                            this.data = new byte[1];
                            this.data[0] = b;
                            this.position = 1;
                            // Example: a stream starting with the Ack byte yields data holding
                            // only that byte, and Read returns 1.
                            endOfMessage = true;
                        }
                        else if (b != 0x00)
                        {
                            this.Append(b);
                        }
                    }
                    else
                    {
                        // end of message
                        if (b == settings.Protocol.Etx)
                        {
                            // The Etx byte is kept; for example the bytes 00, S, A, B, Etx give
                            // the four-byte message S, A, B, Etx, and Read returns 4.
                            this.Append(b);
                            this.data = new byte[this.position];
                            Array.Copy(this.buffer, 0, this.data, 0, this.position);

                            endOfMessage = true;
                        }
                        else
                        {
                            this.Append(b);
                        }
                    }
                }
            }
            catch
            {
                throw;
            }

            return this.position;
        }

        private void Append(byte b)
        {
            // A message longer than 1024 bytes without an Etx ends in InvalidDataException instead
            // of growing the buffer.
            if (this.position >= this.buffer.Length)
            {
                throw new InvalidDataException("message exceeds the receive buffer size");
            }

            this.buffer[this.position++] = b;
        }

        private void Clear()
        {
            this.position = 0;
            this.buffer = new byte[1024];
            this.data = null;
        }
    }
}
