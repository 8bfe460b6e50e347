/*
 * Event data naming a removed group by its Guid, set once in the constructor and read-only
 * outside.
 */
using System;


namespace Lanbevel.UserManagement.Contract
{
    public class GroupRemovedEventArgs : EventArgs
    {
        #region Constructors

        public GroupRemovedEventArgs(Guid id)
        {
            Id = id;
        }

        #endregion Constructors

        #region Properties

        public Guid Id
        {
            get;
            private set;
        }

        #endregion Properties
    }
}
