using System;
using System.IO;
using System.Linq;
using System.Threading;
using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common.Cct.Download;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.MessageLayer;
using Xunit;

namespace Lanbevel.Tests
{
    /// <summary>
    /// The firmware download add-in (ISFirmwareDLMsgs), loaded by the message layer from its add-in
    /// list, against the intercom-server stand-in of the message layer tests. The stand-in is a
    /// server of the first generation with 5.2 (version byte 45), which takes its firmware by the
    /// offline download.
    /// </summary>
    [Collection("messagelayer")]
    public class FirmwareDLTests : IDisposable
    {
        // Intercom server firmware 5.3 (sub version 03, revision 0102): an address record, the header
        // data records at 00C0 (firmware version 65: 5.3, CPU card firmware of generation 1) and the
        // end record.
        private static readonly string[] IntercomServerFile =
        {
            ":0600147E05030300010200051203",
            ":020000040000FA",
            ":1000C0006500112233445566778899AABBCCDDEED2",
            ":1000D0000000000000000000000000000000000020",
            ":1000E00000000E0000000000000000000000000002",
            ":00000001FF"
        };

        private readonly MessageLayerFixture f;
        private readonly IISNr isNr = new ISNr(3);
        private readonly IISFirmwareDLMsgs msgs;
        private readonly ManualResetEvent finished = new ManualResetEvent(false);
        private bool successful;

        public FirmwareDLTests(MessageLayerFixture fixture)
        {
            f = fixture;
            f.Device.ServerType = 0;
            f.Device.SoftwareVersion = 0x45;
            msgs = (IISFirmwareDLMsgs)f.Layer.GetMessageGroup(typeof(IISFirmwareDLMsgs));
            msgs.OnFinished += Finished;
        }

        public void Dispose()
        {
            msgs.OnFinished -= Finished;
            f.Device.SoftwareVersion = 0x52;
            f.Device.ServerType = 5;
        }

        private void Finished(bool ok)
        {
            successful = ok;
            finished.Set();
        }

        /// <summary>The file for the server (its lines: IntercomServerFile when not given), with its version as the message layer reads it.</summary>
        private FirmwareFiles Firmware(out GEHFile geh, string[] lines = null)
        {
            string path = Path.Combine(Path.GetTempPath(), "firmwaredl-test.geh");
            File.WriteAllLines(path, lines ?? IntercomServerFile);
            geh = new GEHFile();
            Assert.True(geh.Load(path));
            var file = new FirmwareFile(geh, path, true, true);
            file.Data.Add(new FirmwareDLData(new ISAndPassword(isNr), Cards.CPUCard, new Address(0), f.Layer.ISMessages.GetCPUObject(isNr).SoftwareVersion));
            return new FirmwareFiles { file };
        }

        [Fact]
        public void IntercomServerFirmwareDownloadedAndVersionReadBack()
        {
            IVersionInfos versions = null;
            ISSWVersionEventHandler onVersion = (nr, v) => versions = v;
            msgs.OnISSWVersion += onVersion;
            try
            {
                msgs.ExecuteDownload(Firmware(out GEHFile geh));
                Assert.True(finished.WaitOne(120000));
                Assert.True(successful);
                // the line (first address FC, rest of address 00C0) is kept; the restart started 5.3
                Assert.Equal(new byte[] { 0x65, 0x00, 0x11, 0x22 }, Enumerable.Range(0xFC00C0, 4).Select(a => f.Device.Firmware[a]));
                Assert.Equal(0x65, f.Device.SoftwareVersion);
                Assert.Equal(geh.NewSoftwareVersion.ToString(), versions.VersionMainDevice.ToString());
            }
            finally
            {
                msgs.OnISSWVersion -= onVersion;
            }
        }

        /// <summary>Header line 000E starts with the two type check bytes: the firmware type 0E after them makes the file CPU card firmware of generation 1.</summary>
        [Fact]
        public void CpuCardFirmwareTypeFollowsTheTypeCheckBytes()
        {
            Firmware(out GEHFile geh);
            Assert.True(geh.GehFileHeaderData.IsCPUCardGEHFile);
            Assert.Equal(ISGeneration.Generation1, geh.GehFileHeaderData.ISGeneration);
        }

        /// <summary>A cancel while the servers go into download mode ends the whole run unsuccessfully, without the restart.</summary>
        [Fact]
        public void CancelEndsTheDownloadWithoutRestart()
        {
            msgs.ExecuteDownload(Firmware(out _));
            Assert.True(SpinWait.SpinUntil(() => f.Device.InDownloadMode, 10000));
            msgs.Cancel();
            Assert.True(finished.WaitOne(10000));
            Assert.False(successful);
            Assert.True(f.Device.InDownloadMode);
            Assert.Equal(0x45, f.Device.SoftwareVersion);
        }

        /// <summary>
        /// A data record that does not follow the one before it (0100 after the header records up
        /// to 00E0) starts a new line: the line of the header records is downloaded too, and the
        /// restart starts 5.3.
        /// </summary>
        [Fact]
        public void LineBeforeAnAddressGapIsDownloadedToo()
        {
            msgs.ExecuteDownload(Firmware(out _, IntercomServerFile.Take(5)
                .Concat(new[] { ":100100003132333435363738393A3B3C3D3E3F4067", ":00000001FF" }).ToArray()));
            Assert.True(finished.WaitOne(120000));
            Assert.True(successful);
            Assert.Equal(new byte[] { 0x65, 0x00, 0x11, 0x22 }, Enumerable.Range(0xFC00C0, 4).Select(a => f.Device.Firmware.TryGetValue(a, out byte b) ? b : (byte)0));
            Assert.Equal(new byte[] { 0x31, 0x32 }, Enumerable.Range(0xFC0100, 2).Select(a => f.Device.Firmware[a]));
            Assert.Equal(0x65, f.Device.SoftwareVersion);
        }
    }
}
