using System;
using System.Collections.Generic;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Represents a list of unique <see cref="IISNr"/>s.
    /// </summary>
    internal class UniqueISNrList : List<IISNr>
    {
        /// <summary>
        /// Add an <see cref="IISNr"/> to the list, only if it is not already in it.
        /// </summary>
        public new void Add(IISNr isNr)
        {
            if (!Contains(isNr))
            {
                base.Add(isNr);
            }
        }

        /// <summary>
        /// Checks if the list contains an <see cref="IISNr"/>.
        /// </summary>
        public bool Contains(IISNr isNr)
        {
            foreach (IISNr isNum in this)
            {
                if (isNum.CompareTo(isNr) == 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
