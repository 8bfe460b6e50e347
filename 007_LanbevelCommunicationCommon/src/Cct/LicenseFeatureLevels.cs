using System;
using System.Collections.Generic;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Defines;
using Lanbevel.Communication.Common.Handler;

namespace Lanbevel.Communication.Common.Cct
{
    /// <summary>
    /// Feature Levels für alle Address und für die jeweiligen Card Categories bzw. Kategorien.
    /// </summary>
    public class LicenseFeatureLevels
    {
        /// <summary>
        /// licengemanager feature levels
        /// </summary>
        private Dictionary<LicenseFeatureLevelsKey, LicenseFeatureLevel> featureLevels =
            new Dictionary<LicenseFeatureLevelsKey, LicenseFeatureLevel>(new LicenseFeatureLevelsKeyEqualityComparer());

        /// <summary>
        /// licenses in case to consider upgrade license
        /// </summary>
        private Dictionary<LicenseFeatureLevelsKey, LicenseFeatureLevel> upgradeFeatureLevels =
            new Dictionary<LicenseFeatureLevelsKey, LicenseFeatureLevel>(new LicenseFeatureLevelsKeyEqualityComparer());

        /// <summary>
        /// Constructor
        /// </summary>
        public LicenseFeatureLevels()
        {
        }

        /// <summary>
        /// Feature Level für Address des jeweiligen CardCategory bestimmen.
        /// </summary>
        /// <param name="address">Address</param>
        /// <param name="cardCategory">Card Category</param>
        /// <returns>Feature Level</returns>
        public LicenseFeatureLevel Get(ClientAddress address, CardCategory cardCategory)
        {
            // Keys are compared only by the address's ServerIndex and the card category; see
            // LicenseFeatureLevelsKeyEqualityComparer.
            LicenseFeatureLevelsKey key = new LicenseFeatureLevelsKey(address, cardCategory);
            if (featureLevels.ContainsKey(key))
            {
                return featureLevels[key];
            }
            else
            {
                // Anything that has not been licensed yet, and any key that so far holds only an
                // upgrade licence, reports Undefined.
                return LicenseFeatureLevel.Undefined;
            }
        }

        /// <summary>
        /// Lizenz hinzufügen.
        /// </summary>
        /// <param name="storageLicenseData">License Storage Data</param>
        public void Add(StorageLicenseData storageLicenseData)
        {
            // A licence is ignored when it has no live data, when its Timeout is 0, or when no
            // metadata is known for its product ID.
            ILicLiveData liveData = storageLicenseData.LicenseInfo.LiveData;
            LicenseMetaData metaData = liveData != null ? LicenseHandler.Instance.GetLicenseMetaData((LicenseProductID)liveData.ProductID) : null;

            if (liveData == null || liveData.Timeout == 0 || metaData == null)
            {
                return;
            }

            int index;
            CardCategory category;
            ClientAddress address;
            // A licence covers metaData.Count consecutive addresses starting at the stored
            // address. For example, Count 3 at address A covers A, A+1 and A+2, and each gets
            // every card category listed in the metadata.
            for (index = 0; index < metaData.Count; index++)
            {
                // The address is fetched again on every pass and increased by index, so its offset
                // comes from the start address rather than adding up. That holds only if the
                // getter returns a fresh value, which the ClientAddress type decides.
                address = storageLicenseData.Address;
                address.Increase(index);
                for (int categ = 0; categ < metaData.CardCategories.Count; categ++)
                {
                    category = metaData.CardCategories[categ];
                    this.Add(address, category, metaData.FeatureLevel, metaData.Type);
                }
            }
        }

        /// <summary>
        /// Feature Levels für angegebene Address und CardCategory hinzufügen.
        /// </summary>
        /// <param name="address">Address</param>
        /// <param name="category">Card Category</param>
        /// <param name="featureLevel">Feature Level</param>
        /// <param name="type">Type</param>
        private void Add(ClientAddress address, CardCategory category, LicenseFeatureLevel featureLevel, LicenseType type)
        {
            // An upgrade licence is kept separately until a base licence arrives for the same key.
            // The upgrade then raises the stored level to the higher of the two.
            LicenseFeatureLevelsKey key = new LicenseFeatureLevelsKey(address, category);
            if (this.featureLevels.ContainsKey(key))
            {
                LicenseFeatureLevel currentFeatureLevel = this.featureLevels[key];
                LicenseFeatureLevel upgradeFeatureLevel = LicenseFeatureLevel.Undefined;

                if (this.upgradeFeatureLevels.ContainsKey(key))
                {
                    upgradeFeatureLevel = this.upgradeFeatureLevels[key];
                }

                // A key already present is overwritten when the new level is higher, or when a
                // stored upgrade exceeds the new level. In the second case, the value stored is
                // the incoming level, not the upgrade.
                if ((featureLevel != LicenseFeatureLevel.Undefined && featureLevel > currentFeatureLevel) ||
                    (upgradeFeatureLevel != LicenseFeatureLevel.Undefined && upgradeFeatureLevel > featureLevel))
                {
                    // feature level erhöht sich, -> setzen, oder
                    // aktueller wert kann durch upgrade erweitert werden -> setzen
                    this.featureLevels[key] = featureLevel;
                }
            }
            else
            {
                // The first base licence for a key that already has an upgrade takes the higher of
                // the two levels. Here the licence type is not checked, so a second upgrade
                // licence is also stored into featureLevels.
                if (this.upgradeFeatureLevels.ContainsKey(key))
                {
                    LicenseFeatureLevel upgradeFeatureLevel = this.upgradeFeatureLevels[key];
                    this.featureLevels.Add(key, featureLevel > upgradeFeatureLevel ? featureLevel : upgradeFeatureLevel);
                }
                else
                {
                    // Licence types other than FeatureLevel and FeatureLevelUpgrade are ignored
                    // when the key is new.
                    if (type == LicenseType.FeatureLevel)
                    {
                        this.featureLevels.Add(key, featureLevel);
                    }
                    else if (type == LicenseType.FeatureLevelUpgrade)
                    {
                        // A second upgrade licence for the same key throws here, because
                        // Dictionary.Add rejects duplicate keys.
                        this.upgradeFeatureLevels.Add(key, featureLevel);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Initialisierungsline
    /// </summary>
    public class InitLine : IInitLine, ICCTLine
    {
        /// <summary>
        /// Zeilenkennung Initialisierung
        /// </summary>
        private const string InitLINE = "INIT=";

        private string init;

        /// <summary>
        /// Zeilenkennung
        /// </summary>
        public string LineCode
        {
            get
            {
                return InitLINE;
            }
        }

        /// <summary>
        /// Zeile verarbeiten.
        /// </summary>
        /// <param name="line">zu verarbeitende Zeile</param>
        /// <param name="storage">CCT Storage Klasse</param>
        /// <param name="sisVersions">SIS Versions</param>
        /// <returns>Status Verarbeitung (true: erfolgreich, false: nicht erfolgreich)</returns>
        public bool ProcessLine(string line, CCTStorage storage, IDictionary<string, string> sisVersions = null)
        {
            // The whole line, prefix included, is kept and written back unchanged by WriteLine.
            this.init = line;

            return true;
        }

        /// <summary>
        /// CheckLine
        /// </summary>
        /// <param name="line">Zeile</param>
        /// <returns>true: Zeile passend, false: Zeile nicht passend</returns>
        public bool CheckLine(string line)
        {
            // The match is ordinal and case-sensitive on "INIT=". A null line throws.
            return line.StartsWith(this.LineCode);
        }

        /// <summary>
        /// WriteLine
        /// </summary>
        /// <returns>Zeile zurück an Server (ggf. verändert)</returns>
        public string WriteLine()
        {
            return this.init;
        }
    }

    /// <summary>
    /// License Feature Levels Key für Dictionary
    /// </summary>
    public class LicenseFeatureLevelsKey
    {
        /// <summary>
        /// Construktor
        /// </summary>
        /// <param name="address">Address</param>
        /// <param name="cardCategory">Card Category</param>
        public LicenseFeatureLevelsKey(ClientAddress address, CardCategory cardCategory)
        {
            this.Address = address;
            this.CardCategory = cardCategory;
        }

        /// <summary>
        /// Address
        /// </summary>
        public ClientAddress Address { get; set; }

        /// <summary>
        /// Card Category
        /// </summary>
        public CardCategory CardCategory { get; set; }

        /// <summary>
        /// ToString Überschreibung
        /// </summary>
        /// <returns>Text</returns>
        public override string ToString()
        {
            return this.Address + " | " + this.CardCategory;
        }
    }

    /// <summary>
    /// Feature Levels Key Vergleichsklasse für Dictionary
    /// </summary>
    public class LicenseFeatureLevelsKeyEqualityComparer : IEqualityComparer<LicenseFeatureLevelsKey>
    {
        #region IEqualityComparer<LicenseFeatureLevelsKey> Members

        /// <summary>
        /// Equals Funktion für Dictionary
        /// </summary>
        /// <param name="x">Parameter 1</param>
        /// <param name="y">Parameter 2</param>
        /// <returns>true: gleich, false: nicht gleich</returns>
        public bool Equals(LicenseFeatureLevelsKey x, LicenseFeatureLevelsKey y)
        {
            // The comparison uses only ServerIndex from the address. Two addresses with the same
            // ServerIndex share one feature level entry even if their other parts differ.
            return ((x.Address.ServerIndex == y.Address.ServerIndex) && (x.CardCategory == y.CardCategory));
        }

        /// <summary>
        /// GetHashCode Funktion für Dictionary
        /// </summary>
        /// <param name="obj">Object</param>
        /// <returns>Hash Code</returns>
        public int GetHashCode(LicenseFeatureLevelsKey obj)
        {
            // Must use the same fields as Equals, so changing one requires changing the other.
            return (obj.Address.ServerIndex.GetHashCode() ^ obj.CardCategory.GetHashCode());
        }

        #endregion
    }
}
