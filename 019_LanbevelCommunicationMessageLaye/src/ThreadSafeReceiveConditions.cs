/*
 * Keeps one receive condition per method name for threads that are waiting on replies. Add blocks
 * while an entry with the same name is present, and it continues once GetAndRemove takes that
 * entry out, so callers for one name take turns. The dictionary lock guards the map. The waiting
 * lock, held through the whole wait, lets only one adder wait at a time.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Lanbevel.Communication.InterfaceFilesInterface;

namespace Lanbevel.Communication.MessageLayer
{
    public class ThreadSafeReceiveConditions : IThreadSafeReceiveConditions
    {
        #region Members

        /// <summary>
        /// Both lock objects are static, so all instances share them.
        /// </summary>
        private static object lockObjectConditions = new object();
        private static object lockObjectWaiting = new object();
        private event Action OnConditionRemoved;
        private Dictionary<string, IReceiveConditions> conditions = new Dictionary<string, IReceiveConditions>();
        private AutoResetEvent conditionRemoved = new AutoResetEvent(false);

        #endregion Members

        #region Constructors

        internal ThreadSafeReceiveConditions()
        {
            OnConditionRemoved += ThreadSafeReceiveConditions_OnConditionRemoved;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// The waiting lock stays held while this call waits, so a second Add queues behind the
        /// first even when it uses a different name.
        /// </summary>
        public void Add(string methodName, IReceiveConditions receiveConditions)
        {
            lock (lockObjectWaiting)
            {
                WaitForConditionRemoved(methodName);
                lock (lockObjectConditions)
                {
                    conditions.Add(methodName, receiveConditions);
                }
            }
        }

        public bool Contains(string methodName)
        {
            lock (lockObjectConditions)
            {
                return conditions.ContainsKey(methodName);
            }
        }

        /// <summary>
        /// Returns null when no entry exists. Otherwise it removes the entry and raises
        /// OnConditionRemoved, which wakes a blocked Add.
        /// </summary>
        public IReceiveConditions GetAndRemove(string methodName)
        {
            lock (lockObjectConditions)
            {
                if (!conditions.ContainsKey(methodName))
                {
                    return null;
                }

                IReceiveConditions receiveConditions = conditions[methodName];
                conditions.Remove(methodName);
                if (OnConditionRemoved != null)
                {
                    OnConditionRemoved();
                }

                return receiveConditions;
            }
        }

        private void ThreadSafeReceiveConditions_OnConditionRemoved()
        {
            conditionRemoved.Set();
        }

        private bool ResetAndContains(string methodName)
        {
            lock (lockObjectConditions)
            {
                // The reset and the check run under the dictionary lock, the same lock
                // GetAndRemove holds when it sets the signal. A removal after this check therefore
                // leaves the event set, and the wait below returns.
                conditionRemoved.Reset();
                return conditions.ContainsKey(methodName);
            }
        }

        private void WaitForConditionRemoved(string methodName)
        {
            lock (lockObjectWaiting)
            {
                // Loops because the name may be present again after waking.
                while (ResetAndContains(methodName))
                {
                    conditionRemoved.WaitOne();
                };
            }
        }

        #endregion Methods
    }
}
