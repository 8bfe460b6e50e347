using System.Runtime.Serialization;

namespace Lanbevel.Utils.Messages
{
    /// <summary>
    /// Short message whose characters are all hexadecimal; it is picked before the generic short
    /// form when both patterns match.
    /// </summary>
    [DataContract]
    public class ShortIcxMessage : ShortMessage
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="task">one byte task</param>
        /// <param name="type">two byte type</param>
        /// <param name="param1">two byte param1</param>
        /// <param name="param2">eight byte param2</param>
        public ShortIcxMessage(string task, string type, string param1, string param2)
            : this("00", "00", task, type, param1, param2)
        {
        }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="receiver">one byte receiver</param>
        /// <param name="initator">one byte initator</param>
        /// <param name="task">one byte task</param>
        /// <param name="type">two byte type</param>
        /// <param name="param1">two byte param1</param>
        /// <param name="param2">eight byte param2</param>
        public ShortIcxMessage(string receiver, string initator, string task, string type, string param1, string param2)
            : base(receiver, initator, task, type, param1, param2)
        {
            this.MsgType = MessageType.ShortIcx;
        }

        /// <summary>
        /// Used by the factory after the string has passed the short ICX pattern; splitting is done
        /// by the base constructor.
        /// </summary>
        internal ShortIcxMessage(string message)
            : base(message)
        {
            this.MsgType = MessageType.ShortIcx;
        }


        /// <summary>
        /// Clones the message
        /// </summary>
        /// <returns>A deep copy of the message</returns>
        public override object Clone()
        {
            return new ShortIcxMessage(this.Receiver, this.Initiator, this.Task, this.Type, this.Param1, this.Param2);
        }
    }
}
