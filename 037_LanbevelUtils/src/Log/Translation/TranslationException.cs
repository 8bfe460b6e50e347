/*
 * Exception for translation failures, carrying a message and an optional inner exception. The
 * Serializable attribute and protected constructor let it be serialized like a standard Exception.
 */
using System;

namespace Lanbevel.Utils.Log.Translation
{
    [Serializable]
    public class TranslationException : Exception
    {
        public TranslationException() { }
        public TranslationException(string message) : base(message) { }
        public TranslationException(string message, Exception innerException) : base(message, innerException) { }
        protected TranslationException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
