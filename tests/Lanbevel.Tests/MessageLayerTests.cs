/*
 * Builds one message layer, connects it over TCP to an IntercomServerDevice that a TcpLink serves
 * on local port 17000, and shares it through an xUnit collection fixture with every test marked
 * "messagelayer". Parallel runs are turned off for that collection because all its tests use one
 * device and one connection. MessageLayerTests sends ISMessages requests and checks the answers
 * against the values the fixture gave the device. They also cover unsolicited events, the ICX
 * challenge and request timeouts. MessageLayerRuleTests need no device: they load the interface
 * definition file from the output folder and check command building, parameter conversion,
 * settings reload, a write-and-reload round trip and receive conditions.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using IntercomServerStandIn;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Configuration;
using Lanbevel.Communication.InterfaceFilesInterface;
using Lanbevel.Communication.MessageLayer;
using Xunit;

namespace Lanbevel.Tests
{
    /// <summary>
    /// The message layer as CommunicationCCT creates it (in-process ComHub), its first TCP connection
    /// pointed at the intercom-server stand-in on 127.0.0.1:17000 (the port ComAdapterClient gives it).
    /// </summary>
    public class MessageLayerFixture : IDisposable
    {
        /// <summary>
        /// These values come back in the tests: number 3 as the connected server, "Lobby" as the
        /// first comment, type 5 and password 0x1234 in the CPU object.
        /// </summary>
        public readonly IntercomServerDevice Device = new IntercomServerDevice { Number = 3, Name = "Lobby", ServerType = 5, SystemPassword = 0x1234 };
        public readonly MessageLayer Layer;

        public MessageLayerFixture()
        {
            // A second online server, so the connect step lists the servers 3 and 7.
            Device.OtherOnlineServers.Add(7);
            // The listener starts before the settings are saved and the layer connects, so Connect
            // finds it waiting.
            new TcpLink(Device, 17000).Start();
            // The first TCP connection of the settings is the one the layer uses below; its
            // endpoint is set and saved before the layer is created.
            AdapterSettings.Init(17000);
            var tcp = AdapterSettings.TcpConnections.First();
            tcp.Tcp.RemoteEndpoint.Host = "127.0.0.1";
            tcp.Tcp.RemoteEndpoint.Port = 17000; // the settings file may exist already (ComHubTests point it at their device)
            AdapterSettings.Save();
            // In-process connection to the ComHub, with no separate adapter process.
            Layer = new MessageLayer(ComAdapterConnection.Local);
            Layer.UseConnection(tcp.Name);
            // A failed connect throws in the constructor and fails every test of the collection.
            Assert.True(Layer.ConnectMessages.Connect());
        }

        /// <summary>
        /// Disposed once, after the last test of the collection.
        /// </summary>
        public void Dispose() => Layer.Dispose();
    }

    /// <summary>
    /// DisableParallelization keeps these tests from running alongside tests of other collections,
    /// which could use the same port or settings file.
    /// </summary>
    [CollectionDefinition("messagelayer", DisableParallelization = true)]
    public class MessageLayerCollection : ICollectionFixture<MessageLayerFixture> { }

    [Collection("messagelayer")]
    public class MessageLayerTests
    {
        private readonly MessageLayerFixture f;
        private readonly IISNr isNr = new ISNr(3);

        public MessageLayerTests(MessageLayerFixture fixture) => f = fixture;

        [Fact]
        public void ConnectListsOnlineServers()
        {
            // Only the entries flagged online are compared, and in this order: 3, then 7.
            Assert.Equal(new byte[] { 3, 7 }, f.Layer.ConnectMessages.OnlineISs.Where(s => s.IsOnline).Select(s => s.ISNr.Number));
            Assert.Equal(3, f.Layer.ConnectedISNumber.Number);
        }

        [Fact]
        public void CpuObjectAndSoftwareVersion()
        {
            ICPUObject cpu = f.Layer.ISMessages.GetCPUObject(isNr);
            // Password, type and system address come from the device's SystemPassword, ServerType
            // and Number.
            Assert.Equal(0x1234, cpu.Password);
            Assert.Equal(5, cpu.ISType);
            Assert.Equal(3, cpu.SystemAddress);
            IVersionInfos versions = f.Layer.ISMessages.GetSoftwareVersion(isNr, new Address(1), 0x20, 0x20, DeviceTypes.Stations, false);
            // Compared as strings with the version built from 0x52 and 0x03.
            Assert.Equal(Lanbevel.Communication.Common.DataTypes.Version.GetSoftwareVersion(0x52, 0x03).ToString(), versions.VersionMainDevice.ToString());
        }

        [Fact]
        public void CommentWrittenAndRead()
        {
            Assert.Equal("Lobby", f.Layer.ISMessages.GetComment(isNr, new Address(0)).Comment);
            // The written comment replaces the device's name, so the next read returns "Entrance".
            f.Layer.ISMessages.WriteComment(isNr, new Comment("Entrance", "1.0", DateTime.MinValue, 0, null));
            Assert.Equal("Entrance", f.Layer.ISMessages.GetComment(isNr, new Address(0)).Comment);
        }

        [Fact]
        public void NVRamWrittenAndRead()
        {
            Assert.NotNull(f.Layer.ISMessages.NVRamWrite(isNr, new Address(4), 0x20, 2, "A1B2"));
            // Reads three bytes from the written object: a leading 0, then the two bytes written
            // as "A1B2".
            IDataReceived read = f.Layer.ISMessages.NVRamRead(isNr, new Address(4), 0x20, 0x20, 1, 3);
            Assert.Equal(new byte[] { 0, 0xA1, 0xB2 }, read.Messages[0].Data);
        }

        [Fact]
        public void NVDirectoryListsNVRamObjects()
        {
            // Creates an object at address 6 of type 0x21, so the directory has an entry to list.
            f.Layer.ISMessages.NVRamWrite(isNr, new Address(6), 0x21, 0, "01");
            INVDirData dir = f.Layer.ISMessages.NVDirectoryRead(isNr, NVDirectoryType.Generation1, 0);
            Assert.Equal(1, dir.ISData.Messages[0].Data[2]);
            // The directory entry's byte 2 is 1, and its hex text contains the address 06 followed
            // by the type 21.
            Assert.Contains("0621", dir.ISData.MessageToString(dir.ISData.Messages[0].Data));
        }

        [Fact]
        public void NVRecordWrittenAndRead()
        {
            Assert.NotNull(f.Layer.ISMessages.NVRecordWrite(isNr, 0x21, new Address(9), "0102"));
            // The record written as the hex text "0102" reads back as the bytes 1 and 2.
            Assert.Equal(new byte[] { 1, 2 }, f.Layer.ISMessages.NVRecordRead(isNr, 0x21, new Address(9), true).Messages[0].Data);
        }

        [Fact]
        public void UnsolicitedMessagesRaiseEvents()
        {
            var started = new ManualResetEvent(false);
            var watchdog = new ManualResetEvent(false);
            IISNr startedIs = null;
            ICallNr watchdogCall = null;
            f.Layer.ISMessages.OnStart += nr => { startedIs = nr; started.Set(); };
            f.Layer.ISMessages.OnWatchdog += (nr, call, group) => { watchdogCall = call; watchdog.Set(); };
            f.Device.SendStartEvent();
            f.Device.SendWatchdogEvent(0x0123, 2);
            // Each event gets up to 5 s; the start event is waited on first, then the watchdog
            // event.
            Assert.True(started.WaitOne(5000) && watchdog.WaitOne(5000));
            Assert.Equal(3, startedIs.Number);
            // The call number given to SendWatchdogEvent arrives unchanged in the watchdog event.
            Assert.Equal(0x0123u, watchdogCall.Number);
        }

        [Fact]
        public void IcxChallengeAnsweredByTheLayer()
        {
            // With the challenge enabled, the layer answers the locked device, so the CPU request
            // still gets its answer.
            f.Layer.ICXChallengeEnabled = true;
            try
            {
                f.Device.IcxLicenseLocked = true;
                Assert.NotNull(f.Layer.ISMessages.GetCPUObject(isNr));
                Assert.True(f.Device.IcxChallengeAnswered);
            }
            finally
            {
                // Both flags are reset even when a check fails, so the rest of the collection sees
                // an unlocked device.
                f.Layer.ICXChallengeEnabled = false;
                f.Device.IcxLicenseLocked = false;
            }
        }

        [Fact]
        public void UnansweredRequestTimesOut()
        {
            f.Device.IcxLicenseLocked = true;
            try
            {
                // Without the challenge enabled the locked device does not answer: the read
                // returns null and Error reports NoResponse.
                Assert.Null(f.Layer.ISMessages.NVRamRead(isNr, new Address(4), 0x20, 0x20, 0, 1));
                Assert.Equal(CommunicationError.NoResponse, f.Layer.ISMessages.Error);
            }
            finally
            {
                f.Device.IcxLicenseLocked = false;
            }
        }

        [Fact]
        public void UnansweredRequestTimesOutWhileOtherRequestsAreAnswered()
        {
            // Server 9 is not there; the requests to server 3 keep the protocol layer's timeout thread busy.
            var pending = new Lanbevel.Communication.ProtocolLayer.ProtocolMessage(f.Layer.Settings, "09A800300001004B", @"\A09B80030000100.*", null, 0);
            f.Layer.ProtocolLayer.ExecuteMessage(pending);
            var watch = System.Diagnostics.Stopwatch.StartNew();
            // Keeps sending requests to server 3 until the pending message signals or 10 s have
            // passed.
            while (!pending.ReceivedEvent.WaitOne(0) && watch.ElapsedMilliseconds < 10000)
            {
                Assert.NotNull(f.Layer.ISMessages.GetCPUObject(isNr));
            }
            Assert.True(pending.ReceivedEvent.WaitOne(0));
            // The message has signalled, but MessageOK is false: it ended by timeout, not by an
            // answer.
            Assert.False(pending.MessageOK);
        }
    }

    /// <summary>The rules the calls rest on, on the shipped interface definition files.</summary>
    public class MessageLayerRuleTests
    {
        [Fact]
        public void ExpressionsFilledFromParameters()
        {
            // The definitions file is looked up in the MessageDefinitions folder under the test's
            // base directory.
            var interfaces = new MessageInterfacesFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MessageDefinitions", "MessageInterfaces.cci"));
            // The ISMsgs type is found by name in the assembly that defines IISMsgs.
            IInterfaceDefinition def = new InterfaceFile(interfaces.GetInterface(typeof(IISMsgs).Assembly.GetType("Lanbevel.Communication.MessageLayer.ISMsgs"))).InterfaceDefinition;
            def.GetSendAndReceiveMessage("MemoryRead", out IMessage send, out IMessage receive);
            send.SetParamValue(new MessageParamValueIS("IS", new ISNr(5)));
            send.SetParamValue(new MessageParamValueByteArray("AA", new byte[] { 0, 1, 0 }));
            send.SetParamValue(new MessageParamValueByte("NN", 0x4B));
            // An IS parameter built with true puts "(..)" into the receive pattern where the send
            // command has the server number, here 05.
            receive.SetParamValue(new MessageParamValueIS("IS", new ISNr(0), true));
            receive.SetParamValue(new MessageParamValueByteArray("AA", new byte[] { 0, 1, 0 }));
            Assert.Equal("05A800300001004B", send.GetCommand());
            Assert.Equal(@"\A(..)B80030000100.*", receive.GetCommand());
            // An incoming message text is mapped back to the event message it matches, here
            // StartEvent.
            Assert.Equal("StartEvent", def.GetEventMessage("09C800E009").Name);
        }

        [Fact]
        public void CallNumberParameterOfThreeBytesKeepsItsValue()
        {
            var parameters = new MessageParams { ObjectConverter = new ObjectConverter() };
            parameters.Add(new MessageParam { Id = "CN", Type = "CALLNR", Value = "123456" });
            // The value text "123456" is read as hex and all three bytes are kept, giving
            // 0x123456.
            Assert.Equal(0x123456u, ((ICallNr)parameters.GetMethodParameters()[0]).Number);
        }

        [Fact]
        public void ProtocolSettingsReloadOnceWhenReloadRequired()
        {
            Lanbevel.ComAdapter.Client.ComAdapterClientSettings.RequiresReload = true;
            // Init reloads the protocol settings and clears the flag, so a second Init does not
            // reload again.
            Lanbevel.Communication.ProtocolLayer.Settings.ProtocolSettings.Init();
            Assert.False(Lanbevel.ComAdapter.Client.ComAdapterClientSettings.RequiresReload);
        }

        [Fact]
        public void WrittenInterfaceFileLoadsAgain()
        {
            var interfaces = new MessageInterfacesFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MessageDefinitions", "MessageInterfaces.cci"));
            var source = new InterfaceFile(interfaces.GetInterface(typeof(IISMsgs).Assembly.GetType("Lanbevel.Communication.MessageLayer.ISMsgs")));
            // GetTempFileName creates an empty file, which Write then fills with the source
            // definitions.
            var copy = new MessageInterface { InterfaceName = "Lanbevel.Communication.MessageLayer.ISMsgs", InterfaceFile = Path.GetTempFileName() };
            InterfaceFile.Write(copy, source);
            // The written copy must load again and still map the event message to StartEvent.
            Assert.Equal("StartEvent", new InterfaceFile(copy).InterfaceDefinition.GetEventMessage("09C800E009").Name);
            File.Delete(copy.InterfaceFile);
        }

        [Fact]
        public void ReceiveConditionsCheckExpressionsUnlessTimeoutOrAckBased()
        {
            // A condition made from an expression checks incoming messages against that
            // expression.
            Assert.True(new ReceiveCondition("..B8.*").DoesExpressionCheck());
            // A condition made from a number is message based.
            Assert.Equal(ReceiveConditionType.MessageBased, new ReceiveCondition(2).Type);
            // Timeout-based and ack-based conditions do no expression check.
            Assert.False(new ReceiveCondition { Type = ReceiveConditionType.ResponseTimeoutBased }.DoesExpressionCheck());
            Assert.False(new ReceiveCondition { Type = ReceiveConditionType.AckMessageBased }.DoesExpressionCheck());
        }
    }
}
