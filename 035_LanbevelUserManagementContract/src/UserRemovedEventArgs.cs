/*
 * Event data for a removed user, giving its Guid, name and password string, all fixed by the
 * constructor and read-only afterwards. The password is exposed as a plain string to every handler
 * of the event.
 */
using System;


namespace Lanbevel.UserManagement.Contract
{
    public class UserRemovedEventArgs : EventArgs
    {
        #region Constructors

        public UserRemovedEventArgs(Guid id, string name, string password)
        {
            Id = id;
            Name = name;
            Password = password;
        }

        #endregion Constructors

        #region Properties

        public Guid Id
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            private set;
        }

        public string Password
        {
            get;
            private set;
        }

        #endregion Properties
    }
}
