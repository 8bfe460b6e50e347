// Stand-in for Titanium.Web.Proxy (not served here): the types rcis_ctl's HttpProxy.cs uses. A small
// forwarding HTTP proxy on the explicit end point: plain requests with an absolute URI are passed on
// to their host, CONNECT opens a tunnel. No decryption, no caching.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Titanium.Web.Proxy.Models
{
    public class ExplicitProxyEndPoint
    {
        public ExplicitProxyEndPoint(IPAddress ipAddress, int port, bool decryptSsl)
        {
            IpAddress = ipAddress;
            Port = port;
        }

        public IPAddress IpAddress { get; }

        public int Port { get; }
    }
}

namespace Titanium.Web.Proxy
{
    public class ProxyServer : IDisposable
    {
        private readonly List<Models.ExplicitProxyEndPoint> endPoints = new List<Models.ExplicitProxyEndPoint>();
        private readonly List<TcpListener> listeners = new List<TcpListener>();

        public void AddEndPoint(Models.ExplicitProxyEndPoint endPoint)
        {
            endPoints.Add(endPoint);
        }

        public void Start()
        {
            foreach (var endPoint in endPoints)
            {
                var listener = new TcpListener(endPoint.IpAddress, endPoint.Port);
                listener.Start();
                listeners.Add(listener);
                Task.Run(() => Accept(listener));
            }
        }

        public void Stop()
        {
            listeners.ForEach(l => l.Stop());
            listeners.Clear();
        }

        public void Dispose()
        {
            Stop();
        }

        private static async Task Accept(TcpListener listener)
        {
            while (true)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                var _ = Task.Run(() => Serve(client));
            }
        }

        private static async Task Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    var clientStream = client.GetStream();
                    string head = ReadHead(clientStream);
                    string[] request = head.Substring(0, head.IndexOf("\r\n", StringComparison.Ordinal)).Split(' ');
                    bool connect = request[0] == "CONNECT";
                    var uri = connect ? new Uri("https://" + request[1]) : new Uri(request[1]);
                    using (var server = new TcpClient(uri.Host, uri.Port))
                    {
                        var serverStream = server.GetStream();
                        byte[] answer = Encoding.ASCII.GetBytes(connect ? "HTTP/1.1 200 Connection established\r\n\r\n" : head);
                        await (connect ? clientStream : serverStream).WriteAsync(answer, 0, answer.Length);
                        await Task.WhenAny(clientStream.CopyToAsync(serverStream), serverStream.CopyToAsync(clientStream));
                    }
                }
                catch (Exception)
                {
                    // A failed request just closes the client's connection.
                }
            }
        }

        private static string ReadHead(Stream stream)
        {
            var head = new StringBuilder();
            while (!head.ToString().EndsWith("\r\n\r\n", StringComparison.Ordinal))
            {
                int b = stream.ReadByte();
                if (b < 0) throw new EndOfStreamException();
                head.Append((char)b);
            }
            return head.ToString();
        }
    }
}
