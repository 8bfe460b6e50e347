// Stand-in for the intercom server device ComLog monitors (see IntercomServerDevice). Start:
//   mono IntercomServer.exe [--tcp PORT] [--serial PTY] [--password PWD] [--challenge] [--cct FILE]
//       [--station CALLNR[:IMPEDANCE:GROUNDFAULT]]...
// --tcp listens on 127.0.0.1:PORT; --serial uses the device end of a pty pair made with socat; --cct
// gives the server the NV records and control desks of a CCT project file; --station adds a station.
//       [--wan WANIS:REGION:SERVERS:PASSWORD[:NAME]]... [--sis SERIAL[:INSTANCES[:MOST]]]
//       [--licence INDEX:ADDRESS:PRODUCT:TYPE[:SERIAL[:CHECKSUM]]]...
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
                    case "--cct":
                        device.LoadCct(args[++i]);
                        break;
                    case "--station":
                        device.AddStation(args[++i]);
                        break;
                    case "--wan":
                        device.AddWanRegion(args[++i]);
                        break;
                    case "--sis":
                        device.SetSisMaster(args[++i]);
                        break;
                    case "--licence":
                        device.AddLicence(args[++i]);
                        break;
                }
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
