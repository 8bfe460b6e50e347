using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanbevel.Communication.Common.Cct
{
    /// <summary>
    /// A list of masters in which Add replaces the data of an entry with the same SisMasterNo
    /// rather than adding a second one.
    /// </summary>
    public class StorageSisMasters : List<StorageSisMaster>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public StorageSisMasters()
        {
            this.CurrentSisMaster = null;
        }

        #region Properties

        /// <summary>
        /// CurrentSisMaster
        /// </summary>
        public StorageSisMaster CurrentSisMaster { get; set; }

        #endregion
        
        #region Methods

        /// <summary>
        /// Check and find at the storage SisMasters
        /// </summary>
        /// <param name="sisMasterNo"></param>
        /// <returns>SisMasterData if no exists it returns null</returns>
        public StorageSisMaster GetSisMaster(uint sisMasterNo)
        {
            return this.FirstOrDefault(sisMaster => sisMaster.SisMasterNo == sisMasterNo);
        }

        /// <summary>
        /// Add a StorageSisMaster Instance
        /// </summary>
        /// <param name="sisMasterData"></param>
        public void Add(StorageSisMaster sisMasterData)
        {
            // This Add hides List.Add, so the merge runs only when called on a StorageSisMasters
            // reference; a List<StorageSisMaster> reference adds duplicates.
            foreach (var setting in this)
            {
               // An entry equal by number and data means nothing to do.
               if (setting.CompareTo(sisMasterData) == 0) return;
                if (setting.SisMasterNo.CompareTo(sisMasterData.SisMasterNo) == 0)
                {
                    // Same number but different data: the existing object is kept and only its
                    // Data is replaced, so references to it stay valid.
                    setting.Data = sisMasterData.Data;
                    return;
                }
            }

            base.Add(sisMasterData);
        }

        #endregion
    }
}
