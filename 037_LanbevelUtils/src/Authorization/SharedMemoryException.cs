/*
 * An exception thrown by SharedMemoryLogonData when creating the shared memory mapping or a view
 * of it fails; every constructor forwards to Exception, including the serialization one.
 */
using System;
using System.Runtime.Serialization;

namespace Lanbevel.Utils.Authorization
{
    [Serializable]
    public class SharedMemoryException : Exception
    {

        // ###  Constructors  ###
        public SharedMemoryException()
        {
        }
        public SharedMemoryException(string message) : base(message)
        {
        }
        public SharedMemoryException(string message, Exception inner) : base(message, inner)
        {
        }

        // This constructor is needed for serialization.
        protected SharedMemoryException(SerializationInfo info, StreamingContext context) 
            : base(info, context)
        {
        }

    }
}
