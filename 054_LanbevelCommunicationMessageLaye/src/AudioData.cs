/*
 * Plain holder for the parts of one client read: audio info, client info, desk data and identity
 * info, each null until a read step fills it. Only this assembly can create it, and only this
 * assembly can set DeskData.
 */
namespace Lanbevel.Communication.MessageLayer
{
    public class AudioData : IAudioData
    {
        #region Construction

        internal AudioData ()
        {
        }

        #endregion

        #region IAudioInfo Members

        private IAudioInfo audioInfo = null;
        public IAudioInfo AudioInfo
        {
            get { return audioInfo; }
            set { audioInfo = value; }
        }

        private IClientInfo clientInfo = null;
        public IClientInfo ClientInfo
        {
            get { return clientInfo; }
            set { clientInfo = value; }
        }

        private IDeskData deskData = null;
        public IDeskData DeskData
        {
            get { return deskData; }
            internal set { deskData = value; }
        }

        private IIdentityInfo identityInfo = null;
        public IIdentityInfo IdentityInfo
        {
            get { return identityInfo; }
            set { identityInfo = value; }
        }

        #endregion
    }
}
