using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using IntercomServerStandIn;
using Lanbevel.ComAdapter.Client;
using Lanbevel.Communication;
using Lanbevel.Communication.Configuration;
using Lanbevel.Communication.Configuration.Editor;
using Lanbevel.Communication.Contract;
using Lanbevel.Utils.AppConfig;
using Lanbevel.Utils.Messages;
using Lanbevel.Utils.Misc;
using Xunit;

namespace Lanbevel.Tests
{
    /// <summary>
    /// The ComHub service hosted in this process by ComHubSingleton (once), with the intercom server
    /// stand-in (stubs/IntercomServer) on 127.0.0.1 and on a socat pseudo-terminal pair, joined the
    /// way the hub's settings file joins them: ICX_IP_1 (TCP, answers the watchdog) and ICX_1 (serial).
    /// </summary>
    public static class ComHub
    {
        /// <summary>Named per process: a socat left over from an earlier run removes its links when it ends.</summary>
        public static readonly string HubPty = "/tmp/comhub-hub-" + Process.GetCurrentProcess().Id, DevicePty = "/tmp/comhub-dev-" + Process.GetCurrentProcess().Id;
        /// <summary>
        /// Number 5 is the server number the hub later reports as "05" after link-up.
        /// </summary>
        public static readonly IntercomServerDevice Device = new IntercomServerDevice { Number = 5 };
        public static TcpLink Tcp;
        /// <summary>
        /// Read and set only under the lock on Device, so tests that construct in parallel start
        /// the hub once.
        /// </summary>
        private static bool started;

        public static void Start()
        {
            lock (Device)
            {
                if (started) return;
                started = true;
                // Port 0 lets the OS pick a free port; Tcp.Port is read back below to point the
                // hub at it.
                Tcp = new TcpLink(Device, 0);
                Tcp.Start();
                Socat(HubPty, DevicePty);
                new SerialLink(Device, DevicePty).Start();

                ApplicationEnvironment.GetApplicationCommonAppDataPath();
                File.Delete(AdapterSettings.ComAdapterSettingsPath);
                ComHubSingleton.Instance.Startup();
                var tcp = AdapterSettings.Section.TcpConnections[0];
                tcp.Tcp.RemoteEndpoint.Host = "127.0.0.1";
                tcp.Tcp.RemoteEndpoint.Port = Tcp.Port;
                // With this set, the hub answers the device's watchdog on this TCP connection. The
                // serial connection gets no such setting, so it does not answer there.
                tcp.RespondToWatchdogInput = "*";
                AdapterSettings.Section.SerialConnections[0].Serial.Port = HubPty;
                AdapterSettings.Save();
            }
        }

        /// <summary>A pseudo-terminal pair standing in for a serial cable (for 10 minutes at most).</summary>
        public static Process Socat(string end1, string end2)
        {
            // Wrapping socat in timeout ends it after 600 seconds even when the ProcessExit
            // handler never runs. raw and echo=0 keep the bytes unchanged in both directions.
            var socat = Process.Start(new ProcessStartInfo("timeout", $"600 socat pty,raw,echo=0,link={end1} pty,raw,echo=0,link={end2}") { UseShellExecute = false });
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Stop(socat);
            // socat creates the link files only once both pseudo-terminals exist. The test fails
            // if that takes more than 5 seconds.
            Assert.True(Wait(() => File.Exists(end1) && File.Exists(end2), 5));
            return socat;
        }

        /// <summary>SIGTERM to timeout, which passes it on to socat.</summary>
        public static void Stop(Process socat)
        {
            // kill without a signal option sends SIGTERM. It goes to the timeout process, whose Id
            // the Process object holds.
            Process.Start("kill", socat.Id.ToString()).WaitForExit();
        }

        public static bool Wait(Func<bool> done, int seconds)
        {
            // Polls every 50 ms, pumping the UI messages each time, so a 5 second wait checks
            // about 100 times.
            for (var end = DateTime.Now.AddSeconds(seconds); !done() && DateTime.Now < end;)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            // Checked once more after the deadline, so a condition that became true during the
            // last sleep still counts.
            return done();
        }

        /// <summary>Answers the next message box of the UI thread, as the user's click does.</summary>
        public static void Answer(DialogResult answer)
        {
            // A Forms timer ticks on the UI thread, so it still runs while a modal message box
            // blocks that thread's caller. It has to be started before the call that shows the
            // box.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                if (box == null) return;
                // The timer keeps ticking until a form named MessageBoxForm is open, then disposes
                // itself. Setting DialogResult closes the modal box with that answer.
                timer.Dispose();
                box.DialogResult = answer;
            };
            timer.Start();
        }

        /// <summary>The name of the connection whose editor the configuration editor shows.</summary>
        public static string EditedConnection(ConfigurationEditorControl editor) =>
            (editor.CurrentEditor?.GetType().GetProperty("Config").GetValue(editor.CurrentEditor) as ConnectionElement)?.Name;

        /// <summary>A client of the hub as CommunicationCCT's protocol layer makes it (external, own settings file).</summary>
        public static ComAdapterClient Client(ConcurrentQueue<IMessage> received)
        {
            // An empty configuration file of its own keeps the client from reading this process's
            // settings.
            var map = new ExeConfigurationFileMap { ExeConfigFilename = Path.GetTempFileName() };
            File.WriteAllText(map.ExeConfigFilename, "<?xml version=\"1.0\"?><configuration/>");
            var client = new ComAdapterClient(null, ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None));
            // Messages can arrive on other threads, so they go into a ConcurrentQueue that the
            // test polls.
            client.MessageReceived += (s, e) => received.Enqueue(e.Message);
            // Gives the client up to 15 seconds to find the hub before the test fails.
            Assert.True(Wait(() => client.IsComAdapterAvailable, 15));
            return client;
        }
    }

    public class ComHubTests
    {
        public ComHubTests()
        {
            // Only the first call in the process starts anything; later calls return at once.
            ComHub.Start();
        }

        /// <summary>
        /// Reads a non-public instance field by name. A name the type lacks makes GetField return
        /// null and the call throw.
        /// </summary>
        private static object Field(object o, string name) =>
            o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

        [Fact]
        public void Tcp_LinkUpIdentifiesTheServerAndMessagesAndWatchdogGoBothWays()
        {
            var received = new ConcurrentQueue<IMessage>();
            var states = new ConcurrentQueue<ConnectionState>();
            using (var client = ComHub.Client(received))
            {
                client.ConnectionStateChanged += (s, e) => states.Enqueue(e.State);
                Assert.Contains("ICX_IP_1", client.Connections);
                Assert.True(client.UseConnection("ICX_IP_1", false));
                // link-up: the hub's address query is answered with the server's number
                Assert.True(ComHub.Wait(() => received.Any(m => m.Task == "B8" && m.Data == "00FF4005"), 10));
                // The hub keeps its connections in a non-public dictionary keyed by connection
                // name, so it is read by reflection.
                var hubConnection = ((Dictionary<string, ComHubConnection>)typeof(ComHubSingleton).GetProperty("Connections", BindingFlags.Instance | BindingFlags.NonPublic)
                    .GetValue(ComHubSingleton.Instance))["ICX_IP_1"];
                Assert.Equal("05", typeof(ComHubConnection).GetProperty("IntercomServerId", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(hubConnection));
                Assert.Contains(ConnectionState.Up, states);

                client.Send("05A1000300112233");
                Assert.True(ComHub.Wait(() => received.Any(m => m.Task == "B1" && m.Data == "00112233"), 10));

                // The device records the hub's answer as both values in four hex digits each, so
                // 0x1234 and 0x0042 give "12340042".
                ComHub.Device.SendWatchdog(0x1234, 0x0042);
                Assert.True(ComHub.Wait(() => ComHub.Device.WatchdogAnswers.Contains("12340042"), 10));
            }
        }

        [Fact]
        public void Tcp_AReceiveHandlerThatWaitsForAnotherThreadsWritesDoesNotBlockThem()
        {
            var received = new ConcurrentQueue<IMessage>();
            using (var client = ComHub.Client(received))
            {
                Assert.True(client.UseConnection("ICX_IP_1", false));
                Assert.True(ComHub.Wait(() => received.Any(m => m.Task == "B8"), 10));
                var connection = ((Dictionary<string, ComHubConnection>)typeof(ComHubSingleton).GetProperty("Connections", BindingFlags.Instance | BindingFlags.NonPublic)
                    .GetValue(ComHubSingleton.Instance))["ICX_IP_1"].Connection;
                bool? writesDone = null;
                // writesDone stays null until the handler has run. It becomes true when the three
                // writes finish within 5 seconds and false when the join times out while the
                // handler still holds the receive path.
                EventHandler<DataEventArgs<string>> handler = null;
                handler = (s, e) =>
                {
                    // The handler removes itself first, so only the first received message runs
                    // it.
                    connection.DataReceived -= handler;
                    // a handler waiting for three writes of another thread (as one waiting for the UI thread does)
                    var writer = new Thread(() => { for (int i = 0; i < 3; i++) connection.Write("05A1000300112233"); });
                    writer.Start();
                    writesDone = writer.Join(5000);
                };
                connection.DataReceived += handler;
                // The watchdog message is only what makes data arrive and start the handler.
                ComHub.Device.SendWatchdog(0x2345, 0x0001);
                Assert.True(ComHub.Wait(() => writesDone != null, 15));
                Assert.True(writesDone);
            }
        }

        [Fact]
        public void Serial_MessageGoesOverV24AndTheAnswerComesBack()
        {
            var received = new ConcurrentQueue<IMessage>();
            using (var client = ComHub.Client(received))
            {
                // ICX_1 is the serial connection that Start pointed at the socat end the hub uses.
                Assert.True(client.UseConnection("ICX_1", false));
                Assert.True(ComHub.Wait(() => received.Any(m => m.Task == "B8" && m.Data == "00FF4005"), 10));
                client.Send("05A20007ABCD");
                Assert.True(ComHub.Wait(() => received.Any(m => m.Task == "B2" && m.Data == "ABCD"), 10));
                // a message the device sends on its own (the watchdog, not answered on ICX_1) comes through too
                ComHub.Device.SendWatchdog(0x4711, 0x0001);
                // This connection does not answer the watchdog, yet the message still reaches the
                // client, with the first value in Param1.
                Assert.True(ComHub.Wait(() => received.Any(m => m.Task == "42" && m.Param1 == "4711"), 10));
            }
        }

        [Fact]
        public void ConfigurationEditor_AddSaveAndRemoveATcpConnection()
        {
            using (var configClient = new ComAdapterConfigClient(null))
            using (var form = new Form())
            {
                var editor = new ConfigurationEditorControl { Config = configClient.ComAdapterConfig, Dock = DockStyle.Fill };
                form.Controls.Add(editor);
                form.Show();
                // the first connection of the TCP tab is open in the editor
                Assert.True(ComHub.Wait(() => ComHub.EditedConnection(editor) == "ICX_IP_1", 15));

                var tabs = Field(editor, "tgrConnections");
                // Selecting the TCP tab through the private tab group makes the add handler create
                // a TCP connection. sbAdd_Click is then called directly, as a button click would
                // call it.
                tabs.GetType().GetProperty("SelectedTabPage").SetValue(tabs, Field(editor, "lgrTcpConnections"));
                editor.GetType().GetMethod("sbAdd_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(editor, new object[] { null, EventArgs.Empty });
                // The new element takes the next free name; with only ICX_IP_1 present that is
                // ICX_IP_2.
                var added = configClient.ComAdapterConfig.GetTcpConnectionElement("ICX_IP_2");
                Assert.NotNull(added);
                added.Tcp.RemoteEndpoint.Host = "127.0.0.1";
                added.Tcp.RemoteEndpoint.Port = ComHub.Tcp.Port;

                editor.Save();
                Assert.True(ComHub.Wait(() => AdapterSettings.TcpConnections.Any(t => t.Name == "ICX_IP_2" && t.Tcp.RemoteEndpoint.Port == ComHub.Tcp.Port), 10));
                Assert.Contains("ICX_IP_2", ComHubSingleton.Instance.GetType().GetMethod("ListConnections", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null) as List<string>);

                Assert.Equal("ICX_IP_2", ComHub.EditedConnection(editor));
                // The remove handler asks for confirmation in a modal message box, so the answer
                // is armed before the handler is called.
                ComHub.Answer(DialogResult.Yes);
                editor.GetType().GetMethod("sbRemove_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(editor, new object[] { null, EventArgs.Empty });
                editor.Save();
                // Removing the entry leaves the shared settings as the other tests expect them.
                Assert.True(ComHub.Wait(() => AdapterSettings.TcpConnections.All(t => t.Name != "ICX_IP_2"), 10));
            }
        }

        [Fact]
        public void ConnectionEditor_TestButtonReachesTheDevice()
        {
            using (var configClient = new ComAdapterConfigClient(null))
            using (var form = new Form())
            {
                var config = configClient.ComAdapterConfig;
                config.Connect();
                // The connection list arrives after Connect, so the test waits up to 15 seconds
                // for ICX_IP_1 to appear.
                Assert.True(ComHub.Wait(() => config.GetTcpConnectionElement("ICX_IP_1") != null, 15));
                // the editor as the configuration editor makes it for the chosen connection
                var editor = config.GetConnectionEditor(config.GetTcpConnectionElement("ICX_IP_1"));
                editor.Dock = DockStyle.Fill;
                form.Controls.Add(editor);
                form.Show();
                editor.GetType().GetMethod("btnTest_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(editor, new object[] { null, EventArgs.Empty });
                var status = Field(editor, "lciTestStatus");
                // The test waits up to 20 seconds for the status image index to reach 4, the value
                // it takes as the device being reached.
                Assert.True(ComHub.Wait(() => (int)status.GetType().GetProperty("ImageIndex").GetValue(status) == 4, 20));
            }
        }

        [Fact]
        public void TestConnection_OverTheConfigurationServiceFailsWithoutADevice()
        {
            var proxy = new Lanbevel.Communication.Proxy.ComHubConfig.ComHubConfigProxy(new Lanbevel.Communication.Proxy.ComHubConfig.ComHubConfigCallback(), "ComHubConfig");
            try
            {
                Assert.True(proxy.Connect());
                var connection = new TcpConnectionElement();
                connection.Tcp.RemoteEndpoint.Host = "127.0.0.1";
                // Opening a listener on port 0 and stopping it at once yields a port with nothing
                // listening, so the first test connection must fail.
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                connection.Tcp.RemoteEndpoint.Port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                Assert.False(proxy.TestConnection(BaseConfigurationElement.ToXml(connection), ConnectionType.Tcp));
                connection.Tcp.RemoteEndpoint.Port = ComHub.Tcp.Port;
                Assert.True(proxy.TestConnection(BaseConfigurationElement.ToXml(connection), ConnectionType.Tcp));
            }
            finally
            {
                proxy.Dispose();
            }
        }

        [Fact]
        public void V24_FramesCarryTheChecksumAndANakedFrameIsRepeated()
        {
            string hub = ComHub.HubPty + "-2", raw = ComHub.DevicePty + "-raw2";
            // The raw end is opened for reading and for writing with a one-byte buffer, so each
            // byte is read and written as soon as it is there.
            using (var socat = ComHub.Socat(hub, raw))
            using (var line = new FileStream(raw, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1))
            using (var lineOut = new FileStream(raw, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1))
            {
                // separate streams: Mono's FileStream keeps one buffer for reading and writing
                Action<byte[]> write = bytes => { lineOut.Write(bytes, 0, bytes.Length); lineOut.Flush(); };
                // Settings live as long as the process, so ICX_2 is added only when an earlier run
                // of this test has not added it. The test relies on AddNew naming it ICX_2.
                if (!AdapterSettings.SerialConnections.Any(x => x.Name == "ICX_2"))
                {
                    var element = (SerialConnectionElement)AdapterSettings.Section.SerialConnections.AddNew();
                    element.Serial.Port = hub;
                    AdapterSettings.Save();
                }
                var received = new ConcurrentQueue<IMessage>();
                using (var client = ComHub.Client(received))
                {
                    Assert.True(client.UseConnection("ICX_2", false));
                    // what the hub writes, read within 10 s (a blocked read is left to the closing of the line)
                    Func<Func<int>, int> read = next =>
                    {
                        var reading = System.Threading.Tasks.Task.Run(next);
                        Assert.True(reading.Wait(10000), "nothing from the hub within 10 s");
                        // Only the low seven bits are compared, so for example 0x82 counts as STX
                        // 0x02.
                        return reading.Result & 0x7F;
                    };
                    Func<string> readFrame = () =>
                    {
                        var frame = new List<byte>();
                        // Bytes before STX (0x02) are skipped. Those up to ETX (0x03) form the
                        // frame, without either marker.
                        while (read(line.ReadByte) != 0x02) { }
                        for (int b; (b = read(line.ReadByte)) != 0x03;) frame.Add((byte)b);
                        return System.Text.Encoding.ASCII.GetString(frame.ToArray());
                    };
                    // the port test on opening: STX, hex, checksum (0xFF minus the byte sum), ETX; NAK makes the hub repeat it
                    string first = readFrame();
                    Assert.Equal("00000080C0E0F0F8" + SerialLink.Checksum("00000080C0E0F0F8"), first);
                    // 0x15 is NAK, after which the hub must send the same frame again. 0x06 is
                    // ACK, after which it goes on to the next frame.
                    write(new byte[] { 0x15 });
                    Assert.Equal(first, readFrame());
                    write(new byte[] { 0x06 });
                    Assert.Equal("00A8002000FF4020" + SerialLink.Checksum("00A8002000FF4020"), readFrame());
                    write(new byte[] { 0x06 });

                    // a frame with the right checksum is acknowledged (sent once more after a NAK, as the server does) and passed on
                    byte[] good = System.Text.Encoding.ASCII.GetBytes("\u000207B8002000FF4007" + SerialLink.Checksum("07B8002000FF4007") + "\u0003");
                    int answer = 0;
                    // The frame is sent at most twice and the loop stops at the first ACK, as the
                    // server does after a NAK.
                    for (int attempt = 0; attempt < 2 && answer != 0x06; attempt++)
                    {
                        write(good);
                        answer = read(line.ReadByte);
                    }
                    Assert.Equal(0x06, answer);
                    Assert.True(ComHub.Wait(() => received.Any(m => m.Data == "00FF4007"), 10));
                }
                // The socat process is ended explicitly, since disposing the Process object does
                // not stop it.
                ComHub.Stop(socat);
            }
        }

        [Fact]
        public void ConnectionNames_AreUniqueAndNotEmpty()
        {
            var connections = new TcpConnectionElementCollection();
            // AddNew numbers the names from 1 with the collection's prefix.
            var first = connections.AddNew();
            var second = connections.AddNew();
            Assert.Equal(new[] { "ICX_IP_1", "ICX_IP_2" }, new[] { first.Name, second.Name });
            // Both a duplicate name and an empty name are rejected when set, not only on save.
            Assert.Throws<ConfigurationErrorsException>(() => second.Name = "ICX_IP_1");
            Assert.Throws<ConfigurationErrorsException>(() => second.Name = "");
            second.Name = "ICX_IP_7";
            Assert.Equal("ICX_IP_7", connections["ICX_IP_7"].Name);
        }

        /// <summary>
        /// Stored names load with the prefix in front (the first characters give way to it, as
        /// ever); a name shorter than the prefix, which the editor takes, loads as it is.
        /// </summary>
        [Fact]
        public void StoredConnectionNames_LoadWithThePrefix_AndShortOnesAsTheyAre()
        {
            Func<ConfigurationElement, string[], string> load = (collection, names) =>
            {
                var xml = "<Connections>" + string.Concat(names.Select(name =>
                {
                    // Elements are made with the collection's own AddNew and renamed, so their XML
                    // is what the collection writes. Its Element tags are then renamed to the add
                    // tags that a collection reads back.
                    var element = (BaseConfigurationElement)collection.GetType().GetMethod("AddNew").Invoke(collection, null);
                    element.GetType().GetProperty("Name").SetValue(element, name);
                    return BaseConfigurationElement.ToXml(element).Replace("<Element ", "<add ").Replace("</Element>", "</add>");
                })) + "</Connections>";
                var loaded = (ConfigurationElement)Activator.CreateInstance(collection.GetType());
                using (var reader = System.Xml.XmlReader.Create(new StringReader(xml)))
                {
                    reader.MoveToContent();
                    // DeserializeElement is non-public in ConfigurationElement. Calling it loads
                    // the XML as reading a settings file would.
                    typeof(ConfigurationElement).GetMethod("DeserializeElement", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(loaded, new object[] { reader, false });
                }
                return string.Join(" ", ((System.Collections.IEnumerable)loaded).Cast<ConnectionElement>().Select(c => c.Name));
            };
            // "IP" is shorter than the prefix "ICX_IP_" and stays as it is. "ICX_TC_3" has its
            // first seven characters replaced by the prefix and loads as "ICX_IP_3".
            Assert.Equal("IP ICX_IP_3", load(new TcpConnectionElementCollection(), new[] { "IP", "ICX_TC_3" }));
            // With the prefix "ICX_", "ABC_7" loses its first four characters and loads as
            // "ICX_7", while the shorter "V24" is kept.
            Assert.Equal("V24 ICX_7", load(new SerialConnectionElementCollection(), new[] { "V24", "ABC_7" }));
        }

        [Fact]
        public void SerialSettings_AreValidatedAndSurviveTheXmlRoundTrip()
        {
            var serial = new SerialConnectionElement();
            Assert.Throws<ConfigurationErrorsException>(() => serial.Serial.Speed = 1234);
            serial.Serial.Port = "/dev/no-such-port";
            Assert.False(serial.Serial.IsPortValid);
            // HubPty exists because Start ran in the constructor, so the port counts as valid
            // here.
            serial.Serial.Port = ComHub.HubPty;
            serial.Serial.Speed = 9600;
            Assert.True(serial.Serial.IsPortValid);

            var copy = BaseConfigurationElement.FromXml<SerialConnectionElement>(BaseConfigurationElement.ToXml(serial));
            // ByteSize is never set in this test, so 7 is the element's default, and it must
            // survive the XML round trip along with the set port and speed.
            Assert.Equal(new object[] { ComHub.HubPty, 9600, 7 }, new object[] { copy.Serial.Port, copy.Serial.Speed, copy.Serial.ByteSize });
        }
    }
}
