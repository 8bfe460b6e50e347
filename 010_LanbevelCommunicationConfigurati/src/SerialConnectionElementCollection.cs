/*
 * Holds the serial connection entries of a configuration section, keyed by each element's Name.
 * The constructor builds one name validator, and CreateNewElement hands it to every element it
 * makes, so each element checks its name against the keys of the collection that created it.
 * GetNewElement gives new entries a generated name from GetNextFreeName. After loading from the
 * file, PostDeserialize moves each long enough name onto DefaultNamePrefix.
 */
using System;
using System.Configuration;
using System.Linq;
using Lanbevel.Utils.AppConfig;

namespace Lanbevel.Communication.Configuration
{
    public class SerialConnectionElementCollection : BaseCommunicationConfigurationElementCollection<SerialConnectionElement>
    {
        #region Constants
        public const string DefaultNamePrefix = "ICX_";
        #endregion

        #region Fields
        /// <summary>
        /// Shared by all elements this collection creates; its handler reads the collection's keys
        /// at the moment of the check, so the result follows the current contents.
        /// </summary>
        readonly PropertyValidator<string> nameValidator;
        #endregion


        #region Construction
        public SerialConnectionElementCollection()
        {
            nameValidator = new PropertyValidator<string>();
            nameValidator.ValidationRequested += (sender, e) =>
                {
                    // A null or empty name is rejected with NoValueGiven before any key lookup.
                    if (string.IsNullOrEmpty(e.Data))
                    {
                        e.Valid = false;
                        e.Reason = ValidationFailReason.NoValueGiven;
                        return;
                    }

                    e.Reason = ValidationFailReason.None;
                    // Before the value is set, the name must not be a key yet; afterwards the
                    // element's own key is already counted, so one occurrence passes and two, as
                    // with a second "ICX_2", fail.
                    if (e.BeforeSetValue)
                        e.Valid = BaseGet(e.Data) == null;
                    else
                        e.Valid = BaseGetAllKeys().Count(x => x.Equals(e.Data)) < 2;
                };

            // Schickt die NewElement-Action ab und setzt anschliessend den Cursor auf das erste Element
            Remove(AddNew());
        }
        #endregion


        #region Indexer
        /// <summary>
        /// Hides the base indexer and casts the stored element; an unknown name gives null, which
        /// ends the loop in GetNextFreeName.
        /// </summary>
        public new SerialConnectionElement this[string key] => (SerialConnectionElement)BaseGet(key);

        public new SerialConnectionElement this[int key] => (SerialConnectionElement)BaseGet(key);
        #endregion


        #region Protected
        protected override ConfigurationElement CreateNewElement()
        {
            return new SerialConnectionElement(nameValidator);
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            var el = element as SerialConnectionElement;
            // An element of another type yields a null key.
            if (el == null)
                return null;

            return el.Name;
        }

        protected override SerialConnectionElement GetNewElement()
        {
            var newElem = (SerialConnectionElement)CreateNewElement();
            // The generated name is set here, before the element is returned to the caller.
            newElem.Name = GetNextFreeName();
            return newElem;
        }

        /// <summary>
        /// Each name read from the file has its first four characters, the length of
        /// DefaultNamePrefix, replaced by the prefix, so "ABC_7" becomes "ICX_7". A stored name
        /// shorter than four characters is kept as it is.
        /// </summary>
        protected override void PostDeserialize()
        {
            base.PostDeserialize();
            foreach (var connectionElement in this)
                if (connectionElement.Name.Length >= DefaultNamePrefix.Length)
                    connectionElement.Name = DefaultNamePrefix + connectionElement.Name.Substring(DefaultNamePrefix.Length);
        }
        #endregion


        #region Private
        string GetNextFreeName()
        {
            // Numbering starts at Count + 1 and climbs until a name is unused: with two entries it
            // tries ICX_3, and if that is taken, ICX_4.
            int number = Count + 1;

            string name;
            do
            {
                name = string.Format("{0}{1}", DefaultNamePrefix, number++);
            }
            while (this[name] != null);

            return name;
        }
        #endregion
    }
}
