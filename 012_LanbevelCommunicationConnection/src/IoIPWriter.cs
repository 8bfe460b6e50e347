/*
 * Binary writer whose byte-array Write flushes the stream after each call, so every buffer goes
 * out immediately.
 */
using System.IO;

namespace Lanbevel.Communication.Connection
{
    public class IoIPWriter : BinaryWriter
    {
        public IoIPWriter(Stream stream)
            : base(stream)
        {
        }

        public override void Write(byte[] buffer)
        {
            base.Write(buffer);

            this.Flush();
        }
    }
}
