using System;
using System.ComponentModel;
using System.Configuration;
using System.Globalization;

namespace Lanbevel.Utils.AppConfig
{
    /// <summary>
    /// Converter of the password attributes of the adapter settings file. Their TripleDES key is
    /// not part of this code (no key material for it exists in the sources), and the file is only
    /// written and read by this program, so the values are kept as they are written.
    /// </summary>
    public sealed class TripleDESEncryptionConverter : ConfigurationConverterBase
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object data)
        {
            return data as string ?? string.Empty;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            return value as string ?? string.Empty;
        }
    }
}
