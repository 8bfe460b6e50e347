// Stand-in for the intercom server's serial port (ComLog's SerialIO, 19200 7E1): one end of a pseudo-terminal
// pair (made with socat) stands in for the cable. A message is STX, upper-case hex, 2 hex checksum
// (0xFF - byte sum), ETX; it is acknowledged with ACK (NAK when the checksum is wrong). Answers and the
// messages the device sends on its own are sent the same way, one at a time, and repeated up to twice when
// no ACK comes within 600 ms. Reading and writing use separate streams: Mono's FileStream keeps one buffer
// for both, and a write after a read sent the bytes just read back down the line.
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace IntercomServerStandIn
{
    public class SerialLink
    {
        public const byte STX = 0x02, ETX = 0x03, ACK = 0x06, NAK = 0x15;

        private readonly IntercomServerDevice device;
        private readonly string path;
        private readonly AutoResetEvent acknowledged = new AutoResetEvent(false);
        private readonly object sending = new object();
        private FileStream input, port;

        public SerialLink(IntercomServerDevice device, string path)
        {
            this.device = device;
            this.path = path;
        }

        public static string Checksum(string hex)
        {
            int sum = 0;
            for (int i = 0; i + 1 < hex.Length; i += 2)
            {
                sum += Convert.ToByte(hex.Substring(i, 2), 16);
            }
            return ((0xFF - sum) & 0xFF).ToString("X2");
        }

        public void Start()
        {
            input = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
            port = new FileStream(path, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
            device.Unsolicited += (type, payload) =>
            {
                if (type == 0xF2)
                {
                    new Thread(() => Send(payload)) { IsBackground = true }.Start();
                }
            };
            new Thread(Receive) { IsBackground = true }.Start();
        }

        private void Write(byte[] bytes)
        {
            lock (port)
            {
                port.Write(bytes, 0, bytes.Length);
                port.Flush();
            }
        }

        private void Receive()
        {
            var message = new StringBuilder();
            bool inMessage = false;
            int b;
            while ((b = input.ReadByte()) >= 0)
            {
                b &= 0x7F;
                if (b == ACK)
                {
                    acknowledged.Set();
                }
                else if (b == STX)
                {
                    message.Length = 0;
                    inMessage = true;
                }
                else if (b == ETX && inMessage)
                {
                    inMessage = false;
                    string text = message.ToString();
                    if (text.Length < 4 || Checksum(text.Substring(0, text.Length - 2)) != text.Substring(text.Length - 2))
                    {
                        Write(new[] { NAK });
                        continue;
                    }
                    Write(new[] { ACK });
                    string hex = text.Substring(0, text.Length - 2);
                    new Thread(() => Answer(hex)) { IsBackground = true }.Start();
                }
                else if (inMessage)
                {
                    message.Append((char)b);
                }
            }
        }

        private void Answer(string hex)
        {
            foreach (string answer in device.Handle(hex))
            {
                Send(answer);
            }
        }

        private void Send(string hex)
        {
            byte[] frame = Encoding.ASCII.GetBytes("\u0002" + hex + Checksum(hex) + "\u0003");
            lock (sending)
            {
                for (int attempt = 0; attempt < 3; attempt++)
                {
                    acknowledged.Reset();
                    Write(frame);
                    if (acknowledged.WaitOne(600))
                    {
                        break;
                    }
                }
            }
        }
    }
}
