using IntercomServerStandIn;
using Lanbevel.Communication.CommunicationCCT;
using Xunit;

namespace Lanbevel.Tests
{
    /// <summary>
    /// Worker jobs as the configuration tool runs them: the worker from CommunicationCCT's getter (made
    /// by reflection from WorkerObjects.config), its Execute with the dialog under Xvfb, against the
    /// intercom-server stand-in.
    /// </summary>
    [Collection("communicationcct")]
    public class WorkerAddInTests
    {
        private readonly CommunicationCCT cct;
        private readonly IntercomServerDevice device;

        public WorkerAddInTests(CommunicationCCTFixture fixture)
        {
            cct = fixture.Cct;
            device = fixture.Device;
        }

        /// <summary>The dialog closes itself once every online server has answered.</summary>
        [Fact]
        public void MonitorFunctionReadsChipAndPasswordOfTheOnlineServer()
        {
            device.WrittenMemory[0xF100] = 1;
            device.WrittenMemory[0xF101] = 0x41;
            device.WrittenMemory[0xF102] = 0x12;
            device.WrittenMemory[0xF103] = 0x34;

            ICCTMonitorFuncISs servers = cct.MonitorFunction.Execute();

            Assert.Equal(1, servers.Count);
            ICCTMonitorFuncIS server = servers.GetAt(0);
            Assert.Equal(3, server.ISNr);
            Assert.True(server.Data.Valid);
            Assert.True(server.Data.IsChip);
            Assert.Equal(0x41, server.Data.Chip);
            Assert.Equal(0x1234, server.Data.Password);
        }
    }
}
