/*
 * Holds a license feature's name, value and maximum as read from XML attributes. A negative value
 * means unlimited and is stored as int.MaxValue; multiplying and combining keep that marker
 * instead of doing arithmetic on it. The list class merges features by name, ignoring case, adding
 * their values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Lanbevel.Utils.Licensing
{
    #region LicenseDefFeature

    // LicenseDefinition, contains features (e.g. 20Clients), which can have several
    // features themselves (e.g. maxResolution : 1280*1024)
    public class LicenseDefFeature : ILicenseFeature, ICloneable
    {
        public LicenseDefFeature(XElement featureElement, bool isDemoMode)
        {
            Name = LicenseDefinition.GetElementAttributeValue(featureElement, "Name");
            Value = StringToIntConverter.Convert(LicenseDefinition.GetElementAttributeValue(featureElement, "Value"));
            MaxValue = StringToIntConverter.Convert(LicenseDefinition.GetElementAttributeValue(featureElement, "MaxValue"));

            IsDemoLicense = isDemoMode;

            // Worked example: a Value attribute of -1 becomes int.MaxValue, which every later
            // operation treats as unlimited.
            if (this.Value < 0)
            {
                this.Value = int.MaxValue;
            }
        }

        private LicenseDefFeature()
        {
        }

        public string Name { get; private set; }

        #region Value and MaxValue

        public int Value { get; private set; }
        public int MaxValue { get; private set; }

        #endregion
        
        public string ProductId { get; set; }

        public bool IsDemoLicense { get; set; }

        public object Clone()
        {
            return new LicenseDefFeature
                       {
                           Name = Name,
                           Value = Value,
                           MaxValue = MaxValue,
                           ProductId = ProductId,
                           IsDemoLicense = IsDemoLicense
                       };
        }

        /// <summary>
        /// Returns a copy whose Value is scaled unless it is unlimited or the multiplier is zero or
        /// negative. For example, 5 with multiplier 3 gives 15, while 5 with multiplier 0 stays 5.
        /// </summary>
        public object Clone(int multiplier)
        {
            LicenseDefFeature ret = new LicenseDefFeature();
            ret.Name = this.Name;
            ret.MaxValue = this.MaxValue;
            ret.ProductId = this.ProductId;
            ret.IsDemoLicense = this.IsDemoLicense;

            if (Value == int.MaxValue || multiplier <= 0)
            {
                ret.Value = Value;
            }
            else
            {
                ret.Value = Value * multiplier;
            }

            return ret;
        }

        /// <summary>
        /// Applies the same rule in place; a product beyond int.MaxValue wraps in an unchecked
        /// context.
        /// </summary>
        public void Multiply(int multiplier)
        {
            if (Value == int.MaxValue || multiplier <= 0)
            {
                return;
            }

            Value = Value * multiplier;
        }

        /// <summary>
        /// Only Value is merged. Name, MaxValue and ProductId keep this instance's values, and
        /// unlimited on either side gives unlimited.
        /// </summary>
        internal void Combine(LicenseDefFeature feature)
        {
            if (Value == int.MaxValue || feature.Value == int.MaxValue)
            {
                Value = int.MaxValue;
            }
            else
            {
                Value += feature.Value;
            }
        }
    }

    #endregion

    #region LicenseDefModuleFeatures

    // Helper list class for the above
    public class LicenseDefFeatures : List<LicenseDefFeature>, ICloneable
    {
        public LicenseDefFeatures()
        {
        }

        /// <summary>
        /// Returns the entry held by the list. When no feature has that name, the passed object is
        /// stored without copying, so a later AddOrCombine with the same name changes the caller's
        /// object. SingleOrDefault throws if the list already holds two entries with the name.
        /// </summary>
        public LicenseDefFeature AddOrCombine(LicenseDefFeature feature)
        {
            LicenseDefFeature modFeature =
                this.SingleOrDefault(f => string.Compare(f.Name, feature.Name, StringComparison.OrdinalIgnoreCase) == 0);

            if (modFeature == null)
            {
                Add(feature);
                return feature;
            }

            modFeature.Combine(feature);

            return modFeature;
        }

        /// <summary>
        /// Each element is cloned, so changing the copy leaves this list unchanged.
        /// </summary>
        public object Clone()
        {
            LicenseDefFeatures ret = new LicenseDefFeatures();

            foreach (LicenseDefFeature feature in this)
            {
                ret.Add((LicenseDefFeature) feature.Clone());
            }

            return ret;
        }

        public void Multiply(int multiplier)
        {
            if (multiplier <= 0)
            {
                return;
            }
            foreach (LicenseDefFeature feature in this)
            {
                feature.Multiply(multiplier);
            }
        }
    }

    #endregion
}
