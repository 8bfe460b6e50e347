// Stand-in for the intercom server device ComLog monitors (see IntercomServerDevice). Start:
//   mono IntercomServer.exe [--tcp PORT] [--serial PTY] [--password PWD] [--challenge] [--station CN:AA:TYPE:CARD]...
// --tcp listens on 127.0.0.1:PORT; --serial uses the device end of a pty pair made with socat.
// --station adds a DSP station of this server (hex: call number, address, station type, card type).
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
                    case "--station":
                        string[] station = args[++i].Split(':');
                        device.AddSubscriber(Convert.ToUInt32(station[0], 16), Convert.ToByte(station[1], 16), Convert.ToByte(station[2], 16), Convert.ToByte(station[3], 16), true);
                        break;
                }
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
