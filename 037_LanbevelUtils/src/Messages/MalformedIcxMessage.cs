using System.Runtime.Serialization;

namespace Lanbevel.Utils.Messages
{
    /// <summary>
    /// Holds a string that looked like a long ICX message but had an odd length, so it could not be
    /// split into byte pairs.
    /// </summary>
    [DataContract]
    public class MalformedIcxMessage : TextMessage
    {
        public MalformedIcxMessage(string message)
            : base(message)
        {
            this.MsgType = MessageType.MalformedIcx;
        }


        /// <summary>
        /// Clones the message
        /// </summary>
        /// <returns>A deep copy of the message</returns>
        public override object Clone()
        {
            return new MalformedIcxMessage(this.Data);
        }
    }
}
