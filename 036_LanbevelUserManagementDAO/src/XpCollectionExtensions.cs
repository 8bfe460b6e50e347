namespace Lanbevel.UserManagement.DAO
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using DevExpress.Xpo;

    /// <summary>
    /// The xp collection extensions.
    /// </summary>
    public static class XpCollectionExtensions
    {
        /// <summary>
        /// Synchronizes the XPCollection with the given enumerable to ensure, that both contain the same objects.
        /// </summary>
        /// <typeparam name="TEntity">
        /// The Type of the objects to synchronize.
        /// </typeparam>
        /// <typeparam name="TKey">
        /// The Type of the objects key.
        /// </typeparam>
        /// <param name="collection">
        /// The target collection.
        /// </param>
        /// <param name="source">
        /// The source objects.
        /// </param>
        /// <param name="keySelector">
        /// The lambda to access the uniquer key within the object.
        /// </param>
        /// <returns>
        /// True if objects were removed or added.
        /// </returns>
        public static bool SynchronizeWith<TEntity, TKey>(this XPCollection<TEntity> collection, IEnumerable<TEntity> source, Func<TEntity, TKey> keySelector)
            where TEntity : XPBaseObject
            where TKey : IEquatable<TKey>
        {
            // Keys are compared with Equals through IEquatable, so the collection and the source
            // must yield keys of the same type and meaning.
            var remove = collection.Select(keySelector).Except(source.Select(keySelector)).ToList();
            var add = source.Select(keySelector).Except(collection.Select(keySelector)).ToList();

            // Both lists are materialised before any Remove or Add, because changing the
            // collection while it is still being enumerated would throw.
            remove.Select(removeId => collection.FirstOrDefault(obj => keySelector(obj).Equals(removeId))).ToList().ForEach(obj => collection.Remove(obj));
            // Added objects are fetched by key in the target's own session, not taken from the
            // source, so XPO objects from another session are never mixed into this one.
            add.Select(addId => collection.Session.GetObjectByKey<TEntity>(addId)).ToList().ForEach(collection.Add);
            return remove.Count > 0 || add.Count > 0;
        }
    }
}
