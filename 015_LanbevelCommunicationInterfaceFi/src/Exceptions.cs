using System;

namespace Lanbevel.Communication.InterfaceFilesInterface
{
    /// <summary>
    ///     This is the exception, that will be thrown, when the communication protocol cannot be read
    /// </summary>
    /// <seealso cref="System.Exception" />
    public class ProtocolLayerException : Exception
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ProtocolLayerException" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public ProtocolLayerException(string message)
            : base(message)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ProtocolLayerException" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public ProtocolLayerException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    ///     This is the exception, that will be thrown, when the communication interface cannot be read
    /// </summary>
    /// <seealso cref="System.Exception" />
    public class MessageInterfaceFileException : Exception
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="MessageInterfaceFileException" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public MessageInterfaceFileException(string message)
            : base(message)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="MessageInterfaceFileException" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public MessageInterfaceFileException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
