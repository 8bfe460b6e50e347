using System;

namespace Lanbevel.Communication.CommunicationCCT
{
    /// <summary>
    /// Combo box item of the licence assignment mode column: shows the mode's text.
    /// </summary>
    public class LicenseAssignmentModeItem
    {
        public LicenseAssignmentModeItem(LicenseAssignmentMode mode)
        {
            Mode = mode;
        }

        public LicenseAssignmentMode Mode { get; }

        public override string ToString()
        {
            return LicenseAssignmentModeConverter.ToString((int)Mode);
        }
    }

    /// <summary>
    /// Shows the licence assignment mode column (an int) as the mode's text.
    /// </summary>
    public class LicenseAssignmentModeFormatter : IFormatProvider, ICustomFormatter
    {
        public object GetFormat(Type formatType)
        {
            return formatType == typeof(ICustomFormatter) ? this : null;
        }

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            return arg is int mode ? LicenseAssignmentModeConverter.ToString(mode) : Convert.ToString(arg);
        }
    }
}
