using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanbevel.Utils.ExtensionMethods
{
    /// <summary>
    /// Dictionary Extensions.
    /// </summary>
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Get a value from the specified dictionary, make sure you don't get a null exception
        /// </summary>
        /// <returns>The value that matches the key or default(<typeparam name="TValue"/>) if key was not found.</returns>
        public static TValue With<TKey, TValue>(this IDictionary<TKey, TValue> source, TKey key)
        {
            return With(source, key, k => default(TValue));
        }

        /// <summary>
        /// Get a value from the specified dictionary, make sure you don't get a null exception.
        /// </summary>
        /// <returns>The value that matches the key or the <param name="defaultValue"/>if key was not found.</returns>
        public static TValue With<TKey, TValue>(this IDictionary<TKey, TValue> source, TKey key, TValue defaultValue)
        {
            return With(source, key, k => defaultValue);
        }

        /// <summary>
        /// Get a value from the specified dictionary, make sure you don't get a null exception.
        /// </summary>
        /// <returns>The value that matches the key or the result of calling the <param name="factory"/> function.</returns>
        public static TValue With<TKey, TValue>(this IDictionary<TKey, TValue> source, TKey key, Func<TKey, TValue> factory)
        {
            TValue value;
            // A null dictionary is treated like a missing key, so the factory result is returned
            // instead of an exception being thrown.
            if (source != null && source.TryGetValue(key, out value))
                return value;
            return factory(key);
        }

        /// <summary>
        /// Adds an item to a Dictionary, if it already exists it will update the existing item.
        /// </summary>
        /// <param name="source">The dictionary.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value for the key. In case it already exists.</param>
        /// <param name="update">The update logic</param>
        /// <typeparam name="TKey">The type of the key.</typeparam>
        /// <typeparam name="TValue">The type of the value.</typeparam>
        public static void AddOrUpdate<TKey, TValue>(this IDictionary<TKey, TValue> source, TKey key, TValue value, Func<TKey, TValue, TValue> update)
        {
            TValue currentValue;
            // An existing key is replaced by update(key, old) and the value argument is ignored. A
            // new key stores value as it is. A null source throws.
            if (source.TryGetValue(key, out currentValue))
                source[key] = update(key, currentValue);
            else
                source.Add(key, value);
        }
    }
}
