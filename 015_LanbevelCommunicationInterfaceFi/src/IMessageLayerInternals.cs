using System;
using System.Collections.Generic;
using Lanbevel.ComAdapter.Client;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.Communication.ProtocolLayer;

namespace Lanbevel.Communication.InterfaceFilesInterface
{
    /// <summary>
    ///     Interface for the internal functions of the message layer
    /// </summary>
    public interface IMessageLayerInternals : IMessageLayerEx, IMessageLayer, Lanbevel.Communication.MessageLayer.IComAdapterMain, IDisposable
    {
        /// <summary>
        ///     Reloads the message layer settings.
        /// </summary>
        void ReloadMsgLayerSettings();

        /// <summary>
        ///     The event will be fired, when a event message is received
        /// </summary>
        event ReceiveMsgEventHandler OnReceiveMsg;

        /// <summary>
        ///     Gets the interface definition.
        /// </summary>
        /// <param name="type">The type, used for searching the interface/remoting file</param>
        /// <returns>The IInterfaceDefinition object, even if it is existing nor not</returns>
        IInterfaceDefinition GetInterfaceDefinition(Type type);

        /// <summary>
        ///     Checks the dependent message interfaces.
        /// </summary>
        /// <param name="interfaceTypes">The interface types.</param>
        void CheckDependentMessageInterfaces(List<string> interfaceTypes);

        /// <summary>
        ///     Gets the message definition.
        /// </summary>
        /// <param name="interfaceName">Name of the interface.</param>
        /// <param name="methodName">Name of the method.</param>
        /// <param name="usedInterface">The used interface.</param>
        /// <param name="typeInterface">The interface type.</param>
        /// <returns>
        ///     The found message or NULL if not existing
        /// </returns>
        IMessage GetMessageDefinition(string interfaceName, string methodName, out IMessageGroupInternals usedInterface,
            out Type typeInterface);

        /// <summary>
        ///     Gets the protocol message.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        /// <param name="msgReceive">The receive message</param>
        /// <param name="receiveConditions">The receive conditions.</param>
        /// <returns>The protcol message object</returns>
        IProtocolMessage ProtocolMessage(IMessage msg, IMessage msgReceive, IReceiveConditions receiveConditions);

        /// <summary>
        ///     Gets the protocol layer.
        /// </summary>
        /// <value>
        ///     The protocol layer.
        /// </value>
        IProtocolLayer ProtocolLayer { get; }

        /// <summary>
        ///     Gets the WAN tunneler.
        /// </summary>
        /// <value>
        ///     The WAN tunneler.
        /// </value>
        IWANTunneler WANTunneler { get; }

        /// <summary>
        ///     Gets or sets the number of the connected interface.
        /// </summary>
        /// <value>
        ///     The connected interface.
        /// </value>
        IISNr ConnectedISNumber { get; set; }

        /// <summary>
        ///     Gets or sets the WAN error.
        /// </summary>
        /// <value>
        ///     The WAN error.
        /// </value>
        CommunicationError WANError { get; set; }

        /// <summary>
        ///     The event, which will be fired, when a message is to receive, that is not existing
        /// </summary>
        event ReceiveMsgEventHandler OnReceiveUnknownMsg;

        /// <summary>
        ///     The event, which will be fired when the connection status is changed
        /// </summary>
        event EventHandler<Lanbevel.ComAdapter.Client.ConnectionStateChangedEventArgs> ConnectionStateChanged;
    }
}
