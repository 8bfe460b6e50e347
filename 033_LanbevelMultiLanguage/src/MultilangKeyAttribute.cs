using System;

namespace Lanbevel.MultiLanguage
{
    /// <summary>
    /// Marks an enum member with the key of its translation.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class MultilangKeyAttribute : Attribute
    {
        public MultilangKeyAttribute(string key)
        {
            Key = key;
        }

        public string Key { get; private set; }
    }
}
