using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using IntercomServerStandIn;
using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common.Cct.Download;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.MessageLayer;
using Xunit;

namespace Lanbevel.Tests
{
    /// <summary>
    /// The download data and the online download of current servers that the firmware download
    /// rests on, through the message layer against the intercom-server stand-in of the message
    /// layer tests (server 3, an IS300 with 18.2, a GE16E card in slot 1).
    /// </summary>
    [Collection("messagelayer")]
    public class FirmwareChainDLTests
    {
        private readonly MessageLayerFixture f;
        private readonly IISNr isNr = new ISNr(3);

        public FirmwareChainDLTests(MessageLayerFixture fixture)
        {
            f = fixture;
            f.Device.WithoutDownloadDirectory = false;
            f.Device.CorruptDownloadLines = false;
            f.Device.Cards.Clear();
            f.Device.Cards[1] = new IntercomServerDevice.Card { Tag = 0x08, Version = 0x43, Generation = 0x02, Revision = 1 };
        }

        /// <summary>
        /// The NV directory read for the download yields the download data; the fixed records of
        /// the older servers give the same cards and stations as the records with their length,
        /// which add the extended clients and the card revisions; a server without the download data
        /// says so (old download).
        /// </summary>
        [Fact]
        public void DownloadDataInBothRecordLayouts()
        {
            IDownloadData fixedRecords = f.Layer.ISMessages.NVDirectoryRead(isNr, NVDirectoryType.WithGeoAreaTypeAddressPreGen3, 0x1234).DownloadData;
            IDownloadData longRecords = f.Layer.ISMessages.NVDirectoryReadDownload(isNr, 0x1234, f.Layer.ISMessages.GetCPUObject(isNr).SoftwareVersion).DownloadData;

            foreach (IDownloadData data in new[] { fixedRecords, longRecords })
            {
                Assert.False(data.IsOldDownload);
                Assert.Equal(new[] { "00 0E V18.20", "10 08 V3.20" }, data.Cards.Select(c => $"{c.Address.Number:X2} {c.Tag:X2} {c.SWVersion}"));
                Assert.Equal(new[] { "11 38 V6.20", "12 23 V2.10" }, data.Stations.Where(s => !s.ExtendedClient).Select(s => $"{s.Address.Number:X2} {s.StationType:X2} {s.SWVersion}"));
            }
            Assert.Equal("13 21 72 V1.20", longRecords.Stations.Where(s => s.ExtendedClient).Select(s => $"{s.Address.Number:X2} {s.ExtendedAddress.Number:X2} {s.StationType:X2} {s.SWVersion}").Single());
            Assert.Equal(1, longRecords.Cards[1].CardRevision);

            f.Device.WithoutDownloadDirectory = true;
            Assert.True(f.Layer.ISMessages.NVDirectoryRead(isNr, NVDirectoryType.WithGeoAreaTypeAddress, 0x1234).DownloadData.IsOldDownload);
        }

        /// <summary>
        /// Lines that arrive changed make the server's checksum of the download differ from the
        /// file's: the download is reported as failed with the download state error and the card
        /// keeps its firmware.
        /// </summary>
        [Fact]
        public void ChecksumMismatchIsReportedAsError()
        {
            var msgs = (IISFirmwareDLMsgs)f.Layer.GetMessageGroup(typeof(IISFirmwareDLMsgs));
            var finished = new ManualResetEvent(false);
            ISFirmwareDLError error = ISFirmwareDLError.NoError;
            FinishedEventHandler onFinished = ok => finished.Set();
            FirmwareDLErrorEventHandler onError = (nr, e) => error = e;
            msgs.OnFinished += onFinished;
            msgs.OnFirmwareDLError += onError;
            try
            {
                var geh = new GEHFile();
                Assert.True(geh.Load(GehFiles.Write(Path.Combine(Path.GetTempPath(), "chain-card.geh"), 0x08, 3, 3, false, true)));
                var file = new FirmwareFile(geh, "chain-card.geh", true, false);
                // the card's server with its version, as the dialog hands it on
                file.Data.Add(new FirmwareDLData(new ISAndPassword(isNr), Cards.GE16E, new Address(0x10), f.Layer.ISMessages.GetCPUObject(isNr).SoftwareVersion));
                f.Device.CorruptDownloadLines = true;

                msgs.ExecuteDownload(new FirmwareFiles { file });

                Assert.True(finished.WaitOne(120000));
                Assert.Equal(ISFirmwareDLError.CheckDownloadStateError, error);
                Assert.Equal(0x43, f.Device.Cards[1].Version);
            }
            finally
            {
                msgs.OnFinished -= onFinished;
                msgs.OnFirmwareDLError -= onError;
            }
        }

        /// <summary>
        /// A server file MAJOR.MINOR for the given servers and the 3.3 file for the GE16E card of
        /// server 3, each server with its version, as the dialog hands them on.
        /// </summary>
        private FirmwareFiles ServerAndCardFiles(IEnumerable<IISNr> servers, byte major, byte minor, bool generation2)
        {
            var serverGeh = new GEHFile();
            Assert.True(serverGeh.Load(GehFiles.Write(Path.Combine(Path.GetTempPath(), "chain-server.geh"), 0x0E, major, minor, true, generation2)));
            var serverFile = new FirmwareFile(serverGeh, "chain-server.geh", true, true);
            foreach (IISNr nr in servers)
            {
                serverFile.Data.Add(new FirmwareDLData(new ISAndPassword(nr), Cards.CPUCard, new Address(0), f.Layer.ISMessages.GetCPUObject(nr).SoftwareVersion));
            }
            var cardGeh = new GEHFile();
            Assert.True(cardGeh.Load(GehFiles.Write(Path.Combine(Path.GetTempPath(), "chain-card.geh"), 0x08, 3, 3, false, generation2)));
            var cardFile = new FirmwareFile(cardGeh, "chain-card.geh", true, false);
            cardFile.Data.Add(new FirmwareDLData(new ISAndPassword(isNr), Cards.GE16E, new Address(0x10), f.Layer.ISMessages.GetCPUObject(isNr).SoftwareVersion));
            return new FirmwareFiles { serverFile, cardFile };
        }

        /// <summary>
        /// The connected server and a second server of the network, both 5.5 (chain download, not
        /// simultaneous), get 5.7 (simultaneous download) with a card file: the connected server is
        /// updated first, in one chain with the other server, and comes in it last and once.
        /// </summary>
        [Fact]
        public void ConnectedServerUpdatedFirstComesLastInItsChainOnce()
        {
            var msgs = (IISFirmwareDLMsgs)f.Layer.GetMessageGroup(typeof(IISFirmwareDLMsgs));
            var finished = new ManualResetEvent(false);
            var serversFinished = new List<byte>();
            FinishedEventHandler onFinished = ok => finished.Set();
            ISFinishedEventHandler onISFinished = (nr, percent, restart, progress, safeMode, validated, state, manual, type) =>
            {
                lock (serversFinished)
                {
                    serversFinished.Add(nr.Number);
                }
            };
            var other = new IntercomServerDevice { Number = 4, ServerType = 0, SoftwareVersion = 0xA5 };
            f.Device.ServerType = 0;
            f.Device.SoftwareVersion = 0xA5;
            f.Device.AddNetworkServer(other);
            msgs.OnFinished += onFinished;
            msgs.OnISFinished += onISFinished;
            try
            {
                msgs.ExecuteDownload(ServerAndCardFiles(new[] { isNr, new ISNr(4) }, 5, 7, false));

                Assert.True(finished.WaitOne(120000));
                // at the chain's end, then after the restarts the run puts off to its end
                Assert.Equal(new byte[] { 4, 3, 4, 3 }, serversFinished);
            }
            finally
            {
                msgs.OnFinished -= onFinished;
                msgs.OnISFinished -= onISFinished;
                f.Device.NetworkServers.Remove(other);
                f.Device.OtherOnlineServers.Remove(4);
                f.Device.ServerType = 5;
                f.Device.SoftwareVersion = 0x52;
                f.Device.SoftwareSubVersion = 0x03;
            }
        }

        /// <summary>
        /// A server file for the connected server and 16 further servers of the network (18.2 to
        /// 18.3, more than one chain holds) with a card file: the card is downloaded first, then
        /// the servers in chains of at most 15, the connected server last.
        /// </summary>
        [Fact]
        public void ServerChainsOfAFullNetworkComeAfterTheCards()
        {
            var msgs = (IISFirmwareDLMsgs)f.Layer.GetMessageGroup(typeof(IISFirmwareDLMsgs));
            var finished = new ManualResetEvent(false);
            var finishedInOrder = new List<string>();
            FinishedEventHandler onFinished = ok => finished.Set();
            ISFinishedEventHandler onISFinished = (nr, percent, restart, progress, safeMode, validated, state, manual, type) =>
            {
                lock (finishedInOrder)
                {
                    finishedInOrder.Add("IS " + nr.Number);
                }
            };
            CardFinishedEventHandler onCardFinished = (nr, address, type, restart) =>
            {
                lock (finishedInOrder)
                {
                    finishedInOrder.Add("card " + nr.Number);
                }
            };
            var others = Enumerable.Range(4, 16).Select(nr => new IntercomServerDevice { Number = (byte)nr, ServerType = 5 }).ToList();
            others.ForEach(f.Device.AddNetworkServer);
            msgs.OnFinished += onFinished;
            msgs.OnISFinished += onISFinished;
            msgs.OnCardFinished += onCardFinished;
            try
            {
                msgs.ExecuteDownload(ServerAndCardFiles(new[] { isNr }.Concat(others.Select(other => new ISNr(other.Number))), 18, 3, true));

                Assert.True(finished.WaitOne(120000));
                Assert.Equal(new[] { "card 3" }.Concat(Enumerable.Range(4, 16).Select(nr => "IS " + nr)).Concat(new[] { "IS 3" }), finishedInOrder.Take(18));
            }
            finally
            {
                msgs.OnFinished -= onFinished;
                msgs.OnISFinished -= onISFinished;
                msgs.OnCardFinished -= onCardFinished;
                foreach (var other in others)
                {
                    f.Device.NetworkServers.Remove(other);
                    f.Device.OtherOnlineServers.Remove(other.Number);
                }
                f.Device.SoftwareVersion = 0x52;
                f.Device.SoftwareSubVersion = 0x03;
            }
        }

        /// <summary>
        /// An ASC file for the GE16E cards of server 3 and of server 4, which is online but does not
        /// answer: the card of server 3 is reported finished and not failed, the card of server 4
        /// failed and not finished.
        /// </summary>
        [Fact]
        public void AscDownloadReportsACardThatDidNotAnswerAsFailedOnly()
        {
            var msgs = (IISFirmwareDLMsgs)f.Layer.GetMessageGroup(typeof(IISFirmwareDLMsgs));
            var finished = new ManualResetEvent(false);
            var finishedCards = new List<string>();
            var failedCards = new List<string>();
            FinishedEventHandler onFinished = ok => finished.Set();
            CardFinishedEventHandler onCardFinished = (nr, address, type, restart) => { lock (finishedCards) finishedCards.Add(nr.Number + " " + address.Number.ToString("X2")); };
            CardEventHandler onCardFailure = (nr, address, type) => { lock (failedCards) failedCards.Add(nr.Number + " " + address.Number.ToString("X2")); };
            msgs.OnFinished += onFinished;
            msgs.OnCardFinished += onCardFinished;
            msgs.OnCardFailure += onCardFailure;
            f.Device.OtherOnlineServers.Add(4);
            try
            {
                string path = Path.Combine(Path.GetTempPath(), "chain-card.asc");
                File.WriteAllLines(path, new[] { "!000000000303", "00400000001020304F6F", "000000001FFF" });
                var geh = new GEHFile();
                Assert.True(geh.Load(path));
                Assert.True(geh.IsGTEL_ASCFile);
                var file = new FirmwareFile(geh, path, true, false);
                IVersionInfo version = f.Layer.ISMessages.GetCPUObject(isNr).SoftwareVersion;
                file.Data.Add(new FirmwareDLData(new ISAndPassword(isNr), Cards.GE16E, new Address(0x10), version));
                file.Data.Add(new FirmwareDLData(new ISAndPassword(new ISNr(4)), Cards.GE16E, new Address(0x10), version));

                msgs.ExecuteDownload(new FirmwareFiles { file });

                Assert.True(finished.WaitOne(120000));
            }
            finally
            {
                f.Device.OtherOnlineServers.Remove(4);
                msgs.OnFinished -= onFinished;
                msgs.OnCardFinished -= onCardFinished;
                msgs.OnCardFailure -= onCardFailure;
            }
            Assert.Contains("3 10", finishedCards);
            Assert.DoesNotContain("4 10", finishedCards);
            Assert.Contains("4 10", failedCards);
            Assert.DoesNotContain("3 10", failedCards);
        }
    }
}
