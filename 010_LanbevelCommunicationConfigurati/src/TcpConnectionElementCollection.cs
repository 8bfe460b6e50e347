/*
 * Holds the TCP connection entries of a configuration section, keyed by each element's Name. One
 * name validator is created in the constructor and passed to every element built by
 * CreateNewElement, so each element checks its name against the keys of this collection. Entries
 * made through GetNewElement get a free name from GetNextFreeName. After the section is read,
 * PostDeserialize sets the start of each name of at least seven characters to DefaultNamePrefix.
 */
using System;
using System.Configuration;
using System.Linq;
using Lanbevel.Utils.AppConfig;

namespace Lanbevel.Communication.Configuration
{
    public class TcpConnectionElementCollection : BaseCommunicationConfigurationElementCollection<TcpConnectionElement>
    {
        #region Constants
        public const string DefaultNamePrefix = "ICX_IP_";
        #endregion

        #region Fields
        /// <summary>
        /// Every element from CreateNewElement receives this same instance; its handler reads the
        /// collection's keys at the moment of each check.
        /// </summary>
        readonly PropertyValidator<string> nameValidator;
        #endregion


        #region Construction
        public TcpConnectionElementCollection()
        {
            nameValidator = new PropertyValidator<string>();
            nameValidator.ValidationRequested += (sender, e) =>
                {
                    // A missing or empty name fails with NoValueGiven and skips the uniqueness
                    // test.
                    if (string.IsNullOrEmpty(e.Data))
                    {
                        e.Valid = false;
                        e.Reason = ValidationFailReason.NoValueGiven;
                        return;
                    }

                    e.Reason = ValidationFailReason.None;
                    // Before assignment, a name that is already a key is refused; after assignment
                    // the element's own key counts once, so only a second copy, such as two
                    // "ICX_IP_1" entries, fails.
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
        public new TcpConnectionElement this[string key]
        {
            // Casts the stored element; BaseGet returns null for an unknown key, so a free name
            // yields null here.
            get { return (TcpConnectionElement)BaseGet(key); }
        }

        public new TcpConnectionElement this[int key]
        {
            get { return (TcpConnectionElement)BaseGet(key); }
        }
        #endregion


        #region Protected
        protected override ConfigurationElement CreateNewElement()
        {
            return new TcpConnectionElement(nameValidator);
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            var el = element as TcpConnectionElement;
            // Elements of any other type get a null key.
            if (el == null)
                return null;

            return el.Name;
        }

        protected override TcpConnectionElement GetNewElement()
        {
            var newElem = (TcpConnectionElement)CreateNewElement();
            // The name is assigned before the element is handed back to the caller.
            newElem.Name = GetNextFreeName();
            return newElem;
        }

        /// <summary>
        /// Each name read from the file has its first seven characters, the length of
        /// DefaultNamePrefix, replaced by the prefix, so "ICX_TC_5" becomes "ICX_IP_5". A stored
        /// name shorter than seven characters is kept as it is.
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
            // Starts at Count + 1: with three entries the first try is ICX_IP_4, then ICX_IP_5 if
            // that is taken, and so on until a name is unused.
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
