/*
 * Per-call state objects and the step delegates that AudioConfigMsgs chains. A GetDataStep owns a
 * ClientAudioData that each get step fills in place, so results pass from step to step through it.
 * Get steps return nothing, while set steps return whether their send succeeded. A SetDataStep
 * only holds the caller's call number and data reference.
 */
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Common.DataTypes;


// Data types for intern use only.

namespace Lanbevel.Communication.MessageLayer
{
    #region GetDataStep
    internal class GetDataStep
    {
        private ICallNr callNr;
        private ClientAudioData clientData;

        #region Construction

        public GetDataStep (ICallNr callNr)
        {
            this.callNr = callNr;
            // A new, empty object per read, so no data carries over from an earlier call.
            this.clientData = new ClientAudioData ();
        }

        #endregion

        #region Properties

        public ICallNr CallNr
        {
            get { return callNr; }
        }

        public ClientAudioData ClientAudioData
        {
            get { return clientData; }
        }

        #endregion
    }

    internal delegate void GetDataStepCallback (GetDataStep step);
    #endregion

    #region SetDataStep
    internal class SetDataStep
    {
        private ICallNr callNr;
        private IClientAudioData clientAudioData;

        #region Construction

        public SetDataStep (ICallNr callNr, IClientAudioData clientAudioData)
        {
            this.callNr = callNr;
            this.clientAudioData = clientAudioData;
        }

        #endregion

        #region Properties

        public ICallNr CallNr
        {
            get { return callNr; }
        }

        public IClientAudioData ClientAudioData
        {
            get { return clientAudioData; }
        }

        #endregion
    }

    internal delegate bool SetDataStepCallback (SetDataStep step);

    #endregion
}
