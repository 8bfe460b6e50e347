/*
 * Pairs a subscriber address with its online flag. The public constructor sets both, and they are
 * only read afterwards; the private parameterless constructor prevents creating an instance
 * without them.
 */
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    public class OnlineSubscriber : IOnlineSubscriber
    {
        private IAddress address;
        private bool online;
        private OnlineSubscriber() { }
        public OnlineSubscriber(IAddress address, bool online)
        {
            this.address = address;
            this.online = online;
        }

        #region IOnlineSubscriber Members

        public IAddress Address
        {
            get { return this.address; }
        }

        public bool Online
        {
            get { return this.online; }
        }

        #endregion
    }
}
