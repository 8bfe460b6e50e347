// Stand-in for the intercom server device ComLog monitors (see IntercomServerDevice). Start:
//   mono IntercomServer.exe [--tcp PORT] [--serial PTY] [--password PWD] [--challenge] [--cct FILE]
//       [--station CALLNR[:IMPEDANCE:GROUNDFAULT]]...
//       [--wan WANIS:REGION:SERVERS:PASSWORD[:NAME]]... [--sis SERIAL[:INSTANCES[:MOST]]]
//       [--subscriber CN:AA:TYPE:CARD]... [--network-server NR]...
//       [--licence INDEX:ADDRESS:PRODUCT:TYPE[:SERIAL[:CHECKSUM]]]... [--version VV]
// --tcp listens on 127.0.0.1:PORT; --serial uses the device end of a pty pair made with socat; --cct
// gives the server the NV records and control desks of a CCT project file (its VIRT lines: the records
// of extended clients); --station adds a station.
// --subscriber adds a DSP station of this server to its subscriber table (hex: call number, address,
// station type, card type).
// --network-server adds a further server of the network that answers under its number.
// --licence gives the server named last (the first one, or the last --network-server) a licence.
// --version sets the server's firmware version byte (hex, 55 = 5.5; servers of 5.4 and later download
// pre-audio blocks to their cards themselves).
using System;
using System.Threading;

namespace IntercomServerStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var device = new IntercomServerDevice();
            IntercomServerDevice named = device;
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
                    case "--version":
                        device.SoftwareVersion = Convert.ToByte(args[++i], 16);
                        break;
                    case "--network-server":
                        named = new IntercomServerDevice { Number = byte.Parse(args[++i]), ServerType = device.ServerType };
                        device.AddNetworkServer(named);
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
                        named.AddLicence(args[++i]);
                        break;
                    case "--subscriber":
                        string[] subscriber = args[++i].Split(':');
                        device.AddSubscriber(Convert.ToUInt32(subscriber[0], 16), Convert.ToByte(subscriber[1], 16), Convert.ToByte(subscriber[2], 16), Convert.ToByte(subscriber[3], 16), true);
                        break;
                }
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
