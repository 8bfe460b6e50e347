// Stand-in for the intercom server's TCP port (ComLog's TcpIO): listens on 127.0.0.1:<port>; frames are
// [type][0x00][payload][0xFF] with type F1 idle, F2 data (upper-case ASCII hex), F4 challenge. Idle frames
// are echoed, and the device sends one itself every 10 s; data frames go to the device and its answers back.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace IntercomServerStandIn
{
    public class TcpLink
    {
        private readonly IntercomServerDevice device;
        private readonly TcpListener listener;

        public TcpLink(IntercomServerDevice device, int port)
        {
            this.device = device;
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client;
                    try
                    {
                        client = listener.AcceptTcpClient();
                    }
                    catch (SocketException)
                    {
                        return;
                    }
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        public static byte[] Frame(byte type, string payload)
        {
            var frame = new List<byte> { type, 0x00 };
            frame.AddRange(Encoding.ASCII.GetBytes(payload));
            frame.Add(0xFF);
            return frame.ToArray();
        }

        private void Serve(TcpClient client)
        {
            NetworkStream stream = client.GetStream();
            object writeLock = new object();
            Action<byte, string> send = (type, payload) =>
            {
                byte[] frame = Frame(type, payload);
                lock (writeLock)
                {
                    stream.Write(frame, 0, frame.Length);
                }
            };
            Action<byte, string> unsolicited = (type, payload) => send(type, payload);
            device.Unsolicited += unsolicited;
            var idle = new Timer(_ => { try { send(0xF1, string.Empty); } catch (Exception) { } }, null, 0, 10000); // first idle at once: the hub holds data frames until it sees one
            var buffer = new List<byte>();
            var read = new byte[4096];
            try
            {
                int count;
                while ((count = stream.Read(read, 0, read.Length)) > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        buffer.Add(read[i]);
                    }
                    int end;
                    while ((end = buffer.IndexOf(0xFF)) >= 0)
                    {
                        byte[] frame = buffer.GetRange(0, end + 1).ToArray();
                        buffer.RemoveRange(0, end + 1);
                        if (frame.Length < 3)
                        {
                            continue;
                        }
                        string payload = Encoding.ASCII.GetString(frame, 2, frame.Length - 3);
                        if (frame[0] == 0xF1)
                        {
                            send(0xF1, payload);
                        }
                        else if (frame[0] == 0xF2)
                        {
                            foreach (string answer in device.Handle(payload))
                            {
                                send(0xF2, answer);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                device.Unsolicited -= unsolicited;
                idle.Dispose();
                client.Close();
            }
        }
    }
}
