/*
 * Collection helpers for the download model. KindOfDLs lists downloads and answers lookups by
 * IISNr or by item, returning the first match in list order or null. KindOfDLItems lists the items
 * of one download, filters or removes them by IISNr, and orders two item lists for
 * KindOfDL.CompareTo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanbevel.Communication.Common.Cct.Download;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.Common.Defines;
using Lanbevel.Communication.Common;

namespace Lanbevel.Communication.MessageLayer
{
    internal class KindOfDLs : List<KindOfDL>
    {
        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger("MessageLayer");

        /// <summary>
        /// Searches only downloads working on Extended or All devices. It returns the
        /// DownloadClassFile of the first such download that has an item for the number, and that
        /// value is null for downloads built without a class file.
        /// </summary>
        public ISDownloadClass GetISDownloadClass(IISNr isNr)
        {
            foreach (KindOfDL kindOfDL in this)
            {
                if ((kindOfDL.WorkingOn == DeviceTypes.Extended) || (kindOfDL.WorkingOn == DeviceTypes.All))
                {
                    foreach (var item in kindOfDL.Items)
                    {
                        if (item.ISNr.CompareTo(isNr) == 0)
                        {
                            return kindOfDL.DownloadClassFile;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike GetISDownloadClass, this counts only Extended downloads and leaves out All. It
        /// returns the matching item's own current class rather than the download's class file.
        /// </summary>
        public ISDownloadClass GetOldISDownloadClass(IISNr isNr)
        {
            foreach (KindOfDL kindOfDL in this)
            {
                if (kindOfDL.WorkingOn == DeviceTypes.Extended)
                {
                    foreach (var item in kindOfDL.Items)
                    {
                        if (item.ISNr.CompareTo(isNr) == 0)
                        {
                            return item.DLClassCurrent;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// KindOfDLItem does not override Equals, so this matches by reference and finds the
        /// download that holds this exact item instance. Any exception is logged and null is
        /// returned.
        /// </summary>
        public KindOfDL GetKindOfDLOnItem(KindOfDLItem item)
        {
            try
            {
                foreach (KindOfDL kindOfDL in this)
                {
                    foreach (var kindOfDLItem in kindOfDL.Items)
                    {
                        if (item.Equals(kindOfDLItem))
                        {
                            return kindOfDL;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("Exception in methode \"GetKindOfDLOnItem\"!", e);
            }
            return null;
        }
    }

    /// <summary>
    /// Represents a collection of <see cref="KindOfDLItem"/>s.
    /// </summary>
    public class KindOfDLItems : List<KindOfDLItem>, IComparable<KindOfDLItems>
    {
        /// <summary>
        /// Returns all items assigned to the given <see cref="IISNr"/>.
        /// </summary>
        public KindOfDLItems GetItemsForIS(IISNr isNr)
        {
            KindOfDLItems itemsForIS = new KindOfDLItems();
            foreach (var item in this)
            {
                if (item.ISNr.CompareTo(isNr) == 0)
                {
                    itemsForIS.Add(item);
                }
            }
            return itemsForIS;
        }

        /// <summary>
        /// Removes the items without marking them as restarted.
        /// </summary>
        public void RemoveIS(IISNr isNr)
        {
            RemoveIS(isNr, false);
        }

        /// <summary>
        /// Removes all items assigned to the given <see cref="IISNr"/>.
        /// </summary>
        /// <param name="isNr">IntercomServer of the items to remove.</param>
        /// <param name="hasBeenRestarted">If true, the removed items are marked as restarted.</param>
        public void RemoveIS(IISNr isNr, bool hasBeenRestarted)
        {
            // Matches are collected first and removed in a second pass, because removing from a
            // List while a foreach is enumerating it throws.
            List<KindOfDLItem> itemsToRemove = new List<KindOfDLItem>();
            foreach (var item in this)
            {
                if (item.ISNr.CompareTo(isNr) == 0)
                {
                    if (hasBeenRestarted)
                    {
                        item.Restarted = true;
                    }
                    itemsToRemove.Add(item);
                }
            }
            foreach (var item in itemsToRemove)
            {
                Remove(item);
            }
        }

        #region IComparable Member

        /// <summary>
        /// Lists of different lengths are ordered by count alone. For equal counts, each item here
        /// is looked up in other, and the first item with no equal partner decides the result
        /// through its comparison with the last item of other. Example: counts 2 and 2, item A has
        /// no match and A.CompareTo(lastOther) is -1, so -1 is returned.
        /// </summary>
        public int CompareTo(KindOfDLItems other)
        {
            if (Count > other.Count)
            {
                return 1;
            }
            if (Count < other.Count)
            {
                return -1;
            }

            foreach (var item in this)
            {
                int result = 1;
                foreach (var otherItem in other)
                {
                    result = item.CompareTo(otherItem);
                    if (result == 0)
                    {
                        break;
                    }
                }
                if (result != 0)
                {
                    return result;
                }
            }
            return 0;
        }

        #endregion
    }
}
