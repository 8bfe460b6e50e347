using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace Lanbevel.Communication.InterfaceFilesInterface
{
    /// <summary>
    ///     This interface describes one single message
    /// </summary>
    public interface IMessage
    {
        #region Interface

        /// <summary>
        ///     Gets the method to invoke, based on the given method info array and the given message
        /// </summary>
        /// <param name="message">The message used to find the method to invoke</param>
        /// <param name="methodsInfo">All available methods</param>
        /// <returns>The MethodInfo of the message, null if not existing</returns>
        MethodInfo GetMethodToInvoke(string message, MethodInfo[] methodsInfo);

        /// <summary>
        ///     Gets the method to invoke, based on the given method info array and the given message
        /// </summary>
        /// <param name="message">The message used to find the method to invoke</param>
        /// <param name="methodsInfo">All available methods</param>
        /// <param name="checkParamCount">
        ///     if set to <c>true</c> the parameter count of the message and the current method
        ///     is compared
        /// </param>
        /// <returns>The MethodInfo of the message, null if not existing</returns>
        MethodInfo GetMethodToInvoke(string message, MethodInfo[] methodsInfo, bool checkParamCount);

        /// <summary>
        ///     Sets the parameter value and returns if the message is satisfied then
        /// </summary>
        /// <param name="msgParamValue">The MSG parameter value.</param>
        /// <returns>
        ///     true if all parameter are satisfied, else false
        /// </returns>
        [SuppressMessage("Sonar", "S2234", Justification = "Better readable this way")]
        bool SetParamValue(IMessageParamValue msgParamValue);

        /// <summary>
        ///     Get the command without parameter value(s)
        /// </summary>
        /// <returns>
        ///     the command as string including the parameter id(s)
        /// </returns>
        string GetCommand();

        #endregion

        #region Properties

        /// <summary>
        ///     Gets the receive conditions used for this message definition.
        /// </summary>
        /// <value>
        ///     The receive conditions of the message.
        /// </value>
        IReceiveConditions ConditionsReceive { get; }

        /// <summary>
        ///     Gets the send conditions used for this message definition.
        /// </summary>
        /// <value>
        ///     The send conditions of the message.
        /// </value>
        ISendCondition ConditionSend { get; }

        /// <summary>
        ///     Gets the message parameters.
        /// </summary>
        /// <value>
        ///     The message parameters.
        /// </value>
        IMessageParams MessageParameters { get; }

        /// <summary>
        ///     Gets / sets the name.
        /// </summary>
        /// <value>
        ///     The name.
        /// </value>
        string Name { get; set; }

        /// <summary>
        ///     Gets / sets the type of the message.
        /// </summary>
        /// <value>
        ///     The type.
        /// </value>
        MessageType Type { get; set; }

        /// <summary>
        ///     Gets / sets the receive message.
        /// </summary>
        /// <value>
        ///     The receive message.
        /// </value>
        string ReceiveMsg { get; set; }

        /// <summary>
        ///     Gets / sets the expression.
        /// </summary>
        /// <value>
        ///     The expression.
        /// </value>
        string Expression { get; set; }

        /// <summary>
        ///     Gets / sets the used message.
        /// </summary>
        /// <value>
        ///     The used message.
        /// </value>
        string UsedMessage { get; set; }

        /// <summary>
        ///     Gets / sets the used interface.
        /// </summary>
        /// <value>
        ///     The used interface.
        /// </value>
        string UsedInterface { get; set; }

        /// <summary>
        ///     Gets / sets the comment.
        /// </summary>
        /// <value>
        ///     The comment.
        /// </value>
        string Comment { get; set; }

        /// <summary>
        ///     Gets / sets the number of header bytes to remove.
        /// </summary>
        /// <value>
        ///     The bytes to remove.
        /// </value>
        uint HeaderBytesToRemove { get; set; }

        #endregion
    }
}
