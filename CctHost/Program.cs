using System;
using System.IO;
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
    /// Usage: CctHost [--server HOST:PORT] [--dialogs] [--run NAME [ARG...]]. --server points the
    /// default connection ICX_IP_1 of the hub's settings at the intercom server; --dialogs also opens
    /// Configure and the IS query form; --run (last) gets the worker NAME (the name of its getter) and
    /// calls it as the tool does (RunWorker), with a file name (IsSend, ISReceive, ISPassword,
    /// ISFirmwareDL, ISLicenseAdmin FILE ISNR [SESSION], SisAssignment), a call number (AudioConfig
    /// CALLNR [PARAMS], DSPEqualizer CALLNR [mic] [legacy], SimpleMessages CALLNR: impedance measure,
    /// or SimpleMessages loudness on|off), the handsets (HandsetInit ISNR:ADDRESS[:TEXT]...),
    /// ISWan [disconnect], and prints what comes back.
    /// </summary>
    internal static class Program
    {
        // Product and version folder of the tool's data ("product\version"), and the tool's version: its
        // Major.Minor, the folder where CommunicationCCT's user management (029) keeps its files too.
        private const string AppSubPath = @"CCT\5.1", Version = "5.1";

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

            int run = Array.IndexOf(args, "--run");
            if (run >= 0)
                Console.WriteLine(args[run + 1] + ": " + RunWorker(cct, args[run + 1], args.Skip(run + 2).ToArray()));

            if (dialogs)
                cct.ShowISQueryForm();
            cct.Disconnect();
            Console.WriteLine("Disconnected: " + !cct.IsConnected);
            cct.Dispose();
            return connected ? 0 : 1;
        }

        /// <summary>
        /// Gets the worker of CommunicationCCT's getter <paramref name="name"/> and calls it with the
        /// arguments the tool passes (042 Module1.cs, the worker interfaces of 008); returns what
        /// comes back ("done" after a call without result).
        /// </summary>
        private static string RunWorker(CommunicationCCT cct, string name, string[] arg)
        {
            object worker = typeof(CommunicationCCT).GetProperty(name)?.GetValue(cct);
            if (worker == null)
                return "not available";
            switch (name)
            {
                case "ISInitialize": ((IISInitialize)worker).Execute(); break;
                case "IsSend": return ((IISSend)worker).Execute(arg[0], Path.GetFileName(arg[0]), string.Empty).ToString();
                case "ISReceive":
                    ((IISReceive)worker).Execute(arg[0]);
                    return "application loads file " + ((IISReceive)worker).ApplicationLoadFile;
                case "UserManagement": return ((IUserManagement)worker).ExecuteShowLogonUser(false) + " " + ((IUserManagement)worker).UserName;
                case "ISRestart": ((IISRestart)worker).Execute(); break;
                case "ISPassword": ((IISPassword)worker).Execute(arg[0]); break;
                case "ISFirmwareDL": ((IISFirmwareDL)worker).Execute(arg[0]); break;
                case "CellSensing": ((ICellSensing)worker).Execute(); break;
                case "StationTest": ((IStationTest)worker).Execute(); break;
                case "ISLicenseAdmin": return ((IISLicenseAdmin)worker).Execute(arg[0], byte.Parse(arg[1]), arg.Length > 2 ? arg[2] : string.Empty).ToString();
                case "ISWan":
                    if (arg.Contains("disconnect"))
                        return ((IISWan)worker).DisconnectWAN().ToString();
                    IISWanRegion region = ((IISWan)worker).ConnectWAN();
                    return region == null ? "no region" : $"{region.Name} (IS {region.WanISNr}, region {region.WanRegionNr})";
                case "SisAssignment":
                    var sis = (ISisAssignment)worker;
                    return sis.Execute(arg[0]) + " " + string.Join(",", sis.SisAssignmentResult() ?? new int[0]);
                case "AudioClient": ((IISPreAudioClient)worker).Execute(); break;
                case "ControlDeskInit": ((IControlDeskInit)worker).Execute(); break;
                case "HandsetInit":
                    var handsetInit = (IHandsetInit)worker;
                    foreach (string[] handset in arg.Select(a => a.Split(':')))
                    {
                        IHandsetInitData data = handsetInit.DataList.NewDataObject();
                        data.ISNr = ushort.Parse(handset[0]);
                        data.Address = ushort.Parse(handset[1]);
                        data.Text = handset.Length > 2 ? handset[2] : string.Empty;
                        handsetInit.DataList.Add(data);
                    }
                    handsetInit.Execute();
                    break;
                case "QuickConnect":
                    // loaded as the tool does when the user opens quick connect: the hub's configuration
                    // channel, which lists the connections, opens a while after the start
                    for (int i = 0; i < 100 && ((IQuickConnect)worker).DataList.Count == 0; i++, Thread.Sleep(100))
                        cct.LoadCurrentConnectionsForQuickConnections();
                    return ((IQuickConnect)worker).DataList.Count + " quick connections";
                case "AudioConfig":
                    var audioConfig = (IAudioConfig)worker;
                    return (arg.Length > 1 ? audioConfig.Execute(uint.Parse(arg[0]), arg[1]) : audioConfig.Execute(uint.Parse(arg[0]))).ToString();
                case "MonitorFunction":
                    ICCTMonitorFuncISs servers = ((IMonitorFunction)worker).Execute();
                    return servers == null ? "no result" : string.Join("; ", Enumerable.Range(0, servers.Count).Select(servers.GetAt)
                        .Select(s => $"IS {s.ISNr}: valid {s.Data.Valid}, chip {s.Data.IsChip} {s.Data.Chip}, password {s.Data.Password}"));
                case "DSPEqualizer":
                    var equalizer = (IDSPEqualizer)worker;
                    bool mic = arg.Contains("mic");
                    IEqualizerSettings settings = equalizer.CreateEqualizerSettings();
                    bool ok = equalizer.Execute(uint.Parse(arg[0]), settings, mic, arg.Contains("legacy"));
                    return ok + " " + string.Join(" ", Enumerable.Range(0, 9).Select(i => settings.GetValue(i, mic)));
                case "SimpleMessages":
                    var messages = (ISimpleMessages)worker;
                    if (arg[0] == "loudness")
                        return messages.SetISLoudness(arg[1] == "on").ToString();
                    uint callNr = uint.Parse(arg[0]);
                    messages.StartImpedanceMeasure(callNr);
                    // the measure runs on a thread of its own (Processing once it runs); the tool asks for its state until it ends
                    for (int i = 0; i < 600 && (i < 10 || messages.GetMeasureState(callNr) == (long)ImpedanceMeasureState.Processing); i++)
                        Thread.Sleep(100);
                    return $"state {messages.GetMeasureState(callNr)}, impedance {messages.GetMeasureImpedance(callNr)}, ground fault resistance {messages.GetMeasureGroundFaultResistance(callNr)}";
                default: return "unknown worker";
            }
            return "done";
        }
    }
}
