#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lanbevel.Utils.ExtensionMethods;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

#endregion

namespace Lanbevel.Utils.Data.ExtensionMethods {
    #region

    #endregion

    /// <summary>
    ///     Xoo sessionm extension methods.
    /// </summary>
    public static class XpoSessionExtensions {
        #region methods

        /// <summary>
        ///     Returns all objects (from Session and Database) of given type.
        /// </summary>
        /// <typeparam name="T">Type of objects.</typeparam>
        /// <param name="session">Session to search.</param>
        /// <returns>All objects from Session or Database.</returns>
        public static IList<T> GetAllObjects<T>(this Session session)
        {
            // Unsaved objects come first, then stored ones; Union removes objects present in both.
            // The list is empty if session is null.
            return session.With(s => s.GetObjectsToSave().OfType<T>().Union(new XPCollection<T>(session)).ToList(), new List<T>());
        }

        /// <summary>
        ///     Returns all objects (from Session and Database) of given type.
        /// </summary>
        /// <param name="session">Session to search.</param>
        /// <param name="objectType">Type of objects.</param>
        /// <returns>All objects from Session or Database.</returns>
        public static IList GetAllObjects(this Session session, Type objectType) {
            return session.With(
                s => {
                    // Uses IsAssignableFrom, so subclasses of objectType that are still unsaved
                    // are included too.
                    var inSession = session.GetObjectsToSave().Cast<object>().Where(x => objectType.IsAssignableFrom(x.GetType())).ToList();
                    var inDatabase = new XPCollection(session, objectType).Cast<object>().ToList();
                    return inSession.Union(inDatabase).ToList();
                }, new List<object>()).ToList(objectType);
        }

        /// <summary>
        ///     Get all objects of T.
        /// </summary>
        /// <typeparam name="T">Type.</typeparam>
        /// <param name="session">Session.</param>
        public static IList<T> GetObjects<T>(this Session session)
        {
            return session.GetObjects<T>(null);
        }

        /// <summary>
        ///     Get Objects of T with criteria.
        /// </summary>
        /// <typeparam name="T">Type.</typeparam>
        /// <param name="session">Session.</param>
        /// <param name="criteria">Criteria.</param>
        public static IList<T> GetObjects<T>(this Session session, CriteriaOperator criteria)
        {
            // Reads up to int.MaxValue rows, meaning no limit.
            return session.With(s => s.GetObjects(session.GetClassInfo<T>(), criteria, null, int.MaxValue, false, false).Cast<T>().ToList(), new List<T>());
        }

        /// <summary>
        ///     Loads refreshed instance of XPObject.
        /// </summary>
        /// <typeparam name="T">Type of XPObject</typeparam>
        /// <param name="session">Session</param>
        /// <param name="objectToLoad">XPObject to load.</param>
        /// <returns>Loaded (and refreshed) instance of objectToLoad.</returns>
        public static T LoadIntoSession<T>(this Session session, T objectToLoad) where T : XPObject {
            // Found by Oid only, so objectToLoad may come from any session.
            return session.With(s => s.GetObjectByKey<T>(objectToLoad.Oid), default(T));
        }

        #endregion
    }
}
