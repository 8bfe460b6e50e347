using System;

namespace Lanbevel.Communication.InterfaceFilesInterface
{
    /// <summary>
    ///     Interface for a state message
    /// </summary>
    /// <seealso cref="System.ICloneable" />
    public interface IStateMessage : ICloneable
    {
        /// <summary>
        ///     Gets or sets the receive message command part to remove to get the real answer.
        /// </summary>
        /// <value>
        ///     The bytes to remove.
        /// </value>
        int CmdMsgBytesToRemove { get; set; }

        /// <summary>
        ///     Gets or sets the size of the block send of incoming data.
        /// </summary>
        /// <value>
        ///     The size of the block send.
        /// </value>
        int BlockSize { get; set; }

        /// <summary>
        ///     Gets or sets the ACK answer message.
        /// </summary>
        /// <value>
        ///     The ACK answer.
        /// </value>
        string AckMessage { get; set; }

        /// <summary>
        ///     Gets or sets the block size expression to grep the value of the left / right side.
        /// </summary>
        /// <value>
        ///     The block size expression for grep.
        /// </value>
        string BlockSizeExpression { get; set; }

        /// <summary>
        ///     Gets or sets the value of the repeat e.g. if the state data contain information
        ///     if the block need to be send again.
        /// </summary>
        /// <value>
        ///     The repeat expression for grep.
        /// </value>
        string RepeatExpression { get; set; }
    }
}
