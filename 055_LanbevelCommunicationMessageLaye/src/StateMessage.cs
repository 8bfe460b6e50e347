/*
 * Holds the settings of a state message as XML attributes: an acknowledge message, a block size
 * with an expression form, a repeat expression and a count of command-message bytes to remove. The
 * numbers default to zero and the strings to empty. Clone copies all five fields into a new
 * instance, which SendCondition uses for its deep copy.
 */
using System;
using System.Xml.Serialization;
using Lanbevel.Communication.InterfaceFilesInterface;

namespace Lanbevel.Communication.MessageLayer
{
    public class StateMessage : IStateMessage, ICloneable
    {
        private int blockSize;
        private int cmdMsgBytesToRemove;
        /// <summary>
        /// Strings start empty rather than null, so a missing XML attribute leaves them empty.
        /// </summary>
        private string ackMessage = "";
        private string blockSizeExpression = "";
        private string repeatExpression = "";

        public StateMessage()
        { }

        [XmlAttribute]
        public int CmdMsgBytesToRemove
        {
            get { return cmdMsgBytesToRemove; }
            set { cmdMsgBytesToRemove = value; }
        }

        [XmlAttribute]
        public int BlockSize
        {
            get { return blockSize; }
            set { blockSize = value; }
        }

        [XmlAttribute]
        public string AckMessage
        {
            get { return ackMessage; }
            set { ackMessage = value; }
        }

        [XmlAttribute]
        public string BlockSizeExpression
        {
            get { return blockSizeExpression; }
            set { blockSizeExpression = value; }
        }

        [XmlAttribute]
        public string RepeatExpression
        {
            get { return repeatExpression; }
            set { repeatExpression = value; }
        }

        public object Clone()
        {
            StateMessage sm = new StateMessage();
            sm.ackMessage = this.ackMessage;
            sm.blockSize = this.blockSize;
            sm.blockSizeExpression = this.blockSizeExpression;
            sm.cmdMsgBytesToRemove = this.cmdMsgBytesToRemove;
            sm.repeatExpression = this.repeatExpression;
            return sm;
        }
    }
}
