/*
 * Event data holding the user just created, which UserDetailEditor passes to UserAddded
 * subscribers after saving that user.
 */
namespace Lanbevel.UserManagement.Client
{
    using System;
    using Lanbevel.UserManagement.DAO;

    public class UserAddedEventArgs : EventArgs
    {
        #region Constructors

        public UserAddedEventArgs(XpoUser newUser)
        {
            NewUser = newUser;
        }
        #endregion
        #region Public Properties
        public XpoUser NewUser { get; private set; }
        #endregion
    }
}
