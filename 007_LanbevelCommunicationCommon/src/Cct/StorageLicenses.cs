using System;
using System.Collections;
using System.Collections.Generic;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Defines;

namespace Lanbevel.Communication.Common.Cct
{
    /// <summary>
    /// Class to store all licenses
    /// </summary>
    public class StorageLicenses : ICloneable, IEnumerable<StorageLicenseData>
    {
        #region Members

        /// <summary>
        /// Holds the entries in insertion order; duplicates are kept, since neither Add nor import
        /// checks for them.
        /// </summary>
        private readonly List<StorageLicenseData> licenseData = new List<StorageLicenseData>();

        private LicenseFeatureLevels featureLevels = new LicenseFeatureLevels();

        #endregion

        #region Public Methods

        /// <summary>
        /// Import license infos to storage licenses
        /// </summary>
        /// <param name="licenseInfos"></param>
        public void ImportLicenseInfos(ILicenseInfos licenseInfos)
        {
            // Only the license list is reset here; featureLevels keeps whatever earlier Add calls
            // put in it, and the imported entries are not added to it.
            licenseData.Clear();
            foreach (var licenseInfo in licenseInfos)
            {
                licenseData.Add(new StorageLicenseData(licenseInfo));
            }
        }

        /// <summary>
        /// Export storage licenses to license infos
        /// </summary>
        /// <returns></returns>
        public ILicenseInfos ExportLicenseInfos()
        {
            ILicenseInfos licenseInfos = new LicenseInfos();
            // The loop variable hides the field of the same name; inside the loop it is one entry.
            foreach (var licenseData in licenseData)
            {
                licenseInfos.Add(licenseData.LicenseInfo);
            }
            return licenseInfos;
        }
        /// <summary>
        /// Adds a lizenz to storage
        /// </summary>
        /// <param name="storageLicenseData"></param>
        public void Add(StorageLicenseData storageLicenseData)
        {
            licenseData.Add(storageLicenseData);
            // Add is the only path that feeds featureLevels, so licenses brought in by
            // ImportLicenseInfos never affect GetFeatureLevel.
            featureLevels.Add(storageLicenseData);
        }

        /// <summary>
        /// Check Feature level
        /// </summary>
        /// <param name="address"></param>
        /// <param name="cardCategory"></param>
        /// <returns></returns>
        public LicenseFeatureLevel GetFeatureLevel(ClientAddress address, CardCategory cardCategory)
        {
            // The answer comes only from licenses passed through Add or Clone, not from the
            // imported list.
            return featureLevels.Get(address, cardCategory);
        }

        /// <summary>
        /// Clears all licenses
        /// </summary>
        public void Clear()
        {
            // Feature levels are left as they were, so GetFeatureLevel can still report levels for
            // licenses no longer listed.
            licenseData.Clear();
        }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            var storageLicenses = new StorageLicenses();
            foreach (var licenseData in licenseData)
            {
                // Going through Add rebuilds the feature levels of the copy from the cloned
                // entries.
                storageLicenses.Add((StorageLicenseData)licenseData.Clone());
            }
            return storageLicenses;
        }
        #endregion

        #region Implementation of IEnumerable

        /// <summary>Returns an enumerator that iterates through the collection.</summary>
        /// <returns>A <see cref="T:System.Collections.Generic.IEnumerator`1" /> that can be used to iterate through the collection.</returns>
        public IEnumerator<StorageLicenseData> GetEnumerator()
        {
            return licenseData.GetEnumerator();
        }

        #endregion

        #region Implementation of IEnumerable

        /// <summary>Returns an enumerator that iterates through a collection.</summary>
        /// <returns>An <see cref="T:System.Collections.IEnumerator" /> object that can be used to iterate through the collection.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return licenseData.GetEnumerator();
        }

        #endregion
    }
}
