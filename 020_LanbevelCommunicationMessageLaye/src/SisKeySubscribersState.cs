/*
 * A list of key subscriber states tied to one IS number, which is set once at construction and
 * read-only after that.
 */
using System.Collections.Generic;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    public class SisKeySubscribersState : List<ISisKeySubscriberState>, ISisKeySubscribersState
    {
        #region Contructors abd destructor.

        private SisKeySubscribersState()
        {
        }

        public SisKeySubscribersState(IISNr isNr)
        {
            this.ISNr = isNr;
        }

        #endregion

        public IISNr ISNr { get; private set; }
    }
}
