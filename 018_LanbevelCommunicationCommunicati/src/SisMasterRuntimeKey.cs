/*
 * Holds licensing data for one intercom server, identified by a serial number and a name. State
 * changes and status texts are not stored here; they are passed to callbacks given by the creator,
 * together with the ISNr assigned at that moment. RuntimeKey, ISNr and Task start out null and are
 * set later by callers.
 */
using System;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.MessageLayer;

namespace Lanbevel.Communication.CommunicationCCT
{
    public class SisMasterRuntimeKey
    {
        private Action<IISNr, IntercomServerState> SetStateCallback { get; set; }

        private Action<IISNr, String> SetStateTextCallback { get; set; }

        public SisMasterRuntimeKey(int isSerialNr, String name, Action<IISNr, IntercomServerState> setStateCallback, Action<IISNr, String> setStateTextCallback)
        {
            ISSerialNr = isSerialNr;
            Name = name;
            SetStateCallback = setStateCallback;
            SetStateTextCallback = setStateTextCallback;
            // Only RequiresRestart gets an explicit starting value here.
            RequiresRestart = false;
        }

        public int ISSerialNr { get; private set; }

        public String Name { get; private set; }

        public ISisDeviceRuntimeKey RuntimeKey { get; set; }

        public IISNr ISNr { get; set; }

        public bool RequiresRestart { get; set; }

        public ILicAdminSyncTask Task { get; set; }

        public bool HasValidRuntimeKey
        {
            // A key counts as valid only when one is assigned and its Key is non-zero. A missing
            // RuntimeKey yields false rather than throwing.
            get { return (RuntimeKey != null) && (RuntimeKey.Key != 0); }
        }

        public void SetState(IntercomServerState state)
        {
            // Without a callback the call does nothing. ISNr is passed as it stands, so it is null
            // if it was never assigned.
            if (SetStateCallback != null)
            {
                SetStateCallback(ISNr, state);
            }
        }

        public void SetAdditionalStateText(String text)
        {
            if (SetStateTextCallback != null)
            {
                SetStateTextCallback(ISNr, text);
            }
        }
    }
}
