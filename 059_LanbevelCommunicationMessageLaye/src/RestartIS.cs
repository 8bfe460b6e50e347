/*
 * Pairs one IISNr with a restarted flag that starts false and is set by Restart when that IS
 * reports finished.
 */
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    internal class RestartIS
    {
        private IISNr isNr;
        private bool restarted;

        public RestartIS(IISNr isNr)
        {
            this.isNr = isNr;
            restarted = false;
        }

        public IISNr ISNr
        {
            get
            {
                return isNr;
            }
        }

        public bool Restarted
        {
            get
            {
                return restarted;
            }
            set
            {
                restarted = value;
            }
        }
    }
}
