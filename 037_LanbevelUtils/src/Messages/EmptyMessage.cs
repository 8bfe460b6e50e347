using System.Runtime.Serialization;

namespace Lanbevel.Utils.Messages
{
    /// <summary>
    /// Represents a null or empty input; the argument is ignored and every field keeps its empty
    /// default.
    /// </summary>
    [DataContract]
    public class EmptyMessage : Message
    {
        internal EmptyMessage(string message)
        {
            MsgType = MessageType.Empty;
        }

        /// <summary>
        /// Returns an empty string, so ToIcxString is empty as well.
        /// </summary>
        public override string ToString()
        {
            return string.Empty;
        }


        /// <summary>
        /// Clones the message
        /// </summary>
        /// <returns>A deep copy of the message</returns>
        public override object Clone()
        {
            return new EmptyMessage(string.Empty);
        }
    }
}
