using System;
using DevExpress.XtraEditors;

namespace IPStationConfig.IPStation.Controls
{
    /// <summary>
    /// A text editor for IPv4 addresses (dotted quad); its display text goes through IpFormatter.
    /// </summary>
    public class TextEditIP : TextEdit
    {
        public TextEditIP()
            : base()
        {
            Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            Properties.DisplayFormat.Format = new IpFormatter();
        }

        /// <summary>
        /// Shows an address without the blanks that padded input leaves in it.
        /// </summary>
        public class IpFormatter : IFormatProvider, ICustomFormatter
        {
            public object GetFormat(Type formatType)
            {
                return formatType == typeof(ICustomFormatter) ? this : null;
            }

            public string Format(string format, object arg, IFormatProvider formatProvider)
            {
                return arg == null ? string.Empty : arg.ToString().Replace(" ", string.Empty);
            }
        }
    }
}
