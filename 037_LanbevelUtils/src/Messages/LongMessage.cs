using System.Runtime.Serialization;

namespace Lanbevel.Utils.Messages
{
    [DataContract]
    public class LongMessage : Message
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="task">one byte action control (a code for the receiver)</param>
        /// <param name="type">two byte class for data</param>
        /// <param name="data">up to 238 byte data string</param>
        public LongMessage(string task, string type, string data)
            : this("00", "00", task, type, data)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="receiver">one byte action receiver</param>
        /// <param name="initator">one byte action initator</param>
        /// <param name="task">one byte action control (a code for the receiver)</param>
        /// <param name="type">two byte class for data</param>
        /// <param name="data">up to 238 byte data string</param>
        public LongMessage(string receiver, string initator, string task, string type, string data)
        {
            MsgType = MessageType.Long;
            // All fields are stored in upper case, so "ab" and "AB" give equal messages; a null
            // argument throws here.
            Receiver = receiver.ToUpper();
            Initiator = initator.ToUpper();
            Task = task.ToUpper();
            Type = type.ToUpper();
            Data = data.ToUpper();
        }

        /// <summary>
        /// The text is laid out as receiver, task, initiator, type, then data, while the
        /// constructor takes receiver, initiator, task, type. For "0102030405" this gives receiver
        /// 01, initiator 03, task 02, type 04, data 05.
        /// </summary>
        internal LongMessage(string message) :
            this(message.Substring(0, 2), message.Substring(4, 2), message.Substring(2, 2), message.Substring(6, 2), message.Substring(8))
        {
        }


        /// <summary>
        /// Clones the message
        /// </summary>
        /// <returns>A deep copy of the message</returns>
        public override object Clone()
        {
            return new LongMessage(Receiver, Initiator, Task, Type, Data);
        }

        public override string ToString()
        {
            // Fields are written in text order (receiver, task, initiator, type), so removing the
            // spaces rebuilds the original text.
            return string.Format("{0} {1} {2} {3} {4}", Receiver, Task, Initiator, Type, Data);
        }
    }
}
