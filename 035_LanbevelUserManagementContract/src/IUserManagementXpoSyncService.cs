/*
 * Extends ISynchronizable with two ways to run work, one without a result and one returning a
 * value, each with an optional error callback.
 */
using System;
using Lanbevel.Utils.Misc;


namespace Lanbevel.UserManagement.Contract
{
    public interface IUserManagementXpoSyncService : ISynchronizable
    {
        #region Methods

        void InvokeSynchronized(Action action, Action<Exception> onError = null);

        T ExecuteSyncronized<T>(Func<T> action, Action<Exception> onError = null);

        #endregion Methods
    }
}
