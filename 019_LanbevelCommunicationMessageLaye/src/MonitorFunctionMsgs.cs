/*
 * Provides GetMonitorFunctionData, which reads the monitor function data of an IS by invoking,
 * through reflection, the interface method that the interface definition maps to this method's own
 * name. The instance comes from Create and loads its interface definition on construction, and one
 * static lock serializes requests. A reply with messages becomes a MonitorFunctionData; otherwise
 * the Error of the invoked message group is copied over.
 */
namespace Lanbevel.Communication.MessageLayer
{
    using System;
    using System.Reflection;
    using Lanbevel.Common.DataTypes;
    using Lanbevel.Utils;
    using log4net;


    /// <summary>
    /// Class to contain interface messages
    /// </summary>
    internal sealed class MonitorFunctionMsgs : MessagesBase, IMonitorFunctionMsgs
    {
        #region Private Members

        private static readonly ILog Logger = LogManager.GetLogger("Communication");

        /// <summary>
        /// Singleton
        /// </summary>
        private static MonitorFunctionMsgs instance;

        /// <summary>
        /// Serializes all GetMonitorFunctionData calls.
        /// </summary>
        private static object lockObjectGetMonitorFunctionData   = new object();

        #endregion Private Members

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="msgLayer"></param>
        /// <param name="protocol"></param>
        private MonitorFunctionMsgs(
                InterfaceFilesInterface.IMessageLayerInternals msgLayer,
                ProtocolLayer.IProtocolLayer protocol)
            : base(msgLayer, protocol)
        {
            InterfaceDefinition = msgLayer.GetInterfaceDefinition(this.GetType());
            msgLayer.CheckDependentMessageInterfaces(GetDependentMessageInterfaces());
            InterfaceDefinition.ObjectConverter = new ObjectConverter();
        }

        /// <summary>
        /// Create the instance
        /// </summary>
        /// <param name="msgLayer"></param>
        /// <param name="protocol"></param>
        /// <returns></returns>
        public static MonitorFunctionMsgs Create(
                InterfaceFilesInterface.IMessageLayerInternals msgLayer,
                ProtocolLayer.IProtocolLayer protocol)
        {
            // Same lazy creation as the other message groups: a constructor exception is logged at
            // Info, instance stays null and this call returns null.
            if (instance == null)
            {
                try
                {
                    instance = new MonitorFunctionMsgs(msgLayer, protocol);
                }
                catch (Exception e)
                {
                    Logger.Info("Can't initialize MessageGroup " + typeof(MonitorFunctionMsgs).Name, e);
                }
            }

            return instance;
        }

        #endregion Constructor

        /// <summary>
        /// Get the monitor function data
        /// </summary>
        /// <param name="isNr"></param>
        /// <returns></returns>
        public IMonitorFunctionData GetMonitorFunctionData(IISNr isNr)
        {
            lock (lockObjectGetMonitorFunctionData)
            {
                // Call the interface message
                // Get the required parameters
                MethodInfo methodInfo;
                object[] parValues;
                InterfaceFilesInterface.IMessageGroupInternals msgGrp;

                // The lookup key is the name of the running method, so renaming
                // GetMonitorFunctionData changes which interface method is found.
                if (!this.InterfaceDefinition.GetMethodAndParams(
                        this.MsgLayer,
                        MethodBase.GetCurrentMethod().Name,
                        this.GetType(),
                        out methodInfo,
                        out parValues,
                        out msgGrp))
                {
                    Error = CommunicationError.ErrInconsistency;
                    return null;
                }

                // Fill the parameters
                parValues[0] = isNr;

                // Execute the message
                IMonitorFunctionData monitorFunctionData = null;
                // parValues[0] was set to isNr above, so the invoked method receives the IS number
                // as its first argument.
                IDataReceived data = (IDataReceived)methodInfo.Invoke(msgGrp, parValues);
                if (data != null && data.MessageCount() > 0)
                {
                    monitorFunctionData = new MonitorFunctionData(data);
                }
                else
                {
                    // When there is no data or the reply has no messages, the invoked group's
                    // Error is copied so that callers of this group see the cause.
                    Error = ((IMessageGroup)msgGrp).Error;
                }

                return monitorFunctionData;
            }
        }
    }
}
