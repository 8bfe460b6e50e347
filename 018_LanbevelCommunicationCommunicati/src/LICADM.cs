using System;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.CommunicationCCT.Language
{
    /// <summary>
    /// Text keys of the licence dialogs (MultiLang key "LICADM.name"), for the keys the code
    /// names as members instead of as strings.
    /// </summary>
    public static class LICADM
    {
        public const string AskCreateLicCopy = "LICADM.AskCreateLicCopy";
        public const string AskDeactAndMoveToPool = "LICADM.AskDeactAndMoveToPool";
        public const string AskDetachLic = "LICADM.AskDetachLic";
        public const string CannotAttachLic = "LICADM.CannotAttachLic";
        public const string LicenseAdmin = "LICADM.LicenseAdmin";
        public const string LicenseEntry = "LICADM.LicenseEntry";
        public const string MaxNumberOfLicensesReached = "LICADM.MaxNumberOfLicensesReached";
        public const string MustNotDeactivate = "LICADM.MustNotDeactivate";
        public const string MustNotDetach = "LICADM.MustNotDetach";
    }

    public static class TextTranslationExtensions
    {
        /// <summary>
        /// The text of a MultiLang key in the current language.
        /// </summary>
        public static string TextTranslation(this string key)
        {
            return MultiLang.Text(key);
        }

        /// <summary>
        /// The text of an enum value in the current language.
        /// </summary>
        public static string TextTranslation(this Enum value)
        {
            return MultiLang.Text(value);
        }
    }
}
