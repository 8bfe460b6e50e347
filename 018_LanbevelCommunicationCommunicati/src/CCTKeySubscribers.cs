using System;
using System.Collections.Generic;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Common.Defines;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.CommunicationCCT
{
    /// <summary>
    /// Implemenation of IKeySubscribers interface
    /// </summary>
    public class CCTKeySubscribers : IKeySubscribers
    {
        /// <summary>
        /// Assigned only in the constructor, so it is never null once an instance exists.
        /// </summary>
        private List<IKeySubscriber> keySubscribers;
        
        /// <summary>
        /// Constructor
        /// </summary>
        internal CCTKeySubscribers()
        {
            keySubscribers = new List<IKeySubscriber>();
        }

        /// <summary>
        /// CTI key subscribers
        /// </summary>
        internal List<IKeySubscriber> Subscribers { get {return keySubscribers;} }

        /// <summary>
        /// Amount of subscribers
        /// </summary>
        public int Count { get { return keySubscribers.Count; } }

        /// <summary>
        /// Add subscriber
        /// </summary>
        /// <param name="keySubscriber">Subscriber to be added</param>
        public void Add(IKeySubscriber keySubscriber)
        {
            // Because the list is always created in the constructor, this check never skips the
            // add. Null and duplicate subscribers are accepted as they are.
            if (keySubscribers != null)
                keySubscribers.Add(keySubscriber);
        }

        /// <summary>
        /// Get subscriber by its zero-based index
        /// </summary>
        /// <param name="index">Index of subscriber object</param>
        /// <returns>Subscriber</returns>
        public IKeySubscriber GetAt(int index)
        {
            // An index below zero or at or above Count throws ArgumentOutOfRangeException from the
            // list.
            return keySubscribers[index];
        }

        /// <summary>
        /// Remove subscriber object by its zero-based index
        /// </summary>
        /// <param name="index">Index of subscriber to be removed</param>
        public void RemoveAt(int index)
        {
            // Later entries shift down by one, so an index taken before this call points to a
            // different subscriber afterwards.
            keySubscribers.RemoveAt(index);
        }

        /// <summary>
        /// Remove subscriber object by subscriber object
        /// </summary>
        /// <param name="item">Subscriber to remove</param>
        public void Remove(IKeySubscriber item)
        {
            // Only the first equal entry is removed. A missing item is ignored without any error.
            keySubscribers.Remove(item);
        }

        /// <summary>
        /// Clear subscriber list
        /// </summary>
        public void Clear()
        {
            keySubscribers.Clear();
        }
    }
}
