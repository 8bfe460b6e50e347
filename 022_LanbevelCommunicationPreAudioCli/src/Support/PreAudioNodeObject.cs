/*
 * Pairs a display name with a node type and an optional Guid key.
 */
using System;

namespace Lanbevel.Communication.PreAudioClient.Support
{
    public class PreAudioNodeObject
    {
        private string _name;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private PreAudioType _nodeType;        
        public PreAudioType NodeType
        {
            get { return _nodeType; }
            set { _nodeType = value; }
        }

        private Guid _key;
        public Guid Key
        {
            get { return _key; }
            set { _key = value; }
        }

        /// <summary>
        /// With no key given, Key is Guid.Empty.
        /// </summary>
        public PreAudioNodeObject(string name, PreAudioType nodeType)
        {
            _name = name;
            _key = Guid.Empty;           
            _nodeType = nodeType;
        }

        public PreAudioNodeObject(string name, Guid key, PreAudioType nodeType)
        {
            _name = name;
            _key = key;            
            _nodeType = nodeType;
        }

        /// <summary>
        /// Returns only the name, so any control or code that calls ToString on the object shows
        /// its name.
        /// </summary>
        public override string ToString()
        {
            return _name;
        } 
    }
}
