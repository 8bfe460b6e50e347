using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using IntercomServerStandIn;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.Configuration;
using Lanbevel.Communication.Configuration.Editor;
using Lanbevel.Communication.UserManagement;
using Lanbevel.Utils.Misc;
using Lanbevel.Utils.UI.Forms;
using Xunit;

namespace Lanbevel.Tests
{
    /// <summary>
    /// CommunicationCCT as the native configuration tool starts it (CctHost does the same), with the
    /// hub's default connection ICX_IP_1 pointed at the intercom-server stand-in on 127.0.0.1.
    /// </summary>
    public class CommunicationCCTFixture : IDisposable
    {
        public readonly IntercomServerDevice Device = new IntercomServerDevice { Number = 3 };
        public readonly CommunicationCCT Cct = new CommunicationCCT();

        public CommunicationCCTFixture()
        {
            var link = new TcpLink(Device, 0);
            link.Start();
            CCTApplicationHelper.Initialize("CCT", "5.1");
            AdapterSettings.Init(17000);
            AdapterSettings.Section.TcpConnections[0].Tcp.RemoteEndpoint.Host = "127.0.0.1";
            AdapterSettings.Section.TcpConnections[0].Tcp.RemoteEndpoint.Port = link.Port;
            AdapterSettings.Save();
            Cct.InitCommunication(@"CCT\5.1", "5.1");
        }

        public void Dispose() => Cct.Dispose();
    }

    [CollectionDefinition("communicationcct", DisableParallelization = true)]
    public class CommunicationCCTCollection : ICollectionFixture<CommunicationCCTFixture> { }

    [Collection("communicationcct")]
    public class CommunicationCCTTests
    {
        private readonly CommunicationCCT cct;

        public CommunicationCCTTests(CommunicationCCTFixture fixture) => cct = fixture.Cct;

        /// <summary>Connect succeeds only once the server has answered the query for the online servers.</summary>
        [Fact]
        public void ConnectsToTheDefaultConnectionAndDisconnects()
        {
            Assert.NotNull(cct.QuickConnect); // the worker named in the shipped WorkerObjects.config
            Assert.True(cct.SilentConnect());
            Assert.Equal("ICX_IP_1", cct.CurrentActiveConnection());
            Assert.True(cct.IsConnected);
            // CctHost's --run QuickConnect: ICX_IP_1 and the serial ICX_1
            Assert.Equal("2 quick connections", Type.GetType("Lanbevel.CctHost.Program, CctHost").GetMethod("RunWorker", BindingFlags.Static | BindingFlags.NonPublic)
                .Invoke(null, new object[] { cct, "QuickConnect", new string[0] }));
            cct.Disconnect();
            Assert.False(cct.IsConnected);
        }

        /// <summary>
        /// CctHost runs with ICX_IP_1 at an address that does not answer (a neighbour behind a veth pair
        /// that drops what it gets), each in a network namespace of its own (each runs the hub on the
        /// same ports): the connect times out and the program goes on to its end. As processes: the
        /// test host's legacy exception policy outlives an exception on a pool thread that ends a program.
        /// </summary>
        [Fact]
        public void SilentConnectToAnAddressThatDoesNotAnswerFailsAndTheProgramGoesOn()
        {
            const string net = "ip link set lo up; ip link add v0 type veth peer name v1; ip link set v0 up; ip link set v1 up; "
                + "ip addr add 10.77.0.1/24 dev v0; ip neigh add 10.77.0.9 lladdr 02:00:00:00:00:09 dev v0";
            var runs = Enumerable.Range(0, 8).Select(i =>
            {
                string home = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ccthost-" + Guid.NewGuid().ToString("N"))).FullName;
                var psi = new System.Diagnostics.ProcessStartInfo("unshare", $"-n bash -c \"{net}; exec mono CctHost.exe --server 10.77.0.9:18001 2>&1\"")
                { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory };
                psi.EnvironmentVariables["HOME"] = home;
                var p = System.Diagnostics.Process.Start(psi);
                return Tuple.Create(p, p.StandardOutput.ReadToEndAsync(), home);
            }).ToList();
            foreach (var run in runs)
            {
                bool ended = run.Item1.WaitForExit(60000);
                if (!ended) run.Item1.Kill();
                Assert.True(ended && run.Item2.Wait(10000));
                Assert.True(run.Item2.Result.Contains("Connect ICX_IP_1: False\n") && run.Item2.Result.Contains("Disconnected: True\n"), run.Item2.Result);
                Assert.Equal(1, run.Item1.ExitCode);
                Assert.Contains("connection timeout (3500 ms) reached.", File.ReadAllText(Path.Combine(run.Item3, ".local/share/Lanbevel/CCT/5.1/log-file-Communication.txt")));
                Directory.Delete(run.Item3, true);
            }
        }

        /// <summary>Configure: the connection dialog reaches the in-process hub's configuration service and opens ICX_IP_1.</summary>
        [Fact]
        public void Configure_OpensTheDialogWithTheDefaultConnectionInTheEditor()
        {
            string edited = null;
            var end = DateTime.Now.AddSeconds(30);
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.OfType<ConfigDialog>().FirstOrDefault();
                if (dialog == null) return;
                var editor = (ConfigurationEditorControl)typeof(ConfigDialog).GetField("configurationEditorControl", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                edited = ComHub.EditedConnection(editor);
                if (edited == null && DateTime.Now < end) return;
                timer.Dispose();
                dialog.Close();
            };
            timer.Start();
            cct.Configure();
            Assert.Equal("ICX_IP_1", edited);
        }

        /// <summary>The licence-server check goes through the proxy of the tool's settings (LanbevelSettings.xml in its data folder).</summary>
        [Fact]
        public void LicenceChecksRefuseWithoutDongleAndLicenceServer()
        {
            Assert.False(cct.MHFDonglePresent);
            // the proxy: a listener that reads the request and closes
            var proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            string settings = UseProxy(proxy);
            var request = FirstRequestLine(proxy);
            bool? reachable = null;
            bool waitingDialogOpen = false;
            // the host may open its next (modal) dialog as soon as it hears the result
            ProxyConnectionCheckedHandler checkedHandler = (sender, succeeded) =>
            {
                waitingDialogOpen |= Application.OpenForms.OfType<WaitingDialog>().Any(f => f.Visible);
                reachable = reachable ?? succeeded;
            };
            cct.ProxyConnectionChecked += checkedHandler;
            try
            {
                cct.ProxyCheckConnectivity();
                for (var end = DateTime.Now.AddSeconds(20); reachable == null && DateTime.Now < end;)
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }
                Assert.True(request.Wait(1000) && request.Result.StartsWith("GET http://licensing.example/"), "the check did not go through the proxy");
            }
            finally
            {
                cct.ProxyConnectionChecked -= checkedHandler;
                proxy.Stop();
                File.Delete(settings);
            }
            Assert.False(reachable);
            Assert.False(waitingDialogOpen, "the waiting dialog was still open when the result came");
        }

        /// <summary>The silent fallback check (the licence dialogs' background update) goes through the proxy of the tool's settings too.</summary>
        [Fact]
        public void FallbackConnectivityCheckGoesThroughTheProxy()
        {
            var proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            string settings = UseProxy(proxy);
            var request = FirstRequestLine(proxy);
            try
            {
                cct.ProxyCheckConnectivityFallBackMode(succeeded => { });
                Assert.True(request.Wait(20000) && request.Result.StartsWith("GET http://licensing.example/"), "the check did not go through the proxy");
            }
            finally
            {
                proxy.Stop();
                File.Delete(settings);
            }
        }

        /// <summary>Points the tool's settings (LanbevelSettings.xml) at the proxy; returns the file.</summary>
        private string UseProxy(TcpListener proxy)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Lanbevel", "CCT", cct.CCTVersion.Major + "." + cct.CCTVersion.Minor);
            string settings = Path.Combine(Directory.CreateDirectory(folder).FullName, "LanbevelSettings.xml");
            File.WriteAllText(settings, "<lanbevel><app><group><entry name=\"ProxyServerEnabled\">1</entry><entry name=\"ProxyServerIP\">127.0.0.1</entry>"
                + $"<entry name=\"ProxyServerPort\">{((IPEndPoint)proxy.LocalEndpoint).Port}</entry></group></app></lanbevel>");
            return settings;
        }

        /// <summary>The first line of the first request the proxy gets.</summary>
        private static Task<string> FirstRequestLine(TcpListener proxy) => Task.Run(() =>
        {
            using (TcpClient client = proxy.AcceptTcpClient())
                return new StreamReader(client.GetStream()).ReadLine();
        });

        /// <summary>A file added to a .cctx archive joins the files the archive holds.</summary>
        [Fact]
        public void FileAddedToACctxArchiveKeepsItsOtherFiles()
        {
            string root = Path.Combine(Path.GetTempPath(), "cctx-" + Guid.NewGuid().ToString("N"));
            string folder = Directory.CreateDirectory(Path.Combine(root, "project")).FullName;
            File.WriteAllText(Path.Combine(folder, "project.cct"), "VERS=6.30");
            File.WriteAllText(Path.Combine(root, "added.txt"), "added");
            string archive = Path.Combine(root, "project.cctx");
            Assert.Equal(0, cct.CreateCctxArchive(archive, folder));
            Assert.Equal(0, cct.AddFileToCctxArchive(archive, Path.Combine(root, "added.txt"), "notes/added.txt"));

            Assert.Equal(0, cct.ExtractFileFromCctxArchive(archive, "project.cct", root));
            Assert.Equal(0, cct.ExtractFileFromCctxArchive(archive, "notes/added.txt", root));
            Assert.Equal("VERS=6.30", File.ReadAllText(Path.Combine(root, "project.cct")));
            Assert.Equal("added", File.ReadAllText(Path.Combine(root, "notes", "added.txt")));
            Directory.Delete(root, true);
        }

        /// <summary>029's user management writes its settings into the tool's data folder (Major.Minor), which the start has made.</summary>
        [Fact]
        public void UserManagementSettingsLandInTheDataFolder()
        {
            string file = Path.Combine(ApplicationEnvironment.ApplicationLocalAppDataPath, UserManagementCommon.AccountManagementCfgFile);
            File.Delete(file);
            UserManagementUtils.CctVersion = cct.CCTVersion; // what 029's CCTVersion setter does with CommunicationCCT's version
            UserManagementUtils.CreateAccountManagementCfgFile();
            Assert.True(File.Exists(file));
        }

        /// <summary>
        /// The shipped log configuration writes into the folder InitCommunication hands to log4net (the
        /// local data folder), nothing beside the program.
        /// </summary>
        [Fact]
        public void LogIsWrittenInTheDataFolderOnly()
        {
            Assert.Equal(ApplicationEnvironment.ApplicationLocalAppDataPath, log4net.GlobalContext.Properties["ApplicationLocalAppDataPath"]);
            string config = Path.Combine(Path.GetDirectoryName(typeof(CommunicationCCT).Assembly.Location), "log4netCommunicationCCT.config");
            string besideProgram = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log-file-Communication.txt");
            string folder = Path.Combine(Path.GetTempPath(), "log-" + Guid.NewGuid().ToString("N"));
            File.Delete(besideProgram);
            // a repository of its own on a folder of its own: the library's log keeps its file open
            log4net.GlobalContext.Properties["ApplicationLocalAppDataPath"] = folder;
            try
            {
                var repository = log4net.LogManager.CreateRepository(Path.GetFileName(folder));
                log4net.Config.XmlConfigurator.Configure(repository, new FileInfo(config));
                log4net.LogManager.GetLogger(repository.Name, "test").Error("logged");
                repository.Shutdown();

                Assert.False(File.Exists(besideProgram));
                Assert.Contains("logged", File.ReadAllText(Path.Combine(folder, "log-file-Communication.txt")));
            }
            finally
            {
                log4net.GlobalContext.Properties["ApplicationLocalAppDataPath"] = ApplicationEnvironment.ApplicationLocalAppDataPath;
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
        }
    }
}
