using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Lanbevel.Communication.IPCommunication;
using Lanbevel.Communication.WinPcap;
using Xunit;

namespace Lanbevel.Tests
{
    /// <summary>
    /// The stand-in IP stations of stubs/IPStation (start.sh: a veth pair into a network namespace,
    /// needs root) and an IPLibrary joined to the host side as IPStationConfigForm joins it: adapter
    /// opened, own MAC and IP read, MAC filter on.
    /// </summary>
    public class IPStations : IDisposable
    {
        /// <summary>
        /// One library instance is shared by every test in the collection, so settings written by
        /// one test are still on the stations for the next.
        /// </summary>
        public readonly IPLibrary Lib = new IPLibrary(false);
        /// <summary>
        /// Set by the AllStationsReadEvent handler and reset at the start of each Scan, so a signal
        /// left over from an earlier scan cannot end the wait early.
        /// </summary>
        private readonly ManualResetEvent allRead = new ManualResetEvent(false);

        public IPStations()
        {
            // The interface name is the last line of start.sh's output; Trim drops the trailing
            // newline so that Last does not return an empty string.
            string iface = Sh("start.sh").Trim().Split('\n').Last();
            // First throws if no capture device has that name, which fails the fixture and with it
            // every test of the collection.
            Device device = IPLibrary.FindAllDevs().First(d => d.Name == iface);
            // The flag is static, so it applies to every IPLibrary in the test process, not only
            // to Lib.
            IPLibrary.OnlyLanbevelMac = true;
            Lib.Pcap = new dotnetWinpCap();
            Assert.True(Lib.Pcap.Open(device.Name, 65536, 1, 0));
            Lib.MyMac = IPLibrary.GetMacAddress(device.NameGuid);
            Lib.MyIP = IPLibrary.GetIPAddress(device.NameGuid);
            // Called only after Pcap, MyMac and MyIP are assigned.
            Lib.ChangeAdapter();
            Lib.AllStationsReadEvent += (s, e) => allRead.Set();
        }

        public void Dispose()
        {
            // The library is closed before stop.sh removes the interface it captures on.
            Lib.Close();
            Sh("stop.sh");
        }

        /// <summary>
        /// CallerFilePath supplies the caller's source path at compile time; the loop climbs parent
        /// directories until stubs/IPStation/start.sh exists, and if it never does,
        /// GetDirectoryName eventually yields null and Path.Combine throws.
        /// </summary>
        public static string Sh(string script, [CallerFilePath] string source = "")
        {
            // the repository above the calling test source (the test output may lie elsewhere)
            string dir = Path.GetDirectoryName(source);
            while (!File.Exists(Path.Combine(dir, "stubs/IPStation/start.sh"))) dir = Path.GetDirectoryName(dir);
            // Redirecting standard output requires UseShellExecute to be false.
            using (var p = Process.Start(new ProcessStartInfo("bash", Path.Combine(dir, "stubs/IPStation", script)) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                // Output is read asynchronously before WaitForExit, so a script that fills the
                // pipe buffer cannot block its own exit.
                var output = p.StandardOutput.ReadToEndAsync();
                bool ended = p.WaitForExit(60000);
                if (!ended) p.Kill();
                // Passes only if the script exits within 60 s and its output is fully read within
                // 10 s more; a killed script fails here.
                Assert.True(ended && output.Wait(10000), script + " did not end within 60 s");
                return output.Result;
            }
        }

        /// <summary>Scan and read settings (the form's "query stations"), then keep the read values as StationListOld.</summary>
        public void Scan()
        {
            allRead.Reset();
            Lib.QueryStations(1, 1);
            Lib.QuerySettings();
            Assert.True(allRead.WaitOne(20000));
            // The snapshot is assigned to the library and then to every scanned station, so each
            // one refers to the same old list.
            Lib.StationListOld = (Dictionary<string, Station>)Misc.DeepCopy(Lib.StationList);
            foreach (Station s in Lib.StationList.Values) s.StationListOld = Lib.StationListOld;
        }

        public Station this[string mac] => Lib.StationList[mac];

        public static void WaitFor(Func<bool> done, int seconds)
        {
            // Polls every 100 ms and returns quietly on timeout; the caller's following Assert
            // reports the failure.
            for (var end = DateTime.Now.AddSeconds(seconds); !done() && DateTime.Now < end;) Thread.Sleep(100);
        }
    }

    /// <summary>
    /// DisableParallelization keeps these tests from running alongside any others, since they share
    /// one adapter and one set of stations.
    /// </summary>
    [CollectionDefinition("ipstations", DisableParallelization = true)]
    public class IPStationsCollection : ICollectionFixture<IPStations> { }

    [Collection("ipstations")]
    public class IPLibraryTests
    {
        private readonly IPStations net;

        public IPLibraryTests(IPStations net)
        {
            this.net = net;
        }

        [Fact]
        public void Scan_FindsVendorStationsAndReadsTheirSettings()
        {
            net.Scan();
            Assert.Equal(new[] { "00:0C:AB:10:00:01", "00:0C:AB:10:00:02", "00:0C:AB:10:00:03", "00:0C:AB:10:00:04" },
                net.Lib.StationList.Keys.OrderBy(k => k));
            Station s = net["00:0C:AB:10:00:04"];
            Assert.Equal(Station.StatusE.Ready, s.Status);
            Assert.Equal("192.168.1.24", s.IPAddress);
            Assert.Equal("255.255.255.0", s.SubnetMask);
            Assert.Equal(5000, s.FirstPort);
            Assert.Equal("IP-Station", s.Description);
            Assert.Equal("IoIP-Device", s.FirmwareTypeString);
        }

        [Fact]
        public void WriteSettings_IsReadBackFromTheStation()
        {
            net.Scan();
            Station s = net["00:0C:AB:10:00:01"];
            s.IPAddress = "192.168.1.31";
            s.FirstPort = 5010;
            s.Description = "Door 1";
            s.CallNr = "101";
            net.Lib.WriteSettings(new[] { s });
            // Timeout also ends the wait, so a station that never answers fails at the next Assert
            // instead of using the full 40 s.
            IPStations.WaitFor(() => s.Status == Station.StatusE.Success || s.Status == Station.StatusE.Timeout, 40);
            Assert.Equal(Station.StatusE.Success, s.Status);

            // A new scan makes the assertions test what the station reports, not the values just
            // set on the local object.
            net.Scan();
            s = net["00:0C:AB:10:00:01"];
            Assert.Equal(new object[] { "192.168.1.31", 5010, "Door 1", "101" }, new object[] { s.IPAddress, s.FirstPort, s.Description, s.CallNr });
        }

        [Fact]
        public void SetPassword_OnlyTheNewPasswordMatches()
        {
            net.Scan();
            Station s = net["00:0C:AB:10:00:02"];
            net.Lib.VerifyPassword(s);
            Assert.Equal(Station.StatusE.PasswordOk, s.Status);
            // as IPStationConfigForm.bbiSetPassword_ItemClick writes it
            net.Lib.Pcap.SendPacket(IPPackets.BuildWriteInfoPacket(net.Lib.MyMac, Station.StringToMac(s.MacAddress), net.Lib.MyIP,
                Station.StringToIP(s.IPAddressOld), IPPackets.InfoType.Password, new UnicodeEncoding().GetBytes("secret"), IPLibrary.SendRawEther), "write password");
            // No status is polled for this raw write, so a fixed pause gives the station time to
            // take the password before it is verified.
            Thread.Sleep(300);

            // s.Password still holds the old password here, so verification must now fail.
            net.Lib.VerifyPassword(s);
            Assert.Equal(Station.StatusE.WrongPassword, s.Status);
            s.Password = "secret";
            net.Lib.VerifyPassword(s);
            Assert.Equal(Station.StatusE.PasswordOk, s.Status);
        }

        [Fact]
        public void FactoryReset_RestoresTheDefaults()
        {
            net.Scan();
            Station s = net["00:0C:AB:10:00:03"];
            Assert.False(s.OnlineStatusReal);
            // as IPStationConfigForm.SetFactoryDefaultThread sends it and queries the station afterwards
            net.Lib.Pcap.SendPacket(IPPackets.BuildWritePacket(net.Lib.MyMac, Station.StringToMac(s.MacAddress), net.Lib.MyIP,
                Station.StringToIP(s.IPAddressOld), IPPackets.MessageType.SetFactoryDefault, IPPackets.InfoType.Password, new byte[0], IPLibrary.SendRawEther), "set factory default");
            IPStations.WaitFor(() => s.Status == Station.StatusE.Success, 5);
            Assert.Equal(Station.StatusE.Success, s.Status);
            s.Status = Station.StatusE.WaitAll;
            s.IPAddress = "192.168.001.021";
            IPLibrary.QuerySettingsDo(net.Lib.Pcap, s, net.Lib.MyMac, net.Lib.MyIP);
            IPStations.WaitFor(() => s.Status == Station.StatusE.Ready, 5);
            Assert.Equal(new object[] { Station.StatusE.Ready, "192.168.1.21", 5000 }, new object[] { s.Status, s.IPAddress, s.FirstPort });
        }

        [Fact]
        public void FirmwareUpload_SendsTheWholeFileToTheStation()
        {
            // a GEH file of 16 plain lines (byte count 0: stored as read) at 0x00..0xF0; line 2 is skipped
            var lines = new List<string>();
            for (int a = 0; a < 0x100; a += 0x10)
            {
                byte[] line = new byte[21];
                line[1] = (byte)(a >> 8);
                line[2] = (byte)a;
                for (int i = 0; i < 16; i++) line[4 + i] = (byte)(a == 0xC0 ? 0 : a + i);
                // Makes the 21 bytes sum to zero modulo 256; for a = 0x10 the bytes sum to 0x188,
                // so the checksum is 0x78.
                line[20] = (byte)-line.Take(20).Sum(b => b);
                lines.Add(":" + BitConverter.ToString(line).Replace("-", ""));
                if (a == 0) lines.Add(":00");
            }
            lines.Add(":00000001FF");
            string file = Path.Combine(Path.GetTempPath(), "ipstation-test.geh");
            File.WriteAllLines(file, lines);
            var download = new Download(DownloadStationType.DOWNLOAD_STATION_BLACKFIN);
            download.ReadFile(file);

            net.Scan();
            Station s = net["00:0C:AB:10:00:04"];
            bool finished = false;
            net.Lib.FirmwareUpload(new[] { s }, download, (sender, e) => finished |= e.Finished);
            // Thanks to &&, the log file is read only once the upload reports finished.
            IPStations.WaitFor(() => finished && File.ReadAllText("/tmp/ipstation.log").Contains("00:0c:ab:10:00:04 restart"), 20);
            Assert.True(finished);
            // 256 bytes are the 16 data lines of 16 bytes each.
            Assert.Contains("00:0c:ab:10:00:04 restart (firmware 256 bytes)", File.ReadAllText("/tmp/ipstation.log"));
        }

        [Fact]
        public void BuildDataPacket_IsAnIPv4UdpFrameToPort16399()
        {
            byte[] mac1 = { 0, 0x0C, 0xAB, 1, 2, 3 }, mac2 = { 0, 0x0C, 0xAB, 4, 5, 6 }, ip1 = { 10, 0, 0, 1 }, ip2 = { 10, 0, 0, 2 };
            byte[] f = IPPackets.BuildQueryInfoPacket(mac1, mac2, ip1, ip2, IPPackets.InfoType.CallNr, true);
            // 45 bytes are the 14-byte Ethernet header plus the IPv4 total length of 31 checked
            // below: a 20-byte header (0x45: version 4, five 32-bit words) and an 11-byte UDP
            // datagram.
            Assert.Equal(45, f.Length);
            Assert.Equal(mac2.Concat(mac1).Concat(new byte[] { 8, 0, 0x45 }), f.Take(15));
            Assert.Equal(31, (f[16] << 8) + f[17]);
            int sum = 0;
            // Sums the ten 16-bit words of the IPv4 header; folding the carry twice gives FFFF
            // only when the header checksum is valid.
            for (int i = 14; i < 34; i += 2) sum += (f[i] << 8) + f[i + 1];
            sum = (sum & 0xFFFF) + (sum >> 16);
            Assert.Equal(0xFFFF, (sum & 0xFFFF) + (sum >> 16));
            Assert.Equal(17, f[23]);
            Assert.Equal(ip1.Concat(ip2), f.Skip(26).Take(8));
            // Both UDP ports are 0x400F (16399), and the UDP length 11 is the 8-byte header plus
            // the 3 payload bytes checked next.
            Assert.Equal(new byte[] { 0x40, 0x0F, 0x40, 0x0F, 0, 11 }, f.Skip(34).Take(6));
            Assert.Equal(new byte[] { 0x00, 0x40, (byte)IPPackets.InfoType.CallNr }, f.Skip(42));
        }

        [Fact]
        public void BuildWriteInfoPacket_LongDescriptionHasAValidUdpChecksum()
        {
            byte[] mac1 = { 0, 0x0C, 0xAB, 1, 2, 3 }, mac2 = { 0, 0x0C, 0xAB, 4, 5, 6 }, ip1 = { 10, 0, 0, 1 }, ip2 = { 10, 0, 0, 2 };
            // a description of 120 characters, as WriteSettingsThread writes it
            byte[] f = IPPackets.BuildWriteInfoPacket(mac1, mac2, ip1, ip2, IPPackets.InfoType.Description,
                new UnicodeEncoding().GetBytes(new string('x', 120)), true);
            int length = (f[38] << 8) + f[39];
            // The 252 bytes are the 8-byte UDP header and a payload that includes the 240 bytes of
            // the 120 UTF-16 characters.
            Assert.Equal(252, length);
            // pseudo header (both addresses, protocol 17, UDP length) and datagram add up to FFFF
            int sum = 17 + length;
            // Starting at offset 26 takes in the source and destination addresses of the pseudo
            // header, then the whole datagram; an odd last byte would be padded with zero, which
            // 252 never needs.
            for (int i = 26; i < 34 + length; i += 2) sum += (f[i] << 8) + (i + 1 < 34 + length ? f[i + 1] : 0);
            while (sum > 0xFFFF) sum = (sum & 0xFFFF) + (sum >> 16);
            Assert.Equal(0xFFFF, sum);
        }
    }
}
