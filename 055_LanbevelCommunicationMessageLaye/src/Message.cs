/*
 * Describes one message of an interface file and turns its Expression into a regular expression.
 * Expression holds literal text with placeholders such as {Id} or {Id:width}. The private
 * GetCommand replaces each placeholder whose Id is among the params, either with that param's
 * RealValue or with width dots. When GetCommand is given received text, it also cuts a value out
 * at the placeholder's position and stores it as that param's RealValue. GetMethodToInvoke links
 * the message to a reflected method by name and parameter count.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using log4net;
using Lanbevel.Communication.InterfaceFilesInterface;
using System.Text;

namespace Lanbevel.Communication.MessageLayer
{

    /// <summary>
    /// Message definition
    /// </summary>
    public class Message : IMessage, ICloneable
    {
        #region Properties

        private static readonly ILog Logger = log4net.LogManager.GetLogger("Communication");

        private SendCondition sendCondition;
        private ReceiveConditions recConditions;
        private MessageParams parameters;

        private string name = "";
        private string receiveMsg = "";
        private InterfaceFilesInterface.MessageType type;
        private string expression = "";
        private string usedMessage = "";
        private string usedInterface = "";
        private string comment = "";
        private uint headerBytes;

        public Message()
        {
            parameters = new MessageParams();
        }

        public MethodInfo GetMethodToInvoke(string message, MethodInfo[] methodsInfo)
        {
            return GetMethodToInvoke(message, methodsInfo, true);
        }

        /// <summary>
        /// Returns the first method named exactly message whose parameter count equals the number
        /// of params. With checkParamCount false, it returns the first method of that name
        /// regardless of count. For example, with two params and the overloads Foo(int) and
        /// Foo(int, int), the second is returned. If the name exists but no overload has that
        /// count, an error is logged and null is returned; an unknown name returns null without
        /// logging.
        /// </summary>
        public MethodInfo GetMethodToInvoke(string message, MethodInfo[] methodsInfo, bool checkParamCount)
        {
            MethodInfo retInfo = null;
            MethodInfo retInfoParamError = null;
            foreach (MethodInfo methodInfo in methodsInfo)
            {
                if (methodInfo.Name.CompareTo(message) == 0)
                {
                    ParameterInfo[] methodParams = methodInfo.GetParameters();
                    if (!checkParamCount || methodParams.Length == parameters.Count)
                    {
                        retInfo = methodInfo;
                        break;
                    }
                    // A name match with the wrong count is remembered only so that the error below
                    // can name it.
                    retInfoParamError = methodInfo;
                }
            }

            if (retInfo == null && retInfoParamError != null)
            {
                Logger.ErrorFormat("Message {0} found but number of parameters is wrong!", retInfoParamError.Name);
            }
            return retInfo;
        }

        /// <summary>
        /// Assigns the same value object to every param whose Id equals the value's Id, not just
        /// the first, and reports whether any matched. Null input returns false at once.
        /// </summary>
        public bool SetParamValue(IMessageParamValue msgParamValue)
        {
            bool found = false;
            if (msgParamValue == null)
            {
                return false;
            }
            foreach (MessageParam msgParam in parameters)
            {
                if (msgParam.Id.CompareTo(msgParamValue.Id) == 0)
                {
                    msgParam.RealValue = msgParamValue;
                    found = true;
                }
            }

            return found;
        }

        /// <summary>
        /// With no received text and no send preparation, this yields the match pattern;
        /// InterfaceDefinition.GetEventMessage builds its Regex from it.
        /// </summary>
        public string GetCommand()
        {
            return GetCommand("", false);
        }

        public string GetCommand(bool prepareRecMsgToSend)
        {
            return GetCommand("", prepareRecMsgToSend);
        }

        /// <summary>
        /// Runs GetCommand only for its side effect: each placeholder whose param has no RealValue
        /// receives one cut from message. The returned pattern is discarded.
        /// </summary>
        public void SelectMessageParams(string message)
        {
            GetCommand(message, false);
        }

        #endregion

        #region Properties
        public SendCondition SendCondition
        {
            get
            {
                return sendCondition;
            }
            set
            {
                sendCondition = value;
            }
        }

        public ReceiveConditions ReceiveConditions
        {
            get
            {
                return recConditions;
            }
            set
            {
                recConditions = value;
            }
        }

        public MessageParams MessageParams
        {
            get
            {
                return parameters;
            }
            set
            {
                parameters = value;
            }
        }

        [XmlIgnore]
        public ISendCondition ConditionSend
		{
			get
			{
				return sendCondition;
			}
		}

		[XmlIgnore]
        public IReceiveConditions ConditionsReceive
		{
			get
			{
				return recConditions;
			}
		}

		[XmlIgnore]
        public IMessageParams MessageParameters
		{
			get
			{
				return parameters;
			}
		}

        [XmlAttribute]
        public String Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        [XmlAttribute]
        public InterfaceFilesInterface.MessageType Type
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

        [XmlAttribute]
        public String ReceiveMsg
        {
            get
            {
                return receiveMsg;
            }
            set
            {
                receiveMsg = value;
            }
        }

        [XmlAttribute]
        public String Expression
        {
            get
            {
                return expression;
            }
            set
            {
                expression = value;
            }
        }

        [XmlAttribute]
        public String UsedMessage
        {
            get
            {
                return usedMessage;
            }
            set
            {
                usedMessage = value;
            }
        }

        [XmlAttribute]
        public String UsedInterface
        {
            get { return usedInterface; }
            set { usedInterface = value; }
        }

        [XmlAttribute]
        public String Comment
        {
            get
            {
                return comment;
            }
            set
            {
                comment = value;
            }
        }

        [XmlAttribute]
        public uint HeaderBytesToRemove
        {
            get
            {
                return headerBytes;
            }
            set
            {
                headerBytes = value;
            }
        }
        #endregion

		#region System.ICloneable Members

        /// <summary>
        /// Conditions and params are copied through their own Clone methods, so the copy's params
        /// get their own RealValue objects. Strings are immutable and shared.
        /// </summary>
        public Object Clone()
        {
            Message retMessage = new Message();

            if (sendCondition != null)
            {
                retMessage.sendCondition = (SendCondition)sendCondition.Clone();
            }
            if (recConditions != null)
            {
                retMessage.recConditions = (ReceiveConditions)recConditions.Clone();
            }
            if (parameters != null)
            {
                retMessage.parameters = (MessageParams)parameters.Clone();
            }

            retMessage.comment = comment;
            retMessage.expression = expression;
            retMessage.headerBytes = headerBytes;
            retMessage.name = name;
            retMessage.receiveMsg = receiveMsg;
            retMessage.type = type;
            retMessage.usedInterface = usedInterface;
            retMessage.usedMessage = usedMessage;

            return retMessage;
        }

        #endregion

        private string GetCommand(string message, bool prepareRecMsgToSend)
        {
            string retString = Expression;

            if (Type != InterfaceFilesInterface.MessageType.RawMessage)
            {
                // Non-raw messages are anchored with \A, so a match must start at the beginning of
                // the text, while raw messages may match anywhere. These two added characters are
                // why the offset below subtracts 2.
                retString = @"\A" + retString;
            }

            // objRegex yields each placeholder Id: the text after a { up to the first : or }.
            // objRegex2 yields the whole content of the first remaining brace pair. objRegex3
            // yields the first run of digits in that content, which becomes the width.
            Regex objRegex = new Regex(@"(?<=\{).*?(?=[:\}])");
            Regex objRegex2 = new Regex(@"(?<=\{).*?(?=[\}])");
            Regex objRegex3 = new Regex(@"\d+");

            // Spaces in Expression only help readability; they are removed before the pattern is
            // built, so they are not matched.
            retString = retString.Replace(" ", "");
            // A Match refers to its original input, so NextMatch keeps walking the string as it
            // was before the loop. Replacements made to retString inside the loop do not change
            // which Ids are visited.
            for (Match objMatch = objRegex.Match(retString); objMatch.Success; objMatch = objMatch.NextMatch())
            {
                IMessageParam messageParam = parameters.GetMessageParam(objMatch.Groups[0].Value);
                if (messageParam != null)
                {
                    if (messageParam.RealValue != null)
                    {
                        // Both the {Id} and {Id:...} forms are replaced by the value's text, which
                        // is inserted into the pattern without escaping.
                        retString = Regex.Replace(retString, "{" + objMatch.Groups[0].Value + "\\}|{" + objMatch.Groups[0].Value + ":.*?\\}", messageParam.RealValue.Value);
                    }
                    else
                    {
                        Match matchParam = objRegex2.Match(retString);
                        Match matchParam2 = objRegex3.Match(matchParam.Value);

                        StringBuilder builder = new StringBuilder();
                        int numberCounter = 0;
                        if (matchParam2.Groups.Count > 0 && matchParam2.Groups[0].Value.Length > 0)
                        {
                            // Example: in \AAB{Volt:3}CD the content is Volt:3, so the width is 3
                            // and the placeholder becomes three dots, each matching any one
                            // character. With no digits the width is 0 and the placeholder is
                            // removed.
                            numberCounter = Convert.ToInt32(matchParam2.Groups[0].Value);
                        }

                        while (numberCounter > 0)
                        {
                            builder.Append('.');
                            numberCounter--;
                        }

                        if (message.Length > 0)
                        {
                            // Takes width characters at the placeholder position in the pattern,
                            // minus one for the opening brace; this only lines up when the text
                            // before the placeholder in the pattern is as long as in the message.
                            // The two characters of the \A prefix are also subtracted.
                            string valstr = message.Substring(matchParam.Groups[0].Index - 1 - (Type != InterfaceFilesInterface.MessageType.RawMessage ? 2 : 0), builder.Length);
                            // Traced for \AAB{Volt:3}CD and the message AB123CD: the content
                            // starts at index 5, 5-1-2 = 2, and Substring(2, 3) gives 123, which
                            // the factory turns into the param's value. A message too short for
                            // that span makes Substring throw ArgumentOutOfRangeException.
                            messageParam.RealValue = MessageParamValueFactory.CreateParamValue(messageParam.Type, objMatch.Groups[0].Value, valstr);
                        }

                        // The placeholder becomes dots whether or not a message was given, so
                        // later lookups work on the shortened pattern.
                        retString = Regex.Replace(retString, "{" + objMatch.Groups[0].Value + ".*?\\}", builder.ToString());
                    }
                }
            }

            // Turns the pattern into text to send. .* is dropped before single dots become 0;
            // otherwise .* would turn into 0*. Brackets are removed as well, so AB...CD becomes
            // AB000CD. The \A prefix of non-raw messages is left in place.
            if (prepareRecMsgToSend)
            {
                StringBuilder builder = new StringBuilder(retString);
                builder.Replace(".*", "");
                builder.Replace(".", "0");
                builder.Replace("(", "");
                builder.Replace(")", "");

                retString = builder.ToString();
            }

            return retString;
        }
    }
}
