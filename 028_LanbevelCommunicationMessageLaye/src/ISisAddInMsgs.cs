/*
 * Defines the types an add-in uses to update instances per IS number. A caller passes a list of
 * SisInstanceData to UpdateInstances, together with a GetSisMasterISNrHandler callback that
 * returns a master IISNr for a given IS number and action. The SisFinished and SisFailed events
 * both use SisActionEventArgs, which carry the IS number, the action and an error code.
 */
using System;
using System.Collections.Generic;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    public interface ISisAddInMsgs : IAddInBase, IMessageGroup
    {
        event SisActionEventHandler SisFinished;
        event SisActionEventHandler SisFailed;

        /// <summary>
        /// instanceToSendTheData is a separate IISNr from the ones listed in instanceData, and the
        /// handler takes an IS number together with its SisInstanceAction.
        /// </summary>
        void UpdateInstances(IList<SisInstanceData> instanceData, GetSisMasterISNrHandler getSisMasterISNrHandler, IISNr instanceToSendTheData);
    }

    public delegate void SisActionEventHandler(object sender, SisActionEventArgs e);
    public delegate void StorageReceivedEventHandler(Lanbevel.Communication.Common.Cct.CCTStorage storageReceived);

    /// <summary>
    /// Inherit for attaching additional data.
    /// </summary>
    public class SisInstanceData
    {
        /// <summary>
        /// Both values are stored without a null check and have only private setters, so an item's
        /// ISNr and Action stay fixed once it is constructed.
        /// </summary>
        public SisInstanceData(IISNr isNr, SisInstanceAction action)
        {
            ISNr = isNr;
            Action = action;
        }

        public IISNr ISNr { get; private set; }
        public SisInstanceAction Action { get; private set; }
    }

    /// <summary>
    /// Each finished state is its request value plus one (ToAdd 10 → Added 11, ToRemove 20 →
    /// Removed 21). The four aliases reuse these values, so CreateInstance == ToAdd, and a switch
    /// cannot list both as separate cases.
    /// </summary>
    public enum SisInstanceAction
    {
        Nothing = 0,
        ToAdd = 10,
        Added = 11,
        ToRemove = 20,
        Removed = 21,
        // The names SisAddInMsgs uses.
        CreateInstance = ToAdd,
        CreateInstanceFinished = Added,
        RemoveInstance = ToRemove,
        RemoveInstanceFinished = Removed
    }

    /// <summary>
    /// Base class for SisEventArgs - used to send servicelayer events to the AddIn or backward.
    /// </summary>
    public class SisEventArgs : EventArgs
    {
        public SisEventArgs(IISNr isNr)
        {
            ISNr = isNr;
        }

        public IISNr ISNr { get; private set; }
    }

    /// <summary>
    /// Method to ask for the Sis Master ISNr.
    /// </summary>
    public delegate IISNr GetSisMasterISNrHandler(IISNr isNr, SisInstanceAction action);

    public class SisActionEventArgs : SisEventArgs
    {
        public SisActionEventArgs(IISNr isNr, SisInstanceAction action, ISisErrorCode errorCode)
            : base(isNr)
        {
            Action = action;
            ErrorCode = errorCode;
        }

        public SisInstanceAction Action { get; private set; }
        public ISisErrorCode ErrorCode { get; private set; }
    }
}
