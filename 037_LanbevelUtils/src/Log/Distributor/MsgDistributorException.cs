/*
 * Declares a serializable exception that adds no state; each constructor passes its arguments
 * unchanged to System.Exception.
 */
using System;

namespace Lanbevel.Utils.Log.Distributor
{
    [Serializable()]
    public class MsgDistributorException : System.Exception
    {
        public MsgDistributorException() : base() { }
        public MsgDistributorException(string message) : base(message) { }
        public MsgDistributorException(string message, System.Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Serialization rebuilds the exception from stored data through this constructor, together
        /// with the Serializable attribute.
        /// </summary>
        protected MsgDistributorException(System.Runtime.Serialization.SerializationInfo info,
           System.Runtime.Serialization.StreamingContext context) :
           base(info, context)
        { }
    }
}
