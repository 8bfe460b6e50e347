using Lanbevel.Common;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;
using log4net;
using System;
using System.Collections.Generic;
using Lanbevel.Communication.Common.Cct.Download.ScriptSupport;
using Lanbevel.Utils.Functions;

namespace Lanbevel.Communication.Common.Cct.Download
{
    /// <summary>Matrix Control desk configuration.</summary>
    public class StorageEE880ControlDesks : List<StorageEE880ControlDesk>
    {
        /// <summary>Current support</summary>
        private StorageEE880ControlDesk currentEE880ControlDesk;

        /// <summary>Get support installed at current station object.</summary>
        public StorageEE880ControlDesk CurrentEE880ControlDesk
        {
            get => currentEE880ControlDesk;
            set => currentEE880ControlDesk = value;
        }

        /// <summary>Retrieves an existing control desk object.</summary>
        /// <param name="callNr">Call number.</param>
        /// <returns>Corresponding control desk object, if no object could be found <code>null</code> is returned.</returns>
        public StorageEE880ControlDesk GetEE880ControlDesk(ICallNr callNr)
        {
            foreach (StorageEE880ControlDesk aut in this)
            {
                // The first desk with an equal call number wins. The IS number is not compared, so
                // desks on different stations can match each other.
                if (callNr.CompareTo(aut.CallNr) == 0)
                {
                    return aut;
                }
            }
            return null;
        }

        /// <summary>Adds an EE880 support object.</summary>
        /// <param name="ee880ControlDesk">Matrix Control desk support object to add.</param>
        public new void Add(StorageEE880ControlDesk ee880ControlDesk)
        {
            // if EE880 support already exists, return without adding
            foreach (StorageEE880ControlDesk aut in this)
            {
                if (aut.CompareTo(ee880ControlDesk) == 0)
                {
                    return;
                }
                if (aut.ISNr.CompareTo(ee880ControlDesk.ISNr) == 0 &&
                    aut.CallNr.CompareTo(ee880ControlDesk.CallNr) == 0)
                {
                    // OP station with same call number already exists: replace config data
                    aut.ConfigData = ee880ControlDesk.ConfigData;
                    aut.KeyConfigData = ee880ControlDesk.KeyConfigData;
                    return;
                }
            }

            // new EE880 support is added to list
            base.Add(ee880ControlDesk);
        }

        /// <summary>Calculate checksums of all EE880 support.</summary>
        public void CalcChecksums()
        {
            foreach (StorageEE880ControlDesk aut in this)
            {
                aut.CalcChecksum();
            }
        }

        /// <summary>Replace all EE880 support of IS station</summary>
        /// <param name="isNr">IS station number</param>
        /// <param name="controlDesks">List of EE880 support</param>
        public void Replace(IISNr isNr, StorageEE880ControlDesks controlDesks)
        {
            // first, delete all existing EE880 support of checked IS station
            List<StorageEE880ControlDesk> deleteList = new List<StorageEE880ControlDesk>();
            // Matches are collected before removal, because removing items from a List while
            // enumerating it throws.
            foreach (StorageEE880ControlDesk aut in this)
            {
                if (aut.ISNr.CompareTo(isNr) == 0)
                {
                    deleteList.Add(aut);
                }
            }
            foreach (StorageEE880ControlDesk ee880ControlDesk in deleteList)
            {
                Remove(ee880ControlDesk);
            }

            // then, add all EE880 support from station configuration file
            foreach (StorageEE880ControlDesk ee880ControlDesk in controlDesks)
            {
                // The override Add is used, so entries in the new list that duplicate one another
                // collapse or update instead of being added twice.
                Add(ee880ControlDesk);
            }
        }
    }
}
