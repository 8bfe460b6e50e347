/*
 * A serializable exception type for authorization failures, with the standard message,
 * inner-exception and serialization constructors, each forwarding to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Lanbevel.Utils.Authorization
{
    [Serializable]
    public class AuthorizationException : Exception
    {
        public AuthorizationException()
        {
        }

        public AuthorizationException(string message)
            : base(message)
        {
        }

        public AuthorizationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected AuthorizationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
