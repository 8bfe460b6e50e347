/*
 * Immutable record of a message's identifier, integer type and text, all fixed by the constructor;
 * none are checked, so the message text may be null.
 */
using System;

namespace Lanbevel.Communication.MessageLayer
{
    public class UserMessage
    {
        #region Contructors and Destructors.

        public UserMessage(Guid id, int type, string message)
        {
            this.Id = id;
            this.Type = type;
            this.Message = message;
        }

        #endregion

        #region Properties.

        public Guid Id { get; private set; }

        public int Type { get; private set; }

        public string Message { get; private set; }

        #endregion
    }
}
