using System;
using System.Collections.Generic;
using System.Reflection;

namespace Lanbevel.Communication.InterfaceFilesInterface
{
    /// <summary>
    ///     This interface describes all function for a parsed MessageInterface
    /// </summary>
    /// <seealso cref="Lanbevel.Communication.InterfaceFilesInterface.IEventMessages" />
    public interface IInterfaceDefinition : IEventMessages
    {
        #region IInterfaceDefinition

        /// <summary>
        ///     The property interface object converter (NOT filled in the interface file)
        /// </summary>
        IObjectConverter ObjectConverter { set; }

        /// <summary>
        ///     Gets the name of the interface.
        /// </summary>
        /// <value>
        ///     The name of the interface.
        /// </value>
        string InterfaceName { get; }

        /// <summary>
        ///     Gets the send message.
        /// </summary>
        /// <param name="methodName">Name of the method.</param>
        /// <returns>
        ///     Matching send message, NULL if not existing
        /// </returns>
        IMessage GetSendMessage(string methodName);

        /// <summary>
        ///     Gets the event message.
        /// </summary>
        /// <param name="msgAsString">The MSG as string.</param>
        /// <returns>
        ///     Matching event message, NULL if not existing
        /// </returns>
        IMessage GetEventMessage(string msgAsString);

        /// <summary>
        ///     Gets the send and receive message definitions associated with the method name
        /// </summary>
        /// <param name="methodName">Name of the method.</param>
        /// <param name="msgSend">The MSG send.</param>
        /// <param name="msgReceive">The MSG receive.</param>
        /// <returns>true if messages exist, else false</returns>
        bool GetSendAndReceiveMessage(string methodName, out IMessage msgSend, out IMessage msgReceive);

        /// <summary>
        ///     Parses ho given message, finds the matching method of the given class and fills the parameters
        ///     related to the message
        /// </summary>
        /// <param name="msgLayer">The MSG layer to use for send and send & receive messages</param>
        /// <param name="methodName">Name of the method.</param>
        /// <param name="currentType">Type of the current</param>
        /// <param name="methodToInvoke">The method to invoke.</param>
        /// <param name="methodParams">The method parameters.</param>
        /// <returns>
        ///     true if all requirements are fulfilled
        /// </returns>
        bool GetMethodAndParams(IMessageLayerInternals msgLayer, string methodName, Type currentType,
            out MethodInfo methodToInvoke, out object[] methodParams);

        /// <summary>
        ///     Parses ho given message, finds the matching method of the given class and fills the parameters
        ///     related to the message
        /// </summary>
        /// <param name="msgLayer">The MSG layer to use for send and send & receive messages</param>
        /// <param name="methodName">Name of the method.</param>
        /// <param name="currentType">Type of the current</param>
        /// <param name="methodToInvoke">The method to invoke.</param>
        /// <param name="methodParams">The method parameters.</param>
        /// <param name="usedMsgGroup">The currently used message group</param>
        /// <returns>
        ///     true if all requirements are fulfilled
        /// </returns>
        bool GetMethodAndParams(IMessageLayerInternals msgLayer, string methodName, Type currentType,
            out MethodInfo methodToInvoke, out object[] methodParams, out IMessageGroupInternals usedMsgGroup);

        /// <summary>
        ///     Gets the required message interfaces.
        /// </summary>
        /// <returns>List of all required message interfaces</returns>
        List<string> GetRequiredMessageInterfaces();

        #endregion
    }
}
