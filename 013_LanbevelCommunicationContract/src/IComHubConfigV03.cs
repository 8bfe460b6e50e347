/*
 * Service contract for configuring the hub: it lists COM ports, IP addresses and network devices,
 * reads and writes the configuration string, tests connections and edits IP server settings. It
 * runs in a required session and names IComHubConfigCallbackV03 as its callback contract, so a
 * client must supply that callback. SetConfiguration and LogToReporter are one-way, so the client
 * does not wait for a reply and sees no service-side fault.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;
using Lanbevel.Common.Contracts;
using Lanbevel.Utils.Log;

namespace Lanbevel.Communication.Contract {
    [ServiceContract(Namespace = "http://www.lanbevel.example/Lanbevel/Communication/2015/10/Config", SessionMode = SessionMode.Required, CallbackContract = typeof(IComHubConfigCallbackV03))]
    public interface IComHubConfigV03 {
        [OperationContract]
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "'Get' indicates WCF method here.")]
        List<string> GetAvailableComPorts();

        [OperationContract]
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "'Get' indicates WCF method here.")]
        List<string> GetAvailableIPAddresses();

        [OperationContract]
        bool IsUsed(string connectionName);

        [OperationContract]
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "'Get' indicates WCF method here.")]
        string GetConfiguration();

        [OperationContract]
        ConnectionState GetConnectionState(string connectionName);

        /// <summary>
        /// One-way, so a caller cannot tell from this call whether the configuration was accepted;
        /// GetConfiguration reads it back.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void SetConfiguration(string configuration);

        /// <summary>
        /// The connection arrives as a serialized string, and type tells which ConnectionType it
        /// describes.
        /// </summary>
        [OperationContract]
        bool TestConnection(string serializedConnection, ConnectionType type);

        [OperationContract(IsOneWay = true)]
        void LogToReporter(ILogMessage message);

        [OperationContract]
        string GetFreeComPort();

        [OperationContract]
        bool CheckFreeIPAddress(NetDevice curNetDevice, string address);

        /// <summary>
        /// Returns nothing in its reply, unlike CheckFreeIPAddress, which answers for one given
        /// address.
        /// </summary>
        [OperationContract]
        void FindFreeIPAddress(NetDevice curNetDevice);

        [OperationContract]
        IList<NetDevice> GetNetworkDevices();

        [OperationContract]
        void QueryIntercomServers(NetDevice curNetDevice);

        [OperationContract]
        bool SetTunnelIPAddress(NetDevice curNetDevice, IPServerDetail server, string address);

        [OperationContract]
        void WriteChangedProperties(NetDevice curNetDevice, IDictionary<IPServerDetail, IDictionary<QueryProperties, string>> propertyList);
    }
}
