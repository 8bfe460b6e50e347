/*
 * Holds control desk storage entries, merged on Add by IS number and call number, with
 * CurrentEE880ControlDesk as a slot the list itself never sets. Replace swaps out every desk of
 * one IS number for those of another list, and CalcChecksums asks each desk to recompute its
 * checksum.
 */
using System.Collections.Generic;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.Common.Cct
{
    public class StorageEE880ControlDesks : List<StorageEE880ControlDesk>
    {
        private StorageEE880ControlDesk currentEE880ControlDesk;

        public StorageEE880ControlDesk CurrentEE880ControlDesk
        {
            get { return this.currentEE880ControlDesk; }
            set { this.currentEE880ControlDesk = value; }
        }

        public StorageEE880ControlDesk GetEE880ControlDesk(ICallNr callNr)
        {
            // Matches on call number alone, so when the same call number exists under several IS
            // numbers the first in list order is returned; null when none match.
            foreach (StorageEE880ControlDesk storageEE880ControlDesk in this)
            {
                if (callNr.CompareTo(storageEE880ControlDesk.CallNr) == 0)
                {
                    return storageEE880ControlDesk;
                }
            }

            return null;
        }

        public void Add(StorageEE880ControlDesk ee880ControlDesk)
        {
            foreach (StorageEE880ControlDesk storageEE880ControlDesk in this)
            {
                if (storageEE880ControlDesk.CompareTo(ee880ControlDesk) == 0)
                {
                    return;
                }

                // Same IS and call number but different content: the existing entry takes over the
                // new config and key config data and keeps its place in the list.
                if (storageEE880ControlDesk.ISNr.CompareTo(ee880ControlDesk.ISNr) == 0 &&
                     storageEE880ControlDesk.CallNr.CompareTo(ee880ControlDesk.CallNr) == 0)
                {
                    storageEE880ControlDesk.ConfigData = ee880ControlDesk.ConfigData;
                    storageEE880ControlDesk.KeyConfigData = ee880ControlDesk.KeyConfigData;
                    return;
                }
            }

            base.Add(ee880ControlDesk);
        }

        public void CalcChecksums()
        {
            foreach (StorageEE880ControlDesk storageEE880ControlDesk in this)
            {
                storageEE880ControlDesk.CalcChecksum();
            }
        }

        public void Replace(IISNr isNr, StorageEE880ControlDesks controlDesks)
        {
            // Matches are collected first because removing items inside the foreach would break
            // the enumeration.
            List<StorageEE880ControlDesk> itemsToRemove = new List<StorageEE880ControlDesk>();

            foreach (StorageEE880ControlDesk currentDesk in this)
            {
                if (currentDesk.ISNr.CompareTo(isNr) == 0)
                {
                    itemsToRemove.Add(currentDesk);
                }
            }

            foreach (StorageEE880ControlDesk desk in itemsToRemove)
            {
                Remove(desk);
            }

            foreach (StorageEE880ControlDesk desk in controlDesks)
            {
                // Goes through Add, so incoming desks that match an existing IS and call number
                // are merged into that entry rather than added twice.
                Add(desk);
            }
        }
    }
}
