/*
 * Maps the base collection's protected Base* methods onto typed list operations and IBindingList,
 * so a binding control can read, add and remove elements directly. Every change made through these
 * members raises ListChanged after the base collection has changed, with the affected index, or
 * Reset and -1 after a clear. Subclasses supply only GetNewElement. Sorting and searching are not
 * supported, and setting an item by index throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;

namespace Lanbevel.Utils.AppConfig
{
    /// <summary>
    /// Typed configuration element collection that can be bound as a list (e.g. to a grid):
    /// new elements come from <see cref="GetNewElement"/>, changes are reported by ListChanged.
    /// </summary>
    public abstract class GenericConfigurationElementCollection<TElement> : ConfigurationElementCollection, IBindingList, IEnumerable<TElement>
        where TElement : BaseConfigurationElement
    {
        public event ListChangedEventHandler ListChanged;

        /// <summary>Creates an element with its defaults (e.g. a free name).</summary>
        protected abstract TElement GetNewElement();

        public TElement AddNew()
        {
            var element = GetNewElement();
            BaseAdd(element);
            // The index is looked up after BaseAdd because the base collection decides where the
            // element goes.
            OnListChanged(ListChangedType.ItemAdded, BaseIndexOf(element));
            return element;
        }

        public void Remove(TElement element)
        {
            int index = BaseIndexOf(element);
            // An element that is not in the collection is ignored, and no event is raised.
            if (index < 0)
                return;
            BaseRemoveAt(index);
            OnListChanged(ListChangedType.ItemDeleted, index);
        }

        public int IndexOf(object value)
        {
            // Anything that is not a ConfigurationElement, null included, gives -1, so
            // IList.Contains returns false for it.
            return value is ConfigurationElement element ? BaseIndexOf(element) : -1;
        }

        public void RemoveAt(int index)
        {
            // There is no range check here, so an invalid index is left to BaseRemoveAt, and the
            // event is raised only after the removal succeeds.
            BaseRemoveAt(index);
            OnListChanged(ListChangedType.ItemDeleted, index);
        }

        public new IEnumerator<TElement> GetEnumerator()
        {
            // The cast to the non-generic IEnumerable selects the base enumerator; an element of
            // another type would throw InvalidCastException here.
            foreach (TElement element in (IEnumerable)this)
                yield return element;
        }

        /// <summary>
        /// A collection is always written when its configuration is saved (Mono's Modified save
        /// mode writes only modified collections and would drop the others from the file).
        /// </summary>
        protected override bool IsModified()
        {
            return true;
        }

        private void OnListChanged(ListChangedType type, int index)
        {
            ListChanged?.Invoke(this, new ListChangedEventArgs(type, index));
        }

        #region IBindingList / IList
        object IBindingList.AddNew() => AddNew();
        bool IBindingList.AllowEdit => true;
        bool IBindingList.AllowNew => true;
        bool IBindingList.AllowRemove => true;
        bool IBindingList.SupportsChangeNotification => true;
        bool IBindingList.SupportsSearching => false;
        bool IBindingList.SupportsSorting => false;
        bool IBindingList.IsSorted => false;
        PropertyDescriptor IBindingList.SortProperty => null;
        ListSortDirection IBindingList.SortDirection => ListSortDirection.Ascending;
        void IBindingList.AddIndex(PropertyDescriptor property) { }
        void IBindingList.RemoveIndex(PropertyDescriptor property) { }
        /// <summary>
        /// SupportsSorting and SupportsSearching return false, so a binding client should not call
        /// these throwing members.
        /// </summary>
        void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction) { throw new NotSupportedException(); }
        void IBindingList.RemoveSort() { throw new NotSupportedException(); }
        int IBindingList.Find(PropertyDescriptor property, object key) { throw new NotSupportedException(); }

        /// <summary>Null for an index without element (e.g. the row index of no focused row).</summary>
        object IList.this[int index]
        {
            get { return index >= 0 && index < Count ? BaseGet(index) : null; }
            set { throw new NotSupportedException(); }
        }

        bool IList.IsReadOnly => false;
        bool IList.IsFixedSize => false;

        int IList.Add(object value)
        {
            BaseAdd((ConfigurationElement)value);
            // IndexOf is used instead of Count - 1 because BaseAdd may place the element
            // elsewhere.
            int index = IndexOf(value);
            OnListChanged(ListChangedType.ItemAdded, index);
            return index;
        }

        void IList.Clear()
        {
            BaseClear();
            // Reset with index -1 tells a bound control to reread the whole list.
            OnListChanged(ListChangedType.Reset, -1);
        }

        bool IList.Contains(object value) => IndexOf(value) >= 0;

        void IList.Insert(int index, object value)
        {
            // The element goes at the requested index, and that same index is reported.
            BaseAdd(index, (ConfigurationElement)value);
            OnListChanged(ListChangedType.ItemAdded, index);
        }

        void IList.Remove(object value)
        {
            // A value of another type is ignored silently, with no event.
            if (value is TElement element)
                Remove(element);
        }
        #endregion
    }
}
