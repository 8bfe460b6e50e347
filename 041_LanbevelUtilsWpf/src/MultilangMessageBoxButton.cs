/*
 * A message box button whose caption is looked up by key in MultiLang on every read, with an
 * optional result value passed in.
 */
using Lanbevel.MultiLanguage;

namespace Lanbevel.Utils.Wpf
{
    internal class MultilangMessageBoxButton : CustomMessageBoxButton
    {
        private readonly string buttonTextMultiLangKey;

        public MultilangMessageBoxButton(string buttonTextMultiLangKey)
        {
            this.buttonTextMultiLangKey = buttonTextMultiLangKey;
        }

        public MultilangMessageBoxButton(string buttonTextMultiLangKey, object resultValue) : this(buttonTextMultiLangKey)
        {
            ResultValue = resultValue;
        }

        public override string ButtonText => MultiLang.Text(buttonTextMultiLangKey);

        /// <summary>
        /// A blank key falls back to the base id; the key "Yes" gives
        /// "Lanbevel_Utils_Wpf_CustomMessageBoxButton_Yes".
        /// </summary>
        public override string AutomationId => string.IsNullOrWhiteSpace(buttonTextMultiLangKey) ? base.AutomationId : $"Lanbevel_Utils_Wpf_CustomMessageBoxButton_{buttonTextMultiLangKey}";
    }
}
