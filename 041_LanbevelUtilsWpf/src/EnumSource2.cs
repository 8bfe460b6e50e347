using System;
using System.Collections;
using System.Linq;
using System.Windows.Markup;

namespace Lanbevel.Utils.Wpf
{
    public class EnumSource2 : MarkupExtension
    {
        //
        // Summary:
        //     Initializes a new instance of the EnumSource2 class.
        public EnumSource2()
        { }

        //
        // Summary:
        //     Initializes a new instance of the EnumSource2 class using
        //     the specified enumeration type.
        //
        /// <param name="enumType">
        ///   Type of the enum.
        /// </param>
        public EnumSource2(Type enumType)
        {
            this.EnumType = enumType;
        }

        public Type EnumType { get; set; }

        public IEnumerable ExcludeList { get; set; }

        //
        // Summary:
        //     Returns values for the output of this markup extension.
        //
        // Parameters:
        //   serviceProvider:
        //     Optional service provider. Default implementations of MarkupExtension are not
        //     expected to use this provider.
        //
        // Returns:
        //     Values of enum members.
        //
        // Exceptions:
        //   System.ArgumentException:
        //     EnumSource2.EnumType is not an enum type.
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // A null EnumType returns null instead of throwing. Only a non-enum type throws.
            if (this.EnumType != null && !this.EnumType.IsEnum)
                throw new ArgumentException(string.Format("{0} is not an enum type", this.EnumType));

            // Without ExcludeList, the result is the array from Enum.GetValues. With one, it is a
            // List<Enum> with the excluded values removed and duplicates dropped. Example: {A, B,
            // C} excluding {B} gives [A, C]. Non-enum entries in ExcludeList are ignored.
            return this.EnumType == null ? null : ExcludeList == null ? Enum.GetValues(this.EnumType) : Enum.GetValues(this.EnumType).OfType<Enum>().Except(this.ExcludeList.OfType<Enum>()).ToList();
        }
    }
}
