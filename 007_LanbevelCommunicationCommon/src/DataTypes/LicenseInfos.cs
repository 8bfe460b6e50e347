/*
 * Holds what is known about one license on an IS: the IS number, a target IS for a move, an
 * address and a list of data entries of mixed kinds. Typed properties such as LiveData, ActCode
 * and RuntimeKey find entries in that list by their LicEntryType, and the setters replace entries
 * of that kind. Clone copies the record and each entry, and CompareTo matches records, stopping at
 * the live data license index when both sides have live data. LicenseInfos is a plain list of
 * these records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.Common.DataTypes
{
    public class LicenseInfos : List<ILicenseInfo>, ILicenseInfos
    {
        public LicenseInfos() { }
    }

    public class LicenseInfo : ILicenseInfo
    {
        /// <summary>
        /// Entries keep insertion order, and several may share an entry type, such as multiple sync
        /// commands.
        /// </summary>
        private IList<ILicenseDataBase> licenseData;

        #region Construction

        /// <summary>
        /// Creates empty IS numbers and an empty address so Clone and CompareTo can use them.
        /// </summary>
        public LicenseInfo()
        {
            this.ISNr = new ISNr();
            this.MoveLicenseToISNr = new ISNr();
            this.Address = new Address();
            this.licenseData = new List<ILicenseDataBase>();
        }

        /// <summary>
        /// isNr and address are stored as given; only a null move target is replaced by an empty
        /// ISNr.
        /// </summary>
        public LicenseInfo(IISNr isNr, IAddress address, IISNr moveLicenseToISNr)
        {
            this.ISNr = isNr;
            if (moveLicenseToISNr != null)
            {
                this.MoveLicenseToISNr = moveLicenseToISNr;
            }
            else
            {
                this.MoveLicenseToISNr = new ISNr();
            }
            this.Address = address;
            this.licenseData = new List<ILicenseDataBase>();
        }

        public LicenseInfo(IISNr isNr, IAddress address)
            : this(isNr, address, new ISNr())
        {
        }

        #endregion  // Construction

        #region Properties

        public IISNr ISNr { get; set; }

        public IISNr MoveLicenseToISNr { get; set; }

        public IAddress Address { get; set; }

        public IList<ILicenseDataBase> LicenseData
        {
            get
            {
                return this.licenseData;
            }
            set
            {
                this.licenseData = value;
            }
        }

        /// <summary>
        /// Null when no live data entry exists or the matching entry is not an ILicLiveData.
        /// </summary>
        public ILicLiveData LiveData
        {
            get
            {
                return this.GetDataOfType(LicenseEntryTypes.LicenseLiveData) as ILicLiveData;
            }
        }

        public ILicActivationCode ActCode
        {
            get
            {
                return this.GetDataOfType(LicenseEntryTypes.ActivationCode) as ILicActivationCode;
            }
            // Removes every existing activation code before adding the new one, so ActCode returns
            // it afterwards; the value must implement ILicenseDataBase or the cast throws.
            set
            {
                this.RemoveDataOfType(LicenseEntryTypes.ActivationCode);
                this.LicenseData.Add((ILicenseDataBase)value);
            }
        }

        /// <summary>
        /// Read-only; deactivation codes reach the list through LicenseData.
        /// </summary>
        public ILicActivationCode DeactCode
        {
            get
            {
                return this.GetDataOfType(LicenseEntryTypes.DeactivationCode) as ILicActivationCode;
            }
        }

        /// <summary>
        /// Builds a new list on each call, so adding to or removing from it leaves LicenseData
        /// unchanged.
        /// </summary>
        public IList<ILicSyncCommand> SyncCmds
        {
            get
            {
                return this.GetDataListOfType(LicenseEntryTypes.SyncCommand).OfType<ILicSyncCommand>().ToList();
            }
        }

        public ILicRuntimeKey RuntimeKey
        {
            get
            {
                return this.GetDataOfType(LicenseEntryTypes.RuntimeKey) as ILicRuntimeKey;
            }
            // Setting null clears every runtime key entry without adding one.
            set
            {
                this.RemoveDataOfType(LicenseEntryTypes.RuntimeKey);
                if (value != null)
                {
                    this.LicenseData.Add((ILicenseDataBase)value);
                }
            }
        }

        public string LicenseKey
        {
            get
            {
                // Read once into a local, since each LiveData access scans the whole entry list.
                ILicLiveData liveData = this.LiveData;
                if (liveData == null)
                {
                    return string.Empty;
                }
                return liveData.LicenseKey;
            }
        }

        #endregion  // Properties
 
        #region Public methods

        /// <summary>
        /// Removes all entries of the type; i-- keeps the loop from skipping the entry that shifts
        /// into the removed slot, and null entries are passed over.
        /// </summary>
        public void RemoveDataOfType(LicenseEntryTypes entryType)
        {
            for (int i=0; i<this.licenseData.Count; i++)
            {
                ILicenseDataBase data = this.licenseData[i];
                if ((data != null) && (data.LicEntryType == entryType))
                {
                    this.licenseData.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// ISNr, MoveLicenseToISNr and Address must be non-null; each data entry is copied through
        /// its own Clone.
        /// </summary>
        public object Clone()
        {
            ILicenseInfo clone = new LicenseInfo();
            clone.ISNr = (IISNr)this.ISNr.Clone();
            clone.MoveLicenseToISNr = (IISNr)this.MoveLicenseToISNr.Clone();
            clone.Address = (IAddress)this.Address.Clone();

            foreach (ILicenseDataBase dataBlock in this.licenseData)
            {
                clone.LicenseData.Add((ILicenseDataBase)dataBlock.Clone());
            }
            
            return clone;
        }

        /// <summary>
        /// Orders by IS number, then by move target. If both records have live data, the license
        /// index difference is returned and nothing else is compared, e.g. index 3 against 5 gives
        /// -2. Otherwise the addresses are compared, then the entries pairwise in list order,
        /// returning the first nonzero result, or 1 when the entry counts differ.
        /// </summary>
        public int CompareTo(ILicenseInfo other)
        {
            int ret = ISNr.CompareTo(other.ISNr);
            if (ret != 0)
            {
                return ret;
            }

            ret = this.MoveLicenseToISNr.CompareTo(other.MoveLicenseToISNr);
            if (ret != 0)
            {
                return ret;
            }

            if ((this.LiveData != null) && (other.LiveData != null))
            {
                return this.LiveData.LicenseIndex - other.LiveData.LicenseIndex;
            }
            ret = this.Address.CompareTo(other.Address);
            if (ret != 0)
            {
                return ret;
            }

            if (this.licenseData.Count == other.LicenseData.Count)
            {
                for (int i = 0; ((i < this.licenseData.Count) && (ret == 0)); i++)
                {
                    ret = this.licenseData[i].CompareTo(other.LicenseData[i]);
                }
                return ret;
            }
            else
            {
                return 1;
            }
        }

        #endregion  // Public methods

        #region Private methods

        /// <summary>
        /// Scans the whole list without stopping, so with several entries of one type the last one
        /// is returned; null when there is none.
        /// </summary>
        private ILicenseDataBase GetDataOfType(LicenseEntryTypes entryType)
        {
            ILicenseDataBase retData = null;
            foreach (ILicenseDataBase dataBlock in this.licenseData)
            {
                if (dataBlock.LicEntryType == entryType)
                {
                    retData = dataBlock;
                }
            }
            return retData;
        }

        /// <summary>
        /// Collects every entry of the type in list order into a new list.
        /// </summary>
        private IList<ILicenseDataBase> GetDataListOfType(LicenseEntryTypes entryType)
        {
            IList<ILicenseDataBase> retData = new List<ILicenseDataBase>();
            foreach (ILicenseDataBase dataBlock in this.licenseData)
            {
                if (dataBlock.LicEntryType == entryType)
                {
                    retData.Add(dataBlock);
                }
            }
            return retData;
        }

        #endregion  // Private methods
    }
}
