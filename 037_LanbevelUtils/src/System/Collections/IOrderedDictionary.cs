namespace System.Collections
{
    /// <summary>
    /// Die IOrderedDictionary beschreibt Indexzugriffe für ein geordnetes Dictionary.
    /// </summary>
    public interface IOrderedDictionary
    {
        /// <summary>
        /// Index-based access keeps the entries in a fixed order, unlike a plain dictionary.
        /// </summary>
        void Insert(int index, Object key, Object value);

        void RemoveAt(int index);
    }
}
