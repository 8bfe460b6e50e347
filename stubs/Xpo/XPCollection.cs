// Stand-in for DevExpress XPO's collections (DevExpress.Xpo): XPBaseCollection, XPCollection<T>,
// XPCollection, their change events and sorting. A collection of a session holds all stored objects of
// its type; an association collection holds the objects linked to its owner and keeps the other end of
// the association in step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo
{
    public enum XPCollectionChangedType
    {
        AfterAdd,
        AfterRemove
    }

    public class XPCollectionChangedEventArgs : EventArgs
    {
        public XPCollectionChangedEventArgs(XPCollectionChangedType collectionChangedType, object changedObject)
        {
            CollectionChangedType = collectionChangedType;
            ChangedObject = changedObject;
        }

        public XPCollectionChangedType CollectionChangedType { get; }

        public object ChangedObject { get; }
    }

    public delegate void XPCollectionChangedEventHandler(object sender, XPCollectionChangedEventArgs e);

    public class SortProperty
    {
        public SortProperty(string propertyName, SortingDirection direction)
        {
            PropertyName = propertyName;
            Direction = direction;
        }

        public string PropertyName { get; }

        public SortingDirection Direction { get; }
    }

    /// <summary>The sort order of a collection; adding a property sorts the collection again.</summary>
    public class SortingCollection : IEnumerable<SortProperty>
    {
        private readonly List<SortProperty> properties = new List<SortProperty>();

        internal event EventHandler Changed;

        public int Count => properties.Count;

        public void Add(SortProperty property)
        {
            properties.Add(property);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public IEnumerator<SortProperty> GetEnumerator()
        {
            return properties.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal IEnumerable<object> Sort(IEnumerable<object> items)
        {
            IOrderedEnumerable<object> sorted = null;
            foreach (var property in properties)
            {
                Func<object, object> key = item => item == null ? null : TypeDescriptor.GetProperties(item)[property.PropertyName]?.GetValue(item);
                bool descending = property.Direction == SortingDirection.Descending;
                sorted = sorted == null
                    ? (descending ? items.OrderByDescending(key, Comparer<object>.Default) : items.OrderBy(key, Comparer<object>.Default))
                    : (descending ? sorted.ThenByDescending(key, Comparer<object>.Default) : sorted.ThenBy(key, Comparer<object>.Default));
            }

            return sorted ?? items;
        }
    }

    public abstract class XPBaseCollection : IList, IDisposable
    {
        private readonly List<object> items = new List<object>();
        private SortingCollection sorting;
        private int suspendCount;

        internal XPBaseCollection(Session session, Type objectType, XPBaseObject owner, XPMemberInfo member)
        {
            Session = session;
            ObjectType = objectType;
            Owner = owner;
            Member = member;
            Sorting = new SortingCollection();
        }

        public event XPCollectionChangedEventHandler CollectionChanged;

        public event ListChangedEventHandler ListChanged;

        public Session Session { get; }

        public SortingCollection Sorting
        {
            get
            {
                return sorting;
            }

            set
            {
                if (sorting != null)
                {
                    sorting.Changed -= SortingChanged;
                }

                sorting = value ?? new SortingCollection();
                sorting.Changed += SortingChanged;
                SortingChanged(this, EventArgs.Empty);
            }
        }

        public int Count
        {
            get
            {
                EnsureLoaded();
                return items.Count;
            }
        }

        internal Type ObjectType { get; }

        internal XPBaseObject Owner { get; }

        internal XPMemberInfo Member { get; }

        internal bool IsLoaded { get; private set; }

        /// <summary>Set when the content of a many-to-many collection changed since the last commit.</summary>
        internal bool IsModified { get; set; }

        bool IList.IsReadOnly => false;

        bool IList.IsFixedSize => false;

        object ICollection.SyncRoot => items;

        bool ICollection.IsSynchronized => false;

        object IList.this[int index]
        {
            get { return GetItem(index); }
            set { throw new NotSupportedException(); }
        }

        /// <summary>Adds the object; in an association collection the other end follows.</summary>
        public int BaseAdd(object newObject)
        {
            EnsureLoaded();
            var partner = Member?.AssociationPartner;
            if (partner != null && !partner.IsCollection)
            {
                // One-to-many: the object's reference to the owner is what links it.
                partner.SetValue(newObject, Owner);
                InternalAdd(newObject);
            }
            else if (!items.Contains(newObject))
            {
                InternalAdd(newObject);
                if (partner != null)
                {
                    ((XPBaseObject)newObject).GetLoadedCollection(partner.Name)?.InternalAdd(Owner);
                }
            }

            return items.IndexOf(newObject);
        }

        /// <summary>Removes the object; in an association collection the other end follows.</summary>
        public bool BaseRemove(object theObject)
        {
            EnsureLoaded();
            if (!items.Contains(theObject))
            {
                return false;
            }

            var partner = Member?.AssociationPartner;
            if (partner != null && !partner.IsCollection)
            {
                if (ReferenceEquals(partner.GetValue(theObject), Owner))
                {
                    partner.SetValue(theObject, null);
                }

                InternalRemove(theObject);
            }
            else
            {
                InternalRemove(theObject);
                if (partner != null)
                {
                    ((XPBaseObject)theObject).GetLoadedCollection(partner.Name)?.InternalRemove(Owner);
                }
            }

            return true;
        }

        /// <summary>Stops the change events of this collection.</summary>
        public void SuspendChangedEvents()
        {
            suspendCount++;
        }

        /// <summary>Starts the change events of this collection again.</summary>
        public void ResumeChangedEvents()
        {
            suspendCount--;
        }

        public IEnumerator GetEnumerator()
        {
            EnsureLoaded();
            return items.ToArray().GetEnumerator();
        }

        public void Dispose()
        {
        }

        internal object GetItem(int index)
        {
            EnsureLoaded();
            return items[index];
        }

        internal bool ContainsLoaded(object theObject)
        {
            return items.Contains(theObject);
        }

        internal IList<object> LoadedItems => items;

        /// <summary>Adds without touching the other end of the association.</summary>
        internal void InternalAdd(object theObject)
        {
            if (items.Contains(theObject))
            {
                return;
            }

            items.Add(theObject);
            IsModified = true;
            if (sorting.Count > 0)
            {
                var sorted = sorting.Sort(items).ToList();
                items.Clear();
                items.AddRange(sorted);
            }

            RaiseChanged(XPCollectionChangedType.AfterAdd, theObject, new ListChangedEventArgs(ListChangedType.ItemAdded, items.IndexOf(theObject)));
        }

        /// <summary>Removes without touching the other end of the association.</summary>
        internal void InternalRemove(object theObject)
        {
            int index = items.IndexOf(theObject);
            if (index < 0)
            {
                return;
            }

            items.RemoveAt(index);
            IsModified = true;
            RaiseChanged(XPCollectionChangedType.AfterRemove, theObject, new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
        }

        internal void EnsureLoaded()
        {
            if (IsLoaded)
            {
                return;
            }

            IsLoaded = true;
            if (Session != null)
            {
                items.AddRange(Owner == null ? Session.SelectObjects(XPDictionary.GetClassInfo(ObjectType)) : Session.LoadAssociation(Owner, Member));
                var sorted = sorting.Sort(items).ToList();
                items.Clear();
                items.AddRange(sorted);
            }
        }

        private void SortingChanged(object sender, EventArgs e)
        {
            if (IsLoaded && sorting.Count > 0)
            {
                var sorted = sorting.Sort(items).ToList();
                items.Clear();
                items.AddRange(sorted);
                RaiseChanged(null, null, new ListChangedEventArgs(ListChangedType.Reset, -1));
            }
        }

        private void RaiseChanged(XPCollectionChangedType? type, object theObject, ListChangedEventArgs listChangedEventArgs)
        {
            if (suspendCount > 0)
            {
                return;
            }

            if (type.HasValue)
            {
                CollectionChanged?.Invoke(this, new XPCollectionChangedEventArgs(type.Value, theObject));
            }

            ListChanged?.Invoke(this, listChangedEventArgs);
        }

        int IList.Add(object value)
        {
            return BaseAdd(value);
        }

        bool IList.Contains(object value)
        {
            EnsureLoaded();
            return items.Contains(value);
        }

        int IList.IndexOf(object value)
        {
            EnsureLoaded();
            return items.IndexOf(value);
        }

        void IList.Insert(int index, object value)
        {
            BaseAdd(value);
        }

        void IList.Remove(object value)
        {
            BaseRemove(value);
        }

        void IList.RemoveAt(int index)
        {
            BaseRemove(GetItem(index));
        }

        void IList.Clear()
        {
            foreach (var item in items.ToList())
            {
                BaseRemove(item);
            }
        }

        void ICollection.CopyTo(Array array, int index)
        {
            EnsureLoaded();
            ((ICollection)items).CopyTo(array, index);
        }
    }

    public class XPCollection<T> : XPBaseCollection, IList<T>
    {
        /// <summary>An empty collection outside any session.</summary>
        public XPCollection()
            : base(null, typeof(T), null, null)
        {
        }

        /// <summary>All stored objects of the type in the session.</summary>
        public XPCollection(Session session)
            : base(session, typeof(T), null, null)
        {
        }

        internal XPCollection(Session session, XPBaseObject owner, XPMemberInfo member)
            : base(session, typeof(T), owner, member)
        {
        }

        bool ICollection<T>.IsReadOnly => false;

        public T this[int index]
        {
            get { return (T)GetItem(index); }
            set { throw new NotSupportedException(); }
        }

        public void Add(T newObject)
        {
            BaseAdd(newObject);
        }

        public void AddRange(IEnumerable<T> newObjects)
        {
            foreach (var newObject in newObjects.ToList())
            {
                BaseAdd(newObject);
            }
        }

        public bool Remove(T theObject)
        {
            return BaseRemove(theObject);
        }

        public bool Contains(T theObject)
        {
            return ((IList)this).Contains(theObject);
        }

        public int IndexOf(T theObject)
        {
            return ((IList)this).IndexOf(theObject);
        }

        public new IEnumerator<T> GetEnumerator()
        {
            EnsureLoaded();
            return LoadedItems.Cast<T>().ToList().GetEnumerator();
        }

        void IList<T>.Insert(int index, T item)
        {
            BaseAdd(item);
        }

        void IList<T>.RemoveAt(int index)
        {
            BaseRemove(GetItem(index));
        }

        void ICollection<T>.Clear()
        {
            ((IList)this).Clear();
        }

        void ICollection<T>.CopyTo(T[] array, int arrayIndex)
        {
            ((ICollection)this).CopyTo(array, arrayIndex);
        }
    }

    /// <summary>All stored objects of a type given at run time.</summary>
    public class XPCollection : XPBaseCollection
    {
        public XPCollection(Session session, Type objType)
            : base(session, objType, null, null)
        {
        }
    }
}
