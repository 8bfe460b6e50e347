/*
 * Callback contract of the configuration service; each one-way call names the connection it
 * concerns, except OnQueryState.
 */
using System.ServiceModel;
using Lanbevel.Common.Contracts;

namespace Lanbevel.Communication.Contract {
    [ServiceContract(Namespace = "http://www.lanbevel.example/Lanbevel/Communication/2015/10/Config", SessionMode = SessionMode.Required)]
    public interface IComHubConfigCallbackV03 {
        [OperationContract(IsOneWay = true)]
        void OnConnectionStateChanged(string connectionName, ConnectionState connectionState);

        [OperationContract(IsOneWay = true)]
        void OnConnectionUsingChanged(string connectionName, bool inUse);

        /// <summary>
        /// The object value may be an IPServerDetails or IPServerDetail, the types
        /// KnownTypes.GetQueryStateTypes lists.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        [ServiceKnownType("GetQueryStateTypes", typeof(KnownTypes))]  
        void OnQueryState(QueryStates queryState, object value);
    }
}
