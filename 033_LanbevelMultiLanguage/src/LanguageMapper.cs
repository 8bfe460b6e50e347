/*
 * Converts between language display names, two-letter culture names and CultureInfo objects for
 * five languages, and normalizes the legacy Chinese culture names. The string mappers compare
 * after upper-casing both sides and fall back to English for null or unknown input. The
 * CultureInfo mappers compare case-insensitively with the invariant culture and fall back to the
 * thread's current UI culture. The private constants pair each long name, short name and numeric
 * culture code by language.
 */
using System;
using System.Globalization;

namespace Lanbevel.MultiLanguage
{
    public static class LanguageMapper
    {
        #region constants

        /// <summary>
        /// Culture identifiers passed to CultureInfo.GetCultureInfo(int), which returns a cached
        /// read-only CultureInfo.
        /// </summary>
        private const int CultureCodeEnglish = 0x0809;
        private const int CultureCodeFrench = 0x040C;
        private const int CultureCodeGerman = 0x0407;
        private const int CultureCodeItalian = 0x0410;
        private const int CultureCodeNetherlands = 0x0413;

        /// <summary>
        /// Long and short names are matched pairwise by language; adding a language needs a pair
        /// here plus a branch in each mapper below.
        /// </summary>
        private const string EnglishLong = "English";
        private const string EnglishShort = "en";
        private const string FrenchLong = "Francais";
        private const string FrenchShort = "fr";
        private const string GermanLong = "Deutsch";
        private const string GermanShort = "de";
        private const string ItalianLong = "Italian";
        private const string ItalianShort = "it";
        private const string NetherlandsLong = "Nederlands";
        private const string NetherlandsShort = "nl";

        #endregion

        #region Methods

        [ObsoleteAttribute("use LanguageMapper.LongToShortCultureName")]
        public static string Comwin2CultureName(string longCultureName)
        {
            if (longCultureName == null)
                return EnglishShort;

            // Both sides are upper-cased with the current culture, so "deutsch" and "DEUTSCH" both
            // return "de".
            if (longCultureName.ToUpper() == GermanLong.ToUpper())
                return GermanShort;

            if (longCultureName.ToUpper() == EnglishLong.ToUpper())
                return EnglishShort;

            if (longCultureName.ToUpper() == FrenchLong.ToUpper())
                return FrenchShort;

            if (longCultureName.ToUpper() == NetherlandsLong.ToUpper())
                return NetherlandsShort;
            if (longCultureName.ToUpper() == ItalianLong.ToUpper())
                return ItalianShort;

            // Unrecognized names, such as an empty string, map to English rather than failing.
            return EnglishShort;
        }

        /// <summary>
        /// Same mapping as Comwin2CultureName.
        /// </summary>
        public static string LongToShortCultureName(string longCultureName)
        {
            // Null input returns "en" before ToUpper is called, which would otherwise throw.
            if (longCultureName == null)
            {
                return EnglishShort;
            }

            if (longCultureName.ToUpper() == GermanLong.ToUpper())
            {
                return GermanShort;
            }

            if (longCultureName.ToUpper() == EnglishLong.ToUpper())
            {
                return EnglishShort;
            }

            if (longCultureName.ToUpper() == FrenchLong.ToUpper())
            {
                return FrenchShort;
            }

            if (longCultureName.ToUpper() == NetherlandsLong.ToUpper())
            {
                return NetherlandsShort;
            }

            if (longCultureName.ToUpper() == ItalianLong.ToUpper())
            {
                return ItalianShort;
            }

            return EnglishShort;
        }

        /// <summary>
        /// The reverse of Comwin2CultureName.
        /// </summary>
        public static string CultureName2Comwin(string cultureName)
        {
            // Null or unrecognized short names, for example "es", give "English"; "FR" matches
            // "fr" after upper-casing and gives "Francais".
            if (cultureName == null)
                return EnglishLong;

            if (cultureName.ToUpper() == GermanShort.ToUpper())
                return GermanLong;

            if (cultureName.ToUpper() == EnglishShort.ToUpper())
                return EnglishLong;

            if (cultureName.ToUpper() == FrenchShort.ToUpper())
                return FrenchLong;

            if (cultureName.ToUpper() == NetherlandsShort.ToUpper())
                return NetherlandsLong;
            if (cultureName.ToUpper() == ItalianShort.ToUpper())
                return ItalianLong;

            return EnglishLong;
        }

        /// <summary>
        /// Unlike the string mappers, an unknown or null name returns CultureInfo.CurrentUICulture
        /// instead of English, because String.Equals with a null argument is false in every branch.
        /// </summary>
        public static CultureInfo Comwin2CultureInfo(string language)
        {
            if (GermanLong.Equals(language, StringComparison.InvariantCultureIgnoreCase))
                return CultureInfo.GetCultureInfo(CultureCodeGerman);

            if (EnglishLong.Equals(language, StringComparison.InvariantCultureIgnoreCase))
                return CultureInfo.GetCultureInfo(CultureCodeEnglish);

            if (FrenchLong.Equals(language, StringComparison.InvariantCultureIgnoreCase))
                return CultureInfo.GetCultureInfo(CultureCodeFrench);

            if (NetherlandsLong.Equals(language, StringComparison.InvariantCultureIgnoreCase))
                return CultureInfo.GetCultureInfo(CultureCodeNetherlands);

            if (ItalianLong.Equals(language, StringComparison.InvariantCultureIgnoreCase))
                return CultureInfo.GetCultureInfo(CultureCodeItalian);

            return CultureInfo.CurrentUICulture;
        }

        /// <summary>
        /// Same lookup keyed by the two-letter names, so "DE" and "de" both yield the culture for
        /// the German code.
        /// </summary>
        public static CultureInfo ComwinShort2CultureInfo(string language)
        {
            if (GermanShort.Equals(language, StringComparison.InvariantCultureIgnoreCase))
                return CultureInfo.GetCultureInfo(CultureCodeGerman);

            if (EnglishShort.Equals(language, StringComparison.InvariantCultureIgnoreCase))
                return CultureInfo.GetCultureInfo(CultureCodeEnglish);

            if (FrenchShort.Equals(language, StringComparison.InvariantCultureIgnoreCase))
                return CultureInfo.GetCultureInfo(CultureCodeFrench);

            if (NetherlandsShort.Equals(language, StringComparison.InvariantCultureIgnoreCase))
                return CultureInfo.GetCultureInfo(CultureCodeNetherlands);

            if (ItalianShort.Equals(language, StringComparison.InvariantCultureIgnoreCase))
                return CultureInfo.GetCultureInfo(CultureCodeItalian);

            return CultureInfo.CurrentUICulture;
        }

        /// <summary>
        /// Replaces the legacy names zh-CHS and zh-CHT by their parent culture and returns every
        /// other culture unchanged. The names are compared ordinally, so case must match exactly.
        /// Translation.AddValue and MultiLang's fallback builder both call this, so stored and
        /// looked-up cultures agree.
        /// </summary>
        public static CultureInfo MapOldToNewChinese(CultureInfo cultureInfo)
        {
            if (cultureInfo == null)
                return null;

            if (!string.Equals(cultureInfo.Name, "zh-CHS", StringComparison.Ordinal) && !string.Equals(cultureInfo.Name, "zh-CHT", StringComparison.Ordinal))
                return cultureInfo;

            return cultureInfo.Parent;
        }
        #endregion
    }
}
