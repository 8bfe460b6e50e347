// Stand-in for DevExpress XPO's XPBaseObject and XPObject (DevExpress.Xpo): a persistent object bound to
// a session, with change tracking through SetPropertyValue, association collections, Save and Delete.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo
{
    public class XPBaseObject : INotifyPropertyChanged
    {
        private readonly Dictionary<string, XPBaseCollection> collections = new Dictionary<string, XPBaseCollection>();
        private readonly Session session;

        /// <summary>An object outside any session.</summary>
        public XPBaseObject()
        {
        }

        /// <summary>
        /// A new object of the session (AfterConstruction runs), or, while the session loads it, the
        /// shell its stored values are filled into (IsLoading, no AfterConstruction).
        /// </summary>
        public XPBaseObject(Session session)
        {
            this.session = session;
            if (session == null)
            {
                return;
            }

            if (session.IsConstructingForLoad)
            {
                IsLoading = true;
            }
            else
            {
                session.RegisterNewObject(this);
                AfterConstruction();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Session Session => session;

        /// <summary>True while the session fills the object with its stored values.</summary>
        public bool IsLoading { get; internal set; }

        public bool IsDeleted { get; internal set; }

        internal XPClassInfo ClassInfo => XPDictionary.GetClassInfo(GetType());

        /// <summary>Called once for a new object (not for a loaded one), from the constructor.</summary>
        public virtual void AfterConstruction()
        {
        }

        /// <summary>Marks the object to be written by the next commit of its session.</summary>
        public virtual void Save()
        {
            RequireSession().SaveObject(this);
        }

        /// <summary>Deletes the object at the next commit; its associations are dissolved now and the objects it aggregates are deleted too.</summary>
        public virtual void Delete()
        {
            RequireSession().DeleteObject(this);
        }

        public object GetMemberValue(string propertyName)
        {
            var member = ClassInfo.FindMember(propertyName) ?? throw new ArgumentException($"{GetType().Name} has no member {propertyName}.");
            return member.GetValue(this);
        }

        internal void RaiseLoaded()
        {
            OnLoaded();
        }

        internal void RaiseSaved()
        {
            OnSaved();
        }

        /// <summary>The association collection of the member when it has been read already, else null.</summary>
        internal XPBaseCollection GetLoadedCollection(string propertyName)
        {
            return collections.TryGetValue(propertyName, out var collection) && collection.IsLoaded ? collection : null;
        }

        internal IEnumerable<XPBaseCollection> Collections => collections.Values;

        protected virtual void OnSaved()
        {
        }

        protected virtual void OnLoaded()
        {
        }

        /// <summary>
        /// Stores the new value and reports the change: a stored member marks the object as changed
        /// in its session, a reference of a one-to-many association moves the object between the
        /// collections of the old and the new owner.
        /// </summary>
        protected bool SetPropertyValue<T>(string propertyName, ref T propertyValueHolder, T newValue)
        {
            if (EqualityComparer<T>.Default.Equals(propertyValueHolder, newValue))
            {
                return false;
            }

            var oldValue = propertyValueHolder;
            propertyValueHolder = newValue;
            if (!IsLoading && session != null)
            {
                var member = ClassInfo.FindMember(propertyName);
                if (member != null && member.IsPersistent)
                {
                    session.MarkModified(this);
                }

                var partner = member?.AssociationPartner;
                if (partner != null && partner.IsCollection && !member.IsCollection)
                {
                    (oldValue as XPBaseObject)?.GetLoadedCollection(partner.Name)?.InternalRemove(this);
                    (newValue as XPBaseObject)?.GetLoadedCollection(partner.Name)?.InternalAdd(this);
                }
            }

            RaisePropertyChangedEvent(propertyName);
            return true;
        }

        protected void RaisePropertyChangedEvent(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>The collection of an association member, made (and read from the session) on first use.</summary>
        protected XPCollection<T> GetCollection<T>(string propertyName)
        {
            if (!collections.TryGetValue(propertyName, out var collection))
            {
                var member = ClassInfo.FindMember(propertyName) ?? throw new ArgumentException($"{GetType().Name} has no member {propertyName}.");
                collection = CreateCollection<T>(member);
                collections[propertyName] = collection;
            }

            return (XPCollection<T>)collection;
        }

        protected virtual XPCollection<T> CreateCollection<T>(XPMemberInfo property)
        {
            return new XPCollection<T>(session, this, property);
        }

        private Session RequireSession()
        {
            return session ?? throw new InvalidOperationException($"The {GetType().Name} belongs to no session.");
        }
    }

    /// <summary>A persistent object with an integer key numbered by the store.</summary>
    public class XPObject : XPBaseObject
    {
        private int oid;

        public XPObject()
        {
        }

        public XPObject(Session session)
            : base(session)
        {
        }

        [Persistent("OID")]
        [Key(true)]
        public int Oid
        {
            get { return oid; }
            set { SetPropertyValue(nameof(Oid), ref oid, value); }
        }
    }
}
