// Stand-in for DevExpress XPO's XPQuery<T> (DevExpress.Xpo): LINQ over the stored objects of a type in a
// session, evaluated in memory when the query runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace DevExpress.Xpo
{
    public class XPQuery<T> : IOrderedQueryable<T>
    {
        private readonly IQueryable<T> query;

        public XPQuery(Session session)
        {
            Session = session ?? throw new ArgumentNullException(nameof(session));
            query = StoredObjects().AsQueryable();
        }

        public Session Session { get; }

        public Type ElementType => typeof(T);

        public Expression Expression => query.Expression;

        public IQueryProvider Provider => query.Provider;

        public IEnumerator<T> GetEnumerator()
        {
            return query.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private IEnumerable<T> StoredObjects()
        {
            // Read when the query is run, not when it is made.
            foreach (var theObject in new XPCollection<T>(Session))
            {
                yield return theObject;
            }
        }
    }
}
