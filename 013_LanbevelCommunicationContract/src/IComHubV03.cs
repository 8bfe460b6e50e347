/*
 * Service contract for a client's session on a hub connection: choose a connection, send messages
 * or strings, manage message filters and read the connection state, with events coming back
 * through IComHubCallbackV03. The binding must support sessions and ordered delivery, so calls
 * arrive in the order they were sent.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net.Security;
using System.ServiceModel;
using Lanbevel.Utils.Messages;

namespace Lanbevel.Communication.Contract
{
    [ServiceContract(Namespace = "http://www.lanbevel.example/Lanbevel/Communication/2015/10", SessionMode = SessionMode.Required, CallbackContract = typeof(IComHubCallbackV03))]
    [DeliveryRequirements(RequireOrderedDelivery = true)]
    public interface IComHubV03
    {
        [OperationContract]
        int AddFilters(List<MessageFilterItem> filters);

        [OperationContract]
        void ClearFilters();

        /// <summary>
        /// Terminating: the session closes after this call, so it must be the last operation on the
        /// channel.
        /// </summary>
        [OperationContract(IsTerminating = true)]
        void Disconnect();

        [OperationContract(IsInitiating = true)]
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "'Get' indicates WCF method here.")]
        List<string> GetAvailableConnections();

        [OperationContract]
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "'Get' indicates WCF method here.")]
        ConnectionState GetConnectionState();

        [OperationContract(IsInitiating = true)]
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "'Get' indicates WCF method here.")]
        string GetCurrentConnection();

        [OperationContract]
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "'Get' indicates WCF method here.")]
        List<MessageFilterItem> GetCurrentFilters();

        [OperationContract]
        int RemoveFilters(List<MessageFilterItem> filterItems);

        /// <summary>
        /// One-way and encrypted and signed; the caller gets no reply and no fault if sending
        /// fails.
        /// </summary>
        [OperationContract(IsOneWay = true, ProtectionLevel = ProtectionLevel.EncryptAndSign)]
        void SendMessage(Message message);

        [OperationContract(IsOneWay = true, ProtectionLevel = ProtectionLevel.EncryptAndSign)]
        void SendString(string message);

        [OperationContract]
        void SetFilterOrder(FilterPassingOrder order);

        /// <summary>
        /// Failures can come back as a ComHubError fault; UseConnectionExclusive declares no fault
        /// contract.
        /// </summary>
        [OperationContract(IsInitiating = true)]
        [FaultContract(typeof(ComHubError))]
        bool UseConnection(string connectionName);

        [OperationContract(IsInitiating = true)]
        bool UseConnectionExclusive(string connectionName);
    }
}
