/*
 * Holds the send settings read from XML: a retry count, a timeout, an end message name and an
 * optional StateMessage element. StateMessage is the serialized form. StateMsg exposes the same
 * object through the interface for callers and is hidden from the serializer. Clone copies the
 * settings and deep-copies the state message, leaving it null when there is none.
 */
using System;
using System.Xml.Serialization;
using Lanbevel.Communication.InterfaceFilesInterface;

namespace Lanbevel.Communication.MessageLayer
{
    public class SendCondition : ISendCondition, ICloneable
    {
        private int retries;
        private int timeout;
        private string endMessage;
        private StateMessage stateMessage;

        public SendCondition()
        {

        }

        [XmlAttribute]
        public int Retries
        {
            get { return retries; }
            set { retries = value; }
        }
        [XmlAttribute]
        public int Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }

        [XmlAttribute]
        public string EndMessage
        {
            get { return endMessage; }
            set { endMessage = value; }
        }

        public StateMessage StateMessage
        {
            get { return stateMessage; }
            set { stateMessage = value; }
        }

        [XmlIgnore]
        public IStateMessage StateMsg
        {
            get { return stateMessage; }
            set
            {
                // Exact type check: only a StateMessage itself is stored, while a subclass or
                // another IStateMessage implementation is ignored and the old value is kept.
                if (value.GetType() == typeof(StateMessage))
                    stateMessage = (StateMessage)value;
            }
        }

        public object Clone()
        {
            SendCondition sc = new SendCondition();
            sc.endMessage = endMessage;
            sc.retries = retries;
            sc.timeout = timeout;
            if (stateMessage != null)
            {
                sc.stateMessage = (StateMessage)stateMessage.Clone();
            }
            return sc;
        }
    }
}
