/*
 * Keeps a list of Guid keys with no duplicates, so the constructor and Add both drop repeats: keys
 * (a, b, a) leave two entries.
 */
using System;
using System.Collections;

namespace Lanbevel.Communication.PreAudioClient.Support
{
    /// <summary>
    /// ArrayList - only Guid
    /// </summary>
    public class DragObject : ArrayList
    {
        public DragObject()
        {
        }

        public DragObject(params Guid[] keys)
        {            
            foreach (Guid g in keys)
            {
                //Keine doppelten Einträge
                if (!Contains(g))
                {
                    Add(g);
                }
            }
        }

        /// <summary>
        /// A value that is not a Guid, or is already in the list, is not stored and 0 is returned,
        /// which is also the index of the first stored item.
        /// </summary>
        public override int Add(object value)
        {
            if (value is Guid && !Contains(value))
                return base.Add(value);
            else
                return 0;
        }               
    }
}
