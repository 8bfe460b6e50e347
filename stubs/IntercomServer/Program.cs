// Stand-in for the intercom server device ComLog monitors (see IntercomServerDevice). Start:
//   mono IntercomServer.exe [--tcp PORT] [--serial PTY] [--password PWD] [--challenge] [--network-server NR]...
// --tcp listens on 127.0.0.1:PORT; --serial uses the device end of a pty pair made with socat;
// --network-server adds a further server of the network that answers under its number.
using System;
using System.Threading;

namespace IntercomServerStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var device = new IntercomServerDevice();
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--tcp":
                        var tcp = new TcpLink(device, int.Parse(args[++i]));
                        tcp.Start();
                        Console.WriteLine("TCP on 127.0.0.1:" + tcp.Port);
                        break;
                    case "--serial":
                        new SerialLink(device, args[++i]).Start();
                        Console.WriteLine("serial on " + args[i]);
                        break;
                    case "--password":
                        device.SetPassword(args[++i]);
                        break;
                    case "--challenge":
                        device.Challenge = true;
                        break;
                    case "--network-server":
                        device.AddNetworkServer(new IntercomServerDevice { Number = byte.Parse(args[++i]), ServerType = device.ServerType });
                        break;
                }
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
