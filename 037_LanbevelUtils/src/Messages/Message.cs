/*
 * Abstract base for the parsed message kinds, holding receiver, initiator, task, type, data, two
 * parameters, kind, priority and a duplicate flag. Subclasses fill the fields through protected
 * setters in their constructors and supply Clone and ToString. ToIcxString and Equals build on
 * ToString, so a subclass's text layout decides both its compact form and its equality.
 * Data-contract attributes let each listed subclass serialise through a Message-typed member.
 */
using System;
using System.Runtime.Serialization;

using Lanbevel.Utils.ExtensionMethods;

namespace Lanbevel.Utils.Messages
{
    /// <summary>
    /// DataContractSerializer only accepts subclasses listed in KnownType where Message is
    /// declared, so a new subclass must be added here or serialising it fails.
    /// </summary>
    [DataContract(Namespace = "http://www.lanbevel.com/Lanbevel/Communication/2010/03")]
    [KnownType(typeof(EmptyMessage))]
    [KnownType(typeof(LongMessage))]
    [KnownType(typeof(MalformedIcxMessage))]
    [KnownType(typeof(ShortMessage))]
    [KnownType(typeof(ShortIcxMessage))]
    [KnownType(typeof(TextMessage))]
    public abstract class Message : IMessage, ICloneable, IEquatable<Message>
    {
        private MessageType msgType;

        protected Message()
        {
        }

        /// <summary>
        /// Setters are protected, so after construction only Priority and DiscardIfDuplication can
        /// be changed from outside.
        /// </summary>
        [DataMember]
        public string Receiver
        {
            get
            {
                return receiver;
            }
            protected set
            {
                receiver = value;
            }
        }

        [DataMember]
        public string Initiator
        {
            get
            {
                return initator;
            }
            protected set
            {
                initator = value;
            }
        }

        [DataMember]
        public string Task
        {
            get
            {
                return task;
            }
            protected set
            {
                task = value;
            }
        }

        [DataMember]
        public string Type
        {
            get
            {
                return type;
            }
            protected set
            {
                type = value;
            }
        }

        [DataMember]
        public string Data
        {
            get
            {
                return data;
            }
            protected set
            {
                data = value;
            }
        }

        [DataMember]
        public string Param1
        {
            get
            {
                return param1;
            }
            protected set
            {
                param1 = value;
            }
        }

        [DataMember]
        public string Param2
        {
            get
            {
                return param2;
            }
            protected set
            {
                param2 = value;
            }
        }

        [DataMember]
        public MessageType MsgType
        {
            get
            {
                return msgType;
            }
            protected set
            {
                msgType = value;
            }
        }

        [DataMember]
        public MessagePriority Priority
        {
            get
            {
                return priority;
            }
            set
            {
                priority = value;
            }
        }

        [DataMember]
        public bool DiscardIfDuplication
        {
            get;
            set;
        }

        public abstract object Clone();

        /// <summary>
        /// Strips every space from the subclass's text: a LongMessage printing "0A 1B 0C 2D XYZ"
        /// yields "0A1B0C2DXYZ".
        /// </summary>
        public virtual string ToIcxString()
        {
            return ToString().Replace(" ", string.Empty);
        }

        /// <summary>
        /// Compares only the compact strings, so messages of different classes, or with different
        /// Param1, Param2 or Priority, are equal if their text matches.
        /// </summary>
        public bool Equals(Message other)
        {
            return ToIcxString().Equals(other.ToIcxString());
        }

        /// <summary>
        /// Fields start empty and priority Normal, so a subclass that sets nothing still returns
        /// non-null strings.
        /// </summary>
        private string receiver = string.Empty;

        private string initator = string.Empty;

        private string task = string.Empty;

        private string type = string.Empty;

        private string data = string.Empty;

        private string param1 = string.Empty;

        private string param2 = string.Empty;

        private MessagePriority priority = MessagePriority.Normal;
    }
}
