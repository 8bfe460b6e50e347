/*
 * Holds a message's fields in a mutable form that XmlSerializer can write and read back, and turns
 * them into a Message on demand. The Message property builds a new Message from MsgType,
 * Initiator, Receiver, Task, Type and Data through MessageFactory on every read. ToString,
 * ToIcxString and Clone all go through that rebuilt object. Param1, Param2, Priority and
 * DiscardIfDuplication are not passed to the factory, so Clone copies them separately. The
 * tag/info dictionary is kept out of the XML and travels instead as the InfoItems array, which
 * XmlSerializer can handle where a Dictionary cannot.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Lanbevel.Utils.Messages
{
    [Serializable]
    public class AdapterMessage : IMessageInfo, IMessage, ICloneable
    {
        /// <summary>
        /// Stays null until AddMessageInfo or an assignment creates it, so InfoItems and Clone
        /// check for null before reading it.
        /// </summary>
        private Dictionary<string, string> messageInfo;
        private MessageType msgType;
        private bool removeIfDuplication;

        /// <summary>
        /// String fields start empty rather than null, because the LongMessage that Message may
        /// build calls ToUpper on each of them and would throw on null.
        /// </summary>
        private string data = string.Empty;

        private string initator = string.Empty;

        private MessagePriority msgPrio = MessagePriority.Normal;

        private string param1 = string.Empty;

        private string param2 = string.Empty;

        private string receiver = string.Empty;

        private string task = string.Empty;

        private string type = string.Empty;

        public AdapterMessage()
        { }

        /// <summary>
        /// Copies the routing fields, content fields and MsgType from any IMessage. Priority,
        /// DiscardIfDuplication and info entries are not taken over and keep their defaults.
        /// </summary>
        public AdapterMessage(IMessage message)
        {
            Receiver = message.Receiver;
            Initiator = message.Initiator;
            Task = message.Task;
            Type = message.Type;
            Data = message.Data;
            Param1 = message.Param1;
            Param2 = message.Param2;
            MsgType = message.MsgType;
        }

        public string Data
        {
            get
            {
                return data;
            }
            set
            {
                data = value;
            }
        }

        public bool DiscardIfDuplication
        {
            get
            {
                return removeIfDuplication;
            }
            set
            {
                removeIfDuplication = value;
            }
        }

        /// <summary>
        /// The getter returns a fresh array copied from the dictionary on each read, so edits to
        /// that array never reach the message; a null dictionary is written as a nil array.
        /// </summary>
        [XmlArray(IsNullable = true)]
        public InfoItem[] InfoItems
        {
            get
            {
                if (MessageInfo == null) return null;
                var items = new List<InfoItem>();
                foreach (var tag in MessageInfo.Keys)
                {
                    var info = MessageInfo[tag];
                    items.Add(new InfoItem(tag, info));
                }
                return items.ToArray();
            }
            set
            {
                if (value == null)
                {
                    messageInfo = null;
                }
                else
                {
                    // A non-null array is merged into whatever dictionary already exists rather
                    // than replacing it. Tags repeated in the array overwrite earlier ones, so the
                    // last entry wins.
                    foreach (var infoItem in value)
                    {
                        AddMessageInfo(infoItem.Tag, infoItem.Info);
                    }
                }
            }
        }

        public string Initiator
        {
            get
            {
                return initator;
            }
            set
            {
                initator = value;
            }
        }

        [XmlIgnore]
        public IMessage Message
        {
            get
            {
                // A new object is created on each read, and MessageFactory throws
                // ArgumentException if MsgType has no case there. Param1 and Param2 of the result
                // come only from the factory's own parsing, not from this object.
                return MessageFactory.CreateMessage(MsgType, Initiator, Receiver, Task, Type, Data);
            }
        }

        [XmlIgnore]
        public Dictionary<string, string> MessageInfo
        {
            get
            {
                return messageInfo;
            }
            set
            {
                messageInfo = value;
            }
        }

        public MessageType MsgType
        {
            get
            {
                return msgType;
            }
            set
            {
                msgType = value;
            }
        }

        public string Param1
        {
            get
            {
                return param1;
            }
            set
            {
                param1 = value;
            }
        }

        public string Param2
        {
            get
            {
                return param2;
            }
            set
            {
                param2 = value;
            }
        }

        public MessagePriority Priority
        {
            get
            {
                return msgPrio;
            }
            set
            {
                msgPrio = value;
            }
        }

        public string Receiver
        {
            get
            {
                return receiver;
            }
            set
            {
                receiver = value;
            }
        }

        public string Task
        {
            get
            {
                return task;
            }
            set
            {
                task = value;
            }
        }

        public string Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        /// <summary>
        /// Creates the dictionary lazily and replaces the info of an existing tag instead of
        /// throwing as Dictionary.Add would. A null tag still throws, from the dictionary lookup.
        /// </summary>
        public void AddMessageInfo(string tag, string info)
        {
            if (messageInfo == null)
            {
                messageInfo = new Dictionary<string, string>();
            }
            if (messageInfo.ContainsKey(tag))
            {
                messageInfo[tag] = info;
            }
            else
            {
                messageInfo.Add(tag, info);
            }
        }

        /// <summary>
        /// Clones the message
        /// </summary>
        /// <returns>A deep copy of the message</returns>
        public object Clone()
        {
            // The copy goes through Message; fields that Message does not rebuild are copied
            // across afterwards.
            var message = new AdapterMessage((IMessage)Message.Clone());
            // The rebuilt message does not carry these values, so they are set again from this
            // instance; info entries go into a new dictionary owned by the clone.
            message.Param1 = Param1;
            message.Param2 = Param2;
            message.Priority = Priority;
            message.DiscardIfDuplication = DiscardIfDuplication;
            if (MessageInfo != null)
            {
                foreach (var info in MessageInfo)
                {
                    message.AddMessageInfo(info.Key, info.Value);
                }
            }
            return message;
        }

        /// <summary>
        /// Formatting follows the Message subclass chosen by MsgType, so the same fields can print
        /// differently for different types.
        /// </summary>
        public string ToIcxString()
        {
            return Message.ToIcxString();
        }

        public override string ToString()
        {
            return Message.ToString();
        }
    }
}
