/*
 * A WPF validation rule that accepts a value only when it converts to a decimal within the
 * inclusive range from Minimum to Maximum. An optional converter runs first, in either direction.
 * An out-of-range value fails with localized text looked up by key. A conversion exception fails
 * with that exception's message.
 */
namespace Lanbevel.Utils.Wpf
{
    using System;
    using System.Globalization;
    using System.Windows.Controls;
    using System.Windows.Data;
    using Lanbevel.MultiLanguage;

    public class RangeValidationRule: ValidationRule
    {
        /// <summary>
        /// The defaults are the decimal extremes, so an unset bound never rejects.
        /// </summary>
        public decimal Maximum { get; set; } = decimal.MaxValue;

        public decimal Minimum { get; set; } = decimal.MinValue;

        public IValueConverter Converter { get; set; }

        public string InvalidValueMultiLangKey { get; set; } = "Lanbevel_Utils_Wpf_RangeValidationRule_InvalidValueMultiLangKey";

        public bool UseConvertBack { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            try
            {
                if (this.Converter != null)
                {
                    // The target type is decimal with a null converter parameter.
                    value = this.UseConvertBack
                                ? this.Converter.ConvertBack(value, typeof(decimal), null, cultureInfo)
                                : this.Converter.Convert(value, typeof(decimal), null, cultureInfo);
                }

                // For example, with Minimum 1 and Maximum 10, "10" passes and "10.5" fails. A null
                // value becomes 0, and non-numeric text throws and fails with its message.
                var d = Convert.ToDecimal(value);
                if (d < this.Minimum || d > this.Maximum)
                {
                    return new ValidationResult(false, MultiLang.Text(this.InvalidValueMultiLangKey));
                }
            }
            catch (Exception ex)
            {
                return new ValidationResult(false, ex.Message);
            }

            return new ValidationResult(true, null);
        }
    }
}
