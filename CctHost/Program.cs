using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.Configuration;
using Lanbevel.Utils.Misc;

namespace Lanbevel.CctHost
{
    /// <summary>
    /// Does what the native configuration tool does with CommunicationCCT: create it, start it,
    /// connect, ask what that tool asks, disconnect.
    /// Usage: CctHost [--server HOST:PORT] [--dialogs]. --server points the default connection
    /// ICX_IP_1 of the hub's settings at the intercom server; --dialogs also opens Configure and the
    /// IS query form.
    /// </summary>
    internal static class Program
    {
        // Product and version folder of the tool's data ("product\version"), and the tool's version.
        private const string AppSubPath = @"CCT\5.12", Version = "5.12";

        [STAThread]
        private static int Main(string[] args)
        {
            bool dialogs = args.Contains("--dialogs");
            int server = Array.IndexOf(args, "--server");
            if (server >= 0)
            {
                string[] hostPort = args[server + 1].Split(':');
                CCTApplicationHelper.Initialize(AppSubPath.Split('\\')[0], Version);
                AdapterSettings.Init(17000);
                AdapterSettings.Section.TcpConnections[0].Tcp.RemoteEndpoint.Host = hostPort[0];
                AdapterSettings.Section.TcpConnections[0].Tcp.RemoteEndpoint.Port = int.Parse(hostPort[1]);
                AdapterSettings.Save();
            }

            // The tool's UI thread runs the message loop: results of background work come back to it.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            var cct = new CommunicationCCT();
            cct.InitCommunication(AppSubPath, Version);
            // The library starts on a thread of its own; the tool waits until it runs.
            for (int i = 0; i < 600 && !cct.IsRunning; i++)
                Thread.Sleep(50);
            Console.WriteLine("Encoding: " + cct.GetCurrentEncoding());

            cct.LoadCurrentConnectionsForQuickConnections();
            IQuickConnectDataList list = cct.QuickConnect.DataList;
            for (int i = 0; i < list.Count; i++)
                Console.WriteLine("Quick connection: " + list.GetAt(i).ConnectionText + " " + list.GetAt(i).EndPoint);

            if (dialogs)
                cct.Configure();
            bool connected = dialogs ? cct.Connect() : cct.SilentConnect();
            Console.WriteLine("Connect " + cct.CurrentActiveConnection() + ": " + connected);
            Console.WriteLine("MHFDonglePresent: " + cct.MHFDonglePresent);

            bool? reachable = null;
            cct.ProxyConnectionChecked += (sender, succeeded) => reachable = succeeded;
            cct.ProxyCheckConnectivity();
            while (reachable == null)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            Console.WriteLine("Licence server reachable: " + reachable);

            if (dialogs)
                cct.ShowISQueryForm();
            cct.Disconnect();
            Console.WriteLine("Disconnected: " + !cct.IsConnected);
            cct.Dispose();
            return connected ? 0 : 1;
        }
    }
}
