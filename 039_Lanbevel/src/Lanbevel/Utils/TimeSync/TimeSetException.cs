/*
 * Defines a serializable exception whose only payload is a message string passed to the base
 * exception.
 */
using System;

namespace Lanbevel.Utils.TimeSync
{
    [Serializable]
    public class TimeSetException : System.Exception
    {
        public TimeSetException(String msg)
            : base(msg)
        {
        }

        /// <summary>
        /// Used when deserializing; the base constructor restores the message and other exception
        /// state from info.
        /// </summary>
        protected TimeSetException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
