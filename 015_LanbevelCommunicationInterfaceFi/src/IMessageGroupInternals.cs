using System;
using Lanbevel.Communication.MessageLayer;

namespace Lanbevel.Communication.InterfaceFilesInterface
{
    /// <summary>
    ///     Interface, which contains all internal informations for selecting a message of an interface
    /// </summary>
    public interface IMessageGroupInternals : IMessageGroup, IDisposable
    {
        /// <summary>
        ///     The data received event
        /// </summary>
        /// <param name="dataReceived">The data received object</param>
        /// <returns>true if data received process is finished right now, else false</returns>
        bool DataReceiveEvent(IDataReceived dataReceived);

        /// <summary>
        ///     Gets the interface definition messages.
        /// </summary>
        /// <returns>The message containing the informations</returns>
        IMessage GetInterfaceDefinitionMessage(string methodName);

        /// <summary>
        ///     Gets the thread safe receive conditions
        /// </summary>
        IThreadSafeReceiveConditions ReceiveConditions { get; }

        /// <summary>
        ///     Sets the message layer.
        /// </summary>
        /// <value>
        ///     The message layer.
        /// </value>
        IMessageLayerEx MessageLayer { set; }
    }
}
