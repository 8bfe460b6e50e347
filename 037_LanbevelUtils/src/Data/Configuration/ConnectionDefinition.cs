/*
 * Holds one named connection entry: a type name plus a string-keyed property bag, with an
 * XML-serializable view of the same bag. The dictionary in Properties is the single store.
 * PropertyItems rebuilds an array from it on read and refills it on write, so XmlSerializer sees
 * name/value pairs while code uses GetProperty and SetProperty. Name and Type serialize as child
 * elements, and each property as a property element with name and value attributes.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Lanbevel.Utils.Data.Configuration
{
    [Serializable]
    [XmlRoot("connection")]
    public class ConnectionDefinition
    {
        #region Constructors

        /// <summary>
        /// Starts with an empty dictionary so GetProperty, SetProperty and PropertyItems work
        /// without a null check.
        /// </summary>
        public ConnectionDefinition()
        {
            Properties = new Dictionary<string, object>();
        }

        public ConnectionDefinition(string name, string type) : this()
        {
            Name = name;
            Type = type;
        }

        public ConnectionDefinition(string name, string type, Dictionary<string, object> properties) : this(name, type)
        {
            // The caller's dictionary itself is stored, replacing the empty one, so later changes
            // through either reference show in both. A null argument leaves Properties null, which
            // only GetProperty tolerates.
            Properties = properties;
        }

        #endregion

        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("type")]
        public string Type { get; set; }

        #region Instance Properties

        /// <summary>
        /// Hidden from XmlSerializer, which cannot serialize a Dictionary; PropertyItems stands in
        /// for it.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, object> Properties { get; private set; }

        #region PropertyItems

        [XmlArray("properties")]
        [XmlArrayItem("property")]
        public PropertyItem[] PropertyItems
        {
            get
            {
                // Every key and value is cast to string, so the bag must hold only strings or this
                // getter throws InvalidCastException.
                var propItems = new PropertyItem[Properties.Values.Count];
                int cnt = 0;
                foreach (object key in Properties.Keys)
                {
                    propItems[cnt++] = new PropertyItem((string)key, (string)Properties[(string)key]);
                }
                return propItems;
            }
            set
            {
                // Clears first so deserialized items replace existing entries rather than merge
                // with them. A duplicate PropertyName in the array throws from Dictionary.Add, and
                // a null array just empties the bag.
                Properties.Clear();
                if (value != null)
                {
                    Array.ForEach(value, item => Properties.Add(item.PropertyName, item.PropertyValue));
                }
            }
        }

        #endregion

        #endregion

        #region Instance Methods

        /// <summary>
        /// Returns defaultValue when the bag is null or lacks the key; a stored value is cast to
        /// string.
        /// </summary>
        public string GetProperty(string propertyName, string defaultValue)
        {
            object propValue;
            if (Properties == null || !Properties.TryGetValue(propertyName, out propValue))
            {
                return defaultValue;
            }

            return (string)propValue;
        }

        /// <summary>
        /// Null removes an existing key and is ignored for an absent one, so this method never
        /// stores null; any other value is added or overwritten.
        /// </summary>
        public void SetProperty(string name, string propValue)
        {
            object currentValue;
            if (Properties.TryGetValue(name, out currentValue))
            {
                if (propValue == null)
                {
                    Properties.Remove(name);
                }
                else
                {
                    Properties[name] = propValue;
                }
            }
            else if (propValue != null)
            {
                Properties.Add(name, propValue);
            }
        }

        #endregion

        #region Nested Types

        #region PropertyItem

        [Serializable]
        [XmlRoot("property")]
        public class PropertyItem
        {
            #region Constructors

            public PropertyItem()
            {
            }

            public PropertyItem(string propName, string propValue)
            {
                PropertyName = propName;
                PropertyValue = propValue;
            }

            #endregion

            #region Instance Properties

            [XmlAttribute("name")]
            public string PropertyName { get; set; }

            [XmlAttribute("value")]
            public string PropertyValue { get; set; }

            #endregion
        }

        #endregion

        #endregion
    }
}
