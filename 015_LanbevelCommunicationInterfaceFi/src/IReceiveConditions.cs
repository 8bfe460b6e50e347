using System;
using Lanbevel.Communication.InterfaceFilesInterface;

namespace Lanbevel.Communication.InterfaceFilesInterface
{
    /// <summary>
    ///     The DataReceived event, that will be fired, when a condition is matched
    /// </summary>
    /// <param name="data">The receive object</param>
    public delegate void DataReceivedEventHandler(Lanbevel.Communication.MessageLayer.IDataReceived data);

    /// <summary>
    ///     Interface of one receive condition
    /// </summary>
    /// <seealso cref="System.ICloneable" />
    public interface IReceiveCondition : ICloneable
    {
        /// <summary>
        ///     The event, which will be fired when data are received for this condition
        /// </summary>
        event DataReceivedEventHandler OnDataReceived;

        /// <summary>
        ///     Gets or sets the id of the condition.
        /// </summary>
        /// <value>
        ///     The id of the condition.
        /// </value>
        int Id { get; set; }

        /// <summary>
        ///     Gets or sets the type of the condition.
        /// </summary>
        /// <value>
        ///     The type of the condition.
        /// </value>
        ReceiveConditionType Type { get; set; }

        /// <summary>
        ///     Gets or sets the number of required messages.
        /// </summary>
        /// <value>
        ///     The number of required messages.
        /// </value>
        int NumberRequiredMessages { get; set; }

        /// <summary>
        ///     Gets or sets the expression.
        /// </summary>
        /// <value>
        ///     The expression.
        /// </value>
        string Expression { get; set; }

        /// <summary>
        ///     Gets or sets the receive timeout.
        /// </summary>
        /// <value>
        ///     The receive timeout.
        /// </value>
        int ReceiveTimeout { get; set; }

        /// <summary>
        ///     Gets the state message (used , if state message requires to send a confirmation)
        /// </summary>
        /// <value>
        ///     The state MSG.
        /// </value>
        IStateMessage StateMsg { get; }

        /// <summary>
        ///     Gets or sets the retries.
        /// </summary>
        /// <value>
        ///     The retries.
        /// </value>
        int Retries { get; set; }

        /// <summary>
        ///     Gets the selection condition.
        /// </summary>
        /// <value>
        ///     The selection condition.
        /// </value>
        ISelectionDefinition SelectionDef { get; }

        /// <summary>
        ///     Gets or sets the if the expression ends the message.
        /// </summary>
        /// <value>
        ///     <c>true</c> if end of message, otherwise, <c>false</c>.
        /// </value>
        bool ExpressionEndsMessages { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether [change message order].
        /// </summary>
        /// <value>
        ///     <c>true</c> if [change message order]; otherwise, <c>false</c>.
        /// </value>
        bool ChangeMessageOrder { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether [add empty byte at begin].
        /// </summary>
        /// <value>
        ///     <c>true</c> if [add empty byte at begin]; otherwise, <c>false</c>.
        /// </value>
        bool AddEmptyByteAtBegin { get; set; }

        /// <summary>
        ///     Gets or sets the name of the receive condition assembly.
        /// </summary>
        /// <value>
        ///     The name of the receive condition assembly.
        /// </value>
        string ReceiveConditionAssembly { get; set; }

        /// <summary>
        ///     Gets or sets the name of the receive condition class.
        /// </summary>
        /// <value>
        ///     The name of the receive condition class.
        /// </value>
        string ReceiveConditionClass { get; set; }

        /// <summary>
        ///     Gets or sets the name of the receive condition function.
        /// </summary>
        /// <value>
        ///     The name of the receive condition function.
        /// </value>
        string ReceiveConditionFunction { get; set; }

        /// <summary>
        ///     Fires the data received event.
        /// </summary>
        /// <param name="data">The data.</param>
        void FireDataReceivedEvent(Lanbevel.Communication.MessageLayer.IDataReceived data);

        /// <summary>
        ///     Externals the condition finished check.
        /// </summary>
        /// <returns></returns>
        bool ExternalConditionFinishedCheck();

        /// <summary>
        ///     Determines whether the condition is finished using an externa; check.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        bool IsFinishedUsingExternalCheck(Lanbevel.Communication.MessageLayer.IDataReceived data);

        /// <summary>
        ///     Doeses the expression check.
        /// </summary>
        /// <returns></returns>
        bool DoesExpressionCheck();
    }

    /// <summary>
    ///     All receive conditions of one message
    /// </summary>
    public interface IReceiveConditions : ICloneable
    {
        /// <summary>
        ///     Gets the count of receive conditions.
        /// </summary>
        /// <value>
        ///     The count.
        /// </value>
        int Count { get; }

        /// <summary>
        ///     Gets the at the given index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>
        ///     the receive condition, NULL if index is out of range
        /// </returns>
        IReceiveCondition GetAt(int index);

        /// <summary>
        ///     Adds the specified item to the list
        /// </summary>
        /// <param name="item">The receive condition to add.</param>
        void Add(IReceiveCondition item);

        /// <summary>
        ///     Conditions the get, true if the collection contains only conditions with no expression given
        /// </summary>
        /// <returns></returns>
        bool ContainsOfNoneExpressionConditionsOnly();

        /// <summary>
        ///     Gets the condition of the given type.
        /// </summary>
        /// <param name="receiveConditionId">The id of the condition.</param>
        /// <returns>The requested condition, NULL if not existing</returns>
        IReceiveCondition GetCondition(int receiveConditionId);

        /// <summary>
        ///     Gets the type of the condition.
        /// </summary>
        /// <param name="type">The of the condition.</param>
        /// <returns>
        ///     The requested condition, NULL if not existing
        /// </returns>
        IReceiveCondition GetCondition(ReceiveConditionType type);

        /// <summary>
        ///     Gets a condition, which is not of type AdditionalToReceivedMessage or ReceiveTimeout
        /// </summary>
        /// <returns>
        ///     A condition, which is not of type RequiredNumberOfMessages, AdditionalToReceivedMessage or ReceiveTimeout.
        /// </returns>
        IReceiveCondition GetDefaultCondition();
    }

    /// <summary>
    ///     The receive condition type
    /// </summary>
    public enum ReceiveConditionType
    {
        /// <summary>
        ///     The whole answer / message is one packet
        /// </summary>
        PartOfMessage = 0,

        /// <summary>
        ///     Message may have 1 to N answers
        /// </summary>
        AdditionToReceiveMessage = 1,

        /// <summary>
        ///     Message may have N packets to wait for before execution
        /// </summary>
        RequiredMessages = 2,

        /// <summary>
        ///     Message may have N packets to wait for before execution and has an external check for required messages
        /// </summary>
        ExternalCheck = 3,

        /// <summary>
        ///     Message will end after an given timeout
        /// </summary>
        TimeoutEndsMessage = 4,

        /// <summary>
        ///     Timeout to wait for any data
        /// </summary>
        ReceiveTimeout = 5,

        /// <summary>
        ///     Condition contains a TimeoutEndsMessage condition and is part of a receive block with ReceiveConditionId
        /// </summary>
        Retries = 6,

        // The names the receive conditions of the interface files and ProtocolMessage use.
        Default = 7,
        MessageBased = 8,
        ExpressionBased = 9,
        EndOfRegEx = 10,
        EndOfCount = 11,
        ExternalCondition = 12,
        ResponseTimeoutBased = 13,
        AckMessageBased = 14,
        TimeoutEndsMessages = 15,
        DefaultTimeout = 16,
        DefaultManualRetry = 17
    }
}
