// Stand-in for DevExpress localization (DevExpress.Utils.Localization, not served): the active localizer
// of a string-id enumeration; the default one gives the English words of the id's name.
using System;
using System.Text.RegularExpressions;

namespace DevExpress.Utils.Localization
{
    public abstract class XtraLocalizer<T> where T : struct
    {
        private static XtraLocalizer<T> active;

        public static XtraLocalizer<T> Active
        {
            get { return active ?? (active = new DefaultLocalizer()); }
            set { active = value; }
        }

        public abstract string GetLocalizedString(T id);

        /// <summary>Splits the id's name into lower-case words after its first two (e.g. FilterClauseDoesNotEqual: "does not equal").</summary>
        private sealed class DefaultLocalizer : XtraLocalizer<T>
        {
            public override string GetLocalizedString(T id)
            {
                var words = Regex.Split(id.ToString(), "(?<=[a-z])(?=[A-Z])");
                var start = words.Length > 2 ? 2 : 0;
                return string.Join(" ", words, start, words.Length - start).ToLowerInvariant();
            }
        }
    }
}
