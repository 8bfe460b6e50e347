/*
 * Pairs an IS number with whether that intercom server is online. The public constructor sets both
 * values once, and they are read-only afterwards.
 */
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    public class OnlineIntercomServer : IOnlineIntercomServer
    {
        private bool online;
        private IISNr isNr;

        private OnlineIntercomServer() { }
        public OnlineIntercomServer(IISNr isNr, bool online)
        {
            this.isNr = isNr;
            this.online = online;
        }

        #region IOnlineIntercomServer Members

        public bool IsOnline
        {
            get { return this.online; }
        }

        public IISNr ISNr
        {
            get { return this.isNr; }
        }

        #endregion
    }
}
