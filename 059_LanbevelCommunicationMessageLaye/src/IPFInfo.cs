/*
 * Keeps per-IS bookkeeping. PFInfos is a list of PFInfo entries, one per IISNr, and each entry
 * holds its download items and a list of working-function callbacks. GetPFInfo works as
 * get-or-create, so callers never get null, and repeated calls with the same number return the
 * same entry.
 */
using System;
using System.Collections.Generic;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    internal class PFInfos : List<PFInfo>
    {
        /// <summary>
        /// Searches the list in order, testing equality with CompareTo. When no entry matches, a
        /// new empty PFInfo is appended and returned, so each unknown number grows the list by one.
        /// </summary>
        public PFInfo GetPFInfo(IISNr isNr)
        {
            foreach (PFInfo item in this)
            {
                if (item.ISNr.CompareTo(isNr) == 0)
                {
                    return item;
                }
            }
            PFInfo newPFInfo = new PFInfo(isNr);

            Add(newPFInfo);

            return newPFInfo;
        }
    }

    internal class PFInfo
    {
        private IISNr isNr;

        private KindOfDLItems items;
        private List<WorkingFunctionCallback> workingFunctions;

        public PFInfo(IISNr isNr)
        {
            this.isNr = isNr;
            items = new KindOfDLItems();
            workingFunctions = new List<WorkingFunctionCallback>();
        }

        public IISNr ISNr
        {
            get
            {
                return isNr;
            }
        }

        public KindOfDLItems Items
        {
            get
            {
                return items;
            }
        }

        public List<WorkingFunctionCallback> WorkingFunctions
        {
            get
            {
                return workingFunctions;
            }
        }

        public void AddItem(KindOfDLItem item)
        {
            items.Add(item);
        }

        public bool WorkingFunctionsDefined()
        {
            if (workingFunctions.Count > 0)
            {
                return true;
            }
            return false;
        }
    }
}
