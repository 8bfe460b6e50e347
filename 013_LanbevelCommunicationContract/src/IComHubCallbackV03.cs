/*
 * Callback contract the hub uses to push events to a client in its required session: connection
 * state changes, received data, failed challenges and changed connection names. Every operation is
 * one-way, so the hub does not wait for the client.
 */
using System.Net.Security;
using System.ServiceModel;
using System.Diagnostics.CodeAnalysis;
using Lanbevel.Common.Contracts;
using System.Collections.Generic;

namespace Lanbevel.Communication.Contract
{
    [ServiceContract(Namespace = "http://www.lanbevel.example/Lanbevel/Communication/2015/10", SessionMode = SessionMode.Required)]
    public interface IComHubCallbackV03
    {
        [OperationContract(IsOneWay = true)]
        void OnConnectionStateChanged(ConnectionState connectionState);

        /// <summary>
        /// Received data travels encrypted and signed, unlike state changes.
        /// </summary>
        [OperationContract(IsOneWay = true, ProtectionLevel = ProtectionLevel.EncryptAndSign)]
        void OnDataReceived(DataReceived data);

        [OperationContract(IsOneWay = true, ProtectionLevel = ProtectionLevel.EncryptAndSign)]
        void OnChallengeFailed();

        [OperationContract(IsOneWay = true, ProtectionLevel = ProtectionLevel.EncryptAndSign)]
        void OnConfigurationChanged(List<string> connectionNames);
    }
}
