using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Lanbevel.Utils.Misc
{
    /// <summary>
    /// Base for classes that tell bound views about changed properties.
    /// </summary>
    public abstract class NotifyPropertyBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Stores value in field when it differs, then raises PropertyChanged for each name (the
        /// property itself and those derived from it). Returns whether the value changed.
        /// </summary>
        protected bool SetPropertyValue<T>(ref T field, T value, params string[] propertyNames)
        {
            return SetPropertyValue(ref field, value, null, null, propertyNames);
        }

        /// <summary>
        /// Stores value in field when it differs; beforeNotify runs after the store and before
        /// PropertyChanged is raised for each name, afterNotify runs after that. Either action may be
        /// null. Returns whether the value changed.
        /// </summary>
        protected bool SetPropertyValue<T>(ref T field, T value, Action beforeNotify, Action afterNotify, params string[] propertyNames)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            beforeNotify?.Invoke();
            foreach (var propertyName in propertyNames)
            {
                RaisePropertyChanged(propertyName);
            }
            afterNotify?.Invoke();
            return true;
        }
    }
}
