/*
 * Applies a list of instance create and remove actions on a background thread and reports each
 * outcome through the SisFinished or SisFailed event. UpdateInstances resets the inherited cancel
 * event and passes the list, the master-lookup handler and an optional target IS number to
 * RunUpdateInstances in one RunUpdateInstancesData object. For each entry, the target is the given
 * IS number when its Number is positive; otherwise it is the IS number the handler returns. The
 * create or remove call then goes through MessageLayer.SisMsgs, so MessageLayer must be set
 * through IMessageGroupInternals first. The message-group members are inert: no receive
 * conditions, no data handled and no definition messages.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.InterfaceFilesInterface;
using Lanbevel.Utils.ExtensionMethods;

namespace Lanbevel.Communication.MessageLayer
{
    public class SisAddInMsgs : AddInBase, ISisAddInMsgs, IMessageGroupInternals
    {
        public event SisActionEventHandler SisFinished;

        public event SisActionEventHandler SisFailed;

        #region ISisMsgs Member

        public void UpdateInstances(IList<SisInstanceData> instanceData, GetSisMasterISNrHandler getSisMasterISNrHandler, IISNr instanceToSendTheData)
        {
            // Reset before the worker starts, so this run begins with the cancel event
            // unsignalled.
            CancelEvent.Reset();
            // Returns at once; results arrive only through the events and FireOnFinished, all
            // raised on this worker thread.
            Thread t = new Thread(RunUpdateInstances) { Name = "SisAddInMsgs Execute thread" };
            t.Start(new RunUpdateInstancesData(instanceData, getSisMasterISNrHandler, instanceToSendTheData));
        }

        #endregion

        #region IMessageGroup Member

        public IThreadSafeReceiveConditions ReceiveConditions
        {
            // This group has no receive conditions, so it takes no part in matching incoming data.
            get { return null; }
        }

        public bool DataReceiveEvent(IDataReceived dataReceived)
        {
            // Incoming data is never handled here; false is returned for every call.
            return false;
        }

        public IMessage GetInterfaceDefinitionMessage(string methodName)
        {
            return null;
        }

        IMessageLayerEx IMessageGroupInternals.MessageLayer
        {
            // RunUpdateInstances calls MessageLayer.SisMsgs, so this setter has to run before
            // UpdateInstances is used.
            set { MessageLayer = value; }
        }
        #endregion

        public void Dispose()
        {
            
        }
        #region private members
        /// <summary>
        /// Worker body: processes every entry in list order, raises one event per entry, then
        /// reports the combined result once.
        /// </summary>
        private void RunUpdateInstances(object state)
        {
            RunUpdateInstancesData data = (RunUpdateInstancesData)state;
            IList<SisInstanceData> instanceData = data.InstanceData;
            var instanceToSendTheData = data.InstanceToSendTheData;

            // Without a handler no entry is processed and the run reports failure;
            // instanceToSendTheData is dereferenced below, so it must not be null.
            if (data.GetSisMasterISNrHandler == null)
            {
                FireOnFinished(false);
                return;
            }

            bool finishedSuccessful = true;
            instanceData.ForEach(instance =>
            {
                ISisErrorCode errorCode = null;
                SisInstanceAction action = instance.Action;
                IISNr sisMasterISNr;
                
                // if device user exists we send the config and passwords to it
                // otherwise we use the normal master configuration 
                if (instanceToSendTheData.Number > 0)
                {
                    sisMasterISNr = instanceToSendTheData;
                }
                else
                {
                    sisMasterISNr = data.GetSisMasterISNrHandler(instance.ISNr, action);
                }
                // Actions other than create and remove leave errorCode null, so they count as
                // failures and raise SisFailed with a null error code.
                switch (action)
                {
                    case (SisInstanceAction.CreateInstance):
                        errorCode = MessageLayer.SisMsgs.CreateInstance(sisMasterISNr, instance.ISNr);
                        // On success the reported action becomes the matching Finished value; on
                        // error the original action is reported.
                        if (!errorCode.IsError)
                            action = SisInstanceAction.CreateInstanceFinished;
                        break;
                    case (SisInstanceAction.RemoveInstance):
                        errorCode = MessageLayer.SisMsgs.RemoveInstance(sisMasterISNr, instance.ISNr);
                        if (!errorCode.IsError)
                            action = SisInstanceAction.RemoveInstanceFinished;
                        break;
                }

                // One failed or unhandled entry makes the whole run unsuccessful, but later
                // entries are still processed; for example, a successful create and a failed
                // remove give true & false = false.
                finishedSuccessful &= errorCode != null && !errorCode.IsError;
                
                if (errorCode != null && !errorCode.IsError)
                    OnSisFinished(instance.ISNr, action);
                else
                    OnSisFailed(instance.ISNr, action, errorCode);
            });
            // Called once after the loop; with an empty list it reports true.
            FireOnFinished(finishedSuccessful);
        }

        /// <summary>
        /// Raised on the worker thread, so handlers that touch UI or shared state must marshal or
        /// lock themselves.
        /// </summary>
        protected void OnSisFinished(IISNr isNr, SisInstanceAction action)
        {
            if (SisFinished != null)
                SisFinished(this, new SisActionEventArgs(isNr, action, null));
        }

        protected void OnSisFailed(IISNr isNr, SisInstanceAction action, ISisErrorCode errorCode)
        {
            if (SisFailed != null)
                SisFailed(this, new SisActionEventArgs(isNr, action, errorCode));
        }

        #endregion
    }

    /// <summary>
    /// Bundles the three UpdateInstances arguments for the thread start, since a parameterized
    /// thread start accepts a single object.
    /// </summary>
    internal class RunUpdateInstancesData
    {
        public RunUpdateInstancesData(IList<SisInstanceData> instanceData, GetSisMasterISNrHandler getSisMasterISNrHandler, IISNr instanceToSendTheData)
        {
            this.InstanceData = instanceData;
            this.GetSisMasterISNrHandler = getSisMasterISNrHandler;
            this.InstanceToSendTheData = instanceToSendTheData;
        }

        public IList<SisInstanceData> InstanceData { get; private set; }
        public GetSisMasterISNrHandler GetSisMasterISNrHandler { get; private set; }
        public IISNr InstanceToSendTheData { get; private set; }
    }
}
