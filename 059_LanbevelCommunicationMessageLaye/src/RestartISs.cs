/*
 * Keeps a list of restart entries unique by IISNr, compared with CompareTo. AddIS ignores
 * duplicates, so the list constructor collapses repeated numbers. GetIntercomServers returns the
 * numbers in insertion order for starting the restart, and GetIS finds an entry or returns null.
 */
using System;
using System.Collections.Generic;
using Lanbevel.Common;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    internal class RestartISs : List<RestartIS>
    {
        public RestartISs()
        { }

        public RestartISs(IList<IISNr> isNrsToRestart)
        {
            foreach (var isNr in isNrsToRestart)
            {
                AddIS(isNr);
            }
        }

        public void AddIS(IISNr isNr)
        {
            foreach (var item in this)
            {
                if (item.ISNr.CompareTo(isNr) == 0)
                {
                    return;
                }
            }
            Add(new RestartIS(isNr));
        }

        public void RemoveIS(IISNr isNr)
        {
            // Removing inside the foreach works only because the method returns at once, before
            // the enumerator moves on.
            foreach (var item in this)
            {
                if (item.ISNr.CompareTo(isNr) == 0)
                {
                    Remove(item);
                    return;
                }
            }
        }

		/// <summary>
		/// Gets a List of all the IntercomServers to restart
		/// </summary>
		/// <returns>a List of IISNrs</returns>
        public IList<IISNr> GetIntercomServers()
        {
            List<IISNr> isNrs = new List<IISNr>();
            foreach (var item in this)
            {
                isNrs.Add(item.ISNr);
            }

            return isNrs;
        }

        /// <summary>
        /// Searches the list in order and returns null when the number is not listed, which Restart
        /// checks before setting the flag.
        /// </summary>
        public RestartIS GetIS(IISNr isNr)
        {
            foreach (var item in this)
            {
                if (item.ISNr.CompareTo(isNr) == 0)
                {
                    return item;
                }
            }
            return null;
        }
    }
}
