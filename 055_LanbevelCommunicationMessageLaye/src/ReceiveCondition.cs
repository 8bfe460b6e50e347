/*
 * Describes one receive condition read from XML attributes: either message-count based or
 * expression based, with a timeout, retries, further options, an optional state message and a
 * selection definition. A finished check can also be handed to an external method named by
 * assembly, class and function. IsFinishedUsingExternalCheck loads that assembly, creates the
 * class and calls the method with the received data. Handlers on OnDataReceived are called through
 * FireDataReceivedEvent, and Clone copies the settings.
 */
using System;
using System.Xml.Serialization;
using System.Reflection;
using System.IO;
using log4net;
using Lanbevel.Communication.InterfaceFilesInterface;

namespace Lanbevel.Communication.MessageLayer
{
	public class ReceiveCondition : IReceiveCondition, ICloneable
	{
		private static readonly ILog Logger = log4net.LogManager.GetLogger("Communication");

		#region Properties
        private int id;
        private ReceiveConditionType type;
        private int numberRequiredMessages;
        private string expression = "";
		private int receiveTimeout;
		/// <summary>
		/// Defaults are three retries and expressionEndsMessages true; no constructor changes
		/// either one.
		/// </summary>
		private int retries = 3;
		private bool expressionEndsMessages = true;
		private bool changeMessageOrder;
		private bool addEmptyByteAtBegin;
        private string receiveConditionAssembly = "";
        private string receiveConditionClass = "";
        private string receiveConditionFunction = "";

        private StateMessage stateMessage;
        private SelectionDefinition selectionDefinition;

		public event DataReceivedEventHandler OnDataReceived;
		#endregion

		/// <summary>
		/// The default is message based, with one required message, no expression and timeout 0.
		/// Every constructor goes through Precreate, so message-based conditions get an empty
		/// expression and expression-based ones require 0 messages.
		/// </summary>
		public ReceiveCondition()
        {
            Precreate(ReceiveConditionType.MessageBased, 1, "", 0);
        }

        public ReceiveCondition(int numberRequiredMessages)
        {
            Precreate(ReceiveConditionType.MessageBased, numberRequiredMessages, "", 0);
        }

        public ReceiveCondition(int numberRequiredMessages, int receiveTimeout)
        {
            Precreate(ReceiveConditionType.MessageBased, numberRequiredMessages, "", receiveTimeout);
        }

        public ReceiveCondition(string expression)
        {
            Precreate(ReceiveConditionType.ExpressionBased, 0, expression, 0);
        }

        public ReceiveCondition(string expression, int receiveTimeout)
        {
            Precreate(ReceiveConditionType.ExpressionBased, 0, expression, receiveTimeout);
        }

        void Precreate(ReceiveConditionType type, int numberRequiredMessages, string expression, int receiveTimeout)
        {
            this.type = type;
            NumberRequiredMessages = numberRequiredMessages;
            Expression = expression;
            ReceiveTimeout = receiveTimeout;
        }

		[XmlAttribute]
		public int Id
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

        [XmlAttribute]
        public ReceiveConditionType Type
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
		public int ReceiveTimeout
		{
			get
			{
				return receiveTimeout;
			}
			set
			{
                receiveTimeout = value;
			}
		}

        [XmlAttribute]
		public int Retries
		{
			get
			{
				return retries;
			}
			set
			{
				retries = value;
			}
		}

        [XmlAttribute]
        public int NumberRequiredMessages
        {
            get
            {
                return numberRequiredMessages;
            }
            set
            {
                numberRequiredMessages = value;
            } 
        }

        [XmlAttribute]
        public Boolean ExpressionEndsMessages
        {
            get
            {
                return expressionEndsMessages;
            }
            set
            {
                expressionEndsMessages = value;
            }
        }

        [XmlAttribute]
        public Boolean ChangeMessageOrder
        {
            get
            {
                return changeMessageOrder;
            }
            set
            {
                changeMessageOrder = value;
            }
        }

        [XmlAttribute]
        public Boolean AddEmptyByteAtBegin
        {
            get
            {
                return addEmptyByteAtBegin;
            }
            set
            {
                addEmptyByteAtBegin = value;
            }
        }

		/// <summary>
		/// StateMsg and SelectionDef expose the same objects as StateMessage and
		/// SelectionDefinition through interfaces; XmlIgnore leaves serialization to the
		/// concrete-typed properties.
		/// </summary>
		[XmlIgnore]
        public IStateMessage StateMsg
		{
			get
			{
				return stateMessage;
			}
		}

        public StateMessage StateMessage
        {
            get
            {
                return stateMessage;
            }
            set
            {
                stateMessage = value;
            }
        }

        [XmlIgnore]
        public ISelectionDefinition SelectionDef
        {
            get
            {
                return selectionDefinition;
            }
        }

        public SelectionDefinition SelectionDefinition
        {
            get
            {
                return selectionDefinition;
            }
            set
            {
                selectionDefinition = value;
            }
        }

        [XmlAttribute]
        public string ReceiveConditionAssembly
        {
            get
            {
                return receiveConditionAssembly;
            }
            set
            {
                receiveConditionAssembly = value;
            }
        }

        [XmlAttribute]
        public string ReceiveConditionClass
        {
            get
            {
                return receiveConditionClass;
            }
            set
            {
                receiveConditionClass = value;
            }
        }

        [XmlAttribute]
        public string ReceiveConditionFunction
        {
            get
            {
                return receiveConditionFunction;
            }
            set
            {
                receiveConditionFunction = value;
            }
        }

		/// <summary>
		/// Handlers run synchronously on the caller's thread in the order they were added; with
		/// none registered nothing happens.
		/// </summary>
		public void FireDataReceivedEvent(IDataReceived data)
		{
			if (OnDataReceived != null)
			{
				OnDataReceived(data);
			}
		}

		/// <summary>
		/// True only when the assembly, class and function names are all non-empty; otherwise
		/// IsFinishedUsingExternalCheck returns false without loading anything.
		/// </summary>
		public bool ExternalConditionFinishedCheck()
		{
			if (ReceiveConditionAssembly.Length == 0 ||
				ReceiveConditionClass.Length == 0 ||
				ReceiveConditionFunction.Length == 0)
			{
				return false;
			}
			return true;
		}

        /// <summary>
        /// Returns false when no external check is configured or when anything fails; otherwise it
        /// returns the bool that the external method gives back.
        /// </summary>
        public Boolean IsFinishedUsingExternalCheck(IDataReceived data)
        {
            Boolean ret = false;

            if (ExternalConditionFinishedCheck() == false)
            {
                return false;
            }

			try
			{
                string rcAssembly = null;

                // check if path is rooted.
                if (Path.IsPathRooted(ReceiveConditionAssembly))
                {
                    rcAssembly = ReceiveConditionAssembly;
                }
                else
                {
                    // A relative name is resolved against the folder of the assembly that defines
                    // this object's type, so Checks.dll, for example, is looked up next to that
                    // assembly rather than in the working directory.
                    rcAssembly = Path.Combine(Path.GetDirectoryName(this.GetType().Assembly.Location), ReceiveConditionAssembly);
                }
                Assembly receiveConditionAssembly = Assembly.LoadFrom(rcAssembly);
                string rcClass = ReceiveConditionClass;
                // A class name without a dot is taken to be in this type's namespace, so for a
                // plain ReceiveCondition the name Check becomes
                // Lanbevel.Communication.MessageLayer.Check.
                if (!rcClass.Contains("."))
                {
                    rcClass = this.GetType().Namespace + "." + rcClass;
                }
                // CreateInstance uses a public parameterless constructor and returns null for an
                // unknown class. The NullReferenceException that follows ends up in the catch
                // below and yields false, as do a missing method and a non-bool return value.
                object receiveConditionInstance = receiveConditionAssembly.CreateInstance(rcClass);
                // The method is looked up by name among public members and is called with the
                // IDataReceived as its single argument.
                ret = (bool)receiveConditionInstance.GetType().GetMethod(ReceiveConditionFunction).Invoke(
                    receiveConditionInstance,
                    new object[] { data });

                receiveConditionInstance = null;
			}
			catch (Exception e)
			{
                // Every exception is logged and swallowed, so a failing external check reads as
                // not finished.
                Logger.Error("Receive condition external IsFinihed check error.", e);
			}

			return ret;
		}

        /// <summary>
        /// False for ResponseTimeoutBased and AckMessageBased conditions and true for every other
        /// type; ReceiveConditions uses this to see whether any condition checks an expression.
        /// </summary>
        public Boolean DoesExpressionCheck()
        {
            ReceiveConditionType type = this.Type;
            if (type == ReceiveConditionType.ResponseTimeoutBased || type == ReceiveConditionType.AckMessageBased)
            {
                return false;
            }
            return true;
        }

		#region System.ICloneable Members

        /// <summary>
        /// Copies all settings and deep-copies the state message and selection definition. Handlers
        /// on OnDataReceived are not copied, so the clone starts with none.
        /// </summary>
        public Object Clone()
        {
            ReceiveCondition retReceiveCondition = new ReceiveCondition();

            retReceiveCondition.id = id;
            retReceiveCondition.type = type; 
            retReceiveCondition.expression = expression; 
            retReceiveCondition.receiveTimeout = receiveTimeout;
            retReceiveCondition.retries = retries;
            retReceiveCondition.numberRequiredMessages = numberRequiredMessages;
            retReceiveCondition.expressionEndsMessages = expressionEndsMessages;   
            retReceiveCondition.changeMessageOrder = changeMessageOrder;
            retReceiveCondition.addEmptyByteAtBegin = addEmptyByteAtBegin; 
            retReceiveCondition.receiveConditionAssembly = receiveConditionAssembly; 
            retReceiveCondition.receiveConditionClass = receiveConditionClass;
            retReceiveCondition.receiveConditionFunction = receiveConditionFunction;

            if (stateMessage != null)
            {
                retReceiveCondition.stateMessage = (StateMessage)stateMessage.Clone();
            }
            if (selectionDefinition != null)
            {
                retReceiveCondition.selectionDefinition = (SelectionDefinition)selectionDefinition.Clone();
            }

            return retReceiveCondition;
        }

        #endregion
    }
}
