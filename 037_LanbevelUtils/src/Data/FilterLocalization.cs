/*
 * Picks the display text for a localization key from a culture-to-text dictionary. It falls back
 * from the exact culture to its neutral part, then to en, then to the key itself.
 */
using System;
using System.Collections.Generic;

namespace Lanbevel.Utils.Data
{
    [Serializable]
    public class FilterLocalization : ICloneable
    {
        #region Constants

        private const string CultureNameSeparator = "-";

        #region DefaultCulture

        private const string DefaultCulture = "en";

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// The dictionary is stored, not copied; Clone is the way to get an independent copy.
        /// </summary>
        public FilterLocalization(string localizationKey, string currentCulture, Dictionary<string, string> localizations)
        {
            CurrentCulture = currentCulture;
            LocalizationKey = localizationKey;
            Localizations = localizations;
        }

        private FilterLocalization()
        {
        }

        #endregion

        #region Instance Properties

        public string CurrentCulture { get; set; }

        public string LocalizationKey { get; private set; }

        public string LocalizationText
        {
            get
            {
                // Example: CurrentCulture de-AT with entries for de and en finds no de-AT, cuts at
                // the first hyphen to de, and returns that text. CurrentCulture and Localizations
                // must be non-null, or these lookups throw.
                if (Localizations.ContainsKey(CurrentCulture))
                {
                    return Localizations[CurrentCulture];
                }

                if (CurrentCulture.Contains(CultureNameSeparator))
                {
                    string subString = CurrentCulture.Substring(0, CurrentCulture.IndexOf(CultureNameSeparator));
                    if (Localizations.ContainsKey(subString))
                    {
                        return Localizations[subString];
                    }
                }

                // With no en entry either, the key itself stands in as the text.
                if (!Localizations.ContainsKey(DefaultCulture))
                {
                    return LocalizationKey;
                }

                return Localizations[DefaultCulture];
            }
        }

        private Dictionary<string, string> Localizations { get; set; }

        #endregion

        #region Instance Methods

        #region ICloneable members

        public object Clone()
        {
            // Copies the dictionary so the clone's entries can change independently; the string
            // values themselves are shared.
            return new FilterLocalization(LocalizationKey, CurrentCulture, new Dictionary<string, string>(Localizations));
        }

        #endregion

        #endregion
    }
}
